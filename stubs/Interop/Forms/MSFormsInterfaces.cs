// Stand-in for the MSForms interop interfaces (Microsoft Forms 2.0, FM20.DLL) that
// CalsaFen/Microsoft.Vbe.Interop.Forms implements and does not hold. No registry serves them;
// only the types that the add-in's code names are declared, with the members it calls.
namespace Microsoft.Vbe.Interop.Forms
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class UserFormClass
    {
        [DispId(0)]
        public virtual extern Controls Controls { [MethodImpl(MethodImplOptions.InternalCall)] get; }

        [DispId(0x60020001)]
        public virtual extern Controls Selected { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    public interface IMdcText
    {
    }

    public interface MdcTextEvents_Event
    {
    }

    /// <summary>
    /// TextBox here has no members, since its bases are empty too, unlike the MSForms TextBox,
    /// which exposes Text, Value and other properties.
    /// </summary>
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
        void Copy();

        void Cut();

        void Paste();
    }

    public interface FormEvents_Event
    {
    }

    public interface UserForm : _UserForm, FormEvents_Event
    {
        Controls Controls { get; }

        Controls Selected { get; }
    }

    public interface Controls
    {
        int Count { get; }

        object Item(object varg);

        IControl Add(string bstrProgID, object Name, object Visible);

        void Remove(object varg);
    }

    public interface IControl
    {
        string Name { get; set; }

        object Parent { get; }

        bool InSelection { get; set; }
    }

    public interface Frame : IOptionFrame
    {
        Controls Controls { get; }

        Controls Selected { get; }
    }

    public interface IMultiPage
    {
        int Value { get; set; }
    }

    public interface MultiPage : IMultiPage
    {
        Pages Pages { get; }

        Page SelectedItem { get; }
    }

    public interface Pages
    {
        int Count { get; }

        object Item(object varg);

        void Remove(object varg);
    }

    public interface IPage
    {
        string Name { get; set; }

        int Index { get; set; }

        void Copy();

        void Cut();

        void Paste();
    }

    public interface Page : IPage
    {
        Controls Controls { get; }

        Controls Selected { get; }

        object Parent { get; }
    }

    public interface ITabStrip
    {
        int Value { get; set; }
    }

    public interface TabStrip : ITabStrip
    {
        Tabs Tabs { get; }
    }

    public interface Tab
    {
        string Name { get; set; }

        int Index { get; set; }
    }

    public interface Tabs
    {
        int Count { get; }

        object Item(object varg);
    }
}
