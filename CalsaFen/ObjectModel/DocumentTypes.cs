using System;
using System.Collections.Generic;
using EnvDTE;
using CalsaFen.ObjectModel;

using LineReadOption = CalsaFen.HostExtensibility.Abstractions.ResultFormat;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// The text of one code document of Visual Studio: positions, lines, selection and caret (the VS counterpart of
    /// <see cref="CalsaFen.HostExtensibility.Abstractions.DocumentModel"/>; implemented by DocumentTextAccessor).
    /// </summary>
    internal interface ICodeDocument
    {
        AssemblyOrigin Language { get; }
        EditSpan StartPoint { get; }
        EditSpan EndPoint { get; }
        EditSpan ActivePoint { get; }
        bool MatchesTextAround(string pattern, string replacement);
        EditSpan CreateEditPoint();
        EditSpan EditPointAt(int line, int charOffset);
        string WordAtCursor();
        string TextAt(int line);
        string TextBetween(int startLine, int endLine);
        string TextUpToCursor();
        string TextBetweenPoints(int startLine, int startCharOffset, int endLine, int endCharOffset);
        bool TryMatchText(string text, string linesText, int startLine, int startCharOffset, int endLine, int endCharOffset, TextComparison comparison, ref int foundStartLine, ref int foundStartCharOffset, ref int foundEndLine, ref int foundEndCharOffset);
        EditSpan SelectionStart { get; }
        EditSpan SelectionEnd { get; }
        bool IsEditable();
        void SelectRange(int startLine, int startCharOffset, int endLine, int endCharOffset, ShowOption showOption);
        string SelectedText(SelectionTextMode mode);
        void MoveCursor(int line, int charOffset);
        void MoveCursorTo(EditSpan point);
        void SelectRangeBusy(int startLine, int startCharOffset, int endLine, int endCharOffset);
        void Activate();
        int LineOffset();
        IHierarchyNode Node { get; }
        int IndentSize { get; }
    }

    /// <summary>
    /// A (line, character) position in a code document of Visual Studio (the VS counterpart of
    /// <see cref="CalsaFen.HostExtensibility.Abstractions.CodeCursor"/>; implemented by the VS TextCursor).
    /// Lines and character offsets start at 1.
    /// </summary>
    internal interface EditSpan
    {
        int Line { get; }
        int CharOffset { get; }
        ICodeDocument Document { get; }
        EditSpan Duplicate();
        bool Move(CursorMove move);
        string GetTextMovedBy(CursorMove move);
        bool TryMoveTo(int line, int charOffset);
        string ReadLines(int count);
        List<string> ReadLinesForward(LineReadOption option, int count);
        List<string> ReadLinesBackward(LineReadOption option, int count);
        string GetTextTo(EditSpan other);
        bool IsBefore(EditSpan other);
        bool IsAfter(EditSpan other);
        bool FindPattern(EditSpan limit, string pattern, FindOptions options, FindScope scope, FindTarget target, out EditSpan foundStart, out EditSpan foundEnd, out bool found);
        bool FindPatternText(string pattern, FindOptions options, out EditSpan foundEnd, out List<FindMatch> matches);
        bool TryReplacePattern(EditSpan other, string pattern, string replacement);
    }

    /// <summary>
    /// A piece of text a search found (a tagged sub-expression of the pattern).
    /// </summary>
    internal interface FindMatch
    {
        string PrefixText { get; }
        string Text { get; }
    }

    /// <summary>
    /// How a selected position is brought into view.
    /// </summary>
    internal enum ShowOption
    {
        /// <summary>The editor scrolls as little as it needs.</summary>
        Default = 0,

        /// <summary>The position goes to the top of the window (a few lines below it).</summary>
        Top
    }

    /// <summary>
    /// Which part of the selection is read.
    /// </summary>
    internal enum SelectionTextMode
    {
        /// <summary>The whole selection.</summary>
        All = 0,

        /// <summary>The selection up to the end of its first line.</summary>
        FirstLineOnly
    }

    /// <summary>
    /// How a text is matched against a range of the document.
    /// </summary>
    internal enum TextComparison
    {
        /// <summary>Only the text of the range is compared.</summary>
        RangeOnly = 0,

        /// <summary>The whole lines of the range must match too.</summary>
        CheckLines
    }

    /// <summary>
    /// One step of a position in the text.
    /// </summary>
    internal enum CursorMove
    {
        None = 0,
        NextChar,
        PreviousChar,
        NextLine,
        PreviousLine,
        LineStart,
        LineEnd,
        PreviousLineEnd,
        WordLeft,
        DocumentStart,
        DocumentEnd,

        /// <summary>Same as NextChar.</summary>
        CharRight = NextChar,

        /// <summary>Same as NextLine.</summary>
        Line = NextLine
    }

    /// <summary>
    /// Options of a text search.
    /// </summary>
    [Flags]
    internal enum FindOptions
    {
        None = 0,

        /// <summary>The search starts at the start of its range, a match there included.</summary>
        FromStart = 1,
        MatchWholeWord = 2,
        MatchCase = 4,
        UseRegularExpression = 8,

        /// <summary>Matches inside string literals are passed over.</summary>
        SkipStrings = 16
    }

    /// <summary>
    /// The direction of a text search (the callers search down).
    /// </summary>
    internal enum FindScope
    {
        Down = 0,
        Forward = Down
    }

    /// <summary>
    /// Which match of a text search is wanted.
    /// </summary>
    internal enum FindTarget
    {
        /// <summary>The first match in the range.</summary>
        First = 0,

        /// <summary>Any match in the range (the search covers the whole range).</summary>
        All
    }
}

