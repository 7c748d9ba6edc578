// Stand-in for Visual Studio's file code model: the code elements of a C# or VB source file (imports, namespaces,
// classes, modules, structures, interfaces, enums, delegates, methods, properties, fields, events, parameters and
// attributes), computed from the document's current text by the Roslyn parsers, with their names, kinds, access,
// types, comments and their start and end points in the document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using CS = Microsoft.CodeAnalysis.CSharp;
using CSS = Microsoft.CodeAnalysis.CSharp.Syntax;
using VB = Microsoft.CodeAnalysis.VisualBasic;
using VBS = Microsoft.CodeAnalysis.VisualBasic.Syntax;

namespace StandInVs
{
    public sealed class StandInFileCodeModel : ComObject<FileCodeModel>
    {
        public const string CSharpLanguage = "{B5E9BD34-6D3E-4B5D-925E-8A43B79820B4}";
        public const string VisualBasicLanguage = "{B5E9BD33-6D3E-4B5D-925E-8A43B79820B4}";

        readonly StandInProjectItem item;

        internal StandInFileCodeModel(StandInProjectItem item)
        {
            this.item = item;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(FileCodeModel2) };

        bool IsVisualBasic => item.FullPath.EndsWith(".vb", StringComparison.OrdinalIgnoreCase);

        public string get_Language() => IsVisualBasic ? VisualBasicLanguage : CSharpLanguage;
        public ProjectItem get_Parent() => item.Com;

        /// <summary>The top-level elements of the file, parsed from the document's text as it is now.</summary>
        public CodeElements get_CodeElements() => Elements(TopLevel());

        public List<StandInCodeElement> TopLevel()
        {
            string text = item.DocumentObject.Text;
            SyntaxNode root = IsVisualBasic ? VB.VisualBasicSyntaxTree.ParseText(text).GetRoot() : CS.CSharpSyntaxTree.ParseText(text).GetRoot();
            CodeModelReader reader = new CodeModelReader(item, root.SyntaxTree.GetText(), IsVisualBasic);
            return reader.Read(root, null);
        }

        internal static CodeElements Elements(IEnumerable<StandInCodeElement> elements) =>
            (CodeElements)new Collection<CodeElements, CodeElement>(elements.Select(e => (CodeElement)e.Com), e => e.Name).Com;
    }

    /// <summary>One code element: the interfaces it is served as follow its kind.</summary>
    public sealed class StandInCodeElement : ComObject<CodeElement>
    {
        static readonly Dictionary<vsCMElement, Type[]> KindInterfaces = new Dictionary<vsCMElement, Type[]>
        {
            { vsCMElement.vsCMElementNamespace, new[] { typeof(CodeNamespace) } },
            { vsCMElement.vsCMElementClass, new[] { typeof(CodeClass), typeof(CodeClass2), typeof(CodeType) } },
            { vsCMElement.vsCMElementModule, new[] { typeof(CodeClass), typeof(CodeClass2), typeof(CodeType) } },
            { vsCMElement.vsCMElementStruct, new[] { typeof(CodeStruct), typeof(CodeStruct2), typeof(CodeType) } },
            { vsCMElement.vsCMElementInterface, new[] { typeof(CodeInterface), typeof(CodeInterface2), typeof(CodeType) } },
            { vsCMElement.vsCMElementEnum, new[] { typeof(CodeEnum), typeof(CodeType) } },
            { vsCMElement.vsCMElementDelegate, new[] { typeof(CodeDelegate), typeof(CodeDelegate2), typeof(CodeType) } },
            { vsCMElement.vsCMElementFunction, new[] { typeof(CodeFunction), typeof(CodeFunction2) } },
            { vsCMElement.vsCMElementProperty, new[] { typeof(CodeProperty), typeof(CodeProperty2) } },
            { vsCMElement.vsCMElementVariable, new[] { typeof(CodeVariable), typeof(CodeVariable2) } },
            { vsCMElement.vsCMElementEvent, new[] { typeof(CodeEvent) } },
            { vsCMElement.vsCMElementParameter, new[] { typeof(CodeParameter), typeof(CodeParameter2) } },
            { vsCMElement.vsCMElementAttribute, new[] { typeof(CodeAttribute), typeof(CodeAttribute2) } },
            { vsCMElement.vsCMElementImportStmt, new[] { typeof(CodeImport) } },
        };

        internal StandInCodeElement(StandInProjectItem item, SourceText text, StandInCodeElement parent, vsCMElement kind, string name)
        {
            Item = item;
            Text = text;
            ParentElement = parent;
            Kind = kind;
            Name = name;
        }

        protected override Type[] MoreInterfaces => new[] { typeof(CodeElement2) }.Concat(KindInterfaces.TryGetValue(Kind, out Type[] more) ? more : Type.EmptyTypes).ToArray();

        internal StandInProjectItem Item { get; }
        internal SourceText Text { get; }
        public StandInCodeElement ParentElement { get; }
        public vsCMElement Kind { get; }
        public string Name { get; }
        public List<StandInCodeElement> ChildList { get; } = new List<StandInCodeElement>();
        public List<StandInCodeElement> ParameterList { get; } = new List<StandInCodeElement>();
        public List<StandInCodeElement> AttributeList { get; } = new List<StandInCodeElement>();
        public vsCMAccess Access { get; set; } = vsCMAccess.vsCMAccessPrivate;
        public string TypeName { get; set; }
        public string ValueText { get; set; }
        public string DocComment { get; set; } = "";
        public string Comment { get; set; } = "";
        public bool IsShared { get; set; }
        public bool IsAbstract { get; set; }
        public bool IsSealed { get; set; }
        public bool IsPartial { get; set; }
        public bool IsConstant { get; set; }
        public bool IsGeneric { get; set; }
        public vsCMOverrideKind OverrideKind { get; set; }
        public vsCMFunction FunctionKind { get; set; } = vsCMFunction.vsCMFunctionFunction;
        public vsCMParameterKind ParameterKind { get; set; }
        public vsCMPropertyKind ReadWrite { get; set; }
        public StandInCodeElement GetterElement { get; set; }
        public StandInCodeElement SetterElement { get; set; }
        public List<string> BaseNames { get; } = new List<string>();
        public List<string> InterfaceNames { get; } = new List<string>();
        internal TextSpan WholeWithAttributes { get; set; }
        internal TextSpan Whole { get; set; }
        /// <summary>The body: in C# from after its opening brace to after its closing brace, in VB the lines between the block's statements.</summary>
        internal TextSpan Body { get; set; }
        internal TextSpan NameSpan { get; set; }

