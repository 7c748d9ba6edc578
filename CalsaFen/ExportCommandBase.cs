using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;
using Microsoft.Win32;

namespace CalsaFen
{
	#region Enums

	/// <summary>
	/// How a command runs: from the menu with its dialog, or with its arguments and no dialog.
	/// </summary>
	public enum CommandMode
	{
		Interactive = 0,
		Batch = 1
	}

	/// <summary>
	/// The projects an export covers.
	/// </summary>
	public enum ExportScope
	{
		AllProjects = 0,
		ActiveProject = 1
	}

	/// <summary>
	/// Where a command shows its buttons.
	/// </summary>
	[Flags]
	public enum ControlFlags
	{
		None = 0,
		MainMenu = 1,
		Toolbar = 2,
		ContextMenu = 4
	}

	/// <summary>
	/// What a command requires and supports.
	/// </summary>
	[Flags]
	public enum CommandOptionFlags
	{
		None = 0,
		RequiresSolution = 1,
		RequiresProject = 2,
		SupportsFiltering = 4,
		UsesTempFile = 8
	}

	/// <summary>
	/// The menu group of a command.
	/// </summary>
	public enum CommandCategory
	{
		None = 0,
		Documentation = 1
	}

	/// <summary>
	/// How a command context is created.
	/// </summary>
	public enum ContextKind
	{
		Default = 0
	}

	/// <summary>
	/// The texts a command shows while it works.
	/// </summary>
	public enum StatusMessage
	{
		Generating = 0
	}

	/// <summary>
	/// Whether the host is idle or running code.
	/// </summary>
	public enum ExecutionState
	{
		Idle = 0,
		Running = 1,
		Break = 2
	}

	/// <summary>
	/// Whether a missing file is reported.
	/// </summary>
	public enum FileCheckFlags
	{
		Silent = 0,
		ReportMissing = 1
	}

	/// <summary>
	/// Where a file lives.
	/// </summary>
	public enum FileLocation
	{
		Local = 0
	}

	/// <summary>
	/// How a started program's window is shown.
	/// </summary>
	public enum WindowFlags
	{
		None = 0,
		Activate = 1
	}

	/// <summary>
	/// How the add-in reports errors and asks questions: interactively, or not.
	/// </summary>
	public enum ErrorMode2
	{
		None = 0,
		Test,
		Silent,
		Disabled,
		VSWindowShellNotDocked
	}

	/// <summary>
	/// The bitmaps of the commands' buttons.
	/// </summary>
	internal static class ImageResources
	{
		internal const int Documentation = 105;
	}

	#endregion

	#region CommandInfo

	/// <summary>
	/// How a command is offered: its name, id, bitmap, caption, menus and requirements.
	/// </summary>
	internal class CommandInfo
	{
		internal string Name { get; set; }

		internal int Id { get; set; }

		internal int Image { get; set; }

		internal string Caption { get; set; }

		internal CommandFlags CommandFlags { get; set; }

		internal ControlFlags ControlFlags { get; set; }

		internal CommandOptionFlags OptionFlags { get; set; }

		internal CommandOptionFlags ExtraOptionFlags { get; set; }

		internal CommandCategory Category { get; set; }
	}

	#endregion

	#region Contexts

	/// <summary>
	/// The settings of a command that are kept between its runs, in the registry under the host's key.
	/// </summary>
	internal class CommandContext
	{
		private readonly ExportCommandBase command;
		private readonly string registryKey;

		internal CommandContext(ExportCommandBase command, ContextKind kind)
		{
			this.command = command;
			this.Kind = kind;
			// The key ends in the command's class name: with root "R" and command XmlExport it is
			// "R\Commands\XmlExport". Renaming the class moves its settings.
			this.registryKey = command.Host.RegistryRoot + "\\Commands\\" + command.Name;
		}

		internal ContextKind Kind { get; private set; }

		/// <summary>
		/// The file of the active project, from which the output file path is derived.
		/// </summary>
		internal string SourceFilePath
		{
			get
			{
				string path = null;
				// Without a folder host the path is null, and HasSourceFile is false.
				if (command.Host.FolderHost != null)
				{
					path = command.Host.FolderHost.GetFileName(NameKind.FilePath, PathOption.ActiveProject);
				}
				return path;
			}
		}

		internal bool HasSourceFile
		{
			get
			{
				return !string.IsNullOrEmpty(this.SourceFilePath);
			}
		}

		internal ExportScope Scope
		{
			get
			{
				// A missing value means all projects.
				return (ExportScope)this.GetValue("Scope", (int)ExportScope.AllProjects);
			}
			set
			{
				this.SetValue("Scope", (int)value);
			}
		}

		protected T GetValue<T>(string name, T defaultValue)
		{
			// Settings are per user, under HKEY_CURRENT_USER.
			return command.Host.OperatingSystem.Registry.GetValue(RegistryHive.CurrentUser, this.registryKey, name, defaultValue);
		}

