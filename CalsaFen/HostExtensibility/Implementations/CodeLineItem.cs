/*
 * Wraps one declaration line found inside a block as a code element, and hands all position and
 * flag data straight to the VbCodeModuleItem base. RangeLineScanner creates one per declaration
 * line. IsDefinedHere is the only answer it works out itself: it compares the element's
 * declaration text with the keywords that TextQueries takes from that same text.
 */
using System;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    internal class CodeLineItem : VbCodeModuleItem, IStatusFlags, CodeElementInfo
    {
        public bool IsDefinedHere
        {
            get
            {
                bool scope = false;
                // If the keywords come back null or empty, the result is false and
                // DeclarationStartsWith is never called. Otherwise the result is true only when
                // the declaration begins with that keyword text.
                string lineText = TextQueries.GetDeclarationKeywords(declaration);
                if (!String.IsNullOrEmpty(lineText))
                {
                    if (this.DeclarationStartsWith(lineText))
                    {
                        scope = true;
                    }
                }
                return scope;
            }
        }

        public CodeLineItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope, string description, MemberFlags privacy,
            int indentation, bool isUDT) 
            : base(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine, nameEndColumn, startLine, startColumn, endLine, endColumn, scope, description, privacy, indentation, isUDT)
        {
        }

        /// <summary>
        /// IsDefault and IsHidden are fixed at false for every line item, whatever its declaration
        /// says.
        /// </summary>
        public bool IsDefault => false;

        public bool IsHidden => false;
    }
}
