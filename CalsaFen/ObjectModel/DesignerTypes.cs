using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace CalsaFen.ObjectModel
{
    using CalsaFen.Adapters;

    /// <summary>
    /// A transaction of a designer: the changes made inside it are undone as one (DesignerTransactionAdapter implements it).
    /// </summary>
    internal interface DesignTransactionScope
    {
        void Commit();

        void Cancel();
    }

    /// <summary>
    /// The designer of a document (a Windows Forms designer in Visual Studio), as its callers hold it
    /// (DesignSurfaceAdapter implements it).
    /// </summary>
    internal interface ComponentHostBase : IDisposable
    {
        /// <summary>A component was added to the designer (after the transaction that added it, if any).</summary>
        event EventHandler<ComponentEventArgs2> ComponentAdded;

        /// <summary>A component name was changed.</summary>
        event EventHandler<ComponentRenamedArgs> ComponentRenamed;

        /// <summary>A component has changed.</summary>
        event EventHandler<ComponentChangedArgs> ComponentChanged;

        /// <summary>A component has been removed.</summary>
        event EventHandler ComponentRemoved;

        /// <summary>The selection of the designer has changed.</summary>
        event EventHandler SelectionChanged;

        /// <summary>The project item whose designer this is.</summary>
        IHierarchyNode Context { get; }

        /// <summary>The language of the project item.</summary>
        AssemblyOrigin LoadMode { get; }

        /// <summary>What the designer holds, which decides how components are selected and renamed.</summary>
        NameAssignmentMode SelectionMode { get; }

        /// <summary>The root component (the form itself); null when the designer has none.</summary>
        ComponentItem RootNode { get; }

        /// <summary>The language of the resources of the root component.</summary>
        CultureInfo Culture { get; }

        List<ComponentItem> SelectedComponents { get; }

        void ReloadDesigner();

        ComponentItem SelectControl(string name, LookupOptions2 options);

        void SelectControls(List<string> names);

        /// <summary>The component of the given name, nested components included; null when there is none.</summary>
        ComponentItem FindComponent(string name);

        /// <summary>
        /// The changes made before the returned scope is committed or cancelled are undone as one.
        /// </summary>
        DesignTransactionScope CreateTransaction(string description);

        ComponentItem CreateComponent(string typeName, string name, string parentName);

        void RemoveComponent(ComponentItem item);

        void ClearSelection();

        bool IsFlagSet(CommandItemBase document, ErrorMode visibility);

        bool IsFlagEnabled(CommandItemBase document, ErrorMode visibility);

        bool IsFlagActive(CommandItemBase document, ErrorMode visibility);

        /// <summary>Whether a component that the designer does not hold can be given the name.</summary>
        bool CanRename(string name);

        void SetPropertyValue(ComponentItem newComponent, string propertyName, string propertyValue);

        /// <summary>The events of a component bound to a handler: event property name -> handler name; null when none.</summary>
        Dictionary<string, string> GetEventBindings(string propertyName, ComponentItem component);

        void ShowEventCode();
    }

    /// <summary>
    /// What a designer holds, which decides how its components are selected and renamed.
    /// </summary>
    internal enum NameAssignmentMode
    {
        /// <summary>The designer has no root component.</summary>
        None = 0,

        /// <summary>A Windows Forms designer: components renamed through their site.</summary>
        WindowsForms,

        /// <summary>A workflow designer.</summary>
        Activities,

        /// <summary>A designer of components, all of them selectable.</summary>
        Components,

        /// <summary>A WPF designer: elements renamed through their Name property.</summary>
        Wpf,

        /// <summary>An ASP.NET page: controls renamed through their ID property.</summary>
        AspNet,

        /// <summary>A page of a web application project: controls renamed through their ID property.</summary>
        WebApplication,

        /// <summary>The name DesignSurfaceAdapter gives to WindowsForms.</summary>
        Controls = WindowsForms,

        /// <summary>The name DesignSurfaceAdapter gives to Wpf.</summary>
        Elements = Wpf
    }

    /// <summary>
    /// Where the children of a component are collected: into one flat list or into each parent's own list.
    /// </summary>
    internal enum ChildSource
    {
        /// <summary>
        /// All children, at every level collected, go into one list.
        /// </summary>
        Flat = 0,
        /// <summary>
        /// Each parent's children go into that parent's own list.
        /// </summary>
        Hierarchical
    }

    /// <summary>
    /// Whether the children of the children of a component are collected too.
    /// </summary>
    internal enum ChildMode
    {
        /// <summary>Only the direct children.</summary>
        Direct = 0,

        /// <summary>The children at every level.</summary>
        Recursive
    }

    /// <summary>
    /// How the controls of a parent are ordered when they are collected.
    /// </summary>
    internal enum SortMode
    {
        /// <summary>Not ordered.</summary>
        None = 0,

        /// <summary>By their tab index.</summary>
        Default,

        /// <summary>By name.</summary>
        Alphabetic,

        /// <summary>By their place on the form (ControlOrderComparer), which gives the tab index to set.</summary>
        TabIndexComputed
    }

    /// <summary>
    /// Which components are collected.
    /// </summary>
    [Flags]
    internal enum ItemFilterFlags
    {
        /// <summary>
        /// No filter: every component is collected, those of nested containers included.
        /// </summary>
        None = 0,

        /// <summary>The components of nested containers are left out.</summary>
        SkipNestedComponents = 1,

        /// <summary>Only the controls that can hold a tab order of their own.</summary>
        TabParentsOnly = 2
    }

    /// <summary>
    /// Whether a check that finds a read-only file tells the user.
    /// </summary>
    internal enum AccessMode
    {
        /// <summary>Nothing is shown; the caller only learns whether the file is read-only.</summary>
        ReadOnly = 0,

        /// <summary>A message tells the user that the file is read-only.</summary>
        Warn
    }

    /// <summary>
    /// How StringHelper's text functions cut a text at a delimiter: which occurrence (First, Last) or, for
    /// ReadSubStringBefore/After and GetTextBefore/After, what is returned when the delimiter is missing
    /// (the logic is the OS layer's StringLibrary: GetString{Before,After}{First,Last}OccurrenceOfString with
    /// ReturnExpressionIfDelimiterNotFound).
    /// </summary>
    internal enum SplitMode
    {
        /// <summary>At the first occurrence.</summary>
        First = 0,

        /// <summary>At the last occurrence.</summary>
        Last,

        /// <summary>The whole text is returned when the delimiter is missing.</summary>
        WholeIfMissing,

        /// <summary>An empty text is returned when the delimiter is missing.</summary>
        EmptyIfMissing,

        /// <summary>The name AssemblyAdapter gives to First.</summary>
        Default = First,

        /// <summary>The name ProjectAdapter gives to First ("keep left part until first comma").</summary>
        Left = First,

        /// <summary>The name ComponentTypeInfo gives to WholeIfMissing.</summary>
        Collect = WholeIfMissing,

        /// <summary>The name ComponentTypeInfo gives to EmptyIfMissing.</summary>
        NotCollect = EmptyIfMissing
    }

    /// <summary>
    /// The last argument of StringHelper's text functions: how the delimiter is compared, or (with
    /// ReadSubStringBefore/After, whose SplitMode says what is returned when it is missing) which occurrence is taken.
    /// </summary>
    internal enum TrimMode
    {
        /// <summary>Ordinal comparison.</summary>
        None = 0,

        /// <summary>The delimiter compared without case.</summary>
        IgnoreCase,

        /// <summary>At the first occurrence.</summary>
        First
    }

    /// <summary>
    /// A component was added to a designer.
    /// </summary>
    internal class ComponentEventArgs2 : EventArgs
    {
        internal ComponentEventArgs2(ComponentItem component)
        {
            this.Component = component;
        }

        internal ComponentItem Component { get; }
    }

    /// <summary>
    /// A component of a designer has changed; the component is released when the handlers return.
    /// </summary>
    internal class ComponentChangedArgs : EventArgs
    {
        internal ComponentChangedArgs(ComponentItem component, string memberName)
        {
            this.Component = component;
            this.MemberName = memberName;
        }

        internal ComponentItem Component { get; }

        /// <summary>The property or event that changed; empty when not known.</summary>
        internal string MemberName { get; }
    }

    /// <summary>
    /// A component of a designer was renamed; the component is released when the handlers return.
    /// </summary>
    internal class ComponentRenamedArgs : EventArgs
    {
        internal ComponentRenamedArgs(ComponentItem component, string oldName)
        {
            this.Component = component;
            this.OldName = oldName;
        }

        internal ComponentItem Component { get; }

        internal string OldName { get; }
    }
}