		protected void SetValue<T>(string name, T value)
		{
			command.Host.OperatingSystem.Registry.SetValue(RegistryHive.CurrentUser, this.registryKey, name, value);
		}
	}

	/// <summary>
	/// The settings of the HTML documentation export.
	/// </summary>
	internal class HtmlExportContext : CommandContext
	{
		internal const string DefaultXslFile = "CalsaFen.xsl";

		internal HtmlExportContext(ExportCommandBase command, ContextKind kind)
			: base(command, kind)
		{
		}

		/// <summary>
		/// The XSL file that turns the XML documentation into HTML; a name without a folder is looked up in the add-in's folder.
		/// </summary>
		internal string XslFile
		{
			get
			{
				return this.GetValue("XslFile", DefaultXslFile);
			}
			set
			{
				// Null is stored as an empty string.
				this.SetValue("XslFile", value ?? "");
			}
		}

		/// <summary>
		/// The folder, beside the HTML file, that receives the resources of the documentation; empty for none.
		/// </summary>
		internal string ResourcesFolderName
		{
			get
			{
				return this.GetValue("ResourcesFolderName", "");
			}
			set
			{
				this.SetValue("ResourcesFolderName", value ?? "");
			}
		}
	}

	/// <summary>
	/// The settings of the XML documentation export.
	/// </summary>
	internal class XmlExportContext : CommandContext
	{
		internal XmlExportContext(ExportCommandBase command, ContextKind kind)
			: base(command, kind)
		{
		}

		/// <summary>
		/// The encoding of the XML file; empty for the system's default.
		/// </summary>
		internal string EncodingName
		{
			get
			{
				return this.GetValue("EncodingName", "");
			}
			set
			{
				this.SetValue("EncodingName", value ?? "");
			}
		}

		/// <summary>
		/// The program that opens the XML file once written; empty for none.
		/// </summary>
		internal string ViewerPath
		{
			get
			{
				return this.GetValue("ViewerPath", "");
			}
			set
			{
				this.SetValue("ViewerPath", value ?? "");
			}
		}
	}

	/// <summary>
	/// The contexts of the commands, one of each type, created by the commands that own them.
	/// </summary>
	public class CommandContextStore
	{
		private readonly List<Func<object>> factories = new List<Func<object>>();

		internal void Register(Func<object> factory)
		{
			factories.Add(factory);
		}

		internal T GetContext<T>() where T : class
		{
			T context = null;
			foreach (Func<object> factory in factories)
			{
				// Factories are called in registration order, and the first that yields a T wins.
				// Each call reads a command's Context, so it may create the contexts of commands
				// registered earlier.
				context = factory() as T;
				if (context != null)
				{
					break;
				}
			}
			return context;
		}
	}

	/// <summary>
	/// The add-in's settings that commands read: the editions enabled and the status texts.
	/// </summary>
	public class CommandSettings
	{
		private readonly HostExtension host;

		public CommandSettings(HostExtension host)
		{
			this.host = host;
			// All three editions start enabled.
			this.EnabledFlags = new List<CommandFlags> { CommandFlags.Standard, CommandFlags.Extended, CommandFlags.Advanced };
		}

		public List<CommandFlags> EnabledFlags { get; private set; }

		internal string GetStatusText(StatusMessage message)
		{
			return host.GetString("TextStatus" + message);
		}
	}

	#endregion

	#region ExportOptions

	/// <summary>
	/// The options of one run of an export: the output file and the items chosen.
	/// </summary>
	internal class ExportOptions
	{
		internal ExportOptions()
		{
			this.SelectedItems = new List<string>();
		}

		internal string OutputFilePath { get; set; }

		/// <summary>
		/// The names of the projects and components to export; empty for all in scope.
		/// </summary>
		internal List<string> SelectedItems { get; private set; }
	}

	#endregion

	#region ExportCommandBase

	/// <summary>
	/// A command that exports the documentation of the host's projects: it writes the XML documentation
	/// of the projects in scope, their components and code elements and their references.
	/// </summary>
	internal abstract class ExportCommandBase
	{
		private static readonly string[] ResourceNames = { "Xml", "Html" };

		private HostExtension host;
		private CommandContext context;

		/// <summary>
		/// The host the command runs in; set by the controller that registers the command.
		/// </summary>
		internal HostExtension Host
		{
			get
			{
				return this.host;
			}
			set
			{
				this.host = value;
				// The context depends on the host (its registry key uses RegistryRoot), so it is
				// dropped and rebuilt on next read.
				this.context = null;
				if (value != null)
				{
					// The lambda reads Context at call time, so the store always gets the current
					// context, created lazily.
					value.Contexts.Register(() => this.Context);
				}
			}
		}

