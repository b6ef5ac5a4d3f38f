namespace PrireNor.PM.UI.Controls.CustomArtifacts
{
    partial class EditCustomArtifactType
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditCustomArtifactType));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.ulName = new Infragistics.Win.Misc.UltraLabel();
            this.ulImage = new Infragistics.Win.Misc.UltraLabel();
            this.ulPreview = new Infragistics.Win.Misc.UltraLabel();
            this.uteName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.uteImage = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnOpen = new DevComponents.DotNetBar.ButtonX();
            this.ctrlErrorProviderInfo = new Vision.Forms.Controls.CtrlErrorProviderInfo(this.components);
            this.pbPreview = new System.Windows.Forms.PictureBox();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            ((System.ComponentModel.ISupportInitialize)(this.uteName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrlErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // ulName
            // 
            resources.ApplyResources(appearance1, "appearance1");
            this.ulName.Appearance = appearance1;
            resources.ApplyResources(this.ulName, "ulName");
            this.ulName.Name = "ulName";
            this.ulName.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
            // 
            // ulImage
            // 
            resources.ApplyResources(appearance2, "appearance2");
            this.ulImage.Appearance = appearance2;
            resources.ApplyResources(this.ulImage, "ulImage");
            this.ulImage.Name = "ulImage";
            // 
            // ulPreview
            // 
            resources.ApplyResources(appearance3, "appearance3");
            this.ulPreview.Appearance = appearance3;
            resources.ApplyResources(this.ulPreview, "ulPreview");
            this.ulPreview.Name = "ulPreview";
            this.ulPreview.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
            // 
            // uteName
            // 
            this.uteName.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            resources.ApplyResources(this.uteName, "uteName");
            this.uteName.MaxLength = 40;
            this.uteName.Name = "uteName";
            // 
            // uteImage
            // 
            this.uteImage.DisplayStyle = Infragistics.Win.EmbeddableElementDisplayStyle.VisualStudio2005;
            resources.ApplyResources(this.uteImage, "uteImage");
            this.uteImage.Name = "uteImage";
            this.uteImage.ReadOnly = true;
            // 
            // btnOpen
            // 
            this.btnOpen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOpen.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // ctrlErrorProviderInfo
            // 
            this.ctrlErrorProviderInfo.AlertMode = Vision.Forms.Controls.EErrorProviderAlert.Tooltip;
            this.ctrlErrorProviderInfo.ContainerControl = this;
            // 
            // pbPreview
            // 
            resources.ApplyResources(this.pbPreview, "pbPreview");
            this.pbPreview.Name = "pbPreview";
            this.pbPreview.TabStop = false;
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.uteImage);
            this.panelEx.Controls.Add(this.btnOpen);
            this.panelEx.Controls.Add(this.ulName);
            this.panelEx.Controls.Add(this.pbPreview);
            this.panelEx.Controls.Add(this.ulImage);
            this.panelEx.Controls.Add(this.ulPreview);
            this.panelEx.Controls.Add(this.uteName);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // EditCustomArtifactType
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panelEx);
            this.MinimumSize = new System.Drawing.Size(400, 220);
            this.Name = "EditCustomArtifactType";
            ((System.ComponentModel.ISupportInitialize)(this.uteName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ctrlErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
            this.panelEx.ResumeLayout(false);
            this.panelEx.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.Misc.UltraLabel ulName;
        private Infragistics.Win.Misc.UltraLabel ulImage;
        private Infragistics.Win.Misc.UltraLabel ulPreview;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteImage;
        private System.Windows.Forms.PictureBox pbPreview;
        private DevComponents.DotNetBar.ButtonX btnOpen;
        private Vision.Forms.Controls.CtrlErrorProviderInfo ctrlErrorProviderInfo;
        private DevComponents.DotNetBar.PanelEx panelEx;
    }
}
