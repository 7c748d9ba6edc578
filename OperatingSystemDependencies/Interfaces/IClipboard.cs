/*
 * Puts clipboard access behind an interface, so callers can check for, read and write text, images
 * or data objects without calling the static clipboard directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace OperatingSystemDependencies.Interfaces
{
    public interface IClipboard
    {
        bool ContainsText(TextDataFormat format);

        bool ContainsImage();

        void Clear();

        string GetText(TextDataFormat format);

        Image GetImage();

        IDataObject GetDataObject();

        void SetText(string text, TextDataFormat format);

        void SetImage(Image image);

        void SetDataObject(object data, bool copy);
    }
}
