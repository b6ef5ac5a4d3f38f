namespace Prirenor.AutoTesting.UI.Tool.View.WinForms.Controls
{
    partial class MessagesView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.MessagesListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // MessagesListBox
            // 
            this.MessagesListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.MessagesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MessagesListBox.FormattingEnabled = true;
            this.MessagesListBox.HorizontalScrollbar = true;
            this.MessagesListBox.Location = new System.Drawing.Point(0, 0);
            this.MessagesListBox.Name = "MessagesListBox";
            this.MessagesListBox.Size = new System.Drawing.Size(960, 150);
            this.MessagesListBox.TabIndex = 0;
            // 
            // MessagesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MessagesListBox);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Name = "MessagesView";
            this.Size = new System.Drawing.Size(960, 150);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox MessagesListBox;
    }
}
