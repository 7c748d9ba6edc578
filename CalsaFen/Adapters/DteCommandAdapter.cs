using System;
using CalsaFen.ObjectModel;
using CaptionFormatter = CalsaFen.HostExtensibility.Implementations.CaptionFormatter;
using JoinMode = CalsaFen.HostExtensibility.Implementations.JoinMode;
using NameCasing = CalsaFen.HostExtensibility.Implementations.NameCasing;

namespace CalsaFen.Adapters
{
	/// <summary>
	/// Wraps a named DTE command
	/// </summary>
	internal class DteCommandAdapter
	{
		private readonly PackageHost _application;
		private readonly string _commandName;
		private EnvDTE.Command _command;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="application">PackageHost object</param>
		/// <param name="commandName">Name of the DTE command</param>
		internal DteCommandAdapter(PackageHost application, string commandName)
		{
			_application = application;
			_commandName = commandName;
			// The command is looked up once here. Exists and AddButton use this cached reference,
			// and only Register and Unregister replace it.
			_command = GetCommand();
		}

		#region CommandBarHelper Members

		/// <summary>
		/// Adds a button for the command to a command bar and returns a reference to it.
		/// </summary>
		/// <param name="adaptedCommandBar">Adapted Command Bar where to add control</param>
		/// <param name="position">position of the button in the bar. -1 to have it added at the end</param>
		internal CommandButtonBase AddButton(ICommandBar adaptedCommandBar, int position)
		{
			CommandBarButtonAdapter ret = null;
			TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> controlCommandBar;
			CommandBarAdapter commandBar;
			string commandName = "";
			Microsoft.VisualStudio.CommandBars.CommandBar parentCommandBar = null;

			if (_command != null)
			{
				commandBar = (CommandBarAdapter)adaptedCommandBar;
				try
				{
					// Retrieve the adapted command bar
					parentCommandBar = commandBar.NativeBar;

					// -1 becomes one past the current control count, so the button is appended.
					// For example, 4 controls give position 5.
					if (position == -1) position = parentCommandBar.Controls.Count + 1;
					commandName = _command.Name;
					controlCommandBar = _application.BarInstance.AddCommandControl(_command, parentCommandBar, position);
				}
				catch (Exception ex)
				{
					// Fatal exceptions propagate unchanged. Any other failure is reported through
					// the host and then becomes OperationCanceledException, so the caller aborts
					// instead of receiving null.
					if (FileUtilities.IsFatalException(ex))
					{
						throw;
					}
					else
					{
						String errMsg = "Error adding button from command '" + commandName + "' to Command Bar '" + parentCommandBar.Name + "' due to the following cause: " + ex.Message;
						_application.HandleException(new InvalidOperationException(errMsg), "");
						throw new OperationCanceledException();
					}
				}
				if (controlCommandBar != null) ret = new CommandBarButtonAdapter(_application, controlCommandBar, _commandName);
			}

			return ret;
		}

		/// <summary>
		/// Specify if the command exists
		/// </summary>
		internal bool Exists
		{
			get
			{
				bool exists = false;

				if (_command != null) exists = true;
				return exists;
			}
		}

