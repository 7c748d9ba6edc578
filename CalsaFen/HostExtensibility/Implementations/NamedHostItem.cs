/*
 * Models a code element that carries a literal value. The constructor passes the value string to
 * the base as its last argument and also keeps it in its own field, which Value hands back as an
 * object.
 */
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class NamedHostItem : VbCodeModuleItem, ICodeValue, CodeElementInfo
    {
        private readonly string value;

        public NamedHostItem(OperatingSystemDependencies.Interfaces.IOperatingSystem operatingSystem, HostContext application, ElementContainer container,
            string name, string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine,
            int nameEndColumn, int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope, string value)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, value)
        {
            // Value reads this field, not anything in the base, so a null or empty value comes
            // back exactly as it was passed in.
            this.value = value;
        }

        /// <summary>
        /// The value of the constant as its declaration writes it.
        /// </summary>
        public object Value => this.value;
    }
}
