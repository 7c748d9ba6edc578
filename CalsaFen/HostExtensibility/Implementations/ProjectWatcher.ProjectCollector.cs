using CalsaFen.HostExtensibility.Abstractions;
using System.Collections.Generic;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal partial class ProjectWatcher
    {
        /// <summary>
        /// Assists in the collecting and sorting of a set of projects.
        /// </summary>
        private class ProjectCollector
        {
            /// <summary>
            /// List of projects collected.
            /// </summary>
            private readonly List<Abstractions.IProjectComponent> projectList;

            /// <summary>
            /// Collecting type.
            /// </summary>
            private readonly CollectMode sortType;

            /// <summary>
            /// Sorting comparer.
            /// </summary>
            private readonly IComparer<Abstractions.IProjectComponent> cbComparer;

            /// <summary>
            /// Initializes a new instance of the ProjectCollector class.
            /// </summary>
            /// <param name="SortType">Type of collecting to use.</param>
            internal ProjectCollector(CollectMode SortType)
            {
                // Filled in visiting order. In Hierarchical mode it holds only top-level projects,
                // and children hang off their parent's ChildProjects.
                this.projectList = new List<Abstractions.IProjectComponent>();

                this.sortType = SortType;
                // Only Hierarchical mode gets a comparer. In Flat mode it stays null, so List.Sort
                // falls back to the default comparer for IProjectComponent.
                if (SortType == CollectMode.Hierarchical)
                {
                    this.cbComparer = new VbProjectNode.ProjectComparer();
                }
            }

            /// <summary>
            /// Ways of collecting the projects.
            /// </summary>
            internal enum CollectMode
            {
                /// <summary>
                /// All projects in one list.
                /// </summary>
                Flat,

                /// <summary>
                /// Child projects placed under their parent project.
                /// </summary>
                Hierarchical,
            }

            /// <summary>
            /// Sorts the list based on the given constraints.
            /// </summary>
            /// <param name="candidateParentProject">Project whose child projects are sorted, or null to sort the collected list.</param>
            public void SortResults(VbProjectNode candidateParentProject)
            {
                // A null argument sorts only the top-level list. Nested child lists are sorted one
                // parent at a time, so a full sort needs a call per parent.
                if ((candidateParentProject == null))
                {
                    this.projectList.Sort(this.cbComparer);
                }
                else
                {
                    candidateParentProject.ChildProjects.Sort(this.cbComparer);
                }
            }

            /// <summary>
            /// Event handler for when a specific project is found.
            /// </summary>
            /// <param name="vbProject">Project that was found.</param>
            /// <param name="exitLoop">True to exit the calling loop, else false.</param>
            public void Collect(VbProjectNode vbProject, ref bool exitLoop)
            {
                // exitLoop is never set here, so the caller's loop visits every project. Null
                // projects are skipped.
                Abstractions.IProjectComponent parentProject = null;
                if (vbProject != null)
                {
                    // Clearing stale children from an earlier collection happens when a node
                    // itself is visited. The caller must therefore visit parents before children,
                    // or a child added earlier would be wiped out here.
                    vbProject.ChildProjects.Clear();
                    switch (this.sortType)
                    {
                        case CollectMode.Flat:
                            this.projectList.Add(vbProject);
                            break;
                        case CollectMode.Hierarchical:
                            parentProject = vbProject.ParentProject;
                            if (parentProject == null)
                            {
                                this.projectList.Add(vbProject);
                            }
                            else
                            {
                                // The parent is not checked for having been collected. A child is
                                // attached even if its parent never passes through this method.
                                parentProject.ChildProjects.Add(vbProject);
                            }

                            break;
                    }
                }
            }

            /// <summary>
            /// Gets the projects collected.
            /// </summary>
            public List<Abstractions.IProjectComponent> Results
            {
                get
                {
                    // Returns the live list rather than a copy, so later Collect or SortResults
                    // calls change what callers already hold.
                    return this.projectList;
                }
            }
        }
    }
}
