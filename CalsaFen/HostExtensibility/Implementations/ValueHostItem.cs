/*
 * A plain element with no interface of its own beyond CodeElementInfo. Every value goes straight
 * to the base, which gets a description, privacy, indentation and UDT flag but no separate scope
 * argument.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class ValueHostItem : VbCodeModuleItem, CodeElementInfo
    {
        /// <summary>
        /// Like ScopedHostItem, this takes parent before displayString, while the base call passes
        /// displayString first. Callers must follow this constructor's order.
        /// </summary>
        internal ValueHostItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, CodeElementInfo parent,
            string displayString, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description, MemberFlags privacy,
            int indentation, bool isUDT)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, description, privacy,
                indentation, isUDT)
        {
        }
    }
}
