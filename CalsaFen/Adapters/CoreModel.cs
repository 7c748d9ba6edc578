/*
 * Adapts the Visual Studio automation objects to the interfaces the core uses for a host. The
 * adapted objects are the solution, projects, references, project items, code elements, windows,
 * Solution Explorer, text documents and edit points. Each partial class maps an interface member
 * onto a member of its other part and converts enums on the way, such as LoadMode to
 * ProjectSearchKey, AssemblyOrigin to HostFeature, and PointFlags to SearchMode. SolutionAdapter
 * keeps a table of wrapped project-event handlers, so that removing a core handler detaches the
 * same delegate that adding it attached. TextCursor owns an EditPoint and its document, and builds
 * every cursor it returns on that same document. Its text search reads the text between the cursor
 * and a bound, runs a Regex over that text, and converts each match's character offset back into a
 * line and a column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnvDTE;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using CalsaFen.ObjectModel;
using AccessKind = CalsaFen.ObjectModel.AccessKind;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using CoreProjectEventArgs = CalsaFen.HostExtensibility.Abstractions.ProjectEventArgs;
using ScopeKind = CalsaFen.HostExtensibility.Abstractions.ScopeKind;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The solution of Visual Studio as the core sees the host's projects (the twin of the VBA editor's ProjectWatcher).
    /// </summary>
    internal partial class SolutionAdapter : IHostItem2
    {
        /// <summary>
        /// Handlers added here join the solution's own SolutionOpened event, so they run when a
        /// solution opens.
        /// </summary>
        event EventHandler IHostItem2.ProjectsLoaded
        {
            add { this.SolutionOpened += value; }
            remove { this.SolutionOpened -= value; }
        }

        /// <summary>
        /// The core's unload notification is the solution's SolutionClosed event.
        /// </summary>
        event EventHandler IHostItem2.ProjectsUnloaded
        {
            add { this.SolutionClosed += value; }
            remove { this.SolutionClosed -= value; }
        }

        /// <summary>
        /// This also maps to SolutionOpened, like ProjectsLoaded. A handler subscribed to both core
        /// events is therefore called twice when a solution opens.
        /// </summary>
        event EventHandler IHostItem2.SolutionChanged
        {
            add { this.SolutionOpened += value; }
            remove { this.SolutionOpened -= value; }
        }

        /// <summary>
        /// Core handlers join the adapter's Refreshed event, which the explicit IHostItem2.Refresh
        /// below raises.
        /// </summary>
        event EventHandler IHostItem2.Refreshed
        {
            add { this.Refreshed += value; }
            remove { this.Refreshed -= value; }
        }

        /// <summary>Visual Studio raises no event when a project's state changes.</summary>
        event EventHandler<ProjectStateEventArgs> IHostItem2.ProjectStateChanged
        {
            // Subscribing and unsubscribing are both accepted and discarded. A core handler passed
            // here is never called and no reference to it is kept.
            add { }
            remove { }
        }

        /// <summary>Visual Studio raises no event when a project becomes the active one.</summary>
        event EventHandler<CoreProjectEventArgs> IHostItem2.ProjectActivated
        {
            // Subscriptions are discarded in the same way, so the core's ProjectActivated handlers
            // never run.
            add { }
            remove { }
        }

        /// <summary>
        /// Maps each core handler to the wrapper made for it, so that remove can pass the very
        /// delegate that add subscribed. A fresh lambda would not be equal to the subscribed one,
        /// and -= would then leave the handler attached. Entries are never taken out, and one
        /// handler added to both ProjectAdded and ProjectRemoved shares a single wrapper.
        /// </summary>
        private readonly Dictionary<EventHandler<CoreProjectEventArgs>, EventHandler<ProjectEventArgs>> projectHandlers =
            new Dictionary<EventHandler<CoreProjectEventArgs>, EventHandler<ProjectEventArgs>>();

        /// <summary>
        /// ForCore returns the cached wrapper, so the add and remove accessors here work on the
        /// same delegate instance.
        /// </summary>
        event EventHandler<CoreProjectEventArgs> IHostItem2.ProjectAdded
        {
            add { this.ProjectAdded += this.ForCore(value); }
            remove { this.ProjectAdded -= this.ForCore(value); }
        }

        event EventHandler<CoreProjectEventArgs> IHostItem2.ProjectRemoved
        {
            add { this.ProjectRemoved += this.ForCore(value); }
            remove { this.ProjectRemoved -= this.ForCore(value); }
        }

        /// <summary>
        /// The handler of the solution's project event that hands the project on to a core handler.
        /// </summary>
        private EventHandler<ProjectEventArgs> ForCore(EventHandler<CoreProjectEventArgs> handler)
        {
            // Delegates used as keys compare by target and method. The same method on the same
            // object, passed as a new delegate, therefore finds the wrapper made earlier.
            EventHandler<ProjectEventArgs> adapted;
            if (!this.projectHandlers.TryGetValue(handler, out adapted))
            {
                // The wrapper drops the native sender and reports this adapter as the sender. It
                // passes the project on inside the core's own event-args type.
                adapted = (sender, e) => handler(this, new CoreProjectEventArgs(e.Project));
                this.projectHandlers.Add(handler, adapted);
            }
            return adapted;
        }

        public string DisplayName
        {
            // The core's display name is the solution label held by the other part of this class.
            get { return this.SolutionLabel; }
        }

        public object GetPropertyValue(PropertyKind kind, PropertyLookupOptions options)
        {
            // Every property kind and lookup option gets the NotSupported marker rather than a
            // value.
            return PropertyResult.NotSupported;
        }

        public HostSession FindChildProject(string projectFilePath)
        {
            // The lookup is by full path and silent. The as-cast yields null both when nothing is
            // found and when the result is not a HostSession.
            return this.FindProject(projectFilePath, ProjectSearchKey.FullPath, LookupOptions2.Silent) as HostSession;
        }

        public IProjectComponent CreateProject(string name, string fileName, HostFeature feature, ProjectType projectType, string location)
        {
            // Only HostFeature.VisualBasic gives a Visual Basic project; any other feature gives
            // C#. For example, HostFeature.None creates a C# class library.
            AssemblyOrigin language = feature == HostFeature.VisualBasic ? AssemblyOrigin.VisualBasic : AssemblyOrigin.CSharp;
            // The template is always a class library. The solution's CreateProject takes the
            // location before the language and the file name last.
            return this.CreateProject(name, location, language, ProjectTemplateKind.ClassLibrary, fileName) as IProjectComponent;
        }

        string IHostItem2.Refresh()
        {
            // Raises Refreshed for the handlers subscribed through the IHostItem2 event, then
            // returns the solution's Name.
            this.Refreshed?.Invoke(this, EventArgs.Empty);
            return this.Name;
        }

        public void SetFlag(bool expandNodes)
        {
        }

        public string ClearComponents(string firstValue, string secondValue)
        {
            return "";
        }

        public string GetFileName(NameKind nameKind, PathOption pathOption)
        {
            string path;
            // With ActiveProject the path is the active project's full path, or "" when no project
            // is active. Any other option gives the solution's own full path.
            if (pathOption == PathOption.ActiveProject)
            {
                IProjectComponent project = this.ActiveProject;
                path = project == null ? "" : project.GetName(NameKind.FullPath);
            }
            else
            {
                path = this.GetPath(PathFormat.FullPath, LookupOptions2.Silent, PathScope.Default);
            }
            // With NameKind.FileName only the file part is kept; for example, a solution at
            // C:\src\App.sln gives App.sln.
            return nameKind == NameKind.FileName ? PathHelper.GetFileName(path) : path;
        }

        /// <summary>
        /// The project of the active document, else the first project the solution explorer has selected.
        /// </summary>
        private IProjectComponent ActiveProject
        {
            get
            {
                IProjectComponent project = null;
                // ActiveSolutionProjects comes back as an object array. Only its first element is
                // used, and only when it is an EnvDTE.Project.
                EnvDTE80.DTE2 dte = (EnvDTE80.DTE2)this.host.Application;
                object[] active = dte.ActiveSolutionProjects as object[];
                if (active != null && active.Length > 0 && active[0] is EnvDTE.Project)
                {
                    // Each read builds a new ProjectAdapter, so two reads give two distinct
                    // objects for the same project.
                    project = new ProjectAdapter(this.host, (EnvDTE.Project)active[0], null);
                }
                return project;
            }
        }

        public List<IProjectComponent> CollectProjects(HostFeature sortType)
        {
            // Projects of every language are taken. Cast throws InvalidCastException if one of
            // them does not implement IProjectComponent.
            return this.GetProjects(AssemblyOrigin.All).Cast<IProjectComponent>().ToList();
        }

        public List<IProjectComponent> CollectProjectTree(HostFeature sortType)
        {
            // Same as CollectProjects, but taken from the project tree of the solution.
            return this.GetProjectTree(AssemblyOrigin.All).Cast<IProjectComponent>().ToList();
        }

        public IProjectComponent FindProject(string value, LoadMode loadMode)
        {
            // FilePath searches by full path, FileName by base name, and Name by name. Any other
            // load mode searches by unique name.
            ProjectSearchKey key = loadMode == LoadMode.FilePath ? ProjectSearchKey.FullPath
                : loadMode == LoadMode.FileName ? ProjectSearchKey.BaseName : loadMode == LoadMode.Name ? ProjectSearchKey.Name : ProjectSearchKey.UniqueName;
            if (key == ProjectSearchKey.BaseName)
            {
                // For a base-name search the value is first put through
                // GetFileNameWithoutExtension, so a name given with its extension can match the
                // project's base name.
                value = PathHelper.GetFileNameWithoutExtension(value);
            }
            return this.FindProject(value, key, LookupOptions2.Silent) as IProjectComponent;
        }

        public object GetExtenderProperty(string name)
        {
            // The extender property is read through the solution's own GetProperty by name.
            return this.GetProperty(name);
        }

        /// <summary>
        /// The value is only stored here; nothing in this class reads it.
        /// </summary>
        public IAddInState SelectedItem { get; set; }

        public List<IAddInState> Items
        {
            // Each read returns a new empty list, so items added to it are lost.
            get { return new List<IAddInState>(); }
        }

        public List<string> ReferenceNames
        {
            // Reference names are gathered from every project, and Distinct removes repeats with
            // case-sensitive ordinal comparison. For example, "System" and "system" both stay.
            get { return this.CollectProjects(HostFeature.None).SelectMany(p => p.ReferenceNames).Distinct().ToList(); }
        }

        public List<string> ReferencePaths
        {
            // Every reference's full library path across all projects, with repeats removed.
            // References without a path collapse into one empty or null entry.
            get { return this.CollectProjects(HostFeature.None).SelectMany(p => p.References).Select(r => r.GetLibraryPath(NameKind.FullPath)).Distinct().ToList(); }
        }

        public List<IProjectComponent> ChildProjects
        {
            // Recomputed from the project tree on every read, so callers get a new list each time.
            get { return this.CollectProjectTree(HostFeature.None); }
        }

        public bool HasProjects()
        {
            // Whether the solution has any items, taken from the other part's ItemCount.
            return this.ItemCount > 0;
        }

        public void OpenFile(string url)
        {
            // The URL is opened in an editor window through the host.
            this.host.OpenWindow(url, ActionKind.EditorWindow);
        }

        public void ConnectEvents()
        {
        }
    }

    /// <summary>
    /// A project of Visual Studio as the core sees a project (the twin of the VBA editor's VbProjectNode).
    /// </summary>
    internal partial class ProjectAdapter : IProjectComponent
    {
        /// <summary>
        /// Like the solution adapter, the project answers NotSupported for every property kind.
        /// </summary>
        public object GetPropertyValue(PropertyKind kind, PropertyLookupOptions options)
        {
            return PropertyResult.NotSupported;
        }

        public HostSession FindChildProject(string projectFilePath)
        {
            // Only children that are ProjectAdapter instances are searched. Their full paths are
            // compared with ordinal case-insensitive matching, and the first match or null is
            // returned.
            return this.ChildProjects.OfType<ProjectAdapter>().FirstOrDefault(p => string.Equals(p.GetProjectPath(PathFormat.FullPath), projectFilePath, StringComparison.OrdinalIgnoreCase));
        }

        public List<string> GetPendingFiles()
        {
            // Visual Studio projects report no pending files; each call returns a new empty list.
            return new List<string>();
        }

        public ElementContainer AddComponent(string componentName, ComponentRequest request, string comment, string exportPath)
        {
            // Form maps to the form template and Module to the module template. Every other
            // request, class included, maps to the class template.
            TemplateKind kind = request == ComponentRequest.Form ? TemplateKind.Form : request == ComponentRequest.Module ? TemplateKind.Module : TemplateKind.Class;
            // The item is added from the template by name only. The as-cast gives null if the new
            // node is not an ElementContainer.
            return this.AddTemplateItem(componentName, kind, "", "") as ElementContainer;
        }

        public ElementContainer GetComponentItem(string componentName, bool create)
        {
            // Only looks an existing item up by name, silently. Null comes back when the lookup
            // finds nothing or finds a node that is not an ElementContainer.
            return this.FindProjectItem(componentName, AddMode.ByName, LookupOptions2.Silent) as ElementContainer;
        }

        public void ImportFiles(List<string> files)
        {
            foreach (string file in files)
            {
                // Files are added through DTE's AddFromFile in list order. If one add throws, the
                // files before it stay added.
                this.dteProject.ProjectItems.AddFromFile(file);
            }
        }

        public void ExportToFolder(string folder)
        {
            // Only top-level items that are ElementContainer are copied; nested items are not.
            foreach (ElementContainer item in this.TopLevelItems.OfType<ElementContainer>())
            {
                string path = item.GetName(NameKind.FullPath);
                // Each file keeps its name in the target folder and overwrites any existing copy.
                // For example, C:\p\A.cs with folder D:\out becomes D:\out\A.cs.
                this.host.OperatingSystem.FileSystem.CopyFile(path, PathHelper.Combine(folder, PathHelper.GetFileName(path)), true);
            }
        }

        public void ExportAndReimport()
        {
        }

        public string BuildFileNameRelative
        {
            // The relative build name is the project's OutputPath from the other part.
            get { return this.OutputPath; }
        }

        public string BuildFileName
        {
            get { return this.OutputFileName; }
            // Writing goes straight to the DTE project property named OutputFileName; reading goes
            // through the other part's OutputFileName.
            set { this.SetDteProperty("OutputFileName", value); }
        }

        private void SetDteProperty(string name, object value)
        {
            // The property must already exist on the DTE project. An unknown name makes the DTE
            // Item call fail instead of adding a property.
            this.dteProject.Properties.Item(name).Value = value;
        }

        void IProjectComponent.Refresh()
        {
        }

        public void AddReferenceProject(IProjectComponent project)
        {
            // A direct cast, so a project that is not an AssemblyFolder throws
            // InvalidCastException rather than being skipped.
            this.AddProjectReference((AssemblyFolder)project);
        }

        public void DetachFile(string filePath)
        {
        }

        public void AddReferenceFile(string filePath)
        {
            // A file reference is added as an assembly reference of the project.
            this.AddAssemblyReference(filePath);
        }

        public void AttachFile(string filePath)
        {
            // Attaching a file adds it to the project's items through DTE, the same call
            // ImportFiles uses for each file.
            this.dteProject.ProjectItems.AddFromFile(filePath);
        }

        public void OnFileChanged(string filePath)
        {
        }

        public void RemoveProjectReferences()
        {
            // Every reference of the project is removed, not only the references to other
            // projects.
            this.RemoveAllReferences();
        }

        public void ResetOutput(string outputPath)
        {
            // Only the active configuration's OutputPath changes; the project's other
            // configurations keep their own paths.
            this.dteProject.ConfigurationManager.ActiveConfiguration.Properties.Item("OutputPath").Value = outputPath;
        }

        public string BuildFileNameAbsolute
        {
            // The absolute build name is the project's full output path from the other part.
            get { return this.FullOutputPath; }
        }

        public ElementContainer FindProjectItem(string fileName, ComponentLoadMode loadMode)
        {
            // Name maps to lookup by name and FileName to lookup by file name. Any other load mode
            // maps to lookup by full path.
            AddMode mode = loadMode == ComponentLoadMode.Name ? AddMode.ByName : loadMode == ComponentLoadMode.FileName ? AddMode.ByFileName : AddMode.ByFullPath;
            return this.FindProjectItem(fileName, mode, LookupOptions2.Silent) as ElementContainer;
        }

        List<IProjectComponent> IProjectComponent.ChildProjects
        {
            // Cast throws if a child project does not implement IProjectComponent.
            get { return this.ChildProjects.Cast<IProjectComponent>().ToList(); }
        }

        /// <summary>
        /// The project's items (ChildItems is a list that nothing fills).
        /// </summary>
        private List<IHierarchyNode> TopLevelItems
        {
            // A null result from GetTopLevelItems becomes an empty list, so the members below can
            // enumerate it without a null check.
            get { return this.GetTopLevelItems(ItemSource.AllItems) ?? new List<IHierarchyNode>(); }
        }

        List<ElementContainer> IProjectComponent.ChildItems
        {
            // Cast throws when a top-level node is not an ElementContainer. ExportToFolder and
            // ModuleItems use OfType, which skips such nodes instead.
            get { return this.TopLevelItems.Cast<ElementContainer>().ToList(); }
        }

        public void CollectProjectItems(List<ElementContainer> items, HostFeature filterProjectItem, CollectMode collectMode, ItemFilter itemFilter, string filter)
        {
            // The nodes are gathered into a local list first and then copied into the caller's
            // list.
            List<IHierarchyNode> nodes = new List<IHierarchyNode>();
            // The caller's list is emptied first, so it comes back empty when the project's
            // language does not match the filter.
            items.Clear();
            // For example, a Visual Basic project with the filter HostFeature.CSharp adds nothing.
            // HostFeature.All accepts every project.
            if (this.ScopeMatches(filterProjectItem))
            {
                // Items of every language and kind are collected, narrowed only by the filter
                // text.
                this.CollectChildItems(nodes, AssemblyOrigin.All, ItemFlags.AllItems, CheckMode.None, filter);
                items.AddRange(nodes.Cast<ElementContainer>());
            }
        }

        public IDocumentItem Document
        {
            get { return null; }
        }

        public string GetName(NameKind nameKind)
        {
            // FileName gives the project file's name and any other kind gives its full path.
            return this.GetProjectPath(nameKind == NameKind.FileName ? PathFormat.FileName : PathFormat.FullPath);
        }

        public int CountItems(CountMode countMode)
        {
            // The count comes from CountAncestors with web sites included, for every count mode.
            return this.CountAncestors(AncestorCountMode.IncludeWebSites);
        }

        public List<string> ReferenceNames
        {
            // Names in the order the project lists its references.
            get { return this.References.Select(r => r.Name).ToList(); }
        }

        IProjectComponent IProjectComponent.Parent
        {
            // Null when the project has no parent project, or when the parent is not an
            // IProjectComponent.
            get { return this.ParentProject as IProjectComponent; }
        }

        public List<string> Dependencies
        {
            // References that are not components are the project references
            // (ReferenceItem.IsNotProject is IsComponent). The dependencies are therefore the
            // names of referenced projects.
            get { return this.References.Where(r => !r.IsComponent).Select(r => r.Name).ToList(); }
        }

        public List<IDocumentItem> Documents
        {
            get { return new List<IDocumentItem>(); }
        }

        public List<string> ExportedFiles
        {
            get { return new List<string>(); }
        }

        public object GetExtenderProperty(string propertyName)
        {
            // This goes to the string overload GetPropertyValue(name), not the PropertyKind
            // overload above that always answers NotSupported.
            return this.GetPropertyValue(propertyName);
        }

        public IProjectReference FindReferenceByName(string name)
        {
            IReference reference = this.FindReference(name);
            // Each call wraps the reference in a new ReferenceItem; null when the project has no
            // reference of that name.
            return reference == null ? null : new ReferenceItem(reference);
        }

        public List<IProjectComponent> FindReferencingProjects(HostFeature feature)
        {
            // The path compared against is this project's full path.
            string path = this.GetProjectPath(PathFormat.FullPath);
            // Returns every project in the solution, filtered by the feature, that has a reference
            // whose project has this full path, compared case-insensitively. File references have
            // no ReferencedFile, so the ?. gives null and they never match.
            return this.host.Solution.CollectProjects(feature)
                .Where(p => p.References.Any(r => string.Equals(r.ReferencedFile?.GetName(NameKind.FullPath), path, StringComparison.OrdinalIgnoreCase)))
                .ToList();
        }

        public bool IsFileLocked(string fileName)
        {
            return false;
        }

        public List<string> SubItemNames
        {
            // Only the names of top-level items; names of nested items are not included.
            get { return this.TopLevelItems.Select(i => i.Name).ToList(); }
        }

        bool IProjectComponent.IsFolder
        {
            // A project whose language is None counts as a folder rather than a code project.
            get { return this.Language == AssemblyOrigin.None; }
        }

        public bool ScopeMatches(HostFeature feature)
        {
            // HostFeature.All matches every project. Otherwise the flags must overlap; for
            // example, Scope VisualBasic matches the filter VisualBasic|CSharp.
            return feature == HostFeature.All || (this.Scope & feature) != 0;
        }

        /// <summary>
        /// The language of the project as a host feature: C# or Visual Basic.
        /// </summary>
        public HostFeature Scope
        {
            // A project that is neither Visual Basic nor C# reports the general Project flag, so
            // only filters containing that flag (or All) select it.
            get { return this.Language == AssemblyOrigin.VisualBasic ? HostFeature.VisualBasic : this.Language == AssemblyOrigin.CSharp ? HostFeature.CSharp : HostFeature.Project; }
        }

        CalsaFen.HostExtensibility.Abstractions.ProjectKind IProjectComponent.Kind
        {
            // Every Visual Studio project reports the standard kind.
            get { return CalsaFen.HostExtensibility.Abstractions.ProjectKind.StandardProject; }
        }

        public List<string> ExcludedFiles
        {
            get { return new List<string>(); }
        }

        List<IProjectReference> IProjectComponent.References
        {
            // Each reference is wrapped in a new ReferenceItem on every read, so wrappers from two
            // reads are different objects.
            get { return this.References.Select(r => (IProjectReference)new ReferenceItem(r)).ToList(); }
        }

        public List<CodeElementInfo> ModuleItems
        {
            // The code elements of all top-level items are flattened into one list, in item order.
            get { return this.TopLevelItems.OfType<ElementContainer>().SelectMany(i => i.CodeElements).ToList(); }
        }

        public string Identity
        {
            // The project is identified by its DTE unique name.
            get { return this.UniqueName; }
        }

        public ElementContainer ProjectItem
        {
            get { return null; }
        }

        public string TransformText(string filePath, string delimiter)
        {
            return "";
        }
    }

    /// <summary>
    /// A reference of a Visual Studio project as the core sees a reference.
    /// </summary>
    internal sealed class ReferenceItem : IProjectReference
    {
        /// <summary>
        /// The solution-side reference that every member reads from.
        /// </summary>
        private readonly IReference reference;

        internal ReferenceItem(IReference reference)
        {
            this.reference = reference;
        }

        private VSLangProj.Reference Native
        {
            // Only a ProjectReferenceAdapter whose native reference is a VSLangProj.Reference
            // gives a value. Otherwise the members below fall back: versions are 0, the
            // description is the name, and Remove does nothing.
            get { return (this.reference as ProjectReferenceAdapter)?.NativeReference as VSLangProj.Reference; }
        }

        public ILibrary ResolveLibrary()
        {
            return null;
        }

        public IProjectComponent ReferencedFile
        {
            // Null for a file reference, or when the referenced project is not an
            // IProjectComponent.
            get { return this.reference.ReferencedProject as IProjectComponent; }
        }

        public bool IsNotProject
        {
            // Component references are the references that are not projects; Dependencies and
            // ReferenceKind rely on this.
            get { return this.reference.IsComponent; }
        }

        public string Name
        {
            get { return this.reference.Name; }
        }

        public string GetLibraryPath(NameKind kind)
        {
            return this.reference.GetPath(kind == NameKind.FileName ? PathFormat.FileName : PathFormat.FullPath);
        }

        public int MajorVersion
        {
            // 0 when the native VSLangProj reference is not available; MinorVersion below works
            // the same way.
            get { return this.Native == null ? 0 : this.Native.MajorVersion; }
        }

        public int MinorVersion
        {
            get { return this.Native == null ? 0 : this.Native.MinorVersion; }
        }

        public string Description
        {
            // Falls back to the reference name when no native reference is available.
            get { return this.Native == null ? this.Name : this.Native.Description; }
        }

        public ReferenceCode ReferenceKind
        {
            // Component references report File, and the rest report Project.
            get { return this.IsNotProject ? ReferenceCode.File : ReferenceCode.Project; }
        }

        public bool IsHidden
        {
            get { return false; }
        }

        public bool IsSystemReference
        {
            // An ordinal, case-sensitive prefix test, plus an exact test for "mscorlib". For
            // example, "System.Xml" and "SystemTools" count, "system.xml" does not, and a null
            // name counts as "" and gives false.
            get { return (this.Name ?? "").StartsWith("System", StringComparison.Ordinal) || this.Name == "mscorlib"; }
        }

        public string Guid
        {
            get { return ""; }
        }

        public bool IsBroken
        {
            // A reference counts as broken when its full library path is null or empty.
            get { return string.IsNullOrEmpty(this.GetLibraryPath(NameKind.FullPath)); }
        }

        public object GetProperty(string name)
        {
            // Only the exact, case-sensitive names "Name" and "Path" are answered; any other name
            // gives null. The object cast gives both branches of the conditional one type.
            return name == "Name" ? this.Name : name == "Path" ? (object)this.GetLibraryPath(NameKind.FullPath) : null;
        }

        public void Remove()
        {
            // Removal goes through VSLangProj only when a native reference is available; otherwise
            // the call does nothing.
            this.Native?.Remove();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A project item of Visual Studio as the core sees a component (the twin of the VBA editor's VbComponentItem).
    /// </summary>
    partial class ProjectItemAdapter : ElementContainer
    {
        /// <summary>
        /// The component's display name is the project item's name.
        /// </summary>
        public string DisplayName
        {
            get { return this.Name; }
        }

        public object GetPropertyValue(PropertyKind kind, PropertyLookupOptions options)
        {
            return PropertyResult.NotSupported;
        }

        public HostSession FindChildProject(string projectFilePath)
        {
            return null;
        }

        public void RemoveItem()
        {
            // Deletion goes through the item's Delete directly; RemoveItem does not call
            // CheckRemovable first, so callers that need the check make it themselves.
            this.Delete();
        }

        public IProjectComponent Item
        {
            // Null when the item's document model is not an IProjectComponent.
            get { return this.DocumentModel as IProjectComponent; }
        }

        public string GetName(NameKind nameKind)
        {
            // FileName gives the item file's name and any other kind gives its full path.
            return this.GetFilePath(nameKind == NameKind.FileName ? PathFormat.FileName : PathFormat.FullPath);
        }

        public List<ElementContainer> GetChildren(ChildrenMode mode)
        {
            // All children are taken; Cast throws if one of them is not an ElementContainer.
            return this.GetChildren(ChildKind.All).Cast<ElementContainer>().ToList();
        }

        public object GetExtenderProperty(string name)
        {
            // The extender property is read by name through the item's ReadProperty.
            return this.ReadProperty(name);
        }

        /// <summary>
        /// Whether the item is no longer in its project.
        /// </summary>
        public bool IsRemoved()
        {
            // An item with a null or empty name is treated as already removed from its project.
            return string.IsNullOrEmpty(this.Name);
        }

        public void CheckRemovable()
        {
            // The References node cannot be removed; any other item passes without an exception.
            if (this.IsReferencesNode)
            {
                throw new ArgumentException("The item cannot be removed: " + this.Name);
            }
        }

        public string Identity
        {
            // Items are identified by the full path of their file.
            get { return this.GetFilePath(PathFormat.FullPath); }
        }

        /// <summary>
        /// The language of the item's code: C# or Visual Basic.
        /// </summary>
        HostFeature ElementContainer.Kind
        {
            // Unlike ProjectAdapter.Scope, which falls back to Project, an item in another
            // language reports None.
            get { return this.Language == AssemblyOrigin.VisualBasic ? HostFeature.VisualBasic : this.Language == AssemblyOrigin.CSharp ? HostFeature.CSharp : HostFeature.None; }
        }

        List<CodeElementInfo> ElementContainer.CodeElements
        {
            get { return this.CodeElements.Cast<CodeElementInfo>().ToList(); }
        }

        public DocumentModel CodeModule
        {
            // Null when the item has no code document, or when that document is not a
            // DocumentModel.
            get { return this.CodeDocument as DocumentModel; }
        }

        public object Type
        {
            // The component type is the item's type description from the other part.
            get { return this.TypeDescription; }
        }
    }

    /// <summary>
    /// A code element of Visual Studio's code model as the core sees one (the twin of the VBA editor's VbCodeModuleItem).
    /// </summary>
    internal partial class CodeElementAdapter : CodeElementInfo
    {
        public string Comment
        {
            // Read by property name; a missing or non-string value becomes "". DocComment below
            // works the same way.
            get { return this.GetPropertyValue("Comment") as string ?? ""; }
        }

        public string DocComment
        {
            get { return this.GetPropertyValue("DocComment") as string ?? ""; }
        }

        public string Signature
        {
            // The signature is the code model's Declaration property, with the same fallback to
            // "".
            get { return this.GetPropertyValue("Declaration") as string ?? ""; }
        }

        public string FullName
        {
            // The full name is the element's qualified name.
            get { return this.QualifiedName; }
        }

        public MemberFlags Access
        {
            get
            {
                // Internal maps to Friend and ProtectedInternal to ProtectedFriend. Private and
                // any access level not listed map to Private.
                switch (this.AccessLevel)
                {
                    case AccessKind.Public:
                        return MemberFlags.Public;
                    case AccessKind.Protected:
                        return MemberFlags.Protected;
                    case AccessKind.Internal:
                        return MemberFlags.Friend;
                    case AccessKind.ProtectedInternal:
                        return MemberFlags.ProtectedFriend;
                    default:
                        return MemberFlags.Private;
                }
            }
        }

        public HostFeature Feature
        {
            // Every language other than Visual Basic is reported as C#.
            get { return this.Language == AssemblyOrigin.VisualBasic ? HostFeature.VisualBasic : HostFeature.CSharp; }
        }

        public CodeElementInfo Parent
        {
            // Null for a top-level element, or when the parent is not a CodeElementInfo.
            get { return this.ParentElement as CodeElementInfo; }
        }

        public string ParentName
        {
            // "" when the element has no parent element.
            get { return this.ParentElement == null ? "" : this.ParentElement.Name; }
        }

        public CodeElementKind Kind
        {
            get { return this.ElementKind; }
        }

        /// <summary>
        /// The get accessor, which this class names SetterElement (its two accessor names are crossed).
        /// </summary>
        CodeElementInfo CodeElementInfo.GetterElement
        {
            get { return this.SetterElement as CodeElementInfo; }
        }

        CodeElementInfo CodeElementInfo.SetterElement
        {
            get { return this.GetterElement as CodeElementInfo; }
        }

        public List<CodeElementInfo> GetChildren()
        {
            // All children are taken, without filtering; Cast throws if one is not a
            // CodeElementInfo.
            return this.GetChildren(ChildFilter.None).Cast<CodeElementInfo>().ToList();
        }

        public IEnumerable<CodeElementInfo> GetDescendants(EntryKind filter)
        {
            // Depth-first and lazy, each child before its own descendants. For example, children A
            // (with B and C) and D are yielded as A, B, C, D.
            foreach (CodeElementInfo child in this.GetChildren())
            {
                yield return child;
                // Each level of nesting adds one iterator, so a deep tree is walked through a
                // chain of nested iterators.
                foreach (CodeElementInfo descendant in child.GetDescendants(filter))
                {
                    yield return descendant;
                }
            }
        }

        public FunctionKind GetMethodKind()
        {
            switch (this.ElementKind)
            {
                // Accessors keep their own kinds, and properties and indexers both map to
                // Property.
                case CodeElementKind.PropertyGet:
                    return FunctionKind.PropertyGet;
                case CodeElementKind.PropertySet:
                    return FunctionKind.PropertySet;
                case CodeElementKind.Property:
                case CodeElementKind.Indexer:
                    return FunctionKind.Property;
                case CodeElementKind.Event:
                    return FunctionKind.Event;
                case CodeElementKind.Function:
                case CodeElementKind.Method:
                    // For functions and methods, the DTE function kind tells constructors,
                    // destructors and operators apart from ordinary methods.
                    switch (this.GetFunctionKind())
                    {
                        case (int)vsCMFunction.vsCMFunctionConstructor:
                            return FunctionKind.Constructor;
                        case (int)vsCMFunction.vsCMFunctionDestructor:
                            return FunctionKind.Destructor;
                        case (int)vsCMFunction.vsCMFunctionOperator:
                            return FunctionKind.Operator;
                    }
                    // Any other method is a Sub when it returns void and a Function otherwise. For
                    // example, void Save() gives Sub and int Count() gives Function.
                    return this.GetTypeKind() == vsCMTypeRef.vsCMTypeRefVoid ? FunctionKind.Sub : FunctionKind.Function;
                default:
                    return FunctionKind.None;
            }
        }

        /// <summary>
        /// A point of the element: the start of its declaration (with the attributes and comments above it when
        /// Inclusive), or its end (the end of its declaration with Header).
        /// </summary>
        public CodeCursor GetPoint(PointKind kind, PointFlags flags)
        {
            // Start asks for the start of the span; every other point kind asks for its end. The
            // as-cast yields null if the span is not a CodeCursor.
            return this.GetSpan(kind == PointKind.Start ? RangeEnd.Start : RangeEnd.End, ToSearchMode(kind, flags)) as CodeCursor;
        }

        public bool IsWithinSpan(CodeCursor cursor, PointFlags startFlags, PointFlags endFlags)
        {
            EditSpan span = cursor as EditSpan;
            // A cursor that is null or not an EditSpan is never within the span.
            return span != null && this.IsWithinSpan(span, ToSearchMode(PointKind.Start, startFlags), ToSearchMode(PointKind.End, endFlags));
        }

        private static SearchMode ToSearchMode(PointKind kind, PointFlags flags)
        {
            // At the start, Inclusive widens the span to the whole element and otherwise stops at
            // the declaration. At the end, Header stops at the declaration; for example, (End, no
            // flags) gives Whole.
            return kind == PointKind.Start ? ((flags & PointFlags.Inclusive) != 0 ? SearchMode.Whole : SearchMode.Declaration)
                : ((flags & PointFlags.Header) != 0 ? SearchMode.Declaration : SearchMode.Whole);
        }

        public bool ContainsLine(int line)
        {
            // Whether the line falls inside the element's line range, from the other part.
            return this.IsInLineRange(line);
        }

        public bool HasAttributes()
        {
            // Any non-empty attribute text counts as having attributes.
            return this.GetAttributeValueText() != "";
        }

        public bool IsAbstract
        {
            // true.Equals gives true only for a boxed bool true; a missing, null or non-bool value
            // gives false without a cast exception. IsGeneric and CanOverride below use the same
            // test.
            get { return true.Equals(this.GetPropertyValue("IsAbstract")); }
        }

        public bool IsIndexer
        {
            get { return this.ElementKind == CodeElementKind.Indexer; }
        }

        public bool IsWriteOnly
        {
            // A missing ReadWrite value becomes 0 before conversion. Convert.ToInt32 turns the
            // boxed enum into its number for the comparison with the write-only kind.
            get { return Convert.ToInt32(this.GetPropertyValue("ReadWrite") ?? 0) == (int)EnvDTE80.vsCMPropertyKind.vsCMPropertyKindWriteOnly; }
        }

        public bool IsReadOnly
        {
            // A field's readonly keyword or a read-only property kind makes the element read-only.
            get { return this.HasReadonlyKeyword || Convert.ToInt32(this.GetPropertyValue("ReadWrite") ?? 0) == (int)EnvDTE80.vsCMPropertyKind.vsCMPropertyKindReadOnly; }
        }

        public bool IsOverloaded
        {
            get { return this.IsOverloadedMember; }
        }

        public bool IsShadowing
        {
            // Shadowing means the override kind is New, that is, the C# new or Visual Basic
            // Shadows modifier.
            get { return Convert.ToInt32(this.GetPropertyValue("OverrideKind") ?? 0) == (int)EnvDTE80.vsCMOverrideKind.vsCMOverrideKindNew; }
        }

        public bool IsOverriding
        {
            // Overriding is read from the override keyword of the other part.
            get { return this.HasOverrideKeyword; }
        }

        public bool IsSealed
        {
            // Sealed is the not-overridable flag of the other part.
            get { return this.IsNotOverridable; }
        }

        public bool IsShared
        {
            // Shared is the static, or Shared, member flag of the other part.
            get { return this.IsSharedMember; }
        }

        public bool IsGeneric
        {
            // Same boxed-true test as IsAbstract, on the IsGeneric property.
            get { return true.Equals(this.GetPropertyValue("IsGeneric")); }
        }

        public bool IsCodeType
        {
            get { return this.IsCodeTypeElement; }
        }

        public bool CanOverride(OverrideScope scope)
        {
            // The answer comes from the code model's CanOverride property for every scope.
            return true.Equals(this.GetPropertyValue("CanOverride"));
        }

        List<CodeElementInfo> CodeElementInfo.NestedMembers
        {
            // Cast throws if a nested member is not a CodeElementInfo.
            get { return this.NestedMembers.Cast<CodeElementInfo>().ToList(); }
        }
    }

    /// <summary>
    /// A window of Visual Studio as the core sees a document window (the twin of the VBA editor's VbeDocumentWindow).
    /// </summary>
    internal partial class DteWindow : DocumentWindow, INamedItem
    {
        public string Name
        {
            // The window's name is its caption.
            get { return this.Caption; }
        }

        public bool HasCodeModule
        {
            // Only editor windows that have a text document count as having a code module.
            get { return this.IsEditorWindow && this.TextDocument != null; }
        }

        public bool IsLoaded
        {
            // A window counts as loaded when it shows a document.
            get { return this.CurrentDocument != null; }
        }

        /// <summary>
        /// Document windows are the documents (LayoutKind.Active); tool windows are not.
        /// </summary>
        public LayoutKind Document
        {
            get { return this.CurrentDocument != null ? LayoutKind.Active : LayoutKind.Explicit; }
        }

        /// <summary>
        /// The text selected in a code window; a designer window has a selection of components, without text.
        /// </summary>
        public IWindowSelection Selection
        {
            get
            {
                // A designer reports the FormsDesigner type with no text.
                // AddInController.ValidateSelection therefore accepts it only when the required
                // selection includes that flag, or is NotRequired or Default.
                if (this.IsDesigner)
                {
                    return new TextSelectionItem(HostFeature.FormsDesigner, "");
                }
                // A window whose selection is not a text selection, such as a tool window, gives a
                // null selection.
                EnvDTE.TextSelection selection = this.window.Selection as EnvDTE.TextSelection;
                return selection == null ? null : new TextSelectionItem(this.LanguageFeature, selection.Text);
            }
        }

        private HostFeature LanguageFeature
        {
            get
            {
                // Without a text document the language is Unknown. Unknown, and any language other
                // than Visual Basic and C#, maps to None, which passes ValidateSelection only for
                // NotRequired or Default.
                AssemblyOrigin language = this.TextDocument == null ? AssemblyOrigin.Unknown : this.TextDocument.Language;
                return language == AssemblyOrigin.VisualBasic ? HostFeature.VisualBasic : language == AssemblyOrigin.CSharp ? HostFeature.CSharp : HostFeature.None;
            }
        }

        /// <summary>
        /// The text editor of Visual Studio shows every code window.
        /// </summary>
        public string EditorProgId
        {
            get { return null; }
        }

        /// <summary>
        /// Whether the window's document has changes not saved (IsDocumentOpen says it).
        /// </summary>
        bool DocumentWindow.IsDirty
        {
            get { return this.IsDocumentOpen; }
        }

        public bool IsTextEditor
        {
            // A text editor is any editor window, whether or not it has a text document.
            get { return this.IsEditorWindow; }
        }

        public bool HasDesignerView
        {
            // HasDesignerView and IsDesigner both read HasDesignerHost, so they always agree.
            get { return this.HasDesignerHost; }
        }

        public bool IsDesigner
        {
            get { return this.HasDesignerHost; }
        }

        public bool IsReadOnlyContext
        {
            // A window whose document cannot be persisted is treated as read-only.
            get { return !this.IsPersistable; }
        }

        public ViewKind ActiveView
        {
            // Only an HTML window whose active tab is not Source reports the Html view. For
            // example, an HTML page on its design tab gives Html, and on its Source tab gives
            // Text.
            get { return this.IsHtml && this.HtmlActiveTab != HtmlTab.Source ? ViewKind.Html : ViewKind.Text; }
        }

        public WindowActivation ActivationState
        {
            get
            {
                // The DTE's active window is compared with this wrapper's window by reference.
                EnvDTE.Window active = ((EnvDTE.DTE)this.host.Application).ActiveWindow;
                return active == this.window ? WindowActivation.Active : WindowActivation.Inactive;
            }
        }

        DocumentModel DocumentWindow.TextDocument
        {
            // Null when the window has no text document, or when it is not a DocumentModel.
            get { return this.TextDocument as DocumentModel; }
        }

        /// <summary>
        /// Closes the window, saving or discarding its changes as the mode says.
        /// </summary>
        public void Activate(ReadMode readMode)
        {
            // Only ReadMode.Save saves; every other mode closes the window and discards its
            // changes.
            this.Close(readMode == ReadMode.Save ? CloseOption.Yes : CloseOption.No);
        }

        public bool Equals(IBaseOptions other)
        {
            // Anything that is not an ActionHandler reaches IsSameWindow as null.
            return this.IsSameWindow(other as ActionHandler);
        }

        /// <summary>
        /// The text selected in a code window, with the language of the window, or a designer's selection.
        /// </summary>
        private sealed class TextSelectionItem : IWindowSelection
        {
            /// <summary>
            /// Stores the selection's type and text unchanged, for the core to read.
            /// </summary>
            internal TextSelectionItem(HostFeature selectionType, string text)
            {
                this.SelectionType = selectionType;
                this.Text = text;
            }

            public HostFeature SelectionType { get; }

            public string Text { get; }
        }
    }

    /// <summary>
    /// The Solution Explorer as the core sees the host's project window.
    /// </summary>
    partial class SolutionTreeWindow : IProjectWindow
    {
        public void ShowWindow()
        {
            // Expands the Solution Explorer tree; whether the expansion succeeded is not reported.
            this.TryExpandTree();
        }

        public IProjectComponent ActiveProject
        {
            // Null when there is no primary project, or when it is not an IProjectComponent.
            get { return this.PrimaryProject as IProjectComponent; }
        }

        public List<IProjectComponent> Projects
        {
            // The projects selected in Solution Explorer; Cast throws on a selected node that is
            // not an IProjectComponent. Components below works the same way for items.
            get { return this.SelectedProjects.Cast<IProjectComponent>().ToList(); }
        }

        public List<ElementContainer> Components
        {
            get { return this.SelectedItems.Cast<ElementContainer>().ToList(); }
        }

        public string Caption
        {
            // The caption is a fixed English string.
            get { return "Solution Explorer"; }
        }

        public bool TryRegister(string projectId, string itemName, RegistrationKind kind, RegistrationOptions options)
        {
            // The item is found by name as a file within the given project and selected. The
            // result says whether that succeeded.
            return this.FindAndSelect(itemName, projectId, SearchKind.File, CalsaFen.Adapters.SelectMode.Select);
        }
    }

    /// <summary>
    /// A Visual Studio text document as the core sees a code document (the twin of the VBA editor's ModuleEditor).
    /// </summary>
    partial class DocumentTextAccessor : DocumentModel
    {
        /// <summary>
        /// Visual Studio documents have no declarations section.
        /// </summary>
        public int GetDeclarationLineCount()
        {
            return this.LineOffset();
        }

        public CodeCursor GetFirstRange()
        {
            // The same point as DocumentStart.
            return this.StartPoint as CodeCursor;
        }

        public CodeCursor GetRange(int line, int charOffset)
        {
            // A cursor at the given line and character offset, made by the other part.
            return this.EditPointAt(line, charOffset) as CodeCursor;
        }

        public CodeCursor DocumentStart
        {
            get { return this.StartPoint as CodeCursor; }
        }

        public CodeCursor DocumentEnd
        {
            get { return this.EndPoint as CodeCursor; }
        }

        CodeCursor DocumentModel.Selection
        {
            // The core's selection is the active point, the caret, not the selected range.
            get { return this.ActivePoint as CodeCursor; }
        }

        public string GetWordAtSelection()
        {
            // The word at the cursor, from the other part.
            return this.WordAtCursor();
        }

        CodeCursor DocumentModel.SelectionStart
        {
            get { return this.SelectionStart as CodeCursor; }
        }

        CodeCursor DocumentModel.SelectionEnd
        {
            get { return this.SelectionEnd as CodeCursor; }
        }

        public string GetLine(int line)
        {
            // The text of one line.
            return this.TextAt(line);
        }

        public string GetText(int startLine, int endLine)
        {
            // The text from the start line through the end line, from the other part.
            return this.TextBetween(startLine, endLine);
        }

        public bool TryFindText(string text, string linesText, int startLine, int startCharOffset, int endLine, int endCharOffset, RangeMode rangeMode,
            ref int foundStartLine, ref int foundStartCharOffset, ref int foundEndLine, ref int foundEndCharOffset)
        {
            // Lines mode makes the match check whole lines; any other mode checks only the given
            // range. The found positions are written through the ref arguments.
            return this.TryMatchText(text, linesText, startLine, startCharOffset, endLine, endCharOffset,
                rangeMode == RangeMode.Lines ? TextComparison.CheckLines : TextComparison.RangeOnly, ref foundStartLine, ref foundStartCharOffset, ref foundEndLine, ref foundEndCharOffset);
        }

        public string GetSelectedText(TextScope textScope)
        {
            // SingleLine returns only the first line of the selection; any other scope returns all
            // of it.
            return this.SelectedText(textScope == TextScope.SingleLine ? SelectionTextMode.FirstLineOnly : SelectionTextMode.All);
        }

        public string GetTextBetween(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            // The text between two line and offset positions, from the other part.
            return this.TextBetweenPoints(startLine, startCharOffset, endLine, endCharOffset);
        }

        public string GetAllText()
        {
            // The whole document's text, read from its start point to its end point.
            return this.StartPoint.GetTextTo(this.EndPoint);
        }

        public int ConfigValue
        {
            // The configuration value the core reads is the document's indent size.
            get { return this.IndentSize; }
        }

        public bool MatchesRange(string pattern, string replacement)
        {
            // Whether the pattern matches the text around the current position, from the other
            // part.
            return this.MatchesTextAround(pattern, replacement);
        }

        public HostFeature ComponentKind
        {
            // Same mapping as the window's language: Visual Basic, C#, or None for anything else.
            get { return this.Language == AssemblyOrigin.VisualBasic ? HostFeature.VisualBasic : this.Language == AssemblyOrigin.CSharp ? HostFeature.CSharp : HostFeature.None; }
        }

        public ElementContainer HostComponent
        {
            // Null when the document has no node, or when its node is not an ElementContainer.
            get { return this.Node as ElementContainer; }
        }

        public void ValidateAndSelect(int startLine, int startCharOffset, int endLine, int endCharOffset, ChangeType change)
        {
            // The range is selected with the default show option, for every change type.
            this.SelectRange(startLine, startCharOffset, endLine, endCharOffset, ShowOption.Default);
        }

        public void SetCaret(CodeCursor position)
        {
            // Moves the caret to the position's line and character offset; a null position throws.
            this.MoveCursor(position.Line, position.CharOffset);
        }

        public void SetCaret(int line, int charOffset)
        {
            this.MoveCursor(line, charOffset);
        }

        public void SelectWithWaitCursor(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            // Selects the range while the busy cursor is shown.
            this.SelectRangeBusy(startLine, startCharOffset, endLine, endCharOffset);
        }

        public void ShowCodePane()
        {
            // Showing the code pane activates the document.
            this.Activate();
        }
    }

    /// <summary>
    /// A position in a Visual Studio document as the core sees a code position (the twin of the VBA editor's TextCursor).
    /// </summary>
    internal partial class TextCursor : CodeCursor
    {
        public bool IsLineStart
        {
            // Each of these position tests reads the matching flag of the wrapped EditPoint.
            get { return _point.AtStartOfLine; }
        }

        public bool IsLineEnd
        {
            get { return _point.AtEndOfLine; }
        }

        public bool IsDocumentStart
        {
            get { return _point.AtStartOfDocument; }
        }

        public bool IsDocumentEnd
        {
            get { return _point.AtEndOfDocument; }
        }

        DocumentModel CodeCursor.Document
        {
            // The document this cursor was made for, seen as a DocumentModel.
            get { return _document as DocumentModel; }
        }

        CodeCursor CodeCursor.Duplicate()
        {
            // The other part's Duplicate result is cast to TextCursor, so the copy stays on the
            // same document.
            return (TextCursor)this.Duplicate();
        }

        public bool TryFindFirst(string pattern, SearchFlags flags, out CodeCursor matchEnd)
        {
            List<IMatchGroup> groups;
            // The match groups are found but dropped here.
            return this.TryFindFirstWithGroups(pattern, flags, out matchEnd, out groups);
        }

        /// <summary>
        /// Searches the pattern from this position on and moves this position to the start of the match.
        /// </summary>
        public bool TryFindFirstWithGroups(string pattern, SearchFlags flags, out CodeCursor matchEnd, out List<IMatchGroup> groups)
        {
            CodeCursor matchStart;
            bool found;
            // The search runs from this cursor to the end of the document, or to its start when
            // SearchFlags.Backwards is set, because no limit is given.
            this.Search(null, pattern, flags, EscapeMode.None, out matchStart, out matchEnd, out found, out groups);
            if (found)
            {
                // Only a successful match moves this cursor, to the match's start. The match's end
                // comes back through matchEnd.
                this.TryMoveTo(matchStart.Line, matchStart.CharOffset);
            }
            return found;
        }

        public bool TryFindWithin(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found)
        {
            List<IMatchGroup> groups;
            // Same search as TryFindWithinScope, with the match groups dropped.
            return this.TryFindWithinScope(limit, pattern, flags, nesting, escape, out matchStart, out matchEnd, out found, out groups);
        }

        /// <summary>
        /// Searches the pattern between this position and the limit (forward, or backward with SearchFlags.Backwards);
        /// the result says whether the search could run, found whether it matched.
        /// </summary>
        public bool TryFindWithinScope(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found, out List<IMatchGroup> groups)
        {
            // The search starts at this cursor's point and stops at the limit when one is given.
            this.Search(limit, pattern, flags, escape, out matchStart, out matchEnd, out found, out groups);
            // The result only says whether the search could run. For example, a non-empty pattern
            // with no match returns true with found false, and "" returns false.
            return !string.IsNullOrEmpty(pattern);
        }

        private void Search(CodeCursor limit, string pattern, SearchFlags flags, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found, out List<IMatchGroup> groups)
        {
            // The outputs are reset first, so an early return leaves null cursors, found false and
            // an empty group list.
            matchStart = null;
            matchEnd = null;
            found = false;
            groups = new List<IMatchGroup>();
            if (string.IsNullOrEmpty(pattern))
            {
                return;
            }
            bool backwards = (flags & SearchFlags.Backwards) != 0;
            // The bound is a separate EditPoint, so moving it does not move this cursor.
            EditPoint bound = _point.CreateEditPoint();
            if (limit != null)
            {
                // A given limit overrides the direction's default bound.
                bound.MoveToLineAndOffset(limit.Line, limit.CharOffset);
            }
            else if (backwards)
            {
                // Without a limit, a backward search ends at the document start and a forward
                // search at the document end.
                bound.StartOfDocument();
            }
            else
            {
                bound.EndOfDocument();
            }
            // first and last are chosen so the text is read forward in the document in both
            // directions. Match offsets are therefore always counted from first.
            EditPoint first = backwards ? bound : _point.CreateEditPoint();
            EditPoint last = backwards ? _point.CreateEditPoint() : bound;
            // GetText reads the document text from first to last.
            string text = first.GetText(last);
            // A regex pattern is used as it is. With wildcards, the pattern is escaped and then \*
            // becomes .* and \? becomes .; for example, Get*Name becomes Get.*Name. Otherwise the
            // whole pattern is matched literally.
            string expression = (flags & SearchFlags.RegularExpression) != 0 ? pattern
                : (flags & SearchFlags.Wildcards) != 0 ? Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") : Regex.Escape(pattern);
            if ((flags & SearchFlags.WholeWord) != 0)
            {
                // The pattern is wrapped in \b anchors, so Name matches the word Name but not the
                // Name inside FullName.
                expression = "\\b" + expression + "\\b";
            }
            // Multiline lets ^ and $ match at each line break of the text. Case is ignored unless
            // MatchCase is set.
            Regex regex = new Regex(expression, (flags & SearchFlags.MatchCase) != 0 ? RegexOptions.Multiline : RegexOptions.Multiline | RegexOptions.IgnoreCase);
            IEnumerable<Match> matches = regex.Matches(text).Cast<Match>();
            // A backward search takes the matches last first, so the first match accepted is the
            // one nearest this cursor.
            foreach (Match match in backwards ? matches.Reverse() : matches)
            {
                TextCursor start = this.At(first, text, match.Index);
                // With ExcludeStrings, a match that starts inside a string literal is skipped and
                // the next match is tried.
                if (escape == EscapeMode.ExcludeStrings && start.IsInsideStringLiteral())
                {
                    continue;
                }
                // The first match accepted sets the outputs, and the loop then stops.
                found = true;
                matchStart = start;
                matchEnd = this.At(first, text, match.Index + match.Length);
                // Index 1 on skips group 0, the whole match. An unnamed group gets its number as
                // its name.
                for (int index = 1; index < match.Groups.Count; index++)
                {
                    groups.Add(new MatchGroup(regex.GroupNameFromNumber(index), match.Groups[index].Value));
                }
                break;
            }
        }

        /// <summary>
        /// The position of a character of the text that starts at a point.
        /// </summary>
        private TextCursor At(EditPoint origin, string text, int index)
        {
            // The text before the match gives its line and column relative to first.
            string before = text.Substring(0, index);
            // The line breaks before the index count the lines it moves down from origin.
            int lines = before.Split('\n').Length - 1;
            // The index of the first character after the last line break, or 0 when there is none.
            int lineStart = before.LastIndexOf('\n') + 1;
            // The new cursor shares this cursor's host and document and starts at a copy of the
            // origin.
            TextCursor cursor = new TextCursor(_host, _document, origin.CreateEditPoint());
            cursor.TryMoveTo(origin.Line + lines, lines == 0 ? origin.LineCharOffset + index : index - lineStart + 1);
            return cursor;
        }

        public List<string> ReadPrecedingLines(ResultFormat format, int count)
        {
            // Up to count lines before the cursor, in the given format.
            return this.ReadLinesBackward(format, count);
        }

        public List<string> ReadFollowingLines(ResultFormat format, int count)
        {
            // Up to count lines after the cursor, in the given format.
            return this.ReadLinesForward(format, count);
        }

        public string ReadText(int lineCount)
        {
            // The text of lineCount lines from the cursor.
            return this.ReadLines(lineCount);
        }

        string CodeCursor.GetTextTo(CodeCursor other)
        {
            // The cast throws if the other cursor is not an EditSpan.
            return this.GetTextTo((EditSpan)other);
        }

        public string GetTextAfterMove(CursorAction action)
        {
            // The move is made on a duplicate, so this cursor stays where it is.
            TextCursor moved = (TextCursor)this.Duplicate();
            // Returns the text from here to where the action ends, or "" when the action fails.
            // For example, EndOfLine returns the rest of the current line.
            return moved.Perform(action) ? this.GetTextTo((EditSpan)moved) : "";
        }

        public bool IsSamePosition(CodeCursor other)
        {
            // Positions match on line and character offset only; a null other gives false.
            return other != null && other.Line == this.Line && other.CharOffset == this.CharOffset;
        }

        bool CodeCursor.IsBefore(CodeCursor other)
        {
            return this.IsBefore((EditSpan)other);
        }

        public bool IsBeforeOrAt(CodeCursor other)
        {
            // At or before means not after; IsAfterOrAt below is likewise not before.
            return !this.IsAfter((EditSpan)other);
        }

        bool CodeCursor.IsAfter(CodeCursor other)
        {
            return this.IsAfter((EditSpan)other);
        }

        public bool IsAfterOrAt(CodeCursor other)
        {
            return !this.IsBefore((EditSpan)other);
        }

        /// <summary>
        /// Whether the line of the position opens or closes a block, or is a comment.
        /// </summary>
        public bool IsAtBlockBoundary()
        {
            // Only the cursor's own line is read, trimmed at both ends.
            string line = this.ReadLines(1).Trim();
            // Lines starting with { or }, or with End and a space in any case, count as
            // boundaries. For example, "End Sub" and "} // done" count, and "Endpoint = 1" does
            // not.
            return IsCommentLine(line) || line.StartsWith("{", StringComparison.Ordinal) || line.StartsWith("}", StringComparison.Ordinal)
                || line.StartsWith("End ", StringComparison.OrdinalIgnoreCase);
        }

        public bool Perform(CursorAction action)
        {
            bool result;
            switch (action)
            {
                case CursorAction.StartOfDocument:
                    result = this.Move(CursorMove.DocumentStart);
                    break;
                case CursorAction.EndOfDocument:
                    result = this.Move(CursorMove.DocumentEnd);
                    break;
                case CursorAction.StartOfLine:
                    result = this.Move(CursorMove.LineStart);
                    break;
                case CursorAction.EndOfLine:
                    result = this.Move(CursorMove.LineEnd);
                    break;
                case CursorAction.NextCharacter:
                    result = this.Move(CursorMove.NextChar);
                    break;
                case CursorAction.PreviousCharacter:
                    result = this.Move(CursorMove.PreviousChar);
                    break;
                case CursorAction.NextLine:
                    result = this.Move(CursorMove.NextLine);
                    break;
                case CursorAction.PreviousLine:
                    result = this.Move(CursorMove.PreviousLine);
                    break;
                case CursorAction.EndOfNextLine:
                    // The moves short-circuit, so if there is no next line, LineEnd is not tried
                    // and the result is false.
                    result = this.Move(CursorMove.NextLine) && this.Move(CursorMove.LineEnd);
                    break;
                case CursorAction.EndOfPreviousLine:
                    result = this.Move(CursorMove.PreviousLineEnd);
                    break;
                case CursorAction.StartOfWord:
                    result = this.Move(CursorMove.WordLeft);
                    break;
                case CursorAction.SkipEmptyLines:
                    // Moves down while the line is blank, and stops at the first non-blank line or
                    // when no further line exists. The result is always true.
                    result = true;
                    while (this.ReadLines(1).Trim().Length == 0 && this.Move(CursorMove.NextLine))
                    {
                    }
                    break;
                case CursorAction.SkipWhitespaceRight:
                    result = true;
                    // The next character is peeked without moving, and the cursor stops at the
                    // line end or at the first non-whitespace character. The IsLineEnd test comes
                    // first, so an empty peek at the line end is never tested.
                    while (!this.IsLineEnd && char.IsWhiteSpace(this.GetTextMovedBy(CursorMove.NextChar), 0) && this.Move(CursorMove.NextChar))
                    {
                    }
                    break;
                case CursorAction.SkipWhitespaceLeft:
                    result = true;
                    // The mirror of SkipWhitespaceRight, stopping at the line start.
                    while (!this.IsLineStart && char.IsWhiteSpace(this.GetTextMovedBy(CursorMove.PreviousChar), 0) && this.Move(CursorMove.PreviousChar))
                    {
                    }
                    break;
                default:
                    // An action not listed moves nothing and gives false.
                    result = false;
                    break;
            }
            return result;
        }

        public void ApplyChange(ChangeType change)
        {
            if (change == ChangeType.ResetSelection)
            {
                _document.SelectRangeBusy(1, 1, 1, 1);
            }
        }

        public bool TryInsert(string text)
        {
            // The text is inserted at this cursor's point, and success is always reported.
            _point.Insert(text);
            return true;
        }

        public bool TryDeleteTo(CodeCursor other)
        {
            // The other cursor must be a TextCursor; its point is the far end of the deleted text.
            _point.Delete(((TextCursor)other)._point);
            return true;
        }

        public bool TryDeleteLine()
        {
            // Moves this cursor to the start of its line before deleting.
            _point.StartOfLine();
            EditPoint next = _point.CreateEditPoint();
            next.LineDown(1);
            if (next.Line == _point.Line)
            {
                next.EndOfLine();
            }
            // On every other line the deletion runs to the start of the next line, so the line
            // break goes too.
            _point.Delete(next);
            return true;
        }

        public bool TryReplaceLine(string text)
        {
            _point.StartOfLine();
            EditPoint end = _point.CreateEditPoint();
            end.EndOfLine();
            // Only the line's text is deleted, not its line break, so the new text takes the same
            // line.
            _point.Delete(end);
            _point.Insert(text);
            return true;
        }

        public bool TryReplace(CodeCursor other, string text, ReplaceOptions options)
        {
            // TryDeleteTo always reports success, so the insert always follows the delete.
            return this.TryDeleteTo(other) && this.TryInsert(text);
        }

        bool CodeCursor.TryReplacePattern(CodeCursor other, string pattern, string replacement)
        {
            // The cast throws if the other cursor is not an EditSpan.
            return this.TryReplacePattern((EditSpan)other, pattern, replacement);
        }

        public bool TryValidate(CodeCursor other)
        {
            // Both cursors must belong to the same document, compared by reference. Cursors made
            // by At or Duplicate share this cursor's document and pass.
            return other != null && other.Document == ((CodeCursor)this).Document;
        }
    }
}
