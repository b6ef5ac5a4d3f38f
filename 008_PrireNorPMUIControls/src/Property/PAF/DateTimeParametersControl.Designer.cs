namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class DateTimeParametersControl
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
            this.dateProperty = new PrireNor.PM.UI.Controls.CustomProperties.DateProperty();
            this.SuspendLayout();
            // 
            // dateProperty
            // 
            this.dateProperty.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.dateProperty.BackColor = System.Drawing.Color.Transparent;
            this.dateProperty.Cursor = System.Windows.Forms.Cursors.Default;
            this.dateProperty.Location = new System.Drawing.Point(0, 0);
            this.dateProperty.MinimumSize = new System.Drawing.Size(0, 21);
            this.dateProperty.Name = "dateProperty";
            this.dateProperty.Size = new System.Drawing.Size(110, 24);
            this.dateProperty.TabIndex = 0;
            // 
            // DateTimeParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dateProperty);
            this.Name = "DateTimeParametersControl";
            this.Size = new System.Drawing.Size(124, 25);
            this.ResumeLayout(false);
        }

        #endregion

        private PrireNor.PM.UI.Controls.CustomProperties.DateProperty dateProperty;
    }
}
