using System;
using CalsaFen.ObjectModel;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.Adapters
{
    internal class ElementTextBase : ObjectModel.ElementTextBase
    {
        private readonly IStringResourceProvider _stringResources;

        internal ElementTextBase(IStringResourceProvider stringResources)
        {
            _stringResources = stringResources;
        }

        public string FunctionKindText(FunctionKind functionKind, HostFeature hostFeature)
        {
            string s;

            switch (functionKind)
            {
                case FunctionKind.Property:
                    s = _stringResources.GetString("TextPropertyKind");
                    break;

                case FunctionKind.Function:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                        case HostFeature.Vba:
                            s = CodeElementNames.GetKindText(HostFeature.Vba, CodeElementKind.Method, FunctionKind.Function);
                            break;
                        default:
                            s = _stringResources.GetString("TextMethodWithReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.Sub:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                        case HostFeature.Vba:
                            s = CodeElementNames.GetKindText(HostFeature.Vba, CodeElementKind.Method, FunctionKind.Sub);
                            break;
                        default:
                            s = _stringResources.GetString("TextMethodWithoutReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.DllImportFunction:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                            s = _stringResources.GetString("TextDllImportFunctionKind");
                            break;

                        default:
                            s = _stringResources.GetString("TextDllImportMethodWithReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.DllImportSub:
                    switch (hostFeature)
                    {
                        case HostFeature.VisualBasic:
                            s = _stringResources.GetString("TextDllImportSubKind");
                            break;

                        default:
                            s = _stringResources.GetString("TextDllImportMethodWithoutReturnValueKind");
                            break;
                    }
                    break;

                case FunctionKind.DeclareFunction:
                    s = _stringResources.GetString("TextDeclareFunctionKind");
                    break;

                case FunctionKind.DeclareSub:
                    s = _stringResources.GetString("TextDeclareSubKind");
                    break;

                case FunctionKind.Constructor:
                    s = _stringResources.GetString("TextConstructorKind");
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = s + " (Initialize)";
                    }

                    break;

                case FunctionKind.Destructor:
                    s = _stringResources.GetString("TextDestructorKind");
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = s + " (Terminate)";
                    }

                    break;

                case FunctionKind.PropertyGet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = CodeElementNames.GetKindText(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertyGet);
                    }
                    else
                    {
                        s = _stringResources.GetString("TextPropertyGetKind");
                    }

                    break;

                case FunctionKind.PropertyLet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = CodeElementNames.GetKindText(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertyLet);
                    }
                    else
                    {
                        s = _stringResources.GetString("TextPropertyLetKind");
                    }

                    break;

                case FunctionKind.PropertySet:
                    if (hostFeature == HostFeature.Vba)
                    {
                        s = CodeElementNames.GetKindText(HostFeature.Vba, CodeElementKind.Property, FunctionKind.PropertySet);
                    }
                    else
                    {
                        s = _stringResources.GetString("TextPropertySetKind");
                    }

                    break;

                case FunctionKind.Operator:
                    s = _stringResources.GetString("TextOperatorKind");
                    break;

                case FunctionKind.Event:
                    s = _stringResources.GetString("TextEventKind");
                    break;

                case FunctionKind.EventAdd:
                    s = _stringResources.GetString("TextEventAddKind");
                    break;

                case FunctionKind.EventRemove:
                    s = _stringResources.GetString("TextEventRemoveKind");
                    break;

                case FunctionKind.EventRaise:
                    s = _stringResources.GetString("TextEventRaiseEventKind");
                    break;

                default:
                    s = _stringResources.GetString("TextMethodKind");
                    break;
            }

            return s;
        }

        public string ElementKindText(CodeElementKind elementKind, HostFeature hostFeature, FunctionKind functionKind)
        {
            string s = "";

            switch (elementKind)
            {
                case CodeElementKind.ImportStatement:
                    switch (hostFeature)
                    {
                        case HostFeature.CSharp:
                            s = _stringResources.GetString("TextCodeElementKindUsingStatement");
                            break;

                        case HostFeature.VisualBasic:
                            s = _stringResources.GetString("TextCodeElementKindImportsStatement");
                            break;
                    }

                    break;

                case CodeElementKind.Namespace:
                    s = _stringResources.GetString("TextCodeElementKindNamespace");
                    break;

                case CodeElementKind.Class:
                    s = _stringResources.GetString("TextCodeElementKindClass");
                    break;

                case CodeElementKind.Module:
                    s = _stringResources.GetString("TextCodeElementKindModule");
                    break;

                case CodeElementKind.Struct:
                    switch (hostFeature)
                    {
                        case HostFeature.Vba:
                            s = _stringResources.GetString("TextCodeElementKindUdt");
                            break;

                        default:
                            s = _stringResources.GetString("TextCodeElementKindStruct");
                            break;
                    }

                    break;

                case CodeElementKind.Delegate:
                    s = _stringResources.GetString("TextCodeElementKindDelegate");
                    break;

                case CodeElementKind.Enum:
                    s = _stringResources.GetString("TextCodeElementKindEnum");
                    break;

                case CodeElementKind.Interface:
                    s = _stringResources.GetString("TextCodeElementKindInterface");
                    break;

                case CodeElementKind.Event:
                    s = _stringResources.GetString("TextCodeElementKindEvent");
                    break;

                case CodeElementKind.ClassConstant:
                    s = _stringResources.GetString("TextCodeElementKindClassConstant");
                    break;

                case CodeElementKind.StructConstant:
                    s = _stringResources.GetString("TextCodeElementKindStructConstant");
                    break;

                case CodeElementKind.ModuleConstant:
                    s = _stringResources.GetString("TextCodeElementKindModuleConstant");
                    break;

                case CodeElementKind.MethodConstant:
                    s = _stringResources.GetString("TextCodeElementKindMethodConstant");
                    break;

                case CodeElementKind.ClassField:
                    s = _stringResources.GetString("TextCodeElementKindClassField");
                    break;

                case CodeElementKind.StructField:
                    switch (hostFeature)
                    {
                        case HostFeature.Vba:
                            s = _stringResources.GetString("TextCodeElementKindUdtField");
                            break;

                        default:
                            s = _stringResources.GetString("TextCodeElementKindStructField");
                            break;
                    }

                    break;

                case CodeElementKind.ModuleField:
                    s = _stringResources.GetString("TextCodeElementKindModuleField");
                    break;

                case CodeElementKind.Method:
                    s = FunctionKindText(functionKind, hostFeature);
                    break;

                case CodeElementKind.Property:
                    s = _stringResources.GetString("TextCodeElementKindProperty");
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
                    s = _stringResources.GetString("TextCodeElementKindMethodVariable");
                    break;

                case CodeElementKind.Parameter:
                    s = _stringResources.GetString("TextCodeElementKindParameter");
                    break;

                case CodeElementKind.Attribute:
                    s = _stringResources.GetString("TextCodeElementKindAttribute");
                    break;

                case CodeElementKind.EnumItem:
                    s = _stringResources.GetString("TextCodeElementKindEnumItem");
                    break;

                case CodeElementKind.Region:
                    s = _stringResources.GetString("TextCodeRegion");
                    break;
            }

            return s;
        }

        public string ElementKindText(CodeElementKind elementKind)
        {
            string s = ElementKindText(elementKind, HostFeature.None, FunctionKind.None);
            return s;
        }

        public string ElementKindText(CodeElementInfo element)
        {
            CodeElementKind kind = element.Kind;
            FunctionKind functionKind;
            if (kind == CodeElementKind.Method)
            {
                functionKind = element.GetFunctionKind();
            }
            else
            {
                functionKind = FunctionKind.None;
            }

            string text = ElementKindText(kind, element.HostFeature, functionKind);
            return text;
        }
    }
}
