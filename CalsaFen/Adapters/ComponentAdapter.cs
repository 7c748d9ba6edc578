/*
 * Wraps one designer object, a control or a plain component, and exposes its name, text, tab
 * order, geometry, access modifier, icon and child items to the rest of the package. Reads and
 * writes go through the TypeDescriptor property descriptors that FindProperty locates. Writes are
 * wrapped in IComponentChangeService notifications when the component is sited, so the designer
 * records each change. CollectItems walks the control tree and type-specific nested collections
 * recursively; it sorts each sibling level, assigns depth, sibling order and index paths, and
 * fills either one flat list or per-item Children lists. The parent adapter, the type info and
 * several writability flags are computed on first use and cached for the adapter's lifetime.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Equality rests on reference identity of the wrapped object, so separately created adapters
    /// for the same control compare equal. Dispose only drops that reference. Methods that cast
    /// _Parent to DesignSurfaceAdapter require the host to be of that type; otherwise the cast
    /// throws InvalidCastException.
    /// </summary>
    internal class ComponentAdapter : ComponentItem, IDisposable, IEquatable<ComponentItem>
    {
        #region Constants

        /// <summary>
        /// Property names used in descriptor lookups. FindProperty matches them against each
        /// descriptor's Name first and its DisplayName second.
        /// </summary>
        private const string PROPERTY_NAME = "Name";
        private const string PROPERTY_ID = "ID";
        private const string PROPERTY_TAB_INDEX = "TabIndex";
        private const string PROPERTY_MODIFIERS = "Modifiers";
        private const string PROPERTY_LOCALIZABLE = "Localizable";
        private const string PROPERTY_TAG = "Tag";

        /// <summary>
        /// Fixed positions in the tree's image list, used when no class bitmap can be found.
        /// GetImageIndex treats 0 as "no icon resolved yet", so each fallback step runs only while
        /// the result is still 0.
        /// </summary>
        private const int IMAGE_INDEX_FORM = 106;
        private const int IMAGE_INDEX_TAB_PAGE = 36;
        private const int IMAGE_INDEX_CONTROL = 35;
        private const int IMAGE_INDEX_COMPONENT = 33;

        #endregion

        #region Fields

        /// <summary>
        /// Host services used here: message boxes, localized format strings, options such as
        /// HierarchicalTabOrder and ErrorMode, the toolbox pane, and sub-property resolution.
        /// </summary>
        private readonly PackageHost _DesignerAdapter;
        /// <summary>
        /// Surface that owns the component. GetDesigner, TryRename, CollectItems and
        /// HasControlDesigner cast it to DesignSurfaceAdapter. RootNode and SelectionMode are also
        /// read from it.
        /// </summary>
        private readonly ComponentHostBase _Parent;
        /// <summary>
        /// The wrapped object. Dispose sets it to null, after which most members fall back to their
        /// empty defaults: false, 0, "" or null.
        /// </summary>
        private object _Component;
        /// <summary>
        /// Comma-joined tab indexes written by CollectItems; it is never computed on its own.
        /// </summary>
        private string _IndexPath;
        private List<ComponentItem> _Children;
        private int _Depth;
        /// <summary>
        /// Either supplied by the creator or resolved by GetParent on first read of Parent.
        /// </summary>
        private ComponentItem _cachedParent;
        /// <summary>
        /// For these nullable flags, null means "not computed yet". The first read stores the
        /// answer, and it is never reset even if the component's descriptors change later.
        /// </summary>
        private bool? _IsNamed;
        private bool? _IsTabParent;
        private bool? _CanWriteTabIndex;
        /// <summary>
        /// Snapshot of TabIndex taken by CollectItems at collection time. It is not refreshed when
        /// TabIndex changes afterwards.
        /// </summary>
        private int _CachedTabIndex;
        private ElementBase _cachedTypeInfo;
        private bool? _TabIndexIsBrowsable;
        /// <summary>
        /// -1 means no sibling order has been assigned. CollectItems writes a value only in
        /// TabIndexComputed mode, and writes -1 again for items that are not tab parents.
        /// </summary>
        private int _SiblingOrder = -1;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores references only; no descriptor or designer lookups happen until a member needs
        /// them. A null cachedParent leaves Parent to resolve the parent lazily.
        /// </summary>
        public ComponentAdapter(PackageHost designerAdapter, object component, ComponentHostBase parent, ComponentItem cachedParent)
        {
            this._DesignerAdapter = designerAdapter;
            this._Component = component;
            this._Parent = parent;
            this._cachedParent = cachedParent;
        }

        #endregion

        #region Methods

        #region ToString

        /// <summary>
        /// Shows the component name, which is empty for a null component or when the name lookup
        /// fails.
        /// </summary>
        public override string ToString()
        {
            string v;

            v = this.GetComponentName();
            return v;
        }

        #endregion

        #region Parent

        public ComponentItem Parent
        {
            get
            {
                // Only a non-null result stays cached. For a root component, a non-control or an
                // unnamed parent, GetParent returns null and runs again on every read.
                if ((this._cachedParent == null))
                {
                    this._cachedParent = this.GetParent();
                }
                return this._cachedParent;
            }
        }

        #endregion

        #region TypeInfo

        public ElementBase TypeInfo
        {
            get
            {
                // Built once from the runtime type. This needs a non-null component, because
                // CreateTypeInfo calls GetType on it.
                if ((this._cachedTypeInfo == null))
                {
                    this._cachedTypeInfo = this.CreateTypeInfo();
                }
                return this._cachedTypeInfo;
            }
        }

        #endregion

        #region Component

        public object Component
        {
            get
            {
                return this._Component;
            }
        }

        #endregion

        #region TryRename

        /// <summary>
        /// Renames the component after rejecting empty names and names already used by another
        /// component on the surface. It returns false, with a message when requested, if the rename
        /// cannot happen; SetName does the actual assignment.
        /// </summary>
        public bool TryRename(string newName, ErrorDisplayMode errorDisplayMode)
        {
            bool v;
            DesignSurfaceAdapter designSurface;
            List<ComponentItem> components;
            ComponentItem existing;
            bool canRename;
            string name;

            v = false;
            // Without a host or a component, the method returns false silently, even in
            // DisplayOnError mode.
            if ((this._Parent != null))
            {
                if ((this._Component != null))
                {
                    if ((string.IsNullOrEmpty(newName)))
                    {
                        if ((errorDisplayMode == ErrorDisplayMode.DisplayOnError))
                        {
                            name = this.GetComponentName();
                            // An empty or null new name is reported with the generic
                            // assignment-failed message; the value part of that message is empty.
                            this._DesignerAdapter.ShowMessage(this._DesignerAdapter.GetFormattedString("MsgPropertyValueAssignationFailed", new string[] { newName, PROPERTY_NAME, name }), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    else
                    {
                        // The host must be a DesignSurfaceAdapter; its Components list is the set
                        // searched for clashes.
                        designSurface = (DesignSurfaceAdapter)this._Parent;
                        components = designSurface.Components;
                        if ((components != null))
                        {
                            canRename = false;
                            existing = null;
                            // When the package's assembly origins include WebSite, no duplicate
                            // search is made here. existing stays null and the rename goes ahead.
                            if ((!this._DesignerAdapter.AssemblyOrigins.Contains(AssemblyOrigin.WebSite)))
                            {
                                // Names are compared with ordinal string equality, so "Button1"
                                // and "button1" do not clash here.
                                existing = components.Find(item => item.GetComponentName() == newName);
                            }

                            if ((existing == null))
                            {
                                canRename = true;
                            }
                            else if (((IEquatable<ComponentItem>)existing).Equals(this))
                            {
                                canRename = true;
                            }
                            else
                            {
                                // The duplicate-name message is shown whatever errorDisplayMode
                                // says, and v stays false.
                                this._DesignerAdapter.ShowMessage(this._DesignerAdapter.GetFormattedString("MsgControlNameDuplicated", new string[] { newName }), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            }

                            if ((canRename))
                            {
                                // SetName chooses the naming route for the surface kind, reports
                                // its own failure, and its result becomes the return value.
                                v = this.SetName(newName, errorDisplayMode);
                            }
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region DisplayErrorSetPropertyValue

        /// <summary>
        /// Formats the standard assignment-failed message from value, property and component name.
        /// A null value shows as empty text, and any exception detail is appended after a blank
        /// line.
        /// </summary>
        private void DisplayErrorSetPropertyValue(string componentName, string propertyName, object newValue, string errorMessage)
        {
            string valueText;
            string msg;

            // Null values render as empty text instead of throwing from ToString.
            if ((newValue == null))
            {
                valueText = "";
            }
            else
            {
                valueText = newValue.ToString();
            }
            msg = this._DesignerAdapter.GetFormattedString("MsgPropertyValueAssignationFailed", new string[] { valueText, propertyName, componentName });
            if ((!string.IsNullOrEmpty(errorMessage)))
            {
                msg = msg + "\r\n\r\n" + errorMessage;
            }
            this._DesignerAdapter.ShowMessage(msg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        #endregion

        #region IsNamed

        /// <summary>
        /// Reports whether the component's naming property (ID for web controls, Name otherwise) is
        /// writable. The answer is cached after the first call.
        /// </summary>
        public bool IsNamed()
        {
            bool v;
            string propertyName;

            if ((!this._IsNamed.HasValue))
            {
                propertyName = this.GetNamePropertyName();
                if ((!string.IsNullOrEmpty(propertyName)))
                {
                    this._IsNamed = this.IsWritableProperty(propertyName);
                }
            }
            v = this._IsNamed.Value;
            return v;
        }

        #endregion

        #region CanWriteTabIndex

        /// <summary>
        /// True only when a TabIndex descriptor exists and is not read-only; the answer is cached
        /// for the adapter's lifetime.
        /// </summary>
        public bool CanWriteTabIndex
        {
            get
            {
                bool v;

                if ((!this._CanWriteTabIndex.HasValue))
                {
                    this._CanWriteTabIndex = this.IsWritableProperty(PROPERTY_TAB_INDEX);
                }
                v = this._CanWriteTabIndex.Value;
                return v;
            }
        }

        #endregion

        #region IsTabParent

        /// <summary>
        /// Cached result of ComputeIsTabParent: named components with a browsable TabIndex, or
        /// non-root components with a ParentControlDesigner.
        /// </summary>
        public bool IsTabParent
        {
            get
            {
                bool v;

                if ((!this._IsTabParent.HasValue))
                {
                    this._IsTabParent = this.ComputeIsTabParent();
                }
                v = this._IsTabParent.Value;
                return v;
            }
        }

        #endregion

        #region CanEditText

        /// <summary>
        /// True when the text property (HeaderText for grid columns, Text otherwise) is both
        /// browsable and writable.
        /// </summary>
        public bool CanEditText()
        {
            string name;
            bool v;

            name = this.GetTextPropertyName();
            v = this.IsEditableProperty(name);
            return v;
        }

        #endregion

        #region IsEditableProperty

        /// <summary>
        /// Requires a component and a descriptor that is both browsable and writable. A missing
        /// descriptor makes both checks false.
        /// </summary>
        private bool IsEditableProperty(string name)
        {
            bool v;

            v = false;
            if ((this._Component != null))
            {
                if ((this.IsBrowsableProperty(name)))
                {
                    if ((this.IsWritableProperty(name)))
                    {
                        v = true;
                    }
                }
            }
            return v;
        }

        #endregion

        #region SetTextProperty

        /// <summary>
        /// Writes new text through SetProperty, using the invariant culture for conversion. When
        /// the text property is not editable it returns false without showing any message, even in
        /// DisplayOnError mode.
        /// </summary>
        public bool SetTextProperty(string newValue, ErrorDisplayMode errorDisplayMode)
        {
            string name;
            bool v;

            v = false;
            name = this.GetTextPropertyName();
            if ((this.IsEditableProperty(name)))
            {
                v = this.SetProperty(name, newValue, CultureInfo.InvariantCulture, errorDisplayMode);
            }
            return v;
        }

        #endregion

        #region SiblingOrder

        /// <summary>
        /// Order among tab-parent siblings set by CollectItems. It is -1 when the item is not a tab
        /// parent or the sort mode was not TabIndexComputed.
        /// </summary>
        public int SiblingOrder
        {
            get
            {
                return this._SiblingOrder;
            }
            set
            {
                this._SiblingOrder = value;
            }
        }

        #endregion

        #region CachedTabIndex

        /// <summary>
        /// TabIndex value captured by CollectItems. Read it only after a collection pass, otherwise
        /// it stays 0.
        /// </summary>
        public int CachedTabIndex
        {
            get
            {
                return this._CachedTabIndex;
            }
            set
            {
                this._CachedTabIndex = value;
            }
        }

        #endregion

        #region IndexPath

        /// <summary>
        /// In hierarchical mode this holds the chain of tab indexes from the top level, e.g.
        /// "0,2,1". In flat mode it is the item's own tab index alone, e.g. "1".
        /// </summary>
        public string IndexPath
        {
            get
            {
                return this._IndexPath;
            }
            set
            {
                this._IndexPath = value;
            }
        }

        #endregion

        #region AssemblyName

        /// <summary>
        /// Full display name of the assembly that defines the component's runtime type; this
        /// requires a non-null component.
        /// </summary>
        public string AssemblyName
        {
            get
            {
                string v;

                v = this.GetAssemblyName();
                return v;
            }
        }

        #endregion

        #region TypeFullName

        public string TypeFullName
        {
            get
            {
                string v;

                v = this.GetTypeFullName();
                return v;
            }
        }

        #endregion

        #region AccessKey

        /// <summary>
        /// Returns the character after the first ampersand in the component's text. For "E&amp;xit"
        /// it returns "x"; it returns "" when there is no text or no ampersand.
        /// </summary>
        public string AccessKey
        {
            get
            {
                string v;
                string text;

                text = this.GetText();
                v = GetAccessKey(text);
                return v;
            }
        }

        #endregion

        #region HasSameTypeAs

        /// <summary>
        /// Compares full type names only, so same-named types loaded from different assemblies
        /// count as the same type. A null other gives false.
        /// </summary>
        public bool HasSameTypeAs(ComponentItem other)
        {
            bool v;

            v = false;
            if ((other != null))
            {
                if ((this.TypeFullName == other.TypeFullName))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region Container

        public ComponentHostBase Container
        {
            get
            {
                return this._Parent;
            }
        }

        #endregion

        #region IsRootComponent

        /// <summary>
        /// True only when the wrapped object is the very instance held by the surface's root node;
        /// equality of values does not count.
        /// </summary>
        public bool IsRootComponent
        {
            get
            {
                bool v;
                ComponentItem root;

                v = false;
                if ((this._Parent != null))
                {
                    root = this._Parent.RootNode;
                    if ((root != null))
                    {
                        if ((this._Component != null))
                        {
                            if (ReferenceEquals(this._Component, root.Component))
                            {
                                v = true;
                            }
                        }
                    }
                }
                return v;
            }
        }

        #endregion

        #region Depth

        public int Depth
        {
            get
            {
                return this._Depth;
            }
            set
            {
                this._Depth = value;
            }
        }

        #endregion

        #region Children

        /// <summary>
        /// Created empty on first access. CollectItems adds to it only in Hierarchical child mode,
        /// for items that pass the filter.
        /// </summary>
        public List<ComponentItem> Children
        {
            get
            {
                if ((this._Children == null))
                {
                    this._Children = new List<ComponentItem>();
                }

                return this._Children;
            }
        }

        #endregion

        #region CollectItems

        /// <summary>
        /// Gathers this item's children into parentCollection and, in Recursive mode, descends into
        /// each child. It assigns depth, sibling order, cached tab index and index path on the way.
        /// maxTabOrder is passed by reference and shared by the whole walk, so flat numbering
        /// continues across levels. Nothing happens when parentCollection is null.
        /// </summary>
        public void CollectItems(List<ComponentItem> components, List<ComponentItem> display, ChildSource childSource, ItemFilterFlags filter, SortMode sortMode, ChildMode childMode, string parentIndexPath, int parentDepth, List<ComponentItem> parentCollection, ref int maxTabOrder)
        {
            List<ComponentItem> controls;
            List<ComponentItem> nestedItems;
            List<ComponentItem> itemsToSort;
            bool included;
            List<ComponentItem> targetCollection;
            RightToLeft currentRtl;
            int childDepth;
            string childIndexPath;
            string indexPath;
            int tabOrder;
            int tabIndex;
            SortMode originalSortMode;
            bool replaceControls;

            controls = null;
            nestedItems = null;
            indexPath = null;
            tabOrder = 0;
            if ((parentCollection != null))
            {
                DesignSurfaceAdapter designSurface;
                bool hierarchicalTabOrder;

                // Read once per level and passed implicitly to every sibling; it decides between
                // per-level and global numbering and between nested and flat index paths.
                hierarchicalTabOrder = this._DesignerAdapter.HierarchicalTabOrder;
                originalSortMode = sortMode;
                designSurface = (DesignSurfaceAdapter)this._Parent;
                // On the first call the lists come from the surface; the recursive calls below
                // pass them down, so they are fetched once per walk.
                if ((components == null))
                {
                    components = designSurface.Components;
                }
                if ((display == null))
                {
                    // display is the allowed set: AddChildren drops any child that is not in it.
                    display = designSurface.ExpandNestedComponents(components);
                }
                currentRtl = RightToLeft.No;
                // Only components whose designer is a ControlDesigner contribute their Controls. A
                // right-to-left parent makes the tab-order sort use right-to-left rules.
                if (this.HasControlDesigner())
                {
                    controls = this.Controls;
                    if ((this.RightToLeftMode == RightToLeft.Yes))
                    {
                        currentRtl = RightToLeft.Yes;
                    }
                }

                // Nested collections such as columns, tool strip items or layout items are added
                // unless the SkipNestedComponents flag is set.
                if (((filter & ItemFilterFlags.SkipNestedComponents) == 0))
                {
                    replaceControls = false;
                    this.GetNestedItems(ref nestedItems, ref replaceControls);
                    if ((nestedItems != null))
                    {
                        // When the nested-item helper reports replacement, the plain child
                        // controls are discarded so only the nested items represent this level.
                        if (replaceControls)
                        {
                            if ((controls != null))
                            {
                                controls.Clear();
                            }
                        }
                        // Any nested items switch this level to Default order, keeping their
                        // collection order. The recursion passes originalSortMode, so deeper
                        // levels still sort as the caller asked.
                        if ((nestedItems.Count > 0))
                        {
                            sortMode = SortMode.Default;
                        }
                    }
                }

                itemsToSort = new List<ComponentItem>();
                // Controls come first, then nested items. An item is added once, and only if it is
                // also in display.
                AddChildren(controls, itemsToSort, display);
                AddChildren(nestedItems, itemsToSort, display);

                if ((itemsToSort.Count > 0))
                {
                    this.SortControls(itemsToSort, sortMode, currentRtl);
                    if ((sortMode == SortMode.TabIndexComputed))
                    {
                        // In hierarchical mode the counter numbers siblings 0, 1, 2 within this
                        // level only.
                        if (hierarchicalTabOrder)
                        {
                            tabOrder = 0;
                        }
                    }

                    // Every item comes from WrapAll, which creates ComponentAdapter instances, so
                    // the cast in this loop holds.
                    foreach (ComponentAdapter sub in itemsToSort)
                    {
                        // An item is included when it has a non-empty name and, if TabParentsOnly
                        // is set, is a tab parent. Excluded items are still descended into below.
                        included = IsIncluded(sub, filter);
                        if (included)
                        {
                            // Included items at this level share the depth passed in; their own
                            // children get parentDepth + 1.
                            sub.Depth = parentDepth;
                            if ((sortMode == SortMode.TabIndexComputed))
                            {
                                if (sub.IsTabParent)
                                {
                                    // Hierarchical numbering restarts at 0 for each level. Flat
                                    // numbering uses the shared counter depth-first: top item A
                                    // gets 1, its children 2 and 3, and the next top item B gets
                                    // 4.
                                    if (hierarchicalTabOrder)
                                    {
                                        sub.SiblingOrder = tabOrder;
                                        tabOrder += 1;
                                    }
                                    else
                                    {
                                        maxTabOrder += 1;
                                        sub.SiblingOrder = maxTabOrder;
                                    }
                                }
                                else
                                {
                                    sub.SiblingOrder = -1;
                                }
                            }
                            // The tab index is read live from the component and cached on the item
                            // for later comparisons.
                            tabIndex = sub.GetTabIndex();
                            sub.CachedTabIndex = tabIndex;
                            // The path is built from the parent's path, so an included child of an
                            // item with path "0,2" and TabIndex 1 gets "0,2,1" in hierarchical
                            // mode.
                            indexPath = BuildIndexPath(parentIndexPath, tabIndex, hierarchicalTabOrder);
                            sub.IndexPath = indexPath;
                            parentCollection.Add(sub);
                        }

                        // Recursion runs for every child, included or not, so filtered-out or
                        // unnamed containers do not hide their descendants.
                        if ((childMode == ChildMode.Recursive))
                        {
                            targetCollection = parentCollection;
                            // In Hierarchical child mode an included item collects its descendants
                            // in its own Children list. Otherwise everything lands in the same
                            // list the caller passed.
                            if ((childSource == ChildSource.Hierarchical) & included)
                            {
                                targetCollection = sub.Children;
                            }
                            if (included)
                            {
                                childDepth = parentDepth + 1;
                                childIndexPath = indexPath;
                            }
                            else
                            {
                                // An excluded item is transparent: its children take its place at
                                // the same depth and under the same parent path.
                                childDepth = parentDepth;
                                childIndexPath = parentIndexPath;
                            }

                            // originalSortMode undoes this level's switch to Default; maxTabOrder
                            // stays shared through the ref parameter.
                            sub.CollectItems(components, display, childSource, filter, originalSortMode, ChildMode.Recursive, childIndexPath, childDepth, targetCollection, ref maxTabOrder);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a child appears in the output: it must have a non-empty component name
        /// and, when TabParentsOnly is set, must be a tab parent.
        /// </summary>
        private static bool IsIncluded(ComponentItem sub, ItemFilterFlags filter)
        {
            bool v;
            string name;

            name = sub.GetComponentName();
            v = false;
            if ((!string.IsNullOrEmpty(name)))
            {
                v = true;
                if (((filter & ItemFilterFlags.TabParentsOnly) != 0))
                {
                    if ((!sub.IsTabParent))
                    {
                        v = false;
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Builds an item's index path from its parent's path and its own tab index. Hierarchical
        /// mode with parent "1,2" and tab index 3 gives "1,2,3"; with an empty parent it gives "3";
        /// flat mode always gives just "3". Numbers use the invariant culture.
        /// </summary>
        private static string BuildIndexPath(string parentIndexPath, int tabIndex, bool hierarchicalTabOrder)
        {
            string v;

            v = tabIndex.ToString(CultureInfo.InvariantCulture);
            if (hierarchicalTabOrder)
            {
                if ((!string.IsNullOrEmpty(parentIndexPath)))
                {
                    v = "," + v;
                }
                v = parentIndexPath + v;
            }
            return v;
        }

        /// <summary>
        /// Default keeps the incoming order. Alphabetic and TabIndexComputed sort in place with
        /// their comparers; the tab-order comparer also receives the right-to-left setting. Any
        /// other value leaves the list unchanged.
        /// </summary>
        private void SortControls(List<ComponentItem> controlsToSort, SortMode ordering, RightToLeft currentRtl)
        {
            switch (ordering)
            {
                case SortMode.Default:
                    // Do not sort.
                    break;
                case SortMode.Alphabetic:
                    controlsToSort.Sort(new ComponentOrderComparer());
                    break;
                case SortMode.TabIndexComputed:
                    controlsToSort.Sort(new ControlOrderComparer(this._DesignerAdapter, currentRtl));
                    break;
            }
        }

        /// <summary>
        /// Appends each source item that the target does not already hold and that the allowed list
        /// contains. A null source adds nothing, and the source order is kept.
        /// </summary>
        private static void AddChildren(List<ComponentItem> source, List<ComponentItem> target, List<ComponentItem> allowed)
        {
            if ((source != null))
            {
                foreach (ComponentAdapter item in source)
                {
                    if ((!target.Contains(item)))
                    {
                        if ((allowed.Contains(item)))
                        {
                            target.Add(item);
                        }
                    }
                }
            }
        }

        #endregion

        #region HasTag

        /// <summary>
        /// True when the Tag's ToString contains text as an ordinal, case-sensitive substring; a
        /// Tag of "skip,readonly" matches "readonly". A missing or null Tag gives false.
        /// </summary>
        public bool HasTag(string text)
        {
            bool v;
            object tag;
            string tagText;

            v = false;
            if ((this._Component != null))
            {
                tag = this.GetPropertyValueAsObject<object>(PROPERTY_TAG);
                if ((tag != null))
                {
                    tagText = tag.ToString();
                    if ((tagText.IndexOf(text, StringComparison.Ordinal) != -1))
                    {
                        v = true;
                    }
                }
            }
            return v;
        }

        #endregion

        #region ReadNamedValue

        /// <summary>
        /// Reads a value by name. "Name" gives the component name, "Modifiers" gives the AccessKind
        /// as an int, and any other name is read as a property, optionally followed by a dotted
        /// sub-path.
        /// </summary>
        public object ReadNamedValue(string name)
        {
            object v;

            switch (name)
            {
                case PROPERTY_NAME:
                    v = this.GetComponentName();
                    break;
                case PROPERTY_MODIFIERS:
                    v = (int)this.Access;
                    break;
                default:
                    string propertyName;
                    string subPath;

                    // For "Font.Size", subPath is "Size" and propertyName is "Font". Without a
                    // dot, subPath is empty and the whole name is used as the property.
                    subPath = StringHelper.GetTextAfter(name, ".", SplitMode.EmptyIfMissing, TrimMode.None);
                    propertyName = StringHelper.GetTextBefore(name, ".", SplitMode.WholeIfMissing, TrimMode.None);
                    v = this.GetPropertyValueAsObject<object>(propertyName);
                    if ((v != null))
                    {
                        if ((!string.IsNullOrEmpty(subPath)))
                        {
                            // The host resolves the rest of the path against the property value.
                            // This step is skipped when that value is null, so the result stays
                            // null.
                            v = this._DesignerAdapter.GetSubPropertyValue(v, subPath);
                        }
                    }
                    break;
            }
            return v;
        }

        #endregion

        #region IsParameterized

        /// <summary>
        /// True when the component name has the shape of a call with arguments, such as "Item(3)".
        /// </summary>
        public bool IsParameterized()
        {
            bool v;
            string name;

            name = this.GetComponentName();
            v = HasParameterList(name);
            return v;
        }

        /// <summary>
        /// Requires an opening parenthesis somewhere and a closing one at the very end: "Item(3)"
        /// is true, "Item(3)x" and "Item" are false.
        /// </summary>
        internal static bool HasParameterList(string name)
        {
            bool v;

            v = false;
            if ((name.Contains("(") && name.EndsWith(")", StringComparison.Ordinal)))
            {
                v = true;
            }
            return v;
        }

        /// <summary>
        /// Splits "Item(3)" into name "Item" and index 3. A name without a parameter list keeps the
        /// whole text and index -1. Non-integer text between the parentheses makes int.Parse throw
        /// FormatException.
        /// </summary>
        internal static void SplitIndexedName(string text, out string name, out int index)
        {
            name = text;
            index = -1;
            if ((HasParameterList(text)))
            {
                string indexText;

                indexText = StringHelper.GetTextBetween(text, "(", ")");
                index = int.Parse(indexText, CultureInfo.InvariantCulture);
                name = StringHelper.GetTextBefore(text, "(", SplitMode.WholeIfMissing, TrimMode.None);
            }
        }

        #endregion

        #region Equals

        /// <summary>
        /// Equal only when both sides wrap the same object reference. An adapter with a null
        /// component equals nothing, not even itself.
        /// </summary>
        public bool Equals(ComponentItem other)
        {
            bool v;
            object otherObject;

            v = false;
            if ((this._Component != null))
            {
                if ((other != null))
                {
                    otherObject = other.Component;
                    if ((otherObject != null))
                    {
                        if (ReferenceEquals(otherObject, this._Component))
                        {
                            v = true;
                        }
                    }
                }
            }
            return v;
        }

        /// <summary>
        /// Hashes the wrapped object, matching Equals so that adapters for the same object land in
        /// the same hash bucket. This requires a non-null component.
        /// </summary>
        public override int GetHashCode()
        {
            return this._Component.GetHashCode();
        }

        #endregion

        #region GetAccessKey

        /// <summary>
        /// Takes the single character after the first ampersand; for "Sa&amp;ve" that is "v". Text
        /// without an ampersand, or empty text, yields "".
        /// </summary>
        private static string GetAccessKey(string text)
        {
            string v;
            int position;

            v = "";
            if ((!string.IsNullOrEmpty(text)))
            {
                position = text.IndexOf("&", StringComparison.Ordinal);
                if ((position >= 0))
                {
                    v = text.Substring(position + 1, 1);
                }
            }
            return v;
        }

        #endregion

        #region CreateTypeInfo

        /// <summary>
        /// Type info is derived from the runtime type and shares the host adapter.
        /// </summary>
        private ElementBase CreateTypeInfo()
        {
            return new ComponentTypeInfo(this._DesignerAdapter, this._Component.GetType());
        }

        #endregion

        #region TabIndexIsBrowsable

        /// <summary>
        /// Cached browsability of TabIndex; false when there is no such descriptor.
        /// </summary>
        private bool TabIndexIsBrowsable
        {
            get
            {
                bool v;

                if ((!this._TabIndexIsBrowsable.HasValue))
                {
                    this._TabIndexIsBrowsable = this.IsBrowsableProperty(PROPERTY_TAB_INDEX);
                }
                v = this._TabIndexIsBrowsable.Value;
                return v;
            }
        }

        #endregion

        #region GetTypeFullName

        /// <summary>
        /// Full name of the runtime type, e.g. "System.Windows.Forms.Button". This requires a
        /// non-null component.
        /// </summary>
        private string GetTypeFullName()
        {
            string v;
            Type componentType;

            v = "";
            componentType = this._Component.GetType();
            if ((componentType != null))
            {
                v = componentType.FullName;
            }
            return v;
        }

        #endregion

        #region BringToFront

        /// <summary>
        /// Changes the control's z-order within its parent; it does nothing for non-control
        /// components.
        /// </summary>
        public void BringToFront()
        {
            Control control;

            control = this.Component as Control;
            if ((control != null))
            {
                control.BringToFront();
            }
        }

        #endregion

        #region SendToBack

        public void SendToBack()
        {
            Control control;

            control = this.Component as Control;
            if ((control != null))
            {
                control.SendToBack();
            }
        }

        #endregion

        #region GetTabIndex

        /// <summary>
        /// Returns -1 when there is no component, and default 0 when no TabIndex descriptor exists
        /// or reading it fails.
        /// </summary>
        public int GetTabIndex()
        {
            int v;

            v = -1;
            if ((this._Component != null))
            {
                v = this.GetPropertyValueAsObject<int>(PROPERTY_TAB_INDEX);
            }
            return v;
        }

        #endregion

        #region SetTabIndex

        /// <summary>
        /// A TabIndex that is hidden or read-only is skipped and counted as success, so callers
        /// renumbering many items are not stopped by such components. Only settable ones go through
        /// SetProperty.
        /// </summary>
        public bool SetTabIndex(int newValue, ErrorDisplayMode errorDisplayMode)
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if (!(this.TabIndexIsBrowsable && this.CanWriteTabIndex))
                {
                    v = true;
                }
                else
                {
                    v = this.SetProperty(PROPERTY_TAB_INDEX, newValue, CultureInfo.InvariantCulture, errorDisplayMode);
                }
            }
            return v;
        }

        #endregion

        #region IsComponent

        /// <summary>
        /// True when the wrapped object implements IComponent; plain objects such as layout items
        /// or columns may not.
        /// </summary>
        public bool IsComponent
        {
            get
            {
                bool v;

                v = false;
                IComponent c = this._Component as IComponent;
                if ((c != null))
                {
                    v = true;
                }
                return v;
            }
        }

        #endregion

        #region GetSize

        /// <summary>
        /// The default Size is 0 by 0, returned for non-controls.
        /// </summary>
        public Size GetSize()
        {
            Size v;
            Control control;

            v = new Size();
            control = this.Component as Control;
            if ((control != null))
            {
                v = control.Size;
            }
            return v;
        }

        #endregion

        #region GetClientSize

        public Size GetClientSize()
        {
            Size v;
            Control control;

            v = new Size(0, 0);
            control = this.Component as Control;
            if ((control != null))
            {
                v = control.ClientSize;
            }
            return v;
        }

        #endregion

        #region DefaultSize

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries can throw all kind of exceptions")]
        public Size DefaultSize
        {
            // Auto-sized controls report their preferred size. Other components report the value
            // of their DefaultSize property, found by reflection, or 0 by 0 when that cannot be
            // read.
            get
            {
                Size v;
                PropertyInfo pi;
                Control control;
                bool isAutoSized;

                isAutoSized = false;
                v = new Size(0, 0);
                if ((this._Component != null))
                {
                    control = this.Component as Control;
                    if ((control != null))
                    {
                        if ((control.AutoSize))
                        {
                            v = control.PreferredSize;
                            isAutoSized = true;
                        }
                    }

                    if ((!isAutoSized))
                    {
                        try
                        {
                            // NonPublic is included because Control.DefaultSize is protected. If
                            // the type has no such property, or reading or unboxing fails, the
                            // exception is swallowed and the size stays 0 by 0.
                            pi = this._Component.GetType().GetProperty("DefaultSize", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                            v = (Size)pi.GetValue(this._Component, null);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return v;
            }
        }

        #endregion

        #region Anchor

        /// <summary>
        /// Like the position and size properties below, it works only when the component is a
        /// Control. Otherwise the getter returns the empty value and the setter is ignored.
        /// </summary>
        public AnchorStyles Anchor
        {
            get
            {
                Control control;
                AnchorStyles v;

                control = this.Component as Control; v = AnchorStyles.None;
                if ((control != null))
                {
                    v = control.Anchor;
                }
                return v;
            }
            set
            {
                Control control;

                control = this.Component as Control;
                if ((control != null))
                {
                    control.Anchor = value;
                }
            }
        }

        #endregion

        #region Left

        public int Left
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Left;
                }
                return v;
            }
            set
            {
                Control control;

                control = this.Component as Control;
                if ((control != null))
                {
                    control.Left = value;
                }
            }
        }

        #endregion

        #region Top

        public int Top
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Top;
                }
                return v;
            }
            set
            {
                Control control;

                control = this.Component as Control;
                if ((control != null))
                {
                    control.Top = value;
                }
            }
        }

        #endregion

        #region Right

        /// <summary>
        /// Right and Bottom are read-only, because the control derives them from its position plus
        /// its size.
        /// </summary>
        public int Right
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Right;
                }
                return v;
            }
        }

        #endregion

        #region Bottom

        public int Bottom
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Bottom;
                }
                return v;
            }
        }

        #endregion

        #region Width

        public int Width
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Width;
                }
                return v;
            }
            set
            {
                Control control;

                control = this.Component as Control;
                if ((control != null))
                {
                    control.Width = value;
                }
            }
        }

        #endregion

        #region Height

        public int Height
        {
            get
            {
                Control control;
                int v;

                control = this.Component as Control; v = 0;
                if ((control != null))
                {
                    v = control.Height;
                }
                return v;
            }
            set
            {
                Control control;

                control = this.Component as Control;
                if ((control != null))
                {
                    control.Height = value;
                }
            }
        }

        #endregion

        #region ChildIndex

        /// <summary>
        /// Position of the control in its parent's Controls collection. It returns 0 when there is
        /// no parent, which is indistinguishable from being first.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                int v;
                Control parentControl;
                Control control;

                v = 0;
                control = this.Component as Control;
                parentControl = (control != null) ? control.Parent : null;
                if ((parentControl != null))
                {
                    control = this.Component as Control;
                    if ((control != null))
                    {
                        v = parentControl.Controls.GetChildIndex(control);
                    }
                }
                return v;
            }
        }

        #endregion

        #region GetNextControl

        /// <summary>
        /// Finds the control after the given one in this control's tab order over its descendants,
        /// searching forward. It returns a fresh adapter, or null when there is none or either side
        /// is not a Control.
        /// </summary>
        public ComponentItem GetNextControl(ComponentItem nextTabInTabOrderControl)
        {
            ComponentAdapter v;
            Control control;
            Control nextControl;
            Control nextInTabOrder;

            v = null;
            if (nextTabInTabOrderControl != null)
            {
                if (this._Component != null)
                {
                    if ((this._Component is Control))
                    {
                        control = this.Component as Control;
                        if ((control != null))
                        {
                            nextControl = nextTabInTabOrderControl.Component as Control;
                            if ((nextControl != null))
                            {
                                nextInTabOrder = control.GetNextControl(nextControl, true);
                                if ((nextInTabOrder != null))
                                {
                                    // The new adapter has no cached parent, but it compares equal
                                    // to any other adapter wrapping the same control.
                                    v = new ComponentAdapter(this._DesignerAdapter, nextInTabOrder, this._Parent, null);
                                }
                            }
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region GetDesigner

        /// <summary>
        /// Asks the surface for the designer attached to the component; the host must be a
        /// DesignSurfaceAdapter.
        /// </summary>
        private IDesigner GetDesigner()
        {
            DesignSurfaceAdapter designSurface = (DesignSurfaceAdapter)this._Parent;
            IDesigner designer = designSurface.GetDesigner(this._Component);
            return designer;
        }

        #endregion

        #region GetNestedItems

        /// <summary>
        /// Finds the items that sit under this component outside its Controls collection and wraps
        /// them. searchChildren is set to true only by the layout helpers, which tells CollectItems
        /// to drop the plain child controls. Forms contribute no nested items.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries may throw all kind of exceptions")]
        private void GetNestedItems(ref List<ComponentItem> children, ref bool searchChildren)
        {
            ICollection designerControls;
            ITreeDesigner treeDesigner;
            List<IComponent> controlsTmp;
            ICollection collection;

            designerControls = null;
            collection = null;
            if ((!(this._Component is Form)))
            {
                IDesigner designer;
                DataSet dataSet;

                dataSet = this._Component as DataSet;
                if ((dataSet != null))
                {
                    // Each known type maps to its own item collection: tables, columns, panels,
                    // tool strip items or drop-down items. The first matching type wins.
                    designerControls = dataSet.Tables;
                }
                else
                {
                    DataTable dataTable;

                    dataTable = this._Component as DataTable;
                    if ((dataTable != null))
                    {
                        designerControls = dataTable.Columns;
                    }
                    else
                    {
                        ListView listView;

                        listView = this._Component as ListView;
                        if ((listView != null))
                        {
                            designerControls = listView.Columns;
                        }
                        else
                        {
                            StatusBar statusBar;

                            statusBar = this._Component as StatusBar;
                            if ((statusBar != null))
                            {
                                designerControls = statusBar.Panels;
                            }
                            else
                            {
                                ToolStrip toolStrip;

                                toolStrip = this._Component as ToolStrip;
                                if ((toolStrip != null))
                                {
                                    designerControls = toolStrip.Items;
                                }
                                else
                                {
                                    ToolStripDropDownItem subMenuToolStrip;

                                    subMenuToolStrip = this._Component as ToolStripDropDownItem;
                                    if ((subMenuToolStrip != null))
                                    {
                                        designerControls = subMenuToolStrip.DropDownItems;
                                    }
                                    else
                                    {
                                        DataGridView dataGridView;

                                        dataGridView = this._Component as DataGridView;
                                        if ((dataGridView != null))
                                        {
                                            designerControls = dataGridView.Columns;
                                        }
                                        else
                                        {
                                            if ((this._Parent != null))
                                            {
                                                designer = this.GetDesigner();
                                                treeDesigner = designer as ITreeDesigner;
                                                if ((treeDesigner != null))
                                                {
                                                    // Tree designers that are ParentControlDesigners are
                                                    // handled only for one exact layout type; for any
                                                    // other type the collection stays null and the
                                                    // result is empty.
                                                    if ((treeDesigner is ParentControlDesigner))
                                                    {
                                                        this.GetLayoutControlItems(ref designerControls, ref searchChildren);
                                                    }
                                                    else
                                                    {
                                                        controlsTmp = new List<IComponent>();
                                                        try
                                                        {
                                                            // A component that is not sited can make Children
                                                            // throw; the exception is swallowed, collection
                                                            // stays null, and no items come from the designer.
                                                            collection = treeDesigner.Children;
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // For example if the component is not sited, treeDesigner.Children may raise
                                                            // ArgumentNullException
                                                        }
                                                        if ((collection != null))
                                                        {
                                                            foreach (IDesigner child in collection)
                                                            {
                                                                // The designers are converted back to the components
                                                                // they design, since the item tree wraps components.
                                                                controlsTmp.Add(child.Component);
                                                            }
                                                        }

                                                        designerControls = controlsTmp;

                                                        // Some libraries (DevExpress layout) do not report their children that way
                                                        if ((designerControls.Count == 0))
                                                        {
                                                            this.GetOtherDesignerControls(ref designerControls, ref searchChildren);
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

            // WrapAll always returns a list, empty for a null collection, and it drops any item
            // without a component name.
            children = WrapAll(this._DesignerAdapter, designerControls, this._Parent);
        }

        #endregion

        #region IsDesignerControl

        /// <summary>
        /// Web controls always count. Other components count when their designer is a
        /// ControlDesigner or, by type name through ComponentTypeInfo.InheritsFrom, derives from
        /// the report designer's ControlDesigner.
        /// </summary>
        public bool IsDesignerControl
        {
            get
            {
                IDesigner designer;
                Type designerType;
                bool isDesignable;

                isDesignable = false;
                if (this._Component != null)
                {
                    if (this._Component is System.Web.UI.Control)
                    {
                        isDesignable = true;
                    }
                    else if ((this._Parent != null))
                    {
                        designer = this.GetDesigner();
                        if (designer != null)
                        {
                            if (designer is ControlDesigner)
                            {
                                isDesignable = true;
                            }
                            else
                            {
                                designerType = designer.GetType();
                                if (ComponentTypeInfo.InheritsFrom(designerType, "Microsoft.ReportDesigner.Design.ControlDesigner"))
                                {
                                    isDesignable = true;
                                }
                            }
                        }
                    }
                }

                return isDesignable;
            }
        }

        #endregion

        #region RightToLeftMode

        /// <summary>
        /// Returns the control's RightToLeft value, and No for non-controls.
        /// </summary>
        public RightToLeft RightToLeftMode
        {
            get
            {
                RightToLeft rtl;
                Control control;

                rtl = RightToLeft.No;
                control = this._Component as Control;
                if ((control != null))
                {
                    rtl = control.RightToLeft;
                }
                return rtl;
            }
        }

        #endregion

        #region HasControlDesigner

        /// <summary>
        /// Same test as IsDesignerControl without the report designer case; CollectItems uses it to
        /// decide whether child controls are listed.
        /// </summary>
        public bool HasControlDesigner()
        {
            object designer;
            bool v;

            v = false;
            if (this._Component != null)
            {
                if (this._Component is System.Web.UI.Control)
                {
                    v = true;
                }
                else if ((this._Parent != null))
                {
                    DesignSurfaceAdapter designSurface = (DesignSurfaceAdapter)this._Parent;
                    designer = designSurface.GetDesigner(this._Component);
                    if (designer != null)
                    {
                        if (designer is ControlDesigner)
                        {
                            v = true;
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsForm

        /// <summary>
        /// Like the type tests that follow, this uses an is check, so derived types also match, and
        /// it returns false once the component is null.
        /// </summary>
        public bool IsForm()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if (this._Component is Form)
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsButton

        public bool IsButton()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is Button))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsPictureBox

        public bool IsPictureBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is PictureBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsStatusBar

        public bool IsStatusBar()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is StatusBar))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsSplitter

        public bool IsSplitter()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is Splitter))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsToolBar

        public bool IsToolBar()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is ToolBar))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsPanel

        public bool IsPanel()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is Panel))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsListView

        public bool IsListView()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is ListView))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsTreeView

        public bool IsTreeView()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is TreeView))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsListBox

        public bool IsListBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is ListBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsComboBox

        public bool IsComboBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is ComboBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsCheckedListBox

        public bool IsCheckedListBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is CheckedListBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsRichTextBox

        public bool IsRichTextBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is RichTextBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsVScrollBar

        public bool IsVScrollBar()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is VScrollBar))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsUpDown

        /// <summary>
        /// Either of the two up-down control types counts.
        /// </summary>
        public bool IsUpDown()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is NumericUpDown))
                {
                    v = true;
                }
                else if ((this._Component is DomainUpDown))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsDateTimePicker

        public bool IsDateTimePicker()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is DateTimePicker))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsMonthCalendar

        public bool IsMonthCalendar()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is MonthCalendar))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsGrid

        /// <summary>
        /// Matches DataGrid and its subclasses, or any type whose full name ends with "Grid" in an
        /// ordinal comparison, such as one named "Acme.Controls.DataGrid".
        /// </summary>
        public bool IsGrid()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is DataGrid))
                {
                    v = true;
                }
                else
                {
                    string typeName;

                    typeName = this.TypeFullName;
                    if ((!string.IsNullOrEmpty(typeName)))
                    {
                        if (typeName.EndsWith("Grid", StringComparison.Ordinal))
                        {
                            v = true;
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsTabControl

        /// <summary>
        /// Matched by simple type name: any name containing "TabControl", or one of three exact
        /// names.
        /// </summary>
        public bool IsTabControl()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                string typeName;

                typeName = this._Component.GetType().Name;
                if (typeName.Contains("TabControl"))
                {
                    v = true;
                }
                else if ((typeName == "KryptonNavigator"))
                {
                    v = true;
                }
                else if ((typeName == "C1DockingTab"))
                {
                    v = true;
                }
                else if ((typeName == "RadPageView"))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsTabPage

        /// <summary>
        /// Matched by simple type name: names containing "TabPage", ending with "Page", or ending
        /// with "TabItem". A name like "WizardPage" therefore also counts.
        /// </summary>
        public bool IsTabPage()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                string typeName;

                typeName = this._Component.GetType().Name;
                if (typeName.Contains("TabPage"))
                {
                    v = true;
                }
                else if (typeName.EndsWith("Page", StringComparison.Ordinal))
                {
                    v = true;
                }
                else if (typeName.EndsWith("TabItem", StringComparison.Ordinal))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsLabel

        /// <summary>
        /// Matches Label and LinkLabel.
        /// </summary>
        public bool IsLabel()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is Label))
                {
                    v = true;
                }
                else if ((this._Component is LinkLabel))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsCheckBox

        public bool IsCheckBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is CheckBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsTextBox

        public bool IsTextBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is TextBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsRadioButton

        public bool IsRadioButton()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is RadioButton))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsGroupBox

        public bool IsGroupBox()
        {
            bool v;

            v = false;
            if (this._Component != null)
            {
                if ((this._Component is GroupBox))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region IsActivity

        /// <summary>
        /// Checked by base type name through ComponentTypeInfo.InheritsFrom, so the workflow
        /// assembly does not have to be referenced here.
        /// </summary>
        public bool IsActivity()
        {
            bool v;
            Type type;

            v = false;
            if ((this._Component != null))
            {
                type = this._Component.GetType();
                v = ComponentTypeInfo.InheritsFrom(type, "System.Workflow.ComponentModel.Activity");
            }
            return v;
        }

        #endregion

        #region AcceptButton

        /// <summary>
        /// Wraps the form's accept button in a new adapter. It returns null for non-forms or when
        /// no accept button is set.
        /// </summary>
        public ComponentItem AcceptButton
        {
            get
            {
                ComponentItem v;
                Form form;
                IButtonControl control;

                v = null;
                form = this._Component as Form;
                if ((form != null))
                {
                    control = form.AcceptButton;
                    if ((control != null))
                    {
                        v = new ComponentAdapter(this._DesignerAdapter, control, this._Parent, null);
                    }
                }
                return v;
            }
        }

        #endregion

        #region CancelButton

        /// <summary>
        /// Same as AcceptButton but for the form's cancel button.
        /// </summary>
        public ComponentItem CancelButton
        {
            get
            {
                ComponentItem v;
                Form form;
                IButtonControl control;

                v = null;
                form = this._Component as Form;
                if ((form != null))
                {
                    control = form.CancelButton;
                    if ((control != null))
                    {
                        v = new ComponentAdapter(this._DesignerAdapter, control, this._Parent, null);
                    }
                }
                return v;
            }
        }

        #endregion

        #region CreateItem

        /// <summary>
        /// Wraps one object and keeps it only when it has a non-empty component name; otherwise the
        /// adapter is disposed and null is returned. The finally block disposes the adapter if an
        /// exception escapes before ownership passes to v.
        /// </summary>
        private static ComponentItem CreateItem(PackageHost adapter, object component, ComponentHostBase parent)
        {
            ComponentItem v;
            string name;

            v = null;
            ComponentItem newControlInfo = null;
            try
            {
                newControlInfo = new ComponentAdapter(adapter, component, parent, null);
                name = newControlInfo.GetComponentName();
                if ((string.IsNullOrEmpty(name)))
                {
                    ((IDisposable)newControlInfo).Dispose();
                    newControlInfo = null;
                }
                v = newControlInfo;
                newControlInfo = null;
            }
            finally
            {
                if ((newControlInfo != null))
                {
                    ((IDisposable)newControlInfo).Dispose();
                    newControlInfo = null;
                }
            }
            return v;
        }

        #endregion

        #region WrapAll

        /// <summary>
        /// Wraps each element of the collection and skips unnamed ones. The result is never null,
        /// and it is empty for a null or empty collection.
        /// </summary>
        internal static List<ComponentItem> WrapAll(PackageHost adapter, ICollection collection, ComponentHostBase parent)
        {
            List<ComponentItem> children;
            ComponentItem child;

            children = new List<ComponentItem>();
            child = null;
            if ((collection != null))
            {
                foreach (object component in collection)
                {
                    child = CreateItem(adapter, component, parent);
                    if ((child != null))
                    {
                        children.Add(child);
                    }
                }
            }
            return children;
        }

        #endregion

        #region GetPropertyValue

        /// <summary>
        /// Reads a descriptor value, giving null for a null target or descriptor. Fatal exceptions
        /// are rethrown; any other failure also yields null, so callers cannot tell a failing
        /// getter from a null value.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries can throw all kind of exceptions")]
        private static object GetPropertyValue(PropertyDescriptor pd, object site)
        {
            object v;

            v = null;
            if ((site != null))
            {
                if ((pd != null))
                {
                    try
                    {
                        v = pd.GetValue(site);
                    }
                    catch (System.Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsSited

        /// <summary>
        /// Objects that are not IComponent count as sited, so plain objects can still be edited. An
        /// IComponent counts only when it has a site.
        /// </summary>
        private static bool IsSited(object component)
        {
            bool v;
            ISite site;
            IComponent icomponent;

            v = false;
            if (component != null)
            {
                icomponent = component as IComponent;
                if ((icomponent != null))
                {
                    site = icomponent.Site;
                    if ((site != null))
                    {
                        v = true;
                    }
                }
                else
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region SetPropertyValue

        /// <summary>
        /// Converts and assigns a value, then reads it back to decide success. Array properties
        /// always count as set. Otherwise success needs the stored value to equal the converted
        /// one, or the stored value to be of a reference type. A read-only or missing descriptor
        /// gives false.
        /// </summary>
        private static bool SetPropertyValue(PropertyDescriptor pd, object component, object newValue)
        {
            bool v;
            object currentValue;
            object convertedValue;
            object currentValue2;

            v = false;
            if (pd != null)
            {
                if (!pd.IsReadOnly)
                {
                    // The current value is read first because array properties are updated in
                    // place on the existing array.
                    currentValue = GetPropertyValue(pd, component);
                    convertedValue = ConvertNewValue(pd, newValue, currentValue);
                    pd.SetValue(component, convertedValue);

                    currentValue2 = GetPropertyValue(pd, component);
                    if ((pd.PropertyType.IsArray))
                    {
                        v = true;
                    }
                    else
                    {
                        // Reading back catches setters that silently reject or coerce values. For
                        // example, a numeric property clamped to a range returns a different
                        // value, and the result is false.
                        if (Object.Equals(convertedValue, currentValue2))
                        {
                            v = true;
                        }
                        else
                        {
                            // A non-null reference-type value counts as success even when Equals
                            // differs, since such values may be copies or wrappers of what was
                            // assigned.
                            if ((currentValue2 != null))
                            {
                                if ((!currentValue2.GetType().IsValueType))
                                {
                                    v = true;
                                }
                            }
                            else if ((convertedValue != null))
                            {
                                if ((!convertedValue.GetType().IsValueType))
                                {
                                    v = false;
                                }
                            }
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsReadOnly

        /// <summary>
        /// Separated so SetProperty can decide between editing a sub-property in place and
        /// rebuilding the parent value.
        /// </summary>
        private static bool IsReadOnly(PropertyDescriptor pd)
        {
            bool v;

            v = false;
            if ((pd.IsReadOnly))
            {
                v = true;
            }
            return v;
        }

        #endregion

        #region GetLayoutControlItems

        /// <summary>
        /// For one exact layout control type name, this reads its public Root property by
        /// reflection and returns that object as the single nested item. It also asks the caller to
        /// drop the plain child controls. Any other type leaves both arguments unchanged.
        /// </summary>
        private void GetLayoutControlItems(ref ICollection collection, ref bool searchChildren)
        {
            object rootItem;
            List<object> l;
            string typeName;

            typeName = this.TypeFullName;
            if ((typeName != "DevExpress.XtraLayout.LayoutControl"))
            {
                return;
            }
            l = new List<object>();
            rootItem = this._Component.GetType().GetProperty("Root").GetValue(this._Component, null);
            l.Add(rootItem);
            collection = l;
            searchChildren = true;
        }

        #endregion

        #region GetOtherDesignerControls

        /// <summary>
        /// Fallback for tree designers that report no children. A layout group yields its Items
        /// collection and a layout item yields its single hosted control; both ask the caller to
        /// drop the plain child controls. Other types leave the empty collection in place.
        /// </summary>
        private void GetOtherDesignerControls(ref ICollection collection, ref bool searchChildren)
        {
            object c;
            List<object> list;
            string typeName;

            typeName = this.TypeFullName;
            switch (typeName)
            {
                case "DevExpress.XtraLayout.LayoutControlGroup":
                    c = this._Component.GetType().GetProperty("Items").GetValue(this._Component, null);
                    collection = (ICollection)c;
                    searchChildren = true;
                    break;
                case "DevExpress.XtraLayout.LayoutControlItem":
                    list = new List<object>();
                    c = this._Component.GetType().GetProperty("Control").GetValue(this._Component, null);
                    list.Add(c);
                    collection = list;
                    searchChildren = true;
                    break;
            }
        }

        #endregion

        #region Access

        /// <summary>
        /// Reads the designer's Modifiers property and maps it to AccessKind. The result is None
        /// when the property is missing or is not a MemberAttributes value.
        /// </summary>
        private AccessKind Access
        {
            get
            {
                AccessKind v;
                object memberAttributes;

                v = AccessKind.None;
                memberAttributes = this.GetPropertyValueAsObject<object>(PROPERTY_MODIFIERS);
                if ((memberAttributes is MemberAttributes))
                {
                    MemberAttributes attr;

                    attr = (MemberAttributes)memberAttributes;
                    v = ToAccessKind(attr);
                }
                return v;
            }
        }

        #endregion

        #region ToAccessKind

        /// <summary>
        /// Requires an exact match of a single access value; combined flags or other values map to
        /// None.
        /// </summary>
        private static AccessKind ToAccessKind(MemberAttributes attr)
        {
            AccessKind v;

            switch (attr)
            {
                case MemberAttributes.Private:
                    v = AccessKind.Private;
                    break;
                case MemberAttributes.Assembly:
                    v = AccessKind.Internal;
                    break;
                case MemberAttributes.Public:
                    v = AccessKind.Public;
                    break;
                case MemberAttributes.Family:
                    v = AccessKind.Protected;
                    break;
                case MemberAttributes.FamilyOrAssembly:
                    v = AccessKind.ProtectedInternal;
                    break;
                default:
                    v = AccessKind.None;
                    break;
            }

            return v;
        }

        #endregion

        #region SetAccess

        /// <summary>
        /// Maps the kind to MemberAttributes and writes Modifiers, always showing errors. None is
        /// rejected with false and nothing is written.
        /// </summary>
        public bool SetAccess(AccessKind newValue)
        {
            bool v;
            MemberAttributes attr;

            v = false;
            if (newValue != AccessKind.None)
            {
                attr = ToMemberAttributes(newValue);
                v = this.SetProperty(PROPERTY_MODIFIERS, attr, CultureInfo.InvariantCulture, ErrorDisplayMode.DisplayOnError);
            }
            return v;
        }

        #endregion

        #region ToMemberAttributes

        /// <summary>
        /// Inverse of ToAccessKind. None, or any unlisted value, gives default(MemberAttributes),
        /// which is 0.
        /// </summary>
        internal static MemberAttributes ToMemberAttributes(AccessKind modifiers)
        {
            MemberAttributes attr;

            attr = default(MemberAttributes);
            switch (modifiers)
            {
                case AccessKind.Private:
                    attr = MemberAttributes.Private;
                    break;
                case AccessKind.Internal:
                    attr = MemberAttributes.Assembly;
                    break;
                case AccessKind.Public:
                    attr = MemberAttributes.Public;
                    break;
                case AccessKind.Protected:
                    attr = MemberAttributes.Family;
                    break;
                case AccessKind.ProtectedInternal:
                    attr = MemberAttributes.FamilyOrAssembly;
                    break;
            }
            return attr;
        }

        #endregion

        #region ComputeIsTabParent

        /// <summary>
        /// An unnamed component is never a tab parent. A named one qualifies when its TabIndex
        /// descriptor is browsable or, failing that, when it is not the root and its designer is a
        /// ParentControlDesigner.
        /// </summary>
        private bool ComputeIsTabParent()
        {
            bool v;
            string componentName;
            IDesigner designer;

            v = false;
            if ((this._Component != null))
            {
                componentName = this.GetComponentName();
                if ((!string.IsNullOrEmpty(componentName)))
                {
                    PropertyDescriptor pi;

                    pi = this.FindProperty(PROPERTY_TAB_INDEX);
                    if ((pi != null))
                    {
                        v = pi.IsBrowsable;
                    }
                    if ((!v))
                    {
                        if ((!this.IsRootComponent))
                        {
                            if ((this._Parent != null))
                            {
                                designer = this.GetDesigner();
                                if ((designer != null))
                                {
                                    if ((designer is ParentControlDesigner))
                                    {
                                        v = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsWritableProperty

        /// <summary>
        /// True only when the descriptor exists and is not read-only.
        /// </summary>
        private bool IsWritableProperty(string name)
        {
            bool v;
            PropertyDescriptor pi;

            v = false;
            pi = this.FindProperty(name);
            if ((pi != null))
            {
                v = !pi.IsReadOnly;
            }
            return v;
        }

        #endregion

        #region IsBrowsableProperty

        /// <summary>
        /// True only when the descriptor exists and is browsable.
        /// </summary>
        private bool IsBrowsableProperty(string name)
        {
            bool v;
            PropertyDescriptor pi;

            v = false;
            pi = this.FindProperty(name);
            if ((pi != null))
            {
                v = pi.IsBrowsable;
            }
            return v;
        }

        #endregion

        #region SetProperty

        /// <summary>
        /// Sets a property, or a dotted sub-property, on the component, raising change
        /// notifications around the write when a change service is available. Returns true on
        /// success. A non-fatal exception or a failed write shows the assignment-failed message in
        /// DisplayOnError mode, with the exception's base message appended.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries should be robust")]
        public bool SetProperty(string propertyName, object newValue, CultureInfo culture, ErrorDisplayMode errorDisplayMode)
        {
            bool v;
            PropertyDescriptor p;
            PropertyDescriptor sub;
            IComponentChangeService cs;
            string msg;
            ISite site;
            string name;
            string subName;
            string prefix;
            object oldValue;
            object curValue;
            object oldParentValue;
            object subValue;

            v = false;
            cs = null;
            msg = null;
            oldValue = null;
            // An IComponent without a site is refused silently, with no message even in
            // DisplayOnError mode; so is an empty property name.
            if ((!IsSited(this._Component)))
            {
                return v;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                return v;
            }

            try
            {
                // A dotted path such as "Font.Size" splits into the component property "Font" and
                // the sub-property "Size".
                if ((!propertyName.Contains(".")))
                {
                    subName = propertyName;
                    prefix = "";
                }
                else
                {
                    subName = StringHelper.GetTextBefore(propertyName, ".", SplitMode.EmptyIfMissing, TrimMode.None);
                    prefix = StringHelper.GetTextAfter(propertyName, ".", SplitMode.EmptyIfMissing, TrimMode.None);
                }

                p = this.FindProperty(subName);
                if ((p == null))
                {
                    // An unknown property counts as success, so callers that apply a list of
                    // values are not stopped by components lacking one of them.
                    v = true;
                }
                else
                {
                    if ((this._Component is IComponent))
                    {
                        site = ((IComponent)this._Component).Site;
                        cs = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    }

                    // OnComponentChanging runs before any write, and the old value is captured for
                    // the matching OnComponentChanged call below. These calls let the designer
                    // record the edit and mark the document changed.
                    if ((cs != null))
                    {
                        cs.OnComponentChanging(this._Component, p);
                        oldValue = GetPropertyValue(p, this._Component);
                    }

                    if ((string.IsNullOrEmpty(prefix)))
                    {
                        v = SetPropertyValue(p, this._Component, newValue);
                    }
                    else
                    {
                        oldParentValue = GetPropertyValue(p, this._Component);
                        // A read-only parent property can only be changed by editing the object it
                        // returns. The sub-property is looked up on that value's own descriptors
                        // and set there in place.
                        if ((IsReadOnly(p)))
                        {
                            sub = TypeDescriptor.GetProperties(oldParentValue)[prefix];
                            v = SetPropertyValue(sub, oldParentValue, newValue);
                        }
                        else
                        {
                            // A writable parent is rebuilt instead. For "Size.Width" with 100, the
                            // Size converter creates a new Size with Width 100 and the old Height,
                            // and that whole value is assigned.
                            subValue = BuildSubValue(p, this._Component, oldParentValue, prefix, newValue, culture);
                            v = SetPropertyValue(p, this._Component, subValue);
                        }
                    }

                    if ((cs != null))
                    {
                        // The value is read again after the write so the notification carries what
                        // the component actually holds.
                        curValue = GetPropertyValue(p, this._Component);
                        cs.OnComponentChanged(this._Component, p, oldValue, curValue);
                    }
                }
            }
            catch (Exception e)
            {
                if (FileUtilities.IsFatalException(e))
                {
                    throw;
                }
                // The innermost exception's message is kept because it usually names the real
                // cause, for example a converter or setter rejecting the value.
                msg = e.GetBaseException().Message;
            }
            if (!v)
            {
                if ((errorDisplayMode == ErrorDisplayMode.DisplayOnError))
                {
                    name = this.GetComponentName();
                    this.DisplayErrorSetPropertyValue(name, propertyName, newValue, msg);
                }
            }
            return v;
        }

        #endregion

        #region IsLocalizable

        /// <summary>
        /// Reads the designer-provided Localizable property, giving false when it does not exist.
        /// </summary>
        public bool IsLocalizable()
        {
            return (this.GetPropertyValueAsObject<bool>(PROPERTY_LOCALIZABLE));
        }

        #endregion

        #region GetPropertyValueAsObject

        /// <summary>
        /// Returns default(T) when the named descriptor does not exist. Otherwise it casts the
        /// value read through GetPropertyValue to T.
        /// </summary>
        private T GetPropertyValueAsObject<T>(string name)
        {
            PropertyDescriptor prop;
            T v;

            v = default(T);
            prop = this.FindProperty(name);
            if ((prop != null))
            {
                v = (T)GetPropertyValue(prop, this._Component);
            }

            return (v);
        }

        #endregion

        #region GetText

        /// <summary>
        /// Reads the text property only when it is browsable and writable, and turns a null into
        /// "", so callers always get a string.
        /// </summary>
        public string GetText()
        {
            string v;
            string name;

            v = "";
            name = this.GetTextPropertyName();
            if (this.IsEditableProperty(name))
            {
                v = this.GetPropertyValueAsObject<string>(name);
            }
            if ((Object)v == null)
            {
                v = "";
            }
            return v;
        }

        #endregion

        #region GetTextPropertyName

        private string GetTextPropertyName()
        {
            // HeaderText: DataGridViewColumn
            // Text: Control, Component
            return ((this._Component is DataGridViewColumn)) ? "HeaderText" : "Text";
        }

        #endregion

        #region SetName

        /// <summary>
        /// Renames the component in the way the surface's naming mode requires, then checks the
        /// result. Success means there is no site to check, or the site now carries the new name.
        /// Non-fatal exceptions count as failure, and the failure message is shown in
        /// DisplayOnError mode.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We must return false whenever the name has not changed")]
        private bool SetName(string newName, ErrorDisplayMode errorDisplayMode)
        {
            bool v;
            string oldName;
            ISite site;
            IComponentChangeService cs;
            PropertyDescriptor pi;
            NameAssignmentMode mode;

            v = false;
            site = null;
            cs = null;
            pi = null;
            mode = default(NameAssignmentMode);
            if ((this._Parent != null))
            {
                // Without a host the mode stays at its default value, which selects whichever
                // branch that value matches, if any.
                mode = this._Parent.SelectionMode;
            }
            if ((this._Component != null))
            {
                try
                {
                    if ((this._Component is IComponent))
                    {
                        site = ((IComponent)this._Component).Site;
                    }

                    switch (mode)
                    {
                        case NameAssignmentMode.AspNet:
                        case NameAssignmentMode.WebApplication:
                            // Web surfaces name components through their ID property. Any
                            // SetProperty failure is shown immediately, and its result is ignored
                            // because success is judged from the site name below.
                            this.SetProperty(PROPERTY_ID, newName, CultureInfo.InvariantCulture, ErrorDisplayMode.DisplayOnError);
                            break;
                        case NameAssignmentMode.Wpf:
                            pi = this.FindProperty(PROPERTY_NAME);
                            if ((pi != null))
                            {
                                // The WPF route sets the Name descriptor directly, without change
                                // notifications.
                                pi.SetValue(this._Component, newName);
                            }
                            break;
                        case NameAssignmentMode.WindowsForms:
                            if ((site != null))
                            {
                                oldName = site.Name;
                                if (this._Component is IComponent)
                                {
                                    cs = (IComponentChangeService)((IComponent)this._Component).Site.GetService(typeof(IComponentChangeService));
                                    pi = this.FindProperty(PROPERTY_NAME);
                                }
                                // The change service brackets the site rename with the Name
                                // descriptor, so the designer records it like any other property
                                // change.
                                if ((cs != null))
                                {
                                    cs.OnComponentChanging(this._Component, pi);
                                }

                                // Windows Forms names live on the site, and the designer validates
                                // the assignment there; an invalid or duplicate name throws and
                                // ends up in the catch.
                                site.Name = newName;

                                if ((cs != null))
                                {
                                    cs.OnComponentChanged(this._Component, pi, oldName, site.Name);
                                }
                            }
                            break;
                    }

                    // Without a site there is nothing to check, so the rename counts as
                    // successful.
                    if ((site == null))
                    {
                        v = true;
                    }
                    else if (site.Name == newName)
                    {
                        v = true;
                    }
                }
                catch (System.Exception e)
                {
                    if (FileUtilities.IsFatalException(e))
                    {
                        throw;
                    }
                }
            }

            if (!v)
            {
                if ((errorDisplayMode == ErrorDisplayMode.DisplayOnError))
                {
                    this._DesignerAdapter.ShowMessage(this._DesignerAdapter.GetFormattedString("MsgPropertyValueAssignationFailed", new string[] { newName, PROPERTY_NAME, this.GetComponentName() }), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            return v;
        }

        #endregion

        #region IsNewToolboxItem

        /// <summary>
        /// True when the toolbox has a selection whose item name equals this component's
        /// DisplayName, and the component name ends in a digit. For example, a Button named
        /// "button1" with a selected toolbox item called "Button" gives true.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries should be robust")]
        public bool IsNewToolboxItem()
        {
            bool v;
            char lastCharInWord;
            string componentName;
            IExplorerPane pane;
            string selectedItemName;
            string className;
            EnvDTE.ToolBoxItem selected;
            EnvDTE.ToolBox toolBox;

            v = false;
            selectedItemName = null;

            if ((this._Component != null))
            {
                pane = this._DesignerAdapter.GetPane(PaneKind.Toolbox);
                if ((pane != null))
                {
                    if (((ActionHandler)pane).HasSelection)
                    {
                        try
                        {
                            // The toolbox pane exposes its COM automation object; reading the
                            // active tab's selected item can fail, and any failure leaves
                            // selectedItemName null so the result is false.
                            toolBox = (EnvDTE.ToolBox)pane.ComObject;
                            selected = toolBox.ActiveTab.ToolBoxItems.SelectedItem;
                            selectedItemName = selected.Name;
                        }
                        catch (System.Exception)
                        {
                            // ActiveTab is sometimes null (when no form is displayed)
                        }
                    }
                }
                if ((!string.IsNullOrEmpty(selectedItemName)))
                {
                    className = this.DisplayName;
                    if ((className == selectedItemName))
                    {
                        componentName = this.GetComponentName();
                        if (!string.IsNullOrEmpty(componentName))
                        {
                            // Only the last character is checked: "button12" qualifies, while
                            // "okButton" does not.
                            lastCharInWord = componentName[componentName.Length - 1];
                            if (char.IsDigit(lastCharInWord))
                            {
                                v = true;
                            }
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region ParentIndex

        /// <summary>
        /// Same result as ChildIndex, but any exception while looking up the parent or the index is
        /// swallowed and gives 0.
        /// </summary>
        public int ParentIndex
        {
            get
            {
                int v;
                Control control;
                Control parentControl;

                v = 0;
                control = this.Component as Control;
                if ((control != null))
                {
                    try
                    {
                        parentControl = control.Parent;
                        if ((parentControl != null))
                        {
                            v = parentControl.Controls.GetChildIndex(control);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return v;
            }
        }

        #endregion

        #region GetSiteName

        /// <summary>
        /// Returns the site's name, or "" when there is no site, the getter throws, or the name is
        /// null.
        /// </summary>
        private string GetSiteName()
        {
            string v;
            ISite site;

            v = "";
            site = this.Site;
            if ((site != null))
            {
                try
                {
                    v = site.Name;
                }
                catch (Exception)
                {
                }
                if ((v == null))
                {
                    v = "";
                }
            }
            return v;
        }

        #endregion

        #region GetComponentName

        /// <summary>
        /// Asks TypeDescriptor for the component's name. It returns "" for a null component or on a
        /// non-fatal failure, and fatal exceptions propagate. The result can still be null if
        /// TypeDescriptor returns null.
        /// </summary>
        public string GetComponentName()
        {
            string v;

            v = "";
            if ((this._Component != null))
            {
                try
                {
                    v = TypeDescriptor.GetComponentName(this._Component);
                }
                catch (Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return v;
        }

        #endregion

        #region GetAssemblyName

        /// <summary>
        /// Full display name of the defining assembly, including version and culture; this requires
        /// a non-null component.
        /// </summary>
        private string GetAssemblyName()
        {
            string v;
            Type componentType;

            v = "";
            componentType = this._Component.GetType();
            if ((componentType != null))
            {
                v = componentType.Assembly.GetName().FullName;
            }
            return v;
        }

        #endregion

        #region FindProperty

        /// <summary>
        /// Finds a descriptor by exact Name, then by DisplayName. Name, TabStop and Visible are
        /// accepted only when browsable. Any non-fatal exception, or a null component, gives null.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "In the past there were weird exceptions, thus we swallow all")]
        private PropertyDescriptor FindProperty(string name)
        {
            PropertyDescriptor v;
            PropertyDescriptorCollection propertyDescriptorCollection;
            bool mustBeBrowsable;

            v = null;
            if ((this._Component != null))
            {
                try
                {
                    propertyDescriptorCollection = TypeDescriptor.GetProperties(this._Component);
                    if ((propertyDescriptorCollection != null))
                    {
                        foreach (PropertyDescriptor column in propertyDescriptorCollection)
                        {
                            if ((column.Name == name))
                            {
                                mustBeBrowsable = false;
                                // For these three names a hidden descriptor is skipped and the
                                // search goes on, so a browsable descriptor with the same name, if
                                // present, is chosen instead.
                                switch (name)
                                {
                                    case "Name":
                                        mustBeBrowsable = true;
                                        break;
                                    case "TabStop":
                                    case "Visible":
                                        mustBeBrowsable = true;
                                        break;
                                }
                                if ((mustBeBrowsable) && (!column.IsBrowsable)) { continue; }
                                v = column;
                                break;
                            }
                        }

                        // The second pass lets callers use the name shown in the property grid: a
                        // property named "X" with display name "Caption" is found by "Caption".
                        if ((v == null))
                        {
                            foreach (PropertyDescriptor column in propertyDescriptorCollection)
                            {
                                if ((column.DisplayName == name))
                                {
                                    // Descriptors whose display name equals their name were
                                    // already checked in the first pass, so they are skipped here.
                                    if ((column.Name == column.DisplayName)) continue;
                                    v = column;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return v;
        }

        #endregion

        #region BuildSubValue

        /// <summary>
        /// Rebuilds a value-type property with one sub-property changed. It copies every
        /// sub-property from the old value, replaces the named one, and asks the converter to
        /// create the new instance. Returns null when the converter exposes no properties.
        /// </summary>
        private static object BuildSubValue(PropertyDescriptor pd, object component, object oldParentValue, string name, object newValue, CultureInfo culture)
        {
            object v;
            PropertyDescriptorCollection tmp;
            Dictionary<string, object> objects;
            object value;
            TypeConverter converter;
            ITypeDescriptorContext context;

            v = null;
            objects = new Dictionary<string, object>();
            converter = pd.Converter;
            if ((converter != null))
            {
                // The converter's property list is requested without a context or instance, so
                // only converters that describe their properties independently of a value take
                // part.
                tmp = converter.GetProperties(null, null, null);
                if ((tmp != null))
                {
                    foreach (PropertyDescriptor sub in tmp)
                    {
                        value = sub.GetValue(oldParentValue);
                        if (sub.Name == name)
                        {
                            if (newValue is string)
                            {
                                // String input is converted to the type of the current sub-value
                                // using the given culture, e.g. "12" becomes an int 12 for an
                                // Int32 sub-property.
                                newValue = System.Convert.ChangeType(newValue, value.GetType(), culture);
                            }
                            objects.Add(sub.Name, newValue);
                        }
                        else
                        {
                            objects.Add(sub.Name, value);
                        }
                    }

                    // The converter gets a minimal context that names the component and the parent
                    // property but offers no container or services.
                    context = new DescriptorContext(component, pd);
                    v = converter.CreateInstance(context, objects);
                }
            }
            return v;
        }

        #endregion

        #region ConvertNewValue

        /// <summary>
        /// Prepares a value for assignment. For an array property whose descriptor name carries a
        /// numeric index in brackets, it writes the value into the current array. Otherwise it
        /// converts through the property's converter when that converter accepts the input's type.
        /// A null value, or an unconvertible one, is passed through unchanged.
        /// </summary>
        private static object ConvertNewValue(PropertyDescriptor pd, object newValue, object currentValue)
        {
            object v;
            TypeConverter tc;
            string arrayIndex;
            int index;
            Array arrayValue;
            bool convertAsRegular;

            v = newValue;
            if (newValue != null)
            {
                convertAsRegular = true;
                if ((pd.PropertyType.IsArray))
                {
                    // Vector property:
                    arrayIndex = StringHelper.GetTextBetween(pd.Name, '[', ']');
                    // For a descriptor named "Items[2]", index 2 of the existing array receives
                    // the new value, and that same array is returned for assignment.
                    if (!string.IsNullOrEmpty(arrayIndex) && int.TryParse(arrayIndex, out index))
                    {
                        index = int.Parse(arrayIndex, CultureInfo.InvariantCulture);
                        arrayValue = (Array)currentValue;
                        arrayValue.SetValue(newValue, index);
                        v = arrayValue;
                        convertAsRegular = false;
                    }
                }
                if ((convertAsRegular))
                {
                    tc = pd.Converter;
                    if ((tc != null))
                    {
                        // Only converters that accept the input's type are used, so a value
                        // already of the right type passes straight through when its converter
                        // does not declare conversion from it.
                        if (tc.CanConvertFrom(newValue.GetType()))
                        {
                            v = tc.ConvertFrom(newValue);
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region GetNamePropertyName

        /// <summary>
        /// Web controls are named through ID, everything else through Name; a null component gives
        /// "".
        /// </summary>
        private string GetNamePropertyName()
        {
            string v;

            v = "";
            if ((this._Component != null))
            {
                if ((this._Component is System.Web.UI.Control))
                {
                    v = PROPERTY_ID;
                }
                else
                {
                    v = PROPERTY_NAME;
                }
            }
            return v;
        }

        #endregion

        #region Controls

        /// <summary>
        /// Wraps the control's direct child controls, skipping unnamed ones. It returns an empty
        /// list for non-controls, null components, or on a non-fatal exception while enumerating.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "We don't want any crash")]
        public List<ComponentItem> Controls
        {
            get
            {
                Control control;
                List<ComponentItem> v;

                v = new List<ComponentItem>();
                if (this._Component != null)
                {
                    try
                    {
                        control = this._Component as Control;
                        if ((control != null))
                        {
                            v = WrapAll(this._DesignerAdapter, control.Controls, this._Parent);
                        }
                    }
                    catch (System.Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                    }
                }
                return v;
            }
        }

        #endregion

        #region Site

        /// <summary>
        /// Site of the component when it is an IComponent; null otherwise or when unsited.
        /// </summary>
        public ISite Site
        {
            get
            {
                IComponent component;
                ISite v;

                v = null;
                component = this.Component as IComponent;
                if ((component != null))
                {
                    v = component.Site;
                }
                return v;
            }
        }

        #endregion

        #region GetParent

        /// <summary>
        /// Wraps the parent control of a non-root control. The parent is kept when it is not an
        /// IComponent or it has a non-empty site name; otherwise the adapter is disposed and null
        /// is returned. The finally block disposes the adapter if an exception escapes first.
        /// </summary>
        private ComponentAdapter GetParent()
        {
            object parentObject;
            Control control;
            IComponent icomponent;
            ComponentAdapter v;
            string name;

            v = null;
            ComponentAdapter newControlInfo = null;
            try
            {
                if ((this._Component != null))
                {
                    if ((!this.IsRootComponent))
                    {
                        control = this.Component as Control;
                        if (control != null)
                        {
                            parentObject = control.Parent;
                            if (parentObject != null)
                            {
                                newControlInfo = new ComponentAdapter(this._DesignerAdapter, parentObject, this._Parent, null);
                                icomponent = newControlInfo.Component as IComponent;
                                if (icomponent != null)
                                {
                                    name = newControlInfo.GetSiteName();
                                    if ((string.IsNullOrEmpty(name)))
                                    {
                                        newControlInfo.Dispose();
                                        newControlInfo = null;
                                    }
                                }
                            }
                        }
                    }
                }

                v = newControlInfo;
                newControlInfo = null;
            }
            finally
            {
                if (newControlInfo != null)
                {
                    newControlInfo.Dispose();
                    newControlInfo = null;
                }
            }
            return v;
        }

        #endregion

        #region GetEvent

        /// <summary>
        /// Looks up an event by name on the component. It returns null when the event is missing,
        /// the component is null, or the lookup throws a non-fatal exception.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries may throw all kind of exceptions")]
        internal EventDescriptor GetEvent(string eventName)
        {
            EventDescriptor v;

            v = null;
            if (this._Component != null)
            {
                try
                {
                    v = TypeDescriptor.GetEvents(this._Component)[eventName];
                }
                catch (Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }
            }
            return v;
        }

        #endregion

        #region DisplayName

        /// <summary>
        /// Starts from the simple type name and replaces it with the text of the first attribute
        /// named DisplayNameAttribute on the type, if that text is non-empty. Attribute-reading
        /// failures keep the type name.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries may throw all kind of exceptions")]
        public string DisplayName
        {
            get
            {
                string v;

                v = "";
                if ((this._Component != null))
                {
                    Type objectType;
                    object[] attributes;

                    objectType = this._Component.GetType();
                    v = objectType.Name;
                    try
                    {
                        attributes = objectType.GetCustomAttributes(true);
                        if ((attributes != null))
                        {
                            foreach (Attribute attribute in attributes)
                            {
                                if (IsDisplayNameAttribute(attribute))
                                {
                                    string friendlyClass;

                                    friendlyClass = GetDisplayName(attribute);
                                    if ((!string.IsNullOrEmpty(friendlyClass)))
                                    {
                                        if ((friendlyClass != v))
                                        {
                                            v = friendlyClass;
                                        }
                                    }
                                    // Only the first matching attribute is used, even when its
                                    // text turns out empty.
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                    }
                }
                return v;
            }
        }

        #endregion

        #region GetDisplayName

        /// <summary>
        /// Reads DisplayName from the framework attribute directly. For any other attribute type,
        /// it reads a DisplayName property by reflection, then InvariantName when the first is
        /// empty. A missing property throws inside the try, so the result stays as far as it got.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Libraries can throw all kind of exceptions")]
        private static string GetDisplayName(Attribute attribute)
        {
            string v;
            Type type;
            object val;
            DisplayNameAttribute displayNameAttribute;

            v = "";
            if ((attribute != null))
            {
                displayNameAttribute = attribute as DisplayNameAttribute;
                if ((displayNameAttribute != null))
                {
                    v = displayNameAttribute.DisplayName;
                }
                else
                {
                    try
                    {
                        type = attribute.GetType();
                        val = type.GetProperty("DisplayName").GetValue(attribute, null);
                        if ((val != null))
                        {
                            v = val.ToString();
                        }
                        if ((string.IsNullOrEmpty(v)))
                        {
                            val = type.GetProperty("InvariantName").GetValue(attribute, null);
                            if ((val != null))
                            {
                                v = val.ToString();
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        if (FileUtilities.IsFatalException(exception))
                        {
                            throw;
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region IsDisplayNameAttribute

        /// <summary>
        /// Matches on the simple class name only, so same-named attribute classes from any
        /// namespace are accepted.
        /// </summary>
        private static bool IsDisplayNameAttribute(Attribute attribute)
        {
            bool v;
            Type type;

            v = false;
            if ((attribute != null))
            {
                type = attribute.GetType();

                if ((type.Name == "DisplayNameAttribute"))
                {
                    v = true;
                }
            }
            return v;
        }

        #endregion

        #region GetImageIndex

        /// <summary>
        /// Picks the tree icon index. Disabled error mode gives 0 at once, and an exact Form type
        /// uses the form index. Other types try the user-control root case, then the component's
        /// toolbox bitmap, then the default list; each step runs only while the result is 0.
        /// </summary>
        public int GetImageIndex(ImageList list)
        {
            int v;
            Type componentType;

            v = 0;
            if (this._DesignerAdapter.ErrorMode != ErrorMode2.Disabled)
            {
                componentType = this._Component.GetType();
                if ((componentType == typeof(Form)))
                {
                    v = IMAGE_INDEX_FORM;
                }
                else
                {
                    v = this.GetClassIconForUserControl();
                    if ((v == 0))
                    {
                        v = this.GetClassIconFromLibrary(list);
                    }
                    if ((v == 0))
                    {
                        v = this.GetClassIconFromDefaultList(list);
                    }
                }
            }

            return v;
        }

        #region GetClassIconFromDefaultList

        /// <summary>
        /// Uses the full type name as the image key and reuses an existing image with that key.
        /// Otherwise it adds the class bitmap, or falls back to fixed indexes: tab pages first,
        /// then any control, then any other component. Non-IComponent objects give 0.
        /// </summary>
        private int GetClassIconFromDefaultList(ImageList imageList)
        {
            int v;
            Bitmap bitmap;
            string key;

            v = 0;
            if (this._Component is IComponent)
            {
                key = this._Component.GetType().FullName;
                if ((imageList.Images.ContainsKey(key)))
                {
                    v = imageList.Images.IndexOfKey(key);
                }
                else
                {
                    bitmap = this.GetClassBitmap();
                    if ((bitmap == null))
                    {
                        if ((this._Component is TabPage))
                        {
                            v = IMAGE_INDEX_TAB_PAGE;
                        }
                        else if ((this._Component.GetType().Name.IndexOf("TabPage", StringComparison.Ordinal) >= 0))
                        {
                            // Tab page types from other libraries are recognised by "TabPage" in
                            // their simple name.
                            v = IMAGE_INDEX_TAB_PAGE;
                        }
                        else if ((this._Component is Control))
                        {
                            v = IMAGE_INDEX_CONTROL;
                        }
                        else
                        {
                            v = IMAGE_INDEX_COMPONENT;
                        }
                    }
                    else
                    {
                        v = ImageListHelper.AddImage(imageList, bitmap, key);
                    }
                }
            }
            return v;
        }

        #endregion

        #region GetClassBitmap

        /// <summary>
        /// Tries the type's embedded bitmap resource first, then the toolbox bitmap attributes.
        /// </summary>
        private Bitmap GetClassBitmap()
        {
            Bitmap v;
            ComponentTypeInfo typeInfo = (ComponentTypeInfo)this.TypeInfo;
            v = typeInfo.LoadBitmapResource();
            if (v == null)
            {
                v = this.GetClassBitmapFromLibrary();
            }
            return v;
        }

        #endregion

        #region GetComponentClassBitmap

        /// <summary>
        /// Renders the first ToolboxBitmapAttribute on the component into a new Bitmap. It returns
        /// null when there is no such attribute or it has no image; later attributes are not tried.
        /// </summary>
        private Bitmap GetComponentClassBitmap()
        {
            Bitmap v;
            AttributeCollection attributecontrols;
            ToolboxBitmapAttribute t;
            Image image;
            IComponent component;

            v = null;
            component = this._Component as IComponent;
            if ((component != null))
            {
                attributecontrols = TypeDescriptor.GetAttributes(component);
                if ((attributecontrols != null))
                {
                    foreach (Attribute loopVariable in attributecontrols)
                    {
                        t = loopVariable as ToolboxBitmapAttribute;
                        if ((t != null))
                        {
                            image = t.GetImage(component);
                            if ((image != null))
                            {
                                v = new Bitmap(image);
                            }
                            break;
                        }
                    }
                }
            }
            return v;
        }

        #endregion

        #region GetClassBitmapFromLibrary

        /// <summary>
        /// Toolbox bitmap attribute first, then the type info's attribute bitmap. Non-IComponent
        /// objects give null.
        /// </summary>
        private Bitmap GetClassBitmapFromLibrary()
        {
            Bitmap v;
            IComponent icomponent;

            v = null;
            icomponent = this._Component as IComponent;
            if ((icomponent != null))
            {
                v = this.GetComponentClassBitmap();
                if ((v == null))
                {
                    ComponentTypeInfo typeInfo = (ComponentTypeInfo)this.TypeInfo;
                    v = typeInfo.GetAttributeBitmap();
                }
            }
            return v;
        }

        #endregion

        #region GetClassIconFromLibrary

        /// <summary>
        /// Adds or reuses the toolbox bitmap under a key made of the type name and description,
        /// e.g. "My.Grid_Shows rows". Without a description the bitmap is added again under an
        /// empty key on each call. No bitmap gives 0.
        /// </summary>
        private int GetClassIconFromLibrary(ImageList imageList)
        {
            int v;
            Bitmap bitmap;
            string key;
            string description;

            v = 0;
            bitmap = this.GetComponentClassBitmap();
            if ((bitmap != null))
            {
                description = this.GetDescription();
                if (!string.IsNullOrEmpty(description))
                {
                    key = this.TypeFullName + "_" + description;
                    if ((imageList.Images.ContainsKey(key)))
                    {
                        v = imageList.Images.IndexOfKey(key);
                    }
                    else
                    {
                        v = ImageListHelper.AddImage(imageList, bitmap, key);
                    }
                }
                else
                {
                    v = ImageListHelper.AddImage(imageList, bitmap, "");
                }
            }

            return v;
        }

        #endregion

        #region GetClassIconForUserControl

        /// <summary>
        /// Returns the control index only for a UserControl that is the surface root; any other
        /// case gives 0 so the next step runs.
        /// </summary>
        private int GetClassIconForUserControl()
        {
            int v;

            v = 0;
            if ((this._Component is UserControl))
            {
                if (this.IsRootComponent)
                {
                    v = IMAGE_INDEX_CONTROL;
                }
            }

            return v;
        }

        #endregion

        #region GetDescription

        /// <summary>
        /// Text of the first DescriptionAttribute on the component, or "" when there is none or the
        /// object is not an IComponent.
        /// </summary>
        private string GetDescription()
        {
            string v;
            AttributeCollection attributecontrols;
            DescriptionAttribute desc;
            IComponent icomponent;

            v = "";
            icomponent = this._Component as IComponent;
            if (icomponent != null)
            {
                attributecontrols = TypeDescriptor.GetAttributes(icomponent);
                if ((attributecontrols != null))
                {
                    foreach (Attribute loopVariable in attributecontrols)
                    {
                        desc = loopVariable as DescriptionAttribute;
                        if ((desc != null))
                        {
                            v = desc.Description;
                            break;
                        }
                    }
                }
            }
            return v;
        }

        #endregion
        #endregion

        #region IsDesignTimeVisible

        /// <summary>
        /// True unless the type carries a DesignTimeVisibleAttribute with Visible set to false;
        /// types without the attribute count as visible.
        /// </summary>
        public bool IsDesignTimeVisible()
        {
            bool v;
            DesignTimeVisibleAttribute designTimeVisibleAttribute;
            AttributeCollection atts;

            v = true;
            atts = TypeDescriptor.GetAttributes(this._Component);
            designTimeVisibleAttribute = (DesignTimeVisibleAttribute)atts[typeof(DesignTimeVisibleAttribute)];
            if ((designTimeVisibleAttribute != null))
            {
                if ((!designTimeVisibleAttribute.Visible))
                {
                    v = false;
                }
            }
            return v;
        }

        #endregion

        #region IsSerializable

        /// <summary>
        /// Returns whether the type info reports the type as visible in the toolbox.
        /// </summary>
        public bool IsSerializable()
        {
            bool v;
            ComponentTypeInfo typeInfo = (ComponentTypeInfo)this.TypeInfo;
            v = typeInfo.IsToolboxVisible();
            return v;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Drops the wrapped reference without disposing the component itself. Afterwards most
        /// members return empty defaults, while members that call GetType on the component require
        /// it to be non-null.
        /// </summary>
        public void Dispose()
        {
            if ((this._Component != null))
            {
                this._Component = null;
            }
        }

        #endregion

        #endregion

        #region DescriptorContext

        /// <summary>
        /// Minimal descriptor context handed to TypeConverter.CreateInstance. It exposes the
        /// component and property but no container or services, never vetoes a change, and ignores
        /// change notifications.
        /// </summary>
        private class DescriptorContext : ITypeDescriptorContext, IServiceProvider
        {
            private readonly object _Component;
            private readonly PropertyDescriptor _Pd;

            public DescriptorContext(object component, PropertyDescriptor pd)
            {
                this._Component = component;
                this._Pd = pd;
            }

            IContainer ITypeDescriptorContext.Container
            {
                get { return null; }
            }

            object ITypeDescriptorContext.Instance
            {
                get { return this._Component; }
            }

            void ITypeDescriptorContext.OnComponentChanged()
            {
            }

            bool ITypeDescriptorContext.OnComponentChanging()
            {
                return true;
            }

            PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
            {
                get { return this._Pd; }
            }

            object IServiceProvider.GetService(Type serviceType)
            {
                return null;
            }
        }

        #endregion
    }
}
