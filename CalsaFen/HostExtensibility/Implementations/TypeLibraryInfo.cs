using System;
using System.Collections.Generic;
using Microsoft.Win32;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// A registered type library: its GUID, version and file.
    /// </summary>
    internal class TypeLibraryInfo : ILibrary
    {
        private TypeLibraryInfo(string guid, string version, string location)
        {
            this.Guid = guid;
            this.Version = version;
            this.Location = location;
        }

        public string Guid { get; }

        public string Version { get; }

        public string Location { get; }

        /// <summary>
        /// The library of the given GUID and version ("major.minor") held in the file at path.
        /// </summary>
        internal static TypeLibraryInfo CreateIfFileExists(IOperatingSystem operatingSystem, HostContext context, string guid, string version, string path)
        {
            string libraryFile;
            int libraryIndex;
            // Only the file part is checked for existence; the resource index, if any, stays in
            // the Location kept below.
            SplitLibraryPath(path, out libraryFile, out libraryIndex);
            return operatingSystem.FileSystem.ExistsFile(libraryFile) ? new TypeLibraryInfo(guid, version, path) : null;
        }

        /// <summary>
        /// The type libraries registered on the system (HKEY_CLASSES_ROOT\TypeLib) whose files exist.
        /// </summary>
        internal static List<ILibrary> FindRegistered(IOperatingSystem operatingSystem)
        {
            List<ILibrary> libraries = new List<ILibrary>();
            IRegistry registry = operatingSystem.Registry;
            // A missing TypeLib key gives null subkeys, which are read here as an empty list; the
            // same holds for each GUID below.
            foreach (string guid in registry.GetSubkeys(RegistryHive.ClassesRoot, "TypeLib") ?? new string[0])
            {
                string guidKey = "TypeLib\\" + guid;
                foreach (string version in registry.GetSubkeys(RegistryHive.ClassesRoot, guidKey) ?? new string[0])
                {
                    // Only the locale 0 win32 entry is read (TypeLib\{guid}\{version}\0\win32); a
                    // version without it, or with an empty default value, is skipped.
                    string path = registry.GetValue(RegistryHive.ClassesRoot, guidKey + "\\" + version + "\\0\\win32", "", "");
                    if (!string.IsNullOrEmpty(path))
                    {
                        ILibrary library = CreateIfFileExists(operatingSystem, null, guid, version, path);
                        if (library != null)
                        {
                            libraries.Add(library);
                        }
                    }
                }
            }
            return libraries;
        }

        /// <summary>
        /// Splits a type library path into its file and the index of the library resource in it
        /// ("C:\App\app.exe\3" is resource 3 of app.exe; a plain file is resource 1).
        /// </summary>
        internal static void SplitLibraryPath(string path, out string libraryFile, out int libraryIndex)
        {
            libraryFile = path;
            libraryIndex = 1;
            int separator = path.LastIndexOf('\\');
            int index;
            // The part after the last backslash counts as an index only when it parses as an
            // integer: "C:\App\app.exe\3" gives "C:\App\app.exe" and 3, while "C:\App\app.tlb"
            // keeps the whole path and 1.
            if (separator > 0 && int.TryParse(path.Substring(separator + 1), out index))
            {
                libraryFile = path.Substring(0, separator);
                libraryIndex = index;
            }
        }
    }
}
