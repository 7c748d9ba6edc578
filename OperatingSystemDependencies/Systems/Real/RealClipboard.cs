/*
 * Implements IClipboard by passing every call unchanged to the Windows Forms Clipboard class.
 * Exceptions and the need to call from an STA thread therefore come from that class.
 */
using System.Drawing;
using System.Windows.Forms;

using OperatingSystemDependencies.Interfaces;

namespace OperatingSystemDependencies.Systems.Real
{
    internal class RealClipboard : IClipboard
    {
        public void Clear()
        {
            Clipboard.Clear();
        }

        public bool ContainsImage()
        {
            return Clipboard.ContainsImage();
        }

        public bool ContainsText(TextDataFormat format)
        {
            return Clipboard.ContainsText(format);
        }

        public IDataObject GetDataObject()
        {
            return Clipboard.GetDataObject();
        }

        public Image GetImage()
        {
            return Clipboard.GetImage();
        }

        public string GetText(TextDataFormat format)
        {
            return Clipboard.GetText(format);
        }

        /// <summary>
        /// When copy is true, the data stays on the clipboard after the application exits.
        /// </summary>
        public void SetDataObject(object data, bool copy)
        {
            Clipboard.SetDataObject(data, copy);
        }

        public void SetImage(Image image)
        {
            Clipboard.SetImage(image);
        }

        public void SetText(string text, TextDataFormat format)
        {
            Clipboard.SetText(text, format);
        }
    }
}
