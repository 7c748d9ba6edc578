using System;

namespace CalsaFen.HostExtensibility.Abstractions
{
    /// <summary>
    /// An error of the add-in that is reported to the user as a message.
    /// </summary>
    [Serializable]
    public class ExtensibilityException : Exception
    {
        /// <summary>
        /// This is the base of the add-in's exceptions, so catching it also catches every exception
        /// type below.
        /// </summary>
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

    /// <summary>
    /// An operation of the operating system that failed; Value is what it was asked to open.
    /// </summary>
    [Serializable]
    public class CrossPlatformRuntimeException : ExtensibilityException
    {
        /// <summary>
        /// The value is kept only inside Message. For example, "Cannot open" and "C:\a.txt" give
        /// "Cannot open: C:\a.txt".
        /// </summary>
        public CrossPlatformRuntimeException(string message, string value)
            : base(message + ": " + value)
        {
        }
    }

    /// <summary>
    /// A search pattern that is not a valid regular expression.
    /// </summary>
    [Serializable]
    public class TextSearchException : ExtensibilityException
    {
        /// <summary>
        /// The message has the same shape as the other exceptions here: the message, then ": ",
        /// then the pattern.
        /// </summary>
        public TextSearchException(string message, string pattern)
            : base(message + ": " + pattern)
        {
        }
    }

    /// <summary>
    /// A file that cannot be written because it is read-only.
    /// </summary>
    [Serializable]
    public class FileReadOnlyException : ExtensibilityException
    {
        public FileReadOnlyException(string message, string fileName)
            : base(message + ": " + fileName)
        {
        }
    }

    /// <summary>
    /// A file that the editor could not import into a project.
    /// </summary>
    [Serializable]
    public class ImportException : ExtensibilityException
    {
        public ImportException(string message, string fileName)
            : base(message + ": " + fileName)
        {
        }
    }
}
