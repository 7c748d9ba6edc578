/*
 * Wraps one IDE code model element, or a set of saved names and text positions, behind a single
 * adapter that the rest of the program asks for names, kinds, spans, text, modifiers, parents,
 * children and type relations. There are two modes. When the element field is set, members read
 * the live EnvDTE code model and cache what they compute: kind, access, name, qualified name,
 * declaration text, parent, parameters and base symbols. When the field is null, the values handed
 * to the stored-position constructor are returned instead. Positions come from GetSpan, which
 * either rebuilds edit points from saved lines and columns or asks the code model for a part and
 * then adjusts the point for the language. Modifier tests run on the declaration text through
 * Modifiers and HasModifier, with per-language keywords from KnownMarkers. Most code model
 * failures are swallowed unless FileUtilities.IsFatalException flags them, so queries usually
 * return a default value instead of throwing.
 */
namespace CalsaFen.Adapters
{
    using EnvDTE;
    using CalsaFen.ObjectModel;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Reflection;
    using ReferenceSet = CalsaFen.ObjectModel.SymbolScope;
    using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
    using ParameterKind = CalsaFen.HostExtensibility.Abstractions.ParameterKind;
    using LineReadOption = CalsaFen.HostExtensibility.Abstractions.ResultFormat;

    /// <summary>Adapts a code model element of the IDE.</summary>
    [DebuggerDisplay("FullName = {FullName}")]
    internal partial class CodeElementAdapter : CodeElement2
    {
        /// <summary>
        /// Raw code model element kind that DetermineKind compares as an int against element.Kind
        /// and maps to CodeElementKind.Unsupported; every kind not listed in that switch maps to
        /// None instead.
        /// </summary>
        private const int UnsupportedElementKind = 41;
        /// <summary>
        /// Function kind values that GetFunctionKind tests bitwise after the standard vsCMFunction
        /// flags, and that QualifyMemberName and GetImageKind match to recognise the three event
        /// accessor functions. The three values share no bits, so at most one of these tests can
        /// match a given value on its own.
        /// </summary>
        private const int FunctionKindAddHandler = 131072;
        private const int FunctionKindRemoveHandler = 262144;
        private const int FunctionKindRaiseEvent = 524288;

