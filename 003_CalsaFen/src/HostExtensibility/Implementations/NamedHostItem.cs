using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class NamedHostItem : VbCodeModuleItem, ey, CodeElementInfo
    {
        public NamedHostItem(OperatingSystemDependencies.Interfaces.IOperatingSystem operatingSystem, HostContext application, ElementContainer container,
            string name, string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine,
            int nameEndColumn, int startLine, int startColumn, int endLine, int endColumn, dt scope, string value)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, value)
        {
        }
    }
}
