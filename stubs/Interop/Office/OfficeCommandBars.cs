// Stand-in for Office's interop assembly (office.dll, namespace Microsoft.Office.Core): the command bars
// of the VBA editor. No registry serves it (the Visual Studio CommandBars package has the same names but
// other interface IDs). Plain interfaces so that managed classes can implement them; only the members that
// the add-in's code calls are declared, with Office's names and shapes ([Optional] object parameters are
// passed Type.Missing when left out, as with the real assembly).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoControlType
    {
        msoControlCustom = 0,
        msoControlButton = 1,
        msoControlPopup = 10
    }

    public enum MsoBarPosition
    {
        msoBarLeft = 0,
        msoBarTop = 1,
        msoBarRight = 2,
        msoBarBottom = 3,
        msoBarFloating = 4,
        msoBarPopup = 5,
        msoBarMenuBar = 6
    }

    public enum MsoButtonStyle
    {
        msoButtonAutomatic = 0,
        msoButtonIcon = 1,
        msoButtonCaption = 2,
        msoButtonIconAndCaption = 3
    }

    public enum MsoButtonState
    {
        msoButtonUp = 0,
        msoButtonDown = -1,
        msoButtonMixed = 2
    }

    public interface CommandBars
    {
        int Count { get; }
        /// <summary>A bar by name or by 1-based index.</summary>
        CommandBar this[object Index] { get; }
        CommandBar Add([Optional] object Name, [Optional] object Position, [Optional] object MenuBar, [Optional] object Temporary);
    }

    public interface CommandBar
    {
        string Name { get; }
        CommandBarControls Controls { get; }
        /// <summary>The owning application, or the CommandBarPopup for a popup's bar.</summary>
        object Parent { get; }
        void Delete();
    }

    public interface CommandBarControls
    {
        int Count { get; }
        /// <summary>A control by 1-based index or by caption.</summary>
        CommandBarControl this[object Index] { get; }
        CommandBarControl Add([Optional] object Type, [Optional] object Id, [Optional] object Parameter, [Optional] object Before,
            [Optional] object Temporary);
    }

    public interface CommandBarControl
    {
        string Caption { get; set; }
        string TooltipText { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        bool BeginGroup { get; set; }
        int Index { get; }
        string Tag { get; set; }
        CommandBar Parent { get; }
        void Delete([Optional] object Temporary);
        void Execute();
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public interface CommandBarButton : CommandBarControl
    {
        MsoButtonStyle Style { get; set; }
        MsoButtonState State { get; set; }
        string ShortcutText { get; set; }
        stdole.IPictureDisp Picture { get; set; }
        stdole.IPictureDisp Mask { get; set; }
        void PasteFace();
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    public interface CommandBarPopup : CommandBarControl
    {
        CommandBar CommandBar { get; }
        CommandBarControls Controls { get; }
    }
}
