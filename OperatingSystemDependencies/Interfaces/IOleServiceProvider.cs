/*
 * Declares the COM service-provider contract. QueryService asks an object for a service by GUID
 * and interface ID, returns an HRESULT instead of throwing, and hands back the interface through
 * ppvObject.
 */
using System.Runtime.InteropServices;

namespace OperatingSystemDependencies.Interfaces
{
    [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    public interface IOleServiceProvider
    {
        [PreserveSig]
        int QueryService([In] ref System.Guid guidService, [In] ref System.Guid riid, [MarshalAs(UnmanagedType.Interface)] ref object ppvObject);
    }
}
