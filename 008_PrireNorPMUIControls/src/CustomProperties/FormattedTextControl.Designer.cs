namespace PrireNor.PM.UI.Controls.CustomProperties
{
    partial class FormattedTextControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ButtonItem btnBold;
        private DevComponents.DotNetBar.ButtonItem btnItalic;
        private DevComponents.DotNetBar.ButtonItem btnUnderlined;
        private Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor utfeField;
        private DevComponents.DotNetBar.ComboBoxItem cbFonts;
        private DevComponents.DotNetBar.ButtonItem btnLeft;
        private DevComponents.DotNetBar.ButtonItem btnJustify;
        private DevComponents.DotNetBar.ButtonItem btnRight;
        private DevComponents.DotNetBar.ButtonItem btnCenter;
        private DevComponents.DotNetBar.ComboBoxItem cbSizes;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormattedTextControl));
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.btnBold = new DevComponents.DotNetBar.ButtonItem();
            this.btnItalic = new DevComponents.DotNetBar.ButtonItem();
            this.btnUnderlined = new DevComponents.DotNetBar.ButtonItem();
            this.cbFonts = new DevComponents.DotNetBar.ComboBoxItem();
            this.cbSizes = new DevComponents.DotNetBar.ComboBoxItem();
            this.btnLeft = new DevComponents.DotNetBar.ButtonItem();
            this.btnCenter = new DevComponents.DotNetBar.ButtonItem();
            this.btnRight = new DevComponents.DotNetBar.ButtonItem();
            this.btnJustify = new DevComponents.DotNetBar.ButtonItem();
            this.utfeField = new Infragistics.Win.FormattedLinkLabel.UltraFormattedTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.SuspendLayout();
            // 
            // bar1
            // 
            this.bar1.AccessibleDescription = "DotNetBar Bar (bar1)";
            this.bar1.AccessibleName = "DotNetBar Bar";
            this.bar1.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar1.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.ResizeHandle;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnBold,
            this.btnItalic,
            this.btnUnderlined,
            this.cbFonts,
            this.cbSizes,
            this.btnLeft,
            this.btnCenter,
            this.btnRight,
            this.btnJustify});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(478, 28);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 8;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // btnBold
            // 
            this.btnBold.AutoCheckOnClick = true;
            this.btnBold.Category = "Format";
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Name = "btnBold";
            this.btnBold.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnBold.Text = "Bold";
            this.btnBold.Tooltip = "Make the selected text bold.";
            this.btnBold.Click += new System.EventHandler(this.btnBold_Click);
            // 
            // btnItalic
            // 
            this.btnItalic.AutoCheckOnClick = true;
            this.btnItalic.Category = "Format";
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnItalic.Text = "Italic";
            this.btnItalic.Tooltip = "Italicize the selected text.";
            this.btnItalic.Click += new System.EventHandler(this.btnItalic_Click);
            // 
            // btnUnderlined
            // 
            this.btnUnderlined.AutoCheckOnClick = true;
            this.btnUnderlined.Category = "Format";
            this.btnUnderlined.Image = ((System.Drawing.Image)(resources.GetObject("btnUnderlined.Image")));
            this.btnUnderlined.Name = "btnUnderlined";
            this.btnUnderlined.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnUnderlined.Text = "Underline";
            this.btnUnderlined.Tooltip = "Underline the selected text.";
            this.btnUnderlined.Click += new System.EventHandler(this.btnUnderlined_Click);
            // 
            // cbFonts
            // 
            this.cbFonts.ComboWidth = 148;
            this.cbFonts.DropDownHeight = 106;
            this.cbFonts.DropDownWidth = 242;
            this.cbFonts.FontCombo = true;
            this.cbFonts.ItemHeight = 17;
            this.cbFonts.KeyTips = "FF";
            this.cbFonts.Name = "cbFonts";
            this.cbFonts.PreventEnterBeep = true;
            this.cbFonts.SelectedIndexChanged += new System.EventHandler(this.cbFonts_SelectedIndexChanged);
            // 
            // cbSizes
            // 
            this.cbSizes.ComboWidth = 50;
            this.cbSizes.DropDownHeight = 106;
            this.cbSizes.ItemHeight = 17;
            this.cbSizes.Name = "cbSizes";
            this.cbSizes.SelectedIndexChanged += new System.EventHandler(this.cbSizes_SelectedIndexChanged);
            // 
            // btnLeft
            // 
            this.btnLeft.AutoCheckOnClick = true;
            this.btnLeft.Image = ((System.Drawing.Image)(resources.GetObject("btnLeft.Image")));
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnLeft.Text = "Left";
            this.btnLeft.Tooltip = "Align left";
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnCenter
            // 
            this.btnCenter.AutoCheckOnClick = true;
            this.btnCenter.Image = ((System.Drawing.Image)(resources.GetObject("btnCenter.Image")));
            this.btnCenter.Name = "btnCenter";
            this.btnCenter.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnCenter.Text = "Center";
            this.btnCenter.Tooltip = "Align center";
            this.btnCenter.Click += new System.EventHandler(this.btnCenter_Click);
            // 
            // btnRight
            // 
            this.btnRight.AutoCheckOnClick = true;
            this.btnRight.Image = ((System.Drawing.Image)(resources.GetObject("btnRight.Image")));
            this.btnRight.Name = "btnRight";
            this.btnRight.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnRight.Text = "Right";
            this.btnRight.Tooltip = "Align right";
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnJustify
            // 
            this.btnJustify.AutoCheckOnClick = true;
            this.btnJustify.Image = ((System.Drawing.Image)(resources.GetObject("btnJustify.Image")));
            this.btnJustify.Name = "btnJustify";
            this.btnJustify.PopupAnimation = DevComponents.DotNetBar.ePopupAnimation.Default;
            this.btnJustify.Text = "Justify";
            this.btnJustify.Tooltip = "Justify";
            this.btnJustify.Click += new System.EventHandler(this.btnJustify_Click);
            // 
            // utfeField
            // 
            this.utfeField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.utfeField.Location = new System.Drawing.Point(0, 28);
            this.utfeField.Name = "utfeField";
            this.utfeField.Size = new System.Drawing.Size(478, 460);
            this.utfeField.TabIndex = 9;
            this.utfeField.TextRenderingMode = Infragistics.Win.TextRenderingMode.GDI;
            this.utfeField.Value = "";
            this.utfeField.EditStateChanged += new Infragistics.Win.FormattedLinkLabel.EditStateChangedEventHandler(this.utfeField_EditStateChanged);
            this.utfeField.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.utfeField_PreviewKeyDown);
            this.utfeField.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.utfeField_KeyPress);
            // 
            // FormattedTextControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.utfeField);
            this.Controls.Add(this.bar1);
            this.Name = "FormattedTextControl";
            this.Size = new System.Drawing.Size(478, 488);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
