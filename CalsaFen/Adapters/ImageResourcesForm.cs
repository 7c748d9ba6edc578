/*
 * Loads two image lists from the form's resources, one of 16-pixel icons and one of 32-pixel
 * icons, keyed so that each index names the small and large version of the same icon. The form
 * serves only as their container, and its Load handler does nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalsaFen.Adapters {
    internal class ImageResourcesForm : Form {
        private System.ComponentModel.IContainer components = null;
        internal ImageList generalIconsSmall;
        internal ImageList generalIconsLarge;

        internal ImageResourcesForm() : base() {
            InitializeComponent();
        }

        private void FormImageResources_Load(object sender, EventArgs e) {
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageResourcesForm));
            this.generalIconsSmall = new System.Windows.Forms.ImageList(this.components);
            this.generalIconsLarge = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            //
            //generalIconsSmall
            //
            this.generalIconsSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListGeneralIconsVBClassic16.ImageStream")));
            this.generalIconsSmall.TransparentColor = System.Drawing.Color.Transparent;
            this.generalIconsSmall.Images.SetKeyName(0, "Blank16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(1, "SortAsc16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(2, "SortDesc16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(3, "AnyItem16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(4, "Property16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(5, "VisualBasic16x16x4.ico");
            this.generalIconsSmall.Images.SetKeyName(6, "ProjectGroup16x16x4.ico");
            this.generalIconsSmall.Images.SetKeyName(7, "Projects16x16x4.ico");
            this.generalIconsSmall.Images.SetKeyName(8, "Project16x16x4.ico");
            this.generalIconsSmall.Images.SetKeyName(9, "FolderReferencesOpen16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(10, "FolderReferencesClosed16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(11, "UserControls16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(12, "UserControl16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(13, "Form16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(14, "ResultLine16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(15, "SpecialResultLine16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(16, "CodeElementAny16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(17, "CodeElementProcedure16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(18, "CodeElementSub16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(19, "CodeElementFunction16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(20, "CodeElementClass16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(21, "CodeElementModule16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(22, "CodeElementEnum16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(23, "CodeElementInterface16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(24, "CodeElementProperty16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(25, "CodeElementType16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(26, "CodeElementEvent16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(27, "CodeElementConstant16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(28, "CodeElementVariable16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(29, "CodeElementEnumItem16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(30, "CodeElementParameters16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(31, "CodeElementParameter16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(32, "FilesCode16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(33, "FileCode16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(34, "FileReference16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(35, "CommentBlock16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(36, "UncommentBlock16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(37, "ToggleBookmark16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(38, "NextBookmark16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(39, "PreviousBookmark16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(40, "ClearAllBookmarks16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(41, "LocalsWindow16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(42, "WatchWindow16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(43, "Redo16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(44, "NomenclatureRulesReview16x16x24.ico");
            this.generalIconsSmall.Images.SetKeyName(45, "ProgrammingRulesReview16x16x24.ico");
            //
            //generalIconsLarge
            //
            this.generalIconsLarge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageListGeneralIconsVBClassic32.ImageStream")));
            this.generalIconsLarge.TransparentColor = System.Drawing.Color.Transparent;
            this.generalIconsLarge.Images.SetKeyName(0, "Blank32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(1, "SortAsc32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(2, "SortDesc32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(3, "AnyItem32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(4, "Property32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(5, "VisualBasic32x32x4.ico");
            this.generalIconsLarge.Images.SetKeyName(6, "ProjectGroup32x32x4.ico");
            this.generalIconsLarge.Images.SetKeyName(7, "Projects32x32x4.ico");
            this.generalIconsLarge.Images.SetKeyName(8, "Project32x32x4.ico");
            this.generalIconsLarge.Images.SetKeyName(9, "FolderReferencesOpen32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(10, "FolderReferencesClosed32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(11, "UserControls32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(12, "UserControl32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(13, "Form32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(14, "ResultLine32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(15, "SpecialResultLine32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(16, "CodeElementAny32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(17, "CodeElementProcedure32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(18, "CodeElementSub32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(19, "CodeElementFunction32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(20, "CodeElementClass32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(21, "CodeElementModule32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(22, "CodeElementEnum32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(23, "CodeElementInterface32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(24, "CodeElementProperty32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(25, "CodeElementType32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(26, "CodeElementEvent32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(27, "CodeElementConstant32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(28, "CodeElementVariable32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(29, "CodeElementEnumItem32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(30, "CodeElementParameters32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(31, "CodeElementParameter32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(32, "FilesCode32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(33, "FileCode32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(34, "FileReference32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(35, "CommentBlock32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(36, "UncommentBlock32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(37, "ToggleBookmark32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(38, "NextBookmark32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(39, "PreviousBookmark32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(40, "ClearAllBookmarks32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(41, "LocalsWindow32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(42, "WatchWindow32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(43, "Redo32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(44, "NomenclatureRulesReview32x32x24.ico");
            this.generalIconsLarge.Images.SetKeyName(45, "ProgrammingRulesReview32x32x24.ico");
            //
            //ImageResourcesForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(672, 44);
            this.Name = "FormImageResources";
            this.Load += new System.EventHandler(this.FormImageResources_Load);
            this.ResumeLayout(false);
        }
    }
}
