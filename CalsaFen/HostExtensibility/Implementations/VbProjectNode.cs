/*
 * Wraps one VB or VBA extensibility project, held through an owned ComHandle<VBProject>, as a
 * project node that reports names, references and build settings, and that lists, finds, adds,
 * exports and imports the project's components. Component access always starts at GetComponents,
 * which returns null for a locked project. Each component's type is mapped by MapComponentType to
 * a ComponentKind and grouped under a folder item that GetComponentFolder creates once per kind
 * and caches in a field. CollectProjectItems and FindProjectItem then walk those folders and their
 * children recursively. ExportAndReimport backs up the project file, then runs ExportComponents
 * followed by ImportComponentFiles through a temporary folder. Every COM handle taken from the
 * project is released in a finally block, and Dispose releases the project handle and the cached
 * folder items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using OperatingSystemDependencies.Interfaces;
using CalsaFen.HostExtensibility.Abstractions;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    [DebuggerDisplay("Name = {Name}")]
    internal partial class VbProjectNode : IProjectComponent, HostSession, IDisposable
    {
        /// <summary>
        /// Created on the first read of ChildProjects, so that property never returns null.
        /// </summary>
        private List<IProjectComponent> _projectRefCollection;
        /// <summary>
        /// Created on the first read of ChildItems, so callers can add to the returned list
        /// straight away.
        /// </summary>
        private List<ElementContainer> _childItemCollection;
        /// <summary>
        /// File system access used for the temporary export folder, read-only checks, copying the
        /// project file and deleting imported files.
        /// </summary>
        private readonly IOperatingSystem mOs;
        /// <summary>
        /// Supplies the COM helper, localized folder captions, exception handling and the begin and
        /// end file-operation notifications used throughout this class.
        /// </summary>
        private HostContext mClient;
        /// <summary>
        /// Starts as None but the constructor sets it to Project; FeatureMatches treats None as
        /// matching only the All filter.
        /// </summary>
        private readonly HostFeature mScope = HostFeature.None;
        /// <summary>
        /// Readonly and initialized to null; ParentProject exposes it.
        /// </summary>
        private readonly IProjectComponent mParentProject = null;
        /// <summary>
        /// Owned handle to the project; Dispose releases it and clears both this field and
        /// mProject.
        /// </summary>
        private ComHandle<VBProject> mProjectWrapper;
        /// <summary>
        /// The handle's Target, cached at construction so members can call the project directly
        /// without going back through the wrapper.
        /// </summary>
        private VBProject mProject;
        /// <summary>
        /// Each of these folder fields is created lazily by GetComponentFolder for one
        /// ComponentKind and then reused, so the same instance comes back on later calls; Dispose
        /// disposes whichever ones exist.
        /// </summary>
        private VbComponentItem mFormsFolder;
        private VbComponentItem mClassModulesFolder;
        private VbComponentItem mModulesFolder;
        private VbComponentItem mUserControlsFolder;
        private VbComponentItem mDesignersFolder;
        private VbComponentItem mUserDocumentsFolder;
        private VbComponentItem mPropertyPagesFolder;
        private VbComponentItem mVbaDocumentsFolder;

        public List<IProjectComponent> ChildProjects
        {
            get
            {
                if (_projectRefCollection == null)
                {
                    _projectRefCollection = new List<IProjectComponent>();
                }
                return _projectRefCollection;
            }
        }

        public List<ElementContainer> ChildItems
        {
            get
            {
                if (_childItemCollection == null)
                {
                    _childItemCollection = new List<ElementContainer>();
                }
                return _childItemCollection;
            }
        }

        public HostFeature Scope
        {
            get { return mScope; }
        }

        public string Product
        {
            get
            {
                // GetExtenderProperty has no case for "Product", so it returns null here and that
                // null is passed to CaptionFormatter.ToText; any non-fatal exception gives "".
                string result = GetFileInfoProperty("Product");
                return result;
            }
        }

        public string AssemblyVersion
        {
            get
            {
                // Same path as Product: the name is not one of the five handled by
                // GetExtenderProperty, so ToText receives null.
                string result = GetFileInfoProperty("AssemblyVersion");
                return result;
            }
        }

        public string AssemblyFileVersion
        {
            get
            {
                string result = GetFileInfoProperty("AssemblyFileVersion");
                return result;
            }
        }

        public string DisplayName
        {
            get
            {
                // Prefers the full project file path and falls back to Name when there is no file,
                // for example "Project: C:\p\App.vbp" for a saved project and "Project: App" for
                // one that was never saved.
                string result = null;
                string uiElementName = null;
                uiElementName = GetName(NameKind.FullPath);
                if (!string.IsNullOrEmpty(uiElementName))
                {
                    result = uiElementName;
                }
                else
                {
                    result = Name;
                }

                return "Project: " + result;
            }
        }

        public string GetName(NameKind nameKind)
        {
            // Starts as "" so that a project without a file name, or one whose FileName throws,
            // yields an empty string rather than null.
            var result = "";
            string projectPath = GetProjectFileName();
            if (!string.IsNullOrEmpty(projectPath))
            {
                // Only FileName strips the directory; every other NameKind returns the full path
                // unchanged.
                if (nameKind == NameKind.FileName)
                {
                    result = PathHelper.GetFileName(projectPath);
                }
                else
                {
                    result = projectPath;
                }
            }
            return result;
        }

        internal IProjectComponent ParentProject
        {
            get { return mParentProject; }
        }

        public int CountItems(CountMode countMode)
        {
            // Computes an indent depth by walking up the Parent chain. A non-folder parent always
            // adds one level, and a folder parent adds one only with IncludeSelf. Because Parent
            // returns null for this class, the result here is 0.
            var result = 0;
            IProjectComponent parentProject = null;
            int uiDisplayIndentLevel = 0;

            parentProject = Parent;
            if (parentProject != null)
            {
                if (!parentProject.IsFolder)
                {
                    uiDisplayIndentLevel = 1;
                }
                else
                {
                    if (countMode == CountMode.IncludeSelf)
                    {
                        uiDisplayIndentLevel = 1;
                    }
                }

                // Recursion ends at the first node whose Parent is null.
                result = uiDisplayIndentLevel + parentProject.CountItems(countMode);
            }
            return result;
        }

        public List<IProjectComponent> FindReferencingProjects(HostFeature filterProject)
        {
            // A project is listed when any one of its references points back at this project; the
            // first matching reference ends the inner loop.
            var result = new List<IProjectComponent>();
            List<IProjectComponent> projects = null;
            IProjectComponent matchingProject = null;
            bool isMatch = false;
            List<IProjectReference> projArrayList = null;
            string defaultProjectName = null;

            try
            {
                // Holds only the file-name part of the build output, for example "App.dll" from
                // "C:\out\App.dll", so library references are matched without regard to their
                // directory.
                defaultProjectName = BuildFileNameAbsolute;

                // CollectProjects applies the filter, so only projects whose kind matches
                // filterProject are scanned.
                projects = mClient.FolderHost.CollectProjects(filterProject);
                if (projects != null)
                {
                    // Each element is cast to VbProjectNode; an element of another type throws
                    // InvalidCastException, which the catch below absorbs, and the projects
                    // matched so far are returned.
                    foreach (VbProjectNode pw in projects)
                    {
                        projArrayList = pw.References;
                        if (projArrayList != null)
                        {
                            isMatch = false;
                            foreach (IProjectReference item in projArrayList)
                            {
                                // A library reference matches when its file name equals this
                                // project's build file name, compared ordinally and ignoring case;
                                // an empty build file name never matches.
                                if (item.IsNotProject)
                                {
                                    if (!string.IsNullOrEmpty(defaultProjectName))
                                    {
                                        if (string.Compare(item.GetLibraryPath(NameKind.FileName), defaultProjectName, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            isMatch = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // A project reference matches by Identity, which for this
                                    // class is Name, so two projects that share a name and a file
                                    // name are treated as the same project.
                                    matchingProject = item.ReferencedFile;
                                    if (matchingProject != null)
                                    {
                                        if (matchingProject.Identity == Identity)
                                        {
                                            isMatch = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // isMatch is reset for each project, so one project's match cannot
                            // carry over to the next.
                            if (isMatch)
                            {
                                result.Add(pw);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Non-fatal errors are swallowed and whatever was collected up to that point is
                // returned.
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
            }
            return result;
        }

        public List<CodeElementInfo> ModuleItems
        {
            get
            {
                // Gathers the code elements of every item that CollectProjectItems returns in
                // Modules mode, across all features.
                var result = new List<CodeElementInfo>();
                List<ElementContainer> folderItemList;
                List<CodeElementInfo> childCollection = null;

                try
                {
                    folderItemList = new List<ElementContainer>();
                    // HostFeature.All always passes FeatureMatches, so only a locked project or
                    // one with no components leaves this list empty.
                    CollectProjectItems(folderItemList, HostFeature.All, CollectMode.Modules, ItemFilter.None, "");

                    // Items are cast to VbComponentItem and their code elements to
                    // VbCodeModuleItem; a cast failure lands in the catch below.
                    foreach (VbComponentItem folderItem in folderItemList)
                    {
                        childCollection = folderItem.CodeElements;
                        if (childCollection != null)
                        {
                            if (childCollection.Count > 0)
                            {
                                foreach (VbCodeModuleItem pt in childCollection)
                                {
                                    CodeElementKind elementKind = pt.Kind;
                                    // Code elements marked Deleted are left out, so the result
                                    // reflects only the live code.
                                    if (elementKind == CodeElementKind.Deleted)
                                    {
                                        continue;
                                    }

                                    result.Add(pt);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        public IProjectReference FindReferenceByName(string referenceName)
        {
            IProjectReference result = null;

            // References returns null when there are none, so an empty list stands in. The
            // comparison uses ==, which is ordinal and case-sensitive, and the first match wins.
            foreach (IProjectReference rfi in References ?? new List<IProjectReference>())
            {
                if (rfi.Name == referenceName)
                {
                    result = rfi;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the item with the specified name, or null if no matching item is found.
        /// </summary>
        public ElementContainer FindProjectItem(string fileName, ComponentLoadMode loadMode)
        {
            // An empty or null name returns null without touching the project's components.
            ElementContainer result = null;
            if (!string.IsNullOrEmpty(fileName))
            {
                // Components mode still goes through GetComponentFolders, which returns null for a
                // locked project or one with no components.
                List<ElementContainer> folders = GetComponentFolders(ComponentFolderKind.Components);
                if (folders != null)
                {
                    // The search is depth-first through the folders and their children, and it
                    // matches by the given loadMode, ignoring case.
                    result = FindItem(folders, fileName, loadMode);
                }
            }
            return result;
        }

        public void CollectProjectItems(List<ElementContainer> listOfChildrenProjectItemsToProcess, HostFeature filterProjItem, CollectMode collectMode, ItemFilter itemFilter, string filter)
        {
            // The caller's list is cleared before collecting, so its old contents are replaced and
            // not added to.
            if (listOfChildrenProjectItemsToProcess == null) throw new ArgumentNullException("listOfChildrenProjectItemsToProcess");

            listOfChildrenProjectItemsToProcess.Clear();
            // When this project's scope does not pass the filter, the list is left empty.
            if (ScopeMatches(filterProjItem))
            {
                List<ElementContainer> folders = GetComponentFolders(ComponentFolderKind.Folders);
                if (folders != null)
                {
                    if (folders.Count > 0)
                    {
                        CollectItems(listOfChildrenProjectItemsToProcess, folders, collectMode, itemFilter, filter);
                    }
                }
            }
        }

        public string BuildFileName
        {
            get
            {
                // Joins the directory part of the project's BuildFileName with its file-name part.
                // For "C:\out\App.exe" this gives "C:\out" plus "App.exe", back to
                // "C:\out\App.exe". When the directory part is empty, for example for a bare
                // "App.exe", relPath stays null.
                string relPath = null;
                string fileName = null;
                string folder = null;

                fileName = BuildFileNameAbsolute;
                folder = BuildFileNameRelative;
                if (string.IsNullOrEmpty(folder))
                {
                }
                else
                {
                    relPath = PathHelper.Combine(folder, fileName);
                }
                return relPath;
            }
            // Writes through SetBuildFileName, which discards any error raised by the project.
            set => SetBuildFileName(value);
        }

        private static ItemCategory GetItemCategory(VbComponentItem item, string customRegEx)
        {
            // Null and hidden items are Skip. Items with a component, and group items, are
            // Primary, which CollectItems descends into. Everything else is Secondary and can be
            // added to the result.
            ItemCategory result = ItemCategory.Skip;
            string fileNameOnly = null;

            if (item != null)
            {
                if (item.IsHidden)
                {
                    result = ItemCategory.Skip;
                }
                else if (item.Component != null)
                {
                    result = ItemCategory.Primary;
                }
                else if (item.IsGroup)
                {
                    result = ItemCategory.Primary;
                }
                else
                {
                    result = ItemCategory.Secondary;

                    // The regex filter applies only to Secondary items. It tests the full path, or
                    // the name when there is no path, and the match is unanchored, so a pattern
                    // such as "Mod" also accepts "C:\p\MyModule.bas".
                    if (!string.IsNullOrEmpty(customRegEx))
                    {
                        fileNameOnly = item.GetName(NameKind.FullPath);
                        if (string.IsNullOrEmpty(fileNameOnly))
                        {
                            fileNameOnly = item.Name;
                        }
                        // An item with neither a path nor a name keeps its Secondary category even
                        // when a filter is set.
                        if (!string.IsNullOrEmpty(fileNameOnly))
                        {
                            if (!Regex.IsMatch(fileNameOnly, customRegEx))
                            {
                                result = ItemCategory.Skip;
                            }
                        }
                    }
                }
            }

            return result;
        }

        private void CollectItems(List<ElementContainer> collectedItems, List<ElementContainer> files, CollectMode collectMode, ItemFilter itemFilter, string filter)
        {
            if (files != null)
            {
                if (files.Count > 0)
                {
                    // Sorts each level into two SortedLists keyed by GetSortKey. All Primary items
                    // are handled first and then all Secondary items, each set in key order under
                    // the default string comparer, recursing into children as it goes. Results are
                    // therefore grouped per level, not interleaved.
                    string comparisonKey;
                    List<ElementContainer> folderItemList;

                    SortedList<string, ElementContainer> primaryItems = new SortedList<string, ElementContainer>();
                    SortedList<string, ElementContainer> secondaryItems = new SortedList<string, ElementContainer>();

                    foreach (VbComponentItem file1 in files)
                    {
                        ItemCategory result = GetItemCategory(file1, filter);

                        switch (result)
                        {
                            case ItemCategory.Skip:
                                break;
                            case ItemCategory.Primary:

                                comparisonKey = GetSortKey(file1);
                                // SortedList.Add throws on a duplicate key, so an item whose name
                                // and path repeat one already seen is dropped; this continue
                                // resumes the foreach, not the switch.
                                if (primaryItems.ContainsKey(comparisonKey))
                                {
                                    continue;
                                }

                                primaryItems.Add(comparisonKey, file1);
                                break;
                            case ItemCategory.Secondary:

                                comparisonKey = GetSortKey(file1);
                                if (secondaryItems.ContainsKey(comparisonKey))
                                {
                                    continue;
                                }

                                secondaryItems.Add(comparisonKey, file1);
                                break;
                        }
                    }

                    foreach (VbComponentItem file2 in primaryItems.Values)
                    {
                        // A Primary item is added itself only when IncludeGroups is set and it is
                        // a group; Primary items that carry a component are only descended into.
                        if ((collectMode & CollectMode.IncludeGroups) != 0)
                        {
                            if (file2.IsGroup)
                            {
                                collectedItems.Add(file2);
                            }
                        }

                        // GetChildren can return null, which CollectItems accepts and ignores.
                        folderItemList = file2.GetChildren(ChildrenMode.All);
                        CollectItems(collectedItems, folderItemList, collectMode, itemFilter, filter);
                    }

                    foreach (VbComponentItem file3 in secondaryItems.Values)
                    {
                        // MatchesFilter decides, from the collect mode and the item filter,
                        // whether a Secondary item is added; its children are searched either way.
                        if (file3.MatchesFilter(collectMode, itemFilter))
                        {
                            collectedItems.Add(file3);
                        }
                        folderItemList = file3.GetChildren(ChildrenMode.All);
                        CollectItems(collectedItems, folderItemList, collectMode, itemFilter, filter);
                    }
                }
            }
        }

        private static bool MatchesItem(ElementContainer item, string value, ComponentLoadMode loadMode)
        {
            // Picks the value to compare by loadMode and compares it ordinally, ignoring case. A
            // mode without a case leaves val null, which matches only a null value.
            bool result = false;
            string val = null;

            if (item != null)
            {
                switch (loadMode)
                {
                    case ComponentLoadMode.ByName:
                        // ByName casts the item to HostSession; an item that does not implement it
                        // throws InvalidCastException.
                        val = ((HostSession)item).Name;
                        break;
                    case ComponentLoadMode.ByIdentity:
                        val = item.Identity;
                        break;
                    case ComponentLoadMode.ByFullPath:
                        val = item.GetName(NameKind.FullPath);
                        break;
                    case ComponentLoadMode.ByFileName:
                        val = item.GetName(NameKind.FileName);
                        break;
                }

                if (string.Compare(val, value, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = true;
                }
            }
            return result;
        }

        private ElementContainer FindItem(List<ElementContainer> items, string value, ComponentLoadMode loadMode)
        {
            // Preorder depth-first search. A candidate is tested before its children, a matching
            // candidate is not descended into, and the first hit at any depth stops every
            // enclosing loop.
            List<ElementContainer> childCollection = null;
            ElementContainer item = null;

            if (items != null)
            {
                foreach (ElementContainer candidate in items)
                {
                    if (MatchesItem(candidate, value, loadMode))
                    {
                        item = candidate;
                    }
                    else
                    {
                        childCollection = candidate.GetChildren(ChildrenMode.All);
                        if (childCollection != null)
                        {
                            // The result of the child search is assigned to item, so a miss in one
                            // subtree leaves item null and the loop moves on to the next sibling.
                            item = FindItem(childCollection, value, loadMode);
                        }
                    }
                    if (item != null)
                    {
                        break;
                    }
                }
            }

            return item;
        }

        private string GetFileInfoProperty(string propertyName)
        {
            // Any non-fatal failure while reading or formatting the property gives "" instead of
            // an exception.
            string result = "";
            object data = null;

            try
            {
                data = GetExtenderProperty(propertyName);
                result = CaptionFormatter.ToText(data);
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
            }

            return result;
        }

        private static string GetSortKey(VbComponentItem item)
        {
            string result = "";
            if (item != null)
            {
                // Name and full path joined by an underscore, for example
                // "Module1_C:\p\Module1.bas"; two items agree on this key only when both values
                // match, and CollectItems keeps just the first of them.
                result = item.Name + "_" + item.GetName(NameKind.FullPath);
            }
            return result;
        }

        private static bool FeatureMatches(HostFeature scope, HostFeature filterProjItem)
        {
            // The All filter accepts every scope. A None scope is rejected by any other filter.
            // Otherwise the flags must overlap: scope Project with filter Project|X gives true,
            // and filter None with scope Project gives (None & Project) == 0, which is false.
            bool result = false;

            if (filterProjItem == HostFeature.All)
            {
                result = true;
            }
            else if (scope == HostFeature.None)
            {
                result = false;
            }
            else if ((filterProjItem & scope) != 0)
            {
                result = true;
            }

            return result;
        }

        public VbProjectNode(IOperatingSystem aib, HostContext aic, ComHandle<VBProject> aid)
        {
            // Takes ownership of aid, which Dispose releases later. Reading aid.Target means a
            // null aid throws here.
            mOs = aib;
            mClient = aic;
            mProjectWrapper = aid;
            mProject = aid.Target;
            // Setting the scope to Project is what lets ScopeMatches accept filters that include
            // the Project flag.
            mScope = HostFeature.Project;
        }

        public void Refresh()
        {
        }

        public void ImportFiles(List<string> files)
        {
            // Keep leaves the source files on disk after importing them.
            ImportComponentFiles(files, ImportAction.Keep);
        }

        public void ExportToFolder(string folder)
        {
            // Exports every component kind and keeps each one in the project; the list of written
            // paths is discarded.
            List<string> exportedFilesAbsolutePath;

            ExportComponents(folder, ExportScope.All, ExportAction.Keep, out exportedFilesAbsolutePath);
        }

        /// <summary>
        /// Exports the forms, class modules and standard modules to a temporary folder, removes them
        /// from the project and imports them again. The project file is backed up first.
        /// </summary>
        public void ExportAndReimport()
        {
            // The whole operation runs only when CanModifyProject allows it; otherwise the method
            // returns without touching files or the project.
            string exportFolder = "";
            List<string> exportedFilesAbsolutePath = null;
            string vbpAbsolutePath;
            string vbpDestinationAbsolutePath;
            string tempPath;
            bool canModify = mClient.CanModifyProject();

            if (canModify)
            {
                try
                {
                    // The host is told that a file operation is starting before anything is
                    // exported, and EndFileOperation in the finally block closes it even when a
                    // step throws.
                    mClient.FileOperationNotification();

                    tempPath = mOs.FileSystem.TempPath;
                    exportFolder = PathHelper.Combine(tempPath, "CalsaFenClean");

                    // A folder left over from an earlier run is removed first, so ExportComponents
                    // writes into an empty folder and meets no existing read-only file.
                    if (VbFileHelper.FolderExists(mOs.FileSystem, exportFolder))
                    {
                        VbFileHelper.DeleteFolder(mOs.FileSystem, exportFolder);
                    }
                    VbFileHelper.CreateFolder(mOs.FileSystem, exportFolder);

                    vbpAbsolutePath = GetProjectFileName();
                    // The backup sits next to the project file with an extra suffix, and CopyFile
                    // is asked to overwrite, so each run replaces the previous backup.
                    vbpDestinationAbsolutePath = vbpAbsolutePath + ".CalsaFenCleanBackup";

                    VbFileHelper.CopyFile(mOs.FileSystem, vbpAbsolutePath, vbpDestinationAbsolutePath, true);

                    // Removable scope exports only forms, class modules and standard modules, and
                    // Remove2 takes each one out of the project right after it is written.
                    ExportComponents(exportFolder, ExportScope.Removable, ExportAction.Remove2, out exportedFilesAbsolutePath);
                    // Importing only starts after every export and removal has finished. Each file
                    // is deleted once imported, and for a form its .frx is deleted as well.
                    ImportComponentFiles(exportedFilesAbsolutePath, ImportAction.DeleteAfterImport);

                    mClient.FileOperationNotification();
                }
                finally
                {
                    mClient.EndFileOperation();

                    // The temporary folder is deleted even when export or import failed, so a
                    // failed run leaves only the project-file backup behind.
                    if (!string.IsNullOrEmpty(exportFolder))
                    {
                        if (VbFileHelper.FolderExists(mOs.FileSystem, exportFolder))
                        {
                            if (!canModify)
                            {
                            }
                            else
                            {
                                VbFileHelper.DeleteFolder(mOs.FileSystem, exportFolder);
                            }
                        }
                    }
                }
            }
        }

        public List<string> GetPendingFiles()
        {
            return new List<string>();
        }

        internal static ComponentKind MapComponentType(vbext_ComponentType componentType)
        {
            // Component types without a case map to None, which GetComponentFolders skips and
            // which ShouldExport accepts only under the All scope. For example,
            // vbext_ct_ActiveXDesigner maps to Designer and vbext_ct_Document maps to VbaDocument.
            ComponentKind result = ComponentKind.None;

            switch (componentType)
            {
                case vbext_ComponentType.vbext_ct_ActiveXDesigner:
                    result = ComponentKind.Designer;
                    break;
                case vbext_ComponentType.vbext_ct_ClassModule:
                    result = ComponentKind.ClassModule;
                    break;
                case vbext_ComponentType.vbext_ct_MSForm:
                    result = ComponentKind.Form;
                    break;
                case vbext_ComponentType.vbext_ct_StdModule:
                    result = ComponentKind.StandardModule;
                    break;
                case vbext_ComponentType.vbext_ct_Document:
                    result = ComponentKind.VbaDocument;
                    break;
            }
            return result;
        }

        internal VbComponentItem GetComponentFolder(ComponentKind componentKind)
        {
            // Creates at most one folder item per kind, captioned with the localized string for
            // that kind, and returns the same instance on every later call. GetComponentFolders
            // relies on this in its Contains check. A kind without a case, such as None, returns
            // null.
            VbComponentItem result = null;
            string descriptorKey;

            switch (componentKind)
            {
                case ComponentKind.Form:
                    if (mFormsFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileForms");
                        mFormsFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mFormsFolder;
                    break;
                case ComponentKind.ClassModule:
                    if (mClassModulesFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileClassModules");
                        mClassModulesFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mClassModulesFolder;
                    break;
                case ComponentKind.StandardModule:
                    if (mModulesFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileModules");
                        mModulesFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mModulesFolder;
                    break;
                case ComponentKind.Designer:
                    if (mDesignersFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileDesigners");
                        mDesignersFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mDesignersFolder;
                    break;
                case ComponentKind.UserDocument:
                    if (mUserDocumentsFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileUserDocuments");
                        mUserDocumentsFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mUserDocumentsFolder;
                    break;
                case ComponentKind.PropertyPage:
                    if (mPropertyPagesFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFilePropertyPages");
                        mPropertyPagesFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mPropertyPagesFolder;
                    break;
                case ComponentKind.UserControl:
                    if (mUserControlsFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileUserControls");
                        mUserControlsFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mUserControlsFolder;
                    break;
                case ComponentKind.VbaDocument:
                    if (mVbaDocumentsFolder == null)
                    {
                        descriptorKey = mClient.GetString("TextFileVbaDocuments");
                        mVbaDocumentsFolder = new VbComponentItem(mOs, mClient, descriptorKey, componentKind, this);
                    }
                    result = mVbaDocumentsFolder;
                    break;
            }

            return result;
        }

        public string ProjectName
        {
            get
            {
                // Returns the bare project name without the file-name suffix that Name adds; a
                // non-fatal error gives null.
                string returnValue = null;
                try
                {
                    returnValue = mProject.Name;
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                }
                return returnValue;
            }
        }

        public void AddReferenceProject(IProjectComponent project)
        {
            // A null project is ignored. Otherwise the reference is added from the other project's
            // full file path, and any COM error from AddFromFile reaches the caller.
            if (project != null)
            {
                string path = project.GetName(NameKind.FullPath);
                mProject.References.AddFromFile(path);
            }
        }

        public void DetachFile(string filePath)
        {
        }

        public void AddReferenceFile(string filePath)
        {
            // The path goes straight to the COM References collection; its errors are not caught
            // here.
            mProject.References.AddFromFile(filePath);
        }

        public void AttachFile(string filePath)
        {
        }

        public void OnFileChanged(string filePath)
        {
        }

        public void RemoveProjectReferences()
        {
            // Removes only the references whose type is project and keeps library references. A
            // null handle means there is nothing to do.
            ComHandle<VBClassicExtensibility.References> referencesWrapper = mClient.ComHelper.GetReferences(mProject);
            if (referencesWrapper != null)
            {
                VBClassicExtensibility.References referenceCollection = referencesWrapper.Target;
                try
                {
                    ComHandle<VBClassicExtensibility.Reference> referenceWrapper;
                    VBClassicExtensibility.Reference rfi;
                    int refCount = referenceCollection.Count;
                    // Walks from Count down to 1 because the COM collection is 1-based and a
                    // removal shifts the later indices down. With three references, removing index
                    // 3 leaves indices 1 and 2 still valid for the next steps.
                    for (int refIdx = refCount; refIdx >= 1; refIdx--)
                    {
                        referenceWrapper = mClient.ComHelper.GetReferenceByIndex(referenceCollection, refIdx);
                        if (referenceWrapper != null)
                        {
                            rfi = referenceWrapper.Target;
                            try
                            {
                                if (rfi.Type == vbext_RefKind.vbext_rk_Project)
                                {
                                    referenceCollection.Remove(rfi);
                                }
                            }
                            finally
                            {
                                // Each reference handle is released even if reading Type or
                                // calling Remove throws, and the exception then continues outward
                                // after the collection handle is released too.
                                referenceWrapper.Release();
                                referenceWrapper = null;
                                rfi = null;
                            }
                        }
                    }
                }
                finally
                {
                    referencesWrapper.Release();
                    referencesWrapper = null;
                    referenceCollection = null;
                }
            }
        }

        public void ResetOutput(string outputPath)
        {
        }

        public HostSession FindChildProject(string projFilePath)
        {
            return null;
        }

        public IDocumentItem Document => null;
        public List<string> Dependencies => null;
        public List<string> ExportedFiles => null;
        public ElementContainer ProjectItem => null;
        public List<IDocumentItem> Documents => null;

        /// <summary>
        /// Returns the names of the references of this project.
        /// </summary>
        public List<string> ReferenceNames
        {
            get
            {
                // Empty when the project has no references, because References returns null in
                // that case and not an empty list.
                List<string> results = new List<string>();
                List<IProjectReference> refItems = References;
                if (refItems != null)
                {
                    foreach (IProjectReference r in refItems)
                    {
                        results.Add(r.Name);
                    }
                }

                return results;
            }
        }

        public List<string> SubItemNames
        {
            get
            {
                List<string> results = new List<string>();

                return results;
            }
        }

        public object GetPropertyValue(PropertyKind propertyKind, PropertyLookupOptions options)
        {
            object result = null;
            // Every property kind reports NotSupported.
            result = PropertyResult.NotSupported;
            return result;
        }

        internal static bool IsProtected(HostContext context, VBProject project)
        {
            // A project is treated as protected only when it is locked. If reading Protection
            // fails, the error goes to HandleException and the result stays false, so callers
            // still go on to read the components.
            bool result = false;
            try
            {
                if (project.Protection == vbext_ProjectProtection.vbext_pp_locked)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                context.HandleException(ex, "");
            }

            return result;
        }

        internal static ComHandle<VBComponents> GetComponents(HostContext context, VBProject project)
        {
            // Returns null for a locked project or when the COM helper throws; in both cases the
            // error is handled here and is not rethrown. A non-null handle belongs to the caller,
            // who must release it.
            ComHandle<VBComponents> resultWrapper = null;
            if (IsProtected(context, project))
            {
            }
            else
            {
                try
                {
                    resultWrapper = context.ComHelper.GetVBComponents(project);
                }
                catch (Exception ex)
                {
                    context.HandleException(ex, "");
                }
            }
            return resultWrapper;
        }

        /// <summary>
        /// Returns the folders for the kinds of components present in this project.
        /// </summary>
        private List<ElementContainer> GetComponentFolders(ComponentFolderKind folderKind)
        {
            // Returns null, not an empty list, when the components are unavailable or when the
            // project has none. Otherwise the folders come out in the order of each kind's first
            // component: two standard modules and then a form give [Modules folder, Forms folder].
            List<ElementContainer> resultList = null;
            ComHandle<VBComponents> componentsWrapper;
            VBComponents components;
            ComHandle<VBComponent> componentWrapper;
            VBComponent component;
            VbComponentItem folder = null;
            componentsWrapper = GetComponents(mClient, mProject);
            if (componentsWrapper != null)
            {
                components = componentsWrapper.Target;
                try
                {
                    ComponentKind nodeType;
                    int nodeCount = components.Count;

                    if (nodeCount > 0)
                    {
                        resultList = new List<ElementContainer>();

                        // This collection is 1 based.
                        for (int nodeIndex = 1; nodeIndex <= nodeCount; nodeIndex++)
                        {
                            componentWrapper = mClient.ComHelper.GetComponentByIndex(components, nodeIndex);
                            if (componentWrapper != null)
                            {
                                component = componentWrapper.Target;
                                try
                                {
                                    nodeType = MapComponentType(component.Type);
                                    // Components whose type maps to None get no folder and do not
                                    // appear anywhere in the folder tree.
                                    if (nodeType != ComponentKind.None)
                                    {
                                        folder = GetComponentFolder(nodeType);
                                        if (folder != null)
                                        {
                                            // GetComponentFolder hands back the cached instance
                                            // for a kind, so this check stops a second component
                                            // of the same kind from adding the folder again.
                                            if (!resultList.Contains(folder))
                                            {
                                                resultList.Add(folder);
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // Each component handle is released inside the loop, even when
                                    // reading its Type throws.
                                    componentWrapper.Release();
                                    componentWrapper = null;
                                    component = null;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The collection handle is released last, after every per-component handle.
                    componentsWrapper.Release();
                    componentsWrapper = null;
                    components = null;
                }
            }

            return resultList;
        }

        private string GetProjectFileName()
        {
            // Never returns null: a bare catch swallows any failure and a null result becomes "".
            // If FileName succeeds but Name then throws, the file name already read is kept.
            string result = null;
            try
            {
                result = mProject.FileName;
                // In Word, the project named "Normal" gets ".dotm" appended to its FileName, so a
                // FileName of "...\Normal" becomes "...\Normal.dotm".
                if (mProject.Name == "Normal")
                {
                    if (mClient.HostApp == HostAppKind.Word)
                    {
                        result += ".dotm";
                    }
                }
            }
            catch
            {
            }

            if (result == null)
            {
                result = "";
            }
            return result;
        }

        internal object VbProjectObject
        {
            // The raw project object, which is null once Dispose has run.
            get => mProject;
        }

        public bool IsFileLocked(string fileName)
        {
            return false;
        }

        /// <summary>
        /// Gets the references of this project, or null if there are none.
        /// </summary>
        public List<IProjectReference> References
        {
            get
            {
                // Returns null both when the references handle is unavailable and when the count
                // is zero, which is why callers use null checks or ?? before iterating.
                ComHandle<VBClassicExtensibility.References> referencesWrapper;
                VBClassicExtensibility.References references;
                ComHandle<VBClassicExtensibility.Reference> referenceWrapper;
                List<IProjectReference> results = null;
                referencesWrapper = mClient.ComHelper.GetReferences(mProject);
                if (referencesWrapper != null)
                {
                    references = referencesWrapper.Target;
                    try
                    {
                        IProjectReference rfi;
                        int refCount = references.Count;
                        if (refCount > 0)
                        {
                            results = new List<IProjectReference>();
                            // COM References is 1-based, so the loop runs from 1 through Count
                            // inclusive.
                            for (int refIdx = 1; refIdx <= refCount; refIdx++)
                            {
                                referenceWrapper = mClient.ComHelper.GetReferenceByIndex(references, refIdx);
                                if (referenceWrapper != null)
                                {
                                    rfi = null;
                                    try
                                    {
                                        // The new ReferenceAdapter takes the reference handle.
                                        // This method releases the handle itself only when
                                        // building the adapter failed and rfi is still null.
                                        rfi = new ReferenceAdapter(mOs, mClient, referenceWrapper);
                                        results.Add(rfi);
                                    }
                                    finally
                                    {
                                        if (rfi == null)
                                        {
                                            referenceWrapper.Release();
                                        }
                                        referenceWrapper = null;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Only the collection handle is released here; the individual reference
                        // handles stay with their adapters.
                        referencesWrapper.Release();
                        referencesWrapper = null;
                        references = null;
                    }
                }

                return results;
            }
        }

        public string BuildFileNameRelative
        {
            get
            {
                // The directory part of the project's BuildFileName, for example "C:\out" from
                // "C:\out\App.dll"; any failure gives "".
                string result = "";

                try
                {
                    result = PathHelper.GetDirectoryName(mProject.BuildFileName);
                }
                catch
                {
                }

                return result;
            }
        }

        public string BuildFileNameAbsolute
        {
            get
            {
                // The file-name part of the project's BuildFileName, for example "App.dll" from
                // "C:\out\App.dll"; any failure gives "".
                string result = "";

                try
                {
                    result = PathHelper.GetFileName(mProject.BuildFileName);
                }
                catch
                {
                }

                return result;
            }
        }

        public bool IsFolder => false;

        public bool ScopeMatches(HostFeature filterProjectType)
        {
            // Uses this node's Scope, which is Project after construction, so a filter passes when
            // it is All or includes the Project flag.
            bool returnValue = FeatureMatches(Scope, filterProjectType);
            return returnValue;
        }

        public List<string> ExcludedFiles => new List<string>();

        /// <summary>
        /// Returns the project name followed by the project file name in parentheses, if any.
        /// </summary>
        public string Name
        {
            get
            {
                // For a project "App" saved as "App.vbp" the result is "App (App.vbp)", and for an
                // unsaved project it is just "App".
                string result = null;
                string fileName = null;
                try
                {
                    result = mProject.Name;
                    fileName = GetName(NameKind.FileName);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        result = result + " (" + fileName + ")";
                    }
                }
                catch (Exception ex)
                {
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                    // A non-fatal error is reported to the host and not rethrown. The result is
                    // then null when reading the project's own Name failed, or the bare name when
                    // only the file-name lookup failed.
                    mClient.HandleException(ex, "");
                }
                return result;
            }
        }

        public string TransformText(string filePath, string delimiter)
        {
            string result = "";
            return result;
        }

        public object GetExtenderProperty(string propertyName)
        {
            // Handles only the five names in the switch and returns null for any other name, and
            // also after Dispose, when mProject is null. String values pass through
            // CaptionFormatter.EncodeText, while numeric and enum values are returned as they are.
            object returnValue = null;
            if (mProject != null)
            {
                try
                {
                    switch (propertyName)
                    {
                        case "BuildFileName":
                            returnValue = CaptionFormatter.EncodeText(mProject.BuildFileName);
                            break;
                        case "Description":
                            returnValue = CaptionFormatter.EncodeText(mProject.Description);
                            break;
                        case "HelpContextID":
                            returnValue = mProject.HelpContextID;
                            break;
                        case "HelpFile":
                            returnValue = CaptionFormatter.EncodeText(mProject.HelpFile);
                            break;
                        case "Protection":
                            returnValue = mProject.Protection;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A non-fatal COM error leaves returnValue null.
                    if (ExceptionFilter.IsFatal(ex))
                    {
                        throw;
                    }
                }
            }
            return returnValue;
        }

        public string Identity
        {
            get
            {
                // Identity is the same string as Name, so it changes when the project is renamed
                // or saved under another file name.
                string result = null;
                result = Name;
                return result;
            }
        }

        public IProjectComponent Parent => null;

        public ProjectKind Kind => ProjectKind.Unknown;

        private static vbext_ComponentType MapComponentRequest(ComponentRequest request)
        {
            // Any request without a case falls back to a class module.
            vbext_ComponentType result = vbext_ComponentType.vbext_ct_ClassModule;
            switch (request)
            {
                case ComponentRequest.ClassModule:
                    result = vbext_ComponentType.vbext_ct_ClassModule;
                    break;
                case ComponentRequest.StandardModule:
                    result = vbext_ComponentType.vbext_ct_StdModule;
                    break;
                case ComponentRequest.Form:
                    result = vbext_ComponentType.vbext_ct_MSForm;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns a new component or null.
        /// </summary>
        public ElementContainer AddComponent(string componentName, ComponentRequest request, string comment, string exportPath)
        {
            ComHandle<VBComponents> componentsWrapper;
            VBComponents components;
            ComHandle<VBComponent> newComponentWrapper;
            VBComponent component;
            ElementContainer result = null;
            vbext_ComponentType compType = vbext_ComponentType.vbext_ct_ClassModule;

            // A locked project gives a null handle, and the method then returns null without
            // adding anything.
            componentsWrapper = GetComponents(mClient, mProject);

            if (componentsWrapper != null)
            {
                components = componentsWrapper.Target;
                try
                {
                    compType = MapComponentRequest(request);

                    // The new component is renamed as soon as it is added. If the name is
                    // rejected, the exception passes through the finally below, which still
                    // releases the collection handle.
                    newComponentWrapper = mClient.ComHelper.AddComponent(components, compType);
                    component = newComponentWrapper.Target;
                    component.Name = componentName;
                }
                finally
                {
                    componentsWrapper.Release();
                    componentsWrapper = null;
                    components = null;
                }
                if (newComponentWrapper != null)
                {
                    // The new VbComponentItem takes the component handle, so it is not released
                    // here.
                    result = new VbComponentItem(mOs, mClient, newComponentWrapper, this);
                }
            }
            return result;
        }

        public ElementContainer GetComponentItem(string componentName, bool create)
        {
            ElementContainer result = null;
            return result;
        }

        private void SetBuildFileName(string value)
        {
            try
            {
                // A failure to set the value is swallowed, so the setter gives no sign that
                // nothing changed.
                mProject.BuildFileName = value;
            }
            catch
            {
            }
        }

        private static string GetFileExtension(VBComponent component)
        {
            // Standard modules get ".bas" and forms get ".frm"; every other component type,
            // designers and documents included, gets ".cls". A null component gives "".
            string result = "";
            if (component != null)
            {
                result = ".cls";
                vbext_ComponentType componentType = component.Type;
                switch (componentType)
                {
                    case vbext_ComponentType.vbext_ct_StdModule:
                        result = ".bas";
                        break;
                    case vbext_ComponentType.vbext_ct_MSForm:
                        result = ".frm";
                        break;
                }
            }
            return result;
        }

        private void ExportComponents(string exportPath, ExportScope scope, ExportAction action, out List<string> exportedFiles)
        {
            // The list is created even when nothing is exported, so callers always receive a
            // non-null list.
            exportedFiles = new List<string>();

            ComHandle<VBComponents> componentsWrapper = GetComponents(mClient, mProject);
            if (componentsWrapper != null)
            {
                VBComponents components = componentsWrapper.Target;
                try
                {
                    ComHandle<VBComponent> componentWrapper;
                    VBComponent component;
                    int nodeCount = components.Count;

                    if (nodeCount > 0)
                    {
                        string finalPath, fileName;
                        bool processFile;
                        // Runs from Count down to 1 because Remove2 deletes components during the
                        // loop; going backwards keeps the indices still to be visited valid in the
                        // 1-based collection.
                        for (int nodeIndex = nodeCount; nodeIndex >= 1; nodeIndex--)
                        {
                            componentWrapper = mClient.ComHelper.GetComponentByIndex(components, nodeIndex);
                            if (componentWrapper != null)
                            {
                                component = componentWrapper.Target;
                                try
                                {
                                    processFile = ShouldExport(component, scope);
                                    if (processFile)
                                    {
                                        // The path is the folder plus the component name and its
                                        // extension, so a form named "Form1" is written to
                                        // "<folder>\Form1.frm".
                                        fileName = component.Name + GetFileExtension(component);
                                        finalPath = PathHelper.Combine(exportPath, fileName);
                                        // A read-only target stops the whole export with
                                        // FileReadOnlyException. Components exported, and under
                                        // Remove2 removed, before that point stay that way.
                                        if (VbFileHelper.IsReadOnly(mOs.FileSystem, finalPath))
                                        {
                                            throw new FileReadOnlyException("File is read-only.", finalPath);
                                        }

                                        component.Export(finalPath);
                                        if (action == ExportAction.Remove2)
                                        {
                                            // A component is removed only after its file has been
                                            // written, so its code already exists on disk before
                                            // it leaves the project.
                                            components.Remove(component);
                                        }
                                        // Paths are recorded in reverse collection order because
                                        // of the backward loop, and ImportComponentFiles reimports
                                        // them in that order.
                                        exportedFiles.Add(finalPath);
                                    }
                                }
                                finally
                                {
                                    componentWrapper.Release();
                                    componentWrapper = null;
                                    component = null;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    componentsWrapper.Release();
                }
            }
        }

        private static bool ShouldExport(VBComponent component, ExportScope scope)
        {
            // Forms, class modules and standard modules are exported under either scope; every
            // other kind, including those mapped to None, is exported only under the All scope.
            bool result = false;
            ComponentKind componentKind = MapComponentType(component.Type);

            if (componentKind == ComponentKind.Form || componentKind == ComponentKind.ClassModule || componentKind == ComponentKind.StandardModule)
            {
                result = true;
            }
            else if (scope == ExportScope.All)
            {
                result = true;
            }
            return result;
        }

        private static void TrimLeadingBlankLines(VbComponentItem item)
        {
            DocumentModel codeModule = item.CodeModule;
            CodeCursor codePane = codeModule.DocumentStart;

            // Deletes lines from the top of the module while the text at the start cursor reads as
            // empty, and stops at the first non-empty text or when the cursor is no longer before
            // the end.
            while (true)
            {
                // The end cursor is read again on each pass because every deletion moves the end
                // of the document.
                CodeCursor eofCodePane = codeModule.DocumentEnd;
                if (!codePane.IsBefore(eofCodePane))
                {
                    break;
                }

                string codeLine = codePane.ReadText(1);
                if (string.IsNullOrEmpty(codeLine))
                {
                    codePane.TryDeleteLine();
                }
                else
                {
                    break;
                }
            }
        }

        private void DeleteImportedFile(string fileName)
        {
            // Deletes the file itself and then, for a .frm file, the matching .frx when one
            // exists: "C:\t\Form1.frm" also removes "C:\t\Form1.frx".
            VbFileHelper.DeleteFile(mOs.FileSystem, fileName, DeleteMode.Default);

            if (fileName.EndsWith(".frm", StringComparison.OrdinalIgnoreCase))
            {
                fileName = PathHelper.ChangeExtension(fileName, ".frx");
                if (mOs.FileSystem.ExistsFile(fileName))
                {
                    VbFileHelper.DeleteFile(mOs.FileSystem, fileName, DeleteMode.Default);
                }
            }
        }

        private void ImportComponentFiles(List<string> filesToImport, ImportAction importAction)
        {
            ComHandle<VBComponents> componentsWrapper;
            VBComponents components;
            string fileName = "";
            // A null or empty list, or a locked project, imports nothing and throws nothing.
            if (filesToImport != null)
            {
                if (filesToImport.Count > 0)
                {
                    componentsWrapper = GetComponents(mClient, mProject);
                    if (componentsWrapper != null)
                    {
                        components = componentsWrapper.Target;

                        try
                        {
                            string componentName;
                            ElementContainer existingItem;
                            bool importAsNew;
                            for (int importFileIndex = 0; importFileIndex <= filesToImport.Count - 1; importFileIndex++)
                            {
                                fileName = filesToImport[importFileIndex];
                                importAsNew = true;
                                // The component name comes from the file name without its
                                // extension, so "C:\t\Module1.bas" is looked up as "Module1".
                                componentName = PathHelper.GetFileNameWithoutExtension(fileName);

                                existingItem = FindProjectItem(componentName, ComponentLoadMode.ByName);
                                if (existingItem != null)
                                {
                                    // An existing item whose CheckRemovable throws
                                    // ArgumentException stays in the project and gets its code
                                    // replaced from the file. A removable item, or no item at all,
                                    // leads to a plain import as a new component.
                                    try
                                    {
                                        existingItem.CheckRemovable();
                                    }
                                    catch (ArgumentException)
                                    {
                                        importAsNew = false;
                                    }
                                }

                                if (importAsNew)
                                    ImportComponentFile(components, fileName);
                                else
                                    ReplaceCode(existingItem, fileName);

                                if (importAction == ImportAction.DeleteAfterImport)
                                {
                                    // The file is deleted only after its import or replacement has
                                    // succeeded, so a failing file stays on disk.
                                    DeleteImportedFile(fileName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure stops the remaining files and is rethrown as
                            // ImportException, which carries the message and the name of the file
                            // being processed.
                            throw new ImportException(ex.Message, fileName);
                        }
                        finally
                        {
                            // Only the collection handle is released here; ImportComponentFile and
                            // the existing items handle their own component handles.
                            componentsWrapper.Release();
                        }
                    }
                }
            }
        }

        private void ReplaceCode(ElementContainer item, string fileName)
        {
            string fileContents = mOs.FileSystem.LoadTextFile(fileName);

            // Takes the text after the "Attribute VB_Exposed = True" line, or failing that after
            // the "False" line, which drops the file's header and attribute block. Both markers
            // include "\r\n", so a file with LF-only line endings matches neither.
            string codePiece = CaptionFormatter.GetTextAfter(fileContents, "Attribute VB_Exposed = True\r\n", JoinMode.Default, NameCasing.Default);

            if (string.IsNullOrEmpty(codePiece))
            {
                codePiece = CaptionFormatter.GetTextAfter(fileContents, "Attribute VB_Exposed = False\r\n", JoinMode.Default, NameCasing.Default);
            }

            // For an item named ThisOutlookSession, every attribute line ending in "VB_VarHelpID =
            // -1" is removed from the new code before it is written.
            if (!string.IsNullOrEmpty(codePiece) && ((HostSession)item).Name == "ThisOutlookSession")
            {
                codePiece = Regex.Replace(codePiece, "Attribute .*VB_VarHelpID = -1\r\n", "");
            }

            // When neither marker is found the existing code is left untouched.
            if (!string.IsNullOrEmpty(codePiece))
            {
                DocumentModel codeModule = item.CodeModule;
                CodeCursor codePane = codeModule.DocumentStart;
                CodeCursor eofCodePane = codeModule.DocumentEnd;
                // Replaces everything from the start to the end of the module, so the new text
                // takes the place of the old code entirely.
                codePane.TryReplace(eofCodePane, codePiece, ReplaceOptions.None);
            }
        }

        private void ImportComponentFile(VBComponents components, string fileName)
        {
            // Only forms get further handling after the import; a null handle means the import
            // produced nothing to post-process.
            ComHandle<VBComponent> componentWrapper = mClient.ComHelper.ImportComponent(components, fileName);

            if (componentWrapper != null)
            {
                VBComponent component = componentWrapper.Target;
                ComponentKind compType;
                VbComponentItem formItem = null;
                try
                {
                    compType = MapComponentType(component.Type);
                    if (compType == ComponentKind.Form)
                    {
                        // The form is wrapped as a VbComponentItem so its leading blank lines can
                        // be trimmed through the code-module API.
                        formItem = new VbComponentItem(mOs, mClient, componentWrapper, this);
                        TrimLeadingBlankLines(formItem);
                    }
                }
                finally
                {
                    // When a form item was created, disposing it takes the place of releasing the
                    // handle here; for every other kind the handle is released directly. This
                    // keeps the two paths from both releasing it.
                    if (formItem != null)
                    {
                        formItem.Dispose();
                        formItem = null;
                    }
                    else
                    {
                        componentWrapper.Release();
                    }
                    componentWrapper = null;
                    component = null;
                }
            }
        }

        public void Dispose()
        {
            // The project handle goes first, then each cached folder item. Every field is set to
            // null after it is released, so a second call finds nothing left and does nothing.
            if (mProjectWrapper != null)
            {
                mProjectWrapper.Release();
                mProjectWrapper = null;
                mProject = null;
            }

            if (mFormsFolder != null)
            {
                mFormsFolder.Dispose();
                mFormsFolder = null;
            }
            if (mClassModulesFolder != null)
            {
                mClassModulesFolder.Dispose();
                mClassModulesFolder = null;
            }
            if (mModulesFolder != null)
            {
                mModulesFolder.Dispose();
                mModulesFolder = null;
            }
            if (mUserControlsFolder != null)
            {
                mUserControlsFolder.Dispose();
                mUserControlsFolder = null;
            }
            if (mDesignersFolder != null)
            {
                mDesignersFolder.Dispose();
                mDesignersFolder = null;
            }
            if (mUserDocumentsFolder != null)
            {
                mUserDocumentsFolder.Dispose();
                mUserDocumentsFolder = null;
            }
            if (mPropertyPagesFolder != null)
            {
                mPropertyPagesFolder.Dispose();
                mPropertyPagesFolder = null;
            }
            if (mVbaDocumentsFolder != null)
            {
                mVbaDocumentsFolder.Dispose();
                mVbaDocumentsFolder = null;
            }
        }

        /// <summary>
        /// Orders project nodes for display: folders sort before non-folders, and within each group
        /// names are compared ordinally, ignoring case.
        /// </summary>
        internal class ProjectComparer : IComparer<IProjectComponent>
        {
            int IComparer<IProjectComponent>.Compare(IProjectComponent project1, IProjectComponent project2)
            {
                return Compare(project1, project2);
            }

            private static int Compare(IProjectComponent project1, IProjectComponent project2)
            {
                int result = 0;
                bool project1IsFolder = false;
                bool project2IsFolder = false;

                project1IsFolder = project1.IsFolder;
                project2IsFolder = project2.IsFolder;

                // Folders come first; the rest are ordered alphabetically.
                if (project1IsFolder && !project2IsFolder)
                {
                    result = -1;
                }
                else if (!project1IsFolder & project2IsFolder)
                {
                    result = 1;
                }
                else
                {
                    // Both arguments are cast to HostSession to read Name, so a component that
                    // does not implement it throws InvalidCastException.
                    result = string.Compare(((HostSession)project1).Name, ((HostSession)project2).Name, StringComparison.OrdinalIgnoreCase);
                }

                return result;
            }
        }

        internal enum ItemCategory
        {
            /// <summary>
            /// Assigned by GetItemCategory. Skip items and their subtrees are ignored, Primary
            /// items are searched through, and Secondary items are added when MatchesFilter accepts
            /// them.
            /// </summary>
            Skip = 0,
            Primary = 1,
            Secondary = 2
        }

        private enum ExportScope
        {
            /// <summary>
            /// All exports every component; Removable exports only forms, class modules and
            /// standard modules, as ShouldExport decides.
            /// </summary>
            All = 0,
            Removable = 1
        }

        private enum ExportAction
        {
            /// <summary>
            /// Remove2 makes ExportComponents remove each component from the project right after
            /// exporting it; Keep leaves the project unchanged.
            /// </summary>
            Keep = 0,
            Remove2 = 1
        }

        private enum ImportAction
        {
            /// <summary>
            /// DeleteAfterImport removes each source file, and a form's .frx, once it has been
            /// imported or its code replaced.
            /// </summary>
            Keep = 0,
            DeleteAfterImport = 1
        }
    }
}
