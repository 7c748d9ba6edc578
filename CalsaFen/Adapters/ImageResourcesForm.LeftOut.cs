/*
 * Keeps six image lists, 16 and 32 pixel sizes in gray-inverted, gray and color variants, each
 * loaded from an embedded resource stream and given keys 0 to 109 in the same order.
 */
namespace CalsaFen.Adapters
{
    using System.Resources;
    using System.Drawing;
    using System.Windows.Forms;
    using stdole;

    /// <summary>Summary description for ImageResourcesForm.</summary>
    internal class ImageResourcesForm : Form
    {
        internal ImageList GrayInvertedIcons16List;
        internal ImageList GrayIcons16List;
        internal ImageList ColorIcons16List;
        internal ImageList GrayInvertedIcons32List;
        internal ImageList GrayIcons32List;
        internal ImageList ColorIcons32List;
        private System.ComponentModel.IContainer components = null;

        public ImageResourcesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposing the container also disposes the six image lists, since each was constructed
        /// with it as owner.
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm));
            this.GrayInvertedIcons16List = new ImageList(components);
            this.GrayIcons16List = new ImageList(components);
            this.ColorIcons16List = new ImageList(components);
            this.GrayInvertedIcons32List = new ImageList(components);
            this.GrayIcons32List = new ImageList(components);
            this.ColorIcons32List = new ImageList(components);
            this.SuspendLayout();

            // *******************************************************************************
            // GrayInvertedIcons16List
            // *******************************************************************************
            this.GrayInvertedIcons16List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsGrayInvertedVS16.ImageStream")));
            this.GrayInvertedIcons16List.TransparentColor = Color.Transparent;
            this.GrayInvertedIcons16List.Images.SetKeyName(0, "Blank16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(1, "SortAsc16x16x24.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(2, "SortDesc16x16x24.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(3, "ShortcutOverlay16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(4, "AnyItem16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(5, "Property16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(6, "VisualStudio200816x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(7, "VisualStudio201016x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(8, "VisualStudio201216x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(9, "VisualStudio201716x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(10, "VisualStudio201916x16x32.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(11, "BuildConfigurationNames16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(12, "BuildConfigurationName16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(13, "BuildPlatformNames16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(14, "BuildPlatformName16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(15, "BuildConfigurations16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(16, "BuildConfiguration16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(17, "SolutionWithNumberVS200516x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(18, "SolutionWithNumberVS200816x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(19, "SolutionWithNumberVS201016x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(20, "SolutionWithNumberVS201216x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(21, "SolutionWithNumberVS201316x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(22, "SolutionWithNumberVS201516x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(23, "SolutionWithNumberVS201716x16x32.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(24, "SolutionWithNumberVS201916x16x32.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(27, "FoldersSolutionItemsClosed16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(28, "FolderSolutionItemsClosed16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(29, "FoldersProjectClosed16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(30, "FolderProjectClosed16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(31, "FolderReferencesOpen16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(32, "FolderReferencesClosed16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(33, "Component16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(34, "Usercontrols16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(35, "Usercontrol16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(36, "TabPage16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(37, "ResultLine16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(38, "SpecialResultLine16x16x24GrayInverted.ico");

            // Code Elements
            this.GrayInvertedIcons16List.Images.SetKeyName(39, "CodeElementAny16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(40, "CodeElementFunctionPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(41, "CodeElementFunctionProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(42, "CodeElementFunctionPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(43, "CodeElementFunctionProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(44, "CodeElementFunctionInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(45, "CodeElementClassPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(46, "CodeElementClassProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(47, "CodeElementClassPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(48, "CodeElementClassProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(49, "CodeElementClassInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(50, "CodeElementImportsStatement16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(51, "CodeElementNamespace16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(52, "CodeElementModulePublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(53, "CodeElementModuleProject16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(54, "CodeElementEnumPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(55, "CodeElementEnumProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(56, "CodeElementEnumPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(57, "CodeElementEnumProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(58, "CodeElementEnumInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(59, "CodeElementPropertyPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(60, "CodeElementPropertyProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(61, "CodeElementPropertyPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(62, "CodeElementPropertyProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(63, "CodeElementPropertyInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(64, "CodeElementInterfacePrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(65, "CodeElementInterfaceProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(66, "CodeElementInterfacePublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(67, "CodeElementInterfaceProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(68, "CodeElementInterfaceInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(69, "CodeElementStructPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(70, "CodeElementStructProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(71, "CodeElementStructPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(72, "CodeElementStructProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(73, "CodeElementStructInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(74, "CodeElementDelegatePrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(75, "CodeElementDelegateProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(76, "CodeElementDelegatePublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(77, "CodeElementDelegateProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(78, "CodeElementDelegateInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(79, "CodeElementEventPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(80, "CodeElementEventProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(81, "CodeElementEventPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(82, "CodeElementEventProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(83, "CodeElementEventInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(84, "CodeElementOperatorPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(85, "CodeElementOperatorProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(86, "CodeElementOperatorPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(87, "CodeElementOperatorProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(88, "CodeElementOperatorInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(89, "CodeElementConstantPrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(90, "CodeElementConstantProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(91, "CodeElementConstantPublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(92, "CodeElementConstantProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(93, "CodeElementConstantInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(94, "CodeElementVariablePrivate16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(95, "CodeElementVariableProtected16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(96, "CodeElementVariablePublic16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(97, "CodeElementVariableProject16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(98, "CodeElementVariableInternal16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(99, "CodeElementEnumItem16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(100, "CodeElementParameters16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(101, "CodeElementParameter16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(102, "CodeElementAttribute16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(103, "CodeElementRegion16x16x24GrayInverted.ico");

            this.GrayInvertedIcons16List.Images.SetKeyName(104, "FilesCode16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(105, "FileCode16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(106, "FileWindowsForm16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(107, "FileReference16x16x24GrayInverted.ico");

            // Rules
            this.GrayInvertedIcons16List.Images.SetKeyName(108, "NomenclatureRulesReview16x16x24GrayInverted.ico");
            this.GrayInvertedIcons16List.Images.SetKeyName(109, "ProgrammingRulesReview16x16x24GrayInverted.ico");

            // *******************************************************************************
            // GrayIcons16List
            // *******************************************************************************
            this.GrayIcons16List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsGrayVS16.ImageStream")));
            this.GrayIcons16List.TransparentColor = Color.Transparent;
            this.GrayIcons16List.Images.SetKeyName(0, "Blank16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(1, "SortAsc16x16x24.ico");
            this.GrayIcons16List.Images.SetKeyName(2, "SortDesc16x16x24.ico");
            this.GrayIcons16List.Images.SetKeyName(3, "ShortcutOverlay16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(4, "AnyItem16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(5, "Property16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(6, "VisualStudio200816x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(7, "VisualStudio201016x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(8, "VisualStudio201216x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(9, "VisualStudio201716x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(10, "VisualStudio201916x16x32.ico");

            this.GrayIcons16List.Images.SetKeyName(11, "BuildConfigurationNames16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(12, "BuildConfigurationName16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(13, "BuildPlatformNames16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(14, "BuildPlatformName16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(15, "BuildConfigurations16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(16, "BuildConfiguration16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(17, "SolutionWithNumberVS200516x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(18, "SolutionWithNumberVS200816x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(19, "SolutionWithNumberVS201016x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(20, "SolutionWithNumberVS201216x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(21, "SolutionWithNumberVS201316x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(22, "SolutionWithNumberVS201516x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(23, "SolutionWithNumberVS201716x16x32.ico");
            this.GrayIcons16List.Images.SetKeyName(24, "SolutionWithNumberVS201916x16x32.ico");

            this.GrayIcons16List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(27, "FoldersSolutionItemsClosed16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(28, "FolderSolutionItemsClosed16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(29, "FoldersProjectClosed16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(30, "FolderProjectClosed16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(31, "FolderReferencesOpen16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(32, "FolderReferencesClosed16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(33, "Component16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(34, "UserControls16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(35, "Usercontrol16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(36, "TabPage16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(37, "ResultLine16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(38, "SpecialResultLine16x16x24Gray.ico");

            // Code Elements
            this.GrayIcons16List.Images.SetKeyName(39, "CodeElementAny16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(40, "CodeElementFunctionPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(41, "CodeElementFunctionProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(42, "CodeElementFunctionPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(43, "CodeElementFunctionProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(44, "CodeElementFunctionInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(45, "CodeElementClassPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(46, "CodeElementClassProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(47, "CodeElementClassPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(48, "CodeElementClassProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(49, "CodeElementClassInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(50, "CodeElementImportsStatement16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(51, "CodeElementNamespace16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(52, "CodeElementModulePublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(53, "CodeElementModuleProject16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(54, "CodeElementEnumPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(55, "CodeElementEnumProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(56, "CodeElementEnumPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(57, "CodeElementEnumProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(58, "CodeElementEnumInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(59, "CodeElementPropertyPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(60, "CodeElementPropertyProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(61, "CodeElementPropertyPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(62, "CodeElementPropertyProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(63, "CodeElementPropertyInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(64, "CodeElementInterfacePrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(65, "CodeElementInterfaceProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(66, "CodeElementInterfacePublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(67, "CodeElementInterfaceProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(68, "CodeElementInterfaceInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(69, "CodeElementStructPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(70, "CodeElementStructProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(71, "CodeElementStructPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(72, "CodeElementStructProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(73, "CodeElementStructInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(74, "CodeElementDelegatePrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(75, "CodeElementDelegateProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(76, "CodeElementDelegatePublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(77, "CodeElementDelegateProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(78, "CodeElementDelegateInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(79, "CodeElementEventPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(80, "CodeElementEventProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(81, "CodeElementEventPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(82, "CodeElementEventProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(83, "CodeElementEventInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(84, "CodeElementOperatorPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(85, "CodeElementOperatorProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(86, "CodeElementOperatorPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(87, "CodeElementOperatorProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(88, "CodeElementOperatorInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(89, "CodeElementConstantPrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(90, "CodeElementConstantProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(91, "CodeElementConstantPublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(92, "CodeElementConstantProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(93, "CodeElementConstantInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(94, "CodeElementVariablePrivate16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(95, "CodeElementVariableProtected16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(96, "CodeElementVariablePublic16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(97, "CodeElementVariableProject16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(98, "CodeElementVariableInternal16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(99, "CodeElementEnumItem16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(100, "CodeElementParameters16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(101, "CodeElementParameter16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(102, "CodeElementAttribute16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(103, "CodeElementRegion16x16x24Gray.ico");

            this.GrayIcons16List.Images.SetKeyName(104, "FilesCode16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(105, "FileCode16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(106, "FileWindowsForm16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(107, "FileReference16x16x24Gray.ico");

            // Rules
            this.GrayIcons16List.Images.SetKeyName(108, "NomenclatureRulesReview16x16x24Gray.ico");
            this.GrayIcons16List.Images.SetKeyName(109, "ProgrammingRulesReview16x16x24Gray.ico");

            // *******************************************************************************
            // ColorIcons16List
            // *******************************************************************************
            this.ColorIcons16List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsVS16.ImageStream")));
            this.ColorIcons16List.TransparentColor = Color.Transparent;
            this.ColorIcons16List.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(1, "SortAsc16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(2, "SortDesc16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(3, "ShortcutOverlay16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(4, "AnyItem16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(5, "Property16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(6, "VisualStudio200816x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(7, "VisualStudio201016x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(8, "VisualStudio201216x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(9, "VisualStudio201716x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(10, "VisualStudio201916x16x32.ico");

            this.ColorIcons16List.Images.SetKeyName(11, "BuildConfigurationNames16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(12, "BuildConfigurationName16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(13, "BuildPlatformNames16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(14, "BuildPlatformName16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(15, "BuildConfigurations16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(16, "BuildConfiguration16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(17, "SolutionWithNumberVS200516x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(18, "SolutionWithNumberVS200816x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(19, "SolutionWithNumberVS201016x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(20, "SolutionWithNumberVS201216x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(21, "SolutionWithNumberVS201316x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(22, "SolutionWithNumberVS201516x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(23, "SolutionWithNumberVS201716x16x32.ico");
            this.ColorIcons16List.Images.SetKeyName(24, "SolutionWithNumberVS201916x16x32.ico");

            this.ColorIcons16List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(27, "FoldersSolutionItemsClosed16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(28, "FolderSolutionItemsClosed16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(29, "FoldersProjectClosed16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(30, "FolderProjectClosed16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(31, "FolderReferencesOpen16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(32, "FolderReferencesClosed16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(33, "Component16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(34, "UserControls16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(35, "UserControl16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(36, "TabPage16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(37, "ResultLine16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(38, "SpecialResultLine16x16x24.ico");

            // Code Elements
            this.ColorIcons16List.Images.SetKeyName(39, "CodeElementAny16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(40, "CodeElementFunctionPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(41, "CodeElementFunctionProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(42, "CodeElementFunctionPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(43, "CodeElementFunctionProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(44, "CodeElementFunctionInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(45, "CodeElementClassPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(46, "CodeElementClassProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(47, "CodeElementClassPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(48, "CodeElementClassProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(49, "CodeElementClassInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(50, "CodeElementImportsStatement16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(51, "CodeElementNamespace16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(52, "CodeElementModulePublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(53, "CodeElementModuleProject16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(54, "CodeElementEnumPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(55, "CodeElementEnumProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(56, "CodeElementEnumPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(57, "CodeElementEnumProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(58, "CodeElementEnumInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(59, "CodeElementPropertyPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(60, "CodeElementPropertyProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(61, "CodeElementPropertyPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(62, "CodeElementPropertyProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(63, "CodeElementPropertyInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(64, "CodeElementInterfacePrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(65, "CodeElementInterfaceProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(66, "CodeElementInterfacePublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(67, "CodeElementInterfaceProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(68, "CodeElementInterfaceInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(69, "CodeElementStructPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(70, "CodeElementStructProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(71, "CodeElementStructPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(72, "CodeElementStructProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(73, "CodeElementStructInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(74, "CodeElementDelegatePrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(75, "CodeElementDelegateProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(76, "CodeElementDelegatePublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(77, "CodeElementDelegateProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(78, "CodeElementDelegateInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(79, "CodeElementEventPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(80, "CodeElementEventProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(81, "CodeElementEventPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(82, "CodeElementEventProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(83, "CodeElementEventInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(84, "CodeElementOperatorPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(85, "CodeElementOperatorProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(86, "CodeElementOperatorPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(87, "CodeElementOperatorProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(88, "CodeElementOperatorInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(89, "CodeElementConstantPrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(90, "CodeElementConstantProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(91, "CodeElementConstantPublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(92, "CodeElementConstantProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(93, "CodeElementConstantInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(94, "CodeElementVariablePrivate16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(95, "CodeElementVariableProtected16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(96, "CodeElementVariablePublic16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(97, "CodeElementVariableProject16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(98, "CodeElementVariableInternal16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(99, "CodeElementEnumItem16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(100, "CodeElementParameters16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(101, "CodeElementParameter16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(102, "CodeElementAttribute16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(103, "CodeElementRegion16x16x24.ico");

            this.ColorIcons16List.Images.SetKeyName(104, "FilesCode16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(105, "FileCode16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(106, "FileWindowsForm16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(107, "FileReference16x16x24.ico");

            // Rules
            this.ColorIcons16List.Images.SetKeyName(108, "NomenclatureRulesReview16x16x24.ico");
            this.ColorIcons16List.Images.SetKeyName(109, "ProgrammingRulesReview16x16x24.ico");

            // *******************************************************************************
            // GrayInvertedIcons32List
            // *******************************************************************************
            this.GrayInvertedIcons32List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsGrayInvertedVS32.ImageStream")));
            this.GrayInvertedIcons32List.TransparentColor = Color.Transparent;
            this.GrayInvertedIcons32List.Images.SetKeyName(0, "Blank32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(1, "SortAsc32x32x24.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(2, "SortDesc32x32x24.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(3, "ShortcutOverlay32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(4, "AnyItem32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(5, "Property32x32x24GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(6, "VisualStudio200832x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(7, "VisualStudio201032x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(8, "VisualStudio201232x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(9, "VisualStudio201732x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(10, "VisualStudio201932x32x32.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(11, "BuildConfigurationNames32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(12, "BuildConfigurationName32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(13, "BuildPlatformNames32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(14, "BuildPlatformName32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(15, "BuildConfigurations32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(16, "BuildConfiguration32x32x24GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(17, "SolutionWithNumberVS200532x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(18, "SolutionWithNumberVS200832x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(19, "SolutionWithNumberVS201032x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(20, "SolutionWithNumberVS201232x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(21, "SolutionWithNumberVS201332x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(22, "SolutionWithNumberVS201532x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(23, "SolutionWithNumberVS201732x32x32.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(24, "SolutionWithNumberVS201932x32x32.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(27, "FoldersSolutionItemsClosed32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(28, "FolderSolutionItemsClosed32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(29, "FoldersProjectClosed32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(30, "FolderProjectClosed32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(31, "FolderReferencesOpen32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(32, "FolderReferencesClosed32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(33, "Component32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(34, "Usercontrols32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(35, "Usercontrol32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(36, "TabPage32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(37, "ResultLine32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(38, "SpecialResultLine32x32x24GrayInverted.ico");

            // Code Elements
            this.GrayInvertedIcons32List.Images.SetKeyName(39, "CodeElementAny32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(40, "CodeElementFunctionPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(41, "CodeElementFunctionProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(42, "CodeElementFunctionPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(43, "CodeElementFunctionProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(44, "CodeElementFunctionInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(45, "CodeElementClassPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(46, "CodeElementClassProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(47, "CodeElementClassPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(48, "CodeElementClassProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(49, "CodeElementClassInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(50, "CodeElementImportsStatement32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(51, "CodeElementNamespace32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(52, "CodeElementModulePublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(53, "CodeElementModuleProject32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(54, "CodeElementEnumPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(55, "CodeElementEnumProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(56, "CodeElementEnumPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(57, "CodeElementEnumProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(58, "CodeElementEnumInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(59, "CodeElementPropertyPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(60, "CodeElementPropertyProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(61, "CodeElementPropertyPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(62, "CodeElementPropertyProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(63, "CodeElementPropertyInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(64, "CodeElementInterfacePrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(65, "CodeElementInterfaceProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(66, "CodeElementInterfacePublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(67, "CodeElementInterfaceProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(68, "CodeElementInterfaceInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(69, "CodeElementStructPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(70, "CodeElementStructProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(71, "CodeElementStructPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(72, "CodeElementStructProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(73, "CodeElementStructInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(74, "CodeElementDelegatePrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(75, "CodeElementDelegateProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(76, "CodeElementDelegatePublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(77, "CodeElementDelegateProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(78, "CodeElementDelegateInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(79, "CodeElementEventPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(80, "CodeElementEventProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(81, "CodeElementEventPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(82, "CodeElementEventProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(83, "CodeElementEventInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(84, "CodeElementOperatorPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(85, "CodeElementOperatorProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(86, "CodeElementOperatorPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(87, "CodeElementOperatorProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(88, "CodeElementOperatorInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(89, "CodeElementConstantPrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(90, "CodeElementConstantProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(91, "CodeElementConstantPublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(92, "CodeElementConstantProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(93, "CodeElementConstantInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(94, "CodeElementVariablePrivate32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(95, "CodeElementVariableProtected32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(96, "CodeElementVariablePublic32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(97, "CodeElementVariableProject32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(98, "CodeElementVariableInternal32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(99, "CodeElementEnumItem32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(100, "CodeElementParameters32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(101, "CodeElementParameter32x32x32GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(102, "CodeElementAttribute32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(103, "CodeElementRegion32x32x32GrayInverted.ico");

            this.GrayInvertedIcons32List.Images.SetKeyName(104, "FilesCode32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(105, "FileCode32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(106, "FileWindowsForm32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(107, "FileReference32x32x24GrayInverted.ico");

            // Rules
            this.GrayInvertedIcons32List.Images.SetKeyName(108, "NomenclatureRulesReview32x32x24GrayInverted.ico");
            this.GrayInvertedIcons32List.Images.SetKeyName(109, "ProgrammingRulesReview32x32x24GrayInverted.ico");

            // *******************************************************************************
            // GrayIcons32List
            // *******************************************************************************
            this.GrayIcons32List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsGrayVS32.ImageStream")));
            this.GrayIcons32List.TransparentColor = Color.Transparent;
            this.GrayIcons32List.Images.SetKeyName(0, "Blank32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(1, "SortAsc32x32x24.ico");
            this.GrayIcons32List.Images.SetKeyName(2, "SortDesc32x32x24.ico");
            this.GrayIcons32List.Images.SetKeyName(3, "ShortcutOverlay32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(4, "AnyItem32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(5, "Property32x32x24Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(6, "VisualStudio200832x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(7, "VisualStudio201032x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(8, "VisualStudio201232x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(9, "VisualStudio201732x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(10, "VisualStudio201932x32x32.ico");

            this.GrayIcons32List.Images.SetKeyName(11, "BuildConfigurationNames32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(12, "BuildConfigurationName32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(13, "BuildPlatformNames32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(14, "BuildPlatformName32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(15, "BuildConfigurations32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(16, "BuildConfiguration32x32x24Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(17, "SolutionWithNumberVS200532x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(18, "SolutionWithNumberVS200832x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(19, "SolutionWithNumberVS201032x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(20, "SolutionWithNumberVS201232x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(21, "SolutionWithNumberVS201332x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(22, "SolutionWithNumberVS201532x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(23, "SolutionWithNumberVS201732x32x32.ico");
            this.GrayIcons32List.Images.SetKeyName(24, "SolutionWithNumberVS201932x32x32.ico");

            this.GrayIcons32List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(27, "FoldersSolutionItemsClosed32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(28, "FolderSolutionItemsClosed32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(29, "FoldersProjectClosed32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(30, "FolderProjectClosed32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(31, "FolderReferencesOpen32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(32, "FolderReferencesClosed32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(33, "Component32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(34, "UserControls32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(35, "Usercontrol32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(36, "TabPage32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(37, "ResultLine32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(38, "SpecialResultLine32x32x24Gray.ico");

            // Code Elements
            this.GrayIcons32List.Images.SetKeyName(39, "CodeElementAny32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(40, "CodeElementFunctionPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(41, "CodeElementFunctionProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(42, "CodeElementFunctionPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(43, "CodeElementFunctionProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(44, "CodeElementFunctionInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(45, "CodeElementClassPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(46, "CodeElementClassProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(47, "CodeElementClassPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(48, "CodeElementClassProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(49, "CodeElementClassInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(50, "CodeElementImportsStatement32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(51, "CodeElementNamespace32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(52, "CodeElementModulePublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(53, "CodeElementModuleProject32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(54, "CodeElementEnumPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(55, "CodeElementEnumProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(56, "CodeElementEnumPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(57, "CodeElementEnumProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(58, "CodeElementEnumInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(59, "CodeElementPropertyPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(60, "CodeElementPropertyProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(61, "CodeElementPropertyPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(62, "CodeElementPropertyProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(63, "CodeElementPropertyInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(64, "CodeElementInterfacePrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(65, "CodeElementInterfaceProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(66, "CodeElementInterfacePublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(67, "CodeElementInterfaceProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(68, "CodeElementInterfaceInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(69, "CodeElementStructPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(70, "CodeElementStructProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(71, "CodeElementStructPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(72, "CodeElementStructProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(73, "CodeElementStructInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(74, "CodeElementDelegatePrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(75, "CodeElementDelegateProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(76, "CodeElementDelegatePublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(77, "CodeElementDelegateProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(78, "CodeElementDelegateInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(79, "CodeElementEventPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(80, "CodeElementEventProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(81, "CodeElementEventPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(82, "CodeElementEventProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(83, "CodeElementEventInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(84, "CodeElementOperatorPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(85, "CodeElementOperatorProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(86, "CodeElementOperatorPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(87, "CodeElementOperatorProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(88, "CodeElementOperatorInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(89, "CodeElementConstantPrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(90, "CodeElementConstantProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(91, "CodeElementConstantPublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(92, "CodeElementConstantProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(93, "CodeElementConstantInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(94, "CodeElementVariablePrivate32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(95, "CodeElementVariableProtected32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(96, "CodeElementVariablePublic32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(97, "CodeElementVariableProject32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(98, "CodeElementVariableInternal32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(99, "CodeElementEnumItem32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(100, "CodeElementParameters32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(101, "CodeElementParameter32x32x32Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(102, "CodeElementAttribute32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(103, "CodeElementRegion32x32x32Gray.ico");

            this.GrayIcons32List.Images.SetKeyName(104, "FilesCode32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(105, "FileCode32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(106, "FileWindowsForm32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(107, "FileReference32x32x24Gray.ico");

            // Rules
            this.GrayIcons32List.Images.SetKeyName(108, "NomenclatureRulesReview32x32x24Gray.ico");
            this.GrayIcons32List.Images.SetKeyName(109, "ProgrammingRulesReview32x32x24Gray.ico");

            // *******************************************************************************
            // ColorIcons32List
            // *******************************************************************************
            this.ColorIcons32List.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageListGeneralIconsVS32.ImageStream")));
            this.ColorIcons32List.TransparentColor = Color.Transparent;
            this.ColorIcons32List.Images.SetKeyName(0, "Blank32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(1, "SortAsc32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(2, "SortDesc32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(3, "ShortcutOverlay32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(4, "AnyItem32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(5, "Property32x32x24.ico");

            this.ColorIcons32List.Images.SetKeyName(6, "VisualStudio200832x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(7, "VisualStudio201032x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(8, "VisualStudio201232x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(9, "VisualStudio201732x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(10, "VisualStudio201932x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(11, "BuildConfigurationNames32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(12, "BuildConfigurationName32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(13, "BuildPlatformNames32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(14, "BuildPlatformName32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(15, "BuildConfigurations32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(16, "BuildConfiguration32x32x24.ico");

            this.ColorIcons32List.Images.SetKeyName(17, "SolutionWithNumberVS200532x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(18, "SolutionWithNumberVS200832x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(19, "SolutionWithNumberVS201032x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(20, "SolutionWithNumberVS201232x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(21, "SolutionWithNumberVS201332x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(22, "SolutionWithNumberVS201532x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(23, "SolutionWithNumberVS201732x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(24, "SolutionWithNumberVS201932x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(25, "ProjectsWindowsApplicationGeneric32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(26, "ProjectWindowsApplicationGeneric32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(27, "FoldersSolutionItemsClosed32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(28, "FolderSolutionItemsClosed32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(29, "FoldersProjectClosed32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(30, "FolderProjectClosed32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(31, "FolderReferencesOpen32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(32, "FolderReferencesClosed32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(33, "Component32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(34, "UserControls32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(35, "UserControl32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(36, "TabPage32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(37, "ResultLine32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(38, "SpecialResultLine32x32x24.ico");

            // Code Elements
            this.ColorIcons32List.Images.SetKeyName(39, "CodeElementAny32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(40, "CodeElementFunctionPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(41, "CodeElementFunctionProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(42, "CodeElementFunctionPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(43, "CodeElementFunctionProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(44, "CodeElementFunctionInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(45, "CodeElementClassPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(46, "CodeElementClassProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(47, "CodeElementClassPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(48, "CodeElementClassProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(49, "CodeElementClassInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(50, "CodeElementImportsStatement32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(51, "CodeElementNamespace32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(52, "CodeElementModulePublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(53, "CodeElementModuleProject32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(54, "CodeElementEnumPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(55, "CodeElementEnumProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(56, "CodeElementEnumPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(57, "CodeElementEnumProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(58, "CodeElementEnumInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(59, "CodeElementPropertyPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(60, "CodeElementPropertyProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(61, "CodeElementPropertyPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(62, "CodeElementPropertyProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(63, "CodeElementPropertyInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(64, "CodeElementInterfacePrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(65, "CodeElementInterfaceProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(66, "CodeElementInterfacePublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(67, "CodeElementInterfaceProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(68, "CodeElementInterfaceInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(69, "CodeElementStructPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(70, "CodeElementStructProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(71, "CodeElementStructPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(72, "CodeElementStructProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(73, "CodeElementStructInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(74, "CodeElementDelegatePrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(75, "CodeElementDelegateProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(76, "CodeElementDelegatePublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(77, "CodeElementDelegateProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(78, "CodeElementDelegateInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(79, "CodeElementEventPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(80, "CodeElementEventProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(81, "CodeElementEventPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(82, "CodeElementEventProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(83, "CodeElementEventInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(84, "CodeElementOperatorPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(85, "CodeElementOperatorProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(86, "CodeElementOperatorPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(87, "CodeElementOperatorProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(88, "CodeElementOperatorInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(89, "CodeElementConstantPrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(90, "CodeElementConstantProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(91, "CodeElementConstantPublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(92, "CodeElementConstantProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(93, "CodeElementConstantInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(94, "CodeElementVariablePrivate32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(95, "CodeElementVariableProtected32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(96, "CodeElementVariablePublic32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(97, "CodeElementVariableProject32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(98, "CodeElementVariableInternal32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(99, "CodeElementEnumItem32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(100, "CodeElementParameters32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(101, "CodeElementParameter32x32x32.ico");
            this.ColorIcons32List.Images.SetKeyName(102, "CodeElementAttribute32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(103, "CodeElementRegion32x32x32.ico");

            this.ColorIcons32List.Images.SetKeyName(104, "FilesCode32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(105, "FileCode32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(106, "FileWindowsForm32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(107, "FileReference32x32x24.ico");

            // Rules
            this.ColorIcons32List.Images.SetKeyName(108, "NomenclatureRulesReview32x32x24.ico");
            this.ColorIcons32List.Images.SetKeyName(109, "ProgrammingRulesReview32x32x24.ico");

            // *******************************************************************************
            // FormImageResources
            // *******************************************************************************
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "FormImageResources";
            this.ResumeLayout(false);
        }
    }
}
