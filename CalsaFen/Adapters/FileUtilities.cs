/*
 * Small helpers shared by the adapters: an integer percentage for progress, loading an XML file
 * without resolving external resources, and getting an enumerator from a collection that may not
 * be initialized. GetEnumeratorSafe relies on IsFatalException, which in turn uses
 * IsCriticalComException, to decide whether a failure is rethrown or passed to the PackageHost and
 * turned into a null enumerator.
 */
using System;
using System.Collections;
using System.Resources;
using System.Xml;
using System.Runtime.InteropServices;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Commun functions for CalsaFen plugins.
    /// </summary>
    internal static class FileUtilities
    {
        /// <summary>
        /// Integer percentage, truncated: multiplying before dividing keeps precision, so item 3 of
        /// 8 gives 300 / 8 = 37; an itemsCount of zero throws DivideByZeroException.
        /// </summary>
        internal static int PercentOf(int currentItemNumber, int itemsCount)
        {
            return (100 * currentItemNumber / itemsCount);
        }

        /// <summary>
        /// Retourne une instance d'objet XmlDocument à partir d'un fichier XML
        /// </summary>
        internal static XmlDocument LoadXmlDocument(string xmlPath)
        {
            // A null XmlResolver stops the document from fetching external DTDs or entities while
            // it loads.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(xmlPath);	// Throw exception if failed
            return doc;
        }

        /// <summary>
        /// Returns null when the collection is null or GetEnumerator fails with a non-fatal
        /// exception, so callers must check for null before iterating.
        /// </summary>
        internal static IEnumerator GetEnumeratorSafe(PackageHost adapter, IEnumerable collection)
        {
            IEnumerator enumerator = null;
            if (collection != null)
            {
                try
                {
                    enumerator = collection.GetEnumerator();
                }
                catch (Exception ex)
                {
                    // Can failed if the collection was not initialized (ex: empty VBA collection)
                    if (IsFatalException(ex))
                        throw;

                    if (adapter != null)
                        adapter.HandleException(ex, "");
                }
            }
            return enumerator;
        }

        internal static bool IsFatalException(Exception ex)
        {
            bool exceptionCanBeIgnored = false;
            if (ex is System.Runtime.InteropServices.SEHException)
                exceptionCanBeIgnored = true;
            else if (ex is AccessViolationException)
                exceptionCanBeIgnored = true;
            else if (IsCriticalComException(ex))
                exceptionCanBeIgnored = true;
            return exceptionCanBeIgnored;
        }

        internal static bool IsCriticalComException(Exception ex)
        {
            bool isOutOfMemory = false;
            if (ex is OutOfMemoryException)
            {
                isOutOfMemory = true;
            }
            else
            {
                const uint E_NOT_ENOUGH_MEMORY = 0x80070008;
                COMException comEx = ex as COMException;
                if (comEx != null)
                {
                    uint uiErr = (uint)comEx.ErrorCode;
                    if (uiErr == E_NOT_ENOUGH_MEMORY)
                        isOutOfMemory = true;
                }
            }
            return isOutOfMemory;
        }
    }
}
