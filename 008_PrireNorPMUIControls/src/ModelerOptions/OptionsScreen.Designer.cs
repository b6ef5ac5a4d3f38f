using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;

namespace PrireNor.PM.UI.Controls.ModelerOptions
{
    partial class OptionsScreen 
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsScreen));
            this.panOptionsScreen = new DevComponents.DotNetBar.PanelEx();
            this.tacOptions = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panGeneral = new DevComponents.DotNetBar.PanelEx();
            this.lnkRestoreFont = new System.Windows.Forms.LinkLabel();
            this.lnkConfigureSizes = new System.Windows.Forms.LinkLabel();
            this.cbDefaultFontSize = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.cbDefaultFont = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblDefaultFont = new DevComponents.DotNetBar.LabelX();
            this.labBPMNOptions = new DevComponents.DotNetBar.LabelX();
            this.chkWarnChangeElementType = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lblInfoLanguage = new DevComponents.DotNetBar.LabelX();
            this.picInfoLanguage = new System.Windows.Forms.PictureBox();
            this.cboLanguage = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblLanguage = new DevComponents.DotNetBar.LabelX();
            this.cboMode = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblMode = new DevComponents.DotNetBar.LabelX();
            this.cpbCustomStyleColor = new DevComponents.DotNetBar.ColorPickerButton();
            this.cboStyle = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblStyle = new DevComponents.DotNetBar.LabelX();
            this.lblUserInterfaceOptionsTitle = new DevComponents.DotNetBar.LabelX();
            this.lblGeneralTitle = new DevComponents.DotNetBar.LabelX();
            this.tabGeneral = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.panDocumentation = new DevComponents.DotNetBar.PanelEx();
            this.lnkCustomArtifacts = new System.Windows.Forms.LinkLabel();
            this.lnkImportExtAttributes = new System.Windows.Forms.LinkLabel();
            this.lnkExportExtAttributes = new System.Windows.Forms.LinkLabel();
            this.lnkConfigureLogo = new System.Windows.Forms.LinkLabel();
            this.cboDocumentTemplate = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.lblDocumentTemplateTitle = new DevComponents.DotNetBar.LabelX();
            this.lblWordTemplatesTitle = new DevComponents.DotNetBar.LabelX();
            this.lblCustomAtifactsTitle = new DevComponents.DotNetBar.LabelX();
            this.lblExtendedAttributesTitle = new DevComponents.DotNetBar.LabelX();
            this.lblDocumentationLogoTitle = new DevComponents.DotNetBar.LabelX();
            this.lblDocumentationTitle = new DevComponents.DotNetBar.LabelX();
            this.tabDocumentation = new DevComponents.DotNetBar.SuperTabItem();
            this.panOptions = new DevComponents.DotNetBar.ItemPanel();
            this.btnGeneral = new DevComponents.DotNetBar.ButtonItem();
            this.btnDocumentation = new DevComponents.DotNetBar.ButtonItem();
            this.panOptionsScreen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tacOptions)).BeginInit();
            this.tacOptions.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.panGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInfoLanguage)).BeginInit();
            this.superTabControlPanel2.SuspendLayout();
            this.panDocumentation.SuspendLayout();
            this.SuspendLayout();
            // 
            // panOptionsScreen
            // 
            this.panOptionsScreen.CanvasColor = System.Drawing.SystemColors.Control;
            this.panOptionsScreen.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panOptionsScreen.Controls.Add(this.tacOptions);
            this.panOptionsScreen.Controls.Add(this.panOptions);
            resources.ApplyResources(this.panOptionsScreen, "panOptionsScreen");
            this.panOptionsScreen.Name = "panOptionsScreen";
            this.panOptionsScreen.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panOptionsScreen.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panOptionsScreen.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panOptionsScreen.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panOptionsScreen.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panOptionsScreen.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panOptionsScreen.Style.GradientAngle = 90;
            // 
            // tacOptions
            // 
            resources.ApplyResources(this.tacOptions, "tacOptions");
            this.tacOptions.ControlBox.CloseBox.Name = "";
            this.tacOptions.ControlBox.MenuBox.Name = "";
            this.tacOptions.ControlBox.Name = "";
            this.tacOptions.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tacOptions.ControlBox.MenuBox,
            this.tacOptions.ControlBox.CloseBox});
            this.tacOptions.Controls.Add(this.superTabControlPanel1);
            this.tacOptions.Controls.Add(this.superTabControlPanel2);
            this.tacOptions.Name = "tacOptions";
            this.tacOptions.ReorderTabsEnabled = true;
            this.tacOptions.SelectedTabIndex = 0;
            this.tacOptions.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.tabGeneral,
            this.tabDocumentation});
            this.tacOptions.TabsVisible = false;
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.superTabControlPanel1.Controls.Add(this.panGeneral);
            resources.ApplyResources(this.superTabControlPanel1, "superTabControlPanel1");
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.TabItem = this.tabGeneral;
            // 
            // panGeneral
            // 
            this.panGeneral.CanvasColor = System.Drawing.SystemColors.Control;
            this.panGeneral.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panGeneral.Controls.Add(this.lnkRestoreFont);
            this.panGeneral.Controls.Add(this.lnkConfigureSizes);
            this.panGeneral.Controls.Add(this.cbDefaultFontSize);
            this.panGeneral.Controls.Add(this.cbDefaultFont);
            this.panGeneral.Controls.Add(this.lblDefaultFont);
            this.panGeneral.Controls.Add(this.labBPMNOptions);
            this.panGeneral.Controls.Add(this.chkWarnChangeElementType);
            this.panGeneral.Controls.Add(this.lblInfoLanguage);
            this.panGeneral.Controls.Add(this.picInfoLanguage);
            this.panGeneral.Controls.Add(this.cboLanguage);
            this.panGeneral.Controls.Add(this.lblLanguage);
            this.panGeneral.Controls.Add(this.cboMode);
            this.panGeneral.Controls.Add(this.lblMode);
            this.panGeneral.Controls.Add(this.cpbCustomStyleColor);
            this.panGeneral.Controls.Add(this.cboStyle);
            this.panGeneral.Controls.Add(this.lblStyle);
            this.panGeneral.Controls.Add(this.lblUserInterfaceOptionsTitle);
            this.panGeneral.Controls.Add(this.lblGeneralTitle);
            resources.ApplyResources(this.panGeneral, "panGeneral");
            this.panGeneral.Name = "panGeneral";
            this.panGeneral.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panGeneral.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panGeneral.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panGeneral.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panGeneral.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panGeneral.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panGeneral.Style.GradientAngle = 90;
            // 
            // lnkRestoreFont
            // 
            resources.ApplyResources(this.lnkRestoreFont, "lnkRestoreFont");
            this.lnkRestoreFont.Name = "lnkRestoreFont";
            this.lnkRestoreFont.TabStop = true;
            this.lnkRestoreFont.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRestoreFont_LinkClicked);
            // 
            // lnkConfigureSizes
            // 
            resources.ApplyResources(this.lnkConfigureSizes, "lnkConfigureSizes");
            this.lnkConfigureSizes.BackColor = System.Drawing.Color.Transparent;
            this.lnkConfigureSizes.Name = "lnkConfigureSizes";
            this.lnkConfigureSizes.TabStop = true;
            this.lnkConfigureSizes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConfigureSizes_LinkClicked);
            // 
            // cbDefaultFontSize
            // 
            this.cbDefaultFontSize.DisplayMember = "Text";
            this.cbDefaultFontSize.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbDefaultFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDefaultFontSize, "cbDefaultFontSize");
            this.cbDefaultFontSize.FormattingEnabled = true;
            this.cbDefaultFontSize.Name = "cbDefaultFontSize";
            this.cbDefaultFontSize.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cbDefaultFontSize.SelectedIndexChanged += new System.EventHandler(this.cbDefaultFontSize_SelectedIndexChanged);
            // 
            // cbDefaultFont
            // 
            this.cbDefaultFont.DisplayMember = "Text";
            this.cbDefaultFont.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbDefaultFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDefaultFont.DropDownWidth = 150;
            resources.ApplyResources(this.cbDefaultFont, "cbDefaultFont");
            this.cbDefaultFont.FormattingEnabled = true;
            this.cbDefaultFont.Name = "cbDefaultFont";
            this.cbDefaultFont.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cbDefaultFont.SelectedIndexChanged += new System.EventHandler(this.cbDefaultFont_SelectedIndexChanged);
            // 
            // lblDefaultFont
            // 
            resources.ApplyResources(this.lblDefaultFont, "lblDefaultFont");
            this.lblDefaultFont.BackColor = System.Drawing.Color.Transparent;
            this.lblDefaultFont.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDefaultFont.Name = "lblDefaultFont";
            // 
            // labBPMNOptions
            // 
            this.labBPMNOptions.BackColor = System.Drawing.Color.Transparent;
            this.labBPMNOptions.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.labBPMNOptions, "labBPMNOptions");
            this.labBPMNOptions.Name = "labBPMNOptions";
            this.labBPMNOptions.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            // 
            // chkWarnChangeElementType
            // 
            this.chkWarnChangeElementType.BackColor = System.Drawing.Color.Transparent;
            this.chkWarnChangeElementType.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.chkWarnChangeElementType, "chkWarnChangeElementType");
            this.chkWarnChangeElementType.Name = "chkWarnChangeElementType";
            this.chkWarnChangeElementType.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.chkWarnChangeElementType.CheckedChanged += new System.EventHandler(this.chkWarnChangeElementType_CheckedChanged);
            // 
            // lblInfoLanguage
            // 
            resources.ApplyResources(this.lblInfoLanguage, "lblInfoLanguage");
            this.lblInfoLanguage.BackColor = System.Drawing.Color.Transparent;
            this.lblInfoLanguage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblInfoLanguage.Name = "lblInfoLanguage";
            // 
            // picInfoLanguage
            // 
            this.picInfoLanguage.BackColor = System.Drawing.Color.Transparent;
            this.picInfoLanguage.BackgroundImage = global::PrireNor.PM.UI.Controls.Properties.Resources.Information16;
            resources.ApplyResources(this.picInfoLanguage, "picInfoLanguage");
            this.picInfoLanguage.Name = "picInfoLanguage";
            this.picInfoLanguage.TabStop = false;
            // 
            // cboLanguage
            // 
            this.cboLanguage.DisplayMember = "Text";
            this.cboLanguage.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLanguage.DropDownWidth = 224;
            resources.ApplyResources(this.cboLanguage, "cboLanguage");
            this.cboLanguage.FormattingEnabled = true;
            this.cboLanguage.Name = "cboLanguage";
            this.cboLanguage.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cboLanguage.SelectedIndexChanged += new System.EventHandler(this.cboLanguage_SelectedIndexChanged);
            // 
            // lblLanguage
            // 
            resources.ApplyResources(this.lblLanguage, "lblLanguage");
            this.lblLanguage.BackColor = System.Drawing.Color.Transparent;
            this.lblLanguage.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLanguage.Name = "lblLanguage";
            // 
            // cboMode
            // 
            this.cboMode.DisplayMember = "Text";
            this.cboMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMode.DropDownWidth = 224;
            resources.ApplyResources(this.cboMode, "cboMode");
            this.cboMode.FormattingEnabled = true;
            this.cboMode.Name = "cboMode";
            this.cboMode.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cboMode.SelectedIndexChanged += new System.EventHandler(this.cboMode_SelectedIndexChanged);
            // 
            // lblMode
            // 
            resources.ApplyResources(this.lblMode, "lblMode");
            this.lblMode.BackColor = System.Drawing.Color.Transparent;
            this.lblMode.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblMode.Name = "lblMode";
            // 
            // cpbCustomStyleColor
            // 
            this.cpbCustomStyleColor.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cpbCustomStyleColor.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.cpbCustomStyleColor, "cpbCustomStyleColor");
            this.cpbCustomStyleColor.Image = ((System.Drawing.Image)(resources.GetObject("cpbCustomStyleColor.Image")));
            this.cpbCustomStyleColor.Name = "cpbCustomStyleColor";
            this.cpbCustomStyleColor.SelectedColorImageRectangle = new System.Drawing.Rectangle(2, 2, 12, 12);
            this.cpbCustomStyleColor.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cpbCustomStyleColor.SelectedColorChanged += new System.EventHandler(this.cpbCustomStyleColor_SelectedColorChanged);
            // 
            // cboStyle
            // 
            this.cboStyle.DisplayMember = "Text";
            this.cboStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboStyle, "cboStyle");
            this.cboStyle.FormattingEnabled = true;
            this.cboStyle.Name = "cboStyle";
            this.cboStyle.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cboStyle.SelectedIndexChanged += new System.EventHandler(this.cboStyle_SelectedIndexChanged);
            // 
            // lblStyle
            // 
            resources.ApplyResources(this.lblStyle, "lblStyle");
            this.lblStyle.BackColor = System.Drawing.Color.Transparent;
            this.lblStyle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStyle.Name = "lblStyle";
            // 
            // lblUserInterfaceOptionsTitle
            // 
            this.lblUserInterfaceOptionsTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblUserInterfaceOptionsTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblUserInterfaceOptionsTitle, "lblUserInterfaceOptionsTitle");
            this.lblUserInterfaceOptionsTitle.Name = "lblUserInterfaceOptionsTitle";
            // 
            // lblGeneralTitle
            // 
            this.lblGeneralTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblGeneralTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblGeneralTitle, "lblGeneralTitle");
            this.lblGeneralTitle.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.ManagerOptions32;
            this.lblGeneralTitle.Name = "lblGeneralTitle";
            // 
            // tabGeneral
            // 
            this.tabGeneral.AttachedControl = this.superTabControlPanel1;
            this.tabGeneral.GlobalItem = false;
            this.tabGeneral.Name = "tabGeneral";
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.superTabControlPanel2.Controls.Add(this.panDocumentation);
            resources.ApplyResources(this.superTabControlPanel2, "superTabControlPanel2");
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.TabItem = this.tabDocumentation;
            // 
            // panDocumentation
            // 
            this.panDocumentation.CanvasColor = System.Drawing.SystemColors.Control;
            this.panDocumentation.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panDocumentation.Controls.Add(this.lnkCustomArtifacts);
            this.panDocumentation.Controls.Add(this.lnkImportExtAttributes);
            this.panDocumentation.Controls.Add(this.lnkExportExtAttributes);
            this.panDocumentation.Controls.Add(this.lnkConfigureLogo);
            this.panDocumentation.Controls.Add(this.cboDocumentTemplate);
            this.panDocumentation.Controls.Add(this.lblDocumentTemplateTitle);
            this.panDocumentation.Controls.Add(this.lblWordTemplatesTitle);
            this.panDocumentation.Controls.Add(this.lblCustomAtifactsTitle);
            this.panDocumentation.Controls.Add(this.lblExtendedAttributesTitle);
            this.panDocumentation.Controls.Add(this.lblDocumentationLogoTitle);
            this.panDocumentation.Controls.Add(this.lblDocumentationTitle);
            resources.ApplyResources(this.panDocumentation, "panDocumentation");
            this.panDocumentation.Name = "panDocumentation";
            this.panDocumentation.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panDocumentation.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panDocumentation.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panDocumentation.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panDocumentation.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panDocumentation.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panDocumentation.Style.GradientAngle = 90;
            // 
            // lnkCustomArtifacts
            // 
            resources.ApplyResources(this.lnkCustomArtifacts, "lnkCustomArtifacts");
            this.lnkCustomArtifacts.BackColor = System.Drawing.Color.Transparent;
            this.lnkCustomArtifacts.Name = "lnkCustomArtifacts";
            this.lnkCustomArtifacts.TabStop = true;
            this.lnkCustomArtifacts.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCustomArtifacts_LinkClicked);
            // 
            // lnkImportExtAttributes
            // 
            resources.ApplyResources(this.lnkImportExtAttributes, "lnkImportExtAttributes");
            this.lnkImportExtAttributes.BackColor = System.Drawing.Color.Transparent;
            this.lnkImportExtAttributes.Name = "lnkImportExtAttributes";
            this.lnkImportExtAttributes.TabStop = true;
            this.lnkImportExtAttributes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkImportExtAttributes_LinkClicked);
            // 
            // lnkExportExtAttributes
            // 
            resources.ApplyResources(this.lnkExportExtAttributes, "lnkExportExtAttributes");
            this.lnkExportExtAttributes.BackColor = System.Drawing.Color.Transparent;
            this.lnkExportExtAttributes.Name = "lnkExportExtAttributes";
            this.lnkExportExtAttributes.TabStop = true;
            this.lnkExportExtAttributes.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkExportExtAttributes_LinkClicked);
            // 
            // lnkConfigureLogo
            // 
            resources.ApplyResources(this.lnkConfigureLogo, "lnkConfigureLogo");
            this.lnkConfigureLogo.BackColor = System.Drawing.Color.Transparent;
            this.lnkConfigureLogo.Name = "lnkConfigureLogo";
            this.lnkConfigureLogo.TabStop = true;
            this.lnkConfigureLogo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkConfigureLogo_LinkClicked);
            // 
            // cboDocumentTemplate
            // 
            this.cboDocumentTemplate.DisplayMember = "Text";
            this.cboDocumentTemplate.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cboDocumentTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboDocumentTemplate, "cboDocumentTemplate");
            this.cboDocumentTemplate.FormattingEnabled = true;
            this.cboDocumentTemplate.Name = "cboDocumentTemplate";
            this.cboDocumentTemplate.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2010;
            this.cboDocumentTemplate.SelectedIndexChanged += new System.EventHandler(this.cboDocumentTemplate_SelectedIndexChanged);
            // 
            // lblDocumentTemplateTitle
            // 
            this.lblDocumentTemplateTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblDocumentTemplateTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblDocumentTemplateTitle, "lblDocumentTemplateTitle");
            this.lblDocumentTemplateTitle.Name = "lblDocumentTemplateTitle";
            // 
            // lblWordTemplatesTitle
            // 
            this.lblWordTemplatesTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblWordTemplatesTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblWordTemplatesTitle, "lblWordTemplatesTitle");
            this.lblWordTemplatesTitle.Name = "lblWordTemplatesTitle";
            // 
            // lblCustomAtifactsTitle
            // 
            this.lblCustomAtifactsTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomAtifactsTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblCustomAtifactsTitle, "lblCustomAtifactsTitle");
            this.lblCustomAtifactsTitle.Name = "lblCustomAtifactsTitle";
            // 
            // lblExtendedAttributesTitle
            // 
            this.lblExtendedAttributesTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblExtendedAttributesTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblExtendedAttributesTitle, "lblExtendedAttributesTitle");
            this.lblExtendedAttributesTitle.Name = "lblExtendedAttributesTitle";
            // 
            // lblDocumentationLogoTitle
            // 
            this.lblDocumentationLogoTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblDocumentationLogoTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblDocumentationLogoTitle, "lblDocumentationLogoTitle");
            this.lblDocumentationLogoTitle.Name = "lblDocumentationLogoTitle";
            // 
            // lblDocumentationTitle
            // 
            this.lblDocumentationTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblDocumentationTitle.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.lblDocumentationTitle, "lblDocumentationTitle");
            this.lblDocumentationTitle.Image = global::PrireNor.PM.UI.Controls.Properties.Resources.StatementOptions32;
            this.lblDocumentationTitle.Name = "lblDocumentationTitle";
            // 
            // tabDocumentation
            // 
            this.tabDocumentation.AttachedControl = this.superTabControlPanel2;
            this.tabDocumentation.GlobalItem = false;
            this.tabDocumentation.Name = "tabDocumentation";
            resources.ApplyResources(this.tabDocumentation, "tabDocumentation");
            // 
            // panOptions
            // 
            resources.ApplyResources(this.panOptions, "panOptions");
            this.panOptions.BackgroundStyle.Class = "ItemPanel";
            this.panOptions.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.panOptions.ContainerControlProcessDialogKey = true;
            this.panOptions.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnGeneral,
            this.btnDocumentation});
            this.panOptions.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.panOptions.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            this.panOptions.Name = "panOptions";
            // 
            // btnGeneral
            // 
            this.btnGeneral.Name = "btnGeneral";
            resources.ApplyResources(this.btnGeneral, "btnGeneral");
            this.btnGeneral.Click += new System.EventHandler(this.btnGeneral_Click);
            // 
            // btnDocumentation
            // 
            this.btnDocumentation.Name = "btnDocumentation";
            resources.ApplyResources(this.btnDocumentation, "btnDocumentation");
            this.btnDocumentation.Click += new System.EventHandler(this.btnDocumentation_Click);
            // 
            // OptionsScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panOptionsScreen);
            this.Name = "OptionsScreen";
            this.Load += new System.EventHandler(this.OptionsScreen_Load);
            this.panOptionsScreen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tacOptions)).EndInit();
            this.tacOptions.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.panGeneral.ResumeLayout(false);
            this.panGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picInfoLanguage)).EndInit();
            this.superTabControlPanel2.ResumeLayout(false);
            this.panDocumentation.ResumeLayout(false);
            this.panDocumentation.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        public event System.EventHandler DocumentationLogoChanged;

        private PanelEx panOptionsScreen;
        private ItemPanel panOptions;
        private ButtonItem btnGeneral;
        private ButtonItem btnDocumentation;
        private SuperTabControl tacOptions;
        private SuperTabControlPanel superTabControlPanel1;
        private SuperTabItem tabGeneral;
        private SuperTabControlPanel superTabControlPanel2;
        private SuperTabItem tabDocumentation;
        private PanelEx panGeneral;
        private ComboBoxEx cboLanguage;
        private LabelX lblLanguage;
        private ComboBoxEx cboMode;
        private LabelX lblMode;
        private ColorPickerButton cpbCustomStyleColor;
        private ComboBoxEx cboStyle;
        private LabelX lblStyle;
        private LabelX lblUserInterfaceOptionsTitle;
        private LabelX lblGeneralTitle;
        private PanelEx panDocumentation;
        private LinkLabel lnkCustomArtifacts;
        private LinkLabel lnkImportExtAttributes;
        private LinkLabel lnkExportExtAttributes;
        private LinkLabel lnkConfigureLogo;
        private System.Windows.Forms.PictureBox picInfoLanguage;
        private ComboBoxEx cboDocumentTemplate;
        private LabelX lblDocumentTemplateTitle;
        private LabelX lblWordTemplatesTitle;
        private LabelX lblCustomAtifactsTitle;
        private LabelX lblExtendedAttributesTitle;
        private LabelX lblDocumentationLogoTitle;
        private LabelX lblInfoLanguage;
        private LabelX lblDocumentationTitle;
        private DevComponents.DotNetBar.Controls.CheckBoxX chkWarnChangeElementType;
        private LabelX labBPMNOptions;
        private DevComponents.DotNetBar.LabelX lblDefaultFont;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbDefaultFont;
        private DevComponents.DotNetBar.Controls.ComboBoxEx cbDefaultFontSize;
        private LinkLabel lnkConfigureSizes;
        private LinkLabel lnkRestoreFont;
    }
}
