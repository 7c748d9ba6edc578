/*
 * Builds the export dialog in code. It holds an output-file row with a browse button, a settings
 * control supplied by the subclass, and OK and Cancel buttons. The settings control fills its rows
 * from the command's context before the form opens. It writes them back only when the user accepts
 * with a non-empty path. The HTML and XML controls extend the shared scope row by casting the
 * context to their own context type, so each control must be given the matching context.
 * LoadSettings must run before SaveSettings, because it creates the text boxes that SaveSettings
 * reads.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen
{
	/// <summary>
	/// The options of an export that the user sets in a dialog: the output file and the settings of the command's context.
	/// </summary>
	internal abstract class ExportDialogBase : ExportOptions
	{
		private readonly ExportCommandBase command;

		protected ExportDialogBase(ExportCommandBase command)
		{
			this.command = command;
		}

		protected HostExtension Host
		{
			get
			{
				return this.command.Host;
			}
		}

		protected abstract UserControl CreateSettingsControl();

		protected abstract string OutputFileSettingName { get; }

		/// <summary>
		/// Open the dialog; OK keeps the output file and saves the settings to the context.
		/// </summary>
		internal bool ShowDialog(CommandContext context)
		{
			bool accepted = false;

			// The cast requires CreateSettingsControl to return an ExportSettingsControl. Both the
			// form and the control are disposed when the dialog closes.
			using (Form form = new Form())
			using (ExportSettingsControl settings = (ExportSettingsControl)this.CreateSettingsControl())
			{
				Label outputLabel = new Label();
				TextBox outputBox = new TextBox();
				Button browseButton = new Button();
				Button okButton = new Button();
				Button cancelButton = new Button();

				form.Text = ProductInfo.TitlePrefix + this.command.Info.Caption;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(460, 230);

				outputLabel.Text = this.OutputFileSettingName;
				outputLabel.SetBounds(12, 15, 100, 20);
				outputBox.Name = "outputFileTextBox";
				outputBox.Text = this.OutputFilePath ?? "";
				outputBox.SetBounds(115, 12, 290, 20);
				browseButton.Text = "...";
				browseButton.SetBounds(411, 11, 37, 23);
				// BrowseFile returns null on cancel, and the ?? then keeps the path already typed.
				browseButton.Click += (sender, e) => outputBox.Text = BrowseFile(outputBox.Text) ?? outputBox.Text;

				settings.Name = "settingsControl";
				settings.SetBounds(12, 45, 436, 135);
				// The subclass adds its own labels and boxes here, so the control is complete
				// before the form shows it.
				settings.LoadSettings(this.Host, context);

				okButton.Name = "okButton";
				okButton.Text = this.Host.GetString("TextOK");
				okButton.DialogResult = DialogResult.OK;
				okButton.SetBounds(292, 195, 75, 23);
				cancelButton.Text = this.Host.GetString("TextCancel");
				cancelButton.DialogResult = DialogResult.Cancel;
				cancelButton.SetBounds(373, 195, 75, 23);

				form.Controls.AddRange(new Control[] { outputLabel, outputBox, browseButton, settings, okButton, cancelButton });
				form.AcceptButton = okButton;
				form.CancelButton = cancelButton;

				// Pressing OK with an empty path counts the same as Cancel. In that case
				// OutputFilePath and the context are left unchanged, and false is returned.
				if (form.ShowDialog(this.Host) == DialogResult.OK && !string.IsNullOrEmpty(outputBox.Text))
				{
					this.OutputFilePath = outputBox.Text;
					settings.SaveSettings(context);
					accepted = true;
				}
			}

			return accepted;
		}

		private static string BrowseFile(string path)
		{
			string selected = null;
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				dialog.FileName = path;
				// No warning appears when the chosen file already exists.
				dialog.OverwritePrompt = false;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					selected = dialog.FileName;
				}
			}
			return selected;
		}
	}

	/// <summary>
	/// The part of an export dialog that edits the settings of the command's context.
	/// </summary>
	internal abstract class ExportSettingsControl : UserControl
	{
		protected readonly ComboBox scopeComboBox = new ComboBox();

		protected ExportSettingsControl()
		{
			this.scopeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.scopeComboBox.Name = "scopeComboBox";
			this.scopeComboBox.SetBounds(103, 0, 290, 21);
			this.Controls.Add(this.scopeComboBox);
		}

		internal virtual void LoadSettings(HostExtension host, CommandContext context)
		{
			// A top of 3 lines the label up with the combo box, which sits at top 0.
			this.AddLabel(host.GetString("TextExportScope"), 3);
			this.scopeComboBox.Items.Clear();
			this.scopeComboBox.Items.Add(host.GetString("TextAllProjects"));
			this.scopeComboBox.Items.Add(host.GetString("TextActiveProject"));
			// The items are added in the order of the ExportScope values (0 AllProjects, 1
			// ActiveProject), so the stored scope serves directly as the index. It must be 0 or 1.
			this.scopeComboBox.SelectedIndex = (int)context.Scope;
		}

		internal virtual void SaveSettings(CommandContext context)
		{
			// The index maps back to ExportScope through the same item order.
			context.Scope = (ExportScope)this.scopeComboBox.SelectedIndex;
		}

		protected void AddLabel(string text, int top)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(0, top, 100, 20);
			this.Controls.Add(label);
		}

		protected TextBox AddTextBox(string name, string text, int top)
		{
			TextBox textBox = new TextBox();
			textBox.Name = name;
			textBox.Text = text;
			textBox.SetBounds(103, top, 290, 20);
			this.Controls.Add(textBox);
			return textBox;
		}
	}

	/// <summary>
	/// The settings of the HTML export: scope, XSL file and resources folder.
	/// </summary>
	internal class HtmlExportControl : ExportSettingsControl
	{
		private TextBox xslFileTextBox;
		private TextBox resourcesFolderTextBox;

		internal override void LoadSettings(HostExtension host, CommandContext context)
		{
			// The cast throws unless the dialog was opened with an HtmlExportContext.
			HtmlExportContext htmlContext = (HtmlExportContext)context;
			base.LoadSettings(host, context);
			this.AddLabel(host.GetString("TextXslFile"), 33);
			// The rows at tops 30 and 60 sit below the scope row of the base class, each label 3
			// pixels lower than its box.
			this.xslFileTextBox = this.AddTextBox("xslFileTextBox", htmlContext.XslFile, 30);
			this.AddLabel(host.GetString("TextResourcesFolder"), 63);
			this.resourcesFolderTextBox = this.AddTextBox("resourcesFolderTextBox", htmlContext.ResourcesFolderName, 60);
		}

		internal override void SaveSettings(CommandContext context)
		{
			HtmlExportContext htmlContext = (HtmlExportContext)context;
			base.SaveSettings(context);
			htmlContext.XslFile = this.xslFileTextBox.Text;
			htmlContext.ResourcesFolderName = this.resourcesFolderTextBox.Text;
		}
	}

	/// <summary>
	/// The settings of the XML export: scope, encoding and viewer.
	/// </summary>
	internal class XmlExportControl : ExportSettingsControl
	{
		private ComboBox encodingComboBox;
		private TextBox viewerTextBox;

		internal override void LoadSettings(HostExtension host, CommandContext context)
		{
			XmlExportContext xmlContext = (XmlExportContext)context;
			base.LoadSettings(host, context);
			this.AddLabel(host.GetString("TextEncoding"), 33);
			this.encodingComboBox = new ComboBox();
			this.encodingComboBox.Name = "encodingComboBox";
			this.encodingComboBox.SetBounds(103, 30, 290, 21);
			// The empty first item stands for the system's default encoding.
			this.encodingComboBox.Items.Add("");
			foreach (EncodingInfo encoding in Encoding.GetEncodings())
			{
				this.encodingComboBox.Items.Add(encoding.Name);
			}
			// Setting Text rather than SelectedItem lets a stored name that is not in the list
			// still show, because the combo box keeps its default editable style.
			this.encodingComboBox.Text = xmlContext.EncodingName;
			this.Controls.Add(this.encodingComboBox);
			this.AddLabel(host.GetString("TextViewer"), 63);
			this.viewerTextBox = this.AddTextBox("viewerTextBox", xmlContext.ViewerPath, 60);
		}

		internal override void SaveSettings(CommandContext context)
		{
			XmlExportContext xmlContext = (XmlExportContext)context;
			base.SaveSettings(context);
			// The typed or chosen text is saved as it is, so an empty value means the default
			// encoding.
			xmlContext.EncodingName = this.encodingComboBox.Text;
			xmlContext.ViewerPath = this.viewerTextBox.Text;
		}
	}
}
