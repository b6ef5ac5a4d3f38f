namespace PrireNor.PM.UI.Controls.Property.PAF
{
    partial class ResourceParametersControl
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.availabilityControl = new PrireNor.PM.UI.Controls.Property.PAF.BooleanParametersControl();
            this.lbQuantity = new DevComponents.DotNetBar.LabelX();
            this.uneQuantity = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.lbBoolean = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.uneQuantity)).BeginInit();
            this.SuspendLayout();
            // 
            // availabilityControl
            // 
            this.availabilityControl.Location = new System.Drawing.Point(130, 3);
            this.availabilityControl.Name = "availabilityControl";
            this.availabilityControl.Size = new System.Drawing.Size(164, 25);
            this.availabilityControl.TabIndex = 0;
            // 
            // lbQuantity
            // 
            // 
            // 
            // 
            this.lbQuantity.BackgroundStyle.Class = "";
            this.lbQuantity.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbQuantity.Location = new System.Drawing.Point(0, 33);
            this.lbQuantity.Name = "lbQuantity";
            this.lbQuantity.Size = new System.Drawing.Size(124, 23);
            this.lbQuantity.TabIndex = 1;
            this.lbQuantity.Text = "Quantity";
            this.lbQuantity.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uneQuantity
            // 
            this.uneQuantity.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.Office2007;
            this.uneQuantity.Location = new System.Drawing.Point(130, 35);
            this.uneQuantity.MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.Raw;
            this.uneQuantity.MaskInput = "nnnnnnnnn";
            this.uneQuantity.Name = "uneQuantity";
            this.uneQuantity.Nullable = true;
            this.uneQuantity.NullText = "0";
            this.uneQuantity.PromptChar = ' ';
            this.uneQuantity.Size = new System.Drawing.Size(72, 21);
            this.uneQuantity.TabIndex = 2;
            // 
            // lbBoolean
            // 
            // 
            // 
            // 
            this.lbBoolean.BackgroundStyle.Class = "";
            this.lbBoolean.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lbBoolean.Location = new System.Drawing.Point(0, 4);
            this.lbBoolean.Name = "lbBoolean";
            this.lbBoolean.Size = new System.Drawing.Size(124, 23);
            this.lbBoolean.TabIndex = 3;
            this.lbBoolean.Text = "label";
            this.lbBoolean.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ResourceParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbBoolean);
            this.Controls.Add(this.uneQuantity);
            this.Controls.Add(this.lbQuantity);
            this.Controls.Add(this.availabilityControl);
            this.Name = "ResourceParametersControl";
            this.Size = new System.Drawing.Size(297, 67);
            ((System.ComponentModel.ISupportInitialize)(this.uneQuantity)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BooleanParametersControl availabilityControl;
        private DevComponents.DotNetBar.LabelX lbQuantity;
        private Infragistics.Win.UltraWinEditors.UltraNumericEditor uneQuantity;
        private DevComponents.DotNetBar.LabelX lbBoolean;
    }
}
