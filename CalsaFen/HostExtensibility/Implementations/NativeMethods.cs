using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using DISPPARAMS = System.Runtime.InteropServices.ComTypes.DISPPARAMS;
using IDispatch = OperatingSystemDependencies.Interfaces.IDispatch;

namespace CalsaFen.HostExtensibility.Implementations
{
    /// <summary>
    /// The redraw state <see cref="NativeMethods.SetRedraw"/> gives a window (WM_SETREDRAW).
    /// </summary>
    internal enum WindowMessages
    {
        /// <summary>Redraw off (WM_SETREDRAW, FALSE).</summary>
        RedrawOff = 0,

        /// <summary>Redraw on (WM_SETREDRAW, TRUE), then the window is repainted.</summary>
        RedrawOn = 1,
    }

    /// <summary>
    /// The Windows functions the VBA editor host calls.
    /// </summary>
    internal static class NativeMethods
    {
        private const int WM_SETREDRAW = 0x000B;
        private const int SW_SHOW = 5;
        private const ushort DISPATCH_PROPERTYGET = 2;
        private const ushort DISPATCH_PROPERTYPUT = 4;
        private const int DISPID_PROPERTYPUT = -3;
        private const int LOCALE_USER_DEFAULT = 0x0400;
        private const int MaxClassNameLength = 256;

        /// <summary>
        /// Called once for each window an enumeration finds; returns 0 to stop, non-zero to go on.
        /// </summary>
        internal delegate int WindowEnumProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// PreserveSig = false turns a failing HRESULT into an exception, so LoadRegTypeLib throws
        /// rather than returning null.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "LoadRegTypeLib", PreserveSig = false)]
        private static extern void LoadRegisteredTypeLibrary(ref Guid libraryId, short majorVersion, short minorVersion, int localeId, out ITypeLib typeLibrary);

        /// <summary>
        /// The registered type library of the given GUID and major version.
        /// </summary>
        internal static ITypeLib LoadRegTypeLib(string libraryId, int majorVersion)
        {
            // A malformed GUID string throws FormatException here.
            Guid guid = new Guid(libraryId);
            ITypeLib typeLibrary;
            // The minor version and locale are always 0. The major version is narrowed to short
            // without a check, so it must fit in one.
            LoadRegisteredTypeLibrary(ref guid, (short)majorVersion, 0, 0, out typeLibrary);
            return typeLibrary;
        }

        /// <summary>
        /// Frees what a VARIANT holds (a string, an interface reference) but not the VARIANT's own
        /// memory, which the callers free afterwards.
        /// </summary>
        [DllImport("oleaut32.dll")]
        private static extern int VariantClear(IntPtr variant);

