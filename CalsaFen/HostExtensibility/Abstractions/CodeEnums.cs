namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// The kind of a procedure or method.
    /// </summary>
    public enum FunctionKind
    {
        None = 0,
        Sub,
        Function,
        PropertyGet,
        PropertyLet,
        PropertySet,
        Property,
        Event,
        EventAdd,
        EventRemove,
        EventRaise,
        Constructor,
        Destructor,
        Operator,
        DeclareSub,
        DeclareFunction,
        DllImportSub,
        DllImportFunction,
        LambdaFunction,
        IteratorFunction,
        /// <summary>
        /// These aliases share the values of EventAdd, EventRemove and EventRaise, so ToString of
        /// such a value may print either name.
        /// </summary>
        AddHandler = EventAdd,
        RemoveHandler = EventRemove,
        RaiseEvent = EventRaise,
        EventRaiseEvent = EventRaise
    }

    /// <summary>
    /// Whether a lookup reports what it does not find.
    /// </summary>
    public enum MessageLevel
    {
        Silent = 0,
        Verbose,
        ShowWarning,
        /// <summary>
        /// Show has the value of Verbose (1), and MustBe has the value of Silent (0).
        /// </summary>
        Show = Verbose,
        MustBe = Silent
    }

    /// <summary>
    /// Whether a project item lookup reports what it does not find.
    /// </summary>
    public enum ReportMode
    {
        None = 0,
        ShowMessages
    }

    /// <summary>
    /// Which part of a code element a point belongs to.
    /// </summary>
    [System.Flags]
    public enum PointFlags
    {
        None = 0,
        Inclusive = 1,
        Header = 2,
        /// <summary>
        /// Inner is 0, so HasFlag(PointFlags.Inner) is true for every value. Outer equals Header
        /// (2), and OuterWithAttributes equals Inclusive (1).
        /// </summary>
        Inner = None,
        Outer = Header,
        OuterWithAttributes = Inclusive
    }

    /// <summary>
    /// The start or the end of a code element.
    /// </summary>
    public enum PointKind
    {
        Start = 0,
        End,
        /// <summary>
        /// Declaration and Start are both 0, and Body and End are both 1.
        /// </summary>
        Declaration = Start,
        Body = End
    }

    /// <summary>
    /// Which members a method lookup accepts.
    /// </summary>
    public enum LookupMode
    {
        /// <summary>
        /// The only member is 0, so an unset LookupMode reads as AnyMember.
        /// </summary>
        AnyMember = 0
    }

    /// <summary>
    /// Whether a search skips string literals.
    /// </summary>
    public enum EscapeMode
    {
        None = 0,
        ExcludeStrings
    }

    /// <summary>
    /// What a change to a code window updates.
    /// </summary>
    public enum ChangeType
    {
        None = 0,
        Selection,
        ResetSelection,
        View
    }

    /// <summary>
    /// Which overrides a member allows.
    /// </summary>
    public enum OverrideScope
    {
        Default = 0
    }
}
