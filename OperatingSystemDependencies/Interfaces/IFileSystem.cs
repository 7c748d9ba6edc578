/*
 * Lists the file and directory operations the program needs: setting and reading the read-only
 * flag, loading and saving whole files as binary or text, copying, reading last-write time and
 * size, listing, existence checks and deletion. Every path is passed as a string. Callers depend
 * on this interface rather than on System.IO, so another implementation can take the place of the
 * real one.
 */
using System;
using System.Text;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IFileSystem
    {
        void SetFileReadOnly(string fileFullName, bool value);

        bool IsReadOnlyFile(string fileFullName);

        byte[] LoadBinaryFile(string fileFullName);

        void SaveBinaryFile(string fileFullName, byte[] fileContent);

        string LoadTextFile(string fileFullName);

        string LoadTextFile(string fileFullName, Encoding encoding);

        void SaveTextFile(string fileFullName, string fileContent, Encoding encoding);

        void CopyFile(string sourceFileFullName, string destinationFileFullName, bool overwrite);

        DateTime GetFileLastWriteTime(string path);

        long GetFileSize(string path);

        void CreateDirectory(string path);

        string TempPath { get; }

        string[] GetFilesFromPath(string path);

        string[] GetFilesFromPath(string path, string searchPattern);

        string[] GetDirectoriesFromPath(string path);

        string[] GetDirectoriesFromPath(string path, string searchPattern);

        bool ExistsFile(string path);

        bool ExistsDirectory(string path);

        void DeleteFile(string path);

        void DeleteDirectory(string path);
    }
}
