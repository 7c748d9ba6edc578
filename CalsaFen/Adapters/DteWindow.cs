/*
 * Two classes adapt Visual Studio shell objects for the rest of the package. HierarchyIconProvider
 * finds a small icon for the hierarchy item a subclass points at. It tries the hierarchy's image
 * list first, then the item's icon handle, then the shell icon for the item's file. It adds the
 * result under a descriptive string key to three image lists owned by the host, so a later request
 * with the same key reuses that entry, and it remembers the resulting index per icon kind.
 * DteWindow wraps an EnvDTE.Window: most members touch the window inside a try block that rethrows
 * only fatal exceptions and otherwise returns a default, often after passing the error to the
 * host. It also wraps the window's document on demand, closes windows according to close modes,
 * and can reopen its item in the designer and switch to the new window.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.VisualStudio.Shell.Interop;

using IVsHierarchy = Microsoft.VisualStudio.Shell.Interop.IVsHierarchy;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Abstract base that turns the hierarchy item chosen by GetHierarchy and GetItemId into an
    /// index in the host's tool window image list. Index 0 stands for no icon throughout. It is
    /// also what GetIcon returns at once when the host's ErrorMode is VSWindowShellNotDocked.
    /// </summary>
    internal abstract class HierarchyIconProvider
    {
        #region Fields

        /// <summary>
        /// COM success code returned by IVsHierarchy methods; every other result is treated as a
        /// failed call.
        /// </summary>
        private const int S_OK = 0;
        /// <summary>
        /// Item id meaning no item; ResolveIcon refuses it, and it refuses 0 as well.
        /// </summary>
        private const uint ItemIdNil = 0xFFFFFFFF;
        /// <summary>
        /// Item id of the hierarchy root, whose image list property holds the list that the
        /// per-item icon indexes point into.
        /// </summary>
        private const uint ItemIdRoot = 0xFFFFFFFE;

        /// <summary>
        /// Value of host.Theme.UsesVsColors when an index was last stored. While the current value
        /// differs from it, GetCachedIcon reports a miss, so icons are resolved again for the new
        /// theme.
        /// </summary>
        private bool cachedDarkTheme = false;
        /// <summary>
        /// Cached image index for tool window captions
        /// </summary>
        private int cachedCaptionIcon = 0;

        /// <summary>
        /// Cached image index for item texts
        /// </summary>
        private int cachedItemTextIcon = 0;

        /// <summary>
        /// Cached image index for open folder icons
        /// </summary>
        private int cachedBackgroundIcon = 0;
        /// <summary>
        /// Supplies the error mode, the theme flag, the themed image setting and the shared image
        /// lists that icons are added to.
        /// </summary>
        private readonly PackageHost host;

        #endregion

        #region Constructors

        protected HierarchyIconProvider(PackageHost hostContext)
        {
            host = hostContext;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the three per-kind cached indexes, so the next GetIcon call resolves each kind
        /// again. Images already added to the host's lists stay there and are found again by key,
        /// so nothing is extracted twice.
        /// </summary>
        protected void ClearCache()
        {
            cachedCaptionIcon = 0;
            cachedItemTextIcon = 0;
            this.cachedBackgroundIcon = 0;
        }

        /// <summary>
        /// Behaves exactly like GetIcon with ToolWindowCaption. In VSWindowShellNotDocked error
        /// mode it returns 0 without touching the hierarchy. Otherwise it returns the caption icon
        /// index, resolved and cached on first use.
        /// </summary>
        protected int GetDefaultIcon()
        {
            int imageIndex;

            // Performance optimization
            if (host.ErrorMode == CalsaFen.ErrorMode2.VSWindowShellNotDocked)
            {
                imageIndex = 0;
            }
            else
            {
                imageIndex = ResolveIcon(CalsaFen.ObjectModel.ChildKind2.ToolWindowCaption);
            }

            return imageIndex;
        }

        /// <summary>
        /// Returns the cached index for the kind when it is nonzero. Otherwise it tries three
        /// sources in order and stops at the first nonzero index: the hierarchy image list, the
        /// item's icon handle, then the shell icon for the item's canonical name. The result is
        /// stored even when it is 0. Because 0 reads as a miss in GetCachedIcon, a lookup that
        /// found nothing runs again on every call.
        /// </summary>
        private int ResolveIcon(CalsaFen.ObjectModel.ChildKind2 kind)
        {
            int imageIndex;
            int result;
            IVsHierarchy hierarchy = null;
            string canonicalName;
            uint itemId;
            bool addShortcutOverlay;

            imageIndex = GetCachedIcon(kind);
            if (imageIndex == 0)
            {
                // Reset for every lookup; it becomes true only when HasShortcutOverlay sees the
                // overlay value it checks for.
                addShortcutOverlay = false;

                // Get IVsHierarchy
                hierarchy = GetHierarchy();

                // A null hierarchy leaves the index at 0, and SetCachedIcon below still records
                // that 0 together with the current theme flag.
                if (hierarchy != null)
                {
                    // Get ItemId
                    itemId = GetItemId(hierarchy);

                    // Item id 0 and the nil id both mean there is no item to draw, so none of the
                    // three sources is tried.
                    if (itemId > 0 && itemId != ItemIdNil)
                    {
                        // Get shortcut
                        addShortcutOverlay = HasShortcutOverlay(hierarchy, itemId);

                        // Trying to get icon using different ways
                        imageIndex = GetIconFromImageList(hierarchy, itemId, kind, addShortcutOverlay);

                        // Each fallback runs only when the previous source gave 0. For example, a
                        // hierarchy without an image list property falls through to the icon
                        // handle, and one without a handle falls through to the file's shell icon.
                        if (imageIndex == 0)
                        {
                            imageIndex = GetIconFromHandle(hierarchy, itemId, kind, addShortcutOverlay);
                        }

                        if (imageIndex == 0)
                        {
                            // A failing GetCanonicalName ends the search with index 0. On success
                            // the name goes to GetIconFromShell, which derives its cache key from
                            // the extension PathHelper takes from the name.
                            result = hierarchy.GetCanonicalName(itemId, out canonicalName);
                            if (result == S_OK)
                            {
                                imageIndex = GetIconFromShell(canonicalName, addShortcutOverlay);
                            }
                        }
                    }
                }

                // Records both the index for this kind and the theme flag; the flag is a single
                // field shared by all three kinds.
                SetCachedIcon(kind, imageIndex);
            }

            return imageIndex;
        }

        /// <summary>
        /// Returns the stored index for the kind, or 0 when nothing nonzero is stored or the theme
        /// flag changed since the last SetCachedIcon. Kinds other than the three handled here also
        /// give 0.
        /// </summary>
        private int GetCachedIcon(CalsaFen.ObjectModel.ChildKind2 kind)
        {
            int imageIndex = 0;

            // Example: an index cached while UsesVsColors was false is ignored once the flag reads
            // true. The next SetCachedIcon call then records true.
            if (cachedDarkTheme != host.Theme.UsesVsColors)
            {
                return imageIndex;
            }

            switch (kind)
            {
                case CalsaFen.ObjectModel.ChildKind2.ToolWindowCaption:
                    // A stored 0 is the same as nothing stored, which is why the check guards the
                    // copy.
                    if (cachedCaptionIcon != 0) { imageIndex = cachedCaptionIcon; }
                    break;
                case CalsaFen.ObjectModel.ChildKind2.SolutionExplorerItemText:
                    if (cachedItemTextIcon != 0) { imageIndex = cachedItemTextIcon; }
                    break;
                case CalsaFen.ObjectModel.ChildKind2.IconBackground:
                    if (this.cachedBackgroundIcon != 0) { imageIndex = this.cachedBackgroundIcon; }
                    break;
            }

            return imageIndex;
        }

        /// <summary>
        /// Stores the index for one of the three handled kinds. For any other kind only the theme
        /// flag is updated.
        /// </summary>
        private void SetCachedIcon(CalsaFen.ObjectModel.ChildKind2 kind, int imageIndex)
        {
            cachedDarkTheme = host.Theme.UsesVsColors;

            switch (kind)
            {
                case CalsaFen.ObjectModel.ChildKind2.ToolWindowCaption:
                    cachedCaptionIcon = imageIndex;
                    break;
                case CalsaFen.ObjectModel.ChildKind2.SolutionExplorerItemText:
                    cachedItemTextIcon = imageIndex;
                    break;
                case CalsaFen.ObjectModel.ChildKind2.IconBackground:
                    this.cachedBackgroundIcon = imageIndex;
                    break;
            }
        }

        /// <summary>
        /// Reads the item's overlay icon index property. Only a successful read whose value
        /// converts to 1 asks for the shortcut overlay; any other value, or a failing call, gives
        /// false.
        /// </summary>
        private static bool HasShortcutOverlay(IVsHierarchy hierarchy, uint itemId)
        {
            bool hasOverlay = false;
            int result;
            object value = null;

            result = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_OverlayIconIndex, out value);
            if (result == S_OK)
            {
                // A null boxed value converts to 0, so it counts as no overlay.
                int overlayIndex = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                if (overlayIndex == 1) { hasOverlay = true; }
            }

            return hasOverlay;
        }

        /// <summary>
        /// First icon source. Reads the image list handle from the hierarchy root and the item's
        /// index into that list. Builds a key from the theme flag, list handle, icon index and
        /// overlay flag. Reuses an image already added under that key, and extracts and adds a new
        /// icon only when the key is new.
        /// </summary>
        private int GetIconFromImageList(IVsHierarchy hierarchy, uint itemId, CalsaFen.ObjectModel.ChildKind2 kind, bool addShortcutOverlay)
        {
            int imageIndex;
            int result;
            object imageListValue = null;
            IntPtr imageList;
            object iconIndexValue = null;
            int iconIndex = 0;
            string key;
            IntPtr icon = System.IntPtr.Zero;

            imageIndex = 0;
            // The image list is read from the root item, while the index into it is read per item
            // further down.
            result = hierarchy.GetProperty(ItemIdRoot, (int)__VSHPROPID.VSHPROPID_IconImgList, out imageListValue);

            if (result == S_OK)
            {
                // The boxed handle value is converted through Int64 into an IntPtr before it is
                // used.
                imageList = new IntPtr(Convert.ToInt64(imageListValue, CultureInfo.InvariantCulture));
                // Starts nonzero, so a kind not listed in the switch counts as a failed read and
                // no icon is looked up.
                result = 1;

                switch (kind)
                {
                    case CalsaFen.ObjectModel.ChildKind2.ToolWindowCaption:
                    case CalsaFen.ObjectModel.ChildKind2.SolutionExplorerItemText:
                        result = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IconIndex, out iconIndexValue);
                        break;
                    case CalsaFen.ObjectModel.ChildKind2.IconBackground:
                        // IconBackground reads the open folder icon index instead of the normal
                        // icon index.
                        result = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_OpenFolderIconIndex, out iconIndexValue);
                        break;
                }

                if (result == S_OK)
                {
                    // Example: an item whose icon index property holds 5 produces a key containing
                    // IconIndex_5. Every item that uses index 5 of the same list, under the same
                    // theme and overlay, shares one image entry.
                    iconIndex = Convert.ToInt32(iconIndexValue, CultureInfo.InvariantCulture);

                    // Example key:
                    // IsDarkTheme_False_ImageList_<handle>_IconIndex_5_AddShortcutOverlay_True.
                    // The booleans are formatted with the invariant culture, so the key text does
                    // not vary by locale.
                    key = "IsDarkTheme_" + host.Theme.UsesVsColors.ToString(CultureInfo.InvariantCulture) + "_" +
                         "ImageList_" + imageList.ToString() + "_" +
                         "IconIndex_" + iconIndex.ToString(CultureInfo.InvariantCulture) + "_" +
                         "AddShortcutOverlay_" + addShortcutOverlay.ToString(CultureInfo.InvariantCulture);

                    // A nonzero result means an image with this key was added earlier to the
                    // host's list, so no icon is extracted.
                    imageIndex = FindImageIndex(key);

                    if (imageIndex == 0)
                    {
                        // The icon taken from the image list is passed as Owned, so CreateBitmap
                        // destroys this handle once it has drawn it.
                        icon = ConnectionStringBuilder.GetImageListIcon(imageList, iconIndex);
                        if (icon != System.IntPtr.Zero)
                        {
                            imageIndex = AddIcon(key, icon, addShortcutOverlay, IconOwnership.Owned);
                        }
                    }
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Second icon source. Reads an icon handle for the item (the open folder handle for
        /// IconBackground) and keys the image by theme flag, handle value and overlay flag. It adds
        /// the image only when the key is new.
        /// </summary>
        private int GetIconFromHandle(IVsHierarchy hierarchy, uint itemId, CalsaFen.ObjectModel.ChildKind2 kind, bool addShortcutOverlay)
        {
            int imageIndex;
            int result;
            IntPtr icon = System.IntPtr.Zero;
            object iconValue = null;

            imageIndex = 0;
            // Nonzero start value, so kinds outside the switch count as a failed read.
            result = 1;

            switch (kind)
            {
                case CalsaFen.ObjectModel.ChildKind2.ToolWindowCaption:
                case CalsaFen.ObjectModel.ChildKind2.SolutionExplorerItemText:
                    result = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_IconHandle, out iconValue);
                    break;
                case CalsaFen.ObjectModel.ChildKind2.IconBackground:
                    result = hierarchy.GetProperty(itemId, (int)__VSHPROPID.VSHPROPID_OpenFolderIconHandle, out iconValue);
                    break;
            }

            if (result == S_OK)
            {
                // Same Int64-to-IntPtr conversion as for the image list handle.
                icon = new IntPtr(Convert.ToInt64(iconValue, CultureInfo.InvariantCulture));

                // Example key: IsDarkTheme_True_IconHandle_<handle>_AddShortcutOverlay_False. The
                // key depends on the handle value, so repeated requests for the same handle under
                // the same theme and overlay reuse one image.
                String key = "IsDarkTheme_" + host.Theme.UsesVsColors.ToString(CultureInfo.InvariantCulture) + "_" +
                            "IconHandle_" + icon.ToString() + "_" +
                            "AddShortcutOverlay_" + addShortcutOverlay.ToString(CultureInfo.InvariantCulture);

                imageIndex = FindImageIndex(key);

                if (imageIndex == 0)
                {
                    // A successful property read can still give a zero handle, which adds nothing
                    // and leaves the index at 0.
                    if (icon != System.IntPtr.Zero)
                    {
                        // Passed as Borrowed because the handle was read from the hierarchy:
                        // CreateBitmap draws it but does not destroy it.
                        imageIndex = AddIcon(key, icon, addShortcutOverlay, IconOwnership.Borrowed);
                    }
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Last icon source. Keys the image by theme flag, file extension and overlay flag, so all
        /// names with the same extension share one image under a given theme and overlay. It asks
        /// ConnectionStringBuilder.GetSmallFileIcon for a new icon only when the key is absent.
        /// </summary>
        private int GetIconFromShell(string canonicalName, bool addShortcutOverlay)
        {
            int imageIndex;
            IntPtr icon = System.IntPtr.Zero;

            imageIndex = 0;

            // A null or empty canonical name skips the lookup and returns 0.
            if (!string.IsNullOrEmpty(canonicalName))
            {
                String extension = CalsaFen.PathHelper.GetExtension(canonicalName);
                // Example: two canonical names for which PathHelper.GetExtension returns the same
                // text produce identical keys, so only the first one extracts a shell icon.
                String key = "IsDarkTheme_" + host.Theme.UsesVsColors.ToString(CultureInfo.InvariantCulture) + "_" +
                            "ShellIcon_" + extension + "_" +
                            "AddShortcutOverlay_" + addShortcutOverlay.ToString(CultureInfo.InvariantCulture);
                imageIndex = FindImageIndex(key);

                if (imageIndex == 0)
                {
                    icon = ConnectionStringBuilder.GetSmallFileIcon(canonicalName);
                    if (icon != System.IntPtr.Zero)
                    {
                        // The icon from GetSmallFileIcon is passed as Owned and is destroyed after
                        // it has been drawn.
                        imageIndex = AddIcon(key, icon, addShortcutOverlay, IconOwnership.Owned);
                    }
                }
            }

            return imageIndex;
        }

        /// <summary>
        /// Looks the key up only in the host's tool window list and returns its position, or 0 when
        /// the key is absent. AddIcon adds each key to all three lists in the same step, so this
        /// one list is enough to tell whether a key exists.
        /// </summary>
        private int FindImageIndex(string key)
        {
            ImageList imageList;
            int imageIndex = 0;
            imageList = host.GetImageList(CalsaFen.ObjectModel.ImageListKind.ToolWindowsList);
            if (imageList.Images.ContainsKey(key))
            {
                imageIndex = imageList.Images.IndexOfKey(key);
            }
            return imageIndex;
        }

        /// <summary>
        /// Draws the icon, plus the overlay when requested, into one bitmap. It adds that bitmap
        /// under the same key to the tool window, main toolbar and disabled main toolbar lists and
        /// returns the new entry's index in the tool window list. A zero handle adds nothing and
        /// returns 0.
        /// </summary>
        private int AddIcon(string key, IntPtr iconHandle, bool addShortcutOverlay, HierarchyIconProvider.IconOwnership ownership)
        {
            ImageList toolWindowsList, mainToolBar, disabledMainToolBar;
            int imageIndex = 0;
            Bitmap bitmap = null, toolWindowsImage = null, mainToolBarImage = null, disabledImage = null;
            Image overlay = null;

            if (iconHandle != System.IntPtr.Zero)
            {
                toolWindowsList = host.GetImageList(CalsaFen.ObjectModel.ImageListKind.ToolWindowsList);
                mainToolBar = host.GetImageList(CalsaFen.ObjectModel.ImageListKind.MainToolBar);
                disabledMainToolBar = host.GetImageList(CalsaFen.ObjectModel.ImageListKind.DisabledMainToolBar);

                // The overlay is the image at position 3 of the main toolbar list when the host
                // uses themed images, otherwise the image at position 3 of the tool window list.
                // Without an overlay the icon is drawn alone.
                if (addShortcutOverlay)
                {
                    if (host.UsesThemedImages)
                    {
                        overlay = mainToolBar.Images[3];
                    }
                    else
                    {
                        overlay = toolWindowsList.Images[3];
                    }
                }

                bitmap = CreateBitmap(iconHandle, ownership, overlay);
                // With themed images and VS colors both on, the disabled list gets a copy from
                // ApplyThemeToBitmap with opaque black. Otherwise all three lists receive the same
                // bitmap.
                if (host.UsesThemedImages && host.Theme.UsesVsColors)
                {
                    toolWindowsImage = bitmap;
                    mainToolBarImage = bitmap;
                    // The themed copy goes only to the disabled list; the tool window and main
                    // toolbar lists keep the original bitmap.
                    disabledImage = host.Theme.ApplyThemeToBitmap(bitmap, Color.FromArgb(255, 0, 0, 0));
                }
                else
                {
                    toolWindowsImage = bitmap;
                    mainToolBarImage = bitmap;
                    disabledImage = bitmap;
                }

                // All three Add calls use the same key, which is what lets FindImageIndex search
                // only the tool window list.
                toolWindowsList.Images.Add(key, toolWindowsImage);
                mainToolBar.Images.Add(key, mainToolBarImage);
                disabledMainToolBar.Images.Add(key, disabledImage);

                // The entry just added is the last one, so its index is Count minus 1. For
                // example, a list holding 7 images before the add returns 7.
                imageIndex = (toolWindowsList.Images.Count - 1);
            }

            return imageIndex;
        }

        /// <summary>
        /// Entry point for one icon kind. It returns 0 at once in VSWindowShellNotDocked error
        /// mode. Otherwise it returns the cached or newly resolved index.
        /// </summary>
        protected int GetIcon(CalsaFen.ObjectModel.ChildKind2 kind)
        {
            int imageIndex;

            // Perfomance optimization
            if (host.ErrorMode == CalsaFen.ErrorMode2.VSWindowShellNotDocked)
            {
                imageIndex = 0;
            }
            else
            {
                imageIndex = ResolveIcon(kind);
            }

            return imageIndex;
        }

        /// <summary>
        /// Renders the icon handle into a new 32-bit ARGB bitmap of the icon's size, draws the
        /// overlay at the top left corner if one is given, and returns the bitmap; a zero handle
        /// returns null. The Icon wrapper is disposed, and an Owned handle is destroyed, even when
        /// drawing throws. A bitmap left unfinished by an exception is disposed rather than
        /// returned.
        /// </summary>
        private static Bitmap CreateBitmap(IntPtr iconHandle, HierarchyIconProvider.IconOwnership ownership, Image overlay)
        {
            Bitmap bitmap = null;
            Bitmap tempBitmap = null;
            Graphics graphics;
            Icon icon = null;

            try
            {
                if (iconHandle != System.IntPtr.Zero)
                {
                    try
                    {
                        // Icon.FromHandle does not take ownership of the handle, so disposing the
                        // wrapper leaves the handle alive; that is why Owned handles are destroyed
                        // separately below.
                        icon = Icon.FromHandle(iconHandle);

                        // The ARGB format keeps the icon's alpha channel, so transparent parts of
                        // the icon stay transparent in the image lists.
                        tempBitmap = new Bitmap(icon.Width, icon.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                        graphics = Graphics.FromImage(tempBitmap);
                        using (graphics)
                        {
                            graphics.DrawIcon(icon, 0, 0);

                            if (overlay != null)
                            {
                                // The overlay is drawn at its own size from the top left corner,
                                // on top of the icon.
                                graphics.DrawImage(overlay, 0, 0);
                            }
                        }
                    }
                    finally
                    {
                        // Dispose icon
                        if (icon != null)
                        {
                            icon.Dispose();
                            icon = null;
                        }

                        // Free icon
                        if (ownership == IconOwnership.Owned)
                        {
                            // Only Owned handles are destroyed here; a Borrowed handle read from
                            // the hierarchy is left to its owner.
                            ConnectionStringBuilder.DestroyIcon(iconHandle);
                        }
                    }
                }

                // Moving the bitmap into the result and clearing tempBitmap means the outer
                // finally disposes it only when an exception skipped this hand-off.
                bitmap = tempBitmap;
                tempBitmap = null;
            }
            finally
            {
                if (tempBitmap != null)
                {
                    tempBitmap.Dispose();
                    tempBitmap = null;
                }
            }

            return bitmap;
        }

        #endregion

        #region IVsWindowWrapper Members

        /// <summary>
        /// Supplies the hierarchy to look the icon up in; returning null makes every icon kind
        /// resolve to 0.
        /// </summary>
        internal abstract IVsHierarchy GetHierarchy();

        /// <summary>
        /// Supplies the item id within that hierarchy; 0 or the nil id also makes the lookup return
        /// 0.
        /// </summary>
        internal abstract uint GetItemId(IVsHierarchy hierarchy);
        /// <summary>
        /// Tells CreateBitmap whether it must destroy the icon handle after drawing it. Owned is
        /// used for handles extracted from an image list or the shell, Borrowed for handles read
        /// from the hierarchy.
        /// </summary>
        private enum IconOwnership
        {
            /// <summary>
            /// Do not free icon
            /// </summary>
            Borrowed = 0,

            /// <summary>
            /// Free icon
            /// </summary>
            Owned = 1,
        }

        #endregion
    }
    [System.Diagnostics.DebuggerDisplay("Caption = {Caption}")]
    internal partial class DteWindow : CalsaFen.ObjectModel.ActionRequest, CalsaFen.ObjectModel.ActionHandler, IDisposable, CalsaFen.ObjectModel.IExplorerPane
    {
        #region Fields

        /// <summary>
        /// Host used to report non-fatal exceptions, build adapters, open windows, activate itself
        /// and read the framework version.
        /// </summary>
        private readonly PackageHost host;
        /// <summary>
        /// Value callers store and read back through Tag.
        /// </summary>
        private string tag;
        /// <summary>
        /// The wrapped DTE window. Execute may replace it with a reopened window, and Dispose sets
        /// it to null.
        /// </summary>
        private EnvDTE.Window window;
        /// <summary>
        /// Adapter for the window's document, created on first use by CurrentDocument. Execute
        /// clears it when it closes the window, so the next read wraps the document of the reopened
        /// window.
        /// </summary>
        private DocumentAdapter document;

        #endregion

        #region Properties

        /// <summary>
        /// Creates the DocumentAdapter on first read from window.Document and keeps it from then
        /// on. A missing window, a null document, or a non-fatal error while reading it leaves the
        /// field null, so the next read tries again.
        /// </summary>
        private DocumentAdapter CurrentDocument
        {
            get
            {
                EnvDTE.Document dteDocument = null;

                if (document == null)
                {
                    if (window != null)
                    {
                        try
                        {
                            dteDocument = window.Document;
                        }
                        catch (Exception ex)
                        {
                            if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }
                    if (dteDocument != null)
                    {
                        document = new DocumentAdapter(host, dteDocument);
                    }
                }

                return document;
            }
        }

        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The window may be null; members that check for this, such as SetTabPicture, IsSameWindow
        /// and Execute, then do nothing.
        /// </summary>
        public DteWindow(PackageHost hostContext, EnvDTE.Window dteWindow)
        {
            host = hostContext;
            window = dteWindow;
        }

        #endregion

        #region Win32 methods

        /// <summary>
        /// Gets the window handle to the window.
        /// </summary>
        public int WindowHandle
        {
            get
            {
                // A non-fatal failure while reading HWnd is passed to the host, and the handle
                // reads as 0.
                int handle = 0;

                try
                {
                    handle = window.HWnd.ToInt32();
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return handle;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The getter returns 0 after a non-fatal failure and does not report it to the host,
        /// unlike Caption and most other members.
        /// </summary>
        public int Top
        {
            get
            {
                int top = 0;
                try
                {
                    top = window.Top;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return top;
            }
            set
            {
                try
                {
                    // The setter writes only when the value differs from the one the getter reads.
                    // A non-fatal failure in either step is swallowed silently.
                    if (Top != value)
                    {
                        this.window.Top = value;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
        }

        public int Left
        {
            get
            {
                int left = 0;
                try
                {
                    left = window.Left;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return left;
            }
            set
            {
                try
                {
                    // Same compare-then-write pattern as Top; Width and Height below follow it as
                    // well.
                    if (Left != value)
                    {
                        this.window.Left = value;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the width in pixels of the window.
        /// </summary>
        public int Width
        {
            get
            {
                int width = 0;
                try
                {
                    width = window.Width;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return width;
            }
            set
            {
                try
                {
                    if (Width != value)
                    {
                        this.window.Width = value;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Height of the window in pixels.
        /// </summary>
        public int Height
        {
            get
            {
                int height = 0;
                try
                {
                    height = window.Height;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
                return height;
            }
            set
            {
                try
                {
                    if (Height != value)
                    {
                        this.window.Height = value;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption of the window.
        /// </summary>
        public string Caption
        {
            get
            {
                // Starts as an empty string, so a failed read returns empty text rather than null
                // after the host is told of the error.
                string caption = "";
                try
                {
                    caption = window.Caption;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return caption;
            }
            set
            {
                try
                {
                    // Unlike the position and size setters, the caption is written without first
                    // comparing it to the current value.
                    window.Caption = value;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
            }
        }

        /// <summary>
        /// Gets the file name shown in the caption of the window.
        /// </summary>
        public string FileName
        {
            get
            {
                string fileName = null;

                // A null or empty caption is returned unchanged. Otherwise the text is handed to
                // StringHelper.SuffixAfter with a backslash separator, SplitMode.Last and
                // TrimMode.None.
                fileName = Caption;
                if (!string.IsNullOrEmpty(fileName))
                {
                    fileName = CalsaFen.StringHelper.SuffixAfter(fileName, "\\", CalsaFen.ObjectModel.SplitMode.Last, CalsaFen.ObjectModel.TrimMode.None);
                }
                return fileName;
            }
        }

        /// <summary>
        /// An object representing the document or extended window.
        /// </summary>
        public object ComObject
        {
            get
            {
                object comObject = null;
                try
                {
                    // Reads the document or tool window object behind the window; a non-fatal
                    // failure returns null after the host is told. The setter ignores the value it
                    // is given.
                    comObject = window.Object;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return comObject;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the kind of window, as a GUID string.
        /// </summary>
        public string ObjectKind
        {
            get
            {
                // Starts empty, so a failed read returns an empty string instead of the kind.
                string objectKind = "";
                try
                {
                    objectKind = window.ObjectKind;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return objectKind;
            }
        }

        #region Document properties

        /// <summary>
        /// Gets a value indicating whether the window contain a document that is not saved.
        /// </summary>
        public bool IsDocumentOpen
        {
            get
            {
                bool isOpen = false;

                // True when a document is wrapped and reports that it is not saved; a window
                // without a document gives false. IsDirty below applies the same test.
                DocumentAdapter currentDocument = CurrentDocument;
                if (currentDocument != null)
                {
                    isOpen = !currentDocument.IsSaved;
                }
                return isOpen;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current document of the window has been modified.
        /// </summary>
        public bool IsDirty()
        {
            bool isDirty = false;

            DocumentAdapter currentDocument = CurrentDocument;
            if (currentDocument != null)
            {
                isDirty = !currentDocument.IsSaved;
            }

            return isDirty;
        }

        /// <summary>
        /// Gets the text document of the window.
        /// </summary>
        public CalsaFen.ObjectModel.ICodeDocument TextDocument
        {
            get
            {
                CalsaFen.ObjectModel.ICodeDocument textDocument = null;

                // Null when the window has no document; otherwise the wrapped document's
                // TextDocumentAdapter.
                DocumentAdapter currentDocument = CurrentDocument;
                if (currentDocument != null)
                {
                    textDocument = currentDocument.TextDocumentAdapter;
                }
                return textDocument;
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Sets the bitmap displayed for the window.
        /// </summary>
        /// <param name="bitmap">The bitmap to display.</param>
        public void SetTabPicture(Bitmap bitmap)
        {
            // Converts the bitmap in the form the host's FrameworkVersion calls for and passes a
            // GDI bitmap handle from GetHbitmap to the window. Nothing happens when no window is
            // wrapped.
            Bitmap picture = null;

            if (window != null)
            {
                switch (host.FrameworkVersion)
                {
                    // VS2010DarkSpecial gets the magenta mask form of the bitmap.
                    // VS2012LightSpecial gets the transparent form, passed as an Int32 handle.
                    // Every other version gets the bitmap returned by EnsureBitmap.
                    case CalsaFen.ObjectModel.FrameworkVersion.VS2010DarkSpecial:
                        picture = BitmapTransparency.ToMagentaMask(bitmap);
                        window.SetTabPicture(picture.GetHbitmap());
                        break;
                    case CalsaFen.ObjectModel.FrameworkVersion.VS2012LightSpecial:
                        picture = BitmapTransparency.ToTransparent(bitmap);
                        window.SetTabPicture(picture.GetHbitmap().ToInt32());
                        break;
                    default:
                        picture = BitmapTransparency.EnsureBitmap(bitmap);
                        window.SetTabPicture(picture.GetHbitmap());
                        break;
                }
            }
        }

        #endregion

        #region Placement properties

        /// <summary>
        /// Gets or sets a value indicating whether the window can be dragged (and docked) until another frame is entered.
        /// </summary>
        public bool IsLinkable
        {
            // Unlike most members, Linkable and IsFloating are read and written without a try
            // block, so any exception from the window reaches the caller.
            get
            {
                return window.Linkable;
            }
            set
            {
                window.Linkable = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window is floating.
        /// </summary>
        public bool IsFloating
        {
            get
            {
                return window.IsFloating;
            }
            set
            {
                window.IsFloating = value;
            }
        }

        /// <summary>
        /// Gets the project item associated with the window.
        /// </summary>
        public CalsaFen.ObjectModel.IHierarchyNode ProjectItem
        {
            get
            {
                // Builds a new ProjectItemAdapter on every read. A window without a project item,
                // or a non-fatal failure that is reported to the host, gives null.
                ProjectItemAdapter item = null;
                EnvDTE.ProjectItem projectItem = null;

                try
                {
                    projectItem = window.ProjectItem;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                if (projectItem != null)
                {
                    item = new ProjectItemAdapter(host, projectItem, null, null, null);
                }

                return item;
            }
        }

        #endregion

        #region Window Types

        /// <summary>
        /// Gets a value indicating whether the window is a text window (HTML or text editor), false otherwise.
        /// </summary>
        public bool IsEditorWindow
        {
            get
            {
                // A window object that is a TextWindow or an HTMLWindow counts as an editor. When
                // the window has no object, the answer falls back to whether its project item is
                // editable.
                bool isEditor = false;

                CalsaFen.ObjectModel.IHierarchyNode item = null;
                object windowObject = null;

                try
                {
                    windowObject = window.Object;
                    if (windowObject != null)
                    {
                        if (windowObject is EnvDTE.TextWindow)
                        {
                            isEditor = true;
                        }
                        else if (windowObject is EnvDTE.HTMLWindow)
                        {
                            isEditor = true;
                        }
                    }
                    else
                    {
                        // Reached only when window.Object is null. A window whose object has some
                        // other type gives false without checking its project item.
                        item = ProjectItem;
                        if (item != null && item.IsEditable)
                        {
                            isEditor = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }

                return isEditor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window is a XAML window, false otherwise.
        /// </summary>
        public bool IsXaml
        {
            get
            {
                bool isXaml = false;

                string caption = null;

                try
                {
                    // Compares the trimmed caption without regard to case, so a caption of "
                    // MainPage.XAML " counts as XAML. A failure reading the caption is reported to
                    // the host and gives false.
                    caption = Caption.Trim();
                    if (caption.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
                    {
                        isXaml = true;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }

                return isXaml;
            }
        }

        internal bool IsSql
        {
            get
            {
                bool isSql = false;

                string caption = null;

                try
                {
                    // Same caption test as IsXaml but for .sql; CloseWindow uses both properties
                    // when force-closing.
                    caption = Caption.Trim();
                    if (caption.EndsWith(".sql", StringComparison.OrdinalIgnoreCase))
                    {
                        isSql = true;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }

                return isSql;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window is a HTML window, false otherwise.
        /// </summary>
        public bool IsHtml
        {
            get
            {
                bool isHtml = false;
                try
                {
                    // window.Object is read twice; a non-fatal failure in either read gives false
                    // after the host is told.
                    if (window.Object != null)
                    {
                        if (window.Object is EnvDTE.HTMLWindow)
                        {
                            isHtml = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return isHtml;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window is a source code window.
        /// </summary>
        /// <value><c>True</c> if the window is a source code window; otherwise, <c>false</c>.</value>
        public bool IsDesignerItem
        {
            get
            {
                bool result = false;

                CalsaFen.ObjectModel.IHierarchyNode item = null;

                // True only for an editor window whose project item reports IsCodeOrDesigner.
                // ProjectItem builds a new adapter for this check.
                if (IsEditorWindow)
                {
                    item = ProjectItem;
                    if (item != null)
                    {
                        if (item.IsCodeOrDesigner)
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window is a designer window.
        /// </summary>
        /// <value><c>True</c> if the window is a designer window; otherwise, <c>false</c>.</value>
        public bool HasDesignerHost
        {
            get
            {
                bool hasHost = false;
                object windowObject = null;

                try
                {
                    // The window object counts only when it is an IDesignerHost whose root
                    // component IsSupportedDesigner accepts.
                    windowObject = window.Object;
                    if (windowObject != null)
                    {
                        System.ComponentModel.Design.IDesignerHost designerHost = windowObject as System.ComponentModel.Design.IDesignerHost;
                        if (designerHost != null)
                        {
                            if (IsSupportedDesigner(designerHost))
                            {
                                hasHost = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return hasHost;
            }
        }

        #endregion

        #region Windows Types

        public bool IsPersistable
        {
            get
            {
                bool isPersistable = false;

                // Main windows are never persistable and document windows always are. Tool windows
                // are persistable only when they are neither linkable nor floating and are
                // visible; a failure while checking gives false.
                switch (Kind)
                {
                    case CalsaFen.ObjectModel.WindowKind.MainWindow:
                        break;
                    case CalsaFen.ObjectModel.WindowKind.Document:
                        isPersistable = true;
                        break;

                    default:
                        try
                        {
                            // Visible goes through WindowVisible, which reports its own failures
                            // to the host and then reads false.
                            if (!window.Linkable && !window.IsFloating && Visible)
                            {
                                isPersistable = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                            host.HandleException(ex, "");
                        }
                        break;
                }

                return isPersistable;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Activates (displays) the window.
        /// </summary>
        public void Activate()
        {
            try
            {
                // A non-fatal failure is reported to the host and the call returns normally.
                window.Activate();
            }
            catch (Exception ex)
            {
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
                host.HandleException(ex, "");
            }
        }

        /// <summary>
        /// Gets the window type.
        /// </summary>
        public CalsaFen.ObjectModel.WindowKind Kind
        {
            get
            {
                // Starts as Document, which is also the result when reading window.Type fails.
                // Every type other than main window or document maps to Tool.
                CalsaFen.ObjectModel.WindowKind kind = CalsaFen.ObjectModel.WindowKind.Document;

                try
                {
                    if (window.Type == EnvDTE.vsWindowType.vsWindowTypeMainWindow)
                    {
                        kind = CalsaFen.ObjectModel.WindowKind.MainWindow;
                    }
                    else if (window.Type == EnvDTE.vsWindowType.vsWindowTypeDocument)
                    {
                        kind = CalsaFen.ObjectModel.WindowKind.Document;
                    }
                    else
                    {
                        kind = CalsaFen.ObjectModel.WindowKind.Tool;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }

                return kind;
            }
        }

        /// <summary>
        /// Gets or sets the windows state.
        /// </summary>
        public CalsaFen.ObjectModel.WindowStateKind WindowState
        {
            get
            {
                // Starts as Normal, which a failed read or a DTE state outside the three handled
                // ones also returns.
                CalsaFen.ObjectModel.WindowStateKind state = CalsaFen.ObjectModel.WindowStateKind.Normal;

                try
                {
                    switch (window.WindowState)
                    {
                        case EnvDTE.vsWindowState.vsWindowStateNormal:
                            state = CalsaFen.ObjectModel.WindowStateKind.Normal;
                            break;
                        case EnvDTE.vsWindowState.vsWindowStateMinimize:
                            state = CalsaFen.ObjectModel.WindowStateKind.Minimized;
                            break;
                        case EnvDTE.vsWindowState.vsWindowStateMaximize:
                            state = CalsaFen.ObjectModel.WindowStateKind.Maximized;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }

                return state;
            }
            set
            {
                try
                {
                    // Values other than the three handled kinds leave the window unchanged.
                    switch (value)
                    {
                        case CalsaFen.ObjectModel.WindowStateKind.Normal:
                            window.WindowState = EnvDTE.vsWindowState.vsWindowStateNormal;
                            break;
                        case CalsaFen.ObjectModel.WindowStateKind.Minimized:
                            window.WindowState = EnvDTE.vsWindowState.vsWindowStateMinimize;
                            break;
                        case CalsaFen.ObjectModel.WindowStateKind.Maximized:
                            window.WindowState = EnvDTE.vsWindowState.vsWindowStateMaximize;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window is an Office document window.
        /// </summary>
        /// <value><c>true</c> if the window is an Office document window; otherwise, <c>false</c>.</value>
        public bool IsOfficeDocument
        {
            get
            {
                bool isOfficeDocument = false;

                object windowObject = null;
                string typeName = null;

                // Reads window.Object without a try block, so a failure reaches the caller. Visual
                // Basic's TypeName of the object decides the result, and only Workbook or
                // DocumentClass count as Office documents.
                windowObject = window.Object;
                if (windowObject != null)
                {
                    typeName = Microsoft.VisualBasic.Information.TypeName(windowObject);
                    switch (typeName)
                    {
                        case "Workbook":
                        case "DocumentClass":
                            isOfficeDocument = true;
                            break;
                    }
                }
                return isOfficeDocument;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window is visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                bool visible = false;
                // Forwards to WindowVisible in both directions, so failure handling and the
                // auto-hide handling live there.
                visible = WindowVisible;
                return visible;
            }
            set
            {
                WindowVisible = value;
            }
        }

        /// <summary>
        /// Setting visibility on a non-document window that auto-hides first turns auto-hide off.
        /// It then sets visibility again if the first assignment did not take, and turns auto-hide
        /// back on. Showing a window, but not hiding it, also activates the host.
        /// </summary>
        private bool WindowVisible
        {
            get
            {
                bool visible = false;
                try
                {
                    visible = window.Visible;
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return visible;
            }
            set
            {
                try
                {
                    // Assigned first for every window; the auto-hide handling below applies only
                    // when the window is not a document window.
                    window.Visible = value;
                    if (!(window.Type == EnvDTE.vsWindowType.vsWindowTypeDocument))
                    {
                        if (window.AutoHides)
                        {
                            window.AutoHides = false;
                            // Assigned again only when the first assignment did not take effect
                            // while auto-hide was on.
                            if (window.Visible != value)
                            {
                                window.Visible = value;
                            }
                            window.AutoHides = true;
                        }
                    }
                    // Only showing calls host.Activate; hiding does not.
                    if (value)
                    {
                        host.Activate();
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="closeOption">The close option.</param>
        public bool Close(CalsaFen.ObjectModel.CloseOption closeOption)
        {
            bool closed = true;
            // Returns false only when CloseWindow caught a non-fatal exception.
            closed = CloseWindow(closeOption);
            return closed;
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        public void Close()
        {
            // A Normal close discards unsaved changes, because CloseWindow closes with
            // vsSaveChangesNo for every option other than ForceClose.
            CloseWindow(CalsaFen.ObjectModel.CloseOption.Normal);
        }

        /// <summary>
        /// Closes the window according to the given close mode.
        /// </summary>
        public bool CloseWithPolicy(CalsaFen.ObjectModel.IHierarchyNode node, bool skipClose, CalsaFen.ObjectModel.CloseMode closeMode)
        {
            // With skipClose nothing is closed and the method returns true. KeepOpenDocuments
            // shows a window whose document is not saved and closes the others. CloseIfUnmodified
            // closes only when node is null or has no unsaved changes. ForceClose saves a document
            // that is not saved before closing it. Any failed close makes the window visible
            // again.
            bool canClose = false;
            bool closed = true;

            if (!skipClose)
            {
                switch (closeMode)
                {
                    case CalsaFen.ObjectModel.CloseMode.KeepOpenDocuments:
                        if (IsDocumentOpen)
                        {
                            Visible = true;
                        }
                        else
                        {
                            closed = Close(CalsaFen.ObjectModel.CloseOption.Normal);
                        }
                        break;
                    case CalsaFen.ObjectModel.CloseMode.CloseIfUnmodified:
                        canClose = true;
                        if (node != null)
                        {
                            // node.HasUnsavedChanges decides here rather than IsDocumentOpen. When
                            // it reports changes the window stays open and the method returns
                            // true.
                            if (node.HasUnsavedChanges())
                            {
                                canClose = false;
                            }
                        }
                        if (canClose)
                        {
                            closed = Close(CalsaFen.ObjectModel.CloseOption.Normal);
                        }
                        break;
                    case CalsaFen.ObjectModel.CloseMode.ForceClose:
                        if (!IsDocumentOpen)
                        {
                            closed = Close(CalsaFen.ObjectModel.CloseOption.Normal);
                        }
                        else
                        {
                            // ForceClose on a document that is not saved goes through
                            // CloseWindow's saving path. That path saves explicitly for .xaml and
                            // .sql captions and closes with vsSaveChangesYes for any other window.
                            closed = Close(CalsaFen.ObjectModel.CloseOption.ForceClose);
                        }
                        break;
                }
            }

            // closed turns false only when CloseWindow failed, and such a window is shown again.
            if (!closed)
            {
                Visible = true;
            }

            return closed;
        }

        /// <summary>
        /// Gets a value indicating whether the given handler wraps the same window.
        /// </summary>
        public bool IsSameWindow(CalsaFen.ObjectModel.ActionHandler other)
        {
            // Compares the two wrapped DTE windows by reference. When the other wrapper holds no
            // window, its ComObject is compared with this window's instead. A null window on this
            // side, a null handler, or a handler that is not a DteWindow gives false.
            bool isSame = false;
            object otherObject = null;

            if (window != null)
            {
                if (other != null)
                {
                    DteWindow otherWindow = other as DteWindow;
                    if (otherWindow != null)
                    {
                        otherObject = otherWindow.window;
                        if (otherObject != null)
                        {
                            if (window == otherObject)
                            {
                                isSame = true;
                            }
                        }
                        else
                        {
                            otherObject = otherWindow.ComObject;
                            if (otherObject != null)
                            {
                                if (otherObject == ComObject)
                                {
                                    isSame = true;
                                }
                            }
                        }
                    }
                }
            }

            return isSame;
        }

        /// <summary>
        /// Gets a value indicating whether something is selected in the window: an item of the Toolbox or of Solution
        /// Explorer, text of an editor, else whatever the window reports as its selection.
        /// </summary>
        public bool HasSelection
        {
            get
            {
                // A Toolbox window has a selection when its active tab has a selected item. A
                // UIHierarchy window has one when SelectedItems is a non-empty array. Any other
                // window has one when its Selection is a non-empty TextSelection or, for other
                // selection types, simply non-null. Non-fatal failures give false without telling
                // the host.
                bool hasSelection = false;

                try
                {
                    object windowObject = window.Object;
                    EnvDTE.ToolBox toolBox = windowObject as EnvDTE.ToolBox;
                    EnvDTE.UIHierarchy hierarchy = windowObject as EnvDTE.UIHierarchy;
                    if (toolBox != null)
                    {
                        EnvDTE.ToolBoxTab tab = toolBox.ActiveTab;
                        hasSelection = tab != null && tab.ToolBoxItems.SelectedItem != null;
                    }
                    else if (hierarchy != null)
                    {
                        Array items = hierarchy.SelectedItems as Array;
                        hasSelection = items != null && items.Length > 0;
                    }
                    else
                    {
                        object selection = window.Selection;
                        EnvDTE.TextSelection textSelection = selection as EnvDTE.TextSelection;
                        // Example: an editor with a caret but no selected text has an empty
                        // TextSelection, so the result is false.
                        hasSelection = textSelection != null ? !textSelection.IsEmpty : selection != null;
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return hasSelection;
            }
        }

        /// <summary>
        /// Reloads the designer the window shows: the window is closed (its changes saved) and its item opened again in
        /// the designer, which this object then wraps.
        /// </summary>
        public void Execute()
        {
            // Closes the window, saving changes, and reopens its project item in the designer
            // view. Without a project item, the document's full name captured before closing is
            // opened through the host as a DesignerHost window. When reopening returns a window,
            // this wrapper switches to it and activates it.
            EnvDTE.ProjectItem projectItem = null;
            string fileName = null;
            EnvDTE.Window reopened = null;

            if (window == null)
            {
                return;
            }

            try
            {
                // The project item and file name are read before Close so that they are still
                // available for reopening afterwards.
                projectItem = window.ProjectItem;
                if (window.Document != null)
                {
                    fileName = window.Document.FullName;
                }

                window.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes);
                // Drops the adapter of the closed document; CurrentDocument wraps the new window's
                // document on its next read.
                document = null;

                if (projectItem != null)
                {
                    reopened = projectItem.Open(EnvDTE.Constants.vsViewKindDesigner);
                }
                else if (!string.IsNullOrEmpty(fileName))
                {
                    // Only the DTE window of the wrapper the host returns is kept; that wrapper is
                    // not used afterwards.
                    DteWindow opened = host.OpenWindow(fileName, CalsaFen.Adapters.ActionKind.DesignerHost) as DteWindow;
                    if (opened != null)
                    {
                        reopened = opened.window;
                    }
                }

                // When nothing was reopened, the field keeps referring to the window that was just
                // closed.
                if (reopened != null)
                {
                    window = reopened;
                    window.Activate();
                }
            }
            catch (Exception ex)
            {
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
                host.HandleException(ex, "");
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        /// <param name="closeOption"></param>
        private bool CloseWindow(CalsaFen.ObjectModel.CloseOption closeOption)
        {
            // Closes the DTE window and reports whether that threw; only ForceClose saves. For
            // captions ending in .xaml or .sql the document is saved with Save and the window then
            // closed without saving. Any other window is closed with vsSaveChangesYes. Every other
            // option closes with vsSaveChangesNo.
            bool closed = true;

            try
            {
                if (closeOption == CalsaFen.ObjectModel.CloseOption.ForceClose)
                {
                    if (this.IsXaml || this.IsSql)
                    {
                        window.Document.Save("");
                        window.Close(EnvDTE.vsSaveChanges.vsSaveChangesNo);
                    }
                    else
                    {
                        window.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes);
                    }
                }
                else
                {
                    window.Close(EnvDTE.vsSaveChanges.vsSaveChangesNo);
                }
            }
            catch (Exception ex)
            {
                // Set before the fatal check so a non-fatal failure returns false; fatal
                // exceptions still propagate.
                closed = false;
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }
            return closed;
        }

        #region Html windows

        public CalsaFen.ObjectModel.HtmlTab HtmlActiveTab
        {
            get
            {
                // Starts as Source. That value is kept when the window is not an HTML window, when
                // reading fails, or when the current tab is neither source nor design.
                CalsaFen.ObjectModel.HtmlTab tab = CalsaFen.ObjectModel.HtmlTab.Source;
                EnvDTE.HTMLWindow htmlWindow = null;
                EnvDTE.vsHTMLTabs currentTab = EnvDTE.vsHTMLTabs.vsHTMLTabsSource;

                try
                {
                    htmlWindow = GetHtmlWindow();
                    if (htmlWindow != null)
                    {
                        currentTab = htmlWindow.CurrentTab;
                        switch (currentTab)
                        {
                            case EnvDTE.vsHTMLTabs.vsHTMLTabsSource:
                                tab = CalsaFen.ObjectModel.HtmlTab.Source;
                                break;
                            case EnvDTE.vsHTMLTabs.vsHTMLTabsDesign:
                                tab = CalsaFen.ObjectModel.HtmlTab.Design;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    host.HandleException(ex, "");
                }
                return tab;
            }
        }

        /// <summary>
        /// Returns the window object cast to HTMLWindow. It returns null when there is no window,
        /// no object, an object of another type, or a non-fatal failure, which is reported to the
        /// host.
        /// </summary>
        private EnvDTE.HTMLWindow GetHtmlWindow()
        {
            EnvDTE.HTMLWindow htmlWindow = null;

            try
            {
                if (window != null)
                {
                    if (window.Object != null)
                    {
                        if (window.Object is EnvDTE.HTMLWindow)
                        {
                            htmlWindow = (EnvDTE.HTMLWindow)window.Object;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
                host.HandleException(ex, "");
            }

            return htmlWindow;
        }

        #endregion

        #region VSX

        #region Designer windows

        /// <summary>
        /// Accepts any designer host that has a root component, except roots whose exact runtime
        /// type full name is one of the two listed. A host without a root component is not
        /// supported.
        /// </summary>
        private static bool IsSupportedDesigner(System.ComponentModel.Design.IDesignerHost designerHost)
        {
            System.ComponentModel.IComponent rootComponent;
            bool isSupported = false;

            if (designerHost != null)
            {
                rootComponent = designerHost.RootComponent;
                if (rootComponent != null)
                {
                    switch (rootComponent.GetType().FullName)
                    {
                        case "System.ServiceProcess.ServiceBase":
                        case "Microsoft.VSDesigner.DataSource.DesignDataSource":
                            break;
                        default:
                            isSupported = true;
                            break;
                    }
                }
            }

            return isSupported;
        }

        /// <summary>
        /// Returns the window object as an IDesignerHost only when HasDesignerHost accepted it.
        /// HasDesignerHost reads window.Object itself, and this method reads it once more for the
        /// cast.
        /// </summary>
        private System.ComponentModel.Design.IDesignerHost GetDesignerHost()
        {
            System.ComponentModel.Design.IDesignerHost designerHost = null;

            object windowObject = null;

            try
            {
                if (HasDesignerHost)
                {
                    if (window != null)
                    {
                        windowObject = window.Object;
                        if (windowObject != null)
                        {
                            designerHost = windowObject as System.ComponentModel.Design.IDesignerHost;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
                host.HandleException(ex, "");
            }

            return designerHost;
        }

        /// <summary>
        /// Builds a DesignSurfaceAdapter over the window's designer host, using the project item's
        /// Language and the given mode. It returns null when there is no supported designer host or
        /// no project item.
        /// </summary>
        public CalsaFen.ObjectModel.ComponentHostBase CreateDesigner(CalsaFen.ObjectModel.DesignMode designMode)
        {
            CalsaFen.ObjectModel.IHierarchyNode item;
            DesignSurfaceAdapter designer = null;
            System.ComponentModel.Design.IDesignerHost designerHost = null;

            CalsaFen.ObjectModel.AssemblyOrigin language;

            try
            {
                designerHost = GetDesignerHost();
            }
            catch (Exception ex)
            {
                if (CalsaFen.Adapters.FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
                host.HandleException(ex, "");
            }

            if (designerHost == null)
            {
                return designer;
            }

            // ProjectItem reports its own failures to the host and then gives null, which makes
            // this method return a null designer.
            item = ProjectItem;
            if (item != null)
            {
                language = item.Language;
                designer = new DesignSurfaceAdapter(host, item, designerHost, language, designMode);
            }

            return designer;
        }

        #endregion

        #endregion



        #endregion

        /// <summary>
        /// Only drops the reference to the DTE window. The window is not closed, and the cached
        /// document adapter is kept.
        /// </summary>
        public void Dispose()
        {
            window = null;
        }
    }
}
