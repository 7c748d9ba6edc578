// Stand-in for the VBA editor: a project's references. AddFromFile adds a reference to another open
// project (by its FileName), to a document holding a VBA project, or to a type library file; the GUID,
// version and help string of a type library are read from its MSFT header (a .tlb/.olb file, or one
// embedded as a resource in a .dll/.ocx/.exe).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VBClassicExtensibility;

namespace StandInVbe
{
    public sealed class VbeReferences : References
    {
        static readonly string[] ProjectFileExtensions =
        {
            ".vbp", ".xls", ".xlsm", ".xlsb", ".xla", ".xlam", ".xlt", ".xltm", ".doc", ".docm", ".dot", ".dotm",
            ".ppt", ".pptm", ".ppa", ".ppam", ".mdb", ".mde", ".accdb", ".accde", ".accda", ".mpp", ".vsd", ".vsdm"
        };

        readonly VbeProject project;
        readonly List<VbeReference> items = new List<VbeReference>();

        internal VbeReferences(VbeProject project)
        {
            this.project = project;
        }

        public int Count => items.Count;

        public Reference Item(object index)
        {
            return Lookup.Item(items, index, r => r.Name, VbaError.SubscriptOutOfRange);
        }

        public void Remove(Reference Reference)
        {
            if (!(Reference is VbeReference held) || !items.Remove(held)) throw VbaError.InvalidCall("not a reference of this project");
        }

        public Reference AddFromFile(string FileName)
        {
            string fullPath = Path.GetFullPath(FileName);
            VbeReference reference;
            VbeProject target = project.Vbe.FindProjectByFile(fullPath);
            if (target != null)
            {
                if (target == project) throw VbaError.InvalidCall("a project cannot reference itself");
                reference = new VbeReference(this, vbext_RefKind.vbext_rk_Project, fullPath, target);
            }
            else if (!File.Exists(fullPath))
            {
                throw VbaError.FileNotFound(fullPath);
            }
            else if (Array.IndexOf(ProjectFileExtensions, Path.GetExtension(fullPath).ToLowerInvariant()) >= 0)
            {
                reference = new VbeReference(this, vbext_RefKind.vbext_rk_Project, fullPath, null);
            }
            else
            {
                reference = new VbeReference(this, vbext_RefKind.vbext_rk_TypeLib, fullPath, null);
                TypeLibraryHeader.Read(fullPath, reference);
            }

            foreach (VbeReference other in items)
            {
                if (string.Equals(other.Name, reference.Name, StringComparison.OrdinalIgnoreCase)) throw VbaError.NameConflict(reference.Name);
            }
            items.Add(reference);
            return reference;
        }
    }

    public sealed class VbeReference : Reference
    {
        readonly VbeReferences collection;
        readonly VbeProject project;
        string description;

        internal VbeReference(VbeReferences collection, vbext_RefKind type, string fullPath, VbeProject project)
        {
            this.collection = collection;
            this.project = project;
            Type = type;
            FullPath = fullPath;
            Guid = "";
        }

        /// <summary>The referenced project's name, else the file's name without its extension.</summary>
        public string Name => project != null ? project.Name : Path.GetFileNameWithoutExtension(FullPath);

        /// <summary>The type library's GUID in braces; empty for project references and files without a type library.</summary>
        public string Guid { get; internal set; }

        public int Major { get; internal set; }

        public int Minor { get; internal set; }

        public string FullPath { get; }

        /// <summary>The type library's help string or the project's description; else the name.</summary>
        public string Description
        {
            get
            {
                if (project != null) return string.IsNullOrEmpty(project.Description) ? project.Name : project.Description;
                return string.IsNullOrEmpty(description) ? Name : description;
            }
            internal set { description = value; }
        }

        public vbext_RefKind Type { get; }

        /// <summary>True when the referenced file is missing (or the referenced project was closed).</summary>
        public bool IsBroken => project != null ? !project.Vbe.ProjectList.Contains(project) : !File.Exists(FullPath);

        public bool BuiltIn => false;

        public References Collection => collection;
    }

    /// <summary>Reads the library GUID, version and help string of an MSFT type library (layout as documented by Wine's typelib.h).</summary>
    internal static class TypeLibraryHeader
    {
        static readonly byte[] Signature = { 0x4D, 0x53, 0x46, 0x54, 0x02, 0x00, 0x01, 0x00 }; // "MSFT", 0x00010002

        internal static void Read(string path, VbeReference reference)
        {
            byte[] bytes = File.ReadAllBytes(path);
            int start = IndexOf(bytes, Signature);
            if (start < 0) return;
            try
            {
                int posGuid = Int32(bytes, start + 0x08);
                int varFlags = Int32(bytes, start + 0x14);
                int version = Int32(bytes, start + 0x18);
                int typeInfoCount = Int32(bytes, start + 0x20);
                int helpString = Int32(bytes, start + 0x24);
                int segmentDirectory = start + 0x54 + ((varFlags & 0x100) != 0 ? 4 : 0) + 4 * typeInfoCount;
                int guidTable = start + Int32(bytes, segmentDirectory + 5 * 16);
                int stringTable = start + Int32(bytes, segmentDirectory + 8 * 16);

                reference.Major = version & 0xFFFF;
                reference.Minor = (version >> 16) & 0xFFFF;
                if (posGuid >= 0)
                {
                    byte[] guid = new byte[16];
                    Array.Copy(bytes, guidTable + posGuid, guid, 0, 16);
                    reference.Guid = new Guid(guid).ToString("B").ToUpperInvariant();
                }
                if (helpString >= 0)
                {
                    int length = bytes[stringTable + helpString] | (bytes[stringTable + helpString + 1] << 8);
                    reference.Description = Encoding.Default.GetString(bytes, stringTable + helpString + 2, length);
                }
            }
            catch (ArgumentException)
            {
                // a truncated or foreign layout: keep what was read
            }
            catch (IndexOutOfRangeException)
            {
            }
        }

        static int Int32(byte[] bytes, int offset)
        {
            return BitConverter.ToInt32(bytes, offset);
        }

        static int IndexOf(byte[] bytes, byte[] pattern)
        {
            for (int i = 0; i + pattern.Length <= bytes.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && bytes[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
