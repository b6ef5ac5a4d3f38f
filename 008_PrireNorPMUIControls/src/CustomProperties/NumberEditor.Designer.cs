namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class NumberEditor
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
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberEditor));
            this.ultraLabel2 = new DevComponents.DotNetBar.LabelX();
            this.ulFrom = new DevComponents.DotNetBar.LabelX();
            this.uneTo = new DevComponents.Editors.DoubleInput();
            this.uneFrom = new DevComponents.Editors.DoubleInput();
            ((System.ComponentModel.ISupportInitialize)(this.uneTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneFrom)).BeginInit();
            this.SuspendLayout();
            // ultraLabel2
            resources.ApplyResources(this.ultraLabel2, "ultraLabel2");
            this.ultraLabel2.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.TextAlignment = System.Drawing.StringAlignment.Far;
            // ulFrom
            this.ulFrom.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
            resources.ApplyResources(this.ulFrom, "ulFrom");
            this.ulFrom.Name = "ulFrom";
            this.ulFrom.TextAlignment = System.Drawing.StringAlignment.Far;
            // uneTo
            resources.ApplyResources(this.uneTo, "uneTo");
            this.uneTo.BackgroundStyle.Class = "DateTimeInputBackground";
            this.uneTo.Increment = 1D;
            this.uneTo.MinValue = 0D;
            this.uneTo.Name = "uneTo";
            // uneFrom
            resources.ApplyResources(this.uneFrom, "uneFrom");
            this.uneFrom.BackgroundStyle.Class = "DateTimeInputBackground";
            this.uneFrom.Increment = 1D;
            this.uneFrom.MinValue = 0D;
            this.uneFrom.Name = "uneFrom";
            // NumberEditor
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ulFrom);
            this.Controls.Add(this.uneTo);
            this.Controls.Add(this.uneFrom);
            this.MaximumSize = new System.Drawing.Size(270, 26);
            this.Name = "NumberEditor";
            ((System.ComponentModel.ISupportInitialize)(this.uneTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uneFrom)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.LabelX ultraLabel2;
        private DevComponents.DotNetBar.LabelX ulFrom;
        private DevComponents.Editors.DoubleInput uneTo;
        private DevComponents.Editors.DoubleInput uneFrom;
    }
}
