/*
 * A method-kind element. Its IsModified flag combines a host lock check with a parameter-count
 * check from TextQueries. The constructor passes every argument to the base with
 * CodeElementKind.Method and the caller's function subtype.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class StubCodeItem : VbCodeModuleItem, ICodeMethod, CodeElementInfo
    {
        public bool IsModified
        {
            get
            {
                // IsLockedByHost is asked first, and TextQueries.HasMultipleParameters is called
                // only when it returns false. Because IsLockedByHost always returns false here,
                // the result always comes from HasMultipleParameters.
                bool multipleParameters = IsLockedByHost();
                if (!multipleParameters)
                {
                    multipleParameters = TextQueries.HasMultipleParameters(this);
                }
                return multipleParameters;
            }
        }

        public StubCodeItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, string displayString,
            CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn, int startLine,
            int startColumn, int endLine, int endColumn, MemberFlags scope, string description, MemberFlags privacy,
            int indentation, bool isUDT, FunctionKind subType)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, description, privacy,
                indentation, isUDT, null, CodeElementKind.Method, subType)
        {
        }

        /// <summary>
        /// Always false for this type.
        /// </summary>
        public bool IsLockedByHost()
        {
            return false;
        }

        /// <summary>
        /// Returns null, not an empty list, so callers must handle null.
        /// </summary>
        public System.Collections.Generic.List<string> GetSubNames()
        {
            return null;
        }
    }
}
