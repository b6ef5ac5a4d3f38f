namespace PrireNor.PM.UI.Controls.Property.PAF {
    partial class CostParametersControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrireNor.PM.UI.Controls.Property.PAF.CostParametersControl));
            this.lblFixedCost = new DevComponents.DotNetBar.LabelX();
            this.lblUnitCost = new DevComponents.DotNetBar.LabelX();
            this.fpcUnitCost = new PrireNor.PM.UI.Controls.Property.PAF.FloatingParameterControl();
            this.fpcFixedCost = new PrireNor.PM.UI.Controls.Property.PAF.FloatingParameterControl();
            this.SuspendLayout();
            // 
            // lblFixedCost
            // 
            this.lblFixedCost.BackgroundStyle.Class = "";
            this.lblFixedCost.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblFixedCost, "lblFixedCost");
            this.lblFixedCost.Name = "lblFixedCost";
            this.lblFixedCost.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblUnitCost
            // 
            this.lblUnitCost.BackgroundStyle.Class = "";
            this.lblUnitCost.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblUnitCost, "lblUnitCost");
            this.lblUnitCost.Name = "lblUnitCost";
            this.lblUnitCost.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // fpcUnitCost
            // 
            resources.ApplyResources(this.fpcUnitCost, "fpcUnitCost");
            this.fpcUnitCost.Name = "fpcUnitCost";
            // 
            // fpcFixedCost
            // 
            resources.ApplyResources(this.fpcFixedCost, "fpcFixedCost");
            this.fpcFixedCost.Name = "fpcFixedCost";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblUnitCost);
            this.Controls.Add(this.lblFixedCost);
            this.Controls.Add(this.fpcUnitCost);
            this.Controls.Add(this.fpcFixedCost);
            this.Name = "CostParametersControl";
            this.ResumeLayout(false);

        }

        #endregion

        //Used to display fixed cost parameters
        private FloatingParameterControl fpcFixedCost;
        private FloatingParameterControl fpcUnitCost;
        private DevComponents.DotNetBar.LabelX lblFixedCost;
        private DevComponents.DotNetBar.LabelX lblUnitCost;
    }
}
