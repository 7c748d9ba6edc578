// Stand-in for Visual Studio's documents and text editor: a document holds the lines of its file (read when first
// used, written back by Save), and its text points, edit points and selection move, read, find and replace over
// those lines (lines and character offsets from 1, a line break counting as one character).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EnvDTE;

namespace StandInVs
{
    /// <summary>
    /// Every edit rejoins the lines into one string, replaces a range and splits it again, and each
    /// edit point or selection keeps only a fixed line and offset. Points therefore do not move
    /// when text is edited elsewhere, unlike Visual Studio, where edit points follow the text they
    /// mark. Points are also clamped to the end of their line, so there is no virtual space.
    /// </summary>
    public sealed class StandInDocument : ComObject<Document>
    {
        readonly StandInDte dte;
        List<string> lines;

        internal StandInDocument(StandInDte dte, StandInProjectItem item, string fullName)
        {
            this.dte = dte;
            ProjectItemObject = item;
            FullName = fullName;
            TextDocumentObject = new StandInTextDocument(this);
        }

        public StandInProjectItem ProjectItemObject { get; }
        public string FullName { get; }
        public StandInTextDocument TextDocumentObject { get; }
        public bool Saved { get; private set; } = true;

        /// <summary>The text of the document, one string per line.</summary>
        public List<string> Lines => lines ?? (lines = File.ReadAllText(FullName).Replace("\r\n", "\n").Split('\n').ToList());

        public string Text
        {
            get => string.Join("\r\n", Lines);
            set
            {
                lines = value.Replace("\r\n", "\n").Split('\n').ToList();
                Saved = false;
            }
        }

        public string get_Name() => System.IO.Path.GetFileName(FullName);
        public string get_Path() => System.IO.Path.GetDirectoryName(FullName) + System.IO.Path.DirectorySeparatorChar;
        /// <summary>
        /// Always false in this stub, whereas Visual Studio reports whether the document is
        /// read-only.
        /// </summary>
        public bool get_ReadOnly() => false;
        /// <summary>
        /// Any file not ending in .vb is reported as CSharp here, whereas Visual Studio names the
        /// language of the document's own editor, for XML or plain text files too.
        /// </summary>
        public string get_Language() => FullName.EndsWith(".vb", StringComparison.OrdinalIgnoreCase) ? "Basic" : "CSharp";
        public string get_Kind() => "{8E7B96A8-E33D-11D0-A6D5-00C04FB67F6A}";
        public ProjectItem get_ProjectItem() => ProjectItemObject?.Com;
        public DTE get_DTE() => (DTE)dte.Com;
        public object Object(string ModelKind = "") => TextDocumentObject.Com;
        public object get_Selection() => TextDocumentObject.SelectionObject.Com;
        public Window get_ActiveWindow() => dte.DocumentWindows.FirstOrDefault(w => w.DocumentObject == this)?.Com;
        public Windows get_Windows() => new Collection<Windows, Window>(dte.DocumentWindows.Where(w => w.DocumentObject == this).Select(w => w.Com)).Com;
        public void Activate() => dte.DocumentWindows.FirstOrDefault(w => w.DocumentObject == this)?.Activate();

        public vsSaveStatus Save(string FileName = "")
        {
            File.WriteAllText(string.IsNullOrEmpty(FileName) ? FullName : FileName, Text);
            Saved = true;
            return vsSaveStatus.vsSaveSucceeded;
        }

        public void Close(vsSaveChanges Save = vsSaveChanges.vsSaveChangesPrompt)
        {
            foreach (StandInWindow window in dte.DocumentWindows.Where(w => w.DocumentObject == this).ToList())
            {
                window.Close(Save);
            }
        }

        /// <summary>Forget the changes not saved.</summary>
        internal void Discard()
        {
            lines = null;
            Saved = true;
        }
    }

    public sealed class StandInTextDocument : ComObject<TextDocument>
    {
        internal StandInTextDocument(StandInDocument document)
        {
            DocumentObject = document;
            SelectionObject = new StandInTextSelection(this);
        }

        public StandInDocument DocumentObject { get; }
        public StandInTextSelection SelectionObject { get; }
        public List<string> Lines => DocumentObject.Lines;

