using System;

namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// An error of the add-in that is reported to the user as a message.
    /// </summary>
    [Serializable]
    public class ExtensibilityException : Exception
    {
        public ExtensibilityException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A code element or project item that a lookup did not find.
    /// </summary>
    [Serializable]
    public class LookupException : ExtensibilityException
    {
        public LookupException(string message)
            : base(message)
        {
        }
    }
}
