/*
 * Keeps each option value as the text of a child element. The readers fall back to a given default
 * when the child is missing, and the integer readers also fall back when the text does not parse.
 * The writers format numbers with the invariant culture, so the readers parse them back the same
 * way on any locale.
 */
using System.Globalization;
using System.Xml;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// Reads and writes the values of option rows, each as a child element holding its text.
    /// </summary>
    internal static class XmlAttributeHelper
    {
        internal static string GetString(XmlNode node, string name, string defaultValue)
        {
            string value = defaultValue;
            // The name is an XPath relative to node, and only the first matching child is read.
            XmlNode child = node.SelectSingleNode(name);

            if (child != null)
            {
                value = child.InnerText;
            }

            return value;
        }

        internal static int GetInt32(XmlNode node, string name, int defaultValue)
        {
            int value;

            // Passing null as the default makes a missing child fail TryParse and yield
            // defaultValue. For example, "-7" gives -7, while "12a" gives the default.
            // "3000000000" also gives the default here, because it overflows int, but GetInt64
            // reads it.
            if (!int.TryParse(GetString(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                value = defaultValue;
            }

            return value;
        }

        internal static long GetInt64(XmlNode node, string name, long defaultValue)
        {
            long value;

            if (!long.TryParse(GetString(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                value = defaultValue;
            }

            return value;
        }

        internal static XmlNode SelectChild(XmlNode node, string name)
        {
            return node.SelectSingleNode(name);
        }

        internal static void WriteString(XmlElementWriter writer, string name, string value)
        {
            writer.WriteElement(name, value);
        }

        internal static void WriteInt32(XmlElementWriter writer, string name, int value)
        {
            // The invariant culture here matches the culture that GetInt32 parses with.
            writer.WriteElement(name, value.ToString(CultureInfo.InvariantCulture));
        }

        internal static void WriteInt64(XmlElementWriter writer, string name, long value)
        {
            writer.WriteElement(name, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
