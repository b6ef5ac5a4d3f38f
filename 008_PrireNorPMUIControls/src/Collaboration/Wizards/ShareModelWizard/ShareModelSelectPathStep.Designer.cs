namespace PrireNor.PM.UI.Controls.Collaboration.Wizards.ShareModelWizard
{
    partial class ShareModelSelectPathStep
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShareModelSelectPathStep));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.labTitle = new DevComponents.DotNetBar.LabelX();
            this.labInfo = new DevComponents.DotNetBar.LabelX();
            this.labSelectPath = new DevComponents.DotNetBar.LabelX();
            this.txbModelPath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnSelectPath = new DevComponents.DotNetBar.ButtonX();
            this.pnlPageContents.SuspendLayout();
            this.tpPageContents.SuspendLayout();
            this.tpMoreInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txbModelPath)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlPageContents
            // 
            resources.ApplyResources(this.pnlPageContents, "pnlPageContents");
            this.pnlPageContents.Controls.Add(this.btnSelectPath);
            this.pnlPageContents.Controls.Add(this.txbModelPath);
            this.pnlPageContents.Controls.Add(this.labSelectPath);
            this.pnlPageContents.Controls.Add(this.labInfo);
            this.pnlPageContents.Controls.Add(this.labTitle);
            this.ErrorProviderInfo.SetError(this.pnlPageContents, resources.GetString("pnlPageContents.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.pnlPageContents, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pnlPageContents.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.pnlPageContents, ((int)(resources.GetObject("pnlPageContents.IconPadding"))));
            this.pnlPageContents.Style.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pnlPageContents.Style.BackColorGradientAngle = 90;
            this.pnlPageContents.Style.BorderBottomWidth = 1;
            this.pnlPageContents.Style.BorderLeftWidth = 1;
            this.pnlPageContents.Style.BorderRightWidth = 1;
            this.pnlPageContents.Style.BorderTopWidth = 1;
            this.pnlPageContents.Style.CornerDiameter = 4;
            this.pnlPageContents.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlPageContents.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlPageContents.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlPageContents.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.pnlPageContents.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlPageContents.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // tpPageContents
            // 
            resources.ApplyResources(this.tpPageContents, "tpPageContents");
            this.ErrorProviderInfo.SetError(this.tpPageContents, resources.GetString("tpPageContents.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.tpPageContents, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tpPageContents.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.tpPageContents, ((int)(resources.GetObject("tpPageContents.IconPadding"))));
            // 
            // tpMoreInfo
            // 
            resources.ApplyResources(this.tpMoreInfo, "tpMoreInfo");
            this.ErrorProviderInfo.SetError(this.tpMoreInfo, resources.GetString("tpMoreInfo.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.tpMoreInfo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tpMoreInfo.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.tpMoreInfo, ((int)(resources.GetObject("tpMoreInfo.IconPadding"))));
            // 
            // pnlMoreInfo
            // 
            resources.ApplyResources(this.pnlMoreInfo, "pnlMoreInfo");
            this.ErrorProviderInfo.SetError(this.pnlMoreInfo, resources.GetString("pnlMoreInfo.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.pnlMoreInfo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pnlMoreInfo.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.pnlMoreInfo, ((int)(resources.GetObject("pnlMoreInfo.IconPadding"))));
            this.pnlMoreInfo.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlMoreInfo.Style.BackColor1.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackColor2.Alpha = ((byte)(0));
            this.pnlMoreInfo.Style.BackColor2.Color = System.Drawing.Color.Transparent;
            this.pnlMoreInfo.Style.BackgroundImagePosition = DevComponents.DotNetBar.eBackgroundImagePosition.Tile;
            this.pnlMoreInfo.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlMoreInfo.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.pnlMoreInfo.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlMoreInfo.Style.GradientAngle = 90;
            // 
            // ErrorProviderInfo
            // 
            resources.ApplyResources(this.ErrorProviderInfo, "ErrorProviderInfo");
            // 
            // labTitle
            // 
            resources.ApplyResources(this.labTitle, "labTitle");
            this.labTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ErrorProviderInfo.SetError(this.labTitle, resources.GetString("labTitle.Error"));
            this.labTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ErrorProviderInfo.SetIconAlignment(this.labTitle, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labTitle.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.labTitle, ((int)(resources.GetObject("labTitle.IconPadding"))));
            this.labTitle.Name = "labTitle";
            // 
            // labInfo
            // 
            resources.ApplyResources(this.labInfo, "labInfo");
            this.labInfo.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ErrorProviderInfo.SetError(this.labInfo, resources.GetString("labInfo.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.labInfo, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labInfo.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.labInfo, ((int)(resources.GetObject("labInfo.IconPadding"))));
            this.labInfo.Name = "labInfo";
            this.labInfo.TextLineAlignment = System.Drawing.StringAlignment.Near;
            this.labInfo.WordWrap = true;
            // 
            // labSelectPath
            // 
            resources.ApplyResources(this.labSelectPath, "labSelectPath");
            this.labSelectPath.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.ErrorProviderInfo.SetError(this.labSelectPath, resources.GetString("labSelectPath.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.labSelectPath, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labSelectPath.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.labSelectPath, ((int)(resources.GetObject("labSelectPath.IconPadding"))));
            this.labSelectPath.Name = "labSelectPath";
            this.labSelectPath.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // txbModelPath
            // 
            resources.ApplyResources(this.txbModelPath, "txbModelPath");
            appearance2.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(appearance2, "appearance2");
            this.txbModelPath.Appearance = appearance2;
            this.txbModelPath.BackColor = System.Drawing.Color.White;
            this.ErrorProviderInfo.SetError(this.txbModelPath, resources.GetString("txbModelPath.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.txbModelPath, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txbModelPath.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.txbModelPath, ((int)(resources.GetObject("txbModelPath.IconPadding"))));
            this.txbModelPath.Name = "txbModelPath";
            this.txbModelPath.ReadOnly = true;
            // 
            // btnSelectPath
            // 
            resources.ApplyResources(this.btnSelectPath, "btnSelectPath");
            this.btnSelectPath.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnSelectPath.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.ErrorProviderInfo.SetError(this.btnSelectPath, resources.GetString("btnSelectPath.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this.btnSelectPath, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnSelectPath.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this.btnSelectPath, ((int)(resources.GetObject("btnSelectPath.IconPadding"))));
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
            // 
            // ShareModelSelectPathStep
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.EnabledBack = false;
            this.EnabledCancel = true;
            this.EnabledFinish = true;
            this.EnabledNext = false;
            this.ErrorProviderInfo.SetError(this, resources.GetString("$this.Error"));
            this.ErrorProviderInfo.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.ErrorProviderInfo.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "ShareModelSelectPathStep";
            this.VisibleBack = false;
            this.VisibledNext = false;
            this.VisibleFinish = true;
            this.pnlPageContents.ResumeLayout(false);
            this.pnlPageContents.PerformLayout();
            this.tpPageContents.ResumeLayout(false);
            this.tpMoreInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProviderInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txbModelPath)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.LabelX labTitle;
        private DevComponents.DotNetBar.LabelX labInfo;
        private DevComponents.DotNetBar.ButtonX btnSelectPath;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txbModelPath;
        private DevComponents.DotNetBar.LabelX labSelectPath;
    }
}
