using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using CalsaFen.Adapters;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using Microsoft.Win32;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The add-in's view of the VBA / VB6 editor: its projects and windows, the COM objects it hands out,
    /// the strings and messages of the add-in, and the state the add-in keeps for it.
    /// </summary>
    internal class HostContext : HostContextBase, HostExtension
    {
        /// <summary>
        /// Root of the add-in's own registry settings for the VBA host, handed out through
        /// RegistryRoot.
        /// </summary>
        private const string RegistryKeyRoot = @"Software\CalsaFen Software\CalsaFen8\VBA";

        private readonly VBE vbe;
        private readonly AddIn addIn;
        /// <summary>
        /// The getters here take handles from this tracker and release them in finally blocks, so a
        /// COM failure still frees them.
        /// </summary>
        private readonly ComObjectTracker comHelper = new ComObjectTracker();
        private ProjectWatcher projectWatcher;
        private ProjectWindowHost projectWindow;

        internal HostContext(IOperatingSystem operatingSystem, VBE vbe, AddIn addIn)
            : base(operatingSystem)
        {
            this.vbe = vbe;
            this.addIn = addIn;
            this.strings.SetCulture(CultureInfo.CurrentUICulture);
            this.Settings = new CommandSettings(this);
            this.ImageMode = ButtonImageMode.Default;
            this.currentPastedImageKey = "";
        }

        #region The editor

        /// <summary>
        /// The VBA editor.
        /// </summary>
        internal VBE CalsafenContainer
        {
            get { return this.vbe; }
        }

        public object Application
        {
            get { return this.vbe; }
        }

        internal AddIn AddIn
        {
            get { return this.addIn; }
        }

        /// <summary>
        /// The COM objects of the editor, wrapped so that their release is checked.
        /// </summary>
        internal ComObjectTracker ComHelper
        {
            get { return this.comHelper; }
        }

        public HostKind ProductType
        {
            get { return HostKind.VBA; }
        }

        /// <summary>
        /// The Office application the editor belongs to, as the files of its projects tell.
        /// </summary>
        internal HostAppKind HostApp
        {
            get
            {
                // Stays Other when the editor gives no project collection or no project has one of
                // the listed extensions.
                HostAppKind kind = HostAppKind.Other;
                ComHandle<VBProjects> projectsHolder = this.comHelper.GetVBProjects(this.vbe);
                if (projectsHolder != null)
                {
                    try
                    {
                        // The collection is 1-based. The loop stops at the first project whose
                        // extension decides the kind, so with a Word and an Excel project open,
                        // the earlier one wins.
                        for (int index = 1; index <= projectsHolder.Target.Count && kind == HostAppKind.Other; index++)
                        {
                            ComHandle<VBProject> holder = this.comHelper.GetVBProjectByIndex(projectsHolder.Target, index);
                            if (holder != null)
                            {
                                string extension = "";
                                try
                                {
                                    // A project whose FileName cannot be read keeps an empty
                                    // extension and is passed over.
                                    extension = (Path.GetExtension(holder.Target.FileName) ?? "").ToLowerInvariant();
                                }
                                catch (COMException)
                                {
                                }
                                finally
                                {
                                    // Released before the switch, since only the extension string
                                    // is needed afterwards.
                                    holder.Release();
                                }
                                switch (extension)
                                {
                                    case ".docm":
                                    case ".dotm":
                                    case ".doc":
                                    case ".dot":
                                        kind = HostAppKind.Word;
                                        break;
                                    case ".xlsm":
                                    case ".xlam":
                                    case ".xls":
                                        kind = HostAppKind.Excel;
                                        break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        projectsHolder.Release();
                    }
                }
                return kind;
            }
        }

        public List<HostFeature> SupportedFlags
        {
            get
            {
                // Vba and VisualBasicClassic are always reported. Deciding on Word goes through
                // HostApp, which scans the projects on every read.
                List<HostFeature> features = new List<HostFeature> { HostFeature.Vba, HostFeature.VisualBasicClassic };
                if (this.HostApp == HostAppKind.Word)
                {
                    features.Add(HostFeature.Word);
                }
                return features;
            }
        }

        public IHostItem2 FolderHost
        {
            get
            {
                // Created on first use and reused until Dispose.
                if (this.projectWatcher == null)
                {
                    this.projectWatcher = new ProjectWatcher(this.operatingSystem, this);
                }
                return this.projectWatcher;
            }
        }

        public IProjectWindow Host
        {
            get
            {
                if (this.projectWindow == null)
                {
                    // Created on first use and reused for the life of this context.
                    this.projectWindow = new ProjectWindowHost(this.operatingSystem, this);
                }
                return this.projectWindow;
            }
        }

        /// <summary>
        /// The project of the given scope: the active one.
        /// </summary>
        internal IProjectComponent GetProject(ProjectScope scope)
        {
            // The scope is not consulted, so the active project is always returned. Each call
            // wraps a fresh handle in a new node.
            ComHandle<VBProject> handle = this.comHelper.GetActiveVBProject(this.vbe);
            return handle == null ? null : new VbProjectNode(this.operatingSystem, this, handle);
        }

        public string ProjectFileName
        {
            get
            {
                IProjectComponent project = this.GetProject(ProjectScope.Current);
                // Empty when the editor has no active project.
                return project == null ? "" : project.GetName(NameKind.FullPath);
            }
        }

        public object GetProjectExtender(string name)
        {
            IProjectComponent project = this.GetProject(ProjectScope.Current);
            return project == null ? null : project.GetExtenderProperty(name);
        }

        /// <summary>
        /// Whether the active project can be changed: it is not locked for viewing.
        /// </summary>
        public bool CanModifyProject()
        {
            VBProject project = this.vbe.ActiveVBProject;
            // Also false when there is no active project.
            return project != null && project.Protection == vbext_ProjectProtection.vbext_pp_none;
        }

        public ExecutionState ExecutionState
        {
            get { return ExecutionState.Idle; }
        }

        /// <summary>
        /// The window handle of the editor's main window; none where the editor gives none.
        /// </summary>
        internal override IntPtr MainWindowHandle
        {
            get
            {
                IntPtr handle = IntPtr.Zero;
                object window = this.vbe.MainWindow;
                if (window != null)
                {
                    // Read late-bound and widened through Int64, so a 64-bit handle fits IntPtr.
                    // Stays zero when there is no window or no value.
                    object value = this.ReadProperty(window, "HWnd");
                    if (value != null)
                    {
                        handle = new IntPtr(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    }
                }
                return handle;
            }
        }

        public void Activate()
        {
            Window window = this.vbe.MainWindow;
            if (window != null)
            {
                window.Visible = true;
            }
        }

        public DocumentWindow GetActiveWindow(CalsaFen.HostExtensibility.Abstractions.ScopeKind kind)
        {
            Window window = this.vbe.ActiveWindow;
            return window == null ? null : new VbeDocumentWindow(this, window);
        }

        public List<DocumentWindow> AllDocumentsInCoreList
        {
            get
            {
                List<DocumentWindow> windows = new List<DocumentWindow>();
                ComHandle<Windows> handle = this.comHelper.GetWindows(this.vbe);
                if (handle != null)
                {
                    try
                    {
                        // Each window is wrapped by its 1-based index. Only the collection handle
                        // is released here.
                        for (int index = 1; index <= handle.Target.Count; index++)
                        {
                            windows.Add(new VbeDocumentWindow(this, handle.Target.Item(index)));
                        }
                    }
                    finally
                    {
                        handle.Release();
                    }
                }
                return windows;
            }
        }

        #endregion

        #region Settings

        public string RegistryRoot
        {
            get { return RegistryKeyRoot; }
        }

        public CommandSettings Settings { get; private set; }

        /// <summary>
        /// How the add-in shows its button images in the editor's command bars.
        /// </summary>
        internal ButtonImageMode ImageMode { get; set; }

        /// <summary>
        /// Office 2003 and older keep command bar pictures through the clipboard only.
        /// </summary>
        internal bool _Use2003CommandBarApproach
        {
            // Always false here, so the clipboard route is never chosen.
            get { return false; }
        }

        /// <summary>
        /// The key of the image last pasted onto a command bar button.
        /// </summary>
        internal string currentPastedImageKey { get; set; }

        public bool InsertAtLineStart
        {
            get { return true; }
        }

        /// <summary>
        /// A setting of the editor: its tab width, read from the editor's registry key.
        /// </summary>
        public object GetSetting(SettingKind kind, HostFeature feature, object defaultValue)
        {
            object value = defaultValue;
            // Only the tab width is looked up, and any other feature returns the default
            // unchanged. For the tab width, the default must convert to Int32 because it is the
            // registry fallback.
            if (feature == HostFeature.TabWidth)
            {
                value = this.operatingSystem.Registry.GetValue(RegistryHive.CurrentUser, @"Software\Microsoft\VBA\7.1\Common", "TabWidth", Convert.ToInt32(defaultValue, CultureInfo.InvariantCulture));
            }
            return value;
        }

        internal State GetState(StateKind kind)
        {
            // The kind is not consulted; each call gives a new State.
            return new State(this);
        }

        #endregion

        #region Types and values

        /// <summary>
        /// Whether the encoding is a double-byte ANSI code page, where the editor counts columns in bytes (UTF-8, the code
        /// page Mono reports, is none: the editor never uses it).
        /// </summary>
        internal bool IsMultibyte(Encoding encoding)
        {
            return !encoding.IsSingleByte && encoding.CodePage != Encoding.UTF8.CodePage;
        }

        /// <summary>
        /// The type of the given name, as the editor's language knows it.
        /// </summary>
        public IHostParent NewDataType(string name)
        {
            return new TypeInfoWrapper(this, name, TypeCode.Object, HostTypeKind.Undefined);
        }

        /// <summary>
        /// A constant value written as VBA writes it: numbers as they are, texts quoted.
        /// </summary>
        internal object FormatConstantAsBasic(object value)
        {
            object result = value;
            string text = value as string;
            double number;
            // Non-strings, and strings that parse as invariant floating-point numbers, pass
            // through. For example, 1.5 stays as it is, abc becomes "abc", and a"b becomes "a""b".
            // 1,5 is quoted because thousands separators are not allowed.
            if (text != null && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                result = "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return result;
        }

        public object GetService(Type serviceType)
        {
            // Only this object itself is offered, for the types it implements; anything else gives
            // null.
            return serviceType.IsInstanceOfType(this) ? this : null;
        }

        public object CreateComObject(Guid classId, Guid interfaceId)
        {
            // Only the class id is used; the interface id is not passed on.
            return CreateComClass(classId);
        }

        #endregion

        #region Strings and messages

        #endregion

        public void Dispose()
        {
            // Disposes the watcher once; a second call finds it null and does nothing.
            if (this.projectWatcher != null)
            {
                this.projectWatcher.Dispose();
                this.projectWatcher = null;
            }
        }
    }

    /// <summary>
    /// The Office applications whose editor the add-in runs in.
    /// </summary>
    internal enum HostAppKind
    {
        Other = 0,
        Word,
        Excel
    }

    /// <summary>
    /// Which project a lookup means.
    /// </summary>
    internal enum ProjectScope
    {
        Current = 0
    }
}
