using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace PrireNor.PM.UI.Controls.Property
{
    /// <summary>
    /// editor of formated string
    /// </summary>
    public class FormatedStringEditor : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor fteText;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.fteText = new Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor();
            this.SuspendLayout();
            // 
            // fteText
            // 
            this.fteText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fteText.Location = new System.Drawing.Point(0, 0);
            this.fteText.Name = "fteText";
            this.fteText.Size = new System.Drawing.Size(315, 348);
            this.fteText.TabIndex = 0;
            this.fteText.Value = "";
            // 
            // FormatedStringEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fteText);
            this.Name = "FormatedStringEditor";
            this.Size = new System.Drawing.Size(315, 348);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// initiates component
        /// </summary>
        public FormatedStringEditor()
        {
            InitializeComponent();
        }

        public string Value
        {
            get
            {
                return this.fteText.EditInfo.Editor.Value.ToString();
            }
            set
            {
                this.fteText.EditInfo.Editor.Value = value;
            }
        }
    }
}