        public Document get_Parent() => DocumentObject.Com;
        public string get_Language() => DocumentObject.get_Language();
        /// <summary>
        /// Indent and tab sizes are fixed at 4 here, whereas Visual Studio reads them from the
        /// editor settings for the language.
        /// </summary>
        public int get_IndentSize() => 4;
        public int get_TabSize() => 4;
        public TextSelection get_Selection() => SelectionObject.Com;
        public TextPoint get_StartPoint() => new StandInEditPoint(this, 1, 1).Com;
        public TextPoint get_EndPoint() => new StandInEditPoint(this, Lines.Count, Lines[Lines.Count - 1].Length + 1).Com;
        public EditPoint CreateEditPoint(TextPoint TextPoint = null) => TextPoint == null ? new StandInEditPoint(this, 1, 1).Com : new StandInEditPoint(this, TextPoint.Line, TextPoint.LineCharOffset).Com;

        /// <summary>The absolute offset (from 1) of a line and character offset.</summary>
        internal int Absolute(int line, int offset) => Lines.Take(line - 1).Sum(l => l.Length + 1) + offset;

        internal void ToLineAndOffset(int absolute, out int line, out int offset)
        {
            line = 1;
            while (line < Lines.Count && absolute > Lines[line - 1].Length + 1)
            {
                absolute -= Lines[line - 1].Length + 1;
                line++;
            }
            offset = Math.Min(absolute, Lines[line - 1].Length + 1);
        }

        internal string TextBetween(int fromAbsolute, int toAbsolute)
        {
            string text = string.Join("\n", Lines);
            int start = Math.Min(fromAbsolute, toAbsolute) - 1;
            int end = Math.Max(fromAbsolute, toAbsolute) - 1;
            return text.Substring(start, Math.Min(end, text.Length) - start).Replace("\n", "\r\n");
        }

        internal void Replace(int fromAbsolute, int toAbsolute, string replacement)
        {
            string text = string.Join("\n", Lines);
            int start = Math.Min(fromAbsolute, toAbsolute) - 1;
            int end = Math.Min(Math.Max(fromAbsolute, toAbsolute) - 1, text.Length);
            DocumentObject.Text = text.Substring(0, start) + replacement.Replace("\r\n", "\n") + text.Substring(end);
        }
    }

    /// <summary>A text point or edit point of a document.</summary>
    public sealed class StandInEditPoint : ComObject<EditPoint>
    {
        readonly StandInTextDocument document;

        internal StandInEditPoint(StandInTextDocument document, int line, int offset)
        {
            this.document = document;
            Line = Math.Max(1, Math.Min(line, document.Lines.Count));
            LineCharOffset = Math.Max(1, Math.Min(offset, document.Lines[Line - 1].Length + 1));
        }

        protected override Type[] MoreInterfaces => new[] { typeof(TextPoint), typeof(VirtualPoint) };

        public int Line { get; private set; }
        public int LineCharOffset { get; private set; }
        int Absolute => document.Absolute(Line, LineCharOffset);
        string CurrentLine => document.Lines[Line - 1];

        public int get_AbsoluteCharOffset() => Absolute;
        /// <summary>
        /// Tabs are not expanded here, so the display column equals the character offset, whereas
        /// Visual Studio counts a tab up to the next tab stop.
        /// </summary>
        public int get_DisplayColumn() => LineCharOffset;
        public int get_LineLength() => CurrentLine.Length;
        public bool get_AtStartOfDocument() => Line == 1 && LineCharOffset == 1;
        public bool get_AtEndOfDocument() => Line == document.Lines.Count && LineCharOffset == CurrentLine.Length + 1;
        public bool get_AtStartOfLine() => LineCharOffset == 1;
        public bool get_AtEndOfLine() => LineCharOffset == CurrentLine.Length + 1;
        public TextDocument get_Parent() => document.Com;
        public EditPoint CreateEditPoint() => new StandInEditPoint(document, Line, LineCharOffset).Com;
        /// <summary>
        /// Nothing is scrolled or shown here, and the call always returns true.
        /// </summary>
        public bool TryToShow(vsPaneShowHow How = vsPaneShowHow.vsPaneShowCentered, object PointOrCount = null) => true;

        public void MoveToLineAndOffset(int Line, int Offset)
        {
            this.Line = Math.Max(1, Math.Min(Line, document.Lines.Count));
            LineCharOffset = Math.Max(1, Math.Min(Offset, CurrentLine.Length + 1));
        }

