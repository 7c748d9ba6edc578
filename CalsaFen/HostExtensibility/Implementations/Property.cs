/*
 * Holds three element kinds built on VbCodeModuleItem. QualifiedNameItem is a parameter that reads
 * its passing mode from the keywords its declaration starts with. EmptyCollectorItem is a
 * property-kind element that reports no children at all. RangeLineScanner is an enum-kind element:
 * it walks the module's lines between two bounds and turns each line that parses as a declaration
 * into a CodeLineItem child. Reading the module always goes through a COM handle that is released
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// A parameter element that keeps its local and parent names in its own fields. The constructor
    /// passes MemberFlags.None in the base's scope position and puts its own scope argument in the
    /// privacy position.
    /// </summary>
    internal class QualifiedNameItem : VbCodeModuleItem, ICodeParameter, CodeElementInfo
    {
        public string LocalName => this.localName;

        internal QualifiedNameItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string localName, string parentName,
            string description, MemberFlags scope, int indentation)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, MemberFlags.None, description, scope,
                indentation, false, null, CodeElementKind.Parameter, FunctionKind.None)
        {
            this.localName = localName;
            this.parentName = parentName;
        }

        public string ParentName => this.parentName;

        /// <summary>
        /// Tries the keyword prefixes in a fixed order and stops at the first match. A declaration
        /// that matches none of them gives ParameterKind.None.
        /// </summary>
        public ParameterKind ParameterKind
        {
            get
            {
                ParameterKind kind = ParameterKind.None;
                var byValKeyword = TextQueries.GetByValKeyword(HostFeature.Vba);
                var byRefKeyword = TextQueries.GetByRefKeyword(HostFeature.Vba);
                var optionalKeyword = TextQueries.GetOptionalKeyword(HostFeature.Vba);
                var paramArrayKeyword = TextQueries.GetParamArrayKeyword(HostFeature.Vba);

                // The combined "Optional ByVal" and "Optional ByRef" prefixes must be tested
                // before "Optional" alone. Otherwise "Optional ByRef x As Long" would match the
                // bare keyword first and lose its Ref flag instead of giving Optional | Ref.
                if ((this.DeclarationStartsWith(optionalKeyword + " " + byValKeyword)))
                {
                    kind = ParameterKind.Optional | ParameterKind.In;
                }
                else if ((this.DeclarationStartsWith(optionalKeyword + " " + byRefKeyword)))
                {
                    kind = ParameterKind.Optional | ParameterKind.Ref;
                }
                else if ((this.DeclarationStartsWith(optionalKeyword)))
                {
                    kind = ParameterKind.Optional;
                }
                else if ((this.DeclarationStartsWith(byValKeyword)))
                {
                    kind = ParameterKind.In;
                }
                else if ((this.DeclarationStartsWith(byRefKeyword)))
                {
                    kind = ParameterKind.Ref;
                }
                else if ((this.DeclarationStartsWith(paramArrayKeyword)))
                {
                    kind = ParameterKind.ParamArray;
                }
                return kind;
            }
        }
    }


    /// <summary>
    /// A property-kind element whose subtype comes from the caller. It reports itself as not
    /// expanded and offers no children.
    /// </summary>
    internal class EmptyCollectorItem : VbCodeModuleItem, ICodeProperty, CodeElementInfo
    {
        public EmptyCollectorItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, string displayString,
            CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn, int startLine,
            int startColumn, int endLine, int endColumn, MemberFlags scope, string description, MemberFlags privacy, FunctionKind subType)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, description, privacy, 0,
                false, null, CodeElementKind.Property, subType)
        {
        }

        public bool IsExpanded => false;

        /// <summary>
        /// Returns null, not an empty sequence, for every EntryKind, so callers that enumerate the
        /// result must check for null first.
        /// </summary>
        public override IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            return null;
        }
    }


    /// <summary>
    /// An enum-kind element whose children are built by scanning source lines rather than by asking
    /// the host for members.
    /// </summary>
    internal class RangeLineScanner : VbCodeModuleItem, CodeElementInfo
    {
        public RangeLineScanner(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name, string displayString,
            CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn, int startLine,
            int startColumn, int endLine, int endColumn, MemberFlags scope)
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn,
                nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, "", MemberFlags.None, 0, false,
                null, CodeElementKind.Enum, FunctionKind.None)
        {
        }

        public override IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            // The list is created before the module lookup, so a missing module gives an empty
            // list here, unlike the collectors that return null.
            List<CodeElementInfo> members = new List<CodeElementInfo>();
            ComHandle<CodeModule> module = GetCodeModule();
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    // The line bounds come from the fields passed here. Each item created is given
                    // this element as its parent.
                    AddLineItems(codeModule, j_, h_, this, members);
                }
                finally
                {
                    module.Release();
                }
            }
            return members;
        }


        /// <summary>
        /// Adds one CodeLineItem to members for each line strictly between the two bounds that
        /// holds a parsed declaration. Nothing is returned; the caller's list is filled in place.
        /// </summary>
        private void AddLineItems(CodeModule codeModule, int globalEnumStartLine, int globalEnumEndLine, CodeElementInfo globalEnum,
            List<CodeElementInfo> members)
        {
            for (int line = globalEnumStartLine + 1; line < globalEnumEndLine; line++)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1);
                if (!String.IsNullOrEmpty(lineText))
                {
                    // Empty lines are skipped by the check above, and comment lines are skipped
                    // here before any parsing.
                    if (TextQueries.IsCommentLine(HostFeature.Vba, lineText, true)) continue;

                    // The trimmed code part is what ParseDeclaration reads. It is also the display
                    // text, and its length sets the end column.
                    string memberText = TextQueries.GetCodePart(HostFeature.Vba, lineText);
                    memberText = memberText.Trim();

                    string member, memberLowerCase;
                    MemberFlags scope;
                    VbCodeModuleItem.ParseDeclaration(memberText, out member, out memberLowerCase, out scope);
                    // Lines for which ParseDeclaration yields no name are dropped without any
                    // error.
                    if (!String.IsNullOrEmpty(member))
                    {
                        // The column is 1-based. For the line "    Red = 1" the trimmed text "Red
                        // = 1" is found at index 4, so the start column is 5 and the end column is
                        // 5 + 7 = 12, one past the last character.
                        int memberStartColumn = 1 + lineText.IndexOf(memberText, StringComparison.Ordinal);
                        int memberEndColumn = memberStartColumn + memberText.Length;

                        // Name and full range are the same single line. The lowercase name fills
                        // the description position, and the parsed scope fills the privacy
                        // position.
                        CodeElementInfo type = new CodeLineItem(d_, e_, container, member, memberText, globalEnum,
                            line, memberStartColumn, line, memberEndColumn, line, memberStartColumn, line,
                            memberEndColumn, MemberFlags.None, memberLowerCase, scope, 0, false);
                        members.Add(type);
                    }
                }
            }
        }
    }
}
