namespace CalsaFen.Adapters
{
    using System.ComponentModel;
    using System.Windows.Forms;

    internal class ImageResourcesForm3 : Form
    {
        internal ImageList MoveableItemsImages;
        internal ImageList MessageBoxIcons;
        internal ImageList TristateTreeIcons;
        internal ImageList CodeLibraryIcons;
        internal ImageList ControlExplorerIcons;
        internal ImageList CollectionEditorIcons;
        internal ImageList FavoriteCodeElementIcons;
        internal ImageList FavoriteSolutionIcons;
        internal ImageList ResultWindowIcons;
        internal ImageList ColorSelectorIcons;
        internal ImageList ToolbarIcons;
        internal ImageList ExplanationPanelIcons;
        internal ImageList FeatureIcons;
        internal ImageList TabIndexAssistantIcons;
        internal ImageList TaskListIcons;
        internal ImageList ControlNameAssistantIcons;
        internal ImageList CodeExplorerIcons;

        private IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ImageResourcesForm3()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm3));
            this.MoveableItemsImages = new System.Windows.Forms.ImageList(this.components);
            this.MessageBoxIcons = new System.Windows.Forms.ImageList(this.components);
            this.TristateTreeIcons = new System.Windows.Forms.ImageList(this.components);
            this.CodeLibraryIcons = new System.Windows.Forms.ImageList(this.components);
            this.ControlExplorerIcons = new System.Windows.Forms.ImageList(this.components);
            this.CollectionEditorIcons = new System.Windows.Forms.ImageList(this.components);
            this.FavoriteCodeElementIcons = new System.Windows.Forms.ImageList(this.components);
            this.FavoriteSolutionIcons = new System.Windows.Forms.ImageList(this.components);
            this.ResultWindowIcons = new System.Windows.Forms.ImageList(this.components);
            this.ColorSelectorIcons = new System.Windows.Forms.ImageList(this.components);
            this.ToolbarIcons = new System.Windows.Forms.ImageList(this.components);
            this.ExplanationPanelIcons = new System.Windows.Forms.ImageList(this.components);
            this.FeatureIcons = new System.Windows.Forms.ImageList(this.components);
            this.TabIndexAssistantIcons = new System.Windows.Forms.ImageList(this.components);
            this.TaskListIcons = new System.Windows.Forms.ImageList(this.components);
            this.ControlNameAssistantIcons = new System.Windows.Forms.ImageList(this.components);
            this.CodeExplorerIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // ImageListMoveableItemsListViewIconsGrayInverted16
            // 
            this.MoveableItemsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMoveableItemsListViewIconsGrayInverted16.ImageStream")));
            this.MoveableItemsImages.TransparentColor = System.Drawing.Color.Transparent;
            this.MoveableItemsImages.Images.SetKeyName(0, "MoveUpDark16x16x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(1, "MoveDownDark16x16x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(2, "MoveUpLight16x16x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(3, "MoveDownLight16x16x24.ico");
            // 
            // ImageListMessageBoxAssistantIconsGrayInverted32
            // 
            this.MessageBoxIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMessageBoxAssistantIconsGrayInverted32.ImageStream")));
            this.MessageBoxIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.MessageBoxIcons.Images.SetKeyName(0, "Information32x32x32.ico");
            this.MessageBoxIcons.Images.SetKeyName(1, "Stop32x32x32.ico");
            this.MessageBoxIcons.Images.SetKeyName(2, "Question32x32x32.ico");
            this.MessageBoxIcons.Images.SetKeyName(3, "Exclamation32x32x32.ico");
            // 
            // ImageListTristateTreeViewIconsGrayInverted16
            // 
            this.TristateTreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTristateTreeViewIconsGrayInverted16.ImageStream")));
            this.TristateTreeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TristateTreeIcons.Images.SetKeyName(0, "StateNone16x16x24GrayInverted.ico");
            this.TristateTreeIcons.Images.SetKeyName(1, "StateUnchecked16x16x24GrayInverted.ico");
            this.TristateTreeIcons.Images.SetKeyName(2, "StateChecked16x16x24GrayInverted.ico");
            this.TristateTreeIcons.Images.SetKeyName(3, "StateIndeterminate16x16x24GrayInverted.ico");
            // 
            // ImageListCodeLibraryIconsGrayInverted16
            // 
            this.CodeLibraryIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeLibraryIconsGrayInverted16.ImageStream")));
            this.CodeLibraryIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeLibraryIcons.Images.SetKeyName(0, "InsertCodeTemplate16x16x24GrayInverted.ico");
            this.CodeLibraryIcons.Images.SetKeyName(1, "Options16x16x24GrayInverted.ico");
            this.CodeLibraryIcons.Images.SetKeyName(2, "SwitchOrientation16x16x24GrayInverted.ico");
            this.CodeLibraryIcons.Images.SetKeyName(3, "Search16x16x24GrayInverted.ico");
            // 
            // ImageListControlExplorerIconsGrayInverted16
            // 
            this.ControlExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlExplorerIconsGrayInverted16.ImageStream")));
            this.ControlExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlExplorerIcons.Images.SetKeyName(0, "Refresh16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(1, "ViewCode16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(2, "BringToFront16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(3, "SendToBack16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(4, "Cut16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(5, "Copy16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(6, "CopyControlsWithCode16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(7, "Paste16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(8, "PasteControlsWithCode16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(9, "Delete16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(10, "ApplyDefaultProperties16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(11, "PreviousItem16x16x24GrayInverted.ico");
            this.ControlExplorerIcons.Images.SetKeyName(12, "NextItem16x16x24GrayInverted.ico");
            // 
            // ImageListCollectionEditorIconsGrayInverted16
            // 
            this.CollectionEditorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCollectionEditorIconsGrayInverted16.ImageStream")));
            this.CollectionEditorIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CollectionEditorIcons.Images.SetKeyName(0, "NewFolder16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(1, "NewItem16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(2, "Properties16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(3, "Delete16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(4, "Export16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(5, "Import16x16x24GrayInverted.ico");
            this.CollectionEditorIcons.Images.SetKeyName(6, "Search16x16x24GrayInverted.ico");
            // 
            // ImageListFavoriteCodeElementsIconsGrayInverted16
            // 
            this.FavoriteCodeElementIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteCodeElementsIconsGrayInverted16.ImageStream")));
            this.FavoriteCodeElementIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteCodeElementIcons.Images.SetKeyName(0, "Refresh16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(1, "GotoFavoriteCodeElement16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(2, "GotoFavoriteCodeElementAndCloseWindow16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(3, "Delete16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(4, "AddCurrentCodeElementToFavorites16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(5, "PreviousItem16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(6, "NextItem16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(7, "Options16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(8, "FilterByCurrentFile16x16x24GrayInverted.ico");
            this.FavoriteCodeElementIcons.Images.SetKeyName(9, "Search16x16x24GrayInverted.ico");
            // 
            // ImageListFavoriteSolutionsIconsGrayInverted16
            // 
            this.FavoriteSolutionIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteSolutionsIconsGrayInverted16.ImageStream")));
            this.FavoriteSolutionIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteSolutionIcons.Images.SetKeyName(0, "LoadFavoriteSolution16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(1, "LoadFavoriteSolutionAndCloseWindow16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(2, "Delete16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(3, "AddCurrentSolutionToFavorites16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(4, "OpenFolderOnDisk16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(5, "ReuseCurrentVSInstance16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(6, "PreviousItem16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(7, "NextItem16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(8, "Options16x16x24GrayInverted.ico");
            this.FavoriteSolutionIcons.Images.SetKeyName(9, "Search16x16x24GrayInverted.ico");
            // 
            // ImageListResultWindowIconsGrayInverted16
            // 
            this.ResultWindowIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListResultWindowIconsGrayInverted16.ImageStream")));
            this.ResultWindowIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ResultWindowIcons.Images.SetKeyName(0, "ReExecuteOperation16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(1, "Copy16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(2, "Export16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(3, "LocateInSourceCode16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(4, "RemoveResult16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(5, "PreviousItem16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(6, "NextItem16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(7, "RemoveTab16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(8, "RemoveInactiveTabs16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(9, "ShowCodeElements16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(10, "Find16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(11, "ShowReplacePanel16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(12, "ShowFoldersInStatistics16x16x24GrayInverted.ico");
            this.ResultWindowIcons.Images.SetKeyName(13, "ViewRuleViolation16x16x24GrayInverted.ico");
            // 
            // ImageListColorSelectorIconsGrayInverted16
            // 
            this.ColorSelectorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListColorSelectorIconsGrayInverted16.ImageStream")));
            this.ColorSelectorIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ColorSelectorIcons.Images.SetKeyName(0, "DropdownDark16x16x24.ico");
            this.ColorSelectorIcons.Images.SetKeyName(1, "DropdownLight16x16x24.ico");
            // 
            // ImageListToolbarButtonsAndMenusIconsGrayInverted16
            // 
            this.ToolbarIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListToolbarButtonsAndMenusIconsGrayInverted16.ImageStream")));
            this.ToolbarIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ToolbarIcons.Images.SetKeyName(0, "Blank16x16x24GrayInverted.ico");
            this.ToolbarIcons.Images.SetKeyName(1, "Toolbar16x16x24GrayInverted.ico");
            this.ToolbarIcons.Images.SetKeyName(2, "ContextMenu16x16x24GrayInverted.ico");
            this.ToolbarIcons.Images.SetKeyName(3, "CommandBarPopup16x16x24GrayInverted.ico");
            // 
            // ImageListExplanationPanelIconsGrayInverted32
            // 
            this.ExplanationPanelIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExplanationPanelIconsGrayInverted32.ImageStream")));
            this.ExplanationPanelIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ExplanationPanelIcons.Images.SetKeyName(0, "CopyToPrivateClipboard32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(1, "PasteFromPrivateClipboard32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(2, "MultilineSearch32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(3, "ComposeNewLine32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(4, "DatabaseConnectionStringAssistant32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(5, "Export32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(6, "Import32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(7, "Formatting32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(8, "ScopeSelection32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(9, "InsertCodeElementHeaders32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(10, "MessageBoxAssistant32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(11, "TrialVersionInformation32x32x32GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(12, "ValueEditor32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(13, "SwitchAssistant32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(14, "Condition32x32x24GrayInverted.ico");
            this.ExplanationPanelIcons.Images.SetKeyName(15, "Task32x32x24GrayInverted.ico");
            // 
            // ImageListFeatureIconsGrayInverted16
            // 
            this.FeatureIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFeatureIconsGrayInverted16.ImageStream")));
            this.FeatureIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FeatureIcons.Images.SetKeyName(0, "Blank16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(1, "SortAsc16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(2, "SortDesc16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(3, "PersonalGeneralOptions16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(4, "TeamGeneralOptions16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(5, "PromptNameAndText16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(6, "PromptActionWhenClosingSolution16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(7, "AutoSave16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(8, "ApplyFormDefaultProperties16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(9, "ApplyComponentDefaultProperties16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(10, "ControlExplorer16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(11, "TypeTags16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(12, "ComponentTags16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(13, "InsertCodeElementHeader16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(14, "InsertExceptionHandler16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(15, "CloseWindows16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(16, "Find16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(17, "SmartDesignMode16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(18, "NewMethodAssistant16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(19, "SortCodeElements16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(20, "QualityReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(21, "LineNumberingAddition16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(22, "LineNumberingRemoval16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(23, "XmlDocumentation16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(24, "HtmlDocumentation16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(25, "LineSplitting16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(26, "LineCombination16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(27, "LineIndentation16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(28, "CheckForUpdates16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(29, "FavoriteItems16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(30, "KeyboardShortcuts16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(31, "ToolbarsAndMenus16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(32, "SetOptionStrictOn16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(33, "CodeLibrary16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(34, "FolderCodeTemplateRootCategoryOpen16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(35, "FolderCodeTemplateRootCategoryClosed16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(36, "FolderCodeTemplateChildCategoryOpen16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(37, "FolderCodeTemplateChildCategoryClosed16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(38, "ProgrammingRulesReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(39, "NomenclatureRulesReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(40, "SpellChecker16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(41, "TabIndexReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(42, "AccessKeysReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(43, "DeadCodeReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(44, "DevelopmentEnvironmentSettingsReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(45, "CodeElementHeadersReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(46, "CodeElementsOrderReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(47, "LineIndentingReview16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(48, "Miscellanea16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(49, "Hint16x16x32GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(50, "RSS16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(51, "InsertExpression16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(52, "VBNet16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(53, "CSharp16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(54, "VBClassic16x16x4GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(55, "TaskPriorityHigh16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(56, "TaskPriorityLow16x16x24GrayInverted.ico");
            this.FeatureIcons.Images.SetKeyName(57, "ExternalUtilities16x16x24GrayInverted.ico");
            // 
            // ImageListTabIndexAssistantIconsGrayInverted16
            // 
            this.TabIndexAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTabIndexAssistantIconsGrayInverted16.ImageStream")));
            this.TabIndexAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TabIndexAssistantIcons.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(1, "Exclamation16x16x24GrayInverted.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(2, "Refresh16x16x24GrayInverted.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(3, "MoveUpDark16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(4, "MoveDownDark16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(5, "Copy16x16x24GrayInverted.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(6, "Export16x16x24GrayInverted.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(7, "PreviousItem16x16x24GrayInverted.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(8, "NextItem16x16x24GrayInverted.ico");
            // 
            // ImageListTaskListIconsGrayInverted16
            // 
            this.TaskListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTaskListIconsGrayInverted16.ImageStream")));
            this.TaskListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TaskListIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.TaskListIcons.Images.SetKeyName(1, "Search16x16x24.ico");
            // 
            // ImageListControlNameAssistantIconsGrayInverted16
            // 
            this.ControlNameAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlNameAssistantIconsGrayInverted16.ImageStream")));
            this.ControlNameAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlNameAssistantIcons.Images.SetKeyName(0, "Refresh16x16x24GrayInverted.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(1, "GenerateNameFromText16x16x24GrayInverted.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(2, "PreviousItem16x16x24GrayInverted.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(3, "NextItem16x16x24GrayInverted.ico");
            // 
            // ImageListCodeExplorerIconsGrayInverted16
            // 
            this.CodeExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeExplorerIconsGrayInverted16.ImageStream")));
            this.CodeExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeExplorerIcons.Images.SetKeyName(0, "Refresh16x16x24GrayInverted.ico");
            this.CodeExplorerIcons.Images.SetKeyName(1, "PreviousItem16x16x24GrayInverted.ico");
            this.CodeExplorerIcons.Images.SetKeyName(2, "NextItem16x16x24GrayInverted.ico");
            this.CodeExplorerIcons.Images.SetKeyName(3, "Search16x16x24GrayInverted.ico");
            this.CodeExplorerIcons.Images.SetKeyName(4, "FilterCodeElementKindConstant16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(5, "FilterCodeElementKindField16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(6, "FilterCodeElementKindEnum16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(7, "FilterCodeElementKindEvent16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(8, "FilterCodeElementKindType16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(9, "FilterCodeElementKindProperty16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(10, "FilterCodeElementKindSub16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(11, "FilterCodeElementKindFunction16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(12, "FilterCodeElementAccessPublic16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(13, "FilterCodeElementAccessFriend16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(14, "FilterCodeElementAccessPrivate16x16x24.ico");
            // 
            // FormImageResources16GrayInverted
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 44);
            this.Name = "FormImageResources16GrayInverted";
            this.ResumeLayout(false);
        }
    }
}
