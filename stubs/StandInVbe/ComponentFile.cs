// Stand-in for the VBA editor: reading and writing a component's file as the editor imports and exports
// it (.bas standard module, .cls class module, .frm user form): the header (VERSION line, BEGIN ... END
// block, Attribute VB_ lines) is kept apart from the code lines the code module shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VBClassicExtensibility;

namespace StandInVbe
{
    internal sealed class ComponentFile
    {
        const string FormDesignerClsid = "{C62A69F0-16DC-11CE-9E98-00AA00574A4F}";
        static readonly Regex AttributeLine = new Regex(@"^Attribute\s+(?<key>[\w.]+)\s*=\s*(?<value>.*)$");
        static readonly Regex MemberAttributeLine = new Regex(@"^\s*Attribute\s+(?<member>\w+)\.VB_\w+\s*=");

        /// <summary>A new, empty component.</summary>
        internal ComponentFile(vbext_ComponentType type, string name)
        {
            Type = type;
            Name = name;
            if (type == vbext_ComponentType.vbext_ct_MSForm)
            {
                FormProperties.Add(new VbeProperty("Caption", name, true));
                FormProperties.Add(new VbeProperty("ClientHeight", 3015, false));
                FormProperties.Add(new VbeProperty("ClientLeft", 120, false));
                FormProperties.Add(new VbeProperty("ClientTop", 465, false));
                FormProperties.Add(new VbeProperty("ClientWidth", 4560, false));
                FormProperties.Add(new VbeProperty("StartUpPosition", 1, false));
            }
        }

        internal vbext_ComponentType Type { get; }

        internal string Name { get; set; }

        /// <summary>The code lines, shared with the component's code module.</summary>
        internal List<string> Code { get; } = new List<string>();

        /// <summary>Attribute lines of the header other than VB_Name, as "VB_Key = value".</summary>
        internal List<string> Attributes { get; } = new List<string>();

        /// <summary>The member attribute lines (Attribute Item.VB_UserMemId = 0 ...), which the code module does not show.</summary>
        internal List<string> MemberAttributes { get; } = new List<string>();

        /// <summary>The lines inside a class file's BEGIN ... END block.</summary>
        internal List<string> ClassBlock { get; } = new List<string>();

        /// <summary>The top-level properties of a form's Begin ... End block.</summary>
        internal List<VbeProperty> FormProperties { get; } = new List<VbeProperty>();

        internal static vbext_ComponentType? TypeOfExtension(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".bas": return vbext_ComponentType.vbext_ct_StdModule;
                case ".cls": return vbext_ComponentType.vbext_ct_ClassModule;
                case ".frm": return vbext_ComponentType.vbext_ct_MSForm;
                default: return null;
            }
        }

        internal static ComponentFile Read(string path)
        {
            vbext_ComponentType type = TypeOfExtension(path) ?? throw VbaError.InvalidCall("not a .bas, .cls or .frm file: " + path);
            List<string> lines = TextLines.SplitFile(File.ReadAllText(path, Encoding.Default));
            ComponentFile file = new ComponentFile(type, Path.GetFileNameWithoutExtension(path));
            file.FormProperties.Clear();

            int index = 0;
            if (index < lines.Count && lines[index].StartsWith("VERSION ", StringComparison.OrdinalIgnoreCase)) index++;
            if (index < lines.Count && IsBegin(lines[index])) index = file.ReadBlock(lines, index);

            string name = null;
            for (; index < lines.Count; index++)
            {
                Match attribute = AttributeLine.Match(lines[index]);
                if (!attribute.Success) break;
                if (attribute.Groups["key"].Value == "VB_Name") name = Unquote(attribute.Groups["value"].Value.Trim()) as string;
                else file.Attributes.Add(attribute.Groups["key"].Value + " = " + attribute.Groups["value"].Value.Trim());
            }
            if (!string.IsNullOrEmpty(name)) file.Name = name;

            for (; index < lines.Count; index++)
            {
                // Member attributes (Attribute Item.VB_UserMemId = 0 ...) are hidden by the editor as well, and kept for export.
                if (MemberAttributeLine.IsMatch(lines[index])) file.MemberAttributes.Add(lines[index]);
                else file.Code.Add(lines[index]);
            }
            return file;
        }

        /// <summary>Reads the Begin/BEGIN ... End/END block from its first line; returns the index of the line after it.</summary>
        int ReadBlock(List<string> lines, int index)
        {
            int depth = 0;
            int propertyDepth = 0;
            do
            {
                string line = lines[index].Trim();
                if (IsBegin(line)) depth++;
                else if (string.Equals(line, "End", StringComparison.OrdinalIgnoreCase)) depth--;
                else if (line.StartsWith("BeginProperty", StringComparison.OrdinalIgnoreCase)) propertyDepth++;
                else if (line.StartsWith("EndProperty", StringComparison.OrdinalIgnoreCase)) propertyDepth--;
                else if (depth == 1 && propertyDepth == 0)
                {
                    if (Type == vbext_ComponentType.vbext_ct_ClassModule) ClassBlock.Add(line);
                    else if (Type == vbext_ComponentType.vbext_ct_MSForm) AddFormProperty(line);
                }
                index++;
            } while (depth > 0 && index < lines.Count);
            return index;
        }

