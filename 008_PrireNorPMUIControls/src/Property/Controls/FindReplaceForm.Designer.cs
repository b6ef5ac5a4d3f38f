namespace PrireNor.PM.UI.Controls.Property.Controls
{
    partial class FindReplaceForm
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindReplaceForm));
            this.tabControl = new DevComponents.DotNetBar.TabControl();
            this.tabFind = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExFind = new DevComponents.DotNetBar.PanelEx();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnFindNext1 = new DevComponents.DotNetBar.ButtonX();
            this.btnPrevious = new DevComponents.DotNetBar.ButtonX();
            this.uteFind1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.ulFind1 = new DevComponents.DotNetBar.LabelX();
            this.tabItemFind = new DevComponents.DotNetBar.TabItem(this.components);
            this.tabReplace = new DevComponents.DotNetBar.TabControlPanel();
            this.panelExReplace = new DevComponents.DotNetBar.PanelEx();
            this.btnFindNext2 = new DevComponents.DotNetBar.ButtonX();
            this.btnReplace = new DevComponents.DotNetBar.ButtonX();
            this.btnReplaceAll = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel2 = new DevComponents.DotNetBar.ButtonX();
            this.ulReplace = new DevComponents.DotNetBar.LabelX();
            this.ulFind2 = new DevComponents.DotNetBar.LabelX();
            this.uteReplace = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.uteFind2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.tabItemReplace = new DevComponents.DotNetBar.TabItem(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabFind.SuspendLayout();
            this.panelExFind.SuspendLayout();
            this.tabReplace.SuspendLayout();
            this.panelExReplace.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.BackColor = System.Drawing.Color.Transparent;
            this.tabControl.CanReorderTabs = true;
            this.tabControl.Controls.Add(this.tabFind);
            this.tabControl.Controls.Add(this.tabReplace);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.tabControl.SelectedTabIndex = 0;
            this.tabControl.Style = DevComponents.DotNetBar.eTabStripStyle.Office2007Dock;
            this.tabControl.TabLayoutType = DevComponents.DotNetBar.eTabLayoutType.FixedWithNavigationBox;
            this.tabControl.Tabs.Add(this.tabItemFind);
            this.tabControl.Tabs.Add(this.tabItemReplace);
            this.tabControl.SelectedTabChanged += new DevComponents.DotNetBar.TabStrip.SelectedTabChangedEventHandler(this.tabControl_SelectedTabChanged);
            // 
            // tabFind
            // 
            this.tabFind.Controls.Add(this.panelExFind);
            resources.ApplyResources(this.tabFind, "tabFind");
            this.tabFind.Name = "tabFind";
            this.tabFind.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.tabFind.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.tabFind.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabFind.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabFind.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabFind.Style.GradientAngle = 90;
            this.tabFind.TabItem = this.tabItemFind;
            // 
            // panelExFind
            // 
            this.panelExFind.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExFind.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExFind.Controls.Add(this.btnCancel);
            this.panelExFind.Controls.Add(this.btnFindNext1);
            this.panelExFind.Controls.Add(this.btnPrevious);
            this.panelExFind.Controls.Add(this.uteFind1);
            this.panelExFind.Controls.Add(this.ulFind1);
            resources.ApplyResources(this.panelExFind, "panelExFind");
            this.panelExFind.Name = "panelExFind";
            this.panelExFind.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExFind.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExFind.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExFind.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelExFind.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExFind.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExFind.Style.GradientAngle = 90;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnFindNext1
            // 
            this.btnFindNext1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFindNext1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnFindNext1, "btnFindNext1");
            this.btnFindNext1.Name = "btnFindNext1";
            this.btnFindNext1.Click += new System.EventHandler(this.btnFindNext1_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnPrevious.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // uteFind1
            // 
            this.uteFind1.Border.Class = "TextBoxBorder";
            this.uteFind1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.uteFind1, "uteFind1");
            this.uteFind1.Name = "uteFind1";
            this.uteFind1.TextChanged += new System.EventHandler(this.uteFind1_TextChanged);
            // 
            // ulFind1
            // 
            this.ulFind1.BackgroundStyle.Class = "";
            this.ulFind1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulFind1, "ulFind1");
            this.ulFind1.Name = "ulFind1";
            this.ulFind1.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // tabItemFind
            // 
            this.tabItemFind.AttachedControl = this.tabFind;
            this.tabItemFind.Name = "tabItemFind";
            resources.ApplyResources(this.tabItemFind, "tabItemFind");
            // 
            // tabReplace
            // 
            this.tabReplace.Controls.Add(this.panelExReplace);
            resources.ApplyResources(this.tabReplace, "tabReplace");
            this.tabReplace.Name = "tabReplace";
            this.tabReplace.Style.BackColor1.Color = System.Drawing.Color.FromArgb(253, 253, 254);
            this.tabReplace.Style.BackColor2.Color = System.Drawing.Color.FromArgb(157, 188, 227);
            this.tabReplace.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.tabReplace.Style.BorderColor.Color = System.Drawing.Color.FromArgb(146, 165, 199);
            this.tabReplace.Style.BorderSide = ((DevComponents.DotNetBar.eBorderSide)(((DevComponents.DotNetBar.eBorderSide.Left | DevComponents.DotNetBar.eBorderSide.Right)
                        | DevComponents.DotNetBar.eBorderSide.Bottom)));
            this.tabReplace.Style.GradientAngle = 90;
            this.tabReplace.TabItem = this.tabItemReplace;
            // 
            // panelExReplace
            // 
            this.panelExReplace.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelExReplace.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelExReplace.Controls.Add(this.btnFindNext2);
            this.panelExReplace.Controls.Add(this.btnReplace);
            this.panelExReplace.Controls.Add(this.btnReplaceAll);
            this.panelExReplace.Controls.Add(this.btnCancel2);
            this.panelExReplace.Controls.Add(this.ulReplace);
            this.panelExReplace.Controls.Add(this.ulFind2);
            this.panelExReplace.Controls.Add(this.uteReplace);
            this.panelExReplace.Controls.Add(this.uteFind2);
            resources.ApplyResources(this.panelExReplace, "panelExReplace");
            this.panelExReplace.Name = "panelExReplace";
            this.panelExReplace.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelExReplace.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExReplace.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelExReplace.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelExReplace.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelExReplace.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelExReplace.Style.GradientAngle = 90;
            // 
            // btnFindNext2
            // 
            this.btnFindNext2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnFindNext2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnFindNext2, "btnFindNext2");
            this.btnFindNext2.Name = "btnFindNext2";
            this.btnFindNext2.Click += new System.EventHandler(this.btnFindNext2_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReplace.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnReplace, "btnReplace");
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnReplaceAll.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnReplaceAll, "btnReplaceAll");
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // btnCancel2
            // 
            this.btnCancel2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            resources.ApplyResources(this.btnCancel2, "btnCancel2");
            this.btnCancel2.Name = "btnCancel2";
            this.btnCancel2.Click += new System.EventHandler(this.btnCancel2_Click);
            // 
            // ulReplace
            // 
            this.ulReplace.BackgroundStyle.Class = "";
            this.ulReplace.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulReplace, "ulReplace");
            this.ulReplace.Name = "ulReplace";
            this.ulReplace.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // ulFind2
            // 
            this.ulFind2.BackgroundStyle.Class = "";
            this.ulFind2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.ulFind2, "ulFind2");
            this.ulFind2.Name = "ulFind2";
            this.ulFind2.TextAlignment = System.Drawing.StringAlignment.Far;
            // 
            // uteReplace
            // 
            this.uteReplace.Border.Class = "TextBoxBorder";
            this.uteReplace.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.uteReplace, "uteReplace");
            this.uteReplace.Name = "uteReplace";
            this.uteReplace.TextChanged += new System.EventHandler(this.uteReplace_TextChanged);
            // 
            // uteFind2
            // 
            this.uteFind2.Border.Class = "TextBoxBorder";
            this.uteFind2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.uteFind2, "uteFind2");
            this.uteFind2.Name = "uteFind2";
            this.uteFind2.TextChanged += new System.EventHandler(this.uteFind2_TextChanged);
            // 
            // tabItemReplace
            // 
            this.tabItemReplace.AttachedControl = this.tabReplace;
            this.tabItemReplace.Name = "tabItemReplace";
            resources.ApplyResources(this.tabItemReplace, "tabItemReplace");
            // 
            // FindReplaceForm
            // 
            this.AcceptButton = this.btnFindNext1;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindReplaceForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FindReplaceForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabFind.ResumeLayout(false);
            this.panelExFind.ResumeLayout(false);
            this.tabReplace.ResumeLayout(false);
            this.panelExReplace.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.TabControl tabControl;
        private DevComponents.DotNetBar.TabControlPanel tabFind;
        private DevComponents.DotNetBar.PanelEx panelExFind;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnFindNext1;
        private DevComponents.DotNetBar.ButtonX btnPrevious;
        private DevComponents.DotNetBar.Controls.TextBoxX uteFind1;
        private DevComponents.DotNetBar.LabelX ulFind1;
        private DevComponents.DotNetBar.TabItem tabItemFind;
        private DevComponents.DotNetBar.TabControlPanel tabReplace;
        private DevComponents.DotNetBar.PanelEx panelExReplace;
        private DevComponents.DotNetBar.ButtonX btnFindNext2;
        private DevComponents.DotNetBar.ButtonX btnReplace;
        private DevComponents.DotNetBar.ButtonX btnReplaceAll;
        private DevComponents.DotNetBar.ButtonX btnCancel2;
        private DevComponents.DotNetBar.LabelX ulReplace;
        private DevComponents.DotNetBar.LabelX ulFind2;
        private DevComponents.DotNetBar.Controls.TextBoxX uteReplace;
        private DevComponents.DotNetBar.Controls.TextBoxX uteFind2;
        private DevComponents.DotNetBar.TabItem tabItemReplace;
    }
}
