using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;
using VSLangProj80;
using AssemblyOrigin = CalsaFen.ObjectModel.AssemblyOrigin;
using CodeElement2 = CalsaFen.ObjectModel.CodeElement2;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using ElementImage = CalsaFen.ObjectModel.ElementImage;

namespace CalsaFen.Adapters
{
    /// <summary>The keywords and markers of the languages of Visual Studio (VB rules shared with the VBA editor's TextQueries).</summary>
    internal static class KnownMarkers
    {
        /// <summary>Whether the language is a Visual Basic dialect (VB .NET or VBA).</summary>
        private static bool IsVb(AssemblyOrigin language)
        {
            // VBA counts as VB everywhere this is used, so VB keywords and markers apply to it
            // unless a method checks VBA first, as GetStructureKeyword does.
            return language == AssemblyOrigin.VisualBasic || language == AssemblyOrigin.VisualBasicForApplications;
        }

        /// <summary>Whether the language writes C-style markers (comments, braces, brackets).</summary>
        private static bool IsCStyle(AssemblyOrigin language)
        {
            // F#, TypeScript and the C++ dialects get C-style markers here, but Pick gives them no
            // keywords because it knows only C#.
            return language == AssemblyOrigin.CSharp || language == AssemblyOrigin.CPlusPlus
                || language == AssemblyOrigin.CPlusPlusCLI || language == AssemblyOrigin.TypeScript
                || language == AssemblyOrigin.FSharp;
        }

        /// <summary>The VBA editor's language value whose TextQueries rules apply to the language.</summary>
        private static HostFeature ToFeature(AssemblyOrigin language)
        {
            HostFeature feature;
            switch (language)
            {
                case AssemblyOrigin.VisualBasic:
                    feature = HostFeature.VisualBasic;
                    break;
                case AssemblyOrigin.VisualBasicForApplications:
                    feature = HostFeature.Vba;
                    break;
                default:
                    // Every C-style language is handed to TextQueries as C#, and any other
                    // language gets HostFeature.None.
                    feature = IsCStyle(language) ? HostFeature.CSharp : HostFeature.None;
                    break;
            }

            return feature;
        }

        /// <summary>Picks the VB or the C# word; null for the other languages.</summary>
        private static string Pick(AssemblyOrigin language, string vb, string cs)
        {
            // Languages that are neither VB nor C# get null, the other C-style ones included.
            string result = null;
            if (IsVb(language))
            {
                result = vb;
            }
            else if (language == AssemblyOrigin.CSharp)
            {
                result = cs;
            }

            return result;
        }

        /// <summary>Picks the VB marker or the C-style one; null for the other languages.</summary>
        private static string PickMarker(AssemblyOrigin language, string vb, string cStyle)
        {
            // Unlike Pick, this gives every C-style language the C-style marker.
            string result = null;
            if (IsVb(language))
            {
                result = vb;
            }
            else if (IsCStyle(language))
            {
                result = cStyle;
            }

            return result;
        }

        /// <summary>Whether the names of the language are case sensitive.</summary>
        public static bool IsCaseSensitive(AssemblyOrigin language)
        {
            // Every language that is not VB counts as case sensitive, unknown ones included.
            return !IsVb(language);
        }

        /// <summary>Whether a namespace body can hold imports (C# using directives).</summary>
        public static bool AllowsImportsInNamespace(AssemblyOrigin language)
        {
            return language == AssemblyOrigin.CSharp;
        }

        /// <summary>Whether a line is a comment line (TextQueries.IsCommentLine).</summary>
        public static bool IsCommentLine(AssemblyOrigin language, string line, bool trim)
        {
            return TextQueries.IsCommentLine(ToFeature(language), line, trim);
        }

        /// <summary>Whether the previous line is continued on the line (TextQueries.IsLineContinuation).</summary>
        public static bool IsContinuationLine(IAdapterHostProvider host, AssemblyOrigin language, string previousLine, string line)
        {
            // The continuation rules follow ToFeature, so F# or C++ text is read with the C#
            // rules.
            return TextQueries.IsLineContinuation(null, ToFeature(language), previousLine, line);
        }

        /// <summary>The text of a line before its comment (TextQueries.GetCodePart).</summary>
        public static string RemoveComment(AssemblyOrigin language, string text)
        {
            return TextQueries.GetCodePart(ToFeature(language), text);
        }

