using System.Drawing;
using System.Windows.Forms;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// A window of Visual Studio the add-in works with, as its callers hold it (DteWindow implements it).
    /// </summary>
    internal interface ActionRequest
    {
        /// <summary>
        /// The designer of the window's document; null when the window shows no supported designer.
        /// </summary>
        ComponentHostBase CreateDesigner(DesignMode designMode);

        /// <summary>
        /// Close the window as the mode asks; false when it stays open.
        /// </summary>
        bool CloseWithPolicy(IHierarchyNode node, bool skipClose, CloseMode closeMode);
    }

    /// <summary>
    /// What can be done with a window of Visual Studio (DteWindow implements it).
    /// </summary>
    internal interface ActionHandler
    {
        string Caption { get; set; }

        bool Visible { get; set; }

        /// <summary>
        /// Whether something is selected in the window (an item of a tool window, text of an editor).
        /// </summary>
        bool HasSelection { get; }

        void Activate();

        /// <summary>
        /// Compare windows with this, not with ==, since == on an interface compares references
        /// only.
        /// </summary>
        bool IsSameWindow(ActionHandler other);

        /// <summary>
        /// Carry out the request the window was made for: reload the designer it shows.
        /// </summary>
        void Execute();
    }

    /// <summary>
    /// A tool window of Visual Studio (Solution Explorer, Toolbox), whose automation object the add-in reads.
    /// </summary>
    internal interface IExplorerPane
    {
        /// <summary>
        /// The automation object of the window (EnvDTE.Window.Object: UIHierarchy, ToolBox, ...).
        /// </summary>
        object ComObject { get; }
    }

    /// <summary>
    /// How a window is closed.
    /// </summary>
    internal enum CloseOption
    {
        /// <summary>Changes are not saved.</summary>
        No = 0,

        /// <summary>Changes are saved.</summary>
        Yes,

        /// <summary>The window is closed without saving its changes.</summary>
        Normal = No,

        /// <summary>The window is closed, its changes saved first.</summary>
        ForceClose = Yes
    }

    /// <summary>
    /// How a window opened by a command is closed again.
    /// </summary>
    internal enum CloseMode
    {
        /// <summary>A window whose document has unsaved changes stays open (and is shown); others are closed unsaved.</summary>
        KeepOpenDocuments = 0,

        /// <summary>The window is closed only when its item has no unsaved changes.</summary>
        CloseIfUnmodified,

        /// <summary>The window is closed; unsaved changes are saved first.</summary>
        ForceClose,

        /// <summary>Nothing is saved: a window with unsaved changes stays open.</summary>
        NoSave = KeepOpenDocuments
    }

    /// <summary>
    /// The kinds of Visual Studio window.
    /// </summary>
    internal enum WindowKind
    {
        /// <summary>
        /// Document is 0, so an unset WindowKind reads as Document. Tool and MainWindow are 1 and 2
        /// by order.
        /// </summary>
        Document = 0,
        Tool,
        MainWindow
    }

    /// <summary>
    /// The state of a window.
    /// </summary>
    internal enum WindowStateKind
    {
        /// <summary>
        /// Normal is 0, so an unset WindowStateKind reads as Normal.
        /// </summary>
        Normal = 0,
        Minimized,
        Maximized
    }

    /// <summary>
    /// The tab shown by an HTML editor window.
    /// </summary>
    internal enum HtmlTab
    {
        /// <summary>
        /// Source is 0, so an unset HtmlTab means the source tab.
        /// </summary>
        Source = 0,
        Design
    }

    /// <summary>
    /// How a designer is opened by the add-in.
    /// </summary>
    internal enum DesignMode
    {
        /// <summary>The designer is only read.</summary>
        Default = 0,

        /// <summary>The designer is changed by the add-in.</summary>
        Editable
    }

    /// <summary>
    /// Where the icon of a hierarchy item is shown, which decides the icon Visual Studio gives for it.
    /// </summary>
    internal enum ChildKind2
    {
        /// <summary>The caption of a tool window.</summary>
        ToolWindowCaption = 0,

        /// <summary>The text of an item in Solution Explorer.</summary>
        SolutionExplorerItemText,

        /// <summary>The background (open folder) icon of an item.</summary>
        IconBackground
    }
}

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The scroll bars of a window.
    /// </summary>
    internal enum ScrollBarKind
    {
        /// <summary>SB_HORZ.</summary>
        Horizontal = 0,

        /// <summary>SB_VERT.</summary>
        Vertical = 1
    }

    /// <summary>
    /// What a control that themes itself gets from the theme: its colours and the DPI scale (VsThemeAdapter implements it).
    /// </summary>
    internal interface IThemeTarget
    {
        bool UsesVsColors { get; }

        Color ThemeBackColor { get; }

        Color ThemeForeColor { get; }

        Color InputBackColor { get; }

        Color InputForeColor { get; }

        void ThemeControl(Control control);

        /// <summary>
        /// Lengths are scaled per axis, since Windows reports horizontal and vertical DPI
        /// separately.
        /// </summary>
        int ScaleX(int value);

        int ScaleY(int value);
    }

    /// <summary>
    /// A control or tree node that applies the theme itself.
    /// </summary>
    internal interface IThemeable
    {
        void UpdateThemeChanges(IThemeTarget theme);

        void SetEnabled(bool enabled);
    }

    /// <summary>
    /// A control that keeps its own colours when its form is themed.
    /// </summary>
    internal interface ExcludedControl
    {
    }
}
