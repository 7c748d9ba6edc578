namespace CalsaFen.ObjectModel
{
    /// <summary>The language of a code file, project or code element, and the other origins (project filters, providers, command category) written under the same name.</summary>
    internal enum AssemblyOrigin
    {
        Unknown = 0,
        /// <summary>
        /// None is another name for Unknown (0), which is also default(AssemblyOrigin). A switch
        /// can label only one of the two, and ToString of 0 may return either name.
        /// </summary>
        None = Unknown,
        VisualBasic,
        CSharp,
        CPlusPlus,
        CPlusPlusCLI,
        Idl,
        VisualBasicForApplications,
        TypeScript,
        Python,
        FSharp,
        // .sql files
        Sql,
        // .htm and .html files
        Html,
        // .css files
        Css,
        // .xml files
        Xml,
        // .xaml files
        Xaml,
        // .xoml files
        Xoml,
        // .js files
        JavaScript,
        // .asp and .vbs files
        VBScript,
        // .txt files
        PlainText,
        /// <summary>
        /// The members from here on take implicit values that continue after the languages: WebSite
        /// is 19 and Any is 25. Inserting a member anywhere above shifts every later implicit
        /// value.
        /// </summary>
        WebSite,
        Project,
        Odbc,
        Default,
        CalsaFen,
        All,
        Any,
        /// <summary>
        /// Other is pinned at 64, so adding members above it does not move it.
        /// </summary>
        Other = 64
    }

    /// <summary>The access level of a code element.</summary>
    internal enum AccessKind
    {
        Unknown = 0,
        /// <summary>
        /// Unlike AssemblyOrigin, None here is its own value (1), distinct from Unknown (0).
        /// </summary>
        None,
        Default,
        Public,
        Private,
        Protected,
        Internal,
        ProtectedInternal,
        Scope
    }

    /// <summary>The kind of lines counted in a file or code element.</summary>
    internal enum CountKind
    {
        All = 0,
        LineOfCode,
        Comment,
        Blank
    }

    /// <summary>The part of a code element whose start or end point is read.</summary>
    internal enum SearchMode
    {
        Whole = 0,
        Declaration,
        Body,
        Name,

        // the names CodeSnippets gives to the same parts: the whole element with its attributes, the contents of a type
        WithAttributes = Whole,
        WholeDocument = Whole,
        Contents = Body
    }

    /// <summary>Which end of a code element's span is read.</summary>
    internal enum RangeEnd
    {
        Start = 0,
        End
    }

    /// <summary>How a type name is related to a code element when it is resolved.</summary>
    internal enum RelationKind
    {
        Definition = 0,
        Reference,
        Declaration,
        Class
    }

    /// <summary>Which children of a code element are returned.</summary>
    internal enum ChildFilter
    {
        /// <summary>
        /// These are plain choices, not bits: AllParts (2) does not include Accessors (1).
        /// </summary>
        None = 0,
        Accessors = 1,
        AllParts = 2
    }

    /// <summary>The array form of a declared variable or type.</summary>
    internal enum ArrayFlag
    {
        None = 0,
        Array,
        Character,
        Composite
    }

    /// <summary>Whether a type name looked up in an assembly is generic (AssemblyAdapter).</summary>
    internal enum TypeNameKind
    {
        TypeName = 0,
        GenericTypeName
    }

    /// <summary>How a type name is written.</summary>
    internal enum TypeNameMode
    {
        Plain = 0,
        WithArrayRank
    }

    /// <summary>The override kind asked of a member.</summary>
    internal enum OverrideKind
    {
        Default = 0
    }

    /// <summary>Whether matching declarations are resolved through a symbol scope.</summary>
    internal enum SourceLanguage
    {
        Scoped = 0,
        // CodeSnippets resolves types through the scope only under this name; the scope is made only for Scoped
        VisualBasic = Scoped
    }

    /// <summary>Whether the initializer is kept in a declaration text.</summary>
    internal enum InitializerMode
    {
        Full = 0,
        Remove,
        // the declaration without its initializer
        Declaration = Remove
    }

    /// <summary>Whether attributes are kept in a declaration text.</summary>
    internal enum AttributeMode
    {
        Raw = 0,
        Remove,
        // the declaration without its attributes
        Cleaned = Remove
    }

    /// <summary>The image asked of the host when no image index is found.</summary>
    internal enum MarkerImage
    {
        None = 0
    }

    /// <summary>The keyword set asked of KnownMarkers.GetSharedMemberKeyword.</summary>
    internal enum KeywordSet
    {
        Default = 0
    }

    /// <summary>The kind of project items accepted (flags).</summary>
    internal enum ItemFlags
    {
        // any item
        AllItems = 1,
        // designer view
        Designer = 2,
        // code view
        CodeFiles = 4,
        // text view
        TextFiles = 8,
        /// <summary>
        /// Each member is its own bit, so members can be or-ed together. No member is 0, so
        /// default(ItemFlags) matches none of them.
        /// </summary>
        Folders = 16
    }

    /// <summary>Whether generated files are checked.</summary>
    internal enum CheckMode
    {
        None = 0,
        // leaves out generated files
        ExcludeGenerated
    }

    /// <summary>Which children of a project item are returned.</summary>
    internal enum ChildKind
    {
        All = 0,
        // with the related files of a web site item
        IncludeRelatedFiles
    }

    /// <summary>Which top-level items of a project are read.</summary>
    internal enum ItemSource
    {
        AllItems = 0,
        // stops at sub-projects
        ExcludeSubProjects
    }

    /// <summary>How a project item is matched by name.</summary>
    internal enum AddMode
    {
        ByName = 0,
        ByUniqueName,
        ByFullPath,
        // called with a full file path
        Existing = ByFullPath,
        /// <summary>
        /// An implicit value counts on from the member above it, here Existing (2), so ByFileName
        /// is 3.
        /// </summary>
        ByFileName
    }

    /// <summary>Whether web sites are counted among the ancestors of a project.</summary>
    internal enum AncestorCountMode
    {
        /// <summary>
        /// The only member is 1, so default(AncestorCountMode), which is 0, has no name; the other
        /// single-member enums set to 1 below behave the same way.
        /// </summary>
        IncludeWebSites = 1
    }

    /// <summary>The permission checked before a project item is accessed.</summary>
    internal enum PermissionKind
    {
        // always granted
        AlwaysGranted = 0
    }

    /// <summary>The output type of a project.</summary>
    internal enum OutputKind
    {
        Unknown = 0,
        ConsoleApplication,
        WindowsApplication,
        Library
    }

    /// <summary>Whether an error is shown to the user.</summary>
    internal enum ErrorDisplayMode
    {
        DisplayOnError = 1
    }

    /// <summary>Which types of an assembly are read.</summary>
    internal enum TypeScope
    {
        All = 0,
        Exported
    }

    /// <summary>Which installed assemblies are discovered.</summary>
    internal enum ScanFilter
    {
        All = 0,
        Filtered
    }

    /// <summary>The kind of designer a component is designed in.</summary>
    internal enum DesignContext
    {
        mtWinForms = 1
    }

    /// <summary>The kind of designer whose browsable properties are read.</summary>
    internal enum BrowseFilter
    {
        mtWebSite = 1
    }

    /// <summary>Which properties of a type are read.</summary>
    internal enum NameFilter
    {
        pcStandardPropertiesOnly = 1
    }

    /// <summary>Whether only the tab-order properties of a type are read.</summary>
    internal enum TabIndexFilter
    {
        pTaborderOnly = 1
    }

    /// <summary>Whether sub-properties of a property are read.</summary>
    internal enum ExpandMode
    {
        ExpandSubProperties = 1
    }

    /// <summary>How the names of enum values are written.</summary>
    internal enum EnumNameStyle
    {
        vlShortNames = 1
    }

    /// <summary>The result of checking a property type of a component.</summary>
    internal enum ComponentCheckResult
    {
        /// <summary>
        /// The values are explicit, and Supported is also default(ComponentCheckResult).
        /// </summary>
        Supported = 0,
        Unsupported = 1
    }
}
