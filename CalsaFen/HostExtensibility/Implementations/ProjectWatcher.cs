using OperatingSystemDependencies.Extensions;
using OperatingSystemDependencies.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#pragma warning disable SA1009 // ClosingParenthesisMustBeSpacedCorrectly
#pragma warning disable SA1111 // ClosingParenthesisMustBeOnLineOfLastParameter
#pragma warning disable SA1512 // SingleLineCommentsMustNotBeFollowedByBlankLine
#pragma warning disable SA1515 // SingleLineCommentMustBePrecededByBlankLine

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// Represents the current Visual Basic 6 environment.
    /// </summary>
    internal partial class ProjectWatcher : Abstractions.IHostItem2, Abstractions.HostSession, System.IDisposable, VBClassicExtensibility._dispVBProjectsEvents
    {
        /// <summary>
        /// The operating system.
        /// </summary>
        private readonly IOperatingSystem _operatingSystem;

        /// <summary>
        /// The add-in context.
        /// </summary>
        private readonly HostContext _calsaFenInstance;

        /// <summary>
        /// The VBA editor whose projects are watched.
        /// </summary>
        private readonly VBClassicExtensibility.VBE _calsaFenContainer;

        /// <summary>
        /// Called for each project enumerated; sets exitLoop to stop.
        /// </summary>
        private delegate void EnumProjectDelegate(VbProjectNode project, ref bool exitLoop);

        /// <summary>
        /// Called once for each project after the enumeration.
        /// </summary>
        private delegate void SortHelperFinalizeDelegate(VbProjectNode project);

        /// <summary>
        /// Timer that delays the notification of a removed project.
        /// </summary>
        private System.Windows.Forms.Timer eventItemRemovedDelay;

        /// <summary>
        /// The removed project waiting to be notified.
        /// </summary>
        private Abstractions.IProjectComponent eventItemRemoved;

        /// <summary>
        /// Connection point of the projects collection events.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint projectsEvents;

        /// <summary>
        /// Cookie of the connection to the projects collection events.
        /// </summary>
        private int projectsEventsCookie;

        /// <summary>
        /// Event of the host session; not raised by this host.
        /// </summary>
        public event System.EventHandler ProjectsLoaded;

        /// <summary>
        /// Event of the host session; not raised by this host.
        /// </summary>
        public event System.EventHandler ProjectsUnloaded;

        /// <summary>
        /// Event of the host session; not raised by this host.
        /// </summary>
        public event System.EventHandler SolutionChanged;

        /// <summary>
        /// Event of the host session; not raised by this host.
        /// </summary>
        public event System.EventHandler Refreshed;

        /// <summary>
        /// Event of the host session; not raised by this host.
        /// </summary>
        public event System.EventHandler<Abstractions.ProjectStateEventArgs> ProjectStateChanged;

        /// <summary>
        /// An event raised when a project is added.
        /// </summary>
        public event System.EventHandler<Abstractions.ProjectEventArgs> ProjectAdded;

        /// <summary>
        /// An event raised when a project is removed.
        /// </summary>
        public event System.EventHandler<Abstractions.ProjectEventArgs> ProjectRemoved;

        /// <summary>
        /// An event raised when a project is activated.
        /// </summary>
        public event System.EventHandler<Abstractions.ProjectEventArgs> ProjectActivated;

        /// <summary>
        /// Gets the key of the solution.
        /// </summary>
        public string Name
        {
            get
            {
                // The key is derived from DisplayName, so any change to DisplayName changes the
                // solution key too.
                return "Solution_" + this.DisplayName;
            }
        }

        /// <summary>
        /// Gets the projects in the order of the solution.
        /// </summary>
        /// <returns>The list of projects.</returns>
        public System.Collections.Generic.List<Abstractions.IProjectComponent> CollectProjects(Abstractions.HostFeature sortType)
        {
            ProjectCollector sortHelper = null;
            System.Collections.Generic.List<Abstractions.IProjectComponent> tempList = null;

            try
            {
                sortHelper = new ProjectCollector(ProjectCollector.CollectMode.Flat);
                // No finalizer is passed, so the flat results keep the order in which the projects
                // were enumerated.
                EnumerateProjects(sortType, new EnumProjectDelegate(sortHelper.Collect), null);

                tempList = sortHelper.Results;
            }
            catch (System.Exception e)
            {
                // Non-fatal failures are swallowed and null is returned. Results is read only
                // after the enumeration finishes, so a partial list is never returned.
                if (ExceptionFilter.IsFatal(e))
                {
                    throw;
                }
            }

            return tempList;
        }

        /// <summary>
        /// Gets the top level projects, with the child projects placed under their parent project, sorted.
        /// </summary>
        /// <returns>The list of top level projects.</returns>
        public System.Collections.Generic.List<Abstractions.IProjectComponent> CollectProjectTree(Abstractions.HostFeature sortType)
        {
            ProjectCollector sortHelper = null;
            System.Collections.Generic.List<Abstractions.IProjectComponent> tempList = null;

            try
            {
                sortHelper = new ProjectCollector(ProjectCollector.CollectMode.Hierarchical);
                // SortResults runs once, after every project has been passed to Collect, so the
                // tree is sorted only when it is complete.
                EnumerateProjects(sortType, new EnumProjectDelegate(sortHelper.Collect), new SortHelperFinalizeDelegate(sortHelper.SortResults));

                tempList = sortHelper.Results;
            }
            catch (System.Exception e)
            {
                if (ExceptionFilter.IsFatal(e))
                {
                    throw;
                }
            }

            return tempList;
        }

        /// <summary>
        /// Gets a specific project.
        /// </summary>
        /// <param name="sValue">The value to use to find the project.</param>
        /// <param name="nValueType">The type of value given.</param>
        /// <returns>The project, or null if the project couldn't be found.</returns>
        public Abstractions.IProjectComponent FindProject(string sValue, Abstractions.LoadMode nValueType)
        {
            ProjectMatcher tempFindObj = new ProjectMatcher(sValue, nValueType);
            // The matcher can set exitLoop to stop the enumeration at the first match. Found stays
            // null when nothing matches.
            EnumerateProjects(Abstractions.HostFeature.SolutionOrder, new EnumProjectDelegate(tempFindObj.Match), null);

            return tempFindObj.Found;
        }

        /// <summary>
        /// Opens an URL.
        /// </summary>
        /// <param name="sURL">URL to open.</param>
        public void OpenFile(string sURL)
        {
            this.OperatingSystemLaunchURL(sURL);
        }

        /// <summary>
        /// Applies the given flag.
        /// </summary>
        /// <param name="ExpandNodes">The flag value.</param>
        public void SetFlag(bool ExpandNodes)
        {
            this.ChangeExpandingNodesSetting(ExpandNodes);
        }

        /// <summary>
        /// Gets a file name, converted to its short path when requested.
        /// </summary>
        /// <param name="nConvertType">Represents what the function should convert the file name to.</param>
        /// <param name="nFileType">Which file name to get.</param>
        /// <returns>New file name depending on what was given in the parameters.</returns>
        public string GetFileName(Abstractions.NameKind nConvertType, Abstractions.PathOption nFileType)
        {
            string returnFileName = this.FetchFileName(nFileType);
            // Null or empty names are returned unchanged and no conversion is attempted.
            if (!string.IsNullOrEmpty(returnFileName))
            {
                if (nConvertType == Abstractions.NameKind.FilePath)
                {
                    // FilePath yields the short path and FileName yields only the file-name part.
                    // Any other kind returns the full name as fetched.
                    returnFileName = PathHelper.GetShortPath(returnFileName);
                }
                else if (nConvertType == Abstractions.NameKind.FileName)
                {
                    returnFileName = PathHelper.GetFileName(returnFileName);
                }
            }

            return returnFileName;
        }

        /// <summary>
        /// Gets a setting value of the solution.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <returns>The value of the setting.</returns>
        public object GetExtenderProperty(string name)
        {
            // SolutionSink always returns null, so null is what is passed as the target here.
            object activePath = this._calsaFenInstance.ReadProperty(this.SolutionSink, name);
            return activePath;
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            this.CleanupUp();
        }

        /// <summary>
        /// Initializes a new instance of the ProjectWatcher class.
        /// </summary>
        /// <param name="operatingSystem">The operating system.</param>
        /// <param name="calsaFenInstance">The add-in context.</param>
        public ProjectWatcher(IOperatingSystem operatingSystem, HostContext calsaFenInstance)
        {
            this._operatingSystem = operatingSystem;

            this._calsaFenInstance = calsaFenInstance;
            this._calsaFenContainer = _calsaFenInstance.CalsafenContainer;

            // The timer is only created here. Its interval is set and it is started per removal in
            // OnProjectRemovedEventHandler.
            this.eventItemRemovedDelay = new System.Windows.Forms.Timer();
            this.eventItemRemovedDelay.Tick += new System.EventHandler(this.TimerEventItemRemovedDelay_Tick);
        }

        /// <summary>
        /// Sink to the VB Solution events.
        /// </summary>
        private object SolutionSink
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Releases unmanaged resources.
        /// </summary>
        private void CleanupUp()
        {
            // Nothing is torn down when no context was supplied.
            if (this._calsaFenInstance != null)
            {
                // A removal still waiting on the timer is disposed without raising ProjectRemoved.
                if (this.eventItemRemoved != null)
                {
                    ((IDisposable)this.eventItemRemoved).Dispose();
                    this.eventItemRemoved = null;
                }

                if (this.eventItemRemovedDelay != null)
                {
                    // The Tick handler is detached before disposing, so a late tick cannot reach a
                    // disposed timer or a cleared field.
                    this.eventItemRemovedDelay.Tick -= new System.EventHandler(this.TimerEventItemRemovedDelay_Tick);
                    this.eventItemRemovedDelay.Dispose();
                    this.eventItemRemovedDelay = null;
                }

                if (this.projectsEvents != null)
                {
                    // A cookie of zero means Advise never succeeded, so there is no connection to
                    // undo. It is reset so that a second cleanup is a no-op.
                    if (this.projectsEventsCookie != 0)
                    {
                        this.projectsEvents.Unadvise(this.projectsEventsCookie);
                        this.projectsEventsCookie = 0;
                    }

                    this.projectsEvents = null;
                }
            }
        }

        /// <summary>
        /// Gets the default value of a property.
        /// </summary>
        /// <param name="nType">Property to get.</param>
        /// <param name="nValue">Lookup options.</param>
        /// <returns>Always the value that stands for nothing.</returns>
        public object GetPropertyValue(Abstractions.PropertyKind nType, Abstractions.PropertyLookupOptions nValue)
        {
            return PropertyResult.NotSupported;
        }

        /// <summary>
        /// Gets the selected item; not available in this host.
        /// </summary>
        public Abstractions.IAddInState SelectedItem
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the items; not available in this host.
        /// </summary>
        public System.Collections.Generic.List<Abstractions.IAddInState> Items
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the reference names; not available in this host.
        /// </summary>
        public System.Collections.Generic.List<string> ReferenceNames
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the reference paths; not available in this host.
        /// </summary>
        public System.Collections.Generic.List<string> ReferencePaths
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Finds a child session; not available in this host.
        /// </summary>
        /// <param name="sCommandBar">Name of the child.</param>
        /// <returns>Always null.</returns>
        public Abstractions.HostSession FindChildProject(string sCommandBar)
        {
            return null;
        }

        /// <summary>
        /// Gets the display name of the instance.
        /// </summary>
        public string DisplayName
        {
            get
            {
                string tempUniqueID = "";

                return tempUniqueID;
            }
        }

        /// <summary>
        /// Fetches the requested file name.
        /// </summary>
        /// <param name="nItem">The file name to get.</param>
        /// <returns>The file name, else empty string if there isn't one.</returns>
        private string FetchFileName(Abstractions.PathOption nItem)
        {
            string returnValue = "";
            // Only ActiveProject is resolved. Every other option returns the empty string.
            if (nItem == Abstractions.PathOption.ActiveProject)
            {
                Abstractions.IProjectComponent activeProject = this._calsaFenInstance.Host.ActiveProject;
                if (activeProject != null)
                {
                    returnValue = activeProject.GetName(Abstractions.NameKind.FullPath);
                }
            }

            return returnValue;
        }

        #region "Miscellaneous"

        /// <summary>
        /// Performs an operation to the operating system to show the given URL.
        /// </summary>
        /// <param name="URL">The URL to show.</param>
        private void OperatingSystemLaunchURL(string URL)
        {
            // Quoting keeps a URL or path that contains spaces together as a single argument to
            // ShellExecute.
            string launchURL = "\"" + URL + "\"";

            try
            {
                this._operatingSystem.ProcessManager.ShellExecute(launchURL, "open", "");
            }
            catch (InvalidOperationException e)
            {
                // The launcher's InvalidOperationException is rethrown as the cross-platform
                // exception and carries the quoted URL.
                throw new Abstractions.CrossPlatformRuntimeException(e.Message, launchURL);
            }
        }

        /// <summary>
        /// Determines if the solution has any projects.
        /// </summary>
        /// <returns>True if the solution has projects, else false.</returns>
        public bool HasProjects()
        {
            bool returnValue = false;
            ComHandle<VBClassicExtensibility.VBProjects> projectHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
            // Returns false both when the editor has no projects and when the collection cannot be
            // obtained.
            if (projectHolder != null)
            {
                VBClassicExtensibility.VBProjects projectsHeld = projectHolder.Target;
                try
                {
                    if (!(projectsHeld.Count == 0))
                    {
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                finally
                {
                    projectHolder.Release();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the child projects; always an empty list in this host.
        /// </summary>
        public System.Collections.Generic.List<Abstractions.IProjectComponent> ChildProjects
        {
            get
            {
                // A new empty list is built on every read, so adding to it has no effect on this
                // object.
                var returnProjectList = new List<Abstractions.IProjectComponent>();
                return returnProjectList;
            }
        }

        /// <summary>
        /// Gets an enumerable list of the projects in this solution
        /// </summary>
        internal List<Abstractions.IProjectComponent> ProjectList
        {
            get
            {
                var projectList = new List<Abstractions.IProjectComponent>();
                ComHandle<VBClassicExtensibility.VBProjects> projectHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
                if (projectHolder != null)
                {
                    VBClassicExtensibility.VBProjects projects = projectHolder.Target;
                    try
                    {
                        int projectCount = projects.Count;
                        // The projects collection is 1-based, so indices run from 1 to Count
                        // inclusive.
                        for (int counter = 1; counter <= projectCount; counter++)
                        {
                            ComHandle<VBClassicExtensibility.VBProject> holder = this._calsaFenInstance.ComHelper.GetVBProjectByIndex(projects, counter);
                            if (holder != null)
                            {
                                // The node takes the project handle, so the handle is not released
                                // in this loop.
                                var project = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, holder);
                                projectList.Add(project);
                            }
                        }
                    }
                    finally
                    {
                        projectHolder.Release();
                    }
                }

                return projectList;
            }
        }

        /// <summary>
        /// Connects to the events of the projects collection.
        /// </summary>
        public void ConnectEvents()
        {
            this.AddProjectEvents();
        }

        /// <summary>
        /// Enumerates the projects held and calls back the given delegate for
        /// every project found.
        /// </summary>
        /// <param name="Value">Type of callback wanted.</param>
        /// <param name="ProjectCallback">The delegate to be called.</param>
        /// <param name="finalizeProc">The delegate to be called after the enumeration, if any.</param>
        private void EnumerateProjects(Abstractions.HostFeature Value, EnumProjectDelegate ProjectCallback, SortHelperFinalizeDelegate finalizeProc)
        {
            bool exitLoop = false;
            ComHandle<VBClassicExtensibility.VBProjects> projectHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
            if (projectHolder != null)
            {
                VBClassicExtensibility.VBProjects projects = projectHolder.Target;
                try
                {
                    int projectCount = projects.Count;
                    // The collection is 1-based. Projects whose handle cannot be obtained are
                    // skipped without calling the callback.
                    for (int counter = 1; counter <= projectCount; counter++)
                    {
                        ComHandle<VBClassicExtensibility.VBProject> holder = this._calsaFenInstance.ComHelper.GetVBProjectByIndex(projects, counter);
                        if (holder != null)
                        {
                            var project = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, holder);
                            ProjectCallback(project, ref exitLoop);
                            // The callback stops the walk by setting exitLoop. The projects after
                            // the current one are then never visited.
                            if (exitLoop)
                            {
                                break;
                            }
                        }
                    }

                    // The finalizer runs once, with null, after the loop, even when exitLoop ended
                    // it early.
                    if (finalizeProc != null)
                    {
                        finalizeProc(null);
                    }
                }
                finally
                {
                    // Releases only the collection handle. Each project handle belongs to the node
                    // that was passed to the callback.
                    projectHolder.Release();
                }
            }
        }

        #endregion

        #region "Events Handling"

        /// <summary>
        /// Event handler for when a project has been activated.
        /// </summary>
        /// <param name="Value">Project reference.</param>
        private void OnProjectActivatedEventHandler(VBClassicExtensibility.VBProject Value)
        {
            if (Value != null)
            {
                // Once a node is built, the handle belongs to it and is released by
                // project.Dispose. It is released directly only when there are no subscribers.
                ComHandle<VBClassicExtensibility.VBProject> projectHolder = this._calsaFenInstance.ComHelper.WrapVBProject(Value);
                try
                {
                    if (this.ProjectActivated != null)
                    {
                        var project = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, projectHolder);
                        try
                        {
                            this.ProjectActivated(this, new Abstractions.ProjectEventArgs(project));
                        }
                        finally
                        {
                            // The node lives only for the duration of the handlers, so subscribers
                            // must not keep it past the call.
                            project.Dispose();
                        }
                    }
                    else
                    {
                        projectHolder.Release();
                    }
                }
                catch (System.Exception e)
                {
                    // Exceptions are handed to the context instead of propagating back to the
                    // caller that raised the event.
                    this._calsaFenInstance.HandleException(e, "");
                }
            }
        }

        /// <summary>
        /// Event handler for when a project has been added.
        /// </summary>
        /// <param name="Value">Project reference.</param>
        private void OnProjectAddedEventHandler(VBClassicExtensibility.VBProject Value)
        {
            if (Value != null)
            {
                // The handle ownership is the same as in the activation handler: the node disposes
                // it, or it is released directly when nobody subscribes.
                ComHandle<VBClassicExtensibility.VBProject> projectHolder = this._calsaFenInstance.ComHelper.WrapVBProject(Value);
                try
                {
                    if (this.ProjectAdded != null)
                    {
                        var project = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, projectHolder);
                        try
                        {
                            this.ProjectAdded(this, new Abstractions.ProjectEventArgs(project));
                        }
                        finally
                        {
                            project.Dispose();
                        }
                    }
                    else
                    {
                        projectHolder.Release();
                    }
                }
                catch (System.Exception e)
                {
                    this._calsaFenInstance.HandleException(e, "");
                }
            }
        }

        /// <summary>
        /// Handles the timer tick, which represents a delay.
        /// </summary>
        /// <param name="sender">Object that sent the event (unused).</param>
        /// <param name="e">Event arguments (unused).</param>
        private void TimerEventItemRemovedDelay_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped first so that it acts as a one-shot and ticks once per pending
            // removal.
            this.eventItemRemovedDelay.Stop();
            this.eventItemRemovedDelay_Tick();
        }

        /// <summary>
        /// Raises the event for the removed project waiting to be notified.
        /// </summary>
        private void eventItemRemovedDelay_Tick()
        {
            if (this.eventItemRemoved != null)
            {
                try
                {
                    // Finally always disposes and clears the pending project, even when a handler
                    // throws, so it is never raised twice.
                    this.ProjectRemoved(this, new Abstractions.ProjectEventArgs(this.eventItemRemoved));
                }
                finally
                {
                    ((IDisposable)this.eventItemRemoved).Dispose();
                    this.eventItemRemoved = null;
                }
            }
        }

        /// <summary>
        /// Event handler for when a project has been removed.
        /// </summary>
        /// <param name="Value">Project reference.</param>
        private void OnProjectRemovedEventHandler(VBClassicExtensibility.VBProject Value)
        {
            if (Value != null)
            {
                // WrapVBProject sits outside the try, so its exceptions reach the ItemRemoved
                // caller, which handles InvalidComObjectException.
                ComHandle<VBClassicExtensibility.VBProject> projectHolder = this._calsaFenInstance.ComHelper.WrapVBProject(Value);
                try
                {
                    if (this.ProjectRemoved != null)
                    {
                        // Any removal still pending is raised first. At most one removed project
                        // is held at a time, and it is never overwritten.
                        this.eventItemRemovedDelay.Stop();
                        this.eventItemRemovedDelay_Tick();
                        // The pending node owns the project handle until the delayed raise
                        // disposes it.
                        this.eventItemRemoved = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, projectHolder);
                        // In Default image mode the notification is deferred by 100 ms through the
                        // WinForms timer, so it is raised later from the message loop. In other
                        // modes it is raised at once.
                        if (this._calsaFenInstance.ImageMode == CalsaFen.ObjectModel.ButtonImageMode.Default)
                        {
                            this.eventItemRemovedDelay.Interval = 100;
                            this.eventItemRemovedDelay.Start();
                        }
                        else
                        {
                            this.eventItemRemovedDelay_Tick();
                        }
                    }
                    else
                    {
                        projectHolder.Release();
                    }
                }
                catch (System.Exception e)
                {
                    this._calsaFenInstance.HandleException(e, "");
                }
            }
        }

        #endregion

        /// <summary>
        /// Applies the given flag; nothing is done in this host.
        /// </summary>
        /// <param name="boolValue">The flag value.</param>
        private void ChangeExpandingNodesSetting(bool boolValue)
        {
        }

        /// <summary>
        /// Gets the build information.
        /// </summary>
        /// <returns>Always an empty string.</returns>
        public string Refresh()
        {
            string returnValue = "";
            // Nothing is done when no build state is available. The result is the empty string in
            // every case.
            Abstractions.State state = this._calsaFenInstance.GetState(Abstractions.StateKind.Build);
            if (state != null)
            {
                try
                {
                    this.GetBuild(state);
                }
                finally
                {
                    ((IDisposable)(state)).Dispose();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the build, adding a temporary component to the first project when the state doesn't use the project file for the version.
        /// </summary>
        /// <param name="state">State to fetch the build into.</param>
        private void GetBuild(Abstractions.State state)
        {
            bool emptyCollection = false;
            Abstractions.IProjectComponent activeProject;
            Abstractions.ElementContainer tempProject = null;
            // The temporary component is needed only when the state does not take the version from
            // the project file.
            if (state.UsingVBPForVersion == false)
            {
                emptyCollection = true;
            }

            try
            {
                if (emptyCollection)
                {
                    // This branch requires at least one project. With none, indexing the list
                    // throws before FetchBuild is reached.
                    activeProject = this.ProjectList[0];
                    tempProject = activeProject.AddComponent("Dummy", Abstractions.ComponentRequest.ClassModule, "", "");
                    // Processes pending window messages, so the editor handles the new component
                    // before the build is fetched.
                    System.Windows.Forms.Application.DoEvents();
                }

                state.FetchBuild();
            }
            finally
            {
                if (emptyCollection)
                {
                    // The temporary component is removed even if FetchBuild throws. If
                    // AddComponent failed, tempProject is null and there is nothing to remove.
                    if (tempProject != null)
                    {
                        tempProject.RemoveItem();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the standard modules, class modules and forms of all the projects.
        /// </summary>
        /// <param name="firstValue">Unused.</param>
        /// <param name="secondValue">Unused.</param>
        /// <returns>Always an empty string.</returns>
        public string ClearComponents(string firstValue, string secondValue)
        {
            string returnValue = "";
            ComHandle<VBClassicExtensibility.VBProjects> projectsHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
            if (projectsHolder != null)
            {
                VBClassicExtensibility.VBProjects projects = projectsHolder.Target;
                try
                {
                    int projectCount = projects.Count;
                    for (int counter = 1; counter <= projectCount; counter++)
                    {
                        ComHandle<VBClassicExtensibility.VBProject> holder = this._calsaFenInstance.ComHelper.GetVBProjectByIndex(projects, counter);
                        if (holder != null)
                        {
                            VBClassicExtensibility.VBProject project = holder.Target;
                            try
                            {
                                // Each project handle is released right after that project is
                                // cleared, even when clearing throws.
                                this.RemoveCodeComponents(project);
                            }
                            finally
                            {
                                holder.Release();
                            }
                        }
                    }
                }
                finally
                {
                    projectsHolder.Release();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gives the first project the given name.
        /// </summary>
        /// <param name="name">Name of the project.</param>
        /// <param name="fileName">Unused.</param>
        /// <param name="feature">Unused.</param>
        /// <param name="projectType">Unused.</param>
        /// <param name="location">Unused.</param>
        /// <returns>The first project, or null if there is none.</returns>
        public Abstractions.IProjectComponent CreateProject(string name, string fileName, Abstractions.HostFeature feature, Abstractions.ProjectType projectType, string location)
        {
            ComHandle<VBClassicExtensibility.VBProject> holder;
            VbProjectNode returnProject = null;
            ComHandle<VBClassicExtensibility.VBProjects> projectsHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
            if (projectsHolder != null)
            {
                VBClassicExtensibility.VBProjects projects = projectsHolder.Target;
                try
                {
                    // Only the first project (the collection is 1-based) is taken. No new project
                    // is created and the other parameters are not used.
                    holder = this._calsaFenInstance.ComHelper.GetVBProjectByIndex(projects, 1);
                }
                finally
                {
                    // The collection is released before the project is used. The project handle is
                    // held separately and passes to the returned node.
                    projectsHolder.Release();
                }

                if (holder != null)
                {
                    VBClassicExtensibility.VBProject project = holder.Target;
                    // Renames the existing first project to the requested name.
                    project.Name = name;
                    returnProject = new VbProjectNode(this._operatingSystem, this._calsaFenInstance, holder);
                }
            }

            return returnProject;
        }

        /// <summary>
        /// Removes the standard modules, class modules and forms of a project.
        /// </summary>
        /// <param name="project">Project to clear.</param>
        private void RemoveCodeComponents(VBClassicExtensibility.VBProject project)
        {
            ComHandle<VBClassicExtensibility.VBComponents> componentsHolder = VbProjectNode.GetComponents(this._calsaFenInstance, project);
            if (componentsHolder != null)
            {
                VBClassicExtensibility.VBComponents components = componentsHolder.Target;
                try
                {
                    int componentCount = components.Count;
                    // The loop runs backwards because Remove shifts the later components down. A
                    // forward loop would skip the item after each one removed.
                    for (int counter = componentCount; counter >= 1; counter--)
                    {
                        ComHandle<VBClassicExtensibility.VBComponent> componentHolder = this._calsaFenInstance.ComHelper.GetComponentByIndex(components, counter);
                        if (componentHolder != null)
                        {
                            VBClassicExtensibility.VBComponent component = componentHolder.Target;
                            try
                            {
                                // Only standard modules, class modules and forms are removed.
                                // Every other component type is kept.
                                switch (component.Type)
                                {
                                    case VBClassicExtensibility.vbext_ComponentType.vbext_ct_StdModule:
                                    case VBClassicExtensibility.vbext_ComponentType.vbext_ct_ClassModule:
                                    case VBClassicExtensibility.vbext_ComponentType.vbext_ct_MSForm:
                                        components.Remove(component);
                                        break;
                                }
                            }
                            finally
                            {
                                componentHolder.Release();
                            }
                        }
                    }
                }
                finally
                {
                    componentsHolder.Release();
                }
            }
        }

        /// <summary>
        /// Adds in the events for the projects collection.
        /// </summary>
        private void AddProjectEvents()
        {
            ComHandle<VBClassicExtensibility.VBProjects> projectHolder = this._calsaFenInstance.ComHelper.GetVBProjects(this._calsaFenContainer);
            if (projectHolder != null)
            {
                VBClassicExtensibility.VBProjects projects = projectHolder.Target;
                try
                {
                    var connectionPointContainer = projects as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
                    if (connectionPointContainer != null)
                    {
                        // Asks the collection for the connection point of the projects events
                        // interface, identified by its GUID.
                        System.Guid connectionPointId = typeof(VBClassicExtensibility._dispVBProjectsEvents).GUID;
                        connectionPointContainer.FindConnectionPoint(ref connectionPointId, out this.projectsEvents);
                        // Subscribes this object, which implements the events interface. CleanupUp
                        // uses the cookie to unsubscribe.
                        this.projectsEvents.Advise(this, out this.projectsEventsCookie);
                    }
                }
                finally
                {
                    projectHolder.Release();
                }
            }
        }

        /// <summary>
        /// Event handler for when a project has been added.
        /// </summary>
        /// <param name="project">Project reference.</param>
        void VBClassicExtensibility._dispVBProjectsEvents.ItemAdded(VBClassicExtensibility.VBProject project)
        {
            this.OnProjectAddedEventHandler(project);
        }

        /// <summary>
        /// Event handler for when a project has been closed.
        /// </summary>
        /// <param name="project">Project reference.</param>
        void VBClassicExtensibility._dispVBProjectsEvents.ItemRemoved(VBClassicExtensibility.VBProject project)
        {
            try
            {
                // Catches the invalid COM object failures that can come from wrapping the removed
                // project, which happens outside the handler's own catch.
                this.OnProjectRemovedEventHandler(project);
            }
            catch (InvalidComObjectException e)
            {
                this._calsaFenInstance.HandleException(e, "");
            }
        }

        /// <summary>
        /// Event handler for when a project has been renamed.
        /// </summary>
        /// <param name="project">Project reference.</param>
        /// <param name="oldName">Old project name.</param>
        void VBClassicExtensibility._dispVBProjectsEvents.ItemRenamed(VBClassicExtensibility.VBProject project, string oldName)
        {
        }

        /// <summary>
        /// Event handler for when a project has been activated.
        /// </summary>
        /// <param name="project">Project reference.</param>
        void VBClassicExtensibility._dispVBProjectsEvents.ItemActivated(VBClassicExtensibility.VBProject project)
        {
            this.OnProjectActivatedEventHandler(project);
        }
    }
}
