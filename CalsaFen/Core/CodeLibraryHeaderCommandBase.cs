using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.Core
{
    /// <summary>
    /// The options of one run of a command, chosen by the user.
    /// </summary>
    internal abstract class CommandOptions
    {
    }

    /// <summary>
    /// The closing of documents decided for the host: when the host application exits, only the document windows close.
    /// </summary>
    internal class CloseOptions
    {
        internal bool ApplicationExitRequested { get; set; }
    }

    /// <summary>
    /// A command that inserts a text into the code element at the cursor of the active code window:
    /// it resolves the element, checks the cursor, lets the user choose the text and inserts it.
    /// </summary>
    internal abstract class CodeLibraryHeaderCommandBase : DocumentCommand
    {
        protected CodeLibraryHeaderCommandBase(IOperatingSystem operatingSystem, HostExtension application, AddinHost addInServices, ProviderContext providerContext,
            string name, int bitmap, CommandFlags requirements, CommandFlags options)
            : base(operatingSystem, application, addInServices, providerContext, name, bitmap, requirements, options, ExportFlags.Headers, SaveMode.Default)
        {
        }

        /// <summary>
        /// Returning null ends the command without changes.
        /// </summary>
        protected abstract CodeElementTarget ResolveTarget(DocumentModel window, CodeCursor cursorPosition);

        /// <summary>
        /// Execute calls this without options, so implementations must accept null; returning false
        /// ends the command.
        /// </summary>
        protected abstract bool ValidateCursor(CodeElementTarget target, CommandOptions options = null);

        /// <summary>
        /// Execute goes on only when the result is a CodeElementHeader; null or any other options
        /// type ends the command.
        /// </summary>
        protected abstract CommandOptions ChooseHeader(CodeElementTarget target);

        /// <summary>
        /// Returning null ends the command before any text is built.
        /// </summary>
        protected abstract CodeCursor GetInsertionRange(CodeElementTarget target, CommandOptions options);

        protected override void Execute(AlignmentMode alignment, object[] parameters)
        {
            DocumentModel window = Services.CommandTargets.GetWindow(HostExtensibility.Abstractions.ScopeKind.Code, HostFeature.All, MessageLevel.Verbose);
            if (window != null)
            {
                CodeElementTarget target = this.ResolveTarget(window, window.Selection);
                if (target != null && this.ValidateCursor(target))
                {
                    CodeElementHeader header = this.ChooseHeader(target) as CodeElementHeader;
                    if (header != null)
                    {
                        CodeCursor range = this.GetInsertionRange(target, header);
                        if (range != null)
                        {
                            this.InsertHeader(target, header, range);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Insert the header text, its tags filled, before the insertion point; the lines after the first
        /// take the indentation of the insertion point.
        /// </summary>
        private void InsertHeader(CodeElementTarget target, CodeElementHeader header, CodeCursor range)
        {
            string text = header.BuildText(target, this.Host, this.Services);
            // CharOffset is treated as 1-based, so the columns before it become the indentation:
            // offset 5 gives four spaces. Math.Max keeps offsets 0 and 1 at no spaces, since a
            // negative count would throw.
            string indentation = new string(' ', Math.Max(0, range.CharOffset - 1));
            StringBuilder builder = new StringBuilder();
            // Line ends are normalized to LF and trailing ones dropped, so "a\r\nb\r\n" gives
            // ["a", "b"] with no empty last line; each line then gets CRLF back. An empty text
            // still yields one empty line.
            string[] lines = text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');

            for (int index = 0; index < lines.Length; index++)
            {
                // The first line starts at the cursor, which already sits at that column.
                if (index > 0)
                {
                    builder.Append(indentation);
                }
                builder.Append(lines[index]);
                builder.Append("\r\n");
            }
            // Whatever followed the insertion point is now on a new line, so it is indented back
            // to its former column.
            if (range.CharOffset > 1)
            {
                builder.Append(indentation);
            }

            range.TryInsert(builder.ToString());
        }
    }

    /// <summary>
    /// The code element that a cursor position of a code window belongs to.
    /// </summary>
    internal class CodeElementTarget
    {
        /// <summary>
        /// The window must be non-null. Without a cursor, no element lookup is done and Element
        /// stays null.
        /// </summary>
        internal CodeElementTarget(AddinHost services, DocumentModel window, CodeCursor cursorPosition, EntryKind entryKind, PlacementMode placement)
        {
            this.Window = window;
            this.Range = cursorPosition;
            this.Placement = placement;
            this.Options = window.ComponentKind;
            if (cursorPosition != null)
            {
                this.Element = services.CodeLocator.FindElementAtCursor(cursorPosition, entryKind);
            }
        }

        internal DocumentModel Window { get; private set; }

        /// <summary>
        /// The cursor position.
        /// </summary>
        internal CodeCursor Range { get; private set; }

        /// <summary>
        /// The code element at the cursor; null outside any element.
        /// </summary>
        internal CodeElementInfo Element { get; private set; }

        /// <summary>
        /// The language of the code window.
        /// </summary>
        internal HostFeature Options { get; private set; }

        internal PlacementMode Placement { get; private set; }
    }
}