		internal CommandInfo Info
		{
			get
			{
				// A new CommandInfo is built on every read.
				CommandInfo info = new CommandInfo();
				this.InitializeCommandInfo(info);
				return info;
			}
		}

		internal string Name
		{
			get
			{
				// The runtime class name, so each derived command has its own name and registry
				// key.
				return this.GetType().Name;
			}
		}

		internal CommandContext Context
		{
			get
			{
				if (this.context == null)
				{
					this.context = this.CreateContext();
				}
				return this.context;
			}
		}

		/// <summary>
		/// Run the command: with arguments (batch mode) the first one is the output file and no dialog opens;
		/// without, the options dialog opens and OK runs the export.
		/// </summary>
		internal void Run(CommandMode mode, object[] arguments)
		{
			CommandContext commandContext = this.Context;
			ExportOptions options;
			bool cancel = false;

			if (mode == CommandMode.Batch)
			{
				// In batch mode the options come only from the arguments. A null result means
				// nothing runs.
				options = this.CreateOptionsForArguments(commandContext, mode, arguments);
			}
			else
			{
				options = this.CreateOptions(commandContext);
				// Only the output path is taken from the arguments, and it replaces the one
				// CreateOptions set even when null or empty.
				ExportOptions defaults = this.CreateOptionsForArguments(commandContext, mode, arguments);
				if (defaults != null)
				{
					options.OutputFilePath = defaults.OutputFilePath;
				}
				// The options object may itself be the dialog. Cancelling it drops the run.
				ExportDialogBase dialog = options as ExportDialogBase;
				if (dialog != null && !dialog.ShowDialog(commandContext))
				{
					options = null;
				}
			}

			// Without an output path nothing runs and nothing is reported.
			if (options != null && !string.IsNullOrEmpty(options.OutputFilePath))
			{
				try
				{
					this.ExecuteCommand(commandContext, options, mode, ref cancel);
					// A command that sets cancel is cleaned up rather than finished.
					if (cancel)
					{
						this.CleanUpExecution(commandContext, options);
					}
					else
					{
						this.FinishExecution(commandContext, options, mode);
					}
				}
				catch (Exception ex)
				{
					if (ExceptionFilter.IsFatal(ex))
					{
						throw;
					}
					// Cleanup comes before the report, so partial output is handled first. Fatal
					// exceptions skip both.
					this.CleanUpExecution(commandContext, options);
					Host.HandleException(ex);
				}
			}
		}

		protected abstract void ExecuteCommand(CommandContext contextBase, ExportOptions optionsBase, CommandMode mode, ref bool cancel);

		protected virtual void FinishExecution(CommandContext context, ExportOptions options, CommandMode mode)
		{
			// Index 0 is "Xml".
			this.ReportProgress(GetResourceName(0), "");
		}

		protected virtual void CleanUpExecution(CommandContext context, ExportOptions options)
		{
		}

		protected abstract void InitializeCommandInfo(CommandInfo info);

		protected abstract ExportOptions CreateOptions(CommandContext context);

		protected abstract ExportOptions CreateOptionsForArguments(CommandContext contextBase, CommandMode mode, object[] arguments);

		protected abstract CommandContext CreateContext();

		/// <summary>
		/// The output file beside the source file, with the given extension.
		/// </summary>
		protected string GetOutputFilePath(string sourceFilePath, string extension)
		{
			string path = null;
			if (!string.IsNullOrEmpty(sourceFilePath))
			{
				// Path.ChangeExtension replaces the last extension: "C:\P\App.vbp" with "xml"
				// gives "C:\P\App.xml".
				path = Path.ChangeExtension(sourceFilePath, extension);
			}
			return path;
		}

		internal static string GetResourceName(int index)
		{
			// Only indexes 0 and 1 exist; any other throws IndexOutOfRangeException.
			return ResourceNames[index];
		}

		protected void ReportProgress(string resourceName, string text)
		{
			Trace.WriteLine(resourceName + ": " + text, ProductInfo.ShortProductName);
		}

		/// <summary>
		/// Write the XML documentation of the projects in scope: each project with its components and their
		/// code elements (kind, name, access, declaration and comment, nested elements), and its references.
		/// </summary>
		protected void GenerateXmlFile(string resourcesFolderPath, ExportScope scope, Encoding encoding, string outputFilePath, List<string> selectedItems, ref bool cancel)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Encoding = encoding;
			settings.Indent = true;

