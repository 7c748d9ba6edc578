/*
 * Turns a code element's kind into display text for a given host language, and for methods and
 * properties it also uses the function kind. Most texts are looked up by key through the string
 * resource provider. For VBA, and for VisualBasic functions and subs, the wording comes from
 * LanguageKeywords instead. ResolveName handles function kinds alone. The three-argument
 * GetKindName handles element kinds and hands methods and Declare statements to ResolveName. The
 * two shorter GetKindName overloads fill in the host and function kind, then defer to the
 * three-argument one.
 */
using System;
using CalsaFen.ObjectModel;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.Core;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Derives from the ObjectModel type of the same name, so inside this namespace the unqualified
    /// name means this class.
    /// </summary>
    internal class ElementTextBase : ObjectModel.ElementTextBase
    {
        /// <summary>
        /// Source of every localized text here. Its Format method is always called with a resource
        /// key alone.
        /// </summary>
        private readonly IStringResourceProvider _stringResources;

        internal ElementTextBase(IStringResourceProvider stringResources)
        {
            _stringResources = stringResources;
        }

        /// <summary>
        /// Chooses text by function kind first and host second. Any function kind without a case,
        /// including None, falls to the TextMethodKind text.
        /// </summary>
        public string ResolveName(FunctionKind functionKind, HostFeature hostFeature)
        {
            string s;

            switch (functionKind)
            {
                case FunctionKind.Property:
                    s = _stringResources.Format("TextPropertyKind");
                    break;

                case FunctionKind.Function:
                    // VisualBasic and Vba share the VBA keyword here, because the lookup is always
                    // made with HostFeature.Vba whatever the host is.
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                        case HostFeature.Vba:
                            s = LanguageKeywords.GetKeyword(HostFeature.Vba, CodeElementKind.Method, FunctionKind.Function);
                            break;
                        default:
                            s = _stringResources.Format("TextMethodWithReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.Sub:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                        case HostFeature.Vba:
                            s = LanguageKeywords.GetKeyword(HostFeature.Vba, CodeElementKind.Method, FunctionKind.Sub);
                            break;
                        default:
                            s = _stringResources.Format("TextMethodWithoutReturnValueKind");
                            break;
                    }
                    break;

                // DllImport kinds get VB-specific text only for VisualBasic. Vba, like every other
                // host, gets the generic method wording.
                case FunctionKind.DllImportFunction:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                            s = _stringResources.Format("TextDllImportFunctionKind");
                            break;

                        default:
                            s = _stringResources.Format("TextDllImportMethodWithReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.DllImportSub:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                            s = _stringResources.Format("TextDllImportSubKind");
                            break;

                        default:
                            s = _stringResources.Format("TextDllImportMethodWithoutReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.DeclareFunction:
                    // Declare kinds use one text for every host.
                    s = _stringResources.Format("TextDeclareFunctionKind");
                    break;

                case FunctionKind.DeclareSub:
                    s = _stringResources.Format("TextDeclareSubKind");
                    break;

                // Constructors and destructors keep the resource text and, only for Vba, append
                // the VBA event name. For example, the constructor text becomes that text followed
                // by " (Initialize)".
                case FunctionKind.Constructor:
                    s = _stringResources.Format("TextConstructorKind");
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = s + " (Initialize)";
                    }

                    break;

                case FunctionKind.Destructor:
                    s = _stringResources.Format("TextDestructorKind");
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = s + " (Terminate)";
                    }

                    break;

                // For the property accessors only Vba uses the language keyword. Unlike Function
                // and Sub above, VisualBasic gets the resource text here.
                case FunctionKind.PropertyGet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = LanguageKeywords.GetKeyword(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertyGet);
                    }
                    else
                    {
                        s = _stringResources.Format("TextPropertyGetKind");
                    }

                    break;

                case FunctionKind.PropertyLet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = LanguageKeywords.GetKeyword(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertyLet);
                    }
                    else
                    {
                        s = _stringResources.Format("TextPropertyLetKind");
                    }

                    break;

                case FunctionKind.PropertySet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = LanguageKeywords.GetKeyword(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertySet);
                    }
                    else
                    {
                        s = _stringResources.Format("TextPropertySetKind");
                    }

                    break;

                case FunctionKind.Operator:
                    s = _stringResources.Format("TextOperatorKind");
                    break;

                case FunctionKind.Event:
                    s = _stringResources.Format("TextEventKind");
                    break;

                case FunctionKind.EventAdd:
                    s = _stringResources.Format("TextEventAddKind");
                    break;

                case FunctionKind.EventRemove:
                    s = _stringResources.Format("TextEventRemoveKind");
                    break;

                case FunctionKind.EventRaise:
                    s = _stringResources.Format("TextEventRaiseEventKind");
                    break;

                default:
                    s = _stringResources.Format("TextMethodKind");
                    break;
            }

            return s;
        }

        /// <summary>
        /// Returns an empty string when the element kind has no case, because s starts empty and
        /// those paths never assign it. The same holds for ImportStatement when the host is neither
        /// CSharp nor VisualBasic.
        /// </summary>
        public string GetKindName(CodeElementKind elementKind, HostFeature hostFeature, FunctionKind functionKind)
        {
            string s = "";

            switch (elementKind)
            {
                // The statement's name depends on the language (using versus Imports), so other
                // hosts get no text.
                case CodeElementKind.ImportStatement:
                    switch (hostFeature)
                    {
                        case HostFeature.CSharp:
                            s = _stringResources.Format("TextCodeElementKindUsingStatement");
                            break;

                        case HostFeature.VisualBasic:
                            s = _stringResources.Format("TextCodeElementKindImportsStatement");
                            break;
                    }

                    break;

                case CodeElementKind.Namespace:
                    s = _stringResources.Format("TextCodeElementKindNamespace");
                    break;

                case CodeElementKind.Class:
                    s = _stringResources.Format("TextCodeElementKindClass");
                    break;

                case CodeElementKind.Module:
                    s = _stringResources.Format("TextCodeElementKindModule");
                    break;

                // Struct and Type share one text, which becomes the user-defined type wording when
                // the host is Vba. StructField and TypeMember below follow the same rule.
                case CodeElementKind.Struct:
                case CodeElementKind.Type:
                    switch (hostFeature)
                    {
                        case HostFeature.Vba:
                            s = _stringResources.Format("TextCodeElementKindUdt");
                            break;

                        default:
                            s = _stringResources.Format("TextCodeElementKindStruct");
                            break;
                    }

                    break;

                case CodeElementKind.Delegate:
                    s = _stringResources.Format("TextCodeElementKindDelegate");
                    break;

                case CodeElementKind.Enum:
                    s = _stringResources.Format("TextCodeElementKindEnum");
                    break;

                case CodeElementKind.Interface:
                    s = _stringResources.Format("TextCodeElementKindInterface");
                    break;

                case CodeElementKind.Event:
                    s = _stringResources.Format("TextCodeElementKindEvent");
                    break;

                case CodeElementKind.ClassConstant:
                    s = _stringResources.Format("TextCodeElementKindClassConstant");
                    break;

                case CodeElementKind.StructConstant:
                    s = _stringResources.Format("TextCodeElementKindStructConstant");
                    break;

                case CodeElementKind.ModuleConstant:
                    s = _stringResources.Format("TextCodeElementKindModuleConstant");
                    break;

                case CodeElementKind.MethodConstant:
                    s = _stringResources.Format("TextCodeElementKindMethodConstant");
                    break;

                case CodeElementKind.ClassField:
                    s = _stringResources.Format("TextCodeElementKindClassField");
                    break;

                case CodeElementKind.StructField:
                case CodeElementKind.TypeMember:
                    switch (hostFeature)
                    {
                        case HostFeature.Vba:
                            s = _stringResources.Format("TextCodeElementKindUdtField");
                            break;

                        default:
                            s = _stringResources.Format("TextCodeElementKindStructField");
                            break;
                    }

                    break;

                case CodeElementKind.ModuleField:
                    s = _stringResources.Format("TextCodeElementKindModuleField");
                    break;

                // Methods and Declare statements are named by their function kind through
                // ResolveName instead of a fixed text.
                case CodeElementKind.Method:
                case CodeElementKind.Declare:
                    s = ResolveName(functionKind, hostFeature);
                    break;

                // Only the three accessor kinds add a suffix. For example, PropertyLet gives the
                // property text followed by " (Let)", while any other function kind leaves the
                // text bare.
                case CodeElementKind.Property:
                    s = _stringResources.Format("TextCodeElementKindProperty");
                    switch (functionKind)
                    {
                        case FunctionKind.PropertyGet:
                            s = s + " (Get)";
                            break;

                        case FunctionKind.PropertySet:
                            s = s + " (Set)";
                            break;

                        case FunctionKind.PropertyLet:
                            s = s + " (Let)";
                            break;
                    }

                    break;

                case CodeElementKind.MethodVariable:
                    s = _stringResources.Format("TextCodeElementKindMethodVariable");
                    break;

                case CodeElementKind.Parameter:
                    s = _stringResources.Format("TextCodeElementKindParameter");
                    break;

                case CodeElementKind.Attribute:
                    s = _stringResources.Format("TextCodeElementKindAttribute");
                    break;

                case CodeElementKind.EnumItem:
                    s = _stringResources.Format("TextCodeElementKindEnumItem");
                    break;

                case CodeElementKind.Region:
                    s = _stringResources.Format("TextCodeRegion");
                    break;
            }

            return s;
        }

        /// <summary>
        /// Host-neutral form that passes None for both. With it, ImportStatement gives an empty
        /// string, Struct gives the struct text rather than the UDT text, and Method gives the
        /// TextMethodKind text from ResolveName's default.
        /// </summary>
        public string GetKindName(CodeElementKind elementKind)
        {
            string s = GetKindName(elementKind, HostFeature.None, FunctionKind.None);
            return s;
        }

        /// <summary>
        /// Takes the kind and the host from the element, but fetches the function kind only for
        /// methods. As a result, a Property element gets the property text with no accessor suffix
        /// through this overload.
        /// </summary>
        public string GetKindName(CodeElementInfo element)
        {
            CodeElementKind kind = element.Kind;
            FunctionKind functionKind;
            if (kind == CodeElementKind.Method)
            {
                functionKind = element.GetMethodKind();
            }
            else
            {
                functionKind = FunctionKind.None;
            }

            string text = GetKindName(kind, element.Feature, functionKind);
            return text;
        }
    }
}
