using System.Diagnostics;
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
    /// How a file or URL is opened by the shell.
    /// </summary>
    internal enum ShellOptions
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
            return fileSystem.ExistsFile(fileName) && fileSystem.IsReadOnlyFile(fileName);
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        internal static void DeleteFile(IFileSystem fileSystem, string fileName, DeleteMode mode)
        {
            if (fileSystem.ExistsFile(fileName))
            {
                fileSystem.DeleteFile(fileName);
            }
        }

        /// <summary>
        /// Opens a file or URL with the program the system associates with it.
        /// </summary>
        internal static void ShellExecute(string fileName, string verb, string arguments, ProcessWindowStyle windowStyle, ShellOptions options)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(fileName, arguments);
            startInfo.UseShellExecute = true;
            startInfo.Verb = verb;
            startInfo.WindowStyle = windowStyle;
            Process.Start(startInfo);
        }
    }
}
