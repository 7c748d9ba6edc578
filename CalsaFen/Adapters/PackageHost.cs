using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using OperatingSystemDependencies.Interfaces;
using CalsaFen.ObjectModel;

using HostExtension = CalsaFen.HostExtensibility.Abstractions.HostExtension;
using HostKind = CalsaFen.HostExtensibility.Abstractions.HostKind;
using HostFeature = CalsaFen.HostExtensibility.Abstractions.HostFeature;
using SettingKind = CalsaFen.HostExtensibility.Abstractions.SettingKind;
using DocumentWindow = CalsaFen.HostExtensibility.Abstractions.DocumentWindow;
using IHostItem2 = CalsaFen.HostExtensibility.Abstractions.IHostItem2;
using IProjectWindow = CalsaFen.HostExtensibility.Abstractions.IProjectWindow;
using IHostParent = CalsaFen.HostExtensibility.Abstractions.IHostParent;
using HostScopeKind = CalsaFen.HostExtensibility.Abstractions.ScopeKind;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using ErrorReportMode = CalsaFen.Adapters.ErrorMode;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using ILocalRegistry = Microsoft.VisualStudio.Shell.Interop.ILocalRegistry;
using SLocalRegistry = Microsoft.VisualStudio.Shell.Interop.SLocalRegistry;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The add-in's view of Visual Studio: its DTE, solution, windows, commands and command bars, the COM objects it hands
    /// out, the strings and messages of the add-in, and the state the add-in keeps for it (HostContext in Visual Studio's code).
    /// </summary>
    internal partial class PackageHost : HostContextBase, HostExtension, IAdapterHostProvider
    {
        private const string RegistryKeyRoot = @"Software\CalsaFen Software\CalsaFen8\VS";
        private const string DefaultCommandPrefix = "CalsaFen8VS";
        private const string BuildSolutionCommand = "Build.BuildSolution";

        /// <summary>
        /// The keywords of the built-in types: { Visual Basic, C# }.
        /// </summary>
        private static readonly Dictionary<Type, string[]> TypeKeywords = new Dictionary<Type, string[]>
        {
            { typeof(bool), new[] { "Boolean", "bool" } },
            { typeof(byte), new[] { "Byte", "byte" } },
            { typeof(sbyte), new[] { "SByte", "sbyte" } },
            { typeof(char), new[] { "Char", "char" } },
            { typeof(short), new[] { "Short", "short" } },
            { typeof(ushort), new[] { "UShort", "ushort" } },
            { typeof(int), new[] { "Integer", "int" } },
            { typeof(uint), new[] { "UInteger", "uint" } },
            { typeof(long), new[] { "Long", "long" } },
            { typeof(ulong), new[] { "ULong", "ulong" } },
            { typeof(float), new[] { "Single", "float" } },
            { typeof(double), new[] { "Double", "double" } },
            { typeof(decimal), new[] { "Decimal", "decimal" } },
            { typeof(string), new[] { "String", "string" } },
            { typeof(object), new[] { "Object", "object" } },
            { typeof(DateTime), new[] { "Date", null } }
        };

        private readonly EnvDTE80.DTE2 dte;
        private readonly EnvDTE.AddIn addIn;
        private readonly Dictionary<ImageListKind, ImageList> imageLists = new Dictionary<ImageListKind, ImageList>();
        private ComObjectTracker barInstance;
        private SolutionAdapter solution;
        private VsThemeAdapter theme;
        private ImageResourcesForm imageResources;
        private readonly Dictionary<string, ElementBase> resolvedTypes = new Dictionary<string, ElementBase>(StringComparer.Ordinal);
        private readonly Dictionary<string, AssemblyAdapter> assemblies = new Dictionary<string, AssemblyAdapter>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Raised when the colours of Visual Studio change.
        /// </summary>
        internal event EventHandler ThemeChanged;

        internal PackageHost(AddInController controller, IOperatingSystem operatingSystem, EnvDTE80.DTE2 dte, EnvDTE.AddIn addIn)
            : base(operatingSystem)
        {
            this.dte = dte;
            this.addIn = addIn;
            // The DTE must be stored before this line, because the culture is read from it.
            this.strings.SetCulture(this.GetUserInterfaceCulture());
            this.Settings = new CommandSettings(this);
            this.UseCommandNames = true;
            this.AssemblyFolderRegistry = new AssemblyFolderRegistry(operatingSystem.Registry, dte.RegistryRoot);
        }

        /// <summary>
        /// The folders of installed assemblies that the registry names (AssemblyFolders keys).
        /// </summary>
        internal AssemblyFolderRegistry AssemblyFolderRegistry { get; }

        #region Visual Studio

        /// <summary>
        /// The DTE of Visual Studio (callers cast it to EnvDTE.DTE or EnvDTE80.DTE2).
        /// </summary>
        public object Application
        {
            get { return this.dte; }
        }

        internal EnvDTE.AddIn AddIn
        {
            get { return this.addIn; }
        }

        /// <summary>
        /// The COM objects of the command bars, wrapped so that their release is checked.
        /// </summary>
        internal ComObjectTracker BarInstance
        {
            get
            {
                // Created on first use and kept until Dispose releases it.
                if (this.barInstance == null)
                {
                    this.barInstance = new ComObjectTracker(this);
                }
                return this.barInstance;
            }
        }

        public HostKind ProductType
        {
            get
            {
                HostKind kind = HostKind.Unknown;
                switch (this.MajorVersion)
                {
                    case 10:
                        kind = HostKind.VS2010;
                        break;
                    case 11:
                        kind = HostKind.VS2012;
                        break;
                    case 12:
                        kind = HostKind.VS2013;
                        break;
                    case 14:
                        kind = HostKind.VS2015;
                        break;
                    case 15:
                        kind = HostKind.VS2017;
                        break;
                    case 16:
                        kind = HostKind.VS2019;
                        break;
                    case 17:
                        kind = HostKind.VS2022;
                        break;
                }
                return kind;
            }
        }

        /// <summary>
        /// The version of Visual Studio, from DTE.Version ("8.0" is Visual Studio 2005, ... "17.0" Visual Studio 2022).
        /// </summary>
        internal FrameworkVersion FrameworkVersion
        {
            get
            {
                FrameworkVersion version = FrameworkVersion.Unknown;
                switch (this.MajorVersion)
                {
                    case 8:
                        version = FrameworkVersion.VisualStudio2005;
                        break;
                    case 9:
                        version = FrameworkVersion.VisualStudio2008;
                        break;
                    case 10:
                        version = FrameworkVersion.VisualStudio2010;
                        break;
                    case 11:
                        version = FrameworkVersion.VisualStudio2012;
                        break;
                    case 12:
                        version = FrameworkVersion.VS2013;
                        break;
                    case 14:
                        version = FrameworkVersion.VS2015;
                        break;
                    case 15:
                        version = FrameworkVersion.VS2017;
                        break;
                    case 16:
                        version = FrameworkVersion.VS2019;
                        break;
                    default:
                        // Any major version above 16 that is not listed maps to VS2022 here, while
                        // ProductType maps only 17 to VS2022.
                        if (this.MajorVersion >= 17)
                        {
                            version = FrameworkVersion.VS2022;
                        }
                        break;
                }
                return version;
            }
        }

        /// <summary>
        /// The major number of DTE.Version; 0 when Visual Studio does not tell.
        /// </summary>
        private int MajorVersion
        {
            get
            {
                int major = 0;
                string text = null;
                try
                {
                    text = this.dte.Version;
                }
                catch (COMException)
                {
                }
                if (!string.IsNullOrEmpty(text))
                {
                    string[] parts = text.Split('.');
                    // TryParse sets major to 0 when the first part is not a number, so "17.0"
                    // gives 17 and unreadable text gives 0. The version is read from the DTE on
                    // every call and is not cached.
                    int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
                }
                return major;
            }
        }

        /// <summary>
        /// Whether the icons of the add-in follow the themed shell (Visual Studio 2012 and later): the images of the
        /// main tool bar are the ones shown, the disabled ones are drawn from them.
        /// </summary>
        internal bool UsesThemedImages
        {
            // This comparison relies on FrameworkVersion values growing with the Visual Studio
            // version. Major 11 and all later versions count as themed.
            get { return this.FrameworkVersion >= FrameworkVersion.VisualStudio2012; }
        }

        /// <summary>
        /// The colours, fonts and DPI of Visual Studio for the add-in's windows.
        /// </summary>
        internal VsThemeAdapter Theme
        {
            get
            {
                if (this.theme == null)
                {
                    this.theme = new VsThemeAdapter(this);
                }
                return this.theme;
            }
        }

        /// <summary>
        /// The settings of the IDE whose changes the add-in follows (the solution's settings source).
        /// </summary>
        internal SettingsSource IdeSettings
        {
            get { return this.Solution; }
        }

        internal void RaiseThemeChanged()
        {
            // The handler is copied first, so a subscriber leaving between the check and the call
            // cannot make it null.
            EventHandler handler = this.ThemeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The locale of Visual Studio's user interface (1033 for English).
        /// </summary>
        internal int DTELocale
        {
            get { return this.dte.LocaleID; }
        }

        /// <summary>
        /// The root folder of Visual Studio (the folder above Common7\IDE, where devenv.exe is).
        /// </summary>
        internal string InstallDir
        {
            get
            {
                string folder = Path.GetDirectoryName(this.dte.FullName);
                DirectoryInfo ide = new DirectoryInfo(folder);
                // The folder is moved up two levels only when devenv.exe sits in Common7\IDE. For
                // example, C:\VS\Common7\IDE\devenv.exe gives C:\VS. With any other layout the
                // folder of devenv.exe itself is returned.
                if (ide.Parent != null && ide.Parent.Parent != null
                    && string.Equals(ide.Name, "IDE", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(ide.Parent.Name, "Common7", StringComparison.OrdinalIgnoreCase))
                {
                    folder = ide.Parent.Parent.FullName;
                }
                return folder;
            }
        }

        /// <summary>
        /// The solution of Visual Studio.
        /// </summary>
        internal SolutionAdapter Solution
        {
            get
            {
                if (this.solution == null)
                {
                    this.solution = new SolutionAdapter(this);
                }
                return this.solution;
            }
        }

        /// <summary>
        /// The languages and kinds of the projects in the open solution.
        /// </summary>
        internal List<AssemblyOrigin> AssemblyOrigins
        {
            get
            {
                List<AssemblyOrigin> origins = new List<AssemblyOrigin>();
                EnvDTE.Solution openSolution = this.dte.Solution;
                // A closed solution, or no solution, gives an empty list.
                if (openSolution != null && openSolution.IsOpen)
                {
                    foreach (EnvDTE.Project project in openSolution.Projects)
                    {
                        AssemblyOrigin origin = GetProjectOrigin(project);
                        // Projects of unknown kind are left out. Each language appears once, in
                        // the order of its first project.
                        if (origin != AssemblyOrigin.Unknown && !origins.Contains(origin))
                        {
                            origins.Add(origin);
                        }
                    }
                }
                return origins;
            }
        }

        /// <summary>
        /// The language or kind of a project, from its project type.
        /// </summary>
        private static AssemblyOrigin GetProjectOrigin(EnvDTE.Project project)
        {
            AssemblyOrigin origin = AssemblyOrigin.Unknown;
            string kind = null;
            try
            {
                kind = project == null ? null : project.Kind;
            }
            catch (COMException)
            {
            }
            // The kind is compared upper-case, so GUIDs written in lower case match too. A null
            // project, or a kind that cannot be read, gives Unknown.
            switch ((kind ?? "").ToUpperInvariant())
            {
                case "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}":
                    origin = AssemblyOrigin.CSharp;
                    break;
                case "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}":
                    origin = AssemblyOrigin.VisualBasic;
                    break;
                case "{E24C65DC-7377-472B-9ABA-BC803B73C61A}":
                    origin = AssemblyOrigin.WebSite;
                    break;
                case "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}":
                    origin = AssemblyOrigin.CPlusPlus;
                    break;
                case "{F2A71F9B-5D33-465A-A702-920D77279786}":
                    origin = AssemblyOrigin.FSharp;
                    break;
            }
            return origin;
        }

        public List<HostFeature> SupportedFlags
        {
            get
            {
                return new List<HostFeature> { HostFeature.CSharp, HostFeature.VisualBasic, HostFeature.FormsDesigner, HostFeature.NestedCodeElements };
            }
        }

        /// <summary>
        /// The solution, as the core sees the set of projects of its host.
        /// </summary>
        public IHostItem2 FolderHost
        {
            get { return this.Solution; }
        }

        /// <summary>
        /// The Solution Explorer, as the core sees the project window of its host.
        /// </summary>
        public IProjectWindow Host
        {
            get { return new SolutionTreeWindow(this); }
        }

        /// <summary>
        /// The active project of the solution; null when none is selected.
        /// </summary>
        private EnvDTE.Project ActiveProject
        {
            get
            {
                EnvDTE.Project project = null;
                try
                {
                    Array projects = this.dte.ActiveSolutionProjects as Array;
                    if (projects != null && projects.Length > 0)
                    {
                        // When several projects are selected, the first one is used.
                        project = projects.GetValue(0) as EnvDTE.Project;
                    }
                }
                catch (COMException)
                {
                }
                return project;
            }
        }

        public string ProjectFileName
        {
            get
            {
                EnvDTE.Project project = this.ActiveProject;
                // With no active project, the file name is "".
                return project == null ? "" : project.FullName;
            }
        }

        public object GetProjectExtender(string name)
        {
            object extender = null;
            EnvDTE.Project project = this.ActiveProject;
            if (project != null)
            {
                try
                {
                    // An extender that the project does not know gives null.
                    extender = project.get_Extender(name);
                }
                catch (Exception ex) when (ex is COMException || ex is ArgumentException)
                {
                }
            }
            return extender;
        }

        /// <summary>
        /// Whether the active project can be changed: Visual Studio is not debugging and the project file is writable.
        /// </summary>
        public bool CanModifyProject()
        {
            bool canModify = false;
            EnvDTE.Project project = this.ActiveProject;
            // No project can be changed while the debugger is running or stopped at a break.
            if (project != null && this.ExecutionState == ExecutionState.Idle)
            {
                string fileName = project.FullName;
                // Only an existing, read-only project file blocks changes. A project without a
                // file name, or whose file does not exist, counts as modifiable.
                canModify = string.IsNullOrEmpty(fileName)
                    || !this.operatingSystem.FileSystem.ExistsFile(fileName)
                    || !this.operatingSystem.FileSystem.IsReadOnlyFile(fileName);
            }
            return canModify;
        }

        public ExecutionState ExecutionState
        {
            get
            {
                ExecutionState state = ExecutionState.Idle;
                try
                {
                    // Design mode and a failing debugger both leave the state Idle.
                    switch (this.dte.Debugger.CurrentMode)
                    {
                        case EnvDTE.dbgDebugMode.dbgRunMode:
                            state = ExecutionState.Running;
                            break;
                        case EnvDTE.dbgDebugMode.dbgBreakMode:
                            state = ExecutionState.Break;
                            break;
                    }
                }
                catch (COMException)
                {
                }
                return state;
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// The window handle of Visual Studio's main window.
        /// </summary>
        internal override IntPtr MainWindowHandle
        {
            get
            {
                IntPtr handle = IntPtr.Zero;
                try
                {
                    EnvDTE.Window window = this.dte.MainWindow;
                    if (window != null)
                    {
                        // When the main window cannot be read, the handle stays IntPtr.Zero.
                        handle = window.HWnd;
                    }
                }
                catch (COMException)
                {
                }
                return handle;
            }
        }

        /// <summary>
        /// Bring Visual Studio's main window to the front.
        /// </summary>
        public void Activate()
        {
            EnvDTE.Window window = this.dte.MainWindow;
            if (window != null)
            {
                window.Activate();
            }
        }

        /// <summary>
        /// Let Windows Forms handle the messages waiting (while a build runs).
        /// </summary>
        internal void DoEvents()
        {
            // Other queued messages, including commands of the user, run inside this call.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Set once Visual Studio's main window exists, that is once the add-in can start.
        /// </summary>
        internal ActionRequest StartupRequest
        {
            // This is null until Visual Studio has a main window, and also when the DTE throws
            // while asked for it.
            get { return this.WrapWindow(() => this.dte.MainWindow); }
        }

        public DocumentWindow GetActiveWindow(HostScopeKind kind)
        {
            EnvDTE.Window window = this.dte.ActiveWindow;
            return window == null ? null : new DteWindow(this, window);
        }

        public List<DocumentWindow> AllDocumentsInCoreList
        {
            get
            {
                List<DocumentWindow> windows = new List<DocumentWindow>();
                foreach (EnvDTE.Document document in this.dte.Documents)
                {
                    // A document with several windows, such as a split view, gives one entry per
                    // window.
                    foreach (EnvDTE.Window window in document.Windows)
                    {
                        windows.Add(new DteWindow(this, window));
                    }
                }
                return windows;
            }
        }

        /// <summary>
        /// A tool window of Visual Studio.
        /// </summary>
        internal IExplorerPane GetPane(PaneKind kind)
        {
            IExplorerPane pane = null;
            // Every kind other than Toolbox opens Solution Explorer.
            string windowKind = kind == PaneKind.Toolbox ? EnvDTE.Constants.vsWindowKindToolbox : EnvDTE.Constants.vsWindowKindSolutionExplorer;
            try
            {
                EnvDTE.Window window = this.dte.Windows.Item(windowKind);
                if (window != null)
                {
                    pane = new DteWindow(this, window);
                }
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException)
            {
            }
            return pane;
        }

        /// <summary>
        /// Open a file in the window of the given kind (designer or code editor).
        /// </summary>
        internal ActionRequest OpenWindow(string fileName, ActionKind kind)
        {
            ActionRequest request = null;
            // Every kind other than DesignerHost opens the code view.
            string viewKind = kind == ActionKind.DesignerHost ? EnvDTE.Constants.vsViewKindDesigner : EnvDTE.Constants.vsViewKindCode;
            try
            {
                EnvDTE.Window window = this.dte.ItemOperations.OpenFile(fileName, viewKind);
                if (window != null)
                {
                    request = new DteWindow(this, window);
                }
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException)
            {
            }
            return request;
        }

        /// <summary>
        /// A request on the active document window: for ReloadDesigner, the active designer window, whose Execute()
        /// reloads it. Null, with a message as the mode asks, when no designer window is active.
        /// </summary>
        internal ActionRequest CreateActionRequest(ActionKind kind, AssemblyOrigin origin, ErrorReportMode mode)
        {
            ActionRequest request = null;
            EnvDTE.Window window = null;
            try
            {
                window = this.dte.ActiveWindow;
                // Only a document window with a document counts. A tool window that is active
                // gives null.
                if (window != null && (window.Type != EnvDTE.vsWindowType.vsWindowTypeDocument || window.Document == null))
                {
                    window = null;
                }
            }
            catch (COMException)
            {
                window = null;
            }
            if (window != null)
            {
                request = new DteWindow(this, window);
            }
            else if (mode == ErrorReportMode.ShowMessage || mode == ErrorReportMode.eeInformation)
            {
                // The message names the code window for EditorWindow and the designer window for
                // every other kind.
                this.ShowMessage(this.GetString(kind == ActionKind.EditorWindow ? "MsgNoActiveCodeWindow" : "MsgNoActiveDesignerWindow"), MessageBoxButtons.OK, mode == ErrorReportMode.eeInformation ? MessageBoxIcon.Information : MessageBoxIcon.Exclamation);
            }
            return request;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The name of an add-in command without the add-in's prefix ("CalsaFen8VS.HtmlExport" gives "HtmlExport").
        /// </summary>
        internal string GetInternalCommandFullName(string fullName)
        {
            string result = fullName ?? "";
            string prefix = this.CommandPrefix + ".";
            // The prefix is matched case-insensitively. A name without the prefix, or null, is
            // returned as it is, with "" for null.
            if (result.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                result = result.Substring(prefix.Length);
            }
            return result;
        }

        /// <summary>
        /// The prefix of the add-in's commands: its ProgID.
        /// </summary>
        private string CommandPrefix
        {
            get
            {
                string progId = null;
                try
                {
                    progId = this.addIn == null ? null : this.addIn.ProgID;
                }
                catch (COMException)
                {
                }
                // The default prefix is used when the ProgID cannot be read or is empty.
                return string.IsNullOrEmpty(progId) ? DefaultCommandPrefix : progId;
            }
        }

        /// <summary>
        /// The satellite dll the add-in was registered with; empty when none.
        /// </summary>
        internal string GetSatelliteDllPath()
        {
            string path = "";
            try
            {
                path = this.addIn == null ? "" : (this.addIn.SatelliteDllPath ?? "");
            }
            catch (COMException)
            {
            }
            return path;
        }

        /// <summary>
        /// The command of the given name (an add-in command by its name without the add-in's prefix); null when Visual
        /// Studio has none, reported as the mode asks (eeInformation: a first try, not reported).
        /// </summary>
        internal EnvDTE.Command GetDTECommand(string name, ErrorReportMode mode)
        {
            EnvDTE.Command command = null;
            // A name without a dot is taken as an add-in command and given the prefix.
            // "HtmlExport" becomes "CalsaFen8VS.HtmlExport" when the add-in has no ProgID. The
            // name must not be null.
            if (name.IndexOf('.') < 0)
            {
                name = this.CommandPrefix + "." + name;
            }
            try
            {
                // The -1 passes no command ID, so the command is looked up by its name.
                command = this.dte.Commands.Item(name, -1);
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException)
            {
                // Modes not listed here, such as None and eeInformation, leave the failure
                // unreported. The caller only sees null.
                switch (mode)
                {
                    case ErrorReportMode.ShowMessage:
                    case ErrorReportMode.eeShowSevere:
                        this.ShowMessage(ex.Message + "\r\n" + name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    case ErrorReportMode.ReportErrors:
                        this.HandleException(ex, name);
                        break;
                }
            }
            return command;
        }

        /// <summary>
        /// A built-in command of Visual Studio.
        /// </summary>
        internal CommandItemBase GetCommand(CommandKind kind)
        {
            return new VsCommandItem(this, BuildSolutionCommand);
        }

        /// <summary>
        /// The name of a command as Visual Studio shows it in its language; the name itself when the command is unknown.
        /// </summary>
        internal string ConvertToLocale(string commandName)
        {
            string result = commandName;
            EnvDTE.Command command = this.GetDTECommand(commandName, ErrorReportMode.None);
            if (command != null)
            {
                string localized = null;
                try
                {
                    localized = command.LocalizedName;
                }
                catch (COMException)
                {
                }
                if (!string.IsNullOrEmpty(localized))
                {
                    result = localized;
                }
            }
            return result;
        }

        /// <summary>
        /// Whether a button without a tag is known by the name of its command (buttons made by Command.AddControl carry
        /// the command, not a tag).
        /// </summary>
        internal bool UseCommandNames { get; set; }

        /// <summary>
        /// The name of the command a command bar button runs; empty when it runs none.
        /// </summary>
        internal string GetCommandName(Microsoft.VisualStudio.CommandBars.CommandBarButton button)
        {
            string name = "";
            try
            {
                string guid;
                int id;
                this.dte.Commands.CommandInfo(button, out guid, out id);
                // An empty GUID means the button is bound to no command, so the name stays empty.
                if (!string.IsNullOrEmpty(guid))
                {
                    EnvDTE.Command command = this.dte.Commands.Item(guid, id);
                    if (command != null)
                    {
                        name = command.Name ?? "";
                    }
                }
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException)
            {
            }
            return name;
        }

        #endregion

        #region Designer

        /// <summary>
        /// Set while a command adds components itself, so that the designer's ComponentAdded is not handled again.
        /// </summary>
        internal bool IgnoreComponentAdded { get; set; }

        /// <summary>
        /// Set while a command changes the controls of a designer.
        /// </summary>
        internal bool UpdatingControls { get; set; }

        #endregion

        #region Settings

        public string RegistryRoot
        {
            get { return RegistryKeyRoot; }
        }

        public CommandSettings Settings { get; private set; }

        /// <summary>
        /// Whether the add-in keeps its messages to itself (integration tests, silent runs).
        /// </summary>
        internal bool NoMessages
        {
            get { return this.ErrorMode == ErrorMode2.Silent || this.ErrorMode == ErrorMode2.Test; }
        }

        /// <summary>
        /// Whether inserted code goes at the start of the line: not when the editor indents it itself (smart indent).
        /// </summary>
        public bool InsertAtLineStart
        {
            get
            {
                bool atLineStart = true;
                object indentStyle = this.ReadTextEditorProperty("AllLanguages", "IndentStyle");
                if (indentStyle != null)
                {
                    // Only smart indent turns this off. A missing IndentStyle setting keeps
                    // inserting at the line start.
                    atLineStart = Convert.ToInt32(indentStyle, CultureInfo.InvariantCulture) != (int)EnvDTE.vsIndentStyle.vsIndentStyleSmart;
                }
                return atLineStart;
            }
        }

        /// <summary>
        /// A setting of Visual Studio: the tab width of its text editor.
        /// </summary>
        public object GetSetting(SettingKind kind, HostFeature feature, object defaultValue)
        {
            object value = defaultValue;
            // Only the tab width is read from Visual Studio. Every other feature, and a tab size
            // Visual Studio does not give, returns defaultValue.
            if (feature == HostFeature.TabWidth)
            {
                object tabSize = this.ReadTextEditorProperty("AllLanguages", "TabSize");
                if (tabSize != null)
                {
                    value = Convert.ToInt32(tabSize, CultureInfo.InvariantCulture);
                }
            }
            return value;
        }

        /// <summary>
        /// An option of the text editor (Tools, Options, Text Editor, page); null when Visual Studio has none.
        /// </summary>
        private object ReadTextEditorProperty(string page, string name)
        {
            object value = null;
            try
            {
                EnvDTE.Properties properties = this.dte.get_Properties("TextEditor", page);
                if (properties != null)
                {
                    // An unknown property name throws, and is caught below as no value.
                    value = properties.Item(name).Value;
                }
            }
            catch (Exception ex) when (ex is COMException || ex is ArgumentException)
            {
            }
            return value;
        }

        #endregion

        #region Types and values

        /// <summary>
        /// The name-resolution scope of a project (its references and imports), kept in the cache per project.
        /// </summary>
        internal SymbolScope GetProjectSymbolScope(Dictionary<string, SymbolScope> cache, AssemblyFolder project)
        {
            return SymbolScope.GetOrCreate(this, cache, project);
        }

        /// <summary>
        /// A service of Visual Studio, through the DTE's service provider.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service = null;
            // A request for a type this object implements is answered with this object, without
            // going through Visual Studio's service provider.
            if (serviceType.IsInstanceOfType(this))
            {
                service = this;
            }
            else
            {
                IOleServiceProvider provider = this.dte as IOleServiceProvider;
                if (provider != null)
                {
                    Guid serviceGuid = serviceType.GUID;
                    Guid unknownGuid = new Guid("00000000-0000-0000-C000-000000000046");
                    IntPtr pointer;
                    // A non-negative HRESULT counts as success, and a zero pointer is treated as
                    // "no service" even then.
                    if (provider.QueryService(ref serviceGuid, ref unknownGuid, out pointer) >= 0 && pointer != IntPtr.Zero)
                    {
                        try
                        {
                            service = Marshal.GetObjectForIUnknown(pointer);
                        }
                        finally
                        {
                            // The out pointer carries a reference of its own. The wrapper from
                            // GetObjectForIUnknown keeps the object alive, so this release only
                            // balances the pointer and leaves the returned object usable.
                            Marshal.Release(pointer);
                        }
                    }
                }
            }
            return service;
        }

        /// <summary>
        /// A COM object, made by Visual Studio's local registry (which knows the classes registered for Visual Studio only),
        /// else by COM.
        /// </summary>
        public object CreateComObject(Guid classId, Guid interfaceId)
        {
            object instance = null;
            ILocalRegistry localRegistry = this.GetService(typeof(SLocalRegistry)) as ILocalRegistry;
            if (localRegistry != null)
            {
                IntPtr pointer;
                // The context flag asks for an in-process server.
                const uint InProcessServer = 1;
                // A failed CreateInstance or a zero pointer leaves instance null, so the fallback
                // below runs. A missing local registry service does the same.
                if (localRegistry.CreateInstance(classId, null, ref interfaceId, InProcessServer, out pointer) >= 0 && pointer != IntPtr.Zero)
                {
                    try
                    {
                        instance = Marshal.GetObjectForIUnknown(pointer);
                    }
                    finally
                    {
                        // This balances the reference that CreateInstance returned in the pointer;
                        // the wrapper holds its own.
                        Marshal.Release(pointer);
                    }
                }
            }
            if (instance == null)
            {
                // Reached when the local registry is unavailable or could not make the class.
                instance = CreateComClass(classId);
            }
            return instance;
        }

        #endregion

        #region Code model

        /// <summary>
        /// The code elements of a collection of Visual Studio's code model (members, parameters, attributes, parts), each wrapped
        /// as a code element of the add-in; null when there is no collection.
        /// </summary>
        internal List<CodeElement2> WrapCodeElements(EnvDTE.CodeElements items, IHierarchyNode document, CodeElementAdapter parent)
        {
            List<CodeElement2> elements = null;
            if (items != null)
            {
                // A missing collection gives null, not an empty list, so callers must check for
                // null.
                elements = new List<CodeElement2>();
                foreach (EnvDTE.CodeElement item in items)
                {
                    CodeElementAdapter element = CodeElementAdapter.CreateFromElement(this, item, document, parent);
                    // Elements the adapter cannot wrap are skipped, so the list may be shorter
                    // than the collection.
                    if (element != null)
                    {
                        elements.Add(element);
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// The active window of Visual Studio; null when none is active.
        /// </summary>
        internal ActionRequest ActiveWindow
        {
            get { return this.WrapWindow(() => this.dte.ActiveWindow); }
        }

        /// <summary>
        /// A window of Visual Studio as a request the add-in can act on; null when there is none.
        /// </summary>
        private ActionRequest WrapWindow(Func<EnvDTE.Window> getWindow)
        {
            ActionRequest request = null;
            try
            {
                EnvDTE.Window window = getWindow();
                if (window != null)
                {
                    request = new DteWindow(this, window);
                }
            }
            catch (COMException)
            {
            }
            return request;
        }

        /// <summary>
        /// Open a file in a view of Visual Studio (EnvDTE.Constants.vsViewKind*); null when Visual Studio shows no window for it.
        /// </summary>
        internal ActionRequest OpenFileInView(string fileName, string viewKind)
        {
            ActionRequest request = null;
            // An empty or null view kind opens the primary view. Exceptions from Visual Studio
            // reach the caller here.
            EnvDTE.Window window = this.dte.ItemOperations.OpenFile(fileName, string.IsNullOrEmpty(viewKind) ? EnvDTE.Constants.vsViewKindPrimary : viewKind);
            if (window != null)
            {
                request = new DteWindow(this, window);
            }
            return request;
        }

        /// <summary>
        /// Whether an item or a project written in a language is one an operation on the target language (or kind) applies to;
        /// when not, the user is told as the mode asks.
        /// </summary>
        internal bool CheckLanguageSupported(AssemblyOrigin current, AssemblyOrigin target, string name, ErrorReportMode mode)
        {
            bool supported;
            switch (target)
            {
                // Any and All accept every language.
                case AssemblyOrigin.Any:
                case AssemblyOrigin.All:
                    supported = true;
                    break;
                case AssemblyOrigin.Default:
                    // Default accepts only Visual Basic and C#, and Other accepts everything
                    // except those two.
                    supported = current == AssemblyOrigin.VisualBasic || current == AssemblyOrigin.CSharp;
                    break;
                case AssemblyOrigin.Other:
                    supported = current != AssemblyOrigin.VisualBasic && current != AssemblyOrigin.CSharp;
                    break;
                default:
                    // Every other target must equal the current language.
                    supported = current == target;
                    break;
            }
            if (!supported)
            {
                // When the message text is missing, the bare name is shown instead.
                string text = this.GetFormattedString("MsgLanguageNotSupported", new string[] { name ?? "" }) ?? name;
                // Modes not listed here report nothing. The result is returned the same way in
                // every case.
                switch (mode)
                {
                    case ErrorReportMode.ShowMessage:
                        this.ShowMessage(text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    case ErrorReportMode.eeInformation:
                        this.ShowMessage(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case ErrorReportMode.ReportErrors:
                        this.HandleException(new NotSupportedException(text), "");
                        break;
                }
            }
            return supported;
        }

        /// <summary>
        /// The permission the project items are checked against when the caller asks for none in particular.
        /// </summary>
        internal PermissionKind DefaultPermission
        {
            get { return PermissionKind.AlwaysGranted; }
        }

        /// <summary>
        /// The keyword that declares a code element of the kind in the language ("Sub", "Function", "Class", "struct", ...);
        /// for methods the image tells the kind of procedure. Empty when the language writes none.
        /// </summary>
        internal string GetDeclarationKeyword(CodeElementKind kind, AssemblyOrigin language, ElementImage image)
        {
            string keyword;
            // Visual Basic for Applications takes the Visual Basic keywords.
            bool isVb = language == AssemblyOrigin.VisualBasic || language == AssemblyOrigin.VisualBasicForApplications;
            switch (kind)
            {
                case CodeElementKind.Method:
                case CodeElementKind.Function:
                case CodeElementKind.Procedure:
                    keyword = "";
                    if (isVb)
                    {
                        switch (image)
                        {
                            case ElementImage.Function:
                            case ElementImage.DeclareFunction:
                            case ElementImage.ExternalFunction:
                                keyword = "Function";
                                break;
                            case ElementImage.PropertyGet:
                                keyword = "Get";
                                break;
                            case ElementImage.PropertyLet:
                                keyword = "Let";
                                break;
                            case ElementImage.PropertySet:
                                keyword = "Set";
                                break;
                            case ElementImage.EventAdd:
                                keyword = "AddHandler";
                                break;
                            case ElementImage.EventRemove:
                                keyword = "RemoveHandler";
                                break;
                            case ElementImage.EventRaise:
                                keyword = "RaiseEvent";
                                break;
                            case ElementImage.Operator:
                                keyword = "Operator";
                                break;
                            default:
                                // A Visual Basic method whose image says nothing more is a Sub.
                                keyword = "Sub";
                                break;
                        }
                    }
                    else if (language == AssemblyOrigin.CSharp)
                    {
                        // A plain C# method gets no keyword, because C# writes a return type there
                        // instead.
                        switch (image)
                        {
                            case ElementImage.PropertyGet:
                                keyword = "get";
                                break;
                            case ElementImage.PropertySet:
                                keyword = "set";
                                break;
                            case ElementImage.EventAdd:
                                keyword = "add";
                                break;
                            case ElementImage.EventRemove:
                                keyword = "remove";
                                break;
                            case ElementImage.Operator:
                                keyword = "operator";
                                break;
                        }
                    }
                    break;
                case CodeElementKind.Constant:
                case CodeElementKind.ClassConstant:
                case CodeElementKind.StructConstant:
                case CodeElementKind.ModuleConstant:
                    // When the language has no const keyword, the keyword is "".
                    keyword = KnownMarkers.GetConstKeyword(language) ?? "";
                    break;
                case CodeElementKind.Field:
                case CodeElementKind.ClassField:
                case CodeElementKind.StructField:
                case CodeElementKind.ModuleField:
                case CodeElementKind.Variable:
                    // In Visual Basic, fields and variables are declared with Dim; C# writes none.
                    keyword = isVb ? "Dim" : "";
                    break;
                case CodeElementKind.Property:
                case CodeElementKind.Indexer:
                    keyword = isVb ? "Property" : "";
                    break;
                default:
                    keyword = KnownMarkers.GetDeclarationKeyword(language, kind);
                    break;
            }
            return keyword;
        }

        /// <summary>
        /// The index, in the add-in's code element images, of the image of an element of the kind; for methods and
        /// accessors the element's own image. The index of <see cref="GetMarkerImageIndex"/>(MarkerImage.None) when the kind has no image.
        /// </summary>
        internal int GetCodeElementImageIndex(AssemblyOrigin language, CodeElementKind kind, AccessKind access, ElementImage image)
        {
            ElementImage elementImage;
            switch (kind)
            {
                case CodeElementKind.Namespace:
                    elementImage = ElementImage.Namespace;
                    break;
                case CodeElementKind.Module:
                    elementImage = ElementImage.Module;
                    break;
                case CodeElementKind.Class:
                    elementImage = ElementImage.Class;
                    break;
                case CodeElementKind.Struct:
                case CodeElementKind.Structure:
                case CodeElementKind.UserDefinedType:
                    elementImage = ElementImage.Structure;
                    break;
                case CodeElementKind.Interface:
                    elementImage = ElementImage.Interface;
                    break;
                case CodeElementKind.Enum:
                    elementImage = ElementImage.Enum;
                    break;
                case CodeElementKind.Delegate:
                    elementImage = ElementImage.Delegate;
                    break;
                case CodeElementKind.CodeRegion:
                case CodeElementKind.Region:
                    elementImage = ElementImage.CodeRegion;
                    break;
                case CodeElementKind.Event:
                    elementImage = ElementImage.Event;
                    break;
                case CodeElementKind.Property:
                case CodeElementKind.Indexer:
                    elementImage = ElementImage.Property;
                    break;
                case CodeElementKind.PropertyGet:
                    elementImage = ElementImage.PropertyGet;
                    break;
                case CodeElementKind.PropertyLet:
                    elementImage = ElementImage.PropertyLet;
                    break;
                case CodeElementKind.PropertySet:
                    elementImage = ElementImage.PropertySet;
                    break;
                case CodeElementKind.EventAdd:
                    elementImage = ElementImage.EventAdd;
                    break;
                case CodeElementKind.EventRemove:
                    elementImage = ElementImage.EventRemove;
                    break;
                case CodeElementKind.EventRaiseEvent:
                    elementImage = ElementImage.EventRaise;
                    break;
                case CodeElementKind.Method:
                case CodeElementKind.Function:
                case CodeElementKind.Procedure:
                    // A method whose image is None or Unknown shows the plain method image. Any
                    // other image it carries is kept, so accessors and operators keep their own
                    // icons.
                    elementImage = image == ElementImage.None || image == ElementImage.Unknown ? ElementImage.Method : image;
                    break;
                case CodeElementKind.Constructor:
                    elementImage = ElementImage.Constructor;
                    break;
                case CodeElementKind.Destructor:
                    elementImage = ElementImage.Destructor;
                    break;
                case CodeElementKind.Operator:
                    elementImage = ElementImage.Operator;
                    break;
                case CodeElementKind.DeclareStatement:
                    // Only a Declare statement marked as a function keeps the function image; all
                    // others show the Sub image.
                    elementImage = image == ElementImage.DeclareFunction ? ElementImage.DeclareFunction : ElementImage.DeclareSub;
                    break;
                case CodeElementKind.Constant:
                case CodeElementKind.ClassConstant:
                case CodeElementKind.StructConstant:
                case CodeElementKind.ModuleConstant:
                case CodeElementKind.EnumMember:
                    elementImage = ElementImage.Constant;
                    break;
                case CodeElementKind.Field:
                case CodeElementKind.ClassField:
                case CodeElementKind.StructField:
                case CodeElementKind.StructureField:
                case CodeElementKind.ModuleField:
                case CodeElementKind.Variable:
                case CodeElementKind.ModuleVariable:
                    elementImage = ElementImage.Field;
                    break;
                default:
                    elementImage = image;
                    break;
            }
            // The value of the ElementImage enum is the index itself. The members of ElementImage
            // must therefore stay in the order of the images in the add-in's list, or every
            // element shows another element's icon.
            return (int)elementImage;
        }

        /// <summary>
        /// The index of a marker image in the add-in's code element images (MarkerImage.None: the element has no image).
        /// </summary>
        internal int GetMarkerImageIndex(MarkerImage kind)
        {
            return (int)ElementImage.None;
        }

        /// <summary>
        /// A type named without its namespace ("Form", "Integer", "int"), looked up in the system assemblies of the language
        /// and the references of the active project; null when none of them holds it.
        /// </summary>
        internal ElementBase ResolveUnqualifiedType(string typeName, AssemblyOrigin language)
        {
            ElementBase type = null;
            if (!string.IsNullOrEmpty(typeName))
            {
                // The key joins the language and the name, for example "CSharp|Form". The same
                // name can resolve differently per language. The comparer is ordinal, so in Visual
                // Basic "integer" and "Integer" are two entries that resolve to the same type.
                string cacheKey = language.ToString() + "|" + typeName;
                if (!this.resolvedTypes.TryGetValue(cacheKey, out type))
                {
                    // Keywords are tried before any assembly. The first hit wins, in this order:
                    // the system assemblies of the language, then the references of the active
                    // project.
                    Type keywordType = GetKeywordType(typeName, language);
                    if (keywordType != null)
                    {
                        type = new ComponentTypeInfo(this, keywordType);
                    }
                    else
                    {
                        // The returned list has the project's references appended to it, so each
                        // call must get a list of its own.
                        List<AssemblyReference2> assemblies = AssemblyAdapter.GetSystemAssemblies(this, language);
                        assemblies.AddRange(this.GetActiveProjectAssemblies());
                        foreach (AssemblyReference2 reference in assemblies)
                        {
                            AssemblyAdapter assembly = reference as AssemblyAdapter;
                            if (assembly != null)
                            {
                                // The name is tried as given, then with "System." in front, so
                                // "Int32" still finds System.Int32 when no keyword matched.
                                type = assembly.GetTypeReference(typeName) ?? assembly.GetTypeReference("System." + typeName);
                                if (type == null)
                                {
                                    // The last try walks every exported type of the assembly. Only
                                    // a type whose simple name matches under the language's case
                                    // rule is returned.
                                    type = FindBySimpleName(assembly, typeName, language);
                                }
                                if (type != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // A name that resolves to nothing is stored as null as well. Later calls for
                    // the same language and name return null from the cache without searching the
                    // assemblies again.
                    this.resolvedTypes[cacheKey] = type;
                }
            }
            return type;
        }

        /// <summary>
        /// The exported type of an assembly with the simple name (case-insensitive in Visual Basic); null when none.
        /// </summary>
        private static ElementBase FindBySimpleName(AssemblyAdapter assembly, string typeName, AssemblyOrigin language)
        {
            ElementBase result = null;
            StringComparison comparison = KnownMarkers.IsCaseSensitive(language) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            foreach (ElementBase candidate in assembly.GetAllTypeReferences(TypeScope.Exported, ErrorReportMode.IgnoreErrors))
            {
                ComponentTypeInfo typeInfo = candidate as ComponentTypeInfo;
                if (typeInfo != null && string.Equals(typeInfo.SimpleName, typeName, comparison))
                {
                    result = typeInfo;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The assemblies the active project references (VSLangProj references with a file).
        /// </summary>
        private List<AssemblyReference2> GetActiveProjectAssemblies()
        {
            List<AssemblyReference2> assemblies = new List<AssemblyReference2>();
            EnvDTE.Project project = this.ActiveProject;
            VSLangProj.VSProject vsProject = null;
            try
            {
                // A project that is not a VSLangProj project, such as a web site or C++, has no
                // references here and gives an empty list.
                vsProject = project == null ? null : project.Object as VSLangProj.VSProject;
            }
            catch (COMException)
            {
            }
            if (vsProject != null)
            {
                foreach (VSLangProj.Reference reference in vsProject.References)
                {
                    string path = null;
                    try
                    {
                        path = reference.Path;
                    }
                    catch (COMException)
                    {
                    }
                    // References without a path, or whose file is gone, are skipped.
                    if (!string.IsNullOrEmpty(path) && this.operatingSystem.FileSystem.ExistsFile(path))
                    {
                        try
                        {
                            // A file that is not a .NET assembly, or cannot be read, is skipped
                            // without a message.
                            AssemblyAdapter assembly = this.GetAssembly(AssemblyName.GetAssemblyName(path).FullName) as AssemblyAdapter;
                            if (assembly != null)
                            {
                                assemblies.Add(assembly);
                            }
                        }
                        catch (Exception ex) when (ex is BadImageFormatException || ex is IOException || ex is ArgumentException)
                        {
                        }
                    }
                }
            }
            return assemblies;
        }

        /// <summary>
        /// The .NET type a keyword of the language names (VB Integer, C# int, ...); null for the other names.
        /// </summary>
        internal static Type GetKeywordType(string name, AssemblyOrigin language)
        {
            Type type = null;
            bool isVb = language == AssemblyOrigin.VisualBasic || language == AssemblyOrigin.VisualBasicForApplications;
            foreach (KeyValuePair<Type, string[]> keywords in TypeKeywords)
            {
                // Index 0 of each entry is the Visual Basic keyword and index 1 the C# one. Visual
                // Basic for Applications uses the Visual Basic keywords.
                string keyword = isVb ? keywords.Value[0] : keywords.Value[1];
                // A null keyword never matches, so "DateTime" is not a C# keyword here. Visual
                // Basic keywords match in any case ("date" finds DateTime), C# keywords only in
                // their exact case. The keywords are all distinct, so the order in which the
                // dictionary is walked does not change the result.
                if (keyword != null && string.Equals(keyword, name, isVb ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                {
                    type = keywords.Key;
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// The full name of a class as the code model of older Visual Studio versions gives it, written as in source: nested
        /// classes joined by '.', no generic arity ("`1"), no global prefix.
        /// </summary>
        internal string NormalizeTypeFullName(string name)
        {
            string result = name ?? "";
            // The C# prefix is matched with its exact case and the Visual Basic one in any case,
            // because Visual Basic names are not case-sensitive.
            if (result.StartsWith("global::", StringComparison.Ordinal))
            {
                result = result.Substring("global::".Length);
            }
            else if (result.StartsWith("Global.", StringComparison.OrdinalIgnoreCase))
            {
                result = result.Substring("Global.".Length);
            }
            // Nested types lose the '+' of reflection names. For example, "global::Outer+Inner`1"
            // becomes "Outer.Inner".
            result = result.Replace('+', '.');
            int tick = result.IndexOf('`');
            while (tick >= 0)
            {
                // Only the digits after the backtick are removed with it. "List`1" gives "List",
                // and a backtick with no digits after it is removed alone.
                int end = tick + 1;
                while (end < result.Length && char.IsDigit(result[end]))
                {
                    end++;
                }
                result = result.Remove(tick, end - tick);
                tick = result.IndexOf('`');
            }
            return result;
        }

        /// <summary>
        /// Whether braces are written in the language: always in C#, in Visual Basic from Visual Studio 2010 on (collection
        /// initializers and array literals).
        /// </summary>
        public bool UsesBraces(AssemblyOrigin language)
        {
            bool usesBraces;
            switch (language)
            {
                case AssemblyOrigin.CSharp:
                case AssemblyOrigin.CPlusPlus:
                case AssemblyOrigin.CPlusPlusCLI:
                case AssemblyOrigin.TypeScript:
                    usesBraces = true;
                    break;
                case AssemblyOrigin.VisualBasic:
                    // Visual Basic counts as using braces from major version 10 on.
                    usesBraces = this.MajorVersion >= 10;
                    break;
                default:
                    usesBraces = false;
                    break;
            }
            return usesBraces;
        }

        #endregion

        #region Components and types

        /// <summary>
        /// Whether the tab order of a form is numbered per container (1, 1.1, 1.2, ...) rather than across the form; the
        /// add-in's option, on by default.
        /// </summary>
        internal bool HierarchicalTabOrder
        {
            get
            {
                RegistryOptionsStore options = new RegistryOptionsStore(this.operatingSystem.Registry, this.ProductType);
                // The option is read from the registry on every access. It is on when it was never
                // set.
                return options.GetValue(RegistryFolder.Other, "HierarchicalTabOrder", true);
            }
        }

        /// <summary>
        /// The value of a property path ("Font.Bold", "FlatAppearance.BorderSize") read from a value; null when a part of
        /// the path is missing.
        /// </summary>
        internal object GetSubPropertyValue(object value, string dottedPath)
        {
            object current = value;
            if (!string.IsNullOrEmpty(dottedPath))
            {
                foreach (string part in dottedPath.Split('.'))
                {
                    // Once a step gives null, the rest of the path is not read and null is
                    // returned. An empty path returns the value itself.
                    if (current == null)
                    {
                        break;
                    }
                    // Properties known to TypeDescriptor are read first; ReadProperty is used for
                    // parts TypeDescriptor does not list.
                    System.ComponentModel.PropertyDescriptor descriptor = System.ComponentModel.TypeDescriptor.GetProperties(current)[part];
                    if (descriptor != null)
                    {
                        current = descriptor.GetValue(current);
                    }
                    else
                    {
                        current = this.ReadProperty(current, part);
                    }
                }
            }
            return current;
        }

        /// <summary>
        /// A type name as the language of the active project writes it: the keyword of a built-in type (System.Int32 gives
        /// Integer or int), else the name with nested types joined by '.' and no generic arity.
        /// </summary>
        internal string GetResolvedTypeName(string typeName)
        {
            string result = typeName;
            if (!string.IsNullOrEmpty(typeName))
            {
                AssemblyOrigin language = GetProjectOrigin(this.ActiveProject);
                bool isVb = language == AssemblyOrigin.VisualBasic;
                string keyword = null;
                // Keywords are only used for Visual Basic and C# projects. Other projects always
                // get the normalized full name.
                if (isVb || language == AssemblyOrigin.CSharp)
                {
                    foreach (KeyValuePair<Type, string[]> keywords in TypeKeywords)
                    {
                        if (string.Equals(keywords.Key.FullName, typeName, StringComparison.Ordinal))
                        {
                            keyword = isVb ? keywords.Value[0] : keywords.Value[1];
                            break;
                        }
                    }
                }
                // For example, "System.Int32" gives "Integer" in Visual Basic and "int" in C#.
                // "System.DateTime" in C# has no keyword and comes back as "System.DateTime".
                result = keyword ?? this.NormalizeTypeFullName(typeName);
            }
            return result;
        }

        /// <summary>
        /// A value as code writes it: an enum value as its number, a text quoted as the language of the active project quotes it.
        /// </summary>
        internal object GetFormattedValue(object value)
        {
            object result = value;
            if (value is Enum)
            {
                // An enum gives the number of its underlying type. A value whose underlying value
                // is 3 yields the boxed integer 3, not its name. Other values that are not strings
                // pass through unchanged.
                result = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture);
            }
            else
            {
                string text = value as string;
                if (text != null)
                {
                    if (GetProjectOrigin(this.ActiveProject) == AssemblyOrigin.CSharp)
                    {
                        // Backslashes are doubled before quotes are escaped. Done the other way
                        // round, the backslash added before each quote would be doubled too. For
                        // example, a"b\c becomes "a\"b\\c".
                        result = "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
                    }
                    else
                    {
                        // Every language other than C# gets doubled quotes, so a"b becomes "a""b".
                        // Backslashes stay as they are.
                        result = "\"" + text.Replace("\"", "\"\"") + "\"";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An assembly by its (full or simple) name, kept once read: the one loaded in Visual Studio when there is one, else
        /// the one the name loads.
        /// </summary>
        internal object GetAssembly(string assemblyName)
        {
            AssemblyAdapter assembly = null;
            if (!string.IsNullOrEmpty(assemblyName))
            {
                // The key is trimmed and compared case-insensitively, so " System.Xml " and
                // "system.xml" share one entry.
                string key = assemblyName.Trim();
                if (!this.assemblies.TryGetValue(key, out assembly))
                {
                    AssemblyName name = null;
                    try
                    {
                        name = new AssemblyName(key);
                    }
                    catch (Exception ex) when (ex is FileLoadException || ex is ArgumentException)
                    {
                    }
                    if (name != null)
                    {
                        foreach (System.Reflection.Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            AssemblyName loadedName = loaded.GetName();
                            // A name without a version matches any loaded version; with a version
                            // only that exact version matches. Culture and public key are not
                            // compared.
                            if (string.Equals(loadedName.Name, name.Name, StringComparison.OrdinalIgnoreCase)
                                && (name.Version == null || name.Version.Equals(loadedName.Version)))
                            {
                                assembly = new AssemblyAdapter(this, loaded);
                                break;
                            }
                        }
                        if (assembly == null)
                        {
                            assembly = new AssemblyAdapter(this, name);
                        }
                    }
                    // Names that cannot be parsed are cached as null too, and are not parsed
                    // again.
                    this.assemblies[key] = assembly;
                }
            }
            return assembly;
        }

        /// <summary>
        /// Whether the add-in can show and write properties of the type: built-in values, enums, and types whose converter
        /// turns them into text and back. Pointers, delegates and open generic types are not.
        /// </summary>
        internal ComponentCheckResult CheckPropertyType(string name, ElementBase type)
        {
            bool supported = false;
            ComponentTypeInfo typeInfo = type as ComponentTypeInfo;
            Type runtimeType = typeInfo == null ? null : typeInfo.RuntimeType;
            // Pointers, by-ref types, open generic types and delegates are rejected before any
            // converter is asked.
            if (runtimeType != null && !runtimeType.IsPointer && !runtimeType.IsByRef && !runtimeType.ContainsGenericParameters
                && !typeof(Delegate).IsAssignableFrom(runtimeType))
            {
                // TypeCode other than Object also admits string, decimal and DateTime, which are
                // not primitive.
                if (runtimeType.IsPrimitive || runtimeType.IsEnum || typeInfo.TypeCode != TypeCode.Object)
                {
                    supported = true;
                }
                else
                {
                    System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(runtimeType);
                    // The converter must turn the type into text and back. A type that can only be
                    // shown is not supported.
                    supported = converter != null && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string));
                }
            }
            return supported ? ComponentCheckResult.Supported : ComponentCheckResult.Unsupported;
        }

        /// <summary>
        /// Whether a type is looked for in the assembly by reflection: not in resource, serializer and dynamic assemblies,
        /// which hold no types of code.
        /// </summary>
        internal bool MustUseReflectionToFindType(string assemblyName, string typeName)
        {
            // An empty assembly name or type name also gives false.
            bool useReflection = !string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName);
            if (useReflection)
            {
                // For example, "Foo.resources" and "Foo.XmlSerializers" give false, and so does
                // any name starting with "RefEmit_".
                useReflection = !assemblyName.EndsWith(".resources", StringComparison.OrdinalIgnoreCase)
                    && !assemblyName.EndsWith(".XmlSerializers", StringComparison.OrdinalIgnoreCase)
                    && !assemblyName.StartsWith("Anonymously Hosted", StringComparison.OrdinalIgnoreCase)
                    && !assemblyName.StartsWith("RefEmit_", StringComparison.OrdinalIgnoreCase);
            }
            return useReflection;
        }

        #endregion

        #region Images

        /// <summary>
        /// The image lists of the add-in's icons (the built-in ones first, then those added for hierarchy items).
        /// </summary>
        internal ImageList GetImageList(ImageListKind kind)
        {
            ImageList list;
            // Each kind of list is built once and kept until Dispose. Callers get the same
            // ImageList every time.
            if (!this.imageLists.TryGetValue(kind, out list))
            {
                if (this.imageResources == null)
                {
                    this.imageResources = new ImageResourcesForm();
                }
                // ExtraLargeIcon starts from the large images and is stretched to 48 by 48. All
                // other kinds copy the small or large list at its own size.
                bool large = kind == ImageListKind.LargeIcon || kind == ImageListKind.ExtraLargeIcon;
                ImageList source = large ? this.imageResources.generalIconsLarge : this.imageResources.generalIconsSmall;
                list = new ImageList();
                list.ColorDepth = source.ColorDepth;
                // Size, colour depth and transparency are set before any image is added, so each
                // image is stored at the list's final size.
                list.ImageSize = kind == ImageListKind.ExtraLargeIcon ? new System.Drawing.Size(48, 48) : source.ImageSize;
                list.TransparentColor = source.TransparentColor;
                for (int index = 0; index < source.Images.Count; index++)
                {
                    // Images without a key are added under "", so the indices stay the same as in
                    // the source list.
                    list.Images.Add(source.Images.Keys[index] ?? "", source.Images[index]);
                }
                this.imageLists.Add(kind, list);
            }
            return list;
        }

        #endregion

        #region Strings and messages

        /// <summary>
        /// The culture of Visual Studio's user interface (its LocaleID), else the thread's.
        /// </summary>
        private CultureInfo GetUserInterfaceCulture()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                // A LocaleID of 0 keeps the thread's UI culture, and so does a locale that .NET
                // does not know.
                if (this.dte != null && this.dte.LocaleID != 0)
                {
                    culture = new CultureInfo(this.dte.LocaleID);
                }
            }
            catch (Exception ex) when (ex is COMException || ex is CultureNotFoundException || ex is ArgumentException)
            {
            }
            return culture;
        }

        #endregion

        public void Dispose()
        {
            // Each field is set to null after disposal, so a second Dispose skips it. A later read
            // of Theme, Solution or BarInstance creates a new object.
            if (this.theme != null)
            {
                this.theme.Dispose();
                this.theme = null;
            }
            if (this.solution != null)
            {
                this.solution.Dispose();
                this.solution = null;
            }
            // The copied image lists are disposed before the form that holds their sources. The
            // dictionary is cleared so that a second Dispose cannot reach them again.
            foreach (ImageList list in this.imageLists.Values)
            {
                list.Dispose();
            }
            this.imageLists.Clear();
            if (this.imageResources != null)
            {
                this.imageResources.Dispose();
                this.imageResources = null;
            }
            if (this.barInstance != null)
            {
                // Every COM object handed out through BarInstance is released here, so none may be
                // used after Dispose.
                this.barInstance.ReleaseAll();
                this.barInstance = null;
            }
        }
    }
}
