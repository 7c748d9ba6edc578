/*
 * Shows messages and folder pickers, or stands in for them when no dialog should appear. A
 * non-empty LogFilePath sends message text to that file through the file-system dependency instead
 * of showing it. Otherwise Mode decides: VisualStudio shows real dialogs, while any other mode
 * throws for plain messages, returns fixed answers for questions and returns the given start
 * folder for folder browsing. Folder browsing first drives the WinForms open-file dialog through
 * reflection into its internal members so that it picks folders. If that fails inside a reflected
 * call, or on older systems, it uses FolderBrowserDialog instead.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    internal class DialogService : ErrorReporter
    {
        /// <summary>
        /// Used only to write message text when LogFilePath is set.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        internal DialogService(IFileSystem fileSystem, ButtonImageMode mode)
        {
            _fileSystem = fileSystem;
            Mode = mode;
        }

        /// <summary>
        /// An empty or null path means messages are not written to a file; any other value makes
        /// the logging branch win over Mode in both message methods.
        /// </summary>
        public string LogFilePath { get; set; } = "";
        public ButtonImageMode Mode { get; set; }

        /// <summary>
        /// Passes a null owner, which selects the owner-less MessageBox.Show overload below.
        /// </summary>
        public void ShowMessage(string text, MessageBoxIcon icon)
        {
            ShowMessage(null, text, icon);
        }

        public void ShowMessage(IWin32Window owner, string text, MessageBoxIcon icon)
        {
            // Zero sets no MessageBoxOptions flags; it is passed only so the full Show overload
            // can be used.
            MessageBoxOptions options = 0;
            if (!string.IsNullOrEmpty(LogFilePath))
            {
                // A failed write is swallowed, so in logging mode the call returns normally
                // whether or not the text reached the file.
                try
                {
                    _fileSystem.SaveTextFile(LogFilePath, text, Encoding.UTF8);
                }
                catch
                {
                }
            }
            else
            {
                if (Mode == ButtonImageMode.VisualStudio)
                {
                    if (owner == null)
                    {
                        MessageBox.Show(text, ProductInfo.ProductTitle, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1, options);
                    }
                    else
                    {
                        MessageBox.Show(owner, text, ProductInfo.ProductTitle, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1, options);
                    }
                }
                else
                {
                    // Outside VisualStudio mode no box is shown; the caller gets the message as an
                    // ExtensibilityException and must catch it.
                    throw new ExtensibilityException(text);
                }
            }
        }

        /// <summary>
        /// Returns the button the user pressed, or a fixed answer when no dialog is shown: OK
        /// whenever the text is logged, whatever buttons were asked for.
        /// </summary>
        public DialogResult ShowMessageAndGetResult(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            MessageBoxOptions options = 0;
            DialogResult result;
            if (!string.IsNullOrEmpty(LogFilePath))
            {
                result = DialogResult.OK;
                try
                {
                    _fileSystem.SaveTextFile(LogFilePath, text, Encoding.UTF8);
                }
                catch
                {
                }
            }
            else
            {
                if (Mode == ButtonImageMode.VisualStudio)
                {
                    result = MessageBox.Show(owner, text, ProductInfo.ProductTitle, buttons, icon, MessageBoxDefaultButton.Button1, options);
                }
                else
                {
                    // Fixed answers pick the accepting choice: OKCancel gives OK, and YesNo or
                    // YesNoCancel give Yes. Any other set falls to None; for example,
                    // MessageBoxButtons.OK in this mode returns None, not OK.
                    switch (buttons)
                    {
                        case MessageBoxButtons.OKCancel:
                            result = DialogResult.OK;
                            break;
                        case MessageBoxButtons.YesNo:
                        case MessageBoxButtons.YesNoCancel:
                            result = DialogResult.Yes;
                            break;
                        default:
                            result = DialogResult.None;
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a folder path ending in a backslash, or "" if the user cancels. Outside
        /// VisualStudio mode it returns initialDirectory unchanged, without adding a backslash.
        /// </summary>
        public string BrowseForFolder(IWin32Window owner, string description, string initialDirectory)
        {
            string result;
            if (Mode != ButtonImageMode.VisualStudio)
            {
                result = initialDirectory;
            }
            else
            {
                // Major version 6 or higher selects the folder-picking open dialog; lower versions
                // go straight to FolderBrowserDialog.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    try
                    {
                        result = VistaFolderBrowserDialog(owner, description, initialDirectory);
                    }
                    catch (TargetInvocationException)
                    {
                        result = OldFolderBrowserDialog(owner, description, initialDirectory);
                    }
                }
                else
                {
                    result = OldFolderBrowserDialog(owner, description, initialDirectory);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the native file dialog through internal WinForms members, adds the pick-folders
        /// option, hooks the dialog events so FileName gets filled, shows it, and unhooks it
        /// afterwards. Returns "" unless Show reports S_OK. Requires a non-null owner, because
        /// owner.Handle is read for Show.
        /// </summary>
        private static string VistaFolderBrowserDialog(IWin32Window owner, string description, string initialDirectory)
        {
            string result = "";
            const int S_OK = 0;
            OpenFileDialog fileDialog = new OpenFileDialog();
            using (fileDialog)
            {
                fileDialog.Title = description;
                fileDialog.InitialDirectory = initialDirectory;
                fileDialog.Filter = "Folders|\n";
                fileDialog.AddExtension = false;
                fileDialog.CheckFileExists = false;
                fileDialog.DereferenceLinks = true;
                fileDialog.Multiselect = false;
                Type fileDialogType = fileDialog.GetType();
                Assembly assembly = fileDialogType.Assembly;
                Type iFileDialogType = assembly.GetType("System.Windows.Forms.FileDialogNative+IFileDialog");
                MethodInfo createVistaDialogMethodInfo = fileDialogType.GetMethod("CreateVistaDialog", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                // Creates the native dialog object, and OnBeforeVistaDialog then copies the
                // properties set above onto it. That is why Title, InitialDirectory and the other
                // settings must be set first.
                object dialog = createVistaDialogMethodInfo.Invoke(fileDialog, null);
                MethodInfo onBeforeVistaDialogMethodInfo = fileDialogType.GetMethod("OnBeforeVistaDialog", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                onBeforeVistaDialogMethodInfo.Invoke(fileDialog, new[] {dialog});
                Type fileDialogBaseType = typeof(FileDialog);
                MethodInfo getOptionsMethodInfo = fileDialogBaseType.GetMethod("GetOptions", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                // Reads the option bits the managed dialog computed and ORs in FOS_PICKFOLDERS,
                // keeping the other bits, so the native dialog selects folders instead of files.
                uint options = (uint) getOptionsMethodInfo.Invoke(fileDialog, null);
                Type fosType = assembly.GetType("System.Windows.Forms.FileDialogNative+FOS");
                FieldInfo pickFoldersFieldInfo = fosType.GetField("FOS_PICKFOLDERS");
                uint pickFolders = (uint) pickFoldersFieldInfo.GetValue(null);
                options |= pickFolders;
                MethodInfo setOptionsMethodInfo = iFileDialogType.GetMethod("SetOptions", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                setOptionsMethodInfo.Invoke(dialog, new object[] {options});
                Type vistaDialogEventsType = assembly.GetType("System.Windows.Forms.FileDialog+VistaDialogEvents");
                ConstructorInfo vistaDialogEventsConstructorInfo = vistaDialogEventsType.GetConstructor(new[] {fileDialogBaseType});
                // The events object is bound to fileDialog; it is what fills fileDialog.FileName
                // from the native selection.
                object adviseParametersWithOutputValue = vistaDialogEventsConstructorInfo.Invoke(new object[] {fileDialog});
                // The second slot stands for Advise's out parameter. Reflection writes the cookie
                // back into this array, which is why it is read from parameters[1] after the call.
                object[] parameters = {adviseParametersWithOutputValue, 0u};
                MethodInfo adviseMethodInfo = iFileDialogType.GetMethod("Advise", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                adviseMethodInfo.Invoke(dialog, parameters);
                uint adviseCookie = (uint) parameters[1];
                try
                {
                    MethodInfo showMethodInfo = iFileDialogType.GetMethod("Show", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    // S_OK is zero; any other return, such as a cancel, leaves result as "".
                    int intResult = (int) showMethodInfo.Invoke(dialog, new object[] {owner.Handle});
                    if (intResult == S_OK)
                    {
                        result = fileDialog.FileName;
                        // Example: a selection of C:\Temp becomes C:\Temp\, while C:\ already ends
                        // in a backslash and stays as it is.
                        if (!result.EndsWith("\\", StringComparison.Ordinal))
                        {
                            result += "\\";
                        }
                    }
                }
                finally
                {
                    // Unadvise runs even if Show throws, using the cookie from Advise. KeepAlive
                    // keeps the events object reachable until after the unhooking.
                    MethodInfo unadviseMethodInfo = iFileDialogType.GetMethod("Unadvise", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    unadviseMethodInfo.Invoke(dialog, new object[] {adviseCookie});
                    GC.KeepAlive(adviseParametersWithOutputValue);
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the classic folder browser seeded with initialDirectory. Returns the chosen path
        /// with a trailing backslash, or "" on any result other than OK.
        /// </summary>
        private static string OldFolderBrowserDialog(IWin32Window owner, string description, string initialDirectory)
        {
            string result = "";
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            using (folderBrowserDialog)
            {
                folderBrowserDialog.ShowNewFolderButton = true;
                folderBrowserDialog.Description = description;
                folderBrowserDialog.SelectedPath = initialDirectory;
                if (folderBrowserDialog.ShowDialog(owner) == DialogResult.OK)
                {
                    result = folderBrowserDialog.SelectedPath;
                    if (!result.EndsWith("\\", StringComparison.Ordinal))
                    {
                        result += "\\";
                    }
                }
            }
            return result;
        }
    }
};
