using System.ComponentModel;
using System.Windows.Forms;

namespace CalsaFen.Adapters {
    internal class ImageResourcesForm2 : Form {
        internal ImageResourcesForm2()
        {
            InitializeComponent();
        }

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try {
                if (disposing) {
                    if (components != null) {
                        components.Dispose();
                    }
                }
            } finally {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm2));
            this.TreeViewStateIcons = new System.Windows.Forms.ImageList(this.components);
            this.ExplanationPanelIcons = new System.Windows.Forms.ImageList(this.components);
            this.TabIndexAssistantIcons = new System.Windows.Forms.ImageList(this.components);
            this.MoveableItemsIcons = new System.Windows.Forms.ImageList(this.components);
            this.FavoriteSolutionsIcons = new System.Windows.Forms.ImageList(this.components);
            this.ResultWindowIcons = new System.Windows.Forms.ImageList(this.components);
            this.ControlExplorerIcons = new System.Windows.Forms.ImageList(this.components);
            this.FavoriteCodeElementsIcons = new System.Windows.Forms.ImageList(this.components);
            this.ToolbarButtonsAndMenusIcons = new System.Windows.Forms.ImageList(this.components);
            this.MessageBoxAssistantIcons = new System.Windows.Forms.ImageList(this.components);
            this.CodeLibraryIcons = new System.Windows.Forms.ImageList(this.components);
            this.CollectionEditorIcons = new System.Windows.Forms.ImageList(this.components);
            this.ColorSelectorIcons = new System.Windows.Forms.ImageList(this.components);
            this.FeatureIcons = new System.Windows.Forms.ImageList(this.components);
            this.TaskListIcons = new System.Windows.Forms.ImageList(this.components);
            this.ControlNameAssistantIcons = new System.Windows.Forms.ImageList(this.components);
            this.CodeExplorerIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // TreeViewStateIcons
            // 
            this.TreeViewStateIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTristateTreeViewIcons16.ImageStream")));
            this.TreeViewStateIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TreeViewStateIcons.Images.SetKeyName(0, "StateNone16x16x24.ico");
            this.TreeViewStateIcons.Images.SetKeyName(1, "StateUnchecked16x16x24.ico");
            this.TreeViewStateIcons.Images.SetKeyName(2, "StateChecked16x16x24.ico");
            this.TreeViewStateIcons.Images.SetKeyName(3, "StateIndeterminate16x16x24.ico");
            // 
            // ExplanationPanelIcons
            // 
            this.ExplanationPanelIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListExplanationPanelIcons32.ImageStream")));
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
            // TabIndexAssistantIcons
            // 
            this.TabIndexAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTabIndexAssistantIcons16.ImageStream")));
            this.TabIndexAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TabIndexAssistantIcons.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(1, "Exclamation16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(2, "Refresh16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(3, "MoveUpDark16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(4, "MoveDownDark16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(5, "Copy16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(6, "Export16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(7, "PreviousItem16x16x24.ico");
            this.TabIndexAssistantIcons.Images.SetKeyName(8, "NextItem16x16x24.ico");
            // 
            // MoveableItemsIcons
            // 
            this.MoveableItemsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMoveableItemsListViewIcons16.ImageStream")));
            this.MoveableItemsIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.MoveableItemsIcons.Images.SetKeyName(0, "MoveUpDark16x16x24.ico");
            this.MoveableItemsIcons.Images.SetKeyName(1, "MoveDownDark16x16x24.ico");
            this.MoveableItemsIcons.Images.SetKeyName(2, "MoveUpLight16x16x24.ico");
            this.MoveableItemsIcons.Images.SetKeyName(3, "MoveDownLight16x16x24.ico");
            // 
            // FavoriteSolutionsIcons
            // 
            this.FavoriteSolutionsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteSolutionsIcons16.ImageStream")));
            this.FavoriteSolutionsIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteSolutionsIcons.Images.SetKeyName(0, "LoadFavoriteSolution16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(1, "LoadFavoriteSolutionAndCloseWindow16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(2, "Delete16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(3, "AddCurrentSolutionToFavorites16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(4, "OpenFolderOnDisk16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(5, "ReuseCurrentVSInstance16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(6, "PreviousItem16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(7, "NextItem16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(8, "Options16x16x24.ico");
            this.FavoriteSolutionsIcons.Images.SetKeyName(9, "Search16x16x24.ico");
            // 
            // ResultWindowIcons
            // 
            this.ResultWindowIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListResultWindowIcons16.ImageStream")));
            this.ResultWindowIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ResultWindowIcons.Images.SetKeyName(0, "ReExecuteOperation16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(1, "Copy16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(2, "Export16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(3, "LocateInSourceCode16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(4, "RemoveResult16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(5, "PreviousItem16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(6, "NextItem16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(7, "RemoveTab16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(8, "RemoveInactiveTabs16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(9, "ShowCodeElements16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(10, "Find16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(11, "ShowReplacePanel16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(12, "ShowFoldersInStatistics16x16x24.ico");
            this.ResultWindowIcons.Images.SetKeyName(13, "ViewRuleViolation16x16x24.ico");
            // 
            // ControlExplorerIcons
            // 
            this.ControlExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlExplorerIcons16.ImageStream")));
            this.ControlExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlExplorerIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(1, "ViewCode16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(2, "BringToFront16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(3, "SendToBack16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(4, "Cut16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(5, "Copy16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(6, "CopyControlsWithCode16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(7, "Paste16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(8, "PasteControlsWithCode16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(9, "Delete16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(10, "ApplyDefaultProperties16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(11, "PreviousItem16x16x24.ico");
            this.ControlExplorerIcons.Images.SetKeyName(12, "NextItem16x16x24.ico");
            // 
            // FavoriteCodeElementsIcons
            // 
            this.FavoriteCodeElementsIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFavoriteCodeElementsIcons16.ImageStream")));
            this.FavoriteCodeElementsIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FavoriteCodeElementsIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(1, "GotoFavoriteCodeElement16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(2, "GotoFavoriteCodeElementAndCloseWindow16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(3, "Delete16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(4, "AddCurrentCodeElementToFavorites16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(5, "PreviousItem16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(6, "NextItem16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(7, "Options16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(8, "FilterByCurrentFile16x16x24.ico");
            this.FavoriteCodeElementsIcons.Images.SetKeyName(9, "Search16x16x24.ico");
            // 
            // ToolbarButtonsAndMenusIcons
            // 
            this.ToolbarButtonsAndMenusIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListToolbarButtonsAndMenusIcons16.ImageStream")));
            this.ToolbarButtonsAndMenusIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(1, "Toolbar16x16x24.ico");
            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(2, "ContextMenu16x16x24.ico");
            this.ToolbarButtonsAndMenusIcons.Images.SetKeyName(3, "CommandBarPopup16x16x24.ico");
            // 
            // MessageBoxAssistantIcons
            // 
            this.MessageBoxAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListMessageBoxAssistantIcons32.ImageStream")));
            this.MessageBoxAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.MessageBoxAssistantIcons.Images.SetKeyName(0, "Information32x32x32.ico");
            this.MessageBoxAssistantIcons.Images.SetKeyName(1, "Stop32x32x32.ico");
            this.MessageBoxAssistantIcons.Images.SetKeyName(2, "Question32x32x32.ico");
            this.MessageBoxAssistantIcons.Images.SetKeyName(3, "Exclamation32x32x32.ico");
            // 
            // CodeLibraryIcons
            // 
            this.CodeLibraryIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeLibraryIcons16.ImageStream")));
            this.CodeLibraryIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeLibraryIcons.Images.SetKeyName(0, "InsertCodeTemplate16x16x24.ico");
            this.CodeLibraryIcons.Images.SetKeyName(1, "Options16x16x24.ico");
            this.CodeLibraryIcons.Images.SetKeyName(2, "SwitchOrientation16x16x24.ico");
            this.CodeLibraryIcons.Images.SetKeyName(3, "Search16x16x24.ico");
            // 
            // CollectionEditorIcons
            // 
            this.CollectionEditorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCollectionEditorIcons16.ImageStream")));
            this.CollectionEditorIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CollectionEditorIcons.Images.SetKeyName(0, "NewFolder16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(1, "NewItem16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(2, "Properties16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(3, "Delete16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(4, "Export16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(5, "Import16x16x24.ico");
            this.CollectionEditorIcons.Images.SetKeyName(6, "Search16x16x24.ico");
            // 
            // ColorSelectorIcons
            // 
            this.ColorSelectorIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListColorSelectorIcons16.ImageStream")));
            this.ColorSelectorIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ColorSelectorIcons.Images.SetKeyName(0, "DropdownDark16x16x24.ico");
            this.ColorSelectorIcons.Images.SetKeyName(1, "DropdownLight16x16x24.ico");
            // 
            // FeatureIcons
            // 
            this.FeatureIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListFeatureIcons16.ImageStream")));
            this.FeatureIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.FeatureIcons.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(1, "SortAsc16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(2, "SortDesc16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(3, "PersonalGeneralOptions16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(4, "TeamGeneralOptions16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(5, "PromptNameAndText16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(6, "PromptActionWhenClosingSolution16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(7, "AutoSave16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(8, "ApplyFormDefaultProperties16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(9, "ApplyComponentDefaultProperties16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(10, "ControlExplorer16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(11, "TypeTags16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(12, "ComponentTags16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(13, "InsertCodeElementHeader16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(14, "InsertExceptionHandler16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(15, "CloseWindows16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(16, "Find16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(17, "SmartDesignMode16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(18, "NewMethodAssistant16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(19, "SortCodeElements16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(20, "QualityReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(21, "LineNumberingAddition16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(22, "LineNumberingRemoval16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(23, "XMLDocumentation16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(24, "HTMLDocumentation16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(25, "LineSplitting16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(26, "LineCombination16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(27, "LineIndentation16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(28, "CheckForUpdates16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(29, "FavoriteItems16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(30, "KeyboardShortcuts16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(31, "ToolbarsAndMenus16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(32, "SetOptionStrictOn16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(33, "CodeLibrary16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(34, "FolderCodeTemplateRootCategoryOpen16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(35, "FolderCodeTemplateRootCategoryClosed16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(36, "FolderCodeTemplateChildCategoryOpen16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(37, "FolderCodeTemplateChildCategoryClosed16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(38, "ProgrammingRulesReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(39, "NomenclatureRulesReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(40, "SpellChecker16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(41, "TabIndexReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(42, "AccessKeysReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(43, "DeadCodeReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(44, "DevelopmentEnvironmentSettingsReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(45, "CodeElementHeadersReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(46, "CodeElementsOrderReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(47, "LineIndentingReview16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(48, "Miscellanea16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(49, "Hint16x16x32.ico");
            this.FeatureIcons.Images.SetKeyName(50, "RSS16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(51, "InsertExpression16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(52, "VBNet16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(53, "CSharp16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(54, "VBClassic16x16x4.ico");
            this.FeatureIcons.Images.SetKeyName(55, "TaskPriorityHigh16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(56, "TaskPriorityLow16x16x24.ico");
            this.FeatureIcons.Images.SetKeyName(57, "ExternalUtilities16x16x24.ico");
            // 
            // TaskListIcons
            // 
            this.TaskListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListTaskListIcons16.ImageStream")));
            this.TaskListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.TaskListIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.TaskListIcons.Images.SetKeyName(1, "Search16x16x24.ico");
            // 
            // ControlNameAssistantIcons
            // 
            this.ControlNameAssistantIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListControlNameAssistantIcons16.ImageStream")));
            this.ControlNameAssistantIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ControlNameAssistantIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(1, "GenerateNameFromText16x16x24.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(2, "PreviousItem16x16x24.ico");
            this.ControlNameAssistantIcons.Images.SetKeyName(3, "NextItem16x16x24.ico");
            // 
            // CodeExplorerIcons
            // 
            this.CodeExplorerIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListCodeExplorerIcons16.ImageStream")));
            this.CodeExplorerIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.CodeExplorerIcons.Images.SetKeyName(0, "Refresh16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(1, "PreviousItem16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(2, "NextItem16x16x24.ico");
            this.CodeExplorerIcons.Images.SetKeyName(3, "Search16x16x24.ico");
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
            // ImageResourcesForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(638, 44);
            this.Name = "FormImageResources16";
            this.ResumeLayout(false);

        }

        internal ImageList TreeViewStateIcons;
        internal ImageList ExplanationPanelIcons;
        internal ImageList TabIndexAssistantIcons;
        internal ImageList MoveableItemsIcons;
        internal ImageList FavoriteSolutionsIcons;
        internal ImageList ResultWindowIcons;
        internal ImageList ControlExplorerIcons;
        internal ImageList FavoriteCodeElementsIcons;
        internal ImageList ToolbarButtonsAndMenusIcons;
        internal ImageList MessageBoxAssistantIcons;
        internal ImageList CodeLibraryIcons;
        internal ImageList CollectionEditorIcons;
        internal ImageList ColorSelectorIcons;
        internal ImageList FeatureIcons;
        internal ImageList TaskListIcons;
        internal ImageList ControlNameAssistantIcons;
        internal ImageList CodeExplorerIcons;

    }
}