        public void MoveToPoint(TextPoint Point) => MoveToLineAndOffset(Point.Line, Point.LineCharOffset);

        public void MoveToAbsoluteOffset(int Offset)
        {
            document.ToLineAndOffset(Offset, out int line, out int offset);
            MoveToLineAndOffset(line, offset);
        }

        public void StartOfLine() => LineCharOffset = 1;
        public void EndOfLine() => LineCharOffset = CurrentLine.Length + 1;
        public void StartOfDocument() => MoveToLineAndOffset(1, 1);
        public void EndOfDocument() => MoveToLineAndOffset(document.Lines.Count, int.MaxValue);
        public void LineDown(int Count = 1) => MoveToLineAndOffset(Line + Count, 1);
        public void LineUp(int Count = 1) => MoveToLineAndOffset(Line - Count, 1);
        public void CharRight(int Count = 1) => MoveToAbsoluteOffset(Math.Max(1, Absolute + Count));
        public void CharLeft(int Count = 1) => MoveToAbsoluteOffset(Math.Max(1, Absolute - Count));

        public void WordLeft(int Count = 1)
        {
            for (int i = 0; i < Count && !get_AtStartOfDocument(); i++)
            {
                CharLeft();
                while (LineCharOffset > 1 && char.IsWhiteSpace(CurrentLine[LineCharOffset - 1]))
                {
                    LineCharOffset--;
                }
                while (LineCharOffset > 1 && char.IsLetterOrDigit(CurrentLine[LineCharOffset - 2]))
                {
                    LineCharOffset--;
                }
            }
        }

        /// <summary>The text from here to a point, or the given number of characters.</summary>
        public string GetText(object PointOrCount)
        {
            int end = PointOrCount is TextPoint point ? document.Absolute(point.Line, point.LineCharOffset) : Absolute + Convert.ToInt32(PointOrCount);
            return document.TextBetween(Absolute, end);
        }

        /// <summary>The lines from Start up to (not including) ExclusiveEnd.</summary>
        public string GetLines(int Start, int ExclusiveEnd) => string.Join("\r\n", document.Lines.Skip(Start - 1).Take(ExclusiveEnd - Start));

        public void Insert(string Text)
        {
            document.Replace(Absolute, Absolute, Text);
            MoveToAbsoluteOffset(Absolute + Text.Replace("\r\n", "\n").Length);
        }

        public void Delete(object PointOrCount)
        {
            int end = PointOrCount is TextPoint point ? document.Absolute(point.Line, point.LineCharOffset) : Absolute + Convert.ToInt32(PointOrCount);
            int start = Math.Min(Absolute, end);
            document.Replace(Absolute, end, "");
            MoveToAbsoluteOffset(start);
        }

        /// <summary>
        /// Only the case, whole-word and regular-expression options are used, so a backward search
        /// still runs forward. Tags is never filled here or in ReplacePattern, whereas Visual
        /// Studio supports both.
        /// </summary>
        public bool FindPattern(string Pattern, int vsFindOptionsValue, ref EditPoint EndPoint, ref TextRanges Tags)
        {
            string text = string.Join("\n", document.Lines);
            Match match = Search(Pattern, vsFindOptionsValue).Match(text, Math.Min(Absolute - 1, text.Length));
            if (!match.Success)
            {
                return false;
            }
            StandInEditPoint end = new StandInEditPoint(document, 1, 1);
            end.MoveToAbsoluteOffset(match.Index + match.Length + 1);
            MoveToAbsoluteOffset(match.Index + 1);
            EndPoint = end.Com;
            return true;
        }

        public bool ReplacePattern(TextPoint Point, string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags)
        {
            int start = Absolute;
            int end = document.Absolute(Point.Line, Point.LineCharOffset);
            string range = document.TextBetween(start, end).Replace("\r\n", "\n");
            Regex search = Search(Pattern, vsFindOptionsValue);
            if (!search.IsMatch(range))
            {
                return false;
            }
            bool regex = (vsFindOptionsValue & (int)vsFindOptions.vsFindOptionsRegularExpression) != 0;
            document.Replace(start, end, search.Replace(range, regex ? Replace : Replace.Replace("$", "$$")));
            return true;
        }

