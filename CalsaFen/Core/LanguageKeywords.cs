/*
 * Maps a language flag to the keyword text each language uses for access levels, procedure kinds
 * and modifiers, and recognizes comment lines for C# and the Visual Basic dialects. Every keyword
 * lookup goes through Pick, which chooses one of three spellings from the HostFeature flags; an
 * empty string stands for a keyword the language lacks. ContextFormatter joins such texts into
 * comma-separated lists, and ContextValues lists the selectable context flags. ResourceTextHelper
 * strips menu mnemonics and label punctuation from resource strings.
 */
using System;
using System.Collections.Generic;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// The keywords of C#, Visual Basic .NET and Visual Basic 6 / VBA that option texts show.
    /// </summary>
    internal static class LanguageKeywords
    {
        internal static bool IsCSharp(HostFeature language)
        {
            // The flag is tested as a bit, so a language value combining several flags still
            // counts as C# when the CSharp bit is among them.
            return (language & HostFeature.CSharp) != 0;
        }

        internal static bool IsClassic(HostFeature language)
        {
            return (language & (HostFeature.VisualBasicClassic | HostFeature.Vba)) != 0;
        }

        /// <summary>
        /// C# is checked first, so a value with both the CSharp bit and a classic bit yields the C#
        /// spelling. A value with neither, Visual Basic .NET included, falls through to the
        /// visualBasic argument. Example: HostFeature.Vba returns classic, and HostFeature.CSharp
        /// returns csharp.
        /// </summary>
        private static string Pick(HostFeature language, string csharp, string visualBasic, string classic)
        {
            string keyword;
            if (IsCSharp(language))
            {
                keyword = csharp;
            }
            else if (IsClassic(language))
            {
                keyword = classic;
            }
            else
            {
                keyword = visualBasic;
            }
            return keyword;
        }

        internal static string GetAccessKeyword(MemberFlags access, HostFeature language)
        {
            string keyword = "";
            // Only the five listed access values match; any other value returns an empty string.
            switch (access)
            {
                case MemberFlags.Public:
                    keyword = Pick(language, "public", "Public", "Public");
                    break;
                case MemberFlags.Private:
                    keyword = Pick(language, "private", "Private", "Private");
                    break;
                case MemberFlags.Protected:
                    // An empty classic spelling means the level has no keyword in Visual Basic 6 /
                    // VBA, so callers get "" rather than a wrong word.
                    keyword = Pick(language, "protected", "Protected", "");
                    break;
                case MemberFlags.Friend:
                    keyword = Pick(language, "internal", "Friend", "Friend");
                    break;
                case MemberFlags.ProtectedFriend:
                    keyword = Pick(language, "protected internal", "Protected Friend", "");
                    break;
            }
            return keyword;
        }

        internal static string GetKeyword(HostFeature language, CodeElementKind kind, FunctionKind functionKind)
        {
            string keyword = "";
            switch (functionKind)
            {
                case FunctionKind.Function:
                    // C# declares functions by return type, so its spelling is empty here, while
                    // void stands for a Sub.
                    keyword = Pick(language, "", "Function", "Function");
                    break;
                case FunctionKind.Sub:
                    keyword = Pick(language, "void", "Sub", "Sub");
                    break;
                case FunctionKind.PropertyGet:
                    keyword = GetPropertyGetKeyword(language);
                    break;
                case FunctionKind.PropertySet:
                    keyword = GetPropertySetKeyword(language);
                    break;
                case FunctionKind.PropertyLet:
                    keyword = GetPropertyLetKeyword(language);
                    break;
                case FunctionKind.EventAdd:
                    keyword = Pick(language, "add", "AddHandler", "");
                    break;
                case FunctionKind.EventRemove:
                    keyword = Pick(language, "remove", "RemoveHandler", "");
                    break;
                case FunctionKind.EventRaise:
                    keyword = Pick(language, "", "RaiseEvent", "RaiseEvent");
                    break;
            }
            return keyword;
        }

        /// <summary>
        /// Whether a trimmed line is a comment of the language; with <paramref name="documentationOnly" />, only a documentation comment.
        /// </summary>
        internal static bool IsComment(HostFeature language, string line, bool documentationOnly)
        {
            bool comment;
            if (IsCSharp(language))
            {
                // In C#, // also matches ///, and a leading * accepts the inner lines of a block
                // comment. The line must already be trimmed, because leading spaces make every
                // test fail.
                comment = documentationOnly ? line.StartsWith("///", StringComparison.Ordinal) : line.StartsWith("//", StringComparison.Ordinal) || line.StartsWith("/*", StringComparison.Ordinal) || line.StartsWith("*", StringComparison.Ordinal);
            }
            else
            {
                // Rem matches only as a whole word, alone or followed by a space, in any letter
                // case, so an identifier such as Remove is not taken for a comment.
                comment = documentationOnly ? line.StartsWith("'''", StringComparison.Ordinal) : line.StartsWith("'", StringComparison.Ordinal) || line.StartsWith("Rem ", StringComparison.OrdinalIgnoreCase) || string.Equals(line, "Rem", StringComparison.OrdinalIgnoreCase);
            }
            return comment;
        }

        internal static string GetPropertyKeyword(HostFeature language)
        {
            return Pick(language, "", "Property", "Property");
        }

        internal static string GetPropertyGetKeyword(HostFeature language)
        {
            return Pick(language, "get", "Get", "Get");
        }

        internal static string GetPropertySetKeyword(HostFeature language)
        {
            return Pick(language, "set", "Set", "Set");
        }

        /// <summary>
        /// Let exists only in the classic dialects; C# and Visual Basic .NET get an empty string.
        /// </summary>
        internal static string GetPropertyLetKeyword(HostFeature language)
        {
            return Pick(language, "", "", "Let");
        }

        internal static string GetClassModifiers(HostFeature language)
        {
            // These modifier texts list two keywords joined by ", ", the same separator
            // AppendIfSet uses.
            return Pick(language, "abstract, sealed", "MustInherit, NotInheritable", "");
        }

        internal static string GetMethodModifiers(HostFeature language)
        {
            return Pick(language, "virtual, abstract", "Overridable, MustOverride", "");
        }

        internal static string GetMemberModifiers(HostFeature language)
        {
            return Pick(language, "override", "Overrides", "");
        }

        internal static string GetPropertyModifiers(HostFeature language)
        {
            return Pick(language, "readonly", "ReadOnly, WriteOnly", "");
        }

        internal static string GetOperatorModifiers(HostFeature language)
        {
            return Pick(language, "operator", "Operator", "");
        }

        internal static string GetOverloadsModifier(HostFeature language)
        {
            return Pick(language, "", "Overloads", "");
        }

        internal static string GetConstantModifier(HostFeature language)
        {
            return Pick(language, "const", "Const", "Const");
        }

        internal static string GetCommandModifier(HostFeature language)
        {
            return Pick(language, "extern", "Declare", "Declare");
        }

        internal static string GetFieldModifier(HostFeature language)
        {
            return Pick(language, "readonly", "ReadOnly", "");
        }

        internal static string GetEventModifier(HostFeature language)
        {
            return Pick(language, "event", "WithEvents", "WithEvents");
        }

        internal static string GetAssemblyModifier(HostFeature language)
        {
            return Pick(language, "partial", "Partial", "");
        }

        internal static string GetVersionModifier(HostFeature language)
        {
            return Pick(language, "new", "Shadows", "");
        }

        internal static string GetCultureModifier(HostFeature language)
        {
            return Pick(language, "unsafe", "Iterator", "");
        }

        internal static string GetStaticModifier(HostFeature language)
        {
            return Pick(language, "static", "Shared", "Static");
        }
    }

    /// <summary>
    /// Builds the texts of the child code element contexts.
    /// </summary>
    internal static class ContextFormatter
    {
        /// <summary>
        /// Append the description to the text when the flag is set in the value.
        /// </summary>
        internal static string AppendIfSet(string text, long value, long flag, string description)
        {
            // A null text is treated as empty, so the result is never null.
            string result = text ?? "";
            // Nothing is added when the flag bit is clear or the description is empty; the ", "
            // separator goes in only between two non-empty parts.
            if ((value & flag) != 0 && !string.IsNullOrEmpty(description))
            {
                if (result.Length > 0)
                {
                    result += ", ";
                }
                result += description;
            }
            return result;
        }

        internal static string GetFunctionModifiers(HostFeature language, ToggleMode mode)
        {
            return LanguageKeywords.GetStaticModifier(language);
        }

        internal static string GetFunctionOrClassModifiers(HostFeature language)
        {
            // Value and flag are both 1, so the class modifiers are appended whenever they are
            // non-empty. C# gives "static" plus "abstract, sealed" as "static, abstract, sealed",
            // while the classic dialects give just "Static".
            return AppendIfSet(GetFunctionModifiers(language, ToggleMode.Disabled), 1, 1, LanguageKeywords.GetClassModifiers(language));
        }
    }

    /// <summary>
    /// The child code element contexts an option row can select.
    /// </summary>
    internal static class ContextValues
    {
        internal static List<ChildContextFlags> GetAll()
        {
            List<ChildContextFlags> values = new List<ChildContextFlags>();
            // Enum.GetValues returns the values sorted by their numeric value, so the list keeps
            // that order; a new list is built on every call.
            foreach (ChildContextFlags value in Enum.GetValues(typeof(ChildContextFlags)))
            {
                // None and Any are left out; every other defined value is returned.
                if (value != ChildContextFlags.None && value != ChildContextFlags.Any)
                {
                    values.Add(value);
                }
            }
            return values;
        }
    }

    /// <summary>
    /// Cleans resource texts for display.
    /// </summary>
    internal static class ResourceTextHelper
    {
        /// <summary>
        /// Remove the mnemonic ampersand of a menu text ("&amp;&amp;" stays as one ampersand).
        /// </summary>
        internal static string StripMnemonic(string text)
        {
            string result = text ?? "";
            result = result.Replace("&&", "\u0001").Replace("&", "").Replace("\u0001", "&");
            return result;
        }

        /// <summary>
        /// Remove the mnemonic and the trailing colon or ellipsis of a label text.
        /// </summary>
        internal static string Clean(string text)
        {
            string result = StripMnemonic(text).Trim();
            // Only one trailing "..." is removed, and it is checked before the colon. So "&Name:"
            // gives "Name", "Browse..." gives "Browse", and "Text...:" keeps its ellipsis and
            // becomes "Text...".
            if (result.EndsWith("...", StringComparison.Ordinal))
            {
                result = result.Substring(0, result.Length - 3);
            }
            // Every trailing colon is trimmed, then any spaces left before them.
            result = result.TrimEnd(':').TrimEnd();
            return result;
        }
    }
}
