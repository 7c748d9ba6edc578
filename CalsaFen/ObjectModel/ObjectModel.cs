/*
 * Defines the shared object model: interfaces for locating code elements, reading properties,
 * images, options, messages and help, an AddinHost aggregate that bundles several of these
 * services, and a set of enums and constants. AddinHost exposes string resources, the property
 * provider, kind texts, the options store, option folders, the code locator and template catalog,
 * and IStartupTask.Initialize receives that aggregate together with the operating-system and host
 * objects. Command names, literals and product strings are const, so their values are compiled
 * into each assembly that reads them and a change takes effect there only after a rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using CalsaFen.Core;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// Values rise from None to Full, so a numeric comparison ranks a partial match below a full
    /// one.
    /// </summary>
    public enum ComparisonMode
    {
        None = 0,
        Partial = 1,
        Full = 2
    }

    /// <summary>
    /// Values rise from Local (0) to Global (3), so a test such as scope &gt;= ScopeKind.Type
    /// selects type and global scope; inside this namespace the unqualified name ScopeKind means
    /// this enum rather than the one in the abstractions namespace.
    /// </summary>
    public enum ScopeKind
    {
        Local = 0,
        Member = 1,
        Type = 2,
        Global = 3
    }

    public enum SortOrder
    {
        Ascending = 0,
        Descending = 1
    }

    public enum FilterMode
    {
        Include = 0,
        Exclude = 1
    }

    public enum ToggleState
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Default has no explicit value, so it takes the next number after Visible, which is 2.
    /// </summary>
    public enum SearchOption
    {
        Hidden = 0,
        Visible = 1,
        Default
    }

    /// <summary>
    /// FindElement returns a single host entry chosen by name, element kind, project and scope,
    /// while the Get methods return lists of entries, child entries or files for one code element.
    /// </summary>
    public interface IElementProvider
    {
        HostEntryKind FindElement(string name, ElementKind kind, ElementContainer project, CodeElementInfo scope);
        List<HostEntryKind> GetElements(CodeElementInfo element, ElementKind kind);
        List<HostEntryKind> GetChildElements(CodeElementInfo element);
        List<IFileItem> GetElementFiles(CodeElementInfo element);
    }

    public interface IExtendedElementProvider : IElementProvider
    {
        /// <summary>
        /// Narrows the base lookup further by also taking a containing element and a cursor.
        /// </summary>
        HostEntryKind FindElementInScope(string name, ElementContainer project, CodeElementInfo scope, CodeElementInfo container, CodeCursor filter);
    }

    /// <summary>
    /// Handlers receive the name, host flags, the value before and after the change, a path and a
    /// description as separate arguments.
    /// </summary>
    public delegate void ElementChangedHandler(string name, HostFeature flags, string oldValue, string newValue, string path, string description);

    public interface ProjectEventBase
    {
        void HandleEvent(ProjectEventArgs eventArgs);
    }

    /// <summary>
    /// Locates code elements by name, by cursor position, by line, or by element kind, either at
    /// top level, nested under a named parent, or recursively through a supplied sequence.
    /// </summary>
    public interface CodeLocatorBase
    {
        ElementContainer ResolveProjectItem(IHostItem2 host, string projectName, LoadMode loadMode, string itemPath, ComponentLoadMode componentLoadMode, ReportMode reportMode);
        CodeElementInfo FindTopLevelElement(ElementContainer container, string name, SearchOption searchOption);
        CodeElementInfo FindNestedElement(ElementContainer container, string name, string parentName, SearchOption searchOption);
        CodeElementInfo FindElementAtLine(CodeCursor cursor, string name);
        CodeElementInfo FindElementAtCursor(CodeCursor cursor, EntryKind entryKind);
        /// <summary>
        /// With params, callers may list any number of element kinds; passing none gives the method
        /// an empty array rather than null.
        /// </summary>
        CodeElementInfo FindCodeElementOfKinds(CodeCursor cursor, MessageLevel messageLevel, EntryKind entryKind, params CodeElementKind[] kinds);
        /// <summary>
        /// Takes the candidates explicitly, with separate point flags for the start and end of each
        /// element's range, instead of reading them from a file.
        /// </summary>
        CodeElementInfo SearchElements(CodeCursor cursor, IEnumerable<CodeElementInfo> elements, PointFlags startFlags, PointFlags endFlags, EntryKind entryKind, params CodeElementKind[] kinds);
        CodeElementInfo FindByName(List<CodeElementInfo> elements, string name);
        CodeElementInfo FindElementInFile(HostFeature feature, MessageLevel messageLevel, EntryKind entryKind, params CodeElementKind[] kinds);
        CodeElementInfo FindMethodInFile(HostFeature feature, MessageLevel messageLevel, LookupMode lookupMode);
        CodeElementInfo FindMethodAtCursor(CodeCursor cursor, MessageLevel messageLevel, LookupMode lookupMode);
        CodeElementInfo FindElementByName(IEnumerable<CodeElementInfo> elements, string name, string parentName, SearchOption searchOption);
        CodeElementInfo FindElementRecursive(IEnumerable<CodeElementInfo> elements, string name, params CodeElementKind[] kinds);
    }

    public interface IElementContext
    {
        IElementProvider GetProvider();
        /// <summary>
        /// Both provider methods choose from a dictionary keyed by string that the caller supplies;
        /// the second one also takes a project folder to pick the provider for.
        /// </summary>
        IExtendedElementProvider GetExtendedProvider(Dictionary<string, IExtendedElementProvider> providers);
        IExtendedElementProvider GetExtendedProviderFor(Dictionary<string, IExtendedElementProvider> providers, IProjectComponent folder);
        HostEntryKind FindInContext(CodeElementInfo element, Dictionary<string, IExtendedElementProvider> providers, ElementKind kind);
    }

    public interface IDisposableResource
    {
        /// <summary>
        /// Declares its own Dispose without deriving from IDisposable, so a variable typed only as
        /// this interface cannot be used in a using statement.
        /// </summary>
        void Dispose();
    }

    public interface IImageProvider
    {
        /// <summary>
        /// The Small default is compiled into each call site, so changing it here reaches callers
        /// only after they are rebuilt.
        /// </summary>
        ImageList GetImageList(PropertyLookupOptions size = PropertyLookupOptions.Small);
        int GetImageIndex(HostSession resource, PropertyKind format);
        int GetImageByKey(ICodeMember item);
    }

    public interface IHelpHandler
    {
        void ShowHelp();
        void ShowHelpTopic(string topic);
        void ShowHelpTopic(string topic, HelpEventArgs e);
        void ShowHelpTopic(string topic, CancelEventArgs e);
    }

    public interface ImageListManager
    {
        /// <summary>
        /// All four methods default to the System theme; as with any optional parameter, the
        /// default is fixed at each caller's compile time.
        /// </summary>
        ImageList GetObjectImageList(eObject oClass, PropertyLookupOptions theme = PropertyLookupOptions.System);
        ImageList GetParentImageList(eMember member, PropertyLookupOptions theme = PropertyLookupOptions.System);
        Image GetParentImage(eNode node, PropertyLookupOptions theme = PropertyLookupOptions.System);
        Image GetParentImageByIndex(eIcon icon, PropertyLookupOptions theme = PropertyLookupOptions.System);
    }

    public interface PropertyProviderBase
    {
        /// <summary>
        /// Each method resolves a property given by name against one kind of source, and the object
        /// result leaves the cast to the caller.
        /// </summary>
        object GetProjectProperty(string property);
        object GetItemProperty(IHostItem2 component, string property);
        object GetUnsupportedPartProperty(IDocumentItem item, string property);
        object GetUnsupportedStringProperty(string value, string property);
        object GetUnsupportedTextProperty(string value, string property);
        object GetReferenceProperty(IProjectReference library, string property);
        object GetCodeElementProperty(CodeElementInfo codeElement, string property);
        object GetCodeBlockProperty(ElementContainer codeModule, string property);
        object GetComponentProperty(IProjectComponent reference, string property);
        object GetMemberProperty(ICodeMember member, string property);
    }

    public interface TextTemplateCatalog
    {
        /// <summary>
        /// Indexing the dictionary with a kind that has no entry throws KeyNotFoundException, so
        /// TryGetValue is the way to test for a template.
        /// </summary>
        Dictionary<TemplateKind, TextTemplate> Templates { get; }
    }

    public interface IElementQuery
    {
        /// <summary>
        /// Query filters by a kind, a text and a path, and HasResults answers per kind without
        /// returning the list.
        /// </summary>
        List<ComponentInfo> Query(QueryKind kind, string text, string path);
        bool HasResults(QueryKind kind);
    }

    public interface ProviderCatalogBase
    {
        List<ProviderEntry> EnumerateDataSourceProviders();
        List<ProviderEntry> ReadRegistryProviders();
        /// <summary>
        /// Three separate routes each produce a list of provider entries, one of them read from the
        /// registry.
        /// </summary>
        List<ProviderEntry> LoadProviders();
    }

    public interface ElementTextBase
    {
        /// <summary>
        /// The GetKindName overloads resolve a name from a bare element kind, from a kind with host
        /// feature and function kind, or from a whole element.
        /// </summary>
        string ResolveName(FunctionKind functionKind, HostFeature hostFeature);
        string GetKindName(CodeElementKind elementKind);
        string GetKindName(CodeElementKind elementKind, HostFeature hostFeature, FunctionKind functionKind);
        string GetKindName(CodeElementInfo element);
    }

    /// <summary>
    /// Adds a settable category and settings to the error sink, plus two methods that each take an
    /// exception and a message.
    /// </summary>
    public interface ILogger : IErrorSink
    {
        SearchScope Settings { get; set; }
        string Category { get; set; }
        void LogException(Exception exception, string message);
        void LogError(Exception exception, string message);
    }

    /// <summary>
    /// Aggregates the services that features need, which makes it the single object handed to
    /// IStartupTask.Initialize; it is disposable as a whole.
    /// </summary>
    public interface AddinHost : IDisposable
    {
        string HostName { get; }
        void ShowMessage(string text, MessageBoxIcon icon);
        DialogResult ShowQuestion(string text, MessageBoxButtons buttons, MessageBoxIcon icon);
        IStringResourceProvider Strings { get; }
        PropertyProviderBase Properties { get; }
        ElementTextBase KindTexts { get; }
        IOptionsStore OptionsStore { get; }
        IOptionsPathProvider Folders { get; }
        CodeLocatorBase CodeLocator { get; }
        ICommandTargetResolver CommandTargets { get; }
        TextTemplateCatalog TextTemplates { get; }
        bool IsInstalledForAllUsers { get; }
        int GetCountFor(ElementImage kind);
        bool Contains(string name, string value);
        /// <summary>
        /// Validation and the invalid-selection message take the same pair of selection type and
        /// required selection, so a failed check can be reported with the values it used.
        /// </summary>
        bool ValidateSelection(HostFeature selectionType, HostFeature requiredSelection, string selectedText, MessageLevel level);
        void ShowInvalidSelectionMessage(HostFeature selectionType, HostFeature requiredSelection, string windowName);
    }

    public interface IWindowSizer
    {
        /// <summary>
        /// Resize takes the task being sized and a flag that chooses restoring, and Size reports
        /// the current result.
        /// </summary>
        void Resize(IStartupTask task, bool restore);
        void Restore();
        Size Size { get; }
    }

    public interface ProviderEntry
    {
        /// <summary>
        /// Takes an owner window for the prompt and the current connection string, and returns a
        /// string.
        /// </summary>
        string PromptConnectionString(IWin32Window owner, string currentConnectionString);
    }

    public interface IStartupTask
    {
        void Start();
        void Stop();
        /// <summary>
        /// Receives the operating system, the host extension, the AddinHost services, a provider
        /// context and an editable option in one call, so a task gets its dependencies here rather
        /// than through its constructor.
        /// </summary>
        void Initialize(IOperatingSystem operatingSystem, HostExtension applicationHost, AddinHost services, ProviderContext providerContext, IEditableOption option);
        void Pause();
        void Resume();
    }

    public interface IEditableItem
    {
        /// <summary>
        /// Key is read-only while Caption can be changed, and Commit is called separately from the
        /// setter.
        /// </summary>
        string Key { get; }
        string Caption { get; set; }
        void Commit();
    }

    public interface ErrorReporter
    {
        ButtonImageMode Mode { get; set; }
        string LogFilePath { get; set; }
        /// <summary>
        /// The overloads differ only in whether an owner window is passed; ShowMessageAndGetResult
        /// also takes the buttons and returns the DialogResult chosen.
        /// </summary>
        void ShowMessage(IWin32Window owner, string text, MessageBoxIcon icon);
        void ShowMessage(string text, MessageBoxIcon icon);
        DialogResult ShowMessageAndGetResult(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon);
        string BrowseForFolder(IWin32Window owner, string description, string initialDirectory);
    }

    public interface IStringResourceProvider
    {
        void SetCulture(CultureInfo culture);
        string Format(string text);
        /// <summary>
        /// The arguments arrive as a params string array, so callers pass zero or more strings
        /// directly.
        /// </summary>
        string FormatWithArgs(string text, params string[] args);
    }

    /// <summary>
    /// Internal, so it is visible only inside this assembly; languages are passed as plain int
    /// identifiers.
    /// </summary>
    internal interface IHostMessages
    {
        bool Initialize(CalsaFen.Adapters.IAdapterHostProvider hostProvider, int language);
        bool EnsureLanguage(int language);
        bool CheckSpelling(string text, int language);
        string GetLanguageName(int language);
        void Shutdown();
    }

    public interface IOptionsPathProvider
    {
        /// <summary>
        /// Folders are stored and read per OptionsScope value, and because Personal shares 1 with
        /// Warning and Team shares 2 with Error, those pairs select the same folder.
        /// </summary>
        string GetFolder(OptionsScope scope);
        void SaveFolder(OptionsScope scope, string folder);
        string GetRootFolder();
        string OptionsFolder { get; }
    }

    public interface IOptionsStore
    {
        /// <summary>
        /// The type parameter T is inferred from the default value argument, so passing 0 rather
        /// than 0L, for example, reads the option as int.
        /// </summary>
        T GetOption<T>(OptionKey option, T defaultValue);
        void SetOption<T>(OptionKey option, T value);
        T GetValue<T>(RegistryFolder folder, string valueName, T defaultValue);
        void SetValue<T>(RegistryFolder folder, string valueName, T value);
        bool SubkeyExists(RegistryFolder folder);
        void DeleteSubkey(RegistryFolder folder);
    }

    public interface ICommandTargetResolver
    {
        /// <summary>
        /// ScopeKind is fully qualified because the unqualified name inside this namespace would
        /// resolve to the ScopeKind enum declared above.
        /// </summary>
        DocumentWindow GetDocumentCore(CalsaFen.HostExtensibility.Abstractions.ScopeKind scopeKind, HostFeature flags, MessageLevel settings);
        DocumentModel GetWindow(CalsaFen.HostExtensibility.Abstractions.ScopeKind scopeKind, HostFeature flags, MessageLevel settings);
    }

    public interface IFormManager
    {
        /// <summary>
        /// Each pair of overloads adds an explicit key, and the longer LoadFormState also takes a
        /// default size; loading returns a bool.
        /// </summary>
        void SaveFormState(Form form);
        void SaveFormState(Form form, string key);
        bool LoadFormState(Form form);
        bool LoadFormState(Form form, string key, Size defaultSize);
    }

    /// <summary>
    /// Each value is the same text as its constant's name, except TaskList.
    /// </summary>
    public static class CommandNames
    {
        public const string SmartDesignMode = "SmartDesignMode";
        public const string TabIndexAssistant = "TabIndexAssistant";
        public const string ControlNameAssistant = "ControlNameAssistant";
        public const string ControlExplorer = "ControlExplorer";
        public const string CopyControlsWithCode = "CopyControlsWithCode";
        public const string PasteControlsWithCode = "PasteControlsWithCode";
        public const string ApplyDefaultProperties = "ApplyDefaultProperties";
        public const string SaveAndCloseActiveWindow = "SaveAndCloseActiveWindow";
        public const string SaveFileAtDebugTime = "SaveFileAtDebugTime";
        public const string FindText = "FindText";
        public const string MethodCallers = "MethodCallers";
        public const string Statistics = "Statistics";
        public const string OpenBuildOutputFolder = "OpenBuildOutputFolder";
        public const string OpenFolderOnDisk = "OpenFolderOnDisk";
        public const string EditFileAsText = "EditFileAsText";
        public const string ConvertSelectionToUpperCase = "ConvertSelectionToUpperCase";
        public const string ConvertSelectionToLowerCase = "ConvertSelectionToLowerCase";
        public const string CopySelectedFilesToFolder = "CopySelectedFilesToFolder";
        public const string ReloadActiveDocumentFromDisk = "ReloadActiveDocumentFromDisk";
        public const string CopyToPrivateClipboard = "CopyToPrivateClipboard";
        public const string PasteFromPrivateClipboard = "PasteFromPrivateClipboard";
        public const string ExternalUtility = "ExternalUtility";
        public const string InsertCodeElementHeader = "InsertCodeElementHeader";
        public const string InsertExceptionHandler = "InsertExceptionHandler";
        public const string ReviewQuality = "ReviewQuality";
        public const string SplitLines = "SplitLines";
        public const string CombineLines = "CombineLines";
        public const string AddCurrentSolutionToFavorites = "AddCurrentSolutionToFavorites";
        public const string FavoriteSolutions = "FavoriteSolutions";
        public const string DatabaseConnectionStringAssistant = "DatabaseConnectionStringAssistant";
        public const string AddCurrentCodeElementToFavorites = "AddCurrentCodeElementToFavorites";
        public const string FavoriteCodeElements = "FavoriteCodeElements";
        public const string CollapseSolutionProjects = "CollapseSolutionProjects";
        public const string GenerateHtmlDocumentation = "GenerateHtmlDocumentation";
        public const string GenerateXmlDocumentation = "GenerateXmlDocumentation";
        public const string CloseAllWindows = "CloseAllWindows";
        public const string CloseAllWindowsButActiveOne = "CloseAllWindowsButActiveOne";
        public const string CloseAllDesignerWindows = "CloseAllDesignerWindows";
        public const string CloseAllCodeWindows = "CloseAllCodeWindows";
        public const string MessageBoxAssistant = "MessageBoxAssistant";
        public const string ConvertFieldToProperty = "ConvertFieldToProperty";
        public const string NewMethodAssistant = "NewMethodAssistant";
        public const string CodeLibrary = "CodeLibrary";
        public const string InsertCodeElementHeaders = "InsertCodeElementHeaders";
        public const string ExpandKeyword = "ExpandKeyword";
        public const string SwitchAssignment = "SwitchAssignment";
        public const string SortCodeElementsAutomatic = "SortCodeElementsAutomatic";
        public const string SortCodeElementsManual = "SortCodeElementsManual";
        public const string SortSelectedLines = "SortSelectedLines";
        public const string GoToBeginningOfMethod = "GoToBeginningOfMethod";
        public const string GoToEndOfMethod = "GoToEndOfMethod";
        public const string GoToBeginningOfClass = "GoToBeginningOfClass";
        public const string GoToEndOfClass = "GoToEndOfClass";
        public const string AddLineNumbers = "AddLineNumbers";
        public const string RemoveLineNumbers = "RemoveLineNumbers";
        public const string SwitchOrSelectCaseAssistant = "SwitchOrSelectCaseAssistant";
        public const string ViewTextFindResults = "ViewTextFindResults";
        public const string ViewMethodCallersResults = "ViewMethodCallersResults";
        public const string ViewQualityReviewResults = "ViewQualityReviewResults";
        public const string Options = "Options";
        public const string NextItemLastWindow = "NextItemLastWindow";
        public const string PreviousItemLastWindow = "PreviousItemLastWindow";
        public const string Help = "Help";
        public const string CheckForUpdates = "CheckForUpdates";
        public const string AddMultipleFiles = "AddMultipleFiles";
        public const string ClearImmediateWindow = "ClearImmediateWindow";
        /// <summary>
        /// The value contains a space and so differs from the constant's name, unlike every other
        /// entry here.
        /// </summary>
        public const string TaskList = "Task List";
        public const string About = "About";
        public const string CodeTemplate = "CodeTemplate";
        public const string ExceptionHandler = "ExceptionHandler";
        public const string IndentLines = "IndentLines";
        public const string DuplicateCurrentLine = "DuplicateCurrentLine";
        public const string CodeExplorer = "CodeExplorer";
        public const string ExportFiles = "ExportFiles";
        public const string ImportFiles = "ImportFiles";
        public const string CleanProject = "CleanProject";
        public const string AddSelectionToPersonalCodeLibrary = "AddSelectionToPersonalCodeLibrary";
        public const string AddSelectionToTeamCodeLibrary = "AddSelectionToTeamCodeLibrary";
        public const string MoveControlUp = "MoveControlUp";
        public const string MoveControlDown = "MoveControlDown";
        public const string MoveControlLeft = "MoveControlLeft";
        public const string MoveControlRight = "MoveControlRight";
        public const string ResizeControlUp = "ResizeControlUp";
        public const string ResizeControlDown = "ResizeControlDown";
        public const string ResizeControlLeft = "ResizeControlLeft";
        public const string ResizeControlRight = "ResizeControlRight";
        public const string Buy = "Buy";
        public const string NextResult = "NextResult";
        public const string PreviousResult = "PreviousResult";
    }

    /// <summary>
    /// Null has no counterpart in StringLiterals, and CrLf exists only there.
    /// </summary>
    public static class CharLiterals
    {
        public const char Null = '\0';
        public const char CarriageReturn = '\r';
        public const char LineFeed = '\n';
        public const char Quote = '"';
        public const char Tab = '\t';
    }

    public static class StringLiterals
    {
        public const string CarriageReturn = "\r";
        public const string LineFeed = "\n";
        /// <summary>
        /// Equal to CarriageReturn followed by LineFeed, the two-character line break.
        /// </summary>
        public const string CrLf = "\r\n";
        public const string Quote = "\"";
        public const string Tab = "\t";
    }

    public static class ProductInfo
    {
        public const string VSIntegrationTestsName = "CalsaFen8VSIntegrationTests";
        public const string VBClassicIntegrationTestsName = "CalsaFen8VBClassicIntegrationTests";
        public const string UnitTestsName = "CalsaFen8UnitTests";
        public const string VBASystemTestsName = "CalsaFen8VBASystemTests";
        public const string VB6SystemTestsName = "CalsaFen8VB6SystemTests";
        public const string VSPackage32SystemTestsName = "CalsaFen8VSPackage32SystemTests";
        public const string ProductName = "CalsaFen8";
        public const string MajorVersion = "8";
        public const string MajorMinorVersion = "8.0";
        public const string TitlePrefix = "CalsaFen 8.0 - ";
        public const string ShortProductName = "CalsaFen";
        public const string ProductTitle = "CalsaFen 8.0";
        public const string FullVersion = "8.0.1.2944";
        public const string AssemblyVersion = "8.0.0.0";
        public const string CompanyName = "CalsaFen Software";
        public const string CompanyShortName = "CalsaFen";
        public const string CopyrightNotice = "Copyright © 2022 CalsaFen";
        public const string PublicKeyToken = "00240000048000009400000006020000002400005253413100040000010001004bf0fcdd1c9f224375ca81dcc9f39a42993ebbe8712b8d825dc51c53c164329de6d680da07218cf75faab7532e5d6f7da339ecb4baf02e8f5366e39f95712ed4e250e5e9084517aa68e348bab0b73b8627d06ffcdc77fb03ae638125f05e1e22b8a8d96e4c1ab75a6d1c257238d2840a66a95de4c973907765650b50d90d27cd";
        /// <summary>
        /// Dot and DotAlt hold the same one-character value.
        /// </summary>
        public const string Dot = ".";
        public const string DotAlt = ".";
        public const char BackslashChar = '\\';
        /// <summary>
        /// Both closing markers are the same character, so only the opening text tells a user
        /// marker from a property marker.
        /// </summary>
        public const string UserOpenMarker = "$U[";
        public const string UserCloseMarker = "]";
        public const string PropertyOpenMarker = "$P[";
        public const string PropertyCloseMarker = "]";
        public const string FontNameProperty = "Font.Name";
    }

    /// <summary>
    /// Each member is a distinct power of two, so members combine with |: Flag2 | Flag8 is 10,
    /// (value &amp; Flag8) != 0 tests one bit, and ToString of 10 prints "Flag2, Flag8".
    /// </summary>
    [Flags]
    public enum SettingFlags
    {
        None = 0,
        Flag1 = 1,
        Flag2 = 2,
        Flag4 = 4,
        Flag8 = 8,
        Flag16 = 16,
        Flag32 = 32,
        Flag64 = 64,
        Flag128 = 128,
        Flag256 = 256,
        Flag512 = 512,
        Flag1024 = 1024,
        Flag2048 = 2048,
        Flag4096 = 4096,
        Flag8192 = 8192,
        Flag16384 = 16384
    }

    /// <summary>
    /// Eighty-five members numbered 0 to 84 with no gaps; default(CommandId) is Command0.
    /// </summary>
    public enum CommandId
    {
        Command0 = 0,
        Command1 = 1,
        Command2 = 2,
        Command3 = 3,
        Command4 = 4,
        Command5 = 5,
        Command6 = 6,
        Command7 = 7,
        Command8 = 8,
        Command9 = 9,
        Command10 = 10,
        Command11 = 11,
        Command12 = 12,
        Command13 = 13,
        Command14 = 14,
        Command15 = 15,
        Command16 = 16,
        Command17 = 17,
        Command18 = 18,
        Command19 = 19,
        Command20 = 20,
        Command21 = 21,
        Command22 = 22,
        Command23 = 23,
        Command24 = 24,
        Command25 = 25,
        Command26 = 26,
        Command27 = 27,
        Command28 = 28,
        Command29 = 29,
        Command30 = 30,
        Command31 = 31,
        Command32 = 32,
        Command33 = 33,
        Command34 = 34,
        Command35 = 35,
        Command36 = 36,
        Command37 = 37,
        Command38 = 38,
        Command39 = 39,
        Command40 = 40,
        Command41 = 41,
        Command42 = 42,
        Command43 = 43,
        Command44 = 44,
        Command45 = 45,
        Command46 = 46,
        Command47 = 47,
        Command48 = 48,
        Command49 = 49,
        Command50 = 50,
        Command51 = 51,
        Command52 = 52,
        Command53 = 53,
        Command54 = 54,
        Command55 = 55,
        Command56 = 56,
        Command57 = 57,
        Command58 = 58,
        Command59 = 59,
        Command60 = 60,
        Command61 = 61,
        Command62 = 62,
        Command63 = 63,
        Command64 = 64,
        Command65 = 65,
        Command66 = 66,
        Command67 = 67,
        Command68 = 68,
        Command69 = 69,
        Command70 = 70,
        Command71 = 71,
        Command72 = 72,
        Command73 = 73,
        Command74 = 74,
        Command75 = 75,
        Command76 = 76,
        Command77 = 77,
        Command78 = 78,
        Command79 = 79,
        Command80 = 80,
        Command81 = 81,
        Command82 = 82,
        Command83 = 83,
        Command84 = 84
    }

    /// <summary>
    /// Default is 0, so an unset field of this type reads as Default.
    /// </summary>
    public enum DisplayMode
    {
        Default = 0,
        Compact = 1,
        Normal = 2,
        Expanded = 3
    }

    /// <summary>
    /// Numbering starts at 1, so default(ElementKind), which is 0, matches neither member.
    /// </summary>
    public enum ElementKind
    {
        Code = 1,
        Designer = 2
    }

    /// <summary>
    /// Pending is 0 and so is the default value of a new field.
    /// </summary>
    public enum ReviewState
    {
        Pending = 0,
        Done = 1
    }

    /// <summary>
    /// Warning and Personal both equal 1 and Error and Team both equal 2, so they compare equal,
    /// and ToString on such a value may print either name; no member is 0.
    /// </summary>
    public enum OptionsScope
    {
        Warning = 1,
        Error = 2,
        Personal = 1,
        Team = 2
    }

    /// <summary>
    /// Light is 0 and therefore the default value.
    /// </summary>
    public enum ThemeKind
    {
        Light = 0,
        Dark = 1,
        Blue = 2
    }

    /// <summary>
    /// Unknown is -1 while default(ResultCode) is 0, which is Code0, so an unset value reads as
    /// Code0 and not Unknown.
    /// </summary>
    public enum ResultCode
    {
        Unknown = -1,
        Code0 = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15
    }

    /// <summary>
    /// Text is 0 and therefore the default format.
    /// </summary>
    public enum ExportFormat
    {
        Text = 0,
        Html = 1
    }

    /// <summary>
    /// Left is 0 and the default; the values mix horizontal and vertical positions in one enum.
    /// </summary>
    public enum AlignmentMode
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3
    }
}
