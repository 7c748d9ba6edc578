/*
 * Names option keys, registry folders, template tags and image lists by number, each enum counting
 * up from zero in declaration order. TextTemplate is a read-only record that pairs a tag's text
 * with its description, its category, its kind and a sample. Each TextTemplate takes one
 * TemplateCategory and one TemplateKind. The two enums share several member names but not their
 * numbers, so only the member name links a category to a kind.
 */
using System.Diagnostics;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// How the dialog service shows messages: interactively in a host, or not.
    /// </summary>
    public enum ButtonImageMode
    {
        /// <summary>
        /// None = 0 is also the value a field of this type holds before anything sets it; Default
        /// is 1 and VisualStudio 2.
        /// </summary>
        None = 0,
        Default,
        VisualStudio
    }

    /// <summary>
    /// The options the add-in keeps in the registry.
    /// </summary>
    public enum OptionKey
    {
        /// <summary>
        /// None = 0 is what an unset OptionKey holds, and the rest follow one apart: Debug is 2 and
        /// ReplacePanelVisible 50. Inserting a member renumbers every later one wherever a number,
        /// not a name, has been stored.
        /// </summary>
        None = 0,
        DoNotShowOptionsWindowFirstTime,
        Debug,
        GenerateNameFromText,
        SmartDesignModeActivated,
        SearchOptionMatchCase,
        SearchOptionMatchWholeWord,
        SearchOptionExcludeComments,
        SearchOptionExcludeLiterals,
        SearchOptionUse,
        OutputOptionUseNewResultTab,
        OutputOptionShowCodeElements,
        PersonalOptionsListWidth,
        TeamOptionsListWidth,
        CodeLibrarySplitterOrientation,
        UseEnumFullNameValue,
        NewMethodAssistantDefaultPropertyStyle,
        PersonalOptionsFolder,
        TeamOptionsFolder,
        ControlExplorerTreeHeight,
        DisableKeyboardShortcuts,
        FilterFavoriteCodeElementsByCurrentFile,
        WindowsXPCompatibilityProblemWarningShown,
        TrialFirstDayWarningShown,
        KeepOpenModifiedDocuments,
        ControlExplorerConstantFilter,
        ControlExplorerFieldFilter,
        ControlExplorerEnumFilter,
        ControlExplorerEventFilter,
        ControlExplorerStructFilter,
        ControlExplorerPropertyFilter,
        ControlExplorerMethodWithoutReturnValueFilter,
        ControlExplorerMethodWithReturnValueFilter,
        ControlExplorerPublicAccessFilter,
        ControlExplorerFriendAccessFilter,
        ControlExplorerPrivateAccessFilter,
        HeadersToInsert,
        LastPreferredScopeWhenAskingUser,
        CodeExplorerSortColumnNumber1,
        CodeExplorerSortColumnNumber2,
        CodeExplorerSortOrder,
        FavoriteCodeElementsSortColumnNumber1,
        FavoriteCodeElementsSortColumnNumber2,
        FavoriteCodeElementsSortOrder,
        TaskListSortColumnNumber1,
        TaskListSortColumnNumber2,
        TaskListSortOrder,
        TaskListTabPageSelected,
        ResetCommands,
        UserOptionsDeployed,
        ReplacePanelVisible
    }

    /// <summary>
    /// The registry folders of the add-in's options.
    /// </summary>
    public enum RegistryFolder
    {
        /// <summary>
        /// Other = 0 doubles as the value of an unset folder; the rest run up to ReviewsToExecute
        /// at 10.
        /// </summary>
        Other = 0,
        WindowSizes,
        MainToolBarSettings,
        OtherUtilitiesToolBarSettings,
        ToolWindowsGUIDs,
        ToolWindowsVisibility,
        FindList,
        FileNameRegularExpression,
        FavoriteCodeElementsColumnOrder,
        FavoriteSolutionsColumnOrder,
        ReviewsToExecute
    }

    /// <summary>
    /// The categories of the template tags.
    /// </summary>
    public enum TemplateCategory
    {
        /// <summary>
        /// A cast between this enum and TemplateKind gives an unrelated member. For example,
        /// CursorPositionAfterInsertion is 4 here and 22 in TemplateKind, and (TemplateKind)4 is
        /// ControlDefaultTag. Converting between the two has to go by name.
        /// </summary>
        Comment = 0,
        Control,
        UntypedPropertyName,
        UntypedMethodName,
        CursorPositionAfterInsertion,
        SolutionName,
        ProjectName,
        ProjectItemName,
        CodeElement,
        SelectedText,
        Method,
        Parameter,
        GenericTypeParameter,
        CustomSelection,
        EnumItem,
        ProjectGroupName
    }

    /// <summary>
    /// The template tags that code templates and headers can hold.
    /// </summary>
    public enum TemplateKind
    {
        /// <summary>
        /// The 94 tags are numbered 0 to 93 in declaration order. For example, TypeName is 8,
        /// SolutionName 23 and TextFile 93.
        /// </summary>
        CommentPrefix = 0,
        XmlCommentPrefix,
        Guid,
        ControlCustomTag,
        ControlDefaultTag,
        TypeTag,
        TypeTagWithUpperCase,
        ArrayTag,
        TypeName,
        TypeNameWithLowerInitial,
        BaseTypeName,
        PropertyName,
        PropertyNameWithLowerInitial,
        MethodName,
        MethodNameWithLowerInitial,
        Author,
        Company,
        AssemblyVersion,
        AssemblyFileVersion,
        Date,
        Time,
        Year,
        CursorPositionAfterInsertion,
        SolutionName,
        SolutionFileName,
        SolutionFileNameWithPath,
        SolutionFolder,
        ProjectName,
        ProjectFileName,
        ProjectFileNameWithPath,
        ProjectFileExtension,
        ProjectFolder,
        ProjectItemName,
        ProjectItemFileName,
        ProjectItemFileNameWithPath,
        ProjectItemKind,
        ProjectItemFileExtension,
        ProjectItemFolder,
        CodeElementFullName,
        CodeElementName,
        CodeElementDeclaration,
        CodeElementKindDescription,
        CodeElementKindKeyword,
        CodeElementAccessKeyword,
        ParentCodeElementName,
        ParentCodeElementFullName,
        SelectedText,
        MethodBody,
        MethodHandledEvents,
        MethodReturnSectionBegin,
        MethodReturnSectionEnd,
        MethodReturnTypeFullName,
        MethodReturnTypeName,
        MethodReturnTypeAliasedName,
        MethodReturnTypePrefix,
        MethodPropertyKind,
        ParameterSectionBegin,
        ParameterSectionEnd,
        ParameterName,
        ParameterTypeFullName,
        ParameterTypeName,
        ParameterTypeAliasedName,
        ParameterModifiers,
        ParameterDefaultValue,
        ParameterPadding,
        ParameterCommaSeparator,
        ParameterSpaceSeparator,
        GenericTypeParameterSectionBegin,
        GenericTypeParameterSectionEnd,
        GenericTypeParameterName,
        GenericTypeParameterPadding,
        GenericTypeParameterCommaSeparator,
        GenericTypeParameterSpaceSeparator,
        FoundText,
        FoundLine,
        PortionOfLineToTheLeftOfFoundText,
        PortionOfLineToTheRightOfFoundText,
        EnumItemName,
        EnumItemNameWithUpperCase,
        EnumItemNameWithUpperCaseAndUnderscores,
        EnumName,
        EnumNameWithUpperCase,
        EnumNameWithUpperCaseAndUnderscores,
        ProjectGroupName,
        ProjectGroupFileName,
        ProjectGroupFileNameWithPath,
        ProjectGroupFolder,
        MethodBodyExcludingDeclarations,
        Class,
        Form,
        UserControl,
        WpfUserControl,
        Module,
        TextFile
    }

    /// <summary>
    /// The image lists of the add-in's windows and features.
    /// </summary>
    public enum eObject
    {
        /// <summary>
        /// The 16 lists run from General at 0 to CodeExplorer at 15.
        /// </summary>
        General = 0,
        Toolbar,
        Feature,
        FavoriteSolutions,
        FavoriteCodeElements,
        TabIndexAssistant,
        ControlExplorer,
        ControlNameAssistant,
        MoveableItems,
        CollectionEditor,
        ResultWindow,
        TristateTreeView,
        CodeLibrary,
        ColorSelector,
        TaskList,
        CodeExplorer
    }

    /// <summary>
    /// The image lists of the add-in's parent images.
    /// </summary>
    public enum eMember
    {
        /// <summary>
        /// Feature is 0, ExplanationPanel 1 and MessageBoxAssistant 2.
        /// </summary>
        Feature = 0,
        ExplanationPanel,
        MessageBoxAssistant
    }

    /// <summary>
    /// An image of the Feature list, by index.
    /// </summary>
    public enum eNode
    {
        /// <summary>
        /// Only None is named, but a C# enum holds any int, so an index such as (eNode)3 is a valid
        /// value. Enum.IsDefined reports false for it, and its ToString gives "3".
        /// </summary>
        None = 0
    }

    /// <summary>
    /// An image of the ExplanationPanel list, by index.
    /// </summary>
    public enum eIcon
    {
        /// <summary>
        /// As with eNode, any image index casts to this type even though only None = 0 has a name.
        /// </summary>
        None = 0
    }
    /// <summary>
    /// A template tag: its text, description, category and a sample of what it gives.
    /// </summary>
    public class TextTemplate
    {
        /// <summary>
        /// DebuggerBrowsable Never hides the backing fields in the debugger's variable windows, so
        /// each value shows once, through its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _tag;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _description;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TemplateCategory _category;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TemplateKind _kind;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _sample;

        /// <summary>
        /// Stores the arguments as given, with no checks, so a null tag or description stays null.
        /// Because every field is readonly, the object cannot change after construction.
        /// </summary>
        public TextTemplate(string tag, string description, TemplateCategory category, TemplateKind kind, string sample)
        {
            _tag = tag;
            _description = description;
            _category = category;
            _kind = kind;
            _sample = sample;
        }

        public string Tag => _tag;

        public string Description => _description;

        public TemplateCategory Category => _category;

        public TemplateKind Kind => _kind;

        public string Sample => _sample;

        /// <summary>
        /// Returns the tag, so list controls and string formatting that call ToString show the tag
        /// text. With a null tag it returns null.
        /// </summary>
        public override string ToString()
        {
            return Tag;
        }
    }
}
