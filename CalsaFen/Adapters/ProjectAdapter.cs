/*
 * Wraps an EnvDTE project so it can be used through the AssemblyFolder and hierarchy-node
 * abstractions. It answers questions about paths, output settings, configurations, references,
 * imports and items, and applies changes such as adding references, folders, imports and template
 * items. Most reads go through GetPropertyValue, which answers two computed keys itself, reads
 * other names from the DTE property list and otherwise asks the host. Many accessors swallow
 * exceptions that FileUtilities.IsFatalException does not flag and return empty or null. The
 * project kind is detected once from the kind GUID, the web-site object or the extender names,
 * then cached; it drives the web-site checks and item filtering. Item enumeration wraps DTE
 * ProjectItems in ProjectItemAdapter instances and walks them recursively, folders before files,
 * with duplicates removed by a name-and-path key.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using CalsaFen.ObjectModel;
using VSLangProj;
using VSLangProj80;
using VsWebSite;
using Constants = EnvDTE.Constants;
using Project = EnvDTE.Project;
using CodeElement2 = CalsaFen.ObjectModel.CodeElement2;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Represents a VS.NET project
    /// </summary>
    [DebuggerDisplay("Name = {Name}")]
    internal partial class ProjectAdapter : HierarchyIconProvider, AssemblyFolder, IItemBase, IDisposable
    {
        // Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectAdapter" /> class.
        /// </summary>
        /// <param name="vsObject">The VS.NET main object.</param>
        /// <param name="vsdProject">The VS.NET project</param>
        /// <param name="vsdSolution">The VS.NET solution that contains current project</param>
        public ProjectAdapter(PackageHost vsObject, Project vsdProject, AssemblyFolder vsdSolution)
            : base(vsObject)
        {
            // The owner may be null, which is what FromHierarchyItem passes; it is exposed as
            // OwnerProject and handed to ProjectItemAdapter by GetParentItem.
            this.host = vsObject;
            this.dteProject = vsdProject;
            this.owner = vsdSolution;
            // The language is resolved once, here, from CodeLanguage and never changes afterwards.
            // CodeLanguage may return either a code-model language string or the kind GUID, and it
            // reads the DTE project during construction.
            this.languageKind = CodeSnippets.GetKindFromGuid(this.CodeLanguage);
        }

        // Variables
        private readonly PackageHost host;
        /// <summary>
        /// Both lists are created on their first read by ChildProjects and ChildItems, so those
        /// properties never return null, and every later read returns the same list instance.
        /// </summary>
        private List<AssemblyFolder> childProjects;
        private List<IHierarchyNode> childItems;
        private readonly AssemblyOrigin languageKind = AssemblyOrigin.Unknown;
        private readonly Project dteProject;
        private readonly AssemblyFolder owner = null;
        /// <summary>
        /// A separate flag is needed because ProjectKind.Unknown is a legitimate detection result;
        /// testing cachedKind alone would re-run detection on every Kind read for an Unknown
        /// project.
        /// </summary>
        private bool cachedKindResolved = false;
        private ProjectKind cachedKind = ProjectKind.Unknown;

        // Properties
        /// <summary>
        /// The Projects of the solution.
        /// </summary>
        public List<AssemblyFolder> ChildProjects
        {
            get
            {
                if (this.childProjects == null)
                    this.childProjects = new List<AssemblyFolder>();
                return this.childProjects;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public List<IHierarchyNode> ChildItems
        {
            get
            {
                if (this.childItems == null)
                    this.childItems = new List<IHierarchyNode>();
                return this.childItems;
            }
        }

        /// <summary>
        /// Gets the type of the project (Windows, Web, ...).
        /// </summary>
        /// <value>The type of the project (Windows, Web, ...).</value>
        public AssemblyOrigin Language
        {
            get
            {
                return this.languageKind;
            }
        }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        /// <value>The assembly version.</value>
        public string AssemblyVersion
        {
            get
            {
                var result = "";

                // Gives an empty string when the property is absent or reading it fails
                // non-fatally, because GetPropertyString swallows those errors.
                result = this.GetPropertyString("AssemblyVersion");

                return result;
            }
        }

        /// <summary>
        /// Gets the assembly file version.
        /// </summary>
        /// <value>The assembly file version.</value>
        public string AssemblyFileVersion
        {
            get
            {
                var result = "";

                result = this.GetPropertyString("AssemblyFileVersion");

                return result;
            }
        }

        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        /// <value>The name of the component.</value>
        public string DisplayName
        {
            get
            {
                string result = null;
                string path = null;

                // The full project path is preferred; the project name is used only when
                // GetFullPath yields nothing. The text therefore reads "Project: " followed by
                // either the path or the bare name.
                path = this.GetProjectPath(PathFormat.FullPath);
                if (!string.IsNullOrEmpty(path))
                    result = path;
                else
                    result = this.ProjectName;

                return "Project: " + result;
            }
        }

        /// <summary>
        /// Returns the full path of the project.
        /// </summary>
        /// <param name="type">Type of the path (file name or full path).</param>
        /// <returns></returns>
        public string GetProjectPath(PathFormat type)
        {
            var result = "";
            var path = this.GetFullPath();

            // Any format other than PathFormat.FileName returns the full path unchanged, and an
            // empty full path gives an empty string for every format.
            if (!string.IsNullOrEmpty(path))
                result = type == PathFormat.FileName ? PathHelper.GetFileName(path) : path;

            return result;
        }

        /// <summary>
        /// Gets the parent VS.NET solution
        /// </summary>
        /// <value>The parent VS.NET solution.</value>
        internal AssemblyFolder OwnerProject
        {
            get
            {
                return this.owner;
            }
        }

        /// <summary>
        /// Returns the number of projects that contain the current project.
        /// </summary>
        /// <param name="projectItemKind">Kind of items to consider.</param>
        /// <returns></returns>
        public int CountAncestors(AncestorCountMode projectItemKind)
        {
            int result = 0;

            // Get items
            var item = this.ParentProject;
            // Recurses upward through ParentProject until a project has no parent item. Non-web
            // ancestors always count one; web-site ancestors count only with
            // AncestorCountMode.IncludeWebSites. Example: for a project whose parent is a web
            // site, whose own parent is a standard project with no parent, the result is 2 with
            // IncludeWebSites and 1 with any other mode.
            if (item != null)
            {
                var count = 0;

                if (!item.IsWebSite)
                    count = 1;
                else
                {
                    if (projectItemKind == AncestorCountMode.IncludeWebSites)
                        count = 1;
                }

                result = count + item.CountAncestors(projectItemKind);
            }

            return result;
        }

        /// <summary>
        /// Gets the projects that reference the current project.
        /// </summary>
        /// <param name="projectType">Current project type (Windows project, Web project, ...)</param>
        /// <returns></returns>
        public List<AssemblyFolder> GetMatchingChildren(AssemblyOrigin projectType)
        {
            var result = new List<AssemblyFolder>();
            List<AssemblyFolder> projects = null;
            AssemblyFolder project1 = null;
            var found = false;
            List<IReference> references = null;

            try
            {
                // The output file name is read once and compared with component references;
                // project references are compared by UniqueName instead. This detects both
                // assembly-style and project-style references to this project.
                var projectName = this.OutputFileName;

                // Only projects of the requested type are scanned. Each entry is cast to
                // ProjectAdapter, so an entry of another type throws on the cast and ends the scan
                // through the catch below.
                projects = this.host.Solution.GetProjects(projectType);
                if (projects != null)
                {
                    foreach (ProjectAdapter project in projects)
                    {
                        references = project.References;
                        if (references != null)
                        {
                            // Reset for each candidate project so that a match in one project does
                            // not carry over to the next; the first matching reference ends the
                            // inner loop.
                            found = false;
                            foreach (IReference reference in references)
                            {
                                if (reference.IsComponent)
                                {
                                    // Reference is a component, compare the file name
                                    if (!string.IsNullOrEmpty(projectName))
                                    {
                                        // Example: with OutputFileName "Core.dll", a component
                                        // reference whose file name is "core.DLL" matches, because
                                        // the comparison ignores case. A null or empty output file
                                        // name turns off matching on component references.
                                        if (string.Compare(reference.GetPath(PathFormat.FileName), projectName, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reference is a project
                                    project1 = reference.ReferencedProject;
                                    if (project1 != null)
                                    {
                                        if (project1.UniqueName == this.UniqueName)
                                        {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (found)
                                result.Add(project);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // A non-fatal failure ends the scan early and returns the projects matched so far
                // instead of propagating.
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Gets the code elements of the project items.
        /// </summary>
        /// <value>The code elements.</value>
        public List<CodeElement2> CodeItems
        {
            get
            {
                var result = new List<CodeElement2>();
                List<IHierarchyNode> imports;
                List<CodeElement2> importList = null;

                try
                {
                    imports = new List<IHierarchyNode>();
                    // Gathers every code-file item of the project into a fresh list, with any
                    // language, no content-type check and no name filter, then flattens their code
                    // elements.
                    this.CollectChildItems(imports, AssemblyOrigin.Any, ItemFlags.CodeFiles, CheckMode.None, "");
                    // Each collected node is cast to ProjectItemAdapter and each element to
                    // CodeElementAdapter.
                    foreach (ProjectItemAdapter import in imports)
                    {
                        importList = import.CodeElements;
                        if (importList != null)
                        {
                            if (importList.Count > 0)
                            {
                                foreach (CodeElementAdapter importElement in importList)
                                {
                                    CodeElementKind kind = importElement.ElementKind;
                                    // Elements of kind Import are left out. All other kinds are
                                    // added in the order the items and their elements were
                                    // enumerated.
                                    if (kind == CodeElementKind.Import)
                                    {
                                        continue;
                                    }
                                    result.Add(importElement);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A non-fatal failure returns whatever elements were collected before it.
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the reference from its name.
        /// </summary>
        /// <param name="referenceName">The name of the reference.</param>
        /// <returns></returns>
        public IReference FindReference(string referenceName)
        {
            IReference result = null;

            // References is rebuilt on every read, so this enumerates a fresh snapshot. The name
            // comparison is ordinal and case-sensitive, the first match wins, and null means no
            // reference has exactly that name.
            foreach (IReference reference in this.References)
            {
                if (reference.Name == referenceName)
                {
                    result = reference;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an item using its name and its type.
        /// </summary>
        /// <param name="itemName">Item to find.</param>
        /// <param name="byName">Search by name, by path or by unique name.</param>
        /// <param name="throwOnError">Shows a message when not found ?</param>
        /// <returns></returns>
        public IHierarchyNode FindProjectItem(string itemName, AddMode byName, LookupOptions2 throwOnError)
        {
            IHierarchyNode result = null;
            List<IHierarchyNode> projectItems;
            string message = null;

            // A null or empty name returns null at once, with no message even when ShowMessage is
            // requested.
            if (!string.IsNullOrEmpty(itemName))
            {
                // AllItems keeps top-level items that hold sub-projects, unlike the
                // ExcludeSubProjects mode used by CollectChildItems, so those items are searched
                // too.
                projectItems = this.GetTopLevelItems(ItemSource.AllItems);
                if (projectItems != null)
                {
                    // The search is depth-first and returns the first match in pre-order; null
                    // here means no node matched at any depth.
                    result = this.FindItemRecursive(projectItems, itemName, byName);
                    if (result == null)
                    {
                        if (throwOnError == LookupOptions2.ShowMessage)
                        {
                            // Path-based lookups are reduced to their file-name part with
                            // PathHelper.GetFileName before being shown; name and unique-name
                            // lookups show the text as given.
                            switch (byName)
                            {
                                case AddMode.ByFullPath:
                                case AddMode.ByFileName:
                                    message = PathHelper.GetFileName(itemName);
                                    break;

                                case AddMode.ByUniqueName:
                                    message = itemName;
                                    break;

                                case AddMode.ByName:
                                    message = itemName;
                                    break;
                            }

                            this.host.ShowMessage(this.host.GetFormattedString("MsgProjectItemNotFound", new string[] { message }), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <param name="listOfProjectItemsToProcess">List of items where to store items found</param>
        /// <param name="projectItemKind">Kind of getting the items</param>
        /// <param name="projectItemOptions">Options to select which items to get</param>
        /// <param name="projectItemContentType">Specifies the content type of the files to retrieve (VB only, C++ only, Both)</param>
        /// <param name="specificProjectItemKind">The specific kind of files to retrieve (empty if all kind to be retrieved)</param>
        public void CollectChildItems(List<IHierarchyNode> listOfProjectItemsToProcess, AssemblyOrigin projectItemKind, ItemFlags projectItemOptions, CheckMode projectItemContentType, string specificProjectItemKind)
        {
            if (listOfProjectItemsToProcess == null)
                throw new ArgumentNullException("listOfChildrenProjectItemsToProcess");

            // Get children of current project
            listOfProjectItemsToProcess.Clear();

            // The list was cleared just above, so a project rejected by ShouldIncludeItems hands
            // back an empty list rather than keeping its old contents.
            if (this.ShouldIncludeItems(projectItemKind))
            {
                // ExcludeSubProjects drops top-level items that hold a sub-project, so their
                // subtrees never reach the result. Permission and access problems below are
                // reported silently, because LookupOptions2.Silent is passed down.
                var _items = this.GetTopLevelItems(ItemSource.ExcludeSubProjects);
                if (_items != null)
                {
                    if (_items.Count > 0)
                        this.CollectItems(listOfProjectItemsToProcess, _items, projectItemOptions, projectItemContentType, specificProjectItemKind,
                               LookupOptions2.Silent);
                }
            }
        }

        /// <summary>
        /// Gets the full path of the output file.
        /// </summary>
        /// <value>The full path of the output file.</value>
        public string FullOutputPath
        {
            get
            {
                string result = null;
                string fileName = null;
                string path = null;

                // Returns null, not an empty string, when the output folder is unknown. Otherwise
                // the absolute output folder is joined with the output file name, which may itself
                // be null or empty.
                fileName = this.OutputFileName;
                path = this.OutputPath;
                if (string.IsNullOrEmpty(path))
                    result = null;
                else
                    result = PathHelper.Combine(path, fileName);

                return result;
            }
            set
            {
                // The path is split: the folder is written to the active configuration's
                // OutputPath, and the file name to the project-wide OutputFileName property.
                this.SetFullOutputPath(value);
            }
        }

        // Private methods
        /// <summary>
        /// Gets the path from the relative to the absolute path.
        /// </summary>
        /// <param name="path">Path to analyze.</param>
        /// <returns></returns>
        private string ToAbsolutePath(string path)
        {
            string folder = null;
            string newPath = null;
            // The separator characters come from PathHelper.a_ and PathHelper.b_. A path starting
            // with a doubled a_, or whose second character is b_, is treated as already absolute
            // and returned unchanged.
            string pathSep = PathHelper.a_.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            char dirSep = PathHelper.b_;

            // Ok, this is case when we'll have an UNC path (something like "\\Server\Folder\File")
            newPath = path;
            // Branch order matters: the two absolute forms are tested first, so an absolute path
            // that also contains "..\" is returned unchanged instead of being resolved.
            if (path.StartsWith(pathSep + pathSep, StringComparison.Ordinal))
                newPath = path;
            else if (path.Length >= 2 && path[1] == dirSep)
                newPath = path;
            else if (!(path.IndexOf("..\\", StringComparison.Ordinal) == -1))
            {
                // Case where we have to move one folder up
                folder = PathHelper.GetDirectoryName(this.GetProjectPath(PathFormat.FullPath));
                // Each leading "..\" removes three characters and climbs one directory. Example:
                // "..\..\build" calls GetDirectoryName three times in total (once for the project
                // file and once per prefix), then combines the folder with the remaining "build".
                while (path.StartsWith("..\\", StringComparison.Ordinal))
                {
                    path = path.Substring(3);
                    folder = PathHelper.GetDirectoryName(folder);
                }

                newPath = PathHelper.Combine(folder, path);
            }
            else
            {
                // A plain relative path is combined with the project folder after dropping one
                // leading backslash. If the folder cannot be determined, the path is returned
                // unchanged.
                folder = PathHelper.GetDirectoryName(this.GetProjectPath(PathFormat.FullPath));
                if (!string.IsNullOrEmpty(folder))
                {
                    if (path.StartsWith("\\", StringComparison.Ordinal))
                        path = path.Substring(1);

                    newPath = PathHelper.Combine(folder, path);
                }
            }

            return newPath;
        }

        /// <summary>
        /// Classifies an item for CollectItems. Excluded items are dropped. Included items
        /// (sub-project holders and folders) are always descended into. Candidate items are files
        /// that still face the permission and flag checks. A null item and the References node are
        /// always Excluded.
        /// </summary>
        private static ItemMatchKind GetMatchKind(ProjectItemAdapter item, string nameFilter)
        {
            var result = ItemMatchKind.Excluded;
            string name = null;

            if (item != null)
            {
                if (item.IsReferencesNode)
                    result = ItemMatchKind.Excluded;
                else
                {
                    if (item.SubProjectModel != null)
                        result = ItemMatchKind.Included;
                    else
                    {
                        if (item.IsFolder)
                            result = ItemMatchKind.Included;
                        else
                        {
                            result = ItemMatchKind.Candidate;

                            // The filter is a regular expression, tested against the full path, or
                            // against the item name when there is no path; it applies only to
                            // Candidates. Example: the filter "\.vb$" keeps "C:\P\M.vb" and
                            // excludes "C:\P\M.cs". An item with neither a path nor a name stays a
                            // Candidate, and an invalid pattern makes Regex.IsMatch throw.
                            if (!string.IsNullOrEmpty(nameFilter))
                            {
                                name = item.GetFilePath(PathFormat.FullPath);
                                if (string.IsNullOrEmpty(name))
                                    name = item.Name;

                                if (!string.IsNullOrEmpty(name))
                                {
                                    if (!Regex.IsMatch(name, nameFilter))
                                        result = ItemMatchKind.Excluded;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks one level of items and recurses into their children, appending to the caller's
        /// list. At each level it adds folder-like items sorted by key together with their subtrees
        /// first, then files sorted by key together with theirs.
        /// </summary>
        private void CollectItems(List<IHierarchyNode> listOfProjectItemsToProcess, List<IHierarchyNode> projectItemsOfCurrentProject, ItemFlags projectItemOptions,
                       CheckMode projectItemContentType, string specificProjectItemKind, LookupOptions2 throwOnError)
        {
            SortedList<string, IHierarchyNode> listOfFolders = null;
            SortedList<string, IHierarchyNode> listOfFiles = null;
            string key = null;

            if (projectItemsOfCurrentProject != null)
            {
                if (projectItemsOfCurrentProject.Count > 0)
                {
                    // Used to store list of projects sorted & to avoid to have duplicates
                    listOfFolders = new SortedList<string, IHierarchyNode>();
                    listOfFiles = new SortedList<string, IHierarchyNode>();

                    // Compare
                    ItemMatchKind status;
                    bool projectItemIsIncluded;
                    List<IHierarchyNode> items;

                    // Every item is cast to ProjectItemAdapter, so the lists passed in must hold
                    // only that type.
                    foreach (ProjectItemAdapter item in projectItemsOfCurrentProject)
                    {
                        status = GetMatchKind(item, specificProjectItemKind);
                        switch (status)
                        {
                            case ItemMatchKind.Excluded:
                                break;

                            case ItemMatchKind.Included:
                                key = GetSortKey(item);
                                if (listOfFolders.ContainsKey(key))
                                    continue;
                                listOfFolders.Add(key, item);
                                break;

                            case ItemMatchKind.Candidate:
                                key = GetSortKey(item);
                                if (!listOfFiles.ContainsKey(key))
                                    listOfFiles.Add(key, item);
                                break;
                        }
                    }

                    // 1) Show folders first
                    foreach (ProjectItemAdapter folder in listOfFolders.Values)
                    {
                        // Add current folder?
                        if ((projectItemOptions & ItemFlags.Folders) != 0)
                        {
                            // Folder-like entries include sub-project holders. Those are recursed
                            // into but never added themselves, because only IsFolder items are
                            // listed, and only when the Folders flag is set.
                            if (folder.IsFolder)
                                listOfProjectItemsToProcess.Add(folder);
                        }

                        // Add children
                        items = folder.GetChildren(ChildKind.All);
                        this.CollectItems(listOfProjectItemsToProcess, items, projectItemOptions, projectItemContentType,
                               specificProjectItemKind, throwOnError);
                    }

                    // 2) Then show files
                    foreach (ProjectItemAdapter file in listOfFiles.Values)
                    {
                        // A file that fails the permission check is skipped together with its
                        // whole subtree. A file that passes permission but fails
                        // CanAccessWithFlags is left out itself, yet its children are still
                        // walked.
                        projectItemIsIncluded = file.HasPermission(this.host.DefaultPermission, throwOnError);
                        if (projectItemIsIncluded)
                        {
                            if (file.CanAccessWithFlags(projectItemOptions, projectItemContentType, throwOnError))
                                listOfProjectItemsToProcess.Add(file);

                            // Children
                            items = file.GetChildren(ChildKind.All);
                            this.CollectItems(listOfProjectItemsToProcess, items, projectItemOptions, projectItemContentType,
                                   specificProjectItemKind, throwOnError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the value to compare by mode: the name, the Description for ByUniqueName, the full
        /// path or the file name. It compares ignoring case, so "assemblyinfo.cs" matches an item
        /// named "AssemblyInfo.cs". An unrecognised mode leaves the value null, which never equals
        /// a non-null name.
        /// </summary>
        private static bool ItemMatches(IHierarchyNode projectItem, string itemName, AddMode matchOn)
        {
            var result = false;
            string value = null;

            if (projectItem != null)
            {
                switch (matchOn)
                {
                    case AddMode.ByName:
                        value = projectItem.Name;
                        break;

                    case AddMode.ByUniqueName:
                        value = projectItem.Description;
                        break;

                    case AddMode.ByFullPath:
                        value = projectItem.GetFilePath(PathFormat.FullPath);
                        break;

                    case AddMode.ByFileName:
                        value = projectItem.GetFilePath(PathFormat.FileName);
                        break;
                }

                if (string.Compare(value, itemName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Pre-order depth-first search: a node is tested before its children, a node's children
        /// are searched before its later siblings, and the children of a matching node are never
        /// visited.
        /// </summary>
        private IHierarchyNode FindItemRecursive(List<IHierarchyNode> projectItems, string itemName, AddMode matchOn)
        {
            List<IHierarchyNode> childProjectItems = null;
            IHierarchyNode result = null;

            if (projectItems != null)
            {
                foreach (IHierarchyNode item in projectItems)
                {
                    if (ItemMatches(item, itemName, matchOn))
                    {
                        result = item;
                    }
                    else
                    {
                        // Try in children
                        childProjectItems = item.GetChildren(ChildKind.All);
                        // Each child search overwrites result, so a miss resets it to null and the
                        // loop moves on; the break below fires only on a hit.
                        if (childProjectItems != null)
                            result = this.FindItemRecursive(childProjectItems, itemName, matchOn);
                    }

                    if (result != null)
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the raw value with StringHelper.ToText. The empty-string default survives only
        /// when a non-fatal exception interrupts the read.
        /// </summary>
        private string GetPropertyString(string key)
        {
            string result = "";
            object obj = null;

            try
            {
                obj = this.GetPropertyValue(key);
                result = StringHelper.ToText(obj);
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Joins the name and the full path with an underscore. For example, a folder named Forms
        /// at C:\P\Forms gives "Forms_C:\P\Forms". A null item gives an empty key.
        /// </summary>
        private static string GetSortKey(ProjectItemAdapter item)
        {
            var result = "";

            if (item != null)
                result = item.Name + "_" + item.GetFilePath(PathFormat.FullPath);

            return result;
        }

        public bool CanDeleteItems(List<string> itemNames)
        {
            return false;
        }

        public bool CanMoveItem(string itemName)
        {
            return false;
        }

        public bool CanSave()
        {
            return false;
        }

        public int IconIndex
        {
            get
            {
                int result = this.GetDefaultIcon();
                return result;
            }
        }

        public int GetIconIndex(ChildKind2 kind)
        {
            int result = this.GetIcon(kind);
            return result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectAdapter"/> class.
        /// </summary>
        /// <param name="vsObject">The VS object.</param>
        /// <param name="vsdItem">The VS item.</param>
        /// <returns></returns>
        public static ProjectAdapter FromHierarchyItem(PackageHost vsObject, UIHierarchyItem vsdItem)
        {
            ProjectAdapter result = null;
            Project item = null;

            if (vsdItem != null)
            {
                try
                {
                    // A node whose Object is not an EnvDTE.Project yields null. The read sits in a
                    // try so that a non-fatal failure gives null instead of propagating.
                    item = vsdItem.Object as Project;
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                // Adapters created this way have no owning folder, so their OwnerProject is null.
                if (item != null)
                    result = new ProjectAdapter(vsObject, item, null);
            }

            return result;
        }

        /// <summary>
        /// Turns Option Strict on for the project.
        /// </summary>
        public void SetStrictOption()
        {
            // Goes through SetProperty, so a project without an OptionStrict property is left
            // unchanged without any error.
            this.SetProperty("OptionStrict", prjOptionStrict.prjOptionStrictOn);
        }

        public string ResolveSetting(string name, string defaultValue)
        {
            return "";
        }

        /// <summary>
        /// Gets the root namespace of a VB.NET project (empty for other projects and web sites).
        /// </summary>
        /// <value>The root namespace.</value>
        public string RootNamespace
        {
            get
            {
                var result = "";
                ProjectKind projectKind = this.Kind;
                AssemblyOrigin language = this.Language;

                // Only Visual Basic projects that are not WebSiteBased read the property; every
                // other project returns an empty string. Reading Kind here may trigger the
                // one-time kind detection.
                if (language == AssemblyOrigin.VisualBasic && projectKind != ProjectKind.WebSiteBased)
                    result = StringHelper.ToText(this.GetPropertyValue("RootNamespace"));

                return result;
            }
        }

        /// <summary>
        /// Gets the OutputPath property of the active configuration.
        /// </summary>
        /// <returns></returns>
        private Property GetOutputPathProperty()
        {
            Property result = null;
            Configuration configuration = null;

            try
            {
                ConfigurationManager manager = this.GetConfigurationManager();
                if (manager != null)
                {
                    // The property comes from the active configuration, so OutputPath and the
                    // FullOutputPath setter act only on that configuration. Null means there is no
                    // manager or active configuration, or a non-fatal failure occurred.
                    configuration = this.dteProject.ConfigurationManager.ActiveConfiguration;
                    if (configuration != null)
                        result = configuration.Properties.Item("OutputPath");
                }
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Gets the AssemblyInfo file of the project.
        /// </summary>
        /// <returns></returns>
        private IHierarchyNode GetAssemblyInfoItem()
        {
            IHierarchyNode result = null;
            string fileName = null;

            // The file name is built in lower case from the language's extension. Name matching
            // ignores case, so the lookup finds AssemblyInfo files however they are cased. The
            // lookup is silent, so a missing file returns null without a message.
            fileName = "assemblyinfo" + CodeSnippets.GetFileExtension(this.Language);
            result = this.FindProjectItem(fileName, AddMode.ByName, LookupOptions2.Silent);

            return result;
        }

        /// <summary>
        /// Sets the output folder and output file name from a full path.
        /// </summary>
        /// <param name="fullPath">Full path of the output file.</param>
        private void SetFullOutputPath(string fullPath)
        {
            try
            {
                Property property;
                // Folder and file name are written separately. If the active configuration has no
                // OutputPath property, only the file name changes; a non-fatal failure after the
                // folder write leaves the new folder with the old file name.
                string folder = PathHelper.GetDirectoryName(fullPath);
                string fileName = PathHelper.GetFileName(fullPath);

                property = this.GetOutputPathProperty();
                if (property != null)
                    property.Value = folder;

                this.SetProperty("OutputFileName", fileName);
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }
        }

        /// <summary>
        /// Gets the absolute output folder of the active configuration.
        /// </summary>
        /// <value>The output folder.</value>
        public string OutputPath
        {
            get
            {
                Property property;
                string result = null;
                string path = null;
                object value = null;

                try
                {
                    // The stored value may be relative to the project; ToAbsolutePath makes it
                    // absolute. Null is returned when the property is missing, null or empty.
                    property = this.GetOutputPathProperty();
                    if (property != null)
                    {
                        value = property.Value;
                        if (value != null)
                        {
                            path = value.ToString();
                            if (!string.IsNullOrEmpty(path))
                                result = this.ToAbsolutePath(path);
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the output file name.
        /// </summary>
        /// <value>The output file name.</value>
        public string OutputFileName
        {
            get
            {
                string result = null;

                try
                {
                    // Every exception here, fatal or not, is swallowed and leaves the result null.
                    result = StringHelper.ToText(this.GetPropertyValue("OutputFileName"));
                }
                catch (Exception)
                {
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the names of the project properties.
        /// </summary>
        /// <value>The names of the project properties.</value>
        public List<string> PropertyNames
        {
            get
            {
                var result = new List<string>();
                string name = null;

                // Properties with a null or empty name are skipped. Unlike most members, this loop
                // has no exception handling, so a failing DTE call reaches the caller.
                foreach (Property item in this.dteProject.Properties)
                {
                    name = item.Name;
                    if (!string.IsNullOrEmpty(name))
                        result.Add(name);
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the underlying VS.NET project.
        /// </summary>
        internal object ComProject
        {
            get
            {
                // Typed as object; AddProjectReference casts it back to EnvDTE.Project, and
                // GetPropertyValue passes it to host.ReadProperty.
                return this.dteProject;
            }
        }

        /// <summary>
        /// Asks the SVsSolution service for the hierarchy of the project with this DTE UniqueName.
        /// Only an HRESULT of 0 (S_OK) is accepted; any exception is reported to the host and
        /// yields null.
        /// </summary>
        internal override IVsHierarchy GetHierarchy()
        {
            object obj = null;
            IVsSolution solution = null;
            IVsHierarchy result = null;
            IVsHierarchy h = null;

            try
            {
                obj = this.host.GetService(typeof (SVsSolution));
                solution = (IVsSolution) obj;
                var hresult = solution.GetProjectOfUniqueName(this.dteProject.UniqueName, out h);
                if (hresult == 0)
                    result = h;
            }
            catch (Exception exc)
            {
                this.host.HandleException(exc, "");
            }

            return result;
        }

        /// <summary>
        /// The hierarchy argument is ignored: the project node is always identified by the same
        /// fixed item id.
        /// </summary>
        internal override uint GetItemId(IVsHierarchy hierarchy)
        {
            // VSITEMID_ROOT
            return 0xFFFFFFFEu;
        }

        /// <summary>
        /// Gets the GUIDs corresponding to the project type
        /// </summary>
        /// <returns></returns>
        private string GetAggregateTypeGuids()
        {
            var result = "";
            IVsHierarchy hierarchy = null;
            IVsAggregatableProject project = null;
            int hresult;
            string typesAsString = "";

            try
            {
                hierarchy = this.GetHierarchy();

                // Only hierarchies that implement IVsAggregatableProject report type GUIDs; others
                // give an empty string. The list is upper-cased with the invariant culture here,
                // and GetTypeGuids upper-cases each entry again after splitting.
                project = hierarchy as IVsAggregatableProject;
                if (project != null)
                {
                    hresult = project.GetAggregateProjectTypeGuids(out typesAsString);
                    if (hresult == 0)
                    {
                        if (!string.IsNullOrEmpty(typesAsString))
                            result = typesAsString.ToUpper(CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception exc)
            {
                this.host.HandleException(exc, "");
            }

            return result;
        }

        /// <summary>
        /// Target framework used by the current project (in Hexadecimal format).
        /// </summary>
        /// <value>Target framework used by the current project (in Hexadecimal format).</value>
        internal string TargetFrameworkVersion
        {
            get
            {
                var result = "";
                object frameworkVer = null;
                int iFrameworkVer = 0;

                // On a VS2005 host the project is not asked at all, and the fixed value "20000" is
                // returned.
                if (this.host.FrameworkVersion == FrameworkVersion.VisualStudio2005)
                {
                    // Default value if failed to get the info from the project
                    result = "20000";
                    return result;
                }

                // This asks for the plain "TargetFramework" key, which goes through
                // GetPropertyValue's default branch, so there is no recursion back into this
                // property. The integer is written in upper-case hex: 196608 becomes "30000". A
                // missing property gives an empty string.
                frameworkVer = this.GetPropertyValue("TargetFramework");
                if (frameworkVer != null)
                {
                    iFrameworkVer = Convert.ToInt32(frameworkVer, (IFormatProvider) CultureInfo.InvariantCulture);
                    result = iFrameworkVer.ToString("X", (IFormatProvider) CultureInfo.InvariantCulture);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a folder at specified path.
        /// </summary>
        /// <param name="folderName">Name of the folder to create.</param>
        public IItemBase AddFolder(string folderName)
        {
            // The DTE call is not wrapped, so a failure to create the folder propagates to the
            // caller.
            this.dteProject.ProjectItems.AddFolder(folderName, Constants.vsProjectItemKindPhysicalFolder);

            // Because folder names can contain alternative spelling of permitted characters, we have to find the folder name
            // using its name
            var folder = this.FindProjectItem(folderName, AddMode.ByName, LookupOptions2.ShowMessage);

            return folder;
        }

        /// <summary>
        /// Returns the Configuration Manager object of the current project.
        /// </summary>
        /// <returns></returns>
        private ConfigurationManager GetConfigurationManager()
        {
            // Every exception is swallowed and null returned, so each caller must handle a missing
            // manager.
            var result = default(ConfigurationManager);

            try
            {
                result = this.dteProject.ConfigurationManager;
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Null for any project whose automation object is not a VSWebSite. Callers use that null
        /// to tell web-site projects apart from others.
        /// </summary>
        private VSWebSite WebSite
        {
            get
            {
                var result = default(VSWebSite);
                object obj = null;

                try
                {
                    obj = this.GetProjectObject();
                    if (obj != null)
                        result = obj as VSWebSite;
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        // WEB PROJECT
        /// <summary>
        /// Returns the object implementing all the properties, functions, ... specifics to current project type
        /// </summary>
        /// <returns></returns>
        private object GetProjectObject()
        {
            // The Object read is guarded because some project types throw on it; a non-fatal
            // failure gives null, so the WebSite and VsProject casts both yield null.
            object result = null;

            try
            {
                if (this.dteProject != null)
                    result = this.dteProject.Object;
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the project from its extender names
        /// </summary>
        /// <returns></returns>
        private ProjectKind GetKindFromExtenders()
        {
            var result = ProjectKind.Unknown;
            object[] values = null;
            string value = null;

            // Get project type from extender names

            if (this.dteProject != null)
            {
                try
                {
                    // ExtenderNames is cast to object[]. The first name equal to the
                    // WebApplication constant yields WebApplicationBased and stops the loop;
                    // otherwise Unknown is returned.
                    values = (object[]) this.dteProject.ExtenderNames;
                    if (values != null)
                    {
                        if (values.Length > 0)
                        {
                            foreach (object item in values)
                            {
                                value = item.ToString();

                                switch (value)
                                {
                                    case WebApplicationExtender:
                                        result = ProjectKind.WebApplicationBased;
                                        break;
                                }

                                // If something found, leave
                                if (result != ProjectKind.Unknown)
                                    break;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a project property.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns></returns>
        private Property GetDteProperty(string name)
        {
            // A non-fatal failure from Properties.Item, such as an unknown name, becomes null.
            // GetPropertyValue then asks the host instead, and SetProperty does nothing.
            var result = default(Property);

            if (this.dteProject != null)
            {
                try
                {
                    result = this.dteProject.Properties.Item(name);
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the type of the project from its kind GUID, its object or its extender names
        /// </summary>
        /// <returns></returns>
        private ProjectKind DetectProjectKind()
        {
            var result = ProjectKind.Unknown;
            string typeGuid = null;
            var isWebSite = false;

            // Get project type from ID
            typeGuid = this.GetKindGuid();
            // The kind GUID is upper-cased with the invariant culture before the switch, so a GUID
            // in any casing still hits the upper-case labels. Several GUIDs map to
            // StandardProject, two to the web kinds and one to DeployableProject.
            switch (typeGuid.ToUpper(CultureInfo.InvariantCulture))
            {
                case "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}":
                    result = ProjectKind.WebSiteProject;
                    break;

                case "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}":
                    result = ProjectKind.WebApplicationProject;
                    break;

                case "{D954291E-2A0B-460D-934E-DC6B0785DB48}":
                    result = ProjectKind.DeployableProject;
                    break;

                case "{C252FEB5-A946-4202-B1D4-9916A0590387}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{A9ACE9BB-CECE-4E62-9AA4-C7E7C5BD2124}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{C8D11400-126E-41CD-887F-60BD40844F9E}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{00D1A9C2-B5F0-4AF3-8072-F6C62B433612}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{DE64B6B2-0658-11D7-A99C-00B0D0E90F40}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{8A4FE668-32D2-4C16-8BFB-B348E3D49E09}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{218574D1-FF94-4B95-8577-A6D58C11C315}":
                    result = ProjectKind.StandardProject;
                    break;

                case "{4F174C21-8C12-11D0-8340-0000F80270F8}":
                    result = ProjectKind.StandardProject;
                    break;

                // An unlisted GUID falls back to two runtime checks. A VSWebSite project object
                // gives WebSiteBased; otherwise the extender names may give WebApplicationBased;
                // Unknown remains if neither applies.
                default:
                    // Check if project is a website (not supported by VS.NET Express editions)
                    try
                    {
                        isWebSite = this.IsVsWebSite();
                    }
                    catch (FileNotFoundException)
                    {
                    }

                    if (isWebSite)
                        result = ProjectKind.WebSiteBased;
                    else
                    {
                        // Get project type from extender names
                        result = this.GetKindFromExtenders();
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Specifies if the project is a WebDev.WebServer project.
        /// </summary>
        /// <returns></returns>
        private bool IsVsWebSite()
        {
            var result = false;
            object obj = null;

            obj = this.GetProjectObject();
            if (obj != null)
            {
                // A type test on the automation object; a null object gives false.
                if (obj is VSWebSite)
                    result = true;
            }

            return result;
        }

        /// <summary>
        /// Gets the top-level items of the project.
        /// </summary>
        /// <param name="projectItemsType">Type of items to retrieve</param>
        /// <returns></returns>
        private List<IHierarchyNode> GetTopLevelItems(ItemSource projectItemsType)
        {
            var result = default(List<IHierarchyNode>);
            ProjectItems projectItems = null;
            ProjectItemAdapter projectItem = null;
            Project project = null;
            var getItem = false;

            // ProjectItems property can generate a NotImplementedException
            try
            {
                projectItems = this.dteProject.ProjectItems;
                if (projectItems != null)
                {
                    // An empty ProjectItems collection leaves the result null rather than an empty
                    // list, which is why callers test for null. After a non-fatal exception the
                    // result is either null or the items wrapped so far.
                    if (projectItems.Count > 0)
                    {
                        result = new List<IHierarchyNode>();

                        foreach (ProjectItem item in projectItems)
                        {
                            getItem = true;

                            // If getting all items including subitems items inside project, we have to check if the item
                            // is a project (then we stop)
                            if (projectItemsType == ItemSource.ExcludeSubProjects)
                            {
                                // An item for which ProjectItemAdapter.GetSubProject returns a
                                // project is dropped, but only in ExcludeSubProjects mode.
                                project = ProjectItemAdapter.GetSubProject(item);
                                if (project != null)
                                    getItem = false;
                            }

                            if (getItem)
                            {
                                projectItem = new ProjectItemAdapter(this.host, item, this, this.dteProject, null);
                                result.Add(projectItem);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Adds a project reference to the current project
        /// </summary>
        /// <param name="project">Project to add</param>
        public void AddProjectReference(AssemblyFolder project)
        {
            Project item;
            VSProject vsProject = null;

            try
            {
                // This project's Object must be a VSProject, and the argument must be a
                // ProjectAdapter. Any failure, including these casts or a rejected reference, is
                // rethrown as InvalidOperationException whose message is the full text of the
                // original exception; the original exception type is not kept.
                vsProject = (VSProject) this.dteProject.Object;
                var project2 = (ProjectAdapter) project;
                item = (Project) project2.ComProject;
                vsProject.References.AddProject(item);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(exc.ToString());
            }
        }

        /// <summary>
        /// Releases a reference of the current project.
        /// </summary>
        /// <param name="eventName">Reference name</param>
        public void ReleaseReference(string eventName)
        {
        }

        /// <summary>
        /// Adds an assembly reference to the current project.
        /// </summary>
        /// <param name="projectFilePath">Assembly to add</param>
        public void AddAssemblyReference(string projectFilePath)
        {
            VSProject vsProject = null;

            try
            {
                // The path goes to References.Add unchanged. A project whose Object is not a
                // VSProject fails the cast and surfaces as InvalidOperationException.
                vsProject = (VSProject) this.dteProject.Object;
                vsProject.References.Add(projectFilePath);
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(exc.ToString());
            }
        }

        /// <summary>
        /// Removes the project references from the project.
        /// </summary>
        public void RemoveAllReferences()
        {
            Reference vsdReference = null;
            List<IReference> references = null;
            ProjectReferenceAdapter reference;

            try
            {
                // References returns a new list, so removing native references during the loop
                // does not change the list being enumerated. Only entries with a ReferencedProject
                // are removed, so assembly references stay. Each removed entry must be a
                // ProjectReferenceAdapter, or the cast fails and the call ends with
                // InvalidOperationException, keeping the removals already made.
                references = this.References;
                if (references != null)
                {
                    foreach (IReference reference1 in references)
                    {
                        if (reference1.ReferencedProject != null)
                        {
                            reference = (ProjectReferenceAdapter) reference1;
                            vsdReference = (Reference) reference.NativeReference;
                            vsdReference.Remove();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(exc.ToString());
            }
        }

        /// <summary>
        /// Set the root namespace of a VB.NET project.
        /// </summary>
        /// <param name="namespaceToAdd">Namespace to add</param>
        public void SetRootNamespace(string namespaceToAdd)
        {
            // Silent when the project has no RootNamespace property, because SetProperty ignores
            // missing properties.
            this.SetProperty("RootNamespace", namespaceToAdd);
        }

        /// <summary>
        /// Adds an import to the project.
        /// </summary>
        /// <param name="nameSpace">Namespace to add</param>
        /// <remarks></remarks>
        public void AddImport(string nameSpace)
        {
            // No exception handling here or in RemoveImport: a project whose Object is not a
            // VSProject throws InvalidCastException straight to the caller.
            VSProject vsProject = (VSProject) this.dteProject.Object;
            vsProject.Imports.Add(nameSpace);
        }

        public void RemoveImport(string nameSpaceToDelete)
        {
            VSProject vsProject = (VSProject) this.dteProject.Object;
            vsProject.Imports.Remove(nameSpaceToDelete);
        }

        /// <summary>
        /// Returns the full path of the current project.
        /// </summary>
        /// <returns></returns>
        private string GetFullPath()
        {
            var result = "";
            object obj = null;

            try
            {
                // For a project opened from an http address, FullName is a URL, so the local
                // FullPath property is used instead and ends in a backslash, e.g. "C:\Sites\Shop"
                // becomes "C:\Sites\Shop\". When that property is null, the URL is kept.
                result = this.dteProject.FullName;
                // To manage opening of web projects with the address "http://"
                if (result.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    obj = this.GetPropertyValue("FullPath");
                    if (obj != null)
                    {
                        result = obj.ToString();

                        // If path has no slash at the end, add one
                        if (!result.EndsWith("\\", StringComparison.Ordinal))
                            result += "\\";
                    }
                }
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Gets the parent root.
        /// </summary>
        /// <returns></returns>
        private ProjectItemAdapter GetParentItem()
        {
            ProjectItemAdapter result = null;
            ProjectItem parent = null;

            // Parent ProjectItem
            try
            {
                parent = this.dteProject.ParentProjectItem;
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            // A null ParentProjectItem means the project has no containing item. The parent
            // adapter is built with this project's owner folder.
            if (parent != null)
                result = new ProjectItemAdapter(this.host, parent, this.owner, null, null);

            return result;
        }

        /// <summary>
        /// Returns the GUID corresponding to the project type.
        /// </summary>
        /// <returns></returns>
        private string GetKindGuid()
        {
            var result = "";

            try
            {
                // Returns the raw DTE kind GUID. After a non-fatal failure the empty string falls
                // through to the default branch of DetectProjectKind.
                result = this.dteProject.Kind;
            }
            catch (Exception exc)
            {
                if (FileUtilities.IsFatalException(exc))
                    throw;
            }

            return result;
        }

        /// <summary>
        /// Returns object implementing all VB.NET, C#, ... specific members.
        /// </summary>
        /// <returns></returns>
        private VSProject VsProject
        {
            get
            {
                var result = default(VSProject);
                object obj = null;

                try
                {
                    // Null for projects whose automation object is not a VSProject, such as web
                    // sites. For those, Imports falls back to web.config and AddProjectReferences
                    // adds nothing.
                    obj = this.GetProjectObject();
                    if (obj != null)
                        result = obj as VSProject;
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the configurations of the project.
        /// </summary>
        /// <value>The configurations of the project.</value>
        public List<ConfigurationItemBase> Configurations
        {
            get
            {
                var result = new List<ConfigurationItemBase>();
                Configuration configuration = null;
                ConfigurationManager manager = null;

                try
                {
                    manager = this.GetConfigurationManager();
                    if (manager != null)
                    {
                        // Builds the full cross product of configuration names and platforms; for
                        // example, two configurations on two platforms give four adapters. Any
                        // exception, including a failed manager.Item lookup, abandons the rest and
                        // returns what was added so far.
                        foreach (string projectConfigurationName in (IEnumerable) manager.ConfigurationRowNames)
                        {
                            foreach (string projectConfigurationPlatform in (IEnumerable) manager.PlatformNames)
                            {
                                configuration = manager.Item(projectConfigurationName, projectConfigurationPlatform);
                                result.Add(new ConfigurationAdapter(this.host, this, configuration));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the configuration names of the project.
        /// </summary>
        /// <value>The configuration names of the project.</value>
        public List<string> ConfigurationNames
        {
            get
            {
                var result = new List<string>();

                try
                {
                    ConfigurationManager mgr = this.GetConfigurationManager();
                    if (mgr != null)
                    {
                        // Each entry of the names array is cast to string. Any failure returns the
                        // names gathered so far.
                        foreach (string configurationRowName in (object[]) mgr.ConfigurationRowNames)
                            result.Add(configurationRowName);
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the configuration platform names of the project.
        /// </summary>
        /// <value>The configuration platform names of the project.</value>
        public List<string> PlatformNames
        {
            get
            {
                var result = new List<string>();

                try
                {
                    ConfigurationManager mgr = this.GetConfigurationManager();
                    if (mgr != null)
                    {
                        foreach (string platformName in (object[]) mgr.PlatformNames)
                            result.Add(platformName);
                    }
                }
                catch (Exception)
                {
                    // Do nothing
                }

                return result;
            }
        }

        /// <summary>
        /// Specifies if the project imports a specific namespace.
        /// </summary>
        /// <param name="importName">Namespace to look for.</param>
        /// <returns>True if the project imports the namespace, False otherwise.</returns>
        public bool ContainsImport(string importName)
        {
            var result = false;
            List<string> imports = null;

            result = false;

            // Choose string comparison depending on current language
            var comparisonOption = KnownMarkers.IsCaseSensitive(this.Language)
                                      ? StringComparison.Ordinal
                                      : StringComparison.OrdinalIgnoreCase;

            // Get the list of imports of the project
            imports = this.Imports;
            if (imports != null)
            {
                foreach (string name in imports)
                {
                    if (string.Compare(name, importName, comparisonOption) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the type of assembly (executable, library, ...)
        /// </summary>
        /// <value>The type of assembly (executable, library, ...)</value>
        public OutputKind OutputKind
        {
            get
            {
                var result = OutputKind.Unknown;
                var enumValue = 0;
                object oEnumValue = null;

                try
                {
                    // OutputType 0 maps to WindowsApplication, 1 to ConsoleApplication and 2 to
                    // Library; any other number gives Unknown. A null property or a non-fatal read
                    // failure leaves enumValue at 0, which maps to WindowsApplication.
                    oEnumValue = this.GetPropertyValue("OutputType");
                    if (oEnumValue != null)
                        enumValue = Convert.ToInt32(oEnumValue, (IFormatProvider) CultureInfo.InvariantCulture);
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                switch (enumValue)
                {
                    case 1:
                        result = OutputKind.ConsoleApplication;
                        break;

                    case 0:
                        result = OutputKind.WindowsApplication;
                        break;

                    case 2:
                        result = OutputKind.Library;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Get the references of the current project.
        /// </summary>
        /// <param name="references">List where to store references.</param>
        private void AddProjectReferences(List<IReference> references)
        {
            VSProject vsProject = null;
            VSLangProj.References vsReferences = null;
            ProjectReferenceAdapter reference;

            vsProject = this.VsProject;
            if (vsProject != null)
            {
                vsReferences = vsProject.References;
                if (vsReferences != null)
                {
                    if (vsReferences.Count > 0)
                    {
                        // Each native reference is enumerated as Reference3 and wrapped in a
                        // ProjectReferenceAdapter. The wrappers are appended to the caller's list
                        // in DTE order.
                        foreach (Reference3 vsdReference in vsReferences)
                        {
                            reference = new ProjectReferenceAdapter(this.host, vsdReference);
                            references.Add(reference);
                        }
                    }
                }
            }
        }

        private void AddWebSiteReferences(List<IReference> references)
        {
            VSWebSite vsProject = null;
            AssemblyReferences vsReferences = null;
            WebReferenceAdapter reference;

            vsProject = this.WebSite;
            if (vsProject != null)
            {
                try
                {
                    // A web site that throws NotImplementedException for References is treated as
                    // having no references.
                    vsReferences = vsProject.References;
                }
                catch (NotImplementedException)
                {
                }

                if (vsReferences != null)
                {
                    if (vsReferences.Count > 0)
                    {
                        foreach (AssemblyReference vsdReference in vsReferences)
                        {
                            reference = new WebReferenceAdapter(this.host, vsdReference);
                            references.Add(reference);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the references of the project.
        /// </summary>
        /// <value>The references of the project.</value>
        public List<IReference> References
        {
            get
            {
                var result = new List<IReference>();

                try
                {
                    // Project references are tried first, and web-site references are added only
                    // when that gives nothing, so the list never mixes the two kinds. A project
                    // with no references also takes the second path, where WebSite is null and
                    // nothing is added. Other exceptions go to host.HandleException, and the
                    // partial list is returned.
                    this.AddProjectReferences(result);
                    if (result.Count == 0)
                    {
                        try
                        {
                            this.AddWebSiteReferences(result);
                        }
                        catch (FileNotFoundException)
                        {
                        }
                    }
                }
                catch (Exception exc)
                {
                    this.host.HandleException(exc, "");
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the template file name.
        /// </summary>
        /// <param name="itemKind">Type of item to create.</param>
        /// <param name="projectType">Type of the project (VB.NET, C#.NET, ...)</param>
        /// <returns></returns>
        private static string GetTemplateBaseName(TemplateKind itemKind, AssemblyOrigin projectType)
        {
            // Module shares the Class template, and TextFile depends on the language. Any kind or
            // language not listed here returns null.
            var result = default(string);

            switch (itemKind)
            {
                case TemplateKind.Class:
                    result = "Class";
                    break;

                case TemplateKind.Form:
                    result = "Form";
                    break;

                case TemplateKind.UserControl:
                    result = "UserControl";
                    break;

                case TemplateKind.WpfUserControl:
                    result = "WPFUserControl";
                    break;

                case TemplateKind.Module:
                    result = "Class";
                    break;

                case TemplateKind.TextFile:
                    switch (projectType)
                    {
                        case AssemblyOrigin.VisualBasic:
                            result = "Text";
                            break;

                        case AssemblyOrigin.CSharp:
                            result = "TextFile";
                            break;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the template name.
        /// </summary>
        /// <param name="itemKind">Type of item to create.</param>
        /// <param name="projectType">Type of the project (VB.NET, C#.NET, ...)</param>
        /// <returns></returns>
        private string GetTemplatePath(TemplateKind itemKind, AssemblyOrigin projectType)
        {
            var result = default(string);
            string name = null;
            string language = null;

            try
            {
                // The base name gets a ".zip" suffix, e.g. Form becomes "Form.zip", and the
                // solution adapter resolves it for the language name of the project type. The
                // host's Solution must be a SolutionAdapter; any failure is rethrown as
                // InvalidOperationException.
                name = GetTemplateBaseName(itemKind, projectType);
                name += ".zip";
                language = SolutionAdapter.LanguageName(projectType);

                if (string.IsNullOrEmpty(result))
                {
                    var folder = (SolutionAdapter) this.host.Solution;
                    result = folder.GetItemTemplate(name, language);
                }
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException(exc.ToString());
            }

            return result;
        }

        /// <summary>
        /// Adds a file to the current project.
        /// </summary>
        /// <param name="fileName">Name of the file to add.</param>
        /// <param name="fileType">Type of the file to add (class, page, user control ...).</param>
        /// <param name="folderName">Where to add the file (folder).</param>
        /// <param name="templateName">Name of the item to create from the template</param>
        /// <returns>Object that represents the added item, or null if not found.</returns>
        public IHierarchyNode AddTemplateItem(string fileName, TemplateKind fileType, string folderName, string templateName)
        {
            IHierarchyNode result;
            string fileNameToSearch = null;
            ProjectItems projectItems;
            ProjectItemAdapter folder;
            ProjectItem projectItem;

            // The template follows this project's language, fixed at construction.
            fileNameToSearch = this.GetTemplatePath(fileType, this.languageKind);

            // Determines the destination folder
            // (NOTE: does not work with subfolder. Should use the Path.GetFilename in this case)
            if (string.IsNullOrEmpty(folderName))
                projectItems = this.dteProject.ProjectItems;
            else
            {
                // An existing folder is matched by name only, at any depth, using a silent lookup.
                // If none exists, AddFolder creates one in the project's top-level items.
                folder = (ProjectItemAdapter) this.FindProjectItem(folderName, AddMode.ByName, LookupOptions2.Silent);
                if (folder == null)
                    folder = (ProjectItemAdapter) this.AddFolder(folderName);

                projectItem = (ProjectItem) folder.RawProjectItem;
                projectItems = projectItem.ProjectItems;
            }

            // After AddFromTemplate, the new item is looked up by the requested name with
            // ShowMessage, so a lookup that finds nothing shows a message and returns null.
            projectItems.AddFromTemplate(fileNameToSearch, templateName);

            // Returned name could have a different name than the one specified
            result = this.FindProjectItem(templateName, AddMode.ByName, LookupOptions2.ShowMessage);

            return result;
        }

        /// <summary>
        /// Specifies the active configuration of the current project.
        /// </summary>
        /// <value>The active configuration of the current project.</value>
        public ConfigurationItemBase ActiveConfiguration
        {
            get
            {
                var result = default(ConfigurationItemBase);
                ConfigurationManager mgr = null;
                Configuration config = null;

                try
                {
                    // Each read creates a new ConfigurationAdapter for the active configuration,
                    // and gives null when there is none.
                    mgr = this.dteProject.ConfigurationManager;
                    if (mgr != null)
                    {
                        config = mgr.ActiveConfiguration;
                        if (config != null)
                            result = new ConfigurationAdapter(this.host, this, config);
                    }
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        private ProjectKind Kind
        {
            get
            {
                // Detection runs at most once per adapter, so the first result is kept for its
                // whole lifetime.
                if (!this.cachedKindResolved)
                {
                    this.cachedKind = this.DetectProjectKind();
                    this.cachedKindResolved = true;
                }

                return this.cachedKind;
            }
        }

        /// <summary>
        /// Specifies if the items of the project must be included for a specific kind.
        /// </summary>
        /// <param name="action">Kind to check.</param>
        /// <returns></returns>
        public bool ShouldIncludeItems(AssemblyOrigin action)
        {
            var result = false;
            AssemblyOrigin projectType;
            ProjectKind projectKind;
            var projectName = "";

            projectName = this.ProjectName;
            // A project with a null or empty name never contributes items.
            if (!string.IsNullOrEmpty(projectName))
            {
                projectKind = this.Kind;
                // A StandardProject accepts Any, or any action that shares a bit with
                // AssemblyOrigin.Other. Deployable and web-application projects accept only Any,
                // and WebSiteProject accepts every action. Other kinds defer to the host's
                // language check, except that an Unknown language is accepted only for
                // WebSiteBased. Example: asked with Other, a DeployableProject is excluded and a
                // StandardProject is included.
                switch (projectKind)
                {
                    case ProjectKind.WebSiteProject:
                        result = true;
                        break;

                    case ProjectKind.StandardProject:
                        if (action == AssemblyOrigin.Any)
                            result = true;
                        else if ((action & AssemblyOrigin.Other) != 0)
                            result = true;
                        break;
                    case ProjectKind.DeployableProject:
                        if (action == AssemblyOrigin.Any)
                            result = true;
                        break;
                    case ProjectKind.WebApplicationProject:
                        if (action == AssemblyOrigin.Any)
                            result = true;
                        break;
                    default:
                        projectType = this.Language;
                        if (projectType == AssemblyOrigin.Unknown)
                        {
                            if (projectKind == ProjectKind.WebSiteBased)
                                result = true;
                        }
                        else
                            result = this.host.CheckLanguageSupported(projectType, action, projectName, ErrorMode.None);

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Specifies if the project is a web site.
        /// </summary>
        /// <returns></returns>
        public bool IsWebSite
        {
            get
            {
                var result = false;
                ProjectKind projectKind = ProjectKind.Unknown;

                // Only the two GUID-detected web kinds count. WebSiteBased and
                // WebApplicationBased, found through the project object or the extender names,
                // report false here.
                projectKind = this.Kind;
                switch (projectKind)
                {
                    case ProjectKind.WebSiteProject:
                    case ProjectKind.WebApplicationProject:
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the assemblies defined by the InternalsVisibleTo attribute.
        /// </summary>
        /// <value>The assemblies defined by the InternalsVisibleTo attribute.</value>
        public List<string> FriendAssemblies
        {
            get
            {
                var result = new List<string>();
                var item = default(IHierarchyNode);
                List<CodeElement2> attributes = null;
                CodeAttribute2 attribute = null;
                string actualValue = null;

                // AssemblyInfo's attributes
                item = this.GetAssemblyInfoItem();
                if (item != null)
                {
                    attributes = item.CodeElements;
                    if (attributes != null)
                    {
                        foreach (CodeElementAdapter attribute1 in attributes)
                        {
                            if (attribute1.Name == "InternalsVisibleTo")
                            {
                                try
                                {
                                    // The native element is cast to CodeAttribute2. The catch sits
                                    // inside the element loop, so a failing cast or argument read
                                    // skips only the rest of that attribute.
                                    attribute = (CodeAttribute2) attribute1.NativeElement;
                                    foreach (CodeAttributeArgument argument in attribute.Arguments)
                                    {
                                        actualValue = argument.Value;
                                        if (!string.IsNullOrEmpty(actualValue))
                                        {
                                            // Remove quotes around content
                                            if (actualValue.StartsWith("\"", StringComparison.Ordinal) &&
                                                actualValue.EndsWith("\"", StringComparison.Ordinal))
                                            {
                                                actualValue = StringHelper.RemoveMatchingCharactersAround(actualValue, '"', '"');
                                            }

                                            // Keep left part until first comma
                                            actualValue = StringHelper.GetFirstOrLastPart(actualValue, ",", SplitMode.Left,
                                                              TrimMode.None);
                                            // Following the two steps above, a quoted argument
                                            // with a key suffix after a comma is reduced to the
                                            // text before that comma, and an unquoted value goes
                                            // straight to the comma step.
                                            result.Add(actualValue);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    if (FileUtilities.IsFatalException(exc))
                                        throw;
                                }
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Only web-site projects read anything: web.config is loaded from the project folder, and
        /// the namespace attribute of each pages/namespaces/add entry is appended. Any exception,
        /// including a missing file or an entry without a namespace attribute, stops the read and
        /// keeps the entries already appended.
        /// </summary>
        private void ReadWebConfigImports(List<string> imports)
        {
            VSWebSite vsProject = null;
            string projectFolder = null;
            XmlDocument doc = null;
            XmlNodeList nodes = null;
            string xPath = null;
            string importValue = null;

            vsProject = this.WebSite;
            if (vsProject != null)
            {
                projectFolder = PathHelper.EnsureTrailingBackslash(this.GetProjectPath(PathFormat.FullPath));
                try
                {
                    doc = FileUtilities.LoadXmlDocument(projectFolder + "web.config");
                    xPath = "/configuration/system.web/pages/namespaces/add";

                    nodes = doc.SelectNodes(xPath);
                    if (nodes != null)
                    {
                        if (nodes.Count > 0)
                        {
                            foreach (XmlNode node in nodes)
                            {
                                importValue = node.Attributes.GetNamedItem("namespace").InnerText;
                                imports.Add(importValue);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // eg No permission to read file
                }
            }
        }

        /// <summary>
        /// Gets the web references.
        /// </summary>
        /// <value>The web references.</value>
        public IHierarchyNode WebReferencesFolder
        {
            get
            {
                var result = default(IHierarchyNode);
                ProjectItem node = null;
                VSProject vsProject = null;

                vsProject = this.VsProject;
                if (vsProject != null)
                {
                    try
                    {
                        // Null when the project is not a VSProject or has no web references
                        // folder. The wrapper is built with this adapter as its project.
                        node = vsProject.WebReferencesFolder;
                    }
                    catch (Exception exc)
                    {
                        if (FileUtilities.IsFatalException(exc))
                            throw;
                    }

                    if (node != null)
                        result = new ProjectItemAdapter(this.host, node, this, null, null);
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the imports of the categorie Common Properties > General.
        /// </summary>
        /// <value>The common name spaces.</value>
        public List<string> Imports
        {
            get
            {
                var result = new List<string>();
                VSLangProj.Imports imports = null;
                VSProject vsProject = null;

                try
                {
                    // VSProject projects report their project-level imports; when VsProject is
                    // null, the namespaces come from web.config instead. FileNotFoundException on
                    // that path is ignored, and other non-fatal errors return the imports gathered
                    // so far.
                    vsProject = this.VsProject;

                    // Is the object interface supported?
                    if (vsProject != null)
                    {
                        imports = vsProject.Imports;
                        if (imports != null)
                        {
                            if (imports.Count > 0)
                            {
                                foreach (string import in imports)
                                    result.Add(import);
                            }
                        }
                    }
                    else
                    {
                        // Maybe a website
                        try
                        {
                            this.ReadWebConfigImports(result);
                        }
                        catch (FileNotFoundException)
                        {
                        }
                    }
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the type GUIDs of the project.
        /// </summary>
        /// <value>The types.</value>
        private List<string> GetTypeGuids()
        {
            var result = new List<string>();
            var aggregatedTypes = "";

            try
            {
                // Splits the semicolon-separated list into upper-cased entries, e.g. "{a};{b}"
                // gives "{A}" and "{B}", and a trailing semicolon adds an empty entry. Exceptions
                // go to host.HandleException, and an empty or partial list is returned.
                aggregatedTypes = this.GetAggregateTypeGuids();
                if (!string.IsNullOrEmpty(aggregatedTypes))
                {
                    if (aggregatedTypes.IndexOf(";", StringComparison.Ordinal) == -1)
                        result.Add(aggregatedTypes.ToUpperInvariant());
                    else
                    {
                        foreach (string type in aggregatedTypes.Split(';'))
                            result.Add(type.ToUpperInvariant());
                    }
                }
            }
            catch (Exception exc)
            {
                this.host.HandleException(exc, "");
            }

            return result;
        }

        /// <summary>
        /// Never returns null: a null project, a null UniqueName or a non-fatal failure all give an
        /// empty string, which GetMatchingChildren then compares like any other name.
        /// </summary>
        public static string GetUniqueName(Project project)
        {
            string result = null;

            if (project != null)
            {
                try
                {
                    result = project.UniqueName;
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }
            }

            if (result == null)
                result = "";

            return result;
        }

        // General
        /// <summary>
        /// Gets the product.
        /// </summary>
        /// <value>The product.</value>
        public string Product
        {
            get
            {
                var result = "";

                result = this.GetPropertyString("Product");

                return result;
            }
        }

        /// <summary>
        /// Gets the name of the project (the same as ProjectName).
        /// </summary>
        /// <value>The name of the project.</value>
        public string Name
        {
            get { return this.ProjectName; }
        }

        /// <summary>
        /// Gets the display name of the project.
        /// </summary>
        /// <value>The display name of the project.</value>
        /// <remarks>Can be different from the file name</remarks>
        public string ProjectName
        {
            get
            {
                var result = default(string);

                // In VB.NET, C#, ... the display name is the "Name" property
                try
                {
                    // The result is null after a non-fatal failure; DisplayName and
                    // ShouldIncludeItems treat that like an empty name.
                    result = this.dteProject.Name;
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the UniqueName of the project.
        /// </summary>
        /// <value>The UniqueName of the project.</value>
        public string UniqueName
        {
            get
            {
                var result = default(string);

                result = GetUniqueName(this.dteProject);

                return result;
            }
        }

        /// <summary>
        /// Gets the project that contains the current project.
        /// </summary>
        /// <value>The parent project.</value>
        public AssemblyFolder ParentProject
        {
            get
            {
                var result = default(AssemblyFolder);
                IHierarchyNode item = null;

                // Taken from the DocumentModel of the DTE parent item's adapter. It is null when
                // there is no parent item, which ends the CountAncestors recursion.
                item = this.GetParentItem();
                if (item != null)
                    result = item.DocumentModel;

                return result;
            }
        }

        /// <summary>
        /// Sets the value of VS.NET property.
        /// </summary>
        /// <param name="name">Name of the property to set its value.</param>
        /// <param name="value">Value to set.</param>
        internal void SetProperty(string name, object value)
        {
            Property property = null;

            if (this.dteProject != null)
            {
                // Missing properties and non-fatal write failures are ignored, so callers cannot
                // tell whether the value was stored.
                property = this.GetDteProperty(name);
                if (property != null)
                {
                    try
                    {
                        property.Value = value;
                    }
                    catch (Exception exc)
                    {
                        if (FileUtilities.IsFatalException(exc))
                            throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the programming language of the project.
        /// </summary>
        /// <value>The programming language</value>
        public string CodeLanguage
        {
            get
            {
                var result = "";
                CodeModel model = null;

                // Throws an exception in Website projects
                // "The code model is not available for this document."
                try
                {
                    // The result feeds CodeSnippets.GetKindFromGuid in the constructor. It is the
                    // code-model language string, or the kind GUID when CodeModel is null; a
                    // NotImplementedException leaves an empty string.
                    model = this.dteProject.CodeModel;
                    if (model != null)
                        result = model.Language;
                    else
                        result = this.GetKindGuid()
                            ; // For a website, the CodeModel is null. We can take VB or C# language from the project's GUID.
                }
                catch (NotImplementedException)
                {
                    // Specific to WebSite, the property should return null, but it throws an exception
                }
                catch (Exception exc)
                {
                    if (FileUtilities.IsFatalException(exc))
                        throw;
                }

                return result;
            }
        }

        /// <summary>
        /// Does the project file exist?
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileNameIsFullPath">Specifies if the filename is complete path.</param>
        /// <returns></returns>
        public IHierarchyNode GetChildItem(string fileName, bool fileNameIsFullPath)
        {
            return null;
        }

        /// <summary>
        /// Gets the property of the VS.NET project.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns></returns>
        public object GetPropertyValue(string name)
        {
            var result = null as object;
            Property _property = null;

            // Two computed keys bypass the DTE property list. The literal text
            // Properties.Item("TargetFramework").Value returns the hex framework string, and
            // "TypeGuids" returns a List<string>, so the returned type depends on the key. Any
            // other name is read from the DTE properties, and only names unknown there are passed
            // to host.ReadProperty with the raw project.
            switch (name)
            {
                // Specific calculation
                // Return Framework version used on the target computer in Hexadecimal (ex: 3.0 --> 30000)
                case "Properties.Item(\"TargetFramework\").Value":
                    result = this.TargetFrameworkVersion;
                    break;

                case "TypeGuids":
                    // Function to mimic IVsAggregatableProject
                    result = this.GetTypeGuids();
                    break;

                default:
                    // First, try to get value inside VS.NET properties list
                    _property = this.GetDteProperty(name);
                    if (_property != null)
                    {
                        try
                        {
                            // A property that exists but throws a non-fatal exception on read
                            // returns null without asking the host.
                            result = _property.Value;
                        }
                        catch (Exception exc)
                        {
                            if (FileUtilities.IsFatalException(exc))
                                throw;
                        }
                    }
                    else
                    {
                        // Maybe an EnvDTE property is specified
                        result = this.host.ReadProperty(this.ComProject, name);
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Sorts projects: web sites first, then by name.
        /// </summary>
        internal class ProjectSortComparer : IComparer<AssemblyFolder>
        {
            int IComparer<AssemblyFolder>.Compare(AssemblyFolder project1, AssemblyFolder project2)
            {
                return Compare(project1, project2);
            }

            private static int Compare(AssemblyFolder project1, AssemblyFolder project2)
            {
                var result = 0;

                // In alphabetical order
                bool prj1IsWeb = default(bool);
                bool prj2IsWeb = default(bool);
                // Web sites come before all other projects. Ties go to a case-insensitive ordinal
                // comparison of names, so a web site named "Zeta" precedes a project named
                // "Alpha", and two web sites compare by name alone.
                prj1IsWeb = project1.IsWebSite;
                prj2IsWeb = project2.IsWebSite;
                if (prj1IsWeb && !prj2IsWeb)
                    result = -1;
                else if (!prj1IsWeb & prj2IsWeb)
                    result = 1;
                else
                    result = string.Compare(project1.ProjectName, project2.ProjectName, StringComparison.OrdinalIgnoreCase);

                return result;
            }
        }

        /// <summary>
        /// Outcome of GetMatchKind. Excluded items are skipped, Included ones are descended into
        /// like folders, and Candidate ones are handled as files.
        /// </summary>
        internal enum ItemMatchKind
        {
            Excluded,
            Included,
            Candidate
        }

        /// <summary>
        /// The four values after Unknown come from the kind GUID; WebSiteBased and
        /// WebApplicationBased come from the fallback checks in DetectProjectKind.
        /// </summary>
        private enum ProjectKind
        {
            Unknown,
            WebSiteProject,
            WebApplicationProject,
            StandardProject,
            DeployableProject,
            WebSiteBased,
            WebApplicationBased
        }

        /// <summary>
        /// Compared exactly and case-sensitively with each extender name in GetKindFromExtenders.
        /// </summary>
        private const string WebApplicationExtender = "WebApplication";

        public void Dispose()
        {
        }
    }
}