        /// <summary>The token that starts a comment (TextQueries.GetCommentToken).</summary>
        public static string GetCommentPrefix(AssemblyOrigin language)
        {
            return TextQueries.GetCommentToken(ToFeature(language));
        }

        /// <summary>The token that starts a line comment (TextQueries.GetCommentToken).</summary>
        public static string GetLineCommentMarker(AssemblyOrigin language)
        {
            // Gives the same token as GetCommentPrefix.
            return TextQueries.GetCommentToken(ToFeature(language));
        }

        /// <summary>The marker ending a continued line (" _" in VB); null where lines are not continued.</summary>
        public static string GetLineContinuation(AssemblyOrigin language)
        {
            return IsVb(language) ? " _" : null;
        }

        /// <summary>The token that opens a generic argument list.</summary>
        public static string GetGenericOpen(AssemblyOrigin language)
        {
            return PickMarker(language, "(Of ", "<");
        }

        /// <summary>The token that closes a generic argument list.</summary>
        public static string GetGenericClose(AssemblyOrigin language)
        {
            return PickMarker(language, ")", ">");
        }

        /// <summary>The start of the generic part of a type name as the language writes it.</summary>
        public static string ReflectionNamePartStart(AssemblyOrigin language)
        {
            return GetGenericOpen(language);
        }

        /// <summary>The end of the generic part of a type name as the language writes it.</summary>
        public static string ReflectionNamePartEnd(AssemblyOrigin language)
        {
            return GetGenericClose(language);
        }

        /// <summary>The marker that starts the array bounds in a declaration.</summary>
        public static string GetArrayBoundsStart(AssemblyOrigin language)
        {
            return PickMarker(language, "(", "[");
        }

        /// <summary>The token that opens an array rank.</summary>
        public static string GetArrayRankOpen(AssemblyOrigin language)
        {
            return PickMarker(language, "(", "[");
        }

        /// <summary>The token that closes an array rank.</summary>
        public static string GetArrayRankClose(AssemblyOrigin language)
        {
            return PickMarker(language, ")", "]");
        }

        /// <summary>The token that opens the parameter list of a property.</summary>
        public static string GetPropertyParameterListOpen(AssemblyOrigin language)
        {
            return PickMarker(language, "(", "[");
        }

        /// <summary>The token that opens the parameter list of a method.</summary>
        public static string GetMethodParameterListOpen(AssemblyOrigin language)
        {
            // The same "(" for every language, unknown ones included, so it is never null.
            return "(";
        }

        /// <summary>The token that opens an attribute.</summary>
        public static string GetAttributeStart(AssemblyOrigin language)
        {
            return PickMarker(language, "<", "[");
        }

        /// <summary>The token that closes an attribute.</summary>
        public static string GetAttributeEnd(AssemblyOrigin language)
        {
            return PickMarker(language, ">", "]");
        }

        /// <summary>The token that opens an attribute.</summary>
        public static string GetAttributeOpen(AssemblyOrigin language)
        {
            return GetAttributeStart(language);
        }

        /// <summary>The token that closes an attribute.</summary>
        public static string GetAttributeClose(AssemblyOrigin language)
        {
            return GetAttributeEnd(language);
        }

        /// <summary>The token that opens a block (a brace); null where blocks end with keywords.</summary>
        public static string GetBlockStart(AssemblyOrigin language)
        {
            return IsCStyle(language) ? "{" : null;
        }

        /// <summary>The token that closes a block (a brace); null where blocks end with keywords.</summary>
        public static string GetBlockEnd(AssemblyOrigin language)
        {
            return IsCStyle(language) ? "}" : null;
        }

        /// <summary>The marker of an expression body in a C-style declaration (a property with it has no accessors).</summary>
        public static string GetExpressionBodyMarker(AssemblyOrigin language)
        {
            return IsCStyle(language) ? "=>" : null;
        }

        /// <summary>The last character of a C-style body.</summary>
        public static string GetBodyEnd(AssemblyOrigin language)
        {
            return GetBlockEnd(language);
        }

        /// <summary>The token that ends a statement; null where the line ends it.</summary>
        public static string GetStatementEndMarker(AssemblyOrigin language)
        {
            // Null for non-C-style languages. GetStatementTerminator gives an empty string there
            // instead, which can be appended directly.
            return IsCStyle(language) ? ";" : null;
        }

