using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using CalsaFen.HostExtensibility.Abstractions;
using Microsoft.Office.Core;
using OperatingSystemDependencies.Interfaces;
using ButtonStyle = CalsaFen.HostExtensibility.Abstractions.SaveMode;
using ButtonImages = CalsaFen.Adapters.BitmapTransparency;
using ButtonImageMode = CalsaFen.ObjectModel.ButtonImageMode;

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// An OLE colour: the low byte is red, the next is green, the third is blue. E.g. 0x00FF8040
	/// gives red 64, green 128, blue 255 and the text "&amp;H00FF8040&amp;".
	/// </summary>
	class OleColorValue : IColorValue
	{
		readonly string _formattedColour;
		readonly int _olecolor;
		readonly Color _color;

		internal OleColorValue(uint olecolor, string formattedColour, Color color)
		{
			_olecolor = (int) olecolor;
			this._formattedColour = formattedColour;
			this._color = color;
		}

		internal OleColorValue(int olecolor)
		{
			int blue, green, red;
			red = olecolor & 0xFF;
			green = (olecolor & 0xFF00) >> 8;
			blue = (olecolor & 0xFF0000) >> 16;
			this._color = Color.FromArgb(255, red, green, blue);
			this._olecolor = olecolor;
			this._formattedColour = "&H" + this._olecolor.ToString("X8", CultureInfo.InvariantCulture) + "&";
		}

		public string Text
		{
			get { return this._formattedColour; }
		}
		public object Value
		{
			get { return this._olecolor; }
		}
		public Color Color
		{
			get { return this._color; }
		}
	}
}

namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// Class to implement a button item as Commandbar control.
	/// </summary>
	partial class CommandBarButtonItem : IButtonItem, IToolbarButton, IButtonCommands
	{
		readonly IClipboard _clipboard;
		IClickHandler _clickHandler;
		ComHandle<CommandBarControl> _location;
		
		CommandBarButton _commandbarbutton;
		Bitmap _maskBitmap;
		Bitmap _buttonBitmap;
		ComHandle<stdole.IPictureDisp> _buttonPicture;
		ComHandle<stdole.IPictureDisp> _maskPicture;
		readonly string _shortName;
		string _commandBarName;
		Timer _timer;

		/// <summary>
		/// Constructor without name, so the ShortName will be retrieved from the command bar button.
		/// </summary>
		public CommandBarButtonItem(IClipboard clipboard, HostContext abstractCalsaFen, ComHandle<CommandBarControl> commandbarbuttonwrapper)
		{
			_clipboard = clipboard;
			_abstractCalsaFen = abstractCalsaFen;
			_location = commandbarbuttonwrapper;

			// downcast
			_commandbarbutton = _location.Target as CommandBarButton;

			try
			{
				// If reading the name throws, _shortName stays null and the error is reported with
				// a null name.
				_shortName = this._GetShortName();
			}
			catch (Exception e)
			{
				_abstractCalsaFen.HandleException(e, _shortName);
			}
		}

		/// <summary>
		/// Constructor with a name: assumes that the caption matches the name.
		/// </summary>
		public CommandBarButtonItem(IClipboard clipboard, HostContext abstractCalsaFen, ComHandle<CommandBarControl> commandbarbuttonwrapper, string name)
		{
			_clipboard = clipboard;
			_abstractCalsaFen = abstractCalsaFen;
			_location = commandbarbuttonwrapper;

			// downcast
			_commandbarbutton = _location.Target as CommandBarButton;

			try
			{
				// Assigned before caching, so the name is kept even if caching it fails.
				_shortName = name;
				
				CommandBarHelper.SetNameToCache(_commandbarbutton, name);
			}
			catch (Exception e)
			{
				_abstractCalsaFen.HandleException(e, name);
			}
		}

		public string ShortName
		{
			get { return _shortName; }
		}

		private string _GetShortName()
		{
			string name;
			string caption = "";
			
			try
			{
				name = CommandBarHelper.GetName(_abstractCalsaFen, _commandbarbutton);
			}
			catch (Exception e)
			{
				// Fatal exceptions pass through unchanged; the rest are rethrown with the caption
				// added, or an empty caption if that read fails too.
				if (ExceptionFilter.IsFatal(e)) { throw; }

				// Exception thrown when using non-local addins: attempt to add extra information.
				try
				{
					caption = _commandbarbutton.Caption;
				}
				catch
				{
					// silently
				}
				throw new InvalidOperationException(e.GetType().FullName + " getting short name of command with caption '" + caption + "' due to the following cause: " + e.Message);
			}

			return name;
		}

		public void ApplyProperties(string caption, ButtonStyle style, bool addSeparator, Bitmap buttonimage, Color color)
		{
			// set the object fields
			if (Caption != caption)
			{
				Caption = caption;
			}
			
			if (Style != style)
			{
				Style = style;
			}
			if (BeginGroup != addSeparator)
			{
				BeginGroup = addSeparator;
			}
			string tmpstr = CaptionFormatter.HintFromCaption(caption);
			if (TooltipText != tmpstr)
			{
				TooltipText = tmpstr;
			}

			// store/set the button bitmap and mask
			if (buttonimage != null)
			{
				_SetButtonPicture(buttonimage, color);
			}
		}

		public void SetClickHandler(IClickHandler clickHandler)
		{
			_clickHandler = clickHandler;
			_AttachTimer();
		}

		#region IButtonItem Members

		public int Index
		{
			get
			{
				// -1 is returned when reading the index fails; the error is reported first.
				int retval = -1;
				
				try
				{
					retval = _commandbarbutton.Index;
				}
				catch (Exception e)
				{
					_abstractCalsaFen.HandleException(e, "");
				}
				
				return retval;
			}
		}

		public string Caption
		{
			get
			{
				string retval = "";
				
				// On failure the getter reports the error and returns an empty caption; the setter
				// ignores it.
				try
				{
					retval = _commandbarbutton.Caption;
				}
				catch (Exception e)
				{
					_abstractCalsaFen.HandleException(e, "");
				}
				
				return retval;
			}
			set
			{
				try
				{
					_commandbarbutton.Caption = value;
				}
				catch { }
			}
		}

		public string TooltipText
		{
			get
			{
				return _commandbarbutton.TooltipText;
			}
			set
			{
				_commandbarbutton.TooltipText = value;
			}
		}

		public bool Visible
		{
			get
			{
				return _commandbarbutton.Visible;
			}
			set
			{
				_commandbarbutton.Visible = value;
			}
		}

		public bool BeginGroup
		{
			get
			{
				return _commandbarbutton.BeginGroup;
			}
			set
			{
				_commandbarbutton.BeginGroup = value;
			}
		}
		
		public ButtonStyle Style
		{
			get
			{
				ButtonStyle style = _MsoStyle2OurStyle(_commandbarbutton.Style);
				return style;
			}
			set
			{
				MsoButtonStyle msoStyle = _OurStyle2MsoStyle(value);
				_commandbarbutton.Style = msoStyle;
			}
		}

		/// <summary>
		/// Supplied with our own style
		/// </summary>
		/// <param name="toMapCommand">ButtonStyle value</param>
		/// <returns>An MsoButtonStyle, or msoButtonAutomatic if not matched</returns>
		static MsoButtonStyle _OurStyle2MsoStyle(ButtonStyle toMapCommand)
		{
			// Styles without a match map to msoButtonAutomatic.
			MsoButtonStyle retval = MsoButtonStyle.msoButtonAutomatic;
			
			switch (toMapCommand)
			{
				case ButtonStyle.image_only:
					retval = MsoButtonStyle.msoButtonIcon;
					break;
				case ButtonStyle.caption_only:
					retval = MsoButtonStyle.msoButtonCaption;
					break;
				case ButtonStyle.image_and_caption:
					retval = MsoButtonStyle.msoButtonIconAndCaption;
					break;
			}
			return retval;
		}

		/// <summary>
		/// Supplied with an MSO control style
		/// </summary>
		/// <returns>A ButtonStyle, or the first if not matched</returns>
		static ButtonStyle _MsoStyle2OurStyle(MsoButtonStyle toMapCommand)
		{
			// msoButtonAutomatic and any other unmatched style read back as image_only.
			ButtonStyle retval = ButtonStyle.image_only;

			switch (toMapCommand)
			{
				case MsoButtonStyle.msoButtonIcon:
					retval = ButtonStyle.image_only;
					break;
				case MsoButtonStyle.msoButtonCaption:
					retval = ButtonStyle.caption_only;
					break;
				case MsoButtonStyle.msoButtonIconAndCaption:
					retval = ButtonStyle.image_and_caption;
					break;
			}
			return retval;
		}

		public bool Enabled
		{
			get
			{
				return _commandbarbutton.Enabled;
			}
			set
			{
				_commandbarbutton.Enabled = value;
			}
		}

		public bool Checked
		{
			get
			{
				bool b = false;
				// Only msoButtonDown counts as checked; every other state reads as unchecked.
				if (_commandbarbutton.State == MsoButtonState.msoButtonDown)
				{
					b = true;
				}
				return b;
			}
			set
			{
				if (value)
				{
					_commandbarbutton.State = MsoButtonState.msoButtonDown;
				}
				else
				{
					_commandbarbutton.State = MsoButtonState.msoButtonUp;
				}
			}
		}

		public void Execute()
		{
			_commandbarbutton.Execute();
		}

		public void Delete()
		{
			if (_commandbarbutton != null)
			{
				try
				{
					// Resources are released only when the delete succeeds; any failure is
					// ignored.
					_commandbarbutton.Delete(Type.Missing);
					
					// free up additional references to the object.
					ReleaseResources();
				}
				catch { }
			}
		}

		/// <summary>
		/// For proper release call this method before releasing reference
		/// to this object (setting to null).
		/// </summary>
		public void ReleaseResources()
		{
			// _location guards the release, so a second call does nothing. The timer is detached
			// first, so no tick reaches the click handler after this.
			if (_location != null)
			{
				_DetachTimer();

				// Release our references
				_location.Release();
				_location = null;
				
				if (_buttonBitmap != null)
				{
					_buttonBitmap.Dispose();
					_buttonBitmap = null;
				}
				
				if (_maskBitmap != null)
				{
					_maskBitmap.Dispose();
					_maskBitmap = null;
				}

				if (_buttonPicture != null)
				{
					_buttonPicture.Release();
					_buttonPicture = null;
				}
				
				if (_maskPicture != null)
				{
					_maskPicture.Release();
					_maskPicture = null;
				}
				
				_commandbarbutton = null;
			}
		}

		#region Locally stored properties

		public string ShortcutText
		{
			get
			{
				string shortcut = "";
				string myName = "";
				
				try
				{
					shortcut = _commandbarbutton.ShortcutText;
				}
				catch (Exception e)
				{
					try
					{
						myName = _commandbarbutton.Caption;
					}
					catch { }
					_abstractCalsaFen.HandleException(e, myName);
				}

				return shortcut;
			}
			set
			{
				string myName = "";
				
				try
				{
					_commandbarbutton.ShortcutText = value;
				}
				catch (Exception e)
				{
					try
					{
						myName = _commandbarbutton.Caption;
					}
					catch { }
					_abstractCalsaFen.HandleException(e, myName);
				}
			}
		}

		#endregion

		#endregion

		#region Private - Button image and paste similar to command bar images

		/// <param name="bitmap"></param>
		/// <param name="colour">Transparent colour of the bitmap</param>
		void _SetButtonPicture(Bitmap bitmap, Color colour)
		{
			// With image mode None the button keeps whatever picture it already has.
			if (_abstractCalsaFen.ImageMode == ButtonImageMode.None)
			{
				// do nothing
			}
			else if (_abstractCalsaFen._Use2003CommandBarApproach)
			{
				_PutBitmap2003(_shortName, bitmap, colour);
			}
			else
			{
				_PutBitmap95(bitmap, colour);
			}
		}
		
		void _PutBitmap95(Bitmap bitmap, Color colour)
		{
			// The mask is built from the transparent colour and kept in a field so it can be
			// disposed when resources are released.
			_maskBitmap = ButtonImages.ToBlackAndWhiteMask(bitmap, colour);
			
			// copy these to the button
			_buttonPicture = _abstractCalsaFen.ComHelper.CreatePictureDisp(bitmap);
			if (_buttonPicture != null)
			{
				_commandbarbutton.Picture = _buttonPicture.Target;
			}
			_maskPicture = _abstractCalsaFen.ComHelper.CreatePictureDisp(_maskBitmap);
			if (_maskPicture != null)
			{
				_commandbarbutton.Mask = _maskPicture.Target;
			}
		}
		
		/// <summary>
		/// Put the bitmap on the clipboard and paste it as the button face.
		/// </summary>
		/// <param name="imageFileStem">Key of the image required</param>
		/// <param name="currentImage">Bitmap to store</param>
		/// <param name="colour">Transparent colour of the bitmap</param>
		void _PutBitmap2003(string imageFileStem, Bitmap currentImage, Color colour)
		{
			// The key of the last image put on the clipboard is shared through the host context
			// and compared without regard to case. Consecutive buttons with the same key reuse the
			// clipboard content; the copy is made only when the key changes.
			if (string.Compare(imageFileStem, _abstractCalsaFen.currentPastedImageKey, StringComparison.OrdinalIgnoreCase) != 0)
			{
				// the image needs to be regenerated: remember the last name processed for efficiency.
				_abstractCalsaFen.currentPastedImageKey = imageFileStem;
				
				// create a specific bitmap for this command control with button face set to transparent
				_buttonBitmap = ButtonImages.RemapColors(currentImage, colour, System.Drawing.Color.FromKnownColor(KnownColor.ButtonFace));
				
				// Copy an image onto the clipboard - this sometimes fails and must repeated.
				int loops = 0;
				bool thrown;
				
				// At most 4 attempts, with 5 ms between them; a failure on the last attempt is
				// swallowed.
				do
				{
					if (loops > 0)
					{
						System.Threading.Thread.Sleep(5);
					}
					loops++;
					thrown = false;
					
					try
					{
						_clipboard.SetImage(_buttonBitmap);
					}
					catch
					{
						thrown = true;
					}
				} while (thrown && loops <= 3);
			}

			// Attempt to copy the image off the clipboard and onto the image - this also sometimes fails and must repeated.
			int loops2 = 0;
			bool thrown2;
			
			// The paste runs on every call, even when the clipboard was not refreshed; it relies
			// on the clipboard still holding the image for this key. It gets at most 4 attempts,
			// with any last failure swallowed.
			do
			{
				if (loops2 > 0)
				{
					System.Threading.Thread.Sleep(5);
				}
				loops2++;
				thrown2 = false;
				
				try
				{
					_commandbarbutton.PasteFace();
				}
				catch
				{
					thrown2 = true;
				}
			} while (thrown2 && loops2 <= 3);
		}

		#endregion

		#region Timer on attached CommandBar

		void _HandleCommandBarShow(CommandBarButton commandbarbutton, ref bool cancelShow)
		{
			ComHandle<CommandBar> commandbarwrapper = null;
			ComHandle<CommandBarControl> commandbarcontrolwrapper;
			string caption = null;

			// A null button is not ours, so the click is left alone.
			if (commandbarbutton == null)
			{
				// do nothing
				return;
			}
			
			// Check this is "our" control
			commandbarcontrolwrapper = _abstractCalsaFen.ComHelper.WrapCommandBarControl(commandbarbutton);
			
			if (commandbarcontrolwrapper != null)
			{
				// Wrap any calls that read the commandbar control properties.
				try
				{
					caption = commandbarbutton.Caption;
					// Only a click whose caption is non-empty and equals this button's caption, on
					// a bar named like _commandBarName, is treated as ours.
					if (!string.IsNullOrEmpty(caption)
					 && Caption == caption)
					{
						// confirmed: this is our command bar control

						// wrap the command bar pointer
						commandbarwrapper = _abstractCalsaFen.ComHelper.GetCommandBar(commandbarbutton);
						
						if (commandbarwrapper != null)
						{
							CommandBar commandbar = commandbarwrapper.Target;
							
							try
							{
								if (commandbar.Name == this._commandBarName)
								{
									// Cancels the default action and defers the handler by 10 ms
									// to the timer, so it runs outside the COM event.
									cancelShow = true;
									_timer.Interval = 10;
									_timer.Start();
								}
							}
							finally
							{
								commandbarwrapper.Release();
								commandbarwrapper = null;
								commandbar = null;
							}
						}
					}
				}
				catch (Exception e)
				{
					// Errors are reported here and never propagate back into the COM event.
					_abstractCalsaFen.HandleException(e, "");
				}
				finally
				{
					// The control wrapper is released whatever the outcome of the checks.
					commandbarcontrolwrapper.Release();
					commandbarcontrolwrapper = null;
					commandbarbutton = null;
				}
			}
			// else it's not ours.
		}
		
		void _timer_Tick(object sender, EventArgs e)
		{
			// Stopped first so that each accepted click runs the handler once; a Windows Forms
			// timer ticks on the UI thread.
			_timer.Stop();
			_clickHandler.Invoke();
		}

		#endregion
	}

}


