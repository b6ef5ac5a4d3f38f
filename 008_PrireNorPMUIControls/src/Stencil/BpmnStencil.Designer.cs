namespace PrireNor.PM.UI.Controls.Stencil
{
    public partial class BpmnStencil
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BpmnStencil));
            this.panStencil = new DevComponents.DotNetBar.PanelEx();
            this.rbConnecting = new DevComponents.DotNetBar.RibbonBar();
            this.icConnecting = new DevComponents.DotNetBar.ItemContainer();
            this.btnSequenceFlow = new DevComponents.DotNetBar.ButtonItem();
            this.btnAssociation = new DevComponents.DotNetBar.ButtonItem();
            this.btnMessageFlow = new DevComponents.DotNetBar.ButtonItem();
            this.rbSwimlane = new DevComponents.DotNetBar.RibbonBar();
            this.icSwinlane = new DevComponents.DotNetBar.ItemContainer();
            this.btnPool = new DevComponents.DotNetBar.ButtonItem();
            this.btnLane = new DevComponents.DotNetBar.ButtonItem();
            this.btnMilestone = new DevComponents.DotNetBar.ButtonItem();
            this.rbArtifacts = new DevComponents.DotNetBar.RibbonBar();
            this.icArtifact = new DevComponents.DotNetBar.ItemContainer();
            this.btnGroup = new DevComponents.DotNetBar.ButtonItem();
            this.btnAnnotation = new DevComponents.DotNetBar.ButtonItem();
            this.btnDataObject = new DevComponents.DotNetBar.ButtonItem();
            this.rbFlow = new DevComponents.DotNetBar.RibbonBar();
            this.icFlow = new DevComponents.DotNetBar.ItemContainer();
            this.btnTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnNoneTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnUserTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnServiceTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnReceiveTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnSendTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnScriptTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnManualTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnReferenceTask = new DevComponents.DotNetBar.ButtonItem();
            this.btnSubProcess = new DevComponents.DotNetBar.ButtonItem();
            this.btnEmbeddedSubProcess = new DevComponents.DotNetBar.ButtonItem();
            this.btnReusableSubProcess = new DevComponents.DotNetBar.ButtonItem();
            this.btnReferenceSubProcess = new DevComponents.DotNetBar.ButtonItem();
            this.btnStartEvents = new DevComponents.DotNetBar.ButtonItem();
            this.btnStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnMessageStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnTimerStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnConditionalStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnSignalStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnMultipleStart = new DevComponents.DotNetBar.ButtonItem();
            this.btnIntermediateEvents = new DevComponents.DotNetBar.ButtonItem();
            this.btnEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnMessageEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnTimerEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnCompensateEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnConditionalEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnLinkEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnSignalEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnMultipleEvent = new DevComponents.DotNetBar.ButtonItem();
            this.btnEndEvents = new DevComponents.DotNetBar.ButtonItem();
            this.btnEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnMessageEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnErrorEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnCancelEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnCompensateEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnSignalEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnTerminateEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnMultipleEnd = new DevComponents.DotNetBar.ButtonItem();
            this.btnGateways = new DevComponents.DotNetBar.ButtonItem();
            this.btnDataBased = new DevComponents.DotNetBar.ButtonItem();
            this.btnEventBased = new DevComponents.DotNetBar.ButtonItem();
            this.btnInclusive = new DevComponents.DotNetBar.ButtonItem();
            this.btnComplex = new DevComponents.DotNetBar.ButtonItem();
            this.btnParallel = new DevComponents.DotNetBar.ButtonItem();
            this.superToolTipAux = new DevComponents.DotNetBar.SuperTooltip();
            this.panStencil.SuspendLayout();
            this.SuspendLayout();
            // 
            // panStencil
            // 
            resources.ApplyResources(this.panStencil, "panStencil");
            this.panStencil.CanvasColor = System.Drawing.SystemColors.Control;
            this.panStencil.ColorScheme.DockSiteBackColorGradientAngle = 0;
            this.panStencil.ColorScheme.ItemDesignTimeBorder = System.Drawing.Color.Black;
            this.panStencil.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.panStencil.Controls.Add(this.rbConnecting);
            this.panStencil.Controls.Add(this.rbSwimlane);
            this.panStencil.Controls.Add(this.rbArtifacts);
            this.panStencil.Controls.Add(this.rbFlow);
            this.panStencil.Name = "panStencil";
            this.panStencil.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panStencil.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panStencil.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panStencil.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panStencil.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panStencil.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.panStencil.Style.GradientAngle = 90;
            // 
            // rbConnecting
            // 
            this.rbConnecting.AutoOverflowEnabled = true;
            this.rbConnecting.CanCustomize = false;
            resources.ApplyResources(this.rbConnecting, "rbConnecting");
            this.rbConnecting.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.rbConnecting.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icConnecting});
            this.rbConnecting.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbConnecting.MaximumSize = new System.Drawing.Size(0, 120);
            this.rbConnecting.MinimumSize = new System.Drawing.Size(63, 120);
            this.rbConnecting.Name = "rbConnecting";
            this.rbConnecting.ShowToolTips = false;
            this.rbConnecting.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // icConnecting
            // 
            this.icConnecting.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icConnecting.MinimumSize = new System.Drawing.Size(0, 0);
            this.icConnecting.Name = "icConnecting";
            this.icConnecting.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnSequenceFlow,
            this.btnAssociation,
            this.btnMessageFlow});
            // 
            // btnSequenceFlow
            // 
            this.btnSequenceFlow.Image = ((System.Drawing.Image)(resources.GetObject("btnSequenceFlow.Image")));
            this.btnSequenceFlow.Name = "btnSequenceFlow";
            resources.ApplyResources(this.btnSequenceFlow, "btnSequenceFlow");
            this.btnSequenceFlow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSequenceFlow.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSequenceFlow.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSequenceFlow.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSequenceFlow.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnAssociation
            // 
            this.btnAssociation.Image = ((System.Drawing.Image)(resources.GetObject("btnAssociation.Image")));
            this.btnAssociation.Name = "btnAssociation";
            resources.ApplyResources(this.btnAssociation, "btnAssociation");
            this.btnAssociation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnAssociation.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnAssociation.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnAssociation.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnAssociation.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMessageFlow
            // 
            this.btnMessageFlow.Image = ((System.Drawing.Image)(resources.GetObject("btnMessageFlow.Image")));
            this.btnMessageFlow.Name = "btnMessageFlow";
            resources.ApplyResources(this.btnMessageFlow, "btnMessageFlow");
            this.btnMessageFlow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMessageFlow.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMessageFlow.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMessageFlow.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // rbSwimlane
            // 
            this.rbSwimlane.AutoOverflowEnabled = true;
            this.rbSwimlane.CanCustomize = false;
            resources.ApplyResources(this.rbSwimlane, "rbSwimlane");
            this.rbSwimlane.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.rbSwimlane.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icSwinlane});
            this.rbSwimlane.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbSwimlane.MaximumSize = new System.Drawing.Size(0, 118);
            this.rbSwimlane.MinimumSize = new System.Drawing.Size(63, 118);
            this.rbSwimlane.Name = "rbSwimlane";
            this.rbSwimlane.ShowToolTips = false;
            this.rbSwimlane.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // icSwinlane
            // 
            this.icSwinlane.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icSwinlane.MinimumSize = new System.Drawing.Size(0, 0);
            this.icSwinlane.Name = "icSwinlane";
            this.icSwinlane.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnPool,
            this.btnLane,
            this.btnMilestone});
            // 
            // btnPool
            // 
            this.btnPool.Image = ((System.Drawing.Image)(resources.GetObject("btnPool.Image")));
            this.btnPool.Name = "btnPool";
            resources.ApplyResources(this.btnPool, "btnPool");
            this.btnPool.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnPool.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnPool.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnPool.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnPool.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnLane
            // 
            this.btnLane.Image = ((System.Drawing.Image)(resources.GetObject("btnLane.Image")));
            this.btnLane.Name = "btnLane";
            resources.ApplyResources(this.btnLane, "btnLane");
            this.btnLane.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnLane.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnLane.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnLane.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnLane.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMilestone
            // 
            this.btnMilestone.Image = ((System.Drawing.Image)(resources.GetObject("btnMilestone.Image")));
            this.btnMilestone.Name = "btnMilestone";
            resources.ApplyResources(this.btnMilestone, "btnMilestone");
            this.btnMilestone.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMilestone.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMilestone.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMilestone.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMilestone.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // rbArtifacts
            // 
            this.rbArtifacts.AutoOverflowEnabled = true;
            this.rbArtifacts.CanCustomize = false;
            resources.ApplyResources(this.rbArtifacts, "rbArtifacts");
            this.rbArtifacts.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.rbArtifacts.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icArtifact});
            this.rbArtifacts.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbArtifacts.MaximumSize = new System.Drawing.Size(0, 114);
            this.rbArtifacts.MinimumSize = new System.Drawing.Size(63, 88);
            this.rbArtifacts.Name = "rbArtifacts";
            this.rbArtifacts.ShowToolTips = false;
            this.rbArtifacts.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // icArtifact
            // 
            this.icArtifact.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.icArtifact.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icArtifact.MinimumSize = new System.Drawing.Size(0, 0);
            this.icArtifact.Name = "icArtifact";
            this.icArtifact.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnGroup,
            this.btnAnnotation,
            this.btnDataObject});
            // 
            // btnGroup
            // 
            this.btnGroup.Image = ((System.Drawing.Image)(resources.GetObject("btnGroup.Image")));
            this.btnGroup.Name = "btnGroup";
            resources.ApplyResources(this.btnGroup, "btnGroup");
            this.btnGroup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnGroup.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnGroup.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnGroup.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnGroup.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnAnnotation
            // 
            this.btnAnnotation.Image = ((System.Drawing.Image)(resources.GetObject("btnAnnotation.Image")));
            this.btnAnnotation.Name = "btnAnnotation";
            resources.ApplyResources(this.btnAnnotation, "btnAnnotation");
            this.btnAnnotation.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnAnnotation.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnAnnotation.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnAnnotation.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnAnnotation.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnDataObject
            // 
            this.btnDataObject.Image = ((System.Drawing.Image)(resources.GetObject("btnDataObject.Image")));
            this.btnDataObject.Name = "btnDataObject";
            resources.ApplyResources(this.btnDataObject, "btnDataObject");
            this.btnDataObject.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnDataObject.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnDataObject.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnDataObject.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnDataObject.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // rbFlow
            // 
            this.rbFlow.AutoOverflowEnabled = true;
            this.rbFlow.CanCustomize = false;
            resources.ApplyResources(this.rbFlow, "rbFlow");
            this.rbFlow.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.rbFlow.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icFlow});
            this.rbFlow.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbFlow.MaximumSize = new System.Drawing.Size(0, 208);
            this.rbFlow.MinimumSize = new System.Drawing.Size(63, 208);
            this.rbFlow.Name = "rbFlow";
            this.rbFlow.ShowToolTips = false;
            this.rbFlow.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            // 
            // icFlow
            // 
            this.icFlow.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.icFlow.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icFlow.MinimumSize = new System.Drawing.Size(0, 0);
            this.icFlow.Name = "icFlow";
            this.icFlow.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnTask,
            this.btnSubProcess,
            this.btnStartEvents,
            this.btnIntermediateEvents,
            this.btnEndEvents,
            this.btnGateways});
            // 
            // btnTask
            // 
            this.btnTask.Image = ((System.Drawing.Image)(resources.GetObject("btnTask.Image")));
            this.btnTask.Name = "btnTask";
            this.btnTask.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnNoneTask,
            this.btnUserTask,
            this.btnServiceTask,
            this.btnReceiveTask,
            this.btnSendTask,
            this.btnScriptTask,
            this.btnManualTask,
            this.btnReferenceTask});
            resources.ApplyResources(this.btnTask, "btnTask");
            this.btnTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnNoneTask
            // 
            this.btnNoneTask.Image = ((System.Drawing.Image)(resources.GetObject("btnNoneTask.Image")));
            this.btnNoneTask.Name = "btnNoneTask";
            resources.ApplyResources(this.btnNoneTask, "btnNoneTask");
            this.btnNoneTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnNoneTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnNoneTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnNoneTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnNoneTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnUserTask
            // 
            this.btnUserTask.Image = ((System.Drawing.Image)(resources.GetObject("btnUserTask.Image")));
            this.btnUserTask.Name = "btnUserTask";
            resources.ApplyResources(this.btnUserTask, "btnUserTask");
            this.btnUserTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnUserTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnUserTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnUserTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnUserTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnServiceTask
            // 
            this.btnServiceTask.Image = ((System.Drawing.Image)(resources.GetObject("btnServiceTask.Image")));
            this.btnServiceTask.Name = "btnServiceTask";
            resources.ApplyResources(this.btnServiceTask, "btnServiceTask");
            this.btnServiceTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnServiceTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnServiceTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnServiceTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnServiceTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnReceiveTask
            // 
            this.btnReceiveTask.Image = ((System.Drawing.Image)(resources.GetObject("btnReceiveTask.Image")));
            this.btnReceiveTask.Name = "btnReceiveTask";
            resources.ApplyResources(this.btnReceiveTask, "btnReceiveTask");
            this.btnReceiveTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnReceiveTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnReceiveTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnReceiveTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnReceiveTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnSendTask
            // 
            this.btnSendTask.Image = ((System.Drawing.Image)(resources.GetObject("btnSendTask.Image")));
            this.btnSendTask.Name = "btnSendTask";
            resources.ApplyResources(this.btnSendTask, "btnSendTask");
            this.btnSendTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSendTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSendTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSendTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSendTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnScriptTask
            // 
            this.btnScriptTask.Image = ((System.Drawing.Image)(resources.GetObject("btnScriptTask.Image")));
            this.btnScriptTask.Name = "btnScriptTask";
            resources.ApplyResources(this.btnScriptTask, "btnScriptTask");
            this.btnScriptTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnScriptTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnScriptTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnScriptTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnScriptTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnManualTask
            // 
            this.btnManualTask.Image = ((System.Drawing.Image)(resources.GetObject("btnManualTask.Image")));
            this.btnManualTask.Name = "btnManualTask";
            resources.ApplyResources(this.btnManualTask, "btnManualTask");
            this.btnManualTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnManualTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnManualTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnManualTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnManualTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnReferenceTask
            // 
            this.btnReferenceTask.Image = ((System.Drawing.Image)(resources.GetObject("btnReferenceTask.Image")));
            this.btnReferenceTask.Name = "btnReferenceTask";
            resources.ApplyResources(this.btnReferenceTask, "btnReferenceTask");
            this.btnReferenceTask.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnReferenceTask.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnReferenceTask.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnReferenceTask.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnReferenceTask.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnSubProcess
            // 
            this.btnSubProcess.Image = ((System.Drawing.Image)(resources.GetObject("btnSubProcess.Image")));
            this.btnSubProcess.Name = "btnSubProcess";
            this.btnSubProcess.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnEmbeddedSubProcess,
            this.btnReusableSubProcess,
            this.btnReferenceSubProcess});
            resources.ApplyResources(this.btnSubProcess, "btnSubProcess");
            this.btnSubProcess.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSubProcess.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSubProcess.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSubProcess.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSubProcess.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnEmbeddedSubProcess
            // 
            this.btnEmbeddedSubProcess.Image = ((System.Drawing.Image)(resources.GetObject("btnEmbeddedSubProcess.Image")));
            this.btnEmbeddedSubProcess.Name = "btnEmbeddedSubProcess";
            resources.ApplyResources(this.btnEmbeddedSubProcess, "btnEmbeddedSubProcess");
            this.btnEmbeddedSubProcess.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnEmbeddedSubProcess.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnEmbeddedSubProcess.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnEmbeddedSubProcess.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnEmbeddedSubProcess.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnReusableSubProcess
            // 
            this.btnReusableSubProcess.Image = ((System.Drawing.Image)(resources.GetObject("btnReusableSubProcess.Image")));
            this.btnReusableSubProcess.Name = "btnReusableSubProcess";
            resources.ApplyResources(this.btnReusableSubProcess, "btnReusableSubProcess");
            this.btnReusableSubProcess.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnReusableSubProcess.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnReusableSubProcess.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnReusableSubProcess.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnReusableSubProcess.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnReferenceSubProcess
            // 
            this.btnReferenceSubProcess.Image = ((System.Drawing.Image)(resources.GetObject("btnReferenceSubProcess.Image")));
            this.btnReferenceSubProcess.Name = "btnReferenceSubProcess";
            resources.ApplyResources(this.btnReferenceSubProcess, "btnReferenceSubProcess");
            this.btnReferenceSubProcess.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnReferenceSubProcess.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnReferenceSubProcess.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnReferenceSubProcess.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnReferenceSubProcess.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnStartEvents
            // 
            this.btnStartEvents.Image = ((System.Drawing.Image)(resources.GetObject("btnStartEvents.Image")));
            this.btnStartEvents.Name = "btnStartEvents";
            this.btnStartEvents.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnStart,
            this.btnMessageStart,
            this.btnTimerStart,
            this.btnConditionalStart,
            this.btnSignalStart,
            this.btnMultipleStart});
            resources.ApplyResources(this.btnStartEvents, "btnStartEvents");
            this.btnStartEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnStartEvents.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnStartEvents.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnStartEvents.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnStartEvents.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnStart
            // 
            this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
            this.btnStart.Name = "btnStart";
            resources.ApplyResources(this.btnStart, "btnStart");
            this.btnStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMessageStart
            // 
            this.btnMessageStart.Image = ((System.Drawing.Image)(resources.GetObject("btnMessageStart.Image")));
            this.btnMessageStart.Name = "btnMessageStart";
            resources.ApplyResources(this.btnMessageStart, "btnMessageStart");
            this.btnMessageStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMessageStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMessageStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMessageStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMessageStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnTimerStart
            // 
            this.btnTimerStart.Image = ((System.Drawing.Image)(resources.GetObject("btnTimerStart.Image")));
            this.btnTimerStart.Name = "btnTimerStart";
            resources.ApplyResources(this.btnTimerStart, "btnTimerStart");
            this.btnTimerStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnTimerStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnTimerStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnTimerStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnTimerStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnConditionalStart
            // 
            this.btnConditionalStart.Image = ((System.Drawing.Image)(resources.GetObject("btnConditionalStart.Image")));
            this.btnConditionalStart.Name = "btnConditionalStart";
            resources.ApplyResources(this.btnConditionalStart, "btnConditionalStart");
            this.btnConditionalStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnConditionalStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnConditionalStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnConditionalStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnConditionalStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnSignalStart
            // 
            this.btnSignalStart.Image = ((System.Drawing.Image)(resources.GetObject("btnSignalStart.Image")));
            this.btnSignalStart.Name = "btnSignalStart";
            resources.ApplyResources(this.btnSignalStart, "btnSignalStart");
            this.btnSignalStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSignalStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSignalStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSignalStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSignalStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMultipleStart
            // 
            this.btnMultipleStart.Image = ((System.Drawing.Image)(resources.GetObject("btnMultipleStart.Image")));
            this.btnMultipleStart.Name = "btnMultipleStart";
            resources.ApplyResources(this.btnMultipleStart, "btnMultipleStart");
            this.btnMultipleStart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMultipleStart.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMultipleStart.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMultipleStart.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMultipleStart.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnIntermediateEvents
            // 
            this.btnIntermediateEvents.Image = ((System.Drawing.Image)(resources.GetObject("btnIntermediateEvents.Image")));
            this.btnIntermediateEvents.Name = "btnIntermediateEvents";
            this.btnIntermediateEvents.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnEvent,
            this.btnMessageEvent,
            this.btnTimerEvent,
            this.btnCompensateEvent,
            this.btnConditionalEvent,
            this.btnLinkEvent,
            this.btnSignalEvent,
            this.btnMultipleEvent});
            resources.ApplyResources(this.btnIntermediateEvents, "btnIntermediateEvents");
            this.btnIntermediateEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnIntermediateEvents.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnIntermediateEvents.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnIntermediateEvents.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnIntermediateEvents.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnEvent
            // 
            this.btnEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnEvent.Image")));
            this.btnEvent.Name = "btnEvent";
            resources.ApplyResources(this.btnEvent, "btnEvent");
            this.btnEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMessageEvent
            // 
            this.btnMessageEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnMessageEvent.Image")));
            this.btnMessageEvent.Name = "btnMessageEvent";
            resources.ApplyResources(this.btnMessageEvent, "btnMessageEvent");
            this.btnMessageEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMessageEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMessageEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMessageEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMessageEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnTimerEvent
            // 
            this.btnTimerEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnTimerEvent.Image")));
            this.btnTimerEvent.Name = "btnTimerEvent";
            resources.ApplyResources(this.btnTimerEvent, "btnTimerEvent");
            this.btnTimerEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnTimerEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnTimerEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnTimerEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnTimerEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnCompensateEvent
            // 
            this.btnCompensateEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnCompensateEvent.Image")));
            this.btnCompensateEvent.Name = "btnCompensateEvent";
            resources.ApplyResources(this.btnCompensateEvent, "btnCompensateEvent");
            this.btnCompensateEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnCompensateEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnCompensateEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnCompensateEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnCompensateEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnConditionalEvent
            // 
            this.btnConditionalEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnConditionalEvent.Image")));
            this.btnConditionalEvent.Name = "btnConditionalEvent";
            resources.ApplyResources(this.btnConditionalEvent, "btnConditionalEvent");
            this.btnConditionalEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnConditionalEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnConditionalEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnConditionalEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnConditionalEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnLinkEvent
            // 
            this.btnLinkEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnLinkEvent.Image")));
            this.btnLinkEvent.Name = "btnLinkEvent";
            resources.ApplyResources(this.btnLinkEvent, "btnLinkEvent");
            this.btnLinkEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnLinkEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnLinkEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnLinkEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnLinkEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnSignalEvent
            // 
            this.btnSignalEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnSignalEvent.Image")));
            this.btnSignalEvent.Name = "btnSignalEvent";
            resources.ApplyResources(this.btnSignalEvent, "btnSignalEvent");
            this.btnSignalEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSignalEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSignalEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSignalEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSignalEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMultipleEvent
            // 
            this.btnMultipleEvent.Image = ((System.Drawing.Image)(resources.GetObject("btnMultipleEvent.Image")));
            this.btnMultipleEvent.Name = "btnMultipleEvent";
            resources.ApplyResources(this.btnMultipleEvent, "btnMultipleEvent");
            this.btnMultipleEvent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMultipleEvent.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMultipleEvent.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMultipleEvent.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMultipleEvent.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnEndEvents
            // 
            this.btnEndEvents.Image = ((System.Drawing.Image)(resources.GetObject("btnEndEvents.Image")));
            this.btnEndEvents.Name = "btnEndEvents";
            this.btnEndEvents.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnEnd,
            this.btnMessageEnd,
            this.btnErrorEnd,
            this.btnCancelEnd,
            this.btnCompensateEnd,
            this.btnSignalEnd,
            this.btnTerminateEnd,
            this.btnMultipleEnd});
            resources.ApplyResources(this.btnEndEvents, "btnEndEvents");
            this.btnEndEvents.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnEndEvents.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnEndEvents.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnEndEvents.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnEndEvents.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnEnd
            // 
            this.btnEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnEnd.Image")));
            this.btnEnd.Name = "btnEnd";
            resources.ApplyResources(this.btnEnd, "btnEnd");
            this.btnEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMessageEnd
            // 
            this.btnMessageEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnMessageEnd.Image")));
            this.btnMessageEnd.Name = "btnMessageEnd";
            resources.ApplyResources(this.btnMessageEnd, "btnMessageEnd");
            this.btnMessageEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMessageEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMessageEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMessageEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMessageEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnErrorEnd
            // 
            this.btnErrorEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnErrorEnd.Image")));
            this.btnErrorEnd.Name = "btnErrorEnd";
            resources.ApplyResources(this.btnErrorEnd, "btnErrorEnd");
            this.btnErrorEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnErrorEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnErrorEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnErrorEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnErrorEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnCancelEnd
            // 
            this.btnCancelEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelEnd.Image")));
            this.btnCancelEnd.Name = "btnCancelEnd";
            resources.ApplyResources(this.btnCancelEnd, "btnCancelEnd");
            this.btnCancelEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnCancelEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnCancelEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnCancelEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnCancelEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnCompensateEnd
            // 
            this.btnCompensateEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnCompensateEnd.Image")));
            this.btnCompensateEnd.Name = "btnCompensateEnd";
            resources.ApplyResources(this.btnCompensateEnd, "btnCompensateEnd");
            this.btnCompensateEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnCompensateEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnCompensateEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnCompensateEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnCompensateEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnSignalEnd
            // 
            this.btnSignalEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnSignalEnd.Image")));
            this.btnSignalEnd.Name = "btnSignalEnd";
            resources.ApplyResources(this.btnSignalEnd, "btnSignalEnd");
            this.btnSignalEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnSignalEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnSignalEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnSignalEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnSignalEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnTerminateEnd
            // 
            this.btnTerminateEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnTerminateEnd.Image")));
            this.btnTerminateEnd.Name = "btnTerminateEnd";
            resources.ApplyResources(this.btnTerminateEnd, "btnTerminateEnd");
            this.btnTerminateEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnTerminateEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnTerminateEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnTerminateEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnTerminateEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnMultipleEnd
            // 
            this.btnMultipleEnd.Image = ((System.Drawing.Image)(resources.GetObject("btnMultipleEnd.Image")));
            this.btnMultipleEnd.Name = "btnMultipleEnd";
            resources.ApplyResources(this.btnMultipleEnd, "btnMultipleEnd");
            this.btnMultipleEnd.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnMultipleEnd.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnMultipleEnd.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnMultipleEnd.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnMultipleEnd.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnGateways
            // 
            this.btnGateways.Image = ((System.Drawing.Image)(resources.GetObject("btnGateways.Image")));
            this.btnGateways.Name = "btnGateways";
            this.btnGateways.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnDataBased,
            this.btnEventBased,
            this.btnInclusive,
            this.btnComplex,
            this.btnParallel});
            resources.ApplyResources(this.btnGateways, "btnGateways");
            this.btnGateways.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnGateways.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnGateways.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnGateways.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnGateways.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnDataBased
            // 
            this.btnDataBased.Image = ((System.Drawing.Image)(resources.GetObject("btnDataBased.Image")));
            this.btnDataBased.Name = "btnDataBased";
            resources.ApplyResources(this.btnDataBased, "btnDataBased");
            this.btnDataBased.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnDataBased.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnDataBased.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnDataBased.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnDataBased.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnEventBased
            // 
            this.btnEventBased.Image = ((System.Drawing.Image)(resources.GetObject("btnEventBased.Image")));
            this.btnEventBased.Name = "btnEventBased";
            resources.ApplyResources(this.btnEventBased, "btnEventBased");
            this.btnEventBased.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnEventBased.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnEventBased.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnEventBased.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnEventBased.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnInclusive
            // 
            this.btnInclusive.Image = ((System.Drawing.Image)(resources.GetObject("btnInclusive.Image")));
            this.btnInclusive.Name = "btnInclusive";
            resources.ApplyResources(this.btnInclusive, "btnInclusive");
            this.btnInclusive.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnInclusive.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnInclusive.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnInclusive.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnInclusive.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnComplex
            // 
            this.btnComplex.Image = ((System.Drawing.Image)(resources.GetObject("btnComplex.Image")));
            this.btnComplex.Name = "btnComplex";
            resources.ApplyResources(this.btnComplex, "btnComplex");
            this.btnComplex.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnComplex.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnComplex.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnComplex.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnComplex.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // btnParallel
            // 
            this.btnParallel.Image = ((System.Drawing.Image)(resources.GetObject("btnParallel.Image")));
            this.btnParallel.Name = "btnParallel";
            resources.ApplyResources(this.btnParallel, "btnParallel");
            this.btnParallel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StencilItem_MouseDown);
            this.btnParallel.DoubleClick += new System.EventHandler(this.StencilItem_DoubleClick);
            this.btnParallel.MouseLeave += new System.EventHandler(this.StencilItem_MouseLeave);
            this.btnParallel.MouseHover += new System.EventHandler(this.StencilItem_MouseHover);
            this.btnParallel.Click += new System.EventHandler(this.StencilItem_Click);
            // 
            // superToolTipAux
            // 
            this.superToolTipAux.DefaultFont = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.superToolTipAux.DefaultTooltipSettings = new DevComponents.DotNetBar.SuperTooltipInfo("cvx", "cxvcxv", "xcvxc", null, null, DevComponents.DotNetBar.eTooltipColor.Gray);
            this.superToolTipAux.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.superToolTipAux.BeforeTooltipDisplay += new DevComponents.DotNetBar.SuperTooltipEventHandler(this.superToolTipAux_BeforeTooltipDisplay);
            // 
            // BpmnStencil
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panStencil);
            this.Name = "BpmnStencil";
            this.panStencil.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevComponents.DotNetBar.PanelEx panStencil;
        private DevComponents.DotNetBar.RibbonBar rbConnecting;
        private DevComponents.DotNetBar.ItemContainer icConnecting;
        private DevComponents.DotNetBar.ButtonItem btnSequenceFlow;
        private DevComponents.DotNetBar.ButtonItem btnMessageFlow;
        private DevComponents.DotNetBar.ButtonItem btnAssociation;
        private DevComponents.DotNetBar.RibbonBar rbSwimlane;
        private DevComponents.DotNetBar.ItemContainer icSwinlane;
        private DevComponents.DotNetBar.ButtonItem btnPool;
        private DevComponents.DotNetBar.ButtonItem btnLane;
        private DevComponents.DotNetBar.RibbonBar rbArtifacts;
        private DevComponents.DotNetBar.ItemContainer icArtifact;
        private DevComponents.DotNetBar.ButtonItem btnGroup;
        private DevComponents.DotNetBar.ButtonItem btnAnnotation;
        private DevComponents.DotNetBar.RibbonBar rbFlow;
        private DevComponents.DotNetBar.ItemContainer icFlow;
        private DevComponents.DotNetBar.ButtonItem btnTask;
        private DevComponents.DotNetBar.ButtonItem btnNoneTask;
        private DevComponents.DotNetBar.ButtonItem btnUserTask;
        private DevComponents.DotNetBar.ButtonItem btnServiceTask;
        private DevComponents.DotNetBar.ButtonItem btnReceiveTask;
        private DevComponents.DotNetBar.ButtonItem btnSendTask;
        private DevComponents.DotNetBar.ButtonItem btnScriptTask;
        private DevComponents.DotNetBar.ButtonItem btnManualTask;
        private DevComponents.DotNetBar.ButtonItem btnReferenceTask;
        private DevComponents.DotNetBar.ButtonItem btnSubProcess;
        private DevComponents.DotNetBar.ButtonItem btnEmbeddedSubProcess;
        private DevComponents.DotNetBar.ButtonItem btnReusableSubProcess;
        private DevComponents.DotNetBar.ButtonItem btnReferenceSubProcess;
        private DevComponents.DotNetBar.ButtonItem btnGateways;
        private DevComponents.DotNetBar.ButtonItem btnDataBased;
        private DevComponents.DotNetBar.ButtonItem btnEventBased;
        private DevComponents.DotNetBar.ButtonItem btnInclusive;
        private DevComponents.DotNetBar.ButtonItem btnComplex;
        private DevComponents.DotNetBar.ButtonItem btnParallel;
        private DevComponents.DotNetBar.ButtonItem btnStartEvents;
        private DevComponents.DotNetBar.ButtonItem btnStart;
        private DevComponents.DotNetBar.ButtonItem btnMessageStart;
        private DevComponents.DotNetBar.ButtonItem btnTimerStart;
        private DevComponents.DotNetBar.ButtonItem btnConditionalStart;
        private DevComponents.DotNetBar.ButtonItem btnSignalStart;
        private DevComponents.DotNetBar.ButtonItem btnEndEvents;
        private DevComponents.DotNetBar.ButtonItem btnEnd;
        private DevComponents.DotNetBar.ButtonItem btnMessageEnd;
        private DevComponents.DotNetBar.ButtonItem btnErrorEnd;
        private DevComponents.DotNetBar.ButtonItem btnCancelEnd;
        private DevComponents.DotNetBar.ButtonItem btnCompensateEnd;
        private DevComponents.DotNetBar.ButtonItem btnSignalEnd;
        private DevComponents.DotNetBar.ButtonItem btnTerminateEnd;
        private DevComponents.DotNetBar.ButtonItem btnIntermediateEvents;
        private DevComponents.DotNetBar.ButtonItem btnEvent;
        private DevComponents.DotNetBar.ButtonItem btnMessageEvent;
        private DevComponents.DotNetBar.ButtonItem btnTimerEvent;
        private DevComponents.DotNetBar.ButtonItem btnCompensateEvent;
        private DevComponents.DotNetBar.ButtonItem btnConditionalEvent;
        private DevComponents.DotNetBar.ButtonItem btnLinkEvent;
        private DevComponents.DotNetBar.ButtonItem btnSignalEvent;
        private DevComponents.DotNetBar.ButtonItem btnMultipleStart;
        private DevComponents.DotNetBar.ButtonItem btnMultipleEnd;
        private DevComponents.DotNetBar.ButtonItem btnMultipleEvent;
        private DevComponents.DotNetBar.SuperTooltip superToolTipAux;
        private DevComponents.DotNetBar.ButtonItem btnDataObject;
        private DevComponents.DotNetBar.ButtonItem btnMilestone;
    }
}
