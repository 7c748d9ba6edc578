using System;
using System.Text.RegularExpressions;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Libraries;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// Which occurrence of a delimiter a text operation takes.
    /// </summary>
    internal enum JoinMode
    {
        Default = 0,
        None,
        First,
        Last
    }

    /// <summary>
    /// How a text operation compares names.
    /// </summary>
    internal enum NameCasing
    {
        Default = 0,
        None,
        Original,
        CaseSensitive
    }

    /// <summary>
    /// Text helpers of the VBE host: the parts of qualified names and of texts split by a delimiter.
    /// </summary>
    internal static class CaptionFormatter
    {
        /// <summary>
        /// The text after the delimiter (its last occurrence with JoinMode.Last), or "" when the text holds none.
        /// </summary>
        internal static string GetTextAfter(string text, string delimiter, JoinMode mode, NameCasing casing)
        {
            // Only Last is told apart; Default, None and First all take the first occurrence.
            if (mode == JoinMode.Last)
            {
                return StringLibrary.GetStringAfterLastOccurrenceOfString(text, delimiter, ReturnExpressionIfDelimiterNotFound.No, ToIgnoreCase(casing));
            }
            return StringLibrary.GetStringAfterFirstOccurrenceOfString(text, delimiter, ReturnExpressionIfDelimiterNotFound.No, ToIgnoreCase(casing));
        }

        /// <summary>
        /// The part after the last delimiter (JoinMode.Last) or before the first one; the whole text when it holds none.
        /// </summary>
        internal static string GetPart(string text, string delimiter, JoinMode mode, NameCasing casing)
        {
            if (mode == JoinMode.Last)
            {
                return StringLibrary.GetStringAfterLastOccurrenceOfString(text, delimiter, ReturnExpressionIfDelimiterNotFound.Yes, ToIgnoreCase(casing));
            }
            // For "VBA.Collection" with ".", Last gives "Collection" and any other mode gives
            // "VBA"; a plain "Collection" comes back whole.
            return StringLibrary.GetStringBeforeFirstOccurrenceOfString(text, delimiter, ReturnExpressionIfDelimiterNotFound.Yes, ToIgnoreCase(casing));
        }

        /// <summary>
        /// The qualifier of a qualified name ("Library" of "Library.Type"), or "" when the name has none.
        /// </summary>
        internal static string GetQualifier(string name, string delimiter, JoinMode mode, NameCasing casing)
        {
            // Splits at the last delimiter: "A.B.C" gives "A.B".
            return StringLibrary.GetStringBeforeLastOccurrenceOfString(name, delimiter, ReturnExpressionIfDelimiterNotFound.No, ToIgnoreCase(casing));
        }

        /// <summary>
        /// The rest of a name after the prefix, or "" when the name does not start with it.
        /// </summary>
        internal static string RemovePrefix(string name, string prefix, JoinMode mode, NameCasing casing)
        {
            // CaseSensitive and Original compare exactly; Default and None ignore case, which
            // matches what ToIgnoreCase does for the other helpers.
            StringComparison comparison = casing == NameCasing.CaseSensitive || casing == NameCasing.Original ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // An empty prefix matches every name and returns it whole. A name equal to the prefix
            // gives "", the same as no match.
            return name.StartsWith(prefix, comparison) ? name.Substring(prefix.Length) : "";
        }

        /// <summary>
        /// The tooltip of a menu caption: the caption without its accelerator mark ("&&" stays "&") and trailing "...".
        /// </summary>
        internal static string HintFromCaption(string caption)
        {
            // A lone "&" is dropped and "&&" keeps one "&": "Fish && &Chips..." becomes "Fish &
            // Chips". A null caption gives "".
            string hint = Regex.Replace(caption ?? "", "&(&?)", "$1");
            // Only one trailing "..." is removed: "Open...." becomes "Open.".
            return hint.EndsWith("...", StringComparison.Ordinal) ? hint.Substring(0, hint.Length - 3) : hint;
        }

        /// <summary>
        /// A regular expression that finds the text as a whole word.
        /// </summary>
        internal static string ToWholeWordPattern(string text)
        {
            // Escape makes characters such as "." match literally. \b only bounds text that starts
            // and ends with a word character, so "$x" cannot match after a space.
            return @"\b" + Regex.Escape(text) + @"\b";
        }

        /// <summary>
        /// Whether a type name is VBA's Collection class, which the editor shows as an interface.
        /// </summary>
        internal static bool IsLibraryCollection(string name)
        {
            return string.Equals(name, "Collection", StringComparison.OrdinalIgnoreCase);
        }

        internal static string ToText(object value)
        {
            // Convert.ToString gives "" for null and formats numbers with the current culture, so
            // 1.5 may read "1,5".
            return Convert.ToString(value) ?? "";
        }

        /// <summary>
        /// A string property of the editor, "" where the editor gives none.
        /// </summary>
        internal static string EncodeText(string value)
        {
            return value ?? "";
        }

        private static IgnoreCase ToIgnoreCase(NameCasing casing)
        {
            return casing == NameCasing.CaseSensitive || casing == NameCasing.Original ? IgnoreCase.No : IgnoreCase.Yes;
        }
    }
}