        void AddFormProperty(string line)
        {
            int equals = line.IndexOf('=');
            if (equals <= 0) return;
            string key = line.Substring(0, equals).Trim();
            string text = StripComment(line.Substring(equals + 1)).Trim();
            object value = Unquote(text);
            bool quoted = value is string && text.StartsWith("\"", StringComparison.Ordinal) && text.EndsWith("\"", StringComparison.Ordinal);
            if (!quoted && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number)) value = number;
            FormProperties.Add(new VbeProperty(key, value, quoted));
        }

        static bool IsBegin(string line)
        {
            string trimmed = line.Trim();
            return string.Equals(trimmed, "Begin", StringComparison.OrdinalIgnoreCase)
                || trimmed.StartsWith("Begin ", StringComparison.OrdinalIgnoreCase);
        }

        static string StripComment(string text)
        {
            bool inQuotes = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '"') inQuotes = !inQuotes;
                else if (text[i] == '\'' && !inQuotes) return text.Substring(0, i);
            }
            return text;
        }

        /// <summary>"text" becomes text (with "" read as "); anything else stays as written.</summary>
        static object Unquote(string text)
        {
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            }
            return text;
        }

        static string Quote(string text)
        {
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        internal void Write(string path)
        {
            List<string> lines = new List<string>();
            List<string> attributes = new List<string>(Attributes);
            switch (Type)
            {
                case vbext_ComponentType.vbext_ct_ClassModule:
                    lines.Add("VERSION 1.0 CLASS");
                    lines.Add("BEGIN");
                    if (ClassBlock.Count == 0) lines.Add("  MultiUse = -1  'True");
                    foreach (string line in ClassBlock) lines.Add("  " + line);
                    lines.Add("END");
                    if (attributes.Count == 0) attributes.AddRange(DefaultAttributes(false));
                    break;
                // Unlike the VBA editor, whose export of a user form also writes a binary .frx
                // file and an OleObjectBlob line pointing into it, this stub writes only the text
                // .frm, so a form exported here carries none of the designer data the .frx would
                // hold.
                case vbext_ComponentType.vbext_ct_MSForm:
                    lines.Add("VERSION 5.00");
                    lines.Add("Begin " + FormDesignerClsid + " " + Name);
                    foreach (VbeProperty property in FormProperties)
                    {
                        if (property.Name == "OleObjectBlob") continue; // no .frx is written
                        object value = property.Value;
                        string text = property.Quoted ? Quote(Convert.ToString(value, CultureInfo.InvariantCulture))
                            : Convert.ToString(value, CultureInfo.InvariantCulture);
                        lines.Add("   " + property.Name.PadRight(16) + "=   " + text);
                    }
                    lines.Add("End");
                    if (attributes.Count == 0) attributes.AddRange(DefaultAttributes(true));
                    break;
            }
            lines.Add("Attribute VB_Name = " + Quote(Name));
            foreach (string attribute in attributes) lines.Add("Attribute " + attribute);
            int codeStart = lines.Count;
            lines.AddRange(Code);
            // Each member attribute goes back after the statement that declares its member (one of a deleted member is lost).
            foreach (string attribute in Enumerable.Reverse(MemberAttributes))
            {
                Regex declaration = new Regex(@"^\s*(?:(?:Public|Private|Friend|Global|Static)\s+)*(?:Sub|Function|Property\s+(?:Get|Let|Set)|Dim|Public|Private|Global)\s+(?:WithEvents\s+)?"
                    + MemberAttributeLine.Match(attribute).Groups["member"].Value + @"\b", RegexOptions.IgnoreCase);
                int index = lines.FindIndex(codeStart, declaration.IsMatch);
                if (index < 0) continue;
                while (index + 1 < lines.Count && lines[index].EndsWith(" _", StringComparison.Ordinal)) index++;
                lines.Insert(index + 1, attribute);
            }

            StringBuilder builder = new StringBuilder();
            foreach (string line in lines) builder.Append(line).Append("\r\n");
            File.WriteAllText(path, builder.ToString(), Encoding.Default);
        }

        static IEnumerable<string> DefaultAttributes(bool predeclared)
        {
            yield return "VB_GlobalNameSpace = False";
            yield return "VB_Creatable = False";
            yield return "VB_PredeclaredId = " + (predeclared ? "True" : "False");
            yield return "VB_Exposed = False";
        }
    }
}
