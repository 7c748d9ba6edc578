using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// What the two host contexts (the VBA editor's HostContext and Visual Studio's PackageHost) do alike: the OS layer,
    /// the add-in's strings and messages, error reports, the commands' saved contexts, the
    /// add-in's folder, the properties of the host's COM objects and the registered type libraries.
    /// </summary>
    internal abstract class HostContextBase : IWin32Window
    {
        protected readonly IOperatingSystem operatingSystem;
        protected readonly StringResourceProvider strings = new StringResourceProvider();
        protected readonly DialogService dialogs;
        private readonly CommandContextStore contexts = new CommandContextStore();
        private CalsaFen.Adapters.ElementTextBase kindTexts;
        private ErrorMode2 errorMode;

        protected HostContextBase(IOperatingSystem operatingSystem)
        {
            this.operatingSystem = operatingSystem;
            // Built from operatingSystem.FileSystem, so the constructor needs a non-null
            // operatingSystem.
            this.dialogs = new DialogService(operatingSystem.FileSystem, ButtonImageMode.VisualStudio);
        }

        public IOperatingSystem OperatingSystem
        {
            get { return this.operatingSystem; }
        }

        public IntPtr Handle
        {
            // Lets the context act as the owner window of dialogs, with the handle the host gives.
            get { return this.MainWindowHandle; }
        }

        /// <summary>
        /// The window handle of the host's main window.
        /// </summary>
        internal abstract IntPtr MainWindowHandle { get; }

        public CommandContextStore Contexts
        {
            get { return this.contexts; }
        }

        public void FileOperationNotification()
        {
        }

        public void EndFileOperation()
        {
        }

        public string CurrentFolderPath
        {
            // The folder of the add-in's assembly, not the process's current directory.
            get { return Path.GetDirectoryName(typeof(HostContextBase).Assembly.Location); }
        }

        /// <summary>
        /// A property of a COM object of the host, by name; null when the object has none.
        /// </summary>
        internal object ReadProperty(object target, string name)
        {
            object value = null;
            if (target != null)
            {
                try
                {
                    // Only missing members, failures inside the property and COM errors give null;
                    // any other exception propagates. Argument conversions use the invariant
                    // culture.
                    value = target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, null, CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is MissingMemberException || ex is TargetInvocationException || ex is COMException)
                {
                }
            }
            return value;
        }

        /// <summary>
        /// The type libraries registered on the system (HKEY_CLASSES_ROOT\TypeLib) whose files exist.
        /// </summary>
        public List<ILibrary> GetSummaries(ListFilter filter)
        {
            return TypeLibraryInfo.FindRegistered(this.operatingSystem);
        }

        /// <summary>
        /// How the add-in runs; while it keeps its messages to itself (integration tests, silent runs), they are
        /// written to CalsaFen8.log in the temporary folder.
        /// </summary>
        public ErrorMode2 ErrorMode
        {
            get
            {
                return this.errorMode;
            }
            set
            {
                this.errorMode = value;
                // Any other mode clears the log path, so messages are shown again.
                this.dialogs.LogFilePath = value == ErrorMode2.Test || value == ErrorMode2.Silent ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), ProductInfo.ProductName + ".log") : "";
            }
        }

        public string GetString(string name)
        {
            return this.strings.Format(name);
        }

        public string GetFormattedString(string name, params string[] arguments)
        {
            return this.strings.FormatWithArgs(name, arguments);
        }

        public CalsaFen.ObjectModel.ElementTextBase KindTexts
        {
            get
            {
                // Created on first read and reused afterwards.
                if (this.kindTexts == null)
                {
                    this.kindTexts = new CalsaFen.Adapters.ElementTextBase(this.strings);
                }
                return this.kindTexts;
            }
        }

        /// <summary>
        /// The messages of the add-in; a log file set on them makes the add-in quiet.
        /// </summary>
        internal DialogService Dialogs
        {
            get { return this.dialogs; }
        }

        public DialogResult ShowMessage(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return this.dialogs.ShowMessageAndGetResult(this.Owner, text, buttons, icon);
        }

        /// <summary>
        /// The owner of the add-in's message boxes: the host's main window, none when the host gives no window handle.
        /// </summary>
        private IWin32Window Owner
        {
            // A zero handle gives no owner, so message boxes are shown without a parent rather
            // than tied to an invalid window.
            get { return this.MainWindowHandle == IntPtr.Zero ? null : this; }
        }

        /// <summary>
        /// A new instance of the COM class registered under the class id; null when none is registered or it cannot start.
        /// </summary>
        protected static object CreateComClass(Guid classId)
        {
            object instance = null;
            // With false, an unresolvable class id gives null instead of an exception.
            Type type = Type.GetTypeFromCLSID(classId, false);
            if (type != null)
            {
                try
                {
                    // Only the three listed exception types give null; others propagate.
                    instance = Activator.CreateInstance(type);
                }
                catch (Exception ex) when (ex is COMException || ex is TargetInvocationException || ex is NotSupportedException)
                {
                }
            }
            return instance;
        }

        /// <summary>
        /// Report an error of the add-in: fatal errors go on, the others are shown with their message.
        /// </summary>
        public void HandleException(Exception exception, string message = "")
        {
            // Fatal exceptions are rethrown before anything is shown.
            if (ExceptionFilter.IsFatal(exception))
            {
                throw exception;
            }
            // The caller's message comes first, then a blank line and the exception text. "Save
            // failed" with "Access denied." gives "Save failed\r\n\r\nAccess denied.".
            string text = string.IsNullOrEmpty(message) ? exception.Message : message + "\r\n\r\n" + exception.Message;
            this.dialogs.ShowMessage(this.Owner, text, MessageBoxIcon.Error);
        }
    }
}
