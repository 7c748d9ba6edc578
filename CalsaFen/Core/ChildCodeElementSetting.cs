/*
 * Holds one rule that picks child code elements by kind, property condition, access, context and
 * name, and says how the matches are sorted. INode.WriteTo loads the rule from an XML node, and
 * INode.ReadFrom writes it back inside a ChildCodeElement element. The two share the string tables
 * below, so they must stay in step for a saved rule to reload unchanged. GetChildren turns the
 * rule into six display strings through the static kind and context describers, and INode.Value
 * supplies its image. The host, services and project type given to the constructor feed every
 * describer call and are passed on to clones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using CalsaFen.ObjectModel;
using CalsaFen.HostExtensibility.Abstractions;
using IApplicationHost = CalsaFen.HostExtensibility.Abstractions.HostExtension;
using IAddInServices = CalsaFen.ObjectModel.AddinHost;
using IStringFormatter = CalsaFen.ObjectModel.IStringResourceProvider;
using OptionFlags = CalsaFen.HostExtensibility.Abstractions.HostFeature;
using ProjectKind = CalsaFen.HostExtensibility.Abstractions.CodeElementKind;
using CommandId = CalsaFen.HostExtensibility.Abstractions.FunctionKind;

namespace CalsaFen.Core
{
    /// <summary>
    /// Define a child code element sorting criteria.
    /// </summary>
    [SerializableType(new[] { "TextChildCodeElementKind",
        "TextCondition",
        "TextChildCodeElementAccess",
        "TextChildCodeElementContext",
        "TextChildCodeElementSortingCriteria",
        "TextCodeRegion" })]
    internal class ChildCodeElementSetting : IArrayNode, INode
    {
        #region Constants

        // Used as both the property name and the display name of the condition built from a
        // NameRegularExpression value in INode.WriteTo.
        internal const string NameText = "Name";
        internal const string DeclarationText = "Declaration";
        // These strings are the stored Kind values. KindName writes them and
        // XMLNodeNameToCodeElementKind reads them, so changing one changes the saved format, and
        // files that already hold the old text load as CodeElementKind.None.
        private const string XMLNodeCodeRegion = "CodeRegion";
        private const string XMLNodeNamespace = "Namespace";
        private const string XMLNodeClass = "Class";
        private const string XMLNodeEnum = "Enum";
        private const string XMLNodeStruct = "Struct";
        private const string XMLNodeInterface = "Interface";
        private const string XMLNodeDelegate = "Delegate";
        private const string XMLNodeModule = "Module";
        private const string XMLNodeEvent = "Event";
        private const string XMLNodeProperty = "Property";
        private const string XMLNodeIndexer = "Indexer";
        private const string XMLNodeMethod = "Method";
        private const string XMLNodeConstructor = "Constructor";
        private const string XMLNodeDestructor = "Destructor";
        private const string XMLNodeOperator = "Operator";
        private const string XMLNodeConstant = "Constant";
        private const string XMLNodeField = "Field";
        private const string XMLNodePropertyGet = "PropertyGet";
        private const string XMLNodePropertySet = "PropertySet";
        private const string XMLNodeEventAdd = "EventAdd";
        private const string XMLNodeEventRemove = "EventRemove";
        private const string XMLNodeEventRaiseEvent = "EventRaiseEvent";

        // Element that INode.ReadFrom opens around all values of one setting.
        private const string XMLNodeChildCodeElement = "ChildCodeElement";
        private const string XMLNodeKind = "Kind";
        // Read only when a node has no PropertyCondition child, and never written, so saving such
        // a rule turns it into a PropertyCondition.
        private const string XMLNodeNameRegularExpression = "NameRegularExpression";
        private const string XMLNodePropertyCondition = "PropertyCondition";
        private const string XMLNodeAccesses = "Accesses";
        private const string XMLNodeContexts = "Contexts";
        // Holds the Name filter text. It has the same text as XMLNodeName3, but the two play
        // different roles: this one is a value name, XMLNodeName3 is a value stored under
        // SortingCriteria.
        private const string XMLNodeName2 = "Name";
        private const string XMLNodeSortingCriteria = "SortingCriteria";
        // Written as the SortingCriteria value for TabKind.Left. On reading, the switch does not
        // match it explicitly: it falls to the default branch, which also gives Left.
        private const string XMLNodeName3 = "Name";
        // SortingCriteria value read and written for TabKind.Center.
        private const string XMLNodeTypeRef = "TypeRef";
        // SortingCriteria value read and written for TabKind.Right.
        private const string XMLNodeExistingOrder = "ExistingOrder";

        #endregion

        private readonly IApplicationHost _application;
        private readonly IAddInServices _services;
        // Taken from services.Strings once, in the constructor, and used for every localized text
        // this instance builds.
        private readonly IStringFormatter _formatter;
        // Language of the project. It selects keywords and suffixes in the kind and context
        // descriptions and is handed on unchanged to clones.
        private readonly OptionFlags _projectType;
        // Created once per setting and never replaced. Loading, cloning and editing all change
        // this same instance in place.
        private readonly PropertyConditionSet _conditions;

        // Dereferences services at once to get the formatter, so services must not be null.
        internal ChildCodeElementSetting(IApplicationHost application, IAddInServices services, OptionFlags projectType)
        {
            _application = application;
            _services = services;
            _projectType = projectType;
            _formatter = services.Strings;
            // The condition set gets the same host and services, so its own description and saving
            // work against the same environment as this setting.
            _conditions = new PropertyConditionSet(application, services);
        }

        // Set to CodeElementKind.None when the stored Kind text is missing or matches none of the
        // known names.
        internal CodeElementKind Kind { get; set; }

        // Only a getter is offered: callers change the returned set in place rather than swapping
        // it, which keeps the instance built in the constructor.
        internal PropertyConditionSet Conditions
        {
            get
            {
                return _conditions;
            }
        }

        // Bit flags. GetChildren describes them through five masks unless the value is
        // MemberFlags.Any. If the Accesses value is missing on load, the raw value 1 is used.
        internal MemberFlags Access { get; set; }

        // Stored as a 64-bit value, which is why loading uses GetInt64 and saving casts to long.
        internal ChildContextFlags Contexts { get; set; }

        internal string Name { get; set; }

        // Left, Center and Right stand for sorting by name, by type reference and by existing
        // order. The mapping lives only in the load and save switches and in GetChildren.
        internal TabKind Sorting { get; set; }

        // Kept out of XML serialization and not written by INode.ReadFrom either. Clone copies it,
        // and the equality checks ignore it.
        [XmlIgnore]
        internal int Position { get; set; }

        // The value is the image index for the current Kind, so changing Kind changes the icon
        // shown for this node.
        object INode.Value
        {
            get
            {
                return GetImageIndex(_services, Kind);
            }
        }

        // Builds a new setting on the same host, services and project type. It copies the
        // condition fields one by one into the clone's own condition set rather than sharing the
        // set, so later edits to the clone's condition leave this one unchanged.
        INode INode.Clone()
        {
            ChildCodeElementSetting clone = new ChildCodeElementSetting(_application, _services, _projectType);
            clone.Kind = Kind;
            clone.Conditions.PropertyName = Conditions.PropertyName;
            clone.Conditions.PropertyDisplayName = Conditions.PropertyDisplayName;
            clone.Conditions.ValueKind = Conditions.ValueKind;
            clone.Conditions.ConditionType = Conditions.ConditionType;
            // Value and DisplayValue are copied separately. A clone whose display text differed
            // from its value would still show the original's text.
            clone.Conditions.Condition.Operand.Value = Conditions.Condition.Operand.Value;
            clone.Conditions.Condition.Operand.DisplayValue = Conditions.Condition.Operand.DisplayValue;
            clone.Access = Access;
            clone.Contexts = Contexts;
            clone.Name = Name;
            clone.Sorting = Sorting;
            // Position is copied even though IsEqualTo ignores it, so a clone sits in the same
            // slot until it is renumbered.
            clone.Position = Position;
            return clone;
        }

        #region XMLSerialization

        // Loads this setting from the given node. Despite its name, it reads values and assigns
        // every persisted property.
        void INode.WriteTo(XmlNode node)
        {
            string kindName;
            string sortingName;
            string nameRegularExpression;

            // A missing Kind value gives an empty string, which XMLNodeNameToCodeElementKind maps
            // to CodeElementKind.None.
            kindName = XmlAttributeHelper.GetString(node, XMLNodeKind, "");
            Kind = XMLNodeNameToCodeElementKind(kindName);
            // A PropertyCondition child takes precedence. When it is present, any
            // NameRegularExpression child is not looked at.
            XmlNode conditionNode = node.SelectSingleNode(XMLNodePropertyCondition);
            if (conditionNode != null)
            {
                _conditions.Load(conditionNode);
            }
            else
            {
                // Fallback for nodes without a condition element: a name pattern becomes a
                // condition. For example, a NameRegularExpression of ^Get gives a text condition
                // on Name that matches ^Get.
                XmlNode regularExpressionNode = XmlAttributeHelper.SelectChild(node, XMLNodeNameRegularExpression);
                if (regularExpressionNode != null)
                {
                    nameRegularExpression = regularExpressionNode.InnerText;
                    // An empty or missing pattern leaves the condition set exactly as the
                    // constructor built it.
                    if (!string.IsNullOrEmpty(nameRegularExpression))
                    {
                        _conditions.PropertyName = NameText;
                        _conditions.PropertyDisplayName = NameText;
                        _conditions.ValueKind = PropertyValueKind.Text;
                        _conditions.ConditionType = ConditionType.MatchesRegularExpression;
                        _conditions.Condition.Operand.Value = nameRegularExpression;
                        _conditions.Condition.Operand.DisplayValue = nameRegularExpression;
                    }
                }
            }
            // The stored integer is cast without range checks, so any number is kept as flags.
            // When the value is absent, 1 is used.
            Access = (MemberFlags)XmlAttributeHelper.GetInt32(node, XMLNodeAccesses, 1);
            // Read as 64-bit to match the long written by INode.ReadFrom. The default when absent
            // is 1.
            Contexts = (ChildContextFlags)XmlAttributeHelper.GetInt64(node, XMLNodeContexts, 1L);
            Name = XmlAttributeHelper.GetString(node, XMLNodeName2, "");
            sortingName = XmlAttributeHelper.GetString(node, XMLNodeSortingCriteria, "");
            // TypeRef gives Center and ExistingOrder gives Right. Name, an empty value and any
            // unknown text all give Left, so a missing SortingCriteria means sorting by name.
            switch (sortingName)
            {
                case XMLNodeTypeRef:
                    Sorting = TabKind.Center;
                    break;
                case XMLNodeExistingOrder:
                    Sorting = TabKind.Right;
                    break;
                default:
                    Sorting = TabKind.Left;
                    break;
            }
        }

        // Saves this setting to the writer. Despite its name, it emits XML inside one
        // ChildCodeElement element that INode.WriteTo can read back.
        void INode.ReadFrom(XmlElementWriter writer)
        {
            string kindName;
            string sortingName;

            // Must be paired with the EndElement call below. Every value written in between
            // belongs to this setting's element.
            writer.StartElement(XMLNodeChildCodeElement);
            // Kind None gives an empty string, which reads back as None, so that case also
            // round-trips.
            kindName = KindName(Kind);
            XmlAttributeHelper.WriteString(writer, XMLNodeKind, kindName);
            // The condition is always written under PropertyCondition. A saved setting therefore
            // reloads through the PropertyCondition branch, never through the
            // NameRegularExpression fallback.
            Conditions.Save(writer, XMLNodePropertyCondition);
            XmlAttributeHelper.WriteInt32(writer, XMLNodeAccesses, (int)Access);
            XmlAttributeHelper.WriteInt64(writer, XMLNodeContexts, (long)Contexts);
            XmlAttributeHelper.WriteString(writer, XMLNodeName2, Name);
            // Mirrors the load switch. For example, Right is written as ExistingOrder and read
            // back as Right. Center and any other value are written as TypeRef and read back as
            // Center.
            switch (Sorting)
            {
                case TabKind.Left:
                    sortingName = XMLNodeName3;
                    break;
                case TabKind.Right:
                    sortingName = XMLNodeExistingOrder;
                    break;
                default:
                    sortingName = XMLNodeTypeRef;
                    break;
            }
            XmlAttributeHelper.WriteString(writer, XMLNodeSortingCriteria, sortingName);
            writer.EndElement();
        }

        #endregion

        // Returns false when other is null or not a ChildCodeElementSetting, because the as cast
        // then passes null to IsEqualTo.
        bool INode.Equals2(INode other)
        {
            bool equal = IsEqualTo(other as ChildCodeElementSetting);
            return equal;
        }

        // Returns six display columns in a fixed order: kind, condition, access, context, sorting
        // and quoted name. Code reading the array by position depends on that order.
        object[] IArrayNode.GetChildren()
        {
            string kindDescription;
            string conditionDescription;
            string accessDescription = "";
            string contextDescription = "";
            // Stays null when Sorting is none of Left, Center or Right, so that column can be null
            // rather than empty.
            string sortingCriteriaDescription = null;
            string nameCriteriaDescription;

            kindDescription = GetKindDescription(_formatter, Kind, _projectType);
            conditionDescription = Conditions.Description;
            // The Any value gets one cleaned resource text instead of the per-flag keyword list.
            if (Access == MemberFlags.Any)
            {
                accessDescription = ResourceTextHelper.Clean(_formatter.Format("TextChildCodeElementAccessAny"));
            }
            else
            {
                // Each call hands over the running text, the Access bits, one mask and the access
                // keyword for the current language. The result replaces the text. The order of
                // these five calls fixes the order in which the keywords are handed over.
                accessDescription = ContextFormatter.AppendIfSet(accessDescription, (int)Access, 16L, LanguageKeywords.GetAccessKeyword(MemberFlags.Public, _projectType));
                accessDescription = ContextFormatter.AppendIfSet(accessDescription, (int)Access, 8L, LanguageKeywords.GetAccessKeyword(MemberFlags.Private, _projectType));
                accessDescription = ContextFormatter.AppendIfSet(accessDescription, (int)Access, 4L, LanguageKeywords.GetAccessKeyword(MemberFlags.Protected, _projectType));
                accessDescription = ContextFormatter.AppendIfSet(accessDescription, (int)Access, 32L, LanguageKeywords.GetAccessKeyword(MemberFlags.Friend, _projectType));
                accessDescription = ContextFormatter.AppendIfSet(accessDescription, (int)Access, 64L, LanguageKeywords.GetAccessKeyword(MemberFlags.ProtectedFriend, _projectType));
            }
            if (Contexts == ChildContextFlags.Any)
            {
                contextDescription = ResourceTextHelper.Clean(_formatter.Format("TextChildCodeElementContextAny"));
            }
            else
            {
                // Builds a description for every known context value, set or not, and lets
                // AppendIfSet combine it with the Contexts bits and that value's mask.
                List<ChildContextFlags> contexts = ContextValues.GetAll();
                foreach (ChildContextFlags context in contexts)
                {
                    string temp = GetContextDescription(_formatter, context, _projectType);
                    contextDescription = ContextFormatter.AppendIfSet(contextDescription, (long)Contexts, (long)context, temp);
                }
            }
            //NameCriteria
            if (string.IsNullOrEmpty(Name))
                nameCriteriaDescription = "";
            else
                nameCriteriaDescription = "\"" + Name + "\"";
            //SortingCriteria
            switch (Sorting)
            {
                case TabKind.Left:
                    sortingCriteriaDescription = ResourceTextHelper.Clean(_formatter.Format("TextChildCodeElementSortByName"));
                    break;
                case TabKind.Center:
                    sortingCriteriaDescription = ResourceTextHelper.Clean(_formatter.Format("TextChildCodeElementSortByTypeRef"));
                    break;
                case TabKind.Right:
                    sortingCriteriaDescription = ResourceTextHelper.Clean(_formatter.Format("TextChildCodeElementSortByExistingOrder"));
                    break;
            }

            // The name goes last in the array even though it is computed before the sorting text.
            return new object[] { kindDescription, conditionDescription, accessDescription, contextDescription, sortingCriteriaDescription, nameCriteriaDescription };
        }

        // Matching is a case-sensitive ordinal string switch, so "class" or an empty string
        // returns CodeElementKind.None rather than Class.
        private static CodeElementKind XMLNodeNameToCodeElementKind(string XMLNodeName)
        {
            var kind = CodeElementKind.None;
            switch (XMLNodeName)
            {
                case XMLNodeCodeRegion:
                    kind = CodeElementKind.CodeRegion;
                    break;
                case XMLNodeNamespace:
                    kind = CodeElementKind.Namespace;
                    break;
                case XMLNodeClass:
                    kind = CodeElementKind.Class;
                    break;
                case XMLNodeEnum:
                    kind = CodeElementKind.Enum;
                    break;
                case XMLNodeStruct:
                    kind = CodeElementKind.Struct;
                    break;
                case XMLNodeInterface:
                    kind = CodeElementKind.Interface;
                    break;
                case XMLNodeDelegate:
                    kind = CodeElementKind.Delegate;
                    break;
                case XMLNodeModule:
                    kind = CodeElementKind.Module;
                    break;
                case XMLNodeEvent:
                    kind = CodeElementKind.Event;
                    break;
                case XMLNodeProperty:
                    kind = CodeElementKind.Property;
                    break;
                case XMLNodeIndexer:
                    kind = CodeElementKind.Indexer;
                    break;
                case XMLNodeMethod:
                    kind = CodeElementKind.Method;
                    break;
                case XMLNodeConstructor:
                    kind = CodeElementKind.Constructor;
                    break;
                case XMLNodeDestructor:
                    kind = CodeElementKind.Destructor;
                    break;
                case XMLNodeOperator:
                    kind = CodeElementKind.Operator;
                    break;
                case XMLNodeConstant:
                    kind = CodeElementKind.Constant;
                    break;
                case XMLNodeField:
                    kind = CodeElementKind.Field;
                    break;
                case XMLNodePropertyGet:
                    kind = CodeElementKind.PropertyGet;
                    break;
                case XMLNodePropertySet:
                    kind = CodeElementKind.PropertySet;
                    break;
                case XMLNodeEventAdd:
                    kind = CodeElementKind.EventAdd;
                    break;
                case XMLNodeEventRemove:
                    kind = CodeElementKind.EventRemove;
                    break;
                case XMLNodeEventRaiseEvent:
                    kind = CodeElementKind.EventRaiseEvent;
                    break;
            }
            return kind;
        }

        // Builds a new setting with default property values for the given host, services and
        // project type, without reading anything from the node.
        internal static INode Create(IApplicationHost application, IAddInServices services, OptionFlags projectType, XmlNode node)
        {
            return new ChildCodeElementSetting(application, services, projectType);
        }

        // Inverse of XMLNodeNameToCodeElementKind. For example, Class gives "Class", which reads
        // back as Class. None and any unlisted kind give an empty string.
        internal static string KindName(CodeElementKind kind)
        {
            var description = "";
            switch (kind)
            {
                case CodeElementKind.CodeRegion:
                    description = XMLNodeCodeRegion;
                    break;
                case CodeElementKind.Namespace:
                    description = XMLNodeNamespace;
                    break;
                case CodeElementKind.Class:
                    description = XMLNodeClass;
                    break;
                case CodeElementKind.Enum:
                    description = XMLNodeEnum;
                    break;
                case CodeElementKind.Struct:
                    description = XMLNodeStruct;
                    break;
                case CodeElementKind.Interface:
                    description = XMLNodeInterface;
                    break;
                case CodeElementKind.Delegate:
                    description = XMLNodeDelegate;
                    break;
                case CodeElementKind.Module:
                    description = XMLNodeModule;
                    break;
                case CodeElementKind.Event:
                    description = XMLNodeEvent;
                    break;
                case CodeElementKind.Property:
                    description = XMLNodeProperty;
                    break;
                case CodeElementKind.Indexer:
                    description = XMLNodeIndexer;
                    break;
                case CodeElementKind.Method:
                    description = XMLNodeMethod;
                    break;
                case CodeElementKind.Constructor:
                    description = XMLNodeConstructor;
                    break;
                case CodeElementKind.Destructor:
                    description = XMLNodeDestructor;
                    break;
                case CodeElementKind.Operator:
                    description = XMLNodeOperator;
                    break;
                case CodeElementKind.Constant:
                    description = XMLNodeConstant;
                    break;
                case CodeElementKind.Field:
                    description = XMLNodeField;
                    break;
                case CodeElementKind.PropertyGet:
                    description = XMLNodePropertyGet;
                    break;
                case CodeElementKind.PropertySet:
                    description = XMLNodePropertySet;
                    break;
                case CodeElementKind.EventAdd:
                    description = XMLNodeEventAdd;
                    break;
                case CodeElementKind.EventRemove:
                    description = XMLNodeEventRemove;
                    break;
                case CodeElementKind.EventRaiseEvent:
                    description = XMLNodeEventRaiseEvent;
                    break;
            }
            return description;
        }

        // Uses localized resource texts for most kinds and language keywords for the accessor
        // kinds. An unlisted kind, including None, gives an empty string. Unlike GetChildren's
        // other columns, this text is not passed through ResourceTextHelper.Clean.
        internal static string GetKindDescription(IStringFormatter formatter, CodeElementKind codeElementKind, OptionFlags projectType)
        {
            var description = "";
            switch (codeElementKind)
            {
                case CodeElementKind.CodeRegion:
                    description = formatter.Format("TextCodeRegion");
                    break;
                case CodeElementKind.Namespace:
                    description = formatter.Format("TextCodeElementKindNamespace");
                    break;
                case CodeElementKind.Class:
                    description = formatter.Format("TextCodeElementKindClass");
                    break;
                case CodeElementKind.Enum:
                    description = formatter.Format("TextCodeElementKindEnum");
                    break;
                case CodeElementKind.Struct:
                    description = formatter.Format("TextCodeElementKindStruct");
                    break;
                case CodeElementKind.Interface:
                    description = formatter.Format("TextCodeElementKindInterface");
                    break;
                case CodeElementKind.Delegate:
                    description = formatter.Format("TextCodeElementKindDelegate");
                    break;
                case CodeElementKind.Module:
                    description = formatter.Format("TextCodeElementKindModule");
                    break;
                case CodeElementKind.Event:
                    description = formatter.Format("TextCodeElementKindEvent");
                    break;
                case CodeElementKind.Property:
                    description = formatter.Format("TextCodeElementKindProperty");
                    break;
                case CodeElementKind.Indexer:
                    description = formatter.Format("TextCodeElementKindIndexer");
                    break;
                case CodeElementKind.Method:
                    description = formatter.Format("TextCodeElementKindMethod");
                    break;
                case CodeElementKind.Constructor:
                    description = formatter.Format("TextConstructorKind");
                    // Only VB6 projects get the suffix. For example, a constructor there is
                    // described as the constructor text followed by " (Initialize)".
                    if (projectType == OptionFlags.VB6)
                        description += " (Initialize)";
                    break;
                case CodeElementKind.Destructor:
                    description = formatter.Format("TextDestructorKind");
                    if (projectType == OptionFlags.VB6)
                        description += " (Terminate)";
                    break;
                case CodeElementKind.Operator:
                    description = formatter.Format("TextOperatorKind");
                    break;
                case CodeElementKind.Constant:
                    description = formatter.Format("TextCodeElementKindConstant");
                    break;
                case CodeElementKind.Field:
                    description = formatter.Format("TextCodeElementKindField");
                    break;
                case CodeElementKind.PropertyGet:
                    // The accessor kinds show the keyword of the project's language rather than a
                    // resource text, so this column changes with the project type.
                    description = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.PropertyGet);
                    break;
                case CodeElementKind.PropertySet:
                    description = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.PropertySet);
                    break;
                case CodeElementKind.EventAdd:
                    description = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.EventAdd);
                    break;
                case CodeElementKind.EventRemove:
                    description = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.EventRemove);
                    break;
                case CodeElementKind.EventRaiseEvent:
                    description = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.EventRaiseEvent);
                    break;
            }
            return description;
        }

        // Starts from the Unknown image, so None and any kind missing from the switch keep it.
        // Several kinds share one image.
        internal static int GetImageIndex(IAddInServices services, CodeElementKind codeElementKind)
        {
            int imageIndex = services.GetCountFor(ElementImage.Unknown);
            switch (codeElementKind)
            {
                case CodeElementKind.CodeRegion:
                    imageIndex = services.GetCountFor(ElementImage.CodeRegion);
                    break;
                case CodeElementKind.Namespace:
                    imageIndex = services.GetCountFor(ElementImage.Namespace);
                    break;
                case CodeElementKind.Class:
                    imageIndex = services.GetCountFor(ElementImage.Class);
                    break;
                case CodeElementKind.Enum:
                    imageIndex = services.GetCountFor(ElementImage.Enum);
                    break;
                case CodeElementKind.Struct:
                    imageIndex = services.GetCountFor(ElementImage.Structure);
                    break;
                case CodeElementKind.Interface:
                    imageIndex = services.GetCountFor(ElementImage.Interface);
                    break;
                case CodeElementKind.Delegate:
                    imageIndex = services.GetCountFor(ElementImage.Delegate);
                    break;
                case CodeElementKind.Module:
                    imageIndex = services.GetCountFor(ElementImage.Module);
                    break;
                case CodeElementKind.Event:
                    imageIndex = services.GetCountFor(ElementImage.Event);
                    break;
                case CodeElementKind.Property:
                    imageIndex = services.GetCountFor(ElementImage.Property);
                    break;
                case CodeElementKind.Indexer:
                    // An indexer shares the property image, so the icon alone cannot tell them
                    // apart.
                    imageIndex = services.GetCountFor(ElementImage.Property);
                    break;
                case CodeElementKind.Method:
                    imageIndex = services.GetCountFor(ElementImage.Method);
                    break;
                case CodeElementKind.Constructor:
                    // Constructors, destructors and, below, every accessor kind reuse the method
                    // image.
                    imageIndex = services.GetCountFor(ElementImage.Method);
                    break;
                case CodeElementKind.Destructor:
                    imageIndex = services.GetCountFor(ElementImage.Method);
                    break;
                case CodeElementKind.Operator:
                    imageIndex = services.GetCountFor(ElementImage.Operator);
                    break;
                case CodeElementKind.Constant:
                    imageIndex = services.GetCountFor(ElementImage.Constant);
                    break;
                case CodeElementKind.Field:
                    imageIndex = services.GetCountFor(ElementImage.Field);
                    break;
                case CodeElementKind.PropertyGet:
                case CodeElementKind.PropertySet:
                case CodeElementKind.EventAdd:
                case CodeElementKind.EventRemove:
                case CodeElementKind.EventRaiseEvent:
                    imageIndex = services.GetCountFor(ElementImage.Method);
                    break;
            }
            return imageIndex;
        }

        // Starts with the context's integer value as invariant-culture text. Any flag the switch
        // does not handle, or a branch that sets nothing for this project type, returns that
        // number as its description.
        internal static string GetContextDescription(IStringFormatter formatter, ChildContextFlags context, OptionFlags projectType)
        {
            string libelle = ((int)context).ToString(CultureInfo.InvariantCulture);
            switch (context)
            {
                // None yields an empty text.
                case ChildContextFlags.None:
                    libelle = "";
                    break;
                case ChildContextFlags.Any:
                    libelle = formatter.Format("TextChildCodeElementAccessAny");
                    break;
                case ChildContextFlags.WithFunctionModifier:
                    // The With and Without cases each share one resource key. Only the modifier
                    // list passed as the argument differs between the groups.
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { ContextFormatter.GetFunctionModifiers(projectType, ToggleMode.Disabled) });
                    break;
                case ChildContextFlags.WithoutFunctionModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { ContextFormatter.GetFunctionModifiers(projectType, ToggleMode.Disabled) });
                    break;
                case ChildContextFlags.WithClassModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetClassModifiers(projectType) });
                    break;
                case ChildContextFlags.WithoutClassModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetClassModifiers(projectType) });
                    break;
                case ChildContextFlags.WithMethodModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetMethodModifiers(projectType) });
                    break;
                case ChildContextFlags.WithoutMethodModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetMethodModifiers(projectType) });
                    break;
                case ChildContextFlags.WithMemberModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetMemberModifiers(projectType) });
                    break;
                case ChildContextFlags.WithoutMemberModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetMemberModifiers(projectType) });
                    break;
                case ChildContextFlags.WithPropertyModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetPropertyModifiers(projectType) });
                    break;
                case ChildContextFlags.WithoutPropertyModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetPropertyModifiers(projectType) });
                    break;
                case ChildContextFlags.PropertyWithGetMember:
                    // VB6 joins the property keyword and the accessor keyword with a space. Other
                    // languages put the accessor keyword into a resource text instead.
                    if (projectType == OptionFlags.VB6)
                        libelle = LanguageKeywords.GetPropertyKeyword(projectType) + " " + LanguageKeywords.GetPropertyGetKeyword(projectType);
                    else
                        libelle = formatter.FormatWithArgs("TextChildCodeElementContextPropertyWithOnlyMember", new string[] { LanguageKeywords.GetPropertyGetKeyword(projectType) });
                    break;
                case ChildContextFlags.PropertyWithSetMember:
                    if (projectType == OptionFlags.VB6)
                        libelle = LanguageKeywords.GetPropertyKeyword(projectType) + " " + LanguageKeywords.GetPropertySetKeyword(projectType);
                    else
                        libelle = formatter.FormatWithArgs("TextChildCodeElementContextPropertyWithOnlyMember", new string[] { LanguageKeywords.GetPropertySetKeyword(projectType) });
                    break;
                // Only VB6 gets a text here. For any other project type, the numeric text set at
                // the start is returned.
                case ChildContextFlags.PropertyWithLetMember:
                    if (projectType == OptionFlags.VB6)
                        libelle = LanguageKeywords.GetPropertyKeyword(projectType) + " " + LanguageKeywords.GetPropertyLetKeyword(projectType);
                    break;
                case ChildContextFlags.PropertyWithGetAndSetMember:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextPropertyWithGetAndSetMembers", new string[] { LanguageKeywords.GetPropertyGetKeyword(projectType), LanguageKeywords.GetPropertySetKeyword(projectType) });
                    break;
                case ChildContextFlags.AutoProperty:
                    libelle = formatter.Format("TextChildCodeElementContextAutoProperty");
                    break;
                case ChildContextFlags.NotAutoProperty:
                    libelle = formatter.Format("TextChildCodeElementContextNotAutoProperty");
                    break;
                case ChildContextFlags.WithReturnValue:
                    // C#, VB.NET and VB6 each get their own form. Any other project type keeps the
                    // numeric text.
                    switch (projectType)
                    {
                        case OptionFlags.CSharp:
                            libelle = formatter.Format("TextChildCodeElementContextWithReturnValue");
                            break;
                        case OptionFlags.VBNet:
                            libelle = formatter.Format("TextChildCodeElementContextWithReturnValue") + " (" + LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.Function) + ")";
                            break;
                        case OptionFlags.VB6:
                            libelle = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.Function);
                            break;
                    }
                    break;
                case ChildContextFlags.WithoutReturnValue:
                    switch (projectType)
                    {
                        case OptionFlags.CSharp:
                            // C# appends " (void)" to the resource text. VB.NET appends the Sub
                            // keyword in parentheses, and VB6 shows the keyword alone.
                            libelle = formatter.Format("TextChildCodeElementContextWithoutReturnValue") + " (void)";
                            break;
                        case OptionFlags.VBNet:
                            libelle = formatter.Format("TextChildCodeElementContextWithoutReturnValue") + " (" + LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.Sub) + ")";
                            break;
                        case OptionFlags.VB6:
                            libelle = LanguageKeywords.GetKeyword(projectType, ProjectKind.Default, CommandId.Sub);
                            break;
                    }
                    break;
                case ChildContextFlags.Operator:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetOperatorModifiers(projectType) });
                    break;
                case ChildContextFlags.NotOperator:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetOperatorModifiers(projectType) });
                    break;
                case ChildContextFlags.EventHandler:
                    libelle = formatter.Format("TextChildCodeElementContextEventHandler");
                    break;
                case ChildContextFlags.NotEventHandler:
                    libelle = formatter.Format("TextChildCodeElementContextNotEventHandler");
                    break;
                case ChildContextFlags.WithGeneric:
                    libelle = formatter.Format("TextChildCodeElementContextGeneric");
                    break;
                case ChildContextFlags.WithoutGeneric:
                    libelle = formatter.Format("TextChildCodeElementContextNotGeneric");
                    break;
                case ChildContextFlags.Overloaded:
                    // In C#, overloading has no modifier keyword, so a plain resource text is
                    // used. Other languages name their overloads modifier.
                    if (projectType == OptionFlags.CSharp)
                        libelle = formatter.Format("TextChildCodeElementContextOverloaded");
                    else
                        libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetOverloadsModifier(projectType) });
                    break;
                case ChildContextFlags.NotOverloaded:
                    if (projectType == OptionFlags.CSharp)
                        libelle = formatter.Format("TextChildCodeElementContextNotOverloaded");
                    else
                        libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetOverloadsModifier(projectType) });
                    break;
                case ChildContextFlags.WithDllImportAttribute:
                    // The attribute name comes from typeof(...).Name, so it reads
                    // "DllImportAttribute" and follows the framework type rather than a literal.
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithAttribute", new string[] { typeof(System.Runtime.InteropServices.DllImportAttribute).Name });
                    break;
                case ChildContextFlags.WithoutDllImportAttribute:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutAttribute", new string[] { typeof(System.Runtime.InteropServices.DllImportAttribute).Name });
                    break;
                case ChildContextFlags.WithFunctionOrClassModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { ContextFormatter.GetFunctionOrClassModifiers(projectType) });
                    break;
                case ChildContextFlags.WithoutFunctionOrClassModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { ContextFormatter.GetFunctionOrClassModifiers(projectType) });
                    break;
                case ChildContextFlags.WithConstantModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetConstantModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutConstantModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetConstantModifier(projectType) });
                    break;
                case ChildContextFlags.WithCommandModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetCommandModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutCommandModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetCommandModifier(projectType) });
                    break;
                case ChildContextFlags.WithFieldModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetFieldModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutFieldModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetFieldModifier(projectType) });
                    break;
                case ChildContextFlags.WithEventModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetEventModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutEventModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetEventModifier(projectType) });
                    break;
                case ChildContextFlags.WithAssemblyModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetAssemblyModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutAssemblyModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetAssemblyModifier(projectType) });
                    break;
                case ChildContextFlags.WithVersionModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetVersionModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutVersionModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetVersionModifier(projectType) });
                    break;
                case ChildContextFlags.WithCultureModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithModifier", new string[] { LanguageKeywords.GetCultureModifier(projectType) });
                    break;
                case ChildContextFlags.WithoutCultureModifier:
                    libelle = formatter.FormatWithArgs("TextChildCodeElementContextWithoutModifier", new string[] { LanguageKeywords.GetCultureModifier(projectType) });
                    break;
            }
            return libelle;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Delegates to IsEqualTo. Null or another type gives false.
        public override bool Equals(object obj)
        {
            bool equal = IsEqualTo(obj as ChildCodeElementSetting);
            return equal;
        }

        // Compares Kind, the condition set through IsSameAs, Access, Contexts, Name and Sorting.
        // Position is not compared, so two settings in different slots can be equal. Name uses
        // ordinal, case-sensitive string equality.
        private bool IsEqualTo(ChildCodeElementSetting other)
        {
            bool equal = false;
            if (other != null
                && other.Kind == Kind
                && other.Conditions.IsSameAs(Conditions)
                && other.Access == Access
                && other.Contexts == Contexts
                && other.Name == Name
                && other.Sorting == Sorting)
            {
                equal = true;
            }
            return equal;
        }
    }
}
