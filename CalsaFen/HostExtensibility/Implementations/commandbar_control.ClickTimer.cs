using System;
using System.Windows.Forms;

using CalsaFen.HostExtensibility.Abstractions;
using Microsoft.Office.Core;

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// The Office command bar button of an item: its Click event cancels the default action and
	/// starts the timer, whose tick runs the click handler outside the COM event.
	/// </summary>
	partial class CommandBarButtonItem
	{
		readonly HostContext _abstractCalsaFen;

		void _AttachTimer()
		{
			// With no button there is nothing to attach to, and no timer is created.
			if (_commandbarbutton == null)
			{
				return;
			}

			if (_timer == null)
			{
				_timer = new Timer();
				_timer.Tick += _timer_Tick;
			}

			// the name of the command bar holding the button, to recognise our own clicks.
			if (_commandBarName == null)
			{
				// Read once and cached; the click handler compares against this name to accept
				// only clicks from this button's own command bar.
				ComHandle<CommandBar> commandbarwrapper = _abstractCalsaFen.ComHelper.GetCommandBar(_commandbarbutton);
				if (commandbarwrapper != null)
				{
					try
					{
						_commandBarName = commandbarwrapper.Target.Name;
					}
					finally
					{
						// The command bar wrapper is released in finally, so it is released even
						// if reading the name fails.
						commandbarwrapper.Release();
						commandbarwrapper = null;
					}
				}
			}

			// Removing before adding keeps a single subscription when a click handler is set more
			// than once.
			_commandbarbutton.Click -= _HandleCommandBarShow;
			_commandbarbutton.Click += _HandleCommandBarShow;
		}

		void _DetachTimer()
		{
			if (_commandbarbutton != null)
			{
				try
				{
					// A failure to unsubscribe is ignored so that the timer below is still stopped
					// and disposed.
					_commandbarbutton.Click -= _HandleCommandBarShow;
				}
				catch { }
			}

			if (_timer != null)
			{
				_timer.Stop();
				_timer.Tick -= _timer_Tick;
				_timer.Dispose();
				// Nulled so that a later attach creates a fresh timer.
				_timer = null;
			}
		}
	}

	/// <summary>
	/// A command bar control of the host.
	/// </summary>
	partial class CommandBarControlItem
	{
		readonly HostContext _abstractCalsaFen;
	}

	/// <summary>
	/// A button shown on a toolbar.
	/// </summary>
	interface IToolbarButton
	{
	}

	/// <summary>
	/// A button that runs a command.
	/// </summary>
	interface IButtonCommands
	{
	}
}
