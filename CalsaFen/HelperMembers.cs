using System;
using CalsaFen.HostExtensibility.Implementations;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Libraries;

namespace CalsaFen
{
    /// <summary>
    /// The text functions of StringHelper whose arguments are the adapters' SplitMode, TrimMode and AssemblyOrigin.
    /// </summary>
    internal static partial class StringHelper
    {
        /// <summary>
        /// The text before the delimiter: its last occurrence with SplitMode.Last, else its first; when the text holds
        /// none, "" with SplitMode.EmptyIfMissing (NotCollect), else the whole text. TrimMode.IgnoreCase compares
        /// the delimiter without case.
        /// </summary>
        internal static string GetTextBefore(string text, string delimiter, SplitMode mode, TrimMode trim)
        {
            // Only EmptyIfMissing gives "" when the delimiter is absent. First, Last and
            // WholeIfMissing all fall back to the whole text.
            ReturnExpressionIfDelimiterNotFound missing = mode == SplitMode.EmptyIfMissing ? ReturnExpressionIfDelimiterNotFound.No : ReturnExpressionIfDelimiterNotFound.Yes;
            return Before(text, delimiter, mode, missing, trim);
        }

        /// <summary>
        /// The text after the delimiter: its last occurrence with SplitMode.Last, else its first; when the text holds
        /// none, the whole text with SplitMode.WholeIfMissing (Collect) and SplitMode.Last (the name of "using A = B"
        /// and of "using B" is B), else "". TrimMode.IgnoreCase compares the delimiter without case.
        /// </summary>
        internal static string GetTextAfter(string text, string delimiter, SplitMode mode, TrimMode trim)
        {
            // This is the reverse of GetTextBefore: WholeIfMissing and Last give the whole text
            // when the delimiter is absent, and every other mode gives "". So "B" with " " and
            // SplitMode.Last gives "B".
            ReturnExpressionIfDelimiterNotFound missing = mode == SplitMode.WholeIfMissing || mode == SplitMode.Last ? ReturnExpressionIfDelimiterNotFound.Yes : ReturnExpressionIfDelimiterNotFound.No;
            return After(text, delimiter, mode, missing, trim);
        }

        /// <summary>
        /// The text before the delimiter (its last occurrence with SplitMode.Last, else its first), or "" when the
        /// text holds none: "Outer" of "Outer.Inner", "" of "Inner".
        /// </summary>
        internal static string Left(string text, string delimiter, SplitMode mode, TrimMode trim)
        {
            return Before(text, delimiter, mode, ReturnExpressionIfDelimiterNotFound.No, trim);
        }

        /// <summary>
        /// The text after the delimiter (its last occurrence with SplitMode.Last, else its first), or the whole text
        /// when it holds none: "File.txt" of "C:\Folder\File.txt" and of "File.txt" with "\" and SplitMode.Last.
        /// </summary>
        internal static string SuffixAfter(string text, string delimiter, SplitMode mode, TrimMode trim)
        {
            return After(text, delimiter, mode, ReturnExpressionIfDelimiterNotFound.Yes, trim);
        }

        /// <summary>
        /// The part after the last delimiter (SplitMode.Last) or before the first one; the whole text when it holds
        /// none: "IList" of "IList&lt;T&gt;" with "&lt;", "T" of "in T" with " " and SplitMode.Last.
        /// </summary>
        internal static string GetFirstOrLastPart(string text, string delimiter, SplitMode mode, TrimMode trim)
        {
            // Last maps to JoinMode.Last and every other SplitMode maps to JoinMode.First, so
            // WholeIfMissing and EmptyIfMissing take the part before the first delimiter.
            return CaptionFormatter.GetPart(text, delimiter, mode == SplitMode.Last ? JoinMode.Last : JoinMode.First, ToNameCasing(trim));
        }

        /// <summary>
        /// The last part of a qualified type name, its generic arguments kept: "List&lt;System.String&gt;" of
        /// "System.Collections.Generic.List&lt;System.String&gt;" (C#), "List(Of System.String)" (VB); dots inside
        /// brackets do not count.
        /// </summary>
        internal static string GetUnqualifiedTypeName(string name, AssemblyOrigin language)
        {
            // Null and "" both give "" rather than an exception.
            if (string.IsNullOrEmpty(name))
            {
                return "";
            }

            // depth counts the three kinds of bracket alike, so "<" may be closed by ")". Only a
            // dot at depth 0 is recorded.
            int depth = 0;
            int lastDot = -1;
            for (int index = 0; index < name.Length; index++)
            {
                switch (name[index])
                {
                    case '<':
                    case '(':
                    case '[':
                        depth++;
                        break;
                    case '>':
                    case ')':
                    case ']':
                        depth--;
                        break;
                    case '.':
                        if (depth == 0)
                        {
                            lastDot = index;
                        }
                        break;
                }
            }
            // For "System.Collections.Generic.List<System.String>" the last top-level dot is at
            // index 26, which gives "List<System.String>". With no top-level dot, lastDot stays -1
            // and the whole name comes back.
            return name.Substring(lastDot + 1);
        }

        /// <summary>
        /// The name of a command without its add-in and class prefix: "CmdName" of "CalsaFen.Connect.CmdName".
        /// </summary>
        internal static string GetInternalCommandName(string commandFullName, AssemblyOrigin origin)
        {
            // Only the text after the last dot is kept, and the dot is matched case-sensitively.
            return CaptionFormatter.GetPart(commandFullName, ".", JoinMode.Last, NameCasing.CaseSensitive);
        }

        /// <summary>The text before the last (SplitMode.Last) or the first occurrence of the delimiter.</summary>
        private static string Before(string text, string delimiter, SplitMode mode, ReturnExpressionIfDelimiterNotFound missing, TrimMode trim)
        {
            // Only SplitMode.Last searches from the end. Every other mode, WholeIfMissing and
            // EmptyIfMissing included, splits at the first occurrence.
            if (mode == SplitMode.Last)
            {
                return StringLibrary.GetStringBeforeLastOccurrenceOfString(text, delimiter, missing, ToIgnoreCase(trim));
            }
            return StringLibrary.GetStringBeforeFirstOccurrenceOfString(text, delimiter, missing, ToIgnoreCase(trim));
        }

        /// <summary>The text after the last (SplitMode.Last) or the first occurrence of the delimiter.</summary>
        private static string After(string text, string delimiter, SplitMode mode, ReturnExpressionIfDelimiterNotFound missing, TrimMode trim)
        {
            if (mode == SplitMode.Last)
            {
                return StringLibrary.GetStringAfterLastOccurrenceOfString(text, delimiter, missing, ToIgnoreCase(trim));
            }
            return StringLibrary.GetStringAfterFirstOccurrenceOfString(text, delimiter, missing, ToIgnoreCase(trim));
        }

        private static IgnoreCase ToIgnoreCase(TrimMode trim)
        {
            // Only TrimMode.IgnoreCase compares without case. Every other TrimMode compares
            // case-sensitively.
            return trim == TrimMode.IgnoreCase ? IgnoreCase.Yes : IgnoreCase.No;
        }

        private static NameCasing ToNameCasing(TrimMode trim)
        {
            // TrimMode.IgnoreCase becomes NameCasing.Default, and every other TrimMode becomes
            // NameCasing.CaseSensitive.
            return trim == TrimMode.IgnoreCase ? NameCasing.Default : NameCasing.CaseSensitive;
        }
    }
}
