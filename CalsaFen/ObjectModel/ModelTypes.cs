using System.Collections.Generic;
using CalsaFen.Adapters;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using CountMode = CalsaFen.HostExtensibility.Abstractions.CountMode;
using ReferenceSet = CalsaFen.ObjectModel.SymbolScope;

namespace CalsaFen.ObjectModel
{
    /// <summary>A component on a form designer surface of Visual Studio (ComponentAdapter implements it); two items are
    /// equal when they wrap the same component (lists of them are compared by Contains).</summary>
    internal interface ComponentItem : System.IEquatable<ComponentItem>
    {
        List<ComponentItem> Children { get; }
        object Component { get; }
        string GetComponentName();
        int Height { get; }
        bool IsActivity();
        bool IsTabControl();
        bool IsTabParent { get; }
        int Left { get; }
        ComponentItem Parent { get; }
        int ParentIndex { get; }

        /// <summary>The tab index of the component; -1 when it has none (ComponentOrderComparer sorts by it).</summary>
        int GetTabIndex();

        int Top { get; }
        string TypeFullName { get; }
        int Width { get; }
    }

    /// <summary>An item of a project of Visual Studio: file, folder or nested item (ProjectItemAdapter implements it).</summary>
    internal interface IHierarchyNode : IItemBase
    {
        bool CheckAccess(AccessMode accessMode);
        ICodeDocument CodeDocument { get; }
        List<CodeElement2> CodeElements { get; }
        /// <summary>
        /// CountMode is the host abstractions' type brought in by the using alias, not this
        /// namespace's CountKind.
        /// </summary>
        int CountItems(CountMode countMode);
        string Description { get; }
        AssemblyFolder DocumentModel { get; }
        List<IHierarchyNode> GetChildren(ChildKind childKind);
        string GetFilePath(PathFormat pathFormat);
        bool HasNonFolderParent();
        bool HasUnsavedChanges();
        bool IsCodeOrDesigner { get; }
        bool IsDesignerKind { get; }
        bool IsEditable { get; }
        bool IsFolder { get; }
        bool IsNested { get; }
        bool IsOpen(ItemFlags flags);
        /// <summary>
        /// The same AssemblyOrigin also names origins that are not languages, such as WebSite and
        /// Project.
        /// </summary>
        AssemblyOrigin Language { get; }
        ActionRequest Open(ItemFlags flags, ErrorMode errorMode);
        IHierarchyNode ParentItem { get; }
    }

    /// <summary>A project of Visual Studio (ProjectAdapter implements it).</summary>
    internal interface AssemblyFolder
    {
        ConfigurationItemBase ActiveConfiguration { get; }
        List<AssemblyFolder> ChildProjects { get; }

        /// <summary>The code elements of the project (called as kn in CodeElementAdapter).</summary>
        List<CodeElement2> CodeItems { get; }

        int CountAncestors(AncestorCountMode projectItemKind);
        /// <summary>
        /// The AddMode decides how itemName is read. Existing is the same value as ByFullPath, so
        /// with either one itemName is a full path.
        /// </summary>
        IHierarchyNode FindProjectItem(string itemName, AddMode byName, LookupOptions2 throwOnError);
        bool IsWebSite { get; }
        AssemblyOrigin Language { get; }
        string ProjectName { get; }

        /// <summary>The root namespace of the project (called as ju in CodeElementAdapter).</summary>
        string RootNamespace { get; }

        string UniqueName { get; }
    }

    /// <summary>The type information of a .NET type (ComponentTypeInfo implements it).</summary>
    internal interface ElementBase
    {
        IDefaultMember DefaultMember { get; }
        bool HasMember(string memberName, CodeElementKind memberTypeFilter);
        string ResolvedName { get; }
    }

    /// <summary>A browsable property of a type (PropertyEntry implements it).</summary>
    internal interface IPropertyEntry
    {
        string DisplayName { get; }
    }

    /// <summary>The default member of a type: name, type and parameter count (NamedValue implements it).</summary>
    internal interface IDefaultMember
    {
    }

    /// <summary>A .NET assembly the add-in reads types from (AssemblyAdapter implements it).</summary>
    internal interface AssemblyReference2
    {
    }

    /// <summary>A reference of a project of Visual Studio: a project or a component (the VS counterpart of IProjectReference).</summary>
    internal interface IReference
    {
        /// <summary>The referenced project; null when the reference is not a project.</summary>
        AssemblyFolder ReferencedProject { get; }

        /// <summary>Whether the reference is a component (not a project).</summary>
        bool IsComponent { get; }

        /// <summary>The name of the reference.</summary>
        string Name { get; }

        /// <summary>The path of the referenced file, full or file name only.</summary>
        string GetPath(PathFormat format);
    }

    /// <summary>A code element of Visual Studio as the add-in sees it (CodeElementAdapter implements it).</summary>
    internal interface CodeElement2
    {
        /// <summary>
        /// ReferenceSet is a using alias of SymbolScope, so this takes the same type as the scope
        /// passed to GetInterfaceRefs.
        /// </summary>
        IDefaultMember BuildSymbolFor(ReferenceSet references);
        IHierarchyNode ContextRecord { get; }
        string DeclaredNamespace { get; }
        /// <summary>
        /// CodeElementKind is the host abstractions' type, brought in through a using alias.
        /// </summary>
        CodeElementKind ElementKind { get; }
        bool EnsureBody(ErrorMode errorMode);
        CodeElement2 FindEnclosingType();
        string GetBaseTypeName();
        List<CodeElement2> GetChildren(ChildFilter filter);
        ElementImage GetImageKind();
        List<SymbolRef> GetInterfaceRefs(SymbolScope scope, RelationKind typeRelation);
        List<CodeElement2> GetPartsList();
        /// <summary>
        /// locType picks the start or end point and mode picks the part. Because SearchMode aliases
        /// share values, Contents gives the same span as Body, and WithAttributes the same as
        /// Whole.
        /// </summary>
        EditSpan GetSpan(RangeEnd locType, SearchMode mode);
        string GetTypeName(TypeNameMode mode);
        bool IsSharedMember { get; }
        AssemblyOrigin Language { get; }
        string Name { get; }
        List<CodeElement2> Parameters { get; }
        CodeElement2 ParentElement { get; }
        string QualifiedName { get; }
        string TypeDisplayName { get; }
    }
}
