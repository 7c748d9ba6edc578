using System.Diagnostics;

namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// A named constant of an enumeration type, with its value as the host's language writes it.
    /// </summary>
    public class ConstantItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly object value;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly bool isFormatted;

        public ConstantItem(string constantName, object constantValue, bool formatted)
        {
            name = constantName;
            value = constantValue;
            isFormatted = formatted;
        }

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
}
