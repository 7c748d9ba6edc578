/*
 * Implements IFileSystem over System.IO, mostly as thin wrappers that let the framework's
 * exceptions propagate. A few methods add their own handling: the read-only helpers work only on
 * the ReadOnly attribute bit, binary files are read and written whole, and the metadata getters
 * fall back to DateTime.MinValue or 0 when the file does not exist.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

using Microsoft.Win32;

using OperatingSystemDependencies.Interfaces;
using OperatingSystemDependencies.Libraries;
using OperatingSystemDependencies;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealFileSystem : IFileSystem
    {
        public void SetFileReadOnly(string fileFullName, bool value)
        {
            FileAttributes attributes;

            attributes = File.GetAttributes(fileFullName);
            // Sets or clears only the ReadOnly bit and keeps every other attribute. Example:
            // Archive|ReadOnly with value false becomes Archive.
            attributes = value ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly;

            File.SetAttributes(fileFullName, attributes);
        }

        public bool IsReadOnlyFile(string fileFullName)
        {
            bool isReadOnly = false;

            if ((File.GetAttributes(fileFullName) & FileAttributes.ReadOnly) != 0)
            {
                isReadOnly = true;
            }

            return isReadOnly;
        }

        public byte[] LoadBinaryFile(string fileFullName)
        {
            FileStream fileStream;
            byte[] fileContentAsBytes = null;

            // Sizes an array to the file's length and fills it with one Read call. The using block
            // closes the stream even if reading throws.
            fileStream = File.OpenRead(fileFullName);

            using (fileStream)
            {
                int length;

                length = (int)fileStream.Length;
                fileContentAsBytes = new byte[length];
                fileStream.Read(fileContentAsBytes, 0, length);
            }

            return fileContentAsBytes;
        }

        public void SaveBinaryFile(string fileFullName, byte[] fileContent)
        {
            // The null check comes before File.Create, so a null argument does not leave an empty
            // file behind.
            if (fileContent == null)
            {
                throw new ArgumentNullException("fileContent");
            }

            FileStream fileStream;

            // File.Create truncates an existing file or creates a new one, so the new content
            // fully replaces the old. The finally block disposes the stream even if Write throws.
            fileStream = File.Create(fileFullName);

            try
            {
                fileStream.Write(fileContent, 0, fileContent.Length);
            }
            finally
            {
                fileStream.Dispose();
            }
        }

        public string LoadTextFile(string fileFullName)
        {
            // With no encoding given, File.ReadAllText detects a byte order mark and otherwise
            // reads UTF-8.
            return File.ReadAllText(fileFullName);
        }

        public string LoadTextFile(string fileFullName, Encoding encoding)
        {
            return File.ReadAllText(fileFullName, encoding);
        }

        public void SaveTextFile(string fileFullName, string fileContent, Encoding encoding)
        {
            File.WriteAllText(fileFullName, fileContent, encoding);
        }

        public void CopyFile(string sourceFileFullName, string destinationFileFullName, bool overwrite)
        {
            File.Copy(sourceFileFullName, destinationFileFullName, overwrite);
        }

        public DateTime GetFileLastWriteTime(string path)
        {
            // Returns DateTime.MinValue for a missing file instead of throwing; LastWriteTime is
            // in local time.
            DateTime fileLastWriteTime = DateTime.MinValue;

            if (ExistsFile(path))
            {
                FileInfo fileInfo = new FileInfo(path);

                fileLastWriteTime = fileInfo.LastWriteTime;
            }

            return fileLastWriteTime;
        }

        public long GetFileSize(string path)
        {
            // Returns 0 for a missing file, so an empty file and an absent file look the same to
            // callers.
            long fileSize = 0;

            if (this.ExistsFile(path))
            {
                FileInfo fileInfo = new FileInfo(path);

                fileSize = fileInfo.Length;
            }

            return fileSize;
        }

        public void CreateDirectory(string path)
        {
            // Creates every missing parent directory and does nothing if the path already exists.
            Directory.CreateDirectory(path);
        }

        public string TempPath
        {
            get
            {
                return Path.GetTempPath();
            }
        }

        public string[] GetFilesFromPath(string path)
        {
            return Directory.GetFiles(path);
        }

        public string[] GetFilesFromPath(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public string[] GetDirectoriesFromPath(string path)
        {
            return Directory.GetDirectories(path);
        }

        public string[] GetDirectoriesFromPath(string path, string searchPattern)
        {
            return Directory.GetDirectories(path, searchPattern);
        }

        public bool ExistsFile(string path)
        {
            return File.Exists(path);
        }

        public bool ExistsDirectory(string path)
        {
            return Directory.Exists(path);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void DeleteDirectory(string path)
        {
            // Recursive: deletes the directory together with all its files and subdirectories.
            Directory.Delete(path, true);
        }
    }
}
