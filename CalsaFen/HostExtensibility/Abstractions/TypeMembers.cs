using System.Diagnostics;

namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// A named constant of an enumeration type, with its value as the host's language writes it.
    /// </summary>
    public class ConstantItem
    {
        /// <summary>
        /// The backing fields are hidden so the debugger shows each datum once, through its
        /// property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly object value;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool isFormatted;

        /// <summary>
        /// Formatted defaults to true, so callers that omit it mark the value as already written in
        /// the host's form.
        /// </summary>
        public ConstantItem(string constantName, object constantValue, bool formatted = true)
        {
            name = constantName;
            value = constantValue;
            isFormatted = formatted;
        }

        /// <summary>
        /// Lists and the debugger show the constant's name, not its value; a null name gives null
        /// here.
        /// </summary>
        public override string ToString() => Name;

        public string Name => name;

        public object Value => value;

        public bool IsFormatted => isFormatted;
    }

    /// <summary>
    /// The type of the value of a default member.
    /// </summary>
    public class HostEntryKind
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IHostParent valueType;

        public HostEntryKind(IHostParent type)
        {
            valueType = type;
        }

        public IHostParent ValueType => valueType;
    }

    /// <summary>
    /// A constant or enumeration member, with its value.
    /// </summary>
    public interface ICodeValue
    {
        object Value { get; }
    }

    /// <summary>
    /// An event.
    /// </summary>
    public interface ICodeEvent
    {
        bool IsPropertyStyleEvent { get; }
    }

    /// <summary>
    /// A class, module or type.
    /// </summary>
    public interface ICodeClass
    {
        int ClassKind { get; }

        int InheritanceKind { get; }
    }

    /// <summary>
    /// The selection of a window: its kind and its text.
    /// </summary>
    public interface IWindowSelection
    {
        HostFeature SelectionType { get; }

        string Text { get; }
    }

    /// <summary>
    /// An item of the host that has a name and can be activated.
    /// </summary>
    public interface INamedItem
    {
        string Name { get; }

        void Activate();
    }

    /// <summary>
    /// Whether a window is the active one.
    /// </summary>
    public enum WindowActivation
    {
        /// <summary>
        /// Inactive is zero, so a default WindowActivation reads as inactive.
        /// </summary>
        Inactive = 0,
        Active
    }

    /// <summary>
    /// What the host context is asked about.
    /// </summary>
    public enum StateKind
    {
        Build = 0
    }

    /// <summary>
    /// The build state of the editor's projects.
    /// </summary>
    public class State
    {
        private readonly HostExtension host;

        internal State(HostExtension host)
        {
            this.host = host;
        }

        /// <summary>
        /// Whether the editor keeps the build number in its project file (Visual Basic 5 and 6); VBA projects keep none.
        /// </summary>
        public bool UsingVBPForVersion
        {
            // Only VB50 and VB60 give true; every other product kind, VBA hosts included, gives
            // false.
            get { return this.host.ProductType == HostKind.VB50 || this.host.ProductType == HostKind.VB60; }
        }

        /// <summary>
        /// Let the editor process its pending changes, so that the projects it reports are current.
        /// </summary>
        public void FetchBuild()
        {
            // DoEvents only runs the window messages already queued on the calling thread, so
            // handlers, including ones that change the projects, can run before this returns. It
            // reads no build number itself.
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
