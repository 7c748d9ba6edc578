/*
 * Collects a code template's name, description and text in a dialog and appends it as a new
 * element to an XML code library file in a team or personal options folder. A TemplateOptions
 * object carries the language and the pre-filled values in and receives the edited values on OK.
 * The static AddItem then writes those values to the file. The two subclasses only set the window
 * title and pick the scope that they pass to the protected base constructor. Pressing OK runs
 * Save, which keeps the dialog open on a blank name and otherwise writes the file and sets
 * DialogResult.OK.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// A code template on its way into a code library: its name, description, language and text.
    /// </summary>
    internal class TemplateOptions
    {
        public TemplateOptions(ProviderContext context)
        {
            // Text fields start as empty strings rather than null, so the form can copy them
            // straight into its text boxes.
            this.Context = context;
            this.Name = "";
            this.Description = "";
            this.Text = "";
        }

        internal ProviderContext Context { get; private set; }

        internal string Name { get; set; }

        internal string Description { get; set; }

        /// <summary>
        /// The language of the code window the text comes from.
        /// </summary>
        internal HostFeature Events { get; set; }

        internal string Text { get; set; }
    }

    /// <summary>
    /// Edits a code template and saves it into the code library of an options folder (team or personal).
    /// The library is the file CodeLibrary.xml of the folder: a CodeLibrary element holding one CodeTemplate element an item.
    /// </summary>
    internal class CodeLibraryItemForm : Form
    {
        /// <summary>
        /// This is the library file name inside each options folder; AddItem combines it with the
        /// folder path returned for the scope.
        /// </summary>
        internal const string LibraryFileName = "CodeLibrary.xml";

        private readonly TemplateOptions options;
        /// <summary>
        /// The scope is fixed by the subclass at construction; Save resolves it to a folder only
        /// when OK is pressed.
        /// </summary>
        private readonly OptionsScope scope;
        private readonly TextBox nameTextBox = new TextBox();
        private readonly TextBox descriptionTextBox = new TextBox();
        private readonly TextBox codeTextBox = new TextBox();

        protected CodeLibraryItemForm(ProviderContext context, TemplateOptions options, OptionsScope scope)
        {
            HostExtension host = context.Host;
            Button okButton = new Button();
            Button cancelButton = new Button();

            this.options = options;
            this.scope = scope;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(520, 360);

            // Labels sit three pixels lower than their text boxes (15 against 12, 41 against 38),
            // in a 95-pixel column to the left of the boxes at x = 110.
            this.AddLabel(host.GetString("TextName"), 15);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.SetBounds(110, 12, 398, 20);
            this.nameTextBox.Text = options.Name;
            this.AddLabel(host.GetString("TextDescription"), 41);
            this.descriptionTextBox.Name = "descriptionTextBox";
            this.descriptionTextBox.SetBounds(110, 38, 398, 20);
            this.descriptionTextBox.Text = options.Description;
            this.codeTextBox.Name = "codeTextBox";
            this.codeTextBox.Multiline = true;
            this.codeTextBox.ScrollBars = ScrollBars.Both;
            this.codeTextBox.WordWrap = false;
            this.codeTextBox.Font = new Font(FontFamily.GenericMonospace, 9f);
            this.codeTextBox.SetBounds(12, 66, 496, 250);
            // Anchored on all four sides, the code box takes up any growth of the sizable window,
            // while the buttons, anchored bottom-right, move with its corner.
            this.codeTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.codeTextBox.Text = options.Text;

            okButton.Name = "okButton";
            okButton.Text = host.GetString("TextOK");
            okButton.SetBounds(352, 326, 75, 23);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // OK has no DialogResult of its own, so clicking it does not close the form by itself;
            // Save decides whether to close by setting the form's DialogResult.
            okButton.Click += (sender, e) => this.Save();
            cancelButton.Text = host.GetString("TextCancel");
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(433, 326, 75, 23);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.Controls.AddRange(new Control[] { this.nameTextBox, this.descriptionTextBox, this.codeTextBox, okButton, cancelButton });
            this.AcceptButton = okButton;
            // Escape triggers the Cancel button, which closes with DialogResult.Cancel without
            // touching options or the file.
            this.CancelButton = cancelButton;
        }

        private void AddLabel(string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(12, top, 95, 20);
            this.Controls.Add(label);
        }

        /// <summary>
        /// Add the item to the library of the options folder; a name is required.
        /// </summary>
        private void Save()
        {
            HostExtension host = this.options.Context.Host;
            // The folder is looked up before the name check, so it is fetched even when the save
            // is refused.
            string folder = this.options.Context.Services.Folders.GetFolder(this.scope);

            // A name of only spaces counts as blank: the message is shown and DialogResult stays
            // unset, leaving the dialog open for correction.
            if (string.IsNullOrEmpty(this.nameTextBox.Text.Trim()))
            {
                host.ShowMessage(host.GetString("MsgNameIsRequired"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Only the name is trimmed; the description and code text are stored exactly as
                // typed.
                this.options.Name = this.nameTextBox.Text.Trim();
                this.options.Description = this.descriptionTextBox.Text;
                this.options.Text = this.codeTextBox.Text;
                AddItem(folder, this.options);
                // On a modal dialog, setting DialogResult closes it and ShowDialog returns OK. It
                // is set only after AddItem returns, so an exception while writing leaves it
                // unset.
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Each call appends one CodeTemplate element without looking for an existing template of
        /// the same name, so saving the same name twice leaves two entries.
        /// </summary>
        internal static void AddItem(string folder, TemplateOptions item)
        {
            XmlDocument document = new XmlDocument();
            string file = PathHelper.Combine(folder, LibraryFileName);

            // Creating the folder first lets the first save into a new options folder succeed;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(folder);
            // An existing file is loaded and extended; XmlDocument.Load throws on a file that is
            // not well-formed XML, and nothing here catches it.
            if (File.Exists(file))
            {
                document.Load(file);
            }
            else
            {
                // A new file gets an XML declaration and an empty CodeLibrary root, so
                // DocumentElement below is not null.
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
                document.AppendChild(document.CreateElement("CodeLibrary"));
            }

            XmlElement template = document.CreateElement("CodeTemplate");
            template.SetAttribute("Name", item.Name);
            template.SetAttribute("Description", item.Description);
            // The language is stored as the ToString text of the template's Events value.
            template.SetAttribute("Language", item.Events.ToString());
            // The code goes into a CDATA section, so line breaks and characters such as < and &
            // are kept without escaping.
            template.AppendChild(document.CreateCDataSection(item.Text));
            document.DocumentElement.AppendChild(template);
            // The whole document is rewritten on each add.
            document.Save(file);
        }
    }

    /// <summary>
    /// Adds the selected code to the team code library.
    /// </summary>
    internal class AddSelectionToTeamCodeLibraryForm : CodeLibraryItemForm
    {
        public AddSelectionToTeamCodeLibraryForm(ProviderContext context, TemplateOptions options)
            : base(context, options, OptionsScope.Team)
        {
            // The title is the product prefix, the localized command text and the scope name in
            // parentheses.
            this.Text = ProductInfo.TitlePrefix + context.Services.Strings.Format("TextAddSelectionToCodeLibrary") + " (" + context.Services.Strings.Format("TextTeam") + ")";
        }
    }

    /// <summary>
    /// Adds the selected code to the personal code library.
    /// </summary>
    internal class AddSelectionToPersonalCodeLibraryForm : CodeLibraryItemForm
    {
        public AddSelectionToPersonalCodeLibraryForm(ProviderContext context, TemplateOptions options)
            : base(context, options, OptionsScope.Personal)
        {
            this.Text = ProductInfo.TitlePrefix + context.Services.Strings.Format("TextAddSelectionToCodeLibrary") + " (" + context.Services.Strings.Format("TextPersonal") + ")";
        }
    }
}
