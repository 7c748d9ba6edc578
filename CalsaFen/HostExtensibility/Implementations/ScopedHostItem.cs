/*
 * An event element that passes its name, parent, display text, positions and description to the
 * base and adds only a fixed IsPropertyStyleEvent answer.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class ScopedHostItem : VbCodeModuleItem, ICodeEvent, CodeElementInfo
    {
        /// <summary>
        /// Here parent comes before displayString, unlike most sibling constructors. The base call
        /// still passes them in the base's order of displayString then parent.
        /// </summary>
        internal ScopedHostItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, CodeElementInfo parent,
            string displayString, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, description)
        {
        }

        /// <summary>
        /// VBA events are raised by RaiseEvent, never through a property.
        /// </summary>
        public bool IsPropertyStyleEvent => false;
    }
}