namespace CalsaFen.HostExtensibility.Implementations
{
	/// <summary>
	/// Wraps a command bar control and exposes it as a button item
	/// or as a popup item, according to the type of the control.
	/// </summary>
	partial class CommandBarControlItem : ICommandBarItem
	{
		readonly IOperatingSystem _IOperatingSystem;
		ComHandle<CommandBarControl> _ControlWrapper;
		CommandBarControl mCommandBarControl;
		readonly CommandBarPopupItem _popupItem;
		readonly CommandBarButtonItem _buttonItem;

		public CommandBarControlItem(IOperatingSystem IOperatingSystem, HostContext abstractCalsaFen, ComHandle<CommandBarControl> commandbarcontrolwrapper)
		{
			_IOperatingSystem = IOperatingSystem;
			_abstractCalsaFen = abstractCalsaFen;
			_ControlWrapper = commandbarcontrolwrapper;
			mCommandBarControl = commandbarcontrolwrapper.Target;

			// Create the managed item according to the type of the command bar control.
			if (mCommandBarControl is CommandBarPopup)
			{
				_popupItem = new CommandBarPopupItem(IOperatingSystem, abstractCalsaFen, _ControlWrapper);
			}
			else if (mCommandBarControl is CommandBarButton)
			{
				_buttonItem = new CommandBarButtonItem(IOperatingSystem.Clipboard, abstractCalsaFen, _ControlWrapper);
			}
		}
		
