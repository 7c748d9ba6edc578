namespace Shapes
{
    partial class ShapeForm
    {
        private void InitializeComponent()
        {
            this.nameLabel = new System.Windows.Forms.Label();
            this.nameBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.nameLabel.Location = new System.Drawing.Point(12, 15);
            this.nameLabel.Text = "Name";
            this.nameLabel.TabIndex = 2;
            this.nameBox.Location = new System.Drawing.Point(80, 12);
            this.nameBox.TabIndex = 0;
            this.okButton.Location = new System.Drawing.Point(80, 50);
            this.okButton.Text = "OK";
            this.okButton.TabIndex = 1;
            this.ClientSize = new System.Drawing.Size(300, 100);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.nameBox);
            this.Controls.Add(this.nameLabel);
            this.Text = "Shape";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.TextBox nameBox;
        private System.Windows.Forms.Button okButton;
    }
}