namespace CalsaFen.Adapters
{
    /// <summary>
    /// How a selection is changed.
    /// </summary>
    internal enum SelectionExtension
    {
        /// <summary>The selection starts anew at the position.</summary>
        Set = 0,

        /// <summary>The selection is extended to the position.</summary>
        Extend
    }

    /// <summary>
    /// A position in a Visual Studio text document, over an EnvDTE edit point.
    /// </summary>
    internal partial class TextCursor : EditSpan
    {
        #region Fields

        private readonly PackageHost _host;
        private readonly ICodeDocument _document;
        private readonly EditPoint _point;

        #endregion

        #region Constructor

        private TextCursor(PackageHost host, ICodeDocument document, EditPoint point)
        {
            _host = host;
            _document = document;
            _point = point;
        }

        /// <summary>
        /// A position at a text point of a document whose text accessor is created here.
        /// </summary>
        internal static TextCursor FromTextPoint(PackageHost host, TextPoint point)
        {
            TextCursor result = null;
            // A null point gives a null cursor.
            if (point != null)
            {
                // Each call builds a new text accessor over the point's document.
                result = FromTextPointWithDocument(host, new DocumentTextAccessor(host, point.Parent), point);
            }
            return result;
        }

        /// <summary>
        /// A position at a text point of the given document.
        /// </summary>
        internal static TextCursor FromTextPointWithDocument(PackageHost host, ICodeDocument document, TextPoint point)
        {
            TextCursor result = null;
            if (point != null)
            {
                // an edit point of its own, so that moving the cursor leaves the given point where it is
                result = new TextCursor(host, document, point.CreateEditPoint());
            }
            return result;
        }

        #endregion

        #region EditSpan Members

        public int Line
        {
            get { return _point.Line; }
        }

        public int CharOffset
        {
            get { return _point.LineCharOffset; }
        }

        public ICodeDocument Document
        {
            get { return _document; }
        }

        public EditSpan Duplicate()
        {
            // The copy has an edit point of its own, so moving either cursor leaves the other
            // where it is.
            return new TextCursor(_host, _document, _point.CreateEditPoint());
        }

