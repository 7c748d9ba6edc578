using System;

using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters
{
	/// <summary>
	/// Represents a command bar popup (CommandBarPopup).
	/// </summary>
	internal class CommandBarPopupAdapter : CommandBarItemBase
	{
		private PackageHost _application;
		private CommandBarAdapter _parentControl;
		private TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> _adaptedControl;

		// The CommandBarPopup wrapped by this adapter
		private Microsoft.VisualStudio.CommandBars.CommandBarPopup _commandBarPopup;

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="application">PackageHost object</param>
		/// <param name="adaptedControl">Reference to an existing tracked command bar control</param>
		public CommandBarPopupAdapter(PackageHost application, TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> adaptedControl)
		{
			_application = application;
			_adaptedControl = adaptedControl;
			// The wrapped control must be a CommandBarPopup; otherwise this field is null and
			// every property below throws.
			_commandBarPopup = _adaptedControl.Value as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
		}

		/// <summary>
		/// Returns parent control (that is, creates if necessary a new adapter object)
		/// </summary>
		private CommandBarAdapter CreateParentControl()
		{
			CommandBarAdapter ret = null;
			TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> commandBar = null;

			try
			{
				// Failures are swallowed so CommandBar returns null instead of throwing.
				commandBar = _application.BarInstance.GetParentCommandBar(_commandBarPopup);
			}
			catch
			{
			}
			if (commandBar != null)
				ret = new CommandBarAdapter(_application, commandBar);

			return ret;
		}


		#region CommandBarItemBase Members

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
					commandBarName = CommandBarAdapter.GetControlId(_application, _commandBarPopup);
				}
				catch (Exception ex)
				{
					// The caption is read in its own guard so a second failure cannot hide the
					// original exception; it stays empty then.
					try { caption = _commandBarPopup.Caption; }
					catch {}
					_application.HandleException(ex, caption);
				}

				return commandBarName;
			}
			set
			{
				try
				{
					CommandBarAdapter.SetControlId(_commandBarPopup, value);
				}
				catch (Exception ex)
				{
					_application.HandleException(ex, value);
				}
			}
		}

		/// <summary>
		/// Caption of the popup
		/// </summary>
		public string Caption
		{
			get { return _commandBarPopup.Caption; }
			set
			{
				// Writes only on change, avoiding redundant calls on the COM object.
				if (Caption != value) _commandBarPopup.Caption = value;
			}
		}

		/// <summary>
		/// Specifies if the control is visible or not
		/// </summary>
		public bool Visible
		{
			get { return _commandBarPopup.Visible; }
			set
			{
				if (Visible != value) _commandBarPopup.Visible = value;
			}
		}

		/// <summary>
		/// Specifies if a group begins at this control
		/// </summary>
		public bool BeginGroup
		{
			get { return _commandBarPopup.BeginGroup; }
			set
			{
				if (BeginGroup != value) _commandBarPopup.BeginGroup = value;
			}
		}

		/// <summary>
		/// Returns parent command bar
		/// </summary>
		public ICommandBar CommandBar
		{
			get
			{
				// The parent adapter is created lazily and cached; a null result is retried on the
				// next access.
				if (_parentControl == null) _parentControl = CreateParentControl();
				return _parentControl;
			}
		}

		/// <summary>
		/// Indicate if the control is built-in or not (i.e has been created by the user)
		/// </summary>
		public bool IsBuiltIn
		{
			get { return _commandBarPopup.BuiltIn; }
		}

		/// <summary>
		/// Releases the wrapped control and the parent command bar
		/// </summary>
		private void ReleaseReferences()
		{
			// The null checks make repeated releases no-ops.
			if (_adaptedControl != null)
			{
				_adaptedControl.Release();
				_adaptedControl = null;
				_commandBarPopup = null;
			}
			if (_parentControl != null)
			{
				_parentControl.ReleaseBar();
				_parentControl = null;
			}
		}

		/// <summary>
		/// Delete the control
		/// </summary>
		public void Delete()
		{
			string bar = null;
			bool canDelete = false;

			// Get the Command Bar name 
			try
			{
				bar = this.CommandBarName;
				if (!string.IsNullOrEmpty(bar)) canDelete = true;
			}
			catch (Exception)
			{
			}

			// Deletion is attempted only with a non-empty bar name; if the name is empty or cannot
			// be read, nothing is deleted and references stay held.
			if (canDelete)
			{
				try
				{
					try
					{
						_commandBarPopup.Delete(Type.Missing);
					}
					catch (AccessViolationException ave)
					{
						String errMsg = "Deleting Command Bar Popup with Command Bar Name '" + bar + "'";
						_application.HandleException(ave, errMsg);
					}
					catch (Exception ex)
					{
						// Fatal exceptions propagate; all others are reported and swallowed.
						if (FileUtilities.IsFatalException(ex))
						{
							throw;
						}
						String errMsg = "Error deleting Command Bar Popup with Command Bar Name '" + bar + "' due to the following cause: " + ex.Message;
						_application.HandleException(new InvalidOperationException(errMsg), "");
					}
				}
				finally
				{
					// Runs even when a fatal exception is rethrown, so after an attempted delete
					// the adapter holds no references and must not be used again.
					ReleaseReferences();
				}
			}
		}

		#endregion
	}
}
