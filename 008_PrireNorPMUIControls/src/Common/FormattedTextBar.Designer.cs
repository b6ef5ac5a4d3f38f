namespace PrireNor.PM.UI.Controls.Common
{
    public partial class FormattedTextBar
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormattedTextBar));
            this.pnlButtons = new DevComponents.DotNetBar.Ribbon.RibbonClientPanel();
            this.rbParagraph = new DevComponents.DotNetBar.RibbonBar();
            this.itemContainer5 = new DevComponents.DotNetBar.ItemContainer();
            this.btnDecreaseIndent = new DevComponents.DotNetBar.ButtonItem();
            this.btnIncreaseIndent = new DevComponents.DotNetBar.ButtonItem();
            this.btnBullets = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer6 = new DevComponents.DotNetBar.ItemContainer();
            this.btnLeft = new DevComponents.DotNetBar.ButtonItem();
            this.btnCenter = new DevComponents.DotNetBar.ButtonItem();
            this.btnRight = new DevComponents.DotNetBar.ButtonItem();
            this.rbFont = new DevComponents.DotNetBar.RibbonBar();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.cbiFonts = new DevComponents.DotNetBar.ComboBoxItem();
            this.cbiSizes = new DevComponents.DotNetBar.ComboBoxItem();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.btnIncreaseFontSize = new DevComponents.DotNetBar.ButtonItem();
            this.btnDecreaseFontSize = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer4 = new DevComponents.DotNetBar.ItemContainer();
            this.btnBold = new DevComponents.DotNetBar.ButtonItem();
            this.btnItalic = new DevComponents.DotNetBar.ButtonItem();
            this.btnUnderline = new DevComponents.DotNetBar.ButtonItem();
            this.btnStrikethrough = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer8 = new DevComponents.DotNetBar.ItemContainer();
            this.cpddFontColor = new DevComponents.DotNetBar.ColorPickerDropDown();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.CanvasColor = System.Drawing.SystemColors.Control;
            this.pnlButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.pnlButtons.Controls.Add(this.rbParagraph);
            this.pnlButtons.Controls.Add(this.rbFont);
            resources.ApplyResources(this.pnlButtons, "pnlButtons");
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground2;
            this.pnlButtons.Style.BackColorGradientAngle = 90;
            this.pnlButtons.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
            this.pnlButtons.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlButtons.Style.BorderBottomWidth = 1;
            this.pnlButtons.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.pnlButtons.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlButtons.Style.BorderLeftWidth = 1;
            this.pnlButtons.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlButtons.Style.BorderRightWidth = 1;
            this.pnlButtons.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.pnlButtons.Style.BorderTopWidth = 1;
            this.pnlButtons.Style.Class = "";
            this.pnlButtons.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlButtons.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.pnlButtons.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.pnlButtons.StyleMouseDown.Class = "";
            this.pnlButtons.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pnlButtons.StyleMouseOver.Class = "";
            this.pnlButtons.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // rbParagraph
            // 
            resources.ApplyResources(this.rbParagraph, "rbParagraph");
            this.rbParagraph.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.rbParagraph.BackgroundMouseOverStyle.Class = "";
            this.rbParagraph.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.rbParagraph.BackgroundStyle.Class = "";
            this.rbParagraph.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbParagraph.ContainerControlProcessDialogKey = true;
            this.rbParagraph.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer5,
            this.itemContainer6});
            this.rbParagraph.ItemSpacing = 3;
            this.rbParagraph.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.rbParagraph.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.rbParagraph.Name = "rbParagraph";
            this.rbParagraph.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            // 
            // 
            // 
            this.rbParagraph.TitleStyle.Class = "";
            this.rbParagraph.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.rbParagraph.TitleStyleMouseOver.Class = "";
            this.rbParagraph.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbParagraph.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // itemContainer5
            // 
            // 
            // 
            // 
            this.itemContainer5.BackgroundStyle.Class = "";
            this.itemContainer5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer5.BeginGroup = true;
            this.itemContainer5.CanCustomize = false;
            this.itemContainer5.ItemSpacing = 2;
            this.itemContainer5.MinimumSize = new System.Drawing.Size(0, 23);
            this.itemContainer5.Name = "itemContainer5";
            this.itemContainer5.ResizeItemsToFit = false;
            this.itemContainer5.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnDecreaseIndent,
            this.btnIncreaseIndent,
            this.btnBullets});
            // 
            // btnDecreaseIndent
            // 
            this.btnDecreaseIndent.Image = ((System.Drawing.Image)(resources.GetObject("btnDecreaseIndent.Image")));
            this.btnDecreaseIndent.Name = "btnDecreaseIndent";
            resources.ApplyResources(this.btnDecreaseIndent, "btnDecreaseIndent");
            this.btnDecreaseIndent.Click += new System.EventHandler(this.btnDecreaseIndent_Click);
            // 
            // btnIncreaseIndent
            // 
            this.btnIncreaseIndent.Image = ((System.Drawing.Image)(resources.GetObject("btnIncreaseIndent.Image")));
            this.btnIncreaseIndent.Name = "btnIncreaseIndent";
            resources.ApplyResources(this.btnIncreaseIndent, "btnIncreaseIndent");
            this.btnIncreaseIndent.Click += new System.EventHandler(this.btnIncreaseIndent_Click);
            // 
            // btnBullets
            // 
            this.btnBullets.AutoCheckOnClick = true;
            this.btnBullets.Image = ((System.Drawing.Image)(resources.GetObject("btnBullets.Image")));
            this.btnBullets.Name = "btnBullets";
            resources.ApplyResources(this.btnBullets, "btnBullets");
            this.btnBullets.Click += new System.EventHandler(this.btnBullets_Click);
            // 
            // itemContainer6
            // 
            // 
            // 
            // 
            this.itemContainer6.BackgroundStyle.Class = "";
            this.itemContainer6.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer6.BeginGroup = true;
            this.itemContainer6.CanCustomize = false;
            this.itemContainer6.ItemSpacing = 2;
            this.itemContainer6.MinimumSize = new System.Drawing.Size(0, 23);
            this.itemContainer6.Name = "itemContainer6";
            this.itemContainer6.ResizeItemsToFit = false;
            this.itemContainer6.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnLeft,
            this.btnCenter,
            this.btnRight});
            // 
            // btnLeft
            // 
            this.btnLeft.AutoCheckOnClick = true;
            this.btnLeft.Checked = true;
            this.btnLeft.Image = ((System.Drawing.Image)(resources.GetObject("btnLeft.Image")));
            this.btnLeft.Name = "btnLeft";
            resources.ApplyResources(this.btnLeft, "btnLeft");
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnCenter
            // 
            this.btnCenter.AutoCheckOnClick = true;
            this.btnCenter.Image = ((System.Drawing.Image)(resources.GetObject("btnCenter.Image")));
            this.btnCenter.Name = "btnCenter";
            resources.ApplyResources(this.btnCenter, "btnCenter");
            this.btnCenter.Click += new System.EventHandler(this.btnCenter_Click);
            // 
            // btnRight
            // 
            this.btnRight.AutoCheckOnClick = true;
            this.btnRight.Image = ((System.Drawing.Image)(resources.GetObject("btnRight.Image")));
            this.btnRight.Name = "btnRight";
            resources.ApplyResources(this.btnRight, "btnRight");
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // rbFont
            // 
            resources.ApplyResources(this.rbFont, "rbFont");
            this.rbFont.AutoOverflowEnabled = true;
            // 
            // 
            // 
            this.rbFont.BackgroundMouseOverStyle.Class = "";
            this.rbFont.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.rbFont.BackgroundStyle.Class = "";
            this.rbFont.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbFont.ContainerControlProcessDialogKey = true;
            this.rbFont.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer1,
            this.itemContainer2});
            this.rbFont.ItemSpacing = 2;
            this.rbFont.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.rbFont.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.rbFont.Name = "rbFont";
            this.rbFont.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            // 
            // 
            // 
            this.rbFont.TitleStyle.Class = "";
            this.rbFont.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // 
            // 
            this.rbFont.TitleStyleMouseOver.Class = "";
            this.rbFont.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbFont.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // itemContainer1
            // 
            // 
            // 
            // 
            this.itemContainer1.BackgroundStyle.Class = "";
            this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer1.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.itemContainer1.ItemSpacing = 4;
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.cbiFonts,
            this.cbiSizes,
            this.itemContainer3});
            // 
            // cbiFonts
            // 
            this.cbiFonts.ComboWidth = 148;
            this.cbiFonts.DropDownHeight = 106;
            this.cbiFonts.DropDownWidth = 242;
            this.cbiFonts.FontCombo = true;
            this.cbiFonts.ItemHeight = 17;
            this.cbiFonts.Name = "cbiFonts";
            resources.ApplyResources(this.cbiFonts, "cbiFonts");
            this.cbiFonts.SelectedIndexChanged += new System.EventHandler(this.cbiFonts_SelectedIndexChanged);
            // 
            // cbiSizes
            // 
            this.cbiSizes.ComboWidth = 50;
            this.cbiSizes.DropDownHeight = 106;
            this.cbiSizes.ItemHeight = 16;
            this.cbiSizes.Name = "cbiSizes";
            resources.ApplyResources(this.cbiSizes, "cbiSizes");
            this.cbiSizes.SelectedIndexChanged += new System.EventHandler(this.cbiSizes_SelectedIndexChanged);
            // 
            // itemContainer3
            // 
            // 
            // 
            // 
            this.itemContainer3.BackgroundStyle.Class = "";
            this.itemContainer3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer3.BeginGroup = true;
            this.itemContainer3.ItemSpacing = 2;
            this.itemContainer3.Name = "itemContainer3";
            this.itemContainer3.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnIncreaseFontSize,
            this.btnDecreaseFontSize});
            this.itemContainer3.VerticalItemAlignment = DevComponents.DotNetBar.eVerticalItemsAlignment.Middle;
            // 
            // btnIncreaseFontSize
            // 
            this.btnIncreaseFontSize.Image = ((System.Drawing.Image)(resources.GetObject("btnIncreaseFontSize.Image")));
            this.btnIncreaseFontSize.Name = "btnIncreaseFontSize";
            resources.ApplyResources(this.btnIncreaseFontSize, "btnIncreaseFontSize");
            this.btnIncreaseFontSize.Click += new System.EventHandler(this.btnIncreaseFontSize_Click);
            // 
            // btnDecreaseFontSize
            // 
            this.btnDecreaseFontSize.Image = ((System.Drawing.Image)(resources.GetObject("btnDecreaseFontSize.Image")));
            this.btnDecreaseFontSize.Name = "btnDecreaseFontSize";
            resources.ApplyResources(this.btnDecreaseFontSize, "btnDecreaseFontSize");
            this.btnDecreaseFontSize.Click += new System.EventHandler(this.btnDecreaseFontSize_Click);
            // 
            // itemContainer2
            // 
            // 
            // 
            // 
            this.itemContainer2.BackgroundStyle.Class = "";
            this.itemContainer2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer2.CanCustomize = false;
            this.itemContainer2.ItemSpacing = 5;
            this.itemContainer2.MinimumSize = new System.Drawing.Size(0, 24);
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.ResizeItemsToFit = false;
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer4,
            this.itemContainer8});
            // 
            // itemContainer4
            // 
            // 
            // 
            // 
            this.itemContainer4.BackgroundStyle.Class = "";
            this.itemContainer4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer4.BeginGroup = true;
            this.itemContainer4.CanCustomize = false;
            this.itemContainer4.ItemSpacing = 2;
            this.itemContainer4.Name = "itemContainer4";
            this.itemContainer4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnBold,
            this.btnItalic,
            this.btnUnderline,
            this.btnStrikethrough});
            // 
            // btnBold
            // 
            this.btnBold.AutoCheckOnClick = true;
            this.btnBold.Image = ((System.Drawing.Image)(resources.GetObject("btnBold.Image")));
            this.btnBold.Name = "btnBold";
            this.btnBold.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlB);
            resources.ApplyResources(this.btnBold, "btnBold");
            this.btnBold.Click += new System.EventHandler(this.btnBold_Click);
            // 
            // btnItalic
            // 
            this.btnItalic.AutoCheckOnClick = true;
            this.btnItalic.Image = ((System.Drawing.Image)(resources.GetObject("btnItalic.Image")));
            this.btnItalic.Name = "btnItalic";
            this.btnItalic.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlI);
            resources.ApplyResources(this.btnItalic, "btnItalic");
            this.btnItalic.Click += new System.EventHandler(this.btnItalic_Click);
            // 
            // btnUnderline
            // 
            this.btnUnderline.AutoCheckOnClick = true;
            this.btnUnderline.Image = ((System.Drawing.Image)(resources.GetObject("btnUnderline.Image")));
            this.btnUnderline.Name = "btnUnderline";
            this.btnUnderline.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlU);
            resources.ApplyResources(this.btnUnderline, "btnUnderline");
            this.btnUnderline.Click += new System.EventHandler(this.btnUnderline_Click);
            // 
            // btnStrikethrough
            // 
            this.btnStrikethrough.AutoCheckOnClick = true;
            this.btnStrikethrough.Image = ((System.Drawing.Image)(resources.GetObject("btnStrikethrough.Image")));
            this.btnStrikethrough.Name = "btnStrikethrough";
            resources.ApplyResources(this.btnStrikethrough, "btnStrikethrough");
            this.btnStrikethrough.Click += new System.EventHandler(this.btnStrikethrough_Click);
            // 
            // itemContainer8
            // 
            // 
            // 
            // 
            this.itemContainer8.BackgroundStyle.Class = "";
            this.itemContainer8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.itemContainer8.BeginGroup = true;
            this.itemContainer8.CanCustomize = false;
            this.itemContainer8.ItemSpacing = 2;
            this.itemContainer8.Name = "itemContainer8";
            this.itemContainer8.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.cpddFontColor});
            // 
            // cpddFontColor
            // 
            this.cpddFontColor.Image = ((System.Drawing.Image)(resources.GetObject("cpddFontColor.Image")));
            this.cpddFontColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(0, 13, 16, 3);
            this.cpddFontColor.Name = "cpddFontColor";
            resources.ApplyResources(this.cpddFontColor, "cpddFontColor");
            this.cpddFontColor.SelectedColorChanged += new System.EventHandler(this.cpddFontColor_SelectedColorChanged);
            // 
            // FormattedTextBar
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlButtons);
            this.Name = "FormattedTextBar";
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.Ribbon.RibbonClientPanel pnlButtons;
        private DevComponents.DotNetBar.RibbonBar rbParagraph;
		private DevComponents.DotNetBar.ItemContainer itemContainer5;
		private DevComponents.DotNetBar.ButtonItem btnDecreaseIndent;
		private DevComponents.DotNetBar.ButtonItem btnIncreaseIndent;
		private DevComponents.DotNetBar.ButtonItem btnBullets;
		private DevComponents.DotNetBar.ItemContainer itemContainer6;
		private DevComponents.DotNetBar.ButtonItem btnLeft;
		private DevComponents.DotNetBar.ButtonItem btnCenter;
		private DevComponents.DotNetBar.ButtonItem btnRight;
		private DevComponents.DotNetBar.RibbonBar rbFont;
		private DevComponents.DotNetBar.ItemContainer itemContainer1;
		private DevComponents.DotNetBar.ComboBoxItem cbiFonts;
		private DevComponents.DotNetBar.ComboBoxItem cbiSizes;
		private DevComponents.DotNetBar.ItemContainer itemContainer3;
		private DevComponents.DotNetBar.ButtonItem btnIncreaseFontSize;
		private DevComponents.DotNetBar.ButtonItem btnDecreaseFontSize;
		private DevComponents.DotNetBar.ItemContainer itemContainer2;
		private DevComponents.DotNetBar.ItemContainer itemContainer4;
		private DevComponents.DotNetBar.ButtonItem btnBold;
		private DevComponents.DotNetBar.ButtonItem btnItalic;
		private DevComponents.DotNetBar.ButtonItem btnUnderline;
		private DevComponents.DotNetBar.ButtonItem btnStrikethrough;
		private DevComponents.DotNetBar.ItemContainer itemContainer8;
		private DevComponents.DotNetBar.ColorPickerDropDown cpddFontColor;
    }
}
