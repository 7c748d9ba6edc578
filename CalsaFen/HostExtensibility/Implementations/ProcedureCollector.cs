/*
 * Collects the children of a type-kind code element from the live code module, which it reaches
 * through a COM handle. GetDescendants opens the module and adds nested members, unless the caller
 * excludes them, then adds parameters. It releases the handle in a finally block. The constructor
 * fixes the base defaults: an empty description, no privacy, zero indentation,
 * CodeElementKind.Type and FunctionKind.None.
 */
using System.Collections.Generic;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class ProcedureCollector : VbCodeModuleItem, CodeElementInfo
    {
        public ProcedureCollector(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, "", MemberFlags.None, 0, false,
                null, CodeElementKind.Type, FunctionKind.None)
        {
        }

        public override IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            List<CodeElementInfo> children = null;

            ComHandle<CodeModule> module = GetCodeModule();
            // With no module handle the result is null, not an empty list.
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    children = new List<CodeElementInfo>();
                    // This is a bit test, so ExcludeDescendants combined with other EntryKind
                    // flags still suppresses nested members. Parameters are added either way.
                    if ((kind & EntryKind.ExcludeDescendants) == 0)
                    {
                        AddNestedMembers(children, codeModule);
                    }
                    AddParameters(children, codeModule);
                }
                finally
                {
                    // The handle is released even when a helper throws, and the exception then
                    // leaves the method without a result.
                    module.Release();
                }
            }
            return children;
        }
    }
}
