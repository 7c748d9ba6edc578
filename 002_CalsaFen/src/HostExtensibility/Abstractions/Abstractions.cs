using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalsaFen.HostExtensibility.Abstractions
{
    public interface IAddInHost
    {
        void Initialize();
        IFolder Host { get; }
        List<IFolder> HostItems { get; }
        List<IProject> HostProjects { get; }
        string HostName { get; }
        bool Connect(string name, string path, EventKind eventKind, ReloadMode reloadMode);
        IntPtr HostHandle { get; }
    }

    public interface IHostWindow : IDisposable
    {
        int GetWindowCount();
        IFilterSet GetActiveItem();
        IFilterSet GetItemAt(int line, int column);
        IFilterSet ActiveDocument { get; }
        IFilterSet SelectedItem { get; }
        IFilterSet ParentItem { get; }
        string GetCaption();
        IFilterSet StartupProject { get; }
        IFilterSet ProjectRoot { get; }
        string GetNameAt(int index);
        string GetNameRange(int startIndex, int endIndex);
        bool TryGetSelection(string fileName, string text, int startLine, int startColumn, int endLine, int endColumn, CompareResult compareResult, ref int foundStartLine, ref int foundStartColumn, ref int foundEndLine, ref int foundEndColumn);
        string GetItemName(VisibilityState visibilityState);
        string GetLocation(int startLine, int startColumn, int endLine, int endColumn);
        string GetDescription();
        int ItemCount { get; }
        bool IsSameItem(string firstName, string secondName);
        OptionFlags Events { get; }
        IProject Project { get; }
        void SetSelection(int startLine, int startColumn, int endLine, int endColumn, ToggleState state);
        void GoTo(IFilterSet item);
        void GoTo(int line, int column);
        void MoveSelection(int startLine, int startColumn, int endLine, int endColumn);
        void Refresh();
    }

    public interface IDisplayNames
    {
        string FullName { get; }
        string ShortName { get; }
    }

    public interface IEditableOption : IBaseOptions
    {
        string Label { get; set; }
        object Value { get; set; }
        bool IsVisible { get; set; }
        bool IsEnabled2 { get; set; }
        void SetIcon(Bitmap bitmap);
        void Reset2();
    }

    public interface IMetaElement
    {
        Type ValueType { get; }
        string Name { get; }
        string Category { get; }
        string Description { get; }
        IMetaElement Parent { get; }
        ActionKind Scope { get; }
        TypeCode TypeCode { get; }
        string Text { get; }
        bool IsPublic { get; }
        bool IsStatic { get; }
        bool IsReadOnly { get; }
        bool IsAbstract { get; }
        bool HasFlag(LockState state);
        bool HasAnyFlag(LockState state);
        List<HostItem> GetReferences(WriteMode writeMode);
        SortedList<string, ILinkTarget> GetMembers(CacheState cacheState, ValidationState validationState, RequestState requestState, ReleaseMode releaseMode);
        IMetaElement WithSuffix(string name, string suffix);
        bool TryGetValue(string name, ProjectKind projectKind);
        IElementLocation Metadata { get; }
    }

    public interface IElementLocation
    {
        string FilePath { get; }
        int LineNumber { get; }
        IElementRange Range { get; }
    }

    public interface IOptionPage
    {
        string PageTitle { get; set; }
        bool IsChanged { get; set; }
        bool IsActive { get; set; }
        void ApplyOptions(RefreshCallback callback);
        void ResetOptions();
    }

    public interface IAddInContext : IBaseOptions, IDisposable
    {
        IntPtr ProcessId { get; }
        string ContextName { get; }
        bool IsOpen { get; }
        bool IsLoaded { get; }
        LayoutKind Document { get; }
        ThemeKind Selection { get; set; }
        string Language { get; }
        bool CanEdit { get; }
        bool CanSave { get; }
        bool CanClose { get; }
        bool CanRead { get; }
        bool IsDirty { get; }
        bool IsReadOnlyContext { get; }
        ContentMode Window { get; }
        IHostWindow WindowManager { get; }
        IProject ActiveProject { get; }
        void Close();
        IDocumentHost OpenDocument(ApplyMode applyMode);
        void Activate(ReadMode readMode);
        void Attach(IProject project, bool visible, DockSide dockSide);
    }

    public interface IBaseOptions
    {
        string OptionName { get; set; }
        bool IsEnabled { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int X { get; set; }
        int Y { get; set; }
        void Reset();
        bool Equals(IBaseOptions other);
    }
}
