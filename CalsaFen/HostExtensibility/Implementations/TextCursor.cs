/*
 * Holds a one-based line and column position in a module's text and offers movement, comparison,
 * search and editing around it, working through the ModuleEditor held in m_editor. Movement goes
 * through Perform, which maps each CursorAction to a private move, and line jumps are
 * bounds-checked in DoTryMoveTo. GetPatternString sends each search either to the editor's
 * FindText or to a .NET Regex run over the text from the cursor to the document end.
 * TryFindWithinScope repeats those searches to skip matches that lie inside string literals or at
 * block boundaries, as ScanLine and the block-marker checks judge them. Edits rebuild whole lines
 * as strings, pass them to the editor's line replace, insert and delete calls, then move the
 * cursor to just after the changed text. The public Try methods turn non-fatal exceptions into a
 * false result after reporting them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// Text position inside a code module.
    /// </summary>
    [DebuggerDisplay("Line = {Line}, CharOffset = {CharOffset}")]
    internal partial class TextCursor : CodeCursor
    {
        /// <summary>
        /// Receives exceptions through HandleException and is passed to the TextQueries lookups
        /// that take it, including the interpolation characters ScanLine uses.
        /// </summary>
        private HostContext m_context;
        /// <summary>
        /// Source of all text, line counts and edits; every cursor made by Duplicate or by a search
        /// shares this same editor.
        /// </summary>
        private ModuleEditor m_editor;
        /// <summary>
        /// One-based line number. DoTryMoveTo refuses lines below 1 or past the DocumentEnd line,
        /// but SetPosition and the constructor store any value, and AppendLines briefly sets it one
        /// past the last line.
        /// </summary>
        private int m_line;
        /// <summary>
        /// One-based column: value c sits before the c-th character of the line, and the line
        /// length plus 1 sits after the last one, so for "abc" column 4 is the line end.
        /// </summary>
        private int m_characterOffset;

        /// <summary>
        /// Gets the document of this text position.
        /// </summary>
        public DocumentModel Document => m_editor;

        /// <summary>
        /// Retrieves the line number of this text position.
        /// </summary>
        public int Line => m_line;

        /// <summary>
        /// Retrieves the character offset of this text position.
        /// </summary>
        public int CharOffset => m_characterOffset;

        /// <summary>
        /// Indicates whether the position is at the first character of its line.
        /// </summary>
        public bool IsLineStart
        {
            get
            {
                bool returnValue = false;

                returnValue = AtStartOfLine;

                return returnValue;
            }
        }

        /// <summary>
        /// Indicates whether the position is beyond the last character of its line.
        /// </summary>
        public bool IsLineEnd
        {
            // Also true on an empty line, where column 1 already exceeds the length of zero.
            get
            {
                bool returnValue = false;

                returnValue = AtEndOfLine;

                return returnValue;
            }
        }

        /// <summary>
        /// Indicates whether the position is at the beginning of the document.
        /// </summary>
        public bool IsDocumentStart
        {
            get
            {
                bool returnValue = false;

                returnValue = AtStartOfDocument;

                return returnValue;
            }
        }

        /// <summary>
        /// Indicates whether the position is at the end of the document.
        /// </summary>
        public bool IsDocumentEnd
        {
            get
            {
                bool returnValue = false;

                returnValue = AtEndOfDocument;

                return returnValue;
            }
        }

        /// <summary>
        /// Creates a new text position at the same location as this one.
        /// </summary>
        /// <returns>The new text position.</returns>
        public CodeCursor Duplicate()
        {
            // The copy shares context and editor but has its own line and column, so moving it, as
            // the search and scan helpers do, leaves this cursor where it is.
            CodeCursor returnValue = DoCreateTextPoint();
            return returnValue;
        }

        /// <summary>
        /// Backs CursorAction.SkipEmptyLines: moves down one line at a time, to column 1, while the
        /// current line is blank after trimming. It stops on the first non-blank line, which keeps
        /// its column if it is the starting line, or on the last line when NextLine fails.
        /// </summary>
        private void CodeBeginning()
        {
            for (; ; )
            {
                string txt = ReadText(1).Trim();
                if (string.IsNullOrEmpty(txt))
                {
                    bool rc = Perform(CursorAction.NextLine);
                    if (!rc)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the comment lines that precede this position without blank lines between them.
        /// </summary>
        /// <param name="format">Whether the comment markers are removed.</param>
        /// <param name="count">Maximum number of lines to return.</param>
        /// <returns></returns>
        public List<string> ReadPrecedingLines(ResultFormat format, int count)
        {
            List<string> returnValue = new List<string>();
            string currentLine = null;
            bool firstLine = false;
            int leadingEmptyLines = 0;

            leadingEmptyLines = 0;
            firstLine = true;

            for (; ; )
            {
                if (Line == 1)
                {
                    break;
                }

                bool rc = Perform(CursorAction.PreviousLine);
                if (!rc)
                {
                    break;
                }

                // Leading whitespace is removed before the comment test, and the lines are
                // returned without it.
                currentLine = ReadText(1).TrimStart();

                // Only a blank line directly above the start position takes this path; the counter
                // reaches 1 at once, so the scan stops with an empty result.
                if (string.IsNullOrEmpty(currentLine) && firstLine)
                {
                    leadingEmptyLines++;

                    if (leadingEmptyLines > 0)
                    {
                        break;
                    }
                }
                else
                {
                    firstLine = false;

                    // The first line that IsCommentLine rejects for the editor's component kind
                    // ends the scan, so only the run of comment lines touching the start position
                    // is gathered.
                    if (TextQueries.IsCommentLine(m_editor.ComponentKind, currentLine, true))
                    {
                        if (format == ResultFormat.StripCommentMarkers)
                        {
                            currentLine = TextQueries.RemoveCommentMarker(m_editor.ComponentKind, currentLine).TrimStart();
                        }

                        returnValue.Insert(0, currentLine);

                        // A count of zero or less never equals the list size, which is at least 1
                        // here, so the whole run is then read. Example: count 2 over three comment
                        // lines above returns the two nearest, upper one first.
                        if (returnValue.Count == count)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the comment lines that start at this position without blank lines between them.
        /// </summary>
        /// <param name="format">Whether the comment markers are removed.</param>
        /// <param name="count">Maximum number of lines to return.</param>
        /// <returns></returns>
        public List<string> ReadFollowingLines(ResultFormat format, int count)
        {
            // Works like ReadPrecedingLines but downward and on a Duplicate, so this cursor does
            // not move. The scan starts with the cursor's own line and appends, keeping document
            // order; a blank current line returns an empty list.
            List<string> returnValue = new List<string>();
            string currentLine;
            int leadingEmptyLines;
            bool firstLine;
            CodeCursor tmpTxtPoint;

            leadingEmptyLines = 0;
            firstLine = true;
            tmpTxtPoint = Duplicate();

            for (; ; )
            {
                currentLine = tmpTxtPoint.ReadText(1).TrimStart();
                if (string.IsNullOrEmpty(currentLine) && firstLine)
                {
                    leadingEmptyLines++;

                    if (leadingEmptyLines > 0)
                    {
                        break;
                    }
                }
                else
                {
                    firstLine = false;

                    if (TextQueries.IsCommentLine(m_editor.ComponentKind, currentLine, true))
                    {
                        if (format == ResultFormat.StripCommentMarkers)
                        {
                            currentLine = TextQueries.RemoveCommentMarker(m_editor.ComponentKind, currentLine).TrimStart();
                        }

                        returnValue.Add(currentLine);

                        if (returnValue.Count == count)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                // NextLine fails past the DocumentEnd line, which ends a run that reaches the end
                // of the document.
                bool rc = tmpTxtPoint.Perform(CursorAction.NextLine);
                if (!rc)
                {
                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Indicates whether the position is inside a comment, between block markers
        /// or on a line that continues a comment line.
        /// </summary>
        /// <returns></returns>
        public bool IsAtBlockBoundary()
        {
            // Tries the line-local comment check first; the marker searches in StartOrEndDetect
            // read from the document start and run only when that check fails.
            bool returnValue = false;

            // IsInsideComment returns ScanLine's comment flag, which is set once the whole comment
            // token lies before the cursor column, outside a string.
            returnValue = IsInsideComment();
            if (!returnValue)
            {
                returnValue = StartOrEndDetect();
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true when either marker check matches; DownStartOfBlockDetect runs only when
        /// UpEndOfBlocksDetect fails.
        /// </summary>
        private bool StartOrEndDetect()
        {
            bool returnValue = UpEndOfBlocksDetect();
            if (!returnValue)
            {
                returnValue = DownStartOfBlockDetect();
            }

            return returnValue;
        }

        /// <summary>
        /// Finds the first block-end match between the document start and this cursor, then the
        /// first block-start match after it up to the document end, and returns true when this
        /// cursor lies strictly between the end of the first and the start of the second. Both
        /// searches use NestingMode.None, so IsSoc never calls back into IsAtBlockBoundary and the
        /// checks cannot recurse, while EscapeMode.ExcludeStrings still skips matches inside string
        /// literals. An empty pattern for the component kind gives false.
        /// </summary>
        private bool UpEndOfBlocksDetect()
        {
            bool returnValue = false;
            string closePattern = null;
            string openPattern = null;
            CodeCursor documentStart = null;
            CodeCursor documentEnd = null;
            CodeCursor closeStart = null;
            CodeCursor closeEnd = null;
            CodeCursor openStart = null;
            CodeCursor openEnd = null;
            bool found = false;

            closePattern = TextQueries.GetBlockEndPattern(m_editor.ComponentKind);
            if (!string.IsNullOrEmpty(closePattern))
            {
                documentStart = Duplicate();
                if (documentStart != null)
                {
                    if (documentStart.Perform(CursorAction.StartOfDocument))
                    {
                        // The limit is this cursor, so a block-end match that ends past the cursor
                        // counts as not found.
                        if (documentStart.TryFindWithin(this, closePattern, SearchFlags.Keyword, NestingMode.None, EscapeMode.ExcludeStrings, out closeStart, out closeEnd, out found))
                        {
                            if (found)
                            {
                                openPattern = TextQueries.GetBlockStartPattern(m_editor.ComponentKind);
                                if (!string.IsNullOrEmpty(openPattern))
                                {
                                    documentEnd = Duplicate();
                                    // MoveToDocumentEnd puts documentEnd at column 1 of the last
                                    // line, so a block-start match ending later on that line lies
                                    // past the limit and is not found.
                                    if (documentEnd.Perform(CursorAction.EndOfDocument))
                                    {
                                        if (closeEnd.TryFindWithin(documentEnd, openPattern, SearchFlags.None, NestingMode.None, EscapeMode.ExcludeStrings, out openStart, out openEnd, out found))
                                        {
                                            if (found)
                                            {
                                                // Example: block end ending at (3,4), cursor at
                                                // (5,1), next block start at (9,1): both comparisons
                                                // hold and the result is true; a cursor at (3,4)
                                                // itself fails the strict IsBefore.
                                                if (closeEnd.IsBefore(this) && IsBefore(openStart))
                                                {
                                                    returnValue = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        private bool DownStartOfBlockDetect()
        {
            HostFeature language;
            bool returnValue = false;
            language = m_editor.ComponentKind;
            CodeCursor previousLinePoint;
            string startLine;
            string trimmedStartLine;
            string currentLineContent;
            string trimmedCurrentLineContent;

            switch (language)
            {
                case HostFeature.VisualBasic:
                    startLine = ReadText(1);
                    trimmedStartLine = startLine.Trim();
                    previousLinePoint = Duplicate();

                    while (true)
                    {
                        if (!previousLinePoint.Perform(CursorAction.PreviousLine))
                        {
                            break;
                        }

                        currentLineContent = previousLinePoint.ReadText(1);
                        trimmedCurrentLineContent = currentLineContent.Trim();

                        if (TextQueries.IsLineContinuation(m_context, language, trimmedCurrentLineContent, trimmedStartLine))
                        {
                            if (TextQueries.IsCommentLine(language, trimmedCurrentLineContent, false))
                            {
                                returnValue = true;
                                break;
                            }
                            // The accepted line becomes the lower half of the next pair, so a
                            // chain of continued lines is followed upward one step at a time.
                            trimmedStartLine = trimmedCurrentLineContent;
                        }
                        else
                        {
                            break;
                        }
                    }
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Indicates whether the position is inside a string literal.
        /// </summary>
        /// <returns></returns>
        public bool IsInsideStringLiteral()
        {
            // Uses ScanLine's string flag for the current line only; a literal opened on an
            // earlier line is not seen. Example with the line a = "bc": column 6, before b, gives
            // true, while column 5, before the opening quote, gives false, because the state a
            // character produces takes effect only at the next character.
            bool returnValue = ScanLine(ScanTarget.Opening);
            return returnValue;
        }

        /// <summary>
        /// Walks the current line from column 1 through the character at the cursor column, passing
        /// each character with its neighbours to GetNextState. The state a character produces is
        /// applied to the flags at the start of the next character, so the cursor's own character
        /// changes the result only through the second switch, which can clear inString. Closing
        /// returns the comment flag and Opening the string flag.
        /// </summary>
        private bool ScanLine(ScanTarget target)
        {
            bool returnValue = false;
            string line;
            char previousChar, currentChar, nextChar, escapeChar, prefixChar, openChar, closeChar;
            string commentToken;
            bool inBrace = false;
            bool verbatim = false;
            bool inString = false;
            bool inComment = false;
            QuoteState state = QuoteState.Outside;
            QuoteState nextState;

            // Language details come from TextQueries for the editor's component kind: an escape
            // character, a prefix character, the open and close characters and the line comment
            // token, each used only as GetNextState shows.
            line = ReadText(1);
            escapeChar = TextQueries.GetQuoteEscapeChar(m_editor.ComponentKind);
            prefixChar = TextQueries.GetVerbatimPrefixChar(m_editor.ComponentKind);
            openChar = TextQueries.GetInterpolationStartChar(m_context, m_editor.ComponentKind);
            closeChar = TextQueries.GetInterpolationEndChar(m_context, m_editor.ComponentKind);
            commentToken = TextQueries.GetCommentToken(m_editor.ComponentKind);

            for (int i = 1; i <= CharOffset; i++)
            {
                // A cursor past the line end stops the walk at the last character, so a column
                // beyond the text is judged like the line end.
                if (i > line.Length)
                {
                    break;
                }

                currentChar = line[i - 1];
                if (i > 1)
                {
                    previousChar = line[i - 2];
                }
                else
                {
                    previousChar = '\0';
                }

                // '\0' marks a missing neighbour at either end of the line.
                if (i < line.Length)
                {
                    nextChar = line[i];
                }
                else
                {
                    nextChar = '\0';
                }

                // Applies the state produced by the previous character: OpeningQuote starts the
                // string, Begin sets inBrace, Finish clears it and resumes the string, Terminator
                // starts the comment for the rest of the line, Escape turns verbatim mode on and
                // StrayQuote turns it off.
                switch (state)
                {
                    case QuoteState.OpeningQuote:
                        inString = true;
                        break;
                    case QuoteState.Begin:
                        inBrace = true;
                        break;
                    case QuoteState.Finish:
                        inBrace = false;
                        inString = true;
                        break;
                    case QuoteState.Terminator:
                        inComment = true;
                        break;
                    case QuoteState.Escape:
                        verbatim = true;
                        break;
                    case QuoteState.StrayQuote:
                        verbatim = false;
                        break;
                }

                nextState = GetNextState(currentChar, previousChar, nextChar, state, inComment, inString, verbatim, inBrace, escapeChar, prefixChar, openChar, closeChar, commentToken);

                // These two take effect at once rather than a character later: StrayQuote ends the
                // string and Begin suspends it, so the cursor's own character can already clear
                // the string flag.
                switch (nextState)
                {
                    case QuoteState.StrayQuote:
                        inString = false;
                        break;
                    case QuoteState.Begin:
                        inString = false;
                        break;
                }

                state = nextState;
            }

            switch (target)
            {
                case ScanTarget.Closing:
                    returnValue = inComment;
                    break;
                case ScanTarget.Opening:
                    returnValue = inString;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the event for one character, with Outside meaning no event. The first block
        /// recognises the first half of an escaped quote inside a string: a doubled quote in
        /// verbatim mode, or the escape character followed by a quote otherwise; it yields
        /// ClosingQuote so the next quote becomes EscapedQuote instead of ending the string. When
        /// the escape character is itself a quote, the state check keeps the second quote of a pair
        /// from opening another pair. Example with a backslash escape: in "a\"b" the backslash
        /// gives ClosingQuote and the quote after it EscapedQuote, so the string stays open.
        /// </summary>
        private static QuoteState GetNextState(char currentChar, char previousChar, char nextChar, QuoteState state, bool inComment, bool inString, bool verbatim, bool inBrace, char escapeChar, char prefixChar, char openChar, char closeChar, string commentToken)
        {
            QuoteState returnValue = QuoteState.Outside;

            if (!inComment && inString && nextChar == '"')
            {
                if (verbatim)
                {
                    if (currentChar == '"')
                    {
                        if (!(state == QuoteState.ClosingQuote))
                        {
                            returnValue = QuoteState.ClosingQuote;
                        }
                    }
                }
                else
                {
                    if (currentChar == escapeChar)
                    {
                        if (!(escapeChar == '"'))
                        {
                            returnValue = QuoteState.ClosingQuote;
                        }
                        else
                        {
                            if (!(state == QuoteState.ClosingQuote))
                            {
                                returnValue = QuoteState.ClosingQuote;
                            }
                        }
                    }
                }
            }

            // Outside still means no escape pair was found, so the character is classified by
            // kind. A quote outside a comment opens a string, or inside one either completes an
            // escape pair as EscapedQuote or yields StrayQuote, which ScanLine treats as the end
            // of the string.
            if (returnValue == QuoteState.Outside)
            {
                if (currentChar == '"')
                {
                    if (!inComment)
                    {
                        if (!inString)
                        {
                            returnValue = QuoteState.OpeningQuote;
                        }
                        else
                        {
                            if (state == QuoteState.ClosingQuote)
                            {
                                returnValue = QuoteState.EscapedQuote;
                            }
                            else
                            {
                                returnValue = QuoteState.StrayQuote;
                            }
                        }
                    }
                }
                else if (currentChar == prefixChar)
                {
                    // The prefix character counts only when a quote follows it and neither a
                    // string nor a comment is open.
                    if (!inComment && !inString)
                    {
                        if (nextChar == '"')
                        {
                            returnValue = QuoteState.Escape;
                        }
                    }
                }
                else if (currentChar == openChar)
                {
                    // The open character inside a string yields Begin however the string was
                    // opened; the close character yields Finish only while inBrace is set.
                    if (inString)
                    {
                        returnValue = QuoteState.Begin;
                    }
                }
                else if (currentChar == closeChar)
                {
                    if (inBrace)
                    {
                        returnValue = QuoteState.Finish;
                    }
                }
                else if (!string.IsNullOrEmpty(commentToken) && currentChar == commentToken[commentToken.Length - 1])
                {
                    // Only the last character of the comment token is matched, outside strings: a
                    // one-character token matches alone, a two-character token also needs the
                    // previous character, and longer tokens never match. Example: for "//" the
                    // second slash gives Terminator.
                    if (!inString)
                    {
                        if (commentToken.Length == 1)
                        {
                            returnValue = QuoteState.Terminator;
                        }
                        else if (commentToken.Length == 2)
                        {
                            if (previousChar == commentToken[commentToken.Length - 2])
                            {
                                returnValue = QuoteState.Terminator;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the text between this position and the position reached by the specified action.
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public string GetTextAfterMove(CursorAction action)
        {
            // Moves a Duplicate and returns the text between the two positions in document order,
            // so the result does not depend on the direction of the action. A failed move returns
            // an empty string; with NextCharacter or PreviousCharacter the result is one
            // character, or empty at the line edge, which the whitespace and word helpers rely on
            // to stop.
            string r = "";
            CodeCursor movedPoint = null;
            movedPoint = Duplicate();
            if (movedPoint != null)
            {
                if (movedPoint.Perform(action))
                {
                    if (movedPoint.IsAfter(this))
                    {
                        r = GetTextTo(movedPoint);
                    }
                    else
                    {
                        r = movedPoint.GetTextTo(this);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Moves the position as the specified action says.
        /// </summary>
        /// <param name="action"></param>
        /// <returns>True if the position was moved.</returns>
        public bool Perform(CursorAction action)
        {
            // Line jumps go through TryMoveTo and fail past either end of the document, character
            // moves fail at the line edges, the other listed actions always report success, and an
            // action not listed returns false. NextLine and PreviousLine land on column 1.
            bool returnValue = false;

            switch (action)
            {
                case CursorAction.StartOfDocument:
                    MoveToDocumentStart();
                    returnValue = true;
                    break;
                case CursorAction.EndOfDocument:
                    MoveToDocumentEnd();
                    returnValue = true;
                    break;
                case CursorAction.StartOfLine:
                    MoveToLineStart();
                    returnValue = true;
                    break;
                case CursorAction.NextLine:
                    returnValue = TryMoveTo(Line + 1, 1);
                    break;
                case CursorAction.PreviousLine:
                    returnValue = TryMoveTo(Line - 1, 1);
                    break;
                case CursorAction.EndOfLine:
                    MoveToLineEnd();
                    returnValue = true;
                    break;
                // Moves to column 1 of the adjacent line first so the line bounds are checked,
                // then to that line's end, its length plus 1.
                case CursorAction.EndOfNextLine:
                    returnValue = TryMoveTo(Line + 1, 1);
                    if (returnValue)
                    {
                        returnValue = Perform(CursorAction.EndOfLine);
                    }
                    break;
                case CursorAction.EndOfPreviousLine:
                    returnValue = TryMoveTo(Line - 1, 1);
                    if (returnValue)
                    {
                        returnValue = Perform(CursorAction.EndOfLine);
                    }
                    break;
                case CursorAction.PreviousCharacter:
                    returnValue = MoveLeft();
                    break;
                case CursorAction.NextCharacter:
                    returnValue = MoveRight();
                    break;
                case CursorAction.StartOfWord:
                    MoveToWordStart();
                    returnValue = true;
                    break;
                case CursorAction.EndOfWord:
                    MoveToWordEnd();
                    returnValue = true;
                    break;
                case CursorAction.SkipWhitespaceLeft:
                    SkipWhitespaceLeft();
                    returnValue = true;
                    break;
                case CursorAction.SkipWhitespaceRight:
                    SkipWhitespaceRight();
                    returnValue = true;
                    break;
                case CursorAction.SkipEmptyLines:
                    CodeBeginning();
                    returnValue = true;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Advances while the character at the cursor is a space or tab; it never crosses into the
        /// next line because NextCharacter fails at the line end and yields an empty string.
        /// Example: in "a  b" from column 2 it stops at column 4.
        /// </summary>
        private void SkipWhitespaceRight()
        {
            string nextChar = null;
            bool done = false;

            while (!done)
            {
                nextChar = GetTextAfterMove(CursorAction.NextCharacter);
                switch (nextChar)
                {
                    case " ":
                    case "\t":
                        Perform(CursorAction.NextCharacter);
                        break;
                    default:
                        done = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Steps back while the character before the cursor is a space or tab, stopping at column
        /// 1. Example: in "ab  cd" from column 5 it stops at column 3.
        /// </summary>
        private void SkipWhitespaceLeft()
        {
            string previousChar = null;
            bool done = false;

            while (!done)
            {
                previousChar = GetTextAfterMove(CursorAction.PreviousCharacter);
                switch (previousChar)
                {
                    case " ":
                    case "\t":
                        Perform(CursorAction.PreviousCharacter);
                        break;
                    default:
                        done = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Moves the position to the specified line and character offset.
        /// </summary>
        /// <returns>False if the line or offset is out of the document.</returns>
        public bool TryMoveTo(int line, int charOffset)
        {
            bool returnValue = DoTryMoveTo(line, charOffset);
            return returnValue;
        }

        /// <summary>
        /// Reads the specified number of lines starting at the line of this position.
        /// </summary>
        public string ReadText(int lineCount)
        {
            // The column is ignored: whole lines are read from the cursor's line, and the editor
            // decides how they are joined.
            string returnValue = GetLines(lineCount);
            return returnValue;
        }

        /// <summary>
        /// Gets the text between this position and another position.
        /// </summary>
        public string GetTextTo(CodeCursor other)
        {
            string returnValue = DoGetString(other);
            return returnValue;
        }

        /// <summary>
        /// Searches the pattern from this position and moves this position to the start of the match.
        /// </summary>
        public bool TryFindFirst(string pattern, SearchFlags flags, out CodeCursor matchEnd)
        {
            // Same search as TryFindFirstWithGroups with the groups dropped; on success this
            // cursor moves to the match start and matchEnd marks the position just after the
            // match.
            bool returnValue;
            List<IMatchGroup> groups;
            returnValue = GetPatternString(pattern, flags, out matchEnd, out groups);
            return returnValue;
        }

        /// <summary>
        /// Searches the pattern from this position and moves this position to the start of the match,
        /// returning the groups of a regular expression.
        /// </summary>
        public bool TryFindFirstWithGroups(string pattern, SearchFlags flags, out CodeCursor matchEnd, out List<IMatchGroup> groups)
        {
            bool returnValue = GetPatternString(pattern, flags, out matchEnd, out groups);
            return returnValue;
        }

        /// <summary>
        /// Searches the pattern between this position and a limit.
        /// </summary>
        public bool TryFindWithin(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found)
        {
            bool returnValue;
            List<IMatchGroup> groups;
            returnValue = TryFindWithinScope(limit, pattern, flags, nesting, escape, out matchStart, out matchEnd, out found, out groups);
            return returnValue;
        }

        /// <summary>
        /// Searches the pattern between this position and a limit, skipping matches in excluded regions.
        /// </summary>
        /// <returns>False if the search failed.</returns>
        public bool TryFindWithinScope(CodeCursor limit, string pattern, SearchFlags flags, NestingMode nesting, EscapeMode escape, out CodeCursor matchStart, out CodeCursor matchEnd, out bool found, out List<IMatchGroup> groups)
        {
            // Repeats TryFindFirstWithGroups on a Duplicate and skips matches that IsSoc places in
            // an excluded region, restarting each time from the end of the skipped match. The loop
            // stops at the first kept match, at no match, or when a skipped match ends past the
            // limit. A kept match is reported only if it is not empty and, when a limit is given,
            // does not end past it. The return value is false only when judging a match throws;
            // found tells whether a match was reported.
            CodeCursor end = null;
            List<IMatchGroup> currentGroups = null;
            CodeCursor start = null;
            bool stop = false;
            bool returnValue = false;
            bool backward = false;

            // The defaults are success with nothing found, which is also what an empty or null
            // pattern returns.
            returnValue = true;
            found = false;
            groups = null;
            matchStart = null;
            matchEnd = null;

            if (!string.IsNullOrEmpty(pattern))
            {
                backward = false;
                start = Duplicate();
                if (start != null)
                {
                    while (true)
                    {
                        try
                        {
                            // Reset before each search so that a search that throws a
                            // NullReferenceException, which is swallowed below, leaves end null
                            // and the next block ends the loop as if nothing matched.
                            end = null;
                            if (!start.TryFindFirstWithGroups(pattern, flags, out end, out currentGroups))
                            {
                                break;
                            }
                        }
                        catch (NullReferenceException)
                        {
                        }
                        catch (Exception ex)
                        {
                            if (ExceptionFilter.IsFatal(ex))
                            {
                                throw;
                            }
                            // With a regular-expression or pattern search, a non-fatal search
                            // error, such as an invalid pattern, is rethrown as a
                            // TextSearchException carrying the pattern; other non-fatal errors
                            // propagate unchanged.
                            if ((flags & SearchFlags.RegularExpression) != 0 | (flags & SearchFlags.PatternSearch) != 0)
                            {
                                throw new TextSearchException(ex.Message, pattern);
                            }
                            throw;
                        }

                        try
                        {
                            if (end == null)
                            {
                                break;
                            }

                            // A match stays skipped only while IsSoc reports it inside an excluded
                            // region; the first match that is not ends the loop with end set.
                            stop = true;
                            if (IsSoc(start, end, nesting, escape))
                            {
                                stop = false;
                            }

                            if (stop)
                            {
                                break;
                            }

                            // backward is always false here, so this only checks that the skipped
                            // match ends at or before the limit; a null limit passes because
                            // IsAfter(null) returns false.
                            if (IsNotInWrongloop(start, end, limit, backward))
                            {
                                if (!backward)
                                {
                                    // Restarting from the match end keeps the same skipped match
                                    // from being found again.
                                    start = end;
                                }
                            }
                            else
                            {
                                end = null;
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors while judging a match are reported with an empty caption and
                            // make the method return false.
                            if (ExceptionFilter.IsFatal(ex))
                            {
                                throw;
                            }
                            returnValue = false;
                            m_context.HandleException(ex, "");
                            break;
                        }
                    }

                    if (end != null)
                    {
                        // A zero-length match, where start and end coincide, is never reported.
                        if (!start.IsSamePosition(end))
                        {
                            if (limit == null)
                            {
                                found = true;
                            }
                            else
                            {
                                // Example: with the limit at (5,1), a match ending at (5,1) is
                                // kept, while one ending at (5,2) is not.
                                if (IsNotInWrongloop(start, end, limit, backward))
                                {
                                    found = true;
                                }
                            }

                            if (found)
                            {
                                matchStart = start;
                                matchEnd = end;
                                groups = currentGroups;
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if the position equals the specified position.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns></returns>
        public bool IsSamePosition(CodeCursor OtherPoint)
        {
            // Only line and column are compared, not the editor, so cursors on different documents
            // can compare equal.
            bool returnValue = false;

            if (OtherPoint != null)
            {
                if (Line == OtherPoint.Line)
                {
                    if (CharOffset == OtherPoint.CharOffset)
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if this position is before the specified position.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns></returns>
        public bool IsBefore(CodeCursor OtherPoint)
        {
            // Orders by line, then by column within the same line; example: (2,9) is before (3,1).
            // A null argument gives false here and in the other three ordering checks.
            bool returnValue = false;

            if (OtherPoint != null)
            {
                if (Line < OtherPoint.Line)
                {
                    returnValue = true;
                }
                else
                {
                    if (Line == OtherPoint.Line)
                    {
                        if (CharOffset < OtherPoint.CharOffset)
                        {
                            returnValue = true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if this position is before or at the specified position.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns></returns>
        public bool IsBeforeOrAt(CodeCursor OtherPoint)
        {
            bool returnValue = false;

            if (OtherPoint != null)
            {
                if (Line < OtherPoint.Line)
                {
                    returnValue = true;
                }
                else
                {
                    if (Line == OtherPoint.Line)
                    {
                        if (CharOffset <= OtherPoint.CharOffset)
                        {
                            returnValue = true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if this position is after the specified position.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns></returns>
        public bool IsAfter(CodeCursor OtherPoint)
        {
            bool returnValue = false;

            if (OtherPoint != null)
            {
                if (Line > OtherPoint.Line)
                {
                    returnValue = true;
                }
                else
                {
                    if (Line == OtherPoint.Line)
                    {
                        if (CharOffset > OtherPoint.CharOffset)
                        {
                            returnValue = true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if this position is after or at the specified position.
        /// </summary>
        /// <param name="OtherPoint"></param>
        /// <returns></returns>
        public bool IsAfterOrAt(CodeCursor OtherPoint)
        {
            bool returnValue = false;

            if (OtherPoint != null)
            {
                if (Line > OtherPoint.Line)
                {
                    returnValue = true;
                }
                else
                {
                    if (Line == OtherPoint.Line)
                    {
                        if (CharOffset >= OtherPoint.CharOffset)
                        {
                            returnValue = true;
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// With direction true the first position must not be before endPt; with it false the
        /// second position must not be after endPt. TryFindWithinScope passes match start, match
        /// end, limit and a false direction, so only the second rule runs there.
        /// </summary>
        private static bool IsNotInWrongloop(CodeCursor pt, CodeCursor firstPt, CodeCursor endPt, bool direction)
        {
            bool returnValue = false;

            if (direction)
            {
                if (!pt.IsBefore(endPt))
                {
                    returnValue = true;
                }
            }
            else
            {
                if (!firstPt.IsAfter(endPt))
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reports whether either end of a match falls in a region the caller wants excluded: at a
        /// block boundary when nesting is ExcludeBlocks, inside a string literal when escape is
        /// ExcludeStrings. Each check runs on the match start first and on the end only if the
        /// start passes.
        /// </summary>
        private static bool IsSoc(CodeCursor firstPt, CodeCursor pt, NestingMode nesting, EscapeMode escape)
        {
            bool returnValue = false;

            if (nesting == NestingMode.ExcludeBlocks)
            {
                if (firstPt.IsAtBlockBoundary())
                {
                    returnValue = true;
                }
                else if (pt.IsAtBlockBoundary())
                {
                    returnValue = true;
                }
            }

            if (!returnValue)
            {
                if (escape == EscapeMode.ExcludeStrings)
                {
                    if (firstPt.IsInsideStringLiteral())
                    {
                        returnValue = true;
                    }
                    else if (pt.IsInsideStringLiteral())
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        private bool IsInsideComment()
        {
            bool returnValue = ScanLine(ScanTarget.Closing);
            return returnValue;
        }

        /// <summary>
        /// Drops the report when the editor's host component has been removed; otherwise that
        /// component's DisplayName becomes the caption, which needs the component to be a
        /// HostSession for the cast. With no editor or no component the caption stays empty.
        /// </summary>
        private void ReportError(Exception ex)
        {
            bool report = true;
            ElementContainer container;
            string caption = "";

            if (m_editor != null)
            {
                container = m_editor.HostComponent;
                if (container != null)
                {
                    if (container.IsRemoved())
                    {
                        report = false;
                    }
                    else
                    {
                        caption = ((HostSession)container).DisplayName;
                    }
                }
            }

            if (report)
            {
                m_context.HandleException(ex, caption);
            }
        }

        /// <summary>
        /// Inserts text at this position.
        /// </summary>
        public bool TryInsert(string text)
        {
            // Fatal exceptions pass through; others go to ReportError and give false. TryDeleteTo,
            // TryReplace, TryReplacePattern and TryValidate follow the same pattern.
            bool returnValue = false;
            try
            {
                returnValue = DoInsert(text);
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                ReportError(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the text between this position and another position.
        /// </summary>
        public bool TryDeleteTo(CodeCursor other)
        {
            bool returnValue = false;
            try
            {
                returnValue = DoDeleteTo(other);
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                ReportError(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces the line of this position.
        /// </summary>
        public bool TryReplaceLine(string text)
        {
            bool returnValue;
            try
            {
                returnValue = DoReplaceLine(text);
            }
            catch (Exception ex)
            {
                // Both fatal and non-fatal exceptions go to HandleException with an empty caption
                // and none is rethrown, unlike TryInsert; TryDeleteLine does the same.
                returnValue = false;
                if (ExceptionFilter.IsFatal(ex))
                {
                    m_context.HandleException(ex, "");
                }
                else
                {
                    m_context.HandleException(ex, "");
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes the line of this position.
        /// </summary>
        public bool TryDeleteLine()
        {
            bool returnValue;
            try
            {
                returnValue = DoDeleteLine();
            }
            catch (Exception ex)
            {
                returnValue = false;
                if (ExceptionFilter.IsFatal(ex))
                {
                    m_context.HandleException(ex, "");
                }
                else
                {
                    m_context.HandleException(ex, "");
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces the text between this position and another position.
        /// </summary>
        public bool TryReplace(CodeCursor other, string text, ReplaceOptions options)
        {
            bool returnValue;
            try
            {
                returnValue = DoReplace(other, text, options);
            }
            catch (Exception ex)
            {
                returnValue = false;
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                ReportError(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Replaces the matches of a regular expression between this position and another position.
        /// </summary>
        public bool TryReplacePattern(CodeCursor other, string pattern, string replacement)
        {
            bool returnValue = false;
            try
            {
                returnValue = DoReplacePattern(other, pattern, replacement);
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                ReportError(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Validates another position.
        /// </summary>
        public bool TryValidate(CodeCursor other)
        {
            bool returnValue = false;
            try
            {
                DoValidate(other);
                returnValue = true;
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                ReportError(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Stores the position as given without checking it against the document; later moves made
        /// through TryMoveTo are checked.
        /// </summary>
        public TextCursor(HostContext context, ModuleEditor editor, int line, int charOffset)
        {
            Initialize(context, editor, line, charOffset);
        }

        /// <summary>
        /// Applies a change to the document.
        /// </summary>
        public void ApplyChange(ChangeType change)
        {
            // ResetSelection asks the editor to select from (1,1) to (1,1); None and any other
            // value change nothing.
            switch (change)
            {
                case ChangeType.ResetSelection:
                    m_editor.SelectWithWaitCursor(1, 1, 1, 1);
                    return;
                case ChangeType.None:
                    break;
            }
        }

        private void Initialize(HostContext context, ModuleEditor editor, int line, int charOffset)
        {
            m_context = context;
            m_editor = editor;
            SetPosition(line, charOffset);
        }

        /// <summary>
        /// Chooses the search engine from the flags: RegularExpression goes to the Regex search,
        /// PatternSearch to the editor's FindText in pattern mode, WholeWord without either is
        /// rewritten by CaptionFormatter.ToWholeWordPattern and run as a regex, and anything else
        /// is a plain FindText search. RegularExpression wins when both of the first two are set.
        /// In the WholeWord case the RegularExpression flag is absent, so no groups are collected.
        /// </summary>
        private bool GetPatternString(string Pattern, SearchFlags PatternOption, out CodeCursor resultPoint, out List<IMatchGroup> SubstitutionsStrings)
        {
            SubstitutionsStrings = null;
            bool returnValue;
            if ((PatternOption & SearchFlags.RegularExpression) != 0)
            {
                returnValue = GetRegExpressionPatternString(Pattern, PatternOption, out resultPoint, out SubstitutionsStrings);
            }
            else
            {
                if ((PatternOption & SearchFlags.PatternSearch) != 0)
                {
                    returnValue = GetWildcardPatternString(Pattern, PatternOption, out resultPoint);
                }
                else if ((PatternOption & SearchFlags.WholeWord) != 0)
                {
                    Pattern = CaptionFormatter.ToWholeWordPattern(Pattern);
                    returnValue = GetRegExpressionPatternString(Pattern, PatternOption, out resultPoint, out SubstitutionsStrings);
                }
                else
                {
                    returnValue = GetWildcardPatternString(Pattern, PatternOption, out resultPoint);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Searches from the cursor to the end of the last line with the editor's FindText, which
        /// takes byte columns, so the character columns are converted on the way in and back on the
        /// way out. On a match this cursor moves to the match start and resultPoint marks its end.
        /// Case is ignored in pattern mode even when MatchCase is set.
        /// </summary>
        private bool GetWildcardPatternString(string Pattern, SearchFlags PatternOption, out CodeCursor resultPoint)
        {
            int startLine, startColumn;
            int endLine = 0;
            int endColumn = 0;
            bool wholeWord, matchCase, patternSearch;
            bool found = false;
            resultPoint = null;

            wholeWord = (PatternOption & SearchFlags.WholeWord) != 0;
            matchCase = (PatternOption & SearchFlags.MatchCase) != 0;
            patternSearch = (PatternOption & SearchFlags.PatternSearch) != 0;
            if (patternSearch)
            {
                matchCase = false;
            }

            startLine = Line;
            startColumn = CharOffset;

            int lineCount = m_editor.GetLineCount();
            if (lineCount > 0)
            {
                while (true)
                {
                    // The range end is reset on each pass because FindText rewrote endLine and
                    // endBytes with the previous match.
                    endLine = lineCount;
                    string lastLine = m_editor.GetLine(endLine);
                    endColumn = lastLine.Length + 1;

                    // An empty range, with the start past the last line or at or after its end
                    // column, counts as no match without calling FindText.
                    if (startLine > endLine)
                    {
                        found = false;
                    }
                    else if (startLine == endLine && !(startColumn < endColumn))
                    {
                        found = false;
                    }
                    else
                    {
                        int startBytes = m_editor.ConvertColumnToBytes(startColumn, startLine);
                        int endBytes = m_editor.ConvertColumnToBytes(endColumn, endLine);
                        found = m_editor.FindText(Pattern, ref startLine, ref startBytes, ref endLine, ref endBytes, wholeWord, matchCase, patternSearch);
                        if (found)
                        {
                            startColumn = m_editor.ConvertColumnToChars(startBytes, startLine);
                            endColumn = m_editor.ConvertColumnToChars(endBytes, endLine);
                        }
                    }

                    if (!found)
                    {
                        break;
                    }

                    // Whole-word matches also reject an underscore on either side, and the retry
                    // starts one column after the rejected match's start. Example: a match at
                    // column 4 with '_' at column 3 is dropped and FindText runs again from column
                    // 5.
                    if (wholeWord)
                    {
                        CodeCursor before = new TextCursor(m_context, m_editor, startLine, startColumn);
                        string previousChar = before.GetTextAfterMove(CursorAction.PreviousCharacter);
                        if (previousChar == "_")
                        {
                            found = false;
                            startColumn++;
                        }
                        else
                        {
                            CodeCursor after = new TextCursor(m_context, m_editor, endLine, endColumn);
                            string nextChar = after.GetTextAfterMove(CursorAction.NextCharacter);
                            if (nextChar == "_")
                            {
                                found = false;
                                startColumn++;
                            }
                        }
                    }

                    if (found)
                    {
                        SetPosition(startLine, startColumn);
                        resultPoint = new TextCursor(m_context, m_editor, endLine, endColumn);
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Moves point by the text before index as GetLineCountAndOffset counts it: within the line
        /// the column grows by the offset, and after line breaks the point goes down that many
        /// lines to column 1 plus the offset. Example: from (3,5), the prefix "ab" gives (3,7) and
        /// the prefix "ab\r\ncd" gives (4,3).
        /// </summary>
        private static void FillString(CodeCursor point, string text, int index)
        {
            int lineCount = 0;
            int offsetCount = 0;

            GetLineCountAndOffset(text, index, out lineCount, out offsetCount);
            if (lineCount == 0)
            {
                point.TryMoveTo(point.Line, point.CharOffset + offsetCount);
            }
            else
            {
                point.TryMoveTo(point.Line + lineCount, 1 + offsetCount);
            }
        }

        /// <summary>
        /// Builds one string from the cursor column to the end of the document, matches the pattern
        /// once with Multiline on and IgnoreCase unless MatchCase is set, and maps the match index
        /// back to line and column with FillString. resultPoint is built from the unmoved position
        /// before this cursor moves to the match start, since both offsets count from the cursor's
        /// starting point.
        /// </summary>
        private bool GetRegExpressionPatternString(string Pattern, SearchFlags PatternOption, out CodeCursor resultPoint, out List<IMatchGroup> SubstitutionsStrings)
        {
            bool found = false;
            resultPoint = null;
            SubstitutionsStrings = null;
            string currentLine, currentLine2;
            int c, endLine;
            Match m;

            RegexOptions opts = RegexOptions.Multiline;
            if ((PatternOption & SearchFlags.MatchCase) == 0)
            {
                opts |= RegexOptions.IgnoreCase;
            }

            endLine = m_editor.GetLineCount();
            if (endLine > 0)
            {
                c = endLine - Line + 1;
                currentLine = ReadText(c);
                // The appended \r\n gives the last line a trailing line break, so a pattern that
                // needs one can still match there.
                currentLine += "\r\n";
                currentLine2 = currentLine.Substring(CharOffset - 1);

                Regex reg = new Regex(Pattern, opts);
                m = reg.Match(currentLine2);
                if (m.Success)
                {
                    found = true;

                    if ((PatternOption & SearchFlags.RegularExpression) != 0)
                    {
                        // Group names from GetGroupNames are paired with groups by index, and
                        // group 0, the whole match, is included.
                        if (m.Groups != null && m.Groups.Count > 0)
                        {
                            string[] groupNames = reg.GetGroupNames();
                            SubstitutionsStrings = new List<IMatchGroup>();

                            for (int i = 0; i < m.Groups.Count; i++)
                            {
                                Group g = m.Groups[i];
                                string n = groupNames[i];

                                IMatchGroup substitutionsString = new MatchGroup(n, g.Value);
                                SubstitutionsStrings.Add(substitutionsString);
                            }
                        }
                    }

                    resultPoint = new TextCursor(m_context, m_editor, Line, CharOffset);
                    FillString(resultPoint, currentLine2, m.Index + m.Length);
                    FillString(this, currentLine2, m.Index);
                }
            }

            return found;
        }

        /// <summary>
        /// Counts the \r\n pairs in the first start characters of s and the distance from the last
        /// one to start. If start falls between a \r and its \n, the prefix is extended by the \n
        /// so the pair counts as a full break and the offset is 0. Example: s "ab\r\ncd" with start
        /// 3 gives 1 line and offset 0.
        /// </summary>
        private static void GetLineCountAndOffset(string s, int start, out int linecnt, out int offsetcnt)
        {
            linecnt = -1;
            offsetcnt = 0;

            if (start == 0)
            {
                linecnt = 0;
                offsetcnt = 0;
            }
            else
            {
                string s2 = s.Substring(0, start);
                if (s2.EndsWith("\r", StringComparison.OrdinalIgnoreCase) && s.Substring(start).StartsWith("\n", StringComparison.OrdinalIgnoreCase))
                {
                    s2 += "\n";
                    start++;
                }

                int p = StringHelper.CountOccurrences(s2, "\r\n");
                if (p == 0)
                {
                    linecnt = 0;
                    offsetcnt = start;
                }
                else
                {
                    linecnt = p;
                    offsetcnt = start - (s2.LastIndexOf("\r\n", StringComparison.OrdinalIgnoreCase) + 2);
                }
            }
        }

        private string GetLines(int PositiveNumLines)
        {
            string theLines = m_editor.GetLines(Line, PositiveNumLines);

            return theLines;
        }

        /// <summary>
        /// Prefixes offsetStr to every non-empty line after the first, keeping one trailing line
        /// break if the input had one. Lines are rejoined with AppendLine, so the breaks become
        /// Environment.NewLine. Example: "a\r\nb\r\n" with four spaces gives "a", a break, "    b"
        /// and a break.
        /// </summary>
        private static string ReplaceString(string sin, string offsetStr)
        {
            StringBuilder returnStringBuilder = new StringBuilder();
            string returnValue;
            string[] stringArray;
            string tmpString;
            bool lastCarriageReturn = false;

            if (sin.EndsWith("\r\n", StringComparison.OrdinalIgnoreCase))
            {
                sin = sin.Substring(0, (sin.Length - "\r\n".Length));
                lastCarriageReturn = true;
            }

            stringArray = sin.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int i = 0; i < stringArray.Length; i++)
            {
                tmpString = stringArray[i];
                if (!string.IsNullOrEmpty(tmpString) && i > 0)
                {
                    tmpString = offsetStr + tmpString;
                }
                if (i == (stringArray.Length - 1))
                {
                    if (lastCarriageReturn)
                    {
                        returnStringBuilder.AppendLine(tmpString);
                    }
                    else
                    {
                        returnStringBuilder.Append(tmpString);
                    }
                }
                else
                {
                    returnStringBuilder.AppendLine(tmpString);
                }
            }

            returnValue = returnStringBuilder.ToString();
            return returnValue;
        }

        /// <summary>
        /// Steps left until the character at the cursor is a space or tab, then steps back right
        /// past it, or stops at column 1. Example: in "ab cd" from column 5 it lands on column 4,
        /// before c. It does not cross lines, and punctuation is not a boundary.
        /// </summary>
        private void MoveToWordStart()
        {
            bool moved;
            string nextChar;
            bool done = false;

            while (!done)
            {
                moved = MoveLeft();
                if (!moved)
                {
                    done = true;
                }
                else
                {
                    nextChar = GetTextAfterMove(CursorAction.NextCharacter);
                    if (nextChar == " " || nextChar == "\t")
                    {
                        Perform(CursorAction.NextCharacter);
                        done = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of MoveToWordStart: steps right until the character before the cursor is a space
        /// or tab, then steps back, or stops at the line end. Example: in "ab cd" from column 1 it
        /// lands on column 3, just after b.
        /// </summary>
        private void MoveToWordEnd()
        {
            bool moved;
            string previousChar;
            bool done = false;

            while (!done)
            {
                moved = MoveRight();
                if (!moved)
                {
                    done = true;
                }
                else
                {
                    previousChar = GetTextAfterMove(CursorAction.PreviousCharacter);
                    if (previousChar == " " || previousChar == "\t")
                    {
                        Perform(CursorAction.PreviousCharacter);
                        done = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fails at column 1 without touching the position.
        /// </summary>
        private bool MoveLeft()
        {
            bool returnValue;
            if (IsLineStart)
            {
                returnValue = false;
            }
            else
            {
                SetPosition(Line, CharOffset - 1);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Fails once the column is past the last character; from the last character it can still
        /// move to the line length plus 1.
        /// </summary>
        private bool MoveRight()
        {
            bool returnValue;
            if (IsLineEnd)
            {
                returnValue = false;
            }
            else
            {
                SetPosition(Line, CharOffset + 1);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Sets the column to the line length plus 1, the position after the last character.
        /// </summary>
        private void MoveToLineEnd()
        {
            string txt = ReadText(1);
            SetPosition(Line, txt.Length + 1);
        }

        /// <summary>
        /// Uses only the line of the editor's DocumentEnd and always puts the column at 1.
        /// </summary>
        private void MoveToDocumentEnd()
        {
            SetPosition(m_editor.DocumentEnd.Line, 1);
        }

        private void MoveToDocumentStart()
        {
            SetPosition(1, 1);
        }

        private void MoveToLineStart()
        {
            SetPosition(Line, 1);
        }

        /// <summary>
        /// Rejects a line or column below 1 and a line past the DocumentEnd line; the column is not
        /// checked against the line's length, so (2,50) on a short line is accepted.
        /// </summary>
        private bool DoTryMoveTo(int line, int charOffset)
        {
            bool returnValue;
            if (!(line > 0))
            {
                returnValue = false;
            }
            else if (!(charOffset > 0))
            {
                returnValue = false;
            }
            else
            {
                CodeCursor documentEnd = m_editor.DocumentEnd;
                if (line > documentEnd.Line)
                {
                    returnValue = false;
                }
                else
                {
                    SetPosition(line, charOffset);
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gets a value indicating whether the position is at the first character of the document.
        /// </summary>
        private bool AtStartOfDocument
        {
            get
            {
                bool returnValue = false;

                if (Line == 1 && CharOffset == 1)
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the position is at the end of the document.
        /// </summary>
        private bool AtEndOfDocument
        {
            // True only when line and column both equal those of the editor's DocumentEnd.
            get
            {
                CodeCursor documentEnd = m_editor.DocumentEnd;
                bool returnValue;

                if (IsSamePosition(documentEnd))
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the position is at the first character of a line.
        /// </summary>
        private bool AtStartOfLine
        {
            get
            {
                bool returnValue = false;

                if (CharOffset == 1)
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the position is beyond the last character of a line.
        /// </summary>
        private bool AtEndOfLine
        {
            get
            {
                bool returnValue = false;
                string txt = m_editor.GetLines(Line, 1);

                if (CharOffset > txt.Length)
                {
                    returnValue = true;
                }

                return returnValue;
            }
        }

        private TextCursor DoCreateTextPoint()
        {
            return new TextCursor(m_context, m_editor, Line, CharOffset);
        }

        /// <summary>
        /// Returns the text from this position up to, not including, PointA, which must not come
        /// before it: on the same line a smaller column gives Substring a negative length and it
        /// throws. Across lines the first line gives its tail and each full line a break from
        /// AppendLine, while the last line gives only its part before PointA's column. Example:
        /// from (2,3) to (4,1) over "abcd" and "xy" gives "cd", a break, "xy" and a break.
        /// </summary>
        private string DoGetString(CodeCursor PointA)
        {
            string returnValue;
            string cString;
            if (PointA.Line == Line)
            {
                cString = m_editor.GetLines(Line, 1);
                returnValue = cString.Substring(CharOffset - 1, (PointA.CharOffset - CharOffset));
            }
            else
            {
                StringBuilder returnStringBuilder = new StringBuilder();

                for (int i = Line; i <= PointA.Line; i++)
                {
                    cString = m_editor.GetLines(i, 1);
                    if (i == Line)
                    {
                        cString = cString.Substring(CharOffset - 1);
                        returnStringBuilder.AppendLine(cString);
                    }
                    else if (i == PointA.Line)
                    {
                        if (PointA.CharOffset == 1)
                        {
                            continue;
                        }
                        else
                        {
                            cString = cString.Substring(0, (PointA.CharOffset - 1));
                            returnStringBuilder.Append(cString);
                        }
                    }
                    else
                    {
                        returnStringBuilder.AppendLine(cString);
                    }
                }

                returnValue = returnStringBuilder.ToString();
            }

            return returnValue;
        }

        private static void DoValidate(CodeCursor other)
        {
        }

        /// <summary>
        /// The one place that writes the position; it checks nothing, so callers that need bounds
        /// go through DoTryMoveTo.
        /// </summary>
        private void SetPosition(int line, int charOffset)
        {
            m_line = line;
            m_characterOffset = charOffset;
        }

        private bool DoReplaceLine(string text)
        {
            bool returnValue = m_editor.ReplaceLineSafe(Line, text);
            return returnValue;
        }

        private bool DoDeleteLine()
        {
            bool returnValue = m_editor.DeleteLinesSafe(Line, 1);
            return returnValue;
        }

        /// <summary>
        /// Null or empty text succeeds without touching the document. A cursor below the last line
        /// appends whole lines; otherwise the text is spliced into the cursor's line.
        /// </summary>
        private bool DoInsert(string text)
        {
            bool returnValue = true;
            if (!string.IsNullOrEmpty(text))
            {
                int lineCount = m_editor.GetLineCount();
                if (Line > lineCount)
                {
                    returnValue = AppendLines(text);
                }
                else
                {
                    returnValue = InsertIntoLine(text);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// One trailing \r\n is dropped before the editor inserts the lines, and the cursor is
        /// first moved to the line after the current last line. MoveAfterInsertedText still
        /// receives the full text, so its line-break count includes the dropped break.
        /// </summary>
        private bool AppendLines(string text)
        {
            bool returnValue;
            int lineCount;
            string lines;

            if (text.EndsWith("\r\n", StringComparison.Ordinal))
            {
                lines = text.Substring(0, text.Length - "\r\n".Length);
            }
            else
            {
                lines = text;
            }

            lineCount = m_editor.GetLineCount();
            SetPosition(lineCount + 1, 1);
            returnValue = m_editor.InsertLinesSafe(Line, lines);
            if (returnValue)
            {
                MoveAfterInsertedText(text, "");
            }

            return returnValue;
        }

        /// <summary>
        /// Splices text into the current line at the cursor and hands the result, line breaks
        /// included, to the editor as the new content of that line. When multi-line text goes in
        /// after nothing but whitespace, that whitespace becomes the indent of every following line
        /// and, if text remains after the cursor, of that remainder too.
        /// </summary>
        private bool InsertIntoLine(string text)
        {
            bool returnValue;
            string leading, trailing, currentLine, newLine;
            string indent = "";

            currentLine = m_editor.GetLines(Line, 1);
            // Example with \r\n breaks: in "    foo();" at column 5, "a();\r\nb();\r\n" becomes
            // "a();", "    b();" and a final four spaces, so the line turns into three lines, each
            // indented by four spaces.
            if (CharOffset > 1 && text.Contains("\r\n"))
            {
                leading = currentLine.Substring(0, CharOffset - 1);
                if (string.IsNullOrEmpty(leading.Trim()))
                {
                    indent = leading;
                    text = ReplaceString(text, indent);
                    trailing = currentLine.Substring(CharOffset - 1);
                    if (!string.IsNullOrEmpty(trailing))
                    {
                        text += indent;
                    }
                }
            }

            // rest is taken before the insert; MoveAfterInsertedText uses it to decide whether
            // trailing whitespace of the inserted text counts toward the new column.
            string rest = currentLine.Substring(CharOffset - 1);
            newLine = currentLine.Insert(CharOffset - 1, text);
            returnValue = m_editor.ReplaceLineSafe(Line, newLine);
            if (returnValue)
            {
                MoveAfterInsertedText(text, rest);
            }

            return returnValue;
        }

        /// <summary>
        /// Places the cursor after the inserted text: without line breaks the column grows by the
        /// text length, and with them the cursor goes down one line per break to column 1 plus the
        /// length of the last part. When nothing followed the insertion point, trailing whitespace
        /// of that part is not counted. Example: "x  " inserted at the end of "ab" moves the cursor
        /// from column 3 to 4.
        /// </summary>
        private void MoveAfterInsertedText(string text, string rest)
        {
            int lineBreaks = StringHelper.CountOccurrences(text, "\r\n");
            string lastPart, counted;

            if (lineBreaks == 0)
            {
                if (string.IsNullOrEmpty(rest))
                {
                    counted = text.TrimEnd();
                }
                else
                {
                    counted = text;
                }
                SetPosition(Line, CharOffset + counted.Length);
            }
            else
            {
                lastPart = CaptionFormatter.GetPart(text, "\r\n", JoinMode.Last, NameCasing.CaseSensitive);
                if (string.IsNullOrEmpty(rest))
                {
                    counted = lastPart.TrimEnd();
                }
                else
                {
                    counted = lastPart;
                }
                SetPosition(Line + lineBreaks, 1 + counted.Length);
            }
        }

        /// <summary>
        /// Same column rule as MoveAfterInsertedText for text without line breaks.
        /// </summary>
        private void MoveAfterReplacedText(string text, string rest)
        {
            string counted;
            if (string.IsNullOrEmpty(rest))
            {
                counted = text.TrimEnd();
            }
            else
            {
                counted = text;
            }
            SetPosition(Line, CharOffset + counted.Length);
        }

        /// <summary>
        /// Moves the cursor, not the text, back over the whitespace at the end of before when
        /// nothing follows it and before has other content. Example: with before "ab  " and an
        /// empty after, the cursor goes from column 5 to 3.
        /// </summary>
        private void TrimTrailingSpaces(string before, string after)
        {
            if (string.IsNullOrEmpty(after) && !string.IsNullOrEmpty(before.Trim()))
            {
                int trailingSpaces = before.Length - before.TrimEnd().Length;
                SetPosition(Line, CharOffset - trailingSpaces);
            }
        }

        /// <summary>
        /// Deletes from this cursor up to other, then moves other onto this cursor; when other is
        /// not after this cursor nothing changes and the result is true. Three shapes are handled:
        /// a range within one line, whole lines from column 1 to column 1, and a general range
        /// rebuilt as one joined line.
        /// </summary>
        private bool DoDeleteTo(CodeCursor other)
        {
            string newLine, lastLine, currentLine;
            int endLine, endColumn, lineCount, deleteCount;
            bool returnValue = true;

            if (other.IsAfter(this))
            {
                string before, after;
                if (Line == other.Line)
                {
                    currentLine = ReadText(1);
                    before = currentLine.Substring(0, CharOffset - 1);
                    after = currentLine.Substring(other.CharOffset - 1);
                    newLine = before + after;
                    returnValue = m_editor.ReplaceLineSafe(Line, newLine);
                    if (returnValue)
                    {
                        TrimTrailingSpaces(before, after);
                        // other stays on its line here, since it is the same line as this cursor.
                        returnValue = other.TryMoveTo(other.Line, CharOffset);
                    }
                }
                else if (CharOffset == 1 && other.CharOffset == 1)
                {
                    deleteCount = other.Line - Line;
                    returnValue = m_editor.DeleteLinesSafe(Line, deleteCount);
                    if (returnValue)
                    {
                        returnValue = other.TryMoveTo(Line, CharOffset);
                    }
                }
                else
                {
                    lineCount = m_editor.GetLineCount();
                    // An end past the last line is clamped to the end of the last line.
                    if (other.Line > lineCount)
                    {
                        endLine = lineCount;
                        lastLine = m_editor.GetLines(endLine, 1);
                        endColumn = lastLine.Length + 1;
                    }
                    else
                    {
                        endLine = other.Line;
                        endColumn = other.CharOffset;
                    }

                    currentLine = m_editor.GetLines(Line, 1);
                    before = currentLine.Substring(0, CharOffset - 1);
                    currentLine = m_editor.GetLines(endLine, 1);
                    after = currentLine.Substring(endColumn - 1);
                    newLine = before + after;
                    deleteCount = endLine - Line + 1;
                    returnValue = m_editor.DeleteLinesSafe(Line, deleteCount);
                    if (returnValue)
                    {
                        returnValue = m_editor.InsertLinesSafe(Line, newLine);
                        if (returnValue)
                        {
                            TrimTrailingSpaces(before, after);
                            returnValue = other.TryMoveTo(Line, CharOffset);
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Text without line breaks on a single line is replaced in place; anything else is done as
        /// a delete followed by an insert.
        /// </summary>
        private bool DoReplace(CodeCursor other, string text, ReplaceOptions options)
        {
            bool returnValue;
            if (Line == other.Line && !text.Contains("\r\n"))
            {
                returnValue = ReplaceInLine(other, text);
            }
            else
            {
                returnValue = ReplaceAcrossLines(other, text);
            }

            return returnValue;
        }

        private bool ReplaceInLine(CodeCursor other, string text)
        {
            string currentLine, newLine, before, after;
            bool returnValue = true;

            currentLine = m_editor.GetLines(Line, 1);
            if (currentLine != null)
            {
                before = currentLine.Substring(0, CharOffset - 1);
                after = currentLine.Substring(other.CharOffset - 1);
                newLine = before + text + after;
                returnValue = DoReplaceLine(newLine);
                if (returnValue)
                {
                    MoveAfterReplacedText(text, after);
                    returnValue = other.TryMoveTo(Line, CharOffset);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// When other is at a line end, the whitespace just before this cursor is pulled into the
        /// replaced range and written back as that many spaces in front of the text, so tabs there
        /// become spaces. The delete and insert go through TryDeleteTo and TryInsert, so their
        /// errors are reported and give false instead of throwing.
        /// </summary>
        private bool ReplaceAcrossLines(CodeCursor other, string text)
        {
            CodeCursor start;
            int indent = 0;
            bool returnValue = true;

            if (other.IsLineEnd)
            {
                start = DoCreateTextPoint();
                start.TryMoveTo(Line, CharOffset);
                start.Perform(CursorAction.SkipWhitespaceLeft);
                // Example: in "ab  cd" with this cursor at column 5, SkipWhitespaceLeft stops at
                // 3, so indent is 2 and the replacement starts at column 3 with two spaces in
                // front.
                indent = CharOffset - start.CharOffset;
                if (indent > 0)
                {
                    SetPosition(Line, CharOffset - indent);
                    text = new string(' ', indent) + text;
                }
            }

            returnValue = TryDeleteTo(other);
            if (returnValue)
            {
                returnValue = TryInsert(text);
                if (returnValue)
                {
                    // After the insert this cursor sits after the new text, and other is moved
                    // onto it.
                    returnValue = other.TryMoveTo(Line, CharOffset);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the range with DoGetString, runs Regex.Replace with Multiline on and
        /// case-sensitive matching, and writes the result back through DoReplace. An empty range
        /// succeeds without any change.
        /// </summary>
        private bool DoReplacePattern(CodeCursor other, string pattern, string replacement)
        {
            bool returnValue = false;
            string text;
            string replaced = null;

            text = DoGetString(other);
            if (string.IsNullOrEmpty(text))
            {
                returnValue = true;
            }
            else
            {
                RegexOptions options = RegexOptions.Multiline;
                replaced = Regex.Replace(text, pattern, replacement, options);
                DoReplace(other, replaced, ReplaceOptions.None);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Events GetNextState reports for one character, with Outside also meaning no event.
        /// ClosingQuote marks the first half of an escape pair and EscapedQuote its second half,
        /// StrayQuote a quote that ends a string, Terminator the end of the comment token, Begin
        /// and Finish the open and close characters, and Escape the prefix character.
        /// </summary>
        private enum QuoteState : int
        {
            Outside = 0,
            OpeningQuote = 1,
            StrayQuote = 2,
            ClosingQuote = 3,
            EscapedQuote = 4,
            Terminator = 5,
            Begin = 6,
            Finish = 7,
            Escape = 8,
        }

        /// <summary>
        /// Chooses which flag ScanLine returns: Closing the comment flag, Opening the string flag.
        /// </summary>
        private enum ScanTarget : int
        {
            Closing = 1,
            Opening = 2,
        }
    }
}
