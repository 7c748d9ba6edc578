/*
 * Declares .NET wrappers for COM Forms controls and form objects, plus the event interfaces,
 * handler delegates and enums that go with them. Each class is a ComImport wrapper whose extern
 * members carry no body, so the runtime forwards every call to the COM object behind the wrapper
 * and matches it by the attached DispId and marshalling attributes. The IDispatch event interfaces
 * declare only Click, and the matching ComVisible(false) delegates give .NET code a handler type
 * with the same empty signature. The enums hold integer codes that are passed to and from the COM
 * side unchanged, so their numbers, not their names, are what counts.
 */
namespace Microsoft.Vbe.Interop.Forms
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using stdole;

    [ComImport]
    [ComSourceInterfaces("Microsoft.Vbe.Interop.Forms.MdcTextEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FControl)]
    [DefaultMember("Value")]
    [Guid("8BD21D10-EC42-11CE-9E0D-00AA006002F3")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class TextBoxClass : IMdcText, TextBox, MdcTextEvents_Event
    {
        /// <summary>
        /// With ClassInterface(None), no class interface is generated, so callers reach these
        /// members through the listed interfaces. The picture is marshalled as a COM interface
        /// pointer, so the component receives a reference rather than a serialized image.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-522)]
        public virtual extern void let_MouseIcon([MarshalAs(UnmanagedType.Interface), In] StdPicture MouseIcon);
        /// <summary>
        /// DispId 0 makes this the dispatch default member, which agrees with
        /// DefaultMember("Value") on the class. The value travels as a VARIANT passed by reference,
        /// but [In] limits marshalling to the inbound direction, so changes the component makes to
        /// it are not copied back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FDefaultBind | TypeLibFuncFlags.FDisplayBind | TypeLibFuncFlags.FBindable)]
        [DispId(0)]
        public virtual extern void set_Value([In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        /// <summary>
        /// Returns the same default property as a VARIANT converted to object. Its DispId and bind
        /// flags must stay identical to set_Value's so that both halves are treated as one bindable
        /// property.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FDefaultBind | TypeLibFuncFlags.FDisplayBind | TypeLibFuncFlags.FBindable)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Value();
        /// <summary>
        /// The TextBox clipboard methods use ids 21, 22 and 24, which differ from the UserForm's
        /// 0x200 range. Each id must match the component's own numbering, because a late-bound call
        /// is dispatched by id and not by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(22)]
        public virtual extern void Copy();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(21)]
        public virtual extern void Cut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(24)]
        public virtual extern void Paste();
    }

    /// <summary>
    /// Hidden dispatch-only event interface. Every WHTMLControlEvents variant below declares a
    /// single Click with the same DispId, -600, so a sink built on any of them is called with the
    /// same id. Only the interface GUID tells them apart.
    /// </summary>
    [Guid("796ED650-5FE9-11CF-8D68-00AA00BDCE1D")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WHTMLControlEvents
    {
        /// <summary>
        /// PreserveSig keeps the declared void signature as it is, with no HRESULT-to-exception
        /// rewriting on this event callback.
        /// </summary>
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-600)]
        void Click();
    }

    [Guid("47FF8FE0-6198-11CF-8CE8-00AA006CB389")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WHTMLControlEvents1
    {
        [DispId(-600)]
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click();
    }

    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [Guid("47FF8FE9-6198-11CF-8CE8-00AA006CB389")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WHTMLControlEvents10
    {
        [PreserveSig]
        [DispId(-600)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click();
    }

    /// <summary>
    /// ComVisible(false) keeps this handler type out of COM. Like its sibling delegates, it takes
    /// no arguments and returns void, which mirrors the parameterless Click on its event interface.
    /// </summary>
    [ComVisible(false)]
    public delegate void WHTMLControlEvents10_ClickEventHandler();

    [ComVisible(false)]
    public delegate void WHTMLControlEvents1_ClickEventHandler();

    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [Guid("47FF8FE1-6198-11CF-8CE8-00AA006CB389")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface WHTMLControlEvents2
    {
        [DispId(-600)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents2_ClickEventHandler();

    [Guid("47FF8FE2-6198-11CF-8CE8-00AA006CB389")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface WHTMLControlEvents3
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-600)]
        [PreserveSig]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents3_ClickEventHandler();

    [ComImport]
    [Guid("47FF8FE3-6198-11CF-8CE8-00AA006CB389")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface WHTMLControlEvents4
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [PreserveSig]
        [DispId(-600)]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents4_ClickEventHandler();

    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [Guid("47FF8FE4-6198-11CF-8CE8-00AA006CB389")]
    public interface WHTMLControlEvents5
    {
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-600)]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents5_ClickEventHandler();

    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("47FF8FE5-6198-11CF-8CE8-00AA006CB389")]
    public interface WHTMLControlEvents6
    {
        [PreserveSig]
        [DispId(-600)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents6_ClickEventHandler();

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [Guid("47FF8FE6-6198-11CF-8CE8-00AA006CB389")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    public interface WHTMLControlEvents7
    {
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(-600)]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents7_ClickEventHandler();

    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [ComImport]
    [Guid("47FF8FE8-6198-11CF-8CE8-00AA006CB389")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WHTMLControlEvents9
    {
        [DispId(-600)]
        [PreserveSig]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Click();
    }

    [ComVisible(false)]
    public delegate void WHTMLControlEvents9_ClickEventHandler();

    /// <summary>
    /// Handler for the unnumbered WHTMLControlEvents interface. It is declared last, but the order
    /// of declaration has no effect on delegates.
    /// </summary>
    [ComVisible(false)]
    public delegate void WHTMLControlEvents_ClickEventHandler();

    [Guid("8BD21D60-EC42-11CE-9E0D-00AA006002F3")]
    [ComImport]
    [ComSourceInterfaces("Microsoft.Vbe.Interop.Forms.MdcToggleButtonEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FControl)]
    [DefaultMember("Value")]
    public partial class ToggleButtonClass : IMdcToggleButton, ToggleButton, MdcToggleButtonEvents_Event
    {
        /// <summary>
        /// The ToggleButton picture setters use the same DispIds as the UserForm ones, -522 for
        /// MouseIcon and -523 for Picture. Ids are resolved per object, so this overlap does no
        /// harm.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-522)]
        public virtual extern void let_MouseIcon([MarshalAs(UnmanagedType.Interface), In] StdPicture MouseIcon);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-523)]
        public virtual extern void let_Picture([MarshalAs(UnmanagedType.Interface), In] StdPicture Picture);
        /// <summary>
        /// Compared with TextBox's Value, this adds FImmediateBind. That flag asks a data-binding
        /// container to apply each change to the bound value at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FImmediateBind | TypeLibFuncFlags.FDefaultBind | TypeLibFuncFlags.FDisplayBind | TypeLibFuncFlags.FBindable)]
        [DispId(0)]
        public virtual extern void set_Value([In, MarshalAs(UnmanagedType.Struct)] ref object Value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [DispId(0)]
        [TypeLibFunc(TypeLibFuncFlags.FImmediateBind | TypeLibFuncFlags.FDefaultBind | TypeLibFuncFlags.FDisplayBind | TypeLibFuncFlags.FBindable)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object get_Value();
    }

    /// <summary>
    /// The interface is dual: it is marked FDual and, being ComImport with no InterfaceType, takes
    /// the default dual kind. It can therefore be called early-bound or through IDispatch by
    /// DispId. Its default member is Controls.
    /// </summary>
    [DefaultMember("Controls")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)]
    [ComImport]
    [Guid("04598FC8-866C-11CF-AB7C-00AA00C08FCF")]
    public interface _UserForm : IOptionFrame
    {
        /// <summary>
        /// Inside dimensions come back through out parameters instead of a return value, so callers
        /// must supply a variable to receive them.
        /// </summary>
        [DispId(0x60020016)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _GetInsideHeight(out int InsideHeight);
        [DispId(0x60020018)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _GetInsideWidth(out int InsideWidth);
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-522)]
        [SpecialName]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void let_MouseIcon([MarshalAs(UnmanagedType.Interface), In] StdPicture MouseIcon);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-523)]
        void let_Picture([MarshalAs(UnmanagedType.Interface), In] StdPicture Picture);
        /// <summary>
        /// Each scroll and grid property is split into a _Set and a _Get method, and every setter's
        /// DispId is one below its getter's. For example, _SetScrollHeight is 0x6002002C and
        /// _GetScrollHeight is 0x6002002D.
        /// </summary>
        [DispId(0x6002002C)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _SetScrollHeight([In] int ScrollHeight);
        [DispId(0x6002002D)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _GetScrollHeight(out int ScrollHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020030)]
        void _SetScrollLeft([In] int ScrollLeft);
        [DispId(0x60020031)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _GetScrollLeft(out int ScrollLeft);
        [DispId(0x60020034)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _SetScrollTop([In] int ScrollTop);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020035)]
        void _GetScrollTop(out int ScrollTop);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020038)]
        void _SetScrollWidth([In] int ScrollWidth);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020039)]
        void _GetScrollWidth(out int ScrollWidth);
        /// <summary>
        /// The edit commands sit at consecutive DispIds from 0x200 to 0x207, in the same order as
        /// the declarations that follow.
        /// </summary>
        [DispId(0x200)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Copy();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x201)]
        void Cut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x202)]
        void Paste();
        [DispId(0x203)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RedoAction();
        [DispId(0x204)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Repaint();
        /// <summary>
        /// Both actions are marked Optional VARIANTs, so a late-bound caller may leave out one or
        /// both and let the component choose the behaviour for a missing axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x205)]
        void Scroll([In, Optional, MarshalAs(UnmanagedType.Struct)] object xAction, [Optional, In, MarshalAs(UnmanagedType.Struct)] object yAction);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x206)]
        void SetDefaultTabOrder();
        [DispId(0x207)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UndoAction();
        /// <summary>
        /// GridX and GridY use the same paired _Set/_Get pattern as the scroll properties. For
        /// GridY the pair is 0x60020059 and 0x6002005A.
        /// </summary>
        [DispId(0x60020055)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _SetGridX([In] int GridX);
        [DispId(0x60020056)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _GetGridX(out int GridX);
        [DispId(0x60020059)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void _SetGridY([In] int GridY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002005A)]
        void _GetGridY(out int GridY);
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [ComSourceInterfaces("Microsoft.Vbe.Interop.Forms.FormEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FControl)]
    [Guid("C62A69F0-16DC-11CE-9E98-00AA00574A4F")]
    [DefaultMember("Controls")]
    public partial class UserFormClass : _UserForm, UserForm, FormEvents_Event
    {
        /// <summary>
        /// Each extern here implements the matching _UserForm member. Its DispId and signature must
        /// stay identical to the interface declaration, or calls through the interface and calls on
        /// the class would reach different ids.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020016)]
        public virtual extern void _GetInsideHeight(out int InsideHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020018)]
        public virtual extern void _GetInsideWidth(out int InsideWidth);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-522)]
        public virtual extern void let_MouseIcon([MarshalAs(UnmanagedType.Interface), In] StdPicture MouseIcon);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [SpecialName]
        [TypeLibFunc(TypeLibFuncFlags.FBindable)]
        [DispId(-523)]
        public virtual extern void let_Picture([MarshalAs(UnmanagedType.Interface), In] StdPicture Picture);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002002C)]
        public virtual extern void _SetScrollHeight([In] int ScrollHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002002D)]
        public virtual extern void _GetScrollHeight(out int ScrollHeight);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020030)]
        public virtual extern void _SetScrollLeft([In] int ScrollLeft);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020031)]
        public virtual extern void _GetScrollLeft(out int ScrollLeft);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020034)]
        public virtual extern void _SetScrollTop([In] int ScrollTop);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020035)]
        public virtual extern void _GetScrollTop(out int ScrollTop);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020038)]
        public virtual extern void _SetScrollWidth([In] int ScrollWidth);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020039)]
        public virtual extern void _GetScrollWidth(out int ScrollWidth);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x200)]
        public virtual extern void Copy();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x201)]
        public virtual extern void Cut();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x202)]
        public virtual extern void Paste();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x203)]
        public virtual extern void RedoAction();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x204)]
        public virtual extern void Repaint();
        /// <summary>
        /// The attribute order on the two parameters differs from the interface's, but the
        /// attributes are the same, so both are marshalled identically.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x205)]
        public virtual extern void Scroll([In, Optional, MarshalAs(UnmanagedType.Struct)] object xAction, [In, Optional, MarshalAs(UnmanagedType.Struct)] object yAction);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x206)]
        public virtual extern void SetDefaultTabOrder();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x207)]
        public virtual extern void UndoAction();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020055)]
        public virtual extern void _SetGridX([In] int GridX);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020056)]
        public virtual extern void _GetGridX(out int GridX);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x60020059)]
        public virtual extern void _SetGridY([In] int GridY);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0x6002005A)]
        public virtual extern void _GetGridY(out int GridY);
    }

    /// <summary>
    /// Enum values cross to COM as plain integers. Each Guid links the enum to its type-library
    /// counterpart, and renumbering a member would send a different code to the component.
    /// </summary>
    [Guid("CD474E84-A35F-101A-BEB9-00006B827DA8")]
    public enum fmAlignment
    {
        fmAlignmentLeft = 0,
        fmAlignmentRight = 1
    }

    [Guid("1AFB3130-C129-11CD-A777-00DD01143C57")]
    public enum fmBackStyle
    {
        fmBackStyleTransparent = 0,
        fmBackStyleOpaque = 1
    }

    [Guid("5931055C-16BA-101B-989C-00006B82871A")]
    public enum fmBorderStyle
    {
        fmBorderStyleNone = 0,
        fmBorderStyleSingle = 1
    }

    [Guid("317A54C0-C7B1-11CE-9AFD-00AA00600AB8")]
    public enum fmButtonEffect
    {
        /// <summary>
        /// The values are 0 and 2, not 0 and 1, so any code that builds a value by arithmetic must
        /// produce 2 for the sunken look.
        /// </summary>
        fmButtonEffectFlat = 0,
        fmButtonEffectSunken = 2
    }

    [Guid("FDE774C0-9AA8-11CD-84DB-00006B82871A")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum fmButtonStyle
    {
        fmButtonStylePushButton = 0,
        fmButtonStyleToggleButton = 1
    }

    [Guid("3DBDD630-DD73-11CE-8CD1-00AA0044BB60")]
    public enum fmCycle
    {
        /// <summary>
        /// The value 2 is used for the current-form choice. Writing 1 would produce a code that
        /// neither member names.
        /// </summary>
        fmCycleAllForms = 0,
        fmCycleCurrentForm = 2
    }

    [Guid("A4069F25-4221-11CE-8EA0-00AA004BA6AE")]
    public enum fmDisplayStyle
    {
        /// <summary>
        /// Numbering starts at 1, so default(fmDisplayStyle), which is 0, matches none of the
        /// listed styles.
        /// </summary>
        fmDisplayStyleText = 1,
        fmDisplayStyleList = 2,
        fmDisplayStyleCombo = 3,
        fmDisplayStyleCheckBox = 4,
        fmDisplayStyleOptionButton = 5,
        fmDisplayStyleToggle = 6,
        fmDisplayStyleDropList = 7
    }

    [Guid("E25EB550-24F6-11CF-A6E2-00AA00C0098D")]
    public enum fmDragBehavior
    {
        fmDragBehaviorDisabled = 0,
        fmDragBehaviorEnabled = 1
    }

    [Guid("82074C80-EA51-11CE-8043-00AA006009FA")]
    public enum fmDragState
    {
        fmDragStateEnter = 0,
        fmDragStateLeave = 1,
        fmDragStateOver = 2
    }

    [Guid("14D122B0-C6E7-11CE-827C-00AA004BA6AE")]
    public enum fmDropButtonStyle
    {
        fmDropButtonStylePlain = 0,
        fmDropButtonStyleArrow = 1,
        fmDropButtonStyleEllipsis = 2,
        fmDropButtonStyleReduce = 3
    }

    [Guid("10BB4720-F797-11CE-B9EC-00AA006B1A69")]
    public enum fmDropEffect
    {
        fmDropEffectNone = 0,
        fmDropEffectCopy = 1,
        fmDropEffectMove = 2,
        /// <summary>
        /// CopyOrMove equals the bitwise OR of the two single effects: Copy (1) | Move (2) = 3.
        /// Callers can therefore test for either effect with a bit mask.
        /// </summary>
        fmDropEffectCopyOrMove = 3,
    }

    [Guid("570C03E0-F797-11CE-B9EC-00AA006B1A69")]
    public enum fmAction
    {
        fmActionCut = 0,
        fmActionCopy = 1,
        fmActionPaste = 2,
        fmActionDragDrop = 3
    }

    /// <summary>
    /// Hidden enum whose values run from 0 to 3 as distinct codes. Unlike fmDropEffect, they are
    /// not bit flags, so they must not be combined.
    /// </summary>
    [Guid("E1FC1640-70DF-101B-BC16-00AA003E3B29")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public enum fmBorders
    {
        fmBordersNone = 0,
        fmBordersBox = 1,
        fmBordersLeft = 2,
        fmBordersTop = 3
    }
}
