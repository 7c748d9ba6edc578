/*
 * Locates the tree view inside the VB IDE project window for the current project, and exposes the
 * IDE's active project and selected component through IProjectWindow. The constructor resolves the
 * tree view handle once, trying several window layouts in FindProjectWindow. If that handle is
 * zero, Attach, Detach and ShowWindow do nothing. ShowWindow subclasses the tree view only for the
 * span of one focus call, and WndProc drops WM_SETREDRAW while it is subclassed. Selection is read
 * and written through the host context's VBE object rather than the window: TryRegister sets
 * CurrentProject or CurrentComponent, and Projects and Components read them back as lists of at
 * most one entry.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    // 【機　能】 VBプロジェクトウィンドウ参照実装クラス
    internal partial class ProjectWindowHost : NativeWindow, IProjectWindow
    {
        /// <summary>
        /// Message number for WM_SETREDRAW, which WndProc discards while the tree view handle is
        /// assigned.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        // アプリケーション固有実装クラス
        private readonly IOperatingSystem _operatingSystem;
        // ホストコンテキスト
        private readonly HostContext _hostContext;

        // 保存情報
        private IntPtr _SysTreeView32;
        // プロジェクト
        private IProjectComponent _projectNode;

        // --------------------------------------------------
        //  機　能： コンストラクタ
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public ProjectWindowHost(IOperatingSystem operatingSystem, HostContext context)
        {
            _operatingSystem = operatingSystem;
            _hostContext = context;
            //   (1) SysTreeView32ウィンドウを特定する
            _SysTreeView32 = IntPtr.Zero;
            // The tree view handle is resolved only here and never refreshed. It stays zero when
            // there is no current project, the project name is null or empty, or the host has no
            // main window handle.
            _projectNode = _hostContext.GetProject(ProjectScope.Current);
            if (_projectNode is object)
            {
                // プロジェクト名をゲットする
                string projectName = ((HostSession)_projectNode).Name;
                if (!string.IsNullOrEmpty(projectName))
                {
                    if (_hostContext.MainWindowHandle != IntPtr.Zero)
                    {
                        // FindProjectWindow uses MainWindowHandle as the root of every search,
                        // which is why a zero handle is checked first.
                        _SysTreeView32 = this.FindProjectWindow(projectName);
                    }
                }
            }
        }

        // --------------------------------------------------
        //  機　能： (NativeWindow) ウィンドウハンドルを解放する
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private void Detach()
        {
            // ReleaseHandle runs before redraw is switched back on, so WndProc's filter is gone
            // when the redraw change is made.
            if (_SysTreeView32 != IntPtr.Zero)
            {
                ReleaseHandle();
                NativeMethods.SetRedraw(_SysTreeView32, WindowMessages.RedrawOn);
            }
        }

        // --------------------------------------------------
        //  機　能： (NativeWindow) ウィンドウハンドルを割り当てる
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private void Attach()
        {
            if (_SysTreeView32 != IntPtr.Zero)
            {
                // Redraw is switched off before AssignHandle, so WndProc's filter is not yet in
                // place for this change. From AssignHandle until Detach, any WM_SETREDRAW sent to
                // the tree view is dropped.
                NativeMethods.SetRedraw(_SysTreeView32, WindowMessages.RedrawOff);
                AssignHandle(_SysTreeView32);
            }
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) ウィンドウハンドルをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public IntPtr Handle
        {
            get
            {
                return _SysTreeView32;
            }
        }

        /// <summary>
        /// Runs only while the tree view handle is assigned, between Attach and Detach. Every
        /// WM_SETREDRAW is discarded without reaching the tree view, so its redraw state cannot be
        /// changed during that span. All other messages pass to the base handler unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            int msg;
            msg = m.Msg;
            if (msg == WM_SETREDRAW)
            {
                return;
            }

            base.WndProc(ref m);
        }

        // --------------------------------------------------
        //  機　能： (static/private) プロジェクト名に一致するプロジェクトウィンドウのツリービューを返す
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private static IntPtr FindProjectTree(IntPtr hWnd, string projectName)
        {
            // Two-level lookup. It first finds a child of hWnd with class PROJECT whose title
            // equals the project name, then the SysTreeView32 child of that window. Zero is
            // returned if either step finds nothing.
            IntPtr treeView = IntPtr.Zero;
            IntPtr projectWindow = NativeMethods.FindWindowEx(hWnd, IntPtr.Zero, "PROJECT", projectName);
            if (projectWindow != IntPtr.Zero)
            {
                treeView = NativeMethods.FindWindowEx(projectWindow, IntPtr.Zero, "SysTreeView32", "");
            }
            return treeView;
        }

        // --------------------------------------------------
        //  機　能： (static/private) MDIClient から プロジェクトウィンドウをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private static IntPtr FindInMdiClient(IntPtr hWnd,
            string projectName)
        {
            // Lookup for a project window inside the MDI area. It goes from the MDIClient child of
            // hWnd, to a DockingView titled with the project name, to the PROJECT window and its
            // tree view through FindProjectTree. A missing level at any point yields zero.
            IntPtr treeView = IntPtr.Zero;
            IntPtr MDIClient = NativeMethods.FindWindowEx(hWnd, IntPtr.Zero, "MDIClient", "");
            if (MDIClient != IntPtr.Zero)
            {
                IntPtr DockingView = NativeMethods.FindWindowEx(MDIClient, IntPtr.Zero,
                    "DockingView", projectName);
                if (DockingView != IntPtr.Zero)
                {
                    treeView = FindProjectTree(DockingView, projectName);
                }
            }

            return treeView;
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) プロジェクトまたはコンポーネントを選択する
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public bool TryRegister(string projectId, string itemName, RegistrationKind kind,
            RegistrationOptions options)
        {
            // Returns true once the target has been found and its setter has been called. Any kind
            // other than Project or Object falls through the switch and returns false.
            bool result = false;
            switch (kind)
            {
                case RegistrationKind.Project:
                    {
                        // The project is looked up by projectId with LoadMode.Existing. Assigning
                        // CurrentProject makes it the VBE's active project.
                        IProjectComponent project = _hostContext.FolderHost.FindProject(projectId, LoadMode.Existing);
                        if (project is object)
                        {
                            result = true;
                            CurrentProject = project;
                        }
                        break;
                    }
                case RegistrationKind.Object:
                    {
                        ElementContainer component;
                        ProjectWatcher watcher = _hostContext.FolderHost as ProjectWatcher;
                        // Projects are matched by Identity, ignoring case. A matching project that
                        // lacks itemName does not end the loop, so later projects with the same
                        // Identity are still tried.
                        foreach (IProjectComponent project in watcher.ProjectList)
                        {
                            if (string.Compare(project.Identity, projectId, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                component = project.FindProjectItem(itemName, ComponentLoadMode.Existing);
                                if (component is object)
                                {
                                    result = true;
                                    CurrentComponent = component;
                                    // Leaves the foreach at the first component found; the break
                                    // after the loop then ends the case.
                                    break;
                                }
                            }
                        }
                        break;
                    }
            }
            return result;
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) プロジェクトウィンドウを表示する
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public void ShowWindow()
        {
            // Attach and Detach bracket the SetFocus call. Detach sits in finally, so the handle
            // is released and redraw turned back on even when an exception occurs. A fatal
            // exception propagates only after Detach has run; any other is passed to
            // HandleException.
            try
            {
                this.Attach();
                if (_SysTreeView32 != IntPtr.Zero)
                {
                    NativeMethods.SetFocus(_SysTreeView32);
                }
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                    throw;
                _hostContext.HandleException(ex, "");
            }
            finally
            {
                this.Detach();
            }
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) キャプションをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public string Caption
        {
            get
            {
                // Always empty; no caption is read from the window.
                return "";
            }
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) アクティブな VBプロジェクトをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public IProjectComponent ActiveProject
        {
            get
            {
                // オブジェクトライフサイクル
                ComHandle<VBProject> projectHandle;
                // Wraps the VBE's active project in a new VbProjectNode on every read. Returns
                // null when the host has no VBE or no active project. Unlike CurrentProject, it
                // ignores whether a component is selected.
                IProjectComponent project = null;
                //   (1) VBE をゲットする
                VBE vbe = _hostContext.CalsafenContainer;
                if (vbe is object)
                {
                    //   (2) アクティブな VBプロジェクトをゲットする
                    projectHandle = _hostContext.ComHelper.GetActiveVBProject(vbe);
                    if (projectHandle is object)
                    {
                        project = new VbProjectNode(_operatingSystem, _hostContext, projectHandle);
                    }
                }
                return project;
            }
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) 選択中のプロジェクト一覧をゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public List<IProjectComponent> Projects
        {
            get
            {
                IProjectComponent project = null;
                // Holds zero or one entries. It is empty whenever CurrentProject is null, which
                // includes the case where a component is selected.
                List<IProjectComponent> projects = new List<IProjectComponent>();
                project = CurrentProject;
                if (project is object)
                {
                    projects.Add(project);
                }
                return projects;
            }
        }

        // --------------------------------------------------
        //  機　能： (IProjectWindow) 選択中のコンポーネント一覧をゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        public List<ElementContainer> Components
        {
            get
            {
                ElementContainer component = null;
                // Holds zero or one entries taken from CurrentComponent. A new wrapper and a new
                // list are built on each read.
                List<ElementContainer> components = new List<ElementContainer>();
                component = CurrentComponent;
                if (component is object)
                {
                    components.Add(component);
                }
                return components;
            }
        }

        // --------------------------------------------------
        //  機　能： (private) 選択中の VBプロジェクトをゲット/セットする
        //
        //  協　調： なし
        //
        //  備　考： コンポーネントが選択されている場合は null を返す
        // --------------------------------------------------
        private IProjectComponent CurrentProject
        {
            get
            {
                // オブジェクトライフサイクル
                ComHandle<VBProject> projectHandle;
                ComHandle<VBComponent> componentHandle;
                // Project selection is inferred. If the VBE reports a selected component, the
                // project counts as unselected and null is returned. The active project is wrapped
                // only when no component is selected.
                IProjectComponent project = null;
                VBE vbe = _hostContext.CalsafenContainer;
                if (vbe is object)
                {
                    componentHandle = _hostContext.ComHelper.GetSelectedVBComponent(vbe);
                    if (componentHandle == null)
                    {
                        projectHandle = _hostContext.ComHelper.GetActiveVBProject(vbe);
                        if (projectHandle is object)
                        {
                            project = new VbProjectNode(_operatingSystem, _hostContext, projectHandle);
                        }
                    }
                    else
                    {
                        // The component handle served only the null test, so it is released here
                        // instead of being wrapped.
                        componentHandle.Release();
                    }
                }
                return project;
            }
            set
            {
                VBE vbe = _hostContext.CalsafenContainer;
                if (vbe is object)
                {
                    VBProject vbp;
                    // value must be a VbProjectNode for this cast to succeed. The VBProject it
                    // holds becomes vbe.ActiveVBProject. Nothing happens when there is no VBE.
                    VbProjectNode node = (VbProjectNode)(object)value;
                    vbp = (VBProject)node.VbProjectObject;
                    try
                    {
                        // A failure to change the active project goes to HandleException and is
                        // not rethrown. TryRegister has already set its result to true at that
                        // point, so it still reports success.
                        vbe.ActiveVBProject = vbp;
                    }
                    catch (Exception ex)
                    {
                        _hostContext.HandleException(ex, "");
                    }
                }
            }
        }

        // --------------------------------------------------
        //  機　能： (private) 選択中の VBコンポーネントをゲット/セットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private ElementContainer CurrentComponent
        {
            get
            {
                // オブジェクトライフサイクル
                ComHandle<VBComponent> componentHandle;
                VbComponentItem component = null;
                //   (1) VBE をゲットする
                VBE vbe = _hostContext.CalsafenContainer;
                if (vbe is object)
                {
                    //   (2) アクティブな VBコンポーネントをゲットする
                    componentHandle = _hostContext.ComHelper.GetSelectedVBComponent(vbe);
                    if (componentHandle is object)
                    {
                        component = new VbComponentItem(_operatingSystem, _hostContext, componentHandle);
                    }
                }
                return component;
            }
            set
            {
                // Null is ignored. Otherwise the value is cast to VbComponentItem and its COM
                // object is activated in the IDE. Exceptions from the cast or from Activate are
                // not caught here, so they reach TryRegister's caller.
                if (value is object)
                {
                    VBComponent vbco;
                    VbComponentItem item = (VbComponentItem)(object)value;
                    vbco = item.ComObject as VBComponent;
                    vbco.Activate();
                }
            }
        }

        // --------------------------------------------------
        //  機　能： (private) プロジェクトウィンドウをゲットする
        //
        //  協　調： なし
        //
        //  備　考： なし
        // --------------------------------------------------
        private IntPtr FindProjectWindow(string projectName)
        {
            IntPtr treeView = IntPtr.Zero;
            // Tries five layouts in order and stops at the first non-zero tree view: a PROJECT
            // child of the main window; a VBFloatingPalette whose parent is the main window; a
            // DockingView inside the main window's MDIClient; then a VBFloatingPalette, and then a
            // DockingView, whose parent is the main window's own parent.
            treeView = FindProjectTree(_hostContext.MainWindowHandle, projectName);
            PaletteSearch search;
            if (treeView == IntPtr.Zero)
            {
                // フローティングパレットから探す
                search = new PaletteSearch(projectName, _hostContext.MainWindowHandle, "VBFloatingPalette");
                // EnumWindows calls MatchChild for each top-level window until MatchChild returns
                // zero. search.Result then holds the tree view found, or zero if none was found.
                NativeMethods.EnumWindows(new NativeMethods.WindowEnumProc(search.MatchChild), IntPtr.Zero);
                treeView = search.Result;
            }
            if (treeView == IntPtr.Zero)
            {
                // MDIClient からプロジェクトウィンドウを探す
                treeView = FindInMdiClient(_hostContext.MainWindowHandle, projectName);
            }
            if (treeView == IntPtr.Zero)
            {
                // 親ウィンドウをゲットする
                IntPtr parentWindow;
                // If the main window has no parent, GetParent gives zero, and MatchChild then
                // accepts only candidates whose GetParent is also zero.
                parentWindow = NativeMethods.GetParent(_hostContext.MainWindowHandle);
                // 親ウィンドウ配下のフローティングパレットから探す
                search = new PaletteSearch(projectName, parentWindow, "VBFloatingPalette");
                NativeMethods.EnumWindows(new NativeMethods.WindowEnumProc(search.MatchChild), IntPtr.Zero);
                treeView = search.Result;
            }
            if (treeView == IntPtr.Zero)
            {
                // 親ウィンドウをゲットする
                IntPtr parentWindow;
                // Same parent lookup as the previous step, but DockingView is the class to match.
                parentWindow = NativeMethods.GetParent(_hostContext.MainWindowHandle);
                // 親ウィンドウ配下の DockingView から探す
                search = new PaletteSearch(projectName, parentWindow, "DockingView");
                NativeMethods.EnumWindows(new NativeMethods.WindowEnumProc(search.MatchChild), IntPtr.Zero);
                treeView = search.Result;
            }
            return treeView;
        }

        // 【機　能】 ウィンドウ列挙でプロジェクトウィンドウを探すクラス
        private class PaletteSearch
        {
            /// <summary>
            /// State for one EnumWindows pass. The project name, required parent and class name are
            /// fixed at construction, and _result receives the first tree view found.
            /// </summary>
            private readonly string _projectName;
            private readonly IntPtr _parentWindow;
            private readonly string _className;
            private IntPtr _result = IntPtr.Zero;

            internal PaletteSearch(string projectName, IntPtr parentWindow, string className)
            {
                _projectName = projectName;
                _parentWindow = parentWindow;
                _className = className;
            }

            internal int MatchChild(IntPtr hWnd, IntPtr lParam)
            {
                int continueEnum;
                // A window qualifies only when its GetParent equals _parentWindow and its class
                // name equals _className exactly. FindProjectTree then searches inside it for the
                // project's tree view. Returning 0 stops the enumeration once a tree view is
                // found; returning 1 continues it.
                IntPtr parent = NativeMethods.GetParent(hWnd);
                if (parent == _parentWindow)
                {
                    string className = NativeMethods.GetClassName(hWnd);
                    if (className == _className)
                    {
                        _result = FindProjectTree(hWnd, _projectName);
                    }
                }
                if (_result != IntPtr.Zero)
                {
                    continueEnum = 0;
                }
                else
                {
                    continueEnum = 1;
                }
                return continueEnum;
            }

            internal IntPtr Result
            {
                get
                {
                    return _result;
                }
            }
        }
    }
}
