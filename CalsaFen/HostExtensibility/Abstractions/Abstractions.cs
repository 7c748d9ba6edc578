/*
 * Declares the interfaces through which the rest of the program reaches the host environment: a
 * project window holding projects and components, document windows that hand out a text document
 * model, and metadata about host types with their members and default member. The text model
 * describes positions in two ways, as cursor objects and as line plus character offset pairs, and
 * its search method returns match bounds through ref parameters. IBaseOptions supplies a settable
 * caption and a typed equality check to both the editable option and the document window, and both
 * document types are disposable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalsaFen.HostExtensibility.Abstractions
{
    public interface IProjectWindow
    {
        void ShowWindow();
        IProjectComponent ActiveProject { get; }
        List<IProjectComponent> Projects { get; }
        List<ElementContainer> Components { get; }
        string Caption { get; }
        bool TryRegister(string projectId, string itemName, RegistrationKind kind, RegistrationOptions options);
        IntPtr Handle { get; }
    }

    /// <summary>
    /// Implements IDisposable, so an instance can be held in a using statement and released when
    /// the block ends.
    /// </summary>
    public interface DocumentModel : IDisposable
    {
        int GetDeclarationLineCount();
        CodeCursor GetFirstRange();
        CodeCursor GetRange(int line, int charOffset);
        CodeCursor DocumentStart { get; }
        CodeCursor DocumentEnd { get; }
        CodeCursor Selection { get; }
        string GetWordAtSelection();
        CodeCursor SelectionStart { get; }
        CodeCursor SelectionEnd { get; }
        string GetLine(int line);
        string GetText(int startLine, int endLine);
        /// <summary>
        /// The four ref integers must be definitely assigned before the call, as C# requires for
        /// ref arguments, and they carry the bounds of a match back beside the bool result; the
        /// search limits are given as start and end line and offset pairs together with a range
        /// mode.
        /// </summary>
        bool TryFindText(string text, string linesText, int startLine, int startCharOffset, int endLine, int endCharOffset, RangeMode rangeMode, ref int foundStartLine, ref int foundStartCharOffset, ref int foundEndLine, ref int foundEndCharOffset);
        string GetSelectedText(TextScope textScope);
        string GetTextBetween(int startLine, int startCharOffset, int endLine, int endCharOffset);
        string GetAllText();
        int ConfigValue { get; }
        bool MatchesRange(string pattern, string replacement);
        HostFeature ComponentKind { get; }
        ElementContainer HostComponent { get; }
        void ValidateAndSelect(int startLine, int startCharOffset, int endLine, int endCharOffset, ChangeType change);
        /// <summary>
        /// One overload takes a cursor object and the other a line and character offset, the same
        /// two position forms that GetRange and the cursor properties use.
        /// </summary>
        void SetCaret(CodeCursor position);
        void SetCaret(int line, int charOffset);
        void SelectWithWaitCursor(int startLine, int startCharOffset, int endLine, int endCharOffset);
        void ShowCodePane();
    }

    public interface IMatchGroup
    {
        string FullName { get; }
        string ShortName { get; }
    }

    public interface IEditableOption : IBaseOptions
    {
        string Label { get; set; }
        object Value { get; set; }
        bool IsVisible { get; set; }
        bool IsEnabled { get; set; }
        void SetIcon(Bitmap bitmap);
        void Reset();
    }

    public interface IHostParent
    {
        Type ClrType { get; }
        string FullName { get; }
        string ShortName { get; }
        string LibraryName { get; }
        /// <summary>
        /// Returns another IHostParent, so metadata can be followed from one host type to a related
        /// one through the same interface.
        /// </summary>
        IHostParent ObjectType { get; }
        HostTypeKind Kind { get; }
        TypeCode PrimitiveCode { get; }
        string Guid { get; }
        bool IsOleColor { get; }
        bool IsComplete { get; }
        bool IsHiddenType { get; }
        bool IsIndexed { get; }
        bool IsVisualControl(ControlContext context);
        bool IsNonVisual(ControlContext context);
        List<ConstantItem> GetEnumValues(ConstantMode constantMode);
        /// <summary>
        /// Members come back in a SortedList keyed by string, so they are ordered by the default
        /// string comparer, and adding a key that is already present throws.
        /// </summary>
        SortedList<string, IHostItem> BuildMemberList(MemberSet memberSet, ControlScope controlScope, TabScope tabScope, BuildMode buildMode);
        IHostParent GetMemberType(string memberName, string parameterName);
        bool HasMemberKind(string memberName, CodeElementKind memberKind);
        IDefaultMember DefaultMemberInfo { get; }
    }

    public interface IDefaultMember
    {
        string Label { get; }
        int Position { get; }
        HostEntryKind Kind { get; }
    }

    public interface IOptionPage
    {
        string TooltipText { get; set; }
        bool Checked { get; set; }
        bool Visible { get; set; }
        void SetClickHandler(IClickHandler clickHandler);
        void ReleaseResources();
    }

    /// <summary>
    /// Combines the caption and typed equality of IBaseOptions with disposal, and exposes the text
    /// model through TextDocument alongside flags that describe the window's state and view.
    /// </summary>
    public interface DocumentWindow : IBaseOptions, IDisposable
    {
        bool HasCodeModule { get; }
        bool IsLoaded { get; }
        LayoutKind Document { get; }
        IWindowSelection Selection { get; }
        string EditorProgId { get; }
        bool IsDirty { get; }
        bool IsTextEditor { get; }
        bool HasDesignerView { get; }
        bool IsDesigner { get; }
        bool IsReadOnlyContext { get; }
        ViewKind ActiveView { get; }
        WindowActivation ActivationState { get; }
        DocumentModel TextDocument { get; }
        void Activate(ReadMode readMode);
    }

    public interface IBaseOptions
    {
        string Caption { get; set; }
        /// <summary>
        /// This overload is picked only when the argument's static type is IBaseOptions or a
        /// derived type; collections such as Dictionary call object.Equals and GetHashCode instead.
        /// </summary>
        bool Equals(IBaseOptions other);
    }
}
