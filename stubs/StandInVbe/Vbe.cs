// Stand-in for the VBA editor (VBE): the application object, its projects collection (with the
// _dispVBProjectsEvents connection point an add-in advises) and the few helpers a host driver uses.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Core;
using VBClassicExtensibility;

namespace StandInVbe
{
    /// <summary>
    /// Models the VBA editor for a host driver. The editor owns the projects, windows, code panes,
    /// add-ins and command bars; the driver loads folders as projects, looks up components (active
    /// project first, then the others in load order) and activates their code panes. Setting
    /// ActiveVBProject accepts only a project this editor holds, and raises ItemActivated only when
    /// the active project changes. The active project, selected component, code pane and window are
    /// kept in step through OnActivated, OnComponentRemoved and OnProjectRemoved. VbeProjects
    /// rejects a project whose name matches an existing one, ignoring case. It raises ItemAdded,
    /// ItemRemoved, ItemRenamed and ItemActivated to each sink advised on its one connection point,
    /// iterating over a copy so that a sink may unadvise during an event; cookies count up from 1.
    /// Removing the active project makes the first remaining project active, so ItemActivated is
    /// raised before ItemRemoved.
    /// </summary>
    public sealed class Vbe : VBE
    {
        readonly VbeProjects projects;
        readonly VbeWindows windows;
        readonly VbeCodePanes codePanes;
        readonly VbeAddins addins;
        readonly StandInCommandBars commandBars;
        readonly VbeWindow mainWindow;
        VbeProject activeProject;
        VbeComponent selectedComponent;
        VbeCodePane activeCodePane;
        VbeWindow activeWindow;

        public Vbe()
        {
            projects = new VbeProjects(this);
            windows = new VbeWindows(this);
            codePanes = new VbeCodePanes(this);
            addins = new VbeAddins();
            commandBars = new StandInCommandBars(this);
            mainWindow = new VbeWindow(vbext_WindowType.vbext_wt_MainWindow,
                () => "Microsoft Visual Basic for Applications" + (activeProject != null ? " - " + activeProject.Name : ""));
            mainWindow.Visible = true;
        }

        #region Helpers for a host driver

        /// <summary>A VBA editor holding one project: the .bas/.cls/.frm files of the folder.</summary>
        public static Vbe OpenFolder(string folder)
        {
            Vbe vbe = new Vbe();
            vbe.LoadFolder(folder);
            return vbe;
        }

        /// <summary>Adds the folder's files as a project named after the folder (raises ItemAdded; the first project becomes active).</summary>
        public VbeProject LoadFolder(string folder)
        {
            VbeProject project = VbeProject.FromFolder(this, folder);
            projects.Add(project);
            if (activeProject == null) ActiveVBProject = project;
            return project;
        }

        /// <summary>Closes a project (raises ItemRemoved).</summary>
        public void CloseProject(VBProject project)
        {
            projects.Remove(project);
        }

        /// <summary>Registers an add-in as the Add-In Manager lists it; the driver connects it.</summary>
        public VbeAddIn AddAddIn(string progId, string description)
        {
            return addins.Add(progId, description);
        }

        /// <summary>The component of that name, in the active project first, then in the others; null if none.</summary>
        public VbeComponent FindComponent(string componentName)
        {
            List<VbeProject> order = new List<VbeProject>(projects.Items);
            if (activeProject != null)
            {
                order.Remove(activeProject);
                order.Insert(0, activeProject);
            }
            foreach (VbeProject project in order)
            {
                VbeComponent component = project.Components.Find(componentName);
                if (component != null) return component;
            }
            return null;
        }

        /// <summary>Opens and activates the code pane of a component, as a user double-clicking it in the project window.</summary>
        public VbeCodePane ActivateCodePane(string componentName)
        {
            VbeComponent component = FindComponent(componentName)
                ?? throw new ArgumentException("No component named " + componentName, nameof(componentName));
            VbeCodePane pane = component.Module.Pane;
            pane.Show();
            return pane;
        }

        /// <summary>Selects text in the active code pane (1-based lines and columns, end column after the last character).</summary>
        public void SetSelection(int startLine, int startColumn, int endLine, int endColumn)
        {
            if (activeCodePane == null) throw new InvalidOperationException("No code pane is active.");
            activeCodePane.SetSelection(startLine, startColumn, endLine, endColumn);
        }

        #endregion

        #region VBE

        public CommandBars CommandBars => commandBars;

        public VBProjects VBProjects => projects;

        public VBProject ActiveVBProject
        {
            get { return activeProject; }
            set
            {
                VbeProject project = value as VbeProject;
                if (project == null || !projects.Items.Contains(project)) throw VbaError.InvalidCall("not a project of this editor");
                if (project != activeProject)
                {
                    activeProject = project;
                    projects.RaiseActivated(project);
                }
            }
        }

        public VBComponent SelectedVBComponent => selectedComponent;

        public CodePanes CodePanes => codePanes;

        public CodePane ActiveCodePane
        {
            get { return activeCodePane; }
            set
            {
                VbeCodePane pane = value as VbeCodePane ?? throw VbaError.InvalidCall("not a code pane of this editor");
                pane.Show();
            }
        }

        public Windows Windows => windows;

