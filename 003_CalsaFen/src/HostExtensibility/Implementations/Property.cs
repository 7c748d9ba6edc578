using System;
using System.Collections.Generic;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class QualifiedNameItem : VbCodeModuleItem, ICodeParameter, CodeElementInfo
    {
        public string LocalName => this.af;

        internal QualifiedNameItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string localName, string parentName,
            string description, ck scope, int indentation)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, dt.None, description, scope,
                indentation, false, null, CodeElementKind.Property, FunctionKind.None)
        {
            this.af = localName;
            this.ag = parentName;
        }

        public string ParentName => this.ag;

        public dm ParameterKind
        {
            get
            {
                dm scope = dm.None;
                var AccessGet = TextQueries.i(HostFeature.Vba);
                var AccessLet = TextQueries.k(HostFeature.Vba);
                var AccessGetLetSet = TextQueries.j(HostFeature.Vba);
                var AccessSet = TextQueries.m(HostFeature.Vba);

                if ((this.a(AccessGetLetSet + " " + AccessGet)))
                {
                    scope = dm.GetLetSetGet;
                }
                else if ((this.a(AccessGetLetSet + " " + AccessLet)))
                {
                    scope = dm.GetLetSetLet;
                }
                else if ((this.a(AccessGetLetSet)))
                {
                    scope = dm.GetLetSet;
                }
                else if ((this.a(AccessGet)))
                {
                    scope = dm.Get;
                }
                else if ((this.a(AccessLet)))
                {
                    scope = dm.Let;
                }
                else if ((this.a(AccessSet)))
                {
                    scope = dm.Set;
                }
                return scope;
            }
        }
    }


    internal class EmptyCollectorItem : VbCodeModuleItem, ICodeProperty, CodeElementInfo
    {
        public EmptyCollectorItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, string displayString,
            CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn, int startLine,
            int startColumn, int endLine, int endColumn, dt scope, string description, ck privacy, FunctionKind subType)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, description, privacy, 0,
                false, null, CodeElementKind.Type, subType)
        {
        }

        public bool IsExpanded => false;

        public override IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            return null;
        }
    }


    internal class RangeLineScanner : VbCodeModuleItem, fo, CodeElementInfo
    {
        public RangeLineScanner(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, string displayString,
            CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn, int startLine,
            int startColumn, int endLine, int endColumn, dt scope)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, "", ck.None, 0, false,
                null, CodeElementKind.Enum, FunctionKind.None)
        {
        }

        public override IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            List<CodeElementInfo> members = new List<CodeElementInfo>();
            ComHandle<CodeModule> module = au();
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    AddLineItems(codeModule, j_, h_, this, members);
                }
                finally
                {
                    module.Release();
                }
            }
            return members;
        }


        private void AddLineItems(CodeModule codeModule, int globalEnumStartLine, int globalEnumEndLine, CodeElementInfo globalEnum,
            List<CodeElementInfo> members)
        {
            for (int line = globalEnumStartLine + 1; line < globalEnumEndLine; line++)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1);
                if (!String.IsNullOrEmpty(lineText))
                {
                    if (TextQueries.IsCommentLine(HostFeature.Vba, lineText, true)) continue;

                    string memberText = TextQueries.t(HostFeature.Vba, lineText);
                    memberText = memberText.Trim();

                    string member, memberLowerCase;
                    ck scope;
                    VbCodeModuleItem.j(memberText, out member, out memberLowerCase, out scope);
                    if (!String.IsNullOrEmpty(member))
                    {
                        int memberStartColumn = 1 + lineText.IndexOf(memberText, StringComparison.Ordinal);
                        int memberEndColumn = memberStartColumn + memberText.Length;

                        CodeElementInfo type = new CodeLineItem(d_, e_, dk, member, memberText, globalEnum,
                            line, memberStartColumn, line, memberEndColumn, line, memberStartColumn, line,
                            memberEndColumn, dt.None, memberLowerCase, scope, 0, false);
                        members.Add(type);
                    }
                }
            }
        }
    }
}
