/*
 * Reads and writes the name the add-in keeps for a command bar control. GetName tries the control
 * as a button, then as a popup. A popup with an empty Tag falls back to the Name of the command
 * bar it opens, fetched as a tracked handle. Any other control gets "".
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.Office.Core;

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// The name of a command bar control: kept in its Tag (a popup without one is named by its command bar).
	/// </summary>
	static class CommandBarHelper
	{
		internal static string GetName(HostContext context, CommandBarControl control)
		{
			string result = "";
			CommandBarButton button = null;
			CommandBarPopup popup = null;

			try
			{
				button = control as CommandBarButton;
			}
			catch (InvalidComObjectException e)
			{
				context.HandleException(e, "");
			}

			if (button != null)
			{
				result = button.Tag;
			}
			else
			{
				try
				{
					popup = control as CommandBarPopup;
				}
				catch (InvalidComObjectException e)
				{
					context.HandleException(e, "");
				}

				if (popup != null)
				{
					result = popup.Tag;
					if (string.IsNullOrEmpty(result))
					{
						ComHandle<CommandBar> barHandle = context.ComHelper.GetCommandBarFromPopup(popup);
						if (barHandle != null)
						{
							try
							{
								result = barHandle.Target.Name;
							}
							finally
							{
								// Released in finally, so the tracker lets go of the handle even
								// when reading Name throws.
								barHandle.Release();
								barHandle = null;
							}
						}
					}
				}
			}

			return result;
		}

		internal static void SetNameToCache(CommandBarControl control, string name)
		{
			control.Tag = name;
		}
	}
}