        public Window MainWindow => mainWindow;

        public Window ActiveWindow => activeWindow;

        public Addins Addins => addins;

        #endregion

        #region Bookkeeping of the active objects

        internal IList<VbeProject> ProjectList => projects.Items;

        internal VbeProjects Projects => projects;

        internal VbeProject FindProjectByFile(string fullPath)
        {
            foreach (VbeProject project in projects.Items)
            {
                if (string.Equals(project.FileName, fullPath, StringComparison.OrdinalIgnoreCase)) return project;
            }
            return null;
        }

        /// <summary>A component's pane or designer was brought to the front.</summary>
        internal void OnActivated(VbeComponent component, VbeCodePane pane, VbeWindow window)
        {
            ActiveVBProject = component.Project;
            selectedComponent = component;
            if (pane != null) activeCodePane = pane;
            activeWindow = window;
        }

        internal void OnComponentRemoved(VbeComponent component)
        {
            if (selectedComponent == component) selectedComponent = null;
            if (activeCodePane != null && activeCodePane.Module.Component == component) activeCodePane = null;
            if (activeWindow != null && (activeWindow == component.Module.Pane.OwnWindow || activeWindow == component.DesignerWindowIfOpen))
            {
                activeWindow = null;
            }
        }

        internal void OnProjectRemoved(VbeProject project)
        {
            foreach (VbeComponent component in project.Components.Items) OnComponentRemoved(component);
            if (activeProject == project)
            {
                activeProject = null;
                if (projects.Items.Count > 0) ActiveVBProject = projects.Items[0];
            }
        }

        #endregion
    }

    /// <summary>The projects collection; also the connection point container of _dispVBProjectsEvents.</summary>
    public sealed class VbeProjects : VBProjects, IConnectionPointContainer
    {
        readonly Vbe vbe;
        readonly List<VbeProject> items = new List<VbeProject>();
        readonly ProjectsEventsConnectionPoint eventsPoint;

        internal VbeProjects(Vbe vbe)
        {
            this.vbe = vbe;
            eventsPoint = new ProjectsEventsConnectionPoint(this);
        }

        internal IList<VbeProject> Items => items;

        public int Count => items.Count;

        public VBProject Item(object index)
        {
            return Lookup.Item(items, index, p => p.Name, VbaError.SubscriptOutOfRange);
        }

        /// <summary>Adds a project and raises ItemAdded.</summary>
        public void Add(VbeProject project)
        {
            foreach (VbeProject other in items)
            {
                if (string.Equals(other.Name, project.Name, StringComparison.OrdinalIgnoreCase)) throw VbaError.NameConflict(project.Name);
            }
            items.Add(project);
            eventsPoint.Raise(sink => sink.ItemAdded(project));
        }

        /// <summary>Removes a project and raises ItemRemoved.</summary>
        public void Remove(VBProject project)
        {
            VbeProject held = project as VbeProject;
            if (held == null || !items.Remove(held)) throw VbaError.SubscriptOutOfRange();
            vbe.OnProjectRemoved(held);
            eventsPoint.Raise(sink => sink.ItemRemoved(held));
        }

        internal void RaiseRenamed(VbeProject project, string oldName)
        {
            eventsPoint.Raise(sink => sink.ItemRenamed(project, oldName));
        }

        internal void RaiseActivated(VbeProject project)
        {
            eventsPoint.Raise(sink => sink.ItemActivated(project));
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid == typeof(_dispVBProjectsEvents).GUID)
            {
                ppCP = eventsPoint;
                return;
            }
            ppCP = null;
            throw new COMException("No connection point for " + riid.ToString("B"), unchecked((int)0x80040200)); // CONNECT_E_NOCONNECTION
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException("The stand-in VBA editor only finds its connection point by interface ID.");
        }
    }

    /// <summary>The connection point of _dispVBProjectsEvents: sinks advised here get the projects' events.</summary>
    internal sealed class ProjectsEventsConnectionPoint : IConnectionPoint
    {
        readonly VbeProjects container;
        readonly SortedDictionary<int, _dispVBProjectsEvents> sinks = new SortedDictionary<int, _dispVBProjectsEvents>();
        int nextCookie = 1;

        internal ProjectsEventsConnectionPoint(VbeProjects container)
        {
            this.container = container;
        }

        internal void Raise(Action<_dispVBProjectsEvents> call)
        {
            foreach (_dispVBProjectsEvents sink in new List<_dispVBProjectsEvents>(sinks.Values)) call(sink);
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(_dispVBProjectsEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = container;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            _dispVBProjectsEvents sink = pUnkSink as _dispVBProjectsEvents;
            if (sink == null)
            {
                pdwCookie = 0;
                throw new COMException("The sink does not implement _dispVBProjectsEvents.", unchecked((int)0x80040202)); // CONNECT_E_CANNOTCONNECT
            }
            pdwCookie = nextCookie++;
            sinks.Add(pdwCookie, sink);
        }

        public void Unadvise(int dwCookie)
        {
            if (!sinks.Remove(dwCookie)) throw new COMException("No connection for cookie " + dwCookie, unchecked((int)0x80040200));
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException("The stand-in VBA editor does not enumerate its connections.");
        }
    }
}
