using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using CalsaFen.Core;
using System.Drawing;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using CalsaFen.ObjectModel;
using Microsoft.Win32;
using OperatingSystemDependencies.Interfaces;
using Office = Microsoft.Office.Core;
using StageKind = CalsaFen.ObjectModel.StageKind;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// The add-in itself: created by the add-in class of its host, it creates the services and the commands,
    /// registers the commands with the host, runs them by their names and reports the errors that reach it.
    /// The commands see it as their services (AddinHost).
    /// </summary>
    internal sealed class AddInController : AddinHost
    {
        private readonly IOperatingSystem operatingSystem;
        private readonly bool createCommandBars;
        private readonly Dictionary<string, Action<object[]>> commands = new Dictionary<string, Action<object[]>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, string>> captions = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, int> bitmaps = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Action> commandBarRemovals = new List<Action>();
        private HostExtension host;
        private StringResourceProvider templates;
        private PropertyAdapter options;
        private IOptionsStore optionsStore;
        private OptionsPathProvider folders;
        private CodeElementLocator icons;
        private CommandTargetResolver fonts;
        private DefaultTextTemplateCatalog index;

        /// <param name="operatingSystem">The OS layer.</param>
        /// <param name="messages">The spell checker of the host's messages (no command here checks spelling).</param>
        /// <param name="createCommandBars">Whether Initialize adds the add-in's menu and toolbar to the host.</param>
        internal AddInController(IOperatingSystem operatingSystem, IHostMessages messages, bool createCommandBars)
        {
            this.operatingSystem = operatingSystem;
            this.createCommandBars = createCommandBars;
        }

        /// <summary>
        /// Whether the services and commands are created.
        /// </summary>
        internal bool Initialized { get; private set; }

        /// <summary>
        /// Create the services and the commands and register the commands with the host.
        /// </summary>
        internal void Initialize(HostExtension application, ConnectionStage stage)
        {
            this.host = application;
            this.templates = new StringResourceProvider();
            this.templates.SetCulture(CultureInfo.CurrentUICulture);
            this.options = new PropertyAdapter(application);
            this.optionsStore = new RegistryOptionsStore(this.operatingSystem.Registry, application.ProductType);
            this.folders = new OptionsPathProvider(this, application.CurrentFolderPath);
            this.icons = new CodeElementLocator(application, this);
            this.fonts = new CommandTargetResolver(this.operatingSystem, application, this);
            this.index = new DefaultTextTemplateCatalog(application.SupportedFlags, this.templates);

            ProviderContext context = new ProviderContext(this.operatingSystem, application, this);
            this.AddExportCommand(new XmlExportCommand());
            this.AddExportCommand(new HtmlExportCommand());
            this.AddDocumentCommand(new InsertCodeElementHeaderCommand(this.operatingSystem, application, this, context));
            this.AddDocumentCommand(new AddSelectionToTeamLibraryCommand(this.operatingSystem, application, this, context));
            this.AddDocumentCommand(new AddSelectionToPersonalLibraryCommand(this.operatingSystem, application, this, context));
            this.AddDocumentCommand(new DocumentCloserCommand(this.operatingSystem, application, this, context, StageKind.Start, CommandNames.CloseAllWindows));
            this.AddDocumentCommand(new DocumentCloserCommand(this.operatingSystem, application, this, context, StageKind.Middle, CommandNames.CloseAllWindowsButActiveOne));
            this.AddDocumentCommand(new DocumentCloserCommand(this.operatingSystem, application, this, context, StageKind.Complete, CommandNames.CloseAllDesignerWindows));
            this.AddDocumentCommand(new DocumentCloserCommand(this.operatingSystem, application, this, context, StageKind.Finish, CommandNames.CloseAllCodeWindows));

            PackageHost package = application as PackageHost;
            HostContext editor = application as HostContext;
            if (package != null)
            {
                this.RegisterCommands(package);
            }
            else if (editor != null && this.createCommandBars)
            {
                this.RegisterCommands(editor);
            }
            this.Initialized = true;
        }

        private void AddExportCommand(ExportCommandBase command)
        {
            command.Host = this.host;
            CommandInfo info = command.Info;
            this.commands.Add(info.Name, arguments => command.Run(arguments == null ? CommandMode.Interactive : CommandMode.Batch, arguments));
            this.captions.Add(new KeyValuePair<string, string>(info.Name, info.Caption));
            this.bitmaps.Add(info.Name, info.Image);
        }

        private void AddDocumentCommand(DocumentCommand command)
        {
            this.commands.Add(command.Name, command.Run);
            this.captions.Add(new KeyValuePair<string, string>(command.Name, command.Title));
            this.bitmaps.Add(command.Name, command.Bitmap);
        }

        /// <summary>
        /// Visual Studio: a named command "CalsaFen8VS.[name]" for each command, with its button in the add-in's menu
        /// (a popup of the menu bar) and in its toolbar.
        /// </summary>
        private void RegisterCommands(PackageHost package)
        {
            CommandBarAdapter toolbar = null;
            ICommandBar menu = null;
            if (this.createCommandBars)
            {
                Microsoft.VisualStudio.CommandBars.CommandBars bars = (Microsoft.VisualStudio.CommandBars.CommandBars)((EnvDTE.DTE)package.Application).CommandBars;
                CommandBarAdapter menuBar = new CommandBarAdapter(package, package.BarInstance.GetCommandBar(bars, "MenuBar"));
                CommandBarItemBase popup = menuBar.AddPopup(ProductInfo.ShortProductName, ProductInfo.ShortProductName, PlacementKind.SameGroup, null, -1);
                menu = menuBar.FindSubBar(ProductInfo.ShortProductName);
                toolbar = new CommandBarAdapter(package, package.BarInstance.AddCommandBar(bars, ProductInfo.ShortProductName, Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarTop));
                this.commandBarRemovals.Add(popup.Delete);
                this.commandBarRemovals.Add(toolbar.DeleteBar);
            }
            foreach (KeyValuePair<string, string> command in this.captions)
            {
                DteCommandAdapter dteCommand = new DteCommandAdapter(package, command.Key);
                if (dteCommand.Register(command.Value, this.bitmaps[command.Key], null) && this.createCommandBars)
                {
                    dteCommand.AddButton(menu, -1);
                    dteCommand.AddButton(toolbar, -1);
                }
            }
        }

        /// <summary>
        /// The VBA editor: the add-in's toolbar with a button for each command (its image a blank placeholder: the
        /// art is not part of the sources), whose click runs the command.
        /// </summary>
        private void RegisterCommands(HostContext editor)
        {
            ComHandle<Office.CommandBars> bars = editor.ComHelper.GetCommandBars(editor.CalsafenContainer);
            ComHandle<Office.CommandBar> bar = editor.ComHelper.AddCommandBar(bars.Target, ProductInfo.ShortProductName, Office.MsoBarPosition.msoBarTop);
            bars.Release();
            ComHandle<Office.CommandBarControls> controls = editor.ComHelper.GetControls(bar.Target);
            foreach (KeyValuePair<string, string> command in this.captions)
            {
                string name = command.Key;
                CommandBarButtonItem button = new CommandBarButtonItem(this.operatingSystem.Clipboard, editor,
                    editor.ComHelper.AddControl(controls.Target, Office.MsoControlType.msoControlButton, controls.Target.Count + 1), name);
                using (Bitmap image = new Bitmap(16, 16))
                {
                    button.ApplyProperties(command.Value, SaveMode.image_and_caption, false, image, Color.Magenta);
                }
                button.SetClickHandler(() => this.RunClicked(editor, name));
                this.commandBarRemovals.Add(button.Delete);
            }
            controls.Release();
            this.commandBarRemovals.Add(() =>
            {
                bar.Target.Delete();
                bar.Release();
            });
        }

        private void RunClicked(HostContext editor, string name)
        {
            try
            {
                this.ExecuteInternalCommand(name);
            }
            catch (Exception ex)
            {
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                LogUnhandledException(editor, ex, "", "");
            }
        }

        /// <summary>
        /// Run a command from its menu or button.
        /// </summary>
        internal void ExecuteInternalCommand(string name)
        {
            this.GetCommand(name)(null);
        }

        /// <summary>
        /// Run a command with its argument (batch mode).
        /// </summary>
        internal void ExecuteInternalCommand(string name, string argument)
        {
            this.GetCommand(name)(new object[] { argument });
        }

        private Action<object[]> GetCommand(string name)
        {
            Action<object[]> command;
            if (!this.commands.TryGetValue(name ?? "", out command))
            {
                throw new ArgumentException("Unknown command: " + name, nameof(name));
            }
            return command;
        }

        internal CommandStatusFlags GetCommandStatus(string name)
        {
            CommandStatusFlags status = CommandStatusFlags.None;
            if (this.commands.ContainsKey(name ?? ""))
            {
                status = CommandStatusFlags.Supported | CommandStatusFlags.Enabled;
            }
            return status;
        }

        /// <summary>
        /// Report an error that reached the add-in class: shown in the error report form, or written to the log file
        /// of the host's messages when one is set (the add-in runs without its user).
        /// </summary>
        internal static void LogUnhandledException(HostContextBase host, Exception exception, string message, string details)
        {
            string text = string.IsNullOrEmpty(message) ? exception.Message : message;
            string report = string.IsNullOrEmpty(details) ? exception.ToString() : details + "\r\n\r\n" + exception;
            if (host == null)
            {
                Trace.WriteLine(text + "\r\n" + report, ProductInfo.ShortProductName);
            }
            else if (!string.IsNullOrEmpty(host.Dialogs.LogFilePath))
            {
                host.Dialogs.ShowMessage(host, text + "\r\n" + report, MessageBoxIcon.Error);
            }
            else
            {
                using (ErrorReportForm form = new ErrorReportForm(host.Dialogs))
                {
                    form.ShowDialog(host, text, exception.GetType().Name + ": " + exception.Message, report);
                }
            }
        }

        public void Dispose()
        {
            foreach (Action removal in this.commandBarRemovals)
            {
                removal();
            }
            this.commandBarRemovals.Clear();
            this.commands.Clear();
            this.captions.Clear();
            this.bitmaps.Clear();
            this.Initialized = false;
        }

        #region AddinHost

        public string HostName
        {
            get { return this.host.ProductType.ToString(); }
        }

        public void ShowMessage(string text, MessageBoxIcon icon)
        {
            this.host.ShowMessage(text, MessageBoxButtons.OK, icon);
        }

        public DialogResult ShowQuestion(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return this.host.ShowMessage(text, buttons, icon);
        }

        public IStringResourceProvider Strings
        {
            get { return this.templates; }
        }

        public PropertyProviderBase Properties
        {
            get { return this.options; }
        }

        CalsaFen.ObjectModel.ElementTextBase AddinHost.KindTexts
        {
            get { return this.host.KindTexts; }
        }

        public IOptionsStore OptionsStore
        {
            get { return this.optionsStore; }
        }

        public IOptionsPathProvider Folders
        {
            get { return this.folders; }
        }

        public CodeLocatorBase CodeLocator
        {
            get { return this.icons; }
        }

        public ICommandTargetResolver CommandTargets
        {
            get { return this.fonts; }
        }

        public TextTemplateCatalog TextTemplates
        {
            get { return this.index; }
        }

        /// <summary>
        /// Whether the add-in is registered for all the users of the machine (its key under HKEY_LOCAL_MACHINE).
        /// </summary>
        public bool IsInstalledForAllUsers
        {
            get { return this.operatingSystem.Registry.ExistsSubkey(RegistryHive.LocalMachine, this.host.RegistryRoot); }
        }

        /// <summary>
        /// The index of a kind's image in the code element images, which hold one image per ElementImage in its order.
        /// </summary>
        public int GetCountFor(ElementImage kind)
        {
            return (int)kind;
        }

        /// <summary>
        /// Whether a full name is the name searched for.
        /// </summary>
        public bool Contains(string name, string value)
        {
            return string.Equals(name, value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the selection (or the language of the window) is one the command accepts (NotRequired and Default
        /// accept any); when not, the message is shown as the level asks.
        /// </summary>
        public bool ValidateSelection(HostFeature selectionType, HostFeature requiredSelection, string selectedText, MessageLevel level)
        {
            bool valid = requiredSelection == HostFeature.NotRequired || requiredSelection == HostFeature.Default || (selectionType & requiredSelection) != 0;
            if (!valid && level == MessageLevel.Verbose)
            {
                this.ShowInvalidSelectionMessage(selectionType, requiredSelection, selectedText);
            }
            return valid;
        }

        public void ShowInvalidSelectionMessage(HostFeature selectionType, HostFeature requiredSelection, string windowName)
        {
            this.ShowMessage(this.templates.FormatWithArgs("MsgLanguageNotSupported", windowName), MessageBoxIcon.Exclamation);
        }

        #endregion
    }
}
