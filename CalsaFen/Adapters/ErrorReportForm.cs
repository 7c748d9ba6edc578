/*
 * Shows a modal dialog with an error message and read-only details, collects steps to reproduce,
 * and on request opens the shell's mail handler with a mailto link built from them. ShowDialog
 * must be called to fill the message, details and stored exception text before display. Send
 * Report assembles and escapes the subject and body. If the link cannot be opened, the failure is
 * passed back to the owning ErrorReporter through ShowMessage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CalsaFen.ObjectModel;

namespace CalsaFen.Adapters {
    internal class ErrorReportForm : Form {
        internal Button sendReportButton;
        internal Button closeButton;
        internal Label detailsLabel;
        internal Label messageLabel;
        internal PictureBox iconPictureBox;
        internal TextBox detailsTextBox;
        internal Label stepsLabel;
        internal TextBox stepsTextBox;
        private Container components = null;
        /// <summary>
        /// Used only to show the error when the mailto link cannot be opened.
        /// </summary>
        private ErrorReporter _errorReporter;
        /// <summary>
        /// Set by ShowDialog and used as the mail subject; it stays null if the form is shown any
        /// other way.
        /// </summary>
        private string _exceptionText;

        internal ErrorReportForm(ErrorReporter cco) {
            _errorReporter = cco;
            InitializeComponent();
        }

        internal void ShowDialog(IWin32Window ownerWindow, string errorMsg, string exceptionText, string details) {
            messageLabel.Text = errorMsg;
            _exceptionText = exceptionText;
            TextFormatter.SetText(detailsTextBox, details);
            // Fixes the minimum size at the designer size before showing, so the resizable dialog
            // cannot shrink below its laid-out controls.
            this.MinimumSize = new Size(Size.Width, Size.Height);
            this.Font = SystemFonts.MessageBoxFont;
            base.ShowDialog(ownerWindow);
        }

        private void FormErrorMessage_Load(object sender, EventArgs e) {
            // Replaces the designer title at load time.
            this.Text = "CalsaFen 8.0";
        }

        private void ButtonClose_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Percent-encodes only CRLF, double quote and ampersand so they survive inside the mailto
        /// query; null or empty input comes back unchanged. Example: "a&amp;b" becomes "a%26b".
        /// </summary>
        private static string EscapeEmailText(string value) {
            string returnValue = null;
            returnValue = value;
            if (! String.IsNullOrEmpty(returnValue)) {
                returnValue = returnValue.Replace("\r\n", "%0d%0a");
                returnValue = returnValue.Replace(@"""", "%22");
                returnValue = returnValue.Replace("&", "%26");
            }
            return returnValue;
        }

        private void ButtonSendReport_Click(object sender, EventArgs e) {
            string details = detailsTextBox.Text;
            string stepsToReproduce = stepsTextBox.Text;
            ExecuteEmailBuganizer(_exceptionText, stepsToReproduce, details);
        }

        private void ExecuteEmailBuganizer(string exceptionText, string stepsToReproduce, string details) {
            Process process = null;
            string emailUrl;
            string email = GetEmail();
            string subject = "CalsaFen 8.0 BUG: " + exceptionText;
            subject = EscapeEmailText(subject);
            // The body holds "Steps to reproduce:", a blank line, the steps, a blank line, then
            // "Details:", a blank line and the details, all escaped together.
            string body = string.Format("Steps to reproduce:{0}{0}{1}{0}{0}", "\r\n", stepsToReproduce);
            body += "Details:" + "\r\n\r\n" + details;
            body = EscapeEmailText(body);

            emailUrl = "mailto:" + email + "?Subject=" + subject + "&Body=" + body;

            // The whole link, escaped text included, is cut to its first 2020 characters; a
            // 2500-character link keeps only characters 0 to 2019.
            if (emailUrl.Length > 2020) {
                emailUrl = emailUrl.Substring(0, 2020);
            }

            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.Verb = "open";
            processStartInfo.Arguments = "";
            processStartInfo.FileName = emailUrl;
            processStartInfo.WindowStyle = ProcessWindowStyle.Maximized;
            // Shell execution lets the system resolve the mailto scheme to the registered mail
            // program.
            processStartInfo.UseShellExecute = true;
            // Any failure to start is reported to the user with the attempted link and the reason,
            // instead of propagating out of the click handler.
            try {
                process = Process.Start(processStartInfo);
            } catch (Exception ex) {
                string msg = @"The command '" + emailUrl + @"' could not be executed due to the following reason:" + "\r\n\r\n" + ex.Message;
                _errorReporter.ShowMessage(this, msg, MessageBoxIcon.Hand);
            } finally {
                // With shell execution Process.Start may return null, so disposal is guarded.
                if (process != null) {
                    process.Dispose();
                }
            }
        }

        private static string GetEmail() {
            return "bugreport@bugreports.example";
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Enter activates Close because closeButton is the AcceptButton, while
        /// the steps box accepts Enter as new lines.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorReportForm));
            this.sendReportButton = new System.Windows.Forms.Button();
            this.iconPictureBox = new System.Windows.Forms.PictureBox();
            this.messageLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.detailsTextBox = new System.Windows.Forms.TextBox();
            this.detailsLabel = new System.Windows.Forms.Label();
            this.stepsLabel = new System.Windows.Forms.Label();
            this.stepsTextBox = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
            this.SuspendLayout();
            //
            //sendReportButton
            //
            this.sendReportButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.sendReportButton.Location = new System.Drawing.Point(376, 379);
            this.sendReportButton.Name = "ButtonSendReport";
            this.sendReportButton.Size = new System.Drawing.Size(120, 28);
            this.sendReportButton.TabIndex = 5;
            this.sendReportButton.Text = "&Send Report...";
            this.sendReportButton.Click += new System.EventHandler(this.ButtonSendReport_Click);
            //
            //iconPictureBox
            //
            this.iconPictureBox.Enabled = false;
            this.iconPictureBox.Image = (System.Drawing.Image)resources.GetObject("PictureBoxIcon.Image");
            this.iconPictureBox.Location = new System.Drawing.Point(13, 16);
            this.iconPictureBox.Name = "PictureBoxIcon";
            this.iconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.iconPictureBox.TabIndex = 5;
            this.iconPictureBox.TabStop = false;
            //
            //messageLabel
            //
            this.messageLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.messageLabel.Location = new System.Drawing.Point(57, 16);
            this.messageLabel.Name = "LabelMessage";
            this.messageLabel.Size = new System.Drawing.Size(566, 32);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //closeButton
            //
            this.closeButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.closeButton.Location = new System.Drawing.Point(504, 379);
            this.closeButton.Name = "ButtonClose";
            this.closeButton.Size = new System.Drawing.Size(120, 28);
            this.closeButton.TabIndex = 6;
            this.closeButton.Text = "&Close";
            this.closeButton.Click += new System.EventHandler(this.ButtonClose_Click);
            //
            //detailsTextBox
            //
            this.detailsTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.detailsTextBox.Location = new System.Drawing.Point(10, 183);
            this.detailsTextBox.Multiline = true;
            this.detailsTextBox.Name = "TextBoxDetails";
            this.detailsTextBox.ReadOnly = true;
            this.detailsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.detailsTextBox.Size = new System.Drawing.Size(614, 177);
            this.detailsTextBox.TabIndex = 4;
            //
            //detailsLabel
            //
            this.detailsLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.detailsLabel.Location = new System.Drawing.Point(10, 166);
            this.detailsLabel.Name = "LabelDetails";
            this.detailsLabel.Size = new System.Drawing.Size(124, 14);
            this.detailsLabel.TabIndex = 3;
            this.detailsLabel.Text = "&Details:";
            //
            //stepsLabel
            //
            this.stepsLabel.Location = new System.Drawing.Point(9, 64);
            this.stepsLabel.Name = "LabelStepsToReproduce";
            this.stepsLabel.Size = new System.Drawing.Size(124, 14);
            this.stepsLabel.TabIndex = 1;
            this.stepsLabel.Text = "S&teps to reproduce:";
            //
            //stepsTextBox
            //
            this.stepsTextBox.AcceptsReturn = true;
            this.stepsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.stepsTextBox.Location = new System.Drawing.Point(9, 83);
            this.stepsTextBox.Multiline = true;
            this.stepsTextBox.Name = "TextBoxStepsToReproduce";
            this.stepsTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.stepsTextBox.Size = new System.Drawing.Size(614, 80);
            this.stepsTextBox.TabIndex = 2;
            //
            //ErrorReportForm
            //
            this.AcceptButton = this.closeButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 413);
            this.Controls.Add(this.stepsLabel);
            this.Controls.Add(this.stepsTextBox);
            this.Controls.Add(this.detailsLabel);
            this.Controls.Add(this.iconPictureBox);
            this.Controls.Add(this.detailsTextBox);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.sendReportButton);
            this.Controls.Add(this.messageLabel);
            this.Name = "FormErrorMessage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "CalsaFen Exception";
            this.Load += new System.EventHandler(this.FormErrorMessage_Load);
            ((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
