/*
 * Resolves the window a host command should act on. GetWindow asks GetDocumentCore for a document
 * window and then takes its text document. GetDocumentCore gets the active window for a lookup
 * kind from the host extension and runs it through an activation check, IsValidWindowKind (with
 * IsValidTextEditor for text lookups) and IsValidSelection, in that order. A failed check skips
 * the later checks, and the caller gets null rather than an exception. Messages to the user are
 * shown only at Verbose level; other levels fail silently.
 */
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using LookupKind = CalsaFen.HostExtensibility.Abstractions.ScopeKind;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Adapters
{
    internal class CommandTargetResolver : ICommandTargetResolver
    {
        #region Fields

        /// <summary>
        /// Gives access to the registry; only IsValidTextEditor uses it, to name an unsupported
        /// editor in a message.
        /// </summary>
        private readonly IOperatingSystem operatingSystem;
        /// <summary>
        /// Supplies the active window for a lookup kind and the registry root under which editors
        /// are listed.
        /// </summary>
        private readonly HostExtension hostExtension;
        /// <summary>
        /// Source of localized strings, message boxes and selection validation.
        /// </summary>
        private readonly AddinHost host;

        #endregion

        #region Constructors

        internal CommandTargetResolver(IOperatingSystem os, HostExtension extension, AddinHost addinHost)
        {
            operatingSystem = os;
            hostExtension = extension;
            host = addinHost;
        }

        #endregion

        #region ICommandTargetResolver Members

        /// <summary>
        /// Returns the active document window only when it is active, matches the lookup kind and
        /// holds the required selection; otherwise it returns null. Failure messages and the
        /// reactivation of the found window happen only at Verbose level.
        /// </summary>
        public DocumentWindow GetDocumentCore(LookupKind kind, HostFeature requiredSelection, MessageLevel level)
        {
            DocumentWindow result = null;
            var valid = false;

            // May be null when no window of this kind is open. In that case valid stays false, so
            // only the no-window message can appear.
            var designer = hostExtension.GetActiveWindow(kind);
            if (designer == null)
            {
                // With no window there is nothing to name, so the generic message is used, with no
                // arguments.
                if (level == MessageLevel.Verbose)
                {
                    var msg = host.Strings.Format("MsgNoActiveDocumentWindow");
                    host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // If the window is not active, report it
                if (designer.ActivationState != WindowActivation.Active)
                {
                    if (level == MessageLevel.Verbose)
                    {
                        ShowNoActiveWindowMessage(kind, designer);
                    }
                }
                else
                {
                    valid = IsValidWindowKind(designer, kind, level);
                }
            }

            // Check if the selection is valid
            if (valid)
            {
                // Runs only for a window that is active and of the right kind, so a rejected
                // window never has its selection checked.
                valid = IsValidSelection(designer, requiredSelection, level);
            }

            if (valid)
            {
                result = designer;
            }
            else
            {
                // On any failure where a window was found, including an inactive one, Verbose mode
                // activates that window after its message has been shown.
                if (designer != null)
                {
                    if (level == MessageLevel.Verbose)
                    {
                        ((INamedItem) designer).Activate();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Narrows GetDocumentCore's result to its text document. Returns null when the window is
        /// rejected or has no text document.
        /// </summary>
        public DocumentModel GetWindow(LookupKind kind, HostFeature requiredSelection, MessageLevel level)
        {
            DocumentModel result = null;
            string msg = null;

            var designer = GetDocumentCore(kind, requiredSelection, level);
            if (designer != null)
            {
                result = designer.TextDocument;
                // A window that passed every check but has no text document still gives null here.
                if (result == null)
                {
                    if (level == MessageLevel.Verbose)
                    {
                        msg = host.Strings.FormatWithArgs("MsgNoActiveTextWindow", ((INamedItem) designer).Name);
                    }
                }
            }

            // The message is built in the branch above but shown here. It is set only at Verbose
            // level when the text document is missing.
            if (!string.IsNullOrEmpty(msg))
            {
                host.ShowMessage(msg, MessageBoxIcon.Exclamation);
            }

            return result;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Picks the message by lookup kind. Designer, Text and Code name the window; Any, Active,
        /// ActiveDocument and any other kind fall to the generic message without a name.
        /// </summary>
        private void ShowNoActiveWindowMessage(LookupKind kind, DocumentWindow window)
        {
            string msg;
            switch (kind)
            {
                case LookupKind.Designer:
                    msg = host.Strings.FormatWithArgs("MsgNoActiveDesignerWindow", ((INamedItem) window).Name);
                    break;
                case LookupKind.Text:
                    msg = host.Strings.FormatWithArgs("MsgNoActiveTextWindow", ((INamedItem) window).Name);
                    break;
                case LookupKind.Code:
                    msg = host.Strings.FormatWithArgs("MsgNoActiveCodeWindow", ((INamedItem) window).Name);
                    break;
                default:
                    msg = host.Strings.Format("MsgNoActiveDocumentWindow");
                    break;
            }

            host.ShowMessage(msg, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Any, Active and ActiveDocument accept every window. Designer needs IsDesigner, Code
        /// needs HasCodeModule, and Text is handed to IsValidTextEditor. A kind with no case leaves
        /// the result false and shows no message.
        /// </summary>
        private bool IsValidWindowKind(DocumentWindow window, LookupKind kind, MessageLevel level)
        {
            var valid = false;
            switch (kind)
            {
                // Accept any designer
                case LookupKind.Any:
                case LookupKind.Active:
                case LookupKind.ActiveDocument:
                    valid = true;
                    break;

                // Check if it's a form
                case LookupKind.Designer:
                    if (window.IsDesigner)
                    {
                        valid = true;
                    }
                    else
                    {
                        if (level == MessageLevel.Verbose)
                        {
                            // These messages name the window by its Caption, whereas the other
                            // helpers pass the INamedItem Name.
                            var msg = host.Strings.FormatWithArgs("MsgNoActiveDesignerWindow", window.Caption);
                            host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                        }
                    }
                    break;

                // Check if it's a module
                case LookupKind.Code:
                    if (window.HasCodeModule)
                    {
                        valid = true;
                    }
                    else
                    {
                        if (level == MessageLevel.Verbose)
                        {
                            var msg = host.Strings.FormatWithArgs("MsgNoActiveCodeWindow", window.Caption);
                            host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                        }
                    }
                    break;

                // Check if it's a text/xml/xaml editor
                case LookupKind.Text:
                    valid = IsValidTextEditor(window, level);
                    break;
            }

            return valid;
        }

        /// <summary>
        /// Passes when no selection is required. Otherwise a window without a selection object
        /// fails, and an existing selection is judged by the host from its type and text.
        /// </summary>
        private bool IsValidSelection(DocumentWindow window, HostFeature requiredSelection, MessageLevel level)
        {
            var valid = false;
            if (requiredSelection == HostFeature.NotRequired)
            {
                valid = true;
            }
            else
            {
                var selection = window.Selection;
                if (selection == null)
                {
                    // No selection
                    if (level == MessageLevel.Verbose)
                    {
                        // Reports the current selection as HostFeature.None, because there is no
                        // selection object to take a type from.
                        host.ShowInvalidSelectionMessage(HostFeature.None, requiredSelection, ((INamedItem) window).Name);
                    }
                }
                else
                {
                    var selType = selection.SelectionType;
                    var selectedText = selection.Text;
                    // The message level is passed on to the host's check along with the selection
                    // type and text.
                    valid = host.ValidateSelection(selType, requiredSelection, selectedText, level);
                }
            }

            return valid;
        }

        /// <summary>
        /// A text editor passes unless it also has a designer view that is not currently showing
        /// its text view. A window that is not a text editor always fails, and at Verbose level
        /// gets one of two messages.
        /// </summary>
        private bool IsValidTextEditor(DocumentWindow window, MessageLevel level)
        {
            string editorProgId = null;
            var valid = false;
            if (window.IsTextEditor)
            {
                if (window.HasDesignerView)
                {
                    if (window.ActiveView == ViewKind.Text)
                    {
                        valid = true;
                    }
                    else
                    {
                        if (level == MessageLevel.Verbose)
                        {
                            var msg = host.Strings.FormatWithArgs("MsgNoActiveTextView", ((INamedItem) window).Name);
                            host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                        }
                    }
                }
                else
                {
                    valid = true;
                }
            }
            else
            {
                if (level == MessageLevel.Verbose)
                {
                    var desProgId = window.EditorProgId; // Get the editor pane prog ID
                    if (!string.IsNullOrEmpty(desProgId))
                    {
                        // Looks up a readable editor name for the message in the local machine
                        // hive, under the host's registry root, Editors and the window's editor
                        // prog ID, passing empty strings as value name and fallback.
                        editorProgId = operatingSystem.Registry.GetValue(Microsoft.Win32.RegistryHive.LocalMachine, hostExtension.RegistryRoot + "\\Editors\\" + desProgId, "", "");
                    }
                    // With no prog ID or no registry entry the name stays null or empty, and the
                    // plain no-text-window message is shown instead.
                    if (!string.IsNullOrEmpty(editorProgId))
                    {
                        var msg = host.Strings.FormatWithArgs("MsgEditorNotSupported", editorProgId);
                        host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        var msg = host.Strings.FormatWithArgs("MsgNoActiveTextWindow", ((INamedItem) window).Name);
                        host.ShowMessage(msg, MessageBoxIcon.Exclamation);
                    }
                }
            }
            return valid;
        }

        #endregion


    }
}
