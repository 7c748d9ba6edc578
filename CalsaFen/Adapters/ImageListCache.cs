/*
 * Supplies image lists for UI object kinds and member kinds, each list matched to the current
 * theme and display scale. Each request picks one of three styles from the host's dark-mode flags.
 * The host's Dpi or HighDpi then chooses a small or large source list from one of seven lazily
 * created resource forms. The chosen images go into a new list sized through the host's
 * ScaleByDpi. These scaled lists are cached in one dictionary per kind family and style, so each
 * pair is built once; kinds with no source list return null and are not cached. Dispose releases
 * the cached lists and the resource forms.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The lists this class returns are owned by its caches and disposed in Dispose, so callers
    /// should use them without disposing them.
    /// </summary>
    internal class ImageListCache : CalsaFen.ObjectModel.ImageListManager, IDisposable
    {
        /// <summary>
        /// Provides the dark-mode flags, the Dpi and HighDpi values that choose the source size,
        /// and ScaleByDpi for the final image size.
        /// </summary>
        private readonly IHost _host;

        /// <summary>
        /// Each form is null until its property below first reads it, and Dispose sets it back to
        /// null; the lists inside are the unscaled sources.
        /// </summary>
        private ImageResourcesForm _generalImages;
        private ImageResourcesForm2 _standardSmallImages;
        private ImageResourceForm _themedSmallImages;
        private ImageResourcesForm3 _highContrastSmallImages;
        private ImageResourcesForm4 _standardLargeImages;
        private ImageResourcesForm5 _themedLargeImages;
        private ImageResourcesForm6 _highContrastLargeImages;

        /// <summary>
        /// Light, Normal and Dark hold the Standard, Themed and HighContrast styles. The class
        /// dictionaries hold lists scaled to the small size and the member dictionaries lists
        /// scaled to the large size.
        /// </summary>
        private readonly Dictionary<eObject, ImageList> _classLightImageLists = new Dictionary<eObject, ImageList>();
        private readonly Dictionary<eObject, ImageList> _classNormalImageLists = new Dictionary<eObject, ImageList>();
        private readonly Dictionary<eObject, ImageList> _classDarkImageLists = new Dictionary<eObject, ImageList>();
        private readonly Dictionary<eMember, ImageList> _memberLightImageLists = new Dictionary<eMember, ImageList>();
        private readonly Dictionary<eMember, ImageList> _memberNormalImageLists = new Dictionary<eMember, ImageList>();
        private readonly Dictionary<eMember, ImageList> _memberDarkImageLists = new Dictionary<eMember, ImageList>();

        internal ImageListCache(IHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Looks in the dictionary for the current style. On a miss it builds the list, scales it
        /// to the small size and stores it. Example: the first General request in a light theme
        /// resolves to Standard, misses, and scales GeneralImages' list to ScaleByDpi(16) square
        /// before storing it in _classLightImageLists; a second request returns that same instance.
        /// </summary>
        public ImageList GetObjectImageList(eObject oClass, PropertyLookupOptions theme = PropertyLookupOptions.System)
        {
            ImageList result = null;
            // The style is worked out on every call, so a theme change takes effect at once by
            // switching dictionaries; lists cached under the earlier style stay until Dispose.
            ImageStyle strength = GetStrength(theme);
            switch (strength)
            {
                case ImageStyle.Standard:
                    // TryGetValue leaves result null on a miss, which sends control into the build
                    // step below.
                    _classLightImageLists.TryGetValue(oClass, out result);
                    break;
                case ImageStyle.Themed:
                    _classNormalImageLists.TryGetValue(oClass, out result);
                    break;
                case ImageStyle.HighContrast:
                    _classDarkImageLists.TryGetValue(oClass, out result);
                    break;
            }

            // A null from the builder (a kind with no case) is returned uncached, so it is looked
            // up again on every call. Add runs only after a miss, so it never meets a duplicate
            // key.
            if (result == null)
            {
                result = GetClassImageLists(oClass, strength);
                if (result != null)
                {
                    // Only the scaled copy is cached; the source list stays with its resource
                    // form, so ClearCache disposes copies and the forms dispose their own lists.
                    result = Scale(result, IconSize.Small);
                    switch (strength)
                    {
                        case ImageStyle.Standard:
                            _classLightImageLists.Add(oClass, result);
                            break;
                        case ImageStyle.Themed:
                            _classNormalImageLists.Add(oClass, result);
                            break;
                        case ImageStyle.HighContrast:
                            _classDarkImageLists.Add(oClass, result);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Works like GetObjectImageList, but for member kinds, with ChooseHighSize picking the
        /// source and a large size of ScaleByDpi(32) for the result.
        /// </summary>
        public ImageList GetParentImageList(eMember member, PropertyLookupOptions theme = PropertyLookupOptions.System)
        {
            ImageList result = null;
            ImageStyle strength = GetStrength(theme);
            switch (strength)
            {
                case ImageStyle.Standard:
                    _memberLightImageLists.TryGetValue(member, out result);
                    break;
                case ImageStyle.Themed:
                    _memberNormalImageLists.TryGetValue(member, out result);
                    break;
                case ImageStyle.HighContrast:
                    _memberDarkImageLists.TryGetValue(member, out result);
                    break;
            }

            if (result == null)
            {
                result = GetMemberImageLists(member, strength);
                if (result != null)
                {
                    result = Scale(result, IconSize.Large);
                    switch (strength)
                    {
                        case ImageStyle.Standard:
                            _memberLightImageLists.Add(member, result);
                            break;
                        case ImageStyle.Themed:
                            _memberNormalImageLists.Add(member, result);
                            break;
                        case ImageStyle.HighContrast:
                            _memberDarkImageLists.Add(member, result);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the image at the position given by node's numeric value in the Feature member
        /// list. For example, a value of 2 gives the third image. The value must be below the
        /// list's image count; a null list gives null.
        /// </summary>
        public Image GetParentImage(eNode node, PropertyLookupOptions theme = PropertyLookupOptions.System)
        {
            Image result = null;
            ImageList images = GetParentImageList(eMember.Feature, theme);
            if (images != null)
            {
                result = images.Images[(int)node];
            }
            return result;
        }

        /// <summary>
        /// Same lookup by position, using the ExplanationPanel member list indexed by icon's
        /// numeric value.
        /// </summary>
        public Image GetParentImageByIndex(eIcon icon, PropertyLookupOptions theme = PropertyLookupOptions.System)
        {
            Image result = null;
            ImageList images = GetParentImageList(eMember.ExplanationPanel, theme);
            if (images != null)
            {
                result = images.Images[(int)icon];
            }
            return result;
        }

        /// <summary>
        /// Routes each object kind to its builder. A kind not listed here yields null, which the
        /// caller returns without caching.
        /// </summary>
        private ImageList GetClassImageLists(eObject cls, ImageStyle style)
        {
            ImageList result = null;
            switch (cls)
            {
                case eObject.General:
                    result = GetGeneralClassImageList(style);
                    break;
                case eObject.Toolbar:
                    result = GetToolbarClassImageList(style);
                    break;
                case eObject.Feature:
                    result = GetFeatureClassImageList(style);
                    break;
                case eObject.FavoriteSolutions:
                    result = GetFavoriteSolutionsClassImageList(style);
                    break;
                case eObject.FavoriteCodeElements:
                    result = GetFavoriteCodeElementsClassImageList(style);
                    break;
                case eObject.TabIndexAssistant:
                    result = GetTabIndexAssistantClassImageList(style);
                    break;
                case eObject.ControlExplorer:
                    result = GetControlExplorerClassImageList(style);
                    break;
                case eObject.ControlNameAssistant:
                    result = GetControlNameAssistantClassImageList(style);
                    break;
                case eObject.MoveableItems:
                    result = GetMoveableItemsClassImageList(style);
                    break;
                case eObject.CollectionEditor:
                    result = GetCollectionEditorClassImageList(style);
                    break;
                case eObject.ResultWindow:
                    result = GetResultWindowClassImageList(style);
                    break;
                case eObject.TristateTreeView:
                    result = GetTristateTreeViewClassImageList(style);
                    break;
                case eObject.CodeLibrary:
                    result = GetCodeLibraryClassImageList(style);
                    break;
                case eObject.ColorSelector:
                    result = GetColorSelectorClassImageList(style);
                    break;
                case eObject.TaskList:
                    result = GetTaskListClassImageList(style);
                    break;
                case eObject.CodeExplorer:
                    result = GetCodeExplorerClassImageList(style);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only three member kinds have lists; any other member yields null.
        /// </summary>
        private ImageList GetMemberImageLists(eMember member, ImageStyle style)
        {
            ImageList result = null;
            switch (member)
            {
                case eMember.Feature:
                    result = GetFeatureMemberImageList(style);
                    break;
                case eMember.ExplanationPanel:
                    result = GetExplanationPanelMemberImageList(style);
                    break;
                case eMember.MessageBoxAssistant:
                    result = GetMessageBoxAssistantMemberImageList(style);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Makes a new list of square images whose edge is ScaleByDpi(16) for Small or
        /// ScaleByDpi(32) for Large, with the source's transparency colour and colour depth. For
        /// example, if ScaleByDpi(16) returns 24, a small list is 24×24. A null source gives null.
        /// </summary>
        private ImageList Scale(ImageList source, IconSize size)
        {
            ImageList result = null;
            if (source != null)
            {
                try
                {
                    result = new ImageList();
                    result.ImageSize = new Size(_host.ScaleByDpi(size == IconSize.Small ? 16 : 32), _host.ScaleByDpi(size == IconSize.Small ? 16 : 32));
                    result.TransparentColor = source.TransparentColor;
                    result.ColorDepth = source.ColorDepth;
                    foreach (Image image in source.Images)
                    {
                        // Every image is added under an empty key, so entries can only be found by
                        // position, and the order matches the source list.
                        result.Images.Add("", image);
                    }
                }
                catch
                {
                    // If anything fails midway, the half-built list is disposed before the
                    // original exception is rethrown, so no partly filled list is left behind.
                    result?.Dispose();
                    throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the form on first access. Each later access, until Dispose, returns that
        /// instance; after Dispose the next access creates a new one.
        /// </summary>
        private ImageResourcesForm GeneralImages
        {
            get
            {
                if (_generalImages == null)
                {
                    _generalImages = new ImageResourcesForm();
                }
                return _generalImages;
            }
        }

        private ImageResourcesForm2 StandardSmallImages
        {
            get
            {
                if (_standardSmallImages == null)
                {
                    _standardSmallImages = new ImageResourcesForm2();
                }
                return _standardSmallImages;
            }
        }

        private ImageResourceForm ThemedSmallImages
        {
            get
            {
                if (_themedSmallImages == null)
                {
                    _themedSmallImages = new ImageResourceForm();
                }
                return _themedSmallImages;
            }
        }

        private ImageResourcesForm3 HighContrastSmallImages
        {
            get
            {
                if (_highContrastSmallImages == null)
                {
                    _highContrastSmallImages = new ImageResourcesForm3();
                }
                return _highContrastSmallImages;
            }
        }

        private ImageResourcesForm4 StandardLargeImages
        {
            get
            {
                if (_standardLargeImages == null)
                {
                    _standardLargeImages = new ImageResourcesForm4();
                }
                return _standardLargeImages;
            }
        }

        private ImageResourcesForm5 ThemedLargeImages
        {
            get
            {
                if (_themedLargeImages == null)
                {
                    _themedLargeImages = new ImageResourcesForm5();
                }
                return _themedLargeImages;
            }
        }

        private ImageResourcesForm6 HighContrastLargeImages
        {
            get
            {
                if (_highContrastLargeImages == null)
                {
                    _highContrastLargeImages = new ImageResourcesForm6();
                }
                return _highContrastLargeImages;
            }
        }

        /// <summary>
        /// Host Dpi below 32 selects the small source; for example, 31 gives small and 32 gives
        /// large. Both arguments are read before this runs, so both resource forms behind them get
        /// created.
        /// </summary>
        private ImageList Choose(ImageList smallImageList, ImageList largeImageList)
        {
            ImageList result;
            if (_host.Dpi < 32)
            {
                result = smallImageList;
            }
            else
            {
                result = largeImageList;
            }
            return result;
        }

        /// <summary>
        /// Same choice as Choose, but on HighDpi with a threshold of 64; it is used only for member
        /// lists.
        /// </summary>
        private ImageList ChooseHighSize(ImageList smallImageList, ImageList largeImageList)
        {
            ImageList result;
            if (_host.HighDpi < 64)
            {
                result = smallImageList;
            }
            else
            {
                result = largeImageList;
            }
            return result;
        }

        /// <summary>
        /// Each per-kind builder maps the style to its small and large resource forms and lets
        /// Choose pick one. Because every case is listed, any ImageStyle value outside the three
        /// gives null.
        /// </summary>
        private ImageList GetFeatureClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.FeatureIcons, StandardLargeImages.FeatureIcons32);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.FeatureIcons, ThemedLargeImages.FeatureIconImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.FeatureIcons, HighContrastLargeImages.FeatureIconImages);
                    break;
            }
            return result;
        }

        private ImageList GetFavoriteSolutionsClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.FavoriteSolutionsIcons, StandardLargeImages.FavoriteSolutionsIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.FavoriteSolutionIcons, ThemedLargeImages.FavoriteSolutionImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.FavoriteSolutionIcons, HighContrastLargeImages.FavoriteSolutionImages);
                    break;
            }
            return result;
        }

        private ImageList GetFavoriteCodeElementsClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.FavoriteCodeElementsIcons, StandardLargeImages.FavoriteCodeElementsIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.FavoriteCodeElementIcons, ThemedLargeImages.FavoriteCodeElementImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.FavoriteCodeElementIcons, HighContrastLargeImages.FavoriteCodeElementImages);
                    break;
            }
            return result;
        }

        private ImageList GetTabIndexAssistantClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.TabIndexAssistantIcons, StandardLargeImages.TabIndexAssistantIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.TabIndexAssistantIcons, ThemedLargeImages.TabIndexAssistantImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.TabIndexAssistantIcons, HighContrastLargeImages.TabIndexAssistantImages);
                    break;
            }
            return result;
        }

        private ImageList GetControlExplorerClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.ControlExplorerIcons, StandardLargeImages.ControlExplorerIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.ControlExplorerIcons, ThemedLargeImages.ControlExplorerImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.ControlExplorerIcons, HighContrastLargeImages.ControlExplorerImages);
                    break;
            }
            return result;
        }

        private ImageList GetControlNameAssistantClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.ControlNameAssistantIcons, StandardLargeImages.ControlNameAssistantIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.ControlNameAssistantIcons, ThemedLargeImages.ControlNameAssistantImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.ControlNameAssistantIcons, HighContrastLargeImages.ControlNameAssistantImages);
                    break;
            }
            return result;
        }

        private ImageList GetMoveableItemsClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    // The source member names differ between the style forms, so each style's pair
                    // must be matched by hand when adding a kind.
                    result = Choose(StandardSmallImages.MoveableItemsIcons, StandardLargeImages.MoveableItemsListViewIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.MoveItemIcons, ThemedLargeImages.MoveableItemsImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.MoveableItemsImages, HighContrastLargeImages.MoveableItemsImages);
                    break;
            }
            return result;
        }

        private ImageList GetCollectionEditorClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.CollectionEditorIcons, StandardLargeImages.CollectionEditorIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.CollectionEditorIcons, ThemedLargeImages.CollectionEditorImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.CollectionEditorIcons, HighContrastLargeImages.CollectionEditorImages);
                    break;
            }
            return result;
        }

        private ImageList GetResultWindowClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.ResultWindowIcons, StandardLargeImages.ResultWindowIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.ResultWindowIcons, ThemedLargeImages.ResultWindowImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.ResultWindowIcons, HighContrastLargeImages.ResultWindowImages);
                    break;
            }
            return result;
        }

        private ImageList GetTristateTreeViewClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.TreeViewStateIcons, StandardLargeImages.TristateTreeViewIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.TristateTreeViewIcons, ThemedLargeImages.TristateTreeViewImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.TristateTreeIcons, HighContrastLargeImages.TristateTreeViewImages);
                    break;
            }
            return result;
        }

        private ImageList GetCodeLibraryClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.CodeLibraryIcons, StandardLargeImages.CodeLibraryIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.CodeLibraryIcons, ThemedLargeImages.CodeLibraryImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.CodeLibraryIcons, HighContrastLargeImages.CodeLibraryImages);
                    break;
            }
            return result;
        }

        private ImageList GetColorSelectorClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.ColorSelectorIcons, StandardLargeImages.ColorSelectorIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.ColorSelectorIcons, ThemedLargeImages.ColorSelectorImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.ColorSelectorIcons, HighContrastLargeImages.ColorSelectorImages);
                    break;
            }
            return result;
        }

        private ImageList GetTaskListClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.TaskListIcons, StandardLargeImages.TaskListIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.TaskListIcons, ThemedLargeImages.TaskListImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.TaskListIcons, HighContrastLargeImages.TaskListImages);
                    break;
            }
            return result;
        }

        private ImageList GetCodeExplorerClassImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = Choose(StandardSmallImages.CodeExplorerIcons, StandardLargeImages.CodeExplorerIcons);
                    break;
                case ImageStyle.Themed:
                    result = Choose(ThemedSmallImages.CodeExplorerIcons, ThemedLargeImages.CodeExplorerImages);
                    break;
                case ImageStyle.HighContrast:
                    result = Choose(HighContrastSmallImages.CodeExplorerIcons, HighContrastLargeImages.CodeExplorerImages);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Both arguments are the same large list, so HighDpi does not change the result here. The
        /// Feature class list uses this same list as its large choice.
        /// </summary>
        private ImageList GetFeatureMemberImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = ChooseHighSize(StandardLargeImages.FeatureIcons32, StandardLargeImages.FeatureIcons32);
                    break;
                case ImageStyle.Themed:
                    result = ChooseHighSize(ThemedLargeImages.FeatureIconImages, ThemedLargeImages.FeatureIconImages);
                    break;
                case ImageStyle.HighContrast:
                    result = ChooseHighSize(HighContrastLargeImages.FeatureIconImages, HighContrastLargeImages.FeatureIconImages);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Member builders use ChooseHighSize, so these lists follow HighDpi instead of Dpi.
        /// </summary>
        private ImageList GetExplanationPanelMemberImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = ChooseHighSize(StandardSmallImages.ExplanationPanelIcons, StandardLargeImages.ExplanationPanelIcons);
                    break;
                case ImageStyle.Themed:
                    result = ChooseHighSize(ThemedSmallImages.ExplanationPanelIcons, ThemedLargeImages.ExplanationPanelImages);
                    break;
                case ImageStyle.HighContrast:
                    result = ChooseHighSize(HighContrastSmallImages.ExplanationPanelIcons, HighContrastLargeImages.ExplanationPanelImages);
                    break;
            }
            return result;
        }

        private ImageList GetMessageBoxAssistantMemberImageList(ImageStyle style)
        {
            ImageList result = null;
            switch (style)
            {
                case ImageStyle.Standard:
                    result = ChooseHighSize(StandardSmallImages.MessageBoxAssistantIcons, StandardLargeImages.MessageBoxAssistantIcons);
                    break;
                case ImageStyle.Themed:
                    result = ChooseHighSize(ThemedSmallImages.MessageBoxIcons, ThemedLargeImages.MessageBoxAssistantImages);
                    break;
                case ImageStyle.HighContrast:
                    result = ChooseHighSize(HighContrastSmallImages.MessageBoxIcons, HighContrastLargeImages.MessageBoxAssistantImages);
                    break;
            }
            return result;
        }

        /// <summary>
        /// The theme-aware dark check comes first and wins, giving HighContrast even when
        /// IsDarkMode is also true. Only when it is false does IsDarkMode pick Themed; theme is
        /// passed only to the first check.
        /// </summary>
        private ImageStyle GetStrength(PropertyLookupOptions theme)
        {
            ImageStyle result;
            if (_host.IsVisualStudioDarkMode(theme))
            {
                result = ImageStyle.HighContrast;
            }
            else
            {
                if (_host.IsDarkMode)
                {
                    result = ImageStyle.Themed;
                }
                else
                {
                    result = ImageStyle.Standard;
                }
            }
            return result;
        }

        /// <summary>
        /// Disposes every cached list, then empties the dictionary so no disposed list can be
        /// returned later. There is one overload per key type.
        /// </summary>
        private static void ClearCache(Dictionary<eObject, ImageList> dictionary)
        {
            foreach (ImageList imageList in dictionary.Values)
            {
                imageList.Dispose();
            }
            dictionary.Clear();
        }

        private static void ClearCache(Dictionary<eMember, ImageList> dictionary)
        {
            foreach (ImageList imageList in dictionary.Values)
            {
                imageList.Dispose();
            }
            dictionary.Clear();
        }

        /// <summary>
        /// Clears all six caches before disposing the forms. Because every field is nulled and
        /// every dictionary emptied, a later request rebuilds from new forms instead of failing.
        /// </summary>
        public void Dispose()
        {
            ClearCache(_classLightImageLists);
            ClearCache(_classNormalImageLists);
            ClearCache(_classDarkImageLists);
            ClearCache(_memberLightImageLists);
            ClearCache(_memberNormalImageLists);
            ClearCache(_memberDarkImageLists);
            _generalImages?.Dispose();
            _generalImages = null;
            _standardSmallImages?.Dispose();
            _standardSmallImages = null;
            _themedSmallImages?.Dispose();
            _themedSmallImages = null;
            _highContrastSmallImages?.Dispose();
            _highContrastSmallImages = null;
            _standardLargeImages?.Dispose();
            _standardLargeImages = null;
            _themedLargeImages?.Dispose();
            _themedLargeImages = null;
            _highContrastLargeImages?.Dispose();
            _highContrastLargeImages = null;
        }

        /// <summary>
        /// The style is not consulted, so the three cached entries for General are separate scaled
        /// copies of the same source.
        /// </summary>
        private ImageList GetGeneralClassImageList(ImageStyle style)
        {
            ImageList result = Choose(GeneralImages.generalIconsSmall, GeneralImages.generalIconsLarge);
            return result;
        }

        /// <summary>
        /// The standard forms are used for every style, so toolbar images do not change with the
        /// theme.
        /// </summary>
        private ImageList GetToolbarClassImageList(ImageStyle style)
        {
            ImageList result = Choose(StandardSmallImages.ToolbarButtonsAndMenusIcons, StandardLargeImages.ToolbarButtonsAndMenusIcons);
            return result;
        }

        /// <summary>
        /// Chooses the base edge in Scale: 16 for Small, 32 for Large.
        /// </summary>
        private enum IconSize
        {
            Small,
            Large
        }

        /// <summary>
        /// Result of GetStrength; it chooses both the cache dictionary and the set of resource
        /// forms.
        /// </summary>
        private enum ImageStyle
        {
            Standard,
            Themed,
            HighContrast
        }
    }
};
