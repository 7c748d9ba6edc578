using System;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// The options of a command: where it runs and how it is offered.
    /// </summary>
    [Flags]
    public enum CommandFlags
    {
        /// <summary>
        /// Each value is its own bit, so options combine. Example: Global | NoShortcut = 66.
        /// </summary>
        None = 0,
        Itself = 1,
        Global = 2,
        Application = 4,
        ActiveCodeWindow = 8,
        ActiveDocument = 16,
        ActiveProject = 32,
        NoShortcut = 64,
        Standard = 128,
        Extended = 256,
        Advanced = 512
    }

    /// <summary>
    /// The parts of a document that an export or insertion writes.
    /// </summary>
    [Flags]
    public enum ExportFlags
    {
        /// <summary>
        /// Headers | Footers = 3 writes both.
        /// </summary>
        None = 0,
        Headers = 1,
        Footers = 2
    }

    /// <summary>
    /// Which documents a document closer closes.
    /// </summary>
    public enum StageKind
    {
        Start = 0,
        Middle = 1,
        Complete = 2,
        Finish = 3
    }

    /// <summary>
    /// The kinds of code element a header applies to.
    /// </summary>
    public enum CodeElementFlags
    {
        /// <summary>
        /// This is not a flags enum. Values run from 0 up to All = 24, so they cannot be combined,
        /// and inserting a member shifts every later value.
        /// </summary>
        None = 0,
        Module,
        Class,
        Structure,
        Interface,
        Enum,
        Delegate,
        Property,
        Event,
        Method,
        Other,
        Field,
        Comment,
        Parameter,
        Constant,
        Constructor,
        Destructor,
        Operator,
        Region,
        Using,
        Attribute,
        Namespace,
        Local,
        Label,
        All
    }

    /// <summary>
    /// The contexts a child code element sorting rule matches.
    /// </summary>
    [Flags]
    public enum ChildContextFlags : long
    {
        /// <summary>
        /// The backing type is long because the bits run up to 44, past the 32 bits of int. 1L
        /// &lt;&lt; 31 stays positive, where an int shift would not.
        /// </summary>
        None = 0,
        /// <summary>
        /// Most values come in With/Without pairs, each on its own bit, so a rule can require a
        /// property or its absence.
        /// </summary>
        Any = 1L << 0,
        WithFunctionModifier = 1L << 1,
        WithoutFunctionModifier = 1L << 2,
        WithClassModifier = 1L << 3,
        WithoutClassModifier = 1L << 4,
        WithMethodModifier = 1L << 5,
        WithoutMethodModifier = 1L << 6,
        WithMemberModifier = 1L << 7,
        WithoutMemberModifier = 1L << 8,
        WithPropertyModifier = 1L << 9,
        WithoutPropertyModifier = 1L << 10,
        PropertyWithGetMember = 1L << 11,
        PropertyWithSetMember = 1L << 12,
        PropertyWithLetMember = 1L << 13,
        PropertyWithGetAndSetMember = 1L << 14,
        AutoProperty = 1L << 15,
        NotAutoProperty = 1L << 16,
        WithReturnValue = 1L << 17,
        WithoutReturnValue = 1L << 18,
        Operator = 1L << 19,
        NotOperator = 1L << 20,
        EventHandler = 1L << 21,
        NotEventHandler = 1L << 22,
        WithGeneric = 1L << 23,
        WithoutGeneric = 1L << 24,
        Overloaded = 1L << 25,
        NotOverloaded = 1L << 26,
        WithDllImportAttribute = 1L << 27,
        WithoutDllImportAttribute = 1L << 28,
        WithFunctionOrClassModifier = 1L << 29,
        WithoutFunctionOrClassModifier = 1L << 30,
        WithConstantModifier = 1L << 31,
        WithoutConstantModifier = 1L << 32,
        WithCommandModifier = 1L << 33,
        WithoutCommandModifier = 1L << 34,
        WithFieldModifier = 1L << 35,
        WithoutFieldModifier = 1L << 36,
        WithEventModifier = 1L << 37,
        WithoutEventModifier = 1L << 38,
        WithAssemblyModifier = 1L << 39,
        WithoutAssemblyModifier = 1L << 40,
        WithVersionModifier = 1L << 41,
        WithoutVersionModifier = 1L << 42,
        WithCultureModifier = 1L << 43,
        WithoutCultureModifier = 1L << 44
    }

    /// <summary>
    /// The sorting criteria of a child code element rule.
    /// </summary>
    public enum TabKind
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>
    /// How headers are listed: the active ones only (Rich) or all (Plain).
    /// </summary>
    public enum TextMode
    {
        Plain = 0,
        Rich = 1
    }

    /// <summary>
    /// The images of the add-in's dialogs and of the type kinds.
    /// </summary>
    public enum ImageKind
    {
        /// <summary>
        /// Unknown (1) is what SymbolRef.Image returns when no kind is known; Nothing (0) is the
        /// default. Values are sequential, so inserting one shifts the rest.
        /// </summary>
        Nothing = 0,
        Unknown,
        CodeElementHeader,
        Class,
        Struct,
        Interface,
        Enum,
        Delegate,
        oemtUnknown,
        oemtObject,
        oemtPrimitive,
        oemtValueType,
        oemtEnum,
        oemtInterface,
        oemtDelegate
    }

    /// <summary>
    /// The images of the code element kinds in the add-in's image lists.
    /// </summary>
    public enum ElementImage
    {
        /// <summary>
        /// Values are sequential from 0, so inserting a member shifts every later value.
        /// </summary>
        None = 0,
        Unknown,
        AllSourceTypes,
        HeaderFile,
        Module,
        Namespace,
        Class,
        Structure,
        Interface,
        Enum,
        Delegate,
        CodeRegion,
        Event,
        EventAdd,
        EventRemove,
        EventRaise,
        Property,
        PropertyGet,
        PropertyLet,
        PropertySet,
        Method,
        Function,
        Sub,
        Constructor,
        Destructor,
        Operator,
        DeclareFunction,
        DeclareSub,
        ExternalFunction,
        ExternalSub,
        Constant,
        Field
    }

    /// <summary>
    /// Where a header is placed relative to its code element.
    /// </summary>
    public enum PlacementMode
    {
        Before = 0,
        After = 1
    }

    /// <summary>
    /// Whether optional modifiers are listed.
    /// </summary>
    public enum ToggleMode
    {
        Disabled = 0,
        Enabled = 1
    }

    /// <summary>
    /// The comparison a property condition makes.
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// None is the default of an unset condition.
        /// </summary>
        None = 0,
        Equals,
        NotEquals,
        Contains,
        StartsWith,
        EndsWith,
        MatchesRegularExpression
    }

    /// <summary>
    /// The kind of value a property condition compares.
    /// </summary>
    public enum PropertyValueKind
    {
        Text = 0,
        Number,
        Boolean
    }

    /// <summary>
    /// The lines of code counted.
    /// </summary>
    public enum LineCategory
    {
        /// <summary>
        /// Total is 0 and so is the default category.
        /// </summary>
        Total = 0,
        Code,
        Comment,
        Blank
    }
}
