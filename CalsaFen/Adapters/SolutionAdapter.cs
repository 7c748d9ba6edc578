/*
 * Wraps the Visual Studio DTE solution of a PackageHost. It reads the solution's name, path,
 * configurations and projects, and it can create, open, build and close solutions and create
 * projects from templates. Project searches and project lists share one depth-first walk:
 * VisitProjects and VisitProject create a ProjectAdapter for each project and hand it to a visitor
 * delegate, either ProjectCollector or ProjectFinder, with an optional callback after each
 * project's children. The host and solution fields are set once in the constructor and are used by
 * every member. Most readers swallow non-fatal exceptions and return empty or partial results, and
 * the Raise methods send handler exceptions to host.HandleException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// An adapter to Solution object.
    /// </summary>
    internal partial class SolutionAdapter : HierarchyIconProvider, SettingsSource, IItemBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// The host passed to the constructor. It supplies messages, formatted strings, services,
        /// commands and DoEvents, and it is passed to every ProjectAdapter created here.
        /// </summary>
        private PackageHost host;
        /// <summary>
        /// The DTE solution, read from the host's DTE in the constructor and never replaced in the
        /// code shown here.
        /// </summary>
        private EnvDTE80.Solution2 solution;

        #endregion Fields

        #region Events

        /// <summary>
        /// An event raised after a build has finished without errors.
        /// </summary>
        public event EventHandler BuildDone;

        /// <summary>
        /// An event raised after a solution is opened.
        /// </summary>
        public event EventHandler SolutionOpened;

        /// <summary>
        /// An event raised when the open solution is refreshed.
        /// </summary>
        public event EventHandler Refreshed;

        /// <summary>
        /// An event raised after a solution is closed.
        /// </summary>
        public event EventHandler SolutionClosed;

        /// <summary>
        /// An event raised before a solution is closed.
        /// </summary>
        public event EventHandler<CancelableEventArgs> BeforeClose;

        /// <summary>
        /// An event raised after a project has been added.
        /// </summary>
        public event EventHandler<ProjectEventArgs> ProjectAdded;

        /// <summary>
        /// An event raised after a project has been removed.
        /// </summary>
        public event EventHandler<ProjectEventArgs> ProjectRemoved;

        /// <summary>
        /// An event raised after a project has been renamed.
        /// </summary>
        public event EventHandler<ProjectEventArgs> ProjectRenamed;

        #endregion Events

        #region Constructor

        public SolutionAdapter(PackageHost host) : base(host)
        {
            this.host = host;
            EnvDTE.DTE dte = (EnvDTE.DTE)host.Application;
            this.solution = (EnvDTE80.Solution2)dte.Solution;
            // HookEvents runs last, after both fields are set, so anything it wires up can already
            // reach the host and the solution.
            this.HookEvents();
        }

        #endregion Constructor

        #region Properties        

        /// <summary>
        /// Gets the label of the solution.
        /// </summary>
        public string SolutionLabel
        {
            // Built from Name, which gives an empty string on failure; in that case the label is
            // the prefix alone.
            get { return "Solution_" + Name; }
        }

        /// <summary>
        /// Gets the underlying solution object.
        /// </summary>
        internal object SolutionHandle
        {
            get { return this.solution; }
        }

        /// <summary>
        /// Gets the number of items of the solution.
        /// </summary>
        public int ItemCount
        {
            get
            {
                // Read straight from the DTE with no try, so unlike Name a COM failure here
                // reaches the caller.
                int count = this.solution.Count;
                return count;
            }
        }

        /// <summary>
        /// Gets the name of the solution.
        /// </summary>
        public string Name
        {
            get
            {
                // Starts empty, so a null solution, a missing Name property or a non-fatal error
                // all give an empty name instead of an exception.
                string name = "";
                EnvDTE.Property property = null;

                try
                {
                    if (this.solution != null)
                    {
                        property = this.solution.Properties.Item("Name");
                        if (property != null)
                        {
                            name = property.Value.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only exceptions that FileUtilities.IsFatalException calls fatal are
                    // rethrown; every other failure leaves the name as it was.
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the configurations of the solution.
        /// </summary>
        public List<ISolutionConfiguration> Configurations
        {
            get
            {
                // Each read builds a new list and wraps every DTE configuration in a new
                // SolutionConfigAdapter, so two reads never share adapter instances.
                List<ISolutionConfiguration> configurations = new List<ISolutionConfiguration>();

                try
                {
                    EnvDTE.SolutionConfigurations solutionConfigurations = this.solution.SolutionBuild.SolutionConfigurations;
                    if (solutionConfigurations != null)
                    {
                        foreach (EnvDTE.SolutionConfiguration configuration in solutionConfigurations)
                        {
                            configurations.Add(new SolutionConfigAdapter(configuration));
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The empty catch above drops any exception, fatal or not, and returns the
                // configurations gathered up to that point, which may be none.
                return configurations;
            }
        }

        /// <summary>
        /// Gets the distinct configuration names of the solution.
        /// </summary>
        public List<string> ConfigurationNames
        {
            get
            {
                List<ISolutionConfiguration> configurations;
                List<string> names = new List<string>();
                string name = null;

                // Each call reads Configurations again, so it wraps the DTE configurations anew
                // every time.
                configurations = Configurations;
                if (configurations != null)
                {
                    // The cast to SolutionConfigAdapter in the foreach holds because
                    // Configurations only adds that type.
                    foreach (SolutionConfigAdapter configuration in configurations)
                    {
                        name = configuration.Name;
                        // List.Contains compares case-sensitively and keeps the first-seen order.
                        // For example, Debug with x86, Debug with x64 and Release with x86 give
                        // Debug, Release.
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }
                }

                return names;
            }
        }

        /// <summary>
        /// Gets the distinct platform names of the solution.
        /// </summary>
        public List<string> PlatformNames
        {
            get
            {
                List<ISolutionConfiguration> configurations;
                List<string> names = new List<string>();
                string name = null;

                configurations = Configurations;
                if (configurations != null)
                {
                    foreach (SolutionConfigAdapter configuration in configurations)
                    {
                        // The same walk as ConfigurationNames but over PlatformName; the three
                        // configurations in that example give x86, x64.
                        name = configuration.PlatformName;
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }
                }

                return names;
            }
        }

        /// <summary>
        /// Gets or sets the active configuration of the solution.
        /// </summary>
        public ISolutionConfiguration ActiveConfiguration
        {
            get
            {
                ISolutionConfiguration configuration = null;
                // There is no try here, so a failure of SolutionBuild reaches the caller; when no
                // configuration is active the getter returns null.
                EnvDTE.SolutionConfiguration activeConfiguration = this.solution.SolutionBuild.ActiveConfiguration;

                if (activeConfiguration != null)
                {
                    configuration = new SolutionConfigAdapter(activeConfiguration);
                }

                return configuration;
            }
            set
            {
                // Setting null does nothing. Otherwise the configuration activates itself, and
                // nothing is stored in this adapter.
                if (value != null)
                {
                    value.Activate();
                }
            }
        }

        /// <summary>
        /// Gets the top-level projects of the solution.
        /// </summary>
        public List<AssemblyFolder> Projects
        {
            get
            {
                List<AssemblyFolder> projects = new List<AssemblyFolder>();
                EnvDTE.Projects dteProjects = null;
                int index = 0;
                EnvDTE.Project dteProject = null;
                ProjectAdapter project = null;

                try
                {
                    dteProjects = this.solution.Projects;
                    if (dteProjects != null)
                    {
                        // DTE collections are 1-based, so the index runs from 1 to Count. Only
                        // top-level projects are listed, each with a null parent; nested projects
                        // come from GetProjects or GetProjectTree.
                        for (index = 1; index <= dteProjects.Count; index++)
                        {
                            dteProject = dteProjects.Item(index);
                            project = new ProjectAdapter(host, dteProject, null);
                            if (project != null)
                            {
                                projects.Add(project);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Any exception ends the loop silently, and the projects gathered so far are
                // returned.
                return projects;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the projects of the solution as a flat list.
        /// </summary>
        /// <param name="origin">The kind of projects to return.</param>
        /// <returns>A list of projects.</returns>
        public List<AssemblyFolder> GetProjects(AssemblyOrigin origin)
        {
            ProjectCollector collector = null;
            List<AssemblyFolder> projects = null;

            try
            {
                // Flat mode adds every visited project, nested or not, to one list in visiting
                // order, with parents before their children. No sort callback is passed.
                collector = new ProjectCollector(ProjectCollector.CollectMode.Flat);
                VisitProjects(origin, new ProjectVisitor(collector.AddProject), null);
                projects = collector.Projects;
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            // projects stays null only if the collector itself fails; failures during the walk are
            // swallowed inside VisitProjects, which returns what was collected.
            return projects;
        }

        /// <summary>
        /// Gets the projects of the solution as a sorted tree.
        /// </summary>
        /// <param name="origin">The kind of projects to return.</param>
        /// <returns>A list of the root projects.</returns>
        public List<AssemblyFolder> GetProjectTree(AssemblyOrigin origin)
        {
            ProjectCollector collector = null;
            List<AssemblyFolder> projects = null;

            try
            {
                collector = new ProjectCollector(ProjectCollector.CollectMode.Tree);
                // SortChildren is passed as the after-items callback. It runs for each project
                // once its children are added, then once with null for the root list, so each
                // level of the tree ends up ordered by ProjectSortComparer.
                VisitProjects(origin, new ProjectVisitor(collector.AddProject), new ProjectCallback(collector.SortChildren));
                projects = collector.Projects;
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return projects;
        }

        /// <summary>
        /// Finds a project of the solution.
        /// </summary>
        /// <param name="value">The value to search.</param>
        /// <param name="key">Indicates what the value is compared with.</param>
        /// <param name="options">Indicates whether to show a message if project is not found.</param>
        /// <returns>The project or null if the project is not found.</returns>
        public AssemblyFolder FindProject(string value, ProjectSearchKey key, LookupOptions2 options)
        {
            ProjectAdapter project = null;
            ProjectFinder finder = new ProjectFinder(value, key);
            // The finder sets stop on a match, which ends the walk, so the first match in
            // depth-first order is returned. AssemblyOrigin.All is passed as the filter.
            VisitProjects(AssemblyOrigin.All, new ProjectVisitor(finder.Match), null);
            project = finder.Project;

            if (project == null)
            {
                // Only ShowMessage shows MsgProjectNotFound, formatted with the searched value;
                // any other option returns null without a message.
                if (options == LookupOptions2.ShowMessage)
                {
                    string message = host.GetFormattedString("MsgProjectNotFound", new string[] { value });
                    host.ShowMessage(message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }

            return project;
        }

        /// <summary>
        /// Opens a previously saved solution.
        /// </summary>
        /// <param name="filename">The path of the file to open.</param>
        public void OpenSolution(string filename)
        {
            InternalOpen(filename);
        }

        /// <summary>
        /// Checks whether solution is open and eventually displays an error message.
        /// </summary>
        /// <param name="mode">Indicates whether to show an error message if solution is not open.</param>
        /// <returns>Returns true if solution is open.</returns>
        public bool IsOpen(ErrorMode mode)
        {
            bool isOpen = false;
            // An error while checking is handled inside InternalIsOpen and counts as not open.
            isOpen = InternalIsOpen(mode);
            return isOpen;
        }

        /// <summary>
        /// Closes the solution.
        /// </summary>
        /// <param name="saveFirst">Indicates whether to save solution before closing</param>
        public void CloseSolution(bool saveFirst)
        {
            InternalClose(saveFirst);
        }

        /// <summary>
        /// Gets the path of the solution.
        /// </summary>
        public string GetPath(PathFormat format, LookupOptions2 options, PathScope scope)
        {
            string path = "";
            string name = null;

            // InternalGetPath returns an empty string both when the path cannot be read and when
            // it lies under the local application data folder.
            path = InternalGetPath(scope);
            if (string.IsNullOrEmpty(path))
            {
                if (options == LookupOptions2.ShowMessage)
                {
                    // The message is shown only while a solution is open, so a closed solution
                    // stays silent even with ShowMessage.
                    if (IsOpen(ErrorMode.Silent))
                    {
                        name = this.Name;
                        host.ShowMessage(host.GetFormattedString("MsgFileOfItemNotFound", new string[] { name }), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
            }
            else
            {
                // Any format other than FileName keeps the full path. For example, a path ending
                // in App.sln becomes App.sln with FileName.
                if (format == PathFormat.FileName)
                {
                    path = PathHelper.GetFileName(path);
                }
            }

            return path;
        }

        /// <summary>
        /// Gets the value of a property of the solution.
        /// </summary>
        public object GetProperty(string name)
        {
            object value;
            string path;

            // The switch is case-sensitive: only these three exact names are answered here, and
            // every other name, "name" included, goes to host.ReadProperty on the raw solution
            // object.
            switch (name)
            {
                case "Name":
                    value = this.Name;
                    break;

                case "FileName":
                    // Silent lookup: no message is shown, and an unknown path arrives here as an
                    // empty string, which is passed on to PathHelper as it is.
                    path = GetPath(PathFormat.FullPath, LookupOptions2.Silent, PathScope.Default);
                    value = PathHelper.GetFileName(path);
                    break;

                case "FolderName":
                    path = GetPath(PathFormat.FullPath, LookupOptions2.Silent, PathScope.Default);
                    value = PathHelper.GetDirectoryName(path);
                    break;

                default:
                    value = host.ReadProperty(SolutionHandle, name);
                    break;
            }

            return value;
        }

        public void Dispose()
        {
            InternalDispose();
        }

        /// <summary>
        /// Gets the image index of the solution's icon of the specified kind.
        /// </summary>
        public int GetIconIndex(ChildKind2 kind)
        {
            // The index is looked up by the base class GetIcon for the given kind.
            int imageIndex = this.GetIcon(kind);
            return imageIndex;
        }

        /// <summary>
        /// Adds a solution folder to the solution.
        /// </summary>
        public IItemBase AddSolutionFolder(string name)
        {
            // The DTE returns the new folder as a Project, so it is wrapped like a top-level
            // project with no parent adapter. A failure of AddSolutionFolder reaches the caller.
            EnvDTE.Project folder = this.solution.AddSolutionFolder(name);
            ProjectAdapter project = new ProjectAdapter(host, folder, null);
            return project;
        }

        internal override uint GetItemId(Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy)
        {
            // Ignores the hierarchy passed in and always returns this one fixed item id.
            return 0xFFFFFFFEu;
        }

        internal override Microsoft.VisualStudio.Shell.Interop.IVsHierarchy GetHierarchy()
        {
            object service = null;
            Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy = null;

            try
            {
                // The solution service is cast to IVsHierarchy. A failed lookup or cast goes to
                // host.HandleException, and null is returned.
                service = host.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsSolution));
                hierarchy = (Microsoft.VisualStudio.Shell.Interop.IVsHierarchy)service;
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }

            return hierarchy;
        }

        internal string GetItemTemplate(string templateName, string language)
        {
            // A plain pass-through to the DTE with no error handling.
            string template = this.solution.GetProjectItemTemplate(templateName, language);
            return template;
        }

        internal static string LanguageName(AssemblyOrigin language)
        {
            string name = null;

            // Only CSharp and VisualBasic have a name; any other origin gives null.
            switch (language)
            {
                case AssemblyOrigin.CSharp:
                    name = "CSharp";
                    break;

                case AssemblyOrigin.VisualBasic:
                    name = "VisualBasic";
                    break;
            }

            return name;
        }

        private static string AppendLanguageFolder(string path, AssemblyOrigin language)
        {
            string result = null;
            string languageName = null;

            result = path;
            // None leaves the path unchanged. Any other origin appends its language name, so an
            // empty path with CSharp becomes PathHelper.Combine of the empty path and "CSharp".
            if (language != AssemblyOrigin.None)
            {
                languageName = LanguageName(language);
                result = PathHelper.Combine(result, languageName);
            }

            return result;
        }

        private string GetProjectTemplatePath(ProjectTemplateKind kind, AssemblyOrigin language)
        {
            string path = null;
            string languageFolder = null;
            FrameworkVersion version;

            // ClassLibrary builds a file path under the install folder, chosen by language and
            // host version. WindowsApplication asks the DTE for the template. Any other kind, or
            // another language for ClassLibrary, leaves the path null.
            switch (kind)
            {
                case ProjectTemplateKind.ClassLibrary:
                    switch (language)
                    {
                        case AssemblyOrigin.VisualBasic:
                            version = host.FrameworkVersion;
                            // The range check depends on the declared order of the
                            // FrameworkVersion values. VS2012 through VS2019 use the zip under
                            // ProjectTemplatesCache, VS2022 uses the zip under its "Windows Root"
                            // folder, and any other version uses the unzipped ProjectTemplates
                            // folder.
                            if (version >= FrameworkVersion.VS2012 && version <= FrameworkVersion.VS2019)
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplatesCache") + "\\VisualBasic\\Windows\\1033\\ClassLibrary.zip\\Classlibrary.vstemplate";
                            }
                            else if (version == FrameworkVersion.VS2022)
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplatesCache") + "\\VisualBasic\\Windows Root\\Windows\\1033\\ClassLibrary.zip\\Classlibrary.vstemplate";
                            }
                            else
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplates") + "\\VisualBasic\\Windows\\1033\\ClassLibrary\\Classlibrary.vstemplate";
                            }
                            break;

                        case AssemblyOrigin.CSharp:
                            version = host.FrameworkVersion;
                            // Same three cases as the VisualBasic branch, with the C# folder and
                            // template file name.
                            if (version >= FrameworkVersion.VS2012 && version <= FrameworkVersion.VS2019)
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplatesCache") + "\\CSharp\\Windows\\1033\\ClassLibrary.zip\\csClasslibrary.vstemplate";
                            }
                            else if (version == FrameworkVersion.VS2022)
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplatesCache") + "\\CSharp\\Windows Root\\Windows\\1033\\ClassLibrary.zip\\csClasslibrary.vstemplate";
                            }
                            else
                            {
                                path = PathHelper.Combine(host.InstallDir, "Common7\\IDE\\ProjectTemplates") + "\\CSharp\\Windows\\1033\\ClassLibrary\\csClasslibrary.vstemplate";
                            }
                            break;
                    }
                    break;

                case ProjectTemplateKind.WindowsApplication:
                    // The language folder is appended to an empty path, so the DTE gets just the
                    // language name (or the empty path for None) as its second argument.
                    languageFolder = AppendLanguageFolder("", language);
                    path = this.solution.GetProjectTemplate("WindowsApplication.zip", languageFolder);
                    break;
            }

            return path;
        }

        /// <summary>
        /// Creates a project from a template and adds it to the solution.
        /// </summary>
        public AssemblyFolder CreateProject(string name, string folder, AssemblyOrigin language, ProjectTemplateKind kind, string destination)
        {
            AssemblyFolder project;
            // The template path is null for unsupported kinds and is passed to AddFromTemplate
            // unchecked.
            string templatePath = GetProjectTemplatePath(kind, language);

            // Passing false for the last argument of AddFromTemplate adds the project to the open
            // solution instead of replacing the solution. The project it returns is ignored, so
            // the project is found by searching below.
            this.solution.AddFromTemplate(templatePath, folder, name, false);

            // The first search uses the expected full path and shows no message. Only if it fails
            // does the second search use the name, and that one shows MsgProjectNotFound when it
            // also fails.
            project = FindProject(destination, ProjectSearchKey.FullPath, LookupOptions2.Silent);
            if (project == null)
            {
                project = FindProject(name, ProjectSearchKey.Name, LookupOptions2.ShowMessage);
            }

            if (project != null)
            {
                // The cast goes through object to reach ConfigurationAdapter. Only the active
                // configuration gets DebugInfo set to none.
                ConfigurationAdapter configuration = (ConfigurationAdapter)(object)project.ActiveConfiguration;
                if (configuration != null)
                {
                    configuration.SetProperty("DebugInfo", "none");
                }
            }

            return project;
        }

        private string InternalGetPath(PathScope scope)
        {
            string path = "";
            string localAppData = null;

            try
            {
                if (this.solution != null)
                {
                    // Read through the solution's Path property. A null solution or a non-fatal
                    // failure leaves the path empty.
                    path = this.solution.Properties.Item("Path").Value.ToString();
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            // A path that starts with the local application data folder, compared
            // case-insensitively in the current culture, is reported as no path at all. GetPath
            // then treats the solution as having no file.
            localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (path.StartsWith(localAppData, StringComparison.CurrentCultureIgnoreCase))
            {
                path = "";
            }

            return path;
        }

        private void InternalDispose()
        {
            this.ReleaseResources();
        }

        internal void OnBuildFinished()
        {
            // BuildDone fires only when LastBuildInfo is zero. Its sender is null, unlike the
            // other events here, which pass this.
            if (this.solution.SolutionBuild.LastBuildInfo == 0)
            {
                if (this.BuildDone != null)
                {
                    this.BuildDone(null, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Builds the solution.
        /// </summary>
        /// <returns>The description of the first error, or an empty string.</returns>
        public string BuildSolution()
        {
            string error = "";
            EnvDTE.SolutionBuild build = null;
            CommandItemBase command = null;

            // The build is started through the host's BuildSolution command. The SolutionBuild
            // object is used only to wait for the build and to read its result.
            build = this.solution.SolutionBuild;
            command = host.GetCommand(CommandKind.BuildSolution);
            if (command != null)
            {
                try
                {
                    if (command.Execute(ErrorMode.ShowMessage))
                    {
                        // Entered only when Execute reports success. It loops, calling
                        // host.DoEvents on each pass, until the build state is done, so the call
                        // blocks until the build ends.
                        while (build.BuildState != EnvDTE.vsBuildState.vsBuildStateDone)
                        {
                            host.DoEvents();
                        }
                    }
                }
                finally
                {
                    // The command is released whether or not Execute or the wait throws.
                    command.Release();
                    command = null;
                }
            }

            // LastBuildInfo is read whether or not the command ran; a nonzero value returns the
            // first high-level error text.
            if (build.LastBuildInfo != 0)
            {
                error = GetFirstErrorDescription();
            }

            return error;
        }

        private string GetFirstErrorDescription()
        {
            string description = "";
            EnvDTE80.ErrorItem errorItem = null;

            try
            {
                EnvDTE80.DTE2 dte = (EnvDTE80.DTE2)this.solution.DTE;
                // Error list items are 1-based, and Count is read again on each pass. The first
                // item at the high error level gives the description; items at lower levels are
                // passed over.
                for (int index = 1; index <= dte.ToolWindows.ErrorList.ErrorItems.Count; index++)
                {
                    errorItem = dte.ToolWindows.ErrorList.ErrorItems.Item(index);
                    if (errorItem.ErrorLevel == EnvDTE80.vsBuildErrorLevel.vsBuildErrorLevelHigh)
                    {
                        description = errorItem.Description;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, fatal or not, becomes an InvalidOperationException carrying the
                // full text of the original exception, and it propagates out of BuildSolution.
                throw new InvalidOperationException(ex.ToString());
            }

            return description;
        }

        /// <summary>
        /// Creates a new solution.
        /// </summary>
        /// <returns>The path of the solution file.</returns>
        public string CreateSolution(string folder, string name)
        {
            // The returned path is computed here, not read back from the DTE. For example, folder
            // X and name App give X combined with App.sln.
            string path = PathHelper.Combine(folder, name + ".sln");
            this.solution.Create(folder, name);
            return path;
        }

        private void InternalOpen(string filename)
        {
            this.solution.Open(filename);
        }

        private bool InternalIsOpen(ErrorMode mode)
        {
            bool isOpen = false;

            try
            {
                // When the solution is closed and mode is ShowMessage, MsgNoSolutionOpen is shown.
                // A non-fatal error returns false without any message.
                isOpen = this.solution.IsOpen;
                if (!isOpen)
                {
                    if (mode == ErrorMode.ShowMessage)
                    {
                        host.ShowMessage(host.GetString("MsgNoSolutionOpen"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return isOpen;
        }

        private void VisitProjects(AssemblyOrigin origin, ProjectVisitor visitor, ProjectCallback afterItems)
        {
            int index = 0;
            bool stop = false;
            EnvDTE.Project dteProject = null;
            EnvDTE.Projects dteProjects = null;

            try
            {
                if (this.solution != null)
                {
                    dteProjects = this.solution.Projects;
                    if (dteProjects != null)
                    {
                        // Top-level projects are visited in 1-based order, each depth-first
                        // through VisitProject. A stop set by the visitor at any depth ends the
                        // loop.
                        for (index = 1; index <= dteProjects.Count; index++)
                        {
                            dteProject = dteProjects.Item(index);
                            VisitProject(dteProject, null, origin, visitor, afterItems, ref stop);
                            if (stop)
                            {
                                break;
                            }
                        }

                        // afterItems(null) runs once for the root list, even after an early stop,
                        // and it is skipped when the Projects collection is null.
                        if (afterItems != null)
                        {
                            afterItems(null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-fatal error ends the walk silently; whatever the visitor has collected
                // stays with it.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }
        }

        private void VisitProject(EnvDTE.Project dteProject, ProjectAdapter parent, AssemblyOrigin origin, ProjectVisitor visitor, ProjectCallback afterItems, ref bool stop)
        {
            EnvDTE.Project subProject = null;
            ProjectAdapter project = null;
            EnvDTE.ProjectItems items = null;

            if (dteProject != null)
            {
                // Every project gets a new adapter that carries its parent adapter, which is null
                // at the top level.
                project = new ProjectAdapter(host, dteProject, parent);
                // A project rejected by ShouldIncludeItems for the origin is not passed to the
                // visitor, and its sub-projects are not reached either.
                if (project.ShouldIncludeItems(origin))
                {
                    // Pre-order: the visitor sees a project before any of its children. If the
                    // visitor sets stop, neither the children nor this project's afterItems run.
                    visitor(project, ref stop);
                    if (!stop)
                    {
                        try
                        {
                            items = dteProject.ProjectItems;
                            if (items != null)
                            {
                                foreach (EnvDTE.ProjectItem item in items)
                                {
                                    // Only items that GetSubProject turns into a project are
                                    // followed, one level of items per recursion.
                                    subProject = ProjectItemAdapter.GetSubProject(item);
                                    if (subProject != null)
                                    {
                                        // The recursion shares the same stop flag by ref, so a
                                        // match deep in the tree stops every level above it.
                                        VisitProject(subProject, project, origin, visitor, afterItems, ref stop);
                                        if (stop)
                                        {
                                            break;
                                        }
                                    }
                                }

                                // Runs once all children have been visited, including after a
                                // break on stop, but not when ProjectItems is null. In tree mode
                                // this sorts the children after they have all been added.
                                if (afterItems != null)
                                {
                                    afterItems(project);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A non-fatal error here, including one thrown by the visitor for a
                            // child, ends this project's children and skips its afterItems; the
                            // caller's loop continues with the next sibling.
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        private void InternalClose(bool saveFirst)
        {
            this.solution.Close(saveFirst);
        }

        #endregion Methods

        #region Event Methods

        private void RaiseProjectAdded(EnvDTE.Project dteProject)
        {
            ProjectAdapter project = null;

            try
            {
                // The adapter is created only when there are subscribers, and it is disposed in
                // the finally block once the handlers return. Handlers should therefore not keep
                // the ProjectAdapter from the event arguments after the call.
                if (this.ProjectAdded != null)
                {
                    project = new ProjectAdapter(host, dteProject, null);
                    this.ProjectAdded(this, new ProjectEventArgs(project));
                }
            }
            catch (Exception ex)
            {
                // A handler's exception goes to host.HandleException and does not propagate to the
                // DTE event that called this.
                host.HandleException(ex, "");
            }
            finally
            {
                if (project != null)
                {
                    project.Dispose();
                    project = null;
                }
            }
        }

        private void RaiseProjectRemoved(EnvDTE.Project dteProject)
        {
            ProjectAdapter project = null;

            try
            {
                // Same pattern as RaiseProjectAdded: the adapter exists only for the duration of
                // the handler calls.
                if (this.ProjectRemoved != null)
                {
                    project = new ProjectAdapter(host, dteProject, null);
                    this.ProjectRemoved(this, new ProjectEventArgs(project));
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
            finally
            {
                if (project != null)
                {
                    project.Dispose();
                    project = null;
                }
            }
        }

        private void RaiseSolutionClosed()
        {
            try
            {
                if (this.SolutionClosed != null)
                {
                    this.SolutionClosed(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
        }

        private void RaiseRefreshed()
        {
            try
            {
                // Refreshed is raised only while a solution is open, checked without a message.
                if (IsOpen(ErrorMode.Silent))
                {
                    if (this.Refreshed != null)
                    {
                        this.Refreshed(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
        }

        private void RaiseBeforeClose(ref bool cancel)
        {
            try
            {
                if (this.BeforeClose != null)
                {
                    CancelableEventArgs e = new CancelableEventArgs();
                    e.Cancel = false;

                    this.BeforeClose(this, e);

                    // Handlers may set Cancel. The ref flag is only ever set to true here, never
                    // cleared, so a cancel that is already set stays in place.
                    if (e.Cancel == true)
                    {
                        cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
        }

        private void RaiseSolutionOpened()
        {
            try
            {
                if (this.SolutionOpened != null)
                {
                    // ClearCache runs only when SolutionOpened has subscribers, just before they
                    // are called.
                    this.ClearCache();
                    this.SolutionOpened(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
        }

        #endregion Event Methods

        #region Nested Types

        private partial class ProjectCollector
        {
            private List<AssemblyFolder> projects;
            private CollectMode mode;
            private ProjectAdapter.ProjectSortComparer comparer;

            internal ProjectCollector(CollectMode mode)
            {
                projects = new List<AssemblyFolder>();
                this.mode = mode;
                // The comparer exists only in tree mode, the only mode in which SortChildren is
                // passed as the callback.
                if (mode == CollectMode.Tree)
                {
                    this.comparer = new ProjectAdapter.ProjectSortComparer();
                }
            }

            public void SortChildren(ProjectAdapter project)
            {
                if (project == null)
                {
                    // A null project stands for the root list, the last call that VisitProjects
                    // makes.
                    projects.Sort((IComparer<AssemblyFolder>)this.comparer);
                }
                else
                {
                    project.ChildProjects.Sort((IComparer<AssemblyFolder>)this.comparer);
                }
            }

            /// <summary>
            /// AddProject never sets stop, so a collecting walk covers every included project.
            /// </summary>
            public void AddProject(ProjectAdapter project, ref bool stop)
            {
                AssemblyFolder owner = null;

                if (project != null)
                {
                    // ChildProjects is cleared on each added project, in both modes, so children
                    // from an earlier walk do not carry over into this list or tree.
                    project.ChildProjects.Clear();
                    switch (mode)
                    {
                        case CollectMode.Flat:
                            projects.Add(project);
                            break;

                        case CollectMode.Tree:
                            // A project with no owner goes to the root list; any other project is
                            // added to its owner's ChildProjects.
                            owner = project.OwnerProject;
                            if (owner == null)
                            {
                                projects.Add(project);
                            }
                            else
                            {
                                owner.ChildProjects.Add(project);
                            }
                            break;
                    }
                }
            }

            public List<AssemblyFolder> Projects
            {
                get { return projects; }
            }
        }

        private class ProjectFinder
        {
            private string value;
            private ProjectSearchKey key;
            private ProjectAdapter project;

            public ProjectFinder(string value, ProjectSearchKey key)
            {
                this.value = value;
                this.key = key;
            }

            internal void Match(ProjectAdapter candidate, ref bool found)
            {
                string text = null;

                if (candidate != null)
                {
                    // text stays null for a null candidate or a key not listed here.
                    switch (this.key)
                    {
                        case ProjectSearchKey.UniqueName:
                            text = candidate.UniqueName;
                            break;

                        case ProjectSearchKey.BaseName:
                            text = candidate.GetProjectPath(PathFormat.FileName);
                            // BaseName compares the project file name without its extension, so a
                            // project file App.csproj matches App.
                            if (!string.IsNullOrEmpty(text))
                            {
                                text = PathHelper.GetFileNameWithoutExtension(text);
                            }
                            break;

                        case ProjectSearchKey.FullPath:
                            text = candidate.GetProjectPath(PathFormat.FullPath);
                            break;

                        case ProjectSearchKey.Name:
                            text = candidate.ProjectName;
                            break;
                    }
                }

                // The comparison ignores case. string.Compare treats two nulls as equal, so a null
                // value matches a candidate whose text is null.
                if (string.Compare(text, value, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // found is only ever set here, never cleared; the walk stops at the first
                    // match, which becomes the result.
                    found = true;
                    this.project = candidate;
                }
            }

            public ProjectAdapter Project
            {
                get { return this.project; }
            }
        }

        #endregion Nested Types
    }
}
