using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The Windows functions the VBA editor host calls.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("oleaut32.dll", EntryPoint = "LoadRegTypeLib", PreserveSig = false)]
        private static extern void LoadRegisteredTypeLibrary(ref Guid libraryId, short majorVersion, short minorVersion, int localeId, out ITypeLib typeLibrary);

        /// <summary>
        /// The registered type library of the given GUID and major version.
        /// </summary>
        internal static ITypeLib LoadRegTypeLib(string libraryId, int majorVersion)
        {
            Guid guid = new Guid(libraryId);
            ITypeLib typeLibrary;
            LoadRegisteredTypeLibrary(ref guid, (short)majorVersion, 0, 0, out typeLibrary);
            return typeLibrary;
        }
    }
}
