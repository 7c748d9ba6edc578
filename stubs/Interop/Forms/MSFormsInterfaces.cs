// Stand-in for the MSForms interop interfaces (Microsoft Forms 2.0, FM20.DLL) that
// 001_MicrosoftVbeInteropForms implements and does not hold. No registry serves them;
// only the types that the add-in's code names are declared, with the members it calls.
namespace Microsoft.Vbe.Interop.Forms
{
    public interface IMdcText
    {
    }

    public interface MdcTextEvents_Event
    {
    }

    public interface TextBox : IMdcText, MdcTextEvents_Event
    {
    }

    public interface IMdcToggleButton
    {
    }

    public interface MdcToggleButtonEvents_Event
    {
    }

    public interface ToggleButton : IMdcToggleButton, MdcToggleButtonEvents_Event
    {
    }

    public interface IOptionFrame
    {
    }

    public interface FormEvents_Event
    {
    }

    public interface UserForm : _UserForm, FormEvents_Event
    {
    }
}