        /// <summary>
        /// The first child of <paramref name="hWndParent"/> after <paramref name="hWndChildAfter"/> whose class and
        /// caption are the given ones (a null caption matches every caption).
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Calls <paramref name="lpEnumFunc"/> for each top-level window.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumWindows(WindowEnumProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "EnumThreadWindows")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnumThreadWindowsNative(int dwThreadId, WindowEnumProc lpfn, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Calls <paramref name="lpfn"/> for each top-level window of the thread that created
        /// <paramref name="hWnd"/>.
        /// </summary>
        internal static bool EnumThreadWindows(IntPtr hWnd, WindowEnumProc lpfn)
        {
            int processId;
            int threadId = GetWindowThreadProcessId(hWnd, out processId);
            // A thread id of 0 means the window handle was not valid; nothing is enumerated then.
            if (threadId == 0)
            {
                return false;
            }
            // lParam is always zero, so a callback has to keep its state outside the call.
            return EnumThreadWindowsNative(threadId, lpfn, IntPtr.Zero);
        }

        /// <summary>
        /// The parent (or, for a top-level window, the owner) of a window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Gives the keyboard focus to a window; returns the window that had it.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SetFocus(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindowAsyncNative(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Shows <paramref name="hWnd"/> without waiting for its thread, and brings
        /// <paramref name="hMainWindow"/> (the window it lives in) to the foreground.
        /// </summary>
        internal static bool ShowWindowAsync(IntPtr hWnd, IntPtr hMainWindow)
        {
            // The result is that of the show call only; a failed foreground switch is ignored.
            bool wasVisible = ShowWindowAsyncNative(hWnd, SW_SHOW);
            // A zero main window skips the foreground step.
            if (hMainWindow != IntPtr.Zero)
            {
                SetForegroundWindow(hMainWindow);
            }
            return wasVisible;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// The caption of a window ("" when it has none).
        /// </summary>
        internal static string GetWindowText(IntPtr hWnd)
        {
            int length = GetWindowTextLength(hWnd);
            if (length <= 0)
            {
                return "";
            }
            // One more than the caption length leaves room for the terminating null. For example,
            // length 5 gives capacity 6, and at most 5 characters come back.
            StringBuilder text = new StringBuilder(length + 1);
            int copied = GetWindowText(hWnd, text, text.Capacity);
            // The count is clamped to what the buffer holds, so a caption that changed between the
            // two calls, or a failed call returning 0, cannot make ToString throw.
            return text.ToString(0, Math.Max(0, Math.Min(copied, text.Length)));
        }

        [DllImport("user32.dll", EntryPoint = "GetClassNameW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        /// <summary>
        /// The window class name of a window ("" when it cannot be read).
        /// </summary>
        internal static string GetClassName(IntPtr hWnd)
        {
            // 256 characters is the longest a window class name can be.
            StringBuilder className = new StringBuilder(MaxClassNameLength);
            int copied = GetClassName(hWnd, className, className.Capacity);
            // 0 means the call failed.
            return copied > 0 ? className.ToString(0, copied) : "";
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, [MarshalAs(UnmanagedType.Bool)] bool bErase);

        /// <summary>
        /// Turns the redraw of a window off (<see cref="WindowMessages.RedrawOff"/>) or back on
        /// (<see cref="WindowMessages.RedrawOn"/>, which also repaints it).
        /// </summary>
        internal static void SetRedraw(IntPtr hWnd, WindowMessages redraw)
        {
            // The enum value goes out as wParam, so RedrawOff and RedrawOn must stay 0 and 1.
            SendMessage(hWnd, WM_SETREDRAW, (IntPtr)(int)redraw, IntPtr.Zero);
            if (redraw == WindowMessages.RedrawOn)
            {
                // Turning redraw back on does not repaint by itself; this invalidates and erases
                // the whole client area.
                InvalidateRect(hWnd, IntPtr.Zero, true);
            }
        }

        [DllImport("kernel32.dll", EntryPoint = "GetSystemDirectoryW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int GetSystemDirectory(StringBuilder lpBuffer, int uSize);

        /// <summary>
        /// The Windows system folder (System32, or SysWOW64 as seen by a 32-bit process).
        /// </summary>
        internal static string GetSystemDirectory()
        {
            // Room for 260 characters, the usual path limit.
            StringBuilder folder = new StringBuilder(260);
            int length = GetSystemDirectory(folder, folder.Capacity);
            // When the buffer is too small, the call returns the size it needs, terminating null
            // included, so the second call gets exactly that. On success it returns the length
            // without the null.
            if (length > folder.Capacity)
            {
                folder = new StringBuilder(length);
                length = GetSystemDirectory(folder, folder.Capacity);
            }
            // 0 means the call failed, and gives "".
            return length > 0 && length <= folder.Capacity ? folder.ToString(0, length) : "";
        }

        // IDispatch as a pointer-taking interface (same IID): the VARIANTs are passed as native
        // memory, whose size differs between 32-bit and 64-bit processes.
        [ComImport]
        [Guid("00020400-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDispatchInvoke
        {
            [PreserveSig]
            int GetTypeInfoCount(out int typeInfoCount);

            [PreserveSig]
            int GetTypeInfo(int typeInfoIndex, int lcid, out IntPtr typeInfo);

            [PreserveSig]
            int GetIDsOfNames(ref Guid riid, IntPtr rgszNames, int cNames, int lcid, IntPtr rgDispId);

            [PreserveSig]
            int Invoke(int dispIdMember, ref Guid riid, int lcid, ushort wFlags, ref DISPPARAMS pDispParams, IntPtr pVarResult, IntPtr pExcepInfo, IntPtr puArgErr);
        }

        // Native size of a VARIANT (16 bytes in a 32-bit process, 24 in a 64-bit one).
        private static int VariantSize
        {
            get { return IntPtr.Size == 8 ? 24 : 16; }
        }

        /// <summary>
        /// Reads the property <paramref name="dispId"/> (named <paramref name="name"/>, for messages) of a live
        /// control through IDispatch.Invoke.
        /// </summary>
        internal static object CtrlProperty(IDispatch dispatch, int dispId, string name)
        {
            IDispatchInvoke invoker = (IDispatchInvoke)dispatch;
            // IDispatch::Invoke requires riid to be the null IID.
            Guid riid = Guid.Empty;
            // A property get passes no arguments, so the parameter block stays empty.
            DISPPARAMS parameters = new DISPPARAMS();
            IntPtr result = Marshal.AllocCoTaskMem(VariantSize);
            try
            {
                // The result starts as VT_EMPTY so that the VariantClear in finally is valid even
                // when Invoke fails without writing it.
                Marshal.GetNativeVariantForObject(null, result);
                // Exception info and the argument error index are not asked for, so a failure
                // reports only its HRESULT.
                int hr = invoker.Invoke(dispId, ref riid, LOCALE_USER_DEFAULT, DISPATCH_PROPERTYGET, ref parameters, result, IntPtr.Zero, IntPtr.Zero);
                if (hr < 0)
                {
                    throw new COMException(name, hr);
                }
                // The managed value is built from the VARIANT before finally clears and frees it.
                return Marshal.GetObjectForNativeVariant(result);
            }
            finally
            {
                VariantClear(result);
                Marshal.FreeCoTaskMem(result);
            }
        }

        /// <summary>
        /// Writes the property <paramref name="dispId"/> of a live control through IDispatch.Invoke.
        /// </summary>
        internal static void CtrlSetProperty(IDispatch dispatch, int dispId, object value)
        {
            IDispatchInvoke invoker = (IDispatchInvoke)dispatch;
            Guid riid = Guid.Empty;
            IntPtr argument = Marshal.AllocCoTaskMem(VariantSize);
            // Holds the one DISPID that names the single argument.
            IntPtr namedArgument = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                Marshal.GetNativeVariantForObject(value, argument);
                // IDispatch requires the one argument of a property put to be named
                // DISPID_PROPERTYPUT (-3).
                Marshal.WriteInt32(namedArgument, DISPID_PROPERTYPUT);
                DISPPARAMS parameters = new DISPPARAMS();
                parameters.rgvarg = argument;
                parameters.cArgs = 1;
                parameters.rgdispidNamedArgs = namedArgument;
                parameters.cNamedArgs = 1;
                // A property put returns nothing, so no result VARIANT is given.
                int hr = invoker.Invoke(dispId, ref riid, LOCALE_USER_DEFAULT, DISPATCH_PROPERTYPUT, ref parameters, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (hr < 0)
                {
                    // Unlike CtrlProperty, the failure is raised as the exception the HRESULT maps
                    // to, with no property name.
                    Marshal.ThrowExceptionForHR(hr);
                }
            }
            finally
            {
                // Releases what the conversion put into the VARIANT before its memory is freed.
                VariantClear(argument);
                Marshal.FreeCoTaskMem(argument);
                Marshal.FreeCoTaskMem(namedArgument);
            }
        }
    }
}
