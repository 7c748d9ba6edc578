/*
 * Builds, on first request, the table of text templates a host offers, keyed by TemplateKind. The
 * Templates getter fills an empty dictionary by choosing one of two builders: the classic Visual
 * Basic set when the enabled host features include VisualBasic_6_0_x86, and the .NET set
 * otherwise. Both builders make one AddTemplate call per entry. Each call fetches a localized
 * description through the resource provider, wraps it with a tag, category, kind and sample
 * literal in a TextTemplate, and stores it under its kind. The constructor only stores its
 * arguments, so no resource lookup and no clock read happen until Templates is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using CalsaFen.Core;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Provides the default text templates, either for classic Visual Basic hosts or for .NET hosts.
    /// </summary>
    internal class DefaultTextTemplateCatalog : TextTemplateCatalog
    {
        /// <summary>
        /// Holds the templates keyed by kind. It stays empty until Templates is first read, and its
        /// being empty is the only signal the getter uses to build it. AddTemplate uses
        /// Dictionary.Add, so each kind can be stored only once, and a second entry with the same
        /// kind throws ArgumentException.
        /// </summary>
        private readonly Dictionary<TemplateKind, TextTemplate> templates;
        /// <summary>
        /// Decides which template set is built. The constructor keeps the caller's list reference
        /// without copying it, so features added to or removed from that list before the first read
        /// of Templates still change the choice. Changes made after that read have no effect,
        /// because the dictionary is already filled.
        /// </summary>
        private readonly List<HostFeature> enabledFeatures;
        /// <summary>
        /// Supplies description text for each template by resource key; it is used only inside
        /// AddTemplate.
        /// </summary>
        private readonly IStringResourceProvider resourceProvider;

        /// <summary>
        /// Stores the feature list and the resource provider without checking them. A null list
        /// surfaces as a NullReferenceException at the Contains call in the Templates getter, and a
        /// null provider surfaces at the first AddTemplate call.
        /// </summary>
        internal DefaultTextTemplateCatalog(List<HostFeature> enabledApplications, IStringResourceProvider localizer)
        {
            templates = new Dictionary<TemplateKind, TextTemplate>();
            enabledFeatures = enabledApplications;
            resourceProvider = localizer;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers see the stored TextTemplate
        /// objects and can change the entries. If a caller clears it, the next read finds a count
        /// of zero and rebuilds the full set from scratch.
        /// </summary>
        public Dictionary<TemplateKind, TextTemplate> Templates
        {
            get
            {
                // A count of zero is the only marker that the set has not been built. Population
                // therefore happens once, on the first read, and every later read returns the same
                // entries, including the DATE, TIME and YEAR samples fixed at that moment.
                if (templates.Count == 0)
                {
                    // Only the VisualBasic_6_0_x86 feature selects the classic set. Any other
                    // list, including an empty one, gets the .NET set. The two sets are never
                    // combined, so kinds found only in one set are missing from a catalog built
                    // with the other.
                    if (enabledFeatures.Contains(HostFeature.VisualBasic_6_0_x86))
                        AddVisualBasicTemplates();
                    else
                        AddDotNetTemplates();
                }

                return templates;
            }
        }

        /// <summary>
        /// Builds the .NET entries. Each call pairs a tag, a resource key for the description, a
        /// category, a kind and a sample literal. The kind is the dictionary key, so a new row
        /// needs a kind not already used in this method, or the build stops with ArgumentException.
        /// </summary>
        private void AddDotNetTemplates()
        {
            // Several samples in this set, such as the two comment prefixes, the aliased type
            // names and the parameter modifiers, show the C# and VB.NET forms in one string, each
            // marked in parentheses.
            AddTemplate("COMMENT_PREFIX", "TextCommentPrefix", TemplateCategory.Comment, TemplateKind.CommentPrefix, "// (C#), ' (VB.NET) ");
            AddTemplate("XML_COMMENT_PREFIX", "TextXmlCommentPrefix", TemplateCategory.Comment, TemplateKind.XmlCommentPrefix, "/// (C#), ''' (VB.NET)");
            // The GUID sample is a fixed literal and is the same in both sets; it is not generated
            // per build.
            AddTemplate("GUID", "TextGuid", TemplateCategory.Comment, TemplateKind.Guid, "7AE089BE-FB68-45E5-B013-633F30CC26BE");
            // The tags here are COMPONENT_CUSTOM_TAG and COMPONENT_DEFAULT_TAG, while the classic
            // set uses CONTROL_CUSTOM_TAG and CONTROL_DEFAULT_TAG. Both map to the
            // ControlCustomTag and ControlDefaultTag kinds, so a lookup by kind finds either one.
            AddTemplate("COMPONENT_CUSTOM_TAG", "TextControlCustomTag", TemplateCategory.Control, TemplateKind.ControlCustomTag, "lvw");
            AddTemplate("COMPONENT_DEFAULT_TAG", "TextControlDefaultTag", TemplateCategory.Control, TemplateKind.ControlDefaultTag, "ListView");
            AddTemplate("TYPE_TAG", "TextTypeTag", TemplateCategory.Control, TemplateKind.TypeTag, "str, obj, etc.");
            AddTemplate("TYPE_TAG_WITH_UPPER_CASE", "TextTypeTagWithUpperCase", TemplateCategory.Control, TemplateKind.TypeTagWithUpperCase, "STR, OBJ, etc.");
            AddTemplate("ARRAY_TAG", "TextArrayTag", TemplateCategory.Control, TemplateKind.ArrayTag, "arr, array, etc.");
            AddTemplate("TYPE_NAME", "TextTypeName", TemplateCategory.Control, TemplateKind.TypeName, "Button");
            AddTemplate("TYPE_NAME_WITH_LOWER_INITIAL", "TextTypeNameWithLowerInitial", TemplateCategory.Control, TemplateKind.TypeNameWithLowerInitial, "button");
            AddTemplate("BASE_TYPE_NAME", "TextBaseTypeName", TemplateCategory.Control, TemplateKind.BaseTypeName, "ButtonBase");
            AddTemplate("PROPERTY_NAME", "TextNewPropertyName", TemplateCategory.UntypedPropertyName, TemplateKind.PropertyName, "FirstName");
            // This sample is not written out. It is derived at build time from FirstName through
            // StringHelper.ChangeInitialCase with LetterCase.Lower, and the
            // METHOD_NAME_WITH_LOWER_INITIAL entry derives its sample from GetCount the same way.
            AddTemplate("PROPERTY_NAME_WITH_LOWER_INITIAL", "TextNewPropertyNameWithLowerInitial", TemplateCategory.UntypedPropertyName, TemplateKind.PropertyNameWithLowerInitial, StringHelper.ChangeInitialCase("FirstName", LetterCase.Lower));
            AddTemplate("METHOD_NAME", "TextNewMethodName", TemplateCategory.UntypedMethodName, TemplateKind.MethodName, "GetCount");
            AddTemplate("METHOD_NAME_WITH_LOWER_INITIAL", "TextNewMethodNameWithLowerInitial", TemplateCategory.UntypedMethodName, TemplateKind.MethodNameWithLowerInitial, StringHelper.ChangeInitialCase("GetCount", LetterCase.Lower));
            AddTemplate("AUTHOR", "TextAuthor", TemplateCategory.Comment, TemplateKind.Author, "JohnSmith");
            AddTemplate("COMPANY", "TextCompany", TemplateCategory.Comment, TemplateKind.Company, "MyCompany");
            // Assembly version entries exist only in this set; the classic builder adds no kind
            // for them.
            AddTemplate("ASSEMBLY_VERSION", "TextAssemblyVersion", TemplateCategory.Comment, TemplateKind.AssemblyVersion, "1.0.0.0");
            AddTemplate("ASSEMBLY_FILE_VERSION", "TextAssemblyFileVersion", TemplateCategory.Comment, TemplateKind.AssemblyFileVersion, "1.0.0.3456");

            // A single DateTime.Now value feeds DATE, TIME and YEAR, so the three samples come
            // from the same instant even if the clock moves on between calls. They are not
            // refreshed on later reads of Templates.
            var now = DateTime.Now;
            // ToShortDateString and ToShortTimeString follow the current culture of the thread
            // that first reads Templates. YEAR uses the invariant culture with the yyyy pattern,
            // so its sample has four digits whatever that culture is.
            AddTemplate("DATE", "TextDate", TemplateCategory.Comment, TemplateKind.Date, now.ToShortDateString());
            AddTemplate("TIME", "TextTime", TemplateCategory.Comment, TemplateKind.Time, now.ToShortTimeString());
            AddTemplate("YEAR", "TextYear", TemplateCategory.Comment, TemplateKind.Year, now.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture));
            // The tag is the single letter I. Its sample is empty, as are those for selected text,
            // the method body, the section begin and end markers, the padding entries and the
            // found-text entries.
            AddTemplate("I", "TextCursorPositionAfterInsertion", TemplateCategory.CursorPositionAfterInsertion, TemplateKind.CursorPositionAfterInsertion, "");

            // Locations in this set are described through solution, project and project item
            // entries. The classic set has project group entries where this one has solution
            // entries.
            AddTemplate("SOLUTION_NAME", "TextSolutionName", TemplateCategory.SolutionName, TemplateKind.SolutionName, "Solution1");
            AddTemplate("SOLUTION_FILENAME", "TextSolutionFileName", TemplateCategory.SolutionName, TemplateKind.SolutionFileName, "Solution1.sln");
            AddTemplate("SOLUTION_FILENAME_WITH_PATH", "TextSolutionFileNameWithPath", TemplateCategory.SolutionName, TemplateKind.SolutionFileNameWithPath, "C:\\MySolutions\\Solution1\\Solution1.sln");
            AddTemplate("SOLUTION_FOLDER", "TextSolutionFolder", TemplateCategory.SolutionName, TemplateKind.SolutionFolder, "C:\\MySolutions\\Solution1\\");

            AddTemplate("PROJECT_NAME", "TextProjectName", TemplateCategory.ProjectName, TemplateKind.ProjectName, "Project1");
            AddTemplate("PROJECT_FILENAME", "TextProjectFileName", TemplateCategory.ProjectName, TemplateKind.ProjectFileName, "Project1.csproj");
            AddTemplate("PROJECT_FILENAME_WITH_PATH", "TextProjectFileNameWithPath", TemplateCategory.ProjectName, TemplateKind.ProjectFileNameWithPath, "C:\\MySolutions\\Solution1\\Project1.csproj");
            AddTemplate("PROJECT_FILEEXT", "TextProjectFileExtension", TemplateCategory.ProjectName, TemplateKind.ProjectFileExtension, ".csproj");
            AddTemplate("PROJECT_FOLDER", "TextProjectFolder", TemplateCategory.ProjectName, TemplateKind.ProjectFolder, "C:\\MySolutions\\Solution1\\Project1\\");

            AddTemplate("PROJECT_ITEM_NAME", "TextProjectItemName", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemName, "File1.cs");
            AddTemplate("PROJECT_ITEM_FILENAME", "TextProjectItemFileName", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileName, "File1.cs");
            AddTemplate("PROJECT_ITEM_FILENAME_WITH_PATH", "TextProjectItemFileNameWithPath", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileNameWithPath, "C:\\MySolutions\\Solution1\\File1.cs");
            AddTemplate("PROJECT_ITEM_KIND", "TextProjectItemKind", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemKind, "'Form', 'Code', etc.");
            AddTemplate("PROJECT_ITEM_FILEEXT", "TextProjectItemFileExtension", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileExtension, ".cs");
            AddTemplate("PROJECT_ITEM_FOLDER", "TextProjectItemFolder", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFolder, "C:\\MySolutions\\Solution1\\Project1\\");

            // The code element samples are all built around the same example names. The parent
            // entries reuse Car and Vehicles.Car.
            AddTemplate("CODE_ELEMENT_FULL_NAME", "TextCodeElementFullName", TemplateCategory.CodeElement, TemplateKind.CodeElementFullName, "Vehicles.Car");
            AddTemplate("CODE_ELEMENT_NAME", "TextCodeElementName", TemplateCategory.CodeElement, TemplateKind.CodeElementName, "Car");
            AddTemplate("CODE_ELEMENT_DECLARATION", "TextCodeElementDeclaration", TemplateCategory.CodeElement, TemplateKind.CodeElementDeclaration, "Public Car");
            AddTemplate("CODE_ELEMENT_KIND_DESCRIPTION", "TextCodeElementKindDescription", TemplateCategory.CodeElement, TemplateKind.CodeElementKindDescription, "'Class', 'Namespace', etc.");
            AddTemplate("CODE_ELEMENT_KIND_KEYWORD", "TextCodeElementKindKeyword", TemplateCategory.CodeElement, TemplateKind.CodeElementKindKeyword, "'class' (C#), 'Class' (VB.NET), etc.");
            AddTemplate("CODE_ELEMENT_ACCESS_KEYWORD", "TextCodeElementAccessKeyword", TemplateCategory.CodeElement, TemplateKind.CodeElementAccessKeyword, "Public");
            AddTemplate("PARENT_CODE_ELEMENT_NAME", "TextParentCodeElementName", TemplateCategory.CodeElement, TemplateKind.ParentCodeElementName, "Car");
            AddTemplate("PARENT_CODE_ELEMENT_FULL_NAME", "TextParentCodeElementFullName", TemplateCategory.CodeElement, TemplateKind.ParentCodeElementFullName, "Vehicles.Car");

            AddTemplate("SELECTED_TEXT", "TextSelectedText", TemplateCategory.SelectedText, TemplateKind.SelectedText, "");

            // The .NET set adds METHOD_BODY and METHOD_HANDLED_EVENTS. The classic set adds
            // METHOD_BODY and METHOD_BODY_EXCLUDING_DECLARATIONS. Both METHOD_BODY rows share the
            // same resource key and the MethodBody kind.
            AddTemplate("METHOD_BODY", "TextMethodBodyIncludingDeclarations", TemplateCategory.Method, TemplateKind.MethodBody, "");
            AddTemplate("METHOD_HANDLED_EVENTS", "TextMethodHandledEvents", TemplateCategory.Method, TemplateKind.MethodHandledEvents, "Button1.Click");
            AddTemplate("METHOD_RETURN_SECTION_BEGIN", "TextMethodReturnSectionBegin", TemplateCategory.Method, TemplateKind.MethodReturnSectionBegin, "");
            AddTemplate("METHOD_RETURN_SECTION_END", "TextMethodReturnSectionEnd", TemplateCategory.Method, TemplateKind.MethodReturnSectionEnd, "");
            AddTemplate("METHOD_RETURN_TYPE_FULL_NAME", "TextMethodReturnTypeFullName", TemplateCategory.Method, TemplateKind.MethodReturnTypeFullName, "System.Int32");
            AddTemplate("METHOD_RETURN_TYPE_NAME", "TextMethodReturnTypeName", TemplateCategory.Method, TemplateKind.MethodReturnTypeName, "Int32");
            // Aliased type name kinds, for return types and parameters, appear only in this set,
            // so indexing a classic-built dictionary with them throws KeyNotFoundException.
            AddTemplate("METHOD_RETURN_TYPE_ALIASED_NAME", "TextMethodReturnTypeAliasedName", TemplateCategory.Method, TemplateKind.MethodReturnTypeAliasedName, "int (C#), Integer (VB.NET)");
            AddTemplate("METHOD_RETURN_TYPE_PREFIX", "TextMethodReturnTypePrefix", TemplateCategory.Method, TemplateKind.MethodReturnTypePrefix, "s, i, b, dt, etc.");
            AddTemplate("METHOD_PROPERTY_KIND", "TextMethodPropertyKind", TemplateCategory.Method, TemplateKind.MethodPropertyKind, "Get");

            AddTemplate("PARAMETER_SECTION_BEGIN", "TextParameterSectionBegin", TemplateCategory.Parameter, TemplateKind.ParameterSectionBegin, "");
            AddTemplate("PARAMETER_SECTION_END", "TextParameterSectionEnd", TemplateCategory.Parameter, TemplateKind.ParameterSectionEnd, "");
            AddTemplate("PARAMETER_NAME", "TextParameterName", TemplateCategory.Parameter, TemplateKind.ParameterName, "age");
            AddTemplate("PARAMETER_TYPE_FULL_NAME", "TextParameterTypeFullName", TemplateCategory.Parameter, TemplateKind.ParameterTypeFullName, "System.Int32");
            AddTemplate("PARAMETER_TYPE_NAME", "TextParameterTypeName", TemplateCategory.Parameter, TemplateKind.ParameterTypeName, "Int32");
            AddTemplate("PARAMETER_TYPE_ALIASED_NAME", "TextParameterTypeAliasedName", TemplateCategory.Parameter, TemplateKind.ParameterTypeAliasedName, "int (C#), Integer (VB.NET)");
            AddTemplate("PARAMETER_MODIFIERS", "TextParameterModifiers", TemplateCategory.Parameter, TemplateKind.ParameterModifiers, "'ref', 'out' (C#), 'ByVal', 'ByRef' (VB.NET), etc.");
            AddTemplate("PARAMETER_DEFAULT_VALUE", "TextParameterDefaultValue", TemplateCategory.Parameter, TemplateKind.ParameterDefaultValue, "1, false, etc.");
            AddTemplate("PARAMETER_PADDING", "TextParameterPadding", TemplateCategory.Parameter, TemplateKind.ParameterPadding, "");
            // The comma separator sample is a space followed by a comma, and the space separator
            // sample is one space. The generic type parameter separators and the classic set use
            // the same two literals.
            AddTemplate("PARAMETER_COMMA_SEPARATOR", "TextParameterCommaSeparator", TemplateCategory.Parameter, TemplateKind.ParameterCommaSeparator, " ,");
            AddTemplate("PARAMETER_SPACE_SEPARATOR", "TextParameterSpaceSeparator", TemplateCategory.Parameter, TemplateKind.ParameterSpaceSeparator, " ");

            // Generic type parameter entries exist only in the .NET set. Indexing the dictionary
            // with one of these kinds throws KeyNotFoundException when the classic set was built.
            AddTemplate("GENERIC_TYPE_PARAMETER_SECTION_BEGIN", "TextGenericTypeParameterSectionBegin", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterSectionBegin, "");
            AddTemplate("GENERIC_TYPE_PARAMETER_SECTION_END", "TextGenericTypeParameterSectionEnd", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterSectionEnd, "");
            AddTemplate("GENERIC_TYPE_PARAMETER_NAME", "TextGenericTypeParameterName", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterName, "T");
            AddTemplate("GENERIC_TYPE_PARAMETER_PADDING", "TextGenericTypeParameterPadding", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterPadding, "");
            AddTemplate("GENERIC_TYPE_PARAMETER_COMMA_SEPARATOR", "TextGenericTypeParameterCommaSeparator", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterCommaSeparator, " ,");
            AddTemplate("GENERIC_TYPE_PARAMETER_SPACE_SEPARATOR", "TextGenericTypeParameterSpaceSeparator", TemplateCategory.GenericTypeParameter, TemplateKind.GenericTypeParameterSpaceSeparator, " ");
            // The four found-text entries share the CustomSelection category and all have empty
            // samples; both sets define them identically.
            AddTemplate("FOUND_TEXT", "TextFoundText", TemplateCategory.CustomSelection, TemplateKind.FoundText, "");
            AddTemplate("FOUND_LINE", "TextFoundLine", TemplateCategory.CustomSelection, TemplateKind.FoundLine, "");
            AddTemplate("LEFT_PORTION", "TextPortionOfLineToTheLeftOfFoundText", TemplateCategory.CustomSelection, TemplateKind.PortionOfLineToTheLeftOfFoundText, "");
            AddTemplate("RIGHT_PORTION", "TextPortionOfLineToTheRightOfFoundText", TemplateCategory.CustomSelection, TemplateKind.PortionOfLineToTheRightOfFoundText, "");
            // Each enum sample shows one name in three spellings: as written, all upper case, and
            // upper case with underscores between the words. The same pattern is used for the item
            // name and the enum name.
            AddTemplate("ENUM_ITEM_NAME", "TextEnumItemName", TemplateCategory.EnumItem, TemplateKind.EnumItemName, "AliceBlue");
            AddTemplate("ENUM_ITEM_NAME_WITH_UPPER_CASE", "TextEnumItemNameWithUpperCase", TemplateCategory.EnumItem, TemplateKind.EnumItemNameWithUpperCase, "ALICEBLUE");
            AddTemplate("ENUM_ITEM_NAME_WITH_UPPER_CASE_AND_UNDERSCORES", "TextEnumItemNameWithUpperCaseAndUnderscores", TemplateCategory.EnumItem, TemplateKind.EnumItemNameWithUpperCaseAndUnderscores, "ALICE_BLUE");
            AddTemplate("ENUM_NAME", "TextEnumName", TemplateCategory.EnumItem, TemplateKind.EnumName, "KnownColor");
            AddTemplate("ENUM_NAME_WITH_UPPER_CASE", "TextEnumNameWithUpperCase", TemplateCategory.EnumItem, TemplateKind.EnumNameWithUpperCase, "KNOWNCOLOR");
            AddTemplate("ENUM_NAME_WITH_UPPER_CASE_AND_UNDERSCORES", "TextEnumNameWithUpperCaseAndUnderscores", TemplateCategory.EnumItem, TemplateKind.EnumNameWithUpperCaseAndUnderscores, "KNOWN_COLOR");
        }

        /// <summary>
        /// Builds the classic Visual Basic entries with the same AddTemplate pattern. It adds no
        /// XML comment prefix, base type name, assembly versions, solution entries, handled events,
        /// aliased type names, generic type parameter entries or parent full name. It adds project
        /// group entries and the method body without declarations, which the .NET set lacks.
        /// </summary>
        private void AddVisualBasicTemplates()
        {
            // The comment prefix sample is a lone apostrophe, unlike the two-language sample in
            // the .NET set.
            AddTemplate("COMMENT_PREFIX", "TextCommentPrefix", TemplateCategory.Comment, TemplateKind.CommentPrefix, "'");
            AddTemplate("GUID", "TextGuid", TemplateCategory.Comment, TemplateKind.Guid, "7AE089BE-FB68-45E5-B013-633F30CC26BE");
            // These tags use CONTROL_ names but store under the same kinds as the COMPONENT_ tags
            // in the .NET set, so code that reads by kind does not depend on which set was built.
            AddTemplate("CONTROL_CUSTOM_TAG", "TextControlCustomTag", TemplateCategory.Control, TemplateKind.ControlCustomTag, "lvw");
            AddTemplate("CONTROL_DEFAULT_TAG", "TextControlDefaultTag", TemplateCategory.Control, TemplateKind.ControlDefaultTag, "ListView");
            AddTemplate("TYPE_TAG", "TextTypeTag", TemplateCategory.Control, TemplateKind.TypeTag, "str, obj, etc.");
            AddTemplate("TYPE_TAG_WITH_UPPER_CASE", "TextTypeTagWithUpperCase", TemplateCategory.Control, TemplateKind.TypeTagWithUpperCase, "STR, OBJ, etc.");
            AddTemplate("ARRAY_TAG", "TextArrayTag", TemplateCategory.Control, TemplateKind.ArrayTag, "arr, array, etc.");
            AddTemplate("TYPE_NAME", "TextTypeName", TemplateCategory.Control, TemplateKind.TypeName, "Button");
            AddTemplate("TYPE_NAME_WITH_LOWER_INITIAL", "TextTypeNameWithLowerInitial", TemplateCategory.Control, TemplateKind.TypeNameWithLowerInitial, "button");
            AddTemplate("PROPERTY_NAME", "TextNewPropertyName", TemplateCategory.UntypedPropertyName, TemplateKind.PropertyName, "FirstName");
            AddTemplate("PROPERTY_NAME_WITH_LOWER_INITIAL", "TextNewPropertyNameWithLowerInitial", TemplateCategory.UntypedPropertyName, TemplateKind.PropertyNameWithLowerInitial, StringHelper.ChangeInitialCase("FirstName", LetterCase.Lower));
            AddTemplate("METHOD_NAME", "TextNewMethodName", TemplateCategory.UntypedMethodName, TemplateKind.MethodName, "GetCount");
            AddTemplate("METHOD_NAME_WITH_LOWER_INITIAL", "TextNewMethodNameWithLowerInitial", TemplateCategory.UntypedMethodName, TemplateKind.MethodNameWithLowerInitial, StringHelper.ChangeInitialCase("GetCount", LetterCase.Lower));
            AddTemplate("AUTHOR", "TextAuthor", TemplateCategory.Comment, TemplateKind.Author, "JohnSmith");
            AddTemplate("COMPANY", "TextCompany", TemplateCategory.Comment, TemplateKind.Company, "MyCompany");

            // As in the .NET builder, one captured time feeds the DATE, TIME and YEAR samples,
            // with the same culture rules.
            var now = DateTime.Now;
            AddTemplate("DATE", "TextDate", TemplateCategory.Comment, TemplateKind.Date, now.ToShortDateString());
            AddTemplate("TIME", "TextTime", TemplateCategory.Comment, TemplateKind.Time, now.ToShortTimeString());
            AddTemplate("YEAR", "TextYear", TemplateCategory.Comment, TemplateKind.Year, now.ToString("yyyy", System.Globalization.CultureInfo.InvariantCulture));
            AddTemplate("I", "TextCursorPositionAfterInsertion", TemplateCategory.CursorPositionAfterInsertion, TemplateKind.CursorPositionAfterInsertion, "");

            // Project group entries use their own ProjectGroupName category and kinds, which the
            // .NET builder never adds.
            AddTemplate("PROJECT_GROUP_NAME", "TextProjectGroupName", TemplateCategory.ProjectGroupName, TemplateKind.ProjectGroupName, "ProjectGroup1");
            AddTemplate("PROJECT_GROUP_FILENAME", "TextProjectGroupFileName", TemplateCategory.ProjectGroupName, TemplateKind.ProjectGroupFileName, "ProjectGroup1.vbg");
            AddTemplate("PROJECT_GROUP_FILENAME_WITH_PATH", "TextProjectGroupFileNameWithPath", TemplateCategory.ProjectGroupName, TemplateKind.ProjectGroupFileNameWithPath, "C:\\MyProjects\\ProjectGroup1\\ProjectGroup.vbg");
            AddTemplate("PROJECT_GROUP_FOLDER", "TextProjectGroupFolder", TemplateCategory.ProjectGroupName, TemplateKind.ProjectGroupFolder, "C:\\MyProjects\\ProjectGroup1\\");

            AddTemplate("PROJECT_NAME", "TextProjectName", TemplateCategory.ProjectName, TemplateKind.ProjectName, "Project1");
            // Samples here use the .vbp and .cls extensions where the .NET set uses .csproj and
            // .cs; the kinds are the same, so only the sample text differs.
            AddTemplate("PROJECT_FILENAME", "TextProjectFileName", TemplateCategory.ProjectName, TemplateKind.ProjectFileName, "Project1.vbp");
            AddTemplate("PROJECT_FILENAME_WITH_PATH", "TextProjectFileNameWithPath", TemplateCategory.ProjectName, TemplateKind.ProjectFileNameWithPath, "C:\\MyProjects\\Project1.vbp");
            AddTemplate("PROJECT_FILEEXT", "TextProjectFileExtension", TemplateCategory.ProjectName, TemplateKind.ProjectFileExtension, ".vbp");
            AddTemplate("PROJECT_FOLDER", "TextProjectFolder", TemplateCategory.ProjectName, TemplateKind.ProjectFolder, "C:\\MyProjects\\ProjectGroup1\\Project1\\");

            AddTemplate("PROJECT_ITEM_NAME", "TextProjectItemName", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemName, "Class1");
            AddTemplate("PROJECT_ITEM_FILENAME", "TextProjectItemFileName", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileName, "Class1.cls");
            AddTemplate("PROJECT_ITEM_FILENAME_WITH_PATH", "TextProjectItemFileNameWithPath", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileNameWithPath, "C:\\MyProjects\\Class1.cls");
            AddTemplate("PROJECT_ITEM_KIND", "TextProjectItemKind", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemKind, "'Form', 'Class', etc.");
            AddTemplate("PROJECT_ITEM_FILEEXT", "TextProjectItemFileExtension", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFileExtension, ".cls");
            AddTemplate("PROJECT_ITEM_FOLDER", "TextProjectItemFolder", TemplateCategory.ProjectItemName, TemplateKind.ProjectItemFolder, "C:\\MyProjects\\ProjectGroup1\\Project1\\");

            AddTemplate("CODE_ELEMENT_FULL_NAME", "TextCodeElementFullName", TemplateCategory.CodeElement, TemplateKind.CodeElementFullName, "Project1.Type1");
            AddTemplate("CODE_ELEMENT_NAME", "TextCodeElementName", TemplateCategory.CodeElement, TemplateKind.CodeElementName, "Type1");
            AddTemplate("CODE_ELEMENT_DECLARATION", "TextCodeElementDeclaration", TemplateCategory.CodeElement, TemplateKind.CodeElementDeclaration, "Private Type1");
            AddTemplate("CODE_ELEMENT_KIND_DESCRIPTION", "TextCodeElementKindDescription", TemplateCategory.CodeElement, TemplateKind.CodeElementKindDescription, "'Class', 'Module', etc.");
            AddTemplate("CODE_ELEMENT_KIND_KEYWORD", "TextCodeElementKindKeyword", TemplateCategory.CodeElement, TemplateKind.CodeElementKindKeyword, "'Enum', 'Event', etc.");
            AddTemplate("CODE_ELEMENT_ACCESS_KEYWORD", "TextCodeElementAccessKeyword", TemplateCategory.CodeElement, TemplateKind.CodeElementAccessKeyword, "Public");
            AddTemplate("PARENT_CODE_ELEMENT_NAME", "TextParentCodeElementName", TemplateCategory.CodeElement, TemplateKind.ParentCodeElementName, "Car");
            
            AddTemplate("SELECTED_TEXT", "TextSelectedText", TemplateCategory.SelectedText, TemplateKind.SelectedText, "");

            // Both method body kinds come only with empty samples; MethodBodyExcludingDeclarations
            // is added only by this builder.
            AddTemplate("METHOD_BODY", "TextMethodBodyIncludingDeclarations", TemplateCategory.Method, TemplateKind.MethodBody, "");
            AddTemplate("METHOD_BODY_EXCLUDING_DECLARATIONS", "TextMethodBodyExcludingDeclarations", TemplateCategory.Method, TemplateKind.MethodBodyExcludingDeclarations, "");
            AddTemplate("METHOD_RETURN_SECTION_BEGIN", "TextMethodReturnSectionBegin", TemplateCategory.Method, TemplateKind.MethodReturnSectionBegin, "");
            AddTemplate("METHOD_RETURN_SECTION_END", "TextMethodReturnSectionEnd", TemplateCategory.Method, TemplateKind.MethodReturnSectionEnd, "");
            // Return and parameter type samples use VBA.Collection and Collection where the .NET
            // set uses System.Int32 and Int32.
            AddTemplate("METHOD_RETURN_TYPE_FULL_NAME", "TextMethodReturnTypeFullName", TemplateCategory.Method, TemplateKind.MethodReturnTypeFullName, "VBA.Collection");
            AddTemplate("METHOD_RETURN_TYPE_NAME", "TextMethodReturnTypeName", TemplateCategory.Method, TemplateKind.MethodReturnTypeName, "Collection");
            AddTemplate("METHOD_RETURN_TYPE_PREFIX", "TextMethodReturnTypePrefix", TemplateCategory.Method, TemplateKind.MethodReturnTypePrefix, "s, i, b, dt, etc.");
            AddTemplate("METHOD_PROPERTY_KIND", "TextMethodPropertyKind", TemplateCategory.Method, TemplateKind.MethodPropertyKind, "Get");
            
            AddTemplate("PARAMETER_SECTION_BEGIN", "TextParameterSectionBegin", TemplateCategory.Parameter, TemplateKind.ParameterSectionBegin, "");
            AddTemplate("PARAMETER_SECTION_END", "TextParameterSectionEnd", TemplateCategory.Parameter, TemplateKind.ParameterSectionEnd, "");
            AddTemplate("PARAMETER_NAME", "TextParameterName", TemplateCategory.Parameter, TemplateKind.ParameterName, "age");
            AddTemplate("PARAMETER_TYPE_FULL_NAME", "TextParameterTypeFullName", TemplateCategory.Parameter, TemplateKind.ParameterTypeFullName, "VBA.Collection");
            AddTemplate("PARAMETER_TYPE_NAME", "TextParameterTypeName", TemplateCategory.Parameter, TemplateKind.ParameterTypeName, "Collection");
            // The modifiers sample lists only the ByVal and ByRef forms, since this set has no C#
            // counterpart.
            AddTemplate("PARAMETER_MODIFIERS", "TextParameterModifiers", TemplateCategory.Parameter, TemplateKind.ParameterModifiers, "'ByVal', 'ByRef', etc.");
            AddTemplate("PARAMETER_DEFAULT_VALUE", "TextParameterDefaultValue", TemplateCategory.Parameter, TemplateKind.ParameterDefaultValue, "1, false, etc.");
            AddTemplate("PARAMETER_PADDING", "TextParameterPadding", TemplateCategory.Parameter, TemplateKind.ParameterPadding, "");
            AddTemplate("PARAMETER_COMMA_SEPARATOR", "TextParameterCommaSeparator", TemplateCategory.Parameter, TemplateKind.ParameterCommaSeparator, " ,");
            AddTemplate("PARAMETER_SPACE_SEPARATOR", "TextParameterSpaceSeparator", TemplateCategory.Parameter, TemplateKind.ParameterSpaceSeparator, " ");
            
            AddTemplate("FOUND_TEXT", "TextFoundText", TemplateCategory.CustomSelection, TemplateKind.FoundText, "");
            AddTemplate("FOUND_LINE", "TextFoundLine", TemplateCategory.CustomSelection, TemplateKind.FoundLine, "");
            AddTemplate("LEFT_PORTION", "TextPortionOfLineToTheLeftOfFoundText", TemplateCategory.CustomSelection, TemplateKind.PortionOfLineToTheLeftOfFoundText, "");
            AddTemplate("RIGHT_PORTION", "TextPortionOfLineToTheRightOfFoundText", TemplateCategory.CustomSelection, TemplateKind.PortionOfLineToTheRightOfFoundText, "");
            // Enum samples follow the same three spellings as the .NET set. The underscored forms
            // split at word boundaries, such as VB_DAY_OF_WEEK for the enum name.
            AddTemplate("ENUM_ITEM_NAME", "TextEnumItemName", TemplateCategory.EnumItem, TemplateKind.EnumItemName, "vbMonday");
            AddTemplate("ENUM_ITEM_NAME_WITH_UPPER_CASE", "TextEnumItemNameWithUpperCase", TemplateCategory.EnumItem, TemplateKind.EnumItemNameWithUpperCase, "VBMONDAY");
            AddTemplate("ENUM_ITEM_NAME_WITH_UPPER_CASE_AND_UNDERSCORES", "TextEnumItemNameWithUpperCaseAndUnderscores", TemplateCategory.EnumItem, TemplateKind.EnumItemNameWithUpperCaseAndUnderscores, "VB_MONDAY");
            AddTemplate("ENUM_NAME", "TextEnumName", TemplateCategory.EnumItem, TemplateKind.EnumName, "VbDayOfWeek");
            AddTemplate("ENUM_NAME_WITH_UPPER_CASE", "TextEnumNameWithUpperCase", TemplateCategory.EnumItem, TemplateKind.EnumNameWithUpperCase, "VBDAYOFWEEK");
            AddTemplate("ENUM_NAME_WITH_UPPER_CASE_AND_UNDERSCORES", "TextEnumNameWithUpperCaseAndUnderscores", TemplateCategory.EnumItem, TemplateKind.EnumNameWithUpperCaseAndUnderscores, "VB_DAY_OF_WEEK");
        }

        /// <summary>
        /// Fetches the description for resourceKey through the provider's Format, passes it through
        /// ResourceTextHelper.Clean, builds a TextTemplate and adds it under kind. The tag is
        /// stored as given and is not checked here; only kind is the key, so a repeated kind throws
        /// ArgumentException from Dictionary.Add and leaves the earlier entries in place.
        /// </summary>
        private void AddTemplate(string tag, string resourceKey, TemplateCategory category, TemplateKind kind, string sample)
        {
            // The description is looked up anew for every template at build time, so the text
            // reflects whatever the provider returns during the first read of Templates.
            string description = ResourceTextHelper.Clean(resourceProvider.Format(resourceKey));
            var template = new TextTemplate(tag, description, category, kind, sample);
            // Keying by kind rather than by tag is what lets the two sets use different tag names,
            // such as COMPONENT_CUSTOM_TAG and CONTROL_CUSTOM_TAG, for one kind.
            templates.Add(kind, template);
        }
    }
}