		/// <summary>
		/// Creates the command
		/// </summary>
		/// <param name="caption">Button text of the command</param>
		/// <param name="bitmapId">Bitmap of the command</param>
		/// <param name="currentBindings">Key bindings to assign to the command</param>
		/// <returns>Return false if the command could not be created, true otherwise</returns>
		internal bool Register(string caption, int bitmapId, object currentBindings)
		{
			// Delete the command if it exists already
			_command = null;
			// The first attempt is silent (eeInformation), so a name that is already taken is not
			// reported. Only when it fails does the method look for an existing command, delete
			// it, and retry with eeShowSevere so that a second failure is reported.
			CreateCommandWithoutChecking(_commandName, caption, bitmapId, currentBindings, ErrorMode.eeInformation);

			if (_command == null)
			{
				EnvDTE.Command command = GetCommand();

				if (command == null)
					// Create the command
					CreateCommandWithoutChecking(_commandName, caption, bitmapId, currentBindings, ErrorMode.eeShowSevere);
				else
				{
					// Finally try to delete the existing command
					try
					{
						// A non-fatal delete failure is ignored. The finally block still retries
						// the create, and the result then depends only on whether that retry set
						// _command.
						command.Delete();
					}
					catch (Exception e)
					{
						if (FileUtilities.IsFatalException(e))
						{
							throw;
						}
					}
					finally
					{
						// Try to add the command again
						CreateCommandWithoutChecking(_commandName, caption, bitmapId, currentBindings, ErrorMode.eeShowSevere);
					}
				}
			}

			if (_command == null)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Deletes the command and creates it again with the given caption, keeping its key bindings
		/// </summary>
		/// <param name="caption">Button text of the command</param>
		/// <param name="bitmapId">Bitmap of the command</param>
		/// <param name="errorMode">Whether errors are reported</param>
		/// <returns>Return false if the command could not be deleted or created, true otherwise</returns>
		internal bool Unregister(string caption, int bitmapId, ErrorMode errorMode)
		{
			object oldBindings = null;
			bool renameResult = false;
			bool canContinue = false;

			if (_command == null)
			{
				oldBindings = null;
				canContinue = true;
			}
			else
			{
				// Bindings must be read before the delete, because CurrentBindings reads from
				// _command and there are none to read once it is gone.
				oldBindings = CurrentBindings;
				canContinue = DeleteCommandWithoutChecking(errorMode);
				// _command is cleared even when the delete failed. In that case canContinue is
				// false, nothing is recreated, the method returns false and Exists becomes false.
				_command = null;
			}

			if (canContinue)
			{
				// Create the new command
				CreateCommandWithoutChecking(_commandName, caption, bitmapId, oldBindings, errorMode);
				if (_command != null)
				{
					renameResult = true;
				}
			}

			return renameResult;
		}

		#endregion

		/// <summary>
		/// Get the key bindings
		/// </summary>
		private object CurrentBindings
		{
			get
			{
				object bindings = null; // The key binding

				if (_command != null)
				{
					try
					{
						bindings = _command.Bindings;
						// An empty binding array is turned into null, so "no shortcuts" has a
						// single representation that the setter maps back to an empty array.
						if (((object[])bindings).Length == 0) bindings = null;
					}
					catch (Exception e)
					{
						if (FileUtilities.IsFatalException(e))
						{
							throw;
						}
					}
				}

				return bindings;
			}
			set
			{
				object bindings;

				if (_command != null)
				{
					try
					{
						// Null clears every shortcut. A non-null value is first rewritten by
						// ConvertCommandBindingsScheme.
						if (value == null)
						{
							_command.Bindings = new object[0];
						}
						else
						{
							bindings = ConvertCommandBindingsScheme(value);
							_command.Bindings = bindings;
						}
					}
					catch (Exception e)
					{
						if (FileUtilities.IsFatalException(e))
						{
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Create a command (without checking if the command already exists)
		/// </summary>
		/// <param name="commandName">Name of the command</param>
		/// <param name="caption">Button text of the command</param>
		/// <param name="bitmapId">Bitmap of the command</param>
		/// <param name="currentBindings">Key bindings to assign to the command</param>
		/// <param name="errorMode">Whether errors are reported</param>
		private void CreateCommandWithoutChecking(string commandName, string caption, int bitmapId, object currentBindings, ErrorMode errorMode)
		{
			string nativeCommandName;
			EnvDTE80.Commands2 commands2;
			object[] contextGUIDS = null;
			int commandStatus;

			EnvDTE.DTE dte = (EnvDTE.DTE)_application.Application;
			if (dte != null)
			{
				nativeCommandName = CaptionFormatter.HintFromCaption(caption);
				try
				{
					commands2 = (EnvDTE80.Commands2)dte.Commands;
					commandStatus = 3;
					// caption becomes the button text and the hint derived from it becomes the
					// tooltip. The command is a picture-style button with no context GUIDs.
					_command = commands2.AddNamedCommand2(_application.AddIn, commandName, caption, nativeCommandName, false, bitmapId, ref contextGUIDS, commandStatus, (int)EnvDTE80.vsCommandStyle.vsCommandStylePict, EnvDTE80.vsCommandControlType.vsCommandControlTypeButton);
					// Bindings are applied only after a successful create. A null currentBindings
					// therefore clears any shortcuts the new command carries.
					if (_command != null) CurrentBindings = currentBindings;
				}
				catch (Exception ex)
				{
					if (FileUtilities.IsFatalException(ex))
					{
						throw;
					}
					else
					{
						// On failure _command keeps its previous value. Both callers set it to
						// null beforehand, so a failed create is seen as null.
						if (errorMode == ErrorMode.eeShowSevere)
						{
							String errMsg = "Error adding the DTE command with name '" + commandName + "' due to the following cause: " + ex.ToString();
							_application.HandleException(new InvalidOperationException(errMsg), "");
						}
					}
				}
			}
		}

		/// <summary>
		/// Delete the command (without checking if the command already exists)
		/// </summary>
		/// <param name="errorMode">Whether errors are reported</param>
		/// <returns>Return false if a command could not be deleted, true otherwise</returns>
		private bool DeleteCommandWithoutChecking(ErrorMode errorMode)
		{
			bool deleteResult = true;
			string commandName = null;

			// Delete the command
			if (_command != null)
			{
				try
				{
					commandName = _command.Name;
					_command.Delete();
				}
				catch (InvalidCastException)
				{
					// Empty command
					deleteResult = false;
				}
				catch (Exception ex)
				{
					deleteResult = false;

					if (FileUtilities.IsFatalException(ex))
					{
						throw;
					}
					else
					{
						if (errorMode == ErrorMode.eeShowSevere)
						{
							_application.HandleException(ex, "Command name: " + commandName);
						}
					}
				}
			}

			// Returns true when there is no command to delete.
			return deleteResult;
		}

		/// <summary>
		/// Convert the scheme of the commandbarbindings: Instead of cplusplus::tab, convert this to cplusplus::Tab,
		/// which is the name of the Tab key
		/// </summary>
		/// <param name="bindings">The contents of the bindings-array</param> 
		/// <returns>Return the converted binding array</returns>
		private object ConvertCommandBindingsScheme(object bindings)
		{
			object ret = null;
			object[] arrBindings = null;
			System.Collections.Generic.List<object> arrConvertedBindings = new System.Collections.Generic.List<object>();
			string commandBinding = null;
			string keyBinding = null;
			string keyBindingNew = null;
			string commandBindingScope = null;

			ret = bindings;

			// Bindings pass through unchanged for locale 1033 or when the value is not an
			// object[]. Otherwise each entry is split at the first "::", the scope is kept and
			// only the key part is translated. For example, "Global::<localized Ctrl>+K" becomes
			// "Global::Ctrl+K".
			if (_application.DTELocale != 1033 && bindings != null)
			{
				arrBindings = bindings as object[];
				if (arrBindings != null)
				{
					foreach (object item in arrBindings)
					{
						commandBinding = Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture);

						commandBindingScope = CaptionFormatter.GetPart(commandBinding, "::", JoinMode.First, NameCasing.CaseSensitive);
						keyBinding = CaptionFormatter.GetTextAfter(commandBinding, "::", JoinMode.First, NameCasing.CaseSensitive);
						keyBindingNew = ConvertKeyBindingScheme(keyBinding);

						arrConvertedBindings.Add(commandBindingScope + "::" + keyBindingNew);
					}
					ret = arrConvertedBindings.ToArray();
				}
			}

			return ret;
		}

		/// <summary>
		/// Do the actual keybinding convert
		/// </summary>
		/// <param name="keyBinding">The current key binding e.g. Ctrl+Tab</param>
		/// <returns>The keybinding with the localized key names replaced by the English ones</returns>
		private string ConvertKeyBindingScheme(string keyBinding)
		{
			object shell = null;
			Microsoft.VisualStudio.Shell.Interop.IVsShell shellService = null;
			string strCtrl = null;
			string strAlt = null;
			string strShift = null;
			string strBksp = null;
			string strTab = null;
			string strBreak = null;
			string strKPadBreak = null;
			string strSpacebar = null;
			string strPgUp = null;
			string strPgDn = null;
			string strHome = null;
			string strIns = null;
			string strDel = null;
			string strArrowLeft = null;
			string strArrowRight = null;
			string strArrowUp = null;
			string strArrowDown = null;
			string strEnd = null;
			string strEnter = null;
			string strEscape = null;
			string strClear = null;

			// All key names are loaded again on every call, that is, once per binding entry.
			shell = _application.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.SVsShell));
			shellService = (Microsoft.VisualStudio.Shell.Interop.IVsShell)shell;

			strCtrl = GetWinNativeTranslation(shellService, 13358);
			strAlt = GetWinNativeTranslation(shellService, 13359);
			strShift = GetWinNativeTranslation(shellService, 13360);
			strBksp = GetWinNativeTranslation(shellService, 13361);
			strTab = GetWinNativeTranslation(shellService, 13362);
			strBreak = GetWinNativeTranslation(shellService, 13363);
			strKPadBreak = GetWinNativeTranslation(shellService, 13364);
			strSpacebar = GetWinNativeTranslation(shellService, 13365);
			strPgUp = GetWinNativeTranslation(shellService, 13366);
			strPgDn = GetWinNativeTranslation(shellService, 13367);
			strHome = GetWinNativeTranslation(shellService, 13368);
			strIns = GetWinNativeTranslation(shellService, 13369);
			strDel = GetWinNativeTranslation(shellService, 13370);
			strArrowLeft = GetWinNativeTranslation(shellService, 13387);
			strArrowRight = GetWinNativeTranslation(shellService, 13388);
			strArrowUp = GetWinNativeTranslation(shellService, 13389);
			strArrowDown = GetWinNativeTranslation(shellService, 13390);
			strEnd = GetWinNativeTranslation(shellService, 13391);
			strEnter = GetWinNativeTranslation(shellService, 13392);
			strEscape = GetWinNativeTranslation(shellService, 13393);
			// strClear is loaded only outside Version40, and the matching replace below is guarded
			// by the same test. The two checks must change together, because strClear is null
			// otherwise.
			if (!_application.FrameworkVersion.Equals(FrameworkVersion.Version40))
			{
				strClear = GetWinNativeTranslation(shellService, 13394);
			}

			var ret = keyBinding;
			// The replacements run in this order on the output of the previous step, so a later
			// localized name can also match text produced by an earlier one.
			ret = ret.Replace(strCtrl, "" + "Ctrl" + "");
			ret = ret.Replace(strAlt, "" + "Alt" + "");
			ret = ret.Replace(strShift, "" + "Shift" + "");
			ret = ret.Replace(strBksp, "" + "Bkspce" + "");
			ret = ret.Replace(strTab, "" + "Tab" + "");
			ret = ret.Replace(strBreak, "" + "Break" + "");
			// Both the Break and keypad Break names map to the same English "Break".
			ret = ret.Replace(strKPadBreak, "" + "Break" + "");
			ret = ret.Replace(strSpacebar, "" + "Space" + "");
			ret = ret.Replace(strPgUp, "" + "PgUp" + "");
			ret = ret.Replace(strPgDn, "" + "PgDn" + "");
			ret = ret.Replace(strHome, "" + "Home" + "");
			ret = ret.Replace(strIns, "" + "Ins" + "");
			ret = ret.Replace(strDel, "" + "Del" + "");
			ret = ret.Replace(strArrowLeft, "" + "Left Arrow" + "");
			ret = ret.Replace(strArrowRight, "" + "Right Arrow" + "");
			ret = ret.Replace(strArrowUp, "" + "Up Arrow" + "");
			ret = ret.Replace(strArrowDown, "" + "Down Arrow" + "");
			ret = ret.Replace(strEnd, "" + "End" + "");
			ret = ret.Replace(strEnter, "" + "Enter" + "");
			ret = ret.Replace(strEscape, "" + "Esc" + "");
			if (!_application.FrameworkVersion.Equals(FrameworkVersion.Version40))
			{
				ret = ret.Replace(strClear, "" + "Clear" + "");
			}
			
			return ret;
		}

		/// <summary>
		/// Do the native string translation for keybinding
		/// </summary>
		/// <param name="shellService">Service to be used for retrieving the keybinding</param>
		/// <param name="resourceId">ID of the keybinding in the unmanaged resource</param>
		/// <returns>The native string for a certain key, e.g. tab button get converted to Tab (or Tabulatie depending on the locale)</returns>
		private static string GetWinNativeTranslation(Microsoft.VisualStudio.Shell.Interop.IVsShell shellService, uint resourceId)
		{
			string ret = "";

			Guid guidNativeId = new Guid("4A9B7E50-AA16-11d0-A8C5-00A0C921A4D2");

			// Any HRESULT other than 0 is treated as failure and yields an empty string, including
			// success codes such as S_FALSE.
			int hr = shellService.LoadPackageString(ref guidNativeId, resourceId, out ret);

			if (hr != 0)
			{
				ret = "";
			}

			return ret;
		}

		/// <summary>
		/// Search for the command with this adapter's name
		/// </summary>
		/// <returns>The EnvDTE.Command object searched for, or null if not found</returns>
		private EnvDTE.Command GetCommand()
		{
			EnvDTE.Command command = null;

			// Lookup uses eeInformation, the same mode as the silent first create in Register.
			command = _application.GetDTECommand(_commandName, ErrorMode.eeInformation);
			return command;
		}
	}
}