        /// <summary>Where the declaration (the header) ends: before the body of a C# element, at the end of a VB block statement.</summary>
        internal int HeaderEnd { get; set; } = -1;

        public string FullName => Kind == vsCMElement.vsCMElementParameter || Kind == vsCMElement.vsCMElementImportStmt || ParentElement == null
            ? Name : ParentElement.FullName + "." + Name;

        bool IsVisualBasic => Item.FullPath.EndsWith(".vb", StringComparison.OrdinalIgnoreCase);

        public bool get_IsCodeType() => KindInterfaces.TryGetValue(Kind, out Type[] types) && types.Contains(typeof(CodeType));
        public string get_Language() => IsVisualBasic ? StandInFileCodeModel.VisualBasicLanguage : StandInFileCodeModel.CSharpLanguage;
        public ProjectItem get_ProjectItem() => Item.Com;
        public object get_Parent() => ParentElement == null ? (object)Item.get_FileCodeModel() : ParentElement.Com;
        public CodeElement get_Parent2() => ParentElement?.Com;
        public CodeElements get_Children() => StandInFileCodeModel.Elements(ChildList.Concat(ParameterList));
        public CodeElements get_Members() => StandInFileCodeModel.Elements(ChildList);
        public CodeElements get_Parameters() => StandInFileCodeModel.Elements(ParameterList);
        public CodeElements get_Attributes() => StandInFileCodeModel.Elements(AttributeList);
        /// <summary>
        /// Each base or interface becomes a new element that holds only the name as written in the
        /// source, with no parent, so its FullName is that text. Visual Studio instead resolves the
        /// name to the code element of the actual type.
        /// </summary>
        public CodeElements get_Bases() => StandInFileCodeModel.Elements(BaseNames.Select(b => new StandInCodeElement(Item, Text, null, vsCMElement.vsCMElementClass, b)));
        public CodeElements get_ImplementedInterfaces() => StandInFileCodeModel.Elements(InterfaceNames.Select(b => new StandInCodeElement(Item, Text, null, vsCMElement.vsCMElementInterface, b)));
        /// <summary>
        /// This stub always gives only this one element. Visual Studio's Parts gives every partial
        /// declaration of the class, including those in other files.
        /// </summary>
        public CodeElements get_Parts() => StandInFileCodeModel.Elements(new[] { this });
        public bool get_MustImplement() => IsAbstract;
        public bool get_IsPropertyStyleEvent() => GetterElement != null;
        public bool get_IsOverloaded() => ParentElement != null && ParentElement.ChildList.Count(c => c.Kind == Kind && c.Name == Name) > 1;
        public vsCMClassKind get_ClassKind() => Kind == vsCMElement.vsCMElementModule ? vsCMClassKind.vsCMClassKindModule
            : IsPartial ? vsCMClassKind.vsCMClassKindPartialClass : vsCMClassKind.vsCMClassKindMainClass;
        public vsCMInheritanceKind get_InheritanceKind() => IsAbstract ? vsCMInheritanceKind.vsCMInheritanceKindAbstract
            : IsSealed ? vsCMInheritanceKind.vsCMInheritanceKindSealed : vsCMInheritanceKind.vsCMInheritanceKindNone;
        public CodeFunction get_Getter() => (CodeFunction)GetterElement?.Com;
        public CodeFunction get_Setter() => (CodeFunction)SetterElement?.Com;
        public CodeFunction get_Adder() => (CodeFunction)GetterElement?.Com;
        public CodeFunction get_Remover() => (CodeFunction)SetterElement?.Com;
        public CodeFunction get_Thrower() => null;
        public CodeTypeRef get_Type() => TypeName == null ? null : new StandInCodeTypeRef(TypeName).Com;
        public string get_InitExpression() => ValueText;
        public string get_DefaultValue() => ValueText;
        public string get_Value() => ValueText ?? "";
        /// <summary>
        /// Arguments is always empty in this stub, so callers must read an attribute's argument
        /// text from Value. Visual Studio gives one CodeAttributeArgument per argument.
        /// </summary>
        public CodeElements get_Arguments() => StandInFileCodeModel.Elements(Enumerable.Empty<StandInCodeElement>());
        public string get_Namespace() => Name;
        /// <summary>
        /// Alias is always empty in this stub. For a C# alias directive such as using A = B.C, the
        /// element is also named after the target B.C rather than carrying the alias, whereas
        /// Visual Studio reports the alias.
        /// </summary>
        public string get_Alias() => "";
        public CodeNamespace get_Namespace2() => null;

