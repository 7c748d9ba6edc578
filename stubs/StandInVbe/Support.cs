// Stand-in for the VBA editor: helpers shared by its collections (item look-up by index or name, the
// errors the VBA editor raises, line splitting as the editor does).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace StandInVbe
{
    internal static class Lookup
    {
        internal static bool IsMissing(object value)
        {
            return value == null || value is System.Reflection.Missing;
        }

        /// <summary>An item by 1-based index or by name (case-insensitive), as the VBA collections' Item.</summary>
        internal static T Item<T>(IList<T> items, object index, Func<T, string> nameOf, Func<Exception> notFound)
        {
            if (index is string name)
            {
                foreach (T item in items)
                {
                    if (string.Equals(nameOf(item), name, StringComparison.OrdinalIgnoreCase)) return item;
                }
                throw notFound();
            }

            int position;
            try
            {
                position = Convert.ToInt32(index, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                throw notFound();
            }
            if (position < 1 || position > items.Count) throw notFound();
            return items[position - 1];
        }
    }

    /// <summary>The errors of the VBA editor, as the COM exceptions an add-in sees.</summary>
    internal static class VbaError
    {
        internal static COMException SubscriptOutOfRange()
        {
            return new COMException("Subscript out of range", unchecked((int)0x800A0009));
        }

        internal static COMException InvalidCall(string detail)
        {
            return new COMException("Invalid procedure call or argument: " + detail, unchecked((int)0x800A0005));
        }

        internal static COMException FileNotFound(string path)
        {
            return new COMException("File not found: " + path, unchecked((int)0x800A0035));
        }

        internal static COMException NameConflict(string name)
        {
            return new COMException("Name conflicts with existing module, project, or object library: " + name, unchecked((int)0x800A802D));
        }

        internal static COMException CannotCreate(string progId)
        {
            return new COMException("ActiveX component can't create object: " + progId, unchecked((int)0x800A01AD));
        }
    }

    internal static class TextLines
    {
        /// <summary>Splits text at CR LF, LF or CR. A final line break ends the last line rather than opening another.</summary>
        internal static List<string> SplitFile(string text)
        {
            List<string> lines = Split(text);
            if (lines.Count > 0 && lines[lines.Count - 1].Length == 0) lines.RemoveAt(lines.Count - 1);
            return lines;
        }

        /// <summary>Splits code given to InsertLines / ReplaceLine: every line break makes a line ("" is one empty line).</summary>
        internal static List<string> Split(string text)
        {
            return new List<string>((text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'));
        }
    }
}