		public string Caption
		{
			get
			{
				return mCommandBarControl.Caption;
			}
			set
			{
				mCommandBarControl.Caption = value;
			}
		}
		
		public bool Visible
		{
			get
			{
				return mCommandBarControl.Visible;
			}
			set
			{
				mCommandBarControl.Visible = value;
			}
		}

		public int Index { get { return mCommandBarControl.Index; } }

		public IPopupItem PopupItem
		{
			get
			{
				return _popupItem;
			}
		}

		public IButtonItem ButtonItem
		{
			get
			{
				return _buttonItem;
			}
		}

		public string ShortName
		{
			get
			{
				string retval;
				string caption = "";
				try
				{
					retval = CommandBarHelper.GetName(_abstractCalsaFen, mCommandBarControl);
				}
				catch (Exception e)
				{
					// As for the button name: fatal exceptions pass through, and the rest are
					// rethrown with the caption added.
					if (ExceptionFilter.IsFatal(e)) { throw; }

					// Exception thrown when using non-local addins: attempt to add extra information.
					try
					{
						caption = this.Caption;
					}
					catch
					{
						// silently
					}
					throw new InvalidOperationException(e.GetType().FullName + " getting name of commandbar control with caption '" + caption + "' due to the following cause: " + e.Message);
				}

				return retval;
			}
		}
		
		
		public void Release()
		{
			// A second call does nothing; only this item's own control wrapper is released here.
			if (mCommandBarControl != null)
			{
				_ControlWrapper.Release();
				_ControlWrapper = null;
				mCommandBarControl = null;				
			}
		}

	}
}
