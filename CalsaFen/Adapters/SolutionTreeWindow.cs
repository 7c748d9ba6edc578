/*
 * Wraps the Solution Explorer tool window in two ways. Its UIHierarchy automation object is used
 * to search, select and collapse tree items and to list the current selection, and its native
 * tree-view window is attached to this NativeWindow subclass while that work runs. The constructor
 * gets the pane from the host, takes its UIHierarchy, and finds the tree-view handle by
 * enumerating child windows for the pane's caption. FindAndSelect and TryExpandTree bracket their
 * work with TakeSEHandle and ReleaseSEHandle, releasing in a finally block, and while attached
 * WndProc swallows WM_SETREDRAW. FindItem searches depth-first, and CollapseDescendants walks the
 * tree children-first, keeping the top two levels expanded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// .NET wrapper of the Solution Explorer window.
    /// </summary>
    partial class SolutionTreeWindow : NativeWindow, ISolutionTreeWindow
    {
        #region Fields

        /// <summary>
        /// Win32 message that switches a window's redrawing on or off; WndProc drops it while the
        /// handle is assigned.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;

        private readonly PackageHost _oWrapper;
        /// <summary>
        /// Native handle of the tree view, or IntPtr.Zero when the constructor could not find it.
        /// In that case the handle is never assigned, and WndProc never sees the tree view's
        /// messages.
        /// </summary>
        private IntPtr _hwndSolutionExplorer;
        /// <summary>
        /// Pane object from the host; its caption drives the native window search, and its
        /// ComObject is the UIHierarchy.
        /// </summary>
        private IExplorerPane _oExplorerPane;
        /// <summary>
        /// Automation object for the tree. When it is null, FindAndSelect returns false and the
        /// selection properties return empty results.
        /// </summary>
        private UIHierarchy _oSolutionExplorerWindow;
        
        #endregion

        #region Constructor

        public SolutionTreeWindow(PackageHost oWrapper)
        {
            _oWrapper = oWrapper;
            _hwndSolutionExplorer = IntPtr.Zero;
            // The UIHierarchy is taken before the handle search, so the automation-based members
            // work even when the native handle is not found.
            _oExplorerPane = _oWrapper.GetPane(PaneKind.SolutionExplorer);
            CheckSolutionExplorerWindow();

            if (_oExplorerPane != null)
            {
                // The caption read here must equal the caption of the GenericPane window hosting
                // the tree for the handle search to succeed. No search is made when the caption is
                // empty or the main window handle is zero.
                string sCaption = ((ActionHandler)_oExplorerPane).Caption;

                if (!string.IsNullOrEmpty(sCaption))
                {
                    if (_oWrapper.MainWindowHandle != IntPtr.Zero)
                    {
                        _hwndSolutionExplorer = GetSolutionExplorerWindowHandle(sCaption);
                    }
                }
            }
        }

        #endregion
        
        #region Private methods

        /// <summary>
        /// Releases the handle of the SE window of Visual Studio
        /// </summary>
        private void ReleaseSEHandle()
        {
            // Detaches from the tree view first, so that its messages reach it unfiltered again,
            // and then calls RedrawWindow on it.
            if (_hwndSolutionExplorer != IntPtr.Zero)
            {
                ReleaseHandle();
                ConnectionStringBuilder.RedrawWindow(_hwndSolutionExplorer, ScrollBarKind.Vertical);
            }
        }

        /// <summary>
        /// Takes the handle of the SE window of Visual Studio
        /// </summary>
        private void TakeSEHandle()
        {
            // Calls RedrawWindow before attaching; after AssignHandle, WndProc sees the tree
            // view's messages until ReleaseSEHandle runs. Both methods do nothing when no handle
            // was found.
            if (_hwndSolutionExplorer != IntPtr.Zero)
            {
                ConnectionStringBuilder.RedrawWindow(_hwndSolutionExplorer, ScrollBarKind.Horizontal);
                AssignHandle(_hwndSolutionExplorer);
            }
        }

        /// <summary>
        /// Gets the handle of the tree view of the SE window
        /// </summary>
        public new IntPtr Handle
        {
            // Hides NativeWindow.Handle, which is IntPtr.Zero whenever no window is assigned, so
            // the found tree-view handle is reported even between operations.
            get { return _hwndSolutionExplorer; }
        }

        /// <summary>
        /// To filter out messages
        /// </summary>
        /// <param name="message">The native .NET message object</param>
        protected override void WndProc(ref Message message)
        {
            // Messages other than WM_SETREDRAW go to base.WndProc and on to the tree view's own
            // procedure. A swallowed WM_SETREDRAW never reaches it, so that message cannot change
            // the redraw state while this class is attached.
            switch (message.Msg)
            {
                // Filter out WM_SETREDRAW while the handle is taken
                case WM_SETREDRAW:
                    break;

                default:
                    base.WndProc(ref message);
                    break;
            }
        }
        
        private void CheckSolutionExplorerWindow()
        {
            if (_oExplorerPane != null)
            {
                // The pane's ComObject is cast directly to UIHierarchy and used for every tree
                // operation.
                _oSolutionExplorerWindow = (UIHierarchy)_oExplorerPane.ComObject;
            }
        }

        /// <summary>
        /// Finds an item in the tree view of the solution explorer.
        /// </summary>
        public bool FindAndSelect(string name, string parentName, SearchKind itemType, SelectMode actionIfFound)
        {
            // The handle is taken only when there are root items to search, and it is released in
            // finally so the tree view is not left attached if FindItem throws. Non-fatal
            // exceptions end the search with false.
            var itemWasFound = false;

            try
            {
                if (_oSolutionExplorerWindow != null)
                {
                    UIHierarchyItems oRootItems = _oSolutionExplorerWindow.UIHierarchyItems;

                    if (oRootItems != null)
                    {
                        try
                        {
                            TakeSEHandle();
                            itemWasFound = FindItem(oRootItems, name, parentName, itemType, actionIfFound);
                        }
                        finally
                        {
                            ReleaseSEHandle();
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // Ignore
                if (FileUtilities.IsFatalException(oException))
                {
                    throw;
                }
            }

            return itemWasFound;
        }

        /// <summary>
        /// Collapses all visible item in the Solution Explorer
        /// </summary>
        public bool TryExpandTree()
        {
            // Returns true when the collapse pass completes without exception; non-fatal failures
            // are reported to the host and give false. The handle is released in the outer finally
            // even when a fatal exception is rethrown.
            var bOperationIsSuccessful = false;

            try
            {
                try
                {
                    TakeSEHandle();
                    RefreshSolutionExplorerWindow();

                    bOperationIsSuccessful = true;
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                    _oWrapper.HandleException(oException, string.Empty);
                }
            }
            finally
            {
                ReleaseSEHandle();
            }

            return bOperationIsSuccessful;
        }

        /// <summary>
        /// Gets the full file path of the solution when it is selected.
        /// </summary>
        public string SelectedSolutionName
        {
            get
            {
                // Only the root level is examined, and the path comes from the host's Solution
                // object. The result stays empty when the solution node is not selected, when no
                // root item holds a Solution, or on a non-fatal exception.
                var sPath = string.Empty;

                try
                {
                    if (_oSolutionExplorerWindow != null)
                    {
                        // Iterate through items
                        UIHierarchyItems oRootItems = _oSolutionExplorerWindow.UIHierarchyItems;

                        if (oRootItems != null)
                        {
                            foreach (UIHierarchyItem oItem in oRootItems)
                            {
                                // Look for the solution item
                                if (oItem.Object is Solution)
                                {
                                    if (oItem.IsSelected)
                                    {
                                        sPath = _oWrapper.Solution.GetPath(PathFormat.FullPath, LookupOptions2.Silent, PathScope.Default);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }

                return sPath;
            }
        }

        /// <summary>
        /// Gets the primary project. Not available for this window.
        /// </summary>
        public AssemblyFolder PrimaryProject
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the list of the selected VS projects wrapper. A project is the object you can see in the Solution Explorer and is the unit of compilation for VS. 
        /// Web sites are excluded.
        /// </summary>
        /// <returns>A list of selected projects.</returns>
        public List<AssemblyFolder> SelectedProjects
        {
            get
            {
                ProjectAdapter project = null;
                var result = new List<AssemblyFolder>();

                if (_oSolutionExplorerWindow != null)
                {
                    // Iterate through items
                    object projectItem = _oSolutionExplorerWindow.SelectedItems;
                    if (projectItem != null)
                    {
                        object[] items = (object[])projectItem;

                        // Each selected element is converted with
                        // ProjectAdapter.FromHierarchyItem, and elements for which it gives null
                        // are skipped.
                        foreach (object selected in items)
                        {
                            UIHierarchyItem item = (UIHierarchyItem)selected;
                            project = ProjectAdapter.FromHierarchyItem(_oWrapper, item);
                            if (project != null)
                            {
                                if (!project.IsWebSite)
                                {
                                    result.Add(project);
                                }
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets a list of SE selected items.
        /// </summary>
        public List<IHierarchyNode> SelectedItems
        {
            get
            {
                // Unlike SelectedProjects, no kind is filtered out here: every selected element
                // that ProjectItemAdapter.FromHierarchyItem converts is kept, in selection order.
                ProjectItemAdapter oProjectItem = null;
                var result = new List<IHierarchyNode>();

                if (_oSolutionExplorerWindow != null)
                {
                    // Iterate through items
                    object oProjects = _oSolutionExplorerWindow.SelectedItems;
                    if (oProjects != null)
                    {
                        object[] oItems = (object[])oProjects;
                        foreach (object oSelected in oItems)
                        {
                            UIHierarchyItem oItem = (UIHierarchyItem)oSelected;
                            oProjectItem = ProjectItemAdapter.FromHierarchyItem(_oWrapper, oItem);
                            if (oProjectItem != null)
                            {
                                result.Add(oProjectItem);
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Finds an item in a tree view.
        /// </summary>
        bool FindItem(UIHierarchyItems items, string name, string parentName, SearchKind itemType, SelectMode actionIfFound)
        {
            // Searches depth-first and stops at the first match. Each item is tested against
            // itemType, and only if it does not match are its children searched before the next
            // sibling. A true result from any level stops every enclosing loop.
            var isFound = false;
            // An absent collection, or one for which GetEnumeratorSafe returns null, ends this
            // branch with false.
            if (items == null || FileUtilities.GetEnumeratorSafe(_oWrapper, items) == null)
            {
                return false;
            }

            foreach (UIHierarchyItem item in items)
            {
                object itemObject = null;
                try
                {
                    // An exception while testing or selecting one item is ignored unless it is
                    // fatal, and the search goes on with the next sibling.
                    itemObject = item.Object;
                    // Folder and Project share the project test, and File and Form share the file
                    // test; parentName matters only for files and references.
                    switch (itemType)
                    {
                        case SearchKind.Solution:
                            isFound = IsSolution(item);
                            break;

                        case SearchKind.Folder:
                        case SearchKind.Project:
                            isFound = IsProject(itemObject, name);
                            break;

                        case SearchKind.References:
                            isFound = IsReferences(item, name);
                            break;

                        case SearchKind.File:
                        case SearchKind.Form:
                            isFound = IsFile(itemObject, name, parentName);
                            break;

                        case SearchKind.Reference:
                            isFound = IsReference(itemObject, name, parentName);
                            break;
                    }

                    // Process query's result
                    if (isFound)
                    {
                        // Select first replaces the selection with the item and then extends with
                        // it, while AddToSelection only extends. For every mode, including ones
                        // not listed, the caret is then set on the item.
                        switch (actionIfFound)
                        {
                            case SelectMode.AddToSelection:
                                item.Select(vsUISelectionType.vsUISelectionTypeExtend);
                                break;

                            case SelectMode.Select:
                                item.Select(vsUISelectionType.vsUISelectionTypeSelect);
                                item.Select(vsUISelectionType.vsUISelectionTypeExtend);
                                break;
                        }
                        item.Select(vsUISelectionType.vsUISelectionTypeSetCaret);
                    }
                    else
                    {
                        // Because recursion happens only on a miss, the children of a matching
                        // item are never searched.
                        isFound = FindItem(item.UIHierarchyItems, name, parentName, itemType, actionIfFound);
                    }

                    if (isFound)
                    {
                        break;
                    }
                }
                catch (Exception oException)
                {
                    // Ignore
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }
            }

            return isFound;
        }

        private bool IsSolution(UIHierarchyItem item)
        {
            var bItemFound = false;

            // Look for the solution
            if (item.Object is Solution)
            {
                // Only the node name is compared with the host solution's name; name and
                // parentName play no part.
                if (item.Name == ((IItemBase)_oWrapper.Solution).Name)
                {
                    bItemFound = true;
                }
            }

            return bItemFound;
        }

        /// <summary>
        /// Web projects appear as a DTE ProjectItem, so the item is unwrapped first through
        /// GetItemObject and, failing that, through its SubProject. A match then needs a Project
        /// whose unique name equals sName1 exactly, case included.
        /// </summary>
        private static bool IsProject(object oItem, string sName1)
        {
            var bItemFound = false;

            Project oProject = null;

            // In case of web project, we have a DTE ProjectItem
            if (oItem is ProjectItem)
            {
                var projectItem = (ProjectItem)oItem;
                oItem = ProjectItemAdapter.GetItemObject(projectItem);
                if (oItem == null)
                {
                    oItem = projectItem.SubProject;
                }
            }

            // It may be a folder or a project
            oProject = oItem as Project;

            if (oProject != null)
            {
                if (ProjectAdapter.GetUniqueName(oProject) == sName1)
                {
                    bItemFound = true;
                }
            }

            return bItemFound;
        }

        private static bool IsReferences(object oItem, string sName1)
        {
            var bItemFound = false;

            Project oProject = null;
            object oParent = null;
            UIHierarchyItem oParentItem = null;
            UIHierarchyItem oReferencesItem = null;
            object oWebProject = null;

            // Check if this is the references folder
            try
            {
                // Matches when the node is named References and its parent tree node holds a
                // Project whose unique name equals sName1; non-fatal exceptions give false.
                oReferencesItem = oItem as UIHierarchyItem;
                if (oReferencesItem != null)
                {
                    // The parent node is reached through the collection that contains the item.
                    oParent = oReferencesItem.Collection.Parent;
                    oParentItem = oParent as UIHierarchyItem;
                    if (oParentItem != null)
                    {
                        oWebProject = oParentItem.Object;

                        // For a project, Object is a Project
                        oProject = oWebProject as Project;
                        if (oProject != null)
                        {
                            if (ProjectAdapter.GetUniqueName(oProject) == sName1)
                            {
                                if (oReferencesItem.Name == "References")
                                {
                                    bItemFound = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // Ignore
                if (FileUtilities.IsFatalException(oException))
                {
                    throw;
                }
            }


            return bItemFound;
        }

        /// <summary>
        /// Matches a ProjectItem when its containing project's unique name equals sName1, ignoring
        /// case, and the adapter's Description equals sName2 exactly; the adapter is disposed after
        /// the comparison.
        /// </summary>
        private bool IsFile(object oItem, string sName1, string sName2)
        {
            bool bItemFound = false;

            ProjectItem oProjectItem = null;
            Project oProject = null;
            ProjectItemAdapter oDteProjectItem = null;

            // Look for the .cs or .vb file
            oProjectItem = oItem as ProjectItem;
            if (oProjectItem != null)
            {
                oProject = ProjectItemAdapter.GetContainingProject(oProjectItem);        // Also find projects contained in folders
                if (oProject != null)
                {
                    // We consider a project name equal too Assembly name
                    if (string.Compare(ProjectAdapter.GetUniqueName(oProject), sName1, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Check the file now
                        oDteProjectItem = new ProjectItemAdapter(_oWrapper, oProjectItem, null, null, null);
                        using (oDteProjectItem)
                        {
                            if (oDteProjectItem.Description == sName2)
                            {
                                bItemFound = true;
                            }
                        }
                    }
                }
            }

            return bItemFound;
        }

        private static bool IsReference(object oItem, string sName1, string sName2)
        {
            bool bItemFound = false;

            VSLangProj80.Reference3 oReference3 = null;    // E.g. for references of VS 2010 projects

            // Project references are recognised through Reference3, with the reference name
            // compared ignoring case and the project's unique name compared exactly. Any other
            // object goes to the web site test.
            oReference3 = oItem as VSLangProj80.Reference3;
            if (oReference3 != null)
            {
                if (string.Compare(oReference3.Name, sName2, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (ProjectAdapter.GetUniqueName(oReference3.ContainingProject) == sName1)
                    {
                        bItemFound = true;
                    }
                }
            }
            else
            {
                // Try VsWebSite.AssemblyReference
                try
                {
                    // A FileNotFoundException from this call is ignored, leaving the result false.
                    bItemFound = IsReferenceInWebSite(oItem, sName1, sName2);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // Ignore
                }
            }


            return bItemFound;
        }


        private static bool IsReferenceInWebSite(object oItem, string sName1, string sName2)
        {
            bool bItemFound = false;

            VsWebSite.AssemblyReference oReference = null;

            // Applies the same rule as the Reference3 case, to web site assembly references.
            oReference = oItem as VsWebSite.AssemblyReference;
            if (oReference != null)
            {
                if (string.Compare(oReference.Name, sName2, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (ProjectAdapter.GetUniqueName(oReference.ContainingProject) == sName1)
                    {
                        bItemFound = true;
                    } 
                }
            }

            return bItemFound;
        }
        
        /// <summary>
        /// Collapses all visible item in the Solution Explorer
        /// </summary>
        private void RefreshSolutionExplorerWindow()
        {
            UIHierarchyItems oRootItems = null;

            if (_oSolutionExplorerWindow != null)
            {
                oRootItems = _oSolutionExplorerWindow.UIHierarchyItems;
            
                if (oRootItems != null)
                {
                    if (oRootItems != null)
                    {
                        // Pass 1
                        CollapseDescendants(_oSolutionExplorerWindow, oRootItems, 1);

                        // After the collapse pass, the first root node is selected, but only when
                        // the root has items. The index is 1 because DTE collections start at 1.
                        if (oRootItems.Count > 0)
                        {
                            oRootItems.Item(1).Select(vsUISelectionType.vsUISelectionTypeSelect);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collapses all visible item in the Solution Explorer (subroutine)
        /// </summary>
        private void CollapseDescendants(UIHierarchy uiHierarchy, UIHierarchyItems items, int depth)
        {
            // Children are processed before their own collection, so collapsing happens bottom-up.
            // Collections at depth 1 and 2 are expanded and deeper ones collapsed: the root
            // collection holding the solution node is depth 1, the solution's children are depth 2
            // and stay visible, and the children of those nodes are depth 3 and get collapsed.
            UIHierarchyItems oSubitems = null;

            if (items != null)
            {
                // Empty collections, and collections whose count cannot be read, are left as they
                // are.
                if (GetCount(items) > 0)
                {
                    // Recursively process sub-nodes
                    foreach (UIHierarchyItem oItem in items)
                    {
                        try
                        {
                            // A non-fatal failure to read an item's child collection is ignored.
                            oSubitems = oItem.UIHierarchyItems;
                        }
                        catch (Exception oException)
                        {
                            // Ignore
                            if (FileUtilities.IsFatalException(oException))
                            {
                                throw;
                            }
                        }
                        CollapseDescendants(uiHierarchy, oSubitems, depth + 1);
                    }

                    // Collapse the item itself, excepted for the n first levels
                    if (depth >= 3)
                    {
                        CollapseItem(items, uiHierarchy);
                    }
                    else
                    {
                        items.Expanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Get the count of items in the UIHierarchyItems collection
        /// </summary>
        /// <param name="items">UIHierarchyItems collection</param>
        /// <returns>The count if it has been gotten, 0 otherwise</returns>
        private int GetCount(UIHierarchyItems items)
        {
            // An AccessViolationException gives 0 silently, and any other exception is reported to
            // the host and also gives 0, so the caller treats the collection as empty.
            int count = 0;

            try
            {
                count = items.Count;
            }
            catch (AccessViolationException)
            {
            }
            catch (Exception oException)
            {
                _oWrapper.HandleException(oException, string.Empty);
            }

            return count;
        }

        /// <summary>
        /// Tried to collapse a given node.
        /// </summary>
        private void CollapseItem(UIHierarchyItems items, UIHierarchy uiHierarchy)
        {
            UIHierarchyItem oParentItem = null;
            ProjectItem oProjectItem = null;
            ProjectItemAdapter oDteProjectItem = null;

            // If setting Expanded to false does not take effect, and the parent node is a project
            // item whose adapter has a sub-project model, CollapseProjectItem is used instead.
            items.Expanded = false;

            // Re-collapse files if they have been expanded
            if (items.Expanded)
            {
                if (items.Parent is UIHierarchyItem)
                {
                    oParentItem = (UIHierarchyItem)items.Parent;
                    if (oParentItem.Object is ProjectItem)
                    {
                        oProjectItem = (ProjectItem)oParentItem.Object;
                        oDteProjectItem = new ProjectItemAdapter(_oWrapper, oProjectItem, null, null, null);
                        using (oDteProjectItem)
                        {
                            if (oDteProjectItem.SubProjectModel != null)
                            {
                                CollapseProjectItem(oParentItem, uiHierarchy);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///  Try to collapse a given node. It works only for some item (project and references item)
        /// </summary>
        private static void CollapseProjectItem(UIHierarchyItem items, UIHierarchy uiHierarchy)
        {
            // The node is selected and given the caret so that DoDefaultAction on the hierarchy
            // acts on it; nothing happens when either argument is null.
            if (items != null)
            {
                if (uiHierarchy != null)
                {
                    items.Select(vsUISelectionType.vsUISelectionTypeSelect);
                    items.Select(vsUISelectionType.vsUISelectionTypeSetCaret);
                    uiHierarchy.DoDefaultAction();
                }
            }
        }

        /// <summary>
        /// Finds the handle of the tree view of the Solution Explorer window with the given caption.
        /// </summary>
        private IntPtr GetSolutionExplorerWindowHandle(string captionSe)
        {
            // The main window's descendants are searched first. A top-level window with the same
            // caption is searched only if nothing matched there, and IntPtr.Zero is returned when
            // neither search finds the tree view.
            IntPtr hwnd;
            var myClass = new WindowFinder(captionSe);

            // If we can't find SE handle in the main window, try the top-level window with that caption
            ConnectionStringBuilder.EnumChildWindows(_oWrapper.MainWindowHandle, new ConnectionStringBuilder.EnumChildProc(myClass.MatchWindow));
            if (myClass.Handle == IntPtr.Zero)
            {
                hwnd = ConnectionStringBuilder.FindWindow(IntPtr.Zero, captionSe);
                if (hwnd != IntPtr.Zero)
                {
                    ConnectionStringBuilder.EnumChildWindows(hwnd, new ConnectionStringBuilder.EnumChildProc(myClass.MatchWindow));
                }
            }

            return myClass.Handle;
        }

        #endregion
        
        #region Inner classes

        /// <summary>
        /// Holds the caption to match and the tree-view handle stored by MatchWindow during
        /// enumeration.
        /// </summary>
        private class WindowFinder
        {
            private readonly string _caption;
            private IntPtr _hwndSolutionExplorer = IntPtr.Zero;

            internal WindowFinder(string captionSe)
            {
                _caption = captionSe;
            }

            internal int MatchWindow(IntPtr hwnd, IntPtr lParam)
            {
                string sClassName = null;
                IntPtr hwnd1;
                IntPtr hwnd2;
                string sClassName1 = null;
                string sClassName2 = null;
                string sCaption2 = null;
                int iResult;
                
                // Returns 1 for every non-matching window and 0 once a match is stored; as an
                // EnumChildWindows callback, the 0 ends the enumeration.
                iResult = 1;
                // A match needs a three-level chain: a SysTreeView32 window whose parent is a
                // VsUIHierarchyBaseWin, whose parent in turn is a GenericPane captioned exactly
                // like the pane.
                sClassName = ConnectionStringBuilder.GetClassName(hwnd);
                
                // Check for SE window class
                if (sClassName == "SysTreeView32")
                {
                    // Check for SE window parent class
                    hwnd1 = ConnectionStringBuilder.GetParentWindow(hwnd);
                    if (hwnd1 != IntPtr.Zero)
                    {
                        sClassName1 = ConnectionStringBuilder.GetClassName(hwnd1);
                        if (sClassName1 == "VsUIHierarchyBaseWin")
                        {
                            hwnd2 = ConnectionStringBuilder.GetParentWindow(hwnd1);
                            if (hwnd2 != IntPtr.Zero)
                            {
                                sClassName2 = ConnectionStringBuilder.GetClassName(hwnd2);
                                if (sClassName2 == "GenericPane")
                                {
                                    // Check caption
                                    sCaption2 = ConnectionStringBuilder.GetWindowCaption(hwnd2);
                                    if (sCaption2 == _caption)
                                    {
                                        _hwndSolutionExplorer = hwnd;

                                        iResult = 0;
                                    }
                                }
                            }
                        }
                    }
                }

                return iResult;
            }

            internal IntPtr Handle
            {
                get { return _hwndSolutionExplorer; }
            }
        }

        #endregion
    }
}
