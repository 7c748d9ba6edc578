using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// How a file is deleted.
    /// </summary>
    internal enum DeleteMode
    {
        Default = 0
    }

    /// <summary>
    /// File and folder operations of the VBE host, through the operating system layer.
    /// </summary>
    internal static class VbFileHelper
    {
        internal static bool FolderExists(IFileSystem fileSystem, string folder)
        {
            return fileSystem.ExistsDirectory(folder);
        }

        internal static void CreateFolder(IFileSystem fileSystem, string folder)
        {
            fileSystem.CreateDirectory(folder);
        }

        /// <summary>
        /// Deletes the folder with its files.
        /// </summary>
        internal static void DeleteFolder(IFileSystem fileSystem, string folder)
        {
            fileSystem.DeleteDirectory(folder);
        }

        internal static void CopyFile(IFileSystem fileSystem, string source, string destination, bool overwrite)
        {
            fileSystem.CopyFile(source, destination, overwrite);
        }

        internal static bool IsReadOnly(IFileSystem fileSystem, string fileName)
        {
            // A missing file is not read-only. The existence check keeps the attribute query from
            // running on a path that is not there.
            return fileSystem.ExistsFile(fileName) && fileSystem.IsReadOnlyFile(fileName);
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        internal static void DeleteFile(IFileSystem fileSystem, string fileName, DeleteMode mode)
        {
            // A missing file is not an error, so deleting twice is harmless.
            if (fileSystem.ExistsFile(fileName))
            {
                fileSystem.DeleteFile(fileName);
            }
        }
    }
}
