using System;
using System.IO;

namespace CalsaFen.Tests
{
    /// <summary>
    /// The sample sources of the tests (tests/VsSolution, tests/CalsaFen.Tests/VbeProject), copied beside the tests.
    /// </summary>
    internal static class SampleFolder
    {
        /// <summary>
        /// A copy of the sample folder of that name, with its subfolders, in a temporary folder of its own; the test
        /// deletes that parent folder.
        /// </summary>
        internal static string Copy(string name)
        {
            // The GUID folder is the parent, so callers delete Path.GetDirectoryName of the
            // result. The copy itself keeps the sample's own name.
            string folder = Path.Combine(Path.GetTempPath(), "CalsaFenTests", Guid.NewGuid().ToString("N"), name);
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // The +1 skips the separator after source; source has none at its end because
                // Path.Combine adds only one between the parts.
                string target = Path.Combine(folder, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return folder;
        }
    }
}
