using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalsaFen.ObjectModel;
using WindowMethods = CalsaFen.HostExtensibility.Implementations.NativeMethods;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The settings of Visual Studio whose changes the add-in follows (SolutionAdapter implements it): raised when the
    /// icons cached for the items of a solution are no longer valid (a solution is opened or closed).
    /// </summary>
    internal interface SettingsSource
    {
        event EventHandler SettingsChanged;
    }

    /// <summary>
    /// An item of the Solution Explorer: the solution, a project or a project item.
    /// </summary>
    internal interface IItemBase
    {
        string Name { get; }
    }

    /// <summary>
    /// The Solution Explorer window of Visual Studio (SolutionTreeWindow implements it).
    /// </summary>
    internal interface ISolutionTreeWindow
    {
        /// <summary>
        /// The handle of the tree view of the window; IntPtr.Zero when it was not found.
        /// </summary>
        IntPtr Handle { get; }

        /// <summary>
        /// The full path of the solution file when the solution is selected; empty otherwise.
        /// </summary>
        string SelectedSolutionName { get; }

        /// <summary>
        /// SolutionTreeWindow always returns null.
        /// </summary>
        AssemblyFolder PrimaryProject { get; }

        List<AssemblyFolder> SelectedProjects { get; }

        List<IHierarchyNode> SelectedItems { get; }

        bool FindAndSelect(string name, string parentName, SearchKind itemType, SelectMode actionIfFound);

        bool TryExpandTree();
    }

    /// <summary>
    /// A configuration of the solution (Debug|Any CPU, ...).
    /// </summary>
    internal interface ISolutionConfiguration
    {
        string Name { get; }

        string PlatformName { get; }

        /// <summary>
        /// Make the configuration the active one of the solution.
        /// </summary>
        void Activate();
    }

    /// <summary>
    /// A configuration of a solution (EnvDTE.SolutionConfiguration).
    /// </summary>
    internal class SolutionConfigAdapter : ISolutionConfiguration
    {
        private readonly EnvDTE.SolutionConfiguration configuration;

        internal SolutionConfigAdapter(EnvDTE.SolutionConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public string Name
        {
            // A null name from DTE is given as empty.
            get { return this.configuration.Name ?? ""; }
        }

        /// <summary>
        /// The platform of the configuration (SolutionConfiguration2.PlatformName); empty when Visual Studio has none.
        /// </summary>
        public string PlatformName
        {
            get
            {
                string name = "";
                // Only SolutionConfiguration2 carries a platform; a plain SolutionConfiguration
                // gives empty.
                EnvDTE80.SolutionConfiguration2 configuration2 = this.configuration as EnvDTE80.SolutionConfiguration2;
                if (configuration2 != null)
                {
                    try
                    {
                        // A COMException while reading it also gives empty.
                        name = configuration2.PlatformName ?? "";
                    }
                    catch (COMException)
                    {
                    }
                }
                return name;
            }
        }

        public void Activate()
        {
            this.configuration.Activate();
        }
    }

    /// <summary>
    /// A configuration of a project (ConfigurationAdapter implements it).
    /// </summary>
    internal interface ConfigurationItemBase
    {
        string ConfigurationName { get; }

        string PlatformName { get; }

        List<string> PropertyNames { get; }

        object GetValue(string propertyName);
    }

    /// <summary>
    /// A solution, before it closes: a handler sets Cancel to keep it open.
    /// </summary>
    internal class CancelableEventArgs : System.ComponentModel.CancelEventArgs
    {
    }

    /// <summary>
    /// Called for each project of a solution; set stop to end the visit.
    /// </summary>
    internal delegate void ProjectVisitor(ProjectAdapter project, ref bool stop);

    /// <summary>
    /// Called once the sub-projects of a project were visited (null for the solution itself).
    /// </summary>
    internal delegate void ProjectCallback(ProjectAdapter project);

    /// <summary>
    /// What a project of the solution is looked up by.
    /// </summary>
    internal enum ProjectSearchKey
    {
        /// <summary>Project.UniqueName.</summary>
        UniqueName = 0,

        /// <summary>The file name of the project without its extension.</summary>
        BaseName,

        /// <summary>The full path of the project file.</summary>
        FullPath,

        /// <summary>The name of the project.</summary>
        Name
    }

    /// <summary>
    /// The templates a project is created from.
    /// </summary>
    internal enum ProjectTemplateKind
    {
        ClassLibrary = 0,
        WindowsApplication
    }

    /// <summary>
    /// How a path is given.
    /// </summary>
    internal enum PathFormat
    {
        /// <summary>The full path.</summary>
        FullPath = 0,

        /// <summary>The file name only.</summary>
        FileName
    }

    /// <summary>
    /// Which path of the solution is meant.
    /// </summary>
    internal enum PathScope
    {
        /// <summary>The solution file.</summary>
        Default = 0
    }

    /// <summary>
    /// Whether a look-up that finds nothing tells the user.
    /// </summary>
    internal enum LookupOptions2
    {
        /// <summary>Nothing is shown; the caller gets null or an empty string.</summary>
        Silent = 0,

        /// <summary>A message tells the user what was not found.</summary>
        ShowMessage,

        /// <summary>The name FileValidation's callers give to Silent.</summary>
        None = Silent,

        /// <summary>The name FileValidation gives to ShowMessage.</summary>
        DisplayErrorMessage = ShowMessage
    }

    /// <summary>
    /// The kinds of item looked for in the Solution Explorer.
    /// </summary>
    internal enum SearchKind
    {
        /// <summary>
        /// SolutionTreeWindow.FindItem matches Folder like Project and Form like File; References
        /// is the folder node, Reference one entry in it.
        /// </summary>
        Solution = 0,
        Folder,
        Project,
        References,
        Reference,
        File,
        Form
    }

    /// <summary>
    /// What is done with an item found in the Solution Explorer.
    /// </summary>
    internal enum SelectMode
    {
        /// <summary>The item alone is selected.</summary>
        Select = 0,

        /// <summary>The item is added to the selection.</summary>
        AddToSelection
    }

    /// <summary>
    /// Windows calls of the add-in (windows, themes, icons, DPI) and the connection-string dialog of OLE DB. They are
    /// only called in Visual Studio, on Windows.
    /// </summary>
    internal static class ConnectionStringBuilder
    {
        /// <summary>
        /// The same message SolutionTreeWindow swallows while it holds the tree view; it sends this
        /// one outside that span so it gets through.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        private const int LVM_GETHEADER = 0x101F;
        private const int ILD_TRANSPARENT = 0x0001;
        private const uint RDW_INVALIDATE = 0x0001;
        private const uint RDW_ERASE = 0x0004;
        private const uint RDW_ALLCHILDREN = 0x0080;
        private const uint RDW_FRAME = 0x0400;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;
        private const uint SWP_FRAMECHANGED = 0x0020;
        private const uint SHGFI_ICON = 0x000000100;
        private const uint SHGFI_SMALLICON = 0x000000001;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;
        /// <summary>
        /// With SHGFI_USEFILEATTRIBUTES the file is not read; the icon follows from the name and
        /// this attribute.
        /// </summary>
        private const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;

        /// <summary>
        /// Called for each child window by EnumChildWindows; returns 0 to stop.
        /// </summary>
        internal delegate int EnumChildProc(IntPtr hwnd, IntPtr lParam);

        /// <summary>
        /// Unicode layout, matching the Unicode SHGetFileInfo below; the fixed string sizes are
        /// those of the native structure, and Marshal.SizeOf of this struct is passed as
        /// cbFileInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Calls back synchronously for all descendant windows, not only direct children, so
            /// the callback delegate only has to live for the call.
            /// </summary>
            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool EnumChildWindows(IntPtr hwndParent, EnumChildProc lpEnumFunc, IntPtr lParam);

            [DllImport("user32.dll")]
            internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool ShowScrollBar(IntPtr hWnd, int wBar, [MarshalAs(UnmanagedType.Bool)] bool bShow);

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool DestroyIcon(IntPtr hIcon);

            [DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
            internal static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);

            [DllImport("comctl32.dll")]
            internal static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, int flags);

            [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
            internal static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);
        }

        #region Windows

        internal static void EnumChildWindows(IntPtr parent, EnumChildProc callback)
        {
            NativeMethods.EnumChildWindows(parent, callback, IntPtr.Zero);
        }

        /// <summary>
        /// The top-level window with the given caption (any class); IntPtr.Zero when there is none.
        /// </summary>
        internal static IntPtr FindWindow(IntPtr parent, string caption)
        {
            // A null class matches any class; IntPtr.Zero as the child-after handle starts at the
            // first window.
            return WindowMethods.FindWindowEx(parent, IntPtr.Zero, null, caption);
        }

        internal static string GetClassName(IntPtr hwnd)
        {
            return WindowMethods.GetClassName(hwnd);
        }

        internal static string GetWindowCaption(IntPtr hwnd)
        {
            return WindowMethods.GetWindowText(hwnd);
        }

        internal static IntPtr GetParentWindow(IntPtr hwnd)
        {
            return WindowMethods.GetParent(hwnd);
        }

        /// <summary>
        /// Stop (Horizontal = 0) or restart (Vertical = 1) the drawing of a window: the value is WM_SETREDRAW's wParam.
        /// A window drawn again is repainted with its children.
        /// </summary>
        internal static void RedrawWindow(IntPtr hwnd, ScrollBarKind redraw)
        {
            // The enum value is sent as wParam: Horizontal stops drawing, any other value restarts
            // it.
            NativeMethods.SendMessage(hwnd, WM_SETREDRAW, new IntPtr((int)redraw), IntPtr.Zero);
            if (redraw != ScrollBarKind.Horizontal)
            {
                // Turning drawing back on does not repaint by itself, so the window, its frame and
                // its children are invalidated and erased.
                NativeMethods.RedrawWindow(hwnd, IntPtr.Zero, IntPtr.Zero, RDW_ERASE | RDW_FRAME | RDW_INVALIDATE | RDW_ALLCHILDREN);
            }
        }

        /// <summary>
        /// Make a scroll bar of a window take the window's theme: hidden and shown again.
        /// </summary>
        internal static void RefreshScrollBar(IntPtr hwnd, ScrollBarKind bar)
        {
            // bar is passed as the native wBar value.
            NativeMethods.ShowScrollBar(hwnd, (int)bar, false);
            NativeMethods.ShowScrollBar(hwnd, (int)bar, true);
        }

        /// <summary>
        /// The header control of a list view in details view.
        /// </summary>
        internal static IntPtr GetHeaderHandle(ListView listView)
        {
            // Reading listView.Handle creates the control's handle if it has none yet.
            return NativeMethods.SendMessage(listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
        }

        #endregion

        #region Themes

        /// <summary>
        /// Set the visual style of a window; null takes it off (classic look, for the VS colours), "Explorer" gives the
        /// look of the Windows Explorer.
        /// </summary>
        internal static void SetWindowTheme(IntPtr hwnd, string subAppName)
        {
            // Null for pszSubIdList: only the application name is set.
            NativeMethods.SetWindowTheme(hwnd, subAppName, null);
        }

        /// <summary>
        /// Give the controls of a form the look of the Windows Explorer (tree views, list views).
        /// </summary>
        internal static void ThemeFormWindow(Form form)
        {
            ThemeControls(form.Controls);
        }

        private static void ThemeControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                // Recurses into every control, themed or not, so nested tree and list views are
                // reached; reading Handle creates handles that did not exist yet.
                if (control is TreeView || control is ListView)
                {
                    SetWindowTheme(control.Handle, "Explorer");
                }
                ThemeControls(control.Controls);
            }
        }

        /// <summary>
        /// Have the frame (non-client area) of a form drawn again, with the theme.
        /// </summary>
        internal static void ThemeNonClientArea(Form form)
        {
            // No move, size, z-order or activation: only SWP_FRAMECHANGED has an effect, making
            // Windows recompute and redraw the frame.
            NativeMethods.SetWindowPos(form.Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE | SWP_FRAMECHANGED);
        }

        #endregion

        #region Text and DPI

        /// <summary>
        /// The height of a text as GDI draws it.
        /// </summary>
        internal static int GetTextHeight(Graphics graphics, string text, Font font)
        {
            // Null or empty text is measured as a space, so it still gets the height of one line.
            return TextRenderer.MeasureText(graphics, string.IsNullOrEmpty(text) ? " " : text, font).Height;
        }

        internal static int GetDpiX()
        {
            // A Graphics for the desktop gives the screen DPI; the fraction is dropped, e.g. 96.0
            // gives 96 and 144.0 at 150 percent gives 144.
            using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)screen.DpiX;
            }
        }

        internal static int GetDpiY()
        {
            using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
            {
                return (int)screen.DpiY;
            }
        }

        #endregion

        #region Icons

        /// <summary>
        /// An icon of a native image list (ImageList_GetIcon); the caller destroys it.
        /// </summary>
        internal static IntPtr GetImageListIcon(IntPtr imageList, int index)
        {
            // ILD_TRANSPARENT draws the icon with its mask.
            return NativeMethods.ImageList_GetIcon(imageList, index, ILD_TRANSPARENT);
        }

        /// <summary>
        /// Free an icon made by an() or @as() (DestroyIcon).
        /// </summary>
        internal static void DestroyIcon(IntPtr icon)
        {
            // IntPtr.Zero is ignored, so a failed getter's result can be passed as it is.
            if (icon != IntPtr.Zero)
            {
                NativeMethods.DestroyIcon(icon);
            }
        }

        /// <summary>
        /// The small icon the shell shows for a file of that name (by its extension); the caller destroys it.
        /// </summary>
        internal static IntPtr GetSmallFileIcon(string fileName)
        {
            SHFILEINFO info = new SHFILEINFO();
            // A null name is passed as empty. The file need not exist: e.g. "a.cs" gives the icon
            // of .cs files.
            IntPtr result = NativeMethods.SHGetFileInfo(fileName ?? "", FILE_ATTRIBUTE_NORMAL, ref info, (uint)Marshal.SizeOf(typeof(SHFILEINFO)), SHFGI_Flags);
            // Zero from SHGetFileInfo means failure; info.hIcon is then not returned.
            return result == IntPtr.Zero ? IntPtr.Zero : info.hIcon;
        }

        private const uint SHFGI_Flags = SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES;

        #endregion

        #region Connection strings

        /// <summary>
        /// Show the Data Link dialog of OLE DB (MSDASC.DataLinks, late-bound) for a new connection; the connection
        /// string made there, else empty (cancelled, or OLE DB's service components not installed).
        /// </summary>
        internal static string EditConnectionString(PackageHost host, IWin32Window owner, string friendlyName)
        {
            string connectionString = "";
            // false: an unregistered ProgID gives null instead of throwing, and the method returns
            // empty.
            Type dataLinksType = Type.GetTypeFromProgID("DataLinks", false);
            if (dataLinksType != null)
            {
                object dataLinks = null;
                try
                {
                    dataLinks = Activator.CreateInstance(dataLinksType);
                    if (owner != null)
                    {
                        // Makes the dialog owned by the given window; the property takes a 32-bit
                        // handle.
                        dataLinksType.InvokeMember("hWnd", BindingFlags.SetProperty, null, dataLinks, new object[] { owner.Handle.ToInt32() }, CultureInfo.InvariantCulture);
                    }
                    // Late-bound call; a null result leaves the string empty.
                    object connection = dataLinksType.InvokeMember("PromptNew", BindingFlags.InvokeMethod, null, dataLinks, null, CultureInfo.InvariantCulture);
                    if (connection != null)
                    {
                        // The connection object is released once its string was read.
                        connectionString = Convert.ToString(connection.GetType().InvokeMember("ConnectionString", BindingFlags.GetProperty, null, connection, null, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) ?? "";
                        Marshal.ReleaseComObject(connection);
                    }
                }
                catch (Exception ex) when (ex is COMException || ex is TargetInvocationException || ex is MissingMemberException)
                {
                    // InvokeMember wraps errors of the COM call in TargetInvocationException, so
                    // its inner exception is reported; exception types outside the filter pass
                    // through uncaught.
                    host.HandleException(ex.InnerException ?? ex, friendlyName);
                }
                finally
                {
                    // IsComObject guards ReleaseComObject, which throws for an object that is not
                    // a COM object.
                    if (dataLinks != null && Marshal.IsComObject(dataLinks))
                    {
                        Marshal.ReleaseComObject(dataLinks);
                    }
                }
            }
            return connectionString;
        }

        #endregion
    }

    /// <summary>
    /// The events of the solution and of its builds (EnvDTE.SolutionEvents, EnvDTE.BuildEvents) and their release.
    /// </summary>
    internal partial class SolutionAdapter
    {
        private EnvDTE.SolutionEvents solutionEvents;
        private EnvDTE.BuildEvents buildEvents;

        /// <summary>
        /// Raised when a solution is opened or closed: the icons cached for its items are no longer valid.
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Listen to the events of the solution and of its builds (the event objects are kept, else COM lets them go).
        /// </summary>
        private void HookEvents()
        {
            try
            {
                // A non-fatal error here is swallowed, which can leave only part of the handlers
                // hooked.
                EnvDTE.Events events = ((EnvDTE.DTE)this.host.Application).Events;
                if (events != null)
                {
                    this.solutionEvents = events.SolutionEvents;
                    if (this.solutionEvents != null)
                    {
                        this.solutionEvents.Opened += this.SolutionEvents_Opened;
                        this.solutionEvents.AfterClosing += this.SolutionEvents_AfterClosing;
                        this.solutionEvents.QueryCloseSolution += this.RaiseBeforeClose;
                        this.solutionEvents.Renamed += this.SolutionEvents_Renamed;
                        this.solutionEvents.ProjectAdded += this.RaiseProjectAdded;
                        this.solutionEvents.ProjectRemoved += this.RaiseProjectRemoved;
                        this.solutionEvents.ProjectRenamed += this.SolutionEvents_ProjectRenamed;
                    }
                    this.buildEvents = events.BuildEvents;
                    if (this.buildEvents != null)
                    {
                        this.buildEvents.OnBuildDone += this.BuildEvents_OnBuildDone;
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
        }

        /// <summary>
        /// Stop listening to the events of the solution and let go of the solution.
        /// </summary>
        private void ReleaseResources()
        {
            try
            {
                if (this.solutionEvents != null)
                {
                    // This list must mirror the one in HookEvents, handler for handler.
                    this.solutionEvents.Opened -= this.SolutionEvents_Opened;
                    this.solutionEvents.AfterClosing -= this.SolutionEvents_AfterClosing;
                    this.solutionEvents.QueryCloseSolution -= this.RaiseBeforeClose;
                    this.solutionEvents.Renamed -= this.SolutionEvents_Renamed;
                    this.solutionEvents.ProjectAdded -= this.RaiseProjectAdded;
                    this.solutionEvents.ProjectRemoved -= this.RaiseProjectRemoved;
                    this.solutionEvents.ProjectRenamed -= this.SolutionEvents_ProjectRenamed;
                }
                if (this.buildEvents != null)
                {
                    this.buildEvents.OnBuildDone -= this.BuildEvents_OnBuildDone;
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }
            finally
            {
                // Cleared even when unhooking failed, so a second call does nothing.
                this.solutionEvents = null;
                this.buildEvents = null;
                this.solution = null;
            }
        }

        private void RaiseSettingsChanged()
        {
            try
            {
                // Copied to a local so an unsubscribe between the test and the call can't make it
                // null.
                EventHandler handler = this.SettingsChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Handler errors are reported to the host and not thrown back into the DTE event.
                host.HandleException(ex, "");
            }
        }

        private void SolutionEvents_Opened()
        {
            // Caches are reset before the SolutionOpened handlers run; on close, only after the
            // SolutionClosed handlers ran.
            this.RaiseSettingsChanged();
            this.RaiseSolutionOpened();
        }

        private void SolutionEvents_AfterClosing()
        {
            this.RaiseSolutionClosed();
            this.RaiseSettingsChanged();
        }

        private void SolutionEvents_Renamed(string oldName)
        {
            // oldName is not used; a rename only raises Refreshed.
            this.RaiseRefreshed();
        }

        private void SolutionEvents_ProjectRenamed(EnvDTE.Project dteProject, string oldName)
        {
            ProjectAdapter project = null;

            try
            {
                // The adapter is only built when someone listens, and is disposed in the finally
                // once the handlers returned, so handlers must not keep it.
                if (this.ProjectRenamed != null)
                {
                    project = new ProjectAdapter(host, dteProject, null);
                    this.ProjectRenamed(this, new ProjectEventArgs(project));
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
                }
            }
        }

        private void BuildEvents_OnBuildDone(EnvDTE.vsBuildScope scope, EnvDTE.vsBuildAction action)
        {
            try
            {
                // scope and action are ignored; every finished build raises the same notification.
                this.OnBuildFinished();
            }
            catch (Exception ex)
            {
                host.HandleException(ex, "");
            }
        }

        /// <summary>
        /// A project of the solution was added, removed or renamed. The project is disposed once the handlers ran.
        /// </summary>
        internal class ProjectEventArgs : EventArgs
        {
            internal ProjectEventArgs(ProjectAdapter project)
            {
                this.Project = project;
            }

            internal ProjectAdapter Project { get; private set; }
        }

        private partial class ProjectCollector
        {
            /// <summary>
            /// Whether the projects are collected as one list or as a tree (sub-projects under their owner).
            /// </summary>
            internal enum CollectMode
            {
                Flat = 0,
                Tree
            }
        }
    }
}
