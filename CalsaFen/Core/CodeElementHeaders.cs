/*
 * Loads code element headers from XML files and expands their text for a target.
 * HeaderLocatorFactory picks the headers files for a language: the team and personal options
 * folders first, otherwise the file in the add-in's folder. It caches one HeaderLocator per
 * language. A HeaderLocator keeps the Header entries whose language flags overlap its own, then
 * filters them by kind and active state. A CodeElementHeader expands its text in two passes, first
 * the $(TAG) template tags from the template catalog, then the property tags from the code
 * element's properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// A header that can be inserted above code elements: its text holds template tags, written $(TAG),
    /// and property tags, written $P[Property], that are filled from the code element.
    /// </summary>
    internal class CodeElementHeader : CommandOptions
    {
        /// <summary>
        /// A template's tag is wrapped in these markers, so a template whose tag is DATE matches
        /// the text "$(DATE)".
        /// </summary>
        private const string TagOpenMarker = "$(";
        private const string TagCloseMarker = ")";

        internal CodeElementHeader(string name, string text, bool active, HostFeature language, List<CodeElementFlags> kinds)
        {
            this.Name = name;
            this.Text = text;
            this.Active = active;
            this.Language = language;
            this.Kinds = kinds;
        }

        internal string Name { get; private set; }

        internal string Text { get; private set; }

        internal bool Active { get; private set; }

        internal HostFeature Language { get; private set; }

        /// <summary>
        /// The kinds of code element the header applies to.
        /// </summary>
        internal List<CodeElementFlags> Kinds { get; private set; }

        /// <summary>
        /// Passing All matches every header, and a header that lists All matches any kind. For
        /// example, with Kinds = [Method], the kind Property gives false and All gives true.
        /// </summary>
        internal bool AppliesTo(CodeElementFlags kind)
        {
            return kind == CodeElementFlags.All || this.Kinds.Contains(kind) || this.Kinds.Contains(CodeElementFlags.All);
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// The header text with the tags of the template catalog and the property tags filled for the target (for the
        /// component when the target is its module header, outside any code element).
        /// </summary>
        internal string BuildText(CodeElementTarget target, HostExtension host, AddinHost services)
        {
            string text = this.Text ?? "";

            // A template's value is computed only when its tag occurs in the text, and one Replace
            // call fills every occurrence of that tag.
            foreach (TextTemplate template in services.TextTemplates.Templates.Values)
            {
                string tag = TagOpenMarker + template.Tag + TagCloseMarker;
                if (text.Contains(tag))
                {
                    text = text.Replace(tag, GetTemplateValue(template.Kind, target, host, services));
                }
            }

            // Property tags are filled only when there is a code element, so in a module header
            // they stay as written.
            int start = text.IndexOf(ProductInfo.PropertyOpenMarker, StringComparison.Ordinal);
            while (start >= 0 && target.Element != null)
            {
                // The search for the close marker starts after the open marker, and an unclosed
                // open marker stops the loop with the rest of the text unchanged.
                int end = text.IndexOf(ProductInfo.PropertyCloseMarker, start + ProductInfo.PropertyOpenMarker.Length, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }
                // The property name lies between the markers. With markers "$P[" and "]" in "Ver
                // $P[Name]!", start is 4 and end is 11, so the name is Substring(7, 4), which is
                // "Name".
                string property = text.Substring(start + ProductInfo.PropertyOpenMarker.Length, end - start - ProductInfo.PropertyOpenMarker.Length);
                object value = services.Properties.GetCodeElementProperty(target.Element, property);
                // A null property value becomes an empty string, and other values are formatted
                // with the current culture.
                string valueText = Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
                text = text.Substring(0, start) + valueText + text.Substring(end + ProductInfo.PropertyCloseMarker.Length);
                // The search resumes after the inserted value, so markers inside a value are never
                // expanded.
                start = text.IndexOf(ProductInfo.PropertyOpenMarker, start + valueText.Length, StringComparison.Ordinal);
            }

            return text;
        }

        /// <summary>
        /// Without a code element (a module header), the name tags fall back to the component's
        /// name and the other element tags give empty text; any kind not listed here also gives
        /// empty text.
        /// </summary>
        private static string GetTemplateValue(TemplateKind kind, CodeElementTarget target, HostExtension host, AddinHost services)
        {
            CodeElementInfo element = target.Element;
            CodeElementInfo parent = element == null ? null : element.Parent;
            ElementContainer component = target.Window.HostComponent;
            DateTime now = host.OperatingSystem.Clock.Now;
            HostFeature language = target.Options;
            string value = "";

            switch (kind)
            {
                case TemplateKind.CodeElementName:
                    value = element != null ? element.Name : component == null ? "" : component.Name;
                    break;
                case TemplateKind.CodeElementFullName:
                    value = element != null ? element.FullName : component == null ? "" : component.Name;
                    break;
                case TemplateKind.CodeElementDeclaration:
                    value = element == null ? "" : element.Signature;
                    break;
                case TemplateKind.CodeElementKindDescription:
                    // A module header is described as the Module kind; otherwise VBA variables and
                    // constants are first remapped by GetDescribedKind, and the method kind
                    // refines the name.
                    value = element == null ? InsertCodeElementHeaderCommand.GetKindDescription(services.KindTexts, services.Strings, CodeElementFlags.Module, language) : services.KindTexts.GetKindName(GetDescribedKind(element, component), language, element.GetMethodKind());
                    break;
                case TemplateKind.CodeElementAccessKeyword:
                    value = element == null ? "" : LanguageKeywords.GetAccessKeyword(element.Access, language);
                    break;
                case TemplateKind.ParentCodeElementName:
                    value = parent == null ? "" : parent.Name;
                    break;
                case TemplateKind.ParentCodeElementFullName:
                    value = parent == null ? "" : parent.FullName;
                    break;
                case TemplateKind.CommentPrefix:
                    // C# gets "//" and "///", and every other language gets "'" and "'''".
                    value = LanguageKeywords.IsCSharp(language) ? "//" : "'";
                    break;
                case TemplateKind.XmlCommentPrefix:
                    value = LanguageKeywords.IsCSharp(language) ? "///" : "'''";
                    break;
                case TemplateKind.Date:
                    value = now.ToShortDateString();
                    break;
                case TemplateKind.Time:
                    value = now.ToShortTimeString();
                    break;
                case TemplateKind.Year:
                    // The year always uses four digits with the invariant culture, while the date
                    // and time use the current culture's short formats.
                    value = now.ToString("yyyy", CultureInfo.InvariantCulture);
                    break;
                case TemplateKind.Author:
                    // The author is the user name of the current Windows session.
                    value = Environment.UserName;
                    break;
                case TemplateKind.ProjectItemName:
                    value = component == null ? "" : component.Name;
                    break;
                case TemplateKind.ProjectName:
                    value = component == null || component.Item == null ? "" : component.Item.ProjectName;
                    break;
            }

            return value ?? "";
        }

        /// <summary>
        /// The kind a header describes: a variable or constant of a VBA module (Variable and Constant in the VBA code model)
        /// is a field or constant of a standard module, or of a class when the module is a class, form or document module.
        /// </summary>
        private static CodeElementKind GetDescribedKind(CodeElementInfo element, ElementContainer component)
        {
            // A module is treated as standard only when its component type is vbext_ct_StdModule.
            // For example, a Variable in a class module becomes ClassField, and kinds other than
            // Variable and Constant are returned unchanged.
            bool standardModule = component != null && Equals(component.Type, VBClassicExtensibility.vbext_ComponentType.vbext_ct_StdModule);
            CodeElementKind kind = element.Kind;
            switch (kind)
            {
                case CodeElementKind.Variable:
                    kind = standardModule ? CodeElementKind.ModuleField : CodeElementKind.ClassField;
                    break;
                case CodeElementKind.Constant:
                    kind = standardModule ? CodeElementKind.ModuleConstant : CodeElementKind.ClassConstant;
                    break;
            }
            return kind;
        }
    }

    /// <summary>
    /// The headers of one language, from the team and personal options folders, or the default set shipped with the add-in.
    /// </summary>
    internal class HeaderLocator
    {
        internal const string HeadersFileName = "CodeElementHeaders.xml";

        /// <summary>
        /// Headers from all files are appended in file order, and duplicates by name are kept.
        /// </summary>
        private readonly List<CodeElementHeader> headers = new List<CodeElementHeader>();

        internal HeaderLocator(HostFeature language, IEnumerable<string> files)
        {
            this.Language = language;
            foreach (string file in files)
            {
                this.Load(file);
            }
        }

        internal HostFeature Language { get; private set; }

        /// <summary>
        /// Whether the header goes above the attributes of the code element.
        /// </summary>
        internal bool IncludeAttributes { get; private set; }

        /// <summary>
        /// The headers for a kind of code element: the active ones only (Rich), or all of them (Plain).
        /// </summary>
        internal List<CodeElementHeader> GetHeaders(CodeElementFlags kind, TextMode mode)
        {
            // Plain mode also returns inactive headers.
            return this.headers.Where(header => header.AppliesTo(kind) && (mode == TextMode.Plain || header.Active)).ToList();
        }

        private void Load(string file)
        {
            XmlDocument document = new XmlDocument();
            // XmlDocument.Load throws when a file is missing or malformed, and nothing here
            // catches that, so the exception leaves the constructor.
            document.Load(file);
            XmlElement root = document.DocumentElement;

            // Any file whose root says "true", in any letter case, turns this on, and no later
            // file turns it off.
            if (string.Equals(XmlAttributeHelper.GetString(root, "IncludeAttributes", "false"), "true", StringComparison.OrdinalIgnoreCase))
            {
                this.IncludeAttributes = true;
            }
            foreach (XmlElement node in root.SelectNodes("Header"))
            {
                // A header is kept when its Language flags share at least one flag with this
                // locator's language; an empty attribute parses to 0, so that header is skipped.
                HostFeature language = ParseFlags<HostFeature>(XmlAttributeHelper.GetString(node, "Language", ""));
                if ((language & this.Language) != 0)
                {
                    // Kinds defaults to All and is a comma-separated list of CodeElementFlags
                    // names; an unknown name makes Enum.Parse throw ArgumentException.
                    List<CodeElementFlags> kinds = XmlAttributeHelper.GetString(node, "Kinds", "All")
                        .Split(',')
                        .Select(kind => (CodeElementFlags)Enum.Parse(typeof(CodeElementFlags), kind.Trim()))
                        .ToList();
                    // A header is active unless the attribute reads "false" in any letter case, so
                    // a value such as "no" still counts as active.
                    bool active = !string.Equals(XmlAttributeHelper.GetString(node, "Active", "true"), "false", StringComparison.OrdinalIgnoreCase);
                    // Only carriage returns and line feeds are trimmed from the ends of the text,
                    // so spaces and tabs at its edges are kept.
                    this.headers.Add(new CodeElementHeader(XmlAttributeHelper.GetString(node, "Name", ""), XmlAttributeHelper.GetString(node, "Text", "").Trim('\r', '\n'), active, language, kinds));
                }
            }
        }

        /// <summary>
        /// Names separated by commas or pipes are ORed together as Int64 values, empty entries are
        /// skipped, and empty text gives 0.
        /// </summary>
        private static T ParseFlags<T>(string text) where T : struct
        {
            long value = 0;
            foreach (string name in text.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                value |= Convert.ToInt64(Enum.Parse(typeof(T), name.Trim()), CultureInfo.InvariantCulture);
            }
            return (T)Enum.ToObject(typeof(T), value);
        }
    }

    /// <summary>
    /// Gives the header locator of a language: the headers files of the team and personal options folders
    /// or, when neither has one, the default headers file in the add-in's folder.
    /// </summary>
    internal class HeaderLocatorFactory
    {
        private readonly ProviderContext context;
        /// <summary>
        /// One locator is kept per language for the factory's lifetime, so each language's files
        /// are read once and later edits to them are not seen.
        /// </summary>
        private readonly Dictionary<HostFeature, HeaderLocator> locators = new Dictionary<HostFeature, HeaderLocator>();

        public HeaderLocatorFactory(ProviderContext context)
        {
            this.context = context;
        }

        internal HeaderLocator GetLocator(HostFeature language)
        {
            HeaderLocator locator;

            if (!this.locators.TryGetValue(language, out locator))
            {
                List<string> files = new List<string>();
                // Team comes before Personal, so team headers come first in the locator's list.
                foreach (OptionsScope scope in new[] { OptionsScope.Team, OptionsScope.Personal })
                {
                    string folder = this.context.Services.Folders.GetFolder(scope);
                    if (!string.IsNullOrEmpty(folder))
                    {
                        string file = PathHelper.Combine(folder, HeaderLocator.HeadersFileName);
                        if (this.context.OperatingSystem.FileSystem.ExistsFile(file))
                        {
                            files.Add(file);
                        }
                    }
                }
                // The add-in folder's file is used only when neither options folder has one, and
                // if it is also missing the locator has no headers.
                if (files.Count == 0)
                {
                    string file = PathHelper.Combine(this.context.Host.CurrentFolderPath, HeaderLocator.HeadersFileName);
                    if (this.context.OperatingSystem.FileSystem.ExistsFile(file))
                    {
                        files.Add(file);
                    }
                }
                locator = new HeaderLocator(language, files);
                this.locators.Add(language, locator);
            }

            return locator;
        }
    }
}