        public bool Move(CursorMove move)
        {
            bool result = true;
            switch (move)
            {
                case CursorMove.NextChar:
                    // At the end of the document the move fails and the position stays.
                    result = !_point.AtEndOfDocument;
                    if (result)
                    {
                        _point.CharRight(1);
                    }
                    break;

                case CursorMove.PreviousChar:
                    result = !_point.AtStartOfDocument;
                    if (result)
                    {
                        _point.CharLeft(1);
                    }
                    break;

                case CursorMove.NextLine:
                    // The next line is entered at its first character. On the last line the move
                    // fails and the position stays.
                    result = TryMoveTo(Line + 1, 1);
                    break;

                case CursorMove.PreviousLine:
                    result = TryMoveTo(Line - 1, 1);
                    break;

                case CursorMove.LineStart:
                    _point.StartOfLine();
                    break;

                case CursorMove.LineEnd:
                    _point.EndOfLine();
                    break;

                case CursorMove.PreviousLineEnd:
                    // On the first line the move fails, and the position does not go to any line
                    // end.
                    result = TryMoveTo(Line - 1, 1);
                    if (result)
                    {
                        _point.EndOfLine();
                    }
                    break;

                case CursorMove.WordLeft:
                    result = !_point.AtStartOfDocument;
                    if (result)
                    {
                        _point.WordLeft(1);
                    }
                    break;

                case CursorMove.DocumentStart:
                    _point.StartOfDocument();
                    break;

                case CursorMove.DocumentEnd:
                    _point.EndOfDocument();
                    break;

                default:
                    // None and any value not listed return false without moving. CharRight and
                    // Line share the values of NextChar and NextLine, so they are handled above.
                    result = false;
                    break;
            }
            return result;
        }

        public string GetTextMovedBy(CursorMove move)
        {
            string result = string.Empty;
            // The move is made on a copy, so this position stays put. A move that fails gives an
            // empty text.
            TextCursor moved = (TextCursor)Duplicate();
            if (moved.Move(move))
            {
                result = GetTextTo(moved);
            }
            return result;
        }

