/*
 * Adapts Visual Studio command-bar COM objects (bars, their controls, buttons and popups) and IDE
 * commands to the program's own command and toolbar interfaces. CommandBarAdapter wraps one bar
 * and walks its 1-based Controls collection to list, add or find items, handing out
 * CommandBarControlAdapter, CommandBarButtonAdapter, CommandBarPopupAdapter or nested
 * CommandBarAdapter objects. Every COM reference is held in a TrackedObject obtained through
 * PackageHost.BarInstance. A finally block releases that reference unless a newly built adapter
 * has taken it over. A control's identity is its Tag, or for an untagged popup the name of the bar
 * it opens, written by SetControlId and read by GetControlId. VsCommandItem wraps an IDE command
 * found by name and runs it through DTE.ExecuteCommand, and ColorDescriptor pairs a color with a
 * label.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;
using CalsaFen.ObjectModel;
using System.Runtime.InteropServices;
using BarDock = CalsaFen.HostExtensibility.Abstractions.PanelPart;
using ButtonStyle = CalsaFen.HostExtensibility.Abstractions.SaveMode;
using IClickHandler = CalsaFen.HostExtensibility.Abstractions.IClickHandler;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Immutable pair of a color and a display label, fixed at construction; IconColor and
    /// ColorValue both expose the same color.
    /// </summary>
    class ColorDescriptor : ColorValueBase
    {
        readonly Color color;
        readonly String name;

        #region Constructor

        internal ColorDescriptor( Color color, string name )
        {
            this.color = color;
            this.name = name;
        }

        #endregion

        public Color IconColor
        {
            get
            {
                return color;
            }
        }

        public string Label
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns the same color as IconColor, boxed as object for callers that handle color
        /// values without knowing their type.
        /// </summary>
        public object ColorValue
        {
            get
            {
                return color;
            }
        }
    }

    /// <summary>
    /// Wraps one IDE command found by name. The display name is localized once in the constructor
    /// and the tooltip stays empty. Availability and execution both go through the EnvDTE.Command
    /// in command, which can be null.
    /// </summary>
    class VsCommandItem : CommandItemBase, ICommandAction
    {
        /// <summary>
        /// Package used to localize the name, look up the command and format and show error
        /// messages.
        /// </summary>
        readonly PackageHost MZPackage;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        string uniqueName;
        /// <summary>
        /// Null when the package could not resolve the name, and again after Release. IsAvailable
        /// checks for null, and InternalExec is reached only after CanExecute returned true.
        /// </summary>
        EnvDTE.Command command;
        readonly String commandName = "";
        readonly String toolTip = "";

        #region Constructor

        internal VsCommandItem( PackageHost package, string command_name )
        {
            this.MZPackage = package;
            // Only the display copy is localized; the lookup on the next line still uses the raw
            // command_name.
            this.commandName = package.ConvertToLocale( command_name );
            this.toolTip = "";

            // ErrorMode.None means a failed lookup raises no message; the item then simply reports
            // itself unavailable.
            command = package.GetDTECommand( command_name, ErrorMode.None );
        }

        #endregion

        #region Command Members
        /// <summary>
        /// Non-fatal exceptions from the availability query become false. Exceptions that
        /// FileUtilities.IsFatalException classes as fatal are rethrown.
        /// </summary>
        public bool CanExecute
        {
            get
            {
                bool result = false;
                try
                {
                    result = IsAvailable;
                }
                catch (Exception ex)
                {
                    if( FileUtilities.IsFatalException( ex ) ) throw;
                }

                return result;
            }
        }

        public string Tooltip
        {
            get
            {
                return toolTip;
            }
        }

        public string DisplayName
        {
            get
            {
                return commandName;
            }
        }

        public Image Icon
        {
            get
            {
                Image result = GetValidImage();
                return result;
            }
        }

        /// <summary>
        /// Runs the command only when CanExecute is true and returns whether it ran. A non-fatal
        /// failure returns false. With ErrorMode.ShowMessage it also shows a message built from the
        /// "MsgErrorExecuting" resource; any other mode drops the error silently. Fatal exceptions
        /// are rethrown before any message is built.
        /// </summary>
        public bool Execute( ErrorMode exec_option )
        {
            bool result = false;
            string error = null;

            try
            {
                if( CanExecute == true )
                {
                    InternalExec();
                    result = true;
                }
            }
            catch( Exception ex )
            {
                if( FileUtilities.IsFatalException( ex ) ) throw;

                if( exec_option == ErrorMode.ShowMessage )
                {
                    // GetBaseException walks to the innermost exception, so the message shows the
                    // root cause together with the localized command name.
                    error = MZPackage.GetFormattedString( "MsgErrorExecuting", new string[] { commandName, ex.GetBaseException().Message } );
                    MZPackage.ShowMessage( error, MessageBoxButtons.OK, MessageBoxIcon.Hand );
                }
            }


            return result;
        }
        #endregion

        #region ICommandAction Members

        /// <summary>
        /// The interface form always reports errors to the user and discards the success flag.
        /// </summary>
        void ICommandAction.Execute()
        {
            Execute( ErrorMode.ShowMessage );
        }

        string ICommandAction.ToolTip
        {
            get
            {
                return Tooltip;
            }
        }

        string ICommandAction.UniqueName
        {
            get
            {
                return uniqueName;
            }
            set
            {
                uniqueName = value;
            }
        }

        #endregion

        public void Refresh()
        {
        }

        /// <summary>Whether the command is offered now (the IDE reports it available).</summary>
        public bool IsVisible( ErrorMode visibility )
        {
            // Uses the same rule as CanExecute, so an unresolved or released command is reported
            // as not visible.
            return CanExecute;
        }

        /// <summary>Forgets the IDE command.</summary>
        public void Release()
        {
            // After this, IsAvailable returns false, so CanExecute and Execute return false
            // without calling into the IDE.
            command = null;
        }

        #region Helper Methods

        /// <summary>
        /// False while command is null; otherwise the IDE's own answer. Exceptions are not caught
        /// here but by CanExecute.
        /// </summary>
        bool IsAvailable
        {
            get
            {
                bool result = false;

                if( command != null )
                {
                    result = command.IsAvailable;
                }

                return result;
            }
        }

        Image GetValidImage()
        {
            Image result = null;
            if( command != null )
            {
                result = null;
            }
            return result;
        }

        void InternalExec()
        {
            // Executes by the command's full name through its owning DTE with an empty argument
            // string. Errors propagate to the catch in Execute.
            command.DTE.ExecuteCommand( command.Name, "" );
        }

        #endregion
    }

    partial class CommandBarButtonAdapter : CommandButtonBase, ICommandButton, IExecutableButton
    {
        /// <summary>
        /// Package used for error reporting, the control tag lookup in Tag, bitmap-to-picture
        /// conversion and reading the host version. The adapter owns the tracked control and the
        /// native pictures below until Release.
        /// </summary>
        readonly PackageHost MZPackage;
        /// <summary>
        /// Callback invoked by ControlToButton when a click matches this button; set through
        /// SetClickHandler.
        /// </summary>
        IClickHandler clickHandler;
        /// <summary>
        /// Tracked reference that owns the COM control. commandBarButton is the same object cast to
        /// a button, and it is null when the control is not a button.
        /// </summary>
        TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> commandBarControl;
        Microsoft.VisualStudio.CommandBars.CommandBarButton commandBarButton;
        /// <summary>
        /// The converted picture and mask are kept so Release can free them; both are filled by the
        /// picture helpers called from InitImage.
        /// </summary>
        TrackedObject<stdole.IPictureDisp> native_image;
        TrackedObject<stdole.IPictureDisp> native_mask;
        /// <summary>
        /// Black-and-white mask produced by the 2010/2012 picture path, disposed in Release.
        /// </summary>
        Bitmap bwImage = null;
        Bitmap image = null;
        bool captionReset = false;

        #region Constructor

        /// <summary>
        /// Takes over the tracked control, which is released in Release. A non-empty commandName is
        /// written into the control's Tag so GetControlId and FindButton can find the button later.
        /// A failure there is passed to HandleException instead of aborting construction.
        /// </summary>
        public CommandBarButtonAdapter( PackageHost package, TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> commandBarControl, string commandName )
        {
            this.MZPackage = package;
            this.commandBarControl = commandBarControl;
            // The as cast yields null for a control that is not a button. SetControlId then
            // changes nothing, since both of its casts fail on null.
            this.commandBarButton = commandBarControl.Value as Microsoft.VisualStudio.CommandBars.CommandBarButton;
            try
            {
                if( String.IsNullOrEmpty( commandName ) == false )
                {
                    CommandBarAdapter.SetControlId( commandBarButton, commandName );
                }
            }
            catch( Exception ex )
            {
                MZPackage.HandleException( ex, commandName );
            }
        }

        #endregion

        #region Button Members

        /// <summary>
        /// Brings the button to the wanted state. Each setting is compared with the current value
        /// first, so unchanged values cause no write to the COM button. The tooltip is derived from
        /// the localized caption by CaptionFormatter.HintFromCaption. A null image leaves the
        /// current picture in place.
        /// </summary>
        public void ApplyState( string commandText, string localizedName, ButtonStyle buttonType, bool newGroup, Bitmap image,
            Color transparentColor )
        {
            if( Caption != localizedName )
            {
                Caption = localizedName;
            }

            if( this.Style != buttonType )
            {
                this.Style = buttonType;
            }

            if( this.BeginGroup != newGroup )
            {
                this.BeginGroup = newGroup;
            }

            string newToolTip = CalsaFen.HostExtensibility.Implementations.CaptionFormatter.HintFromCaption( localizedName );

            if( TooltipText != newToolTip )
            {
                TooltipText = newToolTip;
            }

            if( image != null )
            {
                InitImage( commandText, image, transparentColor );
            }
        }

        /// <summary>
        /// The handler is stored before HookClickEvent runs, so it is already set when a click
        /// event arrives.
        /// </summary>
        public void SetClickHandler( IClickHandler handler )
        {
            clickHandler = handler;
            HookClickEvent();
        }

        /// <summary>
        /// Returns -1 when the index cannot be read; the error goes to HandleException.
        /// </summary>
        public int Index
        {
            get
            {
                int result = -1;
                try
                {
                    result = commandBarButton.Index;
                }
                catch( Exception ex )
                {
                    MZPackage.HandleException( ex, "" );
                }

                return result;
            }
        }

        /// <summary>
        /// The getter returns "" after reporting a read failure. The setter drops any failure
        /// silently, so ApplyState can continue after a caption write fails.
        /// </summary>
        public string Caption
        {
            get
            {
                string result = "";
                try
                {
                    result = commandBarButton.Caption;
                }
                catch( Exception ex )
                {
                    MZPackage.HandleException( ex, "" );
                }

                return result;
            }
            set
            {
                try
                {
                    commandBarButton.Caption = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Unlike Caption and Index, the TooltipText, Visible, BeginGroup and Enabled properties do
        /// not catch errors, so COM failures reach the caller.
        /// </summary>
        public string TooltipText
        {
            get
            {
                return commandBarButton.TooltipText;
            }
            set
            {
                commandBarButton.TooltipText = value;
            }
        }

        public bool Visible
        {
            get
            {
                return commandBarButton.Visible;
            }
            set
            {
                commandBarButton.Visible = value;
            }
        }

        public bool BeginGroup
        {
            get
            {
                return commandBarButton.BeginGroup;
            }
            set
            {
                commandBarButton.BeginGroup = value;
            }
        }

        /// <summary>
        /// Converts between the host style enum and MsoButtonStyle in both directions through the
        /// two helpers below.
        /// </summary>
        public ButtonStyle Style
        {
            get
            {
                ButtonStyle result = ToButtonType( commandBarButton.Style );
                return result;
            }
            set
            {
                MsoButtonStyle style = ToMsoButtonStyle( value );
                commandBarButton.Style = style;
            }
        }

        /// <summary>
        /// Maps the three named styles one to one. Any other value becomes msoButtonAutomatic,
        /// letting the host pick the style.
        /// </summary>
        static Microsoft.VisualStudio.CommandBars.MsoButtonStyle ToMsoButtonStyle( ButtonStyle type )
        {
            Microsoft.VisualStudio.CommandBars.MsoButtonStyle result = Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonAutomatic;

            switch( type )
            {
                case ButtonStyle.image_only:
                    result = Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonIcon;
                    break;
                case ButtonStyle.caption_only:
                    result = Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonCaption;
                    break;
                case ButtonStyle.image_and_caption:
                    result = Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonIconAndCaption;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Any Mso style outside the three mapped ones, msoButtonAutomatic included, reads back as
        /// image_only. So a value written through ToMsoButtonStyle's fallback does not survive a
        /// round trip.
        /// </summary>
        static ButtonStyle ToButtonType( Microsoft.VisualStudio.CommandBars.MsoButtonStyle type )
        {
            ButtonStyle result = ButtonStyle.image_only;

            switch( type )
            {
                case Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonIcon:
                    result = ButtonStyle.image_only;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonCaption:
                    result = ButtonStyle.caption_only;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoButtonStyle.msoButtonIconAndCaption:
                    result = ButtonStyle.image_and_caption;
                    break;
            }

            return result;
        }

        public bool Enabled
        {
            get
            {
                return commandBarButton.Enabled;
            }
            set
            {
                commandBarButton.Enabled = value;
            }
        }

        /// <summary>
        /// Only msoButtonDown reads as checked; every other state reads as false. Setting false
        /// always writes msoButtonUp.
        /// </summary>
        public bool Checked
        {
            get
            {
                bool result = false;
                if( commandBarButton.State == MsoButtonState.msoButtonDown )
                {
                    result = true;
                }

                return result;
            }
            set
            {
                if( value == true )
                {
                    commandBarButton.State = MsoButtonState.msoButtonDown;
                }
                else
                {
                    commandBarButton.State = MsoButtonState.msoButtonUp;
                }
            }
        }

        public void Press()
        {
            // NO Error handling on purpose: Exceptions from the execute MUST be catched by the caller
            commandBarButton.Execute();
        }

        /// <summary>
        /// Release runs only after Delete succeeds. An exception from either is swallowed, and then
        /// Release is not reached.
        /// </summary>
        public void Remove()
        {
            if( commandBarButton != null )
            {
                try
                {
                    commandBarButton.Delete( Type.Missing );
                    Release();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The null check on commandBarControl makes a second call a no-op. DestroyButton runs
        /// first, while the native button is still referenced. Then come the tracked control, the
        /// bitmaps and the native pictures, and commandBarButton is cleared last. Afterwards the
        /// passthrough properties have no button to use.
        /// </summary>
        public void Release()
        {
            if( commandBarControl != null )
            {
                DestroyButton();
                commandBarControl.Release();
                commandBarControl = null;
                if( bwImage != null )
                {
                    bwImage.Dispose();
                    bwImage = null;
                }

                if( image != null )
                {
                    image.Dispose();
                    image = null;
                }

                if( native_image != null )
                {
                    native_image.Release();
                    native_image = null;
                }

                if( native_mask != null )
                {
                    native_mask.Release();
                    native_mask = null;
                }

                commandBarButton = null;
            }
        }

        /// <summary>
        /// Uses the Tag written by SetControlId. When it is empty and the package has
        /// UseCommandNames set, the package supplies the command name for the native button
        /// instead.
        /// </summary>
        public string Tag
        {
            get
            {
                string result = commandBarButton.Tag;
                if( String.IsNullOrEmpty( result ) && MZPackage.UseCommandNames )
                {
                    result = MZPackage.GetCommandName( commandBarButton );
                }
                return result;
            }
        }

        /// <summary>
        /// Has the shape of a command-bar button click handler (the clicked control and a ref
        /// cancel flag, which it never changes). The handler is invoked only when the clicked
        /// control's caption equals this button's caption and the popup wrapped from it is named
        /// like this button's parent bar. So a same-captioned button on another bar does not
        /// trigger it.
        /// </summary>
        private void ControlToButton( Microsoft.VisualStudio.CommandBars.CommandBarButton Control, ref bool Cancel )
        {
            Microsoft.VisualStudio.CommandBars.CommandBar bar = null;
            if( Control != null )
            {
                // Wrapping yields a tracked reference; the outer finally releases it even when the
                // handler throws.
                TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> ctrlAdapter = MZPackage.BarInstance.WrapRawControl( Control );
                if( ctrlAdapter != null )
                {
                    try
                    {
                        if( Control.Caption == commandBarButton.Caption )
                        {
                            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> popupAdapter = MZPackage.BarInstance.WrapRawPopup( Control );
                            // A null popup wrapper ends the check without invoking the handler.
                            if( popupAdapter != null )
                            {
                                bar = popupAdapter.Value;
                                try
                                {
                                    if( bar.Name == commandBarButton.Parent.Name )
                                    {
                                        // Runs inside both try blocks, so both wrappers are
                                        // released after the handler returns or throws.
                                        clickHandler.Invoke();
                                    }
                                }
                                finally
                                {
                                    popupAdapter.Release();
                                    popupAdapter = null;
                                    bar = null;
                                }
                            }
                        }
                    }
                    finally
                    {
                        ctrlAdapter.Release();
                        ctrlAdapter = null;
                        Control = null;
                    }
                }
            }
        }

        public string HelpText
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Chooses the picture path by host version. VisualStudio2010 and VisualStudio2012 set both
        /// a picture and a mask built from the transparent color; every other version sets only the
        /// picture.
        /// </summary>
        private void InitImage( string command, Bitmap image, Color color )
        {
            FrameworkVersion environment = MZPackage.FrameworkVersion;
            switch( environment )
            {
                case FrameworkVersion.VisualStudio2010:
                case FrameworkVersion.VisualStudio2012:
                    InternalInitPictureVS2010( image, color );
                    break;
                default:
                    InternalInitPictureVS2005( image );
                    break;
            }
        }

        /// <summary>
        /// Initializes the picture shown by the command bar button by using the set picture functionality.
        /// </summary>
        /// <param name="image">The picture to convert.</param>
        private void InternalInitPictureVS2005( Bitmap image )
        {
            // Converts through BarInstance. If the conversion returns null, the button's current
            // picture stays unchanged.
            native_image = MZPackage.BarInstance.Bitmap2StdPicture( image );
            if( native_image != null )
            {
                commandBarButton.Picture = ( stdole.StdPicture )native_image.Value;
            }
        }

        /// <summary>
        /// Initializes the picture shown by the command bar button by using the button images functionality.
        /// </summary>
        /// <param name="image">The picture to convert.</param>
        /// <param name="transparentColor">The transparent color.</param>
        private void InternalInitPictureVS2010( Bitmap image, Color transparentColor )
        {
            // Builds a black-and-white mask from the transparent color. Example: AddButtonWithIcon
            // passes Color.FromArgb(0, 0, 0, 0), fully transparent black, as that color.
            bwImage = BitmapTransparency.ToBlackAndWhiteMask( image, transparentColor );
            native_image = MZPackage.BarInstance.Bitmap2StdPicture( image );

            if( native_image != null )
            {
                commandBarButton.Picture = ( stdole.StdPicture )native_image.Value;
            }

            // Picture and Mask are converted and set independently, so one can be applied while
            // the other conversion returns null.
            native_mask = MZPackage.BarInstance.Bitmap2StdPicture( bwImage );
            if( native_mask != null )
            {
                commandBarButton.Mask = ( stdole.StdPicture )native_mask.Value;
            }
        }

        #endregion
    }

    /// <summary>
    /// Generic wrapper for any control found on a bar. The constructor builds a popup adapter when
    /// the control is a popup, or a button adapter when it is a button. Both share this adapter's
    /// tracked reference, so Popup or Button is null for controls of the other kind.
    /// </summary>
    class CommandBarControlAdapter : ICommandBarItem
    {
        readonly PackageHost MZPackage;
        /// <summary>
        /// Tracked reference owned by this wrapper and released in Dispose; commandBarControl is
        /// its raw value.
        /// </summary>
        TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> adapter;
        Microsoft.VisualStudio.CommandBars.CommandBarControl commandBarControl;
        readonly CommandBarPopupAdapter commandBarPopup;
        readonly CommandBarButtonAdapter commandBarButton;

        #region Constructor

        public CommandBarControlAdapter( PackageHost package, TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> commandBarControl )
        {
            this.MZPackage = package;
            this.adapter = commandBarControl;
            this.commandBarControl = commandBarControl.Value;
            Microsoft.VisualStudio.CommandBars.CommandBarPopup popup = this.commandBarControl as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
            if( popup != null )
            {
                commandBarPopup = new CommandBarPopupAdapter( package, this.adapter );
            }

            Microsoft.VisualStudio.CommandBars.CommandBarButton button = this.commandBarControl as Microsoft.VisualStudio.CommandBars.CommandBarButton;
            if( button != null )
            {
                // Passes the control's current Tag as the command name; the button adapter writes
                // it back unchanged when it is non-empty.
                commandBarButton = new CommandBarButtonAdapter( package, this.adapter, button.Tag );
            }
        }

        #endregion

        #region ICommandBarItem Members

        public string Caption
        {
            get
            {
                return commandBarControl.Caption;
            }
            set
            {
                commandBarControl.Caption = value;
            }
        }

        public bool Visible
        {
            get
            {
                return commandBarControl.Visible;
            }
            set
            {
                commandBarControl.Visible = value;
            }
        }

        public int Index
        {
            get
            {
                return commandBarControl.Index;
            }
        }

        public CommandBarItemBase Popup
        {
            get
            {
                return commandBarPopup;
            }
        }

        public CommandButtonBase Button
        {
            get
            {
                return commandBarButton;
            }
        }

        /// <summary>
        /// Same identity rule as CommandBarAdapter.GetControlId. Returns "" after reporting an
        /// error through HandleException.
        /// </summary>
        public string Id
        {
            get
            {
                string result = "";
                try
                {
                    result = CommandBarAdapter.GetControlId( MZPackage, commandBarControl );
                }
                catch( Exception ex )
                {
                    MZPackage.HandleException( ex, "" );
                }

                return result;
            }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// The null check makes a second call a no-op. Only the shared tracked reference is
        /// released here.
        /// </summary>
        public void Dispose()
        {
            if( commandBarControl != null )
            {
                adapter.Release();
                adapter = null;
                commandBarControl = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps one command bar, top-level or opened by a popup, and owns its tracked reference until
    /// ReleaseBar or DeleteBar. Item lookups fetch a fresh Controls collection each time and
    /// release it before returning.
    /// </summary>
    class CommandBarAdapter : ICommandBar, IPopupCommandBar
    {
        readonly PackageHost MZPackage;
        TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> commandBarAdapter;
        Microsoft.VisualStudio.CommandBars.CommandBar commandBar;
        /// <summary>
        /// Bar name captured at construction ("" if reading fails) and refreshed by the Name
        /// setter; FindButton and FindPopup pass it to HandleException as error context.
        /// </summary>
        string tag = "";

        #region Constructor

        public CommandBarAdapter( PackageHost package, TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> commandBarAdapter )
        {
            MZPackage = package;
            this.commandBarAdapter = commandBarAdapter;
            this.commandBar = commandBarAdapter.Value;
            try
            {
                this.tag = commandBar.Name;
            }
            catch
            {
            }
        }
        #endregion

        #region ICommandBar Members

        /// <summary>
        /// True only for msoBarTypeNormal; menu bars and popup bars report false.
        /// </summary>
        public bool IsToolbar
        {
            get
            {
                bool result = false;
                if( commandBar.Type == MsoBarType.msoBarTypeNormal )
                {
                    result = true;
                }

                return result;
            }
        }

        /// <summary>
        /// The null check makes repeated calls no-ops; afterwards NativeBar is null.
        /// </summary>
        public void ReleaseBar()
        {
            if( commandBarAdapter != null )
            {
                commandBarAdapter.Release();
                commandBarAdapter = null;
                commandBar = null;
            }
        }

        /// <summary>
        /// Reads the name first as a probe. If even that fails, the bar is neither deleted nor
        /// released. After a successful probe, a non-fatal Delete error is reported as an
        /// InvalidOperationException naming the bar, and ReleaseBar runs in every case.
        /// </summary>
        public void DeleteBar()
        {
            string dbg_Name = null;
            bool succeeded = false;
            try
            {
                dbg_Name = commandBar.Name;
                succeeded = true;
            }
            catch( Exception )
            {
            }

            if( succeeded )
            {
                try
                {
                    commandBar.Delete();
                }
                catch( Exception ex )
                {
                    if( FileUtilities.IsFatalException( ex ) ) throw;
                    // Example: deleting bar "X" that fails with "E" reports "Error deleting
                    // Command Bar with name 'X' due to the following cause: E".
                    MZPackage.HandleException( new InvalidOperationException( "Error deleting Command Bar with name '" + dbg_Name +
                        "' due to the following cause: " + ex.Message ), "" );
                }
                finally
                {
                    ReleaseBar();
                }
            }
        }

        /// <summary>
        /// Builds a new list on each call, one CommandBarControlAdapter per control. Each adapter
        /// takes over its control's tracked reference, so that reference lives until the adapter's
        /// Dispose. Returns an empty list when the Controls collection cannot be obtained.
        /// </summary>
        public List<ICommandBarItem> Items
        {
            get
            {
                List<ICommandBarItem> result = new List<ICommandBarItem>();
                CommandBarControlAdapter item;
                Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
                TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
                if( controlsAdapter != null )
                {
                    controls = controlsAdapter.Value;
                    try
                    {
                        TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> controlAdapter;
                        // COM collections are 1-based, hence i runs from 1 to Count inclusive.
                        // Count is read once, before the loop starts.
                        int count = controls.Count;
                        for( int i = 1; i <= count; i++ )
                        {
                            controlAdapter = MZPackage.BarInstance.GetControl( controls, i );
                            if( controlAdapter != null )
                            {
                                item = null;
                                try
                                {
                                    item = new CommandBarControlAdapter( MZPackage, controlAdapter );
                                    result.Add( item );
                                }
                                finally
                                {
                                    // The reference is released here only when the adapter
                                    // constructor threw; otherwise the new item owns it.
                                    if( item == null )
                                    {
                                        controlAdapter.Release();
                                    }
                                    controlAdapter = null;
                                }
                            }
                        }
                    }
                    finally
                    {
                        controlsAdapter.Release();
                        controlsAdapter = null;
                        controls = null;
                    }
                }

                return result;
            }
        }

        public CommandButtonBase AddButton( string command, int index )
        {
            CommandButtonBase result = DoAddButton( command, index );
            return result;
        }

        /// <summary>
        /// Appends a button with no Tag, using the same text as command text and caption, in
        /// image-and-caption style.
        /// </summary>
        public IExecutableButton AddButtonWithIcon( string text, bool newGroup, Bitmap image )
        {
            CommandBarButtonAdapter result = DoAddButton( "", -1 );
            result.ApplyState( text, text, ButtonStyle.image_and_caption, newGroup, image, Color.FromArgb( 0, 0, 0, 0 ) );
            return result;
        }

        /// <summary>
        /// Adds a popup control and configures it through InitPopup. An index of -1 means append at
        /// Count + 1; any other index goes to AddControl unchanged. Returns null when the
        /// collection or the new control cannot be obtained.
        /// </summary>
        public CommandBarItemBase AddPopup( string name, string localizedName, PlacementKind placement, List<string> hiddenNames, int index )
        {
            CommandBarPopupAdapter result = null;
            Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
            if( controlsAdapter != null )
            {
                controls = controlsAdapter.Value;
                try
                {
                    if( index == -1 )
                    {
                        index = controls.Count + 1;
                    }
                    TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> controlAdapter =
                        MZPackage.BarInstance.AddControl( controls, MsoControlType.msoControlPopup, index );
                    if( controlAdapter != null )
                    {
                        try
                        {
                            result = new CommandBarPopupAdapter( MZPackage, controlAdapter );
                            InitPopup( result, name, localizedName, placement, hiddenNames );
                        }
                        finally
                        {
                            // Released only when constructing the popup adapter failed; otherwise
                            // the returned adapter owns the control.
                            if( result == null )
                            {
                                controlAdapter.Release();
                            }
                            controlAdapter = null;
                        }
                    }
                }
                finally
                {
                    controlsAdapter.Release();
                    controlsAdapter = null;
                    controls = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Scans the bar for the first control whose id, as given by GetControlId, equals name
        /// exactly, using a case-sensitive ordinal comparison. Popups match too when their Tag or
        /// bar name equals name. A null or empty name returns null without touching the bar. An
        /// error on one control is reported with tag, and the scan goes on to the next control.
        /// </summary>
        public ICommandBarItem FindButton( string name )
        {
            CommandBarControlAdapter result = null;

            if( String.IsNullOrEmpty( name ) == false )
            {
                Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
                TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
                if( controlsAdapter != null )
                {
                    controls = controlsAdapter.Value;
                    try
                    {
                        Microsoft.VisualStudio.CommandBars.CommandBarControl ctrl;
                        TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> ctrlAdapter;
                        int count = controls.Count;
                        string text;
                        for( int i = 1; i <= count; i++ )
                        {
                            ctrlAdapter = MZPackage.BarInstance.GetControl( controls, i );
                            if( ctrlAdapter != null )
                            {
                                ctrl = ctrlAdapter.Value;
                                // Reset on each pass so the finally block can tell whether this
                                // control became the result.
                                result = null;
                                try
                                {
                                    try
                                    {
                                        text = GetControlId( MZPackage, ctrl );
                                        if( text == name )
                                        {
                                            result = new CommandBarControlAdapter( MZPackage, ctrlAdapter );
                                            // The break runs the finally block first; it sees a
                                            // non-null result and keeps the reference for the
                                            // returned adapter.
                                            break;
                                        }
                                    }
                                    catch( Exception ex )
                                    {
                                        MZPackage.HandleException( ex, tag );
                                    }
                                }
                                finally
                                {
                                    if( result == null )
                                    {
                                        ctrlAdapter.Release();
                                    }
                                    ctrlAdapter = null;
                                    ctrl = null;
                                }
                            }
                        }
                    }
                    finally
                    {
                        controlsAdapter.Release();
                        controlsAdapter = null;
                        controls = null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Like FindButton, but only popups are considered. Here the try encloses the whole loop,
        /// so one failing control ends the scan and returns null.
        /// </summary>
        public ICommandBarItem FindPopup( string name )
        {
            CommandBarControlAdapter result = null;

            if( String.IsNullOrEmpty( name ) == false )
            {
                Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
                TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
                if( controlsAdapter != null )
                {
                    controls = controlsAdapter.Value;
                    try
                    {
                        try
                        {
                            Microsoft.VisualStudio.CommandBars.CommandBarControl ctrl;
                            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> popupAdapter;
                            Microsoft.VisualStudio.CommandBars.CommandBarPopup popup;
                            int count = controls.Count;
                            String ctrlname;
                            for( int i = 1; i <= count; i++ )
                            {
                                popupAdapter = MZPackage.BarInstance.GetControl( controls, i );
                                if( popupAdapter != null )
                                {
                                    ctrl = popupAdapter.Value;
                                    result = null;
                                    try
                                    {
                                        popup = ctrl as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                                        if( popup != null )
                                        {
                                            ctrlname = GetControlId( MZPackage, popup );
                                            if( ctrlname == name )
                                            {
                                                result = new CommandBarControlAdapter( MZPackage, popupAdapter );
                                                break;
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if( result == null )
                                        {
                                            popupAdapter.Release();
                                        }
                                        popupAdapter = null;
                                        ctrl = null;
                                    }
                                }
                            }
                        }
                        catch( Exception ex )
                        {
                            MZPackage.HandleException( ex, tag );
                        }
                    }
                    finally
                    {
                        controlsAdapter.Release();
                        controlsAdapter = null;
                        controls = null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the bar opened by a popup whose bar Name equals name; unlike FindButton, the Tag
        /// is not consulted. The control reference is always released, since the returned adapter
        /// holds the separate bar reference from WrapRawBar. Fatal exceptions are rethrown; others
        /// are reported with the searched name, and the result is then null.
        /// </summary>
        public ICommandBar FindSubBar( string name )
        {
            Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter;
            Microsoft.VisualStudio.CommandBars.CommandBarControl ctrl;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> ctrlAdapter = null;
            int count;
            Microsoft.VisualStudio.CommandBars.CommandBarPopup popup = null;
            Microsoft.VisualStudio.CommandBars.CommandBar toolbar = null;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> toolbarAdapter;
            string commandName = null;
            CommandBarAdapter result = null;

            if( String.IsNullOrEmpty( name ) == false )
            {
                controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
                if( controlsAdapter != null )
                {
                    controls = controlsAdapter.Value;
                    try
                    {
                        try
                        {
                            count = controls.Count;
                            for( int i = 1; i <= count; i++ )
                            {
                                ctrlAdapter = MZPackage.BarInstance.GetControl( controls, i );
                                if( ctrlAdapter != null )
                                {
                                    ctrl = ctrlAdapter.Value;
                                    try
                                    {
                                        // Only popups can be toolbars
                                        popup = ctrl as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                                        if( popup != null )
                                        {
                                            toolbarAdapter = MZPackage.BarInstance.WrapRawBar( popup );
                                            if( toolbarAdapter != null )
                                            {
                                                toolbar = toolbarAdapter.Value;
                                                result = null;
                                                try
                                                {
                                                    commandName = toolbar.Name;

                                                    if( commandName == name )
                                                    {
                                                        result = new CommandBarAdapter( MZPackage, toolbarAdapter );
                                                        break;
                                                    }
                                                }
                                                finally
                                                {
                                                    // Released only when this bar did not match; a
                                                    // matching bar's reference passes to the new
                                                    // CommandBarAdapter.
                                                    if( result == null )
                                                    {
                                                        toolbarAdapter.Release();
                                                        toolbarAdapter = null;
                                                        toolbar = null;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        ctrlAdapter.Release();
                                        ctrlAdapter = null;
                                        ctrl = null;
                                    }
                                }
                            }
                        }
                        catch( Exception ex )
                        {
                            if( FileUtilities.IsFatalException( ex ) ) throw;
                            MZPackage.HandleException( ex, name );
                        }
                    }
                    finally
                    {
                        controlsAdapter.Release();
                        controlsAdapter = null;
                        controls = null;
                    }
                }
            }

            return result;
        }

        #endregion

        #region Other Properties and Methods

        /// <summary>
        /// The setter updates tag before the COM write, so error context shows the new name even if
        /// the write throws.
        /// </summary>
        public string Name
        {
            get
            {
                return commandBar.Name;
            }
            set
            {
                tag = value;
                commandBar.Name = value;
            }
        }

        /// <summary>
        /// Returns int.MinValue when the row cannot be read, a value no real row index takes;
        /// failed writes are ignored.
        /// </summary>
        public int RowIndex
        {
            get
            {
                int result = int.MinValue;
                try
                {
                    result = commandBar.RowIndex;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.RowIndex = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A failed read falls back to msoBarTop and so reports Top; a failed write is ignored.
        /// </summary>
        public BarDock Position
        {
            get
            {
                BarDock office_position = BarDock.Top;
                MsoBarPosition position = MsoBarPosition.msoBarTop;
                try
                {
                    position = commandBar.Position;
                }
                catch
                {
                }

                office_position = FromMsoBarPosition( position );
                return office_position;
            }
            set
            {
                MsoBarPosition msoPosition = ToMsoBarPosition( value );
                try
                {
                    commandBar.Position = msoPosition;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Width, Height, Top and Left all read as 0 on failure and ignore failed writes.
        /// </summary>
        public int Width
        {
            get
            {
                int result = 0;

                try
                {
                    result = commandBar.Width;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.Width = value;
                }
                catch
                {
                }
            }
        }

        public int Height
        {
            get
            {
                int result = 0;
                try
                {
                    result = commandBar.Height;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.Height = value;
                }
                catch
                {
                }
            }
        }

        public int Top
        {
            get
            {
                int result = 0;
                try
                {
                    result = commandBar.Top;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.Top = value;
                }
                catch
                {
                }
            }
        }

        public int Left
        {
            get
            {
                int result = 0;
                try
                {
                    result = commandBar.Left;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.Left = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Raw bar used to fetch the Controls collection; null after ReleaseBar or DeleteBar.
        /// </summary>
        internal Microsoft.VisualStudio.CommandBars.CommandBar NativeBar
        {
            get
            {
                return commandBar;
            }
        }

        /// <summary>
        /// Wraps this bar as a control and, when that control is a popup, returns its id by the
        /// GetControlId rule. If it is not a popup, popup stays null, both casts in GetControlId
        /// fail and the result is "".
        /// </summary>
        public string PopupId
        {
            get
            {
                TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> adapter;
                Microsoft.VisualStudio.CommandBars.CommandBarPopup popup = null;
                string result = "";
                adapter = MZPackage.BarInstance.WrapRawControl( commandBar );
                if( adapter != null )
                {
                    popup = adapter.Value as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                    try
                    {
                        result = GetControlId( MZPackage, popup );
                    }
                    finally
                    {
                        adapter.Release();
                        adapter = null;
                        popup = null;
                    }
                }

                return result;
            }
        }

        void IPopupCommandBar.ShowPopup( int x, int y )
        {
            // The coordinates go unchanged to the native ShowPopup; this call is not guarded by a
            // try block.
            commandBar.ShowPopup( x, y );
        }

        /// <summary>
        /// Deleting through the popup interface follows DeleteBar's rules, including the release
        /// afterwards.
        /// </summary>
        void IPopupCommandBar.Delete()
        {
            DeleteBar();
        }

        /// <summary>
        /// A failed read reports true, so a bar whose state cannot be read is treated as visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                bool result = true;
                try
                {
                    result = commandBar.Visible;
                }
                catch
                {
                }

                return result;
            }
            set
            {
                try
                {
                    commandBar.Visible = value;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A failed read reports false, treating the bar as not built in.
        /// </summary>
        public bool BuiltIn
        {
            get
            {
                bool result = false;
                try
                {
                    result = commandBar.BuiltIn;
                }
                catch
                {
                }

                return result;
            }
        }

        /// <summary>
        /// A button's id is its Tag. A popup's id is its Tag, or, when that is empty, the Name of
        /// the bar it opens. A null control or one of another kind gives "". The casts are guarded
        /// because using a COM object cut off from its runtime wrapper raises
        /// InvalidComObjectException; that is reported and treated as no match.
        /// </summary>
        internal static string GetControlId( PackageHost package, Microsoft.VisualStudio.CommandBars.CommandBarControl control )
        {
            string result = "";
            Microsoft.VisualStudio.CommandBars.CommandBarButton button = null;
            Microsoft.VisualStudio.CommandBars.CommandBarPopup popup = null;
            Microsoft.VisualStudio.CommandBars.CommandBar bar = null;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBar> barAdapter;
            try
            {
                button = control as Microsoft.VisualStudio.CommandBars.CommandBarButton;
            }
            catch( InvalidComObjectException ex )
            {
                package.HandleException( ex, "" );
            }

            if( button != null )
            {
                result = button.Tag;
            }
            else
            {
                try
                {
                    popup = control as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                }
                catch( InvalidComObjectException ex )
                {
                    package.HandleException( ex, "" );
                }

                if( popup != null )
                {
                    result = popup.Tag;
                    if( String.IsNullOrEmpty( result ) )
                    {
                        barAdapter = package.BarInstance.WrapRawBar( popup );
                        if( barAdapter != null )
                        {
                            bar = barAdapter.Value;
                            try
                            {
                                result = bar.Name;
                            }
                            finally
                            {
                                // The bar reference is needed only to read the name and is
                                // released at once.
                                barAdapter.Release();
                                barAdapter = null;
                                bar = null;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counterpart of GetControlId: writes id into the Tag of a button or popup. Any other
        /// control, or null, is left unchanged.
        /// </summary>
        internal static void SetControlId( Microsoft.VisualStudio.CommandBars.CommandBarControl control, string id )
        {
            Microsoft.VisualStudio.CommandBars.CommandBarButton button = control as Microsoft.VisualStudio.CommandBars.CommandBarButton;
            if( button != null )
            {
                button.Tag = id;
            }
            else
            {
                Microsoft.VisualStudio.CommandBars.CommandBarPopup popup = control as Microsoft.VisualStudio.CommandBars.CommandBarPopup;
                if( popup != null )
                {
                    popup.Tag = id;
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Adds a native button and wraps it. An index of -1, or one past the end, is clamped to
        /// Count + 1. Example: with 3 controls, index 10 becomes 4. Other values, including 0, go
        /// to AddControl unchanged. Returns null when the collection or control cannot be obtained.
        /// </summary>
        CommandBarButtonAdapter DoAddButton( string command, int index )
        {
            CommandBarButtonAdapter result = null;
            Microsoft.VisualStudio.CommandBars.CommandBarButton button = null;
            Microsoft.VisualStudio.CommandBars.CommandBarControls controls;
            TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControls> controlsAdapter = MZPackage.BarInstance.GetControls( NativeBar );
            if( controlsAdapter != null )
            {
                controls = controlsAdapter.Value;
                try
                {
                    Microsoft.VisualStudio.CommandBars.CommandBarControl ctrl;
                    TrackedObject<Microsoft.VisualStudio.CommandBars.CommandBarControl> controlAdapter;
                    int lastIndex = controls.Count + 1;
                    if( index == -1 )
                    {
                        index = lastIndex;
                    }
                    else if( index > lastIndex )
                    {
                        index = lastIndex;
                    }

                    controlAdapter = MZPackage.BarInstance.AddControl( controls, Microsoft.VisualStudio.CommandBars.MsoControlType.msoControlButton, index );
                    if( controlAdapter != null )
                    {
                        ctrl = controlAdapter.Value;
                        try
                        {
                            // A direct cast, so a control that is not a button throws here. The
                            // finally block then releases it, because result is still null.
                            button = ( Microsoft.VisualStudio.CommandBars.CommandBarButton )ctrl;
                            // OnAction is assigned before the adapter is built, so the control
                            // already carries it when it is wrapped.
                            button.OnAction = "DummyOnAction";
                            result = new CommandBarButtonAdapter( MZPackage, controlAdapter, command );
                        }
                        finally
                        {
                            if( result == null )
                            {
                                controlAdapter.Release();
                            }
                            controlAdapter = null;
                            ctrl = null;
                        }
                    }
                }
                finally
                {
                    controlsAdapter.Release();
                    controlsAdapter = null;
                    controls = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the caption to localizedName and names the popup's bar "CalsaFen8." plus name, so
        /// "Tools" becomes "CalsaFen8.Tools". FindSubBar compares bar names, so it needs this
        /// prefixed form. The popup starts a group only for PlacementKind.NewGroup. It is hidden
        /// when hiddenNames contains name exactly; a null list hides nothing.
        /// </summary>
        static void InitPopup( CommandBarPopupAdapter popup, string name, string localizedName, PlacementKind placement, List<string> hiddenNames )
        {
            string barName = null;
            popup.Caption = localizedName;
            barName = "CalsaFen8." + name;
            popup.CommandBarName = barName;
            if( placement == PlacementKind.NewGroup )
            {
                popup.BeginGroup = true;
            }
            else
            {
                popup.BeginGroup = false;
            }

            if( hiddenNames != null )
            {
                if( hiddenNames.Contains( name ) )
                {
                    popup.Visible = false;
                }
            }
        }

        /// <summary>
        /// Maps the five host positions one to one; any other value becomes msoBarTop.
        /// </summary>
        static Microsoft.VisualStudio.CommandBars.MsoBarPosition ToMsoBarPosition( BarDock position )
        {
            Microsoft.VisualStudio.CommandBars.MsoBarPosition result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarTop;

            switch( position )
            {
                case BarDock.Floating:
                    result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarFloating;
                    break;
                case BarDock.Top:
                    result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarTop;
                    break;
                case BarDock.Left:
                    result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarLeft;
                    break;
                case BarDock.Bottom:
                    result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarBottom;
                    break;
                case BarDock.Right:
                    result = Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarRight;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Positions with no host counterpart, such as msoBarPopup or msoBarMenuBar, read as Top.
        /// </summary>
        static BarDock FromMsoBarPosition( Microsoft.VisualStudio.CommandBars.MsoBarPosition position )
        {
            BarDock result = BarDock.Top;

            switch( position )
            {
                case Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarFloating:
                    result = BarDock.Floating;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarTop:
                    result = BarDock.Top;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarLeft:
                    result = BarDock.Left;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarBottom:
                    result = BarDock.Bottom;
                    break;
                case Microsoft.VisualStudio.CommandBars.MsoBarPosition.msoBarRight:
                    result = BarDock.Right;
                    break;
            }

            return result;
        }


        #endregion
    }

}
