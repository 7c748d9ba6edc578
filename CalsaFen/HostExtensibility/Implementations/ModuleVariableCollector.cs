/*
 * Lists the children of one code element by reading the live code module through a COM handle.
 * GetDescendants fetches the module and fills a new list with nested members and then parameters,
 * using helpers from the base class. It releases the handle once it is done. The constructor
 * passes the base fixed defaults: an empty description, no privacy flags, zero indentation, no
 * UDT, a null argument, the DeclareStatement kind and FunctionKind.None.
 */
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class ModuleVariableCollector : VbCodeModuleItem, CodeElementInfo
    {
        public ModuleVariableCollector(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, "", MemberFlags.None, 0, false,
                null, CodeElementKind.DeclareStatement, FunctionKind.None)
        {
        }

        public override System.Collections.Generic.IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            System.Collections.Generic.List<CodeElementInfo> children = null;

            ComHandle<CodeModule> module = GetCodeModule();
            // When GetCodeModule gives no handle, the method returns null rather than an empty
            // list, so callers must check for null.
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    children = new System.Collections.Generic.List<CodeElementInfo>();
                    // ExcludeDescendants only skips the nested members. Parameters are added
                    // whether or not the flag is set.
                    if ((kind & EntryKind.ExcludeDescendants) == 0)
                    {
                        AddNestedMembers(children, codeModule);
                    }
                    AddParameters(children, codeModule);
                }
                finally
                {
                    // Release runs even if either Add helper throws, so the COM reference is let
                    // go on every path. The exception still propagates, and no list is returned in
                    // that case.
                    module.Release();
                }
            }
            return children;
        }
    }
}
