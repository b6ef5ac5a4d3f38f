namespace PrireNor.PM.UI.Controls.Property.BPMNProperties
{
    partial class ScriptProperty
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
            this.components = new System.ComponentModel.Container();
            DevComponents.DotNetBar.LabelX ulText;
            DevComponents.DotNetBar.ButtonX btnZoom;            
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptProperty));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.upbScript = new System.Windows.Forms.PictureBox();
            this.uteText = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            ulText = new DevComponents.DotNetBar.LabelX();
            btnZoom = new DevComponents.DotNetBar.ButtonX();            
            this.panelEx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upbScript)).BeginInit();
            this.SuspendLayout();
            // 
            // ulText
            // 
            ulText.BackgroundStyle.Class = "";
            ulText.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(ulText, "ulText");
            ulText.Name = "ulText";
            ulText.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // btnZoom
            // 
            btnZoom.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(btnZoom, "btnZoom");
            btnZoom.BackColor = System.Drawing.Color.Transparent;
            btnZoom.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
            btnZoom.Name = "btnZoom";
            btnZoom.TabStop = false;
            btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.upbScript);
            this.panelEx.Controls.Add(this.uteText);
            this.panelEx.Controls.Add(ulText);
            this.panelEx.Controls.Add(btnZoom);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.BorderWidth = 0;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // upbScript
            // 
            this.upbScript.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.upbScript, "upbScript");
            this.upbScript.Name = "upbScript";
            this.upbScript.TabStop = false;
            this.upbScript.MouseClick += new System.Windows.Forms.MouseEventHandler(this.upbScript_MouseClick);
            // 
            // uteText
            // 
            this.uteText.AcceptsReturn = true;
            resources.ApplyResources(this.uteText, "uteText");
            this.uteText.Border.Class = "TextBoxBorder";
            this.uteText.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.uteText.Name = "uteText";
            this.uteText.Enter += new System.EventHandler(this.uteText_Enter);
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // ScriptProperty
            // 
            this.Controls.Add(this.panelEx);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(360, 58);
            this.Name = "ScriptProperty";
            this.panelEx.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.upbScript)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private DevComponents.DotNetBar.Controls.TextBoxX uteText;
        private System.Windows.Forms.PictureBox upbScript;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
    }
}
