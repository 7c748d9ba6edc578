/*
 * Exercises the real file system and registry behind IOperatingSystem: text and binary round
 * trips, read-only flags, answers for missing files, registry values and subkey trees, and two
 * fixed properties. xUnit makes a new instance for each test, so every test gets its own temporary
 * folder path and HKCU subkey from fresh GUIDs. Dispose removes both, whichever of them the test
 * created.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using OperatingSystemDependencies;
using OperatingSystemDependencies.Interfaces;
using Xunit;

namespace CalsaFen.Tests
{
    public class OperatingSystemTests : IDisposable
    {
        private readonly IOperatingSystem os = Factory.CreateRealOperatingSystem();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "calsafen-os-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A fresh GUID per instance keeps tests and runs from sharing registry values.
        /// </summary>
        private readonly string subkey = @"Software\CalsaFen Tests\" + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            // Some tests never create the folder, so it is deleted, with its files, only if it is
            // present.
            if (Directory.Exists(this.folder))
            {
                Directory.Delete(this.folder, true);
            }

            // Deleting the subkey also removes any children the subkey tree test created under it.
            if (this.os.Registry.ExistsSubkey(RegistryHive.CurrentUser, this.subkey))
            {
                this.os.Registry.DeleteSubkey(RegistryHive.CurrentUser, this.subkey);
            }
        }

        [Fact]
        public void TextFileAndRegistryValueRoundTrip()
        {
            this.os.FileSystem.CreateDirectory(this.folder);
            string file = Path.Combine(this.folder, "a.txt");
            this.os.FileSystem.SaveTextFile(file, "héllo", Encoding.UTF8);

            Assert.Equal("héllo", this.os.FileSystem.LoadTextFile(file, Encoding.UTF8));
            // The search pattern returns the full path of the one file, as Path.Combine built it.
            Assert.Equal(new[] { file }, this.os.FileSystem.GetFilesFromPath(this.folder, "*.txt"));

            this.os.Registry.SetValue(RegistryHive.CurrentUser, this.subkey, "Name", "value");
            Assert.Equal("value", this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey, "Name", ""));
        }

        [Fact]
        public void RegistryStoresBooleansAsDigitsAndFallsBackToDefaults()
        {
            this.os.Registry.SetValue(RegistryHive.CurrentUser, this.subkey, "Flag", true);
            // A true boolean is stored as the string "1" and can be read back both as text and as
            // a boolean.
            Assert.Equal("1", this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey, "Flag", ""));
            Assert.True(this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey, "Flag", false));

            this.os.Registry.SetValue(RegistryHive.CurrentUser, this.subkey, "Count", 7);
            Assert.Equal(7, this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey, "Count", 0));

            this.os.Registry.DeleteValue(RegistryHive.CurrentUser, this.subkey, "Count");
            // A deleted value, a missing subkey and an empty subkey path each yield the default
            // passed in, here 3 and 5.
            Assert.Equal(3, this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey, "Count", 3));
            Assert.Equal(5, this.os.Registry.GetValue(RegistryHive.CurrentUser, this.subkey + @"\Missing", "Count", 5));
            Assert.Equal(5, this.os.Registry.GetValue(RegistryHive.CurrentUser, "", "Count", 5));
        }

        [Fact]
        public void RegistrySubkeysAreListedAndDeletedAsATree()
        {
            // Listing a subkey that does not exist yet gives an empty list rather than an error.
            Assert.Empty(this.os.Registry.GetSubkeys(RegistryHive.CurrentUser, this.subkey));

            this.os.Registry.CreateSubkey(RegistryHive.CurrentUser, this.subkey + @"\One\Deep");
            this.os.Registry.CreateSubkey(RegistryHive.CurrentUser, this.subkey + @"\Two");
            // Names are lowered and sorted before comparing, so the test does not depend on the
            // order or case the registry returns, such as "One" becoming "one".
            Assert.Equal(new[] { "one", "two" }, this.os.Registry.GetSubkeys(RegistryHive.CurrentUser, this.subkey).Select(name => name.ToLowerInvariant()).OrderBy(name => name));

            this.os.Registry.DeleteSubkey(RegistryHive.CurrentUser, this.subkey + @"\One");
            // Deleting One removes its child Deep too, while its sibling Two stays.
            Assert.False(this.os.Registry.ExistsSubkey(RegistryHive.CurrentUser, this.subkey + @"\One\Deep"));
            Assert.True(this.os.Registry.ExistsSubkey(RegistryHive.CurrentUser, this.subkey + @"\Two"));
        }

        [Fact]
        public void FileSystemAnswersForMissingFilesAndRejectsNullContent()
        {
            string missing = Path.Combine(this.folder, "missing.bin");

            // A missing file reports size 0 and DateTime.MinValue instead of throwing; this test
            // never creates the folder.
            Assert.Equal(0, this.os.FileSystem.GetFileSize(missing));
            Assert.Equal(DateTime.MinValue, this.os.FileSystem.GetFileLastWriteTime(missing));
            // Null content is rejected before any file is written, as the next assertion confirms.
            Assert.Throws<ArgumentNullException>(() => this.os.FileSystem.SaveBinaryFile(missing, null));
            Assert.False(this.os.FileSystem.ExistsFile(missing));
        }

        [Fact]
        public void ReadOnlyFlagIsSetAndCleared()
        {
            this.os.FileSystem.CreateDirectory(this.folder);
            string file = Path.Combine(this.folder, "b.bin");
            this.os.FileSystem.SaveBinaryFile(file, new byte[] { 1, 2, 3 });

            this.os.FileSystem.SetFileReadOnly(file, true);
            Assert.True(this.os.FileSystem.IsReadOnlyFile(file));
            this.os.FileSystem.SetFileReadOnly(file, false);
            Assert.False(this.os.FileSystem.IsReadOnlyFile(file));
            Assert.Equal(new byte[] { 1, 2, 3 }, this.os.FileSystem.LoadBinaryFile(file));
        }

        [Fact]
        public void CodePageCannotBeSetAndRuntimeDirectoryEndsWithASeparator()
        {
            // Setting the code page, here to 1252, throws, so the property is read-only on this
            // implementation.
            Assert.Throws<NotSupportedException>(() => this.os.CodePage = 1252);
            // The runtime directory ends in a separator, so callers can append file names to it
            // directly.
            Assert.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), this.os.NetRuntimeDirectory);
            Assert.True(System.IO.Directory.Exists(this.os.NetRuntimeDirectory));
        }
    }
}
