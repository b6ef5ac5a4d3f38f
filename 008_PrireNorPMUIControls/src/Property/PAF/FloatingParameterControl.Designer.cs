namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class FloatingParameterControl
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
            this.uneValue = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uneValue)).BeginInit();
            this.SuspendLayout();
            // 
            // uneValue
            // 
            this.uneValue.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uneValue.Location = new System.Drawing.Point(0, 0);
            this.uneValue.Name = "uneValue";
            this.uneValue.Nullable = true;
            this.uneValue.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
            this.uneValue.PromptChar = ' ';
            this.uneValue.Size = new System.Drawing.Size(100, 24);
            this.uneValue.TabIndex = 0;
            this.uneValue.Value = null;
            // 
            // FloatingParameterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uneValue);
            this.Name = "FloatingParameterControl";
            this.Size = new System.Drawing.Size(103, 26);
            ((System.ComponentModel.ISupportInitialize)(this.uneValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneValue;
    }
}
