using System;
using System.Collections.Generic;
using CalsaFen.HostExtensibility.Abstractions;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The lexical rules of the languages a code module can hold: comments, line continuation, blocks, string quotes and
    /// the keywords of declarations.
    /// </summary>
    internal static class TextQueries
    {
        private const string VbCommentToken = "'";
        private const string VbRemToken = "Rem";
        private const string CSharpCommentToken = "//";
        private const string VbLineContinuation = " _";

        private static bool IsVisualBasic(HostFeature language)
        {
            // Includes .NET Visual Basic. IsClassicVisualBasic below leaves it out.
            return language == HostFeature.Vba || language == HostFeature.VisualBasicClassic ||
                   language == HostFeature.VisualBasic || language == HostFeature.VisualBasic_6_0_x86;
        }

        private static bool IsClassicVisualBasic(HostFeature language)
        {
            return language == HostFeature.Vba || language == HostFeature.VisualBasicClassic ||
                   language == HostFeature.VisualBasic_6_0_x86;
        }

        /// <summary>
        /// Gets the token that starts a comment.
        /// </summary>
        public static string GetCommentToken(HostFeature language)
        {
            // Every language other than C# falls back to the Visual Basic apostrophe.
            string token = VbCommentToken;
            if (language == HostFeature.CSharp)
            {
                token = CSharpCommentToken;
            }
            return token;
        }

        /// <summary>
        /// Indicates whether a line is a comment line (' or Rem in Visual Basic, // in C#).
        /// </summary>
        public static bool IsCommentLine(HostFeature language, string line, bool trim)
        {
            bool isComment = false;
            // Null or empty text is never a comment.
            if (!String.IsNullOrEmpty(line))
            {
                string text = line;
                // Without trim, an indented comment is not recognised, because the token must be
                // the very first character.
                if (trim)
                {
                    text = text.Trim();
                }

                if (text.StartsWith(GetCommentToken(language), StringComparison.Ordinal))
                {
                    isComment = true;
                }
                else if (IsVisualBasic(language) && StartsWithRem(text))
                {
                    isComment = true;
                }
            }
            return isComment;
        }

        private static bool StartsWithRem(string text)
        {
            bool result = false;
            if (text.StartsWith(VbRemToken, StringComparison.OrdinalIgnoreCase))
            {
                // Rem must be followed by whitespace or end the text, so an identifier such as
                // "Remark" is not taken as a comment. The match ignores case.
                if (text.Length == VbRemToken.Length || Char.IsWhiteSpace(text[VbRemToken.Length]))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the comment marker from the start of a comment line.
        /// </summary>
        public static string RemoveCommentMarker(HostFeature language, string line)
        {
            string result = line;
            if (!String.IsNullOrEmpty(line))
            {
                // Leading whitespace is removed before the marker is checked. Text after the
                // marker keeps its own spacing, so "  ' note" becomes " note". A line without a
                // marker is returned untrimmed.
                string text = line.TrimStart();
                string token = GetCommentToken(language);
                if (text.StartsWith(token, StringComparison.Ordinal))
                {
                    result = text.Substring(token.Length);
                }
                else if (IsVisualBasic(language) && StartsWithRem(text))
                {
                    result = text.Substring(VbRemToken.Length);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the code part of a line: the text before a comment that is not inside a string literal.
        /// </summary>
        public static string GetCodePart(HostFeature language, string line)
        {
            string result = line;
            if (!String.IsNullOrEmpty(line))
            {
                string token = GetCommentToken(language);
                bool inString = false;
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    // A doubled quote toggles twice and stays inside the literal, which matches
                    // the Visual Basic escape. For "x = ""a'b"" ' c" the result is "x = ""a'b"" ",
                    // with the trailing space kept.
                    if (c == '"')
                    {
                        inString = !inString;
                    }
                    else if (!inString)
                    {
                        // The comment token is only matched outside a literal. Text that has no
                        // comment is returned unchanged.
                        if (String.CompareOrdinal(line, i, token, 0, token.Length) == 0)
                        {
                            result = line.Substring(0, i);
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Indicates whether a line is continued on the next line (" _" at its end in Visual Basic).
        /// </summary>
        public static bool IsLineContinuation(HostContext context, HostFeature language, string previousLine, string line)
        {
            bool result = false;
            if (IsVisualBasic(language) && previousLine != null)
            {
                string text = previousLine.TrimEnd();
                // TrimEnd lets spaces follow the underscore. A line that is just "_" has no space
                // before the mark, so it is checked separately.
                if (text == "_" || text.EndsWith(VbLineContinuation, StringComparison.Ordinal))
                {
                    // A comment line that ends in " _" continues the comment only in VBA and VB6.
                    // In the other Visual Basic dialects it does not.
                    result = !IsCommentLine(language, text, true) || IsClassicVisualBasic(language);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the pattern that starts a block comment; null where the language has none.
        /// </summary>
        public static string GetBlockStartPattern(HostFeature language)
        {
            string pattern = null;
            if (language == HostFeature.CSharp)
            {
                pattern = "/*";
            }
            return pattern;
        }

        /// <summary>
        /// Gets the pattern that ends a block comment; null where the language has none.
        /// </summary>
        public static string GetBlockEndPattern(HostFeature language)
        {
            string pattern = null;
            if (language == HostFeature.CSharp)
            {
                pattern = "*/";
            }
            return pattern;
        }

        /// <summary>
        /// Gets the character that escapes a quote inside a string literal (a doubled quote in Visual Basic).
        /// </summary>
        public static char GetQuoteEscapeChar(HostFeature language)
        {
            // In Visual Basic a quote is escaped by another quote, so the quote itself is
            // returned.
            char escapeChar = '"';
            if (language == HostFeature.CSharp)
            {
                escapeChar = '\\';
            }
            return escapeChar;
        }

        /// <summary>
        /// Gets the prefix of a verbatim string literal; '\0' where the language has none.
        /// </summary>
        public static char GetVerbatimPrefixChar(HostFeature language)
        {
            char prefixChar = '\0';
            if (language == HostFeature.CSharp)
            {
                prefixChar = '@';
            }
            return prefixChar;
        }

        /// <summary>
        /// Gets the character that opens an expression in an interpolated string; '\0' where the language has none.
        /// </summary>
        public static char GetInterpolationStartChar(HostContext context, HostFeature language)
        {
            char openChar = '\0';
            // Only C# and .NET Visual Basic have interpolated strings; the classic dialects get
            // '\0'.
            if (language == HostFeature.CSharp || language == HostFeature.VisualBasic)
            {
                openChar = '{';
            }
            return openChar;
        }

        /// <summary>
        /// Gets the character that closes an expression in an interpolated string; '\0' where the language has none.
        /// </summary>
        public static char GetInterpolationEndChar(HostContext context, HostFeature language)
        {
            char closeChar = '\0';
            if (language == HostFeature.CSharp || language == HostFeature.VisualBasic)
            {
                closeChar = '}';
            }
            return closeChar;
        }

        /// <summary>
        /// Gets the keyword of a parameter passed by value.
        /// </summary>
        public static string GetByValKeyword(HostFeature language)
        {
            // C# has no such keyword, so this and the following keyword getters return null
            // outside Visual Basic.
            return IsVisualBasic(language) ? "ByVal" : null;
        }

        /// <summary>
        /// Gets the keyword of an optional parameter.
        /// </summary>
        public static string GetOptionalKeyword(HostFeature language)
        {
            return IsVisualBasic(language) ? "Optional" : null;
        }

        /// <summary>
        /// Gets the keyword of a parameter passed by reference.
        /// </summary>
        public static string GetByRefKeyword(HostFeature language)
        {
            return IsVisualBasic(language) ? "ByRef" : null;
        }

        /// <summary>
        /// Gets the keyword of a parameter array.
        /// </summary>
        public static string GetParamArrayKeyword(HostFeature language)
        {
            return IsVisualBasic(language) ? "ParamArray" : null;
        }

        /// <summary>
        /// Gets the keywords that open a declaration statement, up to the declared names ("Private Const",
        /// "Dim", "Public WithEvents"), or null when the text does not start with one (an Enum member, a field of a Type).
        /// </summary>
        public static string GetDeclarationKeywords(string declaration)
        {
            string result = null;
            if (!String.IsNullOrEmpty(declaration))
            {
                string[] words = declaration.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> prefix = new List<string>();
                // Collection stops at the first word that is neither an access nor a declaration
                // keyword. "Private Const X = 1" gives "Private Const". Words are rejoined with
                // single spaces, so tabs and repeated spaces collapse, while case is kept.
                foreach (string word in words)
                {
                    if (!IsAccessKeyword(word) && !IsDeclarationStatementKeyword(word))
                    {
                        break;
                    }
                    prefix.Add(word);
                }
                // A declaration that starts with a name, such as an Enum member, collects nothing
                // and yields null.
                if (prefix.Count > 0)
                {
                    result = String.Join(" ", prefix.ToArray());
                }
            }
            return result;
        }

        private static bool IsDeclarationStatementKeyword(string word)
        {
            return String.Equals(word, "Dim", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "Static", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "Const", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "WithEvents", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Indicates whether the declaration of a procedure has more than one parameter.
        /// </summary>
        public static bool HasMultipleParameters(CodeElementInfo element)
        {
            bool result = false;
            VbCodeModuleItem item = element as VbCodeModuleItem;
            if (item != null)
            {
                // A declaration without parentheses gives a null list and then an empty split, so
                // the result is false. Elements that are not VbCodeModuleItem are always false.
                List<string> parameters = SplitParameters(GetParameterList(item.declaration));
                result = parameters.Count > 1;
            }
            return result;
        }

        internal static bool IsAccessKeyword(string word)
        {
            return String.Equals(word, "Public", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "Private", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "Friend", StringComparison.OrdinalIgnoreCase) ||
                   String.Equals(word, "Global", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the text between the parentheses that follow the name of a procedure, or null.
        /// </summary>
        internal static string GetParameterList(string declaration)
        {
            string result = null;
            if (!String.IsNullOrEmpty(declaration))
            {
                int open = declaration.IndexOf('(');
                if (open >= 0)
                {
                    int depth = 0;
                    bool inString = false;
                    // The scan starts at the first '(', so depth becomes 1 there and returns to 0
                    // at its matching ')'. For "Sub F(a, b())" the result is "a, b()". If the
                    // parentheses never balance, the result stays null.
                    for (int index = open; index < declaration.Length; index++)
                    {
                        char c = declaration[index];
                        if (c == '"')
                        {
                            inString = !inString;
                        }
                        else if (!inString)
                        {
                            if (c == '(')
                            {
                                depth++;
                            }
                            else if (c == ')')
                            {
                                depth--;
                                if (depth == 0)
                                {
                                    result = declaration.Substring(open + 1, index - open - 1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Splits the code of a logical line into its statements, at the colons outside string literals
        /// ("Dim a As Long: Dim b As Long").
        /// </summary>
        internal static List<string> SplitStatements(string code)
        {
            List<string> statements = new List<string>();
            if (!String.IsNullOrEmpty(code))
            {
                bool inString = false;
                int start = 0;
                for (int index = 0; index < code.Length; index++)
                {
                    char c = code[index];
                    if (c == '"')
                    {
                        inString = !inString;
                    }
                    else if (!inString && c == ':' && (index + 1 >= code.Length || code[index + 1] != '='))
                    {
                        statements.Add(code.Substring(start, index - start));
                        start = index + 1;
                    }
                }
                // The text after the last colon is always added, so "a:" yields "a" and an empty
                // statement, and text with no colon yields itself.
                statements.Add(code.Substring(start));
            }
            return statements;
        }

        /// <summary>
        /// Splits a parameter list at the commas outside parentheses and string literals.
        /// </summary>
        internal static List<string> SplitParameters(string parameterList)
        {
            List<string> parameters = new List<string>();
            // A list that is empty or only whitespace gives no entries, so "()" counts as zero
            // parameters rather than one blank one.
            if (!String.IsNullOrEmpty(parameterList) && parameterList.Trim().Length > 0)
            {
                int depth = 0;
                bool inString = false;
                int start = 0;
                for (int index = 0; index < parameterList.Length; index++)
                {
                    char c = parameterList[index];
                    if (c == '"')
                    {
                        inString = !inString;
                    }
                    else if (!inString)
                    {
                        // Depth keeps commas inside array bounds or call arguments from splitting
                        // a parameter. "a(1, 2) As Long, b" gives two entries, untrimmed.
                        if (c == '(')
                        {
                            depth++;
                        }
                        else if (c == ')')
                        {
                            depth--;
                        }
                        else if (c == ',' && depth == 0)
                        {
                            parameters.Add(parameterList.Substring(start, index - start));
                            start = index + 1;
                        }
                    }
                }
                parameters.Add(parameterList.Substring(start));
            }
            return parameters;
        }
    }
}
