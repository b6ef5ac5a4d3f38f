namespace PrireNor.PM.UI.Controls.Property
{
    partial class EventEditor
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventEditor));
            this.panelEx = new DevComponents.DotNetBar.PanelEx();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.btnTimer = new DevComponents.DotNetBar.ButtonX();
            this.btnMessage = new DevComponents.DotNetBar.ButtonX();
            this.btnSignal = new DevComponents.DotNetBar.ButtonX();
            this.btnCancel = new DevComponents.DotNetBar.ButtonX();
            this.btnCompensate = new DevComponents.DotNetBar.ButtonX();
            this.btnLink = new DevComponents.DotNetBar.ButtonX();
            this.btnConditional = new DevComponents.DotNetBar.ButtonX();
            this.btnError = new DevComponents.DotNetBar.ButtonX();
            this.ulvEventDetail = new Infragistics.Win.UltraWinListView.UltraListView();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.btnTerminate = new DevComponents.DotNetBar.ButtonX();
            this.panelEx.SuspendLayout();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ulvEventDetail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnTerminate
            // 
            this.btnTerminate.AccessibleDescription = null;
            this.btnTerminate.AccessibleName = null;
            this.btnTerminate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnTerminate, "btnTerminate");
            this.btnTerminate.BackgroundImage = null;
            this.btnTerminate.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnTerminate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnTerminate.Font = null;
            this.btnTerminate.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Terminate_24;
            this.btnTerminate.Name = "btnTerminate";
            this.btnTerminate.Click += new System.EventHandler(this.btnTerminate_Click);
            // 
            // panelEx
            // 
            this.panelEx.AccessibleDescription = null;
            this.panelEx.AccessibleName = null;
            resources.ApplyResources(this.panelEx, "panelEx");
            this.panelEx.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panelEx.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panelEx.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx.Controls.Add(this.panelEx1);
            this.panelEx.Controls.Add(this.ulvEventDetail);
            this.panelEx.Font = null;
            this.panelEx.Name = "panelEx";
            this.panelEx.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx.Style.GradientAngle = 90;
            // 
            // panelEx1
            // 
            this.panelEx1.AccessibleDescription = null;
            this.panelEx1.AccessibleName = null;
            resources.ApplyResources(this.panelEx1, "panelEx1");
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panelEx1.Controls.Add(this.btnTimer);
            this.panelEx1.Controls.Add(this.btnMessage);
            this.panelEx1.Controls.Add(this.btnSignal);
            this.panelEx1.Controls.Add(this.btnCancel);
            this.panelEx1.Controls.Add(this.btnCompensate);
            this.panelEx1.Controls.Add(this.btnTerminate);
            this.panelEx1.Controls.Add(this.btnLink);
            this.panelEx1.Controls.Add(this.btnConditional);
            this.panelEx1.Controls.Add(this.btnError);
            this.panelEx1.Font = null;
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panelEx1.Style.GradientAngle = 90;
            // 
            // btnTimer
            // 
            this.btnTimer.AccessibleDescription = null;
            this.btnTimer.AccessibleName = null;
            this.btnTimer.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnTimer, "btnTimer");
            this.btnTimer.BackgroundImage = null;
            this.btnTimer.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnTimer.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnTimer.FadeEffect = false;
            this.btnTimer.Font = null;
            this.btnTimer.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Error_24;
            this.btnTimer.Name = "btnTimer";
            this.btnTimer.Click += new System.EventHandler(this.btnTimer_Click);
            // 
            // btnMessage
            // 
            this.btnMessage.AccessibleDescription = null;
            this.btnMessage.AccessibleName = null;
            this.btnMessage.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnMessage, "btnMessage");
            this.btnMessage.BackgroundImage = null;
            this.btnMessage.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnMessage.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnMessage.Font = null;
            this.btnMessage.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Error_24;
            this.btnMessage.Name = "btnMessage";
            this.btnMessage.Click += new System.EventHandler(this.btnMessage_Click);
            // 
            // btnSignal
            // 
            this.btnSignal.AccessibleDescription = null;
            this.btnSignal.AccessibleName = null;
            this.btnSignal.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnSignal, "btnSignal");
            this.btnSignal.BackgroundImage = null;
            this.btnSignal.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnSignal.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnSignal.Font = null;
            this.btnSignal.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Error_24;
            this.btnSignal.Name = "btnSignal";
            this.btnSignal.Click += new System.EventHandler(this.btnSignal_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCancel.Font = null;
            this.btnCancel.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Cancel_24;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnCompensate
            // 
            this.btnCompensate.AccessibleDescription = null;
            this.btnCompensate.AccessibleName = null;
            this.btnCompensate.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnCompensate, "btnCompensate");
            this.btnCompensate.BackgroundImage = null;
            this.btnCompensate.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnCompensate.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnCompensate.Font = null;
            this.btnCompensate.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Compensate_24;
            this.btnCompensate.Name = "btnCompensate";
            this.btnCompensate.Click += new System.EventHandler(this.btnCompensate_Click);
            // 
            // btnLink
            // 
            this.btnLink.AccessibleDescription = null;
            this.btnLink.AccessibleName = null;
            this.btnLink.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnLink, "btnLink");
            this.btnLink.BackgroundImage = null;
            this.btnLink.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnLink.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnLink.Font = null;
            this.btnLink.Image = PrireNor.PM.Resources.UI.Controls.Images.Intermediate_Event_Link_24;
            this.btnLink.Name = "btnLink";
            this.btnLink.Click += new System.EventHandler(this.btnLink_Click);
            // 
            // btnConditional
            // 
            this.btnConditional.AccessibleDescription = null;
            this.btnConditional.AccessibleName = null;
            this.btnConditional.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnConditional, "btnConditional");
            this.btnConditional.BackgroundImage = null;
            this.btnConditional.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnConditional.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnConditional.Font = null;
            this.btnConditional.Image = PrireNor.PM.Resources.UI.Controls.Images.Start_Conditional_24;
            this.btnConditional.Name = "btnConditional";
            this.btnConditional.Click += new System.EventHandler(this.btnConditional_Click);
            // 
            // btnError
            // 
            this.btnError.AccessibleDescription = null;
            this.btnError.AccessibleName = null;
            this.btnError.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            resources.ApplyResources(this.btnError, "btnError");
            this.btnError.BackgroundImage = null;
            this.btnError.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.btnError.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.btnError.Font = null;
            this.btnError.Image = PrireNor.PM.Resources.UI.Controls.Images.End_Error_24;
            this.btnError.Name = "btnError";
            this.btnError.Click += new System.EventHandler(this.btnError_Click);
            // 
            // ulvEventDetail
            // 
            this.ulvEventDetail.AccessibleDescription = null;
            this.ulvEventDetail.AccessibleName = null;
            resources.ApplyResources(this.ulvEventDetail, "ulvEventDetail");
            this.ulvEventDetail.BackgroundImage = null;
            this.ulvEventDetail.Font = null;
            this.ulvEventDetail.ItemSettings.AllowEdit = Infragistics.Win.DefaultableBoolean.False;
            this.ulvEventDetail.ItemSettings.DefaultImage = PrireNor.PM.Resources.UI.Controls.Images.add2_24;
            this.ulvEventDetail.ItemSettings.HideSelection = false;
            this.ulvEventDetail.ItemSettings.SelectionType = Infragistics.Win.UltraWinListView.SelectionType.Single;
            this.ulvEventDetail.Name = "ulvEventDetail";
            this.ulvEventDetail.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.ulvEventDetail_PreviewKeyDown);
            this.ulvEventDetail.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ulvEventDetail_MouseUp);
            // 
            // ultraFlowLayoutManager1
            // 
            this.ultraFlowLayoutManager1.ContainerControl = this.panelEx1;
            // 
            // EventEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.panelEx);
            this.Font = null;
            this.Name = "EventEditor";
            this.panelEx.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ulvEventDetail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panelEx;
        private Infragistics.Win.UltraWinListView.UltraListView ulvEventDetail;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManager1;
        private DevComponents.DotNetBar.ButtonX btnConditional;
        private DevComponents.DotNetBar.ButtonX btnError;
        private DevComponents.DotNetBar.ButtonX btnLink;
        private DevComponents.DotNetBar.ButtonX btnCancel;
        private DevComponents.DotNetBar.ButtonX btnCompensate;
        private DevComponents.DotNetBar.ButtonX btnTimer;
        private DevComponents.DotNetBar.ButtonX btnMessage;
        private DevComponents.DotNetBar.ButtonX btnSignal;
        private DevComponents.DotNetBar.ButtonX btnTerminate;
    }
}
