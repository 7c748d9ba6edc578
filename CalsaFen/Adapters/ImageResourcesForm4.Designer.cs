namespace CalsaFen.Adapters
{
    internal class ImageResourcesForm4 : System.Windows.Forms.Form
    {
        internal System.Windows.Forms.ImageList FeatureIcons32;

        internal System.Windows.Forms.ImageList CollectionEditorIcons;

        internal System.Windows.Forms.ImageList TristateTreeViewIcons;

        internal System.Windows.Forms.ImageList ControlExplorerIcons;

        internal System.Windows.Forms.ImageList FavoriteCodeElementsIcons;

        internal System.Windows.Forms.ImageList FavoriteSolutionsIcons;

        internal System.Windows.Forms.ImageList CodeLibraryIcons;

        internal System.Windows.Forms.ImageList TabIndexAssistantIcons;

        internal System.Windows.Forms.ImageList ResultWindowIcons;

        internal System.Windows.Forms.ImageList ToolbarButtonsAndMenusIcons;

        internal System.Windows.Forms.ImageList ColorSelectorIcons;

        internal System.Windows.Forms.ImageList MoveableItemsListViewIcons;

        internal System.Windows.Forms.ImageList MessageBoxAssistantIcons;

        internal System.Windows.Forms.ImageList ExplanationPanelIcons;

        internal System.Windows.Forms.ImageList TaskListIcons;

        internal System.Windows.Forms.ImageList ControlNameAssistantIcons;

        internal System.Windows.Forms.ImageList CodeExplorerIcons;

        /// "Required Form fo the Forms Designer."

        private System.ComponentModel.IContainer components = null;

        internal ImageResourcesForm4()
        {

            // "This call is required by the Form Designer."

            InitializeComponent();

        }

        /// "Clean up any resources being used."

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (!(components == null))
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// "Required method for Designer support - do not modify"
        /// "the contents of this method with the code editor."

        private void InitializeComponent()

        {

            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm4));

            this.FeatureIcons32 = new System.Windows.Forms.ImageList(this.components);

            this.CollectionEditorIcons = new System.Windows.Forms.ImageList(this.components);

            this.TristateTreeViewIcons = new System.Windows.Forms.ImageList(this.components);

            this.ControlExplorerIcons = new System.Windows.Forms.ImageList(this.components);

            this.FavoriteCodeElementsIcons = new System.Windows.Forms.ImageList(this.components);

            this.FavoriteSolutionsIcons = new System.Windows.Forms.ImageList(this.components);

            this.CodeLibraryIcons = new System.Windows.Forms.ImageList(this.components);

            this.TabIndexAssistantIcons = new System.Windows.Forms.ImageList(this.components);

            this.ResultWindowIcons = new System.Windows.Forms.ImageList(this.components);

            this.ToolbarButtonsAndMenusIcons = new System.Windows.Forms.ImageList(this.components);

            this.ColorSelectorIcons = new System.Windows.Forms.ImageList(this.components);

            this.MoveableItemsListViewIcons = new System.Windows.Forms.ImageList(this.components);

            this.MessageBoxAssistantIcons = new System.Windows.Forms.ImageList(this.components);

            this.ExplanationPanelIcons = new System.Windows.Forms.ImageList(this.components);

            this.TaskListIcons = new System.Windows.Forms.ImageList(this.components);

            this.ControlNameAssistantIcons = new System.Windows.Forms.ImageList(this.components);

            this.CodeExplorerIcons = new System.Windows.Forms.ImageList(this.components);

            this.SuspendLayout();

            // 

            // FeatureIcons32

            // 

            this.FeatureIcons32.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFeatureIcons32.ImageStream")));

            this.FeatureIcons32.TransparentColor = System.Drawing.Color.Transparent;

            this.FeatureIcons32.Images.SetKeyName(0, "Blank32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(1, "SortAsc32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(2, "SortDesc32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(3, "PersonalGeneralOptions32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(4, "TeamGeneralOptions32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(5, "PromptNameAndText32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(6, "PromptActionWhenClosingSolution32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(7, "AutoSave32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(8, "ApplyFormDefaultProperties32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(9, "ApplyComponentDefaultProperties32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(10, "ControlExplorer32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(11, "TypeTags32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(12, "ComponentTags32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(13, "InsertCodeElementHeader32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(14, "InsertExceptionHandler32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(15, "CloseWindows32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(16, "Find32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(17, "SmartDesignMode32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(18, "NewMethodAssistant32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(19, "SortCodeElements32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(20, "QualityReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(21, "LineNumberingAddition32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(22, "LineNumberingRemoval32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(23, "XmlDocumentation32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(24, "HtmlDocumentation32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(25, "LineSplitting32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(26, "LineCombination32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(27, "LineIndentation32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(28, "CheckForUpdates32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(29, "FavoriteItems32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(30, "KeyboardShortcuts32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(31, "ToolbarsAndMenus32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(32, "SetOptionStrictOn32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(33, "CodeLibrary32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(34, "FolderCodeTemplateRootCategoryOpen32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(35, "FolderCodeTemplateRootCategoryClosed32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(36, "FolderCodeTemplateChildCategoryOpen32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(37, "FolderCodeTemplateChildCategoryClosed32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(38, "ProgrammingRulesReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(39, "NomenclatureRulesReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(40, "SpellChecker32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(41, "TabIndexReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(42, "AccessKeysReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(43, "DeadCodeReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(44, "DevelopmentEnvironmentSettingsReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(45, "CodeElementHeadersReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(46, "CodeElementsOrderReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(47, "LineIndentingReview32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(48, "Miscellanea32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(49, "Hint32x32x32.ico");

            this.FeatureIcons32.Images.SetKeyName(50, "Rss32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(51, "InsertExpression32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(52, "VBNet32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(53, "CSharp32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(54, "VBClassic32x32x4.ico");

            this.FeatureIcons32.Images.SetKeyName(55, "TaskPriorityHigh32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(56, "TaskPriorityLow32x32x24.ico");

            this.FeatureIcons32.Images.SetKeyName(57, "ExternalUtilities32x32x24.ico");

            // 

            // CollectionEditorIcons

            // 

            this.CollectionEditorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCollectionEditorIcons32.ImageStream")));

            this.CollectionEditorIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.CollectionEditorIcons.Images.SetKeyName(0, "NewFolder32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(1, "NewItem32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(2, "Properties32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(3, "Delete32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(4, "Export32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(5, "Import32x32x24.ico");

            this.CollectionEditorIcons.Images.SetKeyName(6, "Search32x32x24.ico");

            // 

            // TristateTreeViewIcons

            // 

            this.TristateTreeViewIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTristateTreeViewIcons32.ImageStream")));

            this.TristateTreeViewIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.TristateTreeViewIcons.Images.SetKeyName(0, "StateNone32x32x24.ico");

            this.TristateTreeViewIcons.Images.SetKeyName(1, "StateUnchecked32x32x24.ico");

            this.TristateTreeViewIcons.Images.SetKeyName(2, "StateChecked32x32x24.ico");

            this.TristateTreeViewIcons.Images.SetKeyName(3, "StateIndeterminate32x32x24.ico");

            // 

            // ControlExplorerIcons

            // 

            this.ControlExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlExplorerIcons32.ImageStream")));

            this.ControlExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ControlExplorerIcons.Images.SetKeyName(0, "Refresh32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(1, "ViewCode32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(2, "BringToFront32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(3, "SendToBack32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(4, "Cut32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(5, "Copy32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(6, "CopyControlsWithCode32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(7, "Paste32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(8, "PasteControlsWithCode32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(9, "Delete32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(10, "ApplyDefaultProperties32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(11, "PreviousItem32x32x24.ico");

            this.ControlExplorerIcons.Images.SetKeyName(12, "NextItem32x32x24.ico");

            // 

            // FavoriteCodeElementsIcons

            // 

            this.FavoriteCodeElementsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteCodeElementsIcons32.ImageStream")));

            this.FavoriteCodeElementsIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.FavoriteCodeElementsIcons.Images.SetKeyName(0, "Refresh32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(1, "GotoFavoriteCodeElement32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(2, "GotoFavoriteCodeElementAndCloseWindow32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(3, "Delete32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(4, "AddCurrentCodeElementToFavorites32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(5, "PreviousItem32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(6, "NextItem32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(7, "Options32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(8, "FilterByCurrentFile32x32x24.ico");

            this.FavoriteCodeElementsIcons.Images.SetKeyName(9, "Search32x32x24.ico");

            // 

            // FavoriteSolutionsIcons

            // 

            this.FavoriteSolutionsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteSolutionsIcons32.ImageStream")));

            this.FavoriteSolutionsIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.FavoriteSolutionsIcons.Images.SetKeyName(0, "LoadFavoriteSolution32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(1, "LoadFavoriteSolutionAndCloseWindow32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(2, "Delete32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(3, "AddCurrentSolutionToFavorites32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(4, "OpenFolderOnDisk32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(5, "ReuseCurrentVSInstance32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(6, "PreviousItem32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(7, "NextItem32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(8, "Options32x32x24.ico");

            this.FavoriteSolutionsIcons.Images.SetKeyName(9, "Search32x32x24.ico");

            // 

            // CodeLibraryIcons

            // 

            this.CodeLibraryIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeLibraryIcons32.ImageStream")));

            this.CodeLibraryIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.CodeLibraryIcons.Images.SetKeyName(0, "InsertCodeTemplate32x32x24.ico");

            this.CodeLibraryIcons.Images.SetKeyName(1, "Options32x32x24.ico");

            this.CodeLibraryIcons.Images.SetKeyName(2, "SwitchOrientation32x32x24.ico");

            this.CodeLibraryIcons.Images.SetKeyName(3, "Search32x32x24.ico");

            // 

            // TabIndexAssistantIcons

            // 

            this.TabIndexAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTabIndexAssistantIcons32.ImageStream")));

            this.TabIndexAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.TabIndexAssistantIcons.Images.SetKeyName(0, "Blank32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(1, "Exclamation32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(2, "Refresh32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(3, "MoveUp32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(4, "MoveDown32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(5, "Copy32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(6, "Export32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(7, "PreviousItem32x32x24.ico");

            this.TabIndexAssistantIcons.Images.SetKeyName(8, "NextItem32x32x24.ico");

            // 

            // ResultWindowIcons

            // 

            this.ResultWindowIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListResultWindowIcons32.ImageStream")));

            this.ResultWindowIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ResultWindowIcons.Images.SetKeyName(0, "ReExecuteOperation32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(1, "Copy32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(2, "Export32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(3, "LocateInSourceCode32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(4, "RemoveResult32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(5, "PreviousItem32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(6, "NextItem32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(7, "RemoveTab32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(8, "RemoveInactiveTabs32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(9, "ShowCodeElements32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(10, "Find32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(11, "ShowReplacePanel32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(12, "ShowFoldersInStatistics32x32x24.ico");

            this.ResultWindowIcons.Images.SetKeyName(13, "ViewRuleViolation32x32x24.ico");

            // 

            // ToolbarButtonsAndMenusIcons

            // 

            this.ToolbarButtonsAndMenusIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListToolbarButtonsAndMenusIcons32.ImageStream")));

            this.ToolbarButtonsAndMenusIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(0, "Blank32x32x24.ico");

            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(1, "Toolbar32x32x24.ico");

            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(2, "ContextMenu32x32x24.ico");

            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(3, "CommandBarPopup32x32x24.ico");

            // 

            // ColorSelectorIcons

            // 

            this.ColorSelectorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListColorSelectorIcons32.ImageStream")));

            this.ColorSelectorIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ColorSelectorIcons.Images.SetKeyName(0, "DropdownDark32x32x24.ico");

            this.ColorSelectorIcons.Images.SetKeyName(1, "DropdownLight32x32x24.ico");

            // 

            // MoveableItemsListViewIcons

            // 

            this.MoveableItemsListViewIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMoveableItemsListViewIcons32.ImageStream")));

            this.MoveableItemsListViewIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.MoveableItemsListViewIcons.Images.SetKeyName(0, "MoveUpDark32x32x24.ico");

            this.MoveableItemsListViewIcons.Images.SetKeyName(1, "MoveDownDark32x32x24.ico");

            this.MoveableItemsListViewIcons.Images.SetKeyName(2, "MoveUpLight32x32x24.ico");

            this.MoveableItemsListViewIcons.Images.SetKeyName(3, "MoveDownLight32x32x24.ico");

            // 

            // MessageBoxAssistantIcons

            // 

            this.MessageBoxAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMessageBoxAssistantIcons64.ImageStream")));

            this.MessageBoxAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.MessageBoxAssistantIcons.Images.SetKeyName(0, "Information64x64x32.ico");

            this.MessageBoxAssistantIcons.Images.SetKeyName(1, "Stop64x64x32.ico");

            this.MessageBoxAssistantIcons.Images.SetKeyName(2, "Question64x64x32.ico");

            this.MessageBoxAssistantIcons.Images.SetKeyName(3, "Exclamation64x64x32.ico");

            // 

            // ExplanationPanelIcons

            // 

            this.ExplanationPanelIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExplanationPanelIcons64.ImageStream")));

            this.ExplanationPanelIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ExplanationPanelIcons.Images.SetKeyName(0, "CopyToPrivateClipboard32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(1, "PasteFromPrivateClipboard32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(2, "MultilineSearch32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(3, "ComposeNewLine32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(4, "DatabaseConnectionStringAssistant32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(5, "Export32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(6, "Import32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(7, "Formatting32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(8, "ScopeSelection32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(9, "InsertCodeElementHeaders32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(10, "MessageBoxAssistant32x32x32.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(11, "TrialVersionInformation32x32x32.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(12, "ValueEditor32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(13, "SwitchAssistant32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(14, "Condition32x32x24.ico");

            this.ExplanationPanelIcons.Images.SetKeyName(15, "Task32x32x24.ico");

            // 

            // TaskListIcons

            // 

            this.TaskListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTaskListIcons32.ImageStream")));

            this.TaskListIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.TaskListIcons.Images.SetKeyName(0, "Refresh32x32x24.ico");

            this.TaskListIcons.Images.SetKeyName(1, "Search32x32x24.ico");

            // 

            // ControlNameAssistantIcons

            // 

            this.ControlNameAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlNameAssistantIcons32.ImageStream")));

            this.ControlNameAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.ControlNameAssistantIcons.Images.SetKeyName(0, "Refresh32x32x24.ico");

            this.ControlNameAssistantIcons.Images.SetKeyName(1, "GenerateNameFromText32x32x24.ico");

            this.ControlNameAssistantIcons.Images.SetKeyName(2, "PreviousItem32x32x24.ico");

            this.ControlNameAssistantIcons.Images.SetKeyName(3, "NextItem32x32x24.ico");

            // 

            // CodeExplorerIcons

            // 

            this.CodeExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeExplorerIcons32.ImageStream")));

            this.CodeExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;

            this.CodeExplorerIcons.Images.SetKeyName(0, "Refresh32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(1, "PreviousItem32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(2, "NextItem32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(3, "Search32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(4, "FilterCodeElementKindConstant32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(5, "FilterCodeElementKindField32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(6, "FilterCodeElementKindEnum32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(7, "FilterCodeElementKindEvent32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(8, "FilterCodeElementKindType32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(9, "FilterCodeElementKindProperty32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(10, "FilterCodeElementKindSub32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(11, "FilterCodeElementKindFunction32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(12, "FilterCodeElementAccessPublic32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(13, "FilterCodeElementAccessFriend32x32x24.ico");

            this.CodeExplorerIcons.Images.SetKeyName(14, "FilterCodeElementAccessPrivate32x32x24.ico");

            // 

            // FormImageResources32

            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.ClientSize = new System.Drawing.Size(638, 44);

            this.Name = "FormImageResources32";

            this.ResumeLayout(false);

        }

    }

}
