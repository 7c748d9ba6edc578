/*
 * Drives a Microsoft Forms UserForm designer through its COM object model. It lists the form, its
 * controls, and the pages and tabs of MultiPage and TabStrip controls as VbComponent wrappers. It
 * reads and sets the designer selection and sends copy, cut, paste, create and delete to the right
 * container. Most operations start with GetUserForm, which opens the designer window when none is
 * open and then gets the form from the host component. COM objects come as ComHandle wrappers from
 * the context's ComHelper, and most paths release them in finally blocks and clear their locals.
 * Name lookups go through AllComponents, which builds a new list from the designer on every read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Microsoft.Vbe.Interop.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using SetupMode = CalsaFen.HostExtensibility.Abstractions.ApplyMode;

namespace CalsaFen.HostExtensibility.Implementations
{
	internal class FormsComponentHost : HostComponentBase, IDisposable
	{
		private readonly IRegistry m_registry;
		private readonly HostContext m_context;
		private readonly ElementContainer m_host;
		/// <summary>
		/// Filled lazily by RootComponent; SelectedComponents and AllComponents build their own
		/// wrappers instead of reusing this one.
		/// </summary>
		private VbComponent m_rootComponent;
		/// <summary>
		/// Starts as None but is always overwritten with FormsDesigner by the constructor.
		/// </summary>
		private HostFeature m_status = HostFeature.None;
		private HostMode m_mode;

		public event EventHandler<ComponentAddedEventArgs> ComponentAdded;
		public event EventHandler<ComponentChangedEventArgs> ComponentChanged;
		public event EventHandler SelectionChanged;
		public event EventHandler Refreshed;
		public event EventHandler<ComponentSelectedEventArgs> ComponentSelected;

		/// <summary>
		/// The mode always comes from GetDefaultMode, so every instance starts in Designer mode.
		/// </summary>
		public FormsComponentHost(IRegistry registry, HostContext context, ElementContainer host, SetupMode setupMode)
		{
			m_registry = registry;
			m_context = context;
			m_host = host;
			m_status = HostFeature.FormsDesigner;
			m_mode = GetDefaultMode();
			Initialize();
		}

		public ElementContainer Host
		{
			get
			{
				return m_host;
			}
		}

		public HostFeature Status
		{
			get
			{
				return m_status;
			}
		}

		public HostMode Mode
		{
			get
			{
				return m_mode;
			}
		}

		/// <summary>
		/// Always the invariant culture, whatever the host or thread culture is.
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				return CultureInfo.InvariantCulture;
			}
		}

		/// <summary>
		/// Created on first read; if no form can be obtained, CreateRootComponent returns null and
		/// the field stays null, so the next read tries again.
		/// </summary>
		public ICodeMember RootComponent
		{
			get
			{
				if (m_rootComponent == null)
				{
					m_rootComponent = CreateRootComponent();
				}
				return m_rootComponent;
			}
		}

		public void Dispose()
		{
			ReleaseResources();
		}

		private void Initialize()
		{
		}

		private void ReleaseResources()
		{
		}

		private static HostMode GetDefaultMode()
		{
			return HostMode.Designer;
		}

		/// <summary>
		/// Clears every control's selection first, so this replaces the selection; an unknown name
		/// returns null and leaves nothing selected.
		/// </summary>
		public ICodeMember SelectComponent(string name)
		{
			ClearSelection();
			ICodeMember component = FindComponent(name);
			if (component != null)
			{
				List<ICodeMember> components = new List<ICodeMember>();
				components.Add(component);
				SelectComponentList(components);
			}
			return component;
		}

		/// <summary>
		/// Unknown names are dropped without error, so ["TextBox1", "Missing"] selects only
		/// TextBox1; a null list just clears the selection.
		/// </summary>
		public void SelectComponents(List<string> names)
		{
			ClearSelection();
			if (names != null)
			{
				List<ICodeMember> components = new List<ICodeMember>();
				foreach (string name in names)
				{
					ICodeMember component = FindComponent(name);
					if (component != null)
					{
						components.Add(component);
					}
				}
				SelectComponentList(components);
			}
		}

		/// <summary>
		/// A null or empty name returns null without touching COM; otherwise the current component
		/// list is built and searched case-insensitively.
		/// </summary>
		public ICodeMember FindComponent(string name)
		{
			VbComponent component = null;
			if (!string.IsNullOrEmpty(name))
			{
				List<ICodeMember> components = AllComponents;
				if (components != null)
				{
					component = FindByName(components, name);
				}
			}
			return component;
		}

		/// <summary>
		/// Uses the parent of the first selected item. It falls back to RootComponent when nothing
		/// is selected or that item has no parent.
		/// </summary>
		private ICodeMember GetSelectionParent()
		{
			ICodeMember parent = null;
			List<ICodeMember> selected = SelectedComponents;
			if (selected != null && selected.Count > 0)
			{
				parent = selected[0].Parent;
			}
			if (parent == null)
			{
				parent = RootComponent;
			}
			return parent;
		}

		/// <summary>
		/// A selected Page or Frame is itself the target because it can hold controls; any other
		/// selection pastes into its parent, and with no target the form root is used.
		/// </summary>
		private ICodeMember GetPasteTarget()
		{
			ICodeMember target = null;
			List<ICodeMember> selected = SelectedComponents;
			if (selected != null && selected.Count > 0)
			{
				ICodeMember first = selected[0];
				if (first.ComObject is Page || first.ComObject is Frame)
				{
					target = first;
				}
				else
				{
					target = first.Parent;
				}
			}
			if (target == null)
			{
				target = RootComponent;
			}
			return target;
		}

		/// <summary>
		/// The Forms Copy call is made on the container found by GetSelectionParent, not on the
		/// selected controls themselves; a container that is not a Page, Frame or UserForm makes
		/// this a no-op.
		/// </summary>
		public void Copy()
		{
			ICodeMember container = GetSelectionParent();
			if (container == null)
			{
				return;
			}

			Page page = container.ComObject as Page;
			Frame frame = container.ComObject as Frame;
			UserForm form = container.ComObject as UserForm;
			if (page != null)
			{
				((IPage)page).Copy();
			}
			else if (frame != null)
			{
				((IOptionFrame)frame).Copy();
			}
			else if (form != null)
			{
				((_UserForm)form).Copy();
			}
		}

		/// <summary>
		/// Chooses its container exactly as Copy does, so a copy and a cut of the same selection
		/// act on the same container.
		/// </summary>
		public void Cut()
		{
			ICodeMember container = GetSelectionParent();
			if (container == null)
			{
				return;
			}

			Page page = container.ComObject as Page;
			Frame frame = container.ComObject as Frame;
			UserForm form = container.ComObject as UserForm;
			if (page != null)
			{
				((IPage)page).Cut();
			}
			else if (frame != null)
			{
				((IOptionFrame)frame).Cut();
			}
			else if (form != null)
			{
				((_UserForm)form).Cut();
			}
		}

		/// <summary>
		/// Unlike Copy and Cut, this uses GetPasteTarget, so with a Frame selected the controls go
		/// into the Frame rather than into the Frame's parent.
		/// </summary>
		public void Paste()
		{
			ICodeMember container = GetPasteTarget();
			if (container == null)
			{
				return;
			}

			Page page = container.ComObject as Page;
			Frame frame = container.ComObject as Frame;
			UserForm form = container.ComObject as UserForm;
			if (page != null)
			{
				((IPage)page).Paste();
			}
			else if (frame != null)
			{
				((IOptionFrame)frame).Paste();
			}
			else if (form != null)
			{
				((_UserForm)form).Paste();
			}
		}

		/// <summary>
		/// The hard cast throws InvalidCastException if the host is not a VbComponentItem. A host
		/// whose COM object is not a VBComponent yields null. The returned form handle belongs to
		/// the caller, who releases it.
		/// </summary>
		private ComHandle<UserForm> GetUserForm()
		{
			ComHandle<UserForm> userFormHandle = null;
			VbComponentItem item = (VbComponentItem)m_host;
			VBClassicExtensibility.VBComponent vbComponent = item.ComObject as VBClassicExtensibility.VBComponent;
			if (vbComponent != null)
			{
				// When no designer is open, the designer window is made visible and its handle
				// released before the form is requested.
				if (!((VBClassicExtensibility._VBComponent)vbComponent).HasOpenDesigner)
				{
					ComHandle<VBClassicExtensibility.Window> windowHandle = m_context.ComHelper.GetDesignerWindow(vbComponent);
					if (windowHandle != null)
					{
						VBClassicExtensibility.Window window = windowHandle.Target;
						try
						{
							window.Visible = true;
						}
						finally
						{
							windowHandle.Release();
							windowHandle = null;
							window = null;
						}
					}
				}
				userFormHandle = m_context.ComHelper.GetDesignerUserFormFromFile(vbComponent);
			}
			return userFormHandle;
		}

		/// <summary>
		/// A Frame or Page parent adds to its own Controls; any other parent type, such as a
		/// MultiPage, finds no collection and returns null. A null parent adds to the form. The
		/// Controls handle is released here, but the returned control handle belongs to the caller.
		/// </summary>
		private ComHandle<IControl> CreateComponentInternal(ICodeMember parentComponent, string componentTypeFullName, string componentName)
		{
			ComHandle<Controls> controlsHandle = null;
			Controls controls = null;
			ComHandle<IControl> controlHandle = null;

			if (parentComponent != null)
			{
				Frame frame = parentComponent.ComObject as Frame;
				Page page = parentComponent.ComObject as Page;
				if (frame != null)
				{
					controlsHandle = m_context.ComHelper.GetControlsFromFrame(frame);
				}
				else if (page != null)
				{
					controlsHandle = m_context.ComHelper.GetControlsFromPage(page);
				}
			}
			else
			{
				ComHandle<UserForm> userFormHandle = GetUserForm();
				if (userFormHandle != null)
				{
					UserForm userForm = userFormHandle.Target;
					try
					{
						controlsHandle = m_context.ComHelper.GetControlsFromUserForm(userForm);
					}
					finally
					{
						userFormHandle.Release();
						userFormHandle = null;
						userForm = null;
					}
				}
			}

			if (controlsHandle != null)
			{
				controls = controlsHandle.Target;
				try
				{
					controlHandle = m_context.ComHelper.AddControlToControls(controls, componentTypeFullName, componentName);
				}
				finally
				{
					controlsHandle.Release();
					controlsHandle = null;
					controls = null;
				}
			}
			return controlHandle;
		}

		/// <summary>
		/// Pages are selected through their MultiPage and tabs through their TabStrip, because
		/// pages and tabs are not selected directly here; other COM objects that are not IControl
		/// are ignored.
		/// </summary>
		private void SelectInDesigner(ICodeMember component)
		{
			object comObject = component.ComObject;
			Page page = comObject as Page;
			if (page != null)
			{
				SelectPage(page);
			}
			else if (comObject is Tab)
			{
				SelectTab(component);
			}
			else
			{
				IControl control = comObject as IControl;
				if (control != null)
				{
					control.InSelection = true;
				}
			}
		}

		/// <summary>
		/// Selects the owning MultiPage and sets its Value to the page Index so that page is shown;
		/// a parent that is not a MultiPage does nothing.
		/// </summary>
		private void SelectPage(Page page)
		{
			ComHandle<object> parentHandle = m_context.ComHelper.GetParentFromPage(page);
			if (parentHandle == null)
			{
				return;
			}

			MultiPage multiPage = null;
			try
			{
				multiPage = parentHandle.Target as MultiPage;
				if (multiPage != null)
				{
					IControl control = (object)multiPage as IControl;
					control.InSelection = true;
					((IMultiPage)multiPage).Value = ((IPage)page).Index;
				}
			}
			finally
			{
				parentHandle.Release();
				parentHandle = null;
				multiPage = null;
			}
		}

		/// <summary>
		/// Same as SelectPage but without setting InSelection, so it only switches the visible page
		/// without changing the selection.
		/// </summary>
		private void MakePageActive(Page page)
		{
			ComHandle<object> parentHandle = m_context.ComHelper.GetParentFromPage(page);
			if (parentHandle == null)
			{
				return;
			}

			MultiPage multiPage = null;
			try
			{
				multiPage = parentHandle.Target as MultiPage;
				if (multiPage != null)
				{
					((IMultiPage)multiPage).Value = ((IPage)page).Index;
				}
			}
			finally
			{
				parentHandle.Release();
				parentHandle = null;
				multiPage = null;
			}
		}

		/// <summary>
		/// Both casts are hard: a parent that is not a TabStrip, or a component that is not a Tab,
		/// throws InvalidCastException. A tab with no parent does nothing.
		/// </summary>
		private static void SelectTab(ICodeMember tabComponent)
		{
			ICodeMember parent = tabComponent.Parent;
			if (parent != null)
			{
				TabStrip tabStrip = (TabStrip)parent.ComObject;
				Tab tab = (Tab)tabComponent.ComObject;
				((ITabStrip)tabStrip).Value = tab.Index;
			}
		}

		/// <summary>
		/// Each item is selected first and then every enclosing Page is brought to the front, so a
		/// control on a hidden page becomes visible.
		/// </summary>
		private void SelectComponentList(List<ICodeMember> components)
		{
			if (components != null)
			{
				foreach (ICodeMember component in components)
				{
					SelectInDesigner(component);
					ActivateParentPages(component.Parent);
				}
			}
		}

		/// <summary>
		/// Walks Parent links up to null, activating only the Pages met; for a control on a Page
		/// inside a MultiPage inside a Frame, only that Page is switched to.
		/// </summary>
		private void ActivateParentPages(ICodeMember component)
		{
			if (component != null)
			{
				Page page = component.ComObject as Page;
				if (page != null)
				{
					MakePageActive(page);
				}
				ActivateParentPages(component.Parent);
			}
		}

		/// <summary>
		/// Flat list: the form first, then each entry of the form's Controls in index order. Each
		/// MultiPage is directly followed by its pages and each TabStrip by its tabs. With no form
		/// it returns an empty list, never null.
		/// </summary>
		internal List<ICodeMember> AllComponents
		{
			get
			{
				List<ICodeMember> components = new List<ICodeMember>();
				ComHandle<UserForm> userFormHandle = GetUserForm();
				if (userFormHandle == null)
				{
					return components;
				}

				UserForm userForm = userFormHandle.Target;
				try
				{
					// The form and the controls listed from the form's Controls are wrapped with a
					// null parent; only pages and tabs get their container as parent.
					VbComponent formComponent = new VbComponent(m_registry, m_context, userFormHandle, this, null);
					components.Add(formComponent);

					ComHandle<Controls> controlsHandle = m_context.ComHelper.GetControlsFromUserForm(userForm);
					if (controlsHandle != null)
					{
						Controls controls = controlsHandle.Target;
						try
						{
							int count = controls.Count;
							for (int index = 0; index < count; index++)
							{
								ComHandle<object> controlHandle = m_context.ComHelper.GetControlFromControls(controls, index);
								// Indexes whose handle comes back null are skipped, so the list
								// can hold fewer controls than Count.
								if (controlHandle == null)
								{
									continue;
								}

								VbComponent controlComponent = new VbComponent(m_registry, m_context, controlHandle, this, null);
								components.Add(controlComponent);
								if (controlHandle.Target is MultiPage)
								{
									AddPages(components, controlComponent);
								}
								else if (controlHandle.Target is TabStrip)
								{
									AddTabs(components, controlComponent);
								}
							}
						}
						finally
						{
							controlsHandle.Release();
							controlsHandle = null;
							controls = null;
						}
					}
				}
				finally
				{
					userFormHandle = null;
					userForm = null;
				}
				return components;
			}
		}

		/// <summary>
		/// Pages are added in Pages index order, each with the MultiPage wrapper as parent, right
		/// after that wrapper in the list.
		/// </summary>
		private void AddPages(List<ICodeMember> components, VbComponent multiPageComponent)
		{
			MultiPage multiPage = multiPageComponent.ComObject as MultiPage;
			ComHandle<Pages> pagesHandle = m_context.ComHelper.GetPagesFromMultiPage(multiPage);
			if (pagesHandle == null)
			{
				return;
			}

			Pages pages = pagesHandle.Target;
			try
			{
				int count = pages.Count;
				for (int index = 0; index < count; index++)
				{
					ComHandle<object> pageHandle = m_context.ComHelper.GetPageFromPages(pages, index);
					components.Add(new VbComponent(m_registry, m_context, pageHandle, this, multiPageComponent));
				}
			}
			finally
			{
				pagesHandle.Release();
				pagesHandle = null;
				pages = null;
			}
		}

		/// <summary>
		/// Tabs are added in Tabs index order, each with the TabStrip wrapper as parent.
		/// </summary>
		private void AddTabs(List<ICodeMember> components, VbComponent tabStripComponent)
		{
			TabStrip tabStrip = tabStripComponent.ComObject as TabStrip;
			ComHandle<Tabs> tabsHandle = m_context.ComHelper.GetTabsFromTabStrip(tabStrip);
			if (tabsHandle == null)
			{
				return;
			}

			Tabs tabs = tabsHandle.Target;
			try
			{
				int count = tabs.Count;
				for (int index = 0; index < count; index++)
				{
					ComHandle<object> tabHandle = m_context.ComHelper.GetTabFromTabs(tabs, index);
					components.Add(new VbComponent(m_registry, m_context, tabHandle, this, tabStripComponent));
				}
			}
			finally
			{
				tabsHandle.Release();
				tabsHandle = null;
				tabs = null;
			}
		}

		/// <summary>
		/// Pages are removed through their MultiPage's Pages collection; everything else, tabs
		/// included, goes to DeleteControl and is removed by name. A null component is ignored.
		/// </summary>
		public void DeleteComponent(ICodeMember component)
		{
			if (component != null)
			{
				Page page = component.ComObject as Page;
				if (page != null)
				{
					DeletePage(page);
				}
				else
				{
					DeleteControl(component);
				}
			}
		}

		/// <summary>
		/// Removes by the page's Index from the owning MultiPage; a parent that is not a MultiPage
		/// leaves the page in place.
		/// </summary>
		private void DeletePage(Page page)
		{
			ComHandle<object> parentHandle = m_context.ComHelper.GetParentFromPage(page);
			if (parentHandle == null)
			{
				return;
			}

			MultiPage multiPage = null;
			try
			{
				multiPage = parentHandle.Target as MultiPage;
				if (multiPage != null)
				{
					ComHandle<Pages> pagesHandle = m_context.ComHelper.GetPagesFromMultiPage(multiPage);
					if (pagesHandle != null)
					{
						Pages pages = pagesHandle.Target;
						try
						{
							pages.Remove(((IPage)page).Index);
						}
						finally
						{
							pagesHandle.Release();
							pagesHandle = null;
							pages = null;
						}
					}
				}
			}
			finally
			{
				parentHandle.Release();
				parentHandle = null;
				multiPage = null;
			}
		}

		/// <summary>
		/// Removes by the component's Name from the form's Controls collection; nothing happens
		/// when no form can be obtained.
		/// </summary>
		private void DeleteControl(ICodeMember component)
		{
			ComHandle<UserForm> userFormHandle = GetUserForm();
			if (userFormHandle == null)
			{
				return;
			}

			UserForm userForm = userFormHandle.Target;
			try
			{
				string name = component.Name;
				ComHandle<Controls> controlsHandle = m_context.ComHelper.GetControlsFromUserForm(userForm);
				if (controlsHandle != null)
				{
					Controls controls = controlsHandle.Target;
					try
					{
						controls.Remove(name);
					}
					finally
					{
						controlsHandle.Release();
						controlsHandle = null;
						controls = null;
					}
				}
			}
			finally
			{
				userFormHandle.Release();
				userFormHandle = null;
				userForm = null;
			}
		}

		/// <summary>
		/// Sets InSelection to false on each entry of the form's Controls. Each control handle is
		/// released inside the loop so handles do not pile up across iterations.
		/// </summary>
		public void ClearSelection()
		{
			ComHandle<UserForm> userFormHandle = GetUserForm();
			if (userFormHandle == null)
			{
				return;
			}

			UserForm userForm = userFormHandle.Target;
			try
			{
				ComHandle<Controls> controlsHandle = m_context.ComHelper.GetControlsFromUserForm(userForm);
				if (controlsHandle != null)
				{
					Controls controls = controlsHandle.Target;
					try
					{
						int count = controls.Count;
						for (int index = 0; index < count; index++)
						{
							ComHandle<object> controlHandle = m_context.ComHelper.GetControlFromControls(controls, index);
							if (controlHandle == null)
							{
								continue;
							}

							object controlObject = controlHandle.Target;
							try
							{
								IControl control = controlObject as IControl;
								if (control != null)
								{
									control.InSelection = false;
								}
							}
							finally
							{
								controlHandle.Release();
								controlHandle = null;
								controlObject = null;
							}
						}
					}
					finally
					{
						controlsHandle.Release();
						controlsHandle = null;
						controls = null;
					}
				}
			}
			finally
			{
				userFormHandle.Release();
				userFormHandle = null;
				userForm = null;
			}
		}

		/// <summary>
		/// Builds a fresh root on each read rather than using RootComponent; with no form the root
		/// is null and the list is empty.
		/// </summary>
		public List<ICodeMember> SelectedComponents
		{
			get
			{
				List<ICodeMember> selected = new List<ICodeMember>();
				ICodeMember root = CreateRootComponent();
				CollectSelectedComponents(root, selected);
				return selected;
			}
		}

		/// <summary>
		/// Recursive descent through the selection. A container with no selected children is itself
		/// added, so the result holds the deepest selected items. With nothing selected, the form
		/// alone is returned; with Frame1 selected but nothing inside it, Frame1 is returned.
		/// </summary>
		private void CollectSelectedComponents(ICodeMember container, List<ICodeMember> selected)
		{
			if (container == null)
			{
				return;
			}

			ComHandle<Controls> selectionHandle = null;
			Controls selection = null;
			object containerObject = container.ComObject;
			try
			{
				selectionHandle = GetTraceableComObjectContainerSelectedControls(containerObject);
				if (selectionHandle != null)
				{
					selection = selectionHandle.Target;
				}

				// Base case: non-containers such as a TextBox get no selection handle, and empty
				// containers have Count 0, so both are added as results.
				if (selection == null || selection.Count == 0)
				{
					selected.Add(container);
					return;
				}

				// For a MultiPage the recursion goes into its current page rather than its
				// selection list, so the page becomes the parent of the controls selected on it.
				MultiPage multiPage = containerObject as MultiPage;
				if (multiPage != null)
				{
					ComHandle<Page> pageHandle = m_context.ComHelper.GetSelectedItemFromMultiPage(multiPage);
					if (pageHandle != null)
					{
						CollectSelectedComponents(new VbComponent(m_registry, m_context, pageHandle, this, container), selected);
					}
				}
				else
				{
					int count = selection.Count;
					for (int index = 0; index < count; index++)
					{
						ComHandle<object> controlHandle = m_context.ComHelper.GetControlFromControls(selection, index);
						if (controlHandle != null)
						{
							CollectSelectedComponents(new VbComponent(m_registry, m_context, controlHandle, this, container), selected);
						}
					}
				}
			}
			finally
			{
				// Only a handle that was actually obtained is released; non-container objects
				// never got one.
				if (selectionHandle != null)
				{
					selectionHandle.Release();
					selectionHandle = null;
					selection = null;
				}
			}
		}

		/// <summary>
		/// Frames, Pages and the UserForm report their own selected controls, while a MultiPage
		/// reports those of its current page. Any other object returns null, which the caller
		/// treats as a leaf. The page handle is released before returning; the returned handle
		/// belongs to the caller.
		/// </summary>
		private ComHandle<Controls> GetTraceableComObjectContainerSelectedControls(object parentControlObject)
		{
			Frame frame = parentControlObject as Frame;
			if (frame != null)
			{
				return m_context.ComHelper.GetSelectedControlsFromFrame(frame);
			}

			Page page = parentControlObject as Page;
			if (page != null)
			{
				return m_context.ComHelper.GetSelectedControlsFromPage(page);
			}

			MultiPage multiPage = parentControlObject as MultiPage;
			if (multiPage != null)
			{
				ComHandle<Page> selectedPageHandle = m_context.ComHelper.GetSelectedItemFromMultiPage(multiPage);
				if (selectedPageHandle == null)
				{
					return null;
				}
				try
				{
					return m_context.ComHelper.GetSelectedControlsFromPage(selectedPageHandle.Target);
				}
				finally
				{
					selectedPageHandle.Release();
					selectedPageHandle = null;
				}
			}

			UserForm userForm = parentControlObject as UserForm;
			if (userForm != null)
			{
				return m_context.ComHelper.GetSelectedControlsFromUserForm(userForm);
			}
			return null;
		}

		/// <summary>
		/// Each call makes a new wrapper with a null parent, or returns null when no form can be
		/// obtained.
		/// </summary>
		private VbComponent CreateRootComponent()
		{
			VbComponent root = null;
			ComHandle<UserForm> userFormHandle = GetUserForm();
			if (userFormHandle != null)
			{
				root = new VbComponent(m_registry, m_context, userFormHandle, this, null);
			}
			return root;
		}

		/// <summary>
		/// Scans the members under the first code element of the host and keeps names that start
		/// with prefix + "_". The comparison is ordinal, so prefix "cmdOK" matches "cmdOK_Click"
		/// but not "cmdok_Click". Each kept name is stored under the suffix from RemovePrefix when
		/// that suffix is non-empty and has no underscore. A repeated suffix makes Dictionary.Add
		/// throw ArgumentException.
		/// </summary>
		public Dictionary<string, string> GetPrefixedNames(string prefix, ICodeMember component)
		{
			Dictionary<string, string> names = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(prefix))
			{
				return names;
			}

			string fullPrefix = prefix + "_";
			List<CodeElementInfo> elements = m_host.CodeElements;
			if (elements == null || elements.Count == 0)
			{
				return names;
			}

			IEnumerable<CodeElementInfo> entries = elements[0].GetDescendants(EntryKind.Member);
			if (entries != null)
			{
				foreach (CodeElementInfo entry in entries)
				{
					string name = entry.Name;
					if (!name.StartsWith(fullPrefix, StringComparison.Ordinal))
					{
						continue;
					}

					string suffix = CaptionFormatter.RemovePrefix(name, fullPrefix, JoinMode.First, NameCasing.Original);
					if (!string.IsNullOrEmpty(suffix) && !suffix.Contains("_"))
					{
						names.Add(suffix, name);
					}
				}
			}
			return names;
		}

		public void RenameComponent(ICodeMember component, string oldName, string newName)
		{
		}

		/// <summary>
		/// Returns null for every command name.
		/// </summary>
		public HostCommandResult GetHostCommand(string commandName)
		{
			return null;
		}

		/// <summary>
		/// A named parent that cannot be found throws ArgumentException, and an empty parent name
		/// means the form. With no parent, creation goes through GetUserForm, so a missing form
		/// throws InvalidOperationException before RootComponent is read as the new wrapper's
		/// parent.
		/// </summary>
		public ICodeMember CreateComponent(string componentTypeFullName, string componentName, string parentComponentName)
		{
			ICodeMember parent = null;
			if (!string.IsNullOrEmpty(parentComponentName))
			{
				parent = FindComponent(parentComponentName);
				if (parent == null)
				{
					throw new ArgumentException("Parent component " + parentComponentName + " not found creating component " + componentName);
				}
			}

			ComObjectHandle controlHandle = CreateComponentInternal(parent, componentTypeFullName, componentName);
			if (controlHandle == null)
			{
				throw new InvalidOperationException("Control of type " + componentTypeFullName + " could not be created.");
			}

			if (parent == null)
			{
				parent = RootComponent;
			}
			return new VbComponent(m_registry, m_context, controlHandle, this, parent);
		}

		public void Shutdown()
		{
		}

		/// <summary>
		/// True when any component's name starts with name + "(", ignoring case; name "Label1"
		/// matches "Label1(0)" but not "Label1" itself.
		/// </summary>
		public bool HasMember(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			List<ICodeMember> components = AllComponents;
			if (components == null)
			{
				return false;
			}

			string namePrefix = name + "(";
			foreach (VbComponent component in components)
			{
				string componentName = component.Name;
				if (!string.IsNullOrEmpty(componentName) && componentName.StartsWith(namePrefix, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Case-insensitive ordinal match; the first hit in list order wins, so the form, listed
		/// first, beats a control with the same name.
		/// </summary>
		private static VbComponent FindByName(List<ICodeMember> components, string name)
		{
			if (string.IsNullOrEmpty(name) || components == null)
			{
				return null;
			}

			foreach (VbComponent component in components)
			{
				if (string.Compare(component.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the same list instance it was given, not a copy.
		/// </summary>
		internal List<ICodeMember> ToComponentList(List<ICodeMember> components)
		{
			return components;
		}
	}
}
