/*
 * Describes one property for the object model, built either from a bare name and type or from a
 * component PropertyDescriptor. Only the descriptor constructor keeps the descriptor, so without
 * one Description returns an empty string and IsBrowsable returns false. Description finds an
 * attribute by its simple type name and reads its text through reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace CalsaFen.Adapters
{
    internal class PropertyEntry : CalsaFen.ObjectModel.IPropertyEntry
    {
        private readonly string name;
        private readonly string displayName;
        private readonly CalsaFen.ObjectModel.ElementBase valueType;
        /// <summary>
        /// Left null by the name-and-type constructor; FindAttribute, Description and IsBrowsable
        /// check it before use.
        /// </summary>
        private PropertyDescriptor descriptor;

        public PropertyEntry(string propertyName, CalsaFen.ObjectModel.ElementBase propertyType)
        {
            name = propertyName;
            this.displayName = propertyName;
            this.valueType = propertyType;
        }

        public override string ToString() => name;

        public string Name => name;
        public string DisplayName => this.displayName;

        public CalsaFen.ObjectModel.ElementBase ValueType => this.valueType;

        public PropertyEntry(PackageHost host, PropertyDescriptor propertyDescriptor)
        {
            name = propertyDescriptor.Name;
            this.displayName = propertyDescriptor.DisplayName;
            // The property's CLR type is wrapped together with the host so it fits the object
            // model's ElementBase.
            this.valueType = new ComponentTypeInfo(host, propertyDescriptor.PropertyType);
            this.descriptor = propertyDescriptor;
        }

        private Attribute FindAttribute(string attributeTypeName)
        {
            Attribute result = null;

            AttributeCollection attributes = null;

            if (this.descriptor != null)
            {
                attributes = this.descriptor.Attributes;
                foreach (Attribute attribute in attributes)
                {
                    // Only the simple type name is compared, so an attribute of that name from any
                    // namespace matches, and the first one found is returned.
                    if (attribute.GetType().Name == attributeTypeName)
                    {
                        result = attribute;
                        break;
                    }
                }
            }
            return result;
        }

        public string Description
        {
            get
            {
                string result = "";
                Attribute attribute = null;
                PropertyInfo descriptionProperty = null;
                if (this.descriptor != null)
                {
                    // Any exception from the lookup, the reflective read or the string cast is
                    // swallowed, leaving the empty string as the result.
                    try
                    {
                        attribute = this.FindAttribute("SRDescriptionAttribute");
                        if (attribute != null)
                        {
                            // The attribute type is known only by name, so its public Description
                            // property is found by reflection.
                            descriptionProperty = attribute.GetType().GetProperty("Description", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                            if (descriptionProperty != null)
                            {
                                result = (string)descriptionProperty.GetValue(attribute, null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return result;
            }
        }

        public bool IsBrowsable
        {
            get
            {
                bool result = false;
                if (this.descriptor != null)
                {
                    result = this.descriptor.IsBrowsable;
                }
                return result;
            }
        }
    }
}