        /// <summary>The token that ends a statement; empty where the line ends it.</summary>
        public static string GetStatementTerminator(AssemblyOrigin language)
        {
            return IsCStyle(language) ? ";" : "";
        }

        /// <summary>The token that separates statements on one line.</summary>
        public static string GetStatementSeparator(AssemblyOrigin language)
        {
            // Every language that is not VB gets ";", unknown ones included.
            return IsVb(language) ? ":" : ";";
        }

        /// <summary>The marker of a variable initializer.</summary>
        public static string GetInitializerMarker(AssemblyOrigin language)
        {
            // Null for languages that are neither VB nor C-style.
            return (IsVb(language) || IsCStyle(language)) ? "=" : null;
        }

        /// <summary>The marker that opens the accessors of a C# property.</summary>
        public static string GetAccessorMarker(AssemblyOrigin language)
        {
            // Only C# gets "{"; the other C-style languages get null.
            return language == AssemblyOrigin.CSharp ? "{" : null;
        }

        /// <summary>The name EnvDTE gives a C# indexer.</summary>
        public static string GetIndexerName(AssemblyOrigin language)
        {
            // VB gets null.
            return Pick(language, null, "this");
        }

        /// <summary>The modifier of a default member (VB Default).</summary>
        public static string GetDefaultKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Default", null);
        }

