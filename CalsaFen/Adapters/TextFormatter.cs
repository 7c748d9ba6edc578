using System.Windows.Forms;

namespace CalsaFen.Adapters
{
    /// <summary>
    /// Shows texts in controls.
    /// </summary>
    internal static class TextFormatter
    {
        /// <summary>
        /// Show a text in a text box, its line breaks made Windows line breaks so that they show as lines.
        /// </summary>
        internal static void SetText(TextBox textBox, string text)
        {
            // Turning CR LF into LF first keeps existing CR LF pairs from becoming CR CR LF.
            textBox.Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
        }
    }
}
