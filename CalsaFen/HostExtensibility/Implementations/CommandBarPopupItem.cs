/*
 * Wraps a tracked command bar control as a popup item, naming it through CommandBarHelper and
 * deleting it from the host. Delete skips controls without a name. Non-fatal delete failures go to
 * the host context, and the control's handle is always released afterwards.
 */
using System;

using CalsaFen.HostExtensibility.Abstractions;
using Microsoft.Office.Core;
using OperatingSystemDependencies.Interfaces;

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// Represents a command bar popup (CommandBarPopup).
	/// </summary>
	class CommandBarPopupItem : IPopupItem
	{
		readonly HostContext _abstractCalsaFen;
		ComHandle<CommandBarControl> _ControlWrapper;

		// The CommandBarPopup wrapped by this item
		CommandBarPopup _commandBarPopup;

		public CommandBarPopupItem(IOperatingSystem IOperatingSystem, HostContext abstractCalsaFen, ComHandle<CommandBarControl> commandbarcontrolwrapper)
		{
			_abstractCalsaFen = abstractCalsaFen;
			_ControlWrapper = commandbarcontrolwrapper;
			// Null when the wrapped control is not a popup.
			_commandBarPopup = _ControlWrapper.Target as CommandBarPopup;
		}

		/// <summary>
		/// Name of the command bar shown by the popup
		/// </summary>
		public string CommandBarName
		{
			get
			{
				string commandBarName = "";
				string caption = "";

				try
				{
					commandBarName = CommandBarHelper.GetName(_abstractCalsaFen, _commandBarPopup);
				}
				catch (Exception e)
				{
					// The caption only labels the report, so a second failure while reading it is
					// swallowed and the first exception is still reported.
					try { caption = _commandBarPopup.Caption; }
					catch { }
					_abstractCalsaFen.HandleException(e, caption);
				}

				return commandBarName;
			}
		}

		/// <summary>
		/// Delete the control
		/// </summary>
		public void Delete()
		{
			string bar = null;

			try
			{
				bar = this.CommandBarName;
			}
			catch { }

			if (string.IsNullOrEmpty(bar))
			{
				return;
			}

			try
			{
				_commandBarPopup.Delete(Type.Missing);
			}
			catch (Exception e)
			{
				if (ExceptionFilter.IsFatal(e)) { throw; }
				_abstractCalsaFen.HandleException(new InvalidOperationException("Error deleting Command Bar Popup with Command Bar Name '" + bar + "' due to the following cause: " + e.Message), "");
			}
			finally
			{
				if (_ControlWrapper != null)
				{
					_ControlWrapper.Release();
					_ControlWrapper = null;
					// With the popup cleared, GetName sees null and returns "", so a repeated
					// Delete returns early.
					_commandBarPopup = null;
				}
			}
		}
	}
}
