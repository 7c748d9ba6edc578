using System;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Core
{
    /// <summary>
    /// A command that works on the documents of the host: it has a name, a bitmap, what it requires
    /// (an active code window, document or project) and how its button is shown.
    /// </summary>
    internal abstract class DocumentCommand
    {
        protected readonly IOperatingSystem operatingSystemDependencies;
        protected readonly AddinHost services;
        /// <summary>
        /// The same application object as host; both fields are set from one argument.
        /// </summary>
        protected readonly HostExtension hostDocuments;
        protected CommandFlags targetSupport;

        private readonly HostExtension host;
        private readonly ProviderContext context;

        protected DocumentCommand(IOperatingSystem operatingSystem, HostExtension application, AddinHost addInServices, ProviderContext providerContext,
            string name, int bitmap, CommandFlags requirements, CommandFlags options, ExportFlags exportFlags, SaveMode buttonStyle)
        {
            this.operatingSystemDependencies = operatingSystem;
            this.host = application;
            this.hostDocuments = application;
            this.services = addInServices;
            this.context = providerContext;
            this.Name = name;
            this.Bitmap = bitmap;
            this.Requirements = requirements;
            this.Options = options;
            this.ExportFlags = exportFlags;
            this.ButtonStyle = buttonStyle;
            // Starts as Itself; a derived command widens it to offer the command in more menus.
            this.targetSupport = CommandFlags.Itself;
        }

        internal string Name { get; private set; }

        internal int Bitmap { get; private set; }

        /// <summary>
        /// What must be active for the command to run: a code window, a document, a project.
        /// </summary>
        internal CommandFlags Requirements { get; private set; }

        internal CommandFlags Options { get; private set; }

        internal ExportFlags ExportFlags { get; private set; }

        internal SaveMode ButtonStyle { get; private set; }

        /// <summary>
        /// Where the command is offered: its own menu, the add-in's global menu, the host application's menu.
        /// </summary>
        internal CommandFlags TargetSupport
        {
            get
            {
                return this.targetSupport;
            }
        }

        internal HostExtension Host
        {
            get
            {
                return this.host;
            }
        }

        internal AddinHost Services
        {
            get
            {
                return this.services;
            }
        }

        internal ProviderContext Context
        {
            get
            {
                return this.context;
            }
        }

        /// <summary>
        /// The caption of the command in the menus.
        /// </summary>
        internal string Title
        {
            get
            {
                return this.GetTitle();
            }
        }

        protected virtual string GetTitle()
        {
            // The resource key is "TextCommand" plus the name, so a command named "Export" reads
            // "TextCommandExport".
            return this.services.Strings.Format("TextCommand" + this.Name);
        }

        /// <summary>
        /// Run the command, reporting an unexpected error through the host.
        /// </summary>
        internal void Run(object[] parameters)
        {
            try
            {
                // Every run executes with left alignment; Run passes no other mode.
                this.Execute(AlignmentMode.Left, parameters);
            }
            catch (Exception ex)
            {
                // Fatal exceptions propagate unchanged and are never reported as command errors.
                if (ExceptionFilter.IsFatal(ex))
                {
                    throw;
                }
                // The cursor is reset first, so a wait cursor the command may have set is not
                // shown over the error report.
                Cursor.Current = Cursors.Default;
                this.host.HandleException(ex, this.Name);
            }
        }

        protected abstract void Execute(AlignmentMode alignment, object[] parameters);
    }
}