        /// <summary>The modifier only fields carry (VB WithEvents).</summary>
        public static string GetWithEventsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "WithEvents", null);
        }

        /// <summary>The modifier of a shared field (VB Shared, C# static).</summary>
        public static string GetSharedFieldKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Shared", "static");
        }

        /// <summary>The modifier of a shared member (VB Shared, C# static).</summary>
        public static string GetSharedMemberKeyword(AssemblyOrigin language, KeywordSet mode)
        {
            return Pick(language, "Shared", "static");
        }

        /// <summary>The clause keyword listing implemented members (VB Implements).</summary>
        public static string GetImplementsClauseKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Implements", null);
        }

        /// <summary>The clause keyword of a method listing the implemented members (VB Implements).</summary>
        public static string GetMethodImplementsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Implements", null);
        }

        /// <summary>The keyword listing implemented interfaces (VB Implements).</summary>
        public static string GetInterfaceImplementsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Implements", null);
        }

        /// <summary>The keyword naming the base class (VB Inherits).</summary>
        public static string GetInheritsStatementKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Inherits", null);
        }

        /// <summary>The keyword naming the base class (VB Inherits, C# colon).</summary>
        public static string GetInheritsKeyword(AssemblyOrigin language)
        {
            // C# writes the base class after a colon, while GetInheritsStatementKeyword gives null
            // for C#.
            return Pick(language, "Inherits", ":");
        }

        /// <summary>The modifier hiding an inherited member (VB Shadows, C# new).</summary>
        public static string GetShadowsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Shadows", "new");
        }

        /// <summary>The modifier of an overriding member.</summary>
        public static string GetOverrideKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Overrides", "override");
        }

        /// <summary>The modifier of a virtual member.</summary>
        public static string GetVirtualKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Overridable", "virtual");
        }

        /// <summary>The modifier of an abstract member.</summary>
        public static string GetAbstractKeyword(AssemblyOrigin language)
        {
            return Pick(language, "MustOverride", "abstract");
        }

        /// <summary>The modifier of a member that cannot be overridden.</summary>
        public static string GetNotOverridableKeyword(AssemblyOrigin language)
        {
            // C# uses sealed both here and for classes that cannot be inherited.
            return Pick(language, "NotOverridable", "sealed");
        }

        /// <summary>The modifier of a class that cannot be inherited.</summary>
        public static string GetNotInheritableKeyword(AssemblyOrigin language)
        {
            return Pick(language, "NotInheritable", "sealed");
        }

        /// <summary>The modifier of an overloading member (VB Overloads).</summary>
        public static string GetOverloadsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Overloads", null);
        }

        /// <summary>The modifier of a constant.</summary>
        public static string GetConstKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Const", "const");
        }

        /// <summary>The modifier of a constant variable.</summary>
        public static string GetConstVariableKeyword(AssemblyOrigin language)
        {
            return GetConstKeyword(language);
        }

        /// <summary>The modifier of a read-only field.</summary>
        public static string GetReadOnlyKeyword(AssemblyOrigin language)
        {
            return Pick(language, "ReadOnly", "readonly");
        }

        /// <summary>The modifier of a read-only property (VB ReadOnly).</summary>
        public static string GetReadOnlyPropertyKeyword(AssemblyOrigin language)
        {
            return Pick(language, "ReadOnly", null);
        }

        /// <summary>The modifier of a write-only property (VB WriteOnly).</summary>
        public static string GetWriteOnlyPropertyKeyword(AssemblyOrigin language)
        {
            return Pick(language, "WriteOnly", null);
        }

        /// <summary>The keyword that raises an event (VB RaiseEvent).</summary>
        public static string GetRaiseEventKeyword(AssemblyOrigin language)
        {
            return Pick(language, "RaiseEvent", null);
        }

        /// <summary>The keyword that declares a namespace.</summary>
        public static string GetNamespaceKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Namespace", "namespace");
        }

        /// <summary>The keyword that opens the declaration of an element kind; empty when none is known.</summary>
        public static string GetDeclarationKeyword(AssemblyOrigin language, CodeElementKind kind)
        {
            string result;
            switch (kind)
            {
                case CodeElementKind.Import:
                case CodeElementKind.ImportStatement:
                    result = Pick(language, "Imports", "using");
                    break;
                case CodeElementKind.Namespace:
                    result = GetNamespaceKeyword(language);
                    break;
                case CodeElementKind.Class:
                    result = GetClassKeyword(language);
                    break;
                case CodeElementKind.Module:
                    // C# has no modules, so a module is declared as a class there.
                    result = Pick(language, "Module", "class");
                    break;
                case CodeElementKind.Struct:
                case CodeElementKind.Structure:
                    result = GetStructureKeyword(language);
                    break;
                case CodeElementKind.Interface:
                    result = GetInterfaceKeyword(language);
                    break;
                case CodeElementKind.Enum:
                    result = GetEnumKeyword(language);
                    break;
                case CodeElementKind.Delegate:
                    result = GetDelegateKeyword(language);
                    break;
                case CodeElementKind.Event:
                    result = Pick(language, "Event", "event");
                    break;
                case CodeElementKind.Property:
                    // C# declares a property without a keyword, so it ends up with an empty
                    // string.
                    result = Pick(language, "Property", null);
                    break;
                default:
                    result = null;
                    break;
            }

            // Never null: unknown kinds and missing keywords give an empty string.
            return result ?? "";
        }

        /// <summary>The keyword that declares a class.</summary>
        public static string GetClassKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Class", "class");
        }

        /// <summary>The keyword that declares a structure (VBA Type).</summary>
        public static string GetStructureKeyword(AssemblyOrigin language)
        {
            // VBA is checked first because Pick would give it the VB .NET "Structure".
            return language == AssemblyOrigin.VisualBasicForApplications ? "Type" : Pick(language, "Structure", "struct");
        }

        /// <summary>The keyword that declares an interface.</summary>
        public static string GetInterfaceKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Interface", "interface");
        }

        /// <summary>The keyword that declares an enumeration.</summary>
        public static string GetEnumKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Enum", "enum");
        }

        /// <summary>The keyword that declares a delegate.</summary>
        public static string GetDelegateKeyword(AssemblyOrigin language)
        {
            return Pick(language, "Delegate", "delegate");
        }

        /// <summary>The keyword that creates an instance.</summary>
        public static string GetNewKeyword(AssemblyOrigin language)
        {
            return Pick(language, "New", "new");
        }

        /// <summary>The prefix of a name from the global namespace.</summary>
        public static string GetGlobalPrefix(AssemblyOrigin language)
        {
            // The C# prefix already ends with its "::" separator, while the VB one has none.
            return Pick(language, "Global", "global::");
        }

        /// <summary>The keyword that gives the type of a VB declaration.</summary>
        public static string GetAsKeyword(AssemblyOrigin language)
        {
            return Pick(language, "As", null);
        }

        /// <summary>The keyword of a parameter passed by reference (TextQueries.GetByRefKeyword for VB).</summary>
        public static string GetRefKeyword(AssemblyOrigin language)
        {
            // VB takes its keyword from TextQueries for the matching dialect. C# gets "ref" and
            // other languages get null.
            return IsVb(language) ? TextQueries.GetByRefKeyword(ToFeature(language)) : Pick(language, null, "ref");
        }

        /// <summary>The keyword of an output parameter (C# out).</summary>
        public static string GetOutKeyword(AssemblyOrigin language)
        {
            return Pick(language, null, "out");
        }

        /// <summary>The keyword of a parameter array (TextQueries.GetParamArrayKeyword for VB).</summary>
        public static string GetParamsKeyword(AssemblyOrigin language)
        {
            return IsVb(language) ? TextQueries.GetParamArrayKeyword(ToFeature(language)) : Pick(language, null, "params");
        }

        /// <summary>The text that follows a parameter name in a declaration.</summary>
        public static string GetParameterSuffix(AssemblyOrigin language)
        {
            return Pick(language, " As", ",");
        }

        /// <summary>Whether text searches in the language match whole words.</summary>
        public static bool UsesWholeWordMatch(AssemblyOrigin language)
        {
            return IsVb(language);
        }

        /// <summary>The identifier as written in a declaration (escaped VB brackets removed).</summary>
        public static string FormatIdentifier(AssemblyOrigin language, string name)
        {
            string result = name;
            if (!string.IsNullOrEmpty(name))
            {
                if (IsVb(language))
                {
                    // Strips every leading "[" and trailing "]", so "[Next]" gives "Next". In C#,
                    // "@class" gives "class". Other languages, and null or empty names, come back
                    // unchanged.
                    result = name.TrimStart('[').TrimEnd(']');
                }
                else if (language == AssemblyOrigin.CSharp)
                {
                    result = name.TrimStart('@');
                }
            }

            return result;
        }

        /// <summary>Removes the New keyword and constructor arguments of a VB declaration ("As New T(x)" gives "As T").</summary>
        public static string RemoveConstructorCall(string declaration)
        {
            string result = declaration;
            if (!string.IsNullOrEmpty(declaration))
            {
                // The first " New " in any case is used. The spaces keep it from matching inside a
                // name such as "Renewal".
                int index = declaration.IndexOf(" New ", StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    // 5 is the length of " New ". "Dim x As New Foo(1)" gives the type part
                    // "Foo(1)" and the result "Dim x As Foo".
                    string typePart = declaration.Substring(index + 5).TrimStart();
                    int argumentsStart = typePart.IndexOf('(');
                    // When the first "(" opens "(Of ", it starts a generic list, not arguments.
                    // The search resumes after the end that StringHelper.FindEndDelimiter reports,
                    // and a negative end leaves the type part whole.
                    if (argumentsStart > 0 && typePart.Substring(argumentsStart).StartsWith("(Of ", StringComparison.OrdinalIgnoreCase))
                    {
                        int genericEnd = StringHelper.FindEndDelimiter(typePart, argumentsStart + 1, "(", ")");
                        argumentsStart = genericEnd < 0 ? -1 : typePart.IndexOf('(', genericEnd + 1);
                    }

                    // Only positions above zero are cut, so a type part that starts with "(" is
                    // kept whole.
                    if (argumentsStart > 0)
                    {
                        typePart = typePart.Substring(0, argumentsStart).TrimEnd();
                    }

                    // Everything before " New " is kept as it is, and exactly one space separates
                    // it from the type.
                    result = declaration.Substring(0, index) + " " + typePart;
                }
            }

            return result;
        }

        /// <summary>Appends a dot to a dotted name that does not end with one.</summary>
        public static string AddLastSeparatorCharacter(string text)
        {
            // Null gives ".".
            string result = text ?? "";
            if (!result.EndsWith(".", StringComparison.Ordinal))
            {
                result += ".";
            }

            return result;
        }
    }

    /// <summary>Names and lookups over code element kinds and images.</summary>
    internal static class ElementKindHelper
    {
        /// <summary>The display name of a code element kind.</summary>
        public static string GetKindDisplayName(CodeElementKind kind)
        {
            string result;
            switch (kind)
            {
                case CodeElementKind.Import:
                case CodeElementKind.ImportStatement:
                    result = "Import";
                    break;
                case CodeElementKind.Struct:
                case CodeElementKind.Structure:
                    result = "Structure";
                    break;
                case CodeElementKind.ClassField:
                case CodeElementKind.ModuleField:
                case CodeElementKind.StructField:
                case CodeElementKind.StructureField:
                case CodeElementKind.ModuleVariable:
                    result = "Field";
                    break;
                case CodeElementKind.ClassConstant:
                case CodeElementKind.ModuleConstant:
                case CodeElementKind.StructConstant:
                    result = "Constant";
                    break;
                case CodeElementKind.EnumMember:
                    result = "EnumMember";
                    break;
                default:
                    // Kinds not grouped above take their name from ExportCommandBase.KindName.
                    result = ExportCommandBase.KindName(kind);
                    break;
            }

            return result;
        }

        /// <summary>The kind name of a method or property image (Function, Sub, Get, Set...).</summary>
        public static string GetImageKindName(ElementImage image)
        {
            string result;
            switch (image)
            {
                case ElementImage.PropertyGet:
                    result = "Get";
                    break;
                case ElementImage.PropertyLet:
                    result = "Let";
                    break;
                case ElementImage.PropertySet:
                    result = "Set";
                    break;
                case ElementImage.DeclareFunction:
                    result = "Declare Function";
                    break;
                case ElementImage.DeclareSub:
                    result = "Declare Sub";
                    break;
                case ElementImage.ExternalFunction:
                    result = "External Function";
                    break;
                case ElementImage.ExternalSub:
                    result = "External Sub";
                    break;
                default:
                    // Other images are named by their enum value.
                    result = image.ToString();
                    break;
            }

            return result;
        }

        /// <summary>Whether an interface prefix of an explicit implementation names the candidate interface.</summary>
        public static bool InterfacePrefixMatches(IAdapterHostProvider host, string interfacePrefix, string candidateName)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(interfacePrefix) && !string.IsNullOrEmpty(candidateName))
            {
                // Ordinal, case-sensitive match of the whole name or of a dotted tail, in either
                // direction. "IDisposable" matches "System.IDisposable" and the reverse, but not
                // "MyIDisposable".
                result = string.Equals(interfacePrefix, candidateName, StringComparison.Ordinal)
                    || candidateName.EndsWith("." + interfacePrefix, StringComparison.Ordinal)
                    || interfacePrefix.EndsWith("." + candidateName, StringComparison.Ordinal);
            }

            return result;
        }

        /// <summary>The first element of the list with the name (full or short) and one of the kinds; null when none.</summary>
        public static CodeElement2 FindElementByNameAndKind(List<CodeElement2> elements, string name, CodeElementKind[] kinds)
        {
            CodeElement2 result = null;
            if (elements != null && !string.IsNullOrEmpty(name))
            {
                foreach (CodeElement2 element in elements)
                {
                    // A null or empty kinds array accepts every kind, and null elements are
                    // skipped.
                    if (element != null && (kinds == null || kinds.Length == 0 || Array.IndexOf(kinds, element.ElementKind) >= 0))
                    {
                        // Either the qualified or the short name may match, and the first match in
                        // list order wins.
                        if (string.Equals(element.QualifiedName, name, StringComparison.Ordinal)
                            || string.Equals(element.Name, name, StringComparison.Ordinal))
                        {
                            result = element;
                            break;
                        }
                    }
                }
            }

            return result;
        }
    }

    /// <summary>Adds images to image lists.</summary>
    internal static class ImageListHelper
    {
        /// <summary>Adds an image under a key (none when empty) and returns its index; -1 when no image.</summary>
        public static int AddImage(ImageList imageList, Image image, string key)
        {
            int result = -1;
            // A null list or image adds nothing and gives -1.
            if (imageList != null && image != null)
            {
                if (string.IsNullOrEmpty(key))
                {
                    imageList.Images.Add(image);
                    result = imageList.Images.Count - 1;
                }
                else
                {
                    imageList.Images.Add(key, image);
                    result = imageList.Images.IndexOfKey(key);
                }
            }

            return result;
        }
    }

    /// <summary>Reads the files of a folder without throwing.</summary>
    internal static class DirectoryScanner
    {
        /// <summary>Whether the folder exists and can be listed.</summary>
        public static bool HasValidContent(string directoryName)
        {
            return !string.IsNullOrEmpty(directoryName)
                && ReferenceReader.Read(() => Directory.Exists(directoryName) && Directory.GetFileSystemEntries(directoryName).Length > 0);
        }

        /// <summary>The files of the folder (not its subfolders) matching the pattern; empty when unreadable.</summary>
        public static string[] GetFiles(string directoryName, string searchPattern)
        {
            // Never null: a failed read gives an empty array.
            return ReferenceReader.Read(() => Directory.GetFiles(directoryName, searchPattern, System.IO.SearchOption.TopDirectoryOnly)) ?? new string[0];
        }
    }

    /// <summary>One entry under an AssemblyFolders registry key: its name and folder.</summary>
    internal sealed class AssemblyFolderEntry
    {
        /// <summary>Creates the entry.</summary>
        public AssemblyFolderEntry(string name, string directoryPath)
        {
            this.Name = name;
            this.DirectoryPath = directoryPath;
        }

        /// <summary>The name of the subkey.</summary>
        public string Name { get; private set; }

        /// <summary>The folder the subkey's default value gives.</summary>
        public string DirectoryPath { get; private set; }
    }

    /// <summary>The folders of installed assemblies listed under Visual Studio's AssemblyFolders registry key (the .NET
    /// Framework's own AssemblyFolders key is read by AssemblyAdapter).</summary>
    internal sealed class AssemblyFolderRegistry
    {
        private readonly IRegistry registry;
        private readonly string visualStudioKey;

        /// <summary>Creates the reader over the registry; visualStudioRoot (e.g. SOFTWARE\Microsoft\VisualStudio\17.0) adds its AssemblyFolders key.</summary>
        public AssemblyFolderRegistry(IRegistry registry, string visualStudioRoot = null)
        {
            this.registry = registry;
            // Trailing backslashes are trimmed so the join adds exactly one separator:
            // "SOFTWARE\X\" gives "SOFTWARE\X\AssemblyFolders".
            this.visualStudioKey = string.IsNullOrEmpty(visualStudioRoot) ? null : visualStudioRoot.TrimEnd('\\') + @"\AssemblyFolders";
        }

        /// <summary>The folders of Visual Studio's key.</summary>
        public List<AssemblyFolderEntry> GetAssemblyFolders(AssemblyOrigin origin)
        {
            List<AssemblyFolderEntry> result = new List<AssemblyFolderEntry>();
            if (this.visualStudioKey != null)
            {
                // Without a Visual Studio root, the list is empty.
                this.AddFolders(this.visualStudioKey, result);
            }

            return result;
        }

        /// <summary>Adds the folders of the subkeys of the key in HKLM and HKCU, once each.</summary>
        private void AddFolders(string key, List<AssemblyFolderEntry> result)
        {
            if (this.registry == null)
            {
                return;
            }

            // HKLM is read first, so when both hives list the same folder, the HKLM subkey name is
            // kept.
            RegistryHive[] hives = new RegistryHive[] { RegistryHive.LocalMachine, RegistryHive.CurrentUser };
            foreach (RegistryHive hive in hives)
            {
                string[] subkeys = ReferenceReader.Read(() => this.registry.GetSubkeys(hive, key));
                // A hive whose key cannot be listed is skipped.
                if (subkeys == null)
                {
                    continue;
                }

                foreach (string subkey in subkeys)
                {
                    string directoryPath = this.registry.GetValue<string>(hive, key + @"\" + subkey, "", "");
                    // Folders are compared case-insensitively, and subkeys without a folder value
                    // are skipped.
                    if (!string.IsNullOrEmpty(directoryPath)
                        && !result.Exists(e => string.Equals(e.DirectoryPath, directoryPath, StringComparison.OrdinalIgnoreCase)))
                    {
                        result.Add(new AssemblyFolderEntry(subkey, directoryPath));
                    }
                }
            }
        }
    }

    /// <summary>A reference of a VSLangProj project (assembly, COM or project) as an IReference.</summary>
    internal sealed class ProjectReferenceAdapter : IReference
    {
        private readonly PackageHost host;
        private readonly Reference3 reference;

        /// <summary>Wraps the reference.</summary>
        public ProjectReferenceAdapter(PackageHost host, Reference3 reference)
        {
            this.host = host;
            this.reference = reference;
        }

        /// <summary>The wrapped VSLangProj reference.</summary>
        public object NativeReference
        {
            get { return this.reference; }
        }

        /// <summary>The referenced project; null when the reference is not a project.</summary>
        public AssemblyFolder ReferencedProject
        {
            get
            {
                AssemblyFolder result = null;
                // A new ProjectAdapter is made on every read. A failing read counts as no project.
                EnvDTE.Project project = ReferenceReader.Read(() => this.reference.SourceProject);
                if (project != null)
                {
                    result = new ProjectAdapter(this.host, project, null);
                }

                return result;
            }
        }

        /// <summary>Whether the reference is a component (not a project).</summary>
        public bool IsComponent
        {
            // A reference whose SourceProject cannot be read also counts as a component.
            get { return ReferenceReader.Read(() => this.reference.SourceProject) == null; }
        }

        /// <summary>The name of the reference.</summary>
        public string Name
        {
            // Null when the name cannot be read.
            get { return ReferenceReader.Read(() => this.reference.Name); }
        }

        /// <summary>The path of the referenced file, full or file name only.</summary>
        public string GetPath(PathFormat format)
        {
            return ReferenceReader.FormatPath(ReferenceReader.Read(() => this.reference.Path), format);
        }
    }

    /// <summary>An assembly reference of a web site project as an IReference.</summary>
    internal sealed class WebReferenceAdapter : IReference
    {
        private readonly PackageHost host;
        private readonly VsWebSite.AssemblyReference reference;

        /// <summary>Wraps the reference.</summary>
        public WebReferenceAdapter(PackageHost host, VsWebSite.AssemblyReference reference)
        {
            this.host = host;
            this.reference = reference;
        }

        /// <summary>The wrapped web site reference.</summary>
        public object NativeReference
        {
            get { return this.reference; }
        }

        /// <summary>The referenced project (late-bound ReferencedProject); null when the reference is not a project.</summary>
        public AssemblyFolder ReferencedProject
        {
            get
            {
                AssemblyFolder result = null;
                // Read late-bound. A value that is not an EnvDTE.Project, or a failing call, gives
                // null.
                EnvDTE.Project project = ReferenceReader.Read(() => ReferenceReader.GetProperty(this.reference, "ReferencedProject") as EnvDTE.Project);
                if (project != null)
                {
                    result = new ProjectAdapter(this.host, project, null);
                }

                return result;
            }
        }

        /// <summary>Whether the reference is a component (not a project).</summary>
        public bool IsComponent
        {
            // Any non-null ReferencedProject value, whether a Project or not, makes the reference
            // a non-component, unlike the getter above.
            get { return ReferenceReader.Read(() => ReferenceReader.GetProperty(this.reference, "ReferencedProject")) == null; }
        }

        /// <summary>The name of the reference.</summary>
        public string Name
        {
            get { return ReferenceReader.Read(() => this.reference.Name); }
        }

        /// <summary>The path of the referenced file (late-bound FullPath), full or file name only.</summary>
        public string GetPath(PathFormat format)
        {
            return ReferenceReader.FormatPath(ReferenceReader.Read(() => ReferenceReader.GetProperty(this.reference, "FullPath") as string), format);
        }
    }

    /// <summary>Reads reference properties, turning COM failures into default values.</summary>
    internal static class ReferenceReader
    {
        /// <summary>The value the reader gives; the default when the call throws a non-fatal exception.</summary>
        public static T Read<T>(Func<T> reader)
        {
            // Non-fatal exceptions of any type give default(T): null for references, false for
            // bool.
            T result = default(T);
            try
            {
                result = reader();
            }
            catch (Exception ex)
            {
                // Fatal means what FileUtilities.IsFatalException returns true for: SEH, access
                // violation and out of memory.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>A late-bound property of a COM object (IDispatch).</summary>
        public static object GetProperty(object target, string propertyName)
        {
            object result = null;
            if (target != null)
            {
                // Exceptions are not caught here; callers wrap this call in Read.
                result = target.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, target, null);
            }

            return result;
        }

        /// <summary>The path as is or its file name.</summary>
        public static string FormatPath(string path, PathFormat format)
        {
            string result = path;
            // A null or empty path, or any format other than FileName, leaves the path unchanged.
            // FileName turns "C:\lib\a.dll" into "a.dll".
            if (!string.IsNullOrEmpty(path) && format == PathFormat.FileName)
            {
                result = Path.GetFileName(path);
            }

            return result;
        }
    }
}
