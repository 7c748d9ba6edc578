/*
 * Two documentation export commands share the ExportCommandBase flow: options come from batch
 * arguments or the context's source file, ExecuteCommand produces the output, and FinishExecution
 * runs after the base finish step. The XML command writes generated XML straight to the chosen
 * output file and can open it in a configured viewer. The HTML command first writes XML to a fixed
 * temporary file, then in FinishExecution transforms it with an XSL file into the HTML output and
 * opens the result outside batch mode. That temporary file is removed in FinishExecution, in
 * CleanUpExecution, or as soon as the resources folder cannot be prepared.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using CalsaFen.ObjectModel;

namespace CalsaFen
{
	#region HtmlExportCommand

	internal sealed class HtmlExportCommand : ExportCommandBase
	{
		/// <summary>
		/// These paths are set in ExecuteCommand and read again in FinishExecution and
		/// DeleteTempFile, so those calls depend on ExecuteCommand having run on the same instance.
		/// </summary>
		private string xslFilePath;
		private string outputFilePath;
		private string tempXmlFilePath;

		public HtmlExportCommand()
		{
		}

		/// <summary>
		/// Builds the default HTML target from the context's source file with the "htm" extension;
		/// non-batch runs use it in CreateOptionsForArguments.
		/// </summary>
		internal string HtmlOutputPath(HtmlExportContext context)
		{
			string path = null;

			path = this.GetOutputFilePath(context.SourceFilePath, "htm");
			return path;
		}

		/// <summary>
		/// Checks run in order (XSL path set, XSL file present, output writable, resources folder
		/// ready); the first failure sets cancel and nothing further happens, with no exception
		/// thrown.
		/// </summary>
		protected override void ExecuteCommand(CommandContext contextBase, ExportOptions optionsBase, CommandMode mode, ref bool cancel)
		{
			HtmlExportContext context = null;
			HtmlExportOptions options = null;
			XmlExportContext xmlContext = null;
			string outputFolderPath = null;
			string resourcesFolderName = null;
			string resourcesFolderPath = null;
			string resourceName = null;
			bool folderReady = false;

			options = (HtmlExportOptions)optionsBase;
			context = (HtmlExportContext)contextBase;

			// Get the XSL file path.
			this.xslFilePath = this.GetXslFilePath(context);
			// A null or empty XSL setting gets its own message, while a missing file is reported
			// by FileExists through ReportMissing.
			if (string.IsNullOrEmpty(this.xslFilePath))
			{
				Host.ShowMessage(Host.GetString("MsgNoXslFile"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				cancel = true;
			}
			else if (!ExportHelper.FileExists(Host, this.xslFilePath, FileCheckFlags.ReportMissing))
			{
				cancel = true;
			}
			else
			{
				// Get the target HTML file path.
				this.outputFilePath = options.OutputFilePath;
				if (!ExportHelper.CanWriteFile(Host, this.outputFilePath, FileLocation.Local))
				{
					cancel = true;
				}
				else
				{
					// The temp path is assigned before the try so the finally block can delete it
					// whatever happens next.
					this.tempXmlFilePath = this.GetTempXmlFilePath();
					try
					{
						xmlContext = Host.Contexts.GetContext<XmlExportContext>();
						outputFolderPath = PathHelper.GetFolderPath(this.outputFilePath);
						resourcesFolderName = context.ResourcesFolderName;
						// Without a resources folder name, resources go beside the output file;
						// with a name such as "res", the path becomes Combine(outputFolder, "res")
						// and that folder must be created first.
						resourcesFolderPath = outputFolderPath;
						if (!string.IsNullOrEmpty(resourcesFolderName))
						{
							resourcesFolderPath = PathHelper.Combine(outputFolderPath, resourcesFolderName);
							folderReady = ExportHelper.CreateFolder(Host, resourcesFolderPath, FileLocation.Local);
						}
						else
						{
							folderReady = true;
						}

						if (folderReady)
						{
							// Generate the temporary XML file that the XSL file transforms.
							this.GenerateXmlFile(resourcesFolderPath, xmlContext.Scope, Encoding.UTF8, this.tempXmlFilePath, options.SelectedItems, ref cancel);
							// Progress is reported only after the XML was generated into the temp
							// file.
							resourceName = ExportCommandBase.GetResourceName(0);
							this.ReportProgress(resourceName, Host.Settings.GetStatusText(StatusMessage.Generating));
						}
					}
					finally
					{
						// On success the temp file is kept for FinishExecution; it is deleted here
						// only when the folder could not be prepared or an exception left
						// folderReady false.
						if (!folderReady)
						{
							this.DeleteTempFile();
						}
					}
				}
			}
		}

		protected override void FinishExecution(CommandContext context, ExportOptions options, CommandMode mode)
		{
			try
			{
				base.FinishExecution(context, options, mode);

				// If generation was cancelled or skipped, no temp file exists and both the
				// transform and the browser launch are skipped.
				if (ExportHelper.FileExists(Host, this.tempXmlFilePath, FileCheckFlags.Silent))
				{
					try
					{
						XslCompiledTransform xslt;
						XmlWriterSettings xms;
						XmlDocument xmlDocument;
						XmlDocument xsltDocument;
						// The stylesheet and the XML are read as text and parsed into documents
						// before the transform is built.
						string xslText = Host.OperatingSystem.FileSystem.LoadTextFile(this.xslFilePath);
						xsltDocument = XmlHelper.LoadXmlDocument(xslText);
						string xmlText = Host.OperatingSystem.FileSystem.LoadTextFile(this.tempXmlFilePath);
						xmlDocument = XmlHelper.LoadXmlDocument(xmlText);

						// Execute the XSL file to produce an HTML file.
						xslt = new XslCompiledTransform();
						xslt.Load(xsltDocument);
						// OutputSettings on a loaded XslCompiledTransform is read-only, so it is
						// cloned to keep the stylesheet's output method and encoding while turning
						// off character checks and indentation.
						xms = xslt.OutputSettings.Clone();
						xms.CheckCharacters = false;
						xms.Indent = false;
						StringBuilder newHtml = new StringBuilder();
						using (XmlWriter xw = XmlWriter.Create(newHtml, xms))
						{
							xslt.Transform(xmlDocument, null, xw);
						}
						string newHtmlAsString = newHtml.ToString();
						// The transform wrote into a StringBuilder, so the encoding taken from the
						// stylesheet's output settings is applied here when saving.
						ExportHelper.SaveTextFile(Host, this.outputFilePath, newHtmlAsString, xms.Encoding, FileLocation.Local);
					}
					catch (Exception ex)
					{
						// Non-fatal errors go to the host handler instead of propagating, so the
						// browser check still runs and the finally block removes the temp file.
						if (ExceptionFilter.IsFatal(ex))
						{
							throw;
						}
						Host.HandleException(ex);
					}

					// Open the HTML file in the web browser if it exists.
					if (mode != CommandMode.Batch && Host.ExecutionState == ExecutionState.Idle)
					{
						if (ExportHelper.FileExists(Host, this.outputFilePath, FileCheckFlags.Silent))
						{
							ExportHelper.StartProcess(Host, this.outputFilePath, "open", "", ProcessWindowStyle.Maximized, WindowFlags.Activate, FileLocation.Local);
						}
					}
				}
			}
			finally
			{
				this.DeleteTempFile();
			}
		}

		/// <summary>
		/// A null or empty path means ExecuteCommand never chose a temp file; once the file is
		/// gone, a further call finds nothing and does nothing.
		/// </summary>
		private void DeleteTempFile()
		{
			if (!string.IsNullOrEmpty(this.tempXmlFilePath))
			{
				if (ExportHelper.FileExists(Host, this.tempXmlFilePath, FileCheckFlags.Silent))
				{
					ExportHelper.DeleteFile(Host, this.tempXmlFilePath);
				}
			}
		}

		/// <summary>
		/// Filtering support is offered only when Advanced commands are enabled, and UsesTempFile
		/// marks this command's reliance on the temporary XML file.
		/// </summary>
		protected override void InitializeCommandInfo(CommandInfo info)
		{
			info.CommandFlags = CommandFlags.Standard | CommandFlags.Extended | CommandFlags.Advanced;
			info.ControlFlags = ControlFlags.MainMenu | ControlFlags.Toolbar | ControlFlags.ContextMenu;
			info.Name = "GenerateHtmlDocumentation";
			info.Id = 113;
			info.Image = ImageResources.Documentation;
			if (Host.Settings.EnabledFlags.Contains(CommandFlags.Advanced))
			{
				info.OptionFlags = CommandOptionFlags.RequiresSolution | CommandOptionFlags.RequiresProject | CommandOptionFlags.SupportsFiltering;
			}
			else
			{
				info.OptionFlags = CommandOptionFlags.RequiresSolution | CommandOptionFlags.RequiresProject;
			}
			info.ExtraOptionFlags = CommandOptionFlags.UsesTempFile;
			info.Caption = Host.GetString("TextCommandHtmlDocumentationGeneration");
			info.Category = CommandCategory.Documentation;
		}

		/// <summary>
		/// The temp file is deleted even when the base clean-up throws.
		/// </summary>
		protected override void CleanUpExecution(CommandContext context, ExportOptions options)
		{
			try
			{
				base.CleanUpExecution(context, options);
			}
			finally
			{
				this.DeleteTempFile();
			}
		}

		protected override ExportOptions CreateOptions(CommandContext context)
		{
			return new HtmlExportOptions(this);
		}

		/// <summary>
		/// In batch mode the first argument is the output path; otherwise the path comes from the
		/// source file, and null options are returned when no path is found.
		/// </summary>
		protected override ExportOptions CreateOptionsForArguments(CommandContext contextBase, CommandMode mode, object[] arguments)
		{
			HtmlExportContext context = null;
			HtmlExportOptions options = null;
			string filePath = null;

			context = (HtmlExportContext)contextBase;
			if (mode == CommandMode.Batch)
			{
				// Only the file path is used.
				if (arguments != null)
				{
					filePath = arguments[0].ToString();
				}
			}
			else if (context.HasSourceFile)
			{
				filePath = this.HtmlOutputPath(context);
			}

			// Initialize the options.
			if (!string.IsNullOrEmpty(filePath))
			{
				options = new HtmlExportOptions(this);
				options.OutputFilePath = filePath;
			}

			return options;
		}

		protected override CommandContext CreateContext()
		{
			return new HtmlExportContext(this, ContextKind.Default);
		}

		/// <summary>
		/// A setting without a directory separator is treated as relative: "doc.xsl" becomes
		/// Combine(CurrentFolderPath, "doc.xsl"); with an empty current folder it stays as given,
		/// and an empty setting is returned unchanged so ExecuteCommand cancels.
		/// </summary>
		private string GetXslFilePath(HtmlExportContext context)
		{
			string filePath = "";
			string folderPath = null;

			filePath = context.XslFile;
			if (!string.IsNullOrEmpty(filePath))
			{
				if (!filePath.Contains(System.IO.Path.DirectorySeparatorChar.ToString()))
				{
					// The path is relative.
					// Make it an absolute path.
					folderPath = Host.CurrentFolderPath;
					if (!string.IsNullOrEmpty(folderPath))
					{
						filePath = PathHelper.Combine(folderPath, filePath);
					}
				}
			}

			return filePath;
		}

		/// <summary>
		/// The file name is fixed, so every run reuses and overwrites the same file in the system
		/// temp folder.
		/// </summary>
		private string GetTempXmlFilePath()
		{
			string filePath = "";
			string folderPath = null;

			folderPath = Host.OperatingSystem.FileSystem.TempPath;
			filePath = PathHelper.Combine(folderPath, "MZTemp.xml");
			return filePath;
		}
	}

	#endregion

	#region XmlExportCommand

	internal sealed class XmlExportCommand : ExportCommandBase
	{
		public XmlExportCommand()
		{
		}

		internal string XmlOutputPath(XmlExportContext context)
		{
			string path = null;

			path = this.GetOutputFilePath(context.SourceFilePath, "xml");
			return path;
		}

		/// <summary>
		/// Encoding.Default is used unless the context names an encoding; Encoding.GetEncoding
		/// throws for an unknown name. No resources folder is passed for plain XML export.
		/// </summary>
		protected override void ExecuteCommand(CommandContext contextBase, ExportOptions optionsBase, CommandMode mode, ref bool cancel)
		{
			XmlExportOptions options = null;
			XmlExportContext context = null;
			Encoding encoding = null;

			options = (XmlExportOptions)optionsBase;
			context = (XmlExportContext)contextBase;

			encoding = Encoding.Default;
			if (!string.IsNullOrEmpty(context.EncodingName))
			{
				encoding = Encoding.GetEncoding(context.EncodingName);
			}
			this.GenerateXmlFile("", context.Scope, encoding, options.OutputFilePath, options.SelectedItems, ref cancel);
		}

		/// <summary>
		/// Unlike the HTML command, the viewer launch does not depend on batch mode or host state;
		/// it needs only an existing output file and a viewer path.
		/// </summary>
		protected override void FinishExecution(CommandContext contextBase, ExportOptions optionsBase, CommandMode mode)
		{
			string viewerPath = null;
			XmlExportOptions options = null;
			XmlExportContext context = null;
			string filePath = null;

			options = (XmlExportOptions)optionsBase;
			context = (XmlExportContext)contextBase;
			filePath = options.OutputFilePath;

			base.FinishExecution(contextBase, optionsBase, mode);

			// Open the XML file in the viewer if it exists.
			if (ExportHelper.FileExists(Host, filePath, FileCheckFlags.Silent))
			{
				viewerPath = context.ViewerPath;
				if (!string.IsNullOrEmpty(viewerPath))
				{
					// The path is quoted so a path with spaces reaches the viewer as a single
					// argument.
					ExportHelper.StartProcess(Host, viewerPath, "", " \"" + filePath + "\"", ProcessWindowStyle.Maximized, WindowFlags.Activate, FileLocation.Local);
				}
			}
		}

		protected override void InitializeCommandInfo(CommandInfo info)
		{
			info.CommandFlags = CommandFlags.Standard | CommandFlags.Extended | CommandFlags.Advanced;
			info.ControlFlags = ControlFlags.MainMenu | ControlFlags.Toolbar | ControlFlags.ContextMenu;
			info.Name = "GenerateXmlDocumentation";
			info.Id = 114;
			info.Image = ImageResources.Documentation;
			if (Host.Settings.EnabledFlags.Contains(CommandFlags.Advanced))
			{
				info.OptionFlags = CommandOptionFlags.RequiresSolution | CommandOptionFlags.RequiresProject | CommandOptionFlags.SupportsFiltering;
			}
			else
			{
				info.OptionFlags = CommandOptionFlags.RequiresSolution | CommandOptionFlags.RequiresProject;
			}
			// No temp file is involved, so no extra option flags are set.
			info.ExtraOptionFlags = CommandOptionFlags.None;
			info.Caption = Host.GetString("TextCommandXmlDocumentationGeneration");
			info.Category = CommandCategory.Documentation;
		}

		protected override ExportOptions CreateOptions(CommandContext context)
		{
			return new XmlExportOptions(this);
		}

		protected override CommandContext CreateContext()
		{
			return new XmlExportContext(this, ContextKind.Default);
		}

		/// <summary>
		/// The same rule as the HTML command: the first batch argument, or a path derived from the
		/// source file, otherwise null options.
		/// </summary>
		protected override ExportOptions CreateOptionsForArguments(CommandContext contextBase, CommandMode mode, object[] arguments)
		{
			XmlExportContext context = null;
			XmlExportOptions options = null;
			string filePath = null;

			context = (XmlExportContext)contextBase;
			if (mode == CommandMode.Batch)
			{
				// Only the file path is used.
				if (arguments != null)
				{
					filePath = arguments[0].ToString();
				}
			}
			else if (context.HasSourceFile)
			{
				filePath = this.XmlOutputPath(context);
			}

			// Initialize the options.
			if (!string.IsNullOrEmpty(filePath))
			{
				options = new XmlExportOptions(this);
				options.OutputFilePath = filePath;
			}

			return options;
		}
	}

	#endregion
}
