using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The lifetime keyword of a declaration.
    /// </summary>
    internal enum dt
    {
        None = 0,
        Static
    }

    /// <summary>
    /// The access keyword of a declaration.
    /// </summary>
    internal enum ck
    {
        None = 0,
        Public,
        Private,
        Friend
    }

    /// <summary>
    /// A code element of a VBA/VB6 code module (procedure, variable, constant, Declare statement, Event, Enum and its
    /// members, Type and its fields, parameter), read from the text of the module.
    /// </summary>
    internal abstract class VbCodeModuleItem : CodeElementInfo
    {
        internal readonly IOperatingSystem d_;
        internal readonly HostContext e_;
        internal readonly ElementContainer dk;
        internal readonly string di;
        internal string af;
        internal string ag;
        internal readonly int j_;
        internal readonly int h_;

        private readonly string name;
        private readonly CodeElementInfo parent;
        private readonly int nameStartLine;
        private readonly int nameStartColumn;
        private readonly int startColumn;
        private readonly int endColumn;
        private readonly dt scope;
        private readonly ck privacy;
        private readonly CodeElementKind kind;
        private readonly FunctionKind functionKind;
        private readonly List<CodeElementInfo> nestedMembers;

        /// <summary>
        /// A code element with a description (an Event declaration).
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, dt.None, description, ck.None, 0, false, null,
                CodeElementKind.Event, FunctionKind.Event)
        {
        }

        /// <summary>
        /// A constant with its value.
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, dt scope, string value)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, scope, value, ck.None, 0, false, null,
                CodeElementKind.Constant, FunctionKind.None)
        {
        }

        /// <summary>
        /// A field of a user-defined type.
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description, ck privacy, int indentation, bool isUDT)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, dt.None, description, privacy, indentation, isUDT, null,
                CodeElementKind.TypeMember, FunctionKind.None)
        {
        }

        /// <summary>
        /// Any code element; without a kind, a variable (an Enum member under an Enum).
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, dt scope, string description, ck privacy, int indentation,
            bool isUDT, List<CodeElementInfo> members = null, CodeElementKind kind = CodeElementKind.None,
            FunctionKind functionKind = FunctionKind.None)
        {
            this.d_ = operatingSystem;
            this.e_ = application;
            this.dk = container;
            this.name = name;
            this.di = displayString;
            this.parent = parent;
            this.nameStartLine = nameStartLine;
            this.nameStartColumn = nameStartColumn;
            this.j_ = startLine;
            this.startColumn = startColumn;
            this.h_ = endLine;
            this.endColumn = endColumn;
            this.scope = scope;
            this.privacy = privacy;
            this.nestedMembers = members;
            this.functionKind = functionKind;

            if (kind == CodeElementKind.None)
            {
                kind = CodeElementKind.Variable;
                if (parent != null && parent.Kind == CodeElementKind.Enum)
                {
                    kind = CodeElementKind.EnumMember;
                }
            }
            this.kind = kind;
        }

        public string Name => this.name;

        public CodeElementInfo Parent => this.parent;

        /// <summary>
        /// The declaration statement.
        /// </summary>
        public string Signature => this.di;

        public CodeElementKind Kind => this.kind;

        public HostFeature Feature
        {
            get
            {
                HostFeature feature = HostFeature.Vba;
                if (this.dk != null && this.dk.Kind != HostFeature.None)
                {
                    feature = this.dk.Kind;
                }
                return feature;
            }
        }

        public MemberFlags Access
        {
            get
            {
                ck access = this.privacy;
                if (access == ck.None)
                {
                    string declaredName, lowerName;
                    j(this.di, out declaredName, out lowerName, out access);
                }

                MemberFlags flags = MemberFlags.None;
                switch (access)
                {
                    case ck.Public:
                        flags = MemberFlags.Public;
                        break;
                    case ck.Private:
                        flags = MemberFlags.Private;
                        break;
                    case ck.Friend:
                        flags = MemberFlags.Friend;
                        break;
                    default:
                        // VBA: procedures, Enums and Types are public unless declared otherwise, Dim is private.
                        flags = this.kind == CodeElementKind.Variable ? MemberFlags.Private : MemberFlags.Public;
                        break;
                }
                if (this.scope == dt.Static)
                {
                    flags |= MemberFlags.Static;
                }
                return flags;
            }
        }

        string CodeElementInfo.ParentName
        {
            get
            {
                string parentName = this.ag;
                if (parentName == null)
                {
                    if (this.parent != null)
                    {
                        parentName = this.parent.Name;
                    }
                    else if (this.dk != null)
                    {
                        parentName = this.dk.Name;
                    }
                }
                return parentName;
            }
        }

        public string FullName
        {
            get
            {
                string qualifier = null;
                if (this.parent != null)
                {
                    qualifier = this.parent.FullName;
                }
                else if (this.dk != null)
                {
                    qualifier = this.dk.Name;
                }
                return String.IsNullOrEmpty(qualifier) ? this.name : qualifier + "." + this.name;
            }
        }

        /// <summary>
        /// The comment lines right above the declaration, without their markers.
        /// </summary>
        public string Comment
        {
            get
            {
                List<string> lines = new List<string>();
                VbCodeModuleItem parentItem = this.parent as VbCodeModuleItem;
                bool ownLine = parentItem == null || parentItem.j_ != this.j_;
                ComHandle<CodeModule> module = ownLine ? au() : null;
                if (module != null)
                {
                    CodeModule codeModule = module.Target;
                    try
                    {
                        for (int line = this.j_ - 1; line >= 1; line--)
                        {
                            string lineText = ((_CodeModule)codeModule).get_Lines(line, 1);
                            if (!TextQueries.IsCommentLine(HostFeature.Vba, lineText, true))
                            {
                                break;
                            }
                            lines.Insert(0, TextQueries.RemoveCommentMarker(HostFeature.Vba, lineText).Trim());
                        }
                    }
                    finally
                    {
                        module.Release();
                    }
                }
                return String.Join("\r\n", lines.ToArray());
            }
        }

        public string DocComment => String.Empty;

        public CodeCursor GetPoint(PointKind kind, PointFlags flags)
        {
            CodeCursor point = null;
            int line, column;
            GetPosition(kind, flags, out line, out column);
            if (line > 0 && this.dk != null)
            {
                DocumentModel document = this.dk.CodeModule;
                if (document != null)
                {
                    point = document.GetRange(line, column);
                }
            }
            return point;
        }

        public bool IsWithinSpan(CodeCursor cursor, PointFlags startFlags, PointFlags endFlags)
        {
            bool within = false;
            if (cursor != null)
            {
                int startLine, startCharOffset, endLine, endCharOffset;
                GetPosition(PointKind.Start, startFlags, out startLine, out startCharOffset);
                GetPosition(PointKind.End, endFlags, out endLine, out endCharOffset);
                int line = cursor.Line;
                int charOffset = cursor.CharOffset;
                bool afterStart = line > startLine || (line == startLine && charOffset >= startCharOffset);
                bool beforeEnd = line < endLine || (line == endLine && charOffset <= endCharOffset);
                within = afterStart && beforeEnd;
            }
            return within;
        }

        public bool ContainsLine(int line)
        {
            return line >= this.j_ && line <= this.h_;
        }

        public bool HasAttributes()
        {
            return false;
        }

        public CodeElementInfo GetterElement => null;

        public CodeElementInfo SetterElement => null;

        public List<CodeElementInfo> GetChildren()
        {
            List<CodeElementInfo> children = new List<CodeElementInfo>();
            IEnumerable<CodeElementInfo> descendants = GetDescendants(EntryKind.All);
            if (descendants != null)
            {
                children.AddRange(descendants);
            }
            return children;
        }

        /// <summary>
        /// The elements declared inside this one: the fields of a Type, the local variables and constants of a procedure.
        /// </summary>
        public List<CodeElementInfo> NestedMembers
        {
            get
            {
                List<CodeElementInfo> members = this.nestedMembers;
                if (members == null)
                {
                    ComHandle<CodeModule> module = au();
                    if (module != null)
                    {
                        CodeModule codeModule = module.Target;
                        try
                        {
                            members = new List<CodeElementInfo>();
                            w(members, codeModule);
                        }
                        finally
                        {
                            module.Release();
                        }
                    }
                }
                return members;
            }
        }

        public virtual IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            return null;
        }

        public FunctionKind GetMethodKind()
        {
            FunctionKind result = this.functionKind;
            if (result == FunctionKind.None)
            {
                switch (this.kind)
                {
                    case CodeElementKind.Procedure:
                    case CodeElementKind.DeclareStatement:
                    case CodeElementKind.PropertyLet:
                        result = ParseFunctionKind(this.di);
                        break;
                }
            }
            return result;
        }

        public bool IsAbstract => false;

        public bool IsIndexer
        {
            get
            {
                bool indexer = false;
                FunctionKind methodKind = GetMethodKind();
                int count = TextQueries.SplitParameters(TextQueries.GetParameterList(this.di)).Count;
                if (methodKind == FunctionKind.PropertyGet)
                {
                    indexer = count > 0;
                }
                else if (methodKind == FunctionKind.PropertyLet || methodKind == FunctionKind.PropertySet)
                {
                    indexer = count > 1;
                }
                return indexer;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                bool readOnly = false;
                if (GetMethodKind() == FunctionKind.PropertyGet)
                {
                    readOnly = !HasPropertyProcedure(FunctionKind.PropertyLet) && !HasPropertyProcedure(FunctionKind.PropertySet);
                }
                else if (this.kind == CodeElementKind.Constant)
                {
                    readOnly = true;
                }
                return readOnly;
            }
        }

        public bool IsWriteOnly
        {
            get
            {
                bool writeOnly = false;
                FunctionKind methodKind = GetMethodKind();
                if (methodKind == FunctionKind.PropertyLet || methodKind == FunctionKind.PropertySet)
                {
                    writeOnly = !HasPropertyProcedure(FunctionKind.PropertyGet);
                }
                return writeOnly;
            }
        }

        public bool IsOverloaded => false;

        public bool IsShadowing => false;

        public bool IsOverriding => false;

        public bool IsSealed => false;

        public bool IsShared => false;

        public bool IsDefaultMember => false;

        public bool IsGeneric => false;

        public bool IsCodeType => this.kind == CodeElementKind.Type || this.kind == CodeElementKind.Enum;

        public bool CanOverride(OverrideScope scope)
        {
            return false;
        }

        /// <summary>
        /// Indicates whether the declaration text starts with the specified keywords.
        /// </summary>
        internal bool a(string keywords)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(this.di))
            {
                string text = NormalizeSpaces(this.di);
                string prefix = NormalizeSpaces(keywords);
                if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    result = text.Length == prefix.Length || !IsIdentifierChar(text[prefix.Length]);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the code module that holds this element; the caller releases it.
        /// </summary>
        internal ComHandle<CodeModule> au()
        {
            ComHandle<CodeModule> module = null;
            VbComponentItem component = this.dk as VbComponentItem;
            if (component != null && this.e_ != null)
            {
                VBComponent vbComponent = component.ComObject as VBComponent;
                if (vbComponent != null)
                {
                    module = this.e_.ComHelper.GetCodeModule(vbComponent);
                }
            }
            return module;
        }

        /// <summary>
        /// Adds the elements declared in the body: the fields of a Type, the local variables and constants of a procedure.
        /// </summary>
        internal void w(List<CodeElementInfo> children, CodeModule codeModule)
        {
            int headerEnd = GetHeaderEndLine(codeModule);
            if (headerEnd >= this.h_)
            {
                return;
            }

            foreach (Statement statement in ReadStatements(codeModule, headerEnd + 1, this.h_ - 1))
            {
                string code = statement.Code.Trim();
                if (code.Length == 0)
                {
                    continue;
                }

                if (this.kind == CodeElementKind.Type)
                {
                    AddDeclarators(children, statement, code, 0, true);
                }
                else
                {
                    string keyword = FirstWord(code);
                    if (String.Equals(keyword, "Dim", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(keyword, "Static", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase))
                    {
                        AddDeclarators(children, statement, code.Substring(keyword.Length), keyword.Length, false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameters of the declaration.
        /// </summary>
        internal void aj(List<CodeElementInfo> children, CodeModule codeModule)
        {
            int headerEnd = GetHeaderEndLine(codeModule);
            List<Statement> statements = ReadStatements(codeModule, this.j_, headerEnd);
            if (statements.Count == 0)
            {
                return;
            }

            Statement header = statements[0];
            foreach (string parameter in TextQueries.SplitParameters(TextQueries.GetParameterList(header.Code)))
            {
                string parameterText = parameter.Trim();
                if (parameterText.Length == 0)
                {
                    continue;
                }

                string parameterName, parameterLowerName;
                ck parameterScope;
                j(StripParameterKeywords(parameterText), out parameterName, out parameterLowerName, out parameterScope);
                if (String.IsNullOrEmpty(parameterName))
                {
                    continue;
                }

                int line, column;
                header.Locate(parameterText, out line, out column);
                int nameColumn = column + Math.Max(0, parameterText.IndexOf(parameterName, StringComparison.Ordinal));
                children.Add(new QualifiedNameItem(this.d_, this.e_, this.dk, parameterName, parameterText, this,
                    line, nameColumn, line, nameColumn + parameterName.Length, line, column, line, column + parameterText.Length,
                    parameterName, this.name, parameterLowerName, ck.None, 0));
            }
        }

        /// <summary>
        /// Reads the name, its lower-case form and the access keyword from a declaration text
        /// ("Private Sub Name(...)", "Public Name As Long", "Name = 1").
        /// </summary>
        internal static void j(string text, out string name, out string lower, out ck scope)
        {
            name = null;
            lower = null;
            scope = ck.None;
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            string rest = text.Trim();
            string word = FirstWord(rest);
            if (TextQueries.IsAccessKeyword(word))
            {
                if (String.Equals(word, "Private", StringComparison.OrdinalIgnoreCase))
                {
                    scope = ck.Private;
                }
                else if (String.Equals(word, "Friend", StringComparison.OrdinalIgnoreCase))
                {
                    scope = ck.Friend;
                }
                else
                {
                    scope = ck.Public;
                }
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }

            while (word.Length > 0 && IsDeclarationKeyword(word))
            {
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }

            if (rest.StartsWith("[", StringComparison.Ordinal))
            {
                int close = rest.IndexOf(']');
                if (close > 0)
                {
                    name = rest.Substring(1, close - 1);
                }
            }
            else
            {
                int length = 0;
                while (length < rest.Length && IsIdentifierChar(rest[length]))
                {
                    length++;
                }
                if (length > 0 && !Char.IsDigit(rest[0]))
                {
                    name = rest.Substring(0, length);
                }
            }

            if (name != null)
            {
                lower = name.ToLowerInvariant();
            }
        }

        /// <summary>
        /// Reads the logical statements (lines joined at " _") between two lines, without their comments.
        /// </summary>
        internal static List<Statement> ReadStatements(CodeModule codeModule, int firstLine, int lastLine)
        {
            List<Statement> statements = new List<Statement>();
            Statement current = null;
            for (int line = Math.Max(1, firstLine); line <= lastLine; line++)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty;
                if (current == null)
                {
                    current = new Statement(line);
                    if (TextQueries.IsCommentLine(HostFeature.Vba, lineText, true))
                    {
                        current.Add(lineText, String.Empty);
                        statements.Add(current);
                        current = null;
                        continue;
                    }
                }

                string code = TextQueries.t(HostFeature.Vba, lineText);
                string trimmed = code.TrimEnd();
                bool continued = trimmed == "_" || trimmed.EndsWith(" _", StringComparison.Ordinal);
                if (continued)
                {
                    code = trimmed.Substring(0, trimmed.Length - 1).TrimEnd();
                }
                current.Add(lineText, code);
                if (!continued)
                {
                    statements.Add(current);
                    current = null;
                }
            }
            if (current != null)
            {
                statements.Add(current);
            }
            return statements;
        }

        internal static string FirstWord(string text)
        {
            int length = 0;
            while (length < text.Length && IsIdentifierChar(text[length]))
            {
                length++;
            }
            return text.Substring(0, length);
        }

        internal static FunctionKind ParseFunctionKind(string declaration)
        {
            FunctionKind result = FunctionKind.None;
            if (String.IsNullOrEmpty(declaration))
            {
                return result;
            }

            bool declare = false;
            string rest = declaration.Trim();
            string word = FirstWord(rest);
            while (word.Length > 0)
            {
                if (String.Equals(word, "Declare", StringComparison.OrdinalIgnoreCase))
                {
                    declare = true;
                }
                else if (String.Equals(word, "Sub", StringComparison.OrdinalIgnoreCase))
                {
                    result = declare ? FunctionKind.DeclareSub : FunctionKind.Sub;
                    break;
                }
                else if (String.Equals(word, "Function", StringComparison.OrdinalIgnoreCase))
                {
                    result = declare ? FunctionKind.DeclareFunction : FunctionKind.Function;
                    break;
                }
                else if (String.Equals(word, "Event", StringComparison.OrdinalIgnoreCase))
                {
                    result = FunctionKind.Event;
                    break;
                }
                else if (String.Equals(word, "Property", StringComparison.OrdinalIgnoreCase))
                {
                    rest = rest.Substring(word.Length).TrimStart();
                    word = FirstWord(rest);
                    if (String.Equals(word, "Get", StringComparison.OrdinalIgnoreCase))
                    {
                        result = FunctionKind.PropertyGet;
                    }
                    else if (String.Equals(word, "Let", StringComparison.OrdinalIgnoreCase))
                    {
                        result = FunctionKind.PropertyLet;
                    }
                    else if (String.Equals(word, "Set", StringComparison.OrdinalIgnoreCase))
                    {
                        result = FunctionKind.PropertySet;
                    }
                    break;
                }
                else if (!TextQueries.IsAccessKeyword(word) && !String.Equals(word, "Static", StringComparison.OrdinalIgnoreCase) &&
                         !String.Equals(word, "PtrSafe", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }
            return result;
        }

        private static bool IsDeclarationKeyword(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "dim":
                case "static":
                case "const":
                case "withevents":
                case "declare":
                case "ptrsafe":
                case "sub":
                case "function":
                case "property":
                case "get":
                case "let":
                case "set":
                case "enum":
                case "type":
                case "event":
                case "optional":
                case "byval":
                case "byref":
                case "paramarray":
                    return true;
            }
            return false;
        }

        private static bool IsIdentifierChar(char c)
        {
            return Char.IsLetterOrDigit(c) || c == '_';
        }

        private static string NormalizeSpaces(string text)
        {
            return String.Join(" ", text.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string StripParameterKeywords(string parameter)
        {
            string rest = parameter.Trim();
            string word = FirstWord(rest);
            while (word.Length > 0 && IsDeclarationKeyword(word))
            {
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }
            return rest;
        }

        private void AddDeclarators(List<CodeElementInfo> children, Statement statement, string declarators, int offset, bool isField)
        {
            bool constant = String.Equals(FirstWord(statement.Code.Trim()), "Const", StringComparison.OrdinalIgnoreCase);
            foreach (string declarator in TextQueries.SplitParameters(declarators))
            {
                string text = declarator.Trim();
                string memberName, memberLowerName;
                ck memberScope;
                j(text, out memberName, out memberLowerName, out memberScope);
                if (String.IsNullOrEmpty(memberName))
                {
                    continue;
                }

                int line, column;
                statement.Locate(text, out line, out column);
                int endColumn = column + text.Length;
                int indentation = statement.Indentation;
                if (isField)
                {
                    children.Add(new ValueHostItem(this.d_, this.e_, this.dk, memberName, this, text, line, column, line,
                        column + memberName.Length, line, column, line, endColumn, memberLowerName, ck.Public, indentation, true));
                }
                else if (constant)
                {
                    int equals = text.IndexOf('=');
                    string value = equals >= 0 ? text.Substring(equals + 1).Trim() : String.Empty;
                    children.Add(new NamedHostItem(this.d_, this.e_, this.dk, memberName, "Const " + text, this, line, column,
                        line, column + memberName.Length, line, column, line, endColumn, dt.None, value));
                }
                else
                {
                    children.Add(new CodeLineItem(this.d_, this.e_, this.dk, memberName, text, this, line, column, line,
                        column + memberName.Length, line, column, line, endColumn, dt.None, memberLowerName, ck.None, indentation,
                        false));
                }
            }
        }

        private void GetPosition(PointKind kind, PointFlags flags, out int line, out int column)
        {
            if (kind == PointKind.Start)
            {
                line = this.j_;
                column = (flags & PointFlags.Inclusive) != 0 ? 1 : this.startColumn;
            }
            else if ((flags & PointFlags.Header) != 0)
            {
                line = this.j_;
                column = this.endColumn;
                ComHandle<CodeModule> module = au();
                if (module != null)
                {
                    CodeModule codeModule = module.Target;
                    try
                    {
                        line = GetHeaderEndLine(codeModule);
                        string lineText = ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty;
                        column = lineText.Length + 1;
                    }
                    finally
                    {
                        module.Release();
                    }
                }
                else if (this.h_ != this.j_)
                {
                    column = this.nameStartLine == this.j_ ? this.nameStartColumn : this.startColumn;
                }
            }
            else
            {
                line = this.h_;
                column = this.endColumn;
            }
        }

        private int GetHeaderEndLine(CodeModule codeModule)
        {
            int line = this.j_;
            int count = ((_CodeModule)codeModule).CountOfLines;
            while (line < count && line < this.h_)
            {
                string code = TextQueries.t(HostFeature.Vba, ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty).TrimEnd();
                if (!(code == "_" || code.EndsWith(" _", StringComparison.Ordinal)))
                {
                    break;
                }
                line++;
            }
            return line;
        }

        private bool HasPropertyProcedure(FunctionKind accessor)
        {
            bool found = false;
            ComHandle<CodeModule> module = au();
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    int count = ((_CodeModule)codeModule).CountOfLines;
                    foreach (Statement statement in ReadStatements(codeModule, 1, count))
                    {
                        if (ParseFunctionKind(statement.Code) == accessor)
                        {
                            string declaredName, lowerName;
                            ck access;
                            j(statement.Code, out declaredName, out lowerName, out access);
                            if (String.Equals(declaredName, this.name, StringComparison.OrdinalIgnoreCase))
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    module.Release();
                }
            }
            return found;
        }

        /// <summary>
        /// One logical statement of a module: its physical lines and its code without comments and continuations.
        /// </summary>
        internal class Statement
        {
            private readonly StringBuilder code = new StringBuilder();
            private readonly List<string> lines = new List<string>();

            internal Statement(int startLine)
            {
                this.StartLine = startLine;
            }

            internal int StartLine { get; }

            internal int EndLine => this.StartLine + this.lines.Count - 1;

            internal string Code => this.code.ToString();

            internal string FirstLine => this.lines.Count > 0 ? this.lines[0] : String.Empty;

            internal string LastLine => this.lines.Count > 0 ? this.lines[this.lines.Count - 1] : String.Empty;

            internal int Indentation => this.FirstLine.Length - this.FirstLine.TrimStart().Length;

            internal void Add(string lineText, string lineCode)
            {
                this.lines.Add(lineText);
                if (this.code.Length > 0)
                {
                    this.code.Append(' ');
                }
                this.code.Append(this.lines.Count > 1 ? lineCode.Trim() : lineCode);
            }

            /// <summary>
            /// Finds the line and the 1-based column of a text of this statement.
            /// </summary>
            internal void Locate(string text, out int line, out int column)
            {
                line = this.StartLine;
                column = 1;
                string probe = text.Trim();
                string firstWord = FirstWord(probe);
                Regex wordPattern = firstWord.Length > 0 ? new Regex(@"\b" + Regex.Escape(firstWord) + @"\b") : null;
                for (int index = 0; index < this.lines.Count; index++)
                {
                    int position = probe.Length > firstWord.Length ? this.lines[index].IndexOf(probe, StringComparison.Ordinal) : -1;
                    if (position < 0 && wordPattern != null)
                    {
                        Match match = wordPattern.Match(this.lines[index]);
                        position = match.Success ? match.Index : -1;
                    }
                    if (position >= 0)
                    {
                        line = this.StartLine + index;
                        column = position + 1;
                        break;
                    }
                }
            }
        }
    }
}
