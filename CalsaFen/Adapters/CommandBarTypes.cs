using System;
using System.Collections.Generic;
using System.Drawing;
using CalsaFen.ObjectModel;
using BarDock = CalsaFen.HostExtensibility.Abstractions.PanelPart;
using ButtonStyle = CalsaFen.HostExtensibility.Abstractions.SaveMode;
using IClickHandler = CalsaFen.HostExtensibility.Abstractions.IClickHandler;

namespace CalsaFen.Adapters
{
    /// <summary>Where a popup is placed among the controls of its bar.</summary>
    internal enum PlacementKind
    {
        SameGroup = 0,
        NewGroup
    }

    /// <summary>A colour offered to the user: its value, its label and the colour of its icon.</summary>
    interface ColorValueBase
    {
        Color IconColor { get; }

        string Label { get; }

        object ColorValue { get; }
    }

    /// <summary>A command of the IDE that the add-in runs (a Visual Studio command by its name).</summary>
    interface CommandItemBase
    {
        bool CanExecute { get; }

        string Tooltip { get; }

        string DisplayName { get; }

        Image Icon { get; }

        bool Execute( ErrorMode exec_option );

        bool IsVisible( ErrorMode visibility );

        void Refresh();

        void Release();
    }

    /// <summary>An action that a button or a menu item runs.</summary>
    interface ICommandAction
    {
        void Execute();

        string ToolTip { get; }

        string UniqueName { get; set; }
    }

    /// <summary>A button of a command bar.</summary>
    interface CommandButtonBase
    {
        void ApplyState( string commandText, string localizedName, ButtonStyle buttonType, bool newGroup, Bitmap image, Color transparentColor );

        void SetClickHandler( IClickHandler handler );

        int Index { get; }

        string Caption { get; set; }

        string TooltipText { get; set; }

        bool Visible { get; set; }

        bool BeginGroup { get; set; }

        ButtonStyle Style { get; set; }

        bool Enabled { get; set; }

        bool Checked { get; set; }

        void Press();

        void Remove();

        void Release();

        string Tag { get; }

        string HelpText { get; set; }
    }

    /// <summary>A button bound to a named command: its command name (tag) and its state.</summary>
    interface ICommandButton
    {
        string Tag { get; }

        bool Enabled { get; set; }

        bool Checked { get; set; }
    }

    /// <summary>A button that runs a click handler of the add-in.</summary>
    interface IExecutableButton
    {
        void SetClickHandler( IClickHandler handler );

        string Caption { get; set; }

        bool Enabled { get; set; }

        bool Visible { get; set; }

        void Press();

        void Remove();

        void Release();
    }

    /// <summary>A popup control of a command bar: the control that opens a sub bar.</summary>
    interface CommandBarItemBase
    {
        string CommandBarName { get; set; }

        string Caption { get; set; }

        bool Visible { get; set; }

        bool BeginGroup { get; set; }

        ICommandBar CommandBar { get; }

        bool IsBuiltIn { get; }

        void Delete();
    }

    /// <summary>A control of a command bar, seen as a button or as a popup by its type.</summary>
    interface ICommandBarItem : IDisposable
    {
        string Caption { get; set; }

        bool Visible { get; set; }

        int Index { get; }

        CommandBarItemBase Popup { get; }

        CommandButtonBase Button { get; }

        string Id { get; }
    }

    /// <summary>A menu or a toolbar of the IDE.</summary>
    interface ICommandBar
    {
        bool IsToolbar { get; }

        void ReleaseBar();

        void DeleteBar();

        List<ICommandBarItem> Items { get; }

        CommandButtonBase AddButton( string command, int index );

        IExecutableButton AddButtonWithIcon( string text, bool newGroup, Bitmap image );

        CommandBarItemBase AddPopup( string name, string localizedName, PlacementKind placement, List<string> hiddenNames, int index );

        ICommandBarItem FindButton( string name );

        ICommandBarItem FindPopup( string name );

        ICommandBar FindSubBar( string name );

        string Name { get; set; }

        bool Visible { get; set; }

        bool BuiltIn { get; }

        BarDock Position { get; set; }

        int RowIndex { get; set; }

        int Left { get; set; }

        int Top { get; set; }

        int Width { get; set; }

        int Height { get; set; }
    }

    /// <summary>A command bar shown as a context menu.</summary>
    interface IPopupCommandBar
    {
        string PopupId { get; }

        void ShowPopup( int x, int y );

        void Delete();
    }

    partial class CommandBarButtonAdapter
    {
        /// <summary>
        /// Routes the Click event of the Office command bar button to the click handler of the add-in
        /// (ControlToButton checks the click is on this button and calls IClickHandler.Invoke()).
        /// </summary>
        void HookClickEvent()
        {
            if( commandBarButton != null )
            {
                try
                {
                    commandBarButton.Click -= ControlToButton;
                    commandBarButton.Click += ControlToButton;
                }
                catch( Exception ex )
                {
                    if( FileUtilities.IsFatalException( ex ) ) throw;
                    MZPackage.HandleException( ex, "" );
                }
            }
        }

        /// <summary>
        /// Detaches the button from its Click event and forgets the click handler.
        /// </summary>
        void DestroyButton()
        {
            if( commandBarButton != null && clickHandler != null )
            {
                try
                {
                    commandBarButton.Click -= ControlToButton;
                }
                catch
                {
                }
            }

            clickHandler = null;
        }
    }
}
