/*
 * Adapts a Windows Forms design host to the program's component model. It wraps designer
 * components in ComponentAdapter objects, finds them by name through nested containers, creates
 * and destroys them, drives the selection service, and reads or binds event handlers. In editable
 * mode the constructor subscribes to the host's transaction, component-change and selection events
 * and turns them into this class's own events. Components added inside a designer transaction are
 * queued and announced only when the transaction closes, and removing a serializable component is
 * announced on the next selection change. Dispose unsubscribes the handlers and drops the
 * services, after which the methods that check the host do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Windows.Forms;
using CalsaFen.ObjectModel;
using LookupOptions = CalsaFen.Adapters.LookupOptions2;
namespace CalsaFen.Adapters
{
    internal class DesignSurfaceAdapter : ComponentHostBase, IDisposable
    {
        #region Public events
        /// <summary>
        /// Raised for each newly added, serializable toolbox component that is not the root. If the
        /// component is added inside a designer transaction, the event waits until that transaction
        /// closes.
        /// </summary>
        public event EventHandler<ComponentEventArgs2> ComponentAdded;
        /// <summary>
        /// Fired when a component name is changed.
        /// </summary>
        public event EventHandler<ComponentRenamedArgs> ComponentRenamed;
        /// <summary>
        /// Fired when a component has changed.
        /// </summary>
        public event EventHandler<ComponentChangedArgs> ComponentChanged;

        /// <summary>
        /// Fired when a component has been removed.
        /// </summary>
        public event EventHandler ComponentRemoved;

        /// <summary>
        /// Fired when the selection has changed.
        /// </summary>
        public event EventHandler SelectionChanged;
        #endregion

        #region Private members and access methods
        #region Destructor and IDisposable
        /// <summary>
        /// Only undoes the subscriptions made by the constructor and drops the service references.
        /// There is no finalizer, so a caller that never disposes leaves the handlers attached to
        /// the design host.
        /// </summary>
        public void Dispose()
        {
            CleanUp();
        }
        #endregion

        #region Private members
        /// <summary>
        /// Used to report non-fatal exceptions and show messages, and passed into every
        /// ComponentAdapter this class creates.
        /// </summary>
        private readonly PackageHost m_ProgramInstance;
        private readonly IHierarchyNode m_Context;
        /// <summary>
        /// Lazily filled by RootNode. It stays null while the host has no root component, so the
        /// lookup is retried on each access.
        /// </summary>
        private ComponentAdapter m_RootNode;
        private AssemblyOrigin m_LoadMode = AssemblyOrigin.None;
        /// <summary>
        /// Computed once in the constructor from the root component. It decides which components
        /// ExpandNestedComponents keeps and whether their nested children are added.
        /// </summary>
        private NameAssignmentMode m_SelectionMode;
        /// <summary>
        /// Set to null by CleanUp. Most methods check it first, so after disposal they return null,
        /// false or an empty result instead of throwing.
        /// </summary>
        private IDesignerHost m_DesignHost;
        private IComponentChangeService m_ComponentChangeService;
        private ISelectionService m_SelectionService;
        /// <summary>
        /// Components added while the host is in a transaction. DesignHost_TransactionClosed
        /// announces them and then empties the list, and ChangeService_ComponentChanged skips
        /// change events for components still in it.
        /// </summary>
        private List<ComponentItem> m_InTransactionDesigners = new List<ComponentItem>();
        /// <summary>
        /// Set when a serializable component is removed. While it is set, added components are
        /// ignored, and the next selection change raises the deferred ComponentRemoved and clears
        /// it.
        /// </summary>
        private bool m_Restart = false;
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// The field order matters here. m_DesignHost must be assigned before GetSelectionService
        /// and GetSelectionMode, because both read the host; GetSelectionMode reaches it through
        /// RootNode and GetRootComponent.
        /// </summary>
        public DesignSurfaceAdapter(PackageHost programInstance, IHierarchyNode context, IDesignerHost designHost, AssemblyOrigin loadMode, DesignMode designMode)
        {
            m_ProgramInstance = programInstance;
            m_Context = context;
            m_DesignHost = designHost;
            m_SelectionService = GetSelectionService();
            m_LoadMode = loadMode;
            m_SelectionMode = GetSelectionMode();
            // Only an editable surface listens to the host. In any other design mode none of this
            // class's events are ever raised, although lookups and selection still work.
            if (designMode == DesignMode.Editable)
            {
                m_DesignHost.TransactionClosed += new DesignerTransactionCloseEventHandler(DesignHost_TransactionClosed);
                m_ComponentChangeService = GetComponentChangeService();
                // The change service may be missing or may fail to resolve; in either case
                // component add, change, remove and rename notifications are simply not
                // subscribed.
                if (m_ComponentChangeService != null)
                {
                    m_ComponentChangeService.ComponentAdded += new ComponentEventHandler(ChangeService_ComponentAdded);
                    m_ComponentChangeService.ComponentChanged += new ComponentChangedEventHandler(ChangeService_ComponentChanged);
                    m_ComponentChangeService.ComponentRemoved += new ComponentEventHandler(ChangeService_ComponentRemoved);
                    m_ComponentChangeService.ComponentRename += new ComponentRenameEventHandler(ChangeService_ComponentRenamed);
                }
                if (m_SelectionService != null)
                {
                    m_SelectionService.SelectionChanged += new EventHandler(SelectionService_SelectionChanged);
                }
            }
        }
        #endregion

        #region Public methods
        public IHierarchyNode Context
        {
            get
            {
                return m_Context;
            }
        }

        public AssemblyOrigin LoadMode
        {
            get
            {
                return m_LoadMode;
            }
        }

        public NameAssignmentMode SelectionMode
        {
            get
            {
                return m_SelectionMode;
            }
        }

        /// <summary>
        /// Builds the root adapter on first access and caches it. A null result is not cached, so
        /// later calls ask the host again.
        /// </summary>
        public ComponentItem RootNode
        {
            get
            {
                if (m_RootNode == null)
                {
                    m_RootNode = GetRootComponent();
                }
                return m_RootNode;
            }
        }

        /// <summary>
        /// Reads the root component's design-time "Language" property to find the resource culture.
        /// There are three outcomes: null when there is no root or component, the property value
        /// when it exists (null if that value is not a CultureInfo), or the current culture when
        /// the property is absent.
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                ComponentItem rootNode = null;
                PropertyDescriptorCollection propertyDescriptors = null;
                PropertyDescriptor descriptor = null;
                object component = null;
                CultureInfo resourceCulture = null;

                // Retrieve resource language from root designer.
                rootNode = RootNode;
                if (rootNode != null)
                {
                    component = rootNode.Component;
                    if (component != null)
                    {
                        propertyDescriptors = TypeDescriptor.GetProperties(component);
                        if (propertyDescriptors != null)
                        {
                            try
                            {
                                descriptor = propertyDescriptors["Language"];
                            }
                            catch (Exception ex)
                            {
                                // A non-fatal failure while looking up the descriptor is treated
                                // like a missing property, so the result falls back to the current
                                // culture.
                                if (FileUtilities.IsFatalException(ex))
                                    throw;
                            }
                            if (descriptor != null)
                            {
                                object language = descriptor.GetValue(component);
                                resourceCulture = language as CultureInfo;
                            }
                            else
                                resourceCulture = CultureInfo.CurrentCulture;
                        }
                    }
                }
                return resourceCulture;
            }
        }

        /// <summary>
        /// Rebuilt on every access by wrapping each component in the host's container. Callers get
        /// a fresh list, and repeated lookups pay for the wrapping each time.
        /// </summary>
        internal List<ComponentItem> Components
        {
            get
            {
                IContainer container = null;
                ComponentCollection components = null;
                List<ComponentItem> result = new List<ComponentItem>();
                if (m_DesignHost != null)
                {
                    try
                    {
                        container = m_DesignHost.Container;
                        if (container != null)
                        {
                            components = container.Components;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A non-fatal error is reported, and the wrap below still runs with
                        // whatever collection was obtained, which may be null.
                        if (FileUtilities.IsFatalException(ex))
                            throw;
                        m_ProgramInstance.HandleException(ex, "");
                    }
                    result = ComponentAdapter.WrapAll(m_ProgramInstance, components, this);
                }
                return result;
            }
        }

        /// <summary>
        /// Asks the program for a reload action request from the project origin. The request must
        /// be an ActionHandler, or the cast throws; a null request means nothing happens.
        /// </summary>
        public void ReloadDesigner()
        {
            ActionRequest request = m_ProgramInstance.CreateActionRequest(ActionKind.ReloadDesigner, AssemblyOrigin.Project, ErrorMode.None);
            if (request != null)
            {
                ((ActionHandler)request).Execute();
            }
        }

        /// <summary>
        /// The selection is cleared before the lookup, so an unknown name leaves nothing selected.
        /// The not-found message is shown only when options is ShowMessage, and the name is passed
        /// as its format argument.
        /// </summary>
        public ComponentItem SelectControl(string name, LookupOptions options)
        {
            ComponentItem component = null;
            List<ComponentItem> components = null;

            ClearSelection();
            component = FindComponent(name);
            if (component == null)
            {
                if (options == LookupOptions.ShowMessage)
                {
                    m_ProgramInstance.ShowMessage(m_ProgramInstance.GetFormattedString("MsgControlNotFound", new string[] { name }), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                components = new List<ComponentItem>();
                components.Add(component);
                this.SelectComponents(components);
            }
            return component;
        }

        /// <summary>
        /// Names that match no component are skipped. If none match, the empty list still replaces
        /// the selection, which leaves it cleared; a null list only clears it.
        /// </summary>
        public void SelectControls(List<string> names)
        {
            ClearSelection();
            if (names != null)
            {
                ComponentItem component;
                List<ComponentItem> components = new List<ComponentItem>();
                foreach (string name in names)
                {
                    component = FindComponent(name);
                    if (component != null)
                    {
                        components.Add(component);
                    }
                }
                this.SelectComponents(components);
            }
        }

        /// <summary>
        /// Returns null for a null or empty name. Otherwise it searches the host's top-level
        /// components and, depth first, any nested containers below them.
        /// </summary>
        public ComponentItem FindComponent(string name)
        {
            ComponentAdapter result = null;
            List<ComponentItem> components = null;

            if (!string.IsNullOrEmpty(name))
            {
                components = Components;
                if (components != null)
                {
                    result = this.FindComponentByName(components, name);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null if the host is gone or transaction creation fails with a non-fatal
        /// exception. Otherwise the host's transaction is wrapped in a DesignerTransactionAdapter,
        /// and the caller owns it.
        /// </summary>
        public DesignTransactionScope CreateTransaction(string description)
        {
            DesignerTransaction transaction = null;
            DesignerTransactionAdapter result = null;

            if (m_DesignHost != null)
            {
                try
                {
                    transaction = m_DesignHost.CreateTransaction(description);
                    if (transaction != null)
                    {
                        result = new DesignerTransactionAdapter(transaction);
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                        throw;
                }
            }
            return result;
        }

        /// <summary>
        /// Exceptions are not caught here. An unknown type name throws from Type.GetType because
        /// throwOnError is true, and a missing parent throws ArgumentException.
        /// </summary>
        public ComponentItem CreateComponent(string typeName, string name, string parentName)
        {
            IComponent component = null;
            PropertyDescriptor parentProperty = null;
            IComponentInitializer initializer = null;
            ComponentItem parent = null;
            Type componentType;
            ComponentAdapter result = null;
            ComponentAdapter newComponent = null;

            try
            {
                componentType = Type.GetType(typeName, true);
                component = m_DesignHost.CreateComponent(componentType);
                // The host may have sited the component under a generated name; it is renamed to
                // the requested name straight away.
                component.Site.Name = name;
                newComponent = new ComponentAdapter(m_ProgramInstance, component, this, null);
                // A component with a control designer must be placed inside a parent. Non-visual
                // components may be created without one.
                if (string.IsNullOrEmpty(parentName))
                {
                    if (newComponent.HasControlDesigner())
                    {
                        throw new ArgumentException("Component " + name + " is a control and its parent name can't be null");
                    }
                }
                else
                {
                    parent = FindComponent(parentName);
                    if (parent == null)
                    {
                        throw new ArgumentException("Parent component " + parentName + " not found creating component " + name);
                    }
                    // The parent is assigned through the "Parent" property descriptor so the
                    // designer sees the change, rather than by adding the control to a collection
                    // directly.
                    parentProperty = TypeDescriptor.GetProperties(component)["Parent"];
                    parentProperty.SetValue(component, parent.Component);
                }
                // Only ColumnHeader gets its designer's InitializeNewComponent call, with no
                // default values. Any exception from that call is swallowed so creation still
                // succeeds.
                if (componentType == typeof(ColumnHeader))
                {
                    initializer = GetDesigner(component) as IComponentInitializer;
                    if (initializer != null)
                    {
                        try
                        {
                            initializer.InitializeNewComponent(null);
                        }
                        catch
                        {
                        }
                    }
                }
                // Ownership moves to result and the local is cleared, so the finally block
                // disposes the adapter only when an exception left creation unfinished.
                result = newComponent;
                newComponent = null;
            }
            finally
            {
                if (newComponent != null)
                {
                    newComponent.Dispose();
                    newComponent = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the host to destroy the component. A non-fatal failure is shown to the user as a
        /// message box rather than thrown, and a null item or a missing host does nothing.
        /// </summary>
        public void RemoveComponent(ComponentItem item)
        {
            IComponent component = null;

            if (m_DesignHost != null && item != null)
            {
                component = item.Component as IComponent;
                if (component != null)
                {
                    try
                    {
                        m_DesignHost.DestroyComponent(component);
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                            throw;
                        m_ProgramInstance.ShowMessage(ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
        }

        public void ClearSelection()
        {
            if (m_SelectionService != null)
            {
                // Passing null with Replace empties the current selection.
                m_SelectionService.SetSelectedComponents(null, SelectionTypes.Replace);
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when there is no selection service, for example after
        /// Dispose.
        /// </summary>
        public List<ComponentItem> SelectedComponents
        {
            get
            {
                ICollection iCollection = null;
                List<ComponentItem> selectedDocuments = null;
                if (m_SelectionService != null)
                {
                    iCollection = m_SelectionService.GetSelectedComponents();
                    selectedDocuments = ComponentAdapter.WrapAll(m_ProgramInstance, iCollection, this);
                }
                return selectedDocuments;
            }
        }

        /// <summary>
        /// IsFlagSet, IsFlagEnabled and IsFlagActive all compute their result the same way: the
        /// document's IsVisible for the given mode, or false when the document is null.
        /// </summary>
        public bool IsFlagSet(CommandItemBase document, ErrorMode visibility)
        {
            bool result = false;
            if (document != null)
            {
                result = document.IsVisible(visibility);
            }
            return result;
        }

        public bool IsFlagEnabled(CommandItemBase document, ErrorMode visibility)
        {
            bool result = false;
            if (document != null)
            {
                result = document.IsVisible(visibility);
            }
            return result;
        }

        public bool IsFlagActive(CommandItemBase document, ErrorMode visibility)
        {
            bool result = false;
            if (document != null)
            {
                result = document.IsVisible(visibility);
            }
            return result;
        }

        /// <summary>
        /// Returns null when the host is gone, when the object is not an IComponent, or when the
        /// lookup fails with a non-fatal exception.
        /// </summary>
        internal IDesigner GetDesigner(object component)
        {
            IDesigner designer = null;
            IComponent designedComponent = null;

            if (m_DesignHost != null)
            {
                try
                {
                    designedComponent = component as IComponent;

                    if (designedComponent != null)
                    {
                        designer = m_DesignHost.GetDesigner(designedComponent);
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                        throw;
                }
            }
            return designer;
        }

        /// <summary>
        /// A non-fatal failure is reported and treated as "not in a transaction", so a pending
        /// component would be announced at once instead of being queued.
        /// </summary>
        private bool IsInTransaction()
        {
            bool result = false;

            if (m_DesignHost != null)
            {
                try
                {
                    result = m_DesignHost.InTransaction;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                        throw;
                    m_ProgramInstance.HandleException(ex, "");
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an event to the property that holds its bound handler name. Returns null when the
        /// host offers no event binding service.
        /// </summary>
        private PropertyDescriptor GetEventProperty(EventDescriptor eventDescriptor)
        {
            PropertyDescriptor result = null;
            IEventBindingService eventBindingService = null;

            eventBindingService = GetEventBindingService();
            if (eventBindingService != null)
            {
                result = eventBindingService.GetEventProperty(eventDescriptor);
            }
            return result;
        }

        /// <summary>
        /// Returns false for every name.
        /// </summary>
        public bool CanRename(string name)
        {
            return false;
        }

        /// <summary>
        /// A depth-first search by component name. Each item is checked by name first; if it
        /// doesn't match, the search descends into that item's nested container, if its site offers
        /// one. Every list item must be a ComponentAdapter, because the foreach cast throws
        /// otherwise.
        /// </summary>
        private ComponentAdapter FindComponentByName(List<ComponentItem> selectableComponents, string oldname)
        {
            ComponentAdapter result = null;
            ISite site = null;
            INestedContainer container = null;
            List<ComponentItem> childControls = null;

            if (!string.IsNullOrEmpty(oldname))
            {
                if (selectableComponents != null)
                {
                    foreach (ComponentAdapter selectableComponent in selectableComponents)
                    {
                        string name = selectableComponent.GetComponentName();
                        if (name == oldname)
                        {
                            result = selectableComponent;
                        }
                        else
                        {
                            site = selectableComponent.Site;
                            if (site != null)
                            {
                                container = (INestedContainer)site.GetService(typeof(INestedContainer));
                                if (container != null)
                                {
                                    childControls = ComponentAdapter.WrapAll(m_ProgramInstance, container.Components, this);
                                    result = this.FindComponentByName(childControls, oldname);
                                }
                            }
                        }
                        // Stops at the first match, whether it was found directly or in a nested
                        // container, so with duplicate names the earliest match in depth-first
                        // order wins.
                        if (result != null)
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Filters the given components by selection mode and, in Controls mode, adds their nested
        /// children. For example, in Controls mode with [panel, timer], where only panel reports
        /// IsComponent, the result is [panel] followed by panel's nested components not already in
        /// the list.
        /// </summary>
        internal List<ComponentItem> ExpandNestedComponents(List<ComponentItem> selectableComponents)
        {
            List<ComponentItem> requestedChildren = new List<ComponentItem>();
            List<ComponentItem> nestedChildren = new List<ComponentItem>();
            List<ComponentItem> childControls = null;
            INestedContainer container = null;
            ISite site = null;

            if (selectableComponents != null)
            {
                foreach (ComponentAdapter selectableComponent in selectableComponents)
                {
                    // Controls and Activities keep only items reporting IsComponent; Components
                    // and Elements keep every item. None, the mode when there is no root, keeps
                    // nothing, so the method returns an empty list.
                    switch (m_SelectionMode)
                    {
                        case NameAssignmentMode.Controls:
                        case NameAssignmentMode.Activities:
                            if (selectableComponent.IsComponent)
                                requestedChildren.Add(selectableComponent);
                            break;
                        case NameAssignmentMode.Components:
                        case NameAssignmentMode.Elements:
                            requestedChildren.Add(selectableComponent);
                            break;
                    }
                }
            }


            // The expansion goes only one level deep: the nested children gathered here are not
            // expanded themselves.
            switch (m_SelectionMode)
            {
                case NameAssignmentMode.Activities:
                    break;
                case NameAssignmentMode.Controls:
                    foreach (ComponentAdapter requestedChild in requestedChildren)
                    {
                        site = requestedChild.Site;
                        if (site != null)
                        {
                            container = (INestedContainer)site.GetService(typeof(INestedContainer));
                            if (container != null)
                            {
                                childControls = ComponentAdapter.WrapAll(m_ProgramInstance, container.Components, this);
                                if (childControls != null)
                                {
                                    foreach (ComponentItem childControl in childControls)
                                    {
                                        if (!requestedChildren.Contains(childControl))
                                            nestedChildren.Add(childControl);
                                    }
                                }
                            }
                        }
                    }
                    // The nested children are collected in a separate list and appended
                    // afterwards, because adding to requestedChildren while looping over it would
                    // throw.
                    foreach (ComponentAdapter childControl in nestedChildren)
                    {
                        requestedChildren.Add(childControl);
                    }
                    break;
            }
            return requestedChildren;
        }

        /// <summary>
        /// Despite its name, this binds an event handler. propertyName is looked up as an event and
        /// propertyValue is written into that event's binding property, but only when no handler is
        /// bound yet, so an existing binding is left alone.
        /// </summary>
        public void SetPropertyValue(ComponentItem newComponent, string propertyName, string propertyValue)
        {
            EventDescriptor myEventDescriptor = null;
            PropertyDescriptor myPropertyDescriptor = null;
            IComponentChangeService myChangeService = null;
            ISite mySite = null;
            ComponentAdapter myComponent = newComponent as ComponentAdapter;

            if (myComponent != null)
            {
                myEventDescriptor = myComponent.GetEvent(propertyName);

                if (myEventDescriptor != null)
                {
                    myPropertyDescriptor = this.GetEventProperty(myEventDescriptor);
                    if (myPropertyDescriptor != null)
                    {
                        object resultname = myPropertyDescriptor.GetValue(myComponent.Component);
                        if (resultname == null)
                        {
                            mySite = myComponent.Site;
                            if (mySite != null)
                            {
                                // OnComponentChanging before the write and OnComponentChanged
                                // after it are the designer's change protocol, so the host can
                                // record the edit; the old value passed is null because the
                                // binding was empty.
                                myChangeService = (IComponentChangeService)mySite.GetService(
                                    typeof(IComponentChangeService));
                                myChangeService.OnComponentChanging(myComponent.Component,
                                    myPropertyDescriptor);

                                myPropertyDescriptor.SetValue(myComponent.Component, propertyValue);

                                myChangeService.OnComponentChanged(myComponent.Component,
                                    myPropertyDescriptor, null, propertyValue);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns a map from binding property name to handler name, containing only events that
        /// already have a handler. It returns null, not an empty map, when there are none, when
        /// there is no event binding service, or when the component is null.
        /// </summary>
        public Dictionary<string, string> GetEventBindings(string propertyName, ComponentItem component)
        {
            Dictionary<string, string> result = null;
            PropertyDescriptor myPropertyDescriptor = null;
            EventDescriptorCollection myEventDescriptorCollection = null;
            object myPropertyValue = null;
            string returnPropertyName = null, returnPropertyValue = null;
            object myComponent = null;
            if (component != null)
            {
                myComponent = component.Component;
                if (myComponent != null)
                {
                    myEventDescriptorCollection = TypeDescriptor.GetEvents(myComponent);
                    if (myEventDescriptorCollection != null)
                    {
                        foreach (EventDescriptor myEventDescriptor in myEventDescriptorCollection)
                        {
                            myPropertyDescriptor = this.GetEventProperty(myEventDescriptor);
                            if (myPropertyDescriptor != null)
                            {
                                myPropertyValue = myPropertyDescriptor.GetValue(myComponent);
                                if (myPropertyValue != null)
                                {
                                    if (result == null)
                                        result = new Dictionary<string, string>();
                                    returnPropertyName = myPropertyDescriptor.Name;
                                    returnPropertyValue = myPropertyValue.ToString();
                                    result.Add(returnPropertyName, returnPropertyValue);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the event binding service to show the code view; it does nothing if no service is
        /// available.
        /// </summary>
        public void ShowEventCode()
        {
            IEventBindingService myBindingService = null;
            myBindingService = GetEventBindingService();
            if (myBindingService != null)
            {
                myBindingService.ShowCode();
            }
        }
        #endregion

        #region Support functions
        /// <summary>
        /// Replaces the whole selection with the underlying components of the given items. A null
        /// list leaves the selection as it is; an empty list clears it.
        /// </summary>
        private void SelectComponents(List<ComponentItem> selectedComponents)
        {
            List<object> components = null;
            if (m_SelectionService != null)
            {
                if (selectedComponents != null)
                {
                    components = new List<object>();
                    foreach (ComponentItem selectedComponent in selectedComponents)
                    {
                        components.Add(selectedComponent.Component);
                    }
                    m_SelectionService.SetSelectedComponents(components, SelectionTypes.Replace);
                }
            }
        }

        /// <summary>
        /// Adds each design-time-visible component to result, skipping the root, designer controls
        /// and activities, and then lets each one collect its items recursively, starting at level
        /// 1. Every element of components must be a ComponentAdapter for the foreach cast to
        /// succeed.
        /// </summary>
        private static void CollectVisibleItems(List<ComponentItem> components, List<ComponentItem> items, ChildSource childSource, ItemFilterFlags filter, List<ComponentItem> result)
        {
            List<ComponentItem> children = null;
            int level = 0;
            int index = -1;

            if (components != null)
            {
                foreach (ComponentAdapter component in components)
                {
                    if (component.IsRootComponent || component.IsDesignerControl || component.IsActivity())
                        continue;
                    if (component.IsDesignTimeVisible())
                    {
                        result.Add(component);
                        level = 1;
                        children = GetChildList(component, childSource, result);
                        // In Flat mode the children argument is the same result list being filled
                        // here, so nested items end up in one flat list; in Hierarchical mode they
                        // go into the component's own Children.
                        component.CollectItems(components, items, childSource, filter, SortMode.None, ChildMode.Recursive, "", level, children, ref index);
                    }
                }
            }
        }

        /// <summary>
        /// Any ChildSource other than Flat or Hierarchical yields null.
        /// </summary>
        private static List<ComponentItem> GetChildList(ComponentItem item, ChildSource childSource, List<ComponentItem> list)
        {
            List<ComponentItem> result = null;
            switch (childSource)
            {
                case ChildSource.Flat:
                    result = list;
                    break;
                case ChildSource.Hierarchical:
                    result = item.Children;
                    break;
            }
            return result;
        }

        /// <summary>
        /// A root that is an activity selects Activities mode and any other root selects Controls.
        /// With no root the mode stays None.
        /// </summary>
        private NameAssignmentMode GetSelectionMode()
        {
            NameAssignmentMode result = NameAssignmentMode.None;
            ComponentItem rootNode = null;

            rootNode = RootNode;
            if (rootNode != null)
            {
                if (rootNode.IsActivity())
                {
                    result = NameAssignmentMode.Activities;
                }
                else
                {
                    result = NameAssignmentMode.Controls;
                }
            }
            return result;
        }

        /// <summary>
        /// Wraps the host's root component in a new adapter. A non-fatal error while reading it is
        /// reported and gives null.
        /// </summary>
        private ComponentAdapter GetRootComponent()
        {
            object root = null;
            ComponentAdapter result = null;

            try
            {
                if (m_DesignHost != null)
                {
                    root = m_DesignHost.RootComponent;
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                    throw;
                m_ProgramInstance.HandleException(ex, "");
            }

            if (root != null)
            {
                result = new ComponentAdapter(m_ProgramInstance, root, this, null);
            }
            return result;
        }
        /// <summary>
        /// Returns the ISelectionService if available. This may throw.
        /// </summary>
        private ISelectionService GetSelectionService()
        {
            ISelectionService result = null;
            IServiceProvider provider = null;
            if (m_DesignHost != null)
            {
                try
                {
                    // The design host is used as the service provider. A service of the wrong type
                    // makes the cast throw, and that counts as a non-fatal error here.
                    provider = m_DesignHost;
                    result = (ISelectionService)provider.GetService(typeof(ISelectionService));
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the IEventBindingService if available. This may throw.
        /// </summary>
        private IEventBindingService GetEventBindingService()
        {
            IEventBindingService result = null;
            IServiceProvider provider = null;
            if (m_DesignHost != null)
            {
                try
                {
                    provider = m_DesignHost;
                    result = (IEventBindingService)provider.GetService(typeof(IEventBindingService));
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the IComponentChangeService if available. This may throw.
        /// </summary>
        private IComponentChangeService GetComponentChangeService()
        {
            IComponentChangeService result = null;
            IServiceProvider provider = null;
            if (m_DesignHost != null)
            {

                try
                {
                    provider = m_DesignHost;
                    result = (IComponentChangeService)provider.
                        GetService(typeof(IComponentChangeService));
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    m_ProgramInstance.HandleException(ex, "");
                }
            }
            return result;
        }
        /// <summary>
        /// Fired when a designer transaction has been closed.
        /// </summary>
        private void DesignHost_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
        {
            try
            {
                if (ComponentAdded != null)
                {
                    foreach (ComponentAdapter uiDesignerWindow in m_InTransactionDesigners)
                    {
                        ComponentAdded.Invoke(this, new ComponentEventArgs2(uiDesignerWindow));
                    }
                }
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
            // The queue is cleared outside the try block so a failing handler cannot leave stale
            // entries that would later block ComponentChanged events.
            m_InTransactionDesigners.Clear();
        }

        private void ChangeService_ComponentAdded(object sender, ComponentEventArgs e)
        {
            object component;
            ComponentAdapter designerDocument = null;

            // Additions are ignored while a serializable removal is still waiting to be reported
            // on the next selection change.
            if (m_Restart)
                return;

            try
            {
                component = e.Component;
                if (component != null)
                {
                    designerDocument = new ComponentAdapter(m_ProgramInstance, component, this, null);

                    // The filters run in order: program-wide suppression flags first, then the
                    // root, non-serializable components, and anything not newly dropped from the
                    // toolbox. Any of them ends the handler without raising an event.
                    if (m_ProgramInstance.IgnoreComponentAdded)
                        return;
                    if (m_ProgramInstance.UpdatingControls)
                        return;
                    if (designerDocument.IsRootComponent)
                        return;
                    if (!designerDocument.IsSerializable())
                        return;
                    if (!designerDocument.IsNewToolboxItem())
                        return;


                    // Inside a transaction the adapter is queued for DesignHost_TransactionClosed
                    // instead of being announced now.
                    if (this.IsInTransaction())
                        m_InTransactionDesigners.Add(designerDocument);
                    else if (ComponentAdded != null)
                        ComponentAdded.Invoke(this, new ComponentEventArgs2(designerDocument));
                }
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
        }

        private void ChangeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            object component;
            ComponentAdapter designerDocument = null;
            MemberDescriptor memberDescriptor = null;
            string memberName = "";

            try
            {
                component = e.Component;
                if (component != null)
                {
                    designerDocument = new ComponentAdapter(m_ProgramInstance, component, this, null);
                    // Skips changes to components still waiting in the transaction queue, as
                    // decided by the list's equality check against this new adapter, so a
                    // component is not reported as changed before it has been announced as added.
                    if (m_InTransactionDesigners.Contains(designerDocument))
                        return;

                    memberDescriptor = e.Member;
                    if (memberDescriptor != null)
                    {
                        memberName = memberDescriptor.Name;
                    }

                    if (this.ComponentChanged != null)
                        this.ComponentChanged.Invoke(this, new ComponentChangedArgs(designerDocument, memberName));
                }
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
            finally
            {
                // The adapter is disposed once the handlers return, so subscribers must not keep
                // the ComponentChangedArgs component beyond the event.
                if (null != designerDocument)
                {
                    designerDocument.Dispose();
                    designerDocument = null;
                }
            }
        }

        private void ChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
        {
            object component = null;
            ComponentAdapter designerDocument = null;
            try
            {
                component = e.Component;
                if (component != null)
                {
                    designerDocument = new ComponentAdapter(m_ProgramInstance, component, this, null);

                    // A serializable removal is not reported here. The flag defers the
                    // ComponentRemoved event to the next selection change. Any other removal is
                    // reported at once.
                    if (designerDocument.IsSerializable())
                    {
                        m_Restart = true;
                    }
                    else
                    {
                        if (null != ComponentRemoved)
                            this.ComponentRemoved.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
            finally
            {
                if (null != designerDocument)
                {
                    designerDocument.Dispose();
                    designerDocument = null;
                }
            }
        }

        private void ChangeService_ComponentRenamed(object sender, ComponentRenameEventArgs e)
        {
            ComponentItem selectableComponent = null;

            try
            {
                // The adapter is built only when someone is subscribed. It carries the new
                // component state plus the old name from the event.
                if (null != ComponentRenamed)
                {
                    object component = e.Component;
                    if (component != null)
                    {
                        selectableComponent = new ComponentAdapter(m_ProgramInstance, component, this, null);
                        this.ComponentRenamed.Invoke(this,
                            new ComponentRenamedArgs(selectableComponent, e.OldName));
                    }
                }
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
            finally
            {
                // Disposed after the handlers return, so subscribers must not keep the renamed
                // component wrapper.
                if (null != selectableComponent)
                {
                    ((IDisposable)selectableComponent).Dispose();
                    selectableComponent = null;
                }
            }
        }

        private void SelectionService_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                // The flag is cleared before raising the event so that a throwing handler cannot
                // make the deferred removal fire again. ComponentRemoved is always raised before
                // SelectionChanged.
                if (m_Restart)
                {
                    m_Restart = false;
                    ComponentRemoved?.Invoke(this, EventArgs.Empty);
                }
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                m_ProgramInstance.HandleException(ex, "");
            }
        }

        /// <summary>
        /// Resets the pending state and detaches each handler. A new delegate built from the same
        /// method and target compares equal to the subscribed one, so the removals succeed. Nulling
        /// the services makes a second call do nothing.
        /// </summary>
        private void CleanUp()
        {
            m_Restart = false;
            if (m_InTransactionDesigners != null)
            {
                m_InTransactionDesigners.Clear();
            }

            if (m_SelectionService != null)
            {
                m_SelectionService.SelectionChanged -= new EventHandler(SelectionService_SelectionChanged);
            }
            if (m_ComponentChangeService != null)
            {
                m_ComponentChangeService.ComponentAdded -= new ComponentEventHandler(ChangeService_ComponentAdded);
                m_ComponentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ChangeService_ComponentChanged);
                m_ComponentChangeService.ComponentRemoved -= new ComponentEventHandler(ChangeService_ComponentRemoved);
                m_ComponentChangeService.ComponentRename -= new ComponentRenameEventHandler(ChangeService_ComponentRenamed);
            }

            if (m_DesignHost != null)
            {
                m_DesignHost.TransactionClosed -= new DesignerTransactionCloseEventHandler(DesignHost_TransactionClosed);
            }
            m_SelectionService = null;
            m_ComponentChangeService = null;
            m_DesignHost = null;
        }
        #endregion
    }
}
