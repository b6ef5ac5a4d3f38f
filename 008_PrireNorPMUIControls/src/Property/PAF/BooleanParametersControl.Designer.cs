namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class BooleanParametersControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanParametersControl));
            this.rbTrue = new System.Windows.Forms.RadioButton();
            this.rbFalse = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // rbTrue
            // 
            resources.ApplyResources(this.rbTrue, "rbTrue");
            this.rbTrue.Name = "rbTrue";
            this.rbTrue.UseVisualStyleBackColor = true;
            // 
            // rbFalse
            // 
            resources.ApplyResources(this.rbFalse, "rbFalse");
            this.rbFalse.Name = "rbFalse";
            this.rbFalse.UseVisualStyleBackColor = true;
            // 
            // BooleanParametersControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbFalse);
            this.Controls.Add(this.rbTrue);
            this.Name = "BooleanParametersControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton rbTrue;
        private System.Windows.Forms.RadioButton rbFalse;
    }
}