        public TextPoint GetStartPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes) => Point(Span(Part).Start);
        public TextPoint GetEndPoint(vsCMPart Part = vsCMPart.vsCMPartWholeWithAttributes) => Point(Span(Part).End);
        public TextPoint get_StartPoint() => GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
        public TextPoint get_EndPoint() => GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes);

        TextSpan Span(vsCMPart part)
        {
            switch (part)
            {
                case vsCMPart.vsCMPartWholeWithAttributes:
                case vsCMPart.vsCMPartHeaderWithAttributes:
                // Here the attribute parts give the span of the whole element including its
                // attributes. In Visual Studio they give only the attribute lists.
                case vsCMPart.vsCMPartAttributes:
                case vsCMPart.vsCMPartAttributesWithDelimiter:
                    return WholeWithAttributes;
                case vsCMPart.vsCMPartBody:
                // In this stub BodyWithDelimiter gives the same span as Body. In Visual Studio it
                // also takes in the delimiters around the body.
                case vsCMPart.vsCMPartBodyWithDelimiter:
                    if (Body.IsEmpty && Body.Start == 0)
                    {
                        throw new System.Runtime.InteropServices.COMException("The element has no body.");
                    }
                    return Body;
                case vsCMPart.vsCMPartName:
                    return NameSpan;
                case vsCMPart.vsCMPartHeader:
                    return HeaderEnd < 0 ? Whole : TextSpan.FromBounds(Whole.Start, HeaderEnd);
                default:
                    return Whole;
            }
        }

        TextPoint Point(int position)
        {
            LinePosition line = Text.Lines.GetLinePosition(position);
            return new StandInEditPoint(Item.DocumentObject.TextDocumentObject, line.Line + 1, line.Character + 1).Com;
        }
    }

    public sealed class StandInCodeTypeRef : ComObject<CodeTypeRef>
    {
        static readonly Dictionary<string, vsCMTypeRef> Known = new Dictionary<string, vsCMTypeRef>(StringComparer.OrdinalIgnoreCase)
        {
            { "void", vsCMTypeRef.vsCMTypeRefVoid }, { "string", vsCMTypeRef.vsCMTypeRefString }, { "object", vsCMTypeRef.vsCMTypeRefObject },
            { "byte", vsCMTypeRef.vsCMTypeRefByte }, { "char", vsCMTypeRef.vsCMTypeRefChar }, { "short", vsCMTypeRef.vsCMTypeRefShort },
            { "int", vsCMTypeRef.vsCMTypeRefInt }, { "integer", vsCMTypeRef.vsCMTypeRefInt }, { "long", vsCMTypeRef.vsCMTypeRefLong },
            { "float", vsCMTypeRef.vsCMTypeRefFloat }, { "single", vsCMTypeRef.vsCMTypeRefFloat }, { "double", vsCMTypeRef.vsCMTypeRefDouble },
            { "decimal", vsCMTypeRef.vsCMTypeRefDecimal }, { "bool", vsCMTypeRef.vsCMTypeRefBool }, { "boolean", vsCMTypeRef.vsCMTypeRefBool },
        };

        readonly string name;

        internal StandInCodeTypeRef(string name)
        {
            this.name = name;
        }

        public string get_AsString() => name;
        /// <summary>
        /// This stub gives the type name exactly as written in the source, for example
        /// List&lt;int&gt;. Visual Studio's AsFullName gives the fully qualified name, such as
        /// System.Collections.Generic.List&lt;int&gt;.
        /// </summary>
        public string get_AsFullName() => name;
        public int get_Rank() => name.EndsWith("]") || name.EndsWith(")") ? name.Count(c => c == ',') + 1 : 0;
        public bool get_IsGeneric() => name.Contains("<") || name.Contains("(Of ");
        /// <summary>
        /// The kind comes from the written name alone, matched without regard to case against the
        /// table above. So Int32 or System.Int32 gives vsCMTypeRefCodeType here, while Visual
        /// Studio resolves them to vsCMTypeRefInt.
        /// </summary>
        public vsCMTypeRef get_TypeKind() => get_Rank() > 0 ? vsCMTypeRef.vsCMTypeRefArray
            : Known.TryGetValue(name, out vsCMTypeRef kind) ? kind : vsCMTypeRef.vsCMTypeRefCodeType;
    }

    /// <summary>Reads the code elements of a C# or VB syntax tree.</summary>
    sealed class CodeModelReader
    {
        readonly StandInProjectItem item;
        readonly SourceText text;
        readonly bool visualBasic;

        internal CodeModelReader(StandInProjectItem item, SourceText text, bool visualBasic)
        {
            this.item = item;
            this.text = text;
            this.visualBasic = visualBasic;
        }

        internal List<StandInCodeElement> Read(SyntaxNode node, StandInCodeElement parent)
        {
            List<StandInCodeElement> elements = new List<StandInCodeElement>();
            foreach (SyntaxNode child in node.ChildNodes())
            {
                if (visualBasic)
                {
                    ReadVisualBasic(child, parent, elements);
                }
                else
                {
                    ReadCSharp(child, parent, elements);
                }
            }
            return elements;
        }

        StandInCodeElement New(SyntaxNode node, StandInCodeElement parent, vsCMElement kind, string name, SyntaxToken nameToken)
        {
            StandInCodeElement element = new StandInCodeElement(item, text, parent, kind, name);
            TextSpan whole = node.Span;
            SyntaxNode attributes = node.ChildNodes().LastOrDefault(n => n.RawKind == (int)CS.SyntaxKind.AttributeList || n.RawKind == (int)VB.SyntaxKind.AttributeList);
            int start = attributes == null ? whole.Start : attributes.FullSpan.End;
            while (start < whole.End && char.IsWhiteSpace(text[start]))
            {
                start++;
            }
            element.WholeWithAttributes = whole;
            element.Whole = TextSpan.FromBounds(start, whole.End);
            element.NameSpan = nameToken.Span;
            ReadComments(node, element);
            return element;
        }

        /// <summary>A member of an enum: a public shared constant of the enum's type.</summary>
        StandInCodeElement EnumValue(SyntaxNode member, StandInCodeElement enumElement, SyntaxToken identifier, string valueText)
        {
            StandInCodeElement value = New(member, enumElement, vsCMElement.vsCMElementVariable, identifier.Text, identifier);
            value.Access = vsCMAccess.vsCMAccessPublic;
            value.IsConstant = true;
            value.IsShared = true;
            value.TypeName = enumElement.Name;
            value.ValueText = valueText;
            return value;
        }

        void ReadComments(SyntaxNode node, StandInCodeElement element)
        {
            List<string> doc = new List<string>();
            List<string> comment = new List<string>();
            foreach (SyntaxTrivia trivia in node.GetLeadingTrivia())
            {
                string value = trivia.ToFullString().Trim();
                if (value.StartsWith("///") || value.StartsWith("'''"))
                {
                    doc.AddRange(value.Split('\n').Select(l => l.Trim().TrimStart('/', '\'').Trim()).Where(l => l.Length > 0));
                }
                else if (value.StartsWith("//") || (value.StartsWith("'") && visualBasic))
                {
                    comment.Add(value.TrimStart('/', '\'').Trim());
                }
            }
            element.DocComment = doc.Count == 0 ? "" : "<doc>\r\n" + string.Join("\r\n", doc) + "\r\n</doc>";
            element.Comment = string.Join("\r\n", comment);
        }

        static vsCMAccess Access(IEnumerable<string> modifiers, vsCMAccess defaultAccess)
        {
            List<string> words = modifiers.Select(m => m.ToLowerInvariant()).ToList();
            if (words.Contains("public")) return vsCMAccess.vsCMAccessPublic;
            if (words.Contains("protected") && (words.Contains("internal") || words.Contains("friend"))) return vsCMAccess.vsCMAccessProjectOrProtected;
            if (words.Contains("protected")) return vsCMAccess.vsCMAccessProtected;
            if (words.Contains("internal") || words.Contains("friend")) return vsCMAccess.vsCMAccessProject;
            if (words.Contains("private")) return vsCMAccess.vsCMAccessPrivate;
            return defaultAccess;
        }

        static void Flags(StandInCodeElement element, IEnumerable<string> modifiers)
        {
            List<string> words = modifiers.Select(m => m.ToLowerInvariant()).ToList();
            element.IsShared = words.Contains("static") || words.Contains("shared");
            element.IsAbstract = words.Contains("abstract") || words.Contains("mustinherit") || words.Contains("mustoverride");
            element.IsSealed = words.Contains("sealed") || words.Contains("notinheritable") || words.Contains("notoverridable");
            element.IsPartial = words.Contains("partial");
            element.IsConstant = words.Contains("const");
            element.OverrideKind = words.Contains("abstract") || words.Contains("mustoverride") ? vsCMOverrideKind.vsCMOverrideKindAbstract
                : words.Contains("override") || words.Contains("overrides") ? vsCMOverrideKind.vsCMOverrideKindOverride
                : words.Contains("virtual") || words.Contains("overridable") ? vsCMOverrideKind.vsCMOverrideKindVirtual
                : words.Contains("new") || words.Contains("shadows") ? vsCMOverrideKind.vsCMOverrideKindNew : vsCMOverrideKind.vsCMOverrideKindNone;
        }

        void ReadCSharp(SyntaxNode node, StandInCodeElement parent, List<StandInCodeElement> elements)
        {
            bool inInterface = parent?.Kind == vsCMElement.vsCMElementInterface;
            vsCMAccess memberDefault = inInterface ? vsCMAccess.vsCMAccessPublic : vsCMAccess.vsCMAccessPrivate;
            switch (node)
            {
                case CSS.UsingDirectiveSyntax usingDirective:
                    elements.Add(New(node, parent, vsCMElement.vsCMElementImportStmt, usingDirective.Name.ToString(), usingDirective.Name.GetFirstToken()));
                    break;
                case CSS.BaseNamespaceDeclarationSyntax ns:
                    StandInCodeElement nsElement = New(node, parent, vsCMElement.vsCMElementNamespace, ns.Name.ToString(), ns.Name.GetFirstToken());
                    if (ns is CSS.NamespaceDeclarationSyntax block)
                    {
                        nsElement.Body = TextSpan.FromBounds(block.OpenBraceToken.Span.End, block.CloseBraceToken.Span.End);
                        nsElement.HeaderEnd = block.OpenBraceToken.GetPreviousToken().Span.End;
                    }
                    nsElement.ChildList.AddRange(Read(node, nsElement).Where(e => e.Kind != vsCMElement.vsCMElementImportStmt));
                    elements.Add(nsElement);
                    break;
                case CSS.BaseTypeDeclarationSyntax type:
                    vsCMElement typeKind = type is CSS.InterfaceDeclarationSyntax ? vsCMElement.vsCMElementInterface
                        : type is CSS.StructDeclarationSyntax ? vsCMElement.vsCMElementStruct
                        : type is CSS.EnumDeclarationSyntax ? vsCMElement.vsCMElementEnum : vsCMElement.vsCMElementClass;
                    StandInCodeElement typeElement = New(node, parent, typeKind, type.Identifier.Text, type.Identifier);
                    typeElement.Body = TextSpan.FromBounds(type.OpenBraceToken.Span.End, Math.Max(type.OpenBraceToken.Span.End, type.CloseBraceToken.Span.End));
                    typeElement.HeaderEnd = type.OpenBraceToken.GetPreviousToken().Span.End;
                    typeElement.Access = Access(type.Modifiers.Select(m => m.Text), parent?.Kind == vsCMElement.vsCMElementNamespace || parent == null ? vsCMAccess.vsCMAccessProject : vsCMAccess.vsCMAccessPrivate);
                    Flags(typeElement, type.Modifiers.Select(m => m.Text));
                    typeElement.IsGeneric = (type as CSS.TypeDeclarationSyntax)?.TypeParameterList != null;
                    foreach (CSS.BaseTypeSyntax baseType in type.BaseList?.Types ?? default(SeparatedSyntaxList<CSS.BaseTypeSyntax>))
                    {
                        string baseName = baseType.Type.ToString();
                        bool looksLikeInterface = baseName.Length > 1 && baseName[0] == 'I' && char.IsUpper(baseName[1]);
                        (typeKind == vsCMElement.vsCMElementClass && !looksLikeInterface && typeElement.BaseNames.Count == 0 && typeElement.InterfaceNames.Count == 0
                            ? typeElement.BaseNames : typeElement.InterfaceNames).Add(baseName);
                    }
                    ReadAttributes(((CSS.MemberDeclarationSyntax)node).AttributeLists.SelectMany(l => l.Attributes), typeElement);
                    if (type is CSS.EnumDeclarationSyntax enumType)
                    {
                        foreach (CSS.EnumMemberDeclarationSyntax member in enumType.Members)
                        {
                            typeElement.ChildList.Add(EnumValue(member, typeElement, member.Identifier, member.EqualsValue?.Value.ToString()));
                        }
                    }
                    else
                    {
                        typeElement.ChildList.AddRange(Read(node, typeElement));
                    }
                    elements.Add(typeElement);
                    break;
                case CSS.DelegateDeclarationSyntax del:
                    StandInCodeElement delegateElement = New(node, parent, vsCMElement.vsCMElementDelegate, del.Identifier.Text, del.Identifier);
                    delegateElement.Access = Access(del.Modifiers.Select(m => m.Text), vsCMAccess.vsCMAccessProject);
                    delegateElement.TypeName = del.ReturnType.ToString();
                    delegateElement.IsGeneric = del.TypeParameterList != null;
                    ReadParameters(del.ParameterList.Parameters, delegateElement);
                    elements.Add(delegateElement);
                    break;
                case CSS.BaseMethodDeclarationSyntax method:
                    SyntaxToken methodName = method is CSS.MethodDeclarationSyntax m1 ? m1.Identifier
                        : method is CSS.ConstructorDeclarationSyntax c1 ? c1.Identifier
                        : method is CSS.DestructorDeclarationSyntax d1 ? d1.Identifier : method.GetFirstToken();
                    string name = method is CSS.OperatorDeclarationSyntax op ? "operator " + op.OperatorToken.Text
                        : method is CSS.ConversionOperatorDeclarationSyntax conv ? "operator " + conv.Type : methodName.Text;
                    StandInCodeElement function = New(node, parent, vsCMElement.vsCMElementFunction, name, methodName);
                    if (method.Body != null)
                    {
                        function.Body = TextSpan.FromBounds(method.Body.OpenBraceToken.Span.End, method.Body.CloseBraceToken.Span.End);
                        function.HeaderEnd = method.Body.OpenBraceToken.GetPreviousToken().Span.End;
                    }
                    function.Access = Access(method.Modifiers.Select(m => m.Text), memberDefault);
                    Flags(function, method.Modifiers.Select(m => m.Text));
                    function.IsAbstract |= inInterface;
                    function.FunctionKind = method is CSS.ConstructorDeclarationSyntax ? vsCMFunction.vsCMFunctionConstructor
                        : method is CSS.DestructorDeclarationSyntax ? vsCMFunction.vsCMFunctionDestructor
                        : method is CSS.MethodDeclarationSyntax ? vsCMFunction.vsCMFunctionFunction : vsCMFunction.vsCMFunctionOperator;
                    function.TypeName = (method as CSS.MethodDeclarationSyntax)?.ReturnType.ToString() ?? (method as CSS.OperatorDeclarationSyntax)?.ReturnType.ToString() ?? "void";
                    function.IsGeneric = (method as CSS.MethodDeclarationSyntax)?.TypeParameterList != null;
                    ReadParameters(method.ParameterList.Parameters, function);
                    ReadAttributes(method.AttributeLists.SelectMany(l => l.Attributes), function);
                    elements.Add(function);
                    break;
                case CSS.BasePropertyDeclarationSyntax property when !(property is CSS.EventDeclarationSyntax):
                    SyntaxToken propertyName = property is CSS.PropertyDeclarationSyntax p1 ? p1.Identifier : ((CSS.IndexerDeclarationSyntax)property).ThisKeyword;
                    StandInCodeElement propertyElement = New(node, parent, vsCMElement.vsCMElementProperty, propertyName.Text, propertyName);
                    propertyElement.Access = Access(property.Modifiers.Select(m => m.Text), memberDefault);
                    Flags(propertyElement, property.Modifiers.Select(m => m.Text));
                    propertyElement.TypeName = property.Type.ToString();
                    if (property.AccessorList != null)
                    {
                        propertyElement.Body = TextSpan.FromBounds(property.AccessorList.OpenBraceToken.Span.End, property.AccessorList.CloseBraceToken.Span.End);
                        propertyElement.HeaderEnd = property.AccessorList.OpenBraceToken.GetPreviousToken().Span.End;
                    }
                    if (property is CSS.IndexerDeclarationSyntax indexer)
                    {
                        ReadParameters(indexer.ParameterList.Parameters, propertyElement);
                    }
                    ReadAccessors(property.AccessorList?.Accessors, (property as CSS.PropertyDeclarationSyntax)?.ExpressionBody != null || (property as CSS.IndexerDeclarationSyntax)?.ExpressionBody != null, propertyElement);
                    ReadAttributes(property.AttributeLists.SelectMany(l => l.Attributes), propertyElement);
                    elements.Add(propertyElement);
                    break;
                case CSS.EventDeclarationSyntax eventDeclaration:
                    StandInCodeElement eventElement = New(node, parent, vsCMElement.vsCMElementEvent, eventDeclaration.Identifier.Text, eventDeclaration.Identifier);
                    eventElement.Access = Access(eventDeclaration.Modifiers.Select(m => m.Text), memberDefault);
                    Flags(eventElement, eventDeclaration.Modifiers.Select(m => m.Text));
                    eventElement.TypeName = eventDeclaration.Type.ToString();
                    ReadAccessors(eventDeclaration.AccessorList?.Accessors, false, eventElement);
                    elements.Add(eventElement);
                    break;
                case CSS.BaseFieldDeclarationSyntax field:
                    foreach (CSS.VariableDeclaratorSyntax variable in field.Declaration.Variables)
                    {
                        bool isEvent = field is CSS.EventFieldDeclarationSyntax;
                        StandInCodeElement fieldElement = New(field.Declaration.Variables.Count == 1 ? node : variable, parent,
                            isEvent ? vsCMElement.vsCMElementEvent : vsCMElement.vsCMElementVariable, variable.Identifier.Text, variable.Identifier);
                        fieldElement.Access = Access(field.Modifiers.Select(m => m.Text), memberDefault);
                        Flags(fieldElement, field.Modifiers.Select(m => m.Text));
                        fieldElement.IsShared |= fieldElement.IsConstant;
                        fieldElement.TypeName = field.Declaration.Type.ToString();
                        fieldElement.ValueText = variable.Initializer?.Value.ToString();
                        ReadAttributes(field.AttributeLists.SelectMany(l => l.Attributes), fieldElement);
                        elements.Add(fieldElement);
                    }
                    break;
            }
        }

        void ReadAccessors(IEnumerable<CSS.AccessorDeclarationSyntax> accessors, bool expressionBodied, StandInCodeElement owner)
        {
            foreach (CSS.AccessorDeclarationSyntax accessor in accessors ?? Enumerable.Empty<CSS.AccessorDeclarationSyntax>())
            {
                StandInCodeElement function = New(accessor, owner, vsCMElement.vsCMElementFunction, owner.Name, accessor.Keyword);
                if (accessor.Body != null)
                {
                    function.Body = TextSpan.FromBounds(accessor.Body.OpenBraceToken.Span.End, accessor.Body.CloseBraceToken.Span.End);
                }
                function.Access = owner.Access;
                function.TypeName = owner.TypeName;
                string keyword = accessor.Keyword.Text;
                function.FunctionKind = keyword == "get" ? vsCMFunction.vsCMFunctionPropertyGet : vsCMFunction.vsCMFunctionPropertySet;
                if (keyword == "get" || keyword == "add")
                {
                    owner.GetterElement = function;
                }
                else
                {
                    owner.SetterElement = function;
                }
            }
            owner.ReadWrite = owner.SetterElement == null || expressionBodied ? vsCMPropertyKind.vsCMPropertyKindReadOnly
                : owner.GetterElement == null ? vsCMPropertyKind.vsCMPropertyKindWriteOnly : vsCMPropertyKind.vsCMPropertyKindReadWrite;
        }

        void ReadParameters(IEnumerable<CSS.ParameterSyntax> parameters, StandInCodeElement owner)
        {
            foreach (CSS.ParameterSyntax parameter in parameters)
            {
                StandInCodeElement element = New(parameter, owner, vsCMElement.vsCMElementParameter, parameter.Identifier.Text, parameter.Identifier);
                element.TypeName = parameter.Type?.ToString() ?? "object";
                element.ValueText = parameter.Default?.Value.ToString();
                List<string> modifiers = parameter.Modifiers.Select(m => m.Text).ToList();
                element.ParameterKind = modifiers.Contains("ref") ? vsCMParameterKind.vsCMParameterKindRef
                    : modifiers.Contains("out") ? vsCMParameterKind.vsCMParameterKindOut
                    : modifiers.Contains("params") ? vsCMParameterKind.vsCMParameterKindParamArray
                    : parameter.Default != null ? vsCMParameterKind.vsCMParameterKindOptional : vsCMParameterKind.vsCMParameterKindNone;
                ReadAttributes(parameter.AttributeLists.SelectMany(l => l.Attributes), element);
                owner.ParameterList.Add(element);
            }
        }

        void ReadAttributes(IEnumerable<SyntaxNode> attributes, StandInCodeElement owner)
        {
            foreach (SyntaxNode attribute in attributes)
            {
                SyntaxNode name = attribute.ChildNodes().First();
                SyntaxNode arguments = attribute.ChildNodes().Skip(1).FirstOrDefault();
                StandInCodeElement element = New(attribute, owner, vsCMElement.vsCMElementAttribute, name.ToString(), name.GetFirstToken());
                element.ValueText = arguments == null ? "" : arguments.ToString().Trim('(', ')');
                owner.AttributeList.Add(element);
            }
        }

        void ReadVisualBasic(SyntaxNode node, StandInCodeElement parent, List<StandInCodeElement> elements)
        {
            vsCMAccess memberDefault = vsCMAccess.vsCMAccessPublic;
            switch (node)
            {
                case VBS.ImportsStatementSyntax imports:
                    foreach (VBS.ImportsClauseSyntax clause in imports.ImportsClauses)
                    {
                        elements.Add(New(imports, parent, vsCMElement.vsCMElementImportStmt, clause.ToString(), clause.GetFirstToken()));
                    }
                    break;
                case VBS.NamespaceBlockSyntax ns:
                    StandInCodeElement nsElement = New(node, parent, vsCMElement.vsCMElementNamespace, ns.NamespaceStatement.Name.ToString(), ns.NamespaceStatement.Name.GetFirstToken());
                    nsElement.Body = TextSpan.FromBounds(ns.NamespaceStatement.FullSpan.End, ns.EndNamespaceStatement.SpanStart);
                    nsElement.HeaderEnd = ns.NamespaceStatement.Span.End;
                    nsElement.ChildList.AddRange(Read(node, nsElement));
                    elements.Add(nsElement);
                    break;
                case VBS.TypeBlockSyntax type:
                    VBS.TypeStatementSyntax statement = type.BlockStatement;
                    vsCMElement typeKind = type is VBS.ModuleBlockSyntax ? vsCMElement.vsCMElementModule
                        : type is VBS.InterfaceBlockSyntax ? vsCMElement.vsCMElementInterface
                        : type is VBS.StructureBlockSyntax ? vsCMElement.vsCMElementStruct : vsCMElement.vsCMElementClass;
                    StandInCodeElement typeElement = New(node, parent, typeKind, statement.Identifier.Text, statement.Identifier);
                    typeElement.Body = TextSpan.FromBounds(statement.FullSpan.End, type.EndBlockStatement.SpanStart);
                    typeElement.HeaderEnd = (type.Implements.LastOrDefault() ?? type.Inherits.LastOrDefault() ?? (SyntaxNode)statement).Span.End;
                    typeElement.Access = Access(statement.Modifiers.Select(m => m.Text), vsCMAccess.vsCMAccessProject);
                    Flags(typeElement, statement.Modifiers.Select(m => m.Text));
                    typeElement.IsShared |= typeKind == vsCMElement.vsCMElementModule;
                    typeElement.IsGeneric = statement.TypeParameterList != null;
                    typeElement.BaseNames.AddRange(type.Inherits.SelectMany(i => i.Types).Select(t => t.ToString()));
                    typeElement.InterfaceNames.AddRange(type.Implements.SelectMany(i => i.Types).Select(t => t.ToString()));
                    ReadAttributes(statement.AttributeLists.SelectMany(l => l.Attributes), typeElement);
                    typeElement.ChildList.AddRange(Read(node, typeElement));
                    elements.Add(typeElement);
                    break;
                case VBS.EnumBlockSyntax enumBlock:
                    StandInCodeElement enumElement = New(node, parent, vsCMElement.vsCMElementEnum, enumBlock.EnumStatement.Identifier.Text, enumBlock.EnumStatement.Identifier);
                    enumElement.Body = TextSpan.FromBounds(enumBlock.EnumStatement.FullSpan.End, enumBlock.EndEnumStatement.SpanStart);
                    enumElement.HeaderEnd = enumBlock.EnumStatement.Span.End;
                    enumElement.Access = Access(enumBlock.EnumStatement.Modifiers.Select(m => m.Text), vsCMAccess.vsCMAccessPublic);
                    foreach (VBS.EnumMemberDeclarationSyntax member in enumBlock.Members.OfType<VBS.EnumMemberDeclarationSyntax>())
                    {
                        enumElement.ChildList.Add(EnumValue(member, enumElement, member.Identifier, member.Initializer?.Value.ToString()));
                    }
                    elements.Add(enumElement);
                    break;
                case VBS.DelegateStatementSyntax del:
                    StandInCodeElement delegateElement = New(node, parent, vsCMElement.vsCMElementDelegate, del.Identifier.Text, del.Identifier);
                    delegateElement.Access = Access(del.Modifiers.Select(m => m.Text), vsCMAccess.vsCMAccessPublic);
                    delegateElement.TypeName = del.AsClause?.Type.ToString() ?? "void";
                    ReadParameters(del.ParameterList, delegateElement);
                    elements.Add(delegateElement);
                    break;
                case VBS.MethodBlockBaseSyntax method:
                    ReadVisualBasicMethod(method, method.BlockStatement, method.EndBlockStatement, parent, elements, memberDefault);
                    break;
                case VBS.MethodBaseSyntax declaration when !(node is VBS.PropertyStatementSyntax) && !(node is VBS.EventStatementSyntax):
                    ReadVisualBasicMethod(node, declaration, null, parent, elements, memberDefault);
                    break;
                case VBS.PropertyBlockSyntax propertyBlock:
                    ReadVisualBasicProperty(propertyBlock, propertyBlock.PropertyStatement, propertyBlock.Accessors, parent, elements, memberDefault);
                    break;
                case VBS.PropertyStatementSyntax propertyStatement:
                    ReadVisualBasicProperty(propertyStatement, propertyStatement, default(SyntaxList<VBS.AccessorBlockSyntax>), parent, elements, memberDefault);
                    break;
                case VBS.EventBlockSyntax eventBlock:
                    StandInCodeElement customEvent = New(node, parent, vsCMElement.vsCMElementEvent, eventBlock.EventStatement.Identifier.Text, eventBlock.EventStatement.Identifier);
                    customEvent.Access = Access(eventBlock.EventStatement.Modifiers.Select(m => m.Text), memberDefault);
                    customEvent.TypeName = eventBlock.EventStatement.AsClause?.Type.ToString();
                    elements.Add(customEvent);
                    break;
                case VBS.EventStatementSyntax eventStatement:
                    StandInCodeElement eventElement = New(node, parent, vsCMElement.vsCMElementEvent, eventStatement.Identifier.Text, eventStatement.Identifier);
                    eventElement.Access = Access(eventStatement.Modifiers.Select(m => m.Text), memberDefault);
                    Flags(eventElement, eventStatement.Modifiers.Select(m => m.Text));
                    eventElement.TypeName = eventStatement.AsClause?.Type.ToString();
                    elements.Add(eventElement);
                    break;
                case VBS.FieldDeclarationSyntax field:
                    foreach (VBS.VariableDeclaratorSyntax declarator in field.Declarators)
                    {
                        foreach (VBS.ModifiedIdentifierSyntax name in declarator.Names)
                        {
                            StandInCodeElement fieldElement = New(field.Declarators.Count == 1 && declarator.Names.Count == 1 ? node : declarator, parent,
                                vsCMElement.vsCMElementVariable, name.Identifier.Text, name.Identifier);
                            fieldElement.Access = Access(field.Modifiers.Select(m => m.Text), vsCMAccess.vsCMAccessPrivate);
                            Flags(fieldElement, field.Modifiers.Select(m => m.Text));
                            fieldElement.IsShared |= fieldElement.IsConstant;
                            fieldElement.TypeName = (declarator.AsClause as VBS.SimpleAsClauseSyntax)?.Type.ToString() ?? "Object";
                            fieldElement.ValueText = declarator.Initializer?.Value.ToString();
                            ReadAttributes(field.AttributeLists.SelectMany(l => l.Attributes), fieldElement);
                            elements.Add(fieldElement);
                        }
                    }
                    break;
            }
        }

        void ReadVisualBasicMethod(SyntaxNode node, VBS.MethodBaseSyntax statement, SyntaxNode end, StandInCodeElement parent, List<StandInCodeElement> elements, vsCMAccess memberDefault)
        {
            SyntaxToken identifier = statement is VBS.MethodStatementSyntax method ? method.Identifier
                : statement is VBS.DeclareStatementSyntax declare ? declare.Identifier
                : statement is VBS.OperatorStatementSyntax op ? op.OperatorToken : statement.DeclarationKeyword;
            string name = statement is VBS.SubNewStatementSyntax ? "New" : identifier.Text;
            StandInCodeElement function = New(node, parent, vsCMElement.vsCMElementFunction, name, identifier);
            if (end != null)
            {
                function.Body = TextSpan.FromBounds(statement.FullSpan.End, end.SpanStart);
                function.HeaderEnd = statement.Span.End;
            }
            function.Access = Access(statement.Modifiers.Select(m => m.Text), memberDefault);
            Flags(function, statement.Modifiers.Select(m => m.Text));
            bool isSub = statement.DeclarationKeyword.Text.Equals("Sub", StringComparison.OrdinalIgnoreCase);
            function.FunctionKind = statement is VBS.SubNewStatementSyntax ? vsCMFunction.vsCMFunctionConstructor
                : statement is VBS.OperatorStatementSyntax ? vsCMFunction.vsCMFunctionOperator
                : isSub ? vsCMFunction.vsCMFunctionSub : vsCMFunction.vsCMFunctionFunction;
            function.TypeName = (statement as VBS.MethodStatementSyntax)?.AsClause?.Type.ToString() ?? (isSub ? "Void" : "Object");
            function.IsGeneric = (statement as VBS.MethodStatementSyntax)?.TypeParameterList != null;
            ReadParameters(statement.ParameterList, function);
            ReadAttributes(statement.AttributeLists.SelectMany(l => l.Attributes), function);
            elements.Add(function);
        }

        void ReadVisualBasicProperty(SyntaxNode node, VBS.PropertyStatementSyntax statement, SyntaxList<VBS.AccessorBlockSyntax> accessors, StandInCodeElement parent, List<StandInCodeElement> elements, vsCMAccess memberDefault)
        {
            StandInCodeElement property = New(node, parent, vsCMElement.vsCMElementProperty, statement.Identifier.Text, statement.Identifier);
            property.HeaderEnd = statement.Span.End;
            property.Access = Access(statement.Modifiers.Select(m => m.Text), memberDefault);
            Flags(property, statement.Modifiers.Select(m => m.Text));
            property.TypeName = (statement.AsClause as VBS.SimpleAsClauseSyntax)?.Type.ToString() ?? "Object";
            ReadParameters(statement.ParameterList, property);
            foreach (VBS.AccessorBlockSyntax accessor in accessors)
            {
                StandInCodeElement function = New(accessor, property, vsCMElement.vsCMElementFunction, property.Name, accessor.AccessorStatement.DeclarationKeyword);
                function.Body = TextSpan.FromBounds(accessor.AccessorStatement.FullSpan.End, accessor.EndBlockStatement.SpanStart);
                function.Access = property.Access;
                function.TypeName = property.TypeName;
                bool isGet = accessor.AccessorStatement.DeclarationKeyword.Text.Equals("Get", StringComparison.OrdinalIgnoreCase);
                function.FunctionKind = isGet ? vsCMFunction.vsCMFunctionPropertyGet : vsCMFunction.vsCMFunctionPropertySet;
                if (isGet)
                {
                    property.GetterElement = function;
                }
                else
                {
                    property.SetterElement = function;
                }
            }
            List<string> modifiers = statement.Modifiers.Select(m => m.Text.ToLowerInvariant()).ToList();
            property.ReadWrite = modifiers.Contains("readonly") ? vsCMPropertyKind.vsCMPropertyKindReadOnly
                : modifiers.Contains("writeonly") ? vsCMPropertyKind.vsCMPropertyKindWriteOnly : vsCMPropertyKind.vsCMPropertyKindReadWrite;
            ReadAttributes(statement.AttributeLists.SelectMany(l => l.Attributes), property);
            elements.Add(property);
        }

        void ReadParameters(VBS.ParameterListSyntax parameters, StandInCodeElement owner)
        {
            foreach (VBS.ParameterSyntax parameter in parameters?.Parameters ?? default(SeparatedSyntaxList<VBS.ParameterSyntax>))
            {
                StandInCodeElement element = New(parameter, owner, vsCMElement.vsCMElementParameter, parameter.Identifier.Identifier.Text, parameter.Identifier.Identifier);
                element.TypeName = parameter.AsClause?.Type.ToString() ?? "Object";
                element.ValueText = parameter.Default?.Value.ToString();
                List<string> modifiers = parameter.Modifiers.Select(m => m.Text.ToLowerInvariant()).ToList();
                element.ParameterKind = modifiers.Contains("byref") ? vsCMParameterKind.vsCMParameterKindRef
                    : modifiers.Contains("paramarray") ? vsCMParameterKind.vsCMParameterKindParamArray
                    : modifiers.Contains("optional") ? vsCMParameterKind.vsCMParameterKindOptional
                    : modifiers.Contains("byval") ? vsCMParameterKind.vsCMParameterKindIn : vsCMParameterKind.vsCMParameterKindNone;
                ReadAttributes(parameter.AttributeLists.SelectMany(l => l.Attributes), element);
                owner.ParameterList.Add(element);
            }
        }
    }
}
