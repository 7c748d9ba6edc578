/*
 * Declares the COM dispatch contract used for late binding: counting and fetching type
 * information, mapping member names to dispatch IDs, and invoking a member by ID. Every method is
 * PreserveSig, so each one returns the raw HRESULT instead of throwing, and callers must check it.
 * Invoke returns its value as a VARIANT.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace OperatingSystemDependencies.Interfaces
{
    /// <summary>
    /// The methods must stay in this order, because interop maps them to the vtable slots that
    /// follow the IUnknown ones.
    /// </summary>
    [ComImport]
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Obfuscation(ApplyToMembers = true, Exclude = true, Feature = "renaming", StripAfterObfuscation=true)]
    public interface IDispatch
    {
        [PreserveSig]
        int GetTypeInfoCount(out int typeInfoCount);

        [PreserveSig]
        int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int typeInfoIndex, [MarshalAs(UnmanagedType.U4)] int lcid, out ITypeInfo typeInfo);

        [PreserveSig]
        int GetIDsOfNames(ref Guid riid, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] rgsNames, int cNames, int lcid, [MarshalAs(UnmanagedType.LPArray)] int[] rgDispId);

        [PreserveSig]
        int Invoke(int dispIdMember, ref Guid riid, uint lcid, ushort wFlags, ref System.Runtime.InteropServices.ComTypes.DISPPARAMS pDispParams, out VARIANT pVarResult, ref System.Runtime.InteropServices.ComTypes.EXCEPINFO pExcepInfo, IntPtr[] pArgErr);
    }
}
