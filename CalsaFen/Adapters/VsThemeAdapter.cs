/*
 * Adapts Windows Forms controls, bitmaps and owner-drawn list and tab items to the colors of the
 * hosting IDE, which it reads through the shell's color services. Construction reads the DPI,
 * subscribes to shell broadcast messages and to IDE settings changes, decides through CheckTheme
 * whether IDE colors are used, and then builds pens and brushes from the resulting color fields.
 * Those color fields and brushes are shared state: the Theme, Adapt and Set methods copy the
 * colors onto controls, while DrawTabItem and DrawListItem paint with the brushes. A system color
 * or theme change message runs Refresh, which disposes the brushes, recomputes the colors,
 * rebuilds the brushes from them and notifies the host. Dispose removes the subscriptions and
 * releases the drawing objects.
 */
namespace CalsaFen.Adapters
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.Shell.Interop;

    using CalsaFen.ObjectModel;

    using ThemeShell = Microsoft.VisualStudio.Shell.Interop.IVsUIShell5;

    /// <summary>
    /// Provides ways to adapt Windows controls to the current theme
    /// </summary>
    internal class VsThemeAdapter : IVsBroadcastMessageEvents, IThemeTarget, IDisposable
    {
        #region Fields

        /// <summary>
        /// Success result of the shell calls
        /// </summary>
        private const int S_OK = 0;

        /// <summary>
        /// Message sent when the system colors change
        /// </summary>
        private const uint WmSysColorChange = 0x0015;

        /// <summary>
        /// Message sent when the theme changes
        /// </summary>
        private const uint WmThemeChanged = 0x031A;

        /// <summary>
        /// IDE color used as background of tool windows
        /// </summary>
        private const __VSSYSCOLOREX ToolWindowBackgroundColor = (__VSSYSCOLOREX)(-162);

        /// <summary>
        /// IDE color used as background of controls
        /// </summary>
        private const __VSSYSCOLOREX ControlBackgroundColor = (__VSSYSCOLOREX)(-173);

        /// <summary>
        /// IDE color used as text color
        /// </summary>
        private const __VSSYSCOLOREX ToolWindowTextColor = (__VSSYSCOLOREX)(-170);

        /// <summary>
        /// IDE color used for links
        /// </summary>
        private const __VSSYSCOLOREX LinkTextColor = (__VSSYSCOLOREX)(-101);

        /// <summary>
        /// Shell
        /// </summary>
        private IVsShell vsShell;

        /// <summary>
        /// Shell
        /// </summary>
        private IVsUIShell2 vsUIShell;

        /// <summary>
        /// Command bar theme
        /// </summary>
        private ThemeShell cmdBarTheme;

        /// <summary>
        /// Cookie
        /// </summary>
        private uint cookieBrodacastEvents;

        /// <summary>
        /// Provides access to the IDE settings
        /// </summary>
        private SettingsSource vsIdeSettings;

        /// <summary>
        /// Colors used for property grids
        /// </summary>
        private Color propertyGridBackColor;
        /// <summary>
        /// These property grid colors are set as a group, either by InitializeDefaultColors from
        /// system colors or by UpdateColorsFromIde from IDE colors. AdaptPropertyGridColorsForTheme
        /// then copies all five onto a grid.
        /// </summary>
        private Color propertyGridForeColor;
        private Color propertyGridLineColor;
        private Color propertyGridViewBackColor;
        private Color propertyGridViewForeColor;

        /// <summary>
        /// Background color of controls
        /// </summary>
        private Color controlBackColor;

        /// <summary>
        /// Color of links
        /// </summary>
        private Color linkColor;

        /// <summary>
        /// Host that the constructor casts from the provider. Service lookups, the error mode, the
        /// framework version, the image lists, exception handling and the theme change notification
        /// all go through it, so most public methods assume it is not null.
        /// </summary>
        private readonly PackageHost plug;
        /// <summary>
        /// The tab colors are the base background and text colors. ThemeBackColor and
        /// ThemeForeColor expose them, and forms, tab controls, buttons, panels and most other
        /// adapted controls receive them.
        /// </summary>
        private Color tabBackColor;
        private Color tabForeColor;
        private Color accentColor;
        private Color blackColor;
        /// <summary>
        /// The input colors paint editable text boxes and rich text boxes. In IDE mode they come
        /// from the control background and the tool window text color; otherwise they come from the
        /// system window colors.
        /// </summary>
        private Color inputBackColor;
        private Color inputForeColor;
        private Color readOnlyBackColor;
        private Color readOnlyForeColor;
        private Color disabledTextColor;
        /// <summary>
        /// SetControlColors assigns these enabled and disabled pairs, so list views and tree views
        /// show their enabled state through color as well as through their Enabled property.
        /// </summary>
        private Color enabledBackColor;
        private Color disabledBackColor;
        private Color enabledForeColor;
        private Color disabledForeColor;
        private Color highlightColor;

        /// <summary>
        /// Pens used when drawing the focus rectangle
        /// </summary>
        private Pen regularFocusPen;
        private Pen highlightFocusPen;

        /// <summary>
        /// Brushes used for backgrounds and foregrounds
        /// </summary>
        private Brush backgroundBrush;
        private Brush foregroundBrush;

        /// <summary>
        /// Brushes used when drawing tabs
        /// </summary>
        private Brush tabBackgroundBrush;
        private Brush tabForegroundBrush;

        /// <summary>
        /// Brushes used when drawing comboboxes and lists
        /// </summary>
        private Brush comboboxEditDisabledBackgroundBrush;
        /// <summary>
        /// For each owner-drawn item, GetItemBackgroundBrush and GetItemForegroundBrush pick one of
        /// these brushes from the DrawItemState flags, so all ten must exist before DrawListItem
        /// runs.
        /// </summary>
        private Brush comboboxEditFocusBackgroundBrush;
        private Brush comboboxEditRegularBackgroundBrush;
        private Brush listSelBackgroundBrush;
        private Brush listRegularBackgroundBrush;
        private Brush comboboxEditDisabledForegroundBrush;
        private Brush comboboxEditFocusForegroundBrush;
        private Brush comboboxEditRegularForegroundBrush;
        private Brush listSelForegroundBrush;
        private Brush listRegularForegroundBrush;

        /// <summary>
        /// Indicates whether the colors of the IDE are used
        /// </summary>
        private bool usesVsColors = false;

        /// <summary>
        /// DPI ratio for width
        /// </summary>
        private float dpiRatioWidth = 1;

        /// <summary>
        /// DPI ratio for height
        /// </summary>
        private float dpiRatioHeight = 1;

        /// <summary>
        /// Height of a small icon in pixels
        /// </summary>
        private int smallImageHeight = 16;

        #endregion

        #region Methods

        /// <summary>
        /// Creates an instance of the VsThemeAdapter class
        /// </summary>
        internal VsThemeAdapter(IAdapterHostProvider hostProvider)
        {
            // A direct cast, so a provider of any other type throws InvalidCastException here. A
            // null provider leaves every field at its initializer: DPI ratios of 1, an icon size
            // of 16, no colors and no brushes.
            this.plug = (PackageHost)hostProvider;
            if (this.plug != null)
            {
                // The order matters. DPI comes first, Initialize then fills the color fields
                // through CheckTheme, and AddColorsAndBrushes runs last because each SolidBrush
                // takes its color from those fields at creation time.
                this.GetDpi();
                this.Initialize();
                this.AddColorsAndBrushes();
            }
        }

        /// <summary>
        /// Intializes all fields
        /// </summary>
        private void Initialize()
        {
            object objShell = null;
            object objFs = null;

            // The shell service is required for the broadcast subscription. Without it no
            // subscription is made and CheckTheme is not run here.
            objShell = this.plug.GetService(typeof(SVsShell));
            this.vsShell = (IVsShell)objShell;
            if (this.vsShell != null)
            {
                // Registers this object so that OnBroadcastMessage receives system color and theme
                // change messages. The cookie it returns is what Dispose passes back to
                // unregister. The UI shell is fetched only when the registration succeeds.
                if (this.vsShell.AdviseBroadcastMessages(this, out this.cookieBrodacastEvents) == S_OK)
                {
                    objFs = this.plug.GetService(typeof(SVsUIShell));
                    this.vsUIShell = (IVsUIShell2)objFs;

                    // Cast to ThemeShell to get access to the theming functions
                    if (this.vsUIShell is ThemeShell)
                    {
                        // The themed color lookup and the DIB and window theming calls used by
                        // ApplyThemeToBitmap and ThemeListViewHeader are available only through
                        // this interface. A shell without it leaves cmdBarTheme null, and both
                        // methods then skip their theming.
                        this.cmdBarTheme = (ThemeShell)this.vsUIShell;
                    }
                }

                // Runs whenever the shell service exists, even if the registration failed. It sets
                // usesVsColors and fills every color field that the brushes are built from.
                this.CheckTheme();
            }

            this.vsIdeSettings = this.plug.IdeSettings;
            // The handler is removed again in Dispose. Each IDE settings change trims the added
            // images from all three image lists.
            this.vsIdeSettings.SettingsChanged += this.VsIdeSettings_SettingsChanged;
        }

        /// <summary>
        /// Releases all resources used by all classes
        /// </summary>
        public void Dispose()
        {
            // Unsubscribes first and clears the reference, so a second Dispose skips this block.
            if (this.vsIdeSettings != null)
            {
                this.vsIdeSettings.SettingsChanged -= this.VsIdeSettings_SettingsChanged;
                this.vsIdeSettings = null;
            }

            // A cookie of zero means no registration exists. The cookie is cleared after a
            // successful unregister, so a repeated Dispose does nothing here.
            if (this.cookieBrodacastEvents != (uint)0)
            {
                if (this.vsShell.UnadviseBroadcastMessages(this.cookieBrodacastEvents) != S_OK)
                {
                    // When unregistering fails, the exception leaves the cookie set and skips
                    // DisposeColorsAndBrushes, so the pens and brushes are not released in that
                    // case.
                    throw new InvalidOperationException("Failed to un-advise broadcast messages");
                }

                this.cookieBrodacastEvents = (uint)0;
            }

            // Safe to reach even if the constructor never created the brushes, because every
            // dispose step checks for null.
            this.DisposeColorsAndBrushes();
        }

        /// <summary>
        /// Sets default colors
        /// </summary>
        private void InitializeDefaultColors()
        {
            // Part of the non-IDE color set, and called only from ClearColorsFromIde. It covers
            // the property grid, control background and link colors, which that method does not
            // assign directly.
            this.propertyGridBackColor = SystemColors.Control;
            this.propertyGridForeColor = SystemColors.ControlText;
            this.propertyGridLineColor = SystemColors.InactiveBorder;
            this.propertyGridViewBackColor = SystemColors.Window;
            this.propertyGridViewForeColor = SystemColors.WindowText;

            this.controlBackColor = SystemColors.Control;

            this.linkColor = SystemColors.HotTrack;
        }

        /// <summary>
        /// Returns True to indicate that the controls are themed natively.
        /// </summary>
        public bool UseNativeTheming
        {
            get
            {
                // Native theming is the default. Only the three listed framework versions turn it
                // off; every other FrameworkVersion value, including ones added later, returns
                // true.
                bool useNativeTheming = true;

                switch (this.plug.FrameworkVersion)
                {
                    case FrameworkVersion.Version4:
                    case FrameworkVersion.Version5:
                    case FrameworkVersion.Version6:
                        useNativeTheming = false;
                        break;
                }

                return useNativeTheming;
            }
        }

        /// <summary>
        /// Adapts a bitmap for the current comand bar theme
        /// </summary>
        public Bitmap ApplyThemeToBitmap(Bitmap bitmap, Color transparentColor)
        {
            Rectangle rect = default(Rectangle);
            BitmapData bitmapData = null;
            IntPtr imageScan0;
            int imageStride = 0;
            byte[] imageBitmapData = null;
            uint gradientBeginColor = 0;
            Guid clsid;
            Bitmap bitmapEffect = null;
            Bitmap newBitmap = null;

            // When IDE colors are off or the themed shell is missing, the caller's own bitmap is
            // returned unchanged. Otherwise the result is a new bitmap that the caller owns, and
            // the input is never modified.
            newBitmap = bitmap;

            if (this.UsesVsColors)
            {
                if (this.cmdBarTheme != null)
                {
                    try
                    {
                        // Works on a copy so that MakeTransparent and the in-place pixel rewrite
                        // leave the caller's bitmap untouched.
                        bitmapEffect = new Bitmap(bitmap);

                        // Make the bitmap transparent
                        bitmapEffect.MakeTransparent(transparentColor);

                        rect = new Rectangle(0, 0, bitmapEffect.Width, bitmapEffect.Height);
                        bitmapData = bitmapEffect.LockBits(rect, ImageLockMode.ReadWrite, bitmapEffect.PixelFormat);
                        imageScan0 = bitmapData.Scan0;
                        // The buffer size is the absolute stride times the height, which covers
                        // padded rows and bottom-up layouts. For example, a 16 by 16 bitmap at 4
                        // bytes per pixel has a stride of 64, giving 64 * 16 = 1024 bytes.
                        imageStride = Math.Abs(bitmapData.Stride) * bitmapEffect.Height;
                        imageBitmapData = new byte[imageStride];
                        // The pixels are copied into a managed array, because ThemeDIBits takes a
                        // byte array rather than a pointer.
                        Marshal.Copy(imageScan0, imageBitmapData, 0, imageStride);

                        // Guid of the command bar colors
                        clsid = new Guid("624ed9c3-bdfd-41fa-96c3-7c824ea32e3d");

                        // Reads the gradient begin color from the command bar color category. The
                        // last argument is the value returned when no such color exists.
                        gradientBeginColor = this.cmdBarTheme.GetThemedColor(ref clsid, "CommandBarGradientBegin", 0u);

                        // Adapt colors
                        this.cmdBarTheme.ThemeDIBits(
                            Convert.ToUInt32(imageBitmapData.Length),
                            imageBitmapData,
                            Convert.ToUInt32(bitmapEffect.Width),
                            Convert.ToUInt32(bitmapEffect.Height),
                            true,
                            gradientBeginColor);

                        // Writes the themed bytes back into the locked bits before unlocking, so
                        // the changes become part of bitmapEffect.
                        Marshal.Copy(imageBitmapData, 0, imageScan0, imageStride);

                        bitmapEffect.UnlockBits(bitmapData);
                        // Setting the local to null hands ownership to the returned value. Without
                        // it, the finally block would dispose the bitmap being returned.
                        newBitmap = bitmapEffect;
                        bitmapEffect = null;
                    }
                    finally
                    {
                        // Reached with a non-null bitmap only when an exception occurred. The
                        // partial copy is disposed and the exception still propagates to the
                        // caller.
                        if (bitmapEffect != null)
                        {
                            bitmapEffect.Dispose();
                        }
                    }
                }
            }

            return newBitmap;
        }

        /// <summary>
        /// Adapts a control to the current theme.
        /// </summary>
        public void ThemeControl(Control control)
        {
            // Native theming applies the full per-type color adaptation. The classic path only
            // adjusts tree views, list views and property grids.
            if (this.UseNativeTheming)
            {
                this.AdaptControlForNativeTheme(control);
            }
            else
            {
                this.AdaptControlForClassicTheme(control);
            }
        }

        /// <summary>
        /// Adapts a form and recursively all its child controls
        /// </summary>
        public void ThemeForm(Form form)
        {
            // Nothing happens in the Silent error mode. The same guard appears in
            // ThemeFormNonClient and ResetImageList.
            if (this.plug.ErrorMode != ErrorMode2.Silent)
            {
                if (form != null)
                {
                    VsThemeAdapter.AdaptContainerForTheme(form);

                    // The form gets the tab colors only in IDE mode. Otherwise it keeps whatever
                    // colors it already had.
                    if (this.UsesVsColors)
                    {
                        form.BackColor = this.tabBackColor;
                        form.ForeColor = this.tabForeColor;
                    }

                    if (this.UseNativeTheming)
                    {
                        // Window-level theming through the helper happens only under native
                        // theming. The recursive child adaptation below still runs in both modes,
                        // each child going through ThemeControl.
                        ConnectionStringBuilder.ThemeFormWindow(form);
                    }

                    // Recursively adapt controls
                    this.AdaptContainerToTheTheme(form);
                }
            }
        }

        /// <summary>
        /// Adapts a RichTextBox
        /// </summary>
        public void ThemeRichTextBox(RichTextBox richTextBox)
        {
            // The colors are always the input colors and never the read-only ones, unlike
            // ThemeTextBox, which checks ReadOnly.
            if (richTextBox != null)
            {
                richTextBox.BackColor = this.inputBackColor;
                richTextBox.ForeColor = this.inputForeColor;
            }
        }

        /// <summary>
        /// Adapts a header style on a Windows.Forms.ListView control
        /// </summary>
        public void ThemeListViewHeader(ListView listView)
        {
            IntPtr hwndOfHeaderControl;

            if (listView != null)
            {
                // The header is themed only when all of these hold: native theming, IDE colors,
                // the themed shell, the Details view and a visible header. Otherwise the header
                // keeps its default look.
                if (this.UseNativeTheming && this.UsesVsColors)
                {
                    if (this.cmdBarTheme != null)
                    {
                        if ((listView.View == View.Details) && (listView.HeaderStyle != ColumnHeaderStyle.None))
                        {
                            hwndOfHeaderControl = ConnectionStringBuilder.GetHeaderHandle(listView);

                            // A zero handle means the helper found no header window, so
                            // ThemeWindow is not called.
                            if (hwndOfHeaderControl != IntPtr.Zero)
                            {
                                this.cmdBarTheme.ThemeWindow(hwndOfHeaderControl);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a listview
        /// </summary>
        public void DisableListViewScroll(ListView listView)
        {
            if (listView != null)
            {
                // Turns off scrolling entirely; the list can no longer be scrolled by the user.
                listView.Scrollable = false;
            }
        }

        /// <summary>
        /// Adapts the non-client area of a form
        /// </summary>
        public void ThemeFormNonClient(Form form)
        {
            if (this.plug.ErrorMode != ErrorMode2.Silent)
            {
                if (form != null)
                {
                    // Only under native theming is the non-client area handed to the helper;
                    // classic mode leaves it alone.
                    if (this.UseNativeTheming)
                    {
                        ConnectionStringBuilder.ThemeNonClientArea(form);
                    }
                }
            }
        }

        /// <summary>
        /// Adapt a user control
        /// </summary>
        public void ThemeUserControl(UserControl control)
        {
            if (control != null)
            {
                VsThemeAdapter.AdaptContainerForTheme(control);

                // Unlike ThemeForm, the tab colors are assigned in both modes. Without IDE colors
                // they are the system control colors set by ClearColorsFromIde.
                control.BackColor = this.tabBackColor;
                control.ForeColor = this.tabForeColor;

                // Recursively adapt controls
                this.AdaptContainerToTheTheme(control);
            }
        }

        /// <summary>
        /// Refreshes the scroll bars of a control for the current theme
        /// </summary>
        public void ThemeScrollBars(Control control)
        {
            // Tree views refresh both scroll bars through the helper by window handle. Reading
            // Handle creates the window handle if it does not exist yet.
            if (control is TreeView)
            {
                ConnectionStringBuilder.RefreshScrollBar(control.Handle, ScrollBarKind.Horizontal);
                ConnectionStringBuilder.RefreshScrollBar(control.Handle, ScrollBarKind.Vertical);
            }
            else
            {
                ScrollBars scrollBars;
                RichTextBoxScrollBars richTextBoxScrollBars;

                RichTextBox richTextBox = control as RichTextBox;

                if (richTextBox != null)
                {
                    // Setting ScrollBars to None and then back to the saved value makes the
                    // control apply its scroll bar style again with the current colors. The value
                    // it ends with is the one it started with.
                    richTextBoxScrollBars = richTextBox.ScrollBars;
                    richTextBox.ScrollBars = RichTextBoxScrollBars.None;
                    richTextBox.ScrollBars = richTextBoxScrollBars;
                }
                else
                {
                    TextBox textBox = control as TextBox;

                    if (textBox != null)
                    {
                        // Only multiline text boxes show scroll bars, so single-line text boxes
                        // and any other control type are left alone.
                        if (textBox.Multiline)
                        {
                            scrollBars = textBox.ScrollBars;
                            textBox.ScrollBars = ScrollBars.None;
                            textBox.ScrollBars = scrollBars;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables a combobox control for the current theme
        /// </summary>
        public void SetComboBoxEnabled(ComboBox comboBox, bool isEditableCombobox)
        {
            if (comboBox != null)
            {
                // In IDE mode, non-editable combos become DropDownList and disabled, while
                // editable ones become DropDown and enabled. Without IDE colors only Enabled
                // changes, and DropDownStyle is left as it was.
                if (this.UsesVsColors)
                {
                    if (isEditableCombobox)
                    {
                        comboBox.DropDownStyle = ComboBoxStyle.DropDown;
                        comboBox.Enabled = true;
                    }
                    else
                    {
                        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                        comboBox.Enabled = false;
                    }
                }
                else
                {
                    comboBox.Enabled = isEditableCombobox;
                }
            }
        }

        /// <summary>
        /// Recursively adapts a tree node to the current color theme
        /// </summary>
        private void AdaptRecursiveTreeNodeForTheme(TreeNodeCollection treeNodeCollection)
        {
            // Depth first. The children of every node are visited whether or not the node itself
            // implements IThemeable.
            foreach (TreeNode treeNode in treeNodeCollection)
            {
                IThemeable themeEnabledControl;
                themeEnabledControl = treeNode as IThemeable;

                if (themeEnabledControl != null)
                {
                    // Do update control
                    themeEnabledControl.UpdateThemeChanges(this);
                }

                // Recursively adapt nodes
                this.AdaptRecursiveTreeNodeForTheme(treeNode.Nodes);
            }
        }

        /// <summary>
        /// Sets the explorer theme type for listviews
        /// </summary>
        private void SetExplorerTypeThemeForList(IntPtr handle)
        {
            // IDE mode passes a null theme name and classic mode passes "Explorer", so the list's
            // visual style follows the color mode.
            if (this.UsesVsColors)
            {
                ConnectionStringBuilder.SetWindowTheme(handle, null);
            }
            else
            {
                ConnectionStringBuilder.SetWindowTheme(handle, "Explorer");
            }
        }

        /// <summary>
        /// Adapts the style of a treeview
        /// </summary>
        private static void AdaptTreeViewStyleForTheme(TreeView treeView)
        {
        }

        /// <summary>
        /// Sets the explorer theme type for listviews
        /// </summary>
        private void AddExplorerTypeThemeForList(ListView listView)
        {
            this.SetExplorerTypeThemeForList(listView.Handle);
        }

        /// <summary>
        /// Adapt parameters to prevent property grid from being painted using the current theme
        /// </summary>
        private void AdaptPropertyGridVisualStylesForTheme(PropertyGrid propertyGrid)
        {
            PropertyInfo propertyInfo = null;

            try
            {
                // Type.GetProperty with only a name finds public properties only, so a
                // PropertyGrid without that public property leaves propertyInfo null and nothing
                // changes.
                propertyInfo = typeof(PropertyGrid).GetProperty("CanShowVisualStyleGlyphs");
                if (propertyInfo != null)
                {
                    if (this.UsesVsColors)
                    {
                        // The glyph flag is the inverse of the IDE color mode: false when IDE
                        // colors are used, true otherwise. Any exception while setting it is
                        // swallowed, and the grid keeps its previous state.
                        propertyInfo.SetValue(propertyGrid, false, null);
                    }
                    else
                    {
                        propertyInfo.SetValue(propertyGrid, true, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adapts a tab control for the current theme
        /// </summary>
        private void AdaptTabControlForTheme(TabControl tabControl)
        {
            tabControl.BackColor = this.tabBackColor;
            tabControl.ForeColor = this.tabForeColor;

            if (this.UsesVsColors)
            {
                // With OwnerDrawFixed the tab control raises DrawItem for each tab instead of
                // painting the tabs itself. DrawTabItem paints a tab from such an event using the
                // tab brushes.
                tabControl.DrawMode = TabDrawMode.OwnerDrawFixed;
            }
            else
            {
                tabControl.DrawMode = TabDrawMode.Normal;
            }
        }

        /// <summary>
        /// Adapts a checkbox for the current theme
        /// </summary>
        private void AdaptCheckBoxForTheme(CheckBox checkBox)
        {
            // Compatible text rendering makes the text draw with GDI+ as Graphics.DrawString does.
            // The transparent background lets the parent's themed color show through.
            checkBox.UseCompatibleTextRendering = true;

            checkBox.BackColor = System.Drawing.Color.Transparent;
            checkBox.ForeColor = tabForeColor;
        }

        /// <summary>
        /// Adapts a radiobutton for the current theme
        /// </summary>
        private void AdaptRadioButtonForTheme(RadioButton radioButton)
        {
            // A radio button drawn as a button gets an opaque tab background in IDE mode. Every
            // other radio button is transparent so that it shows its parent's color.
            radioButton.UseCompatibleTextRendering = true;

            // Check appearance
            if (this.UsesVsColors && (radioButton.Appearance == Appearance.Button))
            {
                radioButton.BackColor = tabBackColor;
            }
            else
            {
                radioButton.BackColor = System.Drawing.Color.Transparent;
            }

            radioButton.ForeColor = tabForeColor;
        }

        /// <summary>
        /// Adapts a tab page for the current theme
        /// </summary>
        private void AdaptTabPageForTheme(TabPage tabPage)
        {
            // In IDE mode the visual style background must be turned off, or the assigned
            // BackColor would not be used. Classic mode only turns the visual style back on and
            // leaves the colors as they are.
            if (this.UsesVsColors)
            {
                tabPage.UseVisualStyleBackColor = false;
                tabPage.BackColor = this.tabBackColor;
                tabPage.ForeColor = this.tabForeColor;
            }
            else
            {
                tabPage.UseVisualStyleBackColor = true;
            }
        }

        /// <summary>
        /// Adapts a panel for the current theme
        /// </summary>
        private void AdaptPanelForTheme(Panel panel)
        {
            // Only the panel named exactly "PanelExplanation" gets opaque colors: the tab colors
            // in IDE mode, or white with the control text color otherwise. All other panels,
            // including SplitterPanel instances, become transparent.
            if (panel.Name == "PanelExplanation")
            {
                if (this.UsesVsColors)
                {
                    panel.BackColor = this.tabBackColor;
                    panel.ForeColor = this.tabForeColor;
                }
                else
                {
                    panel.BackColor = System.Drawing.Color.White;
                    panel.ForeColor = System.Drawing.SystemColors.ControlText;
                }
            }
            else
            {
                panel.BackColor = System.Drawing.Color.Transparent;
                panel.ForeColor = this.tabForeColor;
            }
        }

        /// <summary>
        /// Adapts a button
        /// </summary>
        private void AdaptButtonForTheme(Button button)
        {
            // Both branches set ForeColor to the tab text color. They differ in whether the visual
            // style background or an explicit tab background is used.
            button.UseCompatibleTextRendering = true;

            if (this.UsesVsColors)
            {
                button.UseVisualStyleBackColor = false;
                button.BackColor = this.tabBackColor;
                button.ForeColor = this.tabForeColor;
            }
            else
            {
                button.BackColor = Color.Transparent;
                // Assigned after the transparent BackColor, so the button ends up with its visual
                // style background enabled.
                button.UseVisualStyleBackColor = true;
                button.ForeColor = this.tabForeColor;
            }
        }

        /// <summary>
        /// Adapts a PropertyGrid with the theme colors
        /// </summary>
        private void AdaptPropertyGridColorsForTheme(PropertyGrid propertyGrid)
        {
            propertyGrid.BackColor = this.propertyGridBackColor;
            propertyGrid.ForeColor = this.propertyGridForeColor;
            propertyGrid.LineColor = this.propertyGridLineColor;
            propertyGrid.ViewBackColor = this.propertyGridViewBackColor;
            propertyGrid.ViewForeColor = this.propertyGridViewForeColor;

            // The glyph flag is set after the colors, so that in IDE mode the grid does not draw
            // visual style glyphs over the new colors.
            this.AdaptPropertyGridVisualStylesForTheme(propertyGrid);
        }

        /// <summary>
        /// Adapts a ListView control with the selected color theme
        /// </summary>
        private void AdaptListViewForTheme(ListView listView)
        {
            // The window theme is applied first, then the colors for the current Enabled state,
            // then the header. Only the header step also requires native theming and the themed
            // shell.
            this.AddExplorerTypeThemeForList(listView);

            // Enabled
            this.SetControlColors(listView, listView.Enabled);

            this.ThemeListViewHeader(listView);
        }

        /// <summary>
        /// Adapts a TreeView control with the selected color theme
        /// </summary>
        private void AdaptTreeViewForTheme(TreeView treeView)
        {
            VsThemeAdapter.AdaptTreeViewStyleForTheme(treeView);

            // Enabled
            this.SetControlColors(treeView, treeView.Enabled);

            // The tree's own colors are set before its nodes are walked, so nodes implementing
            // IThemeable can read the current adapter state through the argument they receive.
            this.AdaptRecursiveTreeNodeForTheme(treeView.Nodes);
        }

        /// <summary>
        /// Sets the colors for a control to the correct color according to the theme
        /// </summary>
        private void AdaptControlForNativeTheme(Control control)
        {
            // Excluded controls skip the color changes, but they still pass through
            // ThemeScrollBars at the end of this method.
            if (control is ExcludedControl)
            {
                // Excluded controls keep their own colors
            }
            else
            {
                // The type tests run in order and the first match wins, so a control gets exactly
                // one adaptation. A control that matches no test and is neither IThemeable nor a
                // UserControl, such as a Label, ComboBox or RichTextBox, only gets the scroll bar
                // refresh.
                Splitter splitter = control as Splitter;
                if (splitter != null)
                {
                    splitter.BackColor = this.tabBackColor;
                    splitter.ForeColor = this.tabForeColor;
                }
                else
                {
                    GroupBox groupBox = control as GroupBox;
                    if (groupBox != null)
                    {
                        groupBox.ForeColor = this.tabForeColor;
                    }
                    else
                    {
                        ToolStrip toolStrip = control as ToolStrip;
                        if (toolStrip != null)
                        {
                            toolStrip.BackColor = Color.Transparent;
                            toolStrip.ForeColor = this.tabForeColor;
                        }
                        else
                        {
                            SplitContainer splitContainer = control as SplitContainer;
                            if (splitContainer != null)
                            {
                                splitContainer.BackColor = Color.Transparent;
                                splitContainer.ForeColor = this.tabForeColor;
                            }
                            else
                            {
                                TabControl tabControl = control as TabControl;
                                if (tabControl != null)
                                {
                                    this.AdaptTabControlForTheme(tabControl);
                                }
                                else
                                {
                                    CheckBox checkBox = control as CheckBox;
                                    if (checkBox != null)
                                    {
                                        this.AdaptCheckBoxForTheme(checkBox);
                                    }
                                    else
                                    {
                                        RadioButton radioButton = control as RadioButton;
                                        if (radioButton != null)
                                        {
                                            this.AdaptRadioButtonForTheme(radioButton);
                                        }
                                        else
                                        {
                                            TextBox textBox = control as TextBox;
                                            if (textBox != null)
                                            {
                                                this.ThemeTextBox(textBox);
                                            }
                                            else
                                            {
                                                // TabPage derives from Panel, so this test must come
                                                // before the Panel test. Otherwise tab pages would
                                                // be made transparent by AdaptPanelForTheme.
                                                TabPage tabPage = control as TabPage;
                                                if (tabPage != null)
                                                {
                                                    this.AdaptTabPageForTheme(tabPage);
                                                }
                                                else
                                                {
                                                    Panel panel = control as Panel;
                                                    if (panel != null)
                                                    {
                                                        this.AdaptPanelForTheme(panel);
                                                    }
                                                    else
                                                    {
                                                        Button button = control as Button;
                                                        if (button != null)
                                                        {
                                                            this.AdaptButtonForTheme(button);
                                                        }
                                                        else
                                                        {
                                                            // LinkLabel has to be matched explicitly, because
                                                            // plain labels have no branch and keep their colors.
                                                            // Only the link color changes here.
                                                            LinkLabel linkLabel = control as LinkLabel;
                                                            if (linkLabel != null)
                                                            {
                                                                linkLabel.LinkColor = this.linkColor;
                                                            }
                                                            else
                                                            {
                                                                PropertyGrid propertyGrid = control as PropertyGrid;
                                                                if (propertyGrid != null)
                                                                {
                                                                    this.AdaptPropertyGridColorsForTheme(propertyGrid);
                                                                }
                                                                else
                                                                {
                                                                    TreeView treeView = control as TreeView;
                                                                    if (treeView != null)
                                                                    {
                                                                        this.AdaptTreeViewForTheme(treeView);
                                                                    }
                                                                    else
                                                                    {
                                                                        ListView listView = control as ListView;
                                                                        if (listView != null)
                                                                        {
                                                                            this.AdaptListViewForTheme(listView);
                                                                        }
                                                                        else
                                                                        {
                                                                            // The IThemeable test precedes the UserControl test,
                                                                            // so a user control implementing IThemeable themes
                                                                            // itself and does not get the transparent colors.
                                                                            IThemeable themeEnabledControl;
                                                                            themeEnabledControl = control as IThemeable;

                                                                            if (themeEnabledControl != null)
                                                                            {
                                                                                // Do update control
                                                                                themeEnabledControl.UpdateThemeChanges(this);
                                                                            }
                                                                            else
                                                                            {
                                                                                UserControl userControl;
                                                                                userControl = control as UserControl;

                                                                                if (userControl != null)
                                                                                {
                                                                                    userControl.BackColor = System.Drawing.Color.Transparent;
                                                                                    userControl.ForeColor = this.tabForeColor;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs for every control, excluded ones included, after any color change, so scroll
            // bars are redrawn in the new colors.
            this.ThemeScrollBars(control);
        }

        /// <summary>
        /// Sets the style of a control when it is not themed natively
        /// </summary>
        private void AdaptControlForClassicTheme(Control control)
        {
            // The classic path handles only these three types, does no color assignment and skips
            // the scroll bar refresh.
            TreeView treeView = control as TreeView;
            if (treeView != null)
            {
                VsThemeAdapter.AdaptTreeViewStyleForTheme(treeView);
            }
            else
            {
                ListView listView = control as ListView;
                if (listView != null)
                {
                    this.AddExplorerTypeThemeForList(listView);
                }
                else
                {
                    PropertyGrid propertyGrid = control as PropertyGrid;
                    if (propertyGrid != null)
                    {
                        this.AdaptPropertyGridVisualStylesForTheme(propertyGrid);
                    }
                }
            }
        }

        /// <summary>
        /// Gets color from the IDE
        /// </summary>
        private Color GetColor(__VSSYSCOLOREX colorType)
        {
            // A failed IDE lookup returns default(Color), which has all components at zero.
            // CheckTheme then sees black and does not switch to IDE colors.
            Color color = default(Color);
            uint ideColorValue = 0;

            if (this.vsUIShell.GetVSSysColorEx((int)colorType, out ideColorValue) == S_OK)
            {
                // FromWin32 reads a Windows COLORREF laid out as 0x00BBGGRR; for example,
                // 0x00332211 gives R = 0x11, G = 0x22 and B = 0x33. Convert.ToInt32 throws
                // OverflowException for any value above int.MaxValue.
                color = ColorTranslator.FromWin32(Convert.ToInt32(ideColorValue));
            }

            return color;
        }

        /// <summary>
        /// Checks whether the dark theme of the IDE is used and updates the colors
        /// </summary>
        private void CheckTheme()
        {
            Color backgroundColor = default(Color);
            // Resetting the flag first lets a later Refresh switch back to system colors when the
            // IDE background no longer matches.
            this.usesVsColors = false;
            if (this.UseNativeTheming)
            {
                backgroundColor = this.GetColor(ToolWindowBackgroundColor);
                // IDE colors are used only when the tool window background is exactly R 37, G 37,
                // B 38 and native theming is on. Any other background, including a failed lookup,
                // keeps the system colors.
                if (backgroundColor.R == 37 && backgroundColor.G == 37 && backgroundColor.B == 38)
                {
                    this.usesVsColors = true;
                }
            }

            // Exactly one of the two color sets is loaded, so every color field is assigned on
            // each CheckTheme call.
            if (this.UsesVsColors)
            {
                this.UpdateColorsFromIde();
            }
            else
            {
                this.ClearColorsFromIde();
            }
        }

        /// <summary>
        /// Gets the current colors from the IDE
        /// </summary>
        private void UpdateColorsFromIde()
        {
            // Four colors come from the IDE. The accent, black, disabled text and highlight colors
            // are fixed values that do not follow the IDE.
            this.tabBackColor = this.GetColor(ToolWindowBackgroundColor);
            this.controlBackColor = this.GetColor(ControlBackgroundColor);
            this.tabForeColor = this.GetColor(ToolWindowTextColor);
            this.accentColor = Color.LightBlue;
            this.blackColor = Color.Black;
            this.linkColor = this.GetColor(LinkTextColor);

            // The derived colors reuse the IDE values. Input and enabled use the control
            // background, while read-only and disabled use the tool window background, so in IDE
            // mode disabled text keeps the normal text color.
            this.inputBackColor = this.controlBackColor;
            this.inputForeColor = this.tabForeColor;
            this.readOnlyBackColor = this.tabBackColor;
            this.readOnlyForeColor = this.tabForeColor;
            this.disabledTextColor = Color.Gray;
            this.enabledBackColor = this.controlBackColor;
            this.enabledForeColor = this.tabForeColor;
            this.disabledBackColor = this.tabBackColor;
            this.disabledForeColor = this.tabForeColor;
            this.highlightColor = Color.Yellow;

            // Grid lines take the control background color, which is the same as the grid
            // background, so the lines blend into it.
            this.propertyGridBackColor = this.controlBackColor;
            this.propertyGridForeColor = this.tabForeColor;
            this.propertyGridLineColor = this.controlBackColor;
            this.propertyGridViewBackColor = this.tabBackColor;
            this.propertyGridViewForeColor = this.tabForeColor;
        }

        /// <summary>
        /// Refreshes all colors
        /// </summary>
        private void Refresh()
        {
            // Disposing before CheckTheme and rebuilding after it matters because each SolidBrush
            // keeps the color it was created with. Skipping the rebuild would keep painting with
            // the old colors.
            this.DisposeColorsAndBrushes();
            this.CheckTheme();
            this.AddColorsAndBrushes();
            // The host is notified last, so listeners that repaint see the new colors and brushes.
            this.plug.RaiseThemeChanged();
        }

        /// <summary>
        /// Called on theme change
        /// </summary>
        private void ThemeManager_ThemeChanged()
        {
            this.Refresh();
        }

        /// <summary>
        /// Handles the OnBroadcastMessage event to get notified on theme changes
        /// </summary>
        int IVsBroadcastMessageEvents.OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
        {
            // 0x0015 and 0x031A are the Windows system color change and theme change messages. Any
            // other broadcast message is ignored.
            switch (msg)
            {
                case WmSysColorChange:
                case WmThemeChanged:
                    this.ThemeManager_ThemeChanged();
                    break;
            }

            // Returns zero for every message, handled or not.
            return 0;
        }

        /// <summary>
        /// Acts on the SettingsChanged event
        /// </summary>
        private void VsIdeSettings_SettingsChanged(object sender, EventArgs e)
        {
            // Settings changes only trim the image lists; they do not re-read the colors.
            this.ResetImageLists();
        }

        /// <summary>
        /// Removes the added images of all image lists
        /// </summary>
        private void ResetImageLists()
        {
            this.ResetImageList(ImageListKind.SmallIcon);
            this.ResetImageList(ImageListKind.LargeIcon);
            this.ResetImageList(ImageListKind.ExtraLargeIcon);
        }

        /// <summary>
        /// Removes the images added after the built-in ones of an image list
        /// </summary>
        private void ResetImageList(ImageListKind imageListKind)
        {
            if (this.plug.ErrorMode != ErrorMode2.Silent)
            {
                ImageList imageList = this.plug.GetImageList(imageListKind);
                ImageList.ImageCollection images;
                // The first 110 images of each list are kept. Everything from index 110 onward
                // counts as added and is removed.
                int builtInImageCount = 110;

                images = imageList.Images;
                // Removal runs from the end so that the indexes of the images still to be removed
                // do not shift. For example, 115 images lose indexes 114 down to 110 and 110
                // remain, while a list of 110 or fewer images is left unchanged.
                for (int index = images.Count - 1; index >= builtInImageCount; index--)
                {
                    images.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Creates colors and brushes
        /// </summary>
        private void AddColorsAndBrushes()
        {
            // Pen
            this.regularFocusPen = new Pen(SystemColors.WindowText);
            // The focus pen is dotted and always uses the system window text color, whatever the
            // theme. DrawListItem uses it for the focus rectangle of a combo edit area.
            this.regularFocusPen.DashStyle = DashStyle.Dot;

            // Tab and general foreground brushes take inputForeColor rather than tabForeColor. In
            // IDE mode both hold the same value, but in classic mode they are the system window
            // text and control text colors.
            this.tabBackgroundBrush = new SolidBrush(this.tabBackColor);
            this.tabForegroundBrush = new SolidBrush(this.inputForeColor);

            // Pen
            this.highlightFocusPen = new Pen(Color.FromArgb(63, 63, 70));

            this.backgroundBrush = new SolidBrush(this.tabBackColor);
            this.foregroundBrush = new SolidBrush(this.inputForeColor);

            // Backgrounds
            this.comboboxEditDisabledBackgroundBrush = new SolidBrush(this.tabBackColor);
            // Focused combo edits and focused list items share the accent background and the black
            // foreground, so both look the same in either color mode.
            this.comboboxEditFocusBackgroundBrush = new SolidBrush(this.accentColor);
            this.comboboxEditRegularBackgroundBrush = new SolidBrush(this.inputBackColor);
            this.listSelBackgroundBrush = new SolidBrush(this.accentColor);
            this.listRegularBackgroundBrush = new SolidBrush(this.inputBackColor);

            // Foregrounds
            this.comboboxEditDisabledForegroundBrush = new SolidBrush(this.disabledTextColor);
            this.comboboxEditFocusForegroundBrush = new SolidBrush(this.blackColor);
            this.comboboxEditRegularForegroundBrush = new SolidBrush(this.inputForeColor);
            this.listSelForegroundBrush = new SolidBrush(this.blackColor);
            this.listRegularForegroundBrush = new SolidBrush(this.tabForeColor);
        }

        /// <summary>
        /// Sets the default colors when the colors of the IDE are not used
        /// </summary>
        private void ClearColorsFromIde()
        {
            // The classic color set uses system colors throughout. Accent and black are the same
            // fixed values as in IDE mode.
            this.tabBackColor = SystemColors.Control;
            this.tabForeColor = SystemColors.ControlText;
            this.accentColor = Color.LightBlue;
            this.blackColor = Color.Black;
            this.inputBackColor = SystemColors.Window;
            this.inputForeColor = SystemColors.WindowText;
            this.readOnlyBackColor = SystemColors.Control;
            this.readOnlyForeColor = SystemColors.GrayText;
            this.disabledTextColor = SystemColors.GrayText;
            this.enabledBackColor = SystemColors.Window;
            this.enabledForeColor = SystemColors.WindowText;
            this.disabledBackColor = SystemColors.Control;
            this.disabledForeColor = SystemColors.WindowText;

            // Compares ARGB values rather than Color objects, because Color equality also compares
            // names and known-color state, and a system color would never equal Color.Black. If
            // the system window color is black the highlight becomes white, otherwise blue.
            if (this.enabledBackColor.ToArgb() == Color.Black.ToArgb())
            {
                this.highlightColor = Color.White;
            }
            else
            {
                this.highlightColor = Color.Blue;
            }

            // Finishes the classic set with the property grid, control background and link colors,
            // which UpdateColorsFromIde assigns itself in IDE mode.
            this.InitializeDefaultColors();
        }

        /// <summary>
        /// Gets UsesVsColors field value
        /// </summary>
        public bool UsesVsColors
        {
            get
            {
                // Set only by CheckTheme. It is false before the first CheckTheme and whenever
                // native theming is off.
                return this.usesVsColors;
            }
        }

        /// <summary>
        /// Gets InputBackColor field value
        /// </summary>
        public Color InputBackColor
        {
            get
            {
                return this.inputBackColor;
            }
        }

        /// <summary>
        /// Gets InputForeColor field value
        /// </summary>
        public Color InputForeColor
        {
            get
            {
                return this.inputForeColor;
            }
        }

        /// <summary>
        /// Gets ThemeBackColor field value
        /// </summary>
        public Color ThemeBackColor
        {
            get
            {
                return this.tabBackColor;
            }
        }

        /// <summary>
        /// Gets ThemeForeColor field value
        /// </summary>
        public Color ThemeForeColor
        {
            get
            {
                return this.tabForeColor;
            }
        }

        /// <summary>
        /// Gets AccentColor field value
        /// </summary>
        public Color AccentColor
        {
            get
            {
                return this.accentColor;
            }
        }

        /// <summary>
        /// Gets BlackColor field value
        /// </summary>
        public Color BlackColor
        {
            get
            {
                return this.blackColor;
            }
        }

        /// <summary>
        /// Gets HighlightColor field value
        /// </summary>
        public Color HighlightColor
        {
            get
            {
                return this.highlightColor;
            }
        }

        /// <summary>
        /// Sets the colors of a control according to its enabled state
        /// </summary>
        public void SetControlColors(Control control, bool enabled)
        {
            if (control != null)
            {
                // The caller passes the enabled state rather than the control's Enabled property.
                // SetControlEnabled relies on this for list views, which are never actually
                // disabled.
                if (enabled)
                {
                    control.BackColor = this.enabledBackColor;
                    control.ForeColor = this.enabledForeColor;
                }
                else
                {
                    control.BackColor = this.disabledBackColor;
                    control.ForeColor = this.disabledForeColor;
                }
            }
        }

        /// <summary>
        /// Draws a tab of an owner drawn tab control
        /// </summary>
        public void DrawTabItem(TabControl tabControl, DrawItemEventArgs e)
        {
            string text = null;
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            Rectangle lastTabRect = default(Rectangle);
            int textX = 0;
            int textY = 0;

            if (tabControl != null && e != null)
            {
                // e.Index is used directly as a TabPages index, so it must be within the page
                // count.
                text = tabControl.TabPages[e.Index].Text;
                x = e.Bounds.X;
                y = e.Bounds.Y;
                width = e.Bounds.Width;
                // The fill is two pixels taller than the item bounds, except for the first tab
                // when selected, where the else branch below does not apply.
                height = e.Bounds.Height + 2;
                textX = e.Bounds.X;
                textY = e.Bounds.Y;

                if (tabControl.SelectedIndex == e.Index)
                {
                    // The selected first tab is inset 4 pixels on the left and keeps its original
                    // height. For example, bounds (0, 0, 60, 20) are filled as (4, 0, 56, 20) and
                    // the text starts at x 4.
                    if (e.Index == 0)
                    {
                        x = e.Bounds.X + 4;
                        y = e.Bounds.Y;
                        width = e.Bounds.Width - 4;
                        height = e.Bounds.Height;
                    }

                    // Selected tab text moves 4 pixels right and other tabs 2 pixels. The text is
                    // also drawn 2 pixels below the top of the bounds; for example, an unselected
                    // tab at (120, 2) puts its text at (122, 4).
                    textX += 4;
                }
                else
                {
                    textX += 2;
                }

                // The fill and the text use the same two brushes for every tab, so selected and
                // unselected tabs differ only in position and not in color.
                e.Graphics.FillRectangle(this.tabBackgroundBrush, x, y, width, height);
                e.Graphics.DrawString(text, e.Font, this.tabForegroundBrush, (float)textX, (float)(textY + 2));

                if (tabControl.TabPages.Count > 0)
                {
                    // Fill the area at the right of the last tab and above the tabs
                    lastTabRect = tabControl.GetTabRect(tabControl.TabPages.Count - 1);
                    // Paints the strip to the right of the last tab. For example, a last tab at X
                    // 180 with width 60 on a control 400 wide fills from x 240 with width 400 -
                    // 240 = 160.
                    e.Graphics.FillRectangle(this.tabBackgroundBrush, lastTabRect.X + lastTabRect.Width, lastTabRect.Y, tabControl.Width - (lastTabRect.X + lastTabRect.Width), lastTabRect.Height);
                    // Also paints a 2 pixel band across the full width at the top of the control.
                    // Both fills repeat on every tab's DrawItem event.
                    e.Graphics.FillRectangle(this.tabBackgroundBrush, 0, 0, tabControl.Width, 2);
                }
            }
        }

        /// <summary>
        /// Draws an item of an owner drawn list or combobox, with an optional image.
        /// Leading tabs of the text indent the item.
        /// </summary>
        public void DrawListItem(DrawItemEventArgs e, string text, Image image)
        {
            Brush foregroundBrush = null;
            Brush backgroundBrush = null;
            int left = 0;
            int tabCount = 0;
            string trimmedText = null;
            int x = 0;
            int y = 0;
            int width = 0;
            int height = 0;
            int imageX;
            int imageY;
            int imageWidth = 0;
            int imageHeight = 0;
            int textX;
            int textY;
            int textHeight;

            if (e != null)
            {
                // A null text is treated as empty, so the trimming and measuring below never see
                // null.
                if (text == null)
                {
                    text = "";
                }

                try
                {
                    x = e.Bounds.X;
                    y = e.Bounds.Y;
                    width = e.Bounds.Width;
                    height = e.Bounds.Height;

                    // Brushes come from the shared fields and are not disposed here, because they
                    // live until the next Refresh or Dispose.
                    backgroundBrush = this.GetItemBackgroundBrush(e);
                    foregroundBrush = this.GetItemForegroundBrush(e);

                    // The background is filled even for index -1, which a combobox uses for an
                    // empty edit area, so that area is still painted in theme colors.
                    e.Graphics.FillRectangle(backgroundBrush, x, y, width, height);

                    if (e.Index != -1)
                    {
                        if (image != null)
                        {
                            // Above 100 percent scaling in both directions, the image is drawn as
                            // a square the height of the item. Otherwise it keeps its own size.
                            // With no image the width stays 0.
                            if (this.dpiRatioWidth > 1f && this.dpiRatioHeight > 1f)
                            {
                                imageHeight = height;
                                imageWidth = imageHeight;
                            }
                            else
                            {
                                imageWidth = image.Width;
                                imageHeight = image.Height;
                            }
                        }

                        // One pixel of left padding. Leading tabs then add one image width each.
                        left = e.Bounds.Left + 1;

                        if (text.StartsWith("\t", StringComparison.Ordinal))
                        {
                            trimmedText = text.TrimStart(new char[] { '\t' });

                            // Outside the combo edit area each leading tab indents by one image
                            // width. For example, "\t\tChild" with 16 pixel images and bounds
                            // starting at 0 puts the image at 1 + 2 * 16 = 33. In the edit area
                            // the tabs are stripped without indenting, and without an image the
                            // indent is 0.
                            if ((e.State & DrawItemState.ComboBoxEdit) == 0)
                            {
                                tabCount = text.Length - trimmedText.Length;
                                left += tabCount * imageWidth;
                            }

                            text = trimmedText;
                        }

                        if (image != null)
                        {
                            imageX = left;
                            // Centers the image vertically using integer division. For example, a
                            // 16 pixel image in a 21 pixel item goes 2 pixels down.
                            imageY = e.Bounds.Y + (e.Bounds.Height - imageHeight) / 2;
                            e.Graphics.DrawImage(image, imageX, imageY, imageWidth, imageHeight);
                        }

                        // The text follows the image with a DPI-scaled gap of 3 pixels. At 96 DPI
                        // the earlier example gives 33 + 16 + 3 = 52. The text is then centered
                        // vertically on its measured height.
                        textX = left + imageWidth + this.ScaleX(3);
                        textHeight = ConnectionStringBuilder.GetTextHeight(e.Graphics, text, e.Font);
                        textY = e.Bounds.Y + (e.Bounds.Height - textHeight) / 2;
                        e.Graphics.DrawString(text, e.Font, foregroundBrush, (float)textX, (float)textY);
                    }

                    // The dotted focus rectangle is drawn only for a focused combo edit area. It
                    // is one pixel smaller than the bounds so that it fits inside them.
                    if ((e.State & DrawItemState.ComboBoxEdit) != 0 & (e.State & DrawItemState.Focus) != 0)
                    {
                        e.Graphics.DrawRectangle(this.regularFocusPen, e.Bounds.X, e.Bounds.Y, e.Bounds.Width - 1, e.Bounds.Height - 1);
                    }
                }
                catch (Exception ex)
                {
                    // Drawing errors go to the host's exception handler instead of escaping the
                    // paint event.
                    this.plug.HandleException(ex, "");
                }
            }
        }

        /// <summary>
        /// Adds a control to a container on the thread of the container
        /// </summary>
        public void AddControl(Control container, Control control)
        {
            if (container != null)
            {
                // When the call comes from another thread, Invoke runs the add synchronously on
                // the container's thread and returns only after the control is added and themed. A
                // null container is ignored.
                if (container.InvokeRequired)
                {
                    container.Invoke(new MethodInvoker(() => this.AddControlCore(container, control)));
                }
                else
                {
                    this.AddControlCore(container, control);
                }
            }
        }

        /// <summary>
        /// Adds a control to a container and adapts it to the current theme
        /// </summary>
        private void AddControlCore(Control container, Control control)
        {
            TabControl tabControl = null;
            TabPage tabPage = null;

            if (container != null && control != null)
            {
                tabControl = container as TabControl;
                tabPage = control as TabPage;

                // Tab pages must go through TabPages to become tabs of a TabControl. Any other
                // pairing uses the plain Controls collection.
                if (tabControl != null && tabPage != null)
                {
                    tabControl.TabPages.Add(tabPage);
                }
                else
                {
                    container.Controls.Add(control);
                }

                // The control is themed after it is added, so it already has its parent.
                this.ThemeControl(control);

                // Its descendants are walked only under native theming. In classic mode only the
                // added control itself is adjusted.
                if (this.UseNativeTheming)
                {
                    this.AdaptContainerToTheTheme(control);
                }
            }
        }

        /// <summary>
        /// Enables or disables a control. Containers and labels keep their state.
        /// </summary>
        public void SetControlEnabled(Control control, bool enabled)
        {
            ListView listView = null;
            TreeView treeView = null;

            if (control != null)
            {
                // Containers and labels are skipped, so their Enabled state never changes here.
                // SetControlsEnabled still recurses into their children.
                if (control is TabControl || control is TabPage || control is SplitContainer || control is Panel || control is SplitterPanel || control is GroupBox || control is Label)
                {
                    // Containers and labels keep their state
                }
                else
                {
                    listView = control as ListView;
                    if (listView != null)
                    {
                        // List views stay enabled. Disabling shows up only as hidden selection and
                        // the disabled colors.
                        listView.HideSelection = !enabled;
                        this.SetControlColors(listView, enabled);
                    }
                    else
                    {
                        treeView = control as TreeView;
                        if (treeView != null)
                        {
                            // Tree views are disabled for real, and their selection and colors
                            // follow the state as well.
                            treeView.Enabled = enabled;
                            treeView.HideSelection = !enabled;
                            this.SetControlColors(treeView, enabled);
                        }
                        else
                        {
                            // Every other control, such as buttons, text boxes and combos, only
                            // has Enabled changed, with no color change.
                            control.Enabled = enabled;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursively enables or disables a set of controls
        /// </summary>
        public void SetControlsEnabled(Control.ControlCollection controls, bool enabled)
        {
            IThemeable themeEnabledControl = null;

            if (controls != null)
            {
                foreach (Control childControl in controls)
                {
                    // Controls implementing IThemeable handle their own state, and their children
                    // are not visited here.
                    themeEnabledControl = childControl as IThemeable;

                    if (themeEnabledControl != null)
                    {
                        themeEnabledControl.SetEnabled(enabled);
                    }
                    else
                    {
                        // For a plain user control only the children change state; the user
                        // control's own Enabled is left alone.
                        if (childControl is UserControl)
                        {
                            this.SetControlsEnabled(childControl.Controls, enabled);
                        }
                        else
                        {
                            // Any other control is set itself and then its children are walked, so
                            // nested containers are reached at any depth.
                            this.SetControlEnabled(childControl, enabled);
                            this.SetControlsEnabled(childControl.Controls, enabled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales a horizontal value according to the DPI
        /// </summary>
        public int ScaleX(int value)
        {
            // The result is truncated, not rounded. At 144 DPI the ratio is 1.5, so ScaleX(3)
            // gives 4.5 and returns 4.
            return (int)(value * this.dpiRatioWidth);
        }

        /// <summary>
        /// Scales a vertical value according to the DPI
        /// </summary>
        public int ScaleY(int value)
        {
            return (int)(value * this.dpiRatioHeight);
        }

        /// <summary>
        /// Unscales a horizontal value according to the DPI
        /// </summary>
        public int UnscaleX(int value)
        {
            // Truncates as well. At 120 DPI the ratio is 1.25, so UnscaleX(100) returns 80, and a
            // scale and unscale round trip may lose a pixel.
            return (int)(value / this.dpiRatioWidth);
        }

        /// <summary>
        /// Unscales a vertical value according to the DPI
        /// </summary>
        public int UnscaleY(int value)
        {
            return (int)(value / this.dpiRatioHeight);
        }

        /// <summary>
        /// Gets the size of a small icon in pixels
        /// </summary>
        public int IconSize
        {
            get
            {
                // Either 16 or 32, as chosen by GetDpi; it stays 16 when the constructor received
                // no host.
                return this.smallImageHeight;
            }
        }

        /// <summary>
        /// Gets the brush used for the background of an owner drawn item
        /// </summary>
        private Brush GetItemBackgroundBrush(DrawItemEventArgs e)
        {
            Brush returnValue = null;

            // In the combo edit area the Disabled flag wins over Focus, and Focus wins over the
            // regular state. For example, a state with both Disabled and Focus gets the disabled
            // brush.
            if ((e.State & DrawItemState.ComboBoxEdit) != 0)
            {
                if ((e.State & DrawItemState.Disabled) != 0)
                {
                    returnValue = this.comboboxEditDisabledBackgroundBrush;
                }
                else if ((e.State & DrawItemState.Focus) != 0)
                {
                    returnValue = this.comboboxEditFocusBackgroundBrush;
                }
                else
                {
                    returnValue = this.comboboxEditRegularBackgroundBrush;
                }
            }
            else
            {
                // In the dropdown list the Focus flag, not Selected, picks the accent brush, so
                // only the item carrying focus is highlighted.
                if ((e.State & DrawItemState.Focus) != 0)
                {
                    returnValue = this.listSelBackgroundBrush;
                }
                else
                {
                    returnValue = this.listRegularBackgroundBrush;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the brush used for the text of an owner drawn item
        /// </summary>
        private Brush GetItemForegroundBrush(DrawItemEventArgs e)
        {
            Brush returnValue = null;

            // Uses the same priority as the background brush, so the text and background brushes
            // always come from the same state case.
            if ((e.State & DrawItemState.ComboBoxEdit) != 0)
            {
                if ((e.State & DrawItemState.Disabled) != 0)
                {
                    returnValue = this.comboboxEditDisabledForegroundBrush;
                }
                else if ((e.State & DrawItemState.Focus) != 0)
                {
                    returnValue = this.comboboxEditFocusForegroundBrush;
                }
                else
                {
                    returnValue = this.comboboxEditRegularForegroundBrush;
                }
            }
            else
            {
                if ((e.State & DrawItemState.Focus) != 0)
                {
                    returnValue = this.listSelForegroundBrush;
                }
                else
                {
                    returnValue = this.listRegularForegroundBrush;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Dispose colors and brushes, e.g. when colors change
        /// </summary>
        private void DisposeColorsAndBrushes()
        {
            // Every field is disposed only when present and then cleared. This makes the method
            // safe to call twice, as Refresh followed by Dispose does, and safe when no brushes
            // were ever created.
            if (this.regularFocusPen != null)
            {
                this.regularFocusPen.Dispose();
                this.regularFocusPen = null;
            }

            if (this.tabBackgroundBrush != null)
            {
                this.tabBackgroundBrush.Dispose();
                this.tabBackgroundBrush = null;
            }

            if (this.tabForegroundBrush != null)
            {
                this.tabForegroundBrush.Dispose();
                this.tabForegroundBrush = null;
            }

            if (this.highlightFocusPen != null)
            {
                this.highlightFocusPen.Dispose();
                this.highlightFocusPen = null;
            }

            if (this.backgroundBrush != null)
            {
                this.backgroundBrush.Dispose();
                this.backgroundBrush = null;
            }

            if (this.foregroundBrush != null)
            {
                this.foregroundBrush.Dispose();
                this.foregroundBrush = null;
            }

            if (this.comboboxEditDisabledBackgroundBrush != null)
            {
                this.comboboxEditDisabledBackgroundBrush.Dispose();
                this.comboboxEditDisabledBackgroundBrush = null;
            }

            if (this.comboboxEditFocusBackgroundBrush != null)
            {
                this.comboboxEditFocusBackgroundBrush.Dispose();
                this.comboboxEditFocusBackgroundBrush = null;
            }

            if (this.comboboxEditRegularBackgroundBrush != null)
            {
                this.comboboxEditRegularBackgroundBrush.Dispose();
                this.comboboxEditRegularBackgroundBrush = null;
            }

            if (this.listSelBackgroundBrush != null)
            {
                this.listSelBackgroundBrush.Dispose();
                this.listSelBackgroundBrush = null;
            }

            if (this.listRegularBackgroundBrush != null)
            {
                this.listRegularBackgroundBrush.Dispose();
                this.listRegularBackgroundBrush = null;
            }

            if (this.comboboxEditDisabledForegroundBrush != null)
            {
                this.comboboxEditDisabledForegroundBrush.Dispose();
                this.comboboxEditDisabledForegroundBrush = null;
            }

            if (this.comboboxEditFocusForegroundBrush != null)
            {
                this.comboboxEditFocusForegroundBrush.Dispose();
                this.comboboxEditFocusForegroundBrush = null;
            }

            if (this.comboboxEditRegularForegroundBrush != null)
            {
                this.comboboxEditRegularForegroundBrush.Dispose();
                this.comboboxEditRegularForegroundBrush = null;
            }

            if (this.listSelForegroundBrush != null)
            {
                this.listSelForegroundBrush.Dispose();
                this.listSelForegroundBrush = null;
            }

            if (this.listRegularForegroundBrush != null)
            {
                this.listRegularForegroundBrush.Dispose();
                this.listRegularForegroundBrush = null;
            }
        }

        /// <summary>
        /// Adapts a TextBox control with the selected color theme
        /// </summary>
        public void ThemeTextBox(TextBoxBase textBox)
        {
            if (textBox != null)
            {
                // Read-only boxes get the read-only pair and all other boxes the input pair.
                // Because the parameter is TextBoxBase, rich text boxes are accepted too, unlike
                // the TextBox branch in AdaptControlForNativeTheme.
                if (textBox.ReadOnly)
                {
                    textBox.BackColor = this.readOnlyBackColor;
                    textBox.ForeColor = this.readOnlyForeColor;
                }
                else
                {
                    textBox.BackColor = this.inputBackColor;
                    textBox.ForeColor = this.inputForeColor;
                }
            }
        }

        /// <summary>
        /// Gets system Dpi and evaluates ratio based on the default system Dpi
        /// </summary>
        private void GetDpi()
        {
            int dpiX = ConnectionStringBuilder.GetDpiX();
            int dpiY = ConnectionStringBuilder.GetDpiY();
            // Ratios are relative to 96 DPI. For example, 120 DPI gives 1.25 and 144 DPI gives
            // 1.5.
            this.dpiRatioWidth = dpiX / 96f;
            this.dpiRatioHeight = dpiY / 96f;
            // Only the horizontal ratio decides the icon size. A ratio of 1.25 keeps 16 pixel
            // icons, while 1.5 or more switches to 32.
            if (this.dpiRatioWidth >= 1.5)
            {
                this.smallImageHeight = 32;
            }
            else
            {
                this.smallImageHeight = 16;
            }
        }

        /// <summary>
        /// Recursively adapts the child controls of a control to the current theme
        /// </summary>
        private void AdaptContainerToTheTheme(Control control)
        {
            // Depth first: each child is themed before its own children, so a whole tree of
            // controls is covered. The root control itself is not themed here.
            foreach (Control childControl in control.Controls)
            {
                this.ThemeControl(childControl);
                this.AdaptContainerToTheTheme(childControl);
            }
        }

        /// <summary>
        /// Adapts a container
        /// </summary>
        private static void AdaptContainerForTheme(ContainerControl container)
        {
        }

        #endregion
    }
}
