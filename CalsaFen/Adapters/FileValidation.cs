/*
 * Checks paths on the host's file system and, depending on the policy argument, shows an error
 * message through the PackageHost. ValidateWritableFile builds on ValidateFileExists, so a missing
 * file can produce the not-found message and then yields false without any read-only check.
 */
using System;
using System.Windows.Forms;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
    internal static class FileValidation
    {
        /// <summary>
        /// Test if a file is read-only and display a message if it's the case.
        /// </summary>
        internal static bool ValidateWritableFile(PackageHost adapter, string filename, LookupOptions2 fileNotFoundPolicy, AccessMode policyIfReadOnly)
        {
            // The result is true when the file is read-only, not when it is writable; an empty
            // name or a missing file gives false.
            bool readOnly = false;
            if (!String.IsNullOrEmpty(filename))
            {
                if (ValidateFileExists(adapter, filename, fileNotFoundPolicy))
                {
                    if (adapter.OperatingSystem.FileSystem.IsReadOnlyFile(filename))
                    {
                        readOnly = true;
                        // The read-only result is returned whatever the policy; only the message
                        // depends on AccessMode.Warn.
                        if (policyIfReadOnly == AccessMode.Warn)
                            adapter.ShowMessage(adapter.GetFormattedString("MsgFileIsReadOnly", filename), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            return readOnly;
        }

        internal static bool ValidateFileExists(PackageHost adapter, string filename, LookupOptions2 fileNotFoundPolicy)
        {
            bool exists = false;
            // An empty or null name returns false without any message.
            if (!String.IsNullOrEmpty(filename))
            {
                exists = adapter.OperatingSystem.FileSystem.ExistsFile(filename);
                if (!exists)
                {
                    // Any other policy stays silent and leaves the decision to the caller through
                    // the returned false.
                    if (fileNotFoundPolicy == LookupOptions2.DisplayErrorMessage)
                        adapter.ShowMessage(adapter.GetFormattedString("MsgFileNotFound", filename), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return exists;
        }

        internal static bool ValidateFolderExists(PackageHost adapter, string foldername, LookupOptions2 fileNotFoundPolicy)
        {
            bool exists = false;
            exists = false;
            // Unlike the file check, an empty folder name throws rather than returning false.
            if (String.IsNullOrEmpty(foldername))
                throw new InvalidOperationException("Folder name is null");

            exists = adapter.OperatingSystem.FileSystem.ExistsDirectory(foldername);
            if (!exists)
            {
                if (fileNotFoundPolicy == LookupOptions2.DisplayErrorMessage)
                    adapter.ShowMessage(adapter.GetFormattedString("MsgFolderNotFound", foldername), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return exists;
        }
    }
}