        static Regex Search(string pattern, int options)
        {
            string expression = (options & (int)vsFindOptions.vsFindOptionsRegularExpression) != 0 ? pattern : Regex.Escape(pattern);
            if ((options & (int)vsFindOptions.vsFindOptionsMatchWholeWord) != 0)
            {
                expression = @"\b" + expression + @"\b";
            }
            return new Regex(expression, (options & (int)vsFindOptions.vsFindOptionsMatchCase) != 0 ? RegexOptions.Multiline : RegexOptions.Multiline | RegexOptions.IgnoreCase);
        }

        public bool EqualTo(TextPoint Point) => Point.Line == Line && Point.LineCharOffset == LineCharOffset;
        public bool LessThan(TextPoint Point) => Line < Point.Line || (Line == Point.Line && LineCharOffset < Point.LineCharOffset);
        public bool GreaterThan(TextPoint Point) => Line > Point.Line || (Line == Point.Line && LineCharOffset > Point.LineCharOffset);
    }

    /// <summary>The selection of a document's window: an anchor and an active point.</summary>
    public sealed class StandInTextSelection : ComObject<TextSelection>
    {
        readonly StandInTextDocument document;

        internal StandInTextSelection(StandInTextDocument document)
        {
            this.document = document;
            Anchor = new StandInEditPoint(document, 1, 1);
            Active = new StandInEditPoint(document, 1, 1);
        }

        public StandInEditPoint Anchor { get; private set; }
        public StandInEditPoint Active { get; private set; }

        bool ActiveFirst => Active.LessThan(Anchor.Com);
        StandInEditPoint Top => ActiveFirst ? Active : Anchor;
        StandInEditPoint Bottom => ActiveFirst ? Anchor : Active;

        public VirtualPoint get_ActivePoint() => (VirtualPoint)Active.Com;
        public VirtualPoint get_AnchorPoint() => (VirtualPoint)Anchor.Com;
        public VirtualPoint get_TopPoint() => (VirtualPoint)Top.Com;
        public VirtualPoint get_BottomPoint() => (VirtualPoint)Bottom.Com;
        public bool get_IsEmpty() => Active.EqualTo(Anchor.Com);
        public int get_CurrentLine() => Active.Line;
        public string get_Text() => Top.GetText(Bottom.Com);
        public TextDocument get_Parent() => document.Com;

        public void set_Text(string value) => Insert(value);

        /// <summary>Select from one point to another (the driver and tests place the cursor this way).</summary>
        public void Select(int startLine, int startOffset, int endLine, int endOffset)
        {
            Anchor = new StandInEditPoint(document, startLine, startOffset);
            Active = new StandInEditPoint(document, endLine, endOffset);
        }

        public void MoveToLineAndOffset(int Line, int Offset, bool Extend = false)
        {
            Active = new StandInEditPoint(document, Line, Offset);
            if (!Extend)
            {
                Anchor = new StandInEditPoint(document, Line, Offset);
            }
        }

        public void MoveToPoint(TextPoint Point, bool Extend = false) => MoveToLineAndOffset(Point.Line, Point.LineCharOffset, Extend);

        public void EndOfLine(bool Extend = false)
        {
            MoveToLineAndOffset(Active.Line, int.MaxValue, Extend);
        }

        /// <summary>
        /// Where is ignored, so the cursor always goes to the first column, whereas Visual Studio
        /// can stop at the first non-blank character.
        /// </summary>
        public void StartOfLine(vsStartOfLineOptions Where = vsStartOfLineOptions.vsStartOfLineOptionsFirstColumn, bool Extend = false)
        {
            MoveToLineAndOffset(Active.Line, 1, Extend);
        }

        /// <summary>
        /// Action is ignored, so the new text is never left selected and the cursor always ends
        /// after it, whereas Visual Studio honours vsInsertFlags.
        /// </summary>
        public void Insert(string Text, int Action = 0)
        {
            StandInEditPoint start = Top;
            document.Replace(document.Absolute(Top.Line, Top.LineCharOffset), document.Absolute(Bottom.Line, Bottom.LineCharOffset), Text);
            StandInEditPoint end = new StandInEditPoint(document, start.Line, start.LineCharOffset);
            end.MoveToAbsoluteOffset(document.Absolute(start.Line, start.LineCharOffset) + Text.Replace("\r\n", "\n").Length);
            Anchor = end;
            Active = new StandInEditPoint(document, end.Line, end.LineCharOffset);
        }
    }
}
