/*
 * Turns a property name string into a value for a project, host item, code element, code block,
 * member, library reference or project component, one switch per kind of object. Names known here
 * are computed directly: file and folder parts are split from full paths with PathHelper, line
 * counts and percentages come from cursors spanning an element or module, and small integer codes
 * are built from element flags. Other names go to the host's extender lookups or, for code
 * elements, to a getter picked by the element's interface. The only state shared between calls is
 * the HostExtension passed to the constructor.
 */
using System;
using CalsaFen.ObjectModel;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.Core;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Answers property queries through public Get…Property methods; each builds its result in a
    /// local and returns it once at the end, so a name that no case handles yields null where no
    /// default branch exists.
    /// </summary>
    internal class PropertyAdapter : PropertyProviderBase
    {
        /// <summary>
        /// Source of the project file name, project extender values and the kind-name texts used
        /// for CodeElementKind, MethodKind and PropertyKind.
        /// </summary>
        private readonly HostExtension _addIn;

        internal PropertyAdapter(HostExtension addIn)
        {
            _addIn = addIn;
        }

        #region VBProject

        /// <summary>
        /// FileName and FolderName are both taken from the add-in's project file name, so they
        /// always describe the same path; any other name is passed unchanged to the project
        /// extender.
        /// </summary>
        public object GetProjectProperty(string property)
        {
            object result;

            switch(property)
            {
                case "FileName":
                    var fileName = _addIn.ProjectFileName;
                    result = PathHelper.GetFileName(fileName);
                    break;

                case "FolderName":
                    var fileName2 = _addIn.ProjectFileName;
                    result = PathHelper.GetDirectoryName(fileName2);
                    break;

                default:
                    result = _addIn.GetProjectExtender(property);
                    break;
            }

            return result;
        }
        #endregion

        #region HostItem

        /// <summary>
        /// Name requires component to be a HostSession, since the cast throws otherwise; FileName
        /// and FolderName split the full path from GetFileName, and other names fall through to the
        /// item's extender property.
        /// </summary>
        public object GetItemProperty(IHostItem2 component, string property)
        {
            object result;
            
            switch(property)
            {
                case "Name":
                    result = ((HostSession)component).Name;
                    break;

                case "FileName":
                    var fileName = component.GetFileName(NameKind.FullPath, PathOption.None);
                    result = PathHelper.GetFileName(fileName);
                    break;

                case "FolderName":
                    var fileName2 = component.GetFileName(NameKind.FullPath, PathOption.None);
                    result = PathHelper.GetDirectoryName(fileName2);
                    break;

                default:
                    result = component.GetExtenderProperty(property);
                    break;
            }

            return result;
        }
        #endregion

        #region CodeElement

        /// <summary>
        /// Fixed names are handled first; only names that match no case go to a kind-specific
        /// getter, so a shared name such as CanOverride can't be intercepted by a later interface
        /// check.
        /// </summary>
        public object GetCodeElementProperty(CodeElementInfo codeElement, string property)
        {
            object? result = null;

            switch(property)
            {
                case "Name":
                    result = codeElement.Name;
                    break;

                // Reads Name.Length directly, so a null Name would throw here instead of yielding
                // null.
                case "NameLength":
                    result = codeElement.Name.Length;
                    break;

                case "FullName":
                    result = codeElement.FullName;
                    break;

                // Text runs from the header start point to the body end point, as built in
                // ElementCode.
                case "Code":
                    result = ElementCode(codeElement);
                    break;

                case "LineCount":
                    result = CountLines(codeElement, LineCategory.Total);
                    break;

                case "CodeLineCount":
                    result = CountLines(codeElement, LineCategory.Code);
                    break;

                case "CommentLineCount":
                    result = CountLines(codeElement, LineCategory.Comment);
                    break;

                case "BlankLineCount":
                    result = CountLines(codeElement, LineCategory.Blank);
                    break;

                // Each percentage counts lines twice, once for its category and once for Total.
                // Total is never below 1, because CountLines raises 0 to 1, so the division can't
                // hit zero; e.g. 7 code lines of 9 gives 700 / 9 = 77, truncated.
                case "CodeLinePercentage":
                    var numCodeLines = CountLines(codeElement, LineCategory.Code);
                    var numLines = CountLines(codeElement, LineCategory.Total);
                    result = ComputePercentage(numCodeLines, numLines);
                    break;

                case "CommentLinePercentage":
                    var numCommentLines = CountLines(codeElement, LineCategory.Comment);
                    var numLines3 = CountLines(codeElement, LineCategory.Total);
                    result = ComputePercentage(numCommentLines, numLines3);
                    break;

                case "BlankLinePercentage":
                    var numBlankLines = CountLines(codeElement, LineCategory.Blank);
                    var numLines2 = CountLines(codeElement, LineCategory.Total);
                    result = ComputePercentage(numBlankLines, numLines2);
                    break;

                // Unlike Code, both points use the Header flag, so only the declaration text is
                // returned; if either point is missing, result stays null.
                case "Declaration":
                    var start = codeElement.GetPoint(PointKind.Start, PointFlags.Header);
                    var end = codeElement.GetPoint(PointKind.End, PointFlags.Header);
                    if (start != null && end != null)
                    {
                        result = start.GetTextTo(end);
                    }
                    break;

                case "Access":
                    // Access is returned as its underlying integer, not as the enum.
                    result = (int)codeElement.Access;
                    break;

                case "DocComment":
                    result = codeElement.DocComment;
                    break;

                case "Comment":
                    result = codeElement.Comment;
                    break;

                case "IsGeneric":
                    result = codeElement.IsGeneric;
                    break;

                case "IsShared":
                    result = codeElement.IsShared;
                    break;

                case "CodeElementKind":
                    // Turns the element's kind into display text through the add-in's KindTexts,
                    // not the enum name.
                    result = _addIn.KindTexts.GetKindName(codeElement.Kind);
                    break;               

                case "IsCodeType":
                    result = codeElement.IsCodeType;
                    break;

                case "OverrideKind":
                    result = GetOverrideKind(codeElement);
                    break;

                default:
                    // Tests run in this order and the first matching interface wins; an element
                    // implementing none of them, or a name its getter lacks, returns null.
                    if(codeElement is ICodeValue constant)
                    {
                        result = GetCodeConstantProperty(constant, property);
                    }
                    else if(codeElement is ICodeParameter parameter)
                    {
                        result = GetCodeParameterProperty(parameter, property);
                    }
                    else if(codeElement is ICodeEvent @event)
                    {
                        result = GetCodeEventProperty(@event, property);
                    }
                    else if(codeElement is ICodeClass type)
                    {
                        result = GetCodeTypeProperty(type, property);
                    }
                    else if(codeElement is ICodeProperty codeProperty)
                    {
                        result = GetCodePropertyProperty(codeProperty, property);
                    }
                    else if(codeElement is ICodeMethod procedure)
                    {
                        result = GetCodeProcedureProperty(procedure, property);
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Handles a module the same way GetCodeElementProperty handles an element, but its Code
        /// and line counts span the whole document from DocumentStart to DocumentEnd.
        /// </summary>
        public object GetCodeBlockProperty(ElementContainer codeModule, string property)
        {
            CodeCursor? startPoint;
            CodeCursor? endPoint;
            string code;
            object? result = null;

            switch(property)
            {
                case "Name":
                    result = ((HostSession)codeModule).Name;
                    break;

                case "FileName":
                    code = codeModule.GetName(NameKind.FullPath);
                    result = PathHelper.GetFileName(code);
                    break;

                case "FolderName":
                    code = codeModule.GetName(NameKind.FullPath);
                    result = PathHelper.GetDirectoryName(code);
                    break;

                case "Code":
                    // When the container has no code module, both points stay null and Code
                    // returns null.
                    GetStartAndEndPoints(codeModule, out startPoint, out endPoint);
                    if(startPoint != null && endPoint != null)
                    {
                        result = startPoint.GetTextTo(endPoint);
                    }
                    break;

                case "LineCount":
                    result = CountLines(codeModule, LineCategory.Total);
                    break;

                case "CodeLineCount":
                    result = CountLines(codeModule, LineCategory.Code);
                    break;

                case "CommentLineCount":
                    result = CountLines(codeModule, LineCategory.Comment);
                    break;

                case "BlankLineCount":
                    result = CountLines(codeModule, LineCategory.Blank);
                    break;

                case "CodeLinePercentage":
                    var numCodeLines = CountLines(codeModule, LineCategory.Code);
                    var numLines = CountLines(codeModule, LineCategory.Total);
                    result = ComputePercentage(numCodeLines, numLines);
                    break;

                case "CommentLinePercentage":
                    var numCommentLines = CountLines(codeModule, LineCategory.Comment);
                    var numLines3 = CountLines(codeModule, LineCategory.Total);
                    result = ComputePercentage(numCommentLines, numLines3);
                    break;

                case "BlankLinePercentage":
                    var numBlankLines = CountLines(codeModule, LineCategory.Blank);
                    var numLines2 = CountLines(codeModule, LineCategory.Total);
                    result = ComputePercentage(numBlankLines, numLines2);
                    break;

                default:
                    // Type is read directly from the container; every other name falls to the
                    // extender property.
                    switch(property)
                    {
                        case "Type":
                            result = codeModule.Type;
                            break;

                        default:
                            result = codeModule.GetExtenderProperty(property);
                            break;
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Name and Modifiers are read directly, Modifiers as an int; other names go to the
        /// member's own GetProperty.
        /// </summary>
        public object GetMemberProperty(ICodeMember member, string property)
        {
            object result;

            switch(property)
            {
                case "Name":
                    result = member.Name;
                    break;

                case "Modifiers":
                    result = (int)member.Modifiers;
                    break;

                default:
                    result = member.GetProperty(property);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Constants and variables are counted from their text: every line counts as code and none
        /// as comment or blank. E.g. text holding two "\r\n" pairs gives 2 + 1 = 3 for both Total
        /// and Code, and 0 for Comment and Blank.
        /// </summary>
        private static int CountLines(CodeElementInfo codeElement, LineCategory lineType)
        {
            var numLines = 0;
            if(codeElement.Kind == CodeElementKind.Constant || codeElement.Kind == CodeElementKind.Variable)
            {
                if(lineType == LineCategory.Total || lineType == LineCategory.Code)
                {
                    var text = ElementCode(codeElement);
                    numLines = StringHelper.CountOccurrences(text, "\r\n") + 1;
                }
                else
                {
                    numLines = 0;
                }
            }
            else
            {
                // Other elements span from the header start to the body end, so signature lines
                // are counted along with the body.
                var start = codeElement.GetPoint(PointKind.Start, PointFlags.Header);
                var end = codeElement.GetPoint(PointKind.End, PointFlags.None);

                numLines = CountLines(start, end, codeElement.Feature, lineType);
            }

            return numLines;
        }

        /// <summary>
        /// Counts a whole module, classifying its lines by the container's Kind.
        /// </summary>
        private static int CountLines(ElementContainer codeModule, LineCategory lineType)
        {
            GetStartAndEndPoints(codeModule, out var start, out var end);
            return CountLines(start, end, codeModule.Kind, lineType);
        }

        /// <summary>
        /// Both outputs are set to null first so callers can test them even when the container has
        /// no code module.
        /// </summary>
        private static void GetStartAndEndPoints(ElementContainer codeModule, out CodeCursor? start, out CodeCursor? end)
        {
            start = null;
            end = null;

            var module = codeModule.CodeModule;
            if(module != null)
            {
                start = module.DocumentStart;
                end = module.DocumentEnd;
            }
        }

        /// <summary>
        /// Shared by the element and module overloads; start and end may be null when the element
        /// or module has no text positions.
        /// </summary>
        private static int CountLines(CodeCursor? start, CodeCursor? end, HostFeature feature, LineCategory lineType)
        {
            var numLines = 0;
            if(start != null && end != null)
            {
                if(lineType == LineCategory.Total)
                {
                    numLines = end.Line - start.Line + 1;
                }
                else
                {
                    // The walk runs on a duplicate of start, advancing one line per pass, so the
                    // loop visits exactly end.Line - start.Line + 1 lines and classifies the text
                    // read at each one.
                    var currentPoint = start.Duplicate();
                    for(var i = start.Line; i <= end.Line; i++)
                    {
                        var line = currentPoint.ReadText(1);
                        var lineType2 = GetLineType(line, feature);
                        if(lineType2 == lineType)
                        {
                            numLines++;
                        }
                        currentPoint.Perform(CursorAction.NextLine);
                    }
                }
            }
            // Total is never 0, even when start or end is null; this keeps the percentage divisors
            // above zero.
            if(numLines == 0 && lineType == LineCategory.Total)
            {
                numLines = 1;
            }

            return numLines;
        }

        /// <summary>
        /// Null, empty and whitespace-only lines are Blank; a trimmed line that LanguageKeywords
        /// identifies as a comment for the given feature is Comment; everything else is Code.
        /// </summary>
        private static LineCategory GetLineType(string line, HostFeature feature)
        {
            LineCategory lineType;
            if(string.IsNullOrEmpty(line))
            {
                lineType = LineCategory.Blank;
            }
            else
            {
                // Trimming before the comment test lets an indented comment line still count as
                // Comment.
                var l = line.Trim();
                if(string.IsNullOrEmpty(l))
                {
                    lineType = LineCategory.Blank;
                }
                else if(LanguageKeywords.IsComment(feature, l, false))
                {
                    lineType = LineCategory.Comment;
                }
                else
                {
                    lineType = LineCategory.Code;
                }
            }

            return lineType;
        }

        /// <summary>
        /// Integer arithmetic truncates toward zero, e.g. 1 of 3 gives 33; total must not be 0,
        /// which the CountLines overloads ensure.
        /// </summary>
        private static int ComputePercentage(int val, int total)
        {
            return 100 * val / total;
        }

        /// <summary>
        /// Flags are tested in a fixed order and the first true one decides the code, so an element
        /// that is abstract and also overridable returns the abstract code, and an element with no
        /// listed flag returns 0.
        /// </summary>
        private static int GetOverrideKind(CodeElementInfo codeElement)
        {
            int overrideKind;

            if(codeElement.IsAbstract)
            {
                overrideKind = 1;
            }
            else if(codeElement.IsShadowing)
            {
                overrideKind = 8;
            }
            else if(codeElement.IsOverriding)
            {
                overrideKind = 4;
            }
            else if(codeElement.CanOverride(OverrideScope.Default))
            {
                overrideKind = 2;
            }
            else if(codeElement.IsSealed)
            {
                overrideKind = 16;
            }
            else
            {
                overrideKind = 0;
            }

            return overrideKind;
        }
        #endregion

        #region ICodeClass
        /// <summary>
        /// The cast back to CodeElementInfo holds because the caller passes the same object it
        /// received as a CodeElementInfo; names other than the three here return null.
        /// </summary>
        private static object? GetCodeTypeProperty(ICodeClass type, string property)
        {
            object? result = null;

            switch(property)
            {
                case "IsAbstract":
                    result = ((CodeElementInfo)type).IsAbstract;
                    break;

                case "ClassKind":
                    result = type.ClassKind;
                    break;

                case "InheritanceKind":
                    result = type.InheritanceKind;
                    break;
            }

            return result;
        }
        #endregion

        #region ICodeMethod
        /// <summary>
        /// MethodKind text is resolved from the method kind together with the element's Feature, so
        /// the same kind can read differently per language feature.
        /// </summary>
        private object? GetCodeProcedureProperty(ICodeMethod procedure, string property)
        {
            object? result = null;

            switch(property)
            {
                case "CanOverride":
                    result = ((CodeElementInfo)procedure).CanOverride(OverrideScope.Default);
                    break;

                case "IsOverloaded":
                    result = ((CodeElementInfo)procedure).IsOverloaded;
                    break;

                case "MustImplement":
                    result = ((CodeElementInfo)procedure).IsAbstract;
                    break;

                case "MethodKind":
                    var procKind = ((CodeElementInfo)procedure).GetMethodKind();
                    result = _addIn.KindTexts.ResolveName(procKind, ((CodeElementInfo)procedure).Feature);
                    break;
            }

            return result;
        }
        #endregion

        #region ICodeProperty
        /// <summary>
        /// property is the code element and property1 is the requested name.
        /// </summary>
        private object? GetCodePropertyProperty(ICodeProperty property, string property1)
        {
            object? result = null;
            switch(property1)
            {
                case "IsDefault":
                    result = ((CodeElementInfo)property).IsDefaultMember;
                    break;

                case "PropertyKind":
                    var projKind = ((CodeElementInfo)property).GetMethodKind();
                    result = _addIn.KindTexts.ResolveName(projKind, ((CodeElementInfo)property).Feature);
                    break;

                // Write-only is tested before read-only, so a property flagged as both reports 2;
                // a property with neither flag reports 0.
                case "ReadWrite":
                    if(((CodeElementInfo)property).IsWriteOnly)
                    {
                        result = 2;
                    }
                    else if(((CodeElementInfo)property).IsReadOnly)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                    break;

                // CanOverride, IsOverloaded and MustImplement are read exactly as in
                // GetCodeProcedureProperty.
                case "CanOverride":
                    result = ((CodeElementInfo)property).CanOverride(OverrideScope.Default);
                    break;

                case "IsOverloaded":
                    result = ((CodeElementInfo)property).IsOverloaded;
                    break;

                case "MustImplement":
                    result = ((CodeElementInfo)property).IsAbstract;
                    break;
            }
            return result;
        }
        #endregion

        #region ICodeEvent
        /// <summary>
        /// Only IsPropertyStyleEvent is answered; any other name returns null.
        /// </summary>
        private static object? GetCodeEventProperty(ICodeEvent eventObj, string property)
        {
            object? result = null;

            switch(property)
            {
                case "IsPropertyStyleEvent":
                    result = eventObj.IsPropertyStyleEvent;
                    break;
            }

            return result;
        }
        #endregion

        #region ICodeParameter
        /// <summary>
        /// ParameterKind is returned as its underlying integer; other names return null.
        /// </summary>
        private static object? GetCodeParameterProperty(ICodeParameter param, string property)
        {
            object? result = null;
            switch(property)
            {
                case "ParameterKind":
                    result = (int)param.ParameterKind;
                    break;
            }

            return result;
        }
        #endregion

        #region ICodeValue
        /// <summary>
        /// Only Value is answered; other names return null.
        /// </summary>
        private static object? GetCodeConstantProperty(ICodeValue constant, string property)
        {
            object? result = null;

            switch(property)
            {
                case "Value":
                    result = constant.Value;
                    break;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Takes text from the header start to the body end, so the result includes the declaration
        /// and the whole body; both Code and the constant and variable line counts rely on this
        /// span.
        /// </summary>
        private static string ElementCode(CodeElementInfo codeElement)
        {
            var start = codeElement.GetPoint(PointKind.Start, PointFlags.Header);
            var end = codeElement.GetPoint(PointKind.End, PointFlags.None);
            var code = start.GetTextTo(end);
            return code;
        }

        #region Unsupported
        public object? GetUnsupportedPartProperty(IDocumentItem item, string property)
        {
            return null;
        }

        public object? GetUnsupportedStringProperty(string value, string property)
        {
            return null;
        }

        public object? GetUnsupportedTextProperty(string value, string property)
        {
            return null;
        }
        #endregion

        #region ProjectReference
        /// <summary>
        /// FolderName and FileName both split the same full library path; Type maps the reference
        /// kind to the matching vbext_RefKind value and stays null for any other kind.
        /// </summary>
        public object GetReferenceProperty(IProjectReference library, string property)
        {
            object? result = null;

            switch(property)
            {
                case "Name":
                    result = library.Name;
                    break;

                case "Description":
                    result = library.Description;
                    break;

                case "FolderName":
                    var fileName = library.GetLibraryPath(NameKind.FullPath);
                    result = PathHelper.GetDirectoryName(fileName);
                    break;

                case "FileName":
                    var fileName2 = library.GetLibraryPath(NameKind.FullPath);
                    result = PathHelper.GetFileName(fileName2);
                    break;

                case "Guid":
                    result = library.Guid;
                    break;

                case "IsBroken":
                    result = library.IsBroken;
                    break;

                case "MajorVersion":
                    result = library.MajorVersion;
                    break;

                case "MinorVersion":
                    result = library.MinorVersion;
                    break;

                case "Type":
                    switch(library.ReferenceKind)
                    {
                        case ReferenceCode.TypeLibrary:
                            result = VBClassicExtensibility.vbext_RefKind.vbext_rk_TypeLib;
                            break;
                        case ReferenceCode.Project:
                            result = VBClassicExtensibility.vbext_RefKind.vbext_rk_Project;
                            break;
                    }
                    break;
            }

            return result;
        }
        #endregion

        #region ProjectComponent
        /// <summary>
        /// Every lookup runs inside the try, so a failing host call returns null, or any value
        /// already assigned, instead of propagating.
        /// </summary>
        public object? GetComponentProperty(IProjectComponent reference, string property)
        {
            object? result = null;

            try
            {
                switch(property)
                {
                    case "Name":
                        result = ((HostSession)reference).Name;
                        break;

                    case "FileName":
                        var fileName = reference.GetName(NameKind.FullPath);
                        result = PathHelper.GetFileName(fileName);
                        break;

                    case "FolderName":
                        var fileName2 = reference.GetName(NameKind.FullPath);
                        result = PathHelper.GetDirectoryName(fileName2);
                        break;

                    case "Type":
                        result = GetComponentType(reference);
                        break;

                    default:
                        result = reference.GetExtenderProperty(property);
                        break;
                }
            }
            catch(Exception ex)
            {
                // Exceptions that ExceptionFilter judges fatal are rethrown with throw, which
                // keeps the original stack trace; all others are absorbed.
                if(ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
            }

            return result;

        }

        private static int GetComponentType(IProjectComponent component)
        {
            return 0;
        }
        #endregion
    }
}
