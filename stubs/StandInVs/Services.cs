// Stand-in for the services of the Visual Studio shell the add-in asks the DTE for (IServiceProvider.QueryService):
// the shell (SVsShell: broadcast messages to the add-in, package strings) and the UI shell (SVsUIShell: the colours
// of the current theme). The theme is a table of colours; ChangeTheme replaces it and broadcasts WM_SYSCOLORCHANGE.
// SVsSolution (hierarchies) and SLocalRegistry (COM classes) are not served: the add-in gets null for them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;

namespace StandInVs
{
    public sealed class StandInShell : ComObject<IVsShell>
    {
        const int WmSysColorChange = 0x0015;
        readonly Dictionary<uint, IVsBroadcastMessageEvents> sinks = new Dictionary<uint, IVsBroadcastMessageEvents>();
        uint lastCookie;

        public int AdviseBroadcastMessages(IVsBroadcastMessageEvents pSink, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            sinks.Add(pdwCookie, pSink);
            return 0;
        }

        public int UnadviseBroadcastMessages(uint dwCookie) => sinks.Remove(dwCookie) ? 0 : unchecked((int)0x80070057);

        /// <summary>The stand-in has no localized package strings: the key names are used as they are written.</summary>
        public int LoadPackageString(ref Guid guidPackage, uint resid, out string pbstrOut)
        {
            pbstrOut = null;
            return unchecked((int)0x80004005);
        }

        internal void Broadcast()
        {
            foreach (IVsBroadcastMessageEvents sink in new List<IVsBroadcastMessageEvents>(sinks.Values))
            {
                sink.OnBroadcastMessage(WmSysColorChange, IntPtr.Zero, IntPtr.Zero);
            }
        }
    }

    public sealed class StandInUIShell : ComObject<IVsUIShell2>
    {
        protected override Type[] MoreInterfaces => new[] { typeof(IVsUIShell5) };

        /// <summary>The colours of the theme, by VS system colour index (__VSSYSCOLOREX) or by themed colour name.</summary>
        public Dictionary<int, Color> SystemColors { get; } = new Dictionary<int, Color>();
        public Dictionary<string, Color> ThemedColors { get; } = new Dictionary<string, Color>();

        public int GetVSSysColorEx(int dwSysColIndex, out uint pdwRGBval)
        {
            bool known = SystemColors.TryGetValue(dwSysColIndex, out Color color);
            pdwRGBval = known ? (uint)ColorTranslator.ToWin32(color) : 0;
            return known ? 0 : unchecked((int)0x80070057);
        }

        public uint GetThemedColor(ref Guid colorCategory, string colorName, uint colorType)
        {
            return ThemedColors.TryGetValue(colorName, out Color color) ? (uint)color.ToArgb() : 0;
        }

        /// <summary>Blends each pixel of a 32-bit bitmap halfway toward the background colour.</summary>
        public void ThemeDIBits(uint dwBitmapLength, byte[] pBitmap, uint dwPixelWidth, uint dwPixelHeight, bool fIsTopDownBitmap, uint crBackground)
        {
            Color background = Color.FromArgb(unchecked((int)crBackground));
            for (int i = 0; i + 3 < pBitmap.Length; i += 4)
            {
                pBitmap[i] = (byte)((pBitmap[i] + background.B) / 2);
                pBitmap[i + 1] = (byte)((pBitmap[i + 1] + background.G) / 2);
                pBitmap[i + 2] = (byte)((pBitmap[i + 2] + background.R) / 2);
            }
        }

        public bool ThemeWindow(IntPtr hwnd) => hwnd != IntPtr.Zero;
    }
}