        public bool TryMoveTo(int line, int charOffset)
        {
            bool result = false;
            try
            {
                // A line must be from 1 to the last line. The offset may go one past the line's
                // text, to its end. Example: on a line "abc" (length 3), offsets 1 to 4 are
                // accepted. The probe measures the target line, so that an offset out of range
                // leaves this position unmoved.
                if (line >= 1 && line <= LastLine && charOffset >= 1)
                {
                    EditPoint probe = _point.CreateEditPoint();
                    probe.MoveToLineAndOffset(line, 1);
                    if (charOffset <= probe.LineLength + 1)
                    {
                        _point.MoveToLineAndOffset(line, charOffset);
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A non-fatal failure of EnvDTE is taken as "could not move", and false is
                // returned.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }
            return result;
        }

        public string ReadLines(int count)
        {
            int lastLine = LastLine;
            int endLine = count < 0 ? lastLine + 1 : Math.Min(Line + count, lastLine + 1);
            string result = string.Empty;
            if (endLine > Line)
            {
                result = _point.GetLines(Line, endLine);
            }
            return result;
        }

        public List<string> ReadLinesForward(LineReadOption option, int count)
        {
            var result = new List<string>();
            TextCursor cursor = (TextCursor)Duplicate();
            bool firstLine = true;
            while (true)
            {
                // Reading starts at this position's own line. A blank first line gives an empty
                // list. A later blank line is not a comment, so it ends the block.
                string currentLine = cursor.ReadLines(1).TrimStart();
                if (string.IsNullOrEmpty(currentLine) && firstLine)
                {
                    break;
                }
                firstLine = false;
                if (!IsCommentLine(currentLine))
                {
                    break;
                }
                result.Add(option == LineReadOption.StripCommentMarkers ? RemoveCommentMarker(currentLine) : currentLine);
                // A count of 0 or less is never reached, so every comment line of the block is
                // read. The last line of the document also ends the loop.
                if (result.Count == count || !cursor.Move(CursorMove.NextLine))
                {
                    break;
                }
            }
            return result;
        }

        public List<string> ReadLinesBackward(LineReadOption option, int count)
        {
            var result = new List<string>();
            TextCursor cursor = (TextCursor)Duplicate();
            bool firstLine = true;
            // Reading starts at the line above this position. When it is the first line, the list
            // is empty.
            while (cursor.Move(CursorMove.PreviousLine))
            {
                string currentLine = cursor.ReadLines(1).TrimStart();
                if (string.IsNullOrEmpty(currentLine) && firstLine)
                {
                    break;
                }
                firstLine = false;
                if (!IsCommentLine(currentLine))
                {
                    break;
                }
                // Inserting at the front keeps the lines in document order.
                result.Insert(0, option == LineReadOption.StripCommentMarkers ? RemoveCommentMarker(currentLine) : currentLine);
                if (result.Count == count)
                {
                    break;
                }
            }
            return result;
        }

        public string GetTextTo(EditSpan other)
        {
            string result = string.Empty;
            TextCursor cursor = other as TextCursor;
            if (cursor != null)
            {
                // Between two TextCursors, EnvDTE reads the text directly. Any other position goes
                // through the document's own reader. A null gives an empty text.
                result = _point.GetText(cursor._point);
            }
            else if (other != null)
            {
                result = _document.TextBetweenPoints(Line, CharOffset, other.Line, other.CharOffset);
            }
            return result;
        }

        public bool IsBefore(EditSpan other)
        {
            // The order is by line first, then by offset. The other position must not be null.
            return Line < other.Line || (Line == other.Line && CharOffset < other.CharOffset);
        }

        public bool IsAfter(EditSpan other)
        {
            return Line > other.Line || (Line == other.Line && CharOffset > other.CharOffset);
        }

        /// <summary>
        /// Searches the pattern between this position and the limit (or the end of the document); the result tells whether it was found, with its start and end. Both targets give the first
        /// match in the range (the callers pass First or All with a single out pair).
        /// </summary>
        public bool FindPattern(EditSpan limit, string pattern, FindOptions options, FindScope scope, FindTarget target, out EditSpan foundStart, out EditSpan foundEnd, out bool found)
        {
            found = false;
            foundStart = null;
            foundEnd = null;
            // The scope and target are not read: the search always runs down to the first match
            // that qualifies.
            int dteOptions = ToDteOptions(options);
            EditPoint searchPoint = _point.CreateEditPoint();

            try
            {
                // EnvDTE moves searchPoint to the start of the match and matchEnd to its end.
                // Those two give the found range.
                while (!found)
                {
                    EditPoint matchEnd = null;
                    TextRanges tags = null;
                    if (!searchPoint.FindPattern(pattern, dteOptions, ref matchEnd, ref tags))
                    {
                        break;
                    }

                    // A match must lie between this position and the limit.
                    var start = new TextCursor(_host, _document, searchPoint.CreateEditPoint());
                    var end = new TextCursor(_host, _document, matchEnd.CreateEditPoint());
                    // Any later match would also end past the limit, so the search stops.
                    if (limit != null && end.IsAfter(limit))
                    {
                        break;
                    }

                    if ((options & FindOptions.SkipStrings) != 0 && start.IsInsideStringLiteral())
                    {
                        // go on past this match
                        if (matchEnd.AtEndOfDocument)
                        {
                            // Nothing is left past this match to search.
                            break;
                        }
                        searchPoint = matchEnd.CreateEditPoint();
                        // An empty match would be found again at the same place. A step of one
                        // character keeps the loop moving.
                        if (end.Line == start.Line && end.CharOffset == start.CharOffset)
                        {
                            searchPoint.CharRight(1);
                        }
                        continue;
                    }

                    foundStart = start;
                    foundEnd = end;
                    found = true;
                }
            }
            catch (Exception ex)
            {
                // A non-fatal failure ends the search with nothing found.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return found;
        }

        /// <summary>
        /// Searches the pattern from this position to the end of the document; gives the end of the match and the text
        /// of each tagged sub-expression.
        /// </summary>
        public bool FindPatternText(string pattern, FindOptions options, out EditSpan foundEnd, out List<FindMatch> matches)
        {
            bool result = false;
            foundEnd = null;
            matches = new List<FindMatch>();
            EditPoint searchPoint = _point.CreateEditPoint();
            EditPoint matchEnd = null;
            TextRanges tags = null;

            try
            {
                if (searchPoint.FindPattern(pattern, ToDteOptions(options), ref matchEnd, ref tags))
                {
                    result = true;
                    foundEnd = new TextCursor(_host, _document, matchEnd.CreateEditPoint());
                    if (tags != null)
                    {
                        foreach (TextRange range in tags)
                        {
                            // Each tagged range is wrapped for the caller. The list stays empty
                            // when the pattern has no tags or nothing matched.
                            matches.Add(new TextRangeSnapshot(_host, range));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces each match of the (regular expression) pattern between this position and the other one; tells
        /// whether anything was replaced.
        /// </summary>
        public bool TryReplacePattern(EditSpan other, string pattern, string replacement)
        {
            bool result = false;
            TextCursor cursor = other as TextCursor;
            if (cursor != null)
            {
                try
                {
                    TextRanges tags = null;
                    // The pattern is always taken as a regular expression. Only a TextCursor as
                    // the other end is handled; any other gives false.
                    result = _point.ReplacePattern(cursor._point, pattern, replacement, (int)vsFindOptions.vsFindOptionsRegularExpression, ref tags);
                }
                catch (Exception ex)
                {
                    if (FileUtilities.IsFatalException(ex))
                    {
                        throw;
                    }
                    // A non-fatal failure is reported to the host and gives false.
                    _host.HandleException(ex, string.Empty);
                }
            }
            return result;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Scrolls the editor so that this position is visible.
        /// </summary>
        internal void Show(ShowOption showOption)
        {
            // Top asks EnvDTE to put the position at the top of the window. Any other option
            // leaves the scrolling to the editor.
            vsPaneShowHow how = showOption == ShowOption.Top ? vsPaneShowHow.vsPaneShowTop : vsPaneShowHow.vsPaneShowAsIs;
            try
            {
                _point.TryToShow(how, Type.Missing);
            }
            catch (Exception ex)
            {
                // Failing to scroll is not reported; the position is only left out of view.
                if (FileUtilities.IsFatalException(ex))
                {
                    throw;
                }
            }
        }

        #endregion

        #region Private methods

        private int LastLine
        {
            // The end point's line is the last line of the document, which bounds every move and
            // read.
            get { return _point.Parent.EndPoint.Line; }
        }

        private static int ToDteOptions(FindOptions options)
        {
            // FromStart is not passed on: for EnvDTE it means the start of the document, while the search here always
            // starts at the edit point, a match there included.
            vsFindOptions result = vsFindOptions.vsFindOptionsNone;
            // SkipStrings is not an EnvDTE option. FindPattern applies it itself after each match.
            if ((options & FindOptions.MatchWholeWord) != 0)
            {
                result |= vsFindOptions.vsFindOptionsMatchWholeWord;
            }
            if ((options & FindOptions.MatchCase) != 0)
            {
                result |= vsFindOptions.vsFindOptionsMatchCase;
            }
            if ((options & FindOptions.UseRegularExpression) != 0)
            {
                result |= vsFindOptions.vsFindOptionsRegularExpression;
            }
            return (int)result;
        }

        /// <summary>
        /// Whether this position is inside a string literal of its line (an odd number of quotes before it).
        /// </summary>
        public bool IsInsideStringLiteral()
        {
            string line = ReadLines(1);
            // Only the quotes before this position count, and every quote toggles the state.
            // Example: on the line s = "ab with the position at offset 7, the quote at offset 5 is
            // counted, so the result is inside.
            int end = Math.Min(CharOffset - 1, line.Length);
            bool inside = false;
            for (int i = 0; i < end; i++)
            {
                if (line[i] == '"')
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Whether a (left-trimmed) line is a comment: VB ' and REM, C-like //, /* and the * lines of a block comment.
        /// </summary>
        private static bool IsCommentLine(string line)
        {
            // The line is expected to be left-trimmed already. REM needs its trailing space and
            // matches in any case.
            return line.StartsWith("'", StringComparison.Ordinal)
                || line.StartsWith("REM ", StringComparison.OrdinalIgnoreCase)
                || line.StartsWith("//", StringComparison.Ordinal)
                || line.StartsWith("/*", StringComparison.Ordinal)
                || line.StartsWith("*", StringComparison.Ordinal);
        }

        private static string RemoveCommentMarker(string line)
        {
            string result = line;
            // The three-character doc-comment markers are tested before ' and //, so they are
            // removed whole. Example: "/// <summary>" gives "<summary>".
            if (result.StartsWith("'''", StringComparison.Ordinal) || result.StartsWith("///", StringComparison.Ordinal))
            {
                result = result.Substring(3);
            }
            else if (result.StartsWith("//", StringComparison.Ordinal) || result.StartsWith("/*", StringComparison.Ordinal))
            {
                result = result.Substring(2);
            }
            else if (result.StartsWith("REM ", StringComparison.OrdinalIgnoreCase))
            {
                result = result.Substring(4);
            }
            else if (result.StartsWith("'", StringComparison.Ordinal) || result.StartsWith("*", StringComparison.Ordinal))
            {
                result = result.Substring(1);
            }
            if (result.EndsWith("*/", StringComparison.Ordinal))
            {
                result = result.Substring(0, result.Length - 2);
            }
            return result.TrimStart();
        }

        #endregion
    }
}
