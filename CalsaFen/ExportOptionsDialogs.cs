/*
 * Option dialogs for the two export commands: each ties itself to its command through the base
 * dialog, supplies its own settings control, and labels the output file setting with one shared
 * localized string.
 */
using System.Windows.Forms;
using CalsaFen.ObjectModel;

namespace CalsaFen
{
	internal class HtmlExportOptions : ExportDialogBase
	{
		internal HtmlExportOptions(HtmlExportCommand command)
			: base(command)
		{
		}

		protected override UserControl CreateSettingsControl()
		{
			return new HtmlExportControl();
		}

		protected override string OutputFileSettingName
		{
			get
			{
				return this.Host.GetString("TextOutputFile");
			}
		}
	}

	internal class XmlExportOptions : ExportDialogBase
	{
		internal XmlExportOptions(XmlExportCommand command)
			: base(command)
		{
		}

		protected override UserControl CreateSettingsControl()
		{
			return new XmlExportControl();
		}

		protected override string OutputFileSettingName
		{
			get
			{
				return this.Host.GetString("TextOutputFile");
			}
		}
	}
}
