// Stand-in for the VsWebSite interop assembly of Visual Studio (VsWebSite.Interop.dll, the web site project model),
// which no package registry serves: the types and members the add-in calls, as interfaces.
using System.Collections;

namespace VsWebSite
{
    /// <summary>The automation object of a web site project (Project.Object).</summary>
    public interface VSWebSite
    {
        AssemblyReferences References { get; }
    }

    /// <summary>The assembly references of a web site.</summary>
    public interface AssemblyReferences : IEnumerable
    {
        int Count { get; }
    }

    /// <summary>One assembly reference of a web site.</summary>
    public interface AssemblyReference
    {
        string Name { get; }

        EnvDTE.Project ContainingProject { get; }
    }

    /// <summary>The automation object of a web site's project item (ProjectItem.Object).</summary>
    public interface VSWebProjectItem
    {
        RelatedFiles RelatedFiles { get; }
    }

    /// <summary>The project items that belong with a web item (its code-behind files).</summary>
    public interface RelatedFiles : IEnumerable
    {
        int Count { get; }
    }
}
