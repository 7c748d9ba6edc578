using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// Class that provides access to the code in a module or class.
    /// </summary>
    internal partial class ModuleEditor : DocumentModel, IDisposable
    {
        #region Fields

        private readonly IOperatingSystem operatingSystem;
        private readonly HostContext hostContext;

        /// <summary>
        /// codeModuleHandle owns the COM reference. codeModule is its Target and is cleared
        /// together with it in Dispose.
        /// </summary>
        private ComHandle<VBClassicExtensibility.CodeModule> codeModuleHandle;
        private VBClassicExtensibility.CodeModule? codeModule;
        private readonly ElementContainer container;

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the kind of the component that this ModuleEditor represents.
        /// </summary>
        public HostFeature ComponentKind
        {
            get
            {
                HostFeature kind = HostFeature.None;
                ElementContainer hostComponent = HostComponent;
                if (hostComponent != null)
                {
                    kind = hostComponent.Kind;
                }
                return kind;
            }
        }

        /// <summary>
        /// Gets the topmost location in this ModuleEditor. This property is read-only.
        /// </summary>
        public CodeCursor DocumentStart
        {
            get
            {
                CodeCursor textPosition = CreateStartCursor();
                return textPosition;
            }
        }

        /// <summary>
        /// Gets the last location in this ModuleEditor. This property is read-only.
        /// </summary>
        public CodeCursor DocumentEnd
        {
            get
            {
                CodeCursor textPosition = CreateEndCursor();
                return textPosition;
            }
        }

        /// <summary>
        /// Gets the location of the current selection. This property is read-only.
        /// </summary>
        public CodeCursor Selection
        {
            get
            {
                CodeCursor textPosition = GetSelectionCursor();
                return textPosition;
            }
        }

        /// <summary>
        /// Determines whether the whole text of this ModuleEditor matches the specified pattern.
        /// </summary>
        public bool MatchesRange(string pattern, string replacement)
        {
            CodeCursor startCursor = DocumentStart;
            CodeCursor endCursor = DocumentEnd;
            bool matches = startCursor.TryReplacePattern(endCursor, pattern, replacement);
            return matches;
        }

        /// <summary>
        /// Gets a cursor located at the first position of this ModuleEditor.
        /// </summary>
        public CodeCursor GetFirstRange()
        {
            CodeCursor textPosition = CreateFirstCursor();
            return textPosition;
        }

        /// <summary>
        /// Gets a cursor located at the specified position, or null when the position doesn't exist.
        /// </summary>
        public CodeCursor GetRange(int line, int charOffset)
        {
            CodeCursor textPosition = GetFirstRange();
            if (textPosition != null)
            {
                if (!textPosition.TryMoveTo(line, charOffset))
                {
                    textPosition = null;
                }
            }
            return textPosition;
        }

        /// <summary>
        /// Gets the word located at the current selection.
        /// </summary>
        public string GetWordAtSelection()
        {
            // Stays null, not empty, when the line is empty or no word character touches the
            // caret.
            string word = null;
            CodeCursor selection = Selection;

            if (selection != null)
            {
                // Columns are 1-based, so the character left of the caret is lineText[CharOffset -
                // 2] and the one under it is lineText[CharOffset - 1]. The indexing assumes
                // lineText starts at column 1.
                string lineText = selection.ReadText(1);
                if (!string.IsNullOrEmpty(lineText))
                {
                    // First pass goes backwards from the caret, second pass goes forwards.
                    for (int pass = 1; pass <= 2; pass++)
                    {
                        // For example, in ab_cd with the caret at offset 4, pass 1 reads indices
                        // 2, 1, 0 and builds ab_. Pass 2 then reads 3 and 4 and gives ab_cd.
                        int index = selection.CharOffset - 1;
                        if (pass == 1)
                        {
                            index--;
                        }

                        bool finished = false;
                        while (!finished)
                        {
                            if (index < 0 || index >= lineText.Length)
                            {
                                finished = true;
                            }
                            else
                            {
                                char character = lineText[index];
                                UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(character);
                                // Letters, digits and connector punctuation such as the underscore
                                // form a word; any other character ends the pass.
                                switch (category)
                                {
                                    case UnicodeCategory.UppercaseLetter:
                                    case UnicodeCategory.LowercaseLetter:
                                    case UnicodeCategory.OtherLetter:
                                    case UnicodeCategory.DecimalDigitNumber:
                                    case UnicodeCategory.ConnectorPunctuation:
                                        if (pass == 1)
                                        {
                                            word = character.ToString() + word;
                                        }
                                        else
                                        {
                                            word += character.ToString();
                                        }
                                        break;
                                    default:
                                        finished = true;
                                        break;
                                }
                            }

                            if (!finished)
                            {
                                index += pass == 1 ? -1 : 1;
                            }
                        }
                    }
                }
            }

            return word;
        }

        /// <summary>
        /// Gets the text of a line.
        /// </summary>
        public string GetLine(int line)
        {
            string lineText = "";

            // An unreachable line or a non-fatal exception both yield an empty string. Exceptions
            // that ExceptionFilter calls fatal are rethrown.
            try
            {
                CodeCursor textPosition = GetFirstRange();
                if (textPosition.TryMoveTo(line, 1))
                {
                    lineText = textPosition.ReadText(1);
                }
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
            }

            return lineText;
        }

        /// <summary>
        /// Gets the text of a range of lines.
        /// </summary>
        public string GetText(int startLine, int endLine)
        {
            string text = "";
            int countOfLines;
            CodeCursor textPosition = GetFirstRange();

            if (textPosition != null)
            {
                if (textPosition.TryMoveTo(startLine, 1))
                {
                    countOfLines = endLine - startLine + 1;
                    text = textPosition.ReadText(countOfLines);
                }
            }

            return text;
        }

        /// <summary>
        /// Gets All lines.
        /// </summary>
        public string GetAllText()
        {
            string lines = GetText(1, DocumentEnd.Line);
            return lines;
        }

        /// <summary>
        /// Gets the text between two positions.
        /// </summary>
        public string GetTextBetween(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            string text = "";
            CodeCursor startPosition = GetRange(startLine, startCharOffset);
            CodeCursor endPosition = GetRange(endLine, endCharOffset);

            if (startPosition != null && endPosition != null)
            {
                text = startPosition.GetTextTo(endPosition);
            }

            return text;
        }

        /// <summary>
        /// Checks whether the specified text is found at the specified range.
        /// </summary>
        public bool TryFindText(string text, string linesText, int startLine, int startCharOffset, int endLine, int endCharOffset, RangeMode rangeMode,
            ref int foundStartLine, ref int foundStartCharOffset, ref int foundEndLine, ref int foundEndCharOffset)
        {
            bool found = false;
            string lines = "";
            string rangeText = null;
            bool linesMatch = true;

            // In Lines mode the whole lines must first equal linesText, or nothing is found. In
            // other modes lines stays empty.
            if (rangeMode == RangeMode.Lines)
            {
                lines = GetText(startLine, endLine);
                if (lines != linesText)
                {
                    linesMatch = false;
                }
            }

            if (linesMatch)
            {
                // A zero-width range at column 1 takes the lines text read above (empty outside
                // Lines mode) instead of asking for the text between positions.
                if (startLine == endLine && startCharOffset == 1 && endCharOffset == 1)
                {
                    rangeText = lines;
                }
                else
                {
                    try
                    {
                        rangeText = GetTextBetween(startLine, startCharOffset, endLine, endCharOffset);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                }

                // If GetTextBetween threw ArgumentOutOfRangeException, rangeText is still null and
                // only a null text matches. The ref outputs are written only on a match.
                if (rangeText == text)
                {
                    foundStartLine = startLine;
                    foundStartCharOffset = startCharOffset;
                    foundEndLine = endLine;
                    foundEndCharOffset = endCharOffset;
                    found = true;
                }
            }

            return found;
        }

        /// <summary>
        /// Gets the start location of the selection. This property is read-only.
        /// </summary>
        public CodeCursor SelectionStart
        {
            get
            {
                CodeCursor textPosition = GetSelectionStartCursor();
                return textPosition;
            }
        }

        /// <summary>
        /// Gets the end location of the selection. This property is read-only.
        /// </summary>
        public CodeCursor SelectionEnd
        {
            get
            {
                CodeCursor textPosition = GetSelectionEndCursor();
                return textPosition;
            }
        }

        /// <summary>
        /// Checks that the specified range is inside this ModuleEditor and selects it.
        /// </summary>
        public void ValidateAndSelect(int startLine, int startCharOffset, int endLine, int endCharOffset, ChangeType changeType)
        {
            // Positions past DocumentEnd throw ArgumentOutOfRangeException before anything is
            // selected. On the line after the last, only column 1 passes.
            CodeCursor endPosition = DocumentEnd;

            if (startLine > endPosition.Line)
            {
                throw new ArgumentOutOfRangeException(nameof(startLine));
            }
            if (startLine == endPosition.Line && startCharOffset > endPosition.CharOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(startCharOffset));
            }
            if (endLine > endPosition.Line)
            {
                throw new ArgumentOutOfRangeException(nameof(endLine));
            }
            if (endLine == endPosition.Line && endCharOffset > endPosition.CharOffset)
            {
                throw new ArgumentOutOfRangeException(nameof(endCharOffset));
            }

            SelectRange(startLine, startCharOffset, endLine, endCharOffset, changeType);
        }

        /// <summary>
        /// Gets text in the selection.
        /// </summary>
        public string GetSelectedText(TextScope textScope)
        {
            string textRange = "";
            CodeCursor selectionStartLocation = SelectionStart;
            CodeCursor selectionEndLocation = SelectionEnd;

            if (selectionStartLocation != null && selectionEndLocation != null)
            {
                if (textScope == TextScope.SingleLine)
                {
                    // For SingleLine, a selection spanning several lines is cut at the end of its
                    // first line.
                    if (!(selectionStartLocation.Line == selectionEndLocation.Line))
                    {
                        selectionEndLocation = GetRange(selectionStartLocation.Line, selectionStartLocation.CharOffset);
                        selectionEndLocation.Perform(CursorAction.LineEnd);
                    }
                }

                textRange = selectionStartLocation.GetTextTo(selectionEndLocation);
            }

            return textRange;
        }

        /// <summary>
        /// Places the caret at the specified position.
        /// </summary>
        public void SetCaret(int line, int charOffset)
        {
            ValidateAndSelect(line, charOffset, line, charOffset, ChangeType.Selection);
        }

        /// <summary>
        /// Places the caret at the specified position.
        /// </summary>
        public void SetCaret(CodeCursor position)
        {
            if (position != null)
            {
                SetCaret(position.Line, position.CharOffset);
            }
        }

        /// <summary>
        /// Selects lines, showing the code pane.
        /// </summary>
        /// <param name="startLine">The number of the beginning line of the selection.</param>
        /// <param name="startCharOffset">The character position of the beginning of the selection on the beginning line.</param>
        /// <param name="endLine">The line number of the ending of the selection.</param>
        /// <param name="endCharOffset">The character position of the end of the selection on the ending line.</param>
        public void SelectWithWaitCursor(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            Cursor cursor;
            cursor = Cursor.Current;
            // The wait cursor shows while the pane is shown and the range selected; the previous
            // cursor is put back afterwards.
            Cursor.Current = Cursors.WaitCursor;
            ShowCodePane();
            ValidateAndSelect(startLine, startCharOffset, endLine, endCharOffset, ChangeType.View);
            Cursor.Current = cursor;
        }

        public ModuleEditor(IOperatingSystem operatingSystem, HostContext hostContext, VbComponentItem componentItem)
        {
            this.operatingSystem = operatingSystem;
            this.hostContext = hostContext;
            container = componentItem;
            // The component item must wrap a VBComponent, or the cast throws.
            VBClassicExtensibility.VBComponent vbComponent = (VBClassicExtensibility.VBComponent)componentItem.ComObject;
            codeModuleHandle = this.hostContext.ComHelper.GetCodeModule(vbComponent);
            // Without a handle, codeModule stays null and the members using codeModule! throw;
            // HasCodeModule reports this case.
            if (codeModuleHandle != null)
            {
                codeModule = codeModuleHandle.Target;
            }
        }

        /// <summary>
        /// Gets the number of lines of the declaration section.
        /// </summary>
        public int GetDeclarationLineCount()
        {
            // Without a code module, both counts report 1 rather than 0.
            int countOfLines = 1;
            if (codeModule != null)
            {
                countOfLines = codeModule.CountOfDeclarationLines;
            }
            return countOfLines;
        }

        /// <summary>
        /// Gets the number of lines.
        /// </summary>
        public int GetLineCount()
        {
            int countOfLines = 1;
            if (codeModule != null)
            {
                countOfLines = codeModule.CountOfLines;
            }
            return countOfLines;
        }

        /// <summary>
        /// Shows the CodePane in which this instance is located.
        /// </summary>
        public void ShowCodePane()
        {
            ShowCodePaneWindow();
        }

        /// <summary>
        /// Gets the component that contains this ModuleEditor.
        /// </summary>
        public ElementContainer HostComponent
        {
            get
            {
                return container;
            }
        }

        /// <summary>
        /// Gets the editor setting value, 4 by default.
        /// </summary>
        public int ConfigValue
        {
            get
            {
                // Falls back to 4 when the editor's registry key holds no tab width.
                int value = Convert.ToInt32(hostContext.GetSetting(SettingKind.User, HostFeature.TabWidth, 4), CultureInfo.InvariantCulture);
                return value;
            }
        }

        public void Dispose()
        {
            // Releases the handle once; later calls find it null and do nothing.
            if (codeModuleHandle != null)
            {
                codeModuleHandle.Release();
                codeModuleHandle = null;
                codeModule = null;
            }
        }

        #endregion

        #region Class methods

        internal bool HasCodeModule
        {
            get
            {
                bool isValValidCodeModule = false;

                if(codeModule is not null)
                {
                    isValValidCodeModule = true;
                }

                return isValValidCodeModule;
            }
        }

        /// <summary>
        /// Checks if a module is valid.
        /// </summary>
        internal bool HasLines()
        {
            bool isValid = true;

            try
            {
                // Any exception while reading the count, including one from a missing code module,
                // gives false.
                int countOfLines = codeModule!.CountOfLines;
                if (countOfLines > 0)
                {
                    isValid = true;
                }
            }
            catch
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Activates the CodePane in which this instance is located.
        /// </summary>
        internal void ShowCodePaneWindow()
        {
            // Nothing happens when no pane is given. The handle is released even if Show throws.
            ComHandle<VBClassicExtensibility.CodePane> codePaneHandle = hostContext.ComHelper.GetCodePane(codeModule);
            if (codePaneHandle != null)
            {
                VBClassicExtensibility.CodePane aCodePane = codePaneHandle.Target;
                try
                {
                    aCodePane.Show();
                }
                finally
                {
                    codePaneHandle.Release();
                    codePaneHandle = null;
                    aCodePane = null;
                }
            }
        }

        /// <summary>
        /// Convert a character offset to a byte offset.
        /// </summary>
        /// <param name="charOffset">The char offset to convert.</param>
        /// <param name="lineNum">The number of the line corresponding to the char offset.</param>
        /// <returns>The byte offset.</returns>
        internal int ConvertColumnToBytes(int charOffset, int lineNum)
        {
            int byteOffset;
            string lineText;
            // In a double-byte ANSI code page the pane counts columns in bytes; otherwise bytes
            // and chars map one-to-one.
            Encoding fileEncoding = Encoding.GetEncoding(operatingSystem.CodePage);

            if (hostContext.IsMultibyte(fileEncoding))
            {
                lineText = GetLine(lineNum);
                // Counts the bytes of the charOffset - 1 characters before the position. For
                // example, two double-byte characters and charOffset 3 give 1 + 4 = 5. charOffset
                // 1 gives 1, and an offset beyond the line end makes GetByteCount throw.
                byteOffset = 1 + fileEncoding.GetByteCount(lineText.ToCharArray(), 0, charOffset - 1);
            }
            else
            {
                byteOffset = charOffset;
            }

            return byteOffset;
        }

        /// <summary>
        /// Convert a byte offset to a character offset.
        /// </summary>
        /// <param name="byteOffset">The byte offset to convert.</param>
        /// <param name="lineNum">The number of the line corresponding to the byte offset.</param>
        /// <returns>The character offset.</returns>
        internal int ConvertColumnToChars(int byteOffset, int lineNum)
        {
            int charOffset;
            string lineText;
            byte[] lineBytes;
            Encoding fileEncoding = Encoding.GetEncoding(operatingSystem.CodePage);

            if (hostContext.IsMultibyte(fileEncoding))
            {
                lineText = GetLine(lineNum);
                lineBytes = fileEncoding.GetBytes(lineText);
                // The inverse: count the characters in the first byteOffset - 1 bytes. For
                // example, byteOffset 5 after two double-byte characters gives 1 + 2 = 3.
                charOffset = 1 + fileEncoding.GetCharCount(lineBytes, 0, byteOffset - 1);
            }
            else
            {
                charOffset = byteOffset;
            }

            return charOffset;
        }

        /// <summary>
        /// Inserts the specified string at the specified line.
        /// </summary>
        /// <param name="line">The line number where insert Content.</param>
        /// <param name="content">The string to insert.</param>
        /// <returns>true if the operation is successful or false when an error has occured.</returns>
        internal bool InsertLinesSafe(int line, string content)
        {
            bool isOk = true;

            try
            {
                codeModule!.InsertLines(line, content);
            }
            catch (COMException ex)
            {
                isOk = false;
                // HandleError always throws, so a COMException surfaces as ExtensibilityException
                // or as itself. Other exception types are not caught here.
                HandleError(ex);
            }

            return isOk;
        }

        /// <summary>
        /// Replaces a complete existing line with a new one, without changing the color.
        /// </summary>
        /// <param name="line">The line number where to replace the content.</param>
        /// <param name="content">New Content to display.</param>
        /// <returns><c>true</c> when the operation is successful or <c>false</c> when an error has occured.</returns>
        internal bool ReplaceLineSafe(int line, string content)
        {
            bool isOk = true;

            try
            {
                codeModule!.ReplaceLine(line, content);
            }
            catch (COMException ex)
            {
                isOk = false;
                HandleError(ex);
            }

            return isOk;
        }

        /// <summary>
        /// Deletes lines.
        /// </summary>
        /// <param name="line">The first line to delete.</param>
        /// <param name="countOfLines">The number of line to delete.</param>
        /// <returns>True when the operation is successful or false when an error has occured.</returns>
        internal bool DeleteLinesSafe(int line, int countOfLines)
        {
            bool isOk = true;

            try
            {
                codeModule!.DeleteLines(line, countOfLines);
            }
            catch (COMException ex)
            {
                isOk = false;
                HandleError(ex);
            }

            return isOk;
        }

        /// <summary>
        /// Gets a range of code lines contained in the code module.
        /// </summary>
        /// <param name="line">The first line to return.</param>
        /// <param name="countOfLines">The number of lines to return.</param>
        /// <returns>A string that represents the lines.</returns>
        internal string GetLines(int line, int countOfLines)
        {
            string lines = codeModule!.get_Lines(line, countOfLines);
            return lines;
        }

        /// <summary>
        /// Finds a string in the attached module.
        /// </summary>
        internal bool FindText(string target, ref int startLine, ref int startColumn, ref int endLine, ref int endColumn,
            bool wholeWord, bool matchCase, bool patternSearch)
        {
            // Columns go to Find without char/byte conversion, unlike SetSelection and
            // GetSelection.
            bool found = codeModule!.Find(target, ref startLine, ref startColumn, ref endLine, ref endColumn, wholeWord, matchCase, patternSearch);
            return found;
        }

        /// <summary>
        /// Gets the topmost location in this ModuleEditor.
        /// </summary>
        private TextCursor CreateStartCursor()
        {
            return new TextCursor(hostContext, this, 1, 1);
        }

        /// <summary>
        /// Gets the last location in this ModuleEditor.
        /// </summary>
        private TextCursor CreateEndCursor()
        {
            int lastLine = codeModule!.CountOfLines + 1;
            return new TextCursor(hostContext, this, lastLine, 1);
        }

        /// <summary>
        /// Gets the first location in this ModuleEditor.
        /// </summary>
        private TextCursor CreateFirstCursor()
        {
            return new TextCursor(hostContext, this, 1, 1);
        }

        private void SelectRange(int startLine, int startColumn, int endLine, int endcolumn, ChangeType changeType)
        {
            ComHandle<VBClassicExtensibility.CodePane> codePaneHandle;
            VBClassicExtensibility.CodePane codePane;
            ComHandle<VBClassicExtensibility.Window> windowHandle = null;
            VBClassicExtensibility.Window window;
            string windowTitle = "";

            codePaneHandle = hostContext.ComHelper.GetCodePane(codeModule);
            if (codePaneHandle != null)
            {
                codePane = codePaneHandle.Target;

                try
                {
                    // Selection only sets the selection. View also shows and scrolls the pane,
                    // then calls ShowWindowAsync on the native window whose caption matches the
                    // pane's window.
                    switch (changeType)
                    {
                        case ChangeType.Selection:
                            SetSelection(startLine, startColumn, endLine, endcolumn);
                            break;
                        case ChangeType.View:
                            codePane.Show();
                            ScrollToView(codePane, startLine, endLine);
                            SetSelection(startLine, startColumn, endLine, endcolumn);
                            windowHandle = hostContext.ComHelper.GetWindowFromPane(codePane);
                            if (windowHandle != null)
                            {
                                window = windowHandle.Target;
                                try
                                {
                                    windowTitle = window.Caption;
                                }
                                finally
                                {
                                    windowHandle.Release();
                                    windowHandle = null;
                                    window = null;
                                }
                            }

                            // The native window is matched by exact caption. When none matches, or
                            // no caption was read, nothing more is done.
                            nint hWndCodePane;
                            nint hMainWindow = hostContext.MainWindowHandle;
                            WindowFinder codePaneEnumerator = new(windowTitle);
                            NativeMethods.EnumThreadWindows(hMainWindow, new NativeMethods.WindowEnumProc(codePaneEnumerator.MatchCaption));
                            hWndCodePane = codePaneEnumerator.FoundHandle;
                            if (hWndCodePane != IntPtr.Zero)
                            {
                                NativeMethods.ShowWindowAsync(hWndCodePane, hMainWindow);
                            }
                            break;
                    }
                }
                finally
                {
                    codePaneHandle.Release();
                    codePaneHandle = null;
                    codePane = null;
                }
            }
        }

        private static void ScrollToView(VBClassicExtensibility.CodePane codePane, int startLine, int endLine)
        {
            int code, code2;
            bool scrollPosition;

            // Scroll when the start line is above the top, below the last visible line, or within
            // the first four visible lines.
            if (startLine >= codePane.TopLine && !(startLine > codePane.TopLine + codePane.CountOfVisibleLines - 1))
            {
                if (startLine - codePane.TopLine < 4)
                {
                    scrollPosition = true;
                }
                else
                {
                    scrollPosition = false;
                }
            }
            else
            {
                scrollPosition = true;
            }

            if (scrollPosition)
            {
                code = endLine - startLine + 1;
                if (codePane.CountOfVisibleLines > code)
                {
                    code2 = startLine - (codePane.CountOfVisibleLines - code) / 2;
                    if (!(code2 < 1))
                    {
                        codePane.TopLine = code2;
                    }
                    else
                    {
                        codePane.TopLine = 1;
                    }
                }
                else
                {
                    codePane.TopLine = startLine;
                }
            }
        }

        /// <summary>
        /// Gets the character offsets of the beginning and the end of the selection.
        /// </summary>
        /// <param name="startLine">The line position of the beginning of the selection.</param>
        /// <param name="startCharOffset">The character position of the beginning of the selection on the beginning line.</param>
        /// <param name="endLine">The line position of the end of the selection.</param>
        /// <param name="endCharOffset">The character position of the end of the selection on the ending line.</param>
        private void GetSelection(out int startLine, out int startCharOffset, out int endLine, out int endCharOffset)
        {
            // All four stay -1 when no code pane is given.
            startLine = -1;
            startCharOffset = -1;
            endLine = -1;
            endCharOffset = -1;

            ComHandle<VBClassicExtensibility.CodePane> codePaneHandle = hostContext.ComHelper.GetCodePane(codeModule);
            if (codePaneHandle != null)
            {
                VBClassicExtensibility.CodePane codePane = codePaneHandle.Target;
                try
                {
                    int startColumnNum, endColumnNum;
                    codePane.GetSelection(out startLine, out startColumnNum, out endLine, out endColumnNum);
                    // The pane reports byte columns; each is converted using the text of its own
                    // line.
                    startCharOffset = ConvertColumnToChars(startColumnNum, startLine);
                    endCharOffset = ConvertColumnToChars(endColumnNum, endLine);
                }
                finally
                {
                    codePaneHandle.Release();
                    codePaneHandle = null;
                    codePane = null;
                }
            }
        }

        /// <summary>
        /// Sets the current selection.
        /// </summary>
        private void SetSelection(int startLine, int startCharOffset, int endLine, int endCharOffset)
        {
            // The pane takes byte columns, so char offsets are converted line by line before the
            // call.
            int startByteOffset = ConvertColumnToBytes(startCharOffset, startLine);
            int endByteOffset = ConvertColumnToBytes(endCharOffset, endLine);

            ComHandle<VBClassicExtensibility.CodePane> codePaneHandle = hostContext.ComHelper.GetCodePane(codeModule);
            if (codePaneHandle != null)
            {
                VBClassicExtensibility.CodePane codePane = codePaneHandle.Target;
                try
                {
                    codePane.SetSelection(startLine, startByteOffset, endLine, endByteOffset);
                }
                finally
                {
                    codePaneHandle.Release();
                    codePaneHandle = null;
                    codePane = null;
                }
            }
        }

        /// <summary>
        /// Gets the caret position.
        /// </summary>
        private TextCursor GetSelectionCursor()
        {
            // The caret is taken to be the selection start.
            TextCursor textPosition = GetSelectionStartCursor();
            return textPosition;
        }

        /// <summary>
        /// Gets the start position of the selection.
        /// </summary>
        private TextCursor GetSelectionStartCursor()
        {
            TextCursor textPosition;

            GetSelection(out int startLine, out int startOffset, out int endLine, out int endOffset);

            textPosition = new TextCursor(hostContext, this, startLine, startOffset);
            return textPosition;
        }

        /// <summary>
        /// Gets the end position of the selection.
        /// </summary>
        private TextCursor GetSelectionEndCursor()
        {
            TextCursor textPosition;

            GetSelection(out int startLine, out int startOffset, out int endLine, out int endOffset);

            textPosition = new TextCursor(hostContext, this, endLine, endOffset);
            return textPosition;
        }

        /// <summary>
        /// Converts known host errors to an ExtensibilityException and rethrows the rest.
        /// </summary>
        private void HandleError(COMException exception)
        {
            bool isKnownError;
            // The unsigned cast lets the HRESULT be compared against the unsigned constants below.
            uint errorCode = (uint)exception.ErrorCode;

            // These codes become ExtensibilityException with the code appended in hex, e.g. "...
            // (0x80004005)"; any other code rethrows the same COMException.
            switch (errorCode)
            {
                case 0x80004005u:
                case 0x80030002u:
                case 0x800A9D00u:
                case 0x800A9D06u:
                case 0x800ADEB9u:
                case 0x800ADEC7u:
                    isKnownError = true;
                    break;
                default:
                    isKnownError = false;
                    break;
            }

            if (isKnownError)
            {
                string message = exception.Message + " (0x" + errorCode.ToString("X", CultureInfo.InvariantCulture) + ")";
                throw new ExtensibilityException(message);
            }

            throw exception;
        }

        /// <summary>
        /// Finds a window by its caption.
        /// </summary>
        internal class WindowFinder
        {
            private readonly string _title;

            /// <summary>
            /// Stays zero until a caption matches.
            /// </summary>
            private nint _hFound = IntPtr.Zero;
            internal WindowFinder(string codePaneTitle)
            {
                _title = codePaneTitle;
            }

            /// <summary>
            /// Enumeration callback: returning 0 stops at the first window whose text equals the
            /// title, and 1 continues.
            /// </summary>
            public int MatchCaption(nint handle, nint lParam)
            {
                string caption;
                int found = 1;
                caption = NativeMethods.GetWindowText(handle);
                if (_title == caption)
                {
                    _hFound = handle;
                    found = 0;
                }
                return found;
            }

            public nint FoundHandle
            {
                get
                {
                    return _hFound;
                }
            }
        }

        #endregion
    }
}
