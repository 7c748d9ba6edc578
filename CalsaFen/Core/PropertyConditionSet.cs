/*
 * Holds one condition on a named property of a code element, compared against a stored operand,
 * and round-trips it through six XML attributes. Load reads what Save writes, with defaults for
 * absent attributes. Description turns the set into the text the options grid displays. IsSameAs
 * compares two sets on the values that decide the condition, not on their display texts.
 */
using System;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// A condition on a property value of a code element, as an option row holds it.
    /// </summary>
    internal class PropertyConditionSet
    {
        private const string XMLAttributePropertyName = "PropertyName";
        private const string XMLAttributePropertyDisplayName = "PropertyDisplayName";
        private const string XMLAttributeValueKind = "ValueKind";
        private const string XMLAttributeConditionType = "ConditionType";
        private const string XMLAttributeValue = "Value";
        private const string XMLAttributeDisplayValue = "DisplayValue";

        private readonly AddinHost _services;

        internal PropertyConditionSet(HostExtension application, AddinHost services)
        {
            _services = services;
            // Condition and its Operand are created here and have private setters, so neither is
            // null for the life of the object.
            Condition = new PropertyCondition();
        }

        internal string PropertyName { get; set; }

        internal string PropertyDisplayName { get; set; }

        internal PropertyValueKind ValueKind { get; set; }

        internal ConditionType ConditionType { get; set; }

        internal PropertyCondition Condition { get; private set; }

        /// <summary>
        /// The condition as the options grid shows it; empty when there is none.
        /// </summary>
        internal string Description
        {
            get
            {
                string description = "";
                // An unset condition type or an empty property name yields an empty description.
                if (ConditionType != ConditionType.None && !string.IsNullOrEmpty(PropertyName))
                {
                    // The resource key is "TextCondition" followed by the enum member name,
                    // cleaned of its mnemonic and trailing punctuation; the operand's display
                    // value is wrapped in double quotes.
                    description = PropertyDisplayName + " " + ResourceTextHelper.Clean(_services.Strings.Format("TextCondition" + ConditionType)) + " \"" + Condition.Operand.DisplayValue + "\"";
                }
                return description;
            }
        }

        internal void Load(XmlNode node)
        {
            PropertyName = XmlAttributeHelper.GetString(node, XMLAttributePropertyName, "");
            // PropertyName is read first because it is the fallback for a missing display name;
            // likewise, Value below is the fallback for DisplayValue.
            PropertyDisplayName = XmlAttributeHelper.GetString(node, XMLAttributePropertyDisplayName, PropertyName);
            // Stored integers are cast back to the enums without a range check; missing attributes
            // give Text and None.
            ValueKind = (PropertyValueKind)XmlAttributeHelper.GetInt32(node, XMLAttributeValueKind, (int)PropertyValueKind.Text);
            ConditionType = (ConditionType)XmlAttributeHelper.GetInt32(node, XMLAttributeConditionType, (int)ConditionType.None);
            Condition.Operand.Value = XmlAttributeHelper.GetString(node, XMLAttributeValue, "");
            Condition.Operand.DisplayValue = XmlAttributeHelper.GetString(node, XMLAttributeDisplayValue, Condition.Operand.Value);
        }

        internal void Save(XmlElementWriter writer, string elementName)
        {
            writer.StartElement(elementName);
            XmlAttributeHelper.WriteString(writer, XMLAttributePropertyName, PropertyName);
            XmlAttributeHelper.WriteString(writer, XMLAttributePropertyDisplayName, PropertyDisplayName);
            XmlAttributeHelper.WriteInt32(writer, XMLAttributeValueKind, (int)ValueKind);
            XmlAttributeHelper.WriteInt32(writer, XMLAttributeConditionType, (int)ConditionType);
            // Both the stored value and its display text are written, so Load can restore each
            // without deriving one from the other.
            XmlAttributeHelper.WriteString(writer, XMLAttributeValue, Condition.Operand.Value);
            XmlAttributeHelper.WriteString(writer, XMLAttributeDisplayValue, Condition.Operand.DisplayValue);
            writer.EndElement();
        }

        internal bool IsSameAs(PropertyConditionSet other)
        {
            // Display name and display value are left out, so two sets differing only in display
            // texts count as the same. Null strings compare equal to empty ones, and a null other
            // returns false.
            return other != null
                && string.Equals(other.PropertyName ?? "", PropertyName ?? "", StringComparison.Ordinal)
                && other.ValueKind == ValueKind
                && other.ConditionType == ConditionType
                && string.Equals(other.Condition.Operand.Value ?? "", Condition.Operand.Value ?? "", StringComparison.Ordinal);
        }

        /// <summary>
        /// The compared value of a condition.
        /// </summary>
        internal class PropertyCondition
        {
            internal PropertyCondition()
            {
                Operand = new ConditionOperand();
            }

            internal ConditionOperand Operand { get; private set; }
        }

        internal class ConditionOperand
        {
            internal string Value { get; set; }

            internal string DisplayValue { get; set; }
        }
    }
}
