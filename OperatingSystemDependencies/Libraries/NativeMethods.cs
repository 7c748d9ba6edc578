/*
 * Reads a window's title through the Win32 GetWindowTextW call; RealProcess uses it for
 * MainWindowTitle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OperatingSystemDependencies.Libraries
{
    internal static class NativeMethods
    {
        [DllImport("user32", EntryPoint = "GetWindowTextW", CharSet = CharSet.Unicode, ExactSpelling = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        /// <summary>
        /// nMaxCount 300 counts the terminating null, so a title comes back with at most 299
        /// characters. When the call returns 0, because the window has no text or the call failed,
        /// the result is an empty string.
        /// </summary>
        internal static string GetWindowTextByHwnd(IntPtr windowHandle)
        {
            string windowText = "";
            StringBuilder stringBuilder = new StringBuilder(301);
            int Length;

            Length = GetWindowText(windowHandle, stringBuilder, 300);

            if (Length > 0)
            {
                try
                {
                    windowText = stringBuilder.ToString(0, Length);
                }
                catch
                {
                }
            }

            return windowText;
        }
    }
}
