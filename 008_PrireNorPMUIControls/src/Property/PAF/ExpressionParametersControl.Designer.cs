namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class ExpressionParametersControl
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
            this.uteExpression = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uteExpression)).BeginInit();
            this.SuspendLayout();
            // 
            // uteExpression
            // 
            this.uteExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uteExpression.Location = new System.Drawing.Point(0, 3);
            this.uteExpression.Name = "uteExpression";
            this.uteExpression.Size = new System.Drawing.Size(220, 21);
            this.uteExpression.TabIndex = 1;
            // 
            // ExpressionParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uteExpression);
            this.Name = "ExpressionParametersControl";
            this.Size = new System.Drawing.Size(225, 30);
            ((System.ComponentModel.ISupportInitialize)(this.uteExpression)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteExpression;
    }
}
