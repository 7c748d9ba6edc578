/*
 * Models one declared element of a VBA or VB6 code module, such as a procedure, variable,
 * constant, Type field or parameter, and answers queries about it by rereading the module's text
 * through the COM code module. Positions come from the 1-based lines j_ and h_ plus the stored
 * columns. Header queries first find where the declaration ends by following " _" continuations.
 * ReadStatements turns physical lines into logical Statement objects, and a Statement's Locate
 * maps a piece of joined code back to a physical line and column. Parameters, local declarations
 * and Type fields are parsed on demand by ParseDeclaration and AddDeclarators and returned as new
 * element objects, and every method that gets a module from GetCodeModule releases it in a finally
 * block.
 */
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
    /// A code element of a VBA/VB6 code module (procedure, property procedure, variable, constant, Declare statement,
    /// Event, Enum and its members, Type and its fields, parameter), read from the text of the module.
    /// </summary>
    /// <remarks>
    /// Positions are 1-based lines and character offsets of the code module. The whole element spans from its
    /// declaration (<see cref="j_" />) to its last line (<see cref="h_" />, "End Sub" for a block); its header is the
    /// declaration statement, continuation lines included.
    /// </remarks>
    internal abstract class VbCodeModuleItem : CodeElementInfo
    {
        /// <summary>The operating system.</summary>
        internal readonly IOperatingSystem d_;
        /// <summary>The host context.</summary>
        internal readonly HostContext e_;
        /// <summary>The component whose code module holds the element.</summary>
        internal readonly ElementContainer container;
        /// <summary>The declaration statement, without comments and line continuations.</summary>
        internal readonly string declaration;
        /// <summary>The name as the declaration writes it (a parameter's local name).</summary>
        internal string localName;
        /// <summary>The name of the element that declares this one; null to take it from the parent.</summary>
        internal string parentName;
        /// <summary>The first line of the element.</summary>
        internal readonly int j_;
        /// <summary>The last line of the element.</summary>
        internal readonly int h_;

        /// <summary>
        /// The name given to the constructor; FullName joins it to the parent's FullName or to the
        /// container's Name.
        /// </summary>
        private readonly string name;
        private readonly CodeElementInfo parent;
        /// <summary>
        /// The 1-based column where the element starts on line j_; GetPosition returns it as the
        /// start unless Inclusive moves the start to column 1.
        /// </summary>
        private readonly int startColumn;
        /// <summary>
        /// The column paired with h_ for the end position; with PointFlags.Header, GetPosition may
        /// replace it by the end of the declaration's code.
        /// </summary>
        private readonly int endColumn;
        /// <summary>
        /// The lifetime flags of the declaration; IsShared tests only MemberFlags.Static.
        /// </summary>
        private readonly MemberFlags scope;
        /// <summary>
        /// The access given by the caller; None makes Access read the keyword from the declaration
        /// text instead.
        /// </summary>
        private readonly MemberFlags privacy;
        private readonly CodeElementKind kind;
        /// <summary>
        /// The FunctionKind given by the caller; None makes GetMethodKind parse it from the
        /// declaration for methods, properties and Declare statements.
        /// </summary>
        private readonly FunctionKind functionKind;
        /// <summary>
        /// Children supplied by the creator; when this is null, NestedMembers reads them from the
        /// module on every call.
        /// </summary>
        private readonly List<CodeElementInfo> nestedMembers;

        /// <summary>
        /// An Event declaration: always public.
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, MemberFlags.None, description, MemberFlags.Public, 0, false,
                null, CodeElementKind.Event, FunctionKind.Event)
        {
        }

        /// <summary>
        /// A constant (a local one inside a procedure); its value is kept by the derived class.
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope, string value)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, scope, value, MemberFlags.None, 0, false, null,
                IsProcedure(parent) ? CodeElementKind.LocalConstant : CodeElementKind.Constant, FunctionKind.None)
        {
        }

        /// <summary>
        /// A field of a user-defined type.
        /// </summary>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, string description, MemberFlags privacy, int indentation,
            bool isUDT)
            : this(operatingSystem, application, container, name, displayString, parent, nameStartLine, nameStartColumn, nameEndLine,
                nameEndColumn, startLine, startColumn, endLine, endColumn, MemberFlags.None, description, privacy, indentation, isUDT,
                null, CodeElementKind.TypeMember, FunctionKind.None)
        {
        }

        /// <summary>
        /// Any code element. Without a kind, a variable: an Enum member under an Enum, a local variable under a procedure.
        /// </summary>
        /// <param name="scope">The lifetime keyword of the declaration (<see cref="MemberFlags.Static" />).</param>
        /// <param name="description">The name in lower case (VBA names do not differ by case).</param>
        /// <param name="privacy">The access keyword of the declaration; None to read it from the declaration.</param>
        /// <param name="indentation">The indentation of the declaration.</param>
        /// <param name="isUDT">Whether the element is a field of a user-defined type.</param>
        /// <param name="members">The nested members when they are known; null to read them from the module.</param>
        protected VbCodeModuleItem(IOperatingSystem operatingSystem, HostContext application, ElementContainer container, string name,
            string displayString, CodeElementInfo parent, int nameStartLine, int nameStartColumn, int nameEndLine, int nameEndColumn,
            int startLine, int startColumn, int endLine, int endColumn, MemberFlags scope, string description, MemberFlags privacy,
            int indentation, bool isUDT, List<CodeElementInfo> members = null, CodeElementKind kind = CodeElementKind.None,
            FunctionKind functionKind = FunctionKind.None)
        {
            this.d_ = operatingSystem;
            this.e_ = application;
            this.container = container;
            this.name = name;
            // The display string is kept as the declaration text that Signature, Access,
            // GetMethodKind, IsIndexer and DeclarationStartsWith parse.
            this.declaration = displayString;
            this.parent = parent;
            this.j_ = startLine;
            this.startColumn = startColumn;
            this.h_ = endLine;
            this.endColumn = endColumn;
            this.scope = scope;
            this.privacy = privacy;
            this.nestedMembers = members;
            this.functionKind = functionKind;

            // Without a given kind, one is inferred in a fixed order. The isUDT flag wins over the
            // parent, so a Type field never becomes an Enum member or a local. Under an Enum the
            // element is an Enum member, under a Sub, Function or Property it is a local variable,
            // and anywhere else it is a module-level variable.
            if (kind == CodeElementKind.None)
            {
                if (isUDT)
                {
                    kind = CodeElementKind.TypeMember;
                }
                else if (parent != null && parent.Kind == CodeElementKind.Enum)
                {
                    kind = CodeElementKind.EnumMember;
                }
                else if (IsProcedure(parent))
                {
                    kind = CodeElementKind.LocalVariable;
                }
                else
                {
                    kind = CodeElementKind.Variable;
                }
            }
            this.kind = kind;
        }

        public string Name => this.name;

        public CodeElementInfo Parent => this.parent;

        /// <summary>
        /// The declaration statement.
        /// </summary>
        public string Signature => this.declaration;

        public CodeElementKind Kind => this.kind;

        /// <summary>
        /// Reports the container's language, and falls back to Vba when there is no container or
        /// the container's kind is None.
        /// </summary>
        public HostFeature Feature
        {
            get
            {
                HostFeature feature = HostFeature.Vba;
                if (this.container != null && this.container.Kind != HostFeature.None)
                {
                    feature = this.container.Kind;
                }
                return feature;
            }
        }

        /// <summary>
        /// The access of the element: its Public, Private or Friend keyword, else the default of VBA (procedures,
        /// Declare statements, Events, Enums and Types are public; Dim and Const at module level are private; local
        /// variables, local constants and parameters have none).
        /// </summary>
        public MemberFlags Access
        {
            get
            {
                // An explicit access from the constructor wins. Otherwise a non-local element gets
                // the keyword parsed from its declaration, so "Friend Sub Go()" yields Friend and
                // "Global x As Long" yields Public. Locals skip the parse.
                MemberFlags access = this.privacy;
                if (access == MemberFlags.None && !IsLocal(this.kind))
                {
                    string declaredName, lowerName;
                    ParseDeclaration(this.declaration, out declaredName, out lowerName, out access);
                }

                // When no keyword is found, the switch applies the defaults in the summary: "Const
                // Max = 5" at module level becomes Private, "Sub Go()" becomes Public, and a local
                // or parameter keeps None.
                if (access == MemberFlags.None)
                {
                    switch (this.kind)
                    {
                        case CodeElementKind.Variable:
                        case CodeElementKind.Constant:
                            access = MemberFlags.Private;
                            break;
                        case CodeElementKind.LocalVariable:
                        case CodeElementKind.LocalConstant:
                        case CodeElementKind.Parameter:
                            access = MemberFlags.None;
                            break;
                        default:
                            access = MemberFlags.Public;
                            break;
                    }
                }
                return access;
            }
        }

        string CodeElementInfo.ParentName
        {
            get
            {
                // An assigned parentName takes precedence. Otherwise the parent element's name is
                // used, then the component's name, and null when neither exists.
                string parentName = this.parentName;
                if (parentName == null)
                {
                    if (this.parent != null)
                    {
                        parentName = this.parent.Name;
                    }
                    else if (this.container != null)
                    {
                        parentName = this.container.Name;
                    }
                }
                return parentName;
            }
        }

        public string FullName
        {
            get
            {
                // Qualifies the name through the parent chain. A local x in Sub Go, where Go has
                // no parent and its container is Module1, gives "Module1.Go.x". With no qualifier
                // at all, the bare name is returned.
                string qualifier = null;
                if (this.parent != null)
                {
                    qualifier = this.parent.FullName;
                }
                else if (this.container != null)
                {
                    qualifier = this.container.Name;
                }
                return String.IsNullOrEmpty(qualifier) ? this.name : qualifier + "." + this.name;
            }
        }

        /// <summary>
        /// The comment lines right above the declaration, without their markers; empty for an element declared on the
        /// line of its parent (a parameter).
        /// </summary>
        public string Comment
        {
            get
            {
                List<string> lines = new List<string>();
                // A parameter on its procedure's line gets no module here, so its comment is empty
                // rather than the procedure's comment block.
                ComHandle<CodeModule> module = HasOwnLine() ? GetCodeModule() : null;
                if (module != null)
                {
                    CodeModule codeModule = module.Target;
                    try
                    {
                        // Collects each line from the first comment line above the element down to
                        // the line before j_. With no comment above, the range is empty and the
                        // result is an empty string.
                        int firstLine = GetCommentStartLine(codeModule);
                        for (int line = firstLine; line < this.j_; line++)
                        {
                            // get_Lines may return null, so it is turned into an empty string
                            // before the marker is removed.
                            string lineText = ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty;
                            string text = TextQueries.RemoveCommentMarker(HostFeature.Vba, lineText);
                            // Extra leading apostrophes are stripped only where a comment begins,
                            // so "''' Note" gives "Note". On a physical line that continues a
                            // comment ending in " _", apostrophes at its start are kept as text.
                            if (line == firstLine || !IsContinuedComment(codeModule, line - 1))
                            {
                                text = text.TrimStart('\'');
                            }
                            lines.Add(text.Trim());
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

        /// <summary>
        /// VBA has no documentation comments.
        /// </summary>
        public string DocComment => String.Empty;

        /// <summary>
        /// Gets a position of the element: with <see cref="PointFlags.Header" />, of its declaration statement; with
        /// <see cref="PointFlags.Inclusive" />, its start includes the comment lines right above it.
        /// </summary>
        public CodeCursor GetPoint(PointKind kind, PointFlags flags)
        {
            // Returns null when the computed line is not positive or when the container's code
            // module is not a ModuleEditor, as for an element built without a container.
            CodeCursor point = null;
            int line, column;
            GetPosition(kind, flags, out line, out column);
            ModuleEditor editor = this.container != null ? this.container.CodeModule as ModuleEditor : null;
            if (line > 0 && editor != null)
            {
                point = new TextCursor(this.e_, editor, line, column);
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
                // Compares (line, column) pairs lexicographically, with both ends inclusive. For a
                // span from (10,5) to (12,8), (12,8) is within and (12,9) is not.
                bool afterStart = line > startLine || (line == startLine && charOffset >= startCharOffset);
                bool beforeEnd = line < endLine || (line == endLine && charOffset <= endCharOffset);
                within = afterStart && beforeEnd;
            }
            return within;
        }

        public bool ContainsLine(int line)
        {
            // Inclusive at both ends, and ignores columns.
            return line >= this.j_ && line <= this.h_;
        }

        /// <summary>
        /// The editor hides the Attribute lines of a module, so that no element shows attributes.
        /// </summary>
        public bool HasAttributes()
        {
            return false;
        }

        /// <summary>
        /// The Property Get procedure: this element when it is one.
        /// </summary>
        public CodeElementInfo GetterElement
        {
            // Both accessor properties return this element itself, never a sibling procedure of
            // the same name. A Property Let or Set yields null here, and a Property Get yields
            // null from SetterElement.
            get { return this.kind == CodeElementKind.Property && GetMethodKind() == FunctionKind.PropertyGet ? this : null; }
        }

        /// <summary>
        /// The Property Let or Property Set procedure: this element when it is one.
        /// </summary>
        public CodeElementInfo SetterElement
        {
            get
            {
                FunctionKind methodKind = GetMethodKind();
                return this.kind == CodeElementKind.Property &&
                       (methodKind == FunctionKind.PropertyLet || methodKind == FunctionKind.PropertySet) ? this : null;
            }
        }

        public List<CodeElementInfo> GetChildren()
        {
            // GetDescendants returns null for elements without parameters or without a module, so
            // this wraps it to give a list, empty in those cases.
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
                // The list built here is not stored, so every access rereads the module. The
                // result is null when the container offers no code module.
                List<CodeElementInfo> members = this.nestedMembers;
                if (members == null)
                {
                    ComHandle<CodeModule> module = GetCodeModule();
                    if (module != null)
                    {
                        CodeModule codeModule = module.Target;
                        try
                        {
                            members = new List<CodeElementInfo>();
                            AddNestedMembers(members, codeModule);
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

        /// <summary>
        /// The child elements: of a procedure, Declare statement or Event, its parameters and (unless
        /// <see cref="EntryKind.ExcludeDescendants" />) the local variables and constants of its body; none otherwise.
        /// </summary>
        public virtual IEnumerable<CodeElementInfo> GetDescendants(EntryKind kind)
        {
            List<CodeElementInfo> children = null;
            // Only Subs, Functions, Properties, Declare statements and Events have children.
            // Parameters come first, then the body's declarations in line order. AddNestedMembers
            // adds nothing for Declare statements and Events.
            if (HasParameters(this.kind))
            {
                ComHandle<CodeModule> module = GetCodeModule();
                if (module != null)
                {
                    CodeModule codeModule = module.Target;
                    try
                    {
                        children = new List<CodeElementInfo>();
                        AddParameters(children, codeModule);
                        // EntryKind.ExcludeDescendants limits the result to the parameters.
                        if ((kind & EntryKind.ExcludeDescendants) == 0)
                        {
                            AddNestedMembers(children, codeModule);
                        }
                    }
                    finally
                    {
                        module.Release();
                    }
                }
            }
            return children;
        }

        public FunctionKind GetMethodKind()
        {
            // A kind given at construction, such as Event from the Event constructor, is used as
            // it is. Parsing happens only for methods, properties and Declare statements, so a
            // variable reports None.
            FunctionKind result = this.functionKind;
            if (result == FunctionKind.None)
            {
                switch (this.kind)
                {
                    case CodeElementKind.Method:
                    case CodeElementKind.Property:
                    case CodeElementKind.DeclareStatement:
                        result = ParseFunctionKind(this.declaration);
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
                // The parameter count is read from the declaration text. A Property Let or Set
                // needs two parameters to count as indexed, because the assigned value is its last
                // one. "Property Get Item(i)" and "Property Let Item(i, v)" are indexers, while
                // "Property Let Value(v)" is not.
                int count = TextQueries.SplitParameters(TextQueries.GetParameterList(this.declaration)).Count;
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

        /// <summary>
        /// A constant, or a Property Get without a Property Let or Set of the same name in the module.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                bool readOnly = false;
                // Searches the whole module for a Let or Set of the same name, compared without
                // case, and rereads every line on each call.
                if (GetMethodKind() == FunctionKind.PropertyGet)
                {
                    readOnly = !HasPropertyProcedure(FunctionKind.PropertyLet, FunctionKind.PropertySet);
                }
                else if (this.kind == CodeElementKind.Constant || this.kind == CodeElementKind.LocalConstant)
                {
                    readOnly = true;
                }
                return readOnly;
            }
        }

        /// <summary>
        /// A Property Let or Set without a Property Get of the same name in the module.
        /// </summary>
        public bool IsWriteOnly
        {
            get
            {
                bool writeOnly = false;
                FunctionKind methodKind = GetMethodKind();
                if (methodKind == FunctionKind.PropertyLet || methodKind == FunctionKind.PropertySet)
                {
                    // A Property Let or Set is write-only when no Property Get of the same name
                    // appears anywhere in the module.
                    writeOnly = !HasPropertyProcedure(FunctionKind.PropertyGet);
                }
                return writeOnly;
            }
        }

        public bool IsOverloaded => false;

        public bool IsShadowing => false;

        public bool IsOverriding => false;

        public bool IsSealed => false;

        /// <summary>
        /// Declared Static: a Static procedure or a Static local variable (the static modifier of VB6/VBA).
        /// </summary>
        public bool IsShared => (this.scope & MemberFlags.Static) != 0;

        /// <summary>
        /// The editor hides the VB_UserMemId attribute that makes a member the default one.
        /// </summary>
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
        internal bool DeclarationStartsWith(string keywords)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(keywords) && !String.IsNullOrEmpty(this.declaration))
            {
                // Runs of spaces and tabs are collapsed on both sides, so "Public   Sub Go()"
                // matches "Public Sub". The comparison ignores case.
                string text = NormalizeSpaces(this.declaration);
                string prefix = NormalizeSpaces(keywords);
                if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    // The character after the prefix must not continue a word, so "Private Sub"
                    // matches "Private Sub Go()" but not "Private Subtotal As Long".
                    result = text.Length == prefix.Length || !IsIdentifierChar(text[prefix.Length]);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the code module that holds this element; the caller releases it.
        /// </summary>
        internal ComHandle<CodeModule> GetCodeModule()
        {
            // A module is returned only for a VbComponentItem container whose COM object is a
            // VBComponent, with a non-null host context; anything else yields null. Every caller
            // in this class releases the handle in a finally block.
            ComHandle<CodeModule> module = null;
            VbComponentItem component = this.container as VbComponentItem;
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
        internal void AddNestedMembers(List<CodeElementInfo> children, CodeModule codeModule)
        {
            // Only Types, Subs/Functions and Properties have bodies with declarations to read;
            // every other kind returns at once.
            if (this.kind != CodeElementKind.Type && this.kind != CodeElementKind.Method && this.kind != CodeElementKind.Property)
            {
                return;
            }

            // The body lies strictly between the end of the header and h_, so the End line is
            // never read. When the header reaches h_, as for a one-line element, there is no body.
            int headerEnd = GetHeaderEndLine(codeModule);
            if (headerEnd >= this.h_)
            {
                return;
            }

            // Comment statements carry empty code and are skipped by the length check.
            foreach (Statement statement in ReadStatements(codeModule, headerEnd + 1, this.h_ - 1))
            {
                string code = statement.Code.Trim();
                if (code.Length == 0)
                {
                    continue;
                }

                // In a Type, every non-empty statement is read as a field declaration that has no
                // leading keyword.
                if (this.kind == CodeElementKind.Type)
                {
                    AddDeclarators(children, statement, code, MemberFlags.None, true, false);
                }
                else
                {
                    // In a procedure, only statements starting with Dim, Const or Static declare
                    // names; executable statements are ignored. The keyword is cut off before the
                    // declarators are parsed, so "Static n As Long, s As String" gives two locals
                    // flagged Static.
                    string keyword = FirstWord(code);
                    if (String.Equals(keyword, "Dim", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase))
                    {
                        AddDeclarators(children, statement, code.Substring(keyword.Length), MemberFlags.None, false,
                            String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase));
                    }
                    else if (String.Equals(keyword, "Static", StringComparison.OrdinalIgnoreCase))
                    {
                        AddDeclarators(children, statement, code.Substring(keyword.Length), MemberFlags.Static, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the parameters of the declaration of a procedure, Declare statement or Event.
        /// </summary>
        internal void AddParameters(List<CodeElementInfo> children, CodeModule codeModule)
        {
            if (!HasParameters(this.kind))
            {
                return;
            }

            // The header runs from j_ to the last of its continuation lines. ReadStatements joins
            // it into one code string with comments removed.
            int headerEnd = GetHeaderEndLine(codeModule);
            List<Statement> statements = ReadStatements(codeModule, this.j_, headerEnd);
            if (statements.Count == 0)
            {
                return;
            }

            // Only the first statement is used, because the header is one logical line. Its
            // parenthesised list is split at top-level commas, so "a() As Long, Optional b As
            // Variant = Array(1, 2)" gives two parameters.
            Statement header = statements[0];
            foreach (string parameter in TextQueries.SplitParameters(TextQueries.GetParameterList(header.Code)))
            {
                string parameterText = parameter.Trim();
                if (parameterText.Length == 0)
                {
                    continue;
                }

                string parameterName, parameterLowerName;
                MemberFlags parameterAccess;
                // Modifiers such as Optional, ByVal, ByRef and ParamArray are dropped first, so
                // the name is the first remaining word. An entry with no readable name is skipped.
                ParseDeclaration(StripParameterKeywords(parameterText), out parameterName, out parameterLowerName, out parameterAccess);
                if (String.IsNullOrEmpty(parameterName))
                {
                    continue;
                }

                int line, column;
                // Positions come from the physical lines, so a parameter on a continuation line
                // gets that line. The name column adds the whole-word offset of the name inside
                // the parameter text: "ByVal count As Long" at column 20 puts the name at column
                // 26.
                header.Locate(parameterText, out line, out column);
                int nameColumn = column + Math.Max(0, IndexOfWord(parameterText, parameterName));
                children.Add(new QualifiedNameItem(this.d_, this.e_, this.container, parameterName, parameterText, this,
                    line, nameColumn, line, nameColumn + parameterName.Length, line, column, line, column + parameterText.Length,
                    parameterName, this.name, parameterLowerName, MemberFlags.None, 0));
            }
        }

        /// <summary>
        /// Reads the name, its lower-case form and the access keyword from a declaration text
        /// ("Private Sub Name(...)", "Public Name As Long", "Name = 1").
        /// </summary>
        internal static void ParseDeclaration(string text, out string name, out string lower, out MemberFlags scope)
        {
            // All outputs start empty, so callers test the name for null to detect text that
            // declares nothing.
            name = null;
            lower = null;
            scope = MemberFlags.None;
            if (String.IsNullOrEmpty(text))
            {
                return;
            }

            string rest = text.Trim();
            string word = FirstWord(rest);
            // "Global" and "Public" both map to Public. The keyword and the blanks after it are
            // removed before the next word is read.
            if (TextQueries.IsAccessKeyword(word))
            {
                if (String.Equals(word, "Private", StringComparison.OrdinalIgnoreCase))
                {
                    scope = MemberFlags.Private;
                }
                else if (String.Equals(word, "Friend", StringComparison.OrdinalIgnoreCase))
                {
                    scope = MemberFlags.Friend;
                }
                else
                {
                    scope = MemberFlags.Public;
                }
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }

            // Skips any run of declaration and modifier keywords in any order. "Private Property
            // Get Value() As Long" leaves "Value() As Long", and "Const Max = 5" leaves "Max = 5".
            while (word.Length > 0 && IsDeclarationKeyword(word))
            {
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }

            // A bracketed name such as "[My Name]" is taken from between the brackets, spaces
            // kept. Without a closing bracket, no name is found.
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
                // Otherwise the name is the leading run of letters, digits and underscores, and it
                // is rejected when it starts with a digit, so "1x" and "= 5" both yield null.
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
        /// Reads the logical statements (lines joined at " _") between two lines, without their comments. A comment line
        /// is a statement of its own, with the lines it continues.
        /// </summary>
        internal static List<Statement> ReadStatements(CodeModule codeModule, int firstLine, int lastLine)
        {
            List<Statement> statements = new List<Statement>();
            Statement current = null;
            bool comment = false;
            // A new statement starts whenever the previous one has ended. Whether it is a comment
            // is decided by its first physical line only, and a first line below 1 is raised to 1.
            for (int line = Math.Max(1, firstLine); line <= lastLine; line++)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty;
                if (current == null)
                {
                    current = new Statement(line);
                    comment = TextQueries.IsCommentLine(HostFeature.Vba, lineText, true);
                }

                // For code, GetCodePart cuts at the first apostrophe outside quotes. A doubled
                // quote flips the in-string state twice, so in 's = "a""b" ' note' the apostrophe
                // counts as outside the string and the code is 's = "a""b" '.
                string code = comment ? String.Empty : TextQueries.GetCodePart(HostFeature.Vba, lineText);
                string trimmed = (comment ? lineText : code).TrimEnd();
                // A comment line ending in " _" also counts as continued, so the next physical
                // line joins the comment statement.
                bool continued = TextQueries.IsLineContinuation(null, HostFeature.Vba, trimmed, null);
                if (continued && !comment)
                {
                    // Drops the trailing underscore and the blanks before it, so "Sub Go(a, _"
                    // contributes "Sub Go(a,".
                    code = trimmed.Substring(0, trimmed.Length - 1).TrimEnd();
                }
                current.Add(lineText, code);
                if (!continued)
                {
                    statements.Add(current);
                    current = null;
                }
            }
            // A range that ends on a continued line still yields its unfinished statement.
            if (current != null)
            {
                statements.Add(current);
            }
            return statements;
        }

        internal static string FirstWord(string text)
        {
            // Returns the leading run of identifier characters without trimming. Text starting
            // with a blank, bracket or symbol gives an empty string, which ends the keyword loops
            // of its callers.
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

            // Walks the leading words. Declare sets a flag, access keywords, Static and PtrSafe
            // are skipped, and the first Sub, Function, Event or Property decides the kind.
            // "Public Declare PtrSafe Function F Lib ..." gives DeclareFunction, while any other
            // first word, as in "Dim x" or "x = 1", stops with None.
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
                    // Property must be followed by Get, Let or Set; "Property" followed by
                    // anything else gives None.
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

        private static bool IsProcedure(CodeElementInfo element)
        {
            // Null-safe. Only Method and Property count, so locals are inferred only under those
            // kinds.
            return element != null && (element.Kind == CodeElementKind.Method || element.Kind == CodeElementKind.Property);
        }

        private static bool HasParameters(CodeElementKind elementKind)
        {
            return elementKind == CodeElementKind.Method || elementKind == CodeElementKind.Property ||
                   elementKind == CodeElementKind.DeclareStatement || elementKind == CodeElementKind.Event;
        }

        private static bool IsLocal(CodeElementKind elementKind)
        {
            // These are the kinds whose Access is not read from the declaration and defaults to
            // None.
            return elementKind == CodeElementKind.LocalVariable || elementKind == CodeElementKind.LocalConstant ||
                   elementKind == CodeElementKind.Parameter;
        }

        private static bool IsDeclarationKeyword(string word)
        {
            // Compares in lower case, so the match ignores case. The list mixes statement, block
            // and parameter keywords, so one check serves both ParseDeclaration and
            // StripParameterKeywords.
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
            // Char.IsLetterOrDigit accepts any Unicode letter or digit, not only ASCII ones.
            return Char.IsLetterOrDigit(c) || c == '_';
        }

        private static string NormalizeSpaces(string text)
        {
            return String.Join(" ", text.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string StripParameterKeywords(string parameter)
        {
            // Removes leading keywords, so "Optional ByVal n As Long = 0" becomes "n As Long = 0".
            // Because it uses the full keyword list, a leading Dim or Const would be removed as
            // well.
            string rest = parameter.Trim();
            string word = FirstWord(rest);
            while (word.Length > 0 && IsDeclarationKeyword(word))
            {
                rest = rest.Substring(word.Length).TrimStart();
                word = FirstWord(rest);
            }
            return rest;
        }

        /// <summary>
        /// Finds a whole word in a text (-1 when it is not there).
        /// </summary>
        private static int IndexOfWord(string text, string word)
        {
            // The lookarounds require non-word neighbours, so "n" is found at index 6 in "ByVal n
            // As Long" but not inside "Long". The word is escaped and matched without case, and
            // callers clamp a -1 result to an offset of 0.
            Match match = Regex.Match(text, @"(?<![\w])" + Regex.Escape(word) + @"(?![\w])", RegexOptions.IgnoreCase);
            return match.Success ? match.Index : -1;
        }

        /// <summary>
        /// Adds one element per declarator of a Dim, Static or Const statement of a procedure, or of a field statement of a
        /// Type ("a As Long, b As String").
        /// </summary>
        private void AddDeclarators(List<CodeElementInfo> children, Statement statement, string declarators, MemberFlags lifetime,
            bool isField, bool constant)
        {
            // The text is first split at colons outside strings, but a colon followed by "=" (a
            // named argument) is kept. Only the first part holds this statement's declarators; the
            // loop at the end handles the rest.
            List<string> parts = TextQueries.SplitStatements(declarators);
            // Declarators are split at commas outside parentheses and quotes, so "a As Long, b(1,
            // 2) As String" gives two elements, not three.
            foreach (string declarator in TextQueries.SplitParameters(parts.Count > 0 ? parts[0] : declarators))
            {
                string text = declarator.Trim();
                string memberName, memberLowerName;
                MemberFlags memberAccess;
                ParseDeclaration(text, out memberName, out memberLowerName, out memberAccess);
                // A piece without a readable name, such as an empty piece after a trailing comma,
                // adds nothing.
                if (String.IsNullOrEmpty(memberName))
                {
                    continue;
                }

                int line, column;
                // Locate gives the physical line and 1-based column of the declarator. The name
                // column is the name's whole-word offset within the declarator, added to that
                // column.
                statement.Locate(text, out line, out column);
                int endColumn = column + text.Length;
                int nameColumn = column + Math.Max(0, IndexOfWord(text, memberName));
                int indentation = statement.Indentation;
                if (isField)
                {
                    // Type fields are recorded as public, with the statement's indentation and the
                    // UDT flag set.
                    children.Add(new ValueHostItem(this.d_, this.e_, this.container, memberName, this, text, line, nameColumn, line,
                        nameColumn + memberName.Length, line, column, line, endColumn, memberLowerName, MemberFlags.Public, indentation, true));
                }
                else if (constant)
                {
                    // A constant's value is the text after its first "=", so "Max As Long = 5"
                    // gives "5"; a constant without "=" gets an empty value. Its start is the
                    // statement's first line, at the first non-blank column (indentation + 1).
                    int equals = text.IndexOf('=');
                    string value = equals >= 0 ? text.Substring(equals + 1).Trim() : String.Empty;
                    children.Add(new NamedHostItem(this.d_, this.e_, this.container, memberName, statement.Code.Trim(), this, line, nameColumn,
                        line, nameColumn + memberName.Length, statement.StartLine, indentation + 1, line, endColumn, MemberFlags.None, value));
                }
                else
                {
                    // Like a constant, a local variable uses the statement's full code as its
                    // display text, so all the names of one Dim share that text. It also carries
                    // the lifetime, Static or None.
                    children.Add(new CodeLineItem(this.d_, this.e_, this.container, memberName, statement.Code.Trim(), this, line, nameColumn,
                        line, nameColumn + memberName.Length, statement.StartLine, indentation + 1, line, endColumn, lifetime,
                        memberLowerName, MemberFlags.None, indentation, false));
                }
            }

            // the statements that follow a colon on the same line
            for (int index = 1; index < parts.Count; index++)
            {
                // Each later part is read only when it starts with Dim, Static or Const. "Dim a As
                // Long: Const b = 2" adds a variable and a constant, while "Dim a: a = 1" adds
                // only a.
                string part = parts[index].Trim();
                string keyword = FirstWord(part);
                bool isStatic = String.Equals(keyword, "Static", StringComparison.OrdinalIgnoreCase);
                bool isConstant = String.Equals(keyword, "Const", StringComparison.OrdinalIgnoreCase);
                if (isStatic || isConstant || String.Equals(keyword, "Dim", StringComparison.OrdinalIgnoreCase))
                {
                    AddDeclarators(children, statement, part.Substring(keyword.Length), isStatic ? MemberFlags.Static : MemberFlags.None,
                        false, isConstant);
                }
            }
        }

        private void GetPosition(PointKind kind, PointFlags flags, out int line, out int column)
        {
            if (kind == PointKind.Start)
            {
                line = this.j_;
                column = this.startColumn;
                // Inclusive moves the start to column 1. For an element on its own line, it also
                // moves the start up to the first comment line above; a parameter keeps its own
                // line but still gets column 1.
                if ((flags & PointFlags.Inclusive) != 0)
                {
                    column = 1;
                    ComHandle<CodeModule> module = HasOwnLine() ? GetCodeModule() : null;
                    if (module != null)
                    {
                        try
                        {
                            line = GetCommentStartLine(module.Target);
                        }
                        finally
                        {
                            module.Release();
                        }
                    }
                }
            }
            else
            {
                line = this.h_;
                column = this.endColumn;
                if ((flags & PointFlags.Header) != 0)
                {
                    ComHandle<CodeModule> module = GetCodeModule();
                    if (module != null)
                    {
                        CodeModule codeModule = module.Target;
                        try
                        {
                            int headerLine = GetHeaderEndLine(codeModule);
                            // Trailing comments and blanks are excluded, so the column points just
                            // past the last code character.
                            string code = TextQueries.GetCodePart(HostFeature.Vba, ((_CodeModule)codeModule).get_Lines(headerLine, 1) ?? String.Empty);
                            int headerColumn = code.TrimEnd().Length + 1;
                            if (headerLine < line || (headerLine == line && headerColumn < column))
                            {
                                line = headerLine;
                                column = headerColumn;
                            }
                        }
                        finally
                        {
                            module.Release();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the last line of the declaration statement: the first line that does not end with a line continuation.
        /// </summary>
        private int GetHeaderEndLine(CodeModule codeModule)
        {
            int line = this.j_;
            int count = ((_CodeModule)codeModule).CountOfLines;
            while (line < count && line < this.h_)
            {
                string code = TextQueries.GetCodePart(HostFeature.Vba, ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty);
                if (!TextQueries.IsLineContinuation(null, HostFeature.Vba, code, null))
                {
                    break;
                }
                line++;
            }
            return line;
        }

        /// <summary>
        /// Gets the first line of the comment lines right above the element (its own line when there are none).
        /// </summary>
        private int GetCommentStartLine(CodeModule codeModule)
        {
            // Walks upward from the line above j_ while each line is a comment or the physical
            // continuation of a comment ending in " _"; a blank or code line stops the walk.
            // Without comments, the element's own line is returned.
            int firstLine = this.j_;
            for (int line = this.j_ - 1; line >= 1; line--)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1);
                if (TextQueries.IsCommentLine(HostFeature.Vba, lineText, true) || IsContinuedComment(codeModule, line - 1))
                {
                    firstLine = line;
                }
                else
                {
                    break;
                }
            }
            return firstLine;
        }

        /// <summary>
        /// Indicates whether a line is a comment line that goes on to the next line (a comment that ends with " _").
        /// </summary>
        private static bool IsContinuedComment(CodeModule codeModule, int line)
        {
            // True when the line ends with " _" and the logical line it belongs to begins with a
            // comment; a line below 1 gives false. For Vba, IsLineContinuation accepts a comment
            // line ending in " _", which lets a comment span several lines.
            bool continued = false;
            if (line >= 1)
            {
                string lineText = ((_CodeModule)codeModule).get_Lines(line, 1) ?? String.Empty;
                if (TextQueries.IsLineContinuation(null, HostFeature.Vba, lineText, null))
                {
                    int start = line;
                    // Steps back over preceding lines that also end with " _" to reach the first
                    // physical line of the logical line; whether that line is a comment decides
                    // the result.
                    while (start > 1)
                    {
                        string previous = ((_CodeModule)codeModule).get_Lines(start - 1, 1) ?? String.Empty;
                        if (!TextQueries.IsLineContinuation(null, HostFeature.Vba, previous, null))
                        {
                            break;
                        }
                        start--;
                    }
                    continued = TextQueries.IsCommentLine(HostFeature.Vba, ((_CodeModule)codeModule).get_Lines(start, 1), true);
                }
            }
            return continued;
        }

        /// <summary>
        /// Indicates whether the element starts a line of its own (a parameter shares the line of its procedure).
        /// </summary>
        private bool HasOwnLine()
        {
            VbCodeModuleItem parentItem = this.parent as VbCodeModuleItem;
            // False only for a parameter that starts on its parent's first line. This keeps
            // Comment and an Inclusive start from reporting the procedure's comment block for that
            // parameter.
            return parentItem == null || parentItem.j_ != this.j_ || this.kind != CodeElementKind.Parameter;
        }

        private bool HasPropertyProcedure(params FunctionKind[] accessors)
        {
            bool found = false;
            // Scans every logical statement of the module for a property procedure of one of the
            // given kinds whose name equals this element's name, ignoring case. Without a module
            // the result is false.
            ComHandle<CodeModule> module = GetCodeModule();
            if (module != null)
            {
                CodeModule codeModule = module.Target;
                try
                {
                    int count = ((_CodeModule)codeModule).CountOfLines;
                    foreach (Statement statement in ReadStatements(codeModule, 1, count))
                    {
                        if (Array.IndexOf(accessors, ParseFunctionKind(statement.Code)) >= 0)
                        {
                            string declaredName, lowerName;
                            MemberFlags access;
                            ParseDeclaration(statement.Code, out declaredName, out lowerName, out access);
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
            /// <summary>
            /// The joined code of all the physical lines, with comments and continuation marks
            /// removed.
            /// </summary>
            private readonly StringBuilder code = new StringBuilder();
            /// <summary>
            /// The physical lines as read, used for the indentation and for locating text.
            /// </summary>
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

            /// <summary>
            /// The leading whitespace of the first physical line, counting a tab as one character.
            /// </summary>
            internal int Indentation => this.FirstLine.Length - this.FirstLine.TrimStart().Length;

            internal void Add(string lineText, string lineCode)
            {
                // Every physical line is kept, but code is appended only when it is not empty, so
                // comment lines add nothing. The first line's code is kept untrimmed, and later
                // pieces are trimmed and joined by one space: "    Sub Go(a," followed by "b)"
                // gives "    Sub Go(a, b)".
                this.lines.Add(lineText);
                if (lineCode.Length > 0)
                {
                    if (this.code.Length > 0)
                    {
                        this.code.Append(' ');
                    }
                    this.code.Append(this.lines.Count > 1 ? lineCode.Trim() : lineCode);
                }
            }

            /// <summary>
            /// Finds the line and the 1-based column of a text of this statement.
            /// </summary>
            internal void Locate(string text, out int line, out int column)
            {
                // Defaults to the first line, column 1, when the text is not found.
                line = this.StartLine;
                column = 1;
                string probe = text.Trim();
                string firstWord = FirstWord(probe);
                // The whole text, preceded by a non-word character, is tried first, and is used
                // only when it is longer than its first word. Otherwise, or when the text spans a
                // continuation and so appears on no single line, the first word matched as a whole
                // word gives the line. Both patterns are case-sensitive, and the first physical
                // line with a match wins.
                Regex wordPattern = firstWord.Length > 0 ? new Regex(@"\b" + Regex.Escape(firstWord) + @"\b") : null;
                Regex probePattern = new Regex(@"(?<!\w)" + Regex.Escape(probe));
                for (int index = 0; index < this.lines.Count; index++)
                {
                    Match whole = probePattern.Match(this.lines[index]);
                    int position = probe.Length > firstWord.Length && whole.Success ? whole.Index : -1;
                    if (position < 0 && wordPattern != null)
                    {
                        Match match = wordPattern.Match(this.lines[index]);
                        position = match.Success ? match.Index : -1;
                    }
                    // Columns are 1-based: a match at index 4 of "    b As String)" gives column
                    // 5.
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