			// If cancel is already set, no file is opened, so an existing file stays untouched.
			if (!cancel)
			{
				// The file is overwritten, not appended. The XmlWriter declares the same encoding
				// in the XML header.
				using (StreamWriter stream = new StreamWriter(outputFilePath, false, encoding))
				using (XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("Documentation");
					writer.WriteAttributeString("Product", ProductInfo.ProductTitle);
					// The clock comes from the operating system abstraction. The format is minute
					// precision with invariant culture, so it does not depend on the user's
					// locale.
					writer.WriteAttributeString("Date", Host.OperatingSystem.Clock.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
					if (!string.IsNullOrEmpty(resourcesFolderPath))
					{
						writer.WriteAttributeString("ResourcesFolder", resourcesFolderPath);
					}
					foreach (IProjectComponent project in this.GetProjects(scope))
					{
						this.WriteProject(writer, project, selectedItems);
					}
					writer.WriteEndElement();
					writer.WriteEndDocument();
				}
			}
		}

		private List<IProjectComponent> GetProjects(ExportScope scope)
		{
			List<IProjectComponent> projects = new List<IProjectComponent>();
			IHostItem2 solution = Host.FolderHost;

			if (solution != null)
			{
				if (scope == ExportScope.ActiveProject)
				{
					// The active project is found by its file path. If none matches, the list is
					// empty and the document holds no Project element.
					IProjectComponent project = solution.FindProject(this.Context.SourceFilePath, LoadMode.FilePath);
					if (project != null)
					{
						projects.Add(project);
					}
				}
				else
				{
					projects.AddRange(solution.CollectProjects(HostFeature.All));
				}
			}

			return projects;
		}

		/// <summary>
		/// Whether an item is exported: all are when none is chosen.
		/// </summary>
		private static bool IsSelected(List<string> selectedItems, string name)
		{
			// Null or empty means everything. Matching ignores case, so ["MyApp"] selects a
			// project or component named "myapp". A null name matches only an empty entry.
			return selectedItems == null || selectedItems.Count == 0 || selectedItems.Contains(name ?? "", StringComparer.OrdinalIgnoreCase);
		}

		private void WriteProject(XmlWriter writer, IProjectComponent project, List<string> selectedItems)
		{
			writer.WriteStartElement("Project");
			writer.WriteAttributeString("Name", project.ProjectName ?? "");
			writer.WriteAttributeString("FileName", project.GetName(NameKind.FilePath) ?? "");
			// A selected project exports all its components; otherwise each component must be
			// named itself.
			bool wholeProject = IsSelected(selectedItems, project.ProjectName);
			List<ElementContainer> components = new List<ElementContainer>();
			project.CollectProjectItems(components, HostFeature.All, CollectMode.None, ItemFilter.None, "");
			foreach (ElementContainer component in components)
			{
				// Every component is expected to be a HostSession; any other type throws
				// InvalidCastException.
				string name = ((HostSession)component).Name;
				if (wholeProject || IsSelected(selectedItems, name))
				{
					this.ReportProgress(GetResourceName(0), name);
					writer.WriteStartElement("Component");
					writer.WriteAttributeString("Name", name ?? "");
					writer.WriteAttributeString("FileName", component.GetName(NameKind.FileName) ?? "");
					foreach (CodeElementInfo element in component.CodeElements)
					{
						WriteCodeElement(writer, element);
					}
					writer.WriteEndElement();
				}
			}
			// References are written even when no component was selected. Null References are
			// treated as none.
			foreach (IProjectReference reference in project.References ?? new List<IProjectReference>())
			{
				writer.WriteStartElement("Reference");
				writer.WriteAttributeString("Name", reference.Name ?? "");
				writer.WriteAttributeString("Description", reference.Description ?? "");
				writer.WriteAttributeString("Path", reference.GetLibraryPath(NameKind.FullPath) ?? "");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The name of a kind as CodeElementKind first declares it (the names declared after it for the same value are aliases).
		/// </summary>
		internal static string KindName(CodeElementKind kind)
		{
			// First throws InvalidOperationException for a value with no named field, such as a
			// combination of kinds.
			return typeof(CodeElementKind).GetFields(BindingFlags.Public | BindingFlags.Static).First(field => kind.Equals(field.GetValue(null))).Name;
		}

		private static void WriteCodeElement(XmlWriter writer, CodeElementInfo element)
		{
			writer.WriteStartElement("CodeElement");
			writer.WriteAttributeString("Kind", KindName(element.Kind));
			writer.WriteAttributeString("Name", element.Name ?? "");
			writer.WriteAttributeString("FullName", element.FullName ?? "");
			// The enum's name, or its number when no name matches.
			writer.WriteAttributeString("Access", element.Access.ToString());
			writer.WriteElementString("Declaration", element.Signature ?? "");
			writer.WriteElementString("Comment", element.Comment ?? "");
			writer.WriteElementString("DocComment", element.DocComment ?? "");
			List<CodeElementInfo> children = element.GetChildren();
			// Children nest inside their parent's element, recursing to any depth.
			if (children != null)
			{
				foreach (CodeElementInfo child in children)
				{
					WriteCodeElement(writer, child);
				}
			}
			writer.WriteEndElement();
		}
	}

	#endregion
}
