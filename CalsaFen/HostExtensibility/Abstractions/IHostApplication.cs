/*
 * Declares the contract between the add-in and its host: enums of kinds, modes and bit flags, a
 * callback delegate, and interfaces for code elements, cursors over code text, designers,
 * projects, references and the host window. Only declarations appear here, with no method bodies,
 * so behaviour lives in whatever types implement these interfaces. The interfaces link into a
 * graph. HostExtension's FolderHost yields an IHostItem2, which creates and finds
 * IProjectComponent projects. Projects return ElementContainer items, whose CodeElements lead to
 * CodeElementInfo, and CodeElementInfo.GetPoint yields CodeCursor positions. Enums marked [Flags]
 * are bit sets that may be combined with bitwise OR; the others are plain ordinals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Abstractions
{
    #region Delegates

    /// <summary>
    /// A delegate rather than an interface despite its name: any parameterless method returning
    /// void can be assigned to it and invoked.
    /// </summary>
    public delegate void IClickHandler();

    #endregion Delegates

    #region Enums

    /// <summary>
    /// Element kinds and host products share one ordinal sequence: Unknown is 0 and each following
    /// name is one more than the last, so Project is 1, Property 10, VB50 11 and VisualBasic6 23.
    /// </summary>
    public enum HostKind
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
        Property,
        VB50,
        VB60,
        VBA,
        VS2010,
        VS2012,
        VS2013,
        VS2015,
        VS2017,
        VS2019,
        VS2022,
        /// <summary>
        /// Vba (21) is a different value from VBA (13), just as VisualBasic5 (22) and VisualBasic6
        /// (23) differ from VB50 (11) and VB60 (12), so a test for one spelling does not match the
        /// other.
        /// </summary>
        Vba,
        VisualBasic5,
        VisualBasic6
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

    /// <summary>
    /// Each column has its own bit, so Name | Value is 5 and a single column is tested with (flags
    /// &amp; ColumnFlags.Type) != 0.
    /// </summary>
    [Flags]
    public enum ColumnFlags
    {
        None = 0,
        Name = 1,
        Type = 2,
        Value = 4
    }

    /// <summary>
    /// None is 0, the value an unset field holds, and Unknown is the last member at 21; without
    /// [Flags] these are plain ordinals, so OR-ing two of them gives another member or an unnamed
    /// number, not a set.
    /// </summary>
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

    /// <summary>
    /// Each named member is a distinct power of two, so they combine freely: Startup | Forced is 9
    /// and Startup | Deferred | Forced is 13.
    /// </summary>
    [Flags]
    public enum LoadFlags
    {
        None = 0,
        Startup = 1,
        Deferred = 4,
        Forced = 8
    }

    /// <summary>
    /// Backed by long so the flag set can use bits above 31; the lower members are written as
    /// decimal powers of two, from Visible = 1 (bit 0) to Compiled = 524288 (bit 19), and the rest
    /// as shifts.
    /// </summary>
    [Flags]
    public enum HostFeature : long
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
        Compiled = 524288,
        CSharp = 1L << 20,
        VisualBasic = 1L << 21,
        VisualBasicClassic = 1L << 22,
        Vba = 1L << 23,
        VisualBasic_6_0_x86 = 1L << 24,
        Word = 1L << 25,
        FormsDesigner = 1L << 26,
        NestedCodeElements = 1L << 27,
        NotRequired = 1L << 28,
        Project = 1L << 29,
        SolutionOrder = 1L << 30,
        /// <summary>
        /// TabWidth = 1L &lt;&lt; 31 is 2147483648, one more than int.MaxValue, so this value and
        /// any combination holding it do not fit in an int and must stay in long.
        /// </summary>
        TabWidth = 1L << 31,
        /// <summary>
        /// VBNet and VB6 are aliases holding the same values as VisualBasic and VisualBasicClassic,
        /// so a switch cannot list both names of a pair, and ToString may print either name.
        /// </summary>
        VBNet = VisualBasic,
        VB6 = VisualBasicClassic,
        /// <summary>
        /// All is only the four language bits, 1L &lt;&lt; 20 to 1L &lt;&lt; 23, whose sum is
        /// 15728640; every bit below 20 lies outside it, as do VisualBasic_6_0_x86, Word and the
        /// other higher bits.
        /// </summary>
        All = CSharp | VisualBasic | VisualBasicClassic | Vba
    }

    public enum ToggleState
    {
        Off = 0,
        On
    }

    public enum NameKind
    {
        Collapsed = 0,
        Expanded,
        Absolute,
        DosFilename,
        FileName,
        FilePath,
        FullPath
    }

    public enum EditMode
    {
        ReadOnly = 0,
        Editable
    }

    public enum TextScope
    {
        Hidden = 0,
        Visible,
        Default,
        SingleLine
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

    /// <summary>
    /// All is its own bit (16), not the union of Projects, Folders, Files and Members (which is
    /// 15), so a value of All does not pass a test such as (flags &amp; EntryKind.Files) != 0.
    /// </summary>
    [Flags]
    public enum EntryKind
    {
        None = 0,
        Projects = 1,
        Folders = 2,
        Files = 4,
        Members = 8,
        All = 16,
        IncludeDeclaration = 32,
        Immediate = 64,
        ExcludeDescendants = 128,
        Member = 256
    }

    public enum RangeMode
    {
        Equal = 0,
        Different,
        Lines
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
        Grid,
        Active,
        Explicit
    }

    public enum ScopeKind
    {
        None = 0,
        Document,
        Project,
        Solution,
        Any,
        Designer,
        Code,
        Text,
        Active,
        ActiveDocument
    }

    /// <summary>
    /// None is the last member (3), so default(PathOption) and a zeroed field mean IgnoreCase, not
    /// None.
    /// </summary>
    public enum PathOption
    {
        IgnoreCase = 0,
        MatchCase,
        ActiveProject,
        None
    }

    /// <summary>
    /// Change operations take 1 to 7 (Add to Refresh), Undefined is 8, and type kinds run from
    /// Class 9 to UserDefined 13, all in one ordinal sequence.
    /// </summary>
    public enum HostTypeKind
    {
        None = 0,
        Add,
        Remove,
        Rename,
        Move,
        Copy,
        Edit,
        Refresh,
        Undefined,
        Class,
        Enum,
        Interface,
        Module,
        UserDefined
    }

    public enum ResultFormat
    {
        Declared = 0,
        Referenced,
        StripCommentMarkers
    }

    public enum TargetKind
    {
        None = 0,
        Document,
        Project,
        Application
    }

    public enum PropertyLookupOptions
    {
        Small = 0,
        Medium,
        Large,
        System
    }

    public enum SettingKind
    {
        None = 0,
        Instance,
        Shared,
        Global,
        User
    }

    public enum RegistrationKind
    {
        None = 0,
        Opened,
        Closed,
        Saved,
        Changed,
        Activated,
        Deactivated,
        Object,
        Project
    }

    public enum ReadMode
    {
        Text = 0,
        Binary,
        Save,
        Discard
    }

    [Flags]
    public enum ReplaceOptions
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2
    }

    public enum ConstantMode
    {
        Overwrite = 0,
        Append,
        RemovePrefix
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

    public enum ReferenceCode
    {
        None = 0,
        File,
        Memory,
        Database,
        Web,
        Project,
        /// <summary>
        /// TypeLib (6) and TypeLibrary (7) are separate values, so code matching a type library
        /// reference has to name the one it actually receives.
        /// </summary>
        TypeLib,
        TypeLibrary
    }

    /// <summary>
    /// Debug is 0 here, while BuildStage in CalsaFen.Core numbers its Debug as 1, so values of the
    /// two enums are not interchangeable.
    /// </summary>
    public enum BuildMode
    {
        Debug = 0,
        Release,
        StandardFirst,
        UdtFirst
    }

    /// <summary>
    /// Structural kinds take 0 to 6 (None to Unknown) and project styles 7 to 12 (StandardProject
    /// to WebSiteProject), in one ordinal sequence.
    /// </summary>
    public enum ProjectKind
    {
        None = 0,
        Root,
        Folder,
        Project,
        Item,
        Member,
        Unknown,
        StandardProject,
        DeployableProject,
        WebApplicationBased,
        WebApplicationProject,
        WebSiteBased,
        WebSiteProject
    }

    /// <summary>
    /// Read, Write and ReadWrite are 1, 2 and 3, but without [Flags] they are plain ordinals, like
    /// the name and path modes that follow them, so FileName is 4 and Existing is 8.
    /// </summary>
    public enum LoadMode
    {
        None = 0,
        Read,
        Write,
        ReadWrite,
        FileName,
        FilePath,
        Name,
        Identity,
        Existing,

        // the name ReferenceAdapter gives the file path it looks a project up by
        Default = FilePath
    }

    public enum ComponentLoadMode
    {
        None = 0,
        New,
        Existing,
        Link,
        CodePath,
        FullCodePath,
        FileName,
        Name,
        ByName,
        ByIdentity,
        ByFullPath,
        ByFileName
    }

    public enum ProjectType
    {
        Before = 0,
        After,
        Replace
    }

    /// <summary>
    /// Search options take the low bits (MatchCase 1 to IncludeComments 16) and layout and grouping
    /// options the higher ones (Flat 32 to Tree 512), so MatchCase | Modules is 257.
    /// </summary>
    [Flags]
    public enum CollectMode
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2,
        Wildcards = 4,
        RegularExpression = 8,
        IncludeComments = 16,
        Flat = 32,
        Hierarchical = 64,
        IncludeGroups = 128,
        Modules = 256,
        Tree = 512
    }

    public enum ComponentRequest
    {
        None = 0,
        Module,
        Class,
        Form,
        UserControl,
        Document,
        Designer,
        Other,
        ClassModule,
        StandardModule
    }

    /// <summary>
    /// Element kinds run from Declaration 1 to Comment 14, and movement actions from
    /// StartOfDocument 15 to SkipWhitespaceRight 29.
    /// </summary>
    public enum CursorAction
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
        Comment,
        StartOfDocument,
        EndOfDocument,
        StartOfLine,
        EndOfLine,
        StartOfWord,
        EndOfWord,
        NextCharacter,
        PreviousCharacter,
        NextLine,
        PreviousLine,
        EndOfNextLine,
        EndOfPreviousLine,
        SkipEmptyLines,
        SkipWhitespaceLeft,
        SkipWhitespaceRight,
        /// <summary>
        /// These four are aliases with the values of EndOfLine (18), StartOfDocument (15),
        /// StartOfLine (17) and EndOfPreviousLine (26), so they add no new actions and a switch may
        /// use only one name of each pair.
        /// </summary>
        LineEnd = EndOfLine,
        DocumentStart = StartOfDocument,
        LineStart = StartOfLine,
        PreviousLineEnd = EndOfPreviousLine
    }

    public enum PathKind
    {
        Relative = 0,
        Absolute
    }

    /// <summary>
    /// Each state is a separate bit, so a document that is Open, Modified and ReadOnly holds 7.
    /// </summary>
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

    public enum ViewKind
    {
        Text = 0,
        Html
    }

    public enum PropertyKind
    {
        Bitmap = 0,
        Icon,
        Png
    }

    /// <summary>
    /// The bits are not in declaration order, since Private (8) comes after Public (16);
    /// ProtectedFriend is its own bit (64), not Protected | Friend, which would be 36.
    /// </summary>
    [Flags]
    public enum MemberFlags
    {
        None = 0,
        Any = 1,
        Protected = 4,
        Public = 16,
        Private = 8,
        Friend = 32,
        ProtectedFriend = 64,
        Static = 128,
        ReadOnly = 256,
        WithEvents = 512,
        Optional = 1024
    }

    public enum SelectMode
    {
        Single = 0,
        Multiple
    }

    public enum ListFilter
    {
        Global = 0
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
        SaveAs,
        Default,
        image_only,
        caption_only,
        image_and_caption
    }

    /// <summary>
    /// Plain ordinals counted from None = 0: file and document kinds run from Executable 1 to Any
    /// 27, and code constructs from CodeFile 28 to Unsupported 81, so inserting a member shifts
    /// every later value and any stored number.
    /// </summary>
    public enum CodeElementKind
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
        Other,
        Default,
        Any,
        CodeFile,
        Module,
        Structure,
        Interface,
        Struct,
        Class,
        Delegate,
        Enum,
        Namespace,
        CodeRegion,
        Region,
        Method,
        Procedure,
        Function,
        Constructor,
        Destructor,
        Operator,
        DeclareStatement,
        Property,
        PropertyGet,
        PropertyLet,
        PropertySet,
        Indexer,
        Event,
        EventAdd,
        EventRemove,
        EventRaiseEvent,
        Field,
        Variable,
        Constant,
        ModuleVariable,
        ModuleField,
        ModuleConstant,
        ClassField,
        ClassConstant,
        StructField,
        StructConstant,
        StructureField,
        StructureProperty,
        LocalVariable,
        LocalConstant,
        MethodVariable,
        MethodConstant,
        EnumMember,
        Type,
        TypeMember,
        Parameter,
        Import,
        ImportStatement,
        Option,
        Attribute,
        Comment,
        Deleted,
        Unsupported,
        // The names the Visual Studio host's code gives to the kinds above (its types from CodeStruct to CodeEnum
        // are compared as a range: Struct, Class, Delegate, Enum stand in that order).
        CodeNamespace = Namespace,
        CodeStruct = Struct,
        CodeClass = Class,
        CodeDelegate = Delegate,
        CodeEnum = Enum,
        CodeFunction = Method,
        CodeProperty = Property,
        CodeVariable = Variable,
        CodeConstant = Constant,
        CodeEvent = Event,
        CodeParameter = Parameter,
        CodeAttribute = Attribute,
        // The names the VBA code model's kinds go by elsewhere in the add-in.
        Declare = DeclareStatement,
        EnumItem = EnumMember,
        UserDefinedType = Type,
        /// <summary>
        /// These follow UserDefinedType, an alias for Type (72), so they take 73, 74 and 75, the
        /// same values as TypeMember, Parameter and Import; equality tests cannot tell each pair
        /// apart and a switch cannot list both.
        /// </summary>
        mtLookForEvents,
        mtLookForMethods,
        mtLookForProperties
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

    public enum CountMode
    {
        First = 0,
        Last,
        IncludeSelf
    }

    public enum HostMode
    {
        None = 0,
        Syntax,
        Compile,
        Runtime,
        Other,
        Designer
    }

    /// <summary>
    /// None is 2, so default(ItemFilter) is Text.
    /// </summary>
    public enum ItemFilter
    {
        Text = 0,
        Symbol,
        None
    }

    /// <summary>
    /// None is 3, so default(NestingMode) is Partial.
    /// </summary>
    public enum NestingMode
    {
        Partial = 0,
        Exact,
        ExcludeBlocks,
        None
    }

    public enum ComparisonMode
    {
        Binary = 0,
        Text
    }

    public enum ControlScope
    {
        Invalid = 0,
        Valid,
        UserClass
    }

    public enum TabScope
    {
        Pending = 0,
        Done,
        NoTabIndex
    }

    public enum MemberSet
    {
        Empty = 0,
        Filled
    }

    public enum ControlContext
    {
        Unlocked = 0,
        Locked,
        Default
    }

    public enum RegistrationOptions
    {
        Keep = 0,
        Reload
    }

    /// <summary>
    /// Each option is one bit, so MatchCase | WholeWord | Backwards is 19 and Keyword |
    /// PatternSearch is 384.
    /// </summary>
    [Flags]
    public enum SearchFlags
    {
        None = 0,
        MatchCase = 1,
        WholeWord = 2,
        Wildcards = 4,
        RegularExpression = 8,
        Backwards = 16,
        SelectionOnly = 64,
        Keyword = 128,
        PatternSearch = 256
    }

    public enum TokenKind
    {
        Word = 0,
        Symbol
    }

    #endregion Enums

    #region Elements

    /// <summary>
    /// Like the other element interfaces in this region it extends CodeElementInfo, so an
    /// implementation must also supply that whole contract of names, flags, positions and children.
    /// </summary>
    public interface IStatusFlags : CodeElementInfo
    {
        bool IsDefinedHere { get; }
        bool IsDefault { get; }
        bool IsHidden { get; }
    }

    public interface ICodeMethod : CodeElementInfo
    {
        bool IsModified { get; }
        bool IsLockedByHost();
        List<string> GetSubNames();
    }

    public interface ICodeProperty : CodeElementInfo
    {
        bool IsExpanded { get; }
    }

    public interface ISizeInfo : CodeElementInfo
    {
        int Width { get; }
        int Height { get; }
    }

    public interface IItemGroup : CodeElementInfo
    {
        IEnumerable<ILabelled> GetLabels();
    }

    public interface ICodeParameter : CodeElementInfo
    {
        string LocalName { get; }
        ParameterKind ParameterKind { get; }
    }

    /// <summary>
    /// How a parameter is passed, numbered as EnvDTE80.vsCMParameterKind: In (ByVal), Ref (ByRef), Out, Optional and
    /// ParamArray; an optional parameter of VBA combines Optional with In or Ref.
    /// </summary>
    [Flags]
    public enum ParameterKind
    {
        /// <summary>
        /// As bit flags, an optional ByRef parameter holds Optional | Ref = 10 and an optional
        /// ByVal one Optional | In = 9; a single bit is tested with (kind &amp;
        /// ParameterKind.Optional) != 0.
        /// </summary>
        None = 0,
        In = 1,
        Ref = 2,
        Out = 4,
        Optional = 8,
        ParamArray = 16
    }

    public interface ILabelled : CodeElementInfo
    {
        string Label { get; }
        string Hint { get; }
    }

    public interface INamed : CodeElementInfo
    {
        string Name { get; }
    }

    public interface IFormatter
    {
        string FormatName(CodeElementKind kind);
        string FormatTitle(CommandId command);
    }

    public interface ILinkedNodes : CodeElementInfo
    {
        CodeElementInfo FirstChild { get; }
        CodeElementInfo LastChild { get; }
        CodeElementInfo Root { get; }
        bool HasChildren { get; }
    }

    /// <summary>
    /// The format and size arguments reuse PropertyKind (Bitmap, Icon, Png) and
    /// PropertyLookupOptions (Small to System); CreateImage returns object, the same type LoadImage
    /// accepts as its source.
    /// </summary>
    public interface IImageRenderer
    {
        object CreateImage(HostSession resource, PropertyKind format, PropertyLookupOptions size);
        Image LoadImage(object source);
    }

    public interface IErrorSink
    {
        SortOrder Severity { get; }
        void ReportError(Exception exception, string message);
    }

    /// <summary>
    /// Being IDisposable, a session should be disposed, for example in a using block, once the
    /// caller is done with it; Open hands back an IButtonItem, the type Attach takes.
    /// </summary>
    public interface IScreenshotSession : IDisposable
    {
        bool IsOpen { get; }
        void Close();
        string DocumentName { get; }
        string DocumentPath { get; }
        IButtonItem Open(IProjectNode project, string name, Bitmap image, SaveMode saveMode, bool overwrite, int index);
        void Attach(IButtonItem page);
        void Rename(string name);
        void SetDirty(bool dirty);
        bool IsDirty { get; }
    }

    public interface IColorValue
    {
        string Text { get; }
        object Value { get; }
        Color Color { get; }
    }

    public interface ICommandBarItem
    {
        string Caption { get; set; }
        string ShortName { get; }
        bool Visible { get; set; }
        int Index { get; }
        IButtonItem ButtonItem { get; }
        IPopupItem PopupItem { get; }
        void Release();
    }

    public interface HostCommandResult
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

    public interface IAddInState
    {
        string Name { get; }
        string Target { get; }
        void Activate();
    }

    /// <summary>
    /// The base of IProjectComponent, ElementContainer and IHostItem2, so every project, project
    /// item and folder host has Name, DisplayName and GetPropertyValue, and is disposable.
    /// </summary>
    public interface HostSession : IDisposable
    {
        string Name { get; }
        string DisplayName { get; }
        object GetPropertyValue(PropertyKind kind, PropertyLookupOptions options);
        HostSession FindChildProject(string projectFilePath);
    }

    public interface IHandler
    {
        void Subscribe(IHost host);
        void Notify(bool value);
    }

    /// <summary>
    /// Combines DPI figures and scaling helpers with theme and enablement helpers for Windows Forms
    /// forms, user controls, tab controls, text boxes and combo boxes.
    /// </summary>
    public interface IHost : IDisposable
    {
        int Dpi { get; }
        int HighDpi { get; }
        int ScalePercent { get; }
        int ScaleByDpi(int value);
        int ScaleY(int value);
        bool IsHighDpi { get; }
        IThemeInfo Theme { get; }
        bool IsVisualStudioDarkMode(PropertyLookupOptions theme);
        bool IsDarkMode { get; }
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

    public interface IPopupItem
    {
        string CommandBarName { get; }
        void Delete();
    }

    /// <summary>
    /// GetChild returns another IProjectNode, so nodes can nest; its entries are ICommandBarItem
    /// values reached through AddItem, FindItem and Items, each of which exposes an IButtonItem and
    /// an IPopupItem.
    /// </summary>
    public interface IProjectNode
    {
        IProjectNode GetChild(string name);
        IButtonItem GetPage(string name, int index);
        IPopupItem AddTarget(string name, string caption, StartMode startMode, StopMode stopMode, int position);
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
        ICommandBarItem AddItem(string text);
        ICommandBarItem FindItem(string text);
        List<ICommandBarItem> Items { get; }
    }

    public interface ILibrary
    {
        string Location { get; }
    }

    public interface CodeElementInfo
    {
        string Name { get; }
        string Comment { get; }
        MemberFlags Access { get; }
        HostFeature Feature { get; }
        CodeElementInfo Parent { get; }
        string ParentName { get; }
        string DocComment { get; }
        string Signature { get; }
        CodeCursor GetPoint(PointKind kind, PointFlags flags);
        bool IsWithinSpan(CodeCursor cursor, PointFlags startFlags, PointFlags endFlags);
        bool ContainsLine(int line);
        string FullName { get; }
        bool HasAttributes();
        CodeElementKind Kind { get; }
        CodeElementInfo GetterElement { get; }
        CodeElementInfo SetterElement { get; }
        List<CodeElementInfo> GetChildren();
        IEnumerable<CodeElementInfo> GetDescendants(EntryKind filter);
        FunctionKind GetMethodKind();
        bool IsAbstract { get; }
        bool IsIndexer { get; }
        bool IsWriteOnly { get; }
        bool IsReadOnly { get; }
        bool IsOverloaded { get; }
        bool IsShadowing { get; }
        bool IsOverriding { get; }
        bool IsSealed { get; }
        bool IsShared { get; }
        bool IsDefaultMember { get; }
        bool IsGeneric { get; }
        bool IsCodeType { get; }
        bool CanOverride(OverrideScope scope);
        List<CodeElementInfo> NestedMembers { get; }
    }

    /// <summary>
    /// Index, Caption and ShortName repeat members of ICommandBarItem, whose ButtonItem property
    /// returns this type.
    /// </summary>
    public interface IButtonItem : IOptionPage
    {
        int Index { get; }
        string Caption { get; set; }
        void Execute();
        void Delete();
        bool Enabled { get; set; }
        string ShortName { get; }
        void ApplyProperties(string caption, SaveMode style, bool addSeparator, Bitmap image, Color color);
        string ShortcutText { get; set; }
    }

    #endregion Elements

    #region Designer

    /// <summary>
    /// ComObject and GetProperty return object, so callers cast the result to the type they expect.
    /// </summary>
    public interface ICodeMember
    {
        MemberFlags Modifiers { get; }
        string Name { get; }
        object ComObject { get; }
        ICodeMember Parent { get; }
        object GetProperty(string name);
    }

    public interface IHostItem
    {
        string Name { get; }
        string Title { get; }
        string Description { get; }
        IHostParent Parent { get; }
    }

    /// <summary>
    /// Components go in and out as ICodeMember. SelectComponent takes one name and returns a
    /// member, SelectComponents takes a list of names, and SelectedComponents reads the selection
    /// back as a list.
    /// </summary>
    public interface HostComponentBase : IDisposable
    {
        event EventHandler<ComponentAddedEventArgs> ComponentAdded;
        event EventHandler<ComponentChangedEventArgs> ComponentChanged;
        event EventHandler<ComponentSelectedEventArgs> ComponentSelected;
        event EventHandler SelectionChanged;
        event EventHandler Refreshed;
        ICodeMember CreateComponent(string componentTypeFullName, string componentName, string parentComponentName);
        void ClearSelection();
        void DeleteComponent(ICodeMember component);
        ICodeMember FindComponent(string name);
        bool HasMember(string name);
        List<ICodeMember> SelectedComponents { get; }
        HostMode Mode { get; }
        HostFeature Status { get; }
        ElementContainer Host { get; }
        ICodeMember RootComponent { get; }
        ICodeMember SelectComponent(string name);
        void SelectComponents(List<string> names);
        void Copy();
        Dictionary<string, string> GetPrefixedNames(string prefix, ICodeMember component);
        void RenameComponent(ICodeMember component, string oldName, string newName);
        HostCommandResult GetHostCommand(string commandName);
        CultureInfo Culture { get; }
        void Cut();
        void Paste();
        void Shutdown();
    }

    #endregion Designer

    #region Code ranges

    /// <summary>
    /// A position in code text given by Line and CharOffset; its Try methods return a bool for
    /// success and pass results through out parameters, so a caller checks the return before using
    /// matchStart, matchEnd or groups.
    /// </summary>
    public interface CodeCursor
    {
        int Line { get; }
        int CharOffset { get; }
        bool IsLineStart { get; }
        bool IsLineEnd { get; }
        bool IsDocumentStart { get; }
        bool IsDocumentEnd { get; }
        CodeCursor Duplicate();
        bool TryFindFirst(string pattern, SearchFlags flags, out CodeCursor matchEnd);
        bool TryFindFirstWithGroups(string pattern, SearchFlags flags, out CodeCursor matchEnd, out List<IMatchGroup> groups);
        /// <summary>
        /// Besides its bool return this sets an out found flag, so its outcome arrives in two
        /// separate results, as it does for TryFindWithinScope below.
        /// </summary>
        bool TryFindWithin(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found);
        bool TryFindWithinScope(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found, out List<IMatchGroup> groups);
        List<string> ReadPrecedingLines(ResultFormat format, int count);
        List<string> ReadFollowingLines(ResultFormat format, int count);
        string ReadText(int lineCount);
        string GetTextTo(CodeCursor other);
        string GetTextAfterMove(CursorAction action);
        bool IsSamePosition(CodeCursor other);
        bool IsBefore(CodeCursor other);
        bool IsBeforeOrAt(CodeCursor other);
        bool IsAfter(CodeCursor other);
        bool IsAfterOrAt(CodeCursor other);
        bool IsAtBlockBoundary();
        bool IsInsideStringLiteral();
        bool TryMoveTo(int line, int charOffset);
        bool Perform(CursorAction action);
        DocumentModel Document { get; }
        void ApplyChange(ChangeType change);
        bool TryInsert(string text);
        bool TryDeleteTo(CodeCursor other);
        bool TryDeleteLine();
        bool TryReplaceLine(string text);
        bool TryReplace(CodeCursor other, string text, ReplaceOptions options);
        bool TryReplacePattern(CodeCursor other, string pattern, string replacement);
        bool TryValidate(CodeCursor other);
    }

    #endregion Code ranges

    #region Host

    /// <summary>
    /// The root host contract: as an IWin32Window it can act as the owner window of Windows Forms
    /// dialogs, GetService resolves services by Type, and FolderHost leads to the IHostItem2 that
    /// creates and finds projects.
    /// </summary>
    public interface HostExtension : IWin32Window, IDisposable
    {
        HostKind ProductType { get; }
        object GetService(Type serviceType);
        object CreateComObject(Guid classId, Guid interfaceId);
        void Activate();
        List<ILibrary> GetSummaries(ListFilter filter);
        List<DocumentWindow> AllDocumentsInCoreList { get; }
        object GetProjectExtender(string name);
        object GetSetting(SettingKind kind, HostFeature feature, object defaultValue);
        bool CanModifyProject();
        string RegistryRoot { get; }
        IHostItem2 FolderHost { get; }
        IProjectWindow Host { get; }
        List<HostFeature> SupportedFlags { get; }
        DocumentWindow GetActiveWindow(ScopeKind kind);
        object Application { get; }
        ErrorMode2 ErrorMode { get; set; }
        IOperatingSystem OperatingSystem { get; }
        string GetString(string name);
        /// <summary>
        /// arguments is a params array, so values can be listed after the name without building an
        /// array.
        /// </summary>
        string GetFormattedString(string name, params string[] arguments);
        DialogResult ShowMessage(string text, MessageBoxButtons buttons, MessageBoxIcon icon);
        /// <summary>
        /// message is optional, so a caller may pass only the exception.
        /// </summary>
        void HandleException(Exception exception, string message = "");
        ExecutionState ExecutionState { get; }
        string CurrentFolderPath { get; }
        CommandContextStore Contexts { get; }
        CommandSettings Settings { get; }
        bool InsertAtLineStart { get; }
        string ProjectFileName { get; }
        CalsaFen.ObjectModel.ElementTextBase KindTexts { get; }
        void FileOperationNotification();
        void EndFileOperation();
    }

    /// <summary>
    /// Extends HostSession and repeats IDisposable. A project reaches child projects, items as
    /// ElementContainer, references as IProjectReference, and documents, and Parent returns another
    /// IProjectComponent.
    /// </summary>
    public interface IProjectComponent : HostSession, IDisposable
    {
        List<string> GetPendingFiles();
        ElementContainer AddComponent(string componentName, ComponentRequest request, string comment, string exportPath);
        ElementContainer GetComponentItem(string componentName, bool create);
        void ImportFiles(List<string> files);
        void ExportToFolder(string folder);
        void ExportAndReimport();
        string ProjectName { get; }
        string BuildFileNameRelative { get; }
        string BuildFileName { get; set; }
        void Refresh();
        void AddReferenceProject(IProjectComponent project);
        void DetachFile(string filePath);
        void AddReferenceFile(string filePath);
        void AttachFile(string filePath);
        void OnFileChanged(string filePath);
        void RemoveProjectReferences();
        void ResetOutput(string outputPath);
        string BuildFileNameAbsolute { get; }
        ElementContainer FindProjectItem(string fileName, ComponentLoadMode loadMode);
        List<IProjectComponent> ChildProjects { get; }
        List<ElementContainer> ChildItems { get; }
        /// <summary>
        /// Returns void and puts its results into the items list the caller passes in; the
        /// HostFeature, CollectMode flags, ItemFilter and filter string select what is collected.
        /// </summary>
        void CollectProjectItems(List<ElementContainer> items, HostFeature filterProjectItem, CollectMode collectMode, ItemFilter itemFilter, string filter);
        IDocumentItem Document { get; }
        string GetName(NameKind nameKind);
        string Product { get; }
        string AssemblyVersion { get; }
        string AssemblyFileVersion { get; }
        int CountItems(CountMode countMode);
        List<string> ReferenceNames { get; }
        IProjectComponent Parent { get; }
        List<string> Dependencies { get; }
        List<IDocumentItem> Documents { get; }
        List<string> ExportedFiles { get; }
        object GetExtenderProperty(string propertyName);
        IProjectReference FindReferenceByName(string name);
        List<IProjectComponent> FindReferencingProjects(HostFeature feature);
        bool IsFileLocked(string fileName);
        List<string> SubItemNames { get; }
        bool IsFolder { get; }
        bool ScopeMatches(HostFeature feature);
        HostFeature Scope { get; }
        ProjectKind Kind { get; }
        List<string> ExcludedFiles { get; }
        List<IProjectReference> References { get; }
        List<CodeElementInfo> ModuleItems { get; }
        string Identity { get; }
        ElementContainer ProjectItem { get; }
        string TransformText(string filePath, string delimiter);
    }

    public interface IDocumentItem
    {
        string Name { get; }
        string Value { get; }
        object GetValue(string key);
    }

    /// <summary>
    /// Item returns an IProjectComponent, while IProjectComponent returns ElementContainer from
    /// FindProjectItem, ChildItems and ProjectItem, so the two interfaces reference each other;
    /// CodeElements and CodeModule give an item's code.
    /// </summary>
    public interface ElementContainer : HostSession, IDisposable
    {
        void RemoveItem();
        IProjectComponent Item { get; }
        string GetName(NameKind nameKind);
        List<ElementContainer> GetChildren(ChildrenMode mode);
        object GetExtenderProperty(string name);
        bool IsRemoved();
        void CheckRemovable();
        string Identity { get; }
        HostFeature Kind { get; }
        List<CodeElementInfo> CodeElements { get; }
        DocumentModel CodeModule { get; }
        object Type { get; }
    }

    /// <summary>
    /// All is the only member and equals 0, so default(ChildrenMode) and a zeroed field are both
    /// All.
    /// </summary>
    public enum ChildrenMode
    {
        All = 0
    }

    /// <summary>
    /// The version comes as the integers MajorVersion and MinorVersion, ReferenceKind uses
    /// ReferenceCode, and Remove and Dispose are separate members.
    /// </summary>
    public interface IProjectReference : IDisposable
    {
        ILibrary ResolveLibrary();
        IProjectComponent ReferencedFile { get; }
        bool IsNotProject { get; }
        string Name { get; }
        string GetLibraryPath(NameKind kind);
        int MajorVersion { get; }
        int MinorVersion { get; }
        string Description { get; }
        ReferenceCode ReferenceKind { get; }
        bool IsHidden { get; }
        bool IsSystemReference { get; }
        string Guid { get; }
        bool IsBroken { get; }
        object GetProperty(string name);
        void Remove();
    }

    /// <summary>
    /// Projects are reached through FindProject, which takes a string and a LoadMode whose Default
    /// is FilePath, through CollectProjects and CollectProjectTree, each taking a HostFeature, and
    /// through ChildProjects. Its events report projects being loaded, unloaded, added, removed and
    /// activated.
    /// </summary>
    public interface IHostItem2 : HostSession, IDisposable
    {
        IProjectComponent CreateProject(string name, string fileName, HostFeature feature, ProjectType projectType, string location);
        string Refresh();
        void SetFlag(bool expandNodes);
        string ClearComponents(string firstValue, string secondValue);
        string GetFileName(NameKind nameKind, PathOption pathOption);
        List<IProjectComponent> CollectProjects(HostFeature sortType);
        IProjectComponent FindProject(string value, LoadMode loadMode);
        object GetExtenderProperty(string name);
        IAddInState SelectedItem { get; set; }
        List<IAddInState> Items { get; }
        List<string> ReferenceNames { get; }
        List<string> ReferencePaths { get; }
        List<IProjectComponent> ChildProjects { get; }
        List<IProjectComponent> CollectProjectTree(HostFeature sortType);
        bool HasProjects();
        void OpenFile(string url);
        void ConnectEvents();
        event EventHandler ProjectsLoaded;
        event EventHandler ProjectsUnloaded;
        event EventHandler SolutionChanged;
        event EventHandler Refreshed;
        event EventHandler<ProjectStateEventArgs> ProjectStateChanged;
        event EventHandler<ProjectEventArgs> ProjectAdded;
        event EventHandler<ProjectEventArgs> ProjectRemoved;
        event EventHandler<ProjectEventArgs> ProjectActivated;
    }

    #endregion Host
}
