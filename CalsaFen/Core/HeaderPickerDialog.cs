/*
 * Shows a caller's list of objects in a modal list box and hands back the one the user confirms.
 * The constructor builds the controls once. SelectItem refills the list on each call, preselects
 * the first entry and, on OK, copies the chosen object into the caller's ref variable. On Cancel
 * it leaves that variable untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalsaFen.HostExtensibility.Abstractions;
using CalsaFen.ObjectModel;

namespace CalsaFen.Core
{
    /// <summary>
    /// Lets the user pick one item of a list, such as the header to insert when several apply.
    /// </summary>
    internal class HeaderPickerDialog : Form
    {
        private readonly HostExtension host;
        private readonly ListBox itemsListBox = new ListBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public HeaderPickerDialog(HostExtension host, AddinHost services, ProviderContext context)
        {
            this.host = host;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, 260);

            this.itemsListBox.Name = "itemsListBox";
            this.itemsListBox.SetBounds(12, 12, 336, 205);
            this.itemsListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Double-clicking an entry sets DialogResult.OK, which closes the modal dialog just
            // like the OK button.
            this.itemsListBox.DoubleClick += (sender, e) => this.DialogResult = DialogResult.OK;

            this.okButton.Name = "okButton";
            this.okButton.Text = host.GetString("TextOK");
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.SetBounds(192, 227, 75, 23);
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelButton.Text = host.GetString("TextCancel");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.SetBounds(273, 227, 75, 23);
            this.cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.Controls.AddRange(new Control[] { this.itemsListBox, this.okButton, this.cancelButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
        }

        /// <summary>
        /// Show the items; OK with an item selected returns it in <paramref name="selected" />.
        /// </summary>
        internal void SelectItem<T>(Type locatorType, HostFeature language, List<T> items, string title, ImageKind image, string helpTopic, ref T selected) where T : class
        {
            this.Text = ProductInfo.TitlePrefix + title;
            this.itemsListBox.Items.Clear();
            // Items are added in list order and shown by their ToString text, so SelectedIndex
            // maps straight back into items as long as the caller does not change the list while
            // the dialog is open.
            foreach (T item in items)
            {
                this.itemsListBox.Items.Add(item);
            }
            if (this.itemsListBox.Items.Count > 0)
            {
                // Preselecting index 0 makes OK return the first item without a click; an empty
                // list leaves the index at -1.
                this.itemsListBox.SelectedIndex = 0;
            }
            // The host is passed as the owner window. The index check covers OK on an empty list,
            // where selected keeps whatever the caller put in it.
            if (this.ShowDialog(this.host) == DialogResult.OK && this.itemsListBox.SelectedIndex >= 0)
            {
                selected = items[this.itemsListBox.SelectedIndex];
            }
        }
    }
}
