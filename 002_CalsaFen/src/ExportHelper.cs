using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using OperatingSystemDependencies.Libraries;

namespace CalsaFen
{
	/// <summary>
	/// File checks and operations of the export commands, each reporting its failure to the user.
	/// </summary>
	internal static class ExportHelper
	{
		internal static bool FileExists(HostExtension host, string path, FileCheckFlags flags)
		{
			bool exists = !string.IsNullOrEmpty(path) && host.OperatingSystem.FileSystem.ExistsFile(path);
			if (!exists && flags == FileCheckFlags.ReportMissing)
			{
				host.ShowMessage(host.GetFormattedString("MsgFileNotFound", path ?? ""), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return exists;
		}

		/// <summary>
		/// Whether the file can be written: its folder exists and the file is not read-only nor locked.
		/// </summary>
		internal static bool CanWriteFile(HostExtension host, string path, FileLocation location)
		{
			bool writable = false;
			string message = null;

			if (string.IsNullOrEmpty(path))
			{
				message = host.GetString("MsgNoOutputFile");
			}
			else if (!host.OperatingSystem.FileSystem.ExistsDirectory(PathHelper.GetFolderPath(path)))
			{
				message = host.GetFormattedString("MsgFolderNotFound", PathHelper.GetFolderPath(path));
			}
			else if (host.OperatingSystem.FileSystem.ExistsFile(path) && host.OperatingSystem.FileSystem.IsReadOnlyFile(path))
			{
				message = host.GetFormattedString("MsgFileIsReadOnly", path);
			}
			else
			{
				bool existed = host.OperatingSystem.FileSystem.ExistsFile(path);
				try
				{
					using (File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
					{
					}
					if (!existed)
					{
						host.OperatingSystem.FileSystem.DeleteFile(path);
					}
					writable = true;
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
					message = host.GetFormattedString("MsgCannotWriteFile", path);
				}
			}

			if (message != null)
			{
				host.ShowMessage(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return writable;
		}

		internal static bool CreateFolder(HostExtension host, string path, FileLocation location)
		{
			bool created = false;
			try
			{
				host.OperatingSystem.FileSystem.CreateDirectory(path);
				created = true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
			{
				host.ShowMessage(host.GetFormattedString("MsgCannotCreateFolder", path), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return created;
		}

		internal static void SaveTextFile(HostExtension host, string path, string text, Encoding encoding, FileLocation location)
		{
			host.OperatingSystem.FileSystem.SaveTextFile(path, text, encoding ?? Encoding.UTF8);
		}

		internal static void StartProcess(HostExtension host, string path, string verb, string arguments, ProcessWindowStyle style, WindowFlags flags, FileLocation location)
		{
			try
			{
				host.OperatingSystem.ProcessManager.ShellExecute(path, verb, arguments);
			}
			catch (Exception ex)
			{
				if (ExceptionFilter.IsFatal(ex))
				{
					throw;
				}
				host.HandleException(ex);
			}
		}

		internal static void DeleteFile(HostExtension host, string path)
		{
			host.OperatingSystem.FileSystem.DeleteFile(path);
		}
	}

	/// <summary>
	/// XML documents from text.
	/// </summary>
	internal static class XmlHelper
	{
		internal static XmlDocument LoadXmlDocument(string xmlText)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xmlText);
			return document;
		}
	}

	/// <summary>
	/// Paths of files and folders, through the OS layer's path library.
	/// </summary>
	internal static class PathHelper
	{
		internal static string Combine(string path1, string path2)
		{
			return PathLibrary.CombinePaths(path1, path2);
		}

		internal static string GetFolderPath(string path)
		{
			return PathLibrary.GetDirectoryNameFromPath(path);
		}

		internal static string GetDirectoryName(string path)
		{
			return PathLibrary.GetDirectoryNameFromPath(path);
		}

		internal static string GetFileName(string path)
		{
			return PathLibrary.GetFileNameFromPath(path);
		}

		internal static string GetFileNameWithoutExtension(string path)
		{
			return PathLibrary.GetFileNameWithoutExtension(path);
		}

		internal static string ChangeExtension(string path, string extension)
		{
			return Path.ChangeExtension(path, extension);
		}

		/// <summary>
		/// The full, long form of a path.
		/// </summary>
		internal static string GetLongPath(string path)
		{
			return Path.GetFullPath(path);
		}

		/// <summary>
		/// The short (8.3) form of a path where the file system keeps one, else the path itself.
		/// </summary>
		internal static string GetShortPath(string path)
		{
			StringBuilder shortPath = new StringBuilder(260);
			try
			{
				return GetShortPathName(path, shortPath, shortPath.Capacity) > 0 ? shortPath.ToString() : path;
			}
			catch (DllNotFoundException)
			{
				return path;
			}
		}

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetShortPathName(string longPath, StringBuilder shortPath, int bufferLength);

		/// <summary>
		/// The last part of a dotted name: "Module1" for "Project1.Module1".
		/// </summary>
		internal static string GetClassSimpleName(string name)
		{
			return StringLibrary.GetStringAfterLastOccurrenceOfString(name, ".", ReturnExpressionIfDelimiterNotFound.Yes);
		}
	}

	/// <summary>
	/// The case of a letter.
	/// </summary>
	internal enum LetterCase
	{
		Lower = 0,
		Upper = 1
	}

	/// <summary>
	/// Texts: occurrences and initial case.
	/// </summary>
	internal static class StringHelper
	{
		internal static int CountOccurrences(string text, string value)
		{
			int count = 0;
			int index = string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) ? -1 : text.IndexOf(value, StringComparison.Ordinal);
			while (index >= 0)
			{
				count++;
				index = text.IndexOf(value, index + value.Length, StringComparison.Ordinal);
			}
			return count;
		}

		internal static string ChangeInitialCase(string text, LetterCase letterCase)
		{
			string result = text;
			if (!string.IsNullOrEmpty(text))
			{
				string initial = text.Substring(0, 1);
				initial = letterCase == LetterCase.Lower ? initial.ToLowerInvariant() : initial.ToUpperInvariant();
				result = initial + text.Substring(1);
			}
			return result;
		}
	}
}
