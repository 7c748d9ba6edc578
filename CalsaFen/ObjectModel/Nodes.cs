using System;
using System.Xml;

namespace CalsaFen.ObjectModel
{
    /// <summary>
    /// An option row that is loaded from and saved to XML.
    /// </summary>
    internal interface INode
    {
        object Value { get; }

        INode Clone();

        /// <summary>
        /// Load the row from the given XML element.
        /// </summary>
        void WriteTo(XmlNode node);

        /// <summary>
        /// Save the row through the given writer.
        /// </summary>
        void ReadFrom(XmlElementWriter writer);

        bool Equals2(INode other);
    }

    /// <summary>
    /// An option row shown as the cells of a grid row.
    /// </summary>
    internal interface IArrayNode
    {
        object[] GetChildren();
    }

    /// <summary>
    /// The resource keys of the column titles of a grid of option rows.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class SerializableTypeAttribute : Attribute
    {
        internal SerializableTypeAttribute(string[] columnTitleKeys)
        {
            // The array is kept as given, not copied. The setter is private, so only this
            // constructor sets it.
            this.ColumnTitleKeys = columnTitleKeys;
        }

        internal string[] ColumnTitleKeys { get; private set; }
    }

    /// <summary>
    /// Writes option rows as XML elements, their values as child elements.
    /// </summary>
    internal sealed class XmlElementWriter
    {
        private readonly XmlWriter writer;

        internal XmlElementWriter(XmlWriter writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Each StartElement needs a matching EndElement, which closes the innermost open element.
        /// </summary>
        internal void StartElement(string name)
        {
            this.writer.WriteStartElement(name);
        }

        internal void EndElement()
        {
            this.writer.WriteEndElement();
        }

        internal void WriteElement(string name, string value)
        {
            // A null value is written as an empty element, so when read back, null and the empty
            // string cannot be told apart.
            this.writer.WriteElementString(name, value ?? "");
        }
    }
}
