namespace PrireNor.PM.UI.Controls.Common
{
    partial class EditUserControl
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

        #region Código generado por el Diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditUserControl));
            this.pnlContainer = new DevComponents.DotNetBar.PanelEx();
            this.uteDisplayName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.uteName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnOpen = new DevComponents.DotNetBar.ButtonX();
            this.pbUser = new System.Windows.Forms.PictureBox();
            this.lblDisplayName = new DevComponents.DotNetBar.LabelX();
            this.lblPicture = new DevComponents.DotNetBar.LabelX();
            this.lblName = new DevComponents.DotNetBar.LabelX();
            this.lblInfoDisplayName = new DevComponents.DotNetBar.LabelX();
            this.lblInfoName = new DevComponents.DotNetBar.LabelX();
            this.pnlContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uteDisplayName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUser)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.AccessibleDescription = null;
            this.pnlContainer.AccessibleName = null;
            resources.ApplyResources(this.pnlContainer, "pnlContainer");
            this.pnlContainer.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlContainer.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlContainer.Controls.Add(this.uteDisplayName);
            this.pnlContainer.Controls.Add(this.uteName);
            this.pnlContainer.Controls.Add(this.btnOpen);
            this.pnlContainer.Controls.Add(this.pbUser);
            this.pnlContainer.Controls.Add(this.lblDisplayName);
            this.pnlContainer.Controls.Add(this.lblPicture);
            this.pnlContainer.Controls.Add(this.lblName);
            this.pnlContainer.Controls.Add(this.lblInfoDisplayName);
            this.pnlContainer.Controls.Add(this.lblInfoName);
            this.pnlContainer.Font = null;
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.pnlContainer.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.pnlContainer.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.pnlContainer.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.pnlContainer.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.pnlContainer.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.pnlContainer.Style.GradientAngle = 90;
            // 
            // uteDisplayName
            // 
            this.uteDisplayName.AccessibleDescription = null;
            this.uteDisplayName.AccessibleName = null;
            resources.ApplyResources(this.uteDisplayName, "uteDisplayName");
            this.uteDisplayName.BackgroundImage = null;
            this.uteDisplayName.Font = null;
            this.uteDisplayName.MaxLength = 25;
            this.uteDisplayName.Name = "uteDisplayName";
            // 
            // uteName
            // 
            this.uteName.AccessibleDescription = null;
            this.uteName.AccessibleName = null;
            resources.ApplyResources(this.uteName, "uteName");
            this.uteName.BackgroundImage = null;
            this.uteName.Font = null;
            this.uteName.MaxLength = 50;
            this.uteName.Name = "uteName";
            // 
            // btnOpen
            // 
            this.btnOpen.AccessibleDescription = null;
            this.btnOpen.AccessibleName = null;
            this.btnOpen.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.ColorTable = DevComponents.DotNetBar.eButtonColor.BlueWithBackground;
            this.btnOpen.CommandParameter = null;
            this.btnOpen.Font = null;
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // pbUser
            // 
            this.pbUser.AccessibleDescription = null;
            this.pbUser.AccessibleName = null;
            resources.ApplyResources(this.pbUser, "pbUser");
            this.pbUser.BackgroundImage = null;
            this.pbUser.Font = null;
            this.pbUser.ImageLocation = null;
            this.pbUser.Name = "pbUser";
            this.pbUser.TabStop = false;
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.AccessibleDescription = null;
            this.lblDisplayName.AccessibleName = null;
            resources.ApplyResources(this.lblDisplayName, "lblDisplayName");
            this.lblDisplayName.BackgroundImage = null;
            // 
            // 
            // 
            this.lblDisplayName.BackgroundStyle.Class = "";
            this.lblDisplayName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisplayName.CommandParameter = null;
            this.lblDisplayName.Font = null;
            this.lblDisplayName.Name = "lblDisplayName";
            // 
            // lblPicture
            // 
            this.lblPicture.AccessibleDescription = null;
            this.lblPicture.AccessibleName = null;
            resources.ApplyResources(this.lblPicture, "lblPicture");
            this.lblPicture.BackgroundImage = null;
            // 
            // 
            // 
            this.lblPicture.BackgroundStyle.Class = "";
            this.lblPicture.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPicture.CommandParameter = null;
            this.lblPicture.Font = null;
            this.lblPicture.Name = "lblPicture";
            this.lblPicture.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblName
            // 
            this.lblName.AccessibleDescription = null;
            this.lblName.AccessibleName = null;
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.BackgroundImage = null;
            // 
            // 
            // 
            this.lblName.BackgroundStyle.Class = "";
            this.lblName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblName.CommandParameter = null;
            this.lblName.Font = null;
            this.lblName.Name = "lblName";
            // 
            // lblInfoDisplayName
            // 
            this.lblInfoDisplayName.AccessibleDescription = null;
            this.lblInfoDisplayName.AccessibleName = null;
            resources.ApplyResources(this.lblInfoDisplayName, "lblInfoDisplayName");
            this.lblInfoDisplayName.BackgroundImage = null;
            // 
            // 
            // 
            this.lblInfoDisplayName.BackgroundStyle.Class = "";
            this.lblInfoDisplayName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInfoDisplayName.CommandParameter = null;
            this.lblInfoDisplayName.Font = null;
            this.lblInfoDisplayName.Name = "lblInfoDisplayName";
            this.lblInfoDisplayName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // lblInfoName
            // 
            this.lblInfoName.AccessibleDescription = null;
            this.lblInfoName.AccessibleName = null;
            resources.ApplyResources(this.lblInfoName, "lblInfoName");
            this.lblInfoName.BackgroundImage = null;
            // 
            // 
            // 
            this.lblInfoName.BackgroundStyle.Class = "";
            this.lblInfoName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInfoName.CommandParameter = null;
            this.lblInfoName.Font = null;
            this.lblInfoName.Name = "lblInfoName";
            this.lblInfoName.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // EditUserControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.pnlContainer);
            this.Font = null;
            this.Name = "EditUserControl";
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uteDisplayName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uteName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbUser)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx pnlContainer;
        private DevComponents.DotNetBar.LabelX lblDisplayName;
        private DevComponents.DotNetBar.LabelX lblPicture;
        private DevComponents.DotNetBar.LabelX lblName;
        private DevComponents.DotNetBar.LabelX lblInfoDisplayName;
        private DevComponents.DotNetBar.LabelX lblInfoName;
        private DevComponents.DotNetBar.ButtonX btnOpen;
        private System.Windows.Forms.PictureBox pbUser;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteDisplayName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor uteName;
    }
}