        /// <summary>
        /// Host services: symbol scopes, wrapping of code model collections into adapters, image
        /// indexes, keyword lookup, messages, exception reporting and the framework version that
        /// several span and name rules switch on.
        /// </summary>
        private PackageHost host;
        /// <summary>
        /// Element kind. The live constructor sets it once through DetermineKind and the stored
        /// constructor takes it from its argument; ElementKind returns it unchanged and almost
        /// every member switches on it.
        /// </summary>
        private CodeElementKind kind;
        /// <summary>
        /// Cached access level. Unknown means not read yet, so AccessLevel asks the code model on
        /// its next use and stores the mapped value here.
        /// </summary>
        private AccessKind accessLevel;
        /// <summary>
        /// Cached source language. Unknown makes Language ask the element's language GUID; the
        /// private constructor copies it from the document when one is given.
        /// </summary>
        private AssemblyOrigin language;
        /// <summary>
        /// Parameter adapters, loaded by Parameters on first use for a live element; stored
        /// elements keep the null set by the constructors.
        /// </summary>
        private List<CodeElement2> parameters;
        /// <summary>
        /// Base type symbols. Null means not resolved yet; GetBaseRefs fills the list once and
        /// returns the same list on every later call, whatever scope is passed then.
        /// </summary>
        private List<SymbolRef> baseRefs;
        /// <summary>
        /// Generic parameter adapters, parsed from the element name by NestedMembers on first use
        /// for a live element.
        /// </summary>
        private List<CodeElement2> nestedMembers;
        /// <summary>
        /// Cached element name. Stored elements return it as given; live elements compute it with
        /// ComputeName when it is empty and then keep the result.
        /// </summary>
        private string name;
        /// <summary>
        /// Parent adapter. Stored elements return it as given; live elements build it lazily in
        /// ParentElement, which also clears it again when the parent is the project's root
        /// namespace.
        /// </summary>
        private CodeElement2 parent;
        /// <summary>
        /// Symbols cached per relation by ResolveRelatedSymbol and read back by GetCachedSymbol; a
        /// null entry means the relation has not been resolved or resolved to nothing.
        /// </summary>
        private SymbolRef referenceSymbol;
        private SymbolRef definitionSymbol;
        /// <summary>
        /// Type names returned by GetTypeName and GetRawTypeName only when there is no live
        /// element; live elements read the type reference each time.
        /// </summary>
        private string typeName;
        private string rawTypeName;
        /// <summary>
        /// Array rank and flag for stored elements; the constructor forces the flag to Array
        /// whenever the rank is positive.
        /// </summary>
        private int arrayRank;
        private ArrayFlag arrayKind;
        /// <summary>
        /// Image kind cache. Unknown makes ImageKindCode derive a value from the element kind on
        /// each call until a mapped kind sets it.
        /// </summary>
        private ImageKind imageKind;
        /// <summary>
        /// Declaration text cache with cleaned attributes; live elements fill it from
        /// CodeSnippets.GetItemComment on the first DeclaredNamespace call that finds it empty.
        /// </summary>
        private string declaration;
        /// <summary>
        /// Declaration text cache with raw attributes, filled the same way by SecondaryDeclaration;
        /// the private constructor starts it equal to the declaration argument.
        /// </summary>
        private string secondaryDeclaration;
        /// <summary>
        /// Hierarchy node of the containing document. It supplies the text accessor that stored
        /// spans are built on, the document model with root namespace and code items, and the
        /// language.
        /// </summary>
        private IHierarchyNode document;
        /// <summary>
        /// Flags used only when element is null. Live elements compute the same facts from the code
        /// model or from modifiers in the declaration text instead of reading these fields.
        /// </summary>
        private bool isShared;
        private bool isOverloaded;
        private bool isAbstract;
        private bool implementsMember;
        private bool hasOverride;
        private bool canOverride;
        private bool isNotOverridable;
        private bool hasInheritanceKeyword;
        /// <summary>
        /// Live code model element. Null marks stored mode, and nearly every member branches on
        /// this test first.
        /// </summary>
        private CodeElement element;
        /// <summary>
        /// Modifier text set by ApplyParameterModifiers on parameter adapters and exposed through
        /// OverrideName.
        /// </summary>
        private string overrideName;
        /// <summary>
        /// Cached qualified name; QualifiedName recomputes it while it is empty.
        /// </summary>
        private string qualifiedName;
        /// <summary>
        /// Saved whole-element span (line and column of start and end), used only by GetStoredStart
        /// and GetStoredEnd in stored mode.
        /// </summary>
        private int wholeStartLine;
        private int wholeStartColumn;
        private int wholeEndLine;
        private int wholeEndColumn;
        /// <summary>
        /// Saved declaration span, used by stored-mode GetSpan for Declaration requests and by
        /// FindNameSpan to bound the search for the name.
        /// </summary>
        private int declarationStartLine;
        private int declarationStartColumn;
        private int declarationEndLine;
        private int declarationEndColumn;

        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="CodeElementAdapter"/> class.</summary>
        private CodeElementAdapter(PackageHost host, string name, CodeElementKind kind,
            AccessKind accessLevel, CodeElement2 parent, SymbolRef referenceSymbol,
            SymbolRef definitionSymbol, string typeName, string rawTypeName,
            ArrayFlag arrayKind, int arrayRank,
            ImageKind imageKind, string declaration, IHierarchyNode document,
            bool isShared, bool isOverloaded, bool isAbstract, bool implementsMember, bool hasOverride,
            bool canOverride, bool isNotOverridable, bool hasInheritanceKeyword, List<SymbolRef> baseRefs)
        {
            // The cached fields are first reset to their not-yet-known values and then overwritten
            // by the arguments, so every field ends up either given or in the state the lazy
            // getters expect.
            this.kind = CodeElementKind.None;
            this.accessLevel = AccessKind.Unknown;
            this.language = AssemblyOrigin.Unknown;
            this.parameters = null;
            this.baseRefs = null;
            this.nestedMembers = null;
            this.host = host;
            this.name = name;
            this.kind = kind;
            this.accessLevel = accessLevel;
            this.parent = parent;
            this.referenceSymbol = referenceSymbol;
            this.definitionSymbol = definitionSymbol;
            this.typeName = typeName;
            this.rawTypeName = rawTypeName;
            this.arrayRank = arrayRank;
            // A positive rank always stores ArrayFlag.Array, whatever arrayKind says; rank 2
            // passed with ArrayFlag.None still stores Array, while rank 0 keeps the argument
            // unchanged.
            if (this.arrayRank > 0)
            {
                arrayKind = ArrayFlag.Array;
            }

            this.arrayKind = arrayKind;
            this.imageKind = imageKind;
            this.declaration = declaration;
            // Both declaration caches start from the same text, so in stored mode
            // SecondaryDeclaration and DeclaredNamespace return the same string.
            this.secondaryDeclaration = declaration;
            this.document = document;
            this.isShared = isShared;
            this.isOverloaded = isOverloaded;
            this.isAbstract = isAbstract;
            this.implementsMember = implementsMember;
            this.hasOverride = hasOverride;
            this.canOverride = canOverride;
            this.isNotOverridable = isNotOverridable;
            this.hasInheritanceKeyword = hasInheritanceKeyword;
            this.baseRefs = baseRefs;
            // Language comes from the document when one is given. Without a document it stays
            // Unknown, and Language then asks the element, which a stored adapter does not have,
            // so the language stays Unknown.
            if (document != null)
            {
                this.language = document.Language;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="CodeElementAdapter"/> class from stored positions.</summary>
        internal CodeElementAdapter(PackageHost host, string name, CodeElementKind kind, ElementImage image,
            AccessKind accessLevel, CodeElement2 parent,
            int wholeStartLine, int wholeStartColumn, int wholeEndLine, int wholeEndColumn, string declaration,
            int declarationStartLine, int declarationStartColumn, int declarationEndLine, int declarationEndColumn,
            SymbolRef referenceSymbol, SymbolRef definitionSymbol, string typeName, string rawTypeName,
            ArrayFlag arrayKind, int arrayRank, ImageKind imageKind, bool isShared, IHierarchyNode document,
            List<SymbolRef> baseRefs)
            : this(host, name, kind, accessLevel, parent, referenceSymbol, definitionSymbol, typeName, rawTypeName,
                   arrayKind, arrayRank, imageKind, declaration, document, isShared,
                   false, false, false, false, false, false, false, baseRefs)
        {
            // Only the eight saved coordinates are kept here; GetStoredStart and GetStoredEnd turn
            // them into edit points on demand. The chained call passes false for the overload,
            // abstract, implements, override, can-override, not-overridable and inheritance flags,
            // so stored adapters built this way report all of those as false.
            this.wholeStartLine = wholeStartLine;
            this.wholeStartColumn = wholeStartColumn;
            this.wholeEndLine = wholeEndLine;
            this.wholeEndColumn = wholeEndColumn;
            this.declarationStartLine = declarationStartLine;
            this.declarationStartColumn = declarationStartColumn;
            this.declarationEndLine = declarationEndLine;
            this.declarationEndColumn = declarationEndColumn;
        }

        /// <summary>Initializes a new instance of the <see cref="CodeElementAdapter"/> class from a code model element.</summary>
        private CodeElementAdapter(PackageHost host, CodeElement element, IHierarchyNode document, CodeElementAdapter parent = null)
        {
            this.kind = CodeElementKind.None;
            this.accessLevel = AccessKind.Unknown;
            this.language = AssemblyOrigin.Unknown;
            this.parameters = null;
            this.baseRefs = null;
            this.nestedMembers = null;
            this.host = host;
            // No name, type or position is copied here: a live adapter reads everything from the
            // element on demand and caches it in the fields above.
            this.element = element;
            this.document = document;
            this.parent = parent;
            // The kind is decided last, after host, element, document and parent are set, because
            // DetermineKind can reach ParentElement and the declaration text for variables, and
            // those need the other fields.
            this.DetermineKind();
        }

        #endregion Constructor

        #region Public properties

        /// <summary>Gets a value indicating whether the field declaration holds the field modifier.</summary>
        public bool HasDeclarationModifier
        {
            get
            {
                bool returnValue = false;
                string modifier = null;

                // Only class and module fields are checked; every other kind gives false. The
                // keyword comes from KnownMarkers.GetWithEventsKeyword, and a language without one
                // gives an empty keyword and therefore false.
                switch (this.ElementKind)
                {
                    case CodeElementKind.ClassField:
                    case CodeElementKind.ModuleField:
                        modifier = KnownMarkers.GetWithEventsKeyword(this.Language);
                        if (!string.IsNullOrEmpty(modifier))
                        {
                            if (this.HasModifier(modifier))
                            {
                                returnValue = true;
                            }
                        }

                        break;
                }

                return returnValue;
            }
        }

        /// <summary>Gets a value indicating whether this instance can have a body.</summary>
        internal bool IsSupportedKind
        {
            get
            {
                bool returnValue = false;

                // Only Unsupported and None are rejected; every other kind counts as supported,
                // including parameters, attributes, imports and options, so span queries are
                // attempted for all of them.
                switch (this.ElementKind)
                {
                    case CodeElementKind.Unsupported:
                        returnValue = false;
                        break;
                    case CodeElementKind.None:
                        returnValue = false;
                        break;
                    default:
                        returnValue = true;
                        break;
                }

                return returnValue;
            }
        }

        /// <summary>Determines whether the specified line is inside this element.</summary>
        public bool IsInLineRange(int line)
        {
            bool returnValue = false;
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            returnValue = false;
            if (this.IsSupportedKind)
            {
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                if (startPoint != null)
                {
                    if (startPoint.Line <= line)
                    {
                        // The end is only looked up once the start passes the test, so a line
                        // above the element costs a single span lookup.
                        endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
                        if (endPoint != null)
                        {
                            if (line <= endPoint.Line)
                            {
                                returnValue = true;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>Determines whether this instance is a method, property or event.</summary>
        public bool IsInvokable()
        {
            CodeElementKind elementKind;
            bool returnValue = false;

            // Methods, properties and events count as invokable; every other kind, and any
            // non-fatal exception, gives false.
            try
            {
                elementKind = this.ElementKind;

                switch (elementKind)
                {
                    case CodeElementKind.Method:
                        returnValue = true;
                        break;
                    case CodeElementKind.Property:
                        returnValue = true;
                        break;
                    case CodeElementKind.Event:
                        returnValue = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return returnValue;
        }

        /// <summary>Gets the image kind of the element.</summary>
        public ImageKind ImageKindCode
        {
            get
            {
                // Computed once: while the cache is Unknown the kind is mapped, with classes and
                // modules both shown as ImageKind.Class. Kinds outside the five listed leave the
                // cache Unknown, so the switch runs again on every call for them.
                if (this.imageKind == ImageKind.Unknown)
                {
                    try
                    {
                        CodeElementKind elementKind = this.ElementKind;

                        switch (elementKind)
                        {
                            case CodeElementKind.Class:
                            case CodeElementKind.Module:
                                this.imageKind = ImageKind.Class;
                                break;
                            case CodeElementKind.Enum:
                                this.imageKind = ImageKind.Enum;
                                break;
                            case CodeElementKind.Struct:
                                this.imageKind = ImageKind.Struct;
                                break;
                            case CodeElementKind.Interface:
                                this.imageKind = ImageKind.Interface;
                                break;
                            case CodeElementKind.Delegate:
                                this.imageKind = ImageKind.Delegate;
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return this.imageKind;
            }
        }

        /// <summary>Gets the language.</summary>
        public AssemblyOrigin Language
        {
            get
            {
                // The language is looked up only while it is Unknown; a lookup that still returns
                // Unknown is repeated on the next call.
                if (this.language == AssemblyOrigin.Unknown)
                {
                    this.language = this.GetLanguageFromElement();
                }

                return this.language;
            }
        }

        /// <summary>Gets the display name of the type.</summary>
        public string TypeDisplayName
        {
            get
            {
                string result = "";
                CodeElementKind elementKind = this.ElementKind;

                // Type kinds show their own qualified name. Members and all other kinds show the
                // plain name of their declared type instead of their own name, which is empty for
                // void methods and for kinds without a type reference.
                switch (elementKind)
                {
                    case CodeElementKind.Class:
                    case CodeElementKind.Enum:
                    case CodeElementKind.Struct:
                    case CodeElementKind.Interface:
                    case CodeElementKind.Module:
                        result = this.QualifiedName;
                        break;
                    default:
                        result = this.GetTypeName(TypeNameMode.Plain);
                        break;
                }

                return result;
            }
        }

        /// <summary>Gets the formatted declaration.</summary>
        public string FormattedDeclaration
        {
            get
            {
                string result = "";
                ElementImage image;
                CodeElementKind elementKind = this.ElementKind;

                // Only methods pass their image (sub, function, constructor, accessor and so on),
                // so the host can choose a keyword per method flavour; every other kind passes
                // ElementImage.None and is looked up by kind and language alone.
                switch (elementKind)
                {
                    case CodeElementKind.Method:
                        image = this.GetImageKind();
                        break;
                    default:
                        image = ElementImage.None;
                        break;
                }

                result = this.host.GetDeclarationKeyword(elementKind, this.Language, image);
                return result;
            }
        }

        /// <summary>Gets the full name.</summary>
        public string QualifiedName
        {
            get
            {
                // The cache is filled only by a non-empty result; an element whose qualified name
                // computes to empty recomputes it on every access.
                if (string.IsNullOrEmpty(this.qualifiedName))
                {
                    this.qualifiedName = this.ComputeQualifiedName();
                }

                return this.qualifiedName;
            }
        }

        /// <summary>Determines whether the given point lies within the element.</summary>
        public bool IsWithinSpan(EditSpan activeElement, SearchMode startMode, SearchMode endMode)
        {
            bool returnValue = false;
            EditSpan myStart = null;
            EditSpan myEnd = null;

            returnValue = false;
            // A null point, an unsupported kind or a missing start or end gives false. Otherwise
            // the point is rejected only when it is after the element's end or the element's start
            // is after it, so a point lying exactly on either boundary counts as inside.
            if (activeElement != null)
            {
                if (this.IsSupportedKind)
                {
                    myStart = this.GetSpan(RangeEnd.Start, startMode);
                    myEnd = this.GetSpan(RangeEnd.End, endMode);
                    if (myStart != null && myEnd != null)
                    {
                        if (activeElement.IsAfter(myEnd))
                        {
                            returnValue = false;
                        }
                        else if (myStart.IsAfter(activeElement))
                        {
                            returnValue = false;
                        }
                        else
                        {
                            returnValue = true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>Gets the cached symbol for the relation.</summary>
        private SymbolRef GetCachedSymbol(RelationKind typeRelation)
        {
            SymbolRef result = null;

            // Returns the symbol stored under that relation by ResolveRelatedSymbol or by the
            // constructor; any relation other than Definition or Reference gives null.
            switch (typeRelation)
            {
                case RelationKind.Definition:
                    if (this.definitionSymbol != null)
                    {
                        result = this.definitionSymbol;
                    }

                    break;
                case RelationKind.Reference:
                    if (this.referenceSymbol != null)
                    {
                        result = this.referenceSymbol;
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets the whole text of the element.</summary>
        public string DeclarationDiff
        {
            get
            {
                string result = "";
                EditSpan startPoint = null;
                EditSpan endPoint = null;

                // Text from the start of the whole element, which for live elements may be moved
                // up over comments and attributes, to its end; with either point missing the
                // result is an empty string.
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Whole);
                endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
                if (startPoint != null && endPoint != null)
                {
                    result = startPoint.GetTextTo(endPoint);
                }

                return result;
            }
        }

        /// <summary>Gets the body text of the element.</summary>
        public string SignatureDiff
        {
            get
            {
                string result = "";
                EditSpan startPoint = null;
                EditSpan endPoint = null;
                string s = null;

                // Both ends of the body are needed; elements without a body (see EnsureBody and
                // CanResolvePart) give an empty string.
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Body);
                endPoint = this.GetSpan(RangeEnd.End, SearchMode.Body);
                if (startPoint != null && endPoint != null)
                {
                    // When the text between the start of the end point's line and the end point is
                    // blank, the end point is moved in place to the end of the previous line, so
                    // the result stops after the last line with content instead of including
                    // leading whitespace of the closing line.
                    s = endPoint.GetTextMovedBy(CursorMove.LineStart);
                    if (string.IsNullOrEmpty(s.Trim()))
                    {
                        endPoint.Move(CursorMove.PreviousLineEnd);
                    }

                    result = startPoint.GetTextTo(endPoint);
                }

                return result;
            }
        }

        /// <summary>Resolves a type symbol by name.</summary>
        private SymbolRef ResolveSymbol(string aliasOrName, RelationKind typeRelation,
                                        Dictionary<string, ReferenceSet> fullQualificationCache)
        {
            AssemblyFolder model = null;
            SymbolScope scope;
            IHierarchyNode currentDocument = null;
            CodeElement2 container = null;
            SymbolRef result = null;

            // Resolution needs the containing document and its document model; without either the
            // result is null.
            currentDocument = this.ContextRecord;

            if (currentDocument != null)
            {
                model = currentDocument.DocumentModel;

                if (model != null)
                {
                    // The host derives the project scope from the cache dictionary and the model.
                    // The enclosing class, struct or module is passed along so the scope can
                    // resolve names relative to it as well as the document.
                    scope = this.host.GetProjectSymbolScope(fullQualificationCache, model);
                    container = this.FindEnclosingType();
                    result = scope.FindSymbol(aliasOrName, typeRelation, this.ContextRecord, container);
                }
            }

            return result;
        }

        /// <summary>Gets the type name of properties and methods.</summary>
        public string GetTypeNameIfRef(TypeNameMode mode)
        {
            string result = "";
            CodeElementKind elementKind = this.ElementKind;

            // Only properties and methods report a type name here; every other kind, fields
            // included, gives an empty string.
            switch (elementKind)
            {
                case CodeElementKind.Property:
                case CodeElementKind.Method:
                    result = this.GetTypeName(mode);
                    break;
            }

            return result;
        }

        /// <summary>Gets the matching child elements.</summary>
        public List<CodeElement2> ResolveChildren(SourceLanguage mode,
                                                 Dictionary<string, ReferenceSet> fullQualificationCache,
                                                 RelationKind typeRelation)
        {
            SymbolScope scope = null;
            AssemblyFolder model = null;
            List<CodeElement2> result = null;
            IHierarchyNode currentDocument = null;

            currentDocument = this.ContextRecord;
            if (currentDocument != null)
            {
                model = currentDocument.DocumentModel;
                if (model != null)
                {
                    // A project scope is built only in Scoped mode; other modes pass a null scope.
                    // The match is run with empty filter text and no position. Without a document
                    // or document model the result is null rather than an empty list.
                    if (mode == SourceLanguage.Scoped)
                    {
                        scope = this.host.GetProjectSymbolScope(fullQualificationCache, model);
                    }

                    result = CodeSnippets.CollectMatches(this.host, this, mode, "", scope, typeRelation, null);
                }
            }

            return result;
        }

        /// <summary>Builds the default member symbol.</summary>
        public IDefaultMember BuildSymbolFor(ReferenceSet references)
        {
            IDefaultMember result = null;

            // Delegates to the static builder with this adapter as the source.
            result = BuildSymbol(this, references);
            return result;
        }

        /// <summary>Builds the default member symbol of the given element.</summary>
        private static IDefaultMember BuildSymbol(CodeElementAdapter source, ReferenceSet references)
        {
            IDefaultMember result = null;
            SymbolRef baseType = null;
            CodeElementAdapter container = null;
            List<CodeElement2> containerParameters = null;
            ElementBase baseElement;
            CodeElement2 baseCodeType;
            string containerName;
            int count = 0;

            if (source != null)
            {
                // The first choice is a child that is a default member or carries the language's
                // indexer name. Children are read with the Accessors filter and each one must be a
                // CodeElementAdapter.
                container = source.FindContainerType();
                if (container != null)
                {
                    containerName = container.Name;
                    containerParameters = container.Parameters;
                    if (containerParameters != null)
                    {
                        // The parameter count stays 0 when the chosen child has no parameter list.
                        count = containerParameters.Count;
                    }

                    // The symbol is resolved as the Definition relation of that child's type,
                    // using the ScopeCache of references, so references must not be null when such
                    // a child exists.
                    SymbolRef containerType = container.ResolveRelatedSymbol(references.ScopeCache, RelationKind.Definition);
                    result = new NamedValue(containerName, containerType, count);
                }
                else
                {
                    // Without such a child the first base type is followed. A compiled base
                    // supplies its own DefaultMember; a source base recurses through
                    // BuildSymbolFor, so the search climbs the inheritance chain until a type has
                    // such a member or has no base, in which case the result is null.
                    baseType = source.FirstRelation(references);
                    if (baseType != null)
                    {
                        baseElement = baseType.CompiledType;
                        if (baseElement != null)
                        {
                            result = baseElement.DefaultMember;
                        }
                        else
                        {
                            baseCodeType = baseType.SourceElement;
                            if (baseCodeType != null)
                            {
                                result = baseCodeType.BuildSymbolFor(references);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the first default member or property found in the children.</summary>
        public CodeElementAdapter FindContainerType()
        {
            CodeElementAdapter result = null;
            List<CodeElement2> children = null;

            // The first child in list order that is a default member or carries the indexer name
            // wins; each child is cast to CodeElementAdapter, and null entries are skipped.
            children = this.GetChildren(ChildFilter.Accessors);
            if (children != null)
            {
                foreach (CodeElementAdapter child in children)
                {
                    if (child != null)
                    {
                        if (child.IsDefaultMember || child.IsModuleMember)
                        {
                            result = child;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets or sets the override name.</summary>
        public string OverrideName
        {
            get
            {
                // Holds the modifier text that ApplyParameterModifiers extracted for a parameter;
                // only code inside the assembly can change it.
                return this.overrideName;
            }

            internal set
            {
                this.overrideName = value;
            }
        }

        /// <summary>Finds the first matching child element.</summary>
        public CodeElement2 FindFirstChild(SourceLanguage mode, string text, SymbolScope scope, RelationKind typeRelation, EditSpan position)
        {
            // Delegates to CodeSnippets.FindFirstMatch with this adapter as the container; the
            // text, scope, relation and position are passed through unchanged.
            return CodeSnippets.FindFirstMatch(this.host, this, mode, text, scope, typeRelation, position);
        }

        /// <summary>Resolves the related symbol of the element.</summary>
        public SymbolRef ResolveRelatedSymbol(Dictionary<string, ReferenceSet> fullQualificationCache, RelationKind typeRelation)
        {
            SymbolRef result = null;
            CodeElementKind elementKind;
            string elementTypeName = null;

            // A cached symbol is returned first. A null outcome is also stored, but it reads back
            // as 'nothing cached', so unresolved lookups are repeated on every call.
            result = this.GetCachedSymbol(typeRelation);
            if (result == null)
            {
                elementKind = this.ElementKind;
                switch (elementKind)
                {
                    case CodeElementKind.Namespace:
                    case CodeElementKind.Class:
                    case CodeElementKind.Enum:
                    case CodeElementKind.Struct:
                    case CodeElementKind.Interface:
                    case CodeElementKind.Module:
                        // Namespaces and types are their own definition and are wrapped directly
                        // in a new SymbolRef; for the Reference relation they are looked up by
                        // their qualified name instead.
                        switch (typeRelation)
                        {
                            case RelationKind.Definition:
                                result = new SymbolRef((CodeElement2)this);
                                break;
                            case RelationKind.Reference:
                                result = this.ResolveSymbol(this.QualifiedName, typeRelation, fullQualificationCache);
                                break;
                        }

                        break;
                    default:
                        // Members and other kinds resolve through their declared type name; a
                        // field whose type is Customer resolves Customer. An empty type name, as
                        // for a void method or a kind without a type reference, leaves the result
                        // null.
                        elementTypeName = this.GetTypeName(TypeNameMode.Plain);
                        if (!string.IsNullOrEmpty(elementTypeName))
                        {
                            result = this.ResolveSymbol(elementTypeName, typeRelation, fullQualificationCache);
                        }

                        break;
                }

                // The outcome, found or not, is stored under its relation for GetCachedSymbol.
                switch (typeRelation)
                {
                    case RelationKind.Definition:
                        this.definitionSymbol = result;
                        break;
                    case RelationKind.Reference:
                        this.referenceSymbol = result;
                        break;
                }
            }

            return result;
        }

        /// <summary>Gets the document that contains the element.</summary>
        public IHierarchyNode ContextRecord
        {
            get
            {
                return this.document;
            }
        }

        /// <summary>Gets the element kind.</summary>
        public CodeElementKind ElementKind
        {
            get
            {
                return this.kind;
            }
        }

        /// <summary>Gets the text of the declaration that precedes the name.</summary>
        private string Modifiers
        {
            get
            {
                string elementName = null;
                string elementDeclaration = null;
                string result = "";
                int index = 0;

                // Returns the part of the declaration text before the element name, trimmed. For
                // C# this includes the type, so HasModifier checks whole words within that part.
                elementDeclaration = this.DeclaredNamespace;
                if (!string.IsNullOrEmpty(elementDeclaration))
                {
                    elementName = this.Name;
                    if (!string.IsNullOrEmpty(elementName))
                    {
                        // The name is searched as ' name ', then ' name', then on its own. For
                        // 'public static int Count;' the first search fails because ';' follows
                        // the name, the second finds index 17, and the result is 'public static
                        // int'.
                        index = elementDeclaration.IndexOf(" " + elementName + " ", StringComparison.Ordinal);
                        if (index == -1)
                        {
                            index = elementDeclaration.IndexOf(" " + elementName, StringComparison.Ordinal);
                        }

                        if (index == -1)
                        {
                            index = elementDeclaration.IndexOf(elementName, StringComparison.Ordinal);
                        }

                        // Index 0 (name at the very start) and a name that never appears both give
                        // an empty string, so no modifier can match.
                        if (index >= 1)
                        {
                            result = elementDeclaration.Substring(0, index).Trim();
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Determines whether the declaration contains the given modifier.</summary>
        private bool HasModifier(string modifier)
        {
            bool result = false;
            string modifiers = null;
            StringComparison comparison;

            modifiers = this.Modifiers;
            // Case sensitivity follows the language: languages that KnownMarkers marks as
            // case-sensitive compare exactly, others ignore case.
            if (KnownMarkers.IsCaseSensitive(this.Language))
            {
                comparison = StringComparison.InvariantCulture;
            }
            else
            {
                comparison = StringComparison.InvariantCultureIgnoreCase;
            }

            // Tabs become spaces so the space-delimited word tests below also find words separated
            // by tabs.
            if (modifiers.Contains("\t"))
            {
                modifiers = modifiers.Replace("\t", " ");
            }

            // The keyword matches as the whole text, as the first word, as the last word or as a
            // word in the middle. With modifiers 'public static int', 'static' matches by the
            // middle test and 'public' by the first-word test, while 'stat' matches none of them.
            if (string.Compare(modifiers, modifier, comparison) == 0)
            {
                result = true;
            }
            else if (modifiers.StartsWith(modifier + " ", comparison))
            {
                result = true;
            }
            else if (modifiers.EndsWith(" " + modifier, comparison))
            {
                result = true;
            }
            else if (modifiers.IndexOf(" " + modifier + " ", comparison) >= 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>Searches a pattern inside the element.</summary>
        public bool TryGetSpan(SearchMode startMode, string pattern, FindOptions options, FindScope scope, FindTarget target,
                               out EditSpan foundStart, out EditSpan foundEnd, out bool found)
        {
            bool result = false;
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            result = false;
            found = false;
            foundStart = null;
            foundEnd = null;
            // The search starts at the requested part but falls back to the whole element's start
            // when that part has none, for example a body request on a member without a body; the
            // end is always the whole element's end.
            startPoint = this.GetSpan(RangeEnd.Start, startMode);
            if (startPoint == null)
            {
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Whole);
            }

            // The out values are preset above, so they are defined even when no search runs; in
            // that case the method returns false.
            endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
            if (startPoint != null && endPoint != null)
            {
                // The search result is returned as reported by FindPattern; found tells whether
                // the pattern occurred between the two points.
                result = startPoint.FindPattern(endPoint, pattern, options, scope, target, out foundStart, out foundEnd, out found);
            }

            return result;
        }

        /// <summary>Gets the image index.</summary>
        public int ImageIndex
        {
            get
            {
                int result;
                ElementImage image = this.GetImageKind();

                // The index depends on language, kind, access and, for methods, the image (sub,
                // function, accessor and so on).
                result = this.host.GetCodeElementImageIndex(this.Language, this.ElementKind, this.AccessLevel, image);
                // An index equal to the host's 'no marker' image is reported through
                // HandleException but still returned, so callers receive that placeholder index
                // and no exception.
                if (result == this.host.GetMarkerImageIndex(MarkerImage.None))
                {
                    this.host.HandleException(new InvalidOperationException("Image Index not returned for code element " + this.QualifiedName), "");
                }

                return result;
            }
        }

        /// <summary>Reads the lines around the declaration.</summary>
        public List<string> ReadLines(LineReadOption option, int count)
        {
            List<string> result = null;
            EditSpan startPoint = null;

            // With no declaration start the result is an empty list, which ReadAllLines treats as
            // a signal to try the body instead.
            startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
            if (startPoint == null)
            {
                result = new List<string>();
            }
            else if (startPoint.Line == 1)
            {
                result = startPoint.ReadLinesForward(option, count);
            }
            else
            {
                result = startPoint.ReadLinesBackward(option, count);
            }

            return result;
        }

        /// <summary>Reads the lines from the body start.</summary>
        public List<string> ReadLinesAlt(LineReadOption option, int count)
        {
            List<string> result = null;
            EditSpan startPoint = null;

            // Reads forward from the body start; elements without a body point get an empty list.
            startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Body);
            if (startPoint == null)
            {
                result = new List<string>();
            }
            else
            {
                result = startPoint.ReadLinesForward(option, count);
            }

            return result;
        }

        /// <summary>Reads all the lines.</summary>
        public List<string> ReadAllLines(LineReadOption option)
        {
            List<string> result = null;

            // A count of -1 is passed to both readers. An empty list from the declaration read
            // falls back to reading from the body start; a null list is returned as is.
            result = this.ReadLines(option, -1);
            if (result != null && result.Count == 0)
            {
                result = this.ReadLinesAlt(option, -1);
            }

            return result;
        }

        /// <summary>Gets the start line of the declaration.</summary>
        public int StartLine
        {
            get
            {
                EditSpan startPoint = null;
                int result = -1;

                // -1 signals that no declaration start is available.
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                if (startPoint != null)
                {
                    result = startPoint.Line;
                }

                return result;
            }
        }

        /// <summary>Determines whether the element has a child with the given name.</summary>
        private static bool HasChildNamed(CodeElement2 container, string childName, bool ignoreCase)
        {
            bool result = false;
            List<CodeElement2> children = null;
            // Names are compared ordinally, optionally ignoring case.
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            children = container.GetChildren(ChildFilter.None);
            if (children != null)
            {
                // All children are read with no filter and each must be a CodeElementAdapter; the
                // loop stops at the first name match.
                foreach (CodeElementAdapter child in children)
                {
                    if (string.Compare(child.Name, childName, comparison) == 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a property value by its name.</summary>
        public object GetPropertyValue(string propertyName)
        {
            object result = null;
            EditSpan startPoint, endPoint;
            int partCount, totalCount;

            // Maps a property name to a value for callers that address properties by name. Names
            // shared by all kinds are handled first; any other name falls through to a
            // kind-specific table, and unknown names, or kinds without a table, give null.
            switch (propertyName)
            {
                case "Name":
                    result = this.Name;
                    break;
                case "NameLength":
                    result = this.Name.Length;
                    break;
                case "FullName":
                    result = this.QualifiedName;
                    break;
                case "Code":
                    result = this.GetCode();
                    break;
                case "LineCount":
                    result = this.CountLines(CountKind.All);
                    break;
                case "CodeLineCount":
                    result = this.CountLines(CountKind.LineOfCode);
                    break;
                case "CommentLineCount":
                    result = this.CountLines(CountKind.Comment);
                    break;
                case "BlankLineCount":
                    result = this.CountLines(CountKind.Blank);
                    break;
                case "CodeLinePercentage":
                    // Each percentage passes the part count and the count of all lines of the same
                    // span to FileUtilities.PercentOf, so a method of 20 lines with 5 comment
                    // lines asks for PercentOf(5, 20). Each case counts the lines twice, once per
                    // kind.
                    partCount = this.CountLines(CountKind.LineOfCode);
                    totalCount = this.CountLines(CountKind.All);
                    result = FileUtilities.PercentOf(partCount, totalCount);
                    break;
                case "CommentLinePercentage":
                    partCount = this.CountLines(CountKind.Comment);
                    totalCount = this.CountLines(CountKind.All);
                    result = FileUtilities.PercentOf(partCount, totalCount);
                    break;
                case "BlankLinePercentage":
                    partCount = this.CountLines(CountKind.Blank);
                    totalCount = this.CountLines(CountKind.All);
                    result = FileUtilities.PercentOf(partCount, totalCount);
                    break;
                case "Declaration":
                    // Text from the declaration start to the declaration end; null when either
                    // point is missing.
                    startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    endPoint = this.GetSpan(RangeEnd.End, SearchMode.Declaration);
                    if (startPoint != null && endPoint != null)
                    {
                        result = startPoint.GetTextTo(endPoint);
                    }

                    break;
                case "Access":
                    // Access is returned as the integer value of AccessKind, not as the enum.
                    result = (int)this.AccessLevel;
                    break;
                case "DocComment":
                    result = this.DocCommentText;
                    break;
                case "Comment":
                    result = this.CommentText;
                    break;
                case "IsGeneric":
                    result = this.IsGenericMember;
                    break;
                case "IsShared":
                    result = this.IsSharedMember;
                    break;
                case "CodeElementKind":
                    // The kind is returned as a display name string rather than the enum value.
                    result = ElementKindHelper.GetKindDisplayName(this.ElementKind);
                    break;
                case "IsCodeType":
                    result = this.IsCodeTypeElement;
                    break;
                case "OverrideKind":
                    result = this.GetOverrideFlags();
                    break;
                default:
                    // Only classes, properties, methods, events, parameters and attributes have
                    // extra properties; other kinds give null for any name not handled above.
                    switch (this.ElementKind)
                    {
                        case CodeElementKind.Class:
                            result = this.GetClassProperty(propertyName);
                            break;
                        case CodeElementKind.Property:
                            result = this.GetPropertyProperty(propertyName);
                            break;
                        case CodeElementKind.Method:
                            result = this.GetMethodProperty(propertyName);
                            break;
                        case CodeElementKind.Event:
                            result = this.GetEventProperty(propertyName);
                            break;
                        case CodeElementKind.Parameter:
                            result = this.GetParameterProperty(propertyName);
                            break;
                        case CodeElementKind.Attribute:
                            result = this.GetAttributeProperty(propertyName);
                            break;
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets a class specific property value.</summary>
        private object GetClassProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "ClassKind":
                    result = this.GetClassKind();
                    break;
                case "IsAbstract":
                    result = this.IsAbstractMember;
                    break;
                case "InheritanceKind":
                    result = this.GetInheritanceKind();
                    break;
            }

            return result;
        }

        /// <summary>Gets a property specific property value.</summary>
        private object GetPropertyProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "IsDefault":
                    result = this.IsDefaultMember;
                    break;
                case "PropertyKind":
                    ElementImage image = this.GetImageKind();
                    result = ElementKindHelper.GetImageKindName(image);
                    break;
                case "ReadWrite":
                    // ReadWrite is encoded as 2 for write-only, 1 for read-only and 0 otherwise.
                    // Write-only is tested first, so a property reporting both would give 2.
                    if (this.IsWriteOnlyProperty)
                    {
                        result = 2;
                    }
                    else if (this.IsReadOnlyAccessor)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    break;
                case "CanOverride":
                    // Both CanOverride and MustImplement use the Default override rules and the
                    // abstract test, the same as for methods.
                    result = this.CanOverride(OverrideKind.Default);
                    break;
                case "IsOverloaded":
                    result = this.IsOverloadedMember;
                    break;
                case "MustImplement":
                    result = this.IsAbstractMember;
                    break;
            }

            return result;
        }

        /// <summary>Gets a method specific property value.</summary>
        private object GetMethodProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "CanOverride":
                    result = this.CanOverride(OverrideKind.Default);
                    break;
                case "IsOverloaded":
                    result = this.IsOverloadedMember;
                    break;
                case "MustImplement":
                    result = this.IsAbstractMember;
                    break;
                case "MethodKind":
                    ElementImage image = this.GetImageKind();
                    result = ElementKindHelper.GetImageKindName(image);
                    break;
            }

            return result;
        }

        /// <summary>Gets an event specific property value.</summary>
        private object GetEventProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "IsPropertyStyleEvent":
                    result = this.GetIsPropertyStyleEvent();
                    break;
            }

            return result;
        }

        /// <summary>Gets a parameter specific property value.</summary>
        private object GetParameterProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "ParameterKind":
                    // The parameter kind is returned as its integer value.
                    result = (int)this.ParameterKindValue;
                    break;
            }

            return result;
        }

        /// <summary>Gets an attribute specific property value.</summary>
        private object GetAttributeProperty(string propertyName)
        {
            object result = null;

            switch (propertyName)
            {
                case "Value":
                    result = this.GetAttributeValueText();
                    break;
            }

            return result;
        }

        /// <summary>Gets the code of the element.</summary>
        private string GetCode()
        {
            string result = "";
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            // Runs from the declaration start to the whole end, unlike DeclarationDiff which
            // starts at the whole start; the two differ when the whole start is moved up over
            // comments and attributes.
            startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
            endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
            if (startPoint != null && endPoint != null)
            {
                result = startPoint.GetTextTo(endPoint);
            }

            return result;
        }

        /// <summary>Counts the lines of the given kind.</summary>
        private int CountLines(CountKind countKind)
        {
            int result;
            string code;
            EditSpan startPoint, endPoint;

            switch (this.ElementKind)
            {
                // Regions and comments are counted from their text: every line is both an 'all'
                // line and a code line, and they never count as comment or blank lines.
                case CodeElementKind.Region:
                case CodeElementKind.Comment:
                    if (countKind == CountKind.All || countKind == CountKind.LineOfCode)
                    {
                        code = this.GetCode();
                        // The count is the number of CRLF separators plus one, so a region whose
                        // text holds two CRLFs counts 3 lines; text with bare LF separators counts
                        // as one line.
                        result = StringHelper.CountOccurrences(code, "\r\n") + 1;
                    }
                    else
                    {
                        result = 0;
                    }

                    break;
                default:
                    // Every other kind is counted by CodeSnippets over the span from declaration
                    // start to whole end, with the language deciding what a comment looks like.
                    startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
                    result = CodeSnippets.CountMatchingLines(startPoint, endPoint, this.Language, countKind);
                    break;
            }

            return result;
        }

        /// <summary>Gets the override flags.</summary>
        private int GetOverrideFlags()
        {
            int result = 0;

            // A single value is chosen by priority: abstract gives 1, then the inheritance keyword
            // 8, then the override keyword 4, then overridable 2, then not-overridable 16,
            // otherwise 0. A member that is abstract and also carries the override keyword
            // therefore reports 1.
            if (this.IsAbstractMember)
            {
                result = 1;
            }
            else if (this.HasInheritanceKeyword)
            {
                result = 8;
            }
            else if (this.HasOverrideKeyword)
            {
                result = 4;
            }
            else if (this.CanOverride(OverrideKind.Default))
            {
                result = 2;
            }
            else if (this.IsNotOverridable)
            {
                result = 16;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>Finds the name inside the stored declaration.</summary>
        private EditSpan FindNameSpan(RangeEnd locType)
        {
            EditSpan startPoint, endPoint;
            EditSpan foundStart = null;
            EditSpan foundEnd = null;
            bool found = false;
            DocumentTextAccessor accessor;
            EditSpan result = null;

            // Stored mode only: the document's CodeDocument must be a DocumentTextAccessor, and
            // two fresh edit points are placed on the saved declaration start and end.
            accessor = (DocumentTextAccessor)this.document.CodeDocument;
            startPoint = accessor.CreateEditPoint();
            // Either failed move leaves the result null.
            if (startPoint.TryMoveTo(this.declarationStartLine, this.declarationStartColumn))
            {
                endPoint = accessor.CreateEditPoint();
                if (endPoint.TryMoveTo(this.declarationEndLine, this.declarationEndColumn))
                {
                    // The name is searched forward, case-sensitive and as a whole word, between
                    // the two points; the start or end of the first hit is returned depending on
                    // locType.
                    if (startPoint.FindPattern(endPoint, this.Name, FindOptions.MatchCase | FindOptions.MatchWholeWord, FindScope.Forward, FindTarget.First, out foundStart, out foundEnd, out found))
                    {
                        if (found)
                        {
                            switch (locType)
                            {
                                case RangeEnd.Start:
                                    result = foundStart;
                                    break;
                                case RangeEnd.End:
                                    result = foundEnd;
                                    break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the first base type.</summary>
        public SymbolRef FirstRelation(SymbolScope scope)
        {
            List<SymbolRef> bases;
            SymbolRef result = null;

            // Only the first base is used. GetBaseRefs caches its list, so the scope passed on the
            // first call decides the bases returned here for every later call.
            bases = this.GetBaseRefs(scope);
            if (bases != null)
            {
                if (bases.Count > 0)
                {
                    result = bases[0];
                }
            }

            return result;
        }

        /// <summary>Gets the code model element.</summary>
        public CodeElement NativeElement
        {
            get
            {
                return this.element;
            }
        }

        /// <summary>Gets the name of the containing namespace.</summary>
        public string ParentNamespaceName
        {
            get
            {
                string result = "";
                CodeType codeType = null;
                CodeNamespace codeNamespace = null;
                IHierarchyNode currentDocument = null;
                AssemblyFolder model = null;

                try
                {
                    // Types report the namespace the code model gives them and a namespace reports
                    // its own full name. Members, stored elements, and types without a namespace
                    // fall back to the document model's root namespace; a missing document or
                    // model gives an empty string.
                    codeType = this.AsCodeType();
                    if (codeType != null)
                    {
                        codeNamespace = codeType.Namespace;
                    }
                    else
                    {
                        codeNamespace = this.AsCodeNamespace();
                    }

                    if (codeNamespace != null)
                    {
                        result = codeNamespace.FullName;
                    }
                    else
                    {
                        currentDocument = this.ContextRecord;
                        if (currentDocument != null)
                        {
                            model = currentDocument.DocumentModel;
                            if (model != null)
                            {
                                result = model.RootNamespace;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the property has the special default name.</summary>
        public bool IsModuleMember
        {
            get
            {
                bool result = false;
                string marker = null;

                // True only for a property whose name equals the indexer name KnownMarkers gives
                // for the language; languages without such a name never match.
                if (this.ElementKind == CodeElementKind.Property)
                {
                    marker = KnownMarkers.GetIndexerName(this.Language);
                    if (!string.IsNullOrEmpty(marker))
                    {
                        if (this.Name == marker)
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the property behaves like a field.</summary>
        public bool IsFieldLike
        {
            get
            {
                bool result = false;
                CodeElement2 parentElement = null;
                CodeElementKind parentKind;
                CodeElement2 getter = null;
                CodeElement2 setter = null;

                // Applies only to non-abstract properties whose parent is a class or struct; every
                // other case gives false.
                parentElement = this.ParentElement;
                if (parentElement != null)
                {
                    parentKind = parentElement.ElementKind;
                    switch (parentKind)
                    {
                        case CodeElementKind.Class:
                        case CodeElementKind.Struct:
                            if (!this.IsAbstractMember)
                            {
                                // The local getter is read from SetterElement and setter from
                                // GetterElement; both are tested the same way, so the order does
                                // not change the outcome.
                                getter = this.SetterElement;
                                setter = this.GetterElement;
                                // The property counts as field-like when it has no accessor
                                // adapters at all, or when either accessor reports no body under a
                                // silent EnsureBody.
                                if (getter == null && setter == null)
                                {
                                    result = true;
                                }
                                else if (getter != null && !getter.EnsureBody(ErrorMode.Silent))
                                {
                                    result = true;
                                }
                                else if (setter != null && !setter.EnsureBody(ErrorMode.Silent))
                                {
                                    result = true;
                                }
                            }

                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the element is the default member.</summary>
        public bool IsDefaultMember
        {
            get
            {
                bool result = false;
                string marker = null;

                // Looks for the language's default keyword among the modifiers; a language without
                // such a keyword always gives false.
                marker = KnownMarkers.GetDefaultKeyword(this.Language);
                if (!string.IsNullOrEmpty(marker))
                {
                    if (this.HasModifier(marker))
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the initializer of the variable.</summary>
        public string GetInitExpression()
        {
            CodeVariable variable = null;
            string result = "";
            object expression = null;

            // Only variables have an initializer. The code model value is converted with ToString
            // and trimmed; a missing value, or one whose read fails non-fatally, gives an empty
            // string.
            variable = this.AsCodeVariable();
            if (variable != null)
            {
                try
                {
                    expression = variable.InitExpression;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                if (expression != null)
                {
                    result = expression.ToString().Trim();
                }
            }

            return result;
        }

        /// <summary>Gets the imports declared in the namespace.</summary>
        public List<AttributeInfo> GetNamespaceImports()
        {
            List<AttributeInfo> result = null;
            EditSpan startPoint = null;
            List<CodeElement2> children = null;
            IHierarchyNode currentDocument = null;

            // Returns null unless this is a namespace in a language whose imports may sit inside a
            // namespace, with a document and a body start.
            if (this.ElementKind == CodeElementKind.Namespace)
            {
                if (KnownMarkers.AllowsImportsInNamespace(this.Language))
                {
                    currentDocument = this.ContextRecord;
                    if (currentDocument != null)
                    {
                        startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Body);
                        if (startPoint != null)
                        {
                            // All children are scanned and only Import elements become entries, so
                            // a namespace without imports returns an empty list.
                            children = this.GetChildren(ChildFilter.None);
                            result = CreateImportInfos(children);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the display name of the method.</summary>
        private static string GetMethodDisplayName(MethodInfo method, AssemblyOrigin targetLanguage)
        {
            string result = null;
            string arguments = null;
            Type[] genericArguments = null;

            if (method != null)
            {
                result = method.Name;
                // Generic methods get the names of their generic arguments appended between the
                // language's generic open and close markers: Convert with arguments TIn and TOut
                // becomes Convert + open marker + 'TIn, TOut' + close marker.
                if (method.IsGenericMethod)
                {
                    genericArguments = method.GetGenericArguments();
                    if (genericArguments != null)
                    {
                        if (genericArguments.Length != 0)
                        {
                            foreach (Type genericArgument in genericArguments)
                            {
                                // The first argument starts with the open marker and each later
                                // one is preceded by ', '.
                                if (string.IsNullOrEmpty(arguments))
                                {
                                    arguments = KnownMarkers.GetGenericOpen(targetLanguage);
                                }
                                else
                                {
                                    arguments += ", ";
                                }

                                arguments += genericArgument.Name;
                            }

                            if (!string.IsNullOrEmpty(arguments))
                            {
                                arguments += KnownMarkers.GetGenericClose(targetLanguage);
                            }

                            result += arguments;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the type has a matching method.</summary>
        private bool HasMatchingMethod(Type type, string memberName, bool ignoreCase, AssemblyOrigin targetLanguage)
        {
            bool result = false;
            MethodInfo[] methods = null;
            string methodName = null;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            if (type != null)
            {
                // Scans the runtime type's public methods, as Type.GetMethods with no flags
                // returns them, for a display name equal to memberName.
                methods = type.GetMethods();
                if (methods != null)
                {
                    foreach (MethodInfo method in methods)
                    {
                        methodName = GetMethodDisplayName(method, targetLanguage);
                        if (string.Compare(methodName, memberName, comparison) == 0)
                        {
                            // A name match alone is not enough: this element's parameters must
                            // match in count and short type name. The first full match ends the
                            // scan.
                            if (ParametersMatch(this.Parameters, method.GetParameters(), ElementImage.None))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the type has a matching event.</summary>
        private static bool HasMatchingEvent(Type type, string memberName, bool ignoreCase)
        {
            bool result = false;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            EventInfo[] events = null;

            if (type != null)
            {
                // Events are matched by name only, without any signature check.
                events = type.GetEvents();
                if (events != null)
                {
                    foreach (EventInfo eventInfo in events)
                    {
                        if (string.Compare(eventInfo.Name, memberName, comparison) == 0)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the type has a matching property.</summary>
        private bool HasMatchingProperty(Type type, string memberName, bool ignoreCase)
        {
            bool result = false;
            PropertyInfo[] properties = null;
            MethodInfo accessor = null;
            ElementImage accessorImage;
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            if (type != null)
            {
                properties = type.GetProperties();
                if (properties != null)
                {
                    foreach (PropertyInfo property in properties)
                    {
                        if (string.Compare(property.Name, memberName, comparison) == 0)
                        {
                            // The getter is preferred for the parameter comparison. A write-only
                            // property falls back to its setter, and ParametersMatch discounts the
                            // setter's trailing value parameter. For an indexer with one int index
                            // the setter has two parameters, of which one is compared.
                            accessor = property.GetGetMethod();
                            accessorImage = ElementImage.PropertyGet;
                            if (accessor == null)
                            {
                                accessor = property.GetSetMethod();
                                accessorImage = ElementImage.PropertySet;
                            }

                            if (accessor != null)
                            {
                                if (ParametersMatch(this.Parameters, accessor.GetParameters(), accessorImage))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the compiled type has a matching member.</summary>
        private bool HasMatchingMember(ElementBase typeElement, string memberName, CodeElementKind memberKind, AssemblyOrigin targetLanguage, bool ignoreCase)
        {
            bool result = false;
            ComponentTypeInfo typeInfo = null;

            // Only compiled component types are searched; any other ElementBase, or a null one,
            // gives false.
            typeInfo = typeElement as ComponentTypeInfo;
            if (typeInfo != null)
            {
                switch (memberKind)
                {
                    case CodeElementKind.Method:
                        result = this.HasMatchingMethod(typeInfo.RuntimeType, memberName, ignoreCase, targetLanguage);
                        break;
                    case CodeElementKind.Event:
                        result = HasMatchingEvent(typeInfo.RuntimeType, memberName, ignoreCase);
                        break;
                    case CodeElementKind.Property:
                        // The C# indexer name 'this' is replaced by 'Item', the default runtime
                        // name of an indexer, before the reflection lookup.
                        if (memberName == "this")
                        {
                            memberName = "Item";
                        }

                        result = this.HasMatchingProperty(typeInfo.RuntimeType, memberName, ignoreCase);
                        break;
                }
            }

            return result;
        }

        /// <summary>Determines whether the parameter has the type of the compiled parameter.</summary>
        private static bool ParameterTypeMatches(CodeElement2 parameter, ParameterInfo parameterInfo)
        {
            bool result = false;
            string parameterTypeName = null;
            string shortName = null;

            if (parameter != null)
            {
                if (parameterInfo != null)
                {
                    // Compares the unqualified source type name, split with C# rules, exactly and
                    // case-sensitively with the runtime type's simple Name; namespaces therefore
                    // play no part in the match.
                    parameterTypeName = parameter.GetTypeName(TypeNameMode.Plain);
                    shortName = StringHelper.GetUnqualifiedTypeName(parameterTypeName, AssemblyOrigin.CSharp);
                    if (shortName == parameterInfo.ParameterType.Name)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the parameters match the compiled parameters.</summary>
        private static bool ParametersMatch(List<CodeElement2> elementParameters, ParameterInfo[] parameterInfos, ElementImage accessorImage)
        {
            bool result = false;
            int index = 0;
            int expectedCount = 0;

            if (parameterInfos != null)
            {
                // A property setter's runtime parameters end with the assigned value, so one
                // parameter fewer is expected from the source element.
                if (accessorImage == ElementImage.PropertySet)
                {
                    expectedCount = parameterInfos.Length - 1;
                }
                else
                {
                    expectedCount = parameterInfos.Length;
                }

                // No expected parameters and an empty or null source list match. Otherwise the
                // counts must be equal and each position must match by type, so the same types in
                // another order do not match.
                if (expectedCount == 0 && (elementParameters == null || elementParameters.Count == 0))
                {
                    result = true;
                }
                else
                {
                    if (elementParameters.Count == expectedCount)
                    {
                        result = true;
                        for (index = 0; index < expectedCount; index++)
                        {
                            if (!ParameterTypeMatches(elementParameters[index], parameterInfos[index]))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the C# member implements a member of the given interfaces.</summary>
        private bool ImplementsAnyOf(List<SymbolRef> interfaces)
        {
            bool result = false;
            CodeElement2 interfaceElement = null;
            ElementBase interfaceType = null;
            string memberName = null;
            string interfacePrefix = null;
            string interfaceBaseName = null;
            string candidateName = null;
            string candidateBaseName = null;

            if (interfaces != null)
            {
                StringComparison comparison;
                bool ignoreCase = false;
                comparison = StringComparison.Ordinal;
                memberName = this.Name;
                // The text before the first dot of the member name, as StringHelper.Left returns
                // it, is treated as an explicit interface qualifier. QualifyMemberName builds such
                // names, so 'IDisposable.Dispose' yields the qualifier 'IDisposable'.
                interfacePrefix = StringHelper.Left(memberName, ".", SplitMode.First, TrimMode.None);
                string genericStart;
                CodeElementKind memberKind;
                AccessKind access;
                if (!string.IsNullOrEmpty(interfacePrefix))
                {
                    genericStart = KnownMarkers.GetGenericOpen(AssemblyOrigin.CSharp);
                    // For a generic qualifier the part before the generic open marker is kept as
                    // the base name to compare with runtime names that use a backtick.
                    interfaceBaseName = StringHelper.GetFirstOrLastPart(interfacePrefix, genericStart, SplitMode.First, TrimMode.None);
                    foreach (SymbolRef interfaceRef in interfaces)
                    {
                        candidateName = StringHelper.GetUnqualifiedTypeName(interfaceRef.FullName, this.Language);
                        if (!string.IsNullOrEmpty(candidateName))
                        {
                            // Runtime generic names such as 'IList`1' are compared on the part
                            // StringHelper splits off at the backtick; names without a backtick
                            // are handed to ElementKindHelper.InterfacePrefixMatches. The first
                            // match ends the loop.
                            if (candidateName.Contains("`"))
                            {
                                if (!string.IsNullOrEmpty(interfaceBaseName))
                                {
                                    candidateBaseName = StringHelper.GetFirstOrLastPart(candidateName, "`", SplitMode.Last, TrimMode.None);
                                    if (string.Compare(interfaceBaseName, candidateBaseName, comparison) == 0)
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (ElementKindHelper.InterfacePrefixMatches((IAdapterHostProvider)this.host, interfacePrefix, candidateName))
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Without a qualifier only public members can implement an interface member
                    // implicitly, so any other access gives false.
                    access = this.AccessLevel;
                    if (access == AccessKind.Public)
                    {
                        foreach (SymbolRef interfaceRef in interfaces)
                        {
                            interfaceElement = interfaceRef.SourceElement;
                            if (interfaceElement != null)
                            {
                                // A source interface is checked for a child with the same name; a
                                // compiled one is checked by reflection for a member of the same
                                // kind and signature. The loop stops at the first interface that
                                // matches.
                                result = HasChildNamed(interfaceElement, memberName, ignoreCase);
                            }
                            else
                            {
                                interfaceType = interfaceRef.CompiledType;
                                if (interfaceType != null)
                                {
                                    memberKind = this.ElementKind;
                                    result = this.HasMatchingMember(interfaceType, memberName, memberKind, AssemblyOrigin.CSharp, ignoreCase);
                                }
                            }

                            if (result)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the member implements a member of an interface.</summary>
        public bool ImplementsInterfaceMember(List<SymbolRef> interfaces)
        {
            bool result = false;

            try
            {
                CodeElementKind elementKind = this.ElementKind;
                // Stored elements return the flag passed at construction, which the
                // stored-position constructor sets to false.
                if (this.element == null)
                {
                    result = this.implementsMember;
                }
                else
                {
                    switch (elementKind)
                    {
                        case CodeElementKind.Event:
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                            // Visual Basic states implementation in an Implements clause, so its
                            // declaration text is checked; C# members are matched against the
                            // given interfaces; any other language gives false.
                            switch (this.Language)
                            {
                                case AssemblyOrigin.VisualBasic:
                                    result = this.HasImplementsClause();
                                    break;
                                case AssemblyOrigin.CSharp:
                                    result = this.ImplementsAnyOf(interfaces);
                                    break;
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Determines whether the declaration has an implements clause.</summary>
        public bool HasImplementsClause()
        {
            bool result = false;
            string keyword = null;
            string fullDeclaration = null;

            keyword = KnownMarkers.GetImplementsClauseKeyword(this.Language);
            if (!string.IsNullOrEmpty(keyword))
            {
                // The full declaration text with cleaned attributes is searched,
                // case-insensitively, for the language's implements keyword followed by a space.
                fullDeclaration = CodeSnippets.GetItemComment(this.host, this, InitializerMode.Full, AttributeMode.Cleaned);
                if (!string.IsNullOrEmpty(fullDeclaration))
                {
                    if (fullDeclaration.IndexOf(keyword + " ", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the declaration holds the inheritance keyword.</summary>
        public bool HasInheritanceKeyword
        {
            get
            {
                bool result = false;
                string keyword = null;

                if (this.element == null)
                {
                    result = this.hasInheritanceKeyword;
                }
                else
                {
                    // For type and member kinds the language's shadows keyword is looked for among
                    // the modifiers; other kinds give false, and a language without that keyword
                    // always gives false.
                    switch (this.ElementKind)
                    {
                        case CodeElementKind.Class:
                        case CodeElementKind.Enum:
                        case CodeElementKind.Struct:
                        case CodeElementKind.Interface:
                        case CodeElementKind.Delegate:
                        case CodeElementKind.Module:
                        case CodeElementKind.Event:
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                        case CodeElementKind.ClassConstant:
                        case CodeElementKind.ClassField:
                        case CodeElementKind.StructConstant:
                        case CodeElementKind.StructField:
                        case CodeElementKind.ModuleConstant:
                        case CodeElementKind.ModuleField:
                            keyword = KnownMarkers.GetShadowsKeyword(this.Language);
                            if (!string.IsNullOrEmpty(keyword))
                            {
                                if (this.HasModifier(keyword))
                                {
                                    result = true;
                                }
                            }

                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the declaration holds the override keyword.</summary>
        public bool HasOverrideKeyword
        {
            get
            {
                bool result = false;
                string keyword = null;

                if (this.element == null)
                {
                    result = this.hasOverride;
                }
                else
                {
                    // Only events, properties and methods can carry the override keyword; other
                    // kinds give false.
                    switch (this.ElementKind)
                    {
                        case CodeElementKind.Event:
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                            keyword = KnownMarkers.GetOverrideKeyword(this.Language);
                            if (!string.IsNullOrEmpty(keyword))
                            {
                                if (this.HasModifier(keyword))
                                {
                                    result = true;
                                }
                            }

                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>Determines whether the member can be overridden.</summary>
        public bool CanOverride(OverrideKind overrideKind)
        {
            bool result = false;

            // Stored elements return the saved flag. Live events, properties and methods compute
            // it from modifiers; every other kind gives false.
            if (this.element == null)
            {
                result = this.canOverride;
            }
            else
            {
                try
                {
                    switch (this.ElementKind)
                    {
                        case CodeElementKind.Event:
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                            result = this.ComputeCanOverride(overrideKind);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Computes whether the member can be overridden from its modifiers.</summary>
        private bool ComputeCanOverride(OverrideKind overrideKind)
        {
            bool result = false;
            string virtualKeyword = null;
            string notOverridableKeyword = null;
            string abstractKeyword = null;
            string overrideKeyword = null;
            string sealedKeyword = null;
            bool isOverride = false;
            CodeElementAdapter parentAdapter = null;

            // A virtual modifier alone is enough for either override kind.
            virtualKeyword = KnownMarkers.GetVirtualKeyword(this.Language);
            if (!string.IsNullOrEmpty(virtualKeyword))
            {
                if (this.HasModifier(virtualKeyword))
                {
                    result = true;
                }
            }

            if (!result)
            {
                // Only OverrideKind.Default also accepts an abstract member, or an overriding
                // member that is not marked not-overridable and whose parent's declaration lacks
                // the not-inheritable keyword.
                if (overrideKind == OverrideKind.Default)
                {
                    abstractKeyword = KnownMarkers.GetAbstractKeyword(this.Language);
                    if (!string.IsNullOrEmpty(abstractKeyword))
                    {
                        if (this.HasModifier(abstractKeyword))
                        {
                            result = true;
                        }
                    }

                    if (!result)
                    {
                        overrideKeyword = KnownMarkers.GetOverrideKeyword(this.Language);
                        if (!string.IsNullOrEmpty(overrideKeyword))
                        {
                            if (this.HasModifier(overrideKeyword))
                            {
                                isOverride = true;
                            }
                            else
                            {
                                isOverride = false;
                            }

                            // An overriding member stays false when the language has no
                            // not-overridable or not-inheritable keyword, or when its parent is
                            // not an adapter.
                            if (isOverride)
                            {
                                notOverridableKeyword = KnownMarkers.GetNotOverridableKeyword(this.Language);
                                if (!string.IsNullOrEmpty(notOverridableKeyword))
                                {
                                    if (!this.HasModifier(notOverridableKeyword))
                                    {
                                        sealedKeyword = KnownMarkers.GetNotInheritableKeyword(this.Language);
                                        if (!string.IsNullOrEmpty(sealedKeyword))
                                        {
                                            parentAdapter = this.ParentElement as CodeElementAdapter;
                                            if (parentAdapter != null)
                                            {
                                                if (!parentAdapter.HasModifier(sealedKeyword))
                                                {
                                                    result = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the class declaration holds the storage keyword.</summary>
        public bool HasStorageKeyword
        {
            get
            {
                bool result = false;
                string keyword = null;

                // In stored mode this returns the saved override flag. For live classes it looks
                // for the language's not-inheritable keyword among the modifiers; other kinds give
                // false.
                if (this.element == null)
                {
                    result = this.hasOverride;
                }
                else
                {
                    if (this.ElementKind == CodeElementKind.Class)
                    {
                        keyword = KnownMarkers.GetNotInheritableKeyword(this.Language);
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            if (this.HasModifier(keyword))
                            {
                                result = true;
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the field declaration holds the class kind keyword.</summary>
        public bool IsClassKindMatch
        {
            get
            {
                bool result = false;
                string keyword = null;

                if (this.element != null)
                {
                    // Class, struct and module fields are checked for the language's shared-field
                    // keyword; stored elements and other kinds give false.
                    switch (this.ElementKind)
                    {
                        case CodeElementKind.ClassField:
                        case CodeElementKind.StructField:
                        case CodeElementKind.ModuleField:
                            keyword = KnownMarkers.GetSharedFieldKeyword(this.Language);
                            if (!string.IsNullOrEmpty(keyword))
                            {
                                if (this.HasModifier(keyword))
                                {
                                    result = true;
                                }
                            }

                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the declaration holds the const keyword.</summary>
        public bool HasConstKeyword
        {
            get
            {
                bool result = false;
                string keyword = null;

                // Any live element kind is checked for the const keyword; stored elements always
                // give false.
                if (this.element != null)
                {
                    keyword = KnownMarkers.GetConstKeyword(this.Language);
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        if (this.HasModifier(keyword))
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the declaration holds the readonly keyword.</summary>
        public bool HasReadonlyKeyword
        {
            get
            {
                bool result = false;
                string keyword = null;

                if (this.element != null)
                {
                    // Any live element kind is checked for the readonly keyword; stored elements
                    // always give false.
                    keyword = KnownMarkers.GetReadOnlyKeyword(this.Language);
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        if (this.HasModifier(keyword))
                        {
                            result = true;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the member cannot be overridden.</summary>
        public bool IsNotOverridable
        {
            get
            {
                bool result = false;

                if (this.element == null)
                {
                    result = this.isNotOverridable;
                }
                else
                {
                    try
                    {
                        // Stored elements return the saved flag; live events, properties and
                        // methods look for the not-overridable keyword, and other kinds give
                        // false.
                        switch (this.ElementKind)
                        {
                            case CodeElementKind.Event:
                            case CodeElementKind.Property:
                            case CodeElementKind.Method:
                                result = this.HasNotOverridableKeyword();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Determines whether the declaration holds the not overridable keyword.</summary>
        private bool HasNotOverridableKeyword()
        {
            bool result = false;
            string keyword = null;

            // A language without a not-overridable keyword always gives false.
            keyword = KnownMarkers.GetNotOverridableKeyword(this.Language);
            if (!string.IsNullOrEmpty(keyword))
            {
                if (this.HasModifier(keyword))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the member is overloaded.</summary>
        public bool IsOverloadedMember
        {
            get
            {
                bool result = false;
                CodeFunction function = null;
                CodeElementKind elementKind;
                string keyword = null;

                // An explicit overloads keyword wins in both modes. After that, stored elements
                // use their flag, live methods ask the code model's IsOverloaded, and live
                // properties always give false.
                keyword = KnownMarkers.GetOverloadsKeyword(this.Language);
                if (!string.IsNullOrEmpty(keyword))
                {
                    if (this.HasModifier(keyword))
                    {
                        result = true;
                    }
                }

                if (!result)
                {
                    if (this.element == null)
                    {
                        result = this.isOverloaded;
                    }
                    else
                    {
                        try
                        {
                            elementKind = this.ElementKind;
                            switch (elementKind)
                            {
                                case CodeElementKind.Method:
                                    function = this.AsCodeFunction();
                                    if (function != null)
                                    {
                                        result = function.IsOverloaded;
                                    }

                                    break;
                                case CodeElementKind.Property:
                                    result = false;
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Splits an array declaration into the type name and the rank.</summary>
        private void ParseArrayDeclaration(string text, ref string elementTypeName, ref int rank)
        {
            string marker = null;
            int index = 0;

            // The outputs are reset first, so an empty text, a missing marker or a marker at index
            // 0 yields an empty name and rank 0.
            elementTypeName = "";
            rank = 0;
            if (!string.IsNullOrEmpty(text))
            {
                marker = KnownMarkers.GetArrayBoundsStart(this.Language);
                if (!string.IsNullOrEmpty(marker))
                {
                    // The element type name is the text before the first array bounds marker,
                    // found ignoring case.
                    index = text.IndexOf(marker, StringComparison.OrdinalIgnoreCase);
                    if (index > 0)
                    {
                        elementTypeName = text.Substring(0, index);
                        // The rank is every comma in the text plus one: with '(' as the marker,
                        // 'Integer(,)' gives the name 'Integer' and rank 2.
                        rank = StringHelper.CountOccurrences(text, ",") + 1;
                    }
                }
            }
        }

        /// <summary>Gets the base type name.</summary>
        public string GetBaseTypeName()
        {
            string result = "";
            string elementDeclaration = null;

            // Stored elements, elements without declaration text, and elements without a type
            // reference give an empty string.
            if (this.element != null)
            {
                elementDeclaration = this.DeclaredNamespace;
                if (!string.IsNullOrEmpty(elementDeclaration))
                {
                    CodeTypeRef typeRef = this.GetTypeRef();
                    if (typeRef != null)
                    {
                        // CodeSnippets.ExtractBaseName works from the language, the declaration
                        // text, the name and both the written and the full form of the type
                        // reference.
                        result = CodeSnippets.ExtractBaseName(this.Language, elementDeclaration, this.Name, typeRef.AsString, typeRef.AsFullName);
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the type name.</summary>
        public string GetTypeName(TypeNameMode mode)
        {
            CodeTypeRef typeRef = null;
            string result = "";
            string arraySuffix = null;
            string rankMarker = null;
            AssemblyOrigin currentLanguage;
            int rank = 0;
            int markerIndex = 0;
            int parsedRank = 0;
            ElementBase resolvedType = null;

            // Stored elements return the saved type name whatever the mode argument.
            if (this.element == null)
            {
                result = this.typeName;
            }
            else
            {
                typeRef = this.GetTypeRef();
                if (typeRef != null)
                {
                    try
                    {
                        // Void types give an empty string, so ResolveRelatedSymbol finds nothing
                        // for void methods.
                        if (typeRef.TypeKind != vsCMTypeRef.vsCMTypeRefVoid)
                        {
                            result = typeRef.AsFullName;
                            // When the code model has no full name, the written type is parsed as
                            // an array declaration to recover the element type name; the parsed
                            // rank is not used further.
                            if (string.IsNullOrEmpty(result))
                            {
                                this.ParseArrayDeclaration(this.GetRawTypeName(), ref result, ref parsedRank);
                            }

                            if (!string.IsNullOrEmpty(result))
                            {
                                // A name without a dot counts as unqualified and is offered to the
                                // host for resolution; a name the host cannot resolve stays as
                                // written.
                                if (result.IndexOf(".", StringComparison.OrdinalIgnoreCase) == -1)
                                {
                                    resolvedType = this.host.ResolveUnqualifiedType(result, this.Language);
                                    if (resolvedType != null)
                                    {
                                        result = resolvedType.ResolvedName;
                                    }
                                }
                            }

                            // For arrays, WithArrayRank appends rank markers when none are
                            // present, with rank minus one commas between them, so rank 3 adds
                            // open marker, ',,' and close marker.
                            rank = this.GetArrayRank();
                            if (rank > 0)
                            {
                                currentLanguage = this.Language;
                                rankMarker = KnownMarkers.GetArrayRankOpen(currentLanguage);
                                if (!string.IsNullOrEmpty(rankMarker))
                                {
                                    markerIndex = result.IndexOf(rankMarker, StringComparison.OrdinalIgnoreCase);
                                    if (mode == TypeNameMode.WithArrayRank)
                                    {
                                        if (markerIndex < 0)
                                        {
                                            arraySuffix = KnownMarkers.GetArrayRankOpen(currentLanguage) + new string(',', rank - 1) + KnownMarkers.GetArrayRankClose(currentLanguage);
                                            result += arraySuffix;
                                        }
                                    }
                                    else
                                    {
                                        // Other modes cut the name at the first rank marker when
                                        // it lies beyond index 1; a name without the marker is
                                        // kept whole.
                                        if (markerIndex > 1)
                                        {
                                            result = result.Substring(0, markerIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the type name as written.</summary>
        public string GetRawTypeName()
        {
            CodeTypeRef typeRef = null;
            string result = "";

            // Stored elements return the saved raw type name.
            if (this.element == null)
            {
                result = this.rawTypeName;
            }
            else
            {
                typeRef = this.GetTypeRef();
                if (typeRef != null)
                {
                    try
                    {
                        // The written type text, as the code model's AsString gives it.
                        result = typeRef.AsString;
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }

                    if (!string.IsNullOrEmpty(result))
                    {
                        // A leading 'ref ' or 'out ', four characters, is dropped, so 'ref int'
                        // becomes 'int'.
                        if (result.StartsWith("ref ", StringComparison.Ordinal))
                        {
                            result = result.Substring(4);
                        }
                        else if (result.StartsWith("out ", StringComparison.Ordinal))
                        {
                            result = result.Substring(4);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Appends the generic arguments found in the full name.</summary>
        private string AppendGenericArguments(string elementName)
        {
            string fullName = null;
            string result = null;
            string arguments = null;

            result = elementName;
            // Only live elements have a full name to take generic arguments from; otherwise the
            // name is returned unchanged.
            if (this.element != null)
            {
                try
                {
                    // Any exception while reading the full name is ignored, fatal or not, and
                    // leaves the name unchanged.
                    fullName = this.element.FullName;
                }
                catch (Exception)
                {
                }

                if (!string.IsNullOrEmpty(fullName))
                {
                    // The last dotted segment of the name is used, with a surrounding pair of
                    // square brackets removed.
                    elementName = StringHelper.SuffixAfter(elementName, ".", SplitMode.Last, TrimMode.None);
                    if (elementName.StartsWith("[", StringComparison.OrdinalIgnoreCase) && elementName.EndsWith("]", StringComparison.OrdinalIgnoreCase))
                    {
                        elementName = StringHelper.RemoveMatchingCharactersAround(elementName, '[', ']');
                    }

                    // Whatever follows the first occurrence of that segment in the full name is
                    // appended: for name 'List' and full name 'Ns.List<T>' the suffix '<T>' is
                    // appended.
                    arguments = StringHelper.SuffixAfter(fullName, elementName, SplitMode.First, TrimMode.None);
                    if (!string.IsNullOrEmpty(arguments))
                    {
                        // A leading ']' left from a bracketed name in the full name is dropped
                        // before the suffix is appended.
                        if (arguments.StartsWith("]", StringComparison.OrdinalIgnoreCase))
                        {
                            result += arguments.Substring(1);
                        }
                        else
                        {
                            result += arguments;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the name of the imported namespace.</summary>
        private string GetImportName()
        {
            string text = null;
            string importKeyword = null;
            string terminator = null;
            string result = "";
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            // Only C# and Visual Basic imports have a name; other languages give an empty string.
            switch (this.Language)
            {
                case AssemblyOrigin.CSharp:
                    startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
                    text = startPoint.GetTextTo(endPoint);
                    // C# import text runs from the declaration start to the whole end and is cut
                    // between the language's import keyword and its statement end marker.
                    importKeyword = KnownMarkers.GetDeclarationKeyword(AssemblyOrigin.CSharp, CodeElementKind.Import);
                    terminator = KnownMarkers.GetStatementEndMarker(AssemblyOrigin.CSharp);
                    result = StringHelper.GetTextBetween(text, importKeyword, terminator).Trim();
                    // The text after the last '=' is kept, so an alias form gives the aliased
                    // namespace; with 'using' and ';' as markers, 'using IO = System.IO;' yields
                    // 'System.IO'.
                    result = StringHelper.GetTextAfter(result, "=", SplitMode.Last, TrimMode.None).Trim();
                    break;
                case AssemblyOrigin.VisualBasic:
                    // Visual Basic imports use the code model name directly.
                    result = this.element.Name;
                    break;
            }

            return result;
        }

        /// <summary>Gets the name of the namespace from its declaration.</summary>
        private string GetNamespaceDeclarationName(string elementName)
        {
            string result = null;
            EditSpan startPoint = null;
            EditSpan endPoint = null;
            string text = null;
            string keyword = null;

            result = elementName;
            // Only for C# under FrameworkVersion.Version4 is the namespace name re-read from the
            // declaration text after the namespace keyword; all other cases keep the name passed
            // in.
            if (this.Language == AssemblyOrigin.CSharp && this.host.FrameworkVersion == FrameworkVersion.Version4)
            {
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                endPoint = this.GetSpan(RangeEnd.End, SearchMode.Declaration);
                if (startPoint != null && endPoint != null)
                {
                    text = startPoint.GetTextTo(endPoint);
                    keyword = KnownMarkers.GetNamespaceKeyword(AssemblyOrigin.CSharp);
                    result = StringHelper.GetTextAfter(text, keyword, SplitMode.First, TrimMode.None).Trim();
                }
            }

            return result;
        }

        /// <summary>Computes the name of the element.</summary>
        private string ComputeName()
        {
            string result = "";

            try
            {
                CodeElementKind elementKind = this.ElementKind;

                // Imports take their name from the text. Everything else starts from the code
                // model name and is adjusted per kind below; on a non-fatal exception the value
                // built so far is returned.
                if (elementKind == CodeElementKind.Import)
                {
                    result = this.GetImportName();
                }
                else
                {
                    result = this.element.Name;
                    // Generic elements get their type arguments from the full name appended before
                    // the kind-specific adjustments.
                    if (this.IsGenericMember)
                    {
                        result = this.AppendGenericArguments(result);
                    }

                    // Namespaces may be re-read from their declaration, members are qualified by
                    // QualifyMemberName, and attribute names are reduced to their unqualified
                    // form.
                    switch (elementKind)
                    {
                        case CodeElementKind.Namespace:
                            result = this.GetNamespaceDeclarationName(result);
                            break;
                        case CodeElementKind.Event:
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                            result = this.QualifyMemberName(result);
                            break;
                        case CodeElementKind.Attribute:
                            result = StringHelper.GetUnqualifiedTypeName(result, this.Language);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the variable is a constant.</summary>
        private bool IsConstant
        {
            get
            {
                bool result = false;
                CodeVariable variable = null;
                string keyword = null;

                variable = this.AsCodeVariable();
                if (variable != null)
                {
                    try
                    {
                        // Requires both the code model's IsConstant and the language's constant
                        // keyword among the modifiers; either one alone gives false.
                        if (variable.IsConstant)
                        {
                            keyword = KnownMarkers.GetConstVariableKeyword(this.Language);
                            if (this.HasModifier(keyword))
                            {
                                result = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Determines whether the variable is declared in an enumeration.</summary>
        public bool IsConstantDeclared(CodeElement2 parentElement)
        {
            bool result = false;
            CodeVariable variable = null;

            // Only variables qualify, and the given parent, or ParentElement when the argument is
            // null, must be an enumeration.
            variable = this.AsCodeVariable();
            if (variable != null)
            {
                // The argument lets GetVariableKind pass the parent it already holds.
                if (parentElement == null)
                {
                    parentElement = this.ParentElement;
                }

                if (parentElement != null)
                {
                    if (parentElement.ElementKind == CodeElementKind.Enum)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the method is an event handler.</summary>
        public bool IsEventHandler
        {
            get
            {
                bool result = false;

                // A (sender, e) parameter pair is enough; otherwise CodeSnippets.IsWiredControl
                // decides.
                result = this.IsSenderEventArgsPair();
                if (!result)
                {
                    result = CodeSnippets.IsWiredControl(this);
                }

                return result;
            }
        }

        /// <summary>Determines whether the parameters are "sender" and "e".</summary>
        public bool IsSenderEventArgsPair()
        {
            bool result = false;
            List<CodeElement2> elementParameters = null;
            CodeElement2 first = null;
            CodeElement2 second = null;

            elementParameters = this.Parameters;
            if (elementParameters != null)
            {
                // Exactly two parameters named 'sender' and 'e' in that order, compared
                // case-sensitively; their types are not checked.
                if (elementParameters.Count == 2)
                {
                    first = elementParameters[0];
                    second = elementParameters[1];
                    if (first.Name == "sender" && second.Name == "e")
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the image of a getter accessor.</summary>
        private ElementImage GetGetterImage()
        {
            ElementImage result = ElementImage.None;
            CodeElement2 parentElement = null;

            parentElement = this.ParentElement;
            if (parentElement != null)
            {
                // A property-get function maps to EventRemove under an event and to PropertyGet
                // under a property; any other parent, or none, gives None.
                switch (parentElement.ElementKind)
                {
                    case CodeElementKind.Event:
                        result = ElementImage.EventRemove;
                        break;
                    case CodeElementKind.Property:
                        result = ElementImage.PropertyGet;
                        break;
                }
            }

            return result;
        }

        /// <summary>Gets the image of a setter accessor.</summary>
        private ElementImage GetSetterImage()
        {
            ElementImage result = ElementImage.None;
            CodeElement2 parentElement = null;

            parentElement = this.ParentElement;
            if (parentElement != null)
            {
                // A property-set function maps to EventAdd under an event and to PropertySet under
                // a property; any other parent, or none, gives None.
                switch (parentElement.ElementKind)
                {
                    case CodeElementKind.Event:
                        result = ElementImage.EventAdd;
                        break;
                    case CodeElementKind.Property:
                        result = ElementImage.PropertySet;
                        break;
                }
            }

            return result;
        }

        /// <summary>Determines whether the body spans more than a single line fragment.</summary>
        public bool RequiresBodyEdit(ErrorMode errorMode)
        {
            bool result = false;
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            // An element without a body gives false and, with ErrorMode.ShowMessage, shows a
            // message through EnsureBody. Missing body points also give false.
            if (this.EnsureBody(errorMode))
            {
                startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Body);
                endPoint = this.GetSpan(RangeEnd.End, SearchMode.Body);
                if (startPoint != null && endPoint != null)
                {
                    if (startPoint.CharOffset > 1 && startPoint.Line == endPoint.Line)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the access kind.</summary>
        public AccessKind AccessLevel
        {
            get
            {
                // The code model access is read once and the mapped value cached. A value outside
                // the six listed leaves the cache Unknown, so the lookup repeats on later calls
                // and Unknown is returned.
                if (this.accessLevel == AccessKind.Unknown)
                {
                    vsCMAccess access = this.GetAccess();
                    switch (access)
                    {
                        case vsCMAccess.vsCMAccessPublic:
                            this.accessLevel = AccessKind.Public;
                            break;
                        case vsCMAccess.vsCMAccessPrivate:
                            this.accessLevel = AccessKind.Private;
                            break;
                        case vsCMAccess.vsCMAccessProject:
                            this.accessLevel = AccessKind.Internal;
                            break;
                        case vsCMAccess.vsCMAccessProtected:
                            this.accessLevel = AccessKind.Protected;
                            break;
                        case vsCMAccess.vsCMAccessProjectOrProtected:
                            this.accessLevel = AccessKind.ProtectedInternal;
                            break;
                        case vsCMAccess.vsCMAccessDefault:
                            this.accessLevel = AccessKind.Default;
                            break;
                    }
                }

                return this.accessLevel;
            }
        }

        #endregion Public properties

        /// <summary>Gets a value indicating whether the element is a code type.</summary>
        public bool IsCodeTypeElement
        {
            get
            {
                bool result = false;

                try
                {
                    // Stored elements and non-fatal failures give false.
                    if (this.element != null)
                    {
                        result = this.element.IsCodeType;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Creates the import information of the given elements.</summary>
        public static List<AttributeInfo> CreateImportInfos(List<CodeElement2> elements)
        {
            List<AttributeInfo> result = null;
            string importNamespace = null;
            string alias = null;

            // Null input gives null. Otherwise every Import element adds one entry of namespace
            // and alias, with empty strings in place of missing values; each element must be a
            // CodeElementAdapter.
            if (elements != null)
            {
                result = new List<AttributeInfo>();
                foreach (CodeElementAdapter item in elements)
                {
                    if (item.ElementKind == CodeElementKind.Import)
                    {
                        importNamespace = item.GetImportNamespace();
                        alias = item.GetImportAlias();
                        result.Add(new AttributeInfo(importNamespace, alias));
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a parameter.</summary>
        private static CodeElementAdapter CreateFromParameterParent(PackageHost host, CodeParameter parameter, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            CodeElement parentElement = null;
            CodeFunction parentFunction = null;
            object parentObject = null;

            if (parameter != null)
            {
                // A parameter's parent is normally its function.
                parentElement = parameter.Parent;
                if (parentElement != null)
                {
                    parentFunction = parentElement as CodeFunction;
                    if (parentFunction != null)
                    {
                        // When that function belongs to a property, the property is used instead,
                        // so property parameters report the property as their parent.
                        parentObject = parentFunction.Parent;
                        if (parentObject != null)
                        {
                            if (parentObject is CodeProperty)
                            {
                                parentElement = (CodeElement)parentObject;
                            }
                        }
                    }
                }

                if (parentElement != null)
                {
                    // The chosen parent is wrapped in a new adapter without a cached parent of its
                    // own.
                    result = CreateFromElement(host, parentElement, parentDocument, null);
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a function.</summary>
        private static CodeElementAdapter CreateFromFunctionParent(PackageHost host, CodeFunction function, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (function != null)
            {
                // Wraps the function's code model parent in a new adapter; a parent that is not a
                // CodeElement gives null.
                parentObject = function.Parent;
                if (parentObject != null)
                {
                    parentElement = parentObject as CodeElement;
                    if (parentElement != null)
                    {
                        result = CreateFromElement(host, parentElement, parentDocument, null);
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a namespace.</summary>
        private static CodeElementAdapter CreateFromNamespaceParent(PackageHost host, CodeNamespace ns, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (ns != null)
            {
                // Wraps the namespace's code model parent; a parent that is not a CodeElement
                // gives null.
                parentObject = ns.Parent;
                if (parentObject != null)
                {
                    parentElement = parentObject as CodeElement;
                    if (parentElement != null)
                    {
                        result = CreateFromElement(host, parentElement, parentDocument, null);
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of an attribute.</summary>
        private static CodeElementAdapter CreateFromAttributeParent(PackageHost host, CodeAttribute codeAttribute, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (codeAttribute != null)
            {
                // Wraps the attribute's code model parent; a parent that is not a CodeElement
                // gives null.
                parentObject = codeAttribute.Parent;
                if (parentObject != null)
                {
                    parentElement = parentObject as CodeElement;
                    if (parentElement != null)
                    {
                        result = CreateFromElement(host, parentElement, parentDocument, null);
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a variable.</summary>
        private static CodeElementAdapter CreateFromVariableParent(PackageHost host, CodeVariable variable, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (variable != null)
            {
                // Reading the parent can fail for some variables; a non-fatal failure leaves the
                // result null.
                try
                {
                    parentObject = variable.Parent;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                if (parentObject != null)
                {
                    parentElement = parentObject as CodeElement;
                    if (parentElement != null)
                    {
                        result = CreateFromElement(host, parentElement, parentDocument, null);
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a type.</summary>
        private static CodeElementAdapter CreateFromTypeParent(PackageHost host, CodeType type, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (type != null)
            {
                // The 'as' cast turns a parent that is not a CodeElement, or null, into a null
                // result.
                parentObject = type.Parent;
                parentElement = parentObject as CodeElement;
                if (parentElement != null)
                {
                    result = CreateFromElement(host, parentElement, parentDocument, null);
                }
            }

            return result;
        }

        /// <summary>Finds the enclosing class, struct or module.</summary>
        public CodeElement2 FindEnclosingType()
        {
            CodeElement2 current = null;
            CodeElementKind currentKind;
            CodeElement2 found = null;
            bool endLoop = false;

            // Walks up through properties and methods, so an accessor reaches its property and
            // then the property's class. It stops at the first class, struct or module.
            current = this.ParentElement;
            endLoop = false;

            while (!endLoop)
            {
                if (current == null)
                {
                    endLoop = true;
                }
                else
                {
                    currentKind = current.ElementKind;
                    // Any other kind, such as a namespace, interface or enum, or a missing parent,
                    // ends the walk with null.
                    switch (currentKind)
                    {
                        case CodeElementKind.Class:
                        case CodeElementKind.Struct:
                        case CodeElementKind.Module:
                            found = current;
                            endLoop = true;
                            break;
                        case CodeElementKind.Property:
                        case CodeElementKind.Method:
                            current = current.ParentElement;
                            break;
                        default:
                            endLoop = true;
                            break;
                    }
                }
            }

            return found;
        }

        /// <summary>Gets the implemented interface members.</summary>
        public List<RelationEntry> GetRelations(SymbolScope scope, RelationKind typeRelation)
        {
            List<RelationEntry> result = null;
            CodeElementKind elementKind = this.ElementKind;

            // Only live properties and methods in Visual Basic or C# produce a list; every other
            // case returns null. The language helpers return an empty list when nothing matches.
            switch (elementKind)
            {
                case CodeElementKind.Property:
                case CodeElementKind.Method:
                    if (this.element != null)
                    {
                        switch (this.Language)
                        {
                            case AssemblyOrigin.VisualBasic:
                                result = this.GetVisualBasicRelations(scope, typeRelation);
                                break;
                            case AssemblyOrigin.CSharp:
                                result = this.GetCSharpRelations(scope, typeRelation);
                                break;
                        }
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets the implemented interface members from the Visual Basic implements clause.</summary>
        private List<RelationEntry> GetVisualBasicRelations(SymbolScope scope, RelationKind typeRelation)
        {
            List<RelationEntry> result = new List<RelationEntry>();
            RelationEntry item;
            string implements = null;
            string keyword = null;
            string implementsLine = null;
            string impl = null;
            string it;
            string implName = null;
            string location = null;

            // The full declaration text with cleaned attributes holds the implements clause.
            implements = CodeSnippets.GetItemComment(this.host, this, InitializerMode.Full, AttributeMode.Cleaned);
            keyword = KnownMarkers.GetImplementsClauseKeyword(this.Language);
            if (!string.IsNullOrEmpty(keyword))
            {
                // Only the text after the first implements keyword is split into entries.
                implementsLine = StringHelper.SuffixAfter(implements, keyword, SplitMode.First, TrimMode.None);
                if (!string.IsNullOrEmpty(implementsLine))
                {
                    // Entries are taken one at a time, split at commas by StringHelper, until the
                    // remainder is empty; each entry is trimmed.
                    while (!string.IsNullOrEmpty(implementsLine))
                    {
                        impl = StringHelper.GetFirstOrLastPart(implementsLine, ",", SplitMode.Last, TrimMode.None);
                        if (!string.IsNullOrEmpty(impl))
                        {
                            implementsLine = StringHelper.GetTextAfter(implementsLine, ",", SplitMode.First, TrimMode.None);
                            implementsLine = implementsLine.Trim();
                            it = impl.Trim();
                            // The member name of the entry comes from its unqualified form, and
                            // the interface name is the text before its first dot.
                            implName = StringHelper.GetUnqualifiedTypeName(it, AssemblyOrigin.VisualBasic);
                            location = StringHelper.Left(it, ".", SplitMode.First, TrimMode.None);
                            // Entries whose interface the scope cannot resolve are skipped, so the
                            // list can be shorter than the clause.
                            SymbolRef symbol = scope.FindSymbol(location, typeRelation, this.ContextRecord, this.ParentElement);
                            if (symbol != null)
                            {
                                item = new RelationEntry(symbol, implName);
                                result.Add(item);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the implemented interface members of a C# member.</summary>
        private List<RelationEntry> GetCSharpRelations(SymbolScope scope, RelationKind typeRelation)
        {
            List<RelationEntry> result = new List<RelationEntry>();
            RelationEntry item;
            List<SymbolRef> declarations = null;
            List<CodeElement2> innerMembers = null;
            string shortName, cleanName;
            CodeElement2 innerType;
            ElementBase innerType2;
            string fullName;
            CodeElementKind elementKind;
            bool found = false;
            string line = null;

            // Only interfaces listed on the parent type are considered; each one found adds at
            // most one entry.
            declarations = this.ParentElement.GetInterfaceRefs(scope, typeRelation);
            if (declarations != null)
            {
                fullName = this.Name;
                elementKind = this.ElementKind;
                foreach (SymbolRef typeDecl in declarations)
                {
                    found = false;
                    cleanName = typeDecl.FullName;
                    shortName = StringHelper.GetUnqualifiedTypeName(cleanName, AssemblyOrigin.CSharp);

                    // A member name starting with the interface's short or full name and a dot is
                    // an explicit implementation, and the rest of the name becomes the entry;
                    // 'IDisposable.Dispose' against System.IDisposable gives 'Dispose'.
                    if (fullName.StartsWith(shortName + ".", StringComparison.Ordinal))
                    {
                        line = StringHelper.GetTextAfter(fullName, shortName + ".", SplitMode.First, TrimMode.None);
                        found = true;
                    }
                    else if (fullName.StartsWith(cleanName + ".", StringComparison.Ordinal))
                    {
                        line = StringHelper.GetTextAfter(fullName, cleanName + ".", SplitMode.First, TrimMode.None);
                        found = true;
                    }
                    else
                    {
                        // Otherwise a source interface must have a member of the same name and
                        // kind among its children.
                        innerType = typeDecl.SourceElement;
                        if (innerType != null)
                        {
                            innerMembers = innerType.GetChildren(ChildFilter.Accessors);
                            if (innerMembers != null)
                            {
                                if (ElementKindHelper.FindElementByNameAndKind(innerMembers, fullName, new CodeElementKind[] { elementKind }) != null)
                                {
                                    line = fullName;
                                    found = true;
                                }
                            }
                        }
                        else
                        {
                            // A compiled interface is asked by ElementBase.HasMember for the same
                            // name and kind.
                            innerType2 = typeDecl.CompiledType;
                            if (innerType2 != null)
                            {
                                line = fullName;
                                found = innerType2.HasMember(line, elementKind);
                            }
                        }
                    }

                    // Only a found match with non-empty text becomes an entry.
                    if (found && !string.IsNullOrEmpty(line))
                    {
                        item = new RelationEntry(typeDecl, line);
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the names listed in the clause of the method.</summary>
        public List<string> GetCompositeNames()
        {
            List<string> result = null;
            string implements = null;
            string keyword = null;
            string implementsLine = null;
            string impl = null;
            CodeElementKind elementKind = this.ElementKind;

            // Only live methods have such names. The result is null, not an empty list, when the
            // language has no keyword or nothing follows it.
            switch (elementKind)
            {
                case CodeElementKind.Method:
                    if (this.element != null)
                    {
                        implements = CodeSnippets.GetItemComment(this.host, this, InitializerMode.Full, AttributeMode.Cleaned);
                        keyword = KnownMarkers.GetMethodImplementsKeyword(this.Language);
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            // The names after the first occurrence of the method implements
                            // keyword are split at commas and trimmed.
                            implementsLine = StringHelper.SuffixAfter(implements, keyword, SplitMode.First, TrimMode.None);
                            if (!string.IsNullOrEmpty(implementsLine))
                            {
                                // Entries are consumed from the front of the remaining text until
                                // it is empty.
                                result = new List<string>();
                                while (!string.IsNullOrEmpty(implementsLine))
                                {
                                    impl = StringHelper.GetFirstOrLastPart(implementsLine, ",", SplitMode.Last, TrimMode.None);
                                    if (!string.IsNullOrEmpty(impl))
                                    {
                                        implementsLine = StringHelper.GetTextAfter(implementsLine, ",", SplitMode.First, TrimMode.None);
                                        implementsLine = implementsLine.Trim();
                                        result.Add(impl.Trim());
                                    }
                                }
                            }
                        }
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets the parameters.</summary>
        public List<CodeElement2> Parameters
        {
            get
            {
                // Live elements load parameters once. A null load result is not cached, so the
                // load is retried on the next access.
                if (this.element != null)
                {
                    if (this.parameters == null)
                    {
                        this.parameters = this.LoadParameters();
                    }
                }

                return this.parameters;
            }
        }

        /// <summary>Gets the generic parameters.</summary>
        public List<CodeElement2> NestedMembers
        {
            get
            {
                // Generic parameters are parsed once from the name of a live element; stored
                // elements return the field, which the constructors set to null.
                if (this.element != null)
                {
                    if (this.nestedMembers == null)
                    {
                        this.nestedMembers = this.ParseGenericParameters();
                    }
                }

                return this.nestedMembers;
            }
        }

        /// <summary>Parses the generic parameters from the name.</summary>
        private List<CodeElement2> ParseGenericParameters()
        {
            List<CodeElement2> result = null;

            try
            {
                // Uses Name, so generic arguments appended by ComputeName are part of the text
                // parsed here.
                string elementName = this.Name;

                if (!string.IsNullOrEmpty(elementName))
                {
                    string genericStart = KnownMarkers.GetGenericOpen(this.Language);
                    string genericEnd = KnownMarkers.GetGenericClose(this.Language);

                    if (!string.IsNullOrEmpty(genericStart) && !string.IsNullOrEmpty(genericEnd))
                    {
                        // Text between the generic open and close markers is split at commas.
                        string arguments = StringHelper.GetTextBetween(elementName, genericStart, genericEnd);

                        if (!string.IsNullOrEmpty(arguments))
                        {
                            result = new List<CodeElement2>();
                            string[] items = arguments.Split(',');
                            CodeElementAdapter genericParameter;
                            string parameterName, part;
                            foreach (string item in items)
                            {
                                part = item.Trim();
                                // Each trimmed item keeps the part after its last space as the
                                // name and the whole item as its declaration, so 'Of TKey' gives
                                // the name TKey.
                                parameterName = StringHelper.GetFirstOrLastPart(part, " ", SplitMode.Last, TrimMode.None);
                                // Each generic parameter is a stored-mode adapter of kind None
                                // with default access, no parent and no positions, sharing this
                                // element's document.
                                genericParameter = new CodeElementAdapter(this.host, parameterName, CodeElementKind.None, AccessKind.Default, null, null, null, "", "", ArrayFlag.None, 0, ImageKind.Unknown, part, this.ContextRecord, false, false, false, false, false, false, false, false, null);
                                result.Add(genericParameter);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Loads the parameters from the code model.</summary>
        private List<CodeElement2> LoadParameters()
        {
            CodeElement2 parentElement = null;
            EnvDTE80.CodeProperty2 property2 = null;
            CodeProperty property = null;
            CodeFunction function = null;
            CodeDelegate codeDelegate = null;
            List<CodeElement2> result = null;

            try
            {
                // Functions under an event get an empty list: event accessors are not given
                // parameters here.
                if (this.element is CodeFunction)
                {
                    parentElement = this.ParentElement;
                    // For any other function the code model parameters are wrapped with this
                    // adapter as parent, then given their modifiers.
                    if (parentElement != null && parentElement.ElementKind == CodeElementKind.Event)
                    {
                        result = new List<CodeElement2>();
                    }
                    else
                    {
                        function = this.AsCodeFunction();
                        if (function != null)
                        {
                            result = this.host.WrapCodeElements(function.Parameters, this.document, this);
                            this.ApplyParameterModifiers(result);
                        }
                    }
                }
                else if (this.element is CodeDelegate)
                {
                    codeDelegate = this.AsCodeDelegate();
                    if (codeDelegate != null)
                    {
                        result = this.host.WrapCodeElements(codeDelegate.Parameters, this.document, this);
                        this.ApplyParameterModifiers(result);
                    }
                }
                else if (this.element is EnvDTE80.CodeProperty2)
                {
                    // CodeProperty2 is tested before CodeProperty so its own parameter list takes
                    // precedence.
                    property2 = this.AsCodeProperty2();
                    if (property2 != null)
                    {
                        result = this.host.WrapCodeElements(property2.Parameters, this.document, this);
                        this.ApplyParameterModifiers(result);
                    }
                }
                else if (this.element is CodeProperty)
                {
                    property = this.AsCodeProperty();
                    if (property != null)
                    {
                        // A plain CodeProperty borrows its parameters from the getter, or from the
                        // setter when there is no getter; a property with neither gets an empty
                        // list.
                        function = property.Getter;

                        if (function == null)
                        {
                            function = property.Setter;
                        }

                        if (function == null)
                        {
                            result = new List<CodeElement2>();
                        }
                        else
                        {
                            result = this.host.WrapCodeElements(function.Parameters, this.document, this);
                            this.ApplyParameterModifiers(result);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Assigns the modifiers written in the declaration to the parameters.</summary>
        private void ApplyParameterModifiers(List<CodeElement2> elementParameters)
        {
            string s = null;
            int i = 0;
            string rankMarker = null;
            CodeElement2 parentElement = null;
            string remaining = null;
            AssemblyOrigin documentLanguage;
            string modifier = null;
            string listStart = null;

            if (elementParameters != null)
            {
                if (elementParameters.Count > 0)
                {
                    // The text to scan is the parent property's declaration when the parent is a
                    // property, otherwise this element's own declaration.
                    parentElement = this.ParentElement;
                    if (parentElement != null)
                    {
                        if (parentElement.ElementKind == CodeElementKind.Property)
                        {
                            s = parentElement.DeclaredNamespace;
                        }
                    }

                    // An empty parent declaration also falls back to the element's own text.
                    if (string.IsNullOrEmpty(s))
                    {
                        s = this.DeclaredNamespace;
                    }

                    if (!string.IsNullOrEmpty(s))
                    {
                        // The document must be set here, since its language chooses the markers.
                        documentLanguage = this.ContextRecord.Language;

                        // Properties use the property parameter list marker, everything else the
                        // method parameter list marker.
                        if (this.ElementKind == CodeElementKind.Property)
                        {
                            listStart = KnownMarkers.GetPropertyParameterListOpen(documentLanguage);
                        }
                        else
                        {
                            listStart = KnownMarkers.GetMethodParameterListOpen(documentLanguage);
                        }

                        // The text is cut one character past the first list open marker, so only
                        // the parameter list and what follows remain.
                        i = s.IndexOf(listStart, StringComparison.Ordinal);
                        if (i >= 0)
                        {
                            s = s.Substring(i + 1);
                        }

                        // Commas right after a rank marker are removed repeatedly, so with '(' as
                        // marker 'x(,,)' becomes 'x(,)' and then 'x()'; array rank commas can then
                        // no longer be mistaken for parameter separators.
                        rankMarker = KnownMarkers.GetArrayRankOpen(documentLanguage);

                        while (true)
                        {
                            if (s.IndexOf(rankMarker + ",", StringComparison.Ordinal) >= 0)
                            {
                                s = s.Replace(rankMarker + ",", rankMarker);
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Parameters are processed in order: each call extracts one parameter's
                        // modifier, stores it as OverrideName, and returns the unconsumed rest of
                        // the text for the next parameter.
                        foreach (CodeElementAdapter parameter in elementParameters)
                        {
                            modifier = CodeSnippets.ExtractModifier(parameter.Name, this.Language, s, ref remaining);
                            parameter.OverrideName = modifier;
                            s = remaining;
                        }
                    }
                }
            }
        }

        /// <summary>Gets the children.</summary>
        public List<CodeElement2> GetChildren(ChildFilter filter)
        {
            List<CodeElement2> result = null;

            try
            {
                // Only live namespaces, types, properties and events have children; all other
                // cases end with an empty list.
                if (this.element != null)
                {
                    CodeElementKind elementKind = this.ElementKind;
                    switch (elementKind)
                    {
                        case CodeElementKind.Namespace:
                            result = this.GetNamespaceMembers();
                            break;
                        case CodeElementKind.Class:
                            // A class returns the members of all its partial parts when the filter
                            // includes AllParts, otherwise only the members of this part.
                            if ((filter & ChildFilter.AllParts) != 0)
                            {
                                result = this.GetAllPartsMembers();
                            }
                            else
                            {
                                result = this.GetTypeMembers();
                            }

                            break;
                        case CodeElementKind.Enum:
                        case CodeElementKind.Struct:
                        case CodeElementKind.Interface:
                        case CodeElementKind.Module:
                            result = this.GetTypeMembers();
                            break;
                        case CodeElementKind.Property:
                            result = this.GetPropertyAccessors(filter);
                            break;
                        case CodeElementKind.Event:
                            result = this.GetEventAccessors(filter);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            // The result is never null: failures and kinds without children give an empty list.
            if (result == null)
            {
                result = new List<CodeElement2>();
            }

            return result;
        }

        /// <summary>Gets the accessors of the event.</summary>
        private List<CodeElement2> GetEventAccessors(ChildFilter filter)
        {
            List<CodeElement2> result = null;
            CodeElement2 accessor = null;

            // Without the Accessors flag null is returned, which GetChildren turns into an empty
            // list.
            if ((filter & ChildFilter.Accessors) != 0)
            {
                List<CodeElement2> items = new List<CodeElement2>();
                accessor = this.AdderElement;
                if (accessor != null)
                {
                    items.Add(accessor);
                }

                accessor = this.RemoverElement;
                if (accessor != null)
                {
                    items.Add(accessor);
                }

                accessor = this.ThrowerElement;
                if (accessor != null)
                {
                    items.Add(accessor);
                }

                // Present accessors are sorted by declaration start line; accessors without
                // positions compare as equal.
                items.Sort(new OffsetComparer());
                result = new List<CodeElement2>(items);
            }

            return result;
        }

        /// <summary>Gets the members of all the parts of the class.</summary>
        private List<CodeElement2> GetAllPartsMembers()
        {
            List<CodeElement2> parts;
            List<CodeElement2> result = new List<CodeElement2>();

            // A class that is not CodeClass2, or whose parts cannot be read, gives an empty list.
            parts = this.GetPartsList();
            if (parts != null)
            {
                List<CodeElement2> children;
                CodeElementAdapter partAdapter;
                CodeClass partClass;

                foreach (CodeElement2 part in parts)
                {
                    // Each part must be an adapter over a CodeClass; other parts are skipped.
                    partAdapter = (CodeElementAdapter)part;
                    partClass = partAdapter.NativeElement as CodeClass;
                    if (partClass != null)
                    {
                        // Members are wrapped with their own part's document, so each member keeps
                        // the file it was declared in, while all of them get this adapter as
                        // parent.
                        children = this.host.WrapCodeElements(partClass.Members, partAdapter.ContextRecord, this);
                        if (children != null)
                        {
                            foreach (CodeElement2 child in children)
                            {
                                result.Add(child);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the members of the type.</summary>
        private List<CodeElement2> GetTypeMembers()
        {
            List<CodeElement2> result = null;
            CodeType type = this.AsCodeType();

            // Non-types and stored elements give null.
            if (type != null)
            {
                result = this.host.WrapCodeElements(type.Members, this.document, this);
            }

            return result;
        }

        /// <summary>Gets the accessors of the property.</summary>
        private List<CodeElement2> GetPropertyAccessors(ChildFilter filter)
        {
            List<CodeElement2> result = null;
            CodeElement2 accessor = null;

            // Without the Accessors flag null is returned, which GetChildren turns into an empty
            // list.
            if ((filter & ChildFilter.Accessors) != 0)
            {
                List<CodeElement2> items = new List<CodeElement2>();
                accessor = this.SetterElement;
                if (accessor != null)
                {
                    items.Add(accessor);
                }

                accessor = this.GetterElement;
                if (accessor != null)
                {
                    items.Add(accessor);
                }

                // Both accessors are collected and then sorted by start line, so the order of the
                // two adds has no effect on the result.
                items.Sort(new OffsetComparer());
                result = new List<CodeElement2>(items);
            }

            return result;
        }

        /// <summary>Gets the members of the namespace.</summary>
        private List<CodeElement2> GetNamespaceMembers()
        {
            List<CodeElement2> result = new List<CodeElement2>();
            CodeNamespace ns = null;
            AssemblyFolder model = null;
            IHierarchyNode parentDocument = null;
            List<CodeElement2> modelElements = null;
            CodeElement2 itemParent = null;

            // Elements that are not namespaces give an empty list.
            ns = this.AsCodeNamespace();
            if (ns != null)
            {
                // The project's root namespace does not use its code model members; instead every
                // item in the document model whose parent has this namespace's qualified name is
                // collected.
                if (this.IsModuleScope)
                {
                    parentDocument = this.ContextRecord;
                    if (parentDocument != null)
                    {
                        model = parentDocument.DocumentModel;
                        if (model != null)
                        {
                            modelElements = model.CodeItems;
                            if (modelElements != null)
                            {
                                foreach (CodeElementAdapter item in modelElements)
                                {
                                    // Items without a parent are skipped; ParentElement returns no
                                    // parent for items whose parent is the root namespace itself.
                                    itemParent = item.ParentElement;
                                    if (itemParent != null)
                                    {
                                        if (itemParent.QualifiedName == this.QualifiedName)
                                        {
                                            result.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Other namespaces use their code model members.
                    result = this.host.WrapCodeElements(ns.Members, this.document, this);
                    if (result != null)
                    {
                        if (result.Count == 0)
                        {
                            // For languages CodeSnippets.IsCppKind accepts, an empty member list
                            // falls back to scanning the document's elements for ones positioned
                            // inside this namespace.
                            if (CodeSnippets.IsCppKind(this.Language))
                            {
                                parentDocument = this.ContextRecord;
                                if (parentDocument != null)
                                {
                                    result = FindContainedElements(this, parentDocument.CodeElements);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Finds the elements contained in the given element.</summary>
        private static List<CodeElement2> FindContainedElements(CodeElement2 container, List<CodeElement2> candidates)
        {
            List<CodeElement2> result = null;
            EditSpan elementStart = null;
            EditSpan elementEnd = null;
            EditSpan candidateStart = null;
            EditSpan candidateEnd = null;

            if (container != null)
            {
                if (candidates != null)
                {
                    // Any error while reading the container's span is ignored and leaves the
                    // points null, which gives a null result.
                    try
                    {
                        elementStart = container.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                        elementEnd = container.GetSpan(RangeEnd.End, SearchMode.Whole);
                    }
                    catch (Exception)
                    {
                    }

                    // No container span, or no candidates, gives null instead of an empty list.
                    if (elementStart != null && elementEnd != null)
                    {
                        if (candidates.Count > 0)
                        {
                            result = new List<CodeElement2>();
                            foreach (CodeElementAdapter candidate in candidates)
                            {
                                // The container itself is skipped by qualified name.
                                if (candidate.QualifiedName != container.QualifiedName)
                                {
                                    candidateStart = null;
                                    candidateEnd = null;
                                    try
                                    {
                                        candidateStart = candidate.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                                        candidateEnd = candidate.GetSpan(RangeEnd.End, SearchMode.Whole);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (candidateStart != null && candidateEnd != null)
                                    {
                                        // Containment is strict by line: a candidate must start on
                                        // a later line and end on an earlier line than the
                                        // container, so one sharing the container's first or last
                                        // line is left out.
                                        if (elementStart.Line < candidateStart.Line && candidateEnd.Line < elementEnd.Line)
                                        {
                                            result.Add(candidate);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the namespace is the root namespace of the document.</summary>
        internal bool IsModuleScope
        {
            get
            {
                bool result = false;
                IHierarchyNode currentDocument = null;
                AssemblyFolder model;
                string rootName = null;

                // True only for a namespace whose qualified name equals the document model's root
                // namespace; ParentElement uses this to end parent chains below the root
                // namespace.
                if (this.ElementKind == CodeElementKind.Namespace)
                {
                    currentDocument = this.ContextRecord;
                    if (currentDocument != null)
                    {
                        model = currentDocument.DocumentModel;
                        if (model != null)
                        {
                            rootName = model.RootNamespace;
                            if (this.QualifiedName == rootName)
                            {
                                result = true;
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// The As helpers below cast the live element to one code model interface each, giving null
        /// when the element is of another kind or when the adapter is in stored mode.
        /// </summary>
        private CodeType AsCodeType()
        {
            return this.element as CodeType;
        }

        private EnvDTE80.CodeImport AsCodeImport()
        {
            return this.element as EnvDTE80.CodeImport;
        }

        private CodeNamespace AsCodeNamespace()
        {
            return this.element as CodeNamespace;
        }

        private EnvDTE80.CodeInterface2 AsCodeInterface2()
        {
            return this.element as EnvDTE80.CodeInterface2;
        }

        private CodeProperty AsCodeProperty()
        {
            return this.element as CodeProperty;
        }

        private EnvDTE80.CodeProperty2 AsCodeProperty2()
        {
            return this.element as EnvDTE80.CodeProperty2;
        }

        private EnvDTE80.CodeClass2 AsCodeClass2()
        {
            return this.element as EnvDTE80.CodeClass2;
        }

        private EnvDTE80.CodeEvent AsCodeEvent()
        {
            return this.element as EnvDTE80.CodeEvent;
        }

        private CodeVariable AsCodeVariable()
        {
            return this.element as CodeVariable;
        }

        private CodeClass AsCodeClass()
        {
            return this.element as CodeClass;
        }

        private CodeDelegate AsCodeDelegate()
        {
            return this.element as CodeDelegate;
        }

        private EnvDTE80.CodeDelegate2 AsCodeDelegate2()
        {
            return this.element as EnvDTE80.CodeDelegate2;
        }

        /// <summary>Gets the value of the attribute.</summary>
        public string GetAttributeValueText()
        {
            CodeAttribute codeAttribute = null;
            object value = null;
            string result = "";

            // Only attributes have a value; others give an empty string.
            codeAttribute = this.AsCodeAttribute();
            if (codeAttribute != null)
            {
                try
                {
                    // The value is converted with ToString; a null value or a non-fatal read
                    // failure gives an empty string.
                    value = codeAttribute.Value;
                    if (value != null)
                    {
                        result = value.ToString();
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        private CodeAttribute AsCodeAttribute()
        {
            return this.element as CodeAttribute;
        }

        private CodeParameter AsCodeParameter()
        {
            return this.element as CodeParameter;
        }

        private EnvDTE80.CodeParameter2 AsCodeParameter2()
        {
            return this.element as EnvDTE80.CodeParameter2;
        }

        private CodeStruct AsCodeStruct()
        {
            return this.element as CodeStruct;
        }

        private EnvDTE80.CodeStruct2 AsCodeStruct2()
        {
            return this.element as EnvDTE80.CodeStruct2;
        }

        private CodeFunction AsCodeFunction()
        {
            return this.element as CodeFunction;
        }

        private EnvDTE80.CodeFunction2 AsCodeFunction2()
        {
            return this.element as EnvDTE80.CodeFunction2;
        }

        /// <summary>Gets the start or end point of the given part.</summary>
        public EditSpan GetSpan(RangeEnd locType, SearchMode mode)
        {
            EditSpan result = null;

            try
            {
                // Stored elements rebuild points from saved coordinates; live elements ask the
                // code model. A non-fatal error gives null.
                if (this.element == null)
                {
                    switch (locType)
                    {
                        case RangeEnd.Start:
                            result = this.GetStoredStart(mode);
                            break;
                        case RangeEnd.End:
                            result = this.GetStoredEnd(mode);
                            break;
                    }
                }
                else
                {
                    // Live requests may be adjusted per language and part after the code model
                    // answers.
                    result = this.GetSpanFromElement(locType, mode);
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Determines whether the part can be resolved.</summary>
        private bool CanResolvePart(SearchMode mode)
        {
            bool result = true;

            // Only body requests are gated: when EnsureBody silently reports no body, no body
            // point is returned.
            if (mode == SearchMode.Body)
            {
                if (!this.EnsureBody(ErrorMode.Silent))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>Gets the point of the part from the code model element.</summary>
        private EditSpan GetSpanFromElement(RangeEnd locType, SearchMode mode)
        {
            EditSpan result = null;

            try
            {
                // A failed gate, or a non-fatal error in any branch below, gives null.
                if (this.CanResolvePart(mode))
                {
                    // Names are found by text search from the declaration start; a C# declaration
                    // end is derived from the body start; every other request is mapped to a code
                    // model part.
                    if (mode == SearchMode.Name)
                    {
                        result = this.GetNameSpan(locType);
                    }
                    else if (this.Language == AssemblyOrigin.CSharp && locType == RangeEnd.End && mode == SearchMode.Declaration)
                    {
                        result = this.GetCSharpDeclarationEnd();
                    }
                    else
                    {
                        result = this.GetSpanFromPart(locType, mode);
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>Adjusts the line of the point.</summary>
        private void AdjustSpan(EditSpan point, RangeEnd locType, SearchMode mode)
        {
            EditSpan adjusted = null;

            if (point != null)
            {
                // Some adjusters move the given point in place and others return a new point; in
                // every case only the returned line is applied, and the given point keeps its
                // current column.
                switch (locType)
                {
                    case RangeEnd.Start:
                        adjusted = this.AdjustStart(mode, point);
                        break;
                    case RangeEnd.End:
                        adjusted = this.AdjustEnd(mode, point);
                        break;
                }

                // A null adjusted point leaves the point where it was.
                if (adjusted != null)
                {
                    point.TryMoveTo(adjusted.Line, point.CharOffset);
                }
            }
        }

        /// <summary>Gets the point of the part using the code model.</summary>
        private EditSpan GetSpanFromPart(RangeEnd locType, SearchMode mode)
        {
            vsCMPart part;
            TextPoint textPoint = null;
            EditSpan result = null;

            // An unknown SearchMode throws here; the caller catches it unless it is flagged fatal.
            part = GetPart(locType, mode);

            switch (locType)
            {
                case RangeEnd.Start:
                    // Code model failures are swallowed, so a missing part leads to the C#
                    // fallbacks below.
                    try
                    {
                        textPoint = this.element.GetStartPoint(part);
                    }
                    catch
                    {
                    }

                    // Without a code model body start, a C# element gets one from
                    // CodeSnippets.FindInlineComment.
                    if (textPoint == null)
                    {
                        if (this.Language == AssemblyOrigin.CSharp && locType == RangeEnd.Start && mode == SearchMode.Body)
                        {
                            result = CodeSnippets.FindInlineComment(this);
                        }
                    }

                    break;
                case RangeEnd.End:
                    try
                    {
                        textPoint = this.element.GetEndPoint(part);
                    }
                    catch
                    {
                    }

                    // Without a code model body end, a C# element gets one from
                    // CodeSnippets.FindCommentTail.
                    if (textPoint == null)
                    {
                        if (this.Language == AssemblyOrigin.CSharp && locType == RangeEnd.End && mode == SearchMode.Body)
                        {
                            result = CodeSnippets.FindCommentTail(this);
                        }
                    }

                    break;
            }

            // Only code model points are converted and adjusted; fallback points are returned
            // without adjustment.
            if (textPoint != null)
            {
                result = this.CreateSpan(locType, mode, textPoint);
            }

            return result;
        }

        /// <summary>Creates the adjusted point.</summary>
        private EditSpan CreateSpan(RangeEnd locType, SearchMode mode, TextPoint textPoint)
        {
            // The text point becomes an EditSpan and is then adjusted for the part and the end it
            // stands for.
            EditSpan result = TextCursor.FromTextPoint(this.host, textPoint);
            this.AdjustSpan(result, locType, mode);
            return result;
        }

        /// <summary>Gets the end of a C# declaration.</summary>
        private EditSpan GetCSharpDeclarationEnd()
        {
            EditSpan result = null;
            EditSpan wholeStart = null;
            EditSpan bodyStart = null;
            TextPoint textPoint = null;

            // Only elements with a body use the trailing-span search.
            if (this.EnsureBody(ErrorMode.Silent))
            {
                // The whole element's start, with attributes, bounds the search together with the
                // body start.
                textPoint = this.element.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
                wholeStart = TextCursor.FromTextPoint(this.host, textPoint);
                bodyStart = this.GetSpanFromElement(RangeEnd.Start, SearchMode.Body);
                result = CodeSnippets.FindTrailingSpan(bodyStart, wholeStart);
            }

            // Bodiless elements, or a search that finds nothing, use the whole element's end as
            // the declaration end.
            if (result == null)
            {
                result = this.GetSpanFromElement(RangeEnd.End, SearchMode.Whole);
            }

            return result;
        }

        /// <summary>Gets the point of the name.</summary>
        private EditSpan GetNameSpan(RangeEnd locType)
        {
            EditSpan result = null;
            EditSpan declarationStart = null;
            EditSpan nameStart = null;
            EditSpan nameEnd = null;

            // The name is located by CodeSnippets.TryGetInnerSpans starting from the declaration
            // start; a failed search gives null.
            declarationStart = this.GetSpanFromElement(RangeEnd.Start, SearchMode.Declaration);
            if (CodeSnippets.TryGetInnerSpans(this, declarationStart, ref nameStart, ref nameEnd))
            {
                switch (locType)
                {
                    case RangeEnd.Start:
                        result = nameStart;
                        break;
                    case RangeEnd.End:
                        result = nameEnd;
                        break;
                }
            }

            return result;
        }

        /// <summary>Gets the code model part.</summary>
        private static vsCMPart GetPart(RangeEnd locType, SearchMode mode)
        {
            vsCMPart result = default(vsCMPart);

            // Declaration starts and Whole both use the whole-with-attributes part; their
            // difference comes later from AdjustStart, which extends only Whole starts upward.
            switch (mode)
            {
                // A declaration ends at the end of the header part.
                case SearchMode.Declaration:
                    switch (locType)
                    {
                        case RangeEnd.Start:
                            result = vsCMPart.vsCMPartWholeWithAttributes;
                            break;
                        case RangeEnd.End:
                            result = vsCMPart.vsCMPartHeader;
                            break;
                    }

                    break;
                case SearchMode.Body:
                    result = vsCMPart.vsCMPartBody;
                    break;
                case SearchMode.Whole:
                    result = vsCMPart.vsCMPartWholeWithAttributes;
                    break;
                case SearchMode.Name:
                    result = vsCMPart.vsCMPartName;
                    break;
                // Any mode not listed throws; GetSpanFromElement catches it unless FileUtilities
                // flags it as fatal.
                default:
                    throw new InvalidOperationException(mode.ToString() + " is not a valid value");
            }

            return result;
        }

        /// <summary>Gets the stored start point.</summary>
        private EditSpan GetStoredStart(SearchMode mode)
        {
            EditSpan result = null;
            // The document must be set and its CodeDocument must be a DocumentTextAccessor.
            DocumentTextAccessor accessor = (DocumentTextAccessor)this.document.CodeDocument;

            // Stored elements have no body points, so Body gives null.
            switch (mode)
            {
                case SearchMode.Body:
                    break;
                case SearchMode.Whole:
                    // A new edit point is moved to the saved coordinates; the TryMoveTo result is
                    // not checked, so the point is returned even if the move failed.
                    result = accessor.CreateEditPoint();
                    result.TryMoveTo(this.wholeStartLine, this.wholeStartColumn);
                    break;
                case SearchMode.Declaration:
                    result = accessor.CreateEditPoint();
                    result.TryMoveTo(this.declarationStartLine, this.declarationStartColumn);
                    break;
                // The name is searched within the saved declaration span.
                case SearchMode.Name:
                    result = this.FindNameSpan(RangeEnd.Start);
                    break;
            }

            return result;
        }

        /// <summary>Gets the stored end point.</summary>
        private EditSpan GetStoredEnd(SearchMode mode)
        {
            EditSpan result = null;
            DocumentTextAccessor accessor = (DocumentTextAccessor)this.document.CodeDocument;

            switch (mode)
            {
                // Same rules as GetStoredStart, using the saved end coordinates.
                case SearchMode.Body:
                    break;
                case SearchMode.Whole:
                    result = accessor.CreateEditPoint();
                    result.TryMoveTo(this.wholeEndLine, this.wholeEndColumn);
                    break;
                case SearchMode.Declaration:
                    result = accessor.CreateEditPoint();
                    result.TryMoveTo(this.declarationEndLine, this.declarationEndColumn);
                    break;
                case SearchMode.Name:
                    result = this.FindNameSpan(RangeEnd.End);
                    break;
            }

            return result;
        }

        /// <summary>Aligns the start of a C# body.</summary>
        private EditSpan AlignBodyStart(EditSpan refPoint)
        {
            string s = null;
            EditSpan result = refPoint;

            // The text from column 1 of the body start's line to the point decides the alignment.
            s = this.document.CodeDocument.TextBetweenPoints(refPoint.Line, 1, refPoint.Line, refPoint.CharOffset);
            // When only whitespace precedes the body start, it moves to column 1 so the line's
            // indentation belongs to the body.
            if (string.IsNullOrEmpty(s.Trim()))
            {
                refPoint.Move(CursorMove.LineStart);
            }
            else if (refPoint.GetTextMovedBy(CursorMove.NextChar) == " ")
            {
                // Otherwise one following space is skipped, so the body begins at the next
                // character.
                refPoint.Move(CursorMove.NextChar);
            }

            return result;
        }

        /// <summary>Skips the inherits and implements lines of a Visual Basic class.</summary>
        private EditSpan SkipInheritsLines()
        {
            string tmpLine = null;
            string inheritsKeyword = null;
            string implementsKeyword = null;

            // The keywords come from KnownMarkers for Visual Basic.
            inheritsKeyword = KnownMarkers.GetInheritsStatementKeyword(AssemblyOrigin.VisualBasic);
            implementsKeyword = KnownMarkers.GetInterfaceImplementsKeyword(AssemblyOrigin.VisualBasic);
            // Starts on the name's line and steps to the next line.
            EditSpan result = this.GetSpan(RangeEnd.Start, SearchMode.Name);
            result.Move(CursorMove.NextLine);
            tmpLine = result.ReadLines(1).TrimStart();
            if (tmpLine.StartsWith(inheritsKeyword, StringComparison.OrdinalIgnoreCase) || tmpLine.StartsWith(implementsKeyword, StringComparison.OrdinalIgnoreCase))
            {
                result.Move(CursorMove.NextLine);
                tmpLine = result.ReadLines(1).TrimStart();
                if (tmpLine.StartsWith(inheritsKeyword, StringComparison.OrdinalIgnoreCase) || tmpLine.StartsWith(implementsKeyword, StringComparison.OrdinalIgnoreCase))
                {
                    result.Move(CursorMove.NextLine);
                }
            }

            return result;
        }

        /// <summary>Skips the continued lines of a Visual Basic declaration.</summary>
        private EditSpan SkipContinuationLines()
        {
            string tmpLine = null;
            string tmpLine2 = "";
            string matcher;

            EditSpan result = this.GetSpan(RangeEnd.Start, SearchMode.Name);
            // The declaration keyword for this kind is looked for on the name's line; when it is
            // missing the point stays on the name's line.
            matcher = KnownMarkers.GetDeclarationKeyword(AssemblyOrigin.VisualBasic, this.ElementKind);
            tmpLine = result.ReadLines(1).Trim();
            if (tmpLine.Contains(matcher))
            {
                result.Move(CursorMove.NextLine);
                tmpLine2 = result.ReadLines(1).Trim();
                // The point keeps moving down while KnownMarkers.IsContinuationLine says the next
                // line continues the previous one, so it ends on the first line that does not
                // continue the declaration.
                while (KnownMarkers.IsContinuationLine((IAdapterHostProvider)this.host, AssemblyOrigin.VisualBasic, tmpLine, tmpLine2))
                {
                    tmpLine = tmpLine2;
                    result.Move(CursorMove.NextLine);
                    tmpLine2 = result.ReadLines(1).Trim();
                }
            }

            return result;
        }

        /// <summary>Adjusts the start of a Visual Basic body.</summary>
        private EditSpan AdjustVisualBasicBodyStart(EditSpan refPoint)
        {
            EditSpan result = refPoint;
            FrameworkVersion version = this.host.FrameworkVersion;

            // Framework versions 4 and 5 only skip inherits lines for classes.
            switch (version)
            {
                case FrameworkVersion.Version4:
                case FrameworkVersion.Version5:
                    if (this.ElementKind == CodeElementKind.Class)
                    {
                        result = this.SkipInheritsLines();
                    }

                    break;
                // Versions 6 to 8 keep the code model body start unchanged.
                case FrameworkVersion.Version6:
                case FrameworkVersion.Version7:
                case FrameworkVersion.Version8:
                    break;
                default:
                    if (this.ElementKind == CodeElementKind.Class)
                    {
                        result = this.SkipInheritsLines();
                    }
                    else
                    {
                        result = this.SkipContinuationLines();
                    }

                    break;
            }

            return result;
        }

        /// <summary>Adjusts the start point.</summary>
        private EditSpan AdjustStart(SearchMode mode, EditSpan startPoint)
        {
            EditSpan result = null;
            AssemblyOrigin currentLanguage = this.Language;

            if (startPoint != null)
            {
                try
                {
                    result = startPoint;

                    // The given point is returned unless a rule below replaces it; declaration and
                    // name starts are kept as given.
                    switch (mode)
                    {
                        // Whole starts are extended upward over comments and multi-line
                        // attributes.
                        case SearchMode.Whole:
                            result = this.ExtendStartOverAttributes(startPoint);
                            break;
                        // Body starts are aligned for C# and Visual Basic; other languages keep
                        // the code model point.
                        case SearchMode.Body:
                            switch (currentLanguage)
                            {
                                case AssemblyOrigin.CSharp:
                                    result = this.AlignBodyStart(startPoint);
                                    break;
                                case AssemblyOrigin.VisualBasic:
                                    result = this.AdjustVisualBasicBodyStart(startPoint);
                                    break;
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether this is an assembly level attribute.</summary>
        private bool IsAssemblyAttribute()
        {
            bool returnValue = false;
            string ss;
            string assemblyPrefix = "";

            // Only attributes can be assembly-level; every other kind gives false.
            if (this.ElementKind == CodeElementKind.Attribute)
            {
                switch (this.Language)
                {
                    case AssemblyOrigin.CSharp:
                        assemblyPrefix = "[assembly:";
                        break;
                    case AssemblyOrigin.VisualBasic:
                        assemblyPrefix = "<Assembly:";
                        break;
                }

                if (!string.IsNullOrEmpty(assemblyPrefix))
                {
                    // The first line of the declaration, trimmed, must start with '[assembly:' for
                    // C# or '<Assembly:' for Visual Basic, ignoring case.
                    EditSpan activeElement = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    if (activeElement != null)
                    {
                        ss = activeElement.ReadLines(1);
                        if (!string.IsNullOrEmpty(ss))
                        {
                            ss = ss.Trim();
                            if (ss.StartsWith(assemblyPrefix, StringComparison.OrdinalIgnoreCase))
                            {
                                returnValue = true;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>Adjusts the end point.</summary>
        private EditSpan AdjustEnd(SearchMode mode, EditSpan endPoint)
        {
            EditSpan result = null;
            AssemblyOrigin currentLanguage;
            string terminator = null;

            switch (mode)
            {
                case SearchMode.Whole:
                case SearchMode.Declaration:
                    // An enum member's whole or declaration end takes in one trailing comma, so
                    // 'Red,' ends after the comma.
                    if (this.ElementKind == CodeElementKind.EnumMember)
                    {
                        if (endPoint.GetTextMovedBy(CursorMove.NextChar) == ",")
                        {
                            endPoint.Move(CursorMove.NextChar);
                        }
                    }

                    break;
                case SearchMode.Body:
                    if (endPoint != null)
                    {
                        currentLanguage = this.Language;
                        // A C# body end walks back one character at a time until the character
                        // before it is the language's body-end marker or no further move is
                        // possible, leaving the end just after that marker.
                        if (currentLanguage == AssemblyOrigin.CSharp)
                        {
                            terminator = KnownMarkers.GetBodyEnd(currentLanguage);
                            while (true)
                            {
                                if (endPoint.GetTextMovedBy(CursorMove.PreviousChar) == terminator)
                                {
                                    break;
                                }

                                if (!endPoint.Move(CursorMove.PreviousChar))
                                {
                                    break;
                                }
                            }
                        }
                    }

                    break;
            }

            // The returned point is a duplicate of the end point after the moves above; AdjustSpan
            // then applies its line to the original.
            if (result == null)
            {
                try
                {
                    if (endPoint != null)
                    {
                        result = endPoint.Duplicate();
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the code model element.</summary>
        public static CodeElementAdapter CreateFromElement(PackageHost host, CodeElement element, IHierarchyNode document, CodeElementAdapter parent = null)
        {
            CodeElementAdapter result = null;

            // A null element gives null instead of an adapter.
            if (element != null)
            {
                result = new CodeElementAdapter(host, element, document, parent);
            }

            return result;
        }

        /// <summary>
        /// These readers return the code model accessor function or null, swallowing non-fatal
        /// errors from properties or events whose accessors cannot be read.
        /// </summary>
        private static CodeFunction GetSetter(CodeProperty property)
        {
            CodeFunction result = null;

            if (property != null)
            {
                try
                {
                    result = property.Setter;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        private static CodeFunction GetGetter(CodeProperty property)
        {
            CodeFunction result = null;

            if (property != null)
            {
                try
                {
                    result = property.Getter;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        private static CodeFunction GetAdder(EnvDTE80.CodeEvent codeEvent)
        {
            CodeFunction result = null;

            if (codeEvent != null)
            {
                try
                {
                    result = codeEvent.Adder;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        private static CodeFunction GetRemover(EnvDTE80.CodeEvent codeEvent)
        {
            CodeFunction result = null;

            if (codeEvent != null)
            {
                try
                {
                    result = codeEvent.Remover;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The raise accessor is read only for languages that have a raise-event keyword; other
        /// languages get null without touching the code model.
        /// </summary>
        private static CodeFunction GetThrower(EnvDTE80.CodeEvent codeEvent, AssemblyOrigin targetLanguage)
        {
            CodeFunction result = null;

            if (codeEvent != null)
            {
                if (!string.IsNullOrEmpty(KnownMarkers.GetRaiseEventKeyword(targetLanguage)))
                {
                    try
                    {
                        result = codeEvent.Thrower;
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the adder of the event.</summary>
        public CodeElement2 AdderElement
        {
            get
            {
                CodeElementAdapter result = null;
                EnvDTE80.CodeEvent codeEvent = null;
                CodeFunction accessor = null;

                try
                {
                    // Each call wraps the accessor in a new adapter with no cached parent, so
                    // results are not shared between calls.
                    if (this.element != null)
                    {
                        codeEvent = this.AsCodeEvent();
                        if (codeEvent != null)
                        {
                            accessor = GetAdder(codeEvent);
                            if (accessor != null)
                            {
                                // Non-events and stored elements give null.
                                result = new CodeElementAdapter(this.host, (CodeElement)accessor, this.document, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the remover of the event.</summary>
        public CodeElement2 RemoverElement
        {
            get
            {
                CodeElementAdapter result = null;
                EnvDTE80.CodeEvent codeEvent = null;
                CodeFunction accessor = null;

                try
                {
                    // Same rules as AdderElement, for the remove accessor.
                    if (this.element != null)
                    {
                        codeEvent = this.AsCodeEvent();
                        if (codeEvent != null)
                        {
                            accessor = GetRemover(codeEvent);
                            if (accessor != null)
                            {
                                result = new CodeElementAdapter(this.host, (CodeElement)accessor, this.document, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the thrower of the event.</summary>
        public CodeElement2 ThrowerElement
        {
            get
            {
                CodeElementAdapter result = null;
                EnvDTE80.CodeEvent codeEvent = null;
                CodeFunction accessor = null;

                try
                {
                    if (this.element != null)
                    {
                        // Same rules as AdderElement, for the raise accessor, which exists only in
                        // languages with a raise keyword.
                        codeEvent = this.AsCodeEvent();
                        if (codeEvent != null)
                        {
                            accessor = GetThrower(codeEvent, this.Language);
                            if (accessor != null)
                            {
                                result = new CodeElementAdapter(this.host, (CodeElement)accessor, this.document, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the set accessor of the property.</summary>
        public CodeElement2 GetterElement
        {
            get
            {
                CodeElementAdapter result = null;
                CodeProperty property = null;
                CodeFunction accessor = null;

                try
                {
                    // Wraps the function that GetSetter reads from the property; null when there
                    // is none, for non-properties and for stored elements.
                    if (this.element != null)
                    {
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            // The accessor is read through GetSetter, which reads
                            // CodeProperty.Setter.
                            accessor = GetSetter(property);
                            if (accessor != null)
                            {
                                result = CreateFromElement(this.host, (CodeElement)accessor, this.document, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Determines whether the C# declaration contains the body marker.</summary>
        private bool ContainsBodyMarker()
        {
            bool result = false;

            // Only C# is checked; every other language gives false.
            if (this.Language == AssemblyOrigin.CSharp)
            {
                string text;
                EditSpan startPoint = this.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                EditSpan endPoint = this.GetSpan(RangeEnd.End, SearchMode.Whole);
                // The text from declaration start to whole end is searched for the expression body
                // marker from KnownMarkers.
                text = startPoint.GetTextTo(endPoint);
                string marker = KnownMarkers.GetExpressionBodyMarker(AssemblyOrigin.CSharp);
                if (!string.IsNullOrEmpty(marker) && text.Contains(marker))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>Gets the get accessor of the property.</summary>
        public CodeElement2 SetterElement
        {
            get
            {
                CodeElementAdapter result = null;
                CodeProperty property = null;
                CodeFunction accessor = null;

                try
                {
                    // Wraps the function that GetGetter reads from the property; null for
                    // non-properties and stored elements.
                    if (this.element != null)
                    {
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            // The accessor is read through GetGetter, which reads
                            // CodeProperty.Getter.
                            accessor = GetGetter(property);
                            if (accessor != null)
                            {
                                // A C# property whose text contains the expression body marker
                                // gives null, so an expression-bodied property reports no accessor
                                // here.
                                if (this.ContainsBodyMarker())
                                {
                                    accessor = null;
                                }
                            }

                            if (accessor != null)
                            {
                                result = CreateFromElement(this.host, (CodeElement)accessor, this.document, null);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the parts of a partial class.</summary>
        public List<CodeElement2> GetPartsList()
        {
            List<CodeElement2> result = null;
            EnvDTE80.CodeClass2 codeClass = null;
            CodeElements parts = null;
            ProjectItemAdapter partDocument = null;

            // Non-classes and classes that are not CodeClass2 give null.
            codeClass = this.AsCodeClass2();
            if (codeClass != null)
            {
                CodeElementAdapter partParent;
                try
                {
                    // A failure reading the parts is passed to the host's exception handler and
                    // leaves the result null.
                    parts = codeClass.Parts;
                }
                catch (Exception ex)
                {
                    this.host.HandleException(ex, "");
                }

                if (parts != null)
                {
                    // An empty parts collection means a single-part class, returned as a list
                    // holding only this adapter.
                    if (parts.Count == 0)
                    {
                        result = new List<CodeElement2>();
                        result.Add(this);
                    }
                    else
                    {
                        // Parts are wrapped with no document and no parent.
                        partDocument = null;
                        partParent = null;
                        result = this.host.WrapCodeElements(parts, partDocument, partParent);
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the implemented interfaces of classes and structs.</summary>
        private CodeElements GetImplementedInterfaces()
        {
            CodeElements result = null;
            CodeClass codeClass = null;
            CodeStruct codeStruct = null;

            // Only classes and structs list implemented interfaces; every other kind gives null.
            switch (this.ElementKind)
            {
                case CodeElementKind.Class:
                    codeClass = this.AsCodeClass();
                    if (codeClass != null)
                    {
                        try
                        {
                            result = codeClass.ImplementedInterfaces;
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }

                    break;
                case CodeElementKind.Struct:
                    codeStruct = this.AsCodeStruct();
                    if (codeStruct != null)
                    {
                        try
                        {
                            result = codeStruct.ImplementedInterfaces;
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets the symbols of the implemented interfaces.</summary>
        public List<SymbolRef> GetInterfaceRefs(SymbolScope scope, RelationKind typeRelation)
        {
            List<SymbolRef> result = new List<SymbolRef>();

            // Never null: a null scope or no interfaces give an empty list.
            if (scope != null)
            {
                SymbolRef symbol;
                // The interfaces are read from the code model on every call; this list is not
                // cached, unlike the base list.
                CodeElements interfaces = this.GetImplementedInterfaces();
                if (interfaces != null)
                {
                    try
                    {
                        // The enumerator is probed with FileUtilities.GetEnumeratorSafe before
                        // iterating, and a non-fatal failure during the loop keeps the symbols
                        // found so far.
                        if (FileUtilities.GetEnumeratorSafe(this.host, interfaces) != null)
                        {
                            foreach (CodeElement interfaceElement in interfaces)
                            {
                                // Interfaces the scope cannot resolve are skipped.
                                symbol = scope.FindSymbol(interfaceElement.FullName, typeRelation, this.ContextRecord, this);
                                if (symbol != null)
                                {
                                    result.Add(symbol);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the symbols of the base types.</summary>
        public List<SymbolRef> GetBaseRefs(SymbolScope scope)
        {
            CodeElements bases = null;
            CodeType type = null;

            // Filled only once; every later call returns the same list.
            if (this.baseRefs == null)
            {
                // The list is created before the scope test, so a first call with a null scope
                // caches an empty list and later calls return it even when given a scope.
                this.baseRefs = new List<SymbolRef>();
                if (scope != null)
                {
                    type = this.AsCodeType();
                    if (type != null)
                    {
                        try
                        {
                            bases = type.Bases;
                            if (bases != null)
                            {
                                try
                                {
                                    if (FileUtilities.GetEnumeratorSafe(this.host, bases) != null)
                                    {
                                        SymbolRef symbol;
                                        foreach (CodeElement baseElement in bases)
                                        {
                                            // Bases are resolved as definitions by their full
                                            // names; those the scope cannot resolve are skipped.
                                            symbol = scope.FindSymbol(baseElement.FullName, RelationKind.Definition, this.ContextRecord, this);
                                            if (symbol != null)
                                            {
                                                this.baseRefs.Add(symbol);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    if (FileUtilities.IsFatalException(ex))
                                    {
                                        throw;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }
                }
            }

            return this.baseRefs;
        }

        /// <summary>Gets the kind of the type reference.</summary>
        public vsCMTypeRef GetTypeKind()
        {
            CodeTypeRef typeRef = null;
            vsCMTypeRef result = vsCMTypeRef.vsCMTypeRefVoid;

            // Stored elements and elements without a type reference report void.
            if (this.element != null)
            {
                typeRef = this.GetTypeRef();
                if (typeRef != null)
                {
                    try
                    {
                        result = typeRef.TypeKind;
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets whether the type is an array.</summary>
        public ArrayFlag ArrayKindValue()
        {
            ArrayFlag result;

            // Stored elements return the saved flag; live ones derive it from the rank.
            if (this.element == null)
            {
                result = this.arrayKind;
            }
            else
            {
                if (this.GetArrayRank() > 0)
                {
                    result = ArrayFlag.Array;
                }
                else
                {
                    result = ArrayFlag.None;
                }
            }

            return result;
        }

        /// <summary>Gets the array rank of the type.</summary>
        private int GetArrayRank()
        {
            CodeTypeRef typeRef = null;
            int result = 0;
            string elementTypeName = null;
            bool isGeneric = false;
            string raw = null;
            EnvDTE80.CodeTypeRef2 typeRef2 = null;

            // Stored elements return the saved rank.
            if (this.element == null)
            {
                result = this.arrayRank;
            }
            else
            {
                raw = this.GetRawTypeName();
                if (!string.IsNullOrEmpty(raw))
                {
                    // The code model rank is read only when the written type contains '(' or '['
                    // after its first character; otherwise the rank is 0.
                    if (raw.IndexOf("(", StringComparison.Ordinal) > 0 || raw.IndexOf("[", StringComparison.Ordinal) > 0)
                    {
                        typeRef = this.GetTypeRef();
                        if (typeRef != null)
                        {
                            try
                            {
                                // A successful read gives the code model rank directly.
                                result = typeRef.Rank;
                            }
                            catch (Exception ex)
                            {
                                if (FileUtilities.IsFatalException(ex))
                                {
                                    throw;
                                }

                                // When reading the rank fails non-fatally and the type is not
                                // generic, the rank is parsed from the written text: with '[' as
                                // marker 'int[,]' gives 2. A generic type keeps 0.
                                isGeneric = false;
                                typeRef2 = typeRef as EnvDTE80.CodeTypeRef2;
                                if (typeRef2 != null)
                                {
                                    isGeneric = typeRef2.IsGeneric;
                                }

                                if (!isGeneric)
                                {
                                    this.ParseArrayDeclaration(raw, ref elementTypeName, ref result);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the alias of the import.</summary>
        public string GetImportAlias()
        {
            string result = "";
            EnvDTE80.CodeImport codeImport = null;

            // Non-imports give an empty string.
            codeImport = this.AsCodeImport();
            if (codeImport != null)
            {
                try
                {
                    result = codeImport.Alias;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            // A null alias from the code model becomes an empty string.
            if (result == null)
            {
                result = "";
            }

            return result;
        }

        /// <summary>Gets the namespace of the import.</summary>
        private string GetImportNamespace()
        {
            EnvDTE80.CodeImport codeImport = null;
            string result = "";

            codeImport = this.AsCodeImport();
            if (codeImport != null)
            {
                try
                {
                    result = codeImport.Namespace;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            // A null namespace from the code model becomes an empty string.
            if (result == null)
            {
                result = "";
            }

            return result;
        }

        /// <summary>Gets the type reference of the element.</summary>
        private CodeTypeRef GetTypeRef()
        {
            CodeTypeRef result = null;
            CodeParameter parameter = null;
            CodeFunction function = null;
            CodeProperty property = null;
            CodeVariable variable = null;
            CodeDelegate codeDelegate = null;
            EnvDTE80.CodeEvent codeEvent = null;

            // Stored elements give null.
            if (this.element != null)
            {
                try
                {
                    // The type reference is chosen by element interface in a fixed order; classes,
                    // namespaces and other kinds not listed give null.
                    if (this.element is CodeParameter)
                    {
                        parameter = this.AsCodeParameter();
                        if (parameter != null)
                        {
                            result = parameter.Type;
                        }
                    }
                    else if (this.element is CodeFunction)
                    {
                        function = this.AsCodeFunction();
                        if (function != null)
                        {
                            result = function.Type;
                        }
                    }
                    else if (this.element is CodeProperty)
                    {
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            result = property.Type;
                        }
                    }
                    else if (this.element is EnvDTE80.CodeEvent)
                    {
                        codeEvent = this.AsCodeEvent();
                        if (codeEvent != null)
                        {
                            result = codeEvent.Type;
                        }
                    }
                    else if (this.element is CodeVariable)
                    {
                        // Enum members have no type reference here.
                        if (this.ElementKind == CodeElementKind.EnumMember)
                        {
                            result = null;
                        }
                        else
                        {
                            variable = this.AsCodeVariable();
                            if (variable != null)
                            {
                                result = variable.Type;
                            }
                        }
                    }
                    else if (this.element is CodeDelegate)
                    {
                        codeDelegate = this.AsCodeDelegate();
                        if (codeDelegate != null)
                        {
                            result = codeDelegate.Type;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the member is shared.</summary>
        public bool IsSharedMember
        {
            get
            {
                bool result = false;
                EnvDTE80.CodeProperty2 property2 = null;
                CodeFunction function = null;
                string keyword = null;
                EnvDTE80.CodeEvent codeEvent = null;

                // Stored elements return the saved flag.
                if (this.element == null)
                {
                    result = this.isShared;
                }
                else
                {
                    try
                    {
                        // Functions and events report the code model's IsShared; properties report
                        // it only through CodeProperty2, so a plain CodeProperty gives false.
                        if (this.element is CodeFunction)
                        {
                            function = this.AsCodeFunction();
                            if (function != null)
                            {
                                result = function.IsShared;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeEvent)
                        {
                            codeEvent = this.AsCodeEvent();
                            if (codeEvent != null)
                            {
                                result = codeEvent.IsShared;
                            }
                        }
                        else if (this.element is CodeProperty)
                        {
                            property2 = this.AsCodeProperty2();
                            if (property2 != null)
                            {
                                result = property2.IsShared;
                            }
                        }
                        else if (this.element is CodeVariable)
                        {
                            // Variables count as shared when they are constants, when their parent
                            // is a module, or when the shared-member keyword appears among their
                            // modifiers.
                            if (this.IsConstant)
                            {
                                result = true;
                            }
                            else
                            {
                                if (this.ParentElement.ElementKind == CodeElementKind.Module)
                                {
                                    result = true;
                                }
                                else
                                {
                                    keyword = KnownMarkers.GetSharedMemberKeyword(this.Language, KeywordSet.Default);
                                    if (this.HasModifier(keyword))
                                    {
                                        result = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the element is generic.</summary>
        public bool IsGenericMember
        {
            get
            {
                bool result = false;
                EnvDTE80.CodeClass2 codeClass = null;
                EnvDTE80.CodeStruct2 codeStruct = null;
                EnvDTE80.CodeInterface2 codeInterface = null;
                EnvDTE80.CodeDelegate2 codeDelegate = null;
                EnvDTE80.CodeProperty2 property = null;
                EnvDTE80.CodeFunction2 function = null;

                // Stored elements are never generic.
                if (this.element == null)
                {
                    result = false;
                }
                else
                {
                    try
                    {
                        // Classes, structs, interfaces, delegates, properties and functions report
                        // the code model's IsGeneric through their second-version interfaces;
                        // anything else gives false.
                        if (this.element is EnvDTE80.CodeClass2)
                        {
                            codeClass = this.AsCodeClass2();
                            if (codeClass != null)
                            {
                                result = codeClass.IsGeneric;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeStruct2)
                        {
                            codeStruct = this.AsCodeStruct2();
                            if (codeStruct != null)
                            {
                                result = codeStruct.IsGeneric;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeInterface2)
                        {
                            codeInterface = this.AsCodeInterface2();
                            if (codeInterface != null)
                            {
                                result = codeInterface.IsGeneric;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeDelegate2)
                        {
                            codeDelegate = this.AsCodeDelegate2();
                            if (codeDelegate != null)
                            {
                                result = codeDelegate.IsGeneric;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeProperty2)
                        {
                            property = this.AsCodeProperty2();
                            if (property != null)
                            {
                                result = property.IsGeneric;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeFunction2)
                        {
                            function = this.AsCodeFunction2();
                            if (function != null)
                            {
                                result = function.IsGeneric;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the element is abstract.</summary>
        public bool IsAbstractMember
        {
            get
            {
                bool result = false;
                CodeFunction function = null;
                CodeProperty property = null;
                EnvDTE80.CodeProperty2 property2 = null;
                CodeClass codeClass = null;
                CodeStruct codeStruct = null;

                if (this.element == null)
                {
                    result = this.isAbstract;
                }
                else
                {
                    try
                    {
                        // Classes and structs report the code model's IsAbstract.
                        if (this.element is CodeClass)
                        {
                            codeClass = this.AsCodeClass();
                            if (codeClass != null)
                            {
                                result = codeClass.IsAbstract;
                            }
                        }
                        else if (this.element is CodeStruct)
                        {
                            codeStruct = this.AsCodeStruct();
                            if (codeStruct != null)
                            {
                                result = codeStruct.IsAbstract;
                            }
                        }
                        else if (this.element is CodeFunction)
                        {
                            function = this.AsCodeFunction();
                            if (function != null)
                            {
                                // Functions report MustImplement.
                                result = function.MustImplement;
                                if (result)
                                {
                                    // A function inside an interface is never reported as
                                    // abstract.
                                    if (this.ParentElement.ElementKind == CodeElementKind.Interface)
                                    {
                                        result = false;
                                    }
                                }
                            }
                        }
                        else if (this.element is CodeProperty)
                        {
                            // A plain CodeProperty asks its getter, or its setter when there is no
                            // getter, for MustImplement, without the interface exception.
                            property2 = this.AsCodeProperty2();
                            if (property2 == null)
                            {
                                property = this.AsCodeProperty();
                                if (property != null)
                                {
                                    function = property.Getter;
                                    if (function == null)
                                    {
                                        function = property.Setter;
                                    }

                                    if (function != null)
                                    {
                                        result = function.MustImplement;
                                    }
                                }
                            }
                            else
                            {
                                // A CodeProperty2 is abstract when its override kind has the
                                // abstract bit, except inside an interface.
                                if ((property2.OverrideKind & EnvDTE80.vsCMOverrideKind.vsCMOverrideKindAbstract) != 0)
                                {
                                    if (this.ParentElement.ElementKind == CodeElementKind.Interface)
                                    {
                                        result = false;
                                    }
                                    else
                                    {
                                        result = true;
                                    }
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the comment of the element.</summary>
        public string CommentText
        {
            get
            {
                string result = "";
                CodeType type = null;
                CodeFunction function = null;
                CodeProperty property = null;
                CodeVariable variable = null;
                CodeNamespace ns = null;
                EnvDTE80.CodeEvent codeEvent = null;

                // Stored elements give an empty string.
                if (this.element != null)
                {
                    try
                    {
                        if (this.element is CodeType)
                        {
                            type = this.AsCodeType();
                            if (type != null)
                            {
                                result = type.Comment;
                            }
                        }
                        else if (this.element is CodeNamespace)
                        {
                            ns = this.AsCodeNamespace();
                            if (ns != null)
                            {
                                result = ns.Comment;
                            }
                        }
                        else if (this.element is CodeFunction)
                        {
                            function = this.AsCodeFunction();
                            if (function != null)
                            {
                                result = function.Comment;
                            }
                        }
                        else if (this.element is CodeProperty)
                        {
                            property = this.AsCodeProperty();
                            if (property != null)
                            {
                                result = property.Comment;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeEvent)
                        {
                            codeEvent = this.AsCodeEvent();
                            if (codeEvent != null)
                            {
                                // An event comment is read like the others.
                                result = codeEvent.Comment;
                                if (!string.IsNullOrEmpty(result))
                                {
                                    // An event comment that is only an empty doc element, '<doc>',
                                    // CRLF, '</doc>', is treated as no comment.
                                    if (result == "<doc>\r\n</doc>")
                                    {
                                        result = "";
                                    }
                                }
                            }
                        }
                        else if (this.element is CodeVariable)
                        {
                            variable = this.AsCodeVariable();
                            if (variable != null)
                            {
                                result = variable.Comment;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the documentation comment of the element.</summary>
        public string DocCommentText
        {
            get
            {
                string result = "";
                CodeType type = null;
                CodeFunction function = null;
                CodeProperty property = null;
                CodeVariable variable = null;
                CodeNamespace ns = null;
                EnvDTE80.CodeEvent codeEvent = null;

                if (this.element != null)
                {
                    try
                    {
                        // The raw documentation comment is read by element interface in a fixed
                        // order.
                        if (this.element is CodeType)
                        {
                            type = this.AsCodeType();
                            if (type != null)
                            {
                                result = type.DocComment;
                            }
                        }
                        else if (this.element is CodeNamespace)
                        {
                            ns = this.AsCodeNamespace();
                            if (ns != null)
                            {
                                result = ns.DocComment;
                            }
                        }
                        else if (this.element is CodeFunction)
                        {
                            function = this.AsCodeFunction();
                            if (function != null)
                            {
                                result = function.DocComment;
                            }
                        }
                        else if (this.element is CodeProperty)
                        {
                            property = this.AsCodeProperty();
                            if (property != null)
                            {
                                result = property.DocComment;
                            }
                        }
                        else if (this.element is EnvDTE80.CodeEvent)
                        {
                            codeEvent = this.AsCodeEvent();
                            if (codeEvent != null)
                            {
                                result = codeEvent.DocComment;
                            }
                        }
                        else if (this.element is CodeVariable)
                        {
                            variable = this.AsCodeVariable();
                            if (variable != null)
                            {
                                result = variable.DocComment;
                            }
                        }

                        // One leading '<doc>' and one trailing '</doc>' are removed, ignoring
                        // case.
                        if (!string.IsNullOrEmpty(result))
                        {
                            if (result.StartsWith("<doc>", StringComparison.OrdinalIgnoreCase))
                            {
                                result = result.Substring(5);
                            }

                            if (result.EndsWith("</doc>", StringComparison.OrdinalIgnoreCase))
                            {
                                result = result.Substring(0, result.Length - 6);
                            }

                            // Then one leading and one trailing CRLF are removed, so '<doc>' CRLF
                            // '<summary>x</summary>' CRLF '</doc>' becomes '<summary>x</summary>'.
                            if (result.StartsWith("\r\n", StringComparison.Ordinal))
                            {
                                result = result.Substring(2);
                            }

                            if (result.EndsWith("\r\n", StringComparison.Ordinal))
                            {
                                result = result.Substring(0, result.Length - 2);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the attributes of the element.</summary>
        public List<CodeElement2> AttributeList
        {
            get
            {
                List<CodeElement2> result = null;
                CodeType type = null;
                CodeParameter parameter = null;
                CodeFunction function = null;
                CodeProperty property = null;
                CodeVariable variable = null;
                EnvDTE80.CodeEvent codeEvent = null;

                // Stored elements, and kinds without attributes, give null rather than an empty
                // list.
                if (this.element != null)
                {
                    try
                    {
                        if (this.element is CodeType)
                        {
                            type = this.AsCodeType();
                            if (type != null)
                            {
                                result = this.host.WrapCodeElements(type.Attributes, this.document, this);
                            }
                        }
                        else if (this.element is CodeFunction)
                        {
                            function = this.AsCodeFunction();
                            if (function != null)
                            {
                                result = this.host.WrapCodeElements(function.Attributes, this.document, this);
                            }
                        }
                        else if (this.element is CodeProperty)
                        {
                            property = this.AsCodeProperty();
                            if (property != null)
                            {
                                result = this.host.WrapCodeElements(property.Attributes, this.document, this);
                            }
                        }
                        else if (this.element is EnvDTE80.CodeEvent)
                        {
                            codeEvent = this.AsCodeEvent();
                            if (codeEvent != null)
                            {
                                result = this.host.WrapCodeElements(codeEvent.Attributes, this.document, this);
                            }
                        }
                        else if (this.element is CodeVariable)
                        {
                            variable = this.AsCodeVariable();
                            if (variable != null)
                            {
                                result = this.host.WrapCodeElements(variable.Attributes, this.document, this);
                            }
                        }
                        else if (this.element is CodeParameter)
                        {
                            parameter = this.AsCodeParameter();
                            if (parameter != null)
                            {
                                result = this.host.WrapCodeElements(parameter.Attributes, this.document, this);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (FileUtilities.IsFatalException(ex))
                        {
                            throw;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>Qualifies the name of a member with its explicit interface or accessor owner.</summary>
        private string QualifyMemberName(string memberName)
        {
            int functionKind;
            ElementImage image;
            string keyword = null;
            CodeElement2 parentElement = null;
            string result = null;
            string qualifier, line;
            TextPoint textPoint = null;

            result = memberName;
            // Only C# events, properties and methods get an explicit interface qualifier from
            // their text.
            if (this.Language == AssemblyOrigin.CSharp)
            {
                int separatorIndex, searchEnd;

                switch (this.ElementKind)
                {
                    case CodeElementKind.Event:
                    case CodeElementKind.Property:
                    case CodeElementKind.Method:
                        // The header start is preferred; when the code model cannot give it, the
                        // whole element's start is tried.
                        try
                        {
                            textPoint = this.element.GetStartPoint(vsCMPart.vsCMPartHeader);
                        }
                        catch
                        {
                        }

                        if (textPoint == null)
                        {
                            try
                            {
                                textPoint = this.element.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes);
                            }
                            catch
                            {
                            }
                        }

                        if (textPoint != null)
                        {
                            // Only the first line of that part is read, with its leading
                            // whitespace removed.
                            line = textPoint.CreateEditPoint().GetLines(textPoint.Line, textPoint.Line + 1).TrimStart();
                            // The text before the member name on that line is kept.
                            line = StringHelper.GetFirstOrLastPart(line, result, SplitMode.First, TrimMode.None);
                            if (!string.IsNullOrEmpty(line))
                            {
                                // A prefix ending in a dot marks an explicit implementation: for
                                // 'void IDisposable.Dispose()' the text before 'Dispose' is 'void
                                // IDisposable.'.
                                if (line.EndsWith(".", StringComparison.OrdinalIgnoreCase))
                                {
                                    line = line.Substring(0, line.Length - 1);
                                    searchEnd = line.Length - 1;
                                    // For a prefix ending in '>' or ')', the space search starts
                                    // before the matching '<' or '(', so 'IDictionary<K, V>' is
                                    // kept whole despite the space inside its arguments.
                                    if (line.EndsWith(">", StringComparison.OrdinalIgnoreCase))
                                    {
                                        searchEnd = line.LastIndexOf("<", StringComparison.OrdinalIgnoreCase);
                                    }
                                    else if (line.EndsWith(")", StringComparison.OrdinalIgnoreCase))
                                    {
                                        searchEnd = line.LastIndexOf("(", StringComparison.OrdinalIgnoreCase);
                                    }

                                    // The qualifier is the text after the last space or tab before
                                    // that position; with none, the whole prefix is the qualifier.
                                    separatorIndex = line.LastIndexOfAny(new char[] { ' ', '\t' }, searchEnd);
                                    if (separatorIndex == -1)
                                    {
                                        qualifier = line;
                                    }
                                    else
                                    {
                                        qualifier = line.Substring(separatorIndex + 1);
                                    }

                                    // 'IDisposable' and 'Dispose' give 'IDisposable.Dispose'.
                                    result = qualifier + "." + result;
                                }
                            }
                        }

                        break;
                }
            }

            // Accessor functions, both property get and set and the three event accessor kinds,
            // are renamed to the language keyword for their image.
            functionKind = this.GetFunctionKind();
            switch (functionKind)
            {
                case (int)vsCMFunction.vsCMFunctionPropertyGet:
                case (int)vsCMFunction.vsCMFunctionPropertySet:
                case FunctionKindAddHandler:
                case FunctionKindRemoveHandler:
                case FunctionKindRaiseEvent:
                    image = this.GetImageKind();
                    keyword = CodeSnippets.GetKindKeyword(this.Language, image);
                    if (!string.IsNullOrEmpty(keyword))
                    {
                        if (result != keyword)
                        {
                            result = keyword;
                        }

                        // The accessor keyword is prefixed by the parent's name: a getter of
                        // property Count becomes 'Count.' followed by the get keyword.
                        parentElement = this.ParentElement;
                        if (parentElement != null)
                        {
                            result = parentElement.Name + "." + result;
                        }
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// True when value and flag share any bit.
        /// </summary>
        private static bool HasFlag(int value, int flag)
        {
            bool result = false;

            if ((value & flag) != 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>Gets the main kind of the function.</summary>
        private int GetFunctionKind()
        {
            CodeFunction function = null;
            int kindValue;
            int result = 0;

            // Non-functions give 0.
            function = this.AsCodeFunction();
            if (function != null)
            {
                // A kind that cannot be read stays 0 and matches no flag, giving 0.
                kindValue = 0;
                try
                {
                    kindValue = (int)function.FunctionKind;
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                // The code model value can carry several bits; the first match in this fixed order
                // wins, so a value with both the function and the constructor bit reports
                // function.
                if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionFunction))
                {
                    result = (int)vsCMFunction.vsCMFunctionFunction;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionSub))
                {
                    result = (int)vsCMFunction.vsCMFunctionSub;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionConstructor))
                {
                    result = (int)vsCMFunction.vsCMFunctionConstructor;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionDestructor))
                {
                    result = (int)vsCMFunction.vsCMFunctionDestructor;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionPropertyGet))
                {
                    result = (int)vsCMFunction.vsCMFunctionPropertyGet;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionPropertyLet))
                {
                    result = (int)vsCMFunction.vsCMFunctionPropertyLet;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionPropertySet))
                {
                    result = (int)vsCMFunction.vsCMFunctionPropertySet;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionOperator))
                {
                    result = (int)vsCMFunction.vsCMFunctionOperator;
                }
                else if (HasFlag(kindValue, (int)vsCMFunction.vsCMFunctionTopLevel))
                {
                    // Top-level functions are reported as plain functions.
                    result = (int)vsCMFunction.vsCMFunctionFunction;
                }
                else if (HasFlag(kindValue, FunctionKindAddHandler))
                {
                    result = FunctionKindAddHandler;
                }
                else if (HasFlag(kindValue, FunctionKindRemoveHandler))
                {
                    result = FunctionKindRemoveHandler;
                }
                else if (HasFlag(kindValue, FunctionKindRaiseEvent))
                {
                    result = FunctionKindRaiseEvent;
                }
            }

            return result;
        }

        /// <summary>Determines whether the property has a body.</summary>
        private bool PropertyHasBody()
        {
            CodeElement2 accessor = null;
            CodeElement2 parentElement = null;
            bool result = false;

            // Abstract properties count as having a body in every language except Visual Basic.
            if (this.IsAbstractMember)
            {
                result = this.Language != AssemblyOrigin.VisualBasic;
            }
            else
            {
                // Any other property needs a parent; a missing one throws.
                parentElement = this.ParentElement;
                if (parentElement == null)
                {
                    throw new InvalidOperationException("Could not get parent of property: " + this.Name);
                }

                // Interface properties follow the same language rule as abstract ones.
                if (parentElement.ElementKind == CodeElementKind.Interface)
                {
                    result = this.Language != AssemblyOrigin.VisualBasic;
                }
                else
                {
                    // A C# expression body counts as a body.
                    if (this.ContainsBodyMarker())
                    {
                        result = true;
                    }
                    else
                    {
                        // Otherwise at least one accessor adapter must exist.
                        accessor = this.SetterElement;
                        if (accessor == null)
                        {
                            accessor = this.GetterElement;
                        }

                        if (accessor == null)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the method has a body.</summary>
        private bool MethodHasBody()
        {
            bool result = false;
            CodeElement2 parentElement = null;

            // External methods with a DllImport attribute, declare statements and abstract methods
            // have no body.
            if (this.IsExternal)
            {
                result = false;
            }
            else if (this.IsDeclareStatement)
            {
                result = false;
            }
            else if (this.IsAbstractMember)
            {
                result = false;
            }
            else
            {
                // Any other method needs a parent; a missing one throws.
                parentElement = this.ParentElement;
                if (parentElement == null)
                {
                    throw new InvalidOperationException("Could not get parent of method: " + this.Name);
                }

                // Nothing inside an interface has a body.
                switch (parentElement.ElementKind)
                {
                    case CodeElementKind.Interface:
                        result = false;
                        break;
                    case CodeElementKind.Property:
                        // A function whose parent is a property defers to
                        // CodeSnippets.IsEventKindMatch.
                        result = CodeSnippets.IsEventKindMatch(this, parentElement);
                        break;
                    default:
                        result = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>Determines whether the element has a body.</summary>
        public bool EnsureBody(ErrorMode errorMode)
        {
            bool result = false;

            // Namespaces and types always have a body.
            switch (this.ElementKind)
            {
                case CodeElementKind.Namespace:
                case CodeElementKind.Class:
                case CodeElementKind.Enum:
                case CodeElementKind.Struct:
                case CodeElementKind.Interface:
                case CodeElementKind.Module:
                    result = true;
                    break;
                // Events have one only when the code model reports them as property-style.
                case CodeElementKind.Event:
                    result = this.GetIsPropertyStyleEvent();
                    break;
                case CodeElementKind.Property:
                    result = this.PropertyHasBody();
                    break;
                case CodeElementKind.Method:
                    result = this.MethodHasBody();
                    break;
            }

            // Kinds not listed never have a body; with ErrorMode.ShowMessage a missing body shows
            // the localized 'MsgCodeElementWithoutBody' message with the element name.
            if (!result)
            {
                if (errorMode == ErrorMode.ShowMessage)
                {
                    this.host.ShowMessage(this.host.GetFormattedString("MsgCodeElementWithoutBody", new string[] { this.Name }), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }

            return result;
        }

        /// <summary>Gets the access of the code model element.</summary>
        private vsCMAccess GetAccess()
        {
            // Stored elements, and kinds not listed, report the default access.
            vsCMAccess result = vsCMAccess.vsCMAccessDefault;
            CodeType type = null;
            CodeFunction function = null;
            CodeProperty property = null;
            CodeVariable variable = null;
            EnvDTE80.CodeEvent codeEvent = null;

            if (this.element != null)
            {
                try
                {
                    if (this.element is CodeType)
                    {
                        type = this.AsCodeType();
                        if (type != null)
                        {
                            result = type.Access;
                        }
                    }
                    else if (this.element is CodeFunction)
                    {
                        function = this.AsCodeFunction();
                        if (function != null)
                        {
                            result = function.Access;
                        }
                    }
                    else if (this.element is CodeProperty)
                    {
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            result = property.Access;
                        }
                    }
                    else if (this.element is EnvDTE80.CodeEvent)
                    {
                        codeEvent = this.AsCodeEvent();
                        if (codeEvent != null)
                        {
                            result = codeEvent.Access;
                        }
                    }
                    else if (this.element is CodeVariable)
                    {
                        // Enum members always get the default access.
                        if (this.ParentElement.ElementKind == CodeElementKind.Enum)
                        {
                            result = vsCMAccess.vsCMAccessDefault;
                        }
                        else
                        {
                            variable = this.AsCodeVariable();
                            if (variable != null)
                            {
                                result = variable.Access;
                                // Other variables drop the WithEvents bit, so only the access
                                // level reaches the mapping in AccessLevel.
                                if ((result & vsCMAccess.vsCMAccessWithEvents) != 0)
                                {
                                    result &= ~vsCMAccess.vsCMAccessWithEvents;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Determines the kind of the element from the code model.</summary>
        private void DetermineKind()
        {
            CodeElementKind result = CodeElementKind.None;

            if (this.element != null)
            {
                // The raw code model kind is mapped; any value not listed leaves None.
                int elementKind = (int)this.element.Kind;
                switch (elementKind)
                {
                    case (int)vsCMElement.vsCMElementOptionStmt:
                        result = CodeElementKind.Option;
                        break;
                    case (int)vsCMElement.vsCMElementImportStmt:
                        result = CodeElementKind.Import;
                        break;
                    case (int)vsCMElement.vsCMElementNamespace:
                        result = CodeElementKind.Namespace;
                        break;
                    case (int)vsCMElement.vsCMElementClass:
                        result = CodeElementKind.Class;
                        break;
                    case (int)vsCMElement.vsCMElementModule:
                        result = CodeElementKind.Module;
                        break;
                    case (int)vsCMElement.vsCMElementStruct:
                        result = CodeElementKind.Struct;
                        break;
                    case (int)vsCMElement.vsCMElementInterface:
                        result = CodeElementKind.Interface;
                        break;
                    case (int)vsCMElement.vsCMElementEnum:
                        result = CodeElementKind.Enum;
                        break;
                    case (int)vsCMElement.vsCMElementDelegate:
                        result = CodeElementKind.Delegate;
                        break;
                    case (int)vsCMElement.vsCMElementEvent:
                        result = CodeElementKind.Event;
                        break;
                    // Events and event declarations both map to Event.
                    case (int)vsCMElement.vsCMElementEventsDeclaration:
                        result = CodeElementKind.Event;
                        break;
                    case (int)vsCMElement.vsCMElementProperty:
                        result = CodeElementKind.Property;
                        break;
                    // Declare statements and functions both map to Method; IsDeclareStatement
                    // tells them apart later.
                    case (int)vsCMElement.vsCMElementDeclareDecl:
                        result = CodeElementKind.Method;
                        break;
                    case (int)vsCMElement.vsCMElementFunction:
                        result = CodeElementKind.Method;
                        break;
                    case (int)vsCMElement.vsCMElementParameter:
                        result = CodeElementKind.Parameter;
                        break;
                    // Variables are refined by their parent and modifiers.
                    case (int)vsCMElement.vsCMElementVariable:
                        result = this.GetVariableKind();
                        break;
                    case (int)vsCMElement.vsCMElementAttribute:
                        result = CodeElementKind.Attribute;
                        break;
                    // The raw value named by UnsupportedElementKind maps to Unsupported.
                    case UnsupportedElementKind:
                        result = CodeElementKind.Unsupported;
                        break;
                }
            }

            // Stored even when None, so ElementKind never triggers a second lookup.
            this.kind = result;
        }

        /// <summary>Gets the kind of a variable.</summary>
        private CodeElementKind GetVariableKind()
        {
            CodeElementKind result = CodeElementKind.None;
            CodeElementKind parentKind;
            CodeElement2 parentElement = null;

            // A variable without a parent stays None.
            parentElement = this.ParentElement;
            if (parentElement != null)
            {
                // Constants are classified by their container: class, struct or module; a constant
                // in any other container stays None.
                if (this.IsConstant)
                {
                    parentKind = parentElement.ElementKind;
                    switch (parentKind)
                    {
                        case CodeElementKind.Class:
                            result = CodeElementKind.ClassConstant;
                            break;
                        case CodeElementKind.Struct:
                            result = CodeElementKind.StructConstant;
                            break;
                        case CodeElementKind.Module:
                            result = CodeElementKind.ModuleConstant;
                            break;
                    }
                }
                else if (this.IsConstantDeclared(parentElement))
                {
                    // A variable inside an enum is an EnumMember.
                    result = CodeElementKind.EnumMember;
                }
                else
                {
                    // Other variables become fields of their class, struct or module; any other
                    // container leaves None.
                    parentKind = parentElement.ElementKind;
                    switch (parentKind)
                    {
                        case CodeElementKind.Class:
                            result = CodeElementKind.ClassField;
                            break;
                        case CodeElementKind.Struct:
                            result = CodeElementKind.StructField;
                            break;
                        case CodeElementKind.Module:
                            result = CodeElementKind.ModuleField;
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the kind of the parameter.</summary>
        public ParameterKind ParameterKindValue
        {
            get
            {
                EnvDTE80.CodeParameter2 parameter = null;
                EnvDTE80.vsCMParameterKind parameterKind = EnvDTE80.vsCMParameterKind.vsCMParameterKindNone;
                ParameterKind result = ParameterKind.None;

                // Elements that are not CodeParameter2 give None.
                parameter = this.AsCodeParameter2();
                if (parameter != null)
                {
                    try
                    {
                        // A kind that cannot be read stays None.
                        parameterKind = parameter.ParameterKind;
                    }
                    catch
                    {
                    }

                    // A kind of None, including one that could not be read, is reported as In.
                    if (parameterKind == EnvDTE80.vsCMParameterKind.vsCMParameterKindNone)
                    {
                        parameterKind = EnvDTE80.vsCMParameterKind.vsCMParameterKindIn;
                    }

                    switch (parameterKind)
                    {
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindNone:
                            result = ParameterKind.None;
                            break;
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindIn:
                            result = ParameterKind.In;
                            break;
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindRef:
                            result = ParameterKind.Ref;
                            break;
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindOut:
                            result = ParameterKind.Out;
                            break;
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindOptional:
                            result = ParameterKind.Optional;
                            break;
                        case EnvDTE80.vsCMParameterKind.vsCMParameterKindParamArray:
                            result = ParameterKind.ParamArray;
                            break;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the default value of the parameter.</summary>
        public string DefaultValue
        {
            get
            {
                EnvDTE80.CodeParameter2 parameter = null;
                string result = "";

                // Elements that are not CodeParameter2 give an empty string; the code model value
                // is returned as is.
                parameter = this.AsCodeParameter2();
                if (parameter != null)
                {
                    try
                    {
                        // Any exception is ignored and leaves the value read so far.
                        result = parameter.DefaultValue;
                    }
                    catch
                    {
                    }
                }

                return result;
            }
        }

        /// <summary>Creates the adapter of the parent of an event.</summary>
        private static CodeElementAdapter CreateFromEventParent(PackageHost host, EnvDTE80.CodeEvent codeEvent, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            CodeElement parentElement = null;

            if (codeEvent != null)
            {
                // Wraps the event's code model parent in a new adapter; a parent that is not a
                // CodeElement gives null.
                parentObject = codeEvent.Parent;
                if (parentObject != null)
                {
                    parentElement = parentObject as CodeElement;
                    if (parentElement != null)
                    {
                        result = new CodeElementAdapter(host, parentElement, parentDocument, null);
                    }
                }
            }

            return result;
        }

        /// <summary>Creates the adapter of the parent of a property.</summary>
        private static CodeElementAdapter CreateFromPropertyParent(PackageHost host, CodeProperty property, IHierarchyNode parentDocument)
        {
            CodeElementAdapter result = null;
            object parentObject = null;
            EnvDTE80.CodeProperty2 property2 = null;
            CodeElement parentElement = null;

            if (property != null)
            {
                // CodeProperty2 exposes its parent through Parent2, which is used when available;
                // plain properties use Parent.
                property2 = property as EnvDTE80.CodeProperty2;
                if (property2 != null)
                {
                    parentObject = property2.Parent2;
                }
                else
                {
                    parentObject = property.Parent;
                }

                // A parent that is not a CodeElement gives null.
                parentElement = parentObject as CodeElement;
                if (parentElement != null)
                {
                    result = new CodeElementAdapter(host, parentElement, parentDocument, null);
                }
            }

            return result;
        }

        /// <summary>Gets the parent element.</summary>
        public CodeElement2 ParentElement
        {
            get
            {
                // Stored elements return the parent passed to the constructor, without the root
                // namespace test.
                if (this.element != null)
                {
                    CodeElementAdapter parentAdapter;
                    // The parent is built once per lookup by element interface, namespaces and
                    // types first.
                    if (this.parent == null)
                    {
                        try
                        {
                            if (this.element is CodeNamespace)
                            {
                                this.parent = CreateFromNamespaceParent(this.host, this.AsCodeNamespace(), this.document);
                            }
                            else if (this.element is CodeType)
                            {
                                this.parent = CreateFromTypeParent(this.host, this.AsCodeType(), this.document);
                            }
                            else if (this.element is CodeFunction)
                            {
                                this.parent = CreateFromFunctionParent(this.host, this.AsCodeFunction(), this.document);
                            }
                            else if (this.element is CodeProperty)
                            {
                                this.parent = CreateFromPropertyParent(this.host, this.AsCodeProperty(), this.document);
                            }
                            else if (this.element is EnvDTE80.CodeEvent)
                            {
                                this.parent = CreateFromEventParent(this.host, this.AsCodeEvent(), this.document);
                            }
                            else if (this.element is CodeVariable)
                            {
                                this.parent = CreateFromVariableParent(this.host, this.AsCodeVariable(), this.document);
                            }
                            else if (this.element is CodeParameter)
                            {
                                this.parent = CreateFromParameterParent(this.host, this.AsCodeParameter(), this.document);
                            }
                            else if (this.element is CodeAttribute)
                            {
                                this.parent = CreateFromAttributeParent(this.host, this.AsCodeAttribute(), this.document);
                            }
                        }
                        catch (Exception ex)
                        {
                            if (FileUtilities.IsFatalException(ex))
                            {
                                throw;
                            }
                        }
                    }

                    // A parent that is the project's root namespace is dropped, so members of the
                    // root namespace report no parent and chains stop below it.
                    if (this.parent != null)
                    {
                        parentAdapter = this.parent as CodeElementAdapter;
                        // The parent must be a CodeElementAdapter here. Because the field is
                        // cleared, the lookup repeats on every later access for such elements.
                        if (parentAdapter.IsModuleScope)
                        {
                            this.parent = null;
                        }
                    }
                }

                return this.parent;
            }
        }

        /// <summary>Gets the language of the code model element.</summary>
        private AssemblyOrigin GetLanguageFromElement()
        {
            AssemblyOrigin result = AssemblyOrigin.Unknown;

            if (this.element != null)
            {
                // The language comes from the element's language GUID through
                // CodeSnippets.GetKindFromGuid; stored elements give Unknown.
                result = CodeSnippets.GetKindFromGuid(this.element.Language);
            }

            return result;
        }

        /// <summary>Gets the declaration text.</summary>
        public string DeclaredNamespace
        {
            get
            {
                string result = "";

                // Returns the element's declaration text. Stored elements give the constructor
                // text.
                if (this.element == null)
                {
                    result = this.declaration;
                }
                else
                {
                    // Live elements compute it once and cache it; an empty result is computed
                    // again on the next access.
                    if (!string.IsNullOrEmpty(this.declaration))
                    {
                        result = this.declaration;
                    }
                    else
                    {
                        // Declaration mode with cleaned attributes.
                        result = CodeSnippets.GetItemComment(this.host, this, InitializerMode.Declaration, AttributeMode.Cleaned);
                        this.declaration = result;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the raw declaration text.</summary>
        public string SecondaryDeclaration
        {
            get
            {
                string result = "";

                // Stored elements give the constructor text, which starts equal to the declaration
                // text.
                if (this.element == null)
                {
                    result = this.secondaryDeclaration;
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.secondaryDeclaration))
                    {
                        result = this.secondaryDeclaration;
                    }
                    else
                    {
                        // Declaration mode with raw attributes, cached the same way as
                        // DeclaredNamespace.
                        result = CodeSnippets.GetItemComment(this.host, this, InitializerMode.Declaration, AttributeMode.Raw);
                        this.secondaryDeclaration = result;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets the name.</summary>
        public string Name
        {
            get
            {
                string result = null;

                // Stored elements give the constructor name, which may be null.
                if (this.element == null)
                {
                    result = this.name;
                }
                else
                {
                    // Live elements compute the name once; an empty result is computed again on
                    // the next access.
                    if (!string.IsNullOrEmpty(this.name))
                    {
                        result = this.name;
                    }
                    else
                    {
                        result = this.ComputeName();
                        this.name = result;
                    }
                }

                return result;
            }
        }

        /// <summary>Computes the full name.</summary>
        private string ComputeQualifiedName()
        {
            string elementName = null;
            CodeElementKind elementKind;
            string result = "";

            if (this.element == null)
            {
                // Stored elements join their parent's qualified name and their own with a dot:
                // parent 'Ns.C' and name 'x' give 'Ns.C.x'.
                if (this.parent == null)
                {
                    result = this.name;
                }
                else
                {
                    result = this.parent.QualifiedName + "." + this.name;
                }
            }
            else
            {
                // The name is computed first because several branches and the normalization below
                // need it.
                elementName = this.Name;
                elementKind = this.ElementKind;
                try
                {
                    // Parameters are qualified by their parent, unsupported elements use their
                    // name, and imports use their declaration text.
                    switch (elementKind)
                    {
                        case CodeElementKind.Parameter:
                            result = this.QualifyWithParent(elementName);
                            break;
                        case CodeElementKind.Unsupported:
                            result = elementName;
                            break;
                        case CodeElementKind.Import:
                            result = this.DeclaredNamespace;
                            break;
                        default:
                            // Other kinds use the code model full name, or the name when that is
                            // empty.
                            result = this.element.FullName;
                            if (string.IsNullOrEmpty(result))
                            {
                                result = elementName;
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                // Normalization runs on every live result, including one left empty by an
                // exception.
                result = this.NormalizeQualifiedName(result, elementName, elementKind);
            }

            return result;
        }

        /// <summary>Normalizes the full name.</summary>
        private string NormalizeQualifiedName(string fullName, string elementName, CodeElementKind elementKind)
        {
            string result;

            // An empty full name stays empty.
            if (string.IsNullOrEmpty(fullName))
            {
                result = "";
            }
            else
            {
                result = fullName;
                ElementImage image;

                // For framework versions 4 to 8 the code model full name is kept; any other
                // version rebuilds member, constant, field and enum member names from the parent's
                // qualified name.
                switch (this.host.FrameworkVersion)
                {
                    case FrameworkVersion.Version4:
                    case FrameworkVersion.Version5:
                    case FrameworkVersion.Version6:
                    case FrameworkVersion.Version7:
                    case FrameworkVersion.Version8:
                        break;
                    default:
                        switch (elementKind)
                        {
                            case CodeElementKind.Event:
                            case CodeElementKind.Property:
                            case CodeElementKind.Method:
                            case CodeElementKind.ClassConstant:
                            case CodeElementKind.ClassField:
                            case CodeElementKind.StructConstant:
                            case CodeElementKind.StructField:
                            case CodeElementKind.ModuleConstant:
                            case CodeElementKind.ModuleField:
                            case CodeElementKind.EnumMember:
                                result = this.QualifyWithParent(elementName);
                                break;
                        }

                        break;
                }

                // Generic markers are removed before the checks below.
                result = this.RemoveGenericMarkers(result);
                // A name still containing '<>' or '<,' is rebuilt from the parent's qualified name
                // instead.
                if (result.Contains("<>") || result.Contains("<,"))
                {
                    result = this.QualifyWithParent(elementName);
                }

                switch (elementKind)
                {
                    case CodeElementKind.Class:
                        // Class names go through the host's type name normalization.
                        result = this.host.NormalizeTypeFullName(result);
                        break;
                    case CodeElementKind.Method:
                        if (!string.IsNullOrEmpty(result))
                        {
                            if (!string.IsNullOrEmpty(elementName))
                            {
                                if (elementKind == CodeElementKind.Method)
                                {
                                    // Accessor methods get their own name appended when the full
                                    // name does not already end with it.
                                    image = this.GetImageKind();
                                    switch (image)
                                    {
                                        case ElementImage.PropertyGet:
                                        case ElementImage.PropertySet:
                                        case ElementImage.EventAdd:
                                        case ElementImage.EventRemove:
                                        case ElementImage.EventRaise:
                                            if (!result.EndsWith(elementName, StringComparison.Ordinal))
                                            {
                                                result = result + "." + elementName;
                                            }

                                            break;
                                    }
                                }
                            }
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>Qualifies the name with the full name of the parent.</summary>
        private string QualifyWithParent(string elementName)
        {
            CodeElement2 parentElement;
            string result = "";

            // Returns an empty string when there is no parent, which includes elements directly
            // inside the root namespace.
            parentElement = this.ParentElement;
            if (parentElement != null)
            {
                result = parentElement.QualifiedName + "." + elementName;
            }

            return result;
        }

        /// <summary>Gets the image of the element.</summary>
        public ElementImage GetImageKind()
        {
            int functionKind;
            ElementImage result = ElementImage.None;

            // Properties and events have fixed images; kinds not listed give None.
            switch (this.ElementKind)
            {
                case CodeElementKind.Property:
                    result = ElementImage.Property;
                    break;
                case CodeElementKind.Event:
                    result = ElementImage.Event;
                    break;
                // Delegates show as Sub when their type is void and as Function otherwise.
                case CodeElementKind.Delegate:
                    result = ElementImage.Sub;
                    if (this.GetTypeKind() != vsCMTypeRef.vsCMTypeRefVoid)
                    {
                        result = ElementImage.Function;
                    }

                    break;
                case CodeElementKind.Method:
                    // Methods are mapped from GetFunctionKind.
                    functionKind = this.GetFunctionKind();
                    switch (functionKind)
                    {
                        case (int)vsCMFunction.vsCMFunctionFunction:
                            result = this.GetFunctionImage();
                            break;
                        // Subs are split into declare, external and plain, with declare tested
                        // first.
                        case (int)vsCMFunction.vsCMFunctionSub:
                            if (this.IsDeclareStatement)
                            {
                                result = ElementImage.DeclareSub;
                            }
                            else if (this.IsExternal)
                            {
                                result = ElementImage.ExternalSub;
                            }
                            else
                            {
                                result = ElementImage.Sub;
                            }

                            break;
                        case (int)vsCMFunction.vsCMFunctionConstructor:
                            result = ElementImage.Constructor;
                            break;
                        case (int)vsCMFunction.vsCMFunctionDestructor:
                            result = ElementImage.Destructor;
                            break;
                        case (int)vsCMFunction.vsCMFunctionPropertyGet:
                            result = this.GetGetterImage();
                            break;
                        case (int)vsCMFunction.vsCMFunctionPropertySet:
                            result = this.GetSetterImage();
                            break;
                        case (int)vsCMFunction.vsCMFunctionPropertyLet:
                            result = ElementImage.PropertyLet;
                            break;
                        case (int)vsCMFunction.vsCMFunctionOperator:
                            result = ElementImage.Operator;
                            break;
                        case FunctionKindAddHandler:
                            result = ElementImage.EventAdd;
                            break;
                        case FunctionKindRemoveHandler:
                            result = ElementImage.EventRemove;
                            break;
                        case FunctionKindRaiseEvent:
                            result = ElementImage.EventRaise;
                            break;
                        default:
                            result = ElementImage.None;
                            break;
                    }

                    break;
            }

            return result;
        }

        /// <summary>Gets the image of a function.</summary>
        private ElementImage GetFunctionImage()
        {
            ElementImage result = ElementImage.None;
            CodeTypeRef typeRef = null;

            // Functions are classified by return type first, void giving the sub images; a missing
            // type reference gives None.
            typeRef = this.GetTypeRef();
            if (typeRef != null)
            {
                // Within each group, declare statements are tested before DllImport methods.
                if (typeRef.TypeKind == vsCMTypeRef.vsCMTypeRefVoid)
                {
                    if (this.IsDeclareStatement)
                    {
                        result = ElementImage.DeclareSub;
                    }
                    else if (this.IsExternal)
                    {
                        result = ElementImage.ExternalSub;
                    }
                    else
                    {
                        result = ElementImage.Sub;
                    }
                }
                else
                {
                    if (this.IsDeclareStatement)
                    {
                        result = ElementImage.DeclareFunction;
                    }
                    else if (this.IsExternal)
                    {
                        result = ElementImage.ExternalFunction;
                    }
                    else
                    {
                        result = ElementImage.Function;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets a value indicating whether the function is imported from a native library.</summary>
        public bool IsExternal
        {
            get
            {
                bool result = false;
                CodeFunction function = null;

                // Non-functions and non-fatal failures give false.
                try
                {
                    function = this.AsCodeFunction();
                    if (function != null)
                    {
                        if (function.Attributes != null)
                        {
                            // True when any attribute's full name is DllImport or
                            // DllImportAttribute in System.Runtime.InteropServices; the loop keeps
                            // running after a match, but nothing resets the result.
                            foreach (CodeAttribute codeAttribute in function.Attributes)
                            {
                                switch (codeAttribute.FullName)
                                {
                                    case "System.Runtime.InteropServices.DllImport":
                                    case "System.Runtime.InteropServices.DllImportAttribute":
                                        result = true;
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the element is a declare statement.</summary>
        public bool IsDeclareStatement
        {
            get
            {
                bool result = false;

                try
                {
                    // The code model's declare kind is checked first.
                    if (this.element.Kind == vsCMElement.vsCMElementDeclareDecl)
                    {
                        result = true;
                    }
                    else if (this.Language == AssemblyOrigin.VisualBasic)
                    {
                        // Visual Basic declarations are also recognised by the literal text
                        // 'Declare Sub' or 'Declare Function', compared case-sensitively.
                        if (this.DeclaredNamespace.Contains("Declare Sub"))
                        {
                            result = true;
                        }
                        else if (this.DeclaredNamespace.Contains("Declare Function"))
                        {
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the property is read only.</summary>
        public bool IsReadOnlyAccessor
        {
            get
            {
                bool result = false;
                EnvDTE80.CodeProperty2 property2 = null;
                CodeProperty property = null;
                CodeFunction getter = null;
                CodeFunction setter = null;

                try
                {
                    // CodeProperty2 reports read-only directly.
                    property2 = this.AsCodeProperty2();
                    if (property2 != null)
                    {
                        if (property2.ReadWrite == EnvDTE80.vsCMPropertyKind.vsCMPropertyKindReadOnly)
                        {
                            result = true;
                        }
                        else if (this.Language == AssemblyOrigin.VisualBasic)
                        {
                            // Visual Basic properties are also checked for the read-only keyword
                            // in the declaration text.
                            string elementDeclaration = this.DeclaredNamespace;
                            string keyword = KnownMarkers.GetReadOnlyPropertyKeyword(AssemblyOrigin.VisualBasic);
                            if (elementDeclaration.Contains(keyword))
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        // A plain CodeProperty is read-only when it has a getter and no setter.
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            getter = GetGetter(property);
                            setter = GetSetter(property);
                            if (getter != null && setter == null)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the property is write only.</summary>
        public bool IsWriteOnlyProperty
        {
            get
            {
                bool result = false;
                EnvDTE80.CodeProperty2 property2 = null;
                CodeProperty property = null;
                CodeFunction getter = null;
                CodeFunction setter = null;

                try
                {
                    // Mirrors IsReadOnlyAccessor: CodeProperty2 reports write-only directly,
                    // Visual Basic is also checked for the write-only keyword, and a plain
                    // CodeProperty needs a setter and no getter.
                    property2 = this.AsCodeProperty2();
                    if (property2 != null)
                    {
                        if (property2.ReadWrite == EnvDTE80.vsCMPropertyKind.vsCMPropertyKindWriteOnly)
                        {
                            result = true;
                        }
                        else if (this.Language == AssemblyOrigin.VisualBasic)
                        {
                            string elementDeclaration = this.DeclaredNamespace;
                            string keyword = KnownMarkers.GetWriteOnlyPropertyKeyword(AssemblyOrigin.VisualBasic);
                            if (elementDeclaration.Contains(keyword))
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            getter = GetGetter(property);
                            setter = GetSetter(property);
                            if (getter == null && setter != null)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Gets a value indicating whether the property is read and write.</summary>
        public bool IsReadWriteProperty
        {
            get
            {
                bool result = false;
                EnvDTE80.CodeProperty2 property2 = null;
                CodeProperty property = null;
                CodeFunction getter = null;
                CodeFunction setter = null;

                try
                {
                    property2 = this.AsCodeProperty2();
                    if (property2 != null)
                    {
                        // For Visual Basic the answer comes only from the declaration text:
                        // read-write unless it contains the read-only or write-only keyword.
                        if (this.Language == AssemblyOrigin.VisualBasic)
                        {
                            string elementDeclaration = this.DeclaredNamespace;
                            string readOnlyKeyword = KnownMarkers.GetReadOnlyPropertyKeyword(AssemblyOrigin.VisualBasic);
                            string writeOnlyKeyword = KnownMarkers.GetWriteOnlyPropertyKeyword(AssemblyOrigin.VisualBasic);
                            if (elementDeclaration.Contains(readOnlyKeyword) || elementDeclaration.Contains(writeOnlyKeyword))
                            {
                                result = false;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            // Other languages use CodeProperty2's ReadWrite value.
                            if (property2.ReadWrite == EnvDTE80.vsCMPropertyKind.vsCMPropertyKindReadWrite)
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        // A plain CodeProperty needs both accessors.
                        property = this.AsCodeProperty();
                        if (property != null)
                        {
                            getter = GetGetter(property);
                            setter = GetSetter(property);
                            if (getter != null && setter != null)
                            {
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }

                return result;
            }
        }

        /// <summary>Removes the generic markers from the name.</summary>
        private string RemoveGenericMarkers(string text)
        {
            string result;
            AssemblyOrigin currentLanguage;
            string startMarker = null;
            string endMarker = null;

            // An empty or null text gives an empty string.
            if (string.IsNullOrEmpty(text))
            {
                result = "";
            }
            else
            {
                result = text;
                currentLanguage = this.Language;
                startMarker = KnownMarkers.GetGenericOpen(currentLanguage);
                endMarker = KnownMarkers.GetGenericClose(currentLanguage);
                // A language without a generic open marker keeps the text unchanged.
                if (!string.IsNullOrEmpty(startMarker))
                {
                    if (result.Contains(startMarker))
                    {
                        result = result.Replace(startMarker, "");
                        if (!string.IsNullOrEmpty(endMarker))
                        {
                            // Close markers are removed only when the text contained an open
                            // marker; with '<' and '>' as markers, 'Ns.List<T>' becomes
                            // 'Ns.ListT'.
                            result = result.Replace(endMarker, "");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Extends the start point over the attribute and comment lines above.</summary>
        private EditSpan ExtendStartOverAttributes(EditSpan startPoint)
        {
            EditSpan result;
            string s = null;
            bool insideAttribute = false;
            string attributeStart = null;
            string attributeEnd = null;
            AssemblyOrigin tool;
            EditSpan limit;
            ICodeDocument fileUnit;
            int prevPosLine, prevPosIndex;
            bool allowStandalone = true;

            result = startPoint;

            // Parameters and non-assembly attributes are not extended; assembly attributes and all
            // other kinds are.
            switch (this.ElementKind)
            {
                case CodeElementKind.Parameter:
                    allowStandalone = false;
                    break;
                case CodeElementKind.Attribute:
                    if (this.IsAssemblyAttribute())
                    {
                        allowStandalone = true;
                    }
                    else
                    {
                        allowStandalone = false;
                    }

                    break;
            }

            if (allowStandalone)
            {
                fileUnit = result.Document;
                tool = fileUnit.Language;
                attributeStart = KnownMarkers.GetAttributeStart(tool);
                attributeEnd = KnownMarkers.GetAttributeEnd(tool);
                // The walk never climbs into the file header: the limit is the first line after a
                // leading comment block or leading blank lines, and null when the file starts with
                // code.
                limit = FindFirstCodeLine(fileUnit);
                insideAttribute = false;
                // Walks upward one line at a time, moving the given point in place.
                while (true)
                {
                    prevPosLine = result.Line;
                    prevPosIndex = result.CharOffset;

                    // The limit test comes before each move, so the point never moves above the
                    // first code line.
                    if (limit != null && !result.IsAfter(limit))
                    {
                        break;
                    }

                    // Reaching the top of the document ends the walk.
                    if (!result.Move(CursorMove.PreviousLine))
                    {
                        break;
                    }

                    // Blank lines are passed over.
                    s = result.ReadLines(1).Trim();
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Inside a multi-line attribute every line is passed over until one starts
                        // with the attribute start marker.
                        if (insideAttribute)
                        {
                            if (s.StartsWith(attributeStart, StringComparison.Ordinal))
                            {
                                insideAttribute = false;
                            }
                        }
                        else if (KnownMarkers.IsCommentLine(tool, s, true))
                        {
                        }
                        else if (!string.IsNullOrEmpty(attributeEnd) && s.EndsWith(attributeEnd, StringComparison.Ordinal) && !string.IsNullOrEmpty(attributeStart) && !s.Contains(attributeStart))
                        {
                            // A line ending with the attribute end marker and not containing the
                            // start marker opens a multi-line attribute.
                            insideAttribute = true;
                        }
                        else
                        {
                            // Any other line, including one that both starts and ends an
                            // attribute, stops the walk and puts the point back on the last line
                            // passed over.
                            result.TryMoveTo(prevPosLine, prevPosIndex);
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>Finds the first line after the header of the file.</summary>
        private static EditSpan FindFirstCodeLine(ICodeDocument fileUnit)
        {
            EditSpan result = null;
            EditSpan startSearch = null;
            string s;
            // The document's language chooses the comment rules.
            AssemblyOrigin tool = fileUnit.Language;

            startSearch = fileUnit.EditPointAt(1, 1);
            s = startSearch.ReadLines(1);

            // A file starting with a comment line skips its header.
            if (KnownMarkers.IsCommentLine(tool, s, true))
            {
                result = SkipHeaderLines(tool, startSearch);
            }
            else if (string.IsNullOrEmpty(s))
            {
                // A file starting with an empty line finds the next non-empty line.
                result = FindNextNonEmptyLine(startSearch);
            }
            else
            {
                // A file starting with code has no limit.
                result = null;
            }

            return result;
        }

        /// <summary>Skips the header lines.</summary>
        private static EditSpan SkipHeaderLines(AssemblyOrigin tool, EditSpan startSearch)
        {
            EditSpan result = null;
            string s = null;

            // Moves past consecutive comment lines.
            while (true)
            {
                if (startSearch.Move(CursorMove.NextLine))
                {
                    s = startSearch.ReadLines(1);
                    // Comment lines are passed over.
                    if (KnownMarkers.IsCommentLine(tool, s, true))
                    {
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(s))
                        {
                            if (startSearch.Move(CursorMove.NextLine))
                            {
                                result = startSearch;
                            }

                            break;
                        }

                        // Code directly after the comments gives no limit.
                        result = null;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>Finds the next line that is not empty.</summary>
        private static EditSpan FindNextNonEmptyLine(EditSpan startSearch)
        {
            EditSpan result = null;
            string s = null;

            // Returns the first non-empty line after the start; reaching the end of the document
            // gives null.
            while (true)
            {
                if (startSearch.Move(CursorMove.NextLine))
                {
                    s = startSearch.ReadLines(1);
                    if (!string.IsNullOrEmpty(s))
                    {
                        result = startSearch;
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>Gets the class kind.</summary>
        private EnvDTE80.vsCMClassKind GetClassKind()
        {
            EnvDTE80.vsCMClassKind result = EnvDTE80.vsCMClassKind.vsCMClassKindMainClass;
            EnvDTE80.CodeClass2 codeClass = null;

            // Stored elements, and classes that are not CodeClass2, report the main class kind.
            if (this.element != null)
            {
                try
                {
                    if (this.element is EnvDTE80.CodeClass2)
                    {
                        codeClass = this.AsCodeClass2();
                        if (codeClass != null)
                        {
                            result = codeClass.ClassKind;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the inheritance kind.</summary>
        private EnvDTE80.vsCMInheritanceKind GetInheritanceKind()
        {
            EnvDTE80.vsCMInheritanceKind result = EnvDTE80.vsCMInheritanceKind.vsCMInheritanceKindNone;
            EnvDTE80.CodeClass2 codeClass = null;

            // Stored elements, and classes that are not CodeClass2, report no inheritance kind.
            if (this.element != null)
            {
                try
                {
                    if (this.element is EnvDTE80.CodeClass2)
                    {
                        codeClass = this.AsCodeClass2();
                        if (codeClass != null)
                        {
                            result = codeClass.InheritanceKind;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Determines whether the event is a property style event.</summary>
        private bool GetIsPropertyStyleEvent()
        {
            bool result = false;
            EnvDTE80.CodeEvent codeEvent = null;

            // Stored elements and non-events give false.
            if (this.element != null)
            {
                try
                {
                    codeEvent = this.AsCodeEvent();
                    if (codeEvent != null)
                    {
                        result = codeEvent.IsPropertyStyleEvent;
                    }
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        /// <summary>Gets the custom data.</summary>
        public Dictionary<string, object> GetCustomData()
        {
            // No custom data is kept: this always returns null, and SetCustomData discards its
            // argument.
            return null;
        }

        /// <summary>Sets the custom data.</summary>
        public void SetCustomData(Dictionary<string, object> userData)
        {
        }

        /// <summary>Sorts elements by their start line.</summary>
        private class OffsetComparer : IComparer<CodeElement2>
        {
            /// <summary>
            /// The explicit interface method forwards to the static comparison.
            /// </summary>
            int IComparer<CodeElement2>.Compare(CodeElement2 x, CodeElement2 y)
            {
                return Compare(x, y);
            }

            /// <summary>
            /// Elements compare by declaration start line only.
            /// </summary>
            private static int Compare(CodeElement2 x, CodeElement2 y)
            {
                int returnValue = 0;
                CodeElementAdapter first = null;
                CodeElementAdapter second = null;
                EditSpan firstStart = null;
                EditSpan secondStart = null;
                int firstLine = 0;
                int secondLine = 0;

                // Both elements must be CodeElementAdapter instances.
                first = (CodeElementAdapter)x;
                second = (CodeElementAdapter)y;
                if (first != null && second != null)
                {
                    // Null elements or missing start points compare as equal.
                    firstStart = first.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    secondStart = second.GetSpan(RangeEnd.Start, SearchMode.Declaration);
                    if (firstStart != null && secondStart != null)
                    {
                        firstLine = firstStart.Line;
                        secondLine = secondStart.Line;
                        // Elements on the same line compare as equal, and since List.Sort is not
                        // stable their relative order after sorting is not defined.
                        returnValue = firstLine.CompareTo(secondLine);
                    }
                }

                return returnValue;
            }
        }
    }
}
