using System;
using System.Threading;

namespace CalsaFen
{
    /// <summary>
    /// Tells the exceptions that must not be caught: the add-in lets them through.
    /// </summary>
    internal static class ExceptionFilter
    {
        internal static bool IsFatal(Exception exception)
        {
            // Exceptions the add-in does not try to recover from; callers rethrow them rather than
            // report them.
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is AccessViolationException
                || exception is ThreadAbortException;
        }
    }
}
