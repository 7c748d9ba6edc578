/*
 * Adapts a DTE TextDocument to the ICodeDocument interface. Positions come back as TextCursor
 * objects that TextCursor.FromTextPointWithDocument builds from DTE text points, and text is read
 * through those cursors. Selection and caret work goes through the TextSelection of the document's
 * parent window, obtained by ActiveTextSelection. The public selection and cursor methods validate
 * against the document end point in SelectRange and then call SetSelection, which moves the
 * selection twice through MoveSelection. Many DTE calls return null, zero or empty results when an
 * exception occurs that FileUtilities.IsFatalException does not classify as fatal, while Activate
 * and Node pass their exceptions to the host's HandleException.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using EnvDTE;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// .NET wrapper for the text of a code document, implemented by DTE.
    /// </summary>
    partial class DocumentTextAccessor : ICodeDocument, IDisposable
    {
        #region Fields

        /// <summary>
        /// Host object passed to every TextCursor created here. It is also used for the
        /// project-item lookup and for exception reporting, and its NoMessages flag controls
        /// IsEditable.
        /// </summary>
        private readonly PackageHost _dteWrapper;

        /// <summary>
        /// DTE text document that every read and selection call goes through; IsAttached and the
        /// start and end point getters test it for null.
        /// </summary>
        private readonly TextDocument _textDocument;
       
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DocumentTextAccessor(PackageHost dteWrapper, TextDocument dteTextDocument)
        {
            _dteWrapper = dteWrapper;
            _textDocument = dteTextDocument;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Checks if object has been initialized.
        /// </summary>
        internal bool IsAttached()
        {
            // True only when a DTE text document was supplied to the constructor; nothing in this
            // class ever clears it.
            bool bResult = false;

            if (_textDocument != null)
            {
                bResult = true;
            }

            return bResult;
        }

        #endregion

        #region ICodeDocument Members

        /// <summary>
        /// Gets the language of the node of the document
        /// </summary>
        public AssemblyOrigin Language
        {
            get
            {
                // Unknown is returned whenever Node cannot resolve a project item, including when
                // that lookup failed and was reported to the host.
                AssemblyOrigin result = AssemblyOrigin.Unknown;
                IHierarchyNode node = Node;

                if (node != null)
                {
                    result = node.Language;
                }

                return result;
            }
        }

        public EditSpan StartPoint
        {
            get
            {
                EditSpan result = GetStartPoint();
                return result;
            }
        }

        public EditSpan EndPoint
        {
            get
            {
                EditSpan result = GetEndPoint();
                return result;
            }
        }

        public EditSpan ActivePoint
        {
            get
            {
                EditSpan result = GetActivePoint();
                return result;
            }
        }

        /// <summary>
        /// Delegates to the start cursor, passing the document end point as the far bound; the
        /// result is whatever TryReplacePattern reports.
        /// </summary>
        public bool MatchesTextAround(string pattern, string replacement)
        {
            EditSpan startPoint = StartPoint;
            EditSpan endPoint = EndPoint;
            bool result = startPoint.TryReplacePattern(endPoint, pattern, replacement);
            return result;
        }

        public EditSpan CreateEditPoint()
        {
            EditSpan result = CreateTextCursor();
            return result;
        }

        /// <summary>
        /// Returns null rather than a cursor left at some other place when TryMoveTo reports
        /// failure, so callers must test for null.
        /// </summary>
        public EditSpan EditPointAt(int line, int charOffset)
        {
            EditSpan point = null;

            point = CreateEditPoint();
            if (point != null)
            {
                if (!point.TryMoveTo(line, charOffset))
                {
                    point = null;
                }
            }

            return point;
        }

        /// <summary>
        /// Gets the identifier around the cursor.
        /// </summary>
        public string WordAtCursor()
        {
            // Identifier characters are letters, decimal digits and connector punctuation such as
            // the underscore. The word is null, not empty, when neither side of the cursor has
            // one, and also when there is no active point or the line text is null or empty.
            string word = null;
            string lineText = null;
            int pass = 0;
            int index = 0;
            char character;
            EditSpan point = null;
            bool done = false;

            point = ActivePoint;
            if (point != null)
            {
                lineText = point.ReadLines(1);
                if (!string.IsNullOrEmpty(lineText))
                {
                    // Pass 1 goes backwards from the cursor, pass 2 forwards
                    for (pass = 1; pass <= 2; pass++)
                    {
                        // CharOffset is 1-based, so CharOffset - 1 is the index of the character
                        // just after the cursor, where pass 2 starts; pass 1 steps one further
                        // back, to the character just before it. Example: in foo.barBaz(x) with
                        // CharOffset 8, pass 1 reads r, a, b and stops at the dot, giving bar;
                        // pass 2 appends B, a, z and stops at the parenthesis, giving barBaz.
                        index = point.CharOffset - 1;
                        if (pass == 1)
                        {
                            index--;
                        }

                        done = false;
                        while (!done)
                        {
                            // Running off either end of the line ends the pass the same way a
                            // non-identifier character does.
                            if (index < 0 || index >= lineText.Length)
                            {
                                done = true;
                            }
                            else
                            {
                                character = lineText[index];
                                switch (CharUnicodeInfo.GetUnicodeCategory(character))
                                {
                                    case UnicodeCategory.UppercaseLetter:
                                    case UnicodeCategory.LowercaseLetter:
                                    case UnicodeCategory.OtherLetter:
                                    case UnicodeCategory.DecimalDigitNumber:
                                    case UnicodeCategory.ConnectorPunctuation:
                                        if (pass == 1)
                                        {
                                            // Pass 1 walks leftwards, so each character is
                                            // prepended to keep the word in reading order;
                                            // concatenating with the initial null simply yields
                                            // the character.
                                            word = character.ToString() + word;
                                        }
                                        else
                                        {
                                            word += character.ToString();
                                        }
                                        break;

                                    default:
                                        done = true;
                                        break;
                                }
                            }

                            if (!done)
                            {
                                if (pass == 1)
                                {
                                    index--;
                                }
                                else
                                {
                                    index++;
                                }
                            }
                        }
                    }
                }
            }

            return word;
        }

        /// <summary>
        /// Returns the empty string when the line cannot be reached or a non-fatal exception
        /// occurs, so an unreachable line and an empty line look the same to callers.
        /// </summary>
        public string TextAt(int line)
        {
            string text = string.Empty;
            EditSpan point = null;

            try
            {
                point = CreateEditPoint();
                if (point.TryMoveTo(line, 1))
                {
                    text = point.ReadLines(1);
                }
            }
            catch (Exception oException)
            {
                if (FileUtilities.IsFatalException(oException))
                {
                    throw;
                }
            }

            return text;
        }

        public string TextBetween(int startLine, int endLine)
        {
            string text = string.Empty;
            EditSpan point = null;

            point = CreateEditPoint();
            if (point != null)
            {
                if (point.TryMoveTo(startLine, 1))
                {
                    int lineCount = endLine - startLine + 1;
                    text = point.ReadLines(lineCount);
                }
            }

            return text;
        }

        public string TextUpToCursor()
        {
            string text = null;
            text = TextBetween(1, ActivePoint.Line);
            return text;
        }

        /// <summary>
        /// Both positions are resolved through EditPointAt; if either is refused, the result is the
        /// empty string rather than null.
        /// </summary>
        public string TextBetweenPoints(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            string text = string.Empty;
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            startPoint = EditPointAt(startLine, startCharOffset);
            endPoint = EditPointAt(endLine, endCharOffset);
            if (startPoint != null && endPoint != null)
            {
                text = startPoint.GetTextTo(endPoint);
            }

            return text;
        }

        /// <summary>
        /// Succeeds when the text of the given range equals text and, under
        /// TextComparison.CheckLines, the full lines from startLine to endLine also equal
        /// linesText. Only then are the four found values set, and they are set to exactly the
        /// input range, so on failure callers see them unchanged.
        /// </summary>
        public bool TryMatchText(string text, string linesText, int startLine, int startCharOffset, int endLine, int endCharOffset, TextComparison comparison, ref int foundStartLine, ref int foundStartCharOffset, ref int foundEndLine, ref int foundEndCharOffset)
        {
            bool result = false;
            string lines = string.Empty;
            bool linesMatch = false;
            string rangeText = null;

            linesMatch = true;
            if (comparison == TextComparison.CheckLines)
            {
                lines = TextBetween(startLine, endLine);
                if (lines != linesText)
                {
                    linesMatch = false;
                }
            }

            if (linesMatch)
            {
                // A range from column 1 to column 1 on a single line reuses the lines text read
                // above instead of reading the range; outside CheckLines that text is still the
                // empty string.
                if (startLine == endLine && startCharOffset == 1 && endCharOffset == 1)
                {
                    rangeText = lines;
                }
                else
                {
                    // An ArgumentOutOfRangeException leaves rangeText null, so the range then
                    // matches only a null text.
                    try
                    {
                        rangeText = TextBetweenPoints(startLine, startCharOffset, endLine, endCharOffset);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                }

                if (rangeText == text)
                {
                    foundStartLine = startLine;
                    foundStartCharOffset = startCharOffset;
                    foundEndLine = endLine;
                    foundEndCharOffset = endCharOffset;
                    result = true;
                }
            }

            return result;
        }

        public EditSpan SelectionStart
        {
            get
            {
                EditSpan result = null;
                result = GetTopPoint();
                return result;
            }
        }

        public EditSpan SelectionEnd
        {
            get
            {
                EditSpan result = null;
                result = GetBottomPoint();
                return result;
            }
        }

        /// <summary>
        /// The document is reported read-only only when messages are enabled on the host, a project
        /// item is found, and that item reports read-only access. In every other case, including a
        /// failed node lookup, it counts as editable.
        /// </summary>
        public bool IsEditable()
        {
            var result = true;

            if (!_dteWrapper.NoMessages)
            {
                IHierarchyNode node = Node;
                if (node != null)
                {
                    if (node.CheckAccess(AccessMode.ReadOnly))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        public void SelectRange(int startLine, int startCharOffset, int endLine, int endCharOffset, ShowOption showOption)
        {
            EditSpan endPoint = EndPoint;

            if (startLine > endPoint.Line)
            {
                throw new ArgumentOutOfRangeException("startLine");
            }
            if (startLine == endPoint.Line && startCharOffset > endPoint.CharOffset)
            {
                throw new ArgumentOutOfRangeException("startCharOffset");
            }
            if (endLine > endPoint.Line)
            {
                throw new ArgumentOutOfRangeException("endLine");
            }
            if (endLine == endPoint.Line && endCharOffset > endPoint.CharOffset)
            {
                throw new ArgumentOutOfRangeException("endCharOffset");
            }

            SetSelection(startLine, startCharOffset, endLine, endCharOffset, showOption);
        }

        public string SelectedText(SelectionTextMode mode)
        {
            string text = string.Empty;
            EditSpan startPoint = null;
            EditSpan endPoint = null;

            startPoint = SelectionStart;
            endPoint = SelectionEnd;
            if (startPoint != null && endPoint != null)
            {
                // FirstLineOnly clips a multi-line selection to its first line: a new point is
                // made at the selection start and moved to the end of that line before the text is
                // read.
                if (mode == SelectionTextMode.FirstLineOnly)
                {
                    if (startPoint.Line != endPoint.Line)
                    {
                        endPoint = EditPointAt(startPoint.Line, startPoint.CharOffset);
                        endPoint.Move(CursorMove.LineEnd);
                    }
                }
                text = startPoint.GetTextTo(endPoint);
            }

            return text;
        }

        public void MoveCursor(int line, int charOffset)
        {
            // A zero-length range places the caret without selecting text, with the same bound
            // checks as SelectRange.
            SelectRange(line, charOffset, line, charOffset, ShowOption.Default);
        }

        public void MoveCursorTo(EditSpan point)
        {
            if (point != null)
            {
                MoveCursor(point.Line, point.CharOffset);
            }
        }

        public void SelectRangeBusy(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            Cursor oCursorBefore = null;

            // Shows the wait cursor while the document is activated and the range selected, then
            // restores the cursor that was current before.
            oCursorBefore = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // The document's window is activated before selecting, and ShowOption.Top makes
            // MoveSelection leave three lines of context above the target.
            Activate();
            SelectRange(startLine, startCharOffset, endLine, endCharOffset, ShowOption.Top);
            Cursor.Current = oCursorBefore;
        }

        public void Activate()
        {
            try
            {
                // Failures, including a missing parent document, are passed to the host's
                // HandleException rather than rethrown here.
                Document document = _textDocument.Parent;
                document.Activate();
            }
            catch (Exception oException)
            {
                _dteWrapper.HandleException(oException, string.Empty);
            }
        }

        public int LineOffset()
        {
            return 0;
        }

        /// <summary>
        /// Gets the project item of the document
        /// </summary>
        public IHierarchyNode Node
        {
            get
            {
                // Resolves the parent Document to a ProjectItemAdapter through
                // DocumentAdapter.GetProjectItem. Any exception goes to the host's
                // HandleException, and the property then returns null.
                ProjectItemAdapter projectItem = null;

                try
                {
                    Document document = _textDocument.Parent;
                    projectItem = DocumentAdapter.GetProjectItem(_dteWrapper, document);
                }
                catch (Exception oException)
                {
                    _dteWrapper.HandleException(oException, string.Empty);
                }

                return projectItem;
            }
        }

        public int IndentSize
        {
            get
            {
                // Returns 0 when the DTE indent size cannot be read and the exception is not
                // fatal.
                var val = 0;
                try
                {
                    val = _textDocument.IndentSize;
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }

                return val;
            }
        }

        #endregion

        #region Private methods

        private TextCursor CreateTextCursor()
        {
            // The DTE edit point is created at the start of the document and wrapped with this
            // accessor as its owning document.
            TextCursor result = TextCursor.FromTextPointWithDocument(_dteWrapper, this, _textDocument.CreateEditPoint(null));
            return result;
        }

        private TextCursor GetStartPoint()
        {
            TextCursor result = null;
            TextPoint point = null;

            // The result is null when there is no text document, when reading StartPoint fails
            // with a non-fatal exception, or when the point is null.
            if (_textDocument != null)
            {
                try
                {
                    point = _textDocument.StartPoint;
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }

                if (point != null)
                {
                    result = TextCursor.FromTextPointWithDocument(_dteWrapper, this, point);
                }
            }

            return result;
        }

        private TextCursor GetEndPoint()
        {
            TextCursor result = null;
            TextPoint point = null;

            // Follows the same null rules as GetStartPoint, for the document end point that
            // SelectRange uses as its upper bound.
            if (_textDocument != null)
            {
                try
                {
                    point = _textDocument.EndPoint;
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }

                if (point != null)
                {
                    result = TextCursor.FromTextPointWithDocument(_dteWrapper, this, point);
                }
            }

            return result;
        }

        /// <summary>
        /// Set the current selection in the current document.
        /// </summary>
        private void SetSelection(int startL, int startC, int endL, int endC, ShowOption showOption)
        {
            // The first call collapses the selection at the start position, and the second extends
            // it from there to the end position, so the order of the two calls decides which end
            // is the anchor.
            MoveSelection(startL, startC, SelectionExtension.Set, showOption);
            MoveSelection(endL, endC, SelectionExtension.Extend, showOption);
        }

        /// <summary>
        /// TextSelection at the active cursor in the document pane.
        /// </summary>
        private TextSelection ActiveTextSelection
        {
            get
            {
                TextSelection selection = null;
                object oSelection = null;

                try
                {
                    // The selection belongs to the parent Document's window. A Selection that is
                    // not a TextSelection, or a non-fatal error, gives null, and the
                    // selection-based methods then do nothing or return null.
                    oSelection = _textDocument.Parent.Selection;
                    if (oSelection != null)
                    {
                        selection = oSelection as TextSelection;
                    }
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }

                return selection;
            }
        }

        /// <summary>
        /// Moves or extends the selection to a position of the current document.
        /// </summary>
        private void MoveSelection(int line, int charOffset, SelectionExtension selectionExtension, ShowOption showOption)
        {
            TextSelection selection;
            TextCursor cursor = null;
            bool bExtend = false;

            // SelectionExtension values other than Set and Extend leave bExtend false, so they
            // behave like Set.
            switch (selectionExtension)
            {
                case SelectionExtension.Set:
                    bExtend = false;
                    break;

                case SelectionExtension.Extend:
                    bExtend = true;
                    break;
            }

            selection = ActiveTextSelection;
            if (selection != null)
            {
                // Moving to column 1 first, with the same extend flag, puts the selection on the
                // target line so that EndOfLine can work from there when charOffset is 0.
                selection.MoveToLineAndOffset(line, 1, bExtend);
                if (charOffset == 0) // Go to end of line
                {
                    selection.EndOfLine(bExtend);
                }
                else
                {
                    selection.MoveToLineAndOffset(line, charOffset, bExtend);
                }

                // The scroll target is built from TopPoint, the upper end of the selection,
                // whichever end holds the caret.
                cursor = TextCursor.FromTextPointWithDocument(_dteWrapper, this, selection.TopPoint);
                if (cursor != null)
                {
                    if (showOption == ShowOption.Top)
                    {
                        if (cursor.Line >= 4)
                        {
                            cursor.TryMoveTo(cursor.Line - 3, 1);
                        }
                    }
                    cursor.Show(showOption);
                }
            }
        }

        /// <summary>
        /// Get the current cursor position.
        /// </summary>
        private TextCursor GetActivePoint()
        {
            // ActivePoint is the selection end where the caret is. The result is null when there
            // is no text selection or a non-fatal exception occurs.
            TextSelection selection;
            TextCursor point = null;

            selection = ActiveTextSelection;
            if (selection != null)
            {
                try
                {
                    point = TextCursor.FromTextPointWithDocument(_dteWrapper, this, selection.ActivePoint);
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }
            }

            return point;
        }

        /// <summary>
        /// Get the top position of the selection.
        /// </summary>
        private TextCursor GetTopPoint()
        {
            // TopPoint is the selection end nearer the document start, whichever direction the
            // selection was made in; SelectionStart uses it.
            TextSelection selection;
            TextCursor point = null;

            selection = ActiveTextSelection;
            if (selection != null)
            {
                try
                {
                    point = TextCursor.FromTextPointWithDocument(_dteWrapper, this, selection.TopPoint);
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }
            }

            return point;
        }

        /// <summary>
        /// Get the bottom position of the selection.
        /// </summary>
        private TextCursor GetBottomPoint()
        {
            // BottomPoint is the selection end nearer the document end; SelectionEnd uses it.
            TextSelection oSelection;
            TextCursor result = null;

            oSelection = ActiveTextSelection;
            if (oSelection != null)
            {
                try
                {
                    result = TextCursor.FromTextPointWithDocument(_dteWrapper, this, oSelection.BottomPoint);
                }
                catch (Exception oException)
                {
                    if (FileUtilities.IsFatalException(oException))
                    {
                        throw;
                    }
                }
            }

            return result;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {}
        #endregion
    }
}
