/*
 * Wraps a runtime Type so the host can treat it as a code-model element: it classifies the type's
 * kind, answers member and filter queries by reflection, and builds property lists for a designer.
 * A property list is built in stages. TypeDescriptor supplies the properties, and the type's
 * DesignerAttribute designers add or rewrite entries through their filters. Each entry then passes
 * the visibility and exclusion rules before it is expanded into PropertyEntry objects. Toolbox
 * visibility, which limits the Windows Forms component list, is decided from attributes and from a
 * bitmap taken from the ToolboxBitmap attribute or from manifest resources. Every query reflects
 * on _type, and the PackageHost held in _dteAdapter is passed to every wrapper created for a
 * related type.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using EnumValueInfo = CalsaFen.HostExtensibility.Abstractions.ConstantItem;
using CodeElementKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using CalsaFen.ObjectModel;
using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
using UITypeEditor = System.Drawing.Design.UITypeEditor;

#endregion

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Type information of a runtime component type
    /// </summary>
    class ComponentTypeInfo : ElementBase
    {
        /// <summary>
        /// Host adapter used for name resolution, value formatting, assembly lookup and
        /// property-type checks; it is handed on to each ComponentTypeInfo created for base, member
        /// or sub-property types.
        /// </summary>
        private readonly PackageHost _dteAdapter;
        /// <summary>
        /// Computed once in the constructor from _type and never recomputed; IsDesignableControl
        /// depends on it being oemtObject for classes that are not delegates.
        /// </summary>
        private ImageKind _objectMemberType;
        private TypeCode _typeCode;
        private readonly Type _type;
        private string _name = null;
        private string _shortName = null;
        private string _namespace = null;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ComponentTypeInfo class.
        /// </summary>
        public ComponentTypeInfo(PackageHost dteAdapter, Type type)
        {
            _dteAdapter = dteAdapter;
            _type = type;
            // FullName, Namespace and Name are cached here. ToString, ResolvedName and IsColorType
            // read these cached copies rather than the Type.
            _name = type.FullName;
            _namespace = type.Namespace;
            _shortName = type.Name;
            // Must run after _type is assigned, because GetTypeMemberObjectType reads _type.
            _objectMemberType = GetTypeMemberObjectType();
            _typeCode = Type.GetTypeCode(type);
        }

        /// <summary>
        /// Convert to string: returns the full name
        /// </summary>
        public override string ToString()
        {
            // Returns the full name captured at construction, which is what ResolvedName passes to
            // the host.
            return _name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name resolved by the host
        /// </summary>
        public string ResolvedName
        {
            get
            {
                // Asked of the host on every read and not cached, so the result follows whatever
                // the host's name resolution returns at that moment.
                string resolvedName = null;
                resolvedName = _dteAdapter.GetResolvedTypeName(_name);
                return resolvedName;
            }
        }

        /// <summary>
        /// Gets the short name
        /// </summary>
        public string SimpleName
        {
            get { return _shortName; }
        }

        /// <summary>
        /// Gets the namespace
        /// </summary>
        public string Namespace
        {
            get { return _namespace; }
        }

        /// <summary>
        /// Gets the kind of type
        /// </summary>
        public ImageKind Kind
        {
            get { return _objectMemberType; }
        }

        /// <summary>
        /// Gets the type code
        /// </summary>
        public TypeCode TypeCode
        {
            get { return _typeCode; }
        }

        /// <summary>
        /// Gets the type
        /// </summary>
        internal Type RuntimeType
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the type GUID
        /// </summary>
        public string TypeGuid
        {
            get { return _type.GUID.ToString(); }
        }

        /// <summary>
        /// Indicates if a type is a color.
        /// </summary>
        public bool IsColorType
        {
            get
            {
                bool isColor = false;
                // Compares only the simple name, case-sensitively. Any type whose Name is exactly
                // "Color", in any namespace, is reported as a color type, for example
                // System.Drawing.Color.
                if (_shortName == "Color")
                {
                    isColor = true;
                }
                return isColor;
            }
        }

        /// <summary>
        /// Indicates if the type is hidden
        /// </summary>
        public bool IsHidden
        {
            // Constant false: no type wrapped by this class is ever reported as hidden.
            get { return false; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Gets the object member type
        /// </summary>
        private ImageKind GetTypeMemberObjectType()
        {
            // Stays oemtUnknown only when no branch below matches. The order of tests matters:
            // enums are tested before IsPrimitive, and delegates before IsClass, because delegate
            // types are also classes.
            ImageKind objectMemberType = ImageKind.oemtUnknown;
            if (_type.IsEnum)
            {
                objectMemberType = ImageKind.oemtEnum;
            }
            else if (_type.IsPrimitive)
            {
                // IsPrimitive covers types such as int, bool, double and char, but not DateTime,
                // string or decimal, which the next branches add to the same kind.
                objectMemberType = ImageKind.oemtPrimitive;
            }
            else if (_type == typeof(DateTime))
            {
                objectMemberType = ImageKind.oemtPrimitive;
            }
            else if (_type == typeof(string))
            {
                objectMemberType = ImageKind.oemtPrimitive;
            }
            else if (_type == typeof(decimal))
            {
                // decimal is a valut type
                objectMemberType = ImageKind.oemtPrimitive;
            }
            else
            {
                // Walks the BaseType chain comparing full names, so System.Action, which derives
                // from MulticastDelegate and then Delegate, becomes oemtDelegate instead of
                // oemtObject.
                if (InheritsFrom(_type, typeof(System.Delegate).FullName))
                {
                    objectMemberType = ImageKind.oemtDelegate;
                }
                else if (_type.IsClass)
                {
                    objectMemberType = ImageKind.oemtObject;
                }
                else if (_type.IsInterface)
                {
                    objectMemberType = ImageKind.oemtInterface;
                }
                else if (_type.IsValueType)
                {
                    // Reached for structs that are not enums or primitives, for example
                    // System.Drawing.Point.
                    objectMemberType = ImageKind.oemtValueType;
                }
            }
            return objectMemberType;
        }

        /// <summary>
        /// Adds a property to the list if its name is not already there
        /// </summary>
        private static void AddProperty(SortedList<string, IPropertyEntry> properties, IPropertyEntry property)
        {
            // Entries are keyed by DisplayName and the first one added wins; a later property or
            // sub-property with the same display name is dropped silently rather than throwing.
            if (!properties.ContainsKey(property.DisplayName))
            {
                properties.Add(property.DisplayName, property);
            }
        }

        #endregion

        /// <summary>
        /// Indicates if a type is a design time UI components
        /// </summary>
        public bool IsDesignableControl(DesignContext project)
        {
            // True only for a non-delegate class that passes IsDesignableComponent and has
            // System.Windows.Forms.Control in its base chain. The check is made by full name
            // through InheritsFrom, so interfaces alone never qualify.
            bool isDesignTimeUIComponent = false;

            if (_objectMemberType == ImageKind.oemtObject)
            {
                if (IsDesignableComponent(project))
                {
                    if (InheritsFrom(_type, typeof(Control).FullName))
                    {
                        isDesignTimeUIComponent = true;
                    }
                }
            }

            return isDesignTimeUIComponent;
        }

        /// <summary>
        /// Indicates if a type is a design time component
        /// </summary>
        public bool IsDesignableComponent(DesignContext project)
        {
            bool isDesignTimeComponent = false;

            // The interface is looked up by its full name with ignoreCase true, so the test does
            // not depend on the IComponent Type object being the same one.
            string componentDescription = typeof(IComponent).FullName;

            // Type implements IComponent
            if (_type.GetInterface(componentDescription, true) != null)
            {
                // Type is not abstract
                if (!_type.IsAbstract)
                {
                    bool includeTypeInList = true;

                    // Only the Windows Forms context adds the toolbox check; other contexts accept
                    // every non-abstract IComponent apart from the two tab types excluded below.
                    if (project == DesignContext.mtWinForms)
                    {
                        // Avoid a list with too many type, so test if the type is useful in a Windows Forms designer
                        if (!IsToolboxVisible())
                        {
                            includeTypeInList = false;
                        }
                    }

                    // EventsTab and PropertiesTab implement IComponent but are rejected here by
                    // full-name comparison; both empty branches leave isDesignTimeComponent false.
                    if (includeTypeInList)
                    {
                        // Exclude specific types
                        if (_type.FullName == typeof (EventsTab).FullName)
                        {
                            // Exclude System.Windows.Forms.Design.EventsTab
                        }
                        else if (_type.FullName == typeof (System.Windows.Forms.PropertyGridInternal.PropertiesTab).FullName)
                        {
                            // Exclude System.Windows.Forms.PropertyGridInternal.PropertiesTab
                        }
                        else
                        {
                            isDesignTimeComponent = true;
                        }
                    }
                }
            }
            return isDesignTimeComponent;
        }

        /// <summary>
        /// Gets the base type definition
        /// </summary>
        public ElementBase BaseTypeInfo
        {
            get
            {
                ElementBase typeDefinition = null;

                // BaseType is null for System.Object and for interfaces, so the property returns
                // null for them; otherwise a new wrapper is created on every read.
                Type baseType = _type.BaseType;
                if (baseType != null)
                {
                    typeDefinition = new ComponentTypeInfo(_dteAdapter, baseType);
                }

                return typeDefinition;
            }
        }

        /// <summary>
        /// Gets a property or method type definition
        /// </summary>
        public ElementBase ResolveMemberType(string memberName, string memberDefaultValue)
        {
            ElementBase typeDefinition = null;

            // memberDefaultValue is used only to disambiguate same-named members through a member
            // chain (see GetPropertyTypeFromMembersCollection); null is returned when no member
            // resolves.
            Type type = GetPropertyOrMethodType(_type, memberName, memberDefaultValue);
            if (type != null)
            {
                typeDefinition = new ComponentTypeInfo(_dteAdapter, type);
            }

            return typeDefinition;
        }

        /// <summary>
        /// Gets the type default property definition
        /// </summary>
        public IDefaultMember DefaultMember
        {
            get
            {
                NamedValue typeDefinitionProperty = null;

                // Only a default member that is a property produces a result; a type without
                // default members, or whose first default member is a field or method, yields
                // null.
                PropertyInfo defaultProperty = GetTypeDefaultProperty();

                if (defaultProperty != null)
                {
                    // Counts the indexer parameters, so a default indexer this[int] gives 1 and a
                    // plain default property gives 0.
                    int parametersCount = defaultProperty.GetIndexParameters().GetLength(0);
                    ElementBase propertyType = new ComponentTypeInfo(_dteAdapter, defaultProperty.PropertyType);
                    SymbolRef propertyTypeReference = new SymbolRef(propertyType);

                    typeDefinitionProperty = new NamedValue(defaultProperty.Name, propertyTypeReference, parametersCount);
                }

                return typeDefinitionProperty;
            }
        }

        /// <summary>
        /// Gets the type default property
        /// </summary>
        private PropertyInfo GetTypeDefaultProperty()
        {
            PropertyInfo property = null;

            MemberInfo[] defaultMembers = _type.GetDefaultMembers();
            if (defaultMembers.Length > 0)
            {
                MemberInfo member = defaultMembers[0];

                property = member as PropertyInfo;
            }
            return property;
        }

        /// <summary>
        /// Indicates if the type matches a filter
        /// </summary>
        public bool HasMember(string memberName, CodeElementKind memberTypeFilter)
        {
            bool matchFilter = false;

            // For performance, don't create properties to get the member type
            switch (memberTypeFilter)
            {
                // A method counts when GetMethod finds exactly one public match or throws
                // AmbiguousMatchException, which happens when several overloads share the name.
                case CodeElementKind.mtLookForMethods:
                    {
                        try
                        {
                            if (_type.GetMethod(memberName) != null) matchFilter = true;
                        }
                        catch (AmbiguousMatchException)
                        {
                            matchFilter = true;
                        }
                        break;
                    }
                // Properties and events are checked through the public lookups only; any other
                // filter value leaves the result false.
                case CodeElementKind.mtLookForProperties:
                    {
                        if (_type.GetProperty(memberName) != null) matchFilter = true;
                        break;
                    }
                case CodeElementKind.mtLookForEvents:
                    {
                        if (_type.GetEvent(memberName) != null) matchFilter = true;
                        break;
                    }
            }

            return matchFilter;
        }

        /// <summary>
        /// Gets a property type
        /// </summary>
        private static Type GetPropertyOrMethodType(Type type, string memberName, string memberDefaultValue)
        {
            Type propertyType = null;

            // A null or empty member name returns null at once; this is also what ends the
            // recursion through GetPropertyTypeFromMembersCollection when the member chain runs
            // out.
            if (!string.IsNullOrEmpty(memberName))
            {
                try
                {
                    MethodInfo methodInfo;
                    PropertyInfo propertyInfo;

                    // Get method ?
                    methodInfo = type.GetMethod(memberName);
                    if (methodInfo != null)
                    {
                        propertyType = methodInfo.ReturnType;
                    }

                    // Get property ?
                    if (propertyType == null)
                    {
                        propertyInfo = type.GetProperty(memberName);
                        if (propertyInfo != null)
                        {
                            propertyType = propertyInfo.PropertyType;
                        }
                    }

                    // Interface ?
                    if (propertyType == null)
                    {
                        // Public lookups on an interface do not see members declared on the
                        // interfaces it extends, so each of those is searched recursively and the
                        // first hit is used.
                        if (type.IsInterface)
                        {
                            foreach (Type interfaceType in type.GetInterfaces())
                            {
                                propertyType = GetPropertyOrMethodType(interfaceType, memberName, memberDefaultValue);
                                if (propertyType != null) break;
                            }
                        }
                    }
                }
                catch (AmbiguousMatchException)
                {
                }

                if (propertyType == null)
                {
                    // Search for member.
                    MemberInfo[] members = type.GetMembers(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public |
                                                            BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.InvokeMethod |
                                                            BindingFlags.GetProperty | BindingFlags.SetProperty);

                    propertyType = GetPropertyTypeFromMembersCollection(members, memberName, memberDefaultValue);
                }
            }
            return propertyType;
        }

        /// <summary>
        /// Gets the property type from a collection of members (methods and properties)
        /// </summary>
        private static Type GetPropertyTypeFromMembersCollection(MemberInfo[] members, string memberName, string memberDefaultValue)
        {
            Type propertyType = null;
            Type foundType = null;
            PropertyInfo foundProperty = null;
            MethodInfo foundMethod = null;

            // memberDefaultValue describes a path of members. StringHelper splits it at "." into a
            // leading member name and a remainder; the leading name must exist on the candidate's
            // type for that candidate to be accepted.
            memberDefaultValue = KnownMarkers.AddLastSeparatorCharacter(memberDefaultValue);

            var defaultValueOfMember = StringHelper.GetTextBefore(memberDefaultValue, ".", SplitMode.NotCollect, TrimMode.First);

            var defaultValueOfSubmemberOfMember = StringHelper.GetTextAfter(memberDefaultValue, ".", SplitMode.Collect, TrimMode.First);


            // Members are scanned in array order and the first accepted match ends the loop.
            // Members of other kinds that share the name, such as fields or events, add no type of
            // their own.
            foreach (MemberInfo member in members)
            {
                if (member.Name == memberName)
                {
                    foundMethod = member as MethodInfo;
                    if (foundMethod != null)
                    {
                        foundType = foundMethod.ReturnType;
                    }
                    else
                    {
                        foundProperty = member as PropertyInfo;
                        if (foundProperty != null)
                        {
                            foundType = foundProperty.PropertyType;
                        }
                    }

                    if (foundType != null)
                    {
                        // With no leading name to check, the first method or property of that name
                        // is accepted immediately.
                        if (string.IsNullOrEmpty(defaultValueOfMember))
                        {
                            propertyType = foundType;
                            break;
                        }

                        // Test if there is a property or a member (ex: a method) of this type
                        Type propertySubMemberType = GetPropertyOrMethodType(foundType, defaultValueOfMember, defaultValueOfSubmemberOfMember);
                        if (propertySubMemberType != null)
                        {
                            // The type of the first-level member is returned, not the type at the
                            // end of the path; the path only confirms that the chosen overload or
                            // member leads somewhere.
                            propertyType = foundType;
                            break;
                        }
                    }
                }
            }
            return propertyType;
        }

        /// <summary>
        /// Indicates if the type is public
        /// </summary>
        public bool IsPublic
        {
            get
            {
                bool isPublic = false;

                // Type.IsPublic is false for nested types, even nested public ones, so those
                // report false here.
                if (_type.IsPublic)
                {
                    isPublic = true;
                }

                return isPublic;
            }
        }

        /// <summary>
        /// Gets the enumeration values
        /// </summary>
        public List<EnumValueInfo> GetEnumValues(EnumNameStyle visibilityLevel)
        {
            List<EnumValueInfo> enumerations = new List<EnumValueInfo>();
            EnumValueInfo typeEnumeration = null;
            string enumerationName = null;

            // Is it an enum ?
            if (_type.IsEnum)
            {
                string shortName = _type.Name;

                // One entry is produced per value that Enum.GetValues returns, so aliases sharing
                // a value each yield an entry named by Enum.GetName for that value. A non-enum
                // type returns an empty list.
                foreach (object value in Enum.GetValues(_type))
                {
                    enumerationName = Enum.GetName(_type, value);
                    if (visibilityLevel == EnumNameStyle.vlShortNames)
                    {
                        // Short names strip the enum's own name as a prefix, case-insensitively.
                        // In an enum named Align, a member "AlignLeft" becomes "Left", while
                        // "Center" is left unchanged.
                        if (enumerationName.StartsWith(shortName, System.StringComparison.OrdinalIgnoreCase))
                        {
                            enumerationName = enumerationName.Substring(shortName.Length);
                        }
                    }
                    // The display value comes from the host's formatting of the boxed enum value,
                    // not from the raw integer.
                    object defaultValue = _dteAdapter.GetFormattedValue(value);
                    typeEnumeration = new EnumValueInfo(enumerationName, defaultValue);

                    enumerations.Add(typeEnumeration);
                }
            }

            return enumerations;
        }

        /// <summary>
        /// Gets the "isFlag" information
        /// </summary>
        public bool IsFlagsEnum
        {
            get
            {
                bool isFlags = false;

                // Reads FlagsAttribute with inheritance through GetAttribute, so it is true only
                // when [Flags] is applied; for non-enum types it is normally false.
                if (GetAttribute<FlagsAttribute>(_type) != null)
                {
                    isFlags = true;
                }
                return isFlags;
            }
        }

        /// <summary>
        /// Gets the type properties
        /// </summary>
        public SortedList<string, IPropertyEntry> GetBrowsableProperties(
            BrowseFilter modelType,
            NameFilter propertyCollection,
            TabIndexFilter propertyTabOrder,
            ExpandMode defaultValue)
        {
            PropertyDescriptorCollection properties = null;
            SortedList<string, IPropertyEntry> newProperties = new SortedList<string, IPropertyEntry>();

            // These are the properties TypeDescriptor exposes for the type itself, not for an
            // instance, so instance-level extenders are not included.
            properties = TypeDescriptor.GetProperties(_type);
            if (properties != null)
            {
                // Sort properties, by using a sorted list of properties
                SortedList<string, PropertyDescriptor> sortedProperties = new SortedList<string, PropertyDescriptor>();
                foreach (PropertyDescriptor property in properties)
                {
                    // Keyed by Name, so later designer filters can replace an entry by name and
                    // the result is iterated alphabetically.
                    sortedProperties.Add(property.Name, property);
                }

                // Add "faked" properties
                ProcessFakedProperty(_type, sortedProperties);

                // Browse the properties
                foreach (PropertyDescriptor property in sortedProperties.Values)
                {
                    // The filtering order is visibility, then the web-site rule (which keeps only
                    // writable properties or read-only ones on the exception lists), then the name
                    // filters, and finally expansion into entries.
                    if (IsVisibleProperty(property))
                    {
                        bool addProperty = true;

                        if (modelType == BrowseFilter.mtWebSite)
                        {
                            if (!ShowTypeProperty(property))
                            {
                                addProperty = false;
                            }
                        }
                        
                        // Add the property to the list
                        if (addProperty)
                        {
                            if (FilterPropertyOrEvent(property.Name, propertyCollection, propertyTabOrder))
                            {
                                // The ExpandMode argument (named defaultValue here) decides
                                // whether composite values such as Size or Font are split into
                                // sub-entries.
                                ExtractTypeDefinition(newProperties, property, defaultValue);
                            }
                        }
                    }
                }
            }

            return newProperties;
        }

        /// <summary>
        /// Indicates if a property or an event matches the filter
        /// </summary>
        private static bool FilterPropertyOrEvent(string propertyName, NameFilter propertyCollection, TabIndexFilter propertyTabOrder)
        {
            bool filterMatched = true;

            // Every other name passes. "Name" and "ID" are dropped only under
            // pcStandardPropertiesOnly, and "TabIndex" only under pTaborderOnly.
            switch (propertyName)
            {
                case "Name":
                case "ID":
                    if (propertyCollection == NameFilter.pcStandardPropertiesOnly)
                    {
                        filterMatched = false;
                    }
                    break;
                case "TabIndex":
                    if (propertyTabOrder == TabIndexFilter.pTaborderOnly)
                    {
                        filterMatched = false;
                    }
                    break;
            }
            return filterMatched;
        }

        /// <summary>
        /// Indicates if a type is, or derives from, the type with the given full name
        /// </summary>
        public static bool InheritsFrom(Type type, string superType)
        {
            // Compares full-name strings up the BaseType chain. Example: Button gives ButtonBase,
            // then Control, which matches "System.Windows.Forms.Control". A null type, or reaching
            // null above Object, gives false. Implemented interfaces are never consulted.
            bool isDelegate = false;

            if (type != null)
            {
                if (type.FullName == superType)
                {
                    isDelegate = true;
                }
                else
                {
                    isDelegate = InheritsFrom(type.BaseType, superType);
                }
            }

            return isDelegate;
        }

        /// <summary>
        /// Creates an instance
        /// </summary>
        private static object CreateInstance(Type type)
        {
            object typeInstance = null;
            try
            {
                // The true argument allows a non-public parameterless constructor. Any non-fatal
                // failure, such as a missing constructor or a throwing constructor, yields null,
                // and callers skip that designer or component.
                typeInstance = Activator.CreateInstance(type, true);
            }
            catch (Exception exception)
            {
                if (FileUtilities.IsFatalException(exception))
                {
                    throw;
                }
            }
            return typeInstance;
        }

        /// <summary>
        /// Indicates if a property must be shown
        /// </summary>
        private static bool ShowTypeProperty(PropertyDescriptor property)
        {
            bool showProperty = false;

            // Writable properties are always shown. A read-only one is shown only if it matches at
            // least one exception below; the checks are a plain OR, so their order does not change
            // the result.
            if (!property.IsReadOnly)
            {
                showProperty = true;
            }
            else if (PropertyTypeHasItsOwnUITypeEditor(property))
            {
                showProperty = true;
            }
            else if (IsExcludedProperty(property))
            {
                showProperty = true;
            }
            else if (property.SerializationVisibility == DesignerSerializationVisibility.Content)
            {
                // Properties with "Content" have to be shown, for example "Windows.Forms.DataGridView.Columns"
                showProperty = true;
            }
            else if (IsLanguageProperty(property))
            {
                showProperty = true;
            }
            else if (IsExcludedPropertyFromWinFormsDesigner(property))
            {
                showProperty = true;
            }
            return showProperty;
        }

        /// <summary>
        /// Gets the property PropertyTypeEditor. 
        /// </summary>
        /// <returns>True if the propertyType has a specific PropertyType editor, 
        /// for example the Collection or the String[]</returns>
        private static bool PropertyTypeHasItsOwnUITypeEditor(PropertyDescriptor propertyDescriptor)
        {
            bool hasItsOwnUITypeEditor = false;

            Type propertyType = propertyDescriptor.PropertyType;
            if (propertyType != null)
            {
                // Get the property type
                object uiTypeEditor = null;
                try
                {
                    // Editor creation can throw from inside a third-party editor constructor; any
                    // exception counts as no editor.
                    uiTypeEditor = TypeDescriptor.GetEditor(propertyType, typeof(UITypeEditor));
                } // May throw The invoked method has thrown an exception.
                catch (Exception)
                {
                }

                if (uiTypeEditor != null)
                {
                    // Test if the editor is a "dialog" or Drop-down Modal
                    UITypeEditor uiEditor = uiTypeEditor as UITypeEditor;
                    if (uiEditor != null)
                    {
                        try
                        {
                            // Only Modal and DropDown editors count; an editor whose style is None
                            // does not make a read-only property visible.
                            switch (uiEditor.GetEditStyle())
                            {
                                case System.Drawing.Design.UITypeEditorEditStyle.Modal:
                                case System.Drawing.Design.UITypeEditorEditStyle.DropDown:
                                    hasItsOwnUITypeEditor = true;
                                    break;
                            }
                        } // May throw The invoked method has thrown an exception.
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return hasItsOwnUITypeEditor;
        }

        /// <summary>
        /// Indicates if a property is excluded for the type
        /// </summary>
        /// <param name="propertyDescriptor">The property descriptor</param>
        private static bool IsExcludedProperty(PropertyDescriptor propertyDescriptor)
        {
            bool isExcludedProperty = false;

            string typeName = propertyDescriptor.ComponentType.FullName;
            string propertyName = propertyDescriptor.Name;

            // Lists read-only properties that stay visible in web-site mode. For example,
            // EventLog.Source or PerformanceCounter.CounterName return true and are kept by
            // ShowTypeProperty.
            switch (typeName)
            {
                case "System.Diagnostics.PerformanceCounter":
                    switch (propertyName)
                    {
                        case "CategoryName":
                        case "CounterName":
                        case "InstanceName":
                            isExcludedProperty = true;
                            break;
                    }
                    break;
                case "System.Diagnostics.EventLog":
                    switch (propertyName)
                    {
                        case "Log":
                        case "MachineName":
                        case "Source":
                            isExcludedProperty = true;
                            break;
                    }
                    break;
            }

            return isExcludedProperty;
        }

        #region Exclusions - Exclude property exceptions

        /// <summary>
        /// Indicates if a property must be excluded from the properties list
        /// </summary>
        private static bool IsExcludedPropertyWhenToolboxItemAttributeExists(PropertyDescriptor propertyDescriptor)
        {
            bool isExcludedProperty = false;

            string typeName = propertyDescriptor.ComponentType.FullName;
            string propertyName = propertyDescriptor.Name;

            // Despite the name, a true result makes IsVisibleProperty keep these non-browsable
            // properties, for example PerformanceCounter.CounterHelp or
            // EventLog.EnableRaisingEvents.
            switch (typeName)
            {
                case "System.Diagnostics.PerformanceCounter":
                    switch (propertyName)
                    {
                        case "ReadOnly":
                        case "MachineName":
                        case "CounterHelp":
                        case "CounterType":
                            isExcludedProperty = true;
                            break;
                    }
                    break;
                case "System.Diagnostics.EventLog":
                    switch (propertyName)
                    {
                        case "EnableRaisingEvents":
                            isExcludedProperty = true;
                            break;
                    }
                    break;
            }

            return isExcludedProperty;
        }

        /// <summary>
        /// Indicates if a property must be excluded from the properties list, 
        /// when it is a Windows Forms designer
        /// </summary>
        /// <param name="propertyDescriptor">Property descriptor</param>
        private static bool IsExcludedPropertyFromWinFormsDesigner(PropertyDescriptor propertyDescriptor)
        {
            bool isExcludedProperty = false;

            // Only "Locked" matches. This keeps read-only Locked descriptors, such as the one
            // Add_AutoScaleMode_PropertyForWindowsFormsDesigner adds, visible under
            // ShowTypeProperty.
            switch (propertyDescriptor.Name)
            {
                case "Locked":
                    isExcludedProperty = true;
                    break;
            }
            return isExcludedProperty;
        }

        /// <summary>
        /// Indicates if a property is one of the language properties
        /// </summary>
        /// <param name="propertyDescriptor">Property descriptor</param>
        private static bool IsLanguageProperty(PropertyDescriptor propertyDescriptor)
        {
            bool isLanguageProperty = false;

            // Matches the two entries that AddLanguageProperties adds for document designers, so
            // they survive ShowTypeProperty.
            switch (propertyDescriptor.Name)
            {
                case "Language":
                case "Localizable":
                    isLanguageProperty = true;
                    break;
            }
            return isLanguageProperty;
        }

        /// <summary>
        /// Indicates if a property is visible: browsable, the "Name" property or an excluded property
        /// </summary>
        /// <param name="propertyDescriptor">Property descriptor</param>
        private static bool IsVisibleProperty(PropertyDescriptor propertyDescriptor)
        {
            bool isVisibleProperty = false;

            // A non-browsable property survives only when it is named "Name" or appears on the
            // listed exceptions.
            if (propertyDescriptor.IsBrowsable)
            {
                isVisibleProperty = true;
            }
            else if (propertyDescriptor.Name == "Name")
            {
                isVisibleProperty = true;
            }
            else if (IsExcludedPropertyWhenToolboxItemAttributeExists(propertyDescriptor))
            {
                isVisibleProperty = true;
            }
            return isVisibleProperty;
        }

        #endregion

        #region IsToolboxVisible

        /// <summary>
        /// Gets the type toolbox bitmap
        /// </summary>
        private Bitmap GetTypeBitmap()
        {
            Bitmap bitmap = null;

            // The ToolboxBitmap attribute takes precedence; embedded resources are tried only when
            // it yields no image.
            bitmap = GetAttributeBitmap();

            if (bitmap == null)
            {
                bitmap = LoadBitmapResource();
            }

            return bitmap;
        }

        /// <summary>
        /// Gets the bitmap of the ToolboxBitmap attribute
        /// </summary>
        internal Bitmap GetAttributeBitmap()
        {
            ToolboxBitmapAttribute toolboxBitmapAttribute = null;
            Bitmap bitmap = null;

            toolboxBitmapAttribute = GetAttribute<ToolboxBitmapAttribute>(_type);
            if (toolboxBitmapAttribute != null)
            {
                // The attribute's image is copied into a new Bitmap, so callers always receive a
                // Bitmap even when the attribute supplies another Image subclass.
                Image toolBoxImage = toolboxBitmapAttribute.GetImage(_type);
                if (toolBoxImage != null)
                {
                    bitmap = new Bitmap(toolBoxImage);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Gets the "file name_suffix.bitmap" file in the same namespace
        /// </summary>
        internal Bitmap LoadBitmapResource()
        {
            Bitmap bitmap = null;
            Assembly componentAssembly = null;
            string assemblySuffix = null;
            Assembly assemblyWithSuffix = null;
            string assemblyResourceName = null;
            string resourcePath = null;

            componentAssembly = _type.Assembly;
            assemblyResourceName = _type.FullName;

            // The marker attributes are checked by name, and the same-assembly variant is checked
            // first. Either way a failed suffixed lookup falls through to the plain resource at
            // the end.
            if (AssemblyAdapter.HasAttribute(componentAssembly, "System.Drawing.BitmapSuffixInSameAssemblyAttribute"))
            {
                assemblySuffix = GetBitmapSuffix();
                if (!string.IsNullOrEmpty(assemblySuffix))
                {
                    // In the same-assembly variant, the suffix changes the resource name that is
                    // looked up in the component's own assembly.
                    resourcePath = GetResourcePath(assemblyResourceName, assemblySuffix);
                    bitmap = GetResourceBitmap(componentAssembly, resourcePath);
                }
            }
            else if (AssemblyAdapter.HasAttribute(componentAssembly, "System.Drawing.BitmapSuffixInSatelliteAssemblyAttribute"))
            {
                assemblySuffix = GetBitmapSuffix();
                if (!string.IsNullOrEmpty(assemblySuffix))
                {
                    // Gets the satelite assembly
                    assemblyWithSuffix = Get_AssemblySatellite(componentAssembly, assemblySuffix);

                    // Gets the bitmap
                    if (assemblyWithSuffix != null)
                    {
                        bitmap = GetResourceBitmap(assemblyWithSuffix, assemblyResourceName);
                    }
                }
            }

            if (bitmap == null)
            {
                // Final fallback: a resource named after the type's full name in its own assembly,
                // for example "Ns.MyControl.bmp" or "Ns.MyControl.ico".
                bitmap = GetResourceBitmap(_type.Assembly, assemblyResourceName);
            }

            return bitmap;
        }

        /// <summary>
        /// Gets Assembly of the Satellite
        /// </summary>
        private static Assembly Get_AssemblySatellite(Assembly assembly, string assemblySuffix)
        {
            Assembly satelliteAssembly = null;

            // Copy assembly name and change it
            AssemblyName assemblyName = assembly.GetName();
            // The suffix is appended to the simple name, so assembly "MyLib" with suffix "X" is
            // loaded as "MyLibX". The processor architecture is cleared so it does not restrict
            // the load.
            assemblyName.Name = assemblyName.Name + assemblySuffix;
            assemblyName.ProcessorArchitecture = ProcessorArchitecture.None;

            try
            {
                // Any load failure is swallowed and returns null, which the caller treats as "no
                // satellite".
                satelliteAssembly = Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
            }
            return satelliteAssembly;
        }

        /// <summary>
        /// Gets a bitmap from an assembly and a resource path
        /// </summary>
        private static Bitmap GetResourceBitmap(Assembly assembly, string assemblyResourcePath)
        {
            System.IO.Stream stream;
            Bitmap bitmap = null;

            if (assembly != null)
            {
                try
                {
                    // A .bmp resource is preferred, then .ico. Missing resources and decoding
                    // errors both return null.
                    stream = assembly.GetManifestResourceStream(assemblyResourcePath + ".bmp");
                    if (stream == null)
                    {
                        stream = assembly.GetManifestResourceStream(assemblyResourcePath + ".ico");
                    }

                    if (stream != null)
                    {
                        bitmap = new Bitmap(stream);
                    }
                }
                catch (Exception)
                {
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Gets the BitmapSuffix value (.bitmap extension) in the currently used config file
        /// </summary>
        private static string GetBitmapSuffix()
        {
            string assemblySuffix = "";
            object config = null;
            ConfigurationSection configSection = null;

            try
            {
                // An absent section, a section that is not a ConfigurationSection, a missing or
                // null value, or any other exception all leave the empty string. Callers treat
                // that as "no suffix" and skip the suffixed lookup.
                config = ConfigurationManager.GetSection("system.drawing");
                configSection = config as ConfigurationSection;
                if (configSection != null)
                {
                    assemblySuffix = configSection.ElementInformation.Properties["bitmapSuffix"].Value.ToString();
                }
            }
            catch (Exception)
            {
            }

            return assemblySuffix;
        }

        /// <summary>
        /// Gets the resource path from the resource name and the bitmap suffix
        /// </summary>
        private static string GetResourcePath(string resourceName, string assemblySuffix)
        {
            string resourcePath = resourceName;
            try
            {
                string resourceFileNameWithoutExtension = PathHelper.GetClassSimpleName(resourceName);
                // The rewritten name comes from PathHelper; if either call throws, the unchanged
                // resource name is returned.
                resourcePath = PathHelper.ReplaceFirstOccurrence(resourceName, assemblySuffix + resourceFileNameWithoutExtension);
            }
            catch (Exception)
            {
            }

            return resourcePath;
        }

        /// <summary>
        /// Indicates if the type has a toolbox bitmap
        /// </summary>
        internal bool IsToolboxVisible()
        {
            bool hasToolboxBitmap = false;
            ToolboxItemAttribute toolboxItemAttribute = null;
            DesignTimeVisibleAttribute designTimeVisibleAttribute = null;
            Bitmap bitmap = null;

            // The type starts as visible and each test below can only turn it off. Later tests run
            // only while it is still true, so no bitmap is loaded for types already rejected by
            // their attributes.
            hasToolboxBitmap = true;

            // ToolboxItemAttribute exists, but its ToolboxItemTypeName is empty
            toolboxItemAttribute = GetAttribute<ToolboxItemAttribute>(_type);
            if (toolboxItemAttribute != null)
            {
                // An attribute with an empty item type name, such as [ToolboxItem(false)], hides
                // the type.
                if (string.IsNullOrEmpty(toolboxItemAttribute.ToolboxItemTypeName))
                {
                    hasToolboxBitmap = false;
                }
            }

            // DesignTimeVisibleAttribute: false
            if (hasToolboxBitmap)
            {
                designTimeVisibleAttribute = GetAttribute<DesignTimeVisibleAttribute>(_type);
                if (designTimeVisibleAttribute != null)
                {
                    if (!designTimeVisibleAttribute.Visible)
                    {
                        hasToolboxBitmap = false;
                    }
                }
            }

            // No Toolbox bitmap: Controls in the .NET Framework that don't have a Toolbox bitmap (so they can't be dragged on a Control designer)
            if (hasToolboxBitmap)
            {
                // Any type without a bitmap from the attribute or its resources is rejected.
                bitmap = GetTypeBitmap();
                if (bitmap != null)
                {
                }
                else
                {
                    hasToolboxBitmap = false;
                }
            }

            if (hasToolboxBitmap)
            {
                // Only UserControl itself is rejected by exact comparison; types derived from it
                // are unaffected.
                if (_type == typeof(UserControl))
                {
                    hasToolboxBitmap = false;
                }
            }

            return hasToolboxBitmap;
        }

        #endregion

        /// <summary>
        /// Gets the attribute of a type.
        /// Note: types are from runtime.
        /// </summary>
        public static T GetAttribute<T>(Type type)
        {
            T attribute = default(T);
            object[] attributes = null;

            if (type != null)
            {
                // Inherited attributes are included. When several are present, the first in the
                // returned array is used; none gives default(T), which is null for attribute
                // types.
                attributes = type.GetCustomAttributes(typeof(T), true);
                if (attributes != null)
                {
                    if (attributes.Length > 0)
                    {
                        attribute = (T) attributes[0];
                    }
                }
            }
            return attribute;
        }

        /// <summary>
        /// Gets the designer attributes
        /// </summary>
        private static List<DesignerAttribute> GetDesignerAttributes(Type type)
        {
            object[] attributes = null;
            List<DesignerAttribute> designerAttributes = new List<DesignerAttribute>();

            if (type != null)
            {
                try
                {
                    // Reading attributes can throw when an attribute's constructor or assembly
                    // fails to load. Non-fatal errors leave an empty list, and fatal ones are
                    // rethrown.
                    attributes = type.GetCustomAttributes(typeof(DesignerAttribute), true);
                }
                catch (Exception exception)
                {
                    if (FileUtilities.IsFatalException(exception))
                    {
                        throw;
                    }
                }

                if (attributes != null)
                {
                    foreach (Attribute attribute in attributes)
                    {
                        designerAttributes.Add((DesignerAttribute)attribute);
                    }
                }
            }
            return designerAttributes;
        }

        /// <summary>
        /// Adds the specific properties of a component type
        /// </summary>
        private void ProcessFakedProperty(Type componentType, SortedList<string, PropertyDescriptor> cachedPropertyDescriptors)
        {
            List<DesignerAttribute> designerAttributes = null;

            designerAttributes = GetDesignerAttributes(componentType);
            if (designerAttributes.Count == 0)
            {
                // Only the exact Component type falls back to the designers declared on
                // IComponent; other types without a DesignerAttribute get no fake properties.
                if (componentType == typeof(Component))
                {
                    designerAttributes = GetDesignerAttributes(typeof(IComponent));
                }
            }

            if (designerAttributes.Count > 0)
            {
                foreach (DesignerAttribute designerAttribute in designerAttributes)
                {
                    // Designers run in attribute order against the same sorted list, so a later
                    // designer can overwrite entries that an earlier one added or replaced.
                    AddSpecificTypeProperties(designerAttribute, componentType, cachedPropertyDescriptors);
                }
            }
        }

        /// <summary>
        /// Gets the "Designer Type" Type
        /// </summary>
        private Type GetDesignerType(string typeNameCouple)
        {
            Type type = null;
            AssemblyAdapter parentAssembly = null;

            string typeName;
            string assemblyName;

            if (!string.IsNullOrEmpty(typeNameCouple))
            {
                // DesignerTypeName is expected as "TypeName, AssemblyName...". Both parts must be
                // non-empty, and the host must resolve the assembly to an AssemblyAdapter, or null
                // is returned.
                typeName = StringHelper.GetTextBefore(typeNameCouple, ",", SplitMode.Collect, TrimMode.First);
                assemblyName = StringHelper.GetTextAfter(typeNameCouple, ",", SplitMode.Collect, TrimMode.First);

                if (!string.IsNullOrEmpty(assemblyName))
                {
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        parentAssembly = _dteAdapter.GetAssembly(assemblyName) as AssemblyAdapter;
                        if (parentAssembly != null)
                        {
                            type = parentAssembly.FindType(typeName);
                        }
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Adds specific properties for the "Designer Type".
        /// </summary>
        private void AddSpecificTypeProperties(DesignerAttribute designerAttribute, Type type, SortedList<string, PropertyDescriptor> propertyDescriptorCollection)
        {
            IComponent component = null;
            IDisposable obj = null;
            Form form = null;
            object instance = null;

            Type designerType = GetDesignerType(designerAttribute.DesignerTypeName);
            if (designerType != null)
            {
                // Create an instance of the designer
                object filterInstance = CreateInstance(designerType);
                if (filterInstance != null)
                {
                    try
                    {
                        var componentDesigner = filterInstance as ComponentDesigner;
                        if (componentDesigner != null)
                        {
                            // A component instance exists only when the designer is a
                            // ComponentDesigner; otherwise instance stays null and the filter, if
                            // any, runs on an uninitialized designer.
                            instance = CreateInstance(type);

                            form = instance as Form;
                            if (form != null)
                            {
                            }
                            else
                            {
                                // Non-form components get a DesignSite and are passed to
                                // Initialize, because designers usually need a sited component
                                // before filtering; failures here are ignored and filtering is
                                // still attempted.
                                component = instance as IComponent;
                                if (component != null)
                                {
                                    try
                                    {
                                        component.Site = new DesignSite();
                                        componentDesigner.Initialize(component);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }

                        // Get the designer filter
                        var filter = filterInstance as IDesignerFilter;
                        if (filter != null)
                        {
                            // Forms are never sited or initialized. Their designer adjustments are
                            // applied by hand instead of calling the filter.
                            if (form != null)
                            {
                                Add_AutoScaleMode_PropertyForWindowsFormsDesigner(propertyDescriptorCollection);
                            }
                            else
                            {
                                try
                                {
                                    // SortedList implements IDictionary, so the designer edits the
                                    // same keyed list that GetBrowsableProperties later iterates.
                                    // Pre must precede Post, as the designer filter contract
                                    // expects, and exceptions from either are ignored.
                                    filter.PreFilterProperties(propertyDescriptorCollection);
                                    filter.PostFilterProperties(propertyDescriptorCollection);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // Document designers, for example those of forms and component containers,
                        // also get Localizable and Language entries attached to the designer type.
                        if (filterInstance is DocumentDesigner || filterInstance is ComponentDocumentDesigner)
                        {
                            AddLanguageProperties(designerType, propertyDescriptorCollection);
                        }
                    }
                    finally
                    {
                        try
                        {
                            // Dispose the component instance
                            obj = instance as IDisposable;
                            // The component is disposed before the designer. Errors during
                            // disposal are swallowed so they cannot hide the result of the
                            // filtering above.
                            if (obj != null)
                            {
                                obj.Dispose();
                            }

                            // Dipose the instance
                            obj = filterInstance as IDisposable;
                            if (obj != null)
                            {
                                obj.Dispose();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add the following specific properties for the Windows Forms designer
        /// </summary>
        /// <remarks>
        /// Properties are shown or hidden by these designers:
        /// - System.Windows.Forms.Design.DocumentDesigner
        /// - System.Windows.Forms.Design.ComponentDocumentDesigner
        /// </remarks>
        private static void Add_AutoScaleMode_PropertyForWindowsFormsDesigner(SortedList<string, PropertyDescriptor> propertyDescriptorCollection)
        {
            PropertyDescriptor originalPropertyDescriptor = null;
            PropertyDescriptor newPropertyDescriptor = null;

            // Add AutoScaleMode for Windows Forms designer
            originalPropertyDescriptor = propertyDescriptorCollection["AutoScaleMode"];
            // The replacement descriptor is registered on DocumentDesigner and is marked visible
            // and browsable.
            propertyDescriptorCollection["AutoScaleMode"] = TypeDescriptor.CreateProperty(
                typeof(DocumentDesigner),
                originalPropertyDescriptor,
                DesignerSerializationVisibilityAttribute.Visible,
                BrowsableAttribute.Yes);

            // Properties hidden in Windows Forms designer,
            // event if they have [Browsable(True)] and [DesignerSerializationVisibility.Visible]
            string[] hiddenPropertyNames = new string[] {"Anchor",
                "Dock",
                "TabIndex",
                "TabStop",
                "Visible"};

            foreach (string hiddenPropertyName in hiddenPropertyNames)
            {
                originalPropertyDescriptor = propertyDescriptorCollection[hiddenPropertyName];
                // Each copy keeps its original component type but is made non-browsable and hidden
                // for serialization, so IsVisibleProperty later drops these names.
                newPropertyDescriptor = TypeDescriptor.CreateProperty(
                    originalPropertyDescriptor.ComponentType,
                    originalPropertyDescriptor,
                    BrowsableAttribute.No,
                    DesignerSerializationVisibilityAttribute.Hidden);
                propertyDescriptorCollection[hiddenPropertyName] = newPropertyDescriptor;
            }

            // DoubleBuffered: browsable in a Windows Forms designer
            newPropertyDescriptor = TypeDescriptor.CreateProperty(
                typeof(Control),
                "DoubleBuffered",
                typeof(bool),
                BrowsableAttribute.Yes,
                DesignOnlyAttribute.No);
            propertyDescriptorCollection["DoubleBuffered"] = newPropertyDescriptor;

            newPropertyDescriptor = TypeDescriptor.CreateProperty(
                typeof(Control),
                "Locked",
                typeof(bool),
                BrowsableAttribute.Yes);
            propertyDescriptorCollection["Locked"] = newPropertyDescriptor;
        }

        /// <summary>
        /// Add languages properties for document designers
        /// </summary>
        private static void AddLanguageProperties(Type type, SortedList<string, PropertyDescriptor> propertyDescriptorCollection)
        {
            // Both descriptors are attached to the designer type passed in, not the component
            // type, and any existing entries with these names are overwritten.
            propertyDescriptorCollection["Localizable"] = TypeDescriptor.CreateProperty(
                type,
                "Localizable",
                typeof(bool),
                BrowsableAttribute.Yes,
                ReadOnlyAttribute.No);
            propertyDescriptorCollection["Language"] = TypeDescriptor.CreateProperty(type,
                    "Language",
                    typeof(CultureInfo),
                    BrowsableAttribute.Yes,
                    ReadOnlyAttribute.No);
        }

        /// <summary>
        /// Adds a property to the list, or its sub-properties when they are expanded
        /// </summary>
        private void ExtractTypeDefinition(SortedList<string, IPropertyEntry> properties, PropertyDescriptor property, ExpandMode expandMode)
        {
            Type propertyType = property.PropertyType;
            bool addProperty = true;
            ElementBase typeDefinition = null;

            // Without ExpandSubProperties every property is added as one entry; with it, the
            // listed composite types are replaced by typed sub-entries instead.
            if (expandMode == ExpandMode.ExpandSubProperties)
            {
                switch (propertyType.FullName)
                {
                    case "System.Windows.Forms.Padding":
                        // For a Margin property of type Padding this adds "Margin.Top",
                        // "Margin.Bottom", "Margin.Left" and "Margin.Right", keyed by the
                        // property's DisplayName, and drops "Margin" itself.
                        AddSubProperty(properties, property, "Top", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        AddSubProperty(properties, property, "Bottom", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        AddSubProperty(properties, property, "Left", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        AddSubProperty(properties, property, "Right", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        addProperty = false;
                        break;
                    case "System.Drawing.Font":
                        AddSubProperty(properties, property, "Name", new ComponentTypeInfo(_dteAdapter, typeof(string)));
                        AddSubProperty(properties, property, "Size", new ComponentTypeInfo(_dteAdapter, typeof(float)));
                        AddSubProperty(properties, property, "Bold", new ComponentTypeInfo(_dteAdapter, typeof(bool)));
                        addProperty = false;
                        break;
                    case "System.Drawing.Size":
                        AddSubProperty(properties, property, "Height", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        AddSubProperty(properties, property, "Width", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        addProperty = false;
                        break;
                    case "System.Drawing.Point":
                        AddSubProperty(properties, property, "X", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        AddSubProperty(properties, property, "Y", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        addProperty = false;
                        break;
                    case "System.Windows.Forms.FlatButtonAppearance":
                        AddSubProperty(properties, property, "BorderSize", new ComponentTypeInfo(_dteAdapter, typeof(int)));
                        addProperty = false;
                        break;
                    default:
                        typeDefinition = new ComponentTypeInfo(_dteAdapter, propertyType);
                        // Other types are added only if the host does not report them as
                        // Unsupported; the empty property name passed here means only the type is
                        // being checked.
                        if (_dteAdapter.CheckPropertyType("", typeDefinition) == ComponentCheckResult.Unsupported)
                        {
                            addProperty = false;
                        }
                        break;
                }
            }

            if (addProperty)
            {
                AddProperty(properties, new PropertyEntry(_dteAdapter, property));
            }
        }

        /// <summary>
        /// Adds a sub-property named "Property.SubProperty"
        /// </summary>
        private static void AddSubProperty(SortedList<string, IPropertyEntry> properties, PropertyDescriptor property, string subPropertyName, ElementBase subPropertyType)
        {
            // Sub-entries are built from a name and a type only, not from the descriptor, and they
            // are deduplicated first-wins like other entries.
            PropertyEntry subProperty = new PropertyEntry(property.DisplayName + "." + subPropertyName, subPropertyType);
            AddProperty(properties, subProperty);
        }
    }



    /// <summary>
    /// Compares components by their priority
    /// </summary>
    class ComponentOrderComparer : IComparer<ComponentItem>
    {
        /// <summary>
        /// Orders components by ascending GetTabIndex. A null on either side, or both arguments
        /// being the same object, compares as equal (0), so nulls are never placed first or last.
        /// </summary>
        int IComparer<ComponentItem>.Compare(ComponentItem component1, ComponentItem component2)
        {
            return GetSorterValue(component1, component2);
        }

        private static int GetSorterValue(ComponentItem collection1, ComponentItem collection2)
        {
            int sorterValue = 0;
            int collectionsPriority1 = 0;
            int collectionsPriority2 = 0;


            if ((collection1 != null) && (collection2 != null))
            {
                if (collection1 != collection2)
                {
                    collectionsPriority1 = collection1.GetTabIndex();
                    collectionsPriority2 = collection2.GetTabIndex();

                    sorterValue = collectionsPriority1.CompareTo(collectionsPriority2);
                }
            }

            return sorterValue;
        }
    }
}
