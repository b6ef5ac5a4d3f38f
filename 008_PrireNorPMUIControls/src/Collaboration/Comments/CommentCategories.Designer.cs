namespace PrireNor.PM.UI.Controls.Collaboration.Comments
{
    partial class CommentCategories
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
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommentCategories));
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            this.gpCategories = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.ulGreen = new Infragistics.Win.Misc.UltraLabel();
            this.lbOrange = new Infragistics.Win.Misc.UltraLabel();
            this.ulPurple = new Infragistics.Win.Misc.UltraLabel();
            this.upbOrange = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ulBlue = new Infragistics.Win.Misc.UltraLabel();
            this.upbRed = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ulYellow = new Infragistics.Win.Misc.UltraLabel();
            this.upbYellow = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.ulRed = new Infragistics.Win.Misc.UltraLabel();
            this.upbBlue = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.upbPurple = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.upbGreen = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.txbBlue = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txbPurple = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txbGreen = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txbYellow = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txbRed = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.txbOrange = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.btnRename = new DevComponents.DotNetBar.ButtonX();
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.gpCategories.SuspendLayout();
            this.panelEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpCategories
            // 
            this.gpCategories.CanvasColor = System.Drawing.SystemColors.Control;
            this.gpCategories.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.gpCategories.Controls.Add(this.ulGreen);
            this.gpCategories.Controls.Add(this.lbOrange);
            this.gpCategories.Controls.Add(this.ulPurple);
            this.gpCategories.Controls.Add(this.upbOrange);
            this.gpCategories.Controls.Add(this.ulBlue);
            this.gpCategories.Controls.Add(this.upbRed);
            this.gpCategories.Controls.Add(this.ulYellow);
            this.gpCategories.Controls.Add(this.upbYellow);
            this.gpCategories.Controls.Add(this.ulRed);
            this.gpCategories.Controls.Add(this.upbBlue);
            this.gpCategories.Controls.Add(this.upbPurple);
            this.gpCategories.Controls.Add(this.upbGreen);
            this.gpCategories.Controls.Add(this.txbBlue);
            this.gpCategories.Controls.Add(this.txbPurple);
            this.gpCategories.Controls.Add(this.txbGreen);
            this.gpCategories.Controls.Add(this.txbYellow);
            this.gpCategories.Controls.Add(this.txbRed);
            this.gpCategories.Controls.Add(this.txbOrange);
            this.gpCategories.DrawTitleBox = false;
            resources.ApplyResources(this.gpCategories, "gpCategories");
            this.gpCategories.Name = "gpCategories";
            this.gpCategories.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.gpCategories.Style.BackColorGradientAngle = 90;
            this.gpCategories.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.gpCategories.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpCategories.Style.BorderBottomWidth = 1;
            this.gpCategories.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.gpCategories.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpCategories.Style.BorderLeftWidth = 1;
            this.gpCategories.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpCategories.Style.BorderRightWidth = 1;
            this.gpCategories.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.gpCategories.Style.BorderTopWidth = 1;
            this.gpCategories.Style.Class = "";
            this.gpCategories.Style.CornerDiameter = 4;
            this.gpCategories.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.gpCategories.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.gpCategories.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.gpCategories.StyleMouseDown.Class = "";
            this.gpCategories.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.gpCategories.StyleMouseOver.Class = "";
            this.gpCategories.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // ulGreen
            // 
            resources.ApplyResources(appearance12, "appearance12");
            this.ulGreen.Appearance = appearance12;
            resources.ApplyResources(this.ulGreen, "ulGreen");
            this.ulGreen.Name = "ulGreen";
            this.ulGreen.Click += new System.EventHandler(this.ulGreen_Click);
            this.ulGreen.DoubleClick += new System.EventHandler(this.ulGreen_DoubleClick);
            // 
            // lbOrange
            // 
            resources.ApplyResources(appearance7, "appearance7");
            this.lbOrange.Appearance = appearance7;
            resources.ApplyResources(this.lbOrange, "lbOrange");
            this.lbOrange.Name = "lbOrange";
            this.lbOrange.Click += new System.EventHandler(this.lbOrange_Click);
            this.lbOrange.DoubleClick += new System.EventHandler(this.lbOrange_DoubleClick);
            // 
            // ulPurple
            // 
            resources.ApplyResources(appearance11, "appearance11");
            this.ulPurple.Appearance = appearance11;
            resources.ApplyResources(this.ulPurple, "ulPurple");
            this.ulPurple.Name = "ulPurple";
            this.ulPurple.Click += new System.EventHandler(this.ulPurple_Click);
            this.ulPurple.DoubleClick += new System.EventHandler(this.ulPurple_DoubleClick);
            // 
            // upbOrange
            // 
            appearance1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.upbOrange.Appearance = appearance1;
            this.upbOrange.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbOrange.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upbOrange.Image = resources.GetObject("upbOrange.Image");
            resources.ApplyResources(this.upbOrange, "upbOrange");
            this.upbOrange.Name = "upbOrange";
            // 
            // ulBlue
            // 
            resources.ApplyResources(appearance10, "appearance10");
            this.ulBlue.Appearance = appearance10;
            resources.ApplyResources(this.ulBlue, "ulBlue");
            this.ulBlue.Name = "ulBlue";
            this.ulBlue.Click += new System.EventHandler(this.ulBlue_Click);
            this.ulBlue.DoubleClick += new System.EventHandler(this.ulBlue_DoubleClick);
            // 
            // upbRed
            // 
            this.upbRed.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbRed.Image = resources.GetObject("upbRed.Image");
            resources.ApplyResources(this.upbRed, "upbRed");
            this.upbRed.Name = "upbRed";
            // 
            // ulYellow
            // 
            resources.ApplyResources(appearance9, "appearance9");
            this.ulYellow.Appearance = appearance9;
            resources.ApplyResources(this.ulYellow, "ulYellow");
            this.ulYellow.Name = "ulYellow";
            this.ulYellow.Click += new System.EventHandler(this.ulYellow_Click);
            this.ulYellow.DoubleClick += new System.EventHandler(this.ulYellow_DoubleClick);
            // 
            // upbYellow
            // 
            this.upbYellow.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbYellow.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upbYellow.Image = resources.GetObject("upbYellow.Image");
            resources.ApplyResources(this.upbYellow, "upbYellow");
            this.upbYellow.Name = "upbYellow";
            // 
            // ulRed
            // 
            resources.ApplyResources(appearance8, "appearance8");
            this.ulRed.Appearance = appearance8;
            resources.ApplyResources(this.ulRed, "ulRed");
            this.ulRed.Name = "ulRed";
            this.ulRed.Click += new System.EventHandler(this.ulRed_Click);
            this.ulRed.DoubleClick += new System.EventHandler(this.ulRed_DoubleClick);
            // 
            // upbBlue
            // 
            this.upbBlue.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbBlue.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upbBlue.Image = resources.GetObject("upbBlue.Image");
            resources.ApplyResources(this.upbBlue, "upbBlue");
            this.upbBlue.Name = "upbBlue";
            // 
            // upbPurple
            // 
            this.upbPurple.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbPurple.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upbPurple.Image = resources.GetObject("upbPurple.Image");
            resources.ApplyResources(this.upbPurple, "upbPurple");
            this.upbPurple.Name = "upbPurple";
            // 
            // upbGreen
            // 
            this.upbGreen.BorderShadowColor = System.Drawing.Color.Empty;
            this.upbGreen.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upbGreen.Image = resources.GetObject("upbGreen.Image");
            resources.ApplyResources(this.upbGreen, "upbGreen");
            this.upbGreen.Name = "upbGreen";
            // 
            // txbBlue
            // 
            this.txbBlue.Border.Class = "TextBoxBorder";
            this.txbBlue.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbBlue, "txbBlue");
            this.txbBlue.Name = "txbBlue";
            this.txbBlue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbBlue_KeyPress);
            // 
            // txbPurple
            // 
            this.txbPurple.Border.Class = "TextBoxBorder";
            this.txbPurple.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbPurple, "txbPurple");
            this.txbPurple.Name = "txbPurple";
            this.txbPurple.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbPurple_KeyPress);
            // 
            // txbGreen
            // 
            this.txbGreen.Border.Class = "TextBoxBorder";
            this.txbGreen.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbGreen, "txbGreen");
            this.txbGreen.Name = "txbGreen";
            this.txbGreen.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbGreen_KeyPress);
            // 
            // txbYellow
            // 
            this.txbYellow.Border.Class = "TextBoxBorder";
            this.txbYellow.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbYellow, "txbYellow");
            this.txbYellow.Name = "txbYellow";
            this.txbYellow.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbYellow_KeyPress);
            // 
            // txbRed
            // 
            this.txbRed.Border.Class = "TextBoxBorder";
            this.txbRed.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbRed, "txbRed");
            this.txbRed.Name = "txbRed";
            this.txbRed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbRed_KeyPress);
            // 
            // txbOrange
            // 
            this.txbOrange.Border.Class = "TextBoxBorder";
            this.txbOrange.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.txbOrange, "txbOrange");
            this.txbOrange.Name = "txbOrange";
            this.txbOrange.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txbOrange_KeyPress);
            // 
            // btnRename
            // 
            this.btnRename.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnRename.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnRename, "btnRename");
            this.btnRename.Name = "btnRename";
            this.btnRename.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // panelEx
            // 
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.panelEx.Controls.Add(this.gpCategories);
            this.panelEx.Controls.Add(this.btnRename);
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // CommentCategories
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelEx);
            this.Name = "CommentCategories";
            this.gpCategories.ResumeLayout(false);
            this.panelEx.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbGreen;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbPurple;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbBlue;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbYellow;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbRed;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox upbOrange;
        private DevComponents.DotNetBar.Controls.GroupPanel gpCategories;
        private DevComponents.DotNetBar.ButtonX btnRename;
        private DevComponents.DotNetBar.Controls.TextBoxX txbGreen;
        private DevComponents.DotNetBar.Controls.TextBoxX txbPurple;
        private DevComponents.DotNetBar.Controls.TextBoxX txbBlue;
        private DevComponents.DotNetBar.Controls.TextBoxX txbYellow;
        private DevComponents.DotNetBar.Controls.TextBoxX txbRed;
        private DevComponents.DotNetBar.Controls.TextBoxX txbOrange;
        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.Misc.UltraLabel lbOrange;
        private Infragistics.Win.Misc.UltraLabel ulGreen;
        private Infragistics.Win.Misc.UltraLabel ulPurple;
        private Infragistics.Win.Misc.UltraLabel ulBlue;
        private Infragistics.Win.Misc.UltraLabel ulYellow;
        private Infragistics.Win.Misc.UltraLabel ulRed;
    }
}