namespace CalsaFen.Adapters
{
    /// <summary>
    /// A site in design mode, with no container and no services, given to a component created only to initialize its
    /// designer (ComponentTypeInfo reads the properties the designer filters).
    /// </summary>
    internal class DesignSite : ISite
    {
        public IComponent Component
        {
            get { return null; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            // The site reports design mode, so the component and its designer initialize as they
            // would on a design surface.
            get { return true; }
        }

        /// <summary>
        /// The name is the only state the site keeps; Component and Container are always null.
        /// </summary>
        public string Name { get; set; }

        public object GetService(Type serviceType)
        {
            // Every service request gets null, so a designer initialized here finds no host
            // service.
            return null;
        }
    }

    /// <summary>
    /// The place of a control among the controls of its parent, for ordering controls (ControlOrderComparer).
    /// </summary>
    internal static class ControlOrder
    {
        /// <summary>
        /// The Left of the control of the given name inside the parent: for a page of a tab control, the left of its tab;
        /// 0 when the parent holds no such control.
        /// </summary>
        internal static int GetLeft(PackageHost adapter, object parent, string name)
        {
            // The result is also 0 when the parent is not a control or the name is null or empty.
            int result = 0;
            Control parentControl = parent as Control;
            if (parentControl != null && !string.IsNullOrEmpty(name))
            {
                try
                {
                    Control child = FindChild(parentControl, name);
                    if (child != null)
                    {
                        TabControl tabControl = parentControl as TabControl;
                        TabPage page = child as TabPage;
                        if (tabControl != null && page != null)
                        {
                            // Pages all stand at the same place: their tabs give the order.
                            int index = tabControl.TabPages.IndexOf(page);
                            // Without a window handle the tab index is used instead of a pixel
                            // edge. All pages of one tab control get the same kind of value, so
                            // their order holds either way.
                            result = index;
                            if (index >= 0 && tabControl.IsHandleCreated)
                            {
                                // GetTabRect gives the tab's bounds inside the tab control, so its
                                // Left orders the pages as their tabs stand.
                                result = tabControl.GetTabRect(index).Left;
                            }
                        }
                        else
                        {
                            result = child.Left;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Fatal exceptions go on up. Any other is reported to the host, when there is
                    // one, and 0 is returned.
                    if (FileUtilities.IsFatalException(ex))
                        throw;
                    if (adapter != null)
                        adapter.HandleException(ex, "");
                }
            }
            return result;
        }

        private static Control FindChild(Control parent, string name)
        {
            Control result = null;
            foreach (Control child in parent.Controls)
            {
                // The designer name is the site's, so it wins over Name. The first child that
                // matches, ignoring case, is taken.
                string childName = child.Site != null ? child.Site.Name : child.Name;
                if (string.Equals(childName, name, StringComparison.OrdinalIgnoreCase))
                {
                    result = child;
                    break;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// The place of a component inside a ToolStripContainer, for ordering its panels and tool strips from top to bottom.
    /// </summary>
    internal static class ToolStripOrder
    {
        /// <summary>
        /// The Top of the component inside the container (a panel, a tool strip in a panel, or a tool strip item);
        /// 0 when it is neither a control nor a tool strip item.
        /// </summary>
        internal static int GetTop(ToolStripContainer parent, IComponent component)
        {
            // A component that is neither a control nor a tool strip item leaves the loop with
            // nothing to sum, giving 0.
            int result = 0;
            Control control = component as Control;
            ToolStripItem item = component as ToolStripItem;
            // An item's Bounds are relative to its owning tool strip, so the sum goes on from the
            // owner. An item with no owner gives only its own Top.
            if (control == null && item != null)
            {
                result = item.Bounds.Top;
                control = item.Owner;
            }
            else if (control != null)
            {
                result = control.Top;
                // A control's Top is relative to its parent, so the sum goes on from the parent.
                control = control.Parent;
            }

            // The Tops are summed up to the container, each relative to its own parent. Example: a
            // tool strip at Top 3 inside a panel at Top 25 gives 28. When the container is not
            // among the parents, the sum runs up to the top-level control.
            while (control != null && !object.ReferenceEquals(control, parent))
            {
                result += control.Top;
                control = control.Parent;
            }
            return result;
        }
    }
}
