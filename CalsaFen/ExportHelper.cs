using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.HostExtensibility.Implementations;
using OperatingSystemDependencies.Libraries;

namespace CalsaFen
{
	/// <summary>
	/// File checks and operations of the export commands, each reporting its failure to the user.
	/// </summary>
	internal static class ExportHelper
	{
		/// <summary>
		/// A null or empty path counts as missing. A message is shown only with ReportMissing.
		/// </summary>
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

			// The checks stop at the first failure, so only one message is shown.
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
					// Opening for write with no sharing fails when another process has the file
					// open. OpenOrCreate creates an absent file and leaves an existing file's
					// contents unchanged.
					using (File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
					{
					}
					if (!existed)
					{
						// Only a file this check created is deleted, so the probe leaves no empty
						// file behind.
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
			// A null encoding is saved as UTF-8.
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
				// Fatal exceptions propagate. Others are reported to the user, and the caller
				// carries on.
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
			// LoadXml throws XmlException on malformed text.
			document.LoadXml(xmlText);
			return document;
		}
	}

	/// <summary>
	/// Paths of files and folders, through the OS layer's path library.
	/// </summary>
	internal static partial class PathHelper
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
			// The extension may be given without its dot: ("a.vb", "htm") gives "a.htm". A null
			// extension removes it.
			return Path.ChangeExtension(path, extension);
		}

		/// <summary>
		/// The full, long form of a path.
		/// </summary>
		internal static string GetLongPath(string path)
		{
			// Relative paths are resolved against the process's current directory.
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
				// A return of 0 means the call failed, and then the path is returned unchanged.
				return GetShortPathName(path, shortPath, shortPath.Capacity) > 0 ? shortPath.ToString() : path;
			}
			catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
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

		/// <summary>
		/// The separator of the folders of a path ("\\" twice starts a UNC path).
		/// </summary>
		internal const char a_ = '\\';

		/// <summary>
		/// The separator after the drive letter ("C:").
		/// </summary>
		internal const char b_ = ':';

		/// <summary>
		/// The extension of a file name, with its dot (".vb"), or "" when it has none.
		/// </summary>
		internal static string GetExtension(string path)
		{
			return string.IsNullOrEmpty(path) ? "" : Path.GetExtension(path);
		}

		/// <summary>
		/// The folder path ending with a backslash, ready for a file name to be appended.
		/// </summary>
		internal static string EnsureTrailingBackslash(string path)
		{
			return PathLibrary.AddBackslash(path);
		}

		/// <summary>
		/// The dotted name with its last part replaced: "Images.SuffixOpen" for ("Images.Open", "SuffixOpen").
		/// </summary>
		internal static string ReplaceFirstOccurrence(string name, string lastPart)
		{
			string qualifier = StringLibrary.GetStringBeforeLastOccurrenceOfString(name, ".", ReturnExpressionIfDelimiterNotFound.No);
			// When nothing stands before the last dot, the result is lastPart alone.
			return string.IsNullOrEmpty(qualifier) ? lastPart : qualifier + "." + lastPart;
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
	internal static partial class StringHelper
	{
		internal static int CountOccurrences(string text, string value)
		{
			int count = 0;
			// A null or empty text or value gives 0.
			int index = string.IsNullOrEmpty(text) || string.IsNullOrEmpty(value) ? -1 : text.IndexOf(value, StringComparison.Ordinal);
			while (index >= 0)
			{
				count++;
				// The search resumes after the match, so occurrences never overlap: "aaa" holds
				// "aa" once.
				index = text.IndexOf(value, index + value.Length, StringComparison.Ordinal);
			}
			return count;
		}

		internal static string ChangeInitialCase(string text, LetterCase letterCase)
		{
			string result = text;
			// Only the first character changes, using invariant-culture casing. A null or empty
			// text is returned as it is.
			if (!string.IsNullOrEmpty(text))
			{
				string initial = text.Substring(0, 1);
				initial = letterCase == LetterCase.Lower ? initial.ToLowerInvariant() : initial.ToUpperInvariant();
				result = initial + text.Substring(1);
			}
			return result;
		}

		/// <summary>
		/// The text between the first start delimiter and the next end delimiter, or "" when either is missing.
		/// </summary>
		internal static string GetTextBetween(string text, string startDelimiter, string endDelimiter)
		{
			return StringLibrary.GetStringBetweenDelimiters(text, startDelimiter, endDelimiter);
		}

		internal static string GetTextBetween(string text, char startDelimiter, char endDelimiter)
		{
			return StringLibrary.GetStringBetweenDelimiters(text, startDelimiter.ToString(), endDelimiter.ToString());
		}

		/// <summary>
		/// The text without the matching characters around it: "Name" for "[Name]" or "\"Name\"".
		/// </summary>
		internal static string RemoveMatchingCharactersAround(string text, char startCharacter, char endCharacter)
		{
			return StringLibrary.RemoveMatchingCharactersAroundString(text, startCharacter, endCharacter);
		}

		/// <summary>
		/// The text with every part from a start delimiter to its end delimiter (both included) replaced; nested pairs
		/// count as one part. A start delimiter without its end stays.
		/// </summary>
		internal static string ReplaceBetween(string text, string startDelimiter, string endDelimiter, string replacement)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(startDelimiter) || string.IsNullOrEmpty(endDelimiter))
			{
				// A null text is returned as null.
				return text;
			}

			StringBuilder result = new StringBuilder();
			int position = 0;
			int start = text.IndexOf(startDelimiter, StringComparison.Ordinal);
			while (start >= 0)
			{
				int end = FindEndDelimiter(text, start + startDelimiter.Length, startDelimiter, endDelimiter);
				if (end < 0)
				{
					// An unclosed start delimiter stops the replacing, and the rest of the text is
					// copied unchanged.
					break;
				}
				// ("a(b(c))d", "(", ")", "X") gives "aXd", because the inner pair is part of the
				// outer one.
				result.Append(text, position, start - position).Append(replacement);
				position = end + endDelimiter.Length;
				start = position < text.Length ? text.IndexOf(startDelimiter, position, StringComparison.Ordinal) : -1;
			}
			result.Append(text, position, text.Length - position);
			return result.ToString();
		}

