namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class StringParametersControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.uteString = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uteString)).BeginInit();
            this.SuspendLayout();
            // 
            // uteString
            // 
            this.uteString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uteString.Location = new System.Drawing.Point(0, 4);
            this.uteString.Name = "uteString";
            this.uteString.Size = new System.Drawing.Size(220, 21);
            this.uteString.TabIndex = 1;
            // 
            // StringParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uteString);
            this.Name = "StringParametersControl";
            this.Size = new System.Drawing.Size(225, 30);
            ((System.ComponentModel.ISupportInitialize)(this.uteString)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteString;
    }
}
