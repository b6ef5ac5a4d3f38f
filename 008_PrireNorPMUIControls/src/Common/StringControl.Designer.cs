namespace PrireNor.PM.UI.Controls.Common
{
    partial class StringControl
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
            this.lblLabelName = new DevComponents.DotNetBar.LabelX();
            this.uteString = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.uteString)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLabelName
            // 
            // 
            // 
            // 
            this.lblLabelName.BackgroundStyle.Class = "";
            this.lblLabelName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLabelName.Location = new System.Drawing.Point(0, 11);
            this.lblLabelName.Name = "lblLabelName";
            this.lblLabelName.Size = new System.Drawing.Size(110, 23);
            this.lblLabelName.TabIndex = 0;
            this.lblLabelName.Text = "Label Name";
            this.lblLabelName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uteString
            // 
            this.uteString.Location = new System.Drawing.Point(130, 12);
            this.uteString.Name = "uteString";
            this.uteString.Size = new System.Drawing.Size(220, 21);
            this.uteString.TabIndex = 1;
            // 
            // StringControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uteString);
            this.Controls.Add(this.lblLabelName);
            this.Name = "StringControl";
            this.Size = new System.Drawing.Size(354, 36);
            ((System.ComponentModel.ISupportInitialize)(this.uteString)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.LabelX lblLabelName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteString;
    }
}
