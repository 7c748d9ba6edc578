// Stand-in for the VBA editor: a code module holding its lines, searched and edited for real
// (1-based lines and columns, as in VBA).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using VBClassicExtensibility;

namespace StandInVbe
{
    public sealed class VbeCodeModule : CodeModule
    {
        static readonly Regex ProcedureStart = new Regex(
            @"^\s*(?:(?:Public|Private|Friend)\s+)?(?:Static\s+)?(?:Sub|Function|Property\s+(?:Get|Let|Set))\s+\w",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        readonly List<string> lines;
        VbeCodePane pane;

        internal VbeCodeModule(VbeComponent component, List<string> lines)
        {
            Component = component;
            this.lines = lines;
        }

        internal VbeComponent Component { get; }

        internal VbeCodePane Pane => pane ?? (pane = new VbeCodePane(this));

        internal IList<string> LineList => lines;

        public string Name => Component.Name;

        public VBComponent Parent => Component;

        public CodePane CodePane => Pane;

        public int CountOfLines => lines.Count;

        /// <summary>
        /// The lines of the declarations section: those before the first Sub, Function or Property, less the
        /// comment and blank lines just above that procedure (the editor counts them as the procedure's).
        /// </summary>
        public int CountOfDeclarationLines
        {
            get
            {
                int first = lines.FindIndex(line => ProcedureStart.IsMatch(line));
                if (first < 0) return lines.Count;
                int count = first;
                while (count > 0 && IsBlankOrComment(lines[count - 1])) count--;
                return count;
            }
        }

        static bool IsBlankOrComment(string line)
        {
            string trimmed = line.Trim();
            return trimmed.Length == 0 || trimmed.StartsWith("'", StringComparison.Ordinal)
                || string.Equals(trimmed, "Rem", StringComparison.OrdinalIgnoreCase)
                || trimmed.StartsWith("Rem ", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Lines(StartLine, Count): the lines joined with CR LF; a count reaching past the end stops at the last line.</summary>
        public string get_Lines(int StartLine, int Count)
        {
            if (StartLine < 1 || Count < 0) throw VbaError.InvalidCall("Lines(" + StartLine + ", " + Count + ")");
            int last = Math.Min(lines.Count, StartLine + Count - 1);
            StringBuilder text = new StringBuilder();
            for (int line = StartLine; line <= last; line++)
            {
                if (line > StartLine) text.Append("\r\n");
                text.Append(lines[line - 1]);
            }
            return text.ToString();
        }

        /// <summary>Inserts the code (which may hold several lines) before Line; a line past the end appends.</summary>
        public void InsertLines(int Line, string Code)
        {
            if (Line < 1) throw VbaError.InvalidCall("InsertLines(" + Line + ")");
            lines.InsertRange(Math.Min(Line, lines.Count + 1) - 1, TextLines.Split(Code));
        }

        public void ReplaceLine(int Line, string Code)
        {
            if (Line < 1 || Line > lines.Count) throw VbaError.InvalidCall("ReplaceLine(" + Line + ")");
            lines.RemoveAt(Line - 1);
            lines.InsertRange(Line - 1, TextLines.Split(Code));
        }

        public void DeleteLines(int StartLine, int Count = 1)
        {
            if (StartLine < 1 || Count < 0 || StartLine + Count - 1 > lines.Count)
            {
                throw VbaError.InvalidCall("DeleteLines(" + StartLine + ", " + Count + ")");
            }
            lines.RemoveRange(StartLine - 1, Count);
        }

        /// <summary>
        /// Searches from (StartLine, StartColumn) up to (EndLine, EndColumn), the end column being the one after
        /// the last character a match may use; -1 (or 0) for EndLine / EndColumn means the last line / the end of
        /// the line. On success the four arguments are set to the match (end column after its last character).
        /// A whole word is bounded by characters other than letters and digits; PatternSearch takes the Like
        /// operator's wildcards (* ? # [list] [!list]).
        /// </summary>
        public bool Find(string Target, ref int StartLine, ref int StartColumn, ref int EndLine, ref int EndColumn,
            bool WholeWord = false, bool MatchCase = false, bool PatternSearch = false)
        {
            if (string.IsNullOrEmpty(Target) || lines.Count == 0) return false;
            Regex search = BuildSearch(Target, WholeWord, MatchCase, PatternSearch);
            int firstLine = Math.Max(1, StartLine);
            int lastLine = EndLine <= 0 || EndLine > lines.Count ? lines.Count : EndLine;

            for (int line = firstLine; line <= lastLine; line++)
            {
                string text = lines[line - 1];
                int from = line == firstLine ? Math.Max(0, StartColumn - 1) : 0;
                int limit = line == lastLine && EndColumn > 0 ? Math.Min(text.Length, EndColumn - 1) : text.Length;
                for (int at = from; at < limit; at++)
                {
                    Match match = search.Match(text, at);
                    if (!match.Success || match.Index >= limit) break;
                    if (match.Length > 0 && match.Index + match.Length <= limit)
                    {
                        StartLine = line;
                        StartColumn = match.Index + 1;
                        EndLine = line;
                        EndColumn = match.Index + match.Length + 1;
                        return true;
                    }
                    at = match.Index;
                }
            }
            return false;
        }

        static Regex BuildSearch(string target, bool wholeWord, bool matchCase, bool patternSearch)
        {
            string pattern = patternSearch ? LikeToRegex(target) : Regex.Escape(target);
            if (wholeWord) pattern = @"(?<![\p{L}\p{Nd}])(?:" + pattern + @")(?![\p{L}\p{Nd}])";
            RegexOptions options = RegexOptions.CultureInvariant | (matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
            return new Regex(pattern, options);
        }

        static string LikeToRegex(string like)
        {
            StringBuilder pattern = new StringBuilder();
            for (int i = 0; i < like.Length; i++)
            {
                char c = like[i];
                switch (c)
                {
                    case '*': pattern.Append(".*?"); break;
                    case '?': pattern.Append('.'); break;
                    case '#': pattern.Append(@"\d"); break;
                    case '[':
                        int close = like.IndexOf(']', i + 1);
                        if (close < 0)
                        {
                            pattern.Append(@"\[");
                            break;
                        }
                        string list = like.Substring(i + 1, close - i - 1);
                        bool negate = list.StartsWith("!", StringComparison.Ordinal);
                        if (negate) list = list.Substring(1);
                        pattern.Append('[').Append(negate ? "^" : "").Append(list.Replace(@"\", @"\\").Replace("^", @"\^").Replace("[", @"\[")).Append(']');
                        i = close;
                        break;
                    default: pattern.Append(Regex.Escape(c.ToString())); break;
                }
            }
            return pattern.ToString();
        }
    }

    public sealed class VbeCodePane : CodePane
    {
        int startLine = 1, startColumn = 1, endLine = 1, endColumn = 1;
        int topLine = 1;

        internal VbeCodePane(VbeCodeModule module)
        {
            Module = module;
            OwnWindow = new VbeWindow(vbext_WindowType.vbext_wt_CodeWindow,
                () => module.Component.Project.Name + " - " + module.Name + " (Code)");
        }

        internal VbeCodeModule Module { get; }

        internal VbeWindow OwnWindow { get; }

        /// <summary>How many lines the pane shows (the real figure depends on the window's height).</summary>
        public int VisibleLines { get; set; } = 40;

        public CodeModule CodeModule => Module;

        public Window Window => OwnWindow;

        public VBE VBE => Module.Component.Project.Vbe;

        /// <summary>Opens the code window and makes it the active one.</summary>
        public void Show()
        {
            OwnWindow.Visible = true;
            Module.Component.Project.Vbe.OnActivated(Module.Component, this, OwnWindow);
        }

        public int TopLine
        {
            get { return Math.Min(topLine, Math.Max(1, Module.CountOfLines)); }
            set { topLine = Math.Max(1, Math.Min(value, Math.Max(1, Module.CountOfLines))); }
        }

        public int CountOfVisibleLines => VisibleLines;

        public void GetSelection(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
        {
            StartLine = startLine;
            StartColumn = startColumn;
            EndLine = endLine;
            EndColumn = endColumn;
        }

        /// <summary>Selects from (StartLine, StartColumn) to before (EndLine, EndColumn), kept inside the text, and scrolls to it.</summary>
        public void SetSelection(int StartLine, int StartColumn, int EndLine, int EndColumn)
        {
            if (StartLine < 1 || StartColumn < 1 || EndLine < StartLine || EndColumn < 1 || (EndLine == StartLine && EndColumn < StartColumn))
            {
                throw VbaError.InvalidCall("SetSelection(" + StartLine + ", " + StartColumn + ", " + EndLine + ", " + EndColumn + ")");
            }
            int lastLine = Math.Max(1, Module.CountOfLines);
            startLine = Math.Min(StartLine, lastLine);
            endLine = Math.Min(EndLine, lastLine);
            startColumn = Math.Min(StartColumn, LineLength(startLine) + 1);
            endColumn = Math.Min(EndColumn, LineLength(endLine) + 1);
            if (startLine < TopLine || startLine >= TopLine + VisibleLines) TopLine = startLine;
        }

        int LineLength(int line)
        {
            return line <= Module.CountOfLines ? Module.LineList[line - 1].Length : 0;
        }
    }

    public sealed class VbeCodePanes : CodePanes
    {
        readonly Vbe vbe;

        internal VbeCodePanes(Vbe vbe)
        {
            this.vbe = vbe;
        }

        List<VbeCodePane> Panes()
        {
            List<VbeCodePane> panes = new List<VbeCodePane>();
            foreach (VbeProject project in vbe.ProjectList)
            {
                foreach (VbeComponent component in project.Components.Items) panes.Add(component.Module.Pane);
            }
            return panes;
        }

        public int Count => Panes().Count;

        public CodePane Item(object index)
        {
            return Lookup.Item(Panes(), index, p => p.Module.Name, VbaError.SubscriptOutOfRange);
        }
    }
}
