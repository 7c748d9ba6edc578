using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal partial class ProjectWatcher
    {
        /// <summary>
        /// Helper class that allows for finding a project.
        /// </summary>
        private class ProjectMatcher
        {
            /// <summary>
            /// Value to look for.
            /// </summary>
            private readonly string projectFileRef;

            /// <summary>
            /// Type of value to consider.
            /// </summary>
            private readonly Abstractions.LoadMode valueType;

            /// <summary>
            /// The project found.
            /// </summary>
            private VbProjectNode projectMatchRef;

            /// <summary>
            /// Initializes a new instance of the ProjectMatcher class.
            /// </summary>
            /// <param name="ProjectFile">Value to look for.</param>
            /// <param name="Value">Type of value to consider.</param>
            public ProjectMatcher(string ProjectFile, Abstractions.LoadMode Value) : base()
            {
                this.projectFileRef = ProjectFile;
                this.valueType = Value;
            }

            /// <summary>
            /// Event handler when a project has been found.
            /// </summary>
            /// <param name="project">Project that was found.</param>
            /// <param name="exitLoop">True to exit the calling loop, else false.</param>
            internal void Match(VbProjectNode project, ref bool exitLoop)
            {
                // Stays null for a null project or for a LoadMode not handled below.
                string compareValue = null;
                if (project != null)
                {
                    switch (this.valueType)
                    {
                        case Abstractions.LoadMode.FileName:
                            compareValue = project.GetName(Abstractions.NameKind.FileName);
                            break;

                        case Abstractions.LoadMode.FilePath:
                            compareValue = project.GetName(Abstractions.NameKind.FilePath);
                            // Only the project's path goes through GetLongPath. The search value
                            // is compared as given, so it must already be in the same form.
                            if (!(string.IsNullOrEmpty(compareValue)))
                            {
                                compareValue = PathHelper.GetLongPath(compareValue);
                            }

                            break;

                        case Abstractions.LoadMode.Name:
                            compareValue = project.Name;
                            break;
                        case Abstractions.LoadMode.Identity:
                            compareValue = project.Identity;
                            break;
                    }
                }

                // Ordinal, case-insensitive comparison. string.Compare treats two nulls as equal,
                // so a null search value also matches a project whose value is null.
                if (string.Compare(@compareValue, this.projectFileRef, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Setting exitLoop stops the search at the first match. If the caller ignores
                    // it, a later match overwrites the earlier one.
                    exitLoop = true;
                    this.projectMatchRef = project;
                }
            }

            /// <summary>
            /// Gets the project found.
            /// </summary>
            public VbProjectNode Found
            {
                get
                {
                    return this.projectMatchRef;
                }
            }
        }
    }
}
