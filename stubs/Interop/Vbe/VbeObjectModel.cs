// Stand-in for the VBA editor's object model (VBE6EXT.OLB / VBIDE, namespace VBClassicExtensibility):
// no registry serves it. Plain interfaces (no [ComImport]) so that managed classes can implement them;
// only the members that the add-in's code calls are declared, with the names and shapes of VBIDE.
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace VBClassicExtensibility
{
    public interface VBE
    {
        CommandBars CommandBars { get; }
        VBProject ActiveVBProject { get; set; }
        VBComponent SelectedVBComponent { get; }
        CodePanes CodePanes { get; }
        CodePane ActiveCodePane { get; set; }
        Windows Windows { get; }
        Window MainWindow { get; }
        Window ActiveWindow { get; }
        VBProjects VBProjects { get; }
        Addins Addins { get; }
    }

    /// <summary>The projects collection; its object also offers the _dispVBProjectsEvents connection point.</summary>
    public interface VBProjects
    {
        int Count { get; }
        VBProject Item(object index);
    }

    public interface VBProject
    {
        string Name { get; set; }
        string FileName { get; }
        string BuildFileName { get; set; }
        string Description { get; set; }
        int HelpContextID { get; set; }
        string HelpFile { get; set; }
        vbext_ProjectProtection Protection { get; }
        VBComponents VBComponents { get; }
        References References { get; }
    }

    public interface VBComponents
    {
        VBProject Parent { get; }
        int Count { get; }
        VBComponent Item(object index);
        VBComponent Add(vbext_ComponentType ComponentType);
        VBComponent Import(string FileName);
        void Remove(VBComponent VBComponent);
    }

    public interface _VBComponent
    {
        string Name { get; set; }
        vbext_ComponentType Type { get; }
        CodeModule CodeModule { get; }
        Window DesignerWindow();
        object Designer { get; }
        VBComponents Collection { get; }
        Properties Properties { get; }
        void Activate();
        bool HasOpenDesigner { get; }
        void Export(string FileName);
    }

    public interface VBComponent : _VBComponent
    {
    }

    public interface _CodeModule
    {
        string Name { get; }
        VBComponent Parent { get; }
        CodePane CodePane { get; }
        int CountOfLines { get; }
        int CountOfDeclarationLines { get; }
        /// <summary>The Lines(StartLine, Count) property: the lines joined with CR LF.</summary>
        string get_Lines(int StartLine, int Count);
        void InsertLines(int Line, string Code);
        void ReplaceLine(int Line, string Code);
        void DeleteLines(int StartLine, int Count = 1);
        bool Find(string Target, ref int StartLine, ref int StartColumn, ref int EndLine, ref int EndColumn,
            bool WholeWord = false, bool MatchCase = false, bool PatternSearch = false);
    }

    public interface CodeModule : _CodeModule
    {
    }

    public interface CodePanes
    {
        int Count { get; }
        CodePane Item(object index);
    }

    public interface CodePane
    {
        CodeModule CodeModule { get; }
        Window Window { get; }
        VBE VBE { get; }
        void Show();
        int TopLine { get; set; }
        int CountOfVisibleLines { get; }
        void GetSelection(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn);
        void SetSelection(int StartLine, int StartColumn, int EndLine, int EndColumn);
    }

    public interface Windows
    {
        int Count { get; }
        Window Item(object index);
        Window CreateToolWindow(AddIn AddInInst, string ProgId, string Caption, string GuidPosition, ref object DocObj);
    }

    public interface Window
    {
        vbext_WindowType Type { get; }
        string Caption { get; }
        bool Visible { get; set; }
        void Close();
    }

    public interface References
    {
        int Count { get; }
        Reference Item(object index);
        void Remove(Reference Reference);
        Reference AddFromFile(string FileName);
    }

    public interface Reference
    {
        string Name { get; }
        string Guid { get; }
        int Major { get; }
        int Minor { get; }
        string FullPath { get; }
        string Description { get; }
        vbext_RefKind Type { get; }
        bool IsBroken { get; }
        bool BuiltIn { get; }
        References Collection { get; }
    }

    public interface Properties
    {
        int Count { get; }
        Property Item(object index);
    }

    public interface Property
    {
        string Name { get; }
        object Value { get; set; }
    }

    public interface Addins
    {
        int Count { get; }
        AddIn Item(object index);
    }

    public interface AddIn
    {
        string ProgId { get; }
        string Description { get; set; }
        bool Connect { get; set; }
        object Object { get; set; }
    }

    /// <summary>Named by the add-in's code as a type only.</summary>
    public interface Events
    {
    }

    /// <summary>Named by the add-in's code as a type only.</summary>
    public interface CommandBarEvents
    {
    }

    /// <summary>
    /// Outgoing interface of the projects collection, reached through IConnectionPointContainer.FindConnectionPoint
    /// with this interface's GUID (that of VBIDE's _dispVBProjectsEvents).
    /// </summary>
    [Guid("0002E103-0000-0000-C000-000000000046")]
    public interface _dispVBProjectsEvents
    {
        /// <summary>
        /// Unlike VBIDE's own declaration of this event interface, which is marked as dispatch-only
        /// and gives each member a DISPID, these members carry neither, so only the GUID and the
        /// method shapes match.
        /// </summary>
        void ItemAdded(VBProject VBProject);
        void ItemRemoved(VBProject VBProject);
        void ItemRenamed(VBProject VBProject, string OldName);
        void ItemActivated(VBProject VBProject);
    }
}
