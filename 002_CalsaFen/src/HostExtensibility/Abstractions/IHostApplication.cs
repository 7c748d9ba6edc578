using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CalsaFen.HostExtensibility.Abstractions
{
    #region Delegates

    public delegate void RefreshCallback();

    #endregion Delegates

    #region Enums

    public enum ItemKind
    {
        Unknown = 0,
        Project,
        Folder,
        File,
        Module,
        Class,
        Form,
        Control,
        Reference,
        Procedure,
        Property
    }

    public enum SortOrder
    {
        Ascending = 0,
        Descending
    }

    public enum SearchScope
    {
        CurrentModule = 0,
        CurrentProject,
        AllProjects
    }

    [Flags]
    public enum ColumnFlags
    {
        None = 0,
        Name = 1,
        Type = 2,
        Value = 4
    }

    public enum MessageCode
    {
        None = 0,
        Info,
        Warning,
        Error,
        Question,
        Confirm,
        Cancelled,
        Completed,
        Failed,
        NotFound,
        AlreadyExists,
        InvalidName,
        InvalidValue,
        ReadOnly,
        Locked,
        Unsupported,
        Timeout,
        Busy,
        NotLoaded,
        NotSaved,
        AccessDenied,
        Unknown
    }

    public enum ResultState
    {
        None = 0,
        Success,
        Warning,
        Error,
        Cancelled,
        Skipped
    }

    [Flags]
    public enum LoadFlags
    {
        None = 0,
        Startup = 1,
        Deferred = 4,
        Forced = 8
    }

    [Flags]
    public enum OptionFlags
    {
        None = 0,
        Visible = 1,
        Enabled = 2,
        Checked = 4,
        ReadOnly = 8,
        Hidden = 16,
        Selected = 32,
        Expanded = 64,
        Modified = 128,
        Saved = 256,
        Loaded = 512,
        Locked = 1024,
        Shared = 2048,
        Public = 4096,
        Private = 8192,
        Friend = 16384,
        Static = 32768,
        Abstract = 65536,
        Sealed = 131072,
        Default = 262144,
        Compiled = 524288
    }

    public enum ToggleState
    {
        Off = 0,
        On
    }

    public enum ExpandMode
    {
        Collapsed = 0,
        Expanded
    }

    public enum EditMode
    {
        ReadOnly = 0,
        Editable
    }

    public enum VisibilityState
    {
        Hidden = 0,
        Visible
    }

    public enum ViewPart
    {
        None = 0,
        Header,
        Body,
        Footer,
        Toolbar,
        StatusBar,
        Navigation,
        Content,
        Details
    }

    public enum PanelPart
    {
        None = 0,
        Left,
        Right,
        Top,
        Bottom,
        Center,
        Floating,
        Tabbed
    }

    public enum DockSide
    {
        Left = 0,
        Right,
        Bottom
    }

    public enum CommandId
    {
        None = 0,
        New,
        Open,
        Save,
        Close,
        Cut,
        Copy,
        Paste,
        Delete,
        Rename,
        Find,
        Replace,
        Undo,
        Redo,
        Refresh,
        Options,
        Help,
        About
    }

    [Flags]
    public enum NodeFilterFlags
    {
        None = 0,
        Projects = 1,
        Folders = 2,
        Files = 4,
        Members = 8
    }

    public enum CompareResult
    {
        Equal = 0,
        Different
    }

    public enum ConnectionState
    {
        Disconnected = 0,
        Connected
    }

    public enum ApplyMode
    {
        Immediate = 0,
        Deferred
    }

    public enum ThemeKind
    {
        Light = 0,
        Dark,
        Blue
    }

    public enum LayoutKind
    {
        Horizontal = 0,
        Vertical,
        Grid
    }

    public enum ScopeKind
    {
        None = 0,
        Document,
        Project,
        Solution
    }

    public enum CaseMode
    {
        IgnoreCase = 0,
        MatchCase
    }

    public enum ActionKind
    {
        None = 0,
        Add,
        Remove,
        Rename,
        Move,
        Copy,
        Edit,
        Refresh
    }

    public enum SymbolKind
    {
        Declared = 0,
        Referenced
    }

    public enum TargetKind
    {
        None = 0,
        Document,
        Project,
        Application
    }

    public enum ImageSize
    {
        Small = 0,
        Medium,
        Large
    }

    public enum PropertyScope
    {
        None = 0,
        Instance,
        Shared,
        Global
    }

    public enum EventKind
    {
        None = 0,
        Opened,
        Closed,
        Saved,
        Changed,
        Activated,
        Deactivated
    }

    public enum ReadMode
    {
        Text = 0,
        Binary
    }

    [Flags]
    public enum ReplaceFlags
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2
    }

    public enum WriteMode
    {
        Overwrite = 0,
        Append
    }

    public enum StepMode
    {
        Single = 0,
        Continuous
    }

    public enum CheckState
    {
        Unchecked = 0,
        Checked
    }

    public enum WindowKind
    {
        None = 0,
        ToolWindow,
        Document,
        Dialog
    }

    public enum SourceKind
    {
        None = 0,
        File,
        Memory,
        Database,
        Web
    }

    public enum BuildMode
    {
        Debug = 0,
        Release
    }

    public enum NodeKind
    {
        None = 0,
        Root,
        Folder,
        Project,
        Item,
        Member
    }

    public enum OpenMode
    {
        None = 0,
        Read,
        Write,
        ReadWrite
    }

    public enum AddMode
    {
        None = 0,
        New,
        Existing,
        Link
    }

    public enum InsertMode
    {
        Before = 0,
        After,
        Replace
    }

    [Flags]
    public enum SearchFlags
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2,
        Wildcards = 4,
        RegularExpression = 8,
        IncludeComments = 16
    }

    public enum ItemType
    {
        None = 0,
        Module,
        Class,
        Form,
        UserControl,
        Document,
        Designer,
        Other
    }

    public enum StatementRef
    {
        None = 0,
        Declaration,
        Sub,
        Function,
        PropertyGet,
        PropertyLet,
        PropertySet,
        Event,
        Enum,
        Type,
        Constant,
        Variable,
        Parameter,
        Label,
        Comment
    }

    public enum PathKind
    {
        Relative = 0,
        Absolute
    }

    [Flags]
    public enum DocumentFlags
    {
        None = 0,
        Open = 1,
        Modified = 2,
        ReadOnly = 4,
        Hidden = 8,
        Temporary = 16,
        Linked = 32,
        Generated = 64
    }

    public enum DisplayMode
    {
        Normal = 0,
        Compact
    }

    public enum ReleaseMode
    {
        Manual = 0,
        Automatic
    }

    public enum ViewState
    {
        Normal = 0,
        Maximized
    }

    public enum ContentMode
    {
        Text = 0,
        Html
    }

    public enum ImageFormat
    {
        Bitmap = 0,
        Icon,
        Png
    }

    [Flags]
    public enum MemberFlags
    {
        None = 0,
        Public = 1,
        Private = 2,
        Friend = 4,
        Static = 8,
        ReadOnly = 16,
        WithEvents = 32,
        Optional = 64
    }

    public enum SelectMode
    {
        Single = 0,
        Multiple
    }

    public enum FilterMode
    {
        Include = 0,
        Exclude
    }

    public enum ExportMode
    {
        Text = 0,
        Binary
    }

    public enum StartMode
    {
        Manual = 0,
        Automatic
    }

    public enum StopMode
    {
        Graceful = 0,
        Immediate
    }

    public enum SaveMode
    {
        None = 0,
        Save,
        SaveAs
    }

    public enum ProjectKind
    {
        None = 0,
        Executable,
        Library,
        Control,
        Document,
        Template,
        Workbook,
        Presentation,
        Database,
        Drawing,
        Model,
        Form,
        Report,
        Macro,
        Script,
        Package,
        Component,
        Service,
        Website,
        Plugin,
        Theme,
        Resource,
        Test,
        Sample,
        Custom,
        Other
    }

    public enum AccessKind
    {
        None = 0,
        Read,
        Write,
        ReadWrite
    }

    public enum ToolbarCommand
    {
        None = 0,
        New,
        Open,
        Save,
        SaveAll,
        Close,
        Cut,
        Copy,
        Paste,
        Delete,
        Undo,
        Redo,
        Find,
        Replace,
        Print,
        Run,
        Stop,
        Options,
        Help
    }

    public enum ModuleKind
    {
        Standard = 0,
        Class,
        Form,
        Document,
        Designer
    }

    public enum SortField
    {
        Name = 0,
        Kind,
        Position
    }

    public enum ListKind
    {
        Flat = 0,
        Tree
    }

    public enum GroupKind
    {
        None = 0,
        ByKind,
        ByName
    }

    public enum ChangeKind
    {
        Added = 0,
        Removed
    }

    public enum RankKind
    {
        First = 0,
        Last
    }

    public enum ErrorKind
    {
        None = 0,
        Syntax,
        Compile,
        Runtime,
        Other
    }

    public enum SearchKind
    {
        Text = 0,
        Symbol
    }

    public enum MatchMode
    {
        Partial = 0,
        Exact
    }

    public enum ComparisonMode
    {
        Binary = 0,
        Text
    }

    public enum ValidationState
    {
        Invalid = 0,
        Valid
    }

    public enum RequestState
    {
        Pending = 0,
        Done
    }

    public enum CacheState
    {
        Empty = 0,
        Filled
    }

    public enum LockState
    {
        Unlocked = 0,
        Locked
    }

    public enum ReloadMode
    {
        Keep = 0,
        Reload
    }

    [Flags]
    public enum TextFlags
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2,
        Wildcards = 4,
        RegularExpression = 8,
        Backwards = 16,
        SelectionOnly = 64
    }

    public enum TokenKind
    {
        Word = 0,
        Symbol
    }

    #endregion Enums

    #region Elements

    public interface IStatusFlags : IElement
    {
        bool IsAligned { get; }
        bool IsCentered { get; }
        bool IsJustified { get; }
    }

    public interface IListProvider : IElement
    {
        bool IsSelected { get; }
        bool GetKey();
        List<string> GetTitles();
    }

    public interface IEnabledItem : IElement
    {
        bool IsFlagged { get; }
    }

    public interface ISizeInfo : IElement
    {
        int Width { get; }
        int Height { get; }
    }

    public interface IItemGroup : IElement
    {
        IEnumerable<ILabelled> GetLabels();
    }

    public interface IDocumentInfo : IElement
    {
        string Caption2 { get; }
        DocumentFlags Kind { get; }
        string Tooltip { get; }
    }

    public interface ILabelled : IElement
    {
        string Label { get; }
        string Hint { get; }
    }

    public interface INamed : IElement
    {
        string Name { get; }
    }

    public interface IFormatter
    {
        string FormatName(ProjectKind kind);
        string FormatTitle(CommandId command);
    }

    public interface ILinkedNodes : IElement
    {
        IElement FirstChild { get; }
        IElement LastChild { get; }
        IElement Root { get; }
        bool HasChildren { get; }
    }

    public interface IImageRenderer
    {
        object CreateImage(IResource resource, ImageFormat format, ImageSize size);
        Image LoadImage(object source);
    }

    public interface IErrorSink
    {
        SortOrder Severity { get; }
        void ReportError(Exception exception, string message);
    }

    public interface IScreenshotSession : IDisposable
    {
        bool IsOpen { get; }
        void Close();
        string DocumentName { get; }
        string DocumentPath { get; }
        IPageView Open(IProjectNode project, string name, Bitmap image, SaveMode saveMode, bool overwrite, int index);
        void Attach(IPageView page);
        void Rename(string name);
        void SetDirty(bool dirty);
        bool IsDirty { get; }
    }

    public interface IColorInfo
    {
        string ColorName { get; }
        object ColorValue { get; }
        Color Color { get; }
    }

    public interface IPanelItem
    {
        string Text { get; set; }
        string Subtext { get; }
        bool IsActive { get; set; }
        int Index { get; }
        IPageView Owner { get; }
        IPageTarget Group { get; }
        void Commit();
    }

    public interface IStartStop
    {
        void Refresh();
        void Reload();
    }

    public interface IWindowSizer
    {
        void Resize(int width, int height);
        void Restore();
        IToolWindow CreateWindow(string caption, bool visible, Bitmap icon);
    }

    public interface ITextNode
    {
        string Name { get; }
        string Target { get; }
        void Activate();
    }

    public interface IResource : IDisposable
    {
        string Name { get; }
        string Location { get; }
        object Read(ImageFormat format, ImageSize size);
        IResource Open(string name);
    }

    public interface IHandler
    {
        void Subscribe(IControlHost host);
        void Notify(bool value);
    }

    public interface IControlHost : IDisposable
    {
        int DpiX { get; }
        int DpiY { get; }
        int ScalePercent { get; }
        int ScaleX(int value);
        int ScaleY(int value);
        bool IsHighDpi { get; }
        IThemeInfo Theme { get; }
        bool SupportsImageSize(ImageSize size);
        bool IsDarkTheme { get; }
        void SetTabPageText(TabPage page, string text);
        void DrawTabItem(TabControl tabControl, DrawItemEventArgs e);
        void DrawItem(DrawItemEventArgs e, string text, Image image);
        Bitmap ReplaceBackColor(Bitmap bitmap, Color color);
        void ApplyFormTheme(Form form);
        void ScaleForm(Form form);
        void ApplyUserControlTheme(UserControl control);
        void SetEditMode(TextBoxBase textBox, EditMode mode);
        void SetControlEnabled(Control control, bool enabled);
        void SetControlsEnabled(Control.ControlCollection controls, bool enabled);
        void SetComboBoxEnabled(ComboBox comboBox, bool enabled);
        void AlignControl(Control control, Control reference);
    }

    public interface IPageTarget
    {
        string Name { get; }
        bool IsAvailable { get; }
        IProjectNode Project { get; }
        void Activate();
    }

    public interface IProjectNode
    {
        IProjectNode GetChild(string name);
        IPageView GetPage(string name, int index);
        IPageTarget AddTarget(string name, string caption, StartMode startMode, StopMode stopMode, int position);
        bool IsValid { get; }
        ModuleKind ModuleKind { get; set; }
        bool IsVisible { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int ZOrder { get; set; }
        string Caption { get; set; }
        bool IsDocked { get; }
        void Show();
        void Hide();
        string Key { get; }
        IPanelItem AddItem(string text);
        IPanelItem FindItem(string text);
        List<IPanelItem> Items { get; }
    }

    public interface ISummaryProvider
    {
        string Folder { get; }
        string Pattern { get; }
        string Filter { get; }
        string Extension { get; }
        List<IMetaElement> GetFiles(SelectMode mode);
        IMetaElement FindFile(string name);
    }

    public interface IElement
    {
        string Caption { get; }
        string Description { get; }
        MemberFlags NodeKind { get; }
        OptionFlags NodeFlags { get; }
        IElement Parent { get; }
        IProject Owner { get; }
        string Key { get; }
        string Title { get; }
        string Subtitle { get; }
        string BuildName(CheckState state, StepMode mode);
        int Count { get; }
        IEnumerable<INamed> Items { get; }
        IFilterSet GetFilter(PathKind kind, AccessKind access);
        bool ApplyFilter(IFilterSet filter, AccessKind oldAccess, AccessKind newAccess);
        bool ContainsLine(int line);
        bool Find(AccessKind access, string text, TextFlags flags, MatchMode matchMode, ComparisonMode comparison, out IFilterSet start, out IFilterSet end, out bool wrapped);
        string Path { get; }
        string FullName { get; }
        bool CanEdit();
        bool CanDelete();
        List<string> GetLines(SymbolKind kind);
        List<string> GetLinesBefore(SymbolKind kind, int count);
        List<string> GetLinesAfter(SymbolKind kind, int count);
        ProjectKind Layout { get; }
        Dictionary<string, object> SaveState();
        void RestoreState(Dictionary<string, object> state);
        IElement Previous { get; }
        IElement Next { get; }
        List<IElement> GetChildren();
        string GetDisplayText();
        IEnumerable<IElement> GetDescendants(NodeFilterFlags filter);
        CommandId GetCommand();
        IElement GetDeclaration();
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        bool IsReadOnly { get; }
        bool IsPublic { get; }
        bool IsPrivate { get; }
        bool IsFriend { get; }
        bool IsStatic { get; }
        bool IsShared { get; }
        bool IsDefault { get; }
        bool IsHidden { get; }
        bool IsObsolete { get; }
        bool IsGenerated { get; }
        bool SupportsDisplay(DisplayMode mode);
        bool HasParameters { get; }
        bool HasReturnValue { get; }
        bool HasBody { get; }
        bool HasComments { get; }
        string Signature { get; }
        IEnumerable<IDocumentInfo> Documents { get; }
        List<IElement> References { get; }
        IElement GetContainer();
        List<IElement> GetSiblings();
        IElement FindElement(string name, IFilterSet range);
        List<string> GetAttributes();
        List<string> GetComments();
        string Identifier { get; }
        ConnectionState GetKind();
        string GetTooltip();
    }

    public interface IPageView : IOptionPage
    {
        int Index { get; }
        string Title { get; set; }
        void Activate();
        void Deactivate();
        bool IsLocked { get; set; }
        string Caption { get; }
        void SetDetails(string text, SaveMode saveMode, bool visible, Bitmap image, Color color);
        string Comment { get; set; }
    }

    #endregion Elements

    #region Designer

    public interface IControlItem : IDisposable, IEquatable<IControlItem>
    {
        MemberFlags Flags { get; set; }
        IDocumentHost Host { get; }
        string TypeName { get; }
        string Name { get; set; }
        int TabIndex { get; set; }
        AnchorStyles Anchor { get; set; }
        string ProgId { get; }
        int Level { get; }
        void Select();
        List<IControlItem> Controls { get; }
        List<IControlItem> SelectedControls { get; }
        Size GetDefaultSize();
        string Caption { get; }
        void CollectControls(List<IControlItem> controls, List<IControlItem> selected, ListKind listKind, LoadFlags loadFlags, GroupKind groupKind, BuildMode buildMode, string prefix, int level, List<IControlItem> result, ref int count);
        Size Size { get; }
        object Instance { get; }
        Image GetImage(ImageSize size);
        string Text { get; set; }
        IControlItem Clone(IControlItem parent);
        int Left { get; set; }
        string Tag { get; set; }
        IControlItem Parent { get; }
        IControlItem Container { get; }
        bool IsContainer { get; }
        int Top { get; set; }
        bool IsForm();
        bool IsUserControl();
        bool IsFrame();
        bool IsLabel();
        bool HasCaption { get; }
        bool IsTextBox();
        bool HasText { get; }
        bool IsCommandButton();
        bool IsCheckBox();
        bool IsOptionButton();
        bool IsComboBox();
        bool IsListBox();
        bool IsScrollBar();
        bool IsTimer();
        bool IsPictureBox();
        bool IsImage();
        bool IsShape();
        bool IsLine();
        bool IsMenu();
        bool IsTabStrip();
        bool IsMultiPage();
        bool IsPage();
        bool IsToggleButton();
        bool IsSpinButton();
        bool IsDriveListBox();
        bool IsVisible { get; }
        bool IsContainedIn(IControlItem other);
        bool IsDirListBox();
        bool IsFileListBox();
        bool IsOleControl();
        bool IsDataControl();
        bool IsActiveXControl();
        bool IsWindowless();
        bool IsLightweight();
        bool IsDefault();
        bool IsCancel();
        bool IsLocked();
        bool IsEnabled { get; }
        bool HasEvents();
        int Width { get; set; }
        int Height { get; set; }
        IControlItem TopLevel { get; }
        int Depth { get; }
        RightToLeft RightToLeft { get; }
        void Refresh();
        void SetProperty(string name, object value, CultureInfo culture);
        object GetProperty(string name);
        ISite Site { get; }
        Size GetPreferredSize();
        bool HasProperty(string name);
        int ZOrder { get; set; }
        int HelpContextId { get; set; }
        IMetaElement Element { get; }
        string FullName { get; }
        int Index { get; set; }
        int ChildCount { get; }
        int SelectedCount { get; }
        string Description { get; }
    }

    public interface ILinkTarget
    {
        string Url { get; }
        string Anchor { get; }
        string Tag { get; }
        IMetaElement Target { get; }
    }

    public interface IDocumentHost : IDisposable
    {
        event EventHandler<ControlAddedEventArgs> ControlAdded;
        event EventHandler<ControlRemovedEventArgs> ControlRemoved;
        event EventHandler<ControlRenamedEventArgs> ControlRenamed;
        event EventHandler SelectionChanged;
        event EventHandler Closed;
        IControlItem AddControl(string typeName, string name, string containerName);
        void ClearSelection();
        void SelectControl(IControlItem control);
        IControlItem FindControl(string name);
        bool ContainsControl(string name);
        List<IControlItem> GetControls(ListKind listKind, SortField sortField, LoadFlags loadFlags, GroupKind groupKind);
        List<IControlItem> SelectedControls { get; }
        ErrorKind LastError { get; }
        OptionFlags Flags { get; }
        IProject Project { get; }
        IControlItem RootControl { get; }
        IControlItem GetControlByPath(string path);
        void SelectControls(List<string> names);
        void BringToFront();
        Dictionary<string, string> GetProperties(string filter, IControlItem control);
        void SetProperty(IControlItem control, string name, string value);
        IStartStop BeginUpdate(string description);
        CultureInfo Culture { get; }
        void Save();
        void Refresh();
        void Activate();
    }

    #endregion Designer

    #region Code ranges

    public interface IFilterSet
    {
        int StartLine { get; }
        int EndLine { get; }
        bool IsEmpty { get; }
        bool IsSingleLine { get; }
        bool IsValid { get; }
        bool IsSelected { get; }
        IFilterSet Clone();
        bool Find(string text, TextFlags flags, out IFilterSet found);
        bool Find(string text, TextFlags flags, out IFilterSet found, out List<IDisplayNames> names);
        bool Find(IFilterSet range, string text, TextFlags flags, MatchMode matchMode, ComparisonMode comparison, out IFilterSet start, out IFilterSet end, out bool wrapped);
        bool Find(IFilterSet range, string text, TextFlags flags, MatchMode matchMode, ComparisonMode comparison, out IFilterSet start, out IFilterSet end, out bool wrapped, out List<IDisplayNames> names);
        List<string> GetLinesBefore(SymbolKind kind, int count);
        List<string> GetLinesAfter(SymbolKind kind, int count);
        string GetLine(int line);
        string GetText(IFilterSet other);
        string GetText(StatementRef statement);
        bool Contains(IFilterSet other);
        bool Intersects(IFilterSet other);
        bool IsBefore(IFilterSet other);
        bool IsAfter(IFilterSet other);
        bool IsEqualTo(IFilterSet other);
        bool Select();
        bool Delete();
        bool Contains(int line, int column);
        bool IsStatement(StatementRef statement);
        IHostWindow Window { get; }
        void SetBookmark(ToggleState state);
        bool Insert(string text);
        bool Extend(IFilterSet other);
        bool Comment();
        bool Replace(string text);
        bool Replace(IFilterSet range, string text, ReplaceFlags flags);
        bool Replace(IFilterSet range, string oldText, string newText);
        bool MoveTo(IFilterSet target);
    }

    #endregion Code ranges

    #region Host

    public interface IApplicationHost : IWin32Window, IDisposable
    {
        event EventHandler<HostEventArgs> DocumentOpened;
        event EventHandler<HostEventArgs> DocumentClosed;
        event EventHandler Idle;
        event EventHandler ThemeChanged;
        event EventHandler ModeChanged;
        event EventHandler ProjectAdded;
        event EventHandler ProjectRemoved;
        event EventHandler SelectionChanged;
        event EventHandler Exiting;
        void SetCulture(CultureInfo culture);
        IErrorSink ErrorSink { get; set; }
        ItemKind HostKind { get; }
        bool IsRunning { get; }
        IDisposable SuspendEvents();
        IAddInContext Context { get; }
        IFolder RootFolder { get; }
        IProject ActiveProject { get; }
        object GetService(Type serviceType);
        object GetService(Guid serviceId, Guid interfaceId);
        Size ScreenSize { get; }
        void Activate();
        void Deactivate();
        List<string> RecentFiles { get; }
        void OpenFile(string path);
        IEditableOption AddOption(string name, object value, string category);
        IProjectNode GetNode(string key);
        List<IProjectNode> Nodes { get; }
        List<IProjectNode> GetNodes(MessageCode code);
        IProjectNode CreateNode(string name, uint flags);
        IPageView GetPage(MessageCode code, int index, int offset = 0);
        bool IsDebugging { get; }
        bool IsDesignMode { get; }
        bool IsRunMode { get; }
        bool IsBreakMode { get; }
        int Version { get; }
        bool IsReadOnly { get; }
        bool IsVisible { get; }
        IWindowSizer GetWindowSizer(string caption);
        bool SupportsThemes { get; }
        List<ISummaryProvider> GetSummaries(FilterMode mode);
        string ResolvePath(string path);
        bool IsValidName(string name);
        void SetBusy(bool busy);
        string HostName { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        string InstallFolder { get; }
        string DataFolder { get; }
        string TempFolder { get; }
        IOptionSet GetOptions(OptionFlags flags);
        List<IProject> GetProjects();
        List<IAddInContext> Contexts { get; }
        ViewState ViewState { get; }
        IAddInContext ActiveContext { get; }
        string CommandLine { get; }
        object GetObject(string name);
        object GetValue(PropertyScope scope, OptionFlags flags, object defaultValue);
        bool IsElevated { get; }
        IMetaElement ActiveElement { get; }
        Color BackColor { get; }
        bool CanClose();
        void Close();
        string RegistryPath { get; }
        string SettingsPath { get; }
        string LogPath { get; }
        int ProcessId { get; }
        IFolderHost FolderHost { get; }
        IAddInHost AddInHost { get; }
        string Language { get; }
        string LanguageVersion { get; }
        bool IsInitialized { get; }
        bool Supports(OptionFlags flags);
        bool SupportsExport(OptionFlags flags, ExportMode mode);
        bool HasProjects { get; }
        List<OptionFlags> SupportedFlags { get; }
        IEditableOption GetOption(TargetKind target);
        string GetFlagName(OptionFlags flags);
        bool IsMultiProject { get; }
        ISummaryProvider CreateSummary(string folder, string pattern, string filter);
        ISummaryProvider GetSummary(string folder);
        IColorInfo GetColor(string name);
        IColorInfo GetColor(object value);
        List<IColorInfo> SystemColors { get; }
        List<IColorInfo> CustomColors { get; }
        IMetaElement GetElement(Type type);
        List<string> GetLanguages();
        string Translate(string text);
        IControlHost ControlHost { get; }
        IImageRenderer ImageRenderer { get; }
        IFormatter Formatter { get; }
        WindowKind WindowKind { get; }
        object CreateObject(string progId, string name, string arguments);
        bool SaveAll();
        void Refresh();
        List<ISummaryProvider> GetSummaries(OptionFlags flags);
        IAddInContext GetContext(ScopeKind scope);
        object Application { get; }
        void ShowOptions();
        ViewPart ActiveViewPart { get; }
        PanelPart ActivePanelPart { get; }
        void ShowHelp();
        void ShowAbout();
        IMetaElement FindElement(string name);
        string[] GetFileExtensions();
        IMetaElement FindElement(string name, OptionFlags flags);
        string GetElementName(string name, OptionFlags flags);
        object Unwrap(object value);
        SearchScope SearchScope { get; set; }
        void BeginUpdate();
        void EndUpdate();
        void CancelUpdate();
        string ExpandVariables(string text);
        string GetSetting(string section, string key);
        IScreenshotSession StartSession(ToolbarCommand command);
        IScreenshotSession StartSession(string id, string title, string folder, int count, bool automatic, RefreshCallback callback);
        IScreenshotSession StartSession(Guid id, string title, string folder, int count, bool automatic, RefreshCallback callback);
    }

    public interface IFolder : IResource, IDisposable
    {
        List<string> GetFileNames();
        IProject AddItem(string name, ItemType type, string template, string folder);
        IProject FindProject(string name, bool recursive);
        void RemoveItems(List<string> names);
        void Remove(string name);
        void Clear();
        string Name2 { get; }
        string Path { get; }
        string Label { get; set; }
        void Save();
        void MoveTo(IFolder target);
        void Rename(string name);
        void Import(string path);
        void Export(string path);
        void AddReference(string reference);
        void Refresh();
        void RemoveReference(string reference);
        string Kind { get; }
        IProject AddFile(string path, AddMode mode);
        List<IFolder> Children { get; }
        List<IProject> Members { get; }
        void Search(List<IProject> results, OptionFlags flags, SearchFlags searchFlags, SearchKind kind, string text);
        IKeyedItem Config { get; }
        string GetFullName(ExpandMode mode);
        string Version { get; }
        string Author { get; }
        string Language { get; }
        int GetIndex(RankKind rank);
        List<string> References { get; }
        IFolder Root { get; }
        List<string> Tags { get; }
        List<IKeyedItem> Settings { get; }
        List<string> Errors { get; }
        object GetProperty(string name);
        IRecord GetRecord(string name);
        List<IFolder> GetFolders(OptionFlags flags);
        bool Contains(string name);
        List<string> Warnings { get; }
        bool IsRoot { get; }
        bool Supports(OptionFlags flags);
        OptionFlags Flags { get; }
        NodeKind NodeKind { get; }
        List<string> Keys { get; }
        List<IRecord> Records { get; }
        List<IElement> Elements { get; }
        string Description { get; }
        IProject Parent { get; }
        string GetSetting(string section, string key);
    }

    public interface IKeyedItem
    {
        string Name { get; }
        string Value { get; }
        object GetValue(string key);
    }

    public interface IProject : IResource, IDisposable
    {
        IProject AddItem(string name, string template);
        void Refresh();
        IFolder Item { get; }
        string GetTitle();
        string GetFullName(ExpandMode mode);
        int GetCount(ChangeKind kind);
        List<IProject> GetDependencies(TokenKind kind);
        IAddInContext GetContext(SearchFlags flags);
        object GetProperty(string name);
        void SetProperty(string name, object value);
        bool Validate();
        bool IsReadOnly { get; }
        bool IsHidden { get; }
        bool IsDirty { get; }
        bool Contains(string name);
        bool HasMatches(SearchFlags flags);
        bool IsLoaded { get; }
        bool IsSelected { get; }
        IEnumerable<ILabelled> Fields { get; }
        bool Save();
        bool Compile();
        bool Search(SearchFlags flags, SearchKind kind);
        bool IsExpanded { get; }
        bool IsVisible { get; }
        bool Replace(SearchFlags flags, SearchKind kind);
        bool Close();
        void SetDirty(bool dirty);
        string Caption { get; }
        OptionFlags Flags { get; }
        object Data { get; }
        IProject Parent { get; }
        List<string> Keys { get; }
        List<IElement> Children { get; }
        bool IsBuilt { get; }
        void SetTitle(string title);
        IHostWindow Host { get; }
        string Description { get; }
        object Tag { get; }
    }

    public interface IRecord : IDisposable
    {
        ISummaryProvider GetSummary();
        IFolder Owner { get; }
        int Index { get; }
        bool IsOpen { get; }
        string Name { get; }
        string Path { get; }
        string GetFullName(ExpandMode mode);
        string Extension { get; }
        bool IsModified { get; }
        int LineCount { get; }
        int ColumnCount { get; }
        string Text { get; }
        string Encoding { get; }
        int Version { get; }
        bool IsBinary { get; }
        string Author { get; }
        SourceKind SourceKind { get; }
        string Created { get; }
        string Modified { get; }
        bool IsReadOnly { get; }
        bool IsHidden { get; }
        bool IsSystem { get; }
        string Checksum { get; }
        bool IsLinked { get; }
        string Link { get; }
        object GetProperty(string name);
        void Close();
        bool Exists { get; }
    }

    public interface IFolderHost : IResource, IDisposable
    {
        IFolder AddFolder(string name, string path, OptionFlags flags, InsertMode mode, string template);
        string GetDefaultPath();
        void Save(bool force);
        string ResolvePath(string path, string basePath);
        string GetFullName(ExpandMode mode, CaseMode caseMode);
        List<IFolder> GetFolders(OptionFlags flags);
        IFolder OpenFolder(string path, OpenMode mode);
        object GetProperty(string name);
        ITextNode Selected { get; set; }
        List<ITextNode> Children { get; }
        List<string> Names { get; }
        List<string> Paths { get; }
        List<IFolder> Folders { get; }
        List<IFolder> GetRootFolders(OptionFlags flags);
        bool IsEmpty();
        void Rename(string name);
        void Clear();
        event EventHandler Opened;
        event EventHandler Closed;
        event EventHandler Saved;
        event EventHandler Changed;
        event EventHandler<FolderRenamedEventArgs> FolderRenamed;
        event EventHandler<FolderEventArgs> FolderAdded;
        event EventHandler<FolderEventArgs> FolderRemoved;
        event EventHandler<FolderEventArgs> FolderMoved;
    }

    #endregion Host
}