		/// <summary>
		/// The position of the end delimiter that closes a part opened before index (nested pairs skipped); -1 when none.
		/// </summary>
		internal static int FindEndDelimiter(string text, int index, string startDelimiter, string endDelimiter)
		{
			int depth = 0;
			while (index < text.Length)
			{
				// The end delimiter is checked first, so when both delimiters are the same, the
				// next one always closes the part.
				if (string.CompareOrdinal(text, index, endDelimiter, 0, endDelimiter.Length) == 0)
				{
					if (depth == 0)
					{
						return index;
					}
					depth--;
					index += endDelimiter.Length;
				}
				else if (startDelimiter != endDelimiter && string.CompareOrdinal(text, index, startDelimiter, 0, startDelimiter.Length) == 0)
				{
					depth++;
					index += startDelimiter.Length;
				}
				else
				{
					index++;
				}
			}
			return -1;
		}

		/// <summary>
		/// Whether the text (after its leading blanks) starts with the word, case ignored, followed by no letter, digit nor "_".
		/// </summary>
		internal static bool StartsWithWord(string text, string word)
		{
			// A null text gives false. ("  Dim x", "dim") is true, but ("Dimension", "Dim") is
			// false.
			string trimmed = text == null ? "" : text.TrimStart();
			return !string.IsNullOrEmpty(word)
				&& trimmed.StartsWith(word, StringComparison.OrdinalIgnoreCase)
				&& (trimmed.Length == word.Length || !IsWordCharacter(trimmed[word.Length]));
		}

		/// <summary>
		/// The position of the first occurrence of the word standing alone (no letter, digit nor "_" joined to its
		/// letters), or -1.
		/// </summary>
		internal static int IndexOfWord(string text, string word)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(word))
			{
				return -1;
			}

			// Matching is ordinal and case-sensitive.
			int index = text.IndexOf(word, StringComparison.Ordinal);
			while (index >= 0)
			{
				int after = index + word.Length;
				// A word that starts or ends with a non-word character, such as "(", needs no
				// separation on that side.
				bool startsAlone = index == 0 || !IsWordCharacter(word[0]) || !IsWordCharacter(text[index - 1]);
				bool endsAlone = after == text.Length || !IsWordCharacter(word[word.Length - 1]) || !IsWordCharacter(text[after]);
				if (startsAlone && endsAlone)
				{
					return index;
				}
				// The search moves on by one character, so overlapping candidates are tried.
				// ("MyEnd End", "End") gives 6.
				index = text.IndexOf(word, index + 1, StringComparison.Ordinal);
			}
			return -1;
		}

		private static bool IsWordCharacter(char character)
		{
			// Unicode letters and digits count as word characters, not only ASCII.
			return char.IsLetterOrDigit(character) || character == '_';
		}

		/// <summary>
		/// The text with each run of blanks (spaces, tabs, line breaks) made one space, and without blanks around it.
		/// </summary>
		internal static string NormalizeSpaces(string text)
		{
			// Any Unicode white space counts as a blank. A null text gives "".
			return string.IsNullOrEmpty(text) ? "" : System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ").Trim();
		}

		/// <summary>
		/// The text in lower case, "" for none.
		/// </summary>
		internal static string ToLowerInvariant(string text)
		{
			return text == null ? "" : text.ToLowerInvariant();
		}

		/// <summary>
		/// A text to show, "" where there is none.
		/// </summary>
		internal static string NullToEmpty(string text)
		{
			return CaptionFormatter.EncodeText(text);
		}

		/// <summary>
		/// The text of a value (a property value), "" for none.
		/// </summary>
		internal static string ToText(object value)
		{
			return CaptionFormatter.ToText(value);
		}
	}
}
