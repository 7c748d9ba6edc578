/*
 * Holds seventeen ImageList components, each filled from an image stream in this form's resources
 * and given key names by index, and exposes them through internal fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CalsaFen.Adapters
{
    class ImageResourcesForm5 : Form
    {
        internal ImageList FeatureIconImages;
        internal ImageList CollectionEditorImages;
        internal ImageList TristateTreeViewImages;
        internal ImageList ControlExplorerImages;
        internal ImageList FavoriteCodeElementImages;
        internal ImageList FavoriteSolutionImages;
        internal ImageList CodeLibraryImages;
        internal ImageList TabIndexAssistantImages;
        internal ImageList ResultWindowImages;
        internal ImageList ToolbarButtonImages;
        internal ImageList ColorSelectorImages;
        internal ImageList MoveableItemsImages;
        internal ImageList MessageBoxAssistantImages;
        internal ImageList ExplanationPanelImages;
        internal ImageList TaskListImages;
        internal ImageList ControlNameAssistantImages;
        internal ImageList CodeExplorerImages;
        /// <summary>
        /// Every ImageList is created with this container, so disposing it releases all of them.
        /// </summary>
        private IContainer components = null;
        internal ImageResourcesForm5()
        {
            // The image list fields stay null until this runs.
            InitializeComponent();
        }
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
        /// Each list's ImageStream is assigned before SetKeyName, because the names attach by index
        /// to images the stream has already loaded.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm5));
            FeatureIconImages = new System.Windows.Forms.ImageList(components);
            CollectionEditorImages = new System.Windows.Forms.ImageList(components);
            TristateTreeViewImages = new System.Windows.Forms.ImageList(components);
            ControlExplorerImages = new System.Windows.Forms.ImageList(components);
            FavoriteCodeElementImages = new System.Windows.Forms.ImageList(components);
            FavoriteSolutionImages = new System.Windows.Forms.ImageList(components);
            CodeLibraryImages = new System.Windows.Forms.ImageList(components);
            TabIndexAssistantImages = new System.Windows.Forms.ImageList(components);
            ResultWindowImages = new System.Windows.Forms.ImageList(components);
            ToolbarButtonImages = new System.Windows.Forms.ImageList(components);
            ColorSelectorImages = new System.Windows.Forms.ImageList(components);
            MoveableItemsImages = new System.Windows.Forms.ImageList(components);
            MessageBoxAssistantImages = new System.Windows.Forms.ImageList(components);
            ExplanationPanelImages = new System.Windows.Forms.ImageList(components);
            TaskListImages = new System.Windows.Forms.ImageList(components);
            ControlNameAssistantImages = new System.Windows.Forms.ImageList(components);
            CodeExplorerImages = new System.Windows.Forms.ImageList(components);
            this.SuspendLayout();
            // 
            // ImageListFeatureIconsGray32
            // 
            this.FeatureIconImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFeatureIconsGray32.ImageStream")));
            this.FeatureIconImages.TransparentColor = System.Drawing.Color.Transparent;
            this.FeatureIconImages.Images.SetKeyName(0, "Blank32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(1, "SortAsc32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(2, "SortDesc32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(3, "PersonalGeneralOptions32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(4, "TeamGeneralOptions32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(5, "PromptNameAndText32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(6, "PromptActionWhenClosingSolution32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(7, "AutoSave32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(8, "ApplyFormDefaultProperties32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(9, "ApplyComponentDefaultProperties32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(10, "ControlExplorer32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(11, "TypeTags32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(12, "ComponentTags32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(13, "InsertCodeElementHeader32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(14, "InsertExceptionHandler32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(15, "CloseWindows32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(16, "Find32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(17, "SmartDesignMode32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(18, "NewMethodAssistant32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(19, "SortCodeElements32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(20, "QualityReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(21, "LineNumberingAddition32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(22, "LineNumberingRemoval32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(23, "XmlDocumentation32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(24, "HtmlDocumentation32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(25, "LineSplitting32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(26, "LineCombination32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(27, "LineIndentation32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(28, "CheckForUpdates32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(29, "FavoriteItems32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(30, "KeyboardShortcuts32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(31, "ToolbarsAndMenus32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(32, "SetOptionStrictOn32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(33, "CodeLibrary32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(34, "FolderCodeTemplateRootCategoryOpen32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(35, "FolderCodeTemplateRootCategoryClosed32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(36, "FolderCodeTemplateChildCategoryOpen32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(37, "FolderCodeTemplateChildCategoryClosed32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(38, "ProgrammingRulesReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(39, "NomenclatureRulesReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(40, "SpellChecker32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(41, "TabIndexReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(42, "AccessKeysReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(43, "DeadCodeReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(44, "DevelopmentEnvironmentSettingsReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(45, "CodeElementHeadersReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(46, "CodeElementsOrderReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(47, "LineIndentingReview32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(48, "Miscellanea32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(49, "Hint32x32x32Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(50, "Rss32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(51, "InsertExpression32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(52, "VBNet32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(53, "CSharp32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(54, "VBClassic32x32x4Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(55, "TaskPriorityHigh32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(56, "TaskPriorityLow32x32x24Gray.ico");
            this.FeatureIconImages.Images.SetKeyName(57, "ExternalUtilities32x32x24Gray.ico");
            // 
            // ImageListCollectionEditorIconsGray32
            // 
            this.CollectionEditorImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCollectionEditorIconsGray32.ImageStream")));
            this.CollectionEditorImages.TransparentColor = System.Drawing.Color.Transparent;
            this.CollectionEditorImages.Images.SetKeyName(0, "NewFolder32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(1, "NewItem32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(2, "Properties32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(3, "Delete32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(4, "Export32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(5, "Import32x32x24Gray.ico");
            this.CollectionEditorImages.Images.SetKeyName(6, "Search32x32x24Gray.ico");
            // 
            // ImageListTristateTreeViewIconsGray32
            // 
            this.TristateTreeViewImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTristateTreeViewIconsGray32.ImageStream")));
            this.TristateTreeViewImages.TransparentColor = System.Drawing.Color.Transparent;
            this.TristateTreeViewImages.Images.SetKeyName(0, "StateNone32x32x24.ico");
            this.TristateTreeViewImages.Images.SetKeyName(1, "StateUnchecked32x32x24.ico");
            this.TristateTreeViewImages.Images.SetKeyName(2, "StateChecked32x32x24.ico");
            this.TristateTreeViewImages.Images.SetKeyName(3, "StateIndeterminate32x32x24.ico");
            // 
            // ImageListControlExplorerIconsGray32
            // 
            this.ControlExplorerImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlExplorerIconsGray32.ImageStream")));
            this.ControlExplorerImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlExplorerImages.Images.SetKeyName(0, "Refresh32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(1, "ViewCode32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(2, "BringToFront32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(3, "SendToBack32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(4, "Cut32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(5, "Copy32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(6, "CopyControlsWithCode32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(7, "Paste32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(8, "PasteControlsWithCode32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(9, "Delete32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(10, "ApplyDefaultProperties32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(11, "PreviousItem32x32x24Gray.ico");
            this.ControlExplorerImages.Images.SetKeyName(12, "NextItem32x32x24Gray.ico");
            // 
            // ImageListFavoriteCodeElementsIconsGray32
            // 
            this.FavoriteCodeElementImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteCodeElementsIconsGray32.ImageStream")));
            this.FavoriteCodeElementImages.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteCodeElementImages.Images.SetKeyName(0, "Refresh32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(1, "GotoFavoriteCodeElement32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(2, "GotoFavoriteCodeElementAndCloseWindow32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(3, "Delete32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(4, "AddCurrentCodeElementToFavorites32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(5, "PreviousItem32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(6, "NextItem32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(7, "Options32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(8, "FilterByCurrentFile32x32x24Gray.ico");
            this.FavoriteCodeElementImages.Images.SetKeyName(9, "Search32x32x24Gray.ico");
            // 
            // ImageListFavoriteSolutionsIconsGray32
            // 
            this.FavoriteSolutionImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteSolutionsIconsGray32.ImageStream")));
            this.FavoriteSolutionImages.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteSolutionImages.Images.SetKeyName(0, "LoadFavoriteSolution32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(1, "LoadFavoriteSolutionAndCloseWindow32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(2, "Delete32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(3, "AddCurrentSolutionToFavorites32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(4, "OpenFolderOnDisk32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(5, "ReuseCurrentVSInstance32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(6, "PreviousItem32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(7, "NextItem32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(8, "Options32x32x24Gray.ico");
            this.FavoriteSolutionImages.Images.SetKeyName(9, "Search32x32x24Gray.ico");
            // 
            // ImageListCodeLibraryIconsGray32
            // 
            this.CodeLibraryImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeLibraryIconsGray32.ImageStream")));
            this.CodeLibraryImages.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeLibraryImages.Images.SetKeyName(0, "InsertCodeTemplate32x32x24Gray.ico");
            this.CodeLibraryImages.Images.SetKeyName(1, "Options32x32x24Gray.ico");
            this.CodeLibraryImages.Images.SetKeyName(2, "SwitchOrientation32x32x24Gray.ico");
            this.CodeLibraryImages.Images.SetKeyName(3, "Search32x32x24Gray.ico");
            // 
            // ImageListTabIndexAssistantIconsGray32
            // 
            this.TabIndexAssistantImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTabIndexAssistantIconsGray32.ImageStream")));
            this.TabIndexAssistantImages.TransparentColor = System.Drawing.Color.Transparent;
            this.TabIndexAssistantImages.Images.SetKeyName(0, "Blank32x32x24.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(1, "Exclamation32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(2, "Refresh32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(3, "MoveUp32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(4, "MoveDown32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(5, "Copy32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(6, "Export32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(7, "PreviousItem32x32x24Gray.ico");
            this.TabIndexAssistantImages.Images.SetKeyName(8, "NextItem32x32x24Gray.ico");
            // 
            // ImageListResultWindowIconsGray32
            // 
            this.ResultWindowImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListResultWindowIconsGray32.ImageStream")));
            this.ResultWindowImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ResultWindowImages.Images.SetKeyName(0, "ReExecuteOperation32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(1, "Copy32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(2, "Export32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(3, "LocateInSourceCode32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(4, "RemoveResult32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(5, "PreviousItem32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(6, "NextItem32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(7, "RemoveTab32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(8, "RemoveInactiveTabs32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(9, "ShowCodeElements32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(10, "Find32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(11, "ShowReplacePanel32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(12, "ShowFoldersInStatistics32x32x24Gray.ico");
            this.ResultWindowImages.Images.SetKeyName(13, "ViewRuleViolation32x32x24Gray.ico");
            // 
            // ImageListToolbarButtonsAndMenusIconsGray32
            // 
            this.ToolbarButtonImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListToolbarButtonsAndMenusIconsGray32.ImageStream")));
            this.ToolbarButtonImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ToolbarButtonImages.Images.SetKeyName(0, "Blank32x32x24.ico");
            this.ToolbarButtonImages.Images.SetKeyName(1, "Toolbar32x32x24Gray.ico");
            this.ToolbarButtonImages.Images.SetKeyName(2, "ContextMenu32x32x24Gray.ico");
            this.ToolbarButtonImages.Images.SetKeyName(3, "CommandBarPopup32x32x24Gray.ico");
            // 
            // ImageListColorSelectorIconsGray32
            // 
            this.ColorSelectorImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListColorSelectorIconsGray32.ImageStream")));
            this.ColorSelectorImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ColorSelectorImages.Images.SetKeyName(0, "DropdownDark32x32x24.ico");
            this.ColorSelectorImages.Images.SetKeyName(1, "DropdownLight32x32x24.ico");
            // 
            // ImageListMoveableItemsListViewIconsGray32
            // 
            this.MoveableItemsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMoveableItemsListViewIconsGray32.ImageStream")));
            this.MoveableItemsImages.TransparentColor = System.Drawing.Color.Transparent;
            this.MoveableItemsImages.Images.SetKeyName(0, "MoveUpDark32x32x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(1, "MoveDownDark32x32x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(2, "MoveUpLight32x32x24.ico");
            this.MoveableItemsImages.Images.SetKeyName(3, "MoveDownLight32x32x24.ico");
            // 
            // ImageListMessageBoxAssistantIconsGray64
            // 
            this.MessageBoxAssistantImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMessageBoxAssistantIconsGray64.ImageStream")));
            this.MessageBoxAssistantImages.TransparentColor = System.Drawing.Color.Transparent;
            this.MessageBoxAssistantImages.Images.SetKeyName(0, "Information64x64x32.ico");
            this.MessageBoxAssistantImages.Images.SetKeyName(1, "Stop64x64x32.ico");
            this.MessageBoxAssistantImages.Images.SetKeyName(2, "Question64x64x32.ico");
            this.MessageBoxAssistantImages.Images.SetKeyName(3, "Exclamation64x64x32.ico");
            // 
            // ImageListExplanationPanelIconsGray64
            // 
            this.ExplanationPanelImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExplanationPanelIconsGray64.ImageStream")));
            this.ExplanationPanelImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ExplanationPanelImages.Images.SetKeyName(0, "CopyToPrivateClipboard32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(1, "PasteFromPrivateClipboard32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(2, "MultilineSearch32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(3, "ComposeNewLine32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(4, "DatabaseConnectionStringAssistant32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(5, "Export32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(6, "Import32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(7, "Formatting32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(8, "ScopeSelection32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(9, "InsertCodeElementHeaders32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(10, "MessageBoxAssistant32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(11, "TrialVersionInformation32x32x32Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(12, "ValueEditor32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(13, "SwitchAssistant32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(14, "Condition32x32x24Gray.ico");
            this.ExplanationPanelImages.Images.SetKeyName(15, "Task32x32x24Gray.ico");
            // 
            // ImageListTaskListIconsGray32
            // 
            this.TaskListImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTaskListIconsGray32.ImageStream")));
            this.TaskListImages.TransparentColor = System.Drawing.Color.Transparent;
            this.TaskListImages.Images.SetKeyName(0, "Refresh32x32x24.ico");
            this.TaskListImages.Images.SetKeyName(1, "Search32x32x24.ico");
            // 
            // ImageListControlNameAssistantIconsGray32
            // 
            this.ControlNameAssistantImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlNameAssistantIconsGray32.ImageStream")));
            this.ControlNameAssistantImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlNameAssistantImages.Images.SetKeyName(0, "Refresh32x32x24Gray.ico");
            this.ControlNameAssistantImages.Images.SetKeyName(1, "GenerateNameFromText32x32x24Gray.ico");
            this.ControlNameAssistantImages.Images.SetKeyName(2, "PreviousItem32x32x24Gray.ico");
            this.ControlNameAssistantImages.Images.SetKeyName(3, "NextItem32x32x24Gray.ico");
            // 
            // ImageListCodeExplorerIconsGray32
            // 
            this.CodeExplorerImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeExplorerIconsGray32.ImageStream")));
            this.CodeExplorerImages.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeExplorerImages.Images.SetKeyName(0, "Refresh32x32x24Gray.ico");
            this.CodeExplorerImages.Images.SetKeyName(1, "PreviousItem32x32x24Gray.ico");
            this.CodeExplorerImages.Images.SetKeyName(2, "NextItem32x32x24Gray.ico");
            this.CodeExplorerImages.Images.SetKeyName(3, "Search32x32x24Gray.ico");
            this.CodeExplorerImages.Images.SetKeyName(4, "FilterCodeElementKindConstant32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(5, "FilterCodeElementKindField32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(6, "FilterCodeElementKindEnum32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(7, "FilterCodeElementKindEvent32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(8, "FilterCodeElementKindType32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(9, "FilterCodeElementKindProperty32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(10, "FilterCodeElementKindSub32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(11, "FilterCodeElementKindFunction32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(12, "FilterCodeElementAccessPublic32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(13, "FilterCodeElementAccessFriend32x32x24.ico");
            this.CodeExplorerImages.Images.SetKeyName(14, "FilterCodeElementAccessPrivate32x32x24.ico");
            // 
            // FormImageResources32Gray
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 44);
            this.Name = "FormImageResources32Gray";
            this.ResumeLayout(false);

        }
    }
}
