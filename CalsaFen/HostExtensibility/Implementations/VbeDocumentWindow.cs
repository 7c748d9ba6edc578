/*
 * Presents one VBA editor Window to the core as a document window. The window kind checks compare
 * the window's Type with the designer and code window types. Selection and TextDocument both
 * locate the window's code pane through FindCodePane, which scans the editor's code panes.
 * ActivationState compares the window with the container's active window. The dirty, read-only,
 * view and editor members return fixed values.
 */
using System;
using CalsaFen.HostExtensibility.Abstractions;
using VBClassicExtensibility;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// One window of the VBA editor (a code window or a UserForm designer) as the core sees a document window.
    /// </summary>
    internal class VbeDocumentWindow : DocumentWindow, INamedItem
    {
        /// <summary>
        /// Supplies the editor container, for the active window and the code panes, and the COM
        /// helper used to find a module's component.
        /// </summary>
        private readonly HostContext hostContext;
        private readonly Window window;

        internal VbeDocumentWindow(HostContext hostContext, Window window)
        {
            this.hostContext = hostContext;
            this.window = window;
        }

        public string Caption
        {
            get { return this.window.Caption; }
            set { }
        }

        public string Name
        {
            get { return this.window.Caption; }
        }

        public bool IsDesigner
        {
            get { return this.window.Type == vbext_WindowType.vbext_wt_Designer; }
        }

        public bool HasCodeModule
        {
            get { return this.window.Type == vbext_WindowType.vbext_wt_CodeWindow; }
        }

        public bool IsTextEditor
        {
            get { return this.HasCodeModule; }
        }

        public bool IsLoaded
        {
            get { return this.window.Visible; }
        }

        /// <summary>
        /// Code and designer windows are documents; the editor's other windows are not.
        /// </summary>
        public LayoutKind Document
        {
            get { return this.IsDesigner || this.HasCodeModule ? LayoutKind.Active : LayoutKind.Explicit; }
        }

        /// <summary>
        /// The editor saves modules with their project, not per window.
        /// </summary>
        public bool IsDirty
        {
            get { return false; }
        }

        public bool IsReadOnlyContext
        {
            get { return false; }
        }

        public bool HasDesignerView
        {
            get { return false; }
        }

        public ViewKind ActiveView
        {
            get { return ViewKind.Text; }
        }

        public string EditorProgId
        {
            get { return null; }
        }

        public WindowActivation ActivationState
        {
            get
            {
                // The window counts as active only when it is the object the container reports as
                // its ActiveWindow.
                Window active = this.hostContext.CalsafenContainer.ActiveWindow;
                return active == this.window ? WindowActivation.Active : WindowActivation.Inactive;
            }
        }

        /// <summary>
        /// The text selected in a code window; a designer window has a selection of controls, without text.
        /// </summary>
        public IWindowSelection Selection
        {
            get
            {
                // A designer has no text to report, so its selection has the forms designer
                // feature and empty text.
                if (this.IsDesigner)
                {
                    return new CodeSelection(HostFeature.FormsDesigner, "");
                }
                CodePane pane = this.FindCodePane();
                if (pane == null)
                {
                    return null;
                }
                // Lines and columns are 1-based, and the end column is treated as exclusive:
                // endColumn - 1 is the number of characters kept on the last line.
                pane.GetSelection(out int startLine, out int startColumn, out int endLine, out int endColumn);
                string[] lines = pane.CodeModule.get_Lines(startLine, endLine - startLine + 1).Split(new[] { "\r\n" }, StringSplitOptions.None);
                int last = lines.Length - 1;
                // The last line is cut before the first line, so both column values index the
                // untrimmed text. On a single line "Dim x As Long" with start 5 and end 6, the
                // first cut keeps "Dim x" and the second keeps "x". Math.Min caps columns past the
                // line's end.
                lines[last] = lines[last].Substring(0, Math.Min(endColumn - 1, lines[last].Length));
                lines[0] = lines[0].Substring(Math.Min(startColumn - 1, lines[0].Length));
                return new CodeSelection(HostFeature.VisualBasicClassic, string.Join("\r\n", lines));
            }
        }

        public DocumentModel TextDocument
        {
            get
            {
                CodePane pane = this.FindCodePane();
                if (pane == null)
                {
                    return null;
                }
                // When no component owns the pane's module, no document is returned.
                ComHandle<VBComponent> component = this.hostContext.ComHelper.GetComponentFromModule(pane.CodeModule);
                // Each call builds a new VbComponentItem and returns its code module.
                return component == null ? null : new VbComponentItem(this.hostContext.OperatingSystem, this.hostContext, component).CodeModule;
            }
        }

        /// <summary>
        /// Closes the window; the editor keeps unsaved changes in the project, so the mode changes nothing.
        /// </summary>
        public void Activate(ReadMode readMode)
        {
            this.window.Close();
        }

        public void Activate()
        {
            // Shows the window; it does not bring it to the front.
            this.window.Visible = true;
        }

        public bool Equals(IBaseOptions other)
        {
            VbeDocumentWindow otherWindow = other as VbeDocumentWindow;
            // Equal only to another wrapper of the same editor Window. Any other IBaseOptions, or
            // null, is unequal.
            return otherWindow != null && otherWindow.window == this.window;
        }

        public void Dispose()
        {
        }

        private CodePane FindCodePane()
        {
            // Only code windows have a pane, so other windows return null without scanning.
            if (!this.HasCodeModule)
            {
                return null;
            }
            CodePanes panes = this.hostContext.CalsafenContainer.CodePanes;
            // The CodePanes collection is indexed from 1 to Count, so index starts at 1.
            for (int index = 1; index <= panes.Count; index++)
            {
                CodePane pane = panes.Item(index);
                // A pane matches when its Window is this wrapper's window. When nothing matches,
                // callers get null and return null themselves.
                if (pane.Window == this.window)
                {
                    return pane;
                }
            }
            return null;
        }

        /// <summary>
        /// The selection of a window: the text selected in a code window, or a designer's selection.
        /// </summary>
        private class CodeSelection : IWindowSelection
        {
            internal CodeSelection(HostFeature selectionType, string text)
            {
                this.SelectionType = selectionType;
                this.Text = text;
            }

            public HostFeature SelectionType { get; }

            public string Text { get; }
        }
    }
}
