/*
 * Provides a WinForms palette of BPMN element buttons, grouped into five ribbon bars: connecting
 * objects, swimlanes, artifacts, data and flow elements. Each button's Name, or a
 * CustomArtifactType held in its Tag, is turned into an ElementDescriptor by GetItemType. That
 * descriptor is raised through ItemMouseDown, ItemClick or ItemDoubleClick. Setting DiagramContext
 * or calling SetUserMode re-runs EnableDisableItems, which hides buttons the context rejects and
 * resizes each bar to its visible count. Custom artifact buttons sit under btnCustom, always ahead
 * of the add-new-type button, and ResetCustomArtifactButtons rebuilds them from a collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.UI.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using DevComponents.DotNetBar;
using PrireNor.PM.UI.Controls.Properties;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.Resources.General;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Util;

namespace PrireNor.PM.UI.Controls
{
	public class BpmnStencil : UserControl, IBpmnStencil
	{
		private System.ComponentModel.IContainer components = null;
		private PanelEx panStencil;
		private RibbonBar rbConnecting;
		private ItemContainer icConnecting;
		private ButtonItem btnSequenceFlow;
		private ButtonItem btnMessageFlow;
		private ButtonItem btnAssociation;
		private RibbonBar rbSwimlane;
		private ItemContainer icSwinlane;
		private ButtonItem btnPool;
		private ButtonItem btnLane;
		private RibbonBar rbArtifacts;
		private ItemContainer icArtifact;
		private ButtonItem btnGroup;
		private ButtonItem btnAnnotation;
		private RibbonBar rbFlow;
		private ItemContainer icFlow;
		private ButtonItem btnTask;
		private ButtonItem btnNoneTask;
		private ButtonItem btnUserTask;
		private ButtonItem btnServiceTask;
		private ButtonItem btnReceiveTask;
		private ButtonItem btnSendTask;
		private ButtonItem btnScriptTask;
		private ButtonItem btnManualTask;
		private ButtonItem btnSubProcess;
		private ButtonItem btnEmbeddedSubProcess;
		private ButtonItem btnGateways;
		private ButtonItem btnDataBased;
		private ButtonItem btnEventBased;
		private ButtonItem btnInclusive;
		private ButtonItem btnComplex;
		private ButtonItem btnParallel;
		private ButtonItem btnStartEvents;
		private ButtonItem btnStart;
		private ButtonItem btnMessageStart;
		private ButtonItem btnTimerStart;
		private ButtonItem btnConditionalStart;
		private ButtonItem btnSignalStart;
		private ButtonItem btnEndEvents;
		private ButtonItem btnEnd;
		private ButtonItem btnMessageEnd;
		private ButtonItem btnErrorEnd;
		private ButtonItem btnCancelEnd;
		private ButtonItem btnCompensateEnd;
		private ButtonItem btnSignalEnd;
		private ButtonItem btnTerminateEnd;
		private ButtonItem btnIntermediateEvents;
		private ButtonItem btnEvent;
		private ButtonItem btnMessageEvent;
		private ButtonItem btnTimerEvent;
		private ButtonItem btnCompensateEvent;
		private ButtonItem btnConditionalEvent;
		private ButtonItem btnLinkEvent;
		private ButtonItem btnSignalEvent;
		private ButtonItem btnMultipleStart;
		private ButtonItem btnMultipleEnd;
		private ButtonItem btnMultipleEvent;
		private SuperTooltip superToolTipAux;
		private ButtonItem btnMilestone;
		private ButtonItem btnImage;
		private ButtonItem btnHeader;
		private ButtonItem btnCustom;
		private ButtonItem btnNewCustomArtifactType;
		private ButtonItem btnFormattedText;
		private RibbonBar rbData;
		private ItemContainer icData;
		private ButtonItem btnDataObject;
		private ButtonItem btnCompensationStart;
		private ButtonItem btnErrorStart;
		private ButtonItem btnParallelEventBased;
		private ButtonItem btnEscalationStart;
		private ButtonItem btnEscalationEvent;
		private ButtonItem btnEscalationEnd;
		private ButtonItem btnBusinessRuleTask;
		private ButtonItem btnParallelMultipleEvent;
		private ButtonItem btnParallelMultipleStart;
		private ButtonItem btnDataStore;
		private ButtonItem btnCallActivity;
		private ButtonItem btnExclusiveEventBased;

		/// <summary>
		/// Last mode given to SetUserMode; the DiagramContext setter re-applies it so a new context
		/// is filtered under the same mode.
		/// </summary>
		private UserMode _userMode;
		/// <summary>
		/// When null, EnableDisableItems applies no validity filter and buttons keep whatever
		/// Visible state they already had.
		/// </summary>
		private DiagramContext _diagramContext;

		public BpmnStencil()
		{
			InitializeComponent();

			// Must follow InitializeComponent, because it reads the button Names, SubItems and
			// Text that the designer code sets.
			InitializeControl();
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BpmnStencil));
			this.panStencil = new PanelEx();
			this.rbConnecting = new RibbonBar();
			this.icConnecting = new ItemContainer();
			this.btnSequenceFlow = new ButtonItem();
			this.btnAssociation = new ButtonItem();
			this.btnMessageFlow = new ButtonItem();
			this.rbSwimlane = new RibbonBar();
			this.icSwinlane = new ItemContainer();
			this.btnPool = new ButtonItem();
			this.btnLane = new ButtonItem();
			this.btnMilestone = new ButtonItem();
			this.rbArtifacts = new RibbonBar();
			this.icArtifact = new ItemContainer();
			this.btnGroup = new ButtonItem();
			this.btnAnnotation = new ButtonItem();
			this.btnImage = new ButtonItem();
			this.btnHeader = new ButtonItem();
			this.btnFormattedText = new ButtonItem();
			this.btnCustom = new ButtonItem();
			this.btnNewCustomArtifactType = new ButtonItem();
			this.rbData = new RibbonBar();
			this.icData = new ItemContainer();
			this.btnDataObject = new ButtonItem();
			this.btnDataStore = new ButtonItem();
			this.rbFlow = new RibbonBar();
			this.icFlow = new ItemContainer();
			this.btnTask = new ButtonItem();
			this.btnNoneTask = new ButtonItem();
			this.btnUserTask = new ButtonItem();
			this.btnServiceTask = new ButtonItem();
			this.btnReceiveTask = new ButtonItem();
			this.btnSendTask = new ButtonItem();
			this.btnScriptTask = new ButtonItem();
			this.btnManualTask = new ButtonItem();
			this.btnBusinessRuleTask = new ButtonItem();
			this.btnSubProcess = new ButtonItem();
			this.btnEmbeddedSubProcess = new ButtonItem();
			this.btnCallActivity = new ButtonItem();
			this.btnStartEvents = new ButtonItem();
			this.btnStart = new ButtonItem();
			this.btnTimerStart = new ButtonItem();
			this.btnMessageStart = new ButtonItem();
			this.btnSignalStart = new ButtonItem();
			this.btnEscalationStart = new ButtonItem();
			this.btnConditionalStart = new ButtonItem();
			this.btnErrorStart = new ButtonItem();
			this.btnCompensationStart = new ButtonItem();
			this.btnParallelMultipleStart = new ButtonItem();
			this.btnMultipleStart = new ButtonItem();
			this.btnIntermediateEvents = new ButtonItem();
			this.btnEvent = new ButtonItem();
			this.btnTimerEvent = new ButtonItem();
			this.btnMessageEvent = new ButtonItem();
			this.btnSignalEvent = new ButtonItem();
			this.btnLinkEvent = new ButtonItem();
			this.btnCompensateEvent = new ButtonItem();
			this.btnEscalationEvent = new ButtonItem();
			this.btnConditionalEvent = new ButtonItem();
			this.btnParallelMultipleEvent = new ButtonItem();
			this.btnMultipleEvent = new ButtonItem();
			this.btnEndEvents = new ButtonItem();
			this.btnEnd = new ButtonItem();
			this.btnTerminateEnd = new ButtonItem();
			this.btnMessageEnd = new ButtonItem();
			this.btnSignalEnd = new ButtonItem();
			this.btnCompensateEnd = new ButtonItem();
			this.btnEscalationEnd = new ButtonItem();
			this.btnErrorEnd = new ButtonItem();
			this.btnCancelEnd = new ButtonItem();
			this.btnMultipleEnd = new ButtonItem();
			this.btnGateways = new ButtonItem();
			this.btnDataBased = new ButtonItem();
			this.btnParallel = new ButtonItem();
			this.btnInclusive = new ButtonItem();
			this.btnEventBased = new ButtonItem();
			this.btnExclusiveEventBased = new ButtonItem();
			this.btnParallelEventBased = new ButtonItem();
			this.btnComplex = new ButtonItem();
			this.superToolTipAux = new SuperTooltip();
			this.panStencil.SuspendLayout();
			this.SuspendLayout();
			// 
			// panStencil
			// 
			resources.ApplyResources(this.panStencil, "panStencil");
			this.panStencil.CanvasColor = SystemColors.Control;
			this.panStencil.ColorSchemeStyle = eDotNetBarStyle.Office2007;
			this.panStencil.Controls.Add(this.rbConnecting);
			this.panStencil.Controls.Add(this.rbSwimlane);
			this.panStencil.Controls.Add(this.rbArtifacts);
			this.panStencil.Controls.Add(this.rbData);
			this.panStencil.Controls.Add(this.rbFlow);
			this.panStencil.Name = "panStencil";
			this.panStencil.Style.Alignment = StringAlignment.Center;
			this.panStencil.Style.BackColor1.ColorSchemePart = eColorSchemePart.PanelBackground;
			this.panStencil.Style.BackColor2.ColorSchemePart = eColorSchemePart.PanelBackground2;
			this.panStencil.Style.Border = eBorderType.SingleLine;
			this.panStencil.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
			this.panStencil.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
			this.panStencil.Style.GradientAngle = 90;
			this.superToolTipAux.SetSuperTooltip(this.panStencil, (SuperTooltipInfo)resources.GetObject("panStencil.SuperTooltip"));
			// 
			// rbConnecting
			// 
			resources.ApplyResources(this.rbConnecting, "rbConnecting");
			this.rbConnecting.AutoOverflowEnabled = true;
			this.rbConnecting.BackgroundMouseOverStyle.Class = "";
			this.rbConnecting.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
			this.rbConnecting.BackgroundStyle.Class = "";
			this.rbConnecting.BackgroundStyle.CornerType = eCornerType.Square;
			this.rbConnecting.CanCustomize = false;
			this.rbConnecting.ContainerControlProcessDialogKey = true;
			this.rbConnecting.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.rbConnecting.Items.AddRange(new BaseItem[] { this.icConnecting });
			this.rbConnecting.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.rbConnecting.MinimumSize = new Size(63, 0);
			this.rbConnecting.Name = "rbConnecting";
			this.rbConnecting.ShowToolTips = false;
			this.rbConnecting.Style = eDotNetBarStyle.Office2007;
			this.superToolTipAux.SetSuperTooltip(this.rbConnecting, (SuperTooltipInfo)resources.GetObject("rbConnecting.SuperTooltip"));
			this.rbConnecting.TitleStyle.Class = "";
			this.rbConnecting.TitleStyle.CornerType = eCornerType.Square;
			this.rbConnecting.TitleStyleMouseOver.Class = "";
			this.rbConnecting.TitleStyleMouseOver.CornerType = eCornerType.Square;
			// 
			// icConnecting
			// 
			this.icConnecting.BackgroundStyle.Class = "";
			this.icConnecting.BackgroundStyle.CornerType = eCornerType.Square;
			resources.ApplyResources(this.icConnecting, "icConnecting");
			this.icConnecting.LayoutOrientation = eOrientation.Vertical;
			this.icConnecting.Name = "icConnecting";
			this.icConnecting.SubItems.AddRange(new BaseItem[] {
				this.btnSequenceFlow,
				this.btnAssociation,
				this.btnMessageFlow});
			this.superToolTipAux.SetSuperTooltip(this.icConnecting, (SuperTooltipInfo)resources.GetObject("icConnecting.SuperTooltip"));
			// 
			// btnSequenceFlow
			// 
			resources.ApplyResources(this.btnSequenceFlow, "btnSequenceFlow");
			this.btnSequenceFlow.Image = Properties.Resources.NotFound24;
			this.btnSequenceFlow.Name = "btnSequenceFlow";
			this.superToolTipAux.SetSuperTooltip(this.btnSequenceFlow, (SuperTooltipInfo)resources.GetObject("btnSequenceFlow.SuperTooltip"));
			this.btnSequenceFlow.Click += new EventHandler(this.StencilItem_Click);
			this.btnSequenceFlow.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSequenceFlow.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSequenceFlow.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSequenceFlow.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnAssociation
			// 
			resources.ApplyResources(this.btnAssociation, "btnAssociation");
			this.btnAssociation.Image = Properties.Resources.NotFound24;
			this.btnAssociation.Name = "btnAssociation";
			this.superToolTipAux.SetSuperTooltip(this.btnAssociation, (SuperTooltipInfo)resources.GetObject("btnAssociation.SuperTooltip"));
			this.btnAssociation.Click += new EventHandler(this.StencilItem_Click);
			this.btnAssociation.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnAssociation.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnAssociation.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnAssociation.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMessageFlow
			// 
			resources.ApplyResources(this.btnMessageFlow, "btnMessageFlow");
			this.btnMessageFlow.Image = Properties.Resources.NotFound24;
			this.btnMessageFlow.Name = "btnMessageFlow";
			this.superToolTipAux.SetSuperTooltip(this.btnMessageFlow, (SuperTooltipInfo)resources.GetObject("btnMessageFlow.SuperTooltip"));
			this.btnMessageFlow.Click += new EventHandler(this.StencilItem_Click);
			this.btnMessageFlow.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMessageFlow.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMessageFlow.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// rbSwimlane
			// 
			resources.ApplyResources(this.rbSwimlane, "rbSwimlane");
			this.rbSwimlane.AutoOverflowEnabled = true;
			this.rbSwimlane.BackgroundMouseOverStyle.Class = "";
			this.rbSwimlane.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
			this.rbSwimlane.BackgroundStyle.Class = "";
			this.rbSwimlane.BackgroundStyle.CornerType = eCornerType.Square;
			this.rbSwimlane.CanCustomize = false;
			this.rbSwimlane.ContainerControlProcessDialogKey = true;
			this.rbSwimlane.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.rbSwimlane.Items.AddRange(new BaseItem[] { this.icSwinlane });
			this.rbSwimlane.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.rbSwimlane.MinimumSize = new Size(63, 0);
			this.rbSwimlane.Name = "rbSwimlane";
			this.rbSwimlane.ShowToolTips = false;
			this.rbSwimlane.Style = eDotNetBarStyle.Office2007;
			this.superToolTipAux.SetSuperTooltip(this.rbSwimlane, (SuperTooltipInfo)resources.GetObject("rbSwimlane.SuperTooltip"));
			this.rbSwimlane.TitleStyle.Class = "";
			this.rbSwimlane.TitleStyle.CornerType = eCornerType.Square;
			this.rbSwimlane.TitleStyleMouseOver.Class = "";
			this.rbSwimlane.TitleStyleMouseOver.CornerType = eCornerType.Square;
			// 
			// icSwinlane
			// 
			this.icSwinlane.BackgroundStyle.Class = "";
			this.icSwinlane.BackgroundStyle.CornerType = eCornerType.Square;
			resources.ApplyResources(this.icSwinlane, "icSwinlane");
			this.icSwinlane.LayoutOrientation = eOrientation.Vertical;
			this.icSwinlane.Name = "icSwinlane";
			this.icSwinlane.SubItems.AddRange(new BaseItem[] {
				this.btnPool,
				this.btnLane,
				this.btnMilestone});
			this.superToolTipAux.SetSuperTooltip(this.icSwinlane, (SuperTooltipInfo)resources.GetObject("icSwinlane.SuperTooltip"));
			// 
			// btnPool
			// 
			resources.ApplyResources(this.btnPool, "btnPool");
			this.btnPool.Image = Properties.Resources.NotFound24;
			this.btnPool.Name = "btnPool";
			this.superToolTipAux.SetSuperTooltip(this.btnPool, (SuperTooltipInfo)resources.GetObject("btnPool.SuperTooltip"));
			this.btnPool.Click += new EventHandler(this.StencilItem_Click);
			this.btnPool.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnPool.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnPool.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnPool.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnLane
			// 
			resources.ApplyResources(this.btnLane, "btnLane");
			this.btnLane.Image = Properties.Resources.NotFound24;
			this.btnLane.Name = "btnLane";
			this.superToolTipAux.SetSuperTooltip(this.btnLane, (SuperTooltipInfo)resources.GetObject("btnLane.SuperTooltip"));
			this.btnLane.Click += new EventHandler(this.StencilItem_Click);
			this.btnLane.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnLane.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnLane.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnLane.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMilestone
			// 
			resources.ApplyResources(this.btnMilestone, "btnMilestone");
			this.btnMilestone.Image = Properties.Resources.NotFound24;
			this.btnMilestone.Name = "btnMilestone";
			this.superToolTipAux.SetSuperTooltip(this.btnMilestone, (SuperTooltipInfo)resources.GetObject("btnMilestone.SuperTooltip"));
			this.btnMilestone.Click += new EventHandler(this.StencilItem_Click);
			this.btnMilestone.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMilestone.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMilestone.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMilestone.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// rbArtifacts
			// 
			resources.ApplyResources(this.rbArtifacts, "rbArtifacts");
			this.rbArtifacts.AutoOverflowEnabled = true;
			this.rbArtifacts.BackgroundMouseOverStyle.Class = "";
			this.rbArtifacts.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
			this.rbArtifacts.BackgroundStyle.Class = "";
			this.rbArtifacts.BackgroundStyle.CornerType = eCornerType.Square;
			this.rbArtifacts.CanCustomize = false;
			this.rbArtifacts.ContainerControlProcessDialogKey = true;
			this.rbArtifacts.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.rbArtifacts.Items.AddRange(new BaseItem[] { this.icArtifact });
			this.rbArtifacts.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.rbArtifacts.MinimumSize = new Size(63, 0);
			this.rbArtifacts.Name = "rbArtifacts";
			this.rbArtifacts.ShowToolTips = false;
			this.rbArtifacts.Style = eDotNetBarStyle.Office2007;
			this.superToolTipAux.SetSuperTooltip(this.rbArtifacts, (SuperTooltipInfo)resources.GetObject("rbArtifacts.SuperTooltip"));
			this.rbArtifacts.TitleStyle.Class = "";
			this.rbArtifacts.TitleStyle.CornerType = eCornerType.Square;
			this.rbArtifacts.TitleStyleMouseOver.Class = "";
			this.rbArtifacts.TitleStyleMouseOver.CornerType = eCornerType.Square;
			// 
			// icArtifact
			// 
			this.icArtifact.BackgroundStyle.Class = "";
			this.icArtifact.BackgroundStyle.CornerType = eCornerType.Square;
			resources.ApplyResources(this.icArtifact, "icArtifact");
			this.icArtifact.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.icArtifact.LayoutOrientation = eOrientation.Vertical;
			this.icArtifact.Name = "icArtifact";
			this.icArtifact.SubItems.AddRange(new BaseItem[] {
				this.btnGroup,
				this.btnAnnotation,
				this.btnImage,
				this.btnHeader,
				this.btnFormattedText,
				this.btnCustom});
			this.superToolTipAux.SetSuperTooltip(this.icArtifact, (SuperTooltipInfo)resources.GetObject("icArtifact.SuperTooltip"));
			// 
			// btnGroup
			// 
			resources.ApplyResources(this.btnGroup, "btnGroup");
			this.btnGroup.Image = Properties.Resources.NotFound24;
			this.btnGroup.Name = "btnGroup";
			this.superToolTipAux.SetSuperTooltip(this.btnGroup, (SuperTooltipInfo)resources.GetObject("btnGroup.SuperTooltip"));
			this.btnGroup.Click += new EventHandler(this.StencilItem_Click);
			this.btnGroup.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnGroup.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnGroup.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnGroup.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnAnnotation
			// 
			resources.ApplyResources(this.btnAnnotation, "btnAnnotation");
			this.btnAnnotation.Image = Properties.Resources.NotFound24;
			this.btnAnnotation.Name = "btnAnnotation";
			this.superToolTipAux.SetSuperTooltip(this.btnAnnotation, (SuperTooltipInfo)resources.GetObject("btnAnnotation.SuperTooltip"));
			this.btnAnnotation.Click += new EventHandler(this.StencilItem_Click);
			this.btnAnnotation.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnAnnotation.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnAnnotation.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnAnnotation.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnImage
			// 
			resources.ApplyResources(this.btnImage, "btnImage");
			this.btnImage.Image = Properties.Resources.NotFound24;
			this.btnImage.Name = "btnImage";
			this.superToolTipAux.SetSuperTooltip(this.btnImage, (SuperTooltipInfo)resources.GetObject("btnImage.SuperTooltip"));
			this.btnImage.Click += new EventHandler(this.StencilItem_Click);
			this.btnImage.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnImage.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnImage.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnImage.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnHeader
			// 
			resources.ApplyResources(this.btnHeader, "btnHeader");
			this.btnHeader.Image = Properties.Resources.NotFound24;
			this.btnHeader.Name = "btnHeader";
			this.superToolTipAux.SetSuperTooltip(this.btnHeader, (SuperTooltipInfo)resources.GetObject("btnHeader.SuperTooltip"));
			this.btnHeader.Click += new EventHandler(this.StencilItem_Click);
			this.btnHeader.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnHeader.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnHeader.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnHeader.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnFormattedText
			// 
			resources.ApplyResources(this.btnFormattedText, "btnFormattedText");
			this.btnFormattedText.Image = Properties.Resources.NotFound24;
			this.btnFormattedText.Name = "btnFormattedText";
			this.superToolTipAux.SetSuperTooltip(this.btnFormattedText, (SuperTooltipInfo)resources.GetObject("btnFormattedText.SuperTooltip"));
			this.btnFormattedText.Click += new EventHandler(this.StencilItem_Click);
			this.btnFormattedText.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnFormattedText.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnFormattedText.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnFormattedText.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCustom
			// 
			resources.ApplyResources(this.btnCustom, "btnCustom");
			this.btnCustom.AutoExpandOnClick = true;
			this.btnCustom.Image = Properties.Resources.CustomArtifact24;
			this.btnCustom.Name = "btnCustom";
			this.btnCustom.SubItems.AddRange(new BaseItem[] { this.btnNewCustomArtifactType });
			this.superToolTipAux.SetSuperTooltip(this.btnCustom, (SuperTooltipInfo)resources.GetObject("btnCustom.SuperTooltip"));
			// 
			// btnNewCustomArtifactType
			// 
			resources.ApplyResources(this.btnNewCustomArtifactType, "btnNewCustomArtifactType");
			this.btnNewCustomArtifactType.Image = Properties.Resources.AddCustomArtifact24;
			this.btnNewCustomArtifactType.Name = "btnNewCustomArtifactType";
			this.superToolTipAux.SetSuperTooltip(this.btnNewCustomArtifactType, (SuperTooltipInfo)resources.GetObject("btnNewCustomArtifactType.SuperTooltip"));
			this.btnNewCustomArtifactType.Click += new EventHandler(this.NewCustomArtifactType_Click);
			// 
			// rbData
			// 
			resources.ApplyResources(this.rbData, "rbData");
			this.rbData.AutoOverflowEnabled = true;
			this.rbData.BackgroundMouseOverStyle.Class = "";
			this.rbData.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
			this.rbData.BackgroundStyle.Class = "";
			this.rbData.BackgroundStyle.CornerType = eCornerType.Square;
			this.rbData.CanCustomize = false;
			this.rbData.ContainerControlProcessDialogKey = true;
			this.rbData.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.rbData.Items.AddRange(new BaseItem[] { this.icData });
			this.rbData.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.rbData.MinimumSize = new Size(63, 0);
			this.rbData.Name = "rbData";
			this.rbData.ShowToolTips = false;
			this.rbData.Style = eDotNetBarStyle.Office2007;
			this.superToolTipAux.SetSuperTooltip(this.rbData, (SuperTooltipInfo)resources.GetObject("rbData.SuperTooltip"));
			this.rbData.TitleStyle.Class = "";
			this.rbData.TitleStyle.CornerType = eCornerType.Square;
			this.rbData.TitleStyleMouseOver.Class = "";
			this.rbData.TitleStyleMouseOver.CornerType = eCornerType.Square;
			// 
			// icData
			// 
			this.icData.BackgroundStyle.Class = "";
			this.icData.BackgroundStyle.CornerType = eCornerType.Square;
			resources.ApplyResources(this.icData, "icData");
			this.icData.LayoutOrientation = eOrientation.Vertical;
			this.icData.Name = "icData";
			this.icData.SubItems.AddRange(new BaseItem[] {
				this.btnDataObject,
				this.btnDataStore});
			this.superToolTipAux.SetSuperTooltip(this.icData, (SuperTooltipInfo)resources.GetObject("icData.SuperTooltip"));
			// 
			// btnDataObject
			// 
			resources.ApplyResources(this.btnDataObject, "btnDataObject");
			this.btnDataObject.Image = Properties.Resources.NotFound24;
			this.btnDataObject.Name = "btnDataObject";
			this.superToolTipAux.SetSuperTooltip(this.btnDataObject, (SuperTooltipInfo)resources.GetObject("btnDataObject.SuperTooltip"));
			this.btnDataObject.Click += new EventHandler(this.StencilItem_Click);
			this.btnDataObject.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnDataObject.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnDataObject.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnDataObject.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnDataStore
			// 
			resources.ApplyResources(this.btnDataStore, "btnDataStore");
			this.btnDataStore.Image = Properties.Resources.NotFound24;
			this.btnDataStore.Name = "btnDataStore";
			this.superToolTipAux.SetSuperTooltip(this.btnDataStore, (SuperTooltipInfo)resources.GetObject("btnDataStore.SuperTooltip"));
			this.btnDataStore.Click += new EventHandler(this.StencilItem_Click);
			this.btnDataStore.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnDataStore.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnDataStore.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnDataStore.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// rbFlow
			// 
			resources.ApplyResources(this.rbFlow, "rbFlow");
			this.rbFlow.AutoOverflowEnabled = true;
			this.rbFlow.BackgroundMouseOverStyle.Class = "";
			this.rbFlow.BackgroundMouseOverStyle.CornerType = eCornerType.Square;
			this.rbFlow.BackgroundStyle.Class = "";
			this.rbFlow.BackgroundStyle.CornerType = eCornerType.Square;
			this.rbFlow.CanCustomize = false;
			this.rbFlow.ContainerControlProcessDialogKey = true;
			this.rbFlow.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.rbFlow.Items.AddRange(new BaseItem[] { this.icFlow });
			this.rbFlow.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.rbFlow.MinimumSize = new Size(63, 0);
			this.rbFlow.Name = "rbFlow";
			this.rbFlow.ShowToolTips = false;
			this.rbFlow.Style = eDotNetBarStyle.Office2007;
			this.superToolTipAux.SetSuperTooltip(this.rbFlow, (SuperTooltipInfo)resources.GetObject("rbFlow.SuperTooltip"));
			this.rbFlow.TitleStyle.Class = "";
			this.rbFlow.TitleStyle.CornerType = eCornerType.Square;
			this.rbFlow.TitleStyleMouseOver.Class = "";
			this.rbFlow.TitleStyleMouseOver.CornerType = eCornerType.Square;
			// 
			// icFlow
			// 
			this.icFlow.BackgroundStyle.Class = "";
			this.icFlow.BackgroundStyle.CornerType = eCornerType.Square;
			resources.ApplyResources(this.icFlow, "icFlow");
			this.icFlow.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
			this.icFlow.LayoutOrientation = eOrientation.Vertical;
			this.icFlow.Name = "icFlow";
			this.icFlow.SubItems.AddRange(new BaseItem[] {
				this.btnTask,
				this.btnSubProcess,
				this.btnStartEvents,
				this.btnIntermediateEvents,
				this.btnEndEvents,
				this.btnGateways});
			this.superToolTipAux.SetSuperTooltip(this.icFlow, (SuperTooltipInfo)resources.GetObject("icFlow.SuperTooltip"));
			// 
			// btnTask
			// 
			resources.ApplyResources(this.btnTask, "btnTask");
			this.btnTask.Image = Properties.Resources.NotFound24;
			this.btnTask.Name = "btnTask";
			this.btnTask.SubItems.AddRange(new BaseItem[] {
				this.btnNoneTask,
				this.btnUserTask,
				this.btnServiceTask,
				this.btnReceiveTask,
				this.btnSendTask,
				this.btnScriptTask,
				this.btnManualTask,
				this.btnBusinessRuleTask});
			this.superToolTipAux.SetSuperTooltip(this.btnTask, (SuperTooltipInfo)resources.GetObject("btnTask.SuperTooltip"));
			this.btnTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnNoneTask
			// 
			resources.ApplyResources(this.btnNoneTask, "btnNoneTask");
			this.btnNoneTask.Name = "btnNoneTask";
			this.superToolTipAux.SetSuperTooltip(this.btnNoneTask, (SuperTooltipInfo)resources.GetObject("btnNoneTask.SuperTooltip"));
			this.btnNoneTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnNoneTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnNoneTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnNoneTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnNoneTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnUserTask
			// 
			resources.ApplyResources(this.btnUserTask, "btnUserTask");
			this.btnUserTask.Name = "btnUserTask";
			this.superToolTipAux.SetSuperTooltip(this.btnUserTask, (SuperTooltipInfo)resources.GetObject("btnUserTask.SuperTooltip"));
			this.btnUserTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnUserTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnUserTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnUserTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnUserTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnServiceTask
			// 
			resources.ApplyResources(this.btnServiceTask, "btnServiceTask");
			this.btnServiceTask.Name = "btnServiceTask";
			this.superToolTipAux.SetSuperTooltip(this.btnServiceTask, (SuperTooltipInfo)resources.GetObject("btnServiceTask.SuperTooltip"));
			this.btnServiceTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnServiceTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnServiceTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnServiceTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnServiceTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnReceiveTask
			// 
			resources.ApplyResources(this.btnReceiveTask, "btnReceiveTask");
			this.btnReceiveTask.Name = "btnReceiveTask";
			this.superToolTipAux.SetSuperTooltip(this.btnReceiveTask, (SuperTooltipInfo)resources.GetObject("btnReceiveTask.SuperTooltip"));
			this.btnReceiveTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnReceiveTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnReceiveTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnReceiveTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnReceiveTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnSendTask
			// 
			resources.ApplyResources(this.btnSendTask, "btnSendTask");
			this.btnSendTask.Name = "btnSendTask";
			this.superToolTipAux.SetSuperTooltip(this.btnSendTask, (SuperTooltipInfo)resources.GetObject("btnSendTask.SuperTooltip"));
			this.btnSendTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnSendTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSendTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSendTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSendTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnScriptTask
			// 
			resources.ApplyResources(this.btnScriptTask, "btnScriptTask");
			this.btnScriptTask.Name = "btnScriptTask";
			this.superToolTipAux.SetSuperTooltip(this.btnScriptTask, (SuperTooltipInfo)resources.GetObject("btnScriptTask.SuperTooltip"));
			this.btnScriptTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnScriptTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnScriptTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnScriptTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnScriptTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnManualTask
			// 
			resources.ApplyResources(this.btnManualTask, "btnManualTask");
			this.btnManualTask.Name = "btnManualTask";
			this.superToolTipAux.SetSuperTooltip(this.btnManualTask, (SuperTooltipInfo)resources.GetObject("btnManualTask.SuperTooltip"));
			this.btnManualTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnManualTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnManualTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnManualTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnManualTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnBusinessRuleTask
			// 
			resources.ApplyResources(this.btnBusinessRuleTask, "btnBusinessRuleTask");
			this.btnBusinessRuleTask.Name = "btnBusinessRuleTask";
			this.superToolTipAux.SetSuperTooltip(this.btnBusinessRuleTask, (SuperTooltipInfo)resources.GetObject("btnBusinessRuleTask.SuperTooltip"));
			this.btnBusinessRuleTask.Click += new EventHandler(this.StencilItem_Click);
			this.btnBusinessRuleTask.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnBusinessRuleTask.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnBusinessRuleTask.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnBusinessRuleTask.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnSubProcess
			// 
			resources.ApplyResources(this.btnSubProcess, "btnSubProcess");
			this.btnSubProcess.Image = Properties.Resources.NotFound24;
			this.btnSubProcess.Name = "btnSubProcess";
			this.btnSubProcess.SubItems.AddRange(new BaseItem[] {
				this.btnEmbeddedSubProcess,
				this.btnCallActivity});
			this.superToolTipAux.SetSuperTooltip(this.btnSubProcess, (SuperTooltipInfo)resources.GetObject("btnSubProcess.SuperTooltip"));
			this.btnSubProcess.Click += new EventHandler(this.StencilItem_Click);
			this.btnSubProcess.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSubProcess.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSubProcess.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSubProcess.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEmbeddedSubProcess
			// 
			resources.ApplyResources(this.btnEmbeddedSubProcess, "btnEmbeddedSubProcess");
			this.btnEmbeddedSubProcess.Name = "btnEmbeddedSubProcess";
			this.superToolTipAux.SetSuperTooltip(this.btnEmbeddedSubProcess, (SuperTooltipInfo)resources.GetObject("btnEmbeddedSubProcess.SuperTooltip"));
			this.btnEmbeddedSubProcess.Click += new EventHandler(this.StencilItem_Click);
			this.btnEmbeddedSubProcess.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEmbeddedSubProcess.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEmbeddedSubProcess.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEmbeddedSubProcess.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCallActivity
			// 
			resources.ApplyResources(this.btnCallActivity, "btnCallActivity");
			this.btnCallActivity.Name = "btnCallActivity";
			this.superToolTipAux.SetSuperTooltip(this.btnCallActivity, (SuperTooltipInfo)resources.GetObject("btnCallActivity.SuperTooltip"));
			this.btnCallActivity.Click += new EventHandler(this.StencilItem_Click);
			this.btnCallActivity.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnCallActivity.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnCallActivity.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnCallActivity.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnStartEvents
			// 
			resources.ApplyResources(this.btnStartEvents, "btnStartEvents");
			this.btnStartEvents.Image = Properties.Resources.NotFound24;
			this.btnStartEvents.Name = "btnStartEvents";
			this.btnStartEvents.SubItems.AddRange(new BaseItem[] {
				this.btnStart,
				this.btnTimerStart,
				this.btnMessageStart,
				this.btnSignalStart,
				this.btnEscalationStart,
				this.btnConditionalStart,
				this.btnErrorStart,
				this.btnCompensationStart,
				this.btnParallelMultipleStart,
				this.btnMultipleStart});
			this.superToolTipAux.SetSuperTooltip(this.btnStartEvents, (SuperTooltipInfo)resources.GetObject("btnStartEvents.SuperTooltip"));
			this.btnStartEvents.Click += new EventHandler(this.StencilItem_Click);
			this.btnStartEvents.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnStartEvents.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnStartEvents.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnStartEvents.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnStart
			// 
			resources.ApplyResources(this.btnStart, "btnStart");
			this.btnStart.Name = "btnStart";
			this.superToolTipAux.SetSuperTooltip(this.btnStart, (SuperTooltipInfo)resources.GetObject("btnStart.SuperTooltip"));
			this.btnStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnTimerStart
			// 
			resources.ApplyResources(this.btnTimerStart, "btnTimerStart");
			this.btnTimerStart.Name = "btnTimerStart";
			this.superToolTipAux.SetSuperTooltip(this.btnTimerStart, (SuperTooltipInfo)resources.GetObject("btnTimerStart.SuperTooltip"));
			this.btnTimerStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnTimerStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnTimerStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnTimerStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnTimerStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMessageStart
			// 
			resources.ApplyResources(this.btnMessageStart, "btnMessageStart");
			this.btnMessageStart.Name = "btnMessageStart";
			this.superToolTipAux.SetSuperTooltip(this.btnMessageStart, (SuperTooltipInfo)resources.GetObject("btnMessageStart.SuperTooltip"));
			this.btnMessageStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnMessageStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMessageStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMessageStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMessageStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnSignalStart
			// 
			resources.ApplyResources(this.btnSignalStart, "btnSignalStart");
			this.btnSignalStart.Name = "btnSignalStart";
			this.superToolTipAux.SetSuperTooltip(this.btnSignalStart, (SuperTooltipInfo)resources.GetObject("btnSignalStart.SuperTooltip"));
			this.btnSignalStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnSignalStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSignalStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSignalStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSignalStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEscalationStart
			// 
			resources.ApplyResources(this.btnEscalationStart, "btnEscalationStart");
			this.btnEscalationStart.Name = "btnEscalationStart";
			this.superToolTipAux.SetSuperTooltip(this.btnEscalationStart, (SuperTooltipInfo)resources.GetObject("btnEscalationStart.SuperTooltip"));
			this.btnEscalationStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnEscalationStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEscalationStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEscalationStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEscalationStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnConditionalStart
			// 
			resources.ApplyResources(this.btnConditionalStart, "btnConditionalStart");
			this.btnConditionalStart.Name = "btnConditionalStart";
			this.superToolTipAux.SetSuperTooltip(this.btnConditionalStart, (SuperTooltipInfo)resources.GetObject("btnConditionalStart.SuperTooltip"));
			this.btnConditionalStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnConditionalStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnConditionalStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnConditionalStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnConditionalStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnErrorStart
			// 
			resources.ApplyResources(this.btnErrorStart, "btnErrorStart");
			this.btnErrorStart.Name = "btnErrorStart";
			this.superToolTipAux.SetSuperTooltip(this.btnErrorStart, (SuperTooltipInfo)resources.GetObject("btnErrorStart.SuperTooltip"));
			this.btnErrorStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnErrorStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnErrorStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnErrorStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnErrorStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCompensationStart
			// 
			resources.ApplyResources(this.btnCompensationStart, "btnCompensationStart");
			this.btnCompensationStart.Name = "btnCompensationStart";
			this.superToolTipAux.SetSuperTooltip(this.btnCompensationStart, (SuperTooltipInfo)resources.GetObject("btnCompensationStart.SuperTooltip"));
			this.btnCompensationStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnCompensationStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnCompensationStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnCompensationStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnCompensationStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnParallelMultipleStart
			// 
			resources.ApplyResources(this.btnParallelMultipleStart, "btnParallelMultipleStart");
			this.btnParallelMultipleStart.Name = "btnParallelMultipleStart";
			this.superToolTipAux.SetSuperTooltip(this.btnParallelMultipleStart, (SuperTooltipInfo)resources.GetObject("btnParallelMultipleStart.SuperTooltip"));
			this.btnParallelMultipleStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnParallelMultipleStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnParallelMultipleStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnParallelMultipleStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnParallelMultipleStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMultipleStart
			// 
			resources.ApplyResources(this.btnMultipleStart, "btnMultipleStart");
			this.btnMultipleStart.Name = "btnMultipleStart";
			this.superToolTipAux.SetSuperTooltip(this.btnMultipleStart, (SuperTooltipInfo)resources.GetObject("btnMultipleStart.SuperTooltip"));
			this.btnMultipleStart.Click += new EventHandler(this.StencilItem_Click);
			this.btnMultipleStart.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMultipleStart.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMultipleStart.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMultipleStart.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnIntermediateEvents
			// 
			resources.ApplyResources(this.btnIntermediateEvents, "btnIntermediateEvents");
			this.btnIntermediateEvents.Image = Properties.Resources.NotFound24;
			this.btnIntermediateEvents.Name = "btnIntermediateEvents";
			this.btnIntermediateEvents.SubItems.AddRange(new BaseItem[] {
				this.btnEvent,
				this.btnTimerEvent,
				this.btnMessageEvent,
				this.btnSignalEvent,
				this.btnLinkEvent,
				this.btnCompensateEvent,
				this.btnEscalationEvent,
				this.btnConditionalEvent,
				this.btnParallelMultipleEvent,
				this.btnMultipleEvent});
			this.superToolTipAux.SetSuperTooltip(this.btnIntermediateEvents, (SuperTooltipInfo)resources.GetObject("btnIntermediateEvents.SuperTooltip"));
			this.btnIntermediateEvents.Click += new EventHandler(this.StencilItem_Click);
			this.btnIntermediateEvents.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnIntermediateEvents.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnIntermediateEvents.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnIntermediateEvents.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEvent
			// 
			resources.ApplyResources(this.btnEvent, "btnEvent");
			this.btnEvent.Name = "btnEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnEvent, (SuperTooltipInfo)resources.GetObject("btnEvent.SuperTooltip"));
			this.btnEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnTimerEvent
			// 
			resources.ApplyResources(this.btnTimerEvent, "btnTimerEvent");
			this.btnTimerEvent.Name = "btnTimerEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnTimerEvent, (SuperTooltipInfo)resources.GetObject("btnTimerEvent.SuperTooltip"));
			this.btnTimerEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnTimerEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnTimerEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnTimerEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnTimerEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMessageEvent
			// 
			resources.ApplyResources(this.btnMessageEvent, "btnMessageEvent");
			this.btnMessageEvent.Name = "btnMessageEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnMessageEvent, (SuperTooltipInfo)resources.GetObject("btnMessageEvent.SuperTooltip"));
			this.btnMessageEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnMessageEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMessageEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMessageEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMessageEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnSignalEvent
			// 
			resources.ApplyResources(this.btnSignalEvent, "btnSignalEvent");
			this.btnSignalEvent.Name = "btnSignalEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnSignalEvent, (SuperTooltipInfo)resources.GetObject("btnSignalEvent.SuperTooltip"));
			this.btnSignalEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnSignalEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSignalEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSignalEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSignalEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnLinkEvent
			// 
			resources.ApplyResources(this.btnLinkEvent, "btnLinkEvent");
			this.btnLinkEvent.Name = "btnLinkEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnLinkEvent, (SuperTooltipInfo)resources.GetObject("btnLinkEvent.SuperTooltip"));
			this.btnLinkEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnLinkEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnLinkEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnLinkEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnLinkEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCompensateEvent
			// 
			resources.ApplyResources(this.btnCompensateEvent, "btnCompensateEvent");
			this.btnCompensateEvent.Name = "btnCompensateEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnCompensateEvent, (SuperTooltipInfo)resources.GetObject("btnCompensateEvent.SuperTooltip"));
			this.btnCompensateEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnCompensateEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnCompensateEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnCompensateEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnCompensateEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEscalationEvent
			// 
			resources.ApplyResources(this.btnEscalationEvent, "btnEscalationEvent");
			this.btnEscalationEvent.Name = "btnEscalationEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnEscalationEvent, (SuperTooltipInfo)resources.GetObject("btnEscalationEvent.SuperTooltip"));
			this.btnEscalationEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnEscalationEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEscalationEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEscalationEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEscalationEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnConditionalEvent
			// 
			resources.ApplyResources(this.btnConditionalEvent, "btnConditionalEvent");
			this.btnConditionalEvent.Name = "btnConditionalEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnConditionalEvent, (SuperTooltipInfo)resources.GetObject("btnConditionalEvent.SuperTooltip"));
			this.btnConditionalEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnConditionalEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnConditionalEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnConditionalEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnConditionalEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnParallelMultipleEvent
			// 
			resources.ApplyResources(this.btnParallelMultipleEvent, "btnParallelMultipleEvent");
			this.btnParallelMultipleEvent.Name = "btnParallelMultipleEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnParallelMultipleEvent, (SuperTooltipInfo)resources.GetObject("btnParallelMultipleEvent.SuperTooltip"));
			this.btnParallelMultipleEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnParallelMultipleEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnParallelMultipleEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnParallelMultipleEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnParallelMultipleEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMultipleEvent
			// 
			resources.ApplyResources(this.btnMultipleEvent, "btnMultipleEvent");
			this.btnMultipleEvent.Name = "btnMultipleEvent";
			this.superToolTipAux.SetSuperTooltip(this.btnMultipleEvent, (SuperTooltipInfo)resources.GetObject("btnMultipleEvent.SuperTooltip"));
			this.btnMultipleEvent.Click += new EventHandler(this.StencilItem_Click);
			this.btnMultipleEvent.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMultipleEvent.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMultipleEvent.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMultipleEvent.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEndEvents
			// 
			resources.ApplyResources(this.btnEndEvents, "btnEndEvents");
			this.btnEndEvents.Image = Properties.Resources.NotFound24;
			this.btnEndEvents.Name = "btnEndEvents";
			this.btnEndEvents.SubItems.AddRange(new BaseItem[] {
				this.btnEnd,
				this.btnTerminateEnd,
				this.btnMessageEnd,
				this.btnSignalEnd,
				this.btnCompensateEnd,
				this.btnEscalationEnd,
				this.btnErrorEnd,
				this.btnCancelEnd,
				this.btnMultipleEnd});
			this.superToolTipAux.SetSuperTooltip(this.btnEndEvents, (SuperTooltipInfo)resources.GetObject("btnEndEvents.SuperTooltip"));
			this.btnEndEvents.Click += new EventHandler(this.StencilItem_Click);
			this.btnEndEvents.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEndEvents.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEndEvents.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEndEvents.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEnd
			// 
			resources.ApplyResources(this.btnEnd, "btnEnd");
			this.btnEnd.Name = "btnEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnEnd, (SuperTooltipInfo)resources.GetObject("btnEnd.SuperTooltip"));
			this.btnEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnTerminateEnd
			// 
			resources.ApplyResources(this.btnTerminateEnd, "btnTerminateEnd");
			this.btnTerminateEnd.Name = "btnTerminateEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnTerminateEnd, (SuperTooltipInfo)resources.GetObject("btnTerminateEnd.SuperTooltip"));
			this.btnTerminateEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnTerminateEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnTerminateEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnTerminateEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnTerminateEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMessageEnd
			// 
			resources.ApplyResources(this.btnMessageEnd, "btnMessageEnd");
			this.btnMessageEnd.Name = "btnMessageEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnMessageEnd, (SuperTooltipInfo)resources.GetObject("btnMessageEnd.SuperTooltip"));
			this.btnMessageEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnMessageEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMessageEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMessageEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMessageEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnSignalEnd
			// 
			resources.ApplyResources(this.btnSignalEnd, "btnSignalEnd");
			this.btnSignalEnd.Name = "btnSignalEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnSignalEnd, (SuperTooltipInfo)resources.GetObject("btnSignalEnd.SuperTooltip"));
			this.btnSignalEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnSignalEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnSignalEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnSignalEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnSignalEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCompensateEnd
			// 
			resources.ApplyResources(this.btnCompensateEnd, "btnCompensateEnd");
			this.btnCompensateEnd.Name = "btnCompensateEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnCompensateEnd, (SuperTooltipInfo)resources.GetObject("btnCompensateEnd.SuperTooltip"));
			this.btnCompensateEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnCompensateEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnCompensateEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnCompensateEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnCompensateEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEscalationEnd
			// 
			resources.ApplyResources(this.btnEscalationEnd, "btnEscalationEnd");
			this.btnEscalationEnd.Name = "btnEscalationEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnEscalationEnd, (SuperTooltipInfo)resources.GetObject("btnEscalationEnd.SuperTooltip"));
			this.btnEscalationEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnEscalationEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEscalationEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEscalationEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEscalationEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnErrorEnd
			// 
			resources.ApplyResources(this.btnErrorEnd, "btnErrorEnd");
			this.btnErrorEnd.Name = "btnErrorEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnErrorEnd, (SuperTooltipInfo)resources.GetObject("btnErrorEnd.SuperTooltip"));
			this.btnErrorEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnErrorEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnErrorEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnErrorEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnErrorEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnCancelEnd
			// 
			resources.ApplyResources(this.btnCancelEnd, "btnCancelEnd");
			this.btnCancelEnd.Name = "btnCancelEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnCancelEnd, (SuperTooltipInfo)resources.GetObject("btnCancelEnd.SuperTooltip"));
			this.btnCancelEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnCancelEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnCancelEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnCancelEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnCancelEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnMultipleEnd
			// 
			resources.ApplyResources(this.btnMultipleEnd, "btnMultipleEnd");
			this.btnMultipleEnd.Name = "btnMultipleEnd";
			this.superToolTipAux.SetSuperTooltip(this.btnMultipleEnd, (SuperTooltipInfo)resources.GetObject("btnMultipleEnd.SuperTooltip"));
			this.btnMultipleEnd.Click += new EventHandler(this.StencilItem_Click);
			this.btnMultipleEnd.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnMultipleEnd.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnMultipleEnd.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnMultipleEnd.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnGateways
			// 
			resources.ApplyResources(this.btnGateways, "btnGateways");
			this.btnGateways.Image = Properties.Resources.NotFound24;
			this.btnGateways.Name = "btnGateways";
			this.btnGateways.SubItems.AddRange(new BaseItem[] {
				this.btnDataBased,
				this.btnParallel,
				this.btnInclusive,
				this.btnEventBased,
				this.btnExclusiveEventBased,
				this.btnParallelEventBased,
				this.btnComplex});
			this.superToolTipAux.SetSuperTooltip(this.btnGateways, (SuperTooltipInfo)resources.GetObject("btnGateways.SuperTooltip"));
			this.btnGateways.Click += new EventHandler(this.StencilItem_Click);
			this.btnGateways.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnGateways.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnGateways.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnGateways.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnDataBased
			// 
			resources.ApplyResources(this.btnDataBased, "btnDataBased");
			this.btnDataBased.Name = "btnDataBased";
			this.superToolTipAux.SetSuperTooltip(this.btnDataBased, (SuperTooltipInfo)resources.GetObject("btnDataBased.SuperTooltip"));
			this.btnDataBased.Click += new EventHandler(this.StencilItem_Click);
			this.btnDataBased.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnDataBased.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnDataBased.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnDataBased.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnParallel
			// 
			resources.ApplyResources(this.btnParallel, "btnParallel");
			this.btnParallel.Name = "btnParallel";
			this.superToolTipAux.SetSuperTooltip(this.btnParallel, (SuperTooltipInfo)resources.GetObject("btnParallel.SuperTooltip"));
			this.btnParallel.Click += new EventHandler(this.StencilItem_Click);
			this.btnParallel.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnParallel.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnParallel.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnParallel.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnInclusive
			// 
			resources.ApplyResources(this.btnInclusive, "btnInclusive");
			this.btnInclusive.Name = "btnInclusive";
			this.superToolTipAux.SetSuperTooltip(this.btnInclusive, (SuperTooltipInfo)resources.GetObject("btnInclusive.SuperTooltip"));
			this.btnInclusive.Click += new EventHandler(this.StencilItem_Click);
			this.btnInclusive.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnInclusive.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnInclusive.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnInclusive.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnEventBased
			// 
			resources.ApplyResources(this.btnEventBased, "btnEventBased");
			this.btnEventBased.Name = "btnEventBased";
			this.superToolTipAux.SetSuperTooltip(this.btnEventBased, (SuperTooltipInfo)resources.GetObject("btnEventBased.SuperTooltip"));
			this.btnEventBased.Click += new EventHandler(this.StencilItem_Click);
			this.btnEventBased.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnEventBased.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnEventBased.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnEventBased.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnExclusiveEventBased
			// 
			resources.ApplyResources(this.btnExclusiveEventBased, "btnExclusiveEventBased");
			this.btnExclusiveEventBased.Name = "btnExclusiveEventBased";
			this.superToolTipAux.SetSuperTooltip(this.btnExclusiveEventBased, (SuperTooltipInfo)resources.GetObject("btnExclusiveEventBased.SuperTooltip"));
			this.btnExclusiveEventBased.Click += new EventHandler(this.StencilItem_Click);
			this.btnExclusiveEventBased.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnExclusiveEventBased.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnExclusiveEventBased.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnExclusiveEventBased.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnParallelEventBased
			// 
			resources.ApplyResources(this.btnParallelEventBased, "btnParallelEventBased");
			this.btnParallelEventBased.Name = "btnParallelEventBased";
			this.superToolTipAux.SetSuperTooltip(this.btnParallelEventBased, (SuperTooltipInfo)resources.GetObject("btnParallelEventBased.SuperTooltip"));
			this.btnParallelEventBased.Click += new EventHandler(this.StencilItem_Click);
			this.btnParallelEventBased.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnParallelEventBased.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnParallelEventBased.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnParallelEventBased.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// btnComplex
			// 
			resources.ApplyResources(this.btnComplex, "btnComplex");
			this.btnComplex.Name = "btnComplex";
			this.superToolTipAux.SetSuperTooltip(this.btnComplex, (SuperTooltipInfo)resources.GetObject("btnComplex.SuperTooltip"));
			this.btnComplex.Click += new EventHandler(this.StencilItem_Click);
			this.btnComplex.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			this.btnComplex.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			this.btnComplex.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);
			this.btnComplex.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			// 
			// superToolTipAux
			// 
			this.superToolTipAux.DefaultFont = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.superToolTipAux.LicenseKey = "DOTNETBAR-LICENSE-KEY";
			this.superToolTipAux.BeforeTooltipDisplay += new SuperTooltipEventHandler(this.SuperToolTipAux_BeforeTooltipDisplay);
			// 
			// BpmnStencil
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panStencil);
			this.Name = "BpmnStencil";
			this.superToolTipAux.SetSuperTooltip(this, (SuperTooltipInfo)resources.GetObject("$this.SuperTooltip"));
			this.panStencil.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region Events
		/// <summary>
		/// Initializes the control
		/// </summary>
		private void InitializeControl()
		{
			//Flow elements
			this.LoadButtonImage(this.btnTask);
			// LoadButtonImage recurses into SubItems, so the call for btnTask also sets images on
			// every task variant below it.
			this.LoadButtonImage(this.btnSubProcess);
			this.LoadButtonImage(this.btnCallActivity);

			this.LoadButtonImage(this.btnStartEvents);
			this.LoadButtonImage(this.btnIntermediateEvents);
			this.LoadButtonImage(this.btnEndEvents);

			this.LoadButtonImage(this.btnGateways);
            this.LoadButtonImage(this.btnDataObject);
            this.LoadButtonImage(this.btnDataStore);

			//Artifacts
			this.LoadButtonImage(this.btnGroup);
			// btnCustom is not passed here, so it keeps its designer image; custom artifact
			// buttons get their images from their CustomArtifactType instead.
			this.LoadButtonImage(this.btnAnnotation);
            this.LoadButtonImage(this.btnImage);
            this.LoadButtonImage(this.btnHeader);
            this.LoadButtonImage(this.btnFormattedText);

			//Swimlanes
			this.LoadButtonImage(this.btnPool);
			this.LoadButtonImage(this.btnLane);
			this.LoadButtonImage(this.btnMilestone);

			//Connect elements
			this.LoadButtonImage(this.btnSequenceFlow);
			this.LoadButtonImage(this.btnAssociation);
			this.LoadButtonImage(this.btnMessageFlow);

			//Tooltip
			SetToolTipInfo(this.rbFlow);
			// Rebuilds tooltips from each button's Text and Tooltip, covering top-level buttons
			// and one level of sub-items.
			SetToolTipInfo(this.rbData);	
			SetToolTipInfo(this.rbArtifacts);
			SetToolTipInfo(this.rbConnecting);
			SetToolTipInfo(this.rbSwimlane);
		}

		[Category("Stencil Items")]
		public event EventHandler<StencilItemEventArgs> ItemMouseDown;

		[Category("Stencil Items")]
		public event EventHandler<StencilItemEventArgs> ItemClick;

		[Category("Stencil Items")]
		public event EventHandler<StencilItemEventArgs> ItemDoubleClick;

		[Category("Stencil Items")]
		public event EventHandler NewCustomArtifactTypeClick;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the type of the diagram.
		/// </summary>
		/// <value>
		/// The type of the diagram.
		/// </value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramContext DiagramContext
        {
			get { return this._diagramContext; }
			set 
			{
				this._diagramContext = value;

				// Re-running the current mode applies the new context's IsValid filter to the
				// buttons straight away.
				this.SetUserMode(this._userMode);
			}
		}
		#endregion

		#region Event Handlers
		protected virtual void OnItemMouseDown(StencilItemEventArgs stencilItemEventArgs)
		{
			// Nothing is raised when no handler is subscribed; the same pattern is used by the
			// other On* methods.
			if (this.ItemMouseDown != null)
			{
				this.ItemMouseDown(this, stencilItemEventArgs);
			}
		}

		protected virtual void OnItemClick(StencilItemEventArgs stencilItemEventArgs)
		{
			if (this.ItemClick != null)
			{
				this.ItemClick(this, stencilItemEventArgs);
			}
		}

		protected virtual void OnItemDoubleClick(StencilItemEventArgs stencilItemEventArgs)
		{
			if (this.ItemDoubleClick != null)
			{
				this.ItemDoubleClick(this, stencilItemEventArgs);
			}
		}

		protected virtual void OnNewCustomArtifactTypeClick()
		{
			if (this.NewCustomArtifactTypeClick != null)
			{
				// Handlers receive null rather than EventArgs.Empty, so they must not dereference
				// the args.
				this.NewCustomArtifactTypeClick(this, null);
			}
		}

		private void NewCustomArtifactType_Click(object sender, EventArgs e)
		{
			this.OnNewCustomArtifactTypeClick();
		}

		private void StencilItem_MouseDown(object sender, MouseEventArgs e)
		{
			ButtonItem item = sender as ButtonItem;
			// Only the left button raises ItemMouseDown; other buttons leave the item untouched.
			if (item != null && e.Button == MouseButtons.Left)
			{
				this.OnItemMouseDown(new StencilItemEventArgs(this.GetItemType(item.Name, item)));
				// Switches hot tracking to plain colour while the item is pressed;
				// StencilItem_MouseHover sets it back to Default.
				item.HotTrackingStyle = eHotTrackingStyle.Color;
			}
		}

		private void StencilItem_MouseHover(object sender, EventArgs e)
		{
			ButtonItem item = sender as ButtonItem;
			if (item != null)
			{
				item.HotTrackingStyle = eHotTrackingStyle.Default;
			}
		}

		private void StencilItem_MouseLeave(object sender, EventArgs e)
		{
		}

		private void StencilItem_Click(object sender, EventArgs e)
		{
			ButtonItem item = sender as ButtonItem;
			if (item != null)
			{
				this.OnItemClick(new StencilItemEventArgs(this.GetItemType(item.Name, item)));
			}
		}

		private void StencilItem_DoubleClick(object sender, EventArgs e)
		{
			ButtonItem item = sender as ButtonItem;
			if (item != null)
			{
				this.OnItemDoubleClick(new StencilItemEventArgs(this.GetItemType(item.Name, item)));
			}
		}

		private void SuperToolTipAux_BeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
		{
			BaseItem item = e.Source as BaseItem;
			// The tooltip keeps the mouse's vertical position, and only X is computed.
			Point mousePosition = Control.MousePosition;
			int width = this.Width;

			//Place the tooltip beside the expanded category
			if (item.Parent is ButtonItem && item.Parent.Expanded)
			{
				// For a child of an expanded category, the width of the first sibling's display
				// rectangle is used instead of the control width, so the tooltip clears the
				// dropped-down list.
				width = item.Parent.SubItems[0].DisplayRectangle.Width;
			}

			Point origin = this.PointToScreen(new Point(0, 0));
			// Worked example: control origin at screen X 100 and width 200 places the tooltip at X
			// 280, which is 20 pixels inside the right edge.
			e.Location = new Point(origin.X + width - 20, mousePosition.Y);
		}
		#endregion

		#region Helper Methods
		private void EnableDisableItems(bool bEnable)
		{
			// Layout and paint stay suspended across all five bars, so the panel re-lays out and
			// repaints once instead of per bar.
			this.SuspendLayout();
			this.panStencil.SuspendPaint = true;
			this.panStencil.SuspendLayout();

			this.EnableDisableItems(this.rbFlow, bEnable);
			this.EnableDisableItems(this.rbData, bEnable);
			this.EnableDisableItems(this.rbArtifacts, bEnable);
			this.EnableDisableItems(this.rbSwimlane, bEnable);
			this.EnableDisableItems(this.rbConnecting, bEnable);

			this.panStencil.ResumeLayout();
			this.panStencil.SuspendPaint = false;
			this.ResumeLayout();
		}

		private void EnableDisableItems(RibbonBar ribbonBar, bool bEnable)
		{
			// The bar is hidden first and shown again only if at least one top-level button ends
			// up visible; a bar whose buttons are all rejected stays hidden.
			ribbonBar.Visible = false;

			int barItemVisibleCount = 0;
			// Only the first item is inspected and must be an ItemContainer; a bar whose first
			// item is anything else counts zero visible and stays hidden.
			ItemContainer itemContainer = ribbonBar.Items[0] as ItemContainer;
			if (itemContainer != null)
			{
				// Every sub-item must be a ButtonItem, or the foreach cast throws
				// InvalidCastException.
				foreach (ButtonItem item in itemContainer.SubItems)
				{
					if (this._diagramContext != null)
					{
						//Category Category
						ElementDescriptor element = (GetItemType(item.Name, item));
						// A top-level button is shown only if the context accepts the element it
						// maps to, such as NoneStart for btnStartEvents.
						item.Visible = (this._diagramContext.IsValid(element));
					}
					if (bEnable)
					{
						if (this._diagramContext != null)
						{
							//Check if one child is visible
							int counter = 0;
							// In advanced mode each child is filtered too, and a category is
							// forced visible when any child is valid. Example: NoneStart rejected
							// but TimerStart accepted keeps btnStartEvents shown.
							foreach (ButtonItem categoryChild in item.SubItems)
							{
								ElementDescriptor elementCategoy = (GetItemType(categoryChild.Name, categoryChild));
								categoryChild.Visible = (this._diagramContext.IsValid(elementCategoy));
								if (categoryChild.Visible)
									counter += 1;
							}
							//Compensate the category is visible
							if (counter > 0) item.Visible = true;

						}
						// Advanced mode lets categories drop down their variants.
						item.ShowSubItems = (true);
					}
					else
					{
						// In basic mode categories cannot expand, and child visibility is left as
						// it was rather than recomputed.
						item.ShowSubItems = (bEnable);
					}

					if (item.Visible)
					{
						barItemVisibleCount += 1;
					}
				}
			}

			if (barItemVisibleCount > 0)
			{
				// The bar is resized only when something is visible; hidden bars keep their
				// previous size.
				this.SetBarSize(ribbonBar, barItemVisibleCount);
				ribbonBar.Visible = true;
			}
		}

		private ElementDescriptor GetItemType(string itemName, BaseItem sender)
		{
			// Options default to None, and Type keeps the constructor's value for names no case
			// matches, such as btnCustom or btnNewCustomArtifactType.
			ElementDescriptor elementToReturn = new ElementDescriptor();
			elementToReturn.Options = ElementTypeOptions.None;

			// Custom buttons are named "btnCustomArtifact|" plus an Id, which matches no case. The
			// Tag check renames them to "btnCustomArtifact" so they reach the custom branch, and
			// it runs before the switch for that reason.
			CustomArtifactType customArtifactType = sender.Tag as CustomArtifactType;
			if (customArtifactType != null)
			{
				itemName = "btnCustomArtifact";
			}

			switch (itemName)
			{
				case "btnDataObject": elementToReturn.Type = ElementType.DataObject; break;
                        case "btnDataStore": elementToReturn.Type = ElementType.DataStoreReference; break;
					case "btnGroup": elementToReturn.Type = ElementType.Group; break;
					case "btnAnnotation": elementToReturn.Type = ElementType.TextAnnotation; break;
					case "btnImage": elementToReturn.Type = ElementType.ImageArtifact; break;
					case "btnHeader": elementToReturn.Type = ElementType.Header; break;
					case "btnFormattedText": elementToReturn.Type = ElementType.FormattedTextArtifact; break;
					case "btnCustomArtifact":
					elementToReturn.Type = ElementType.CustomArtifact;
					// Relies on customArtifactType being non-null, which holds because this case
					// is reached only through the Tag rename above.
					elementToReturn.CustomArtifactTypeId = customArtifactType.Id; break;

					case "btnPool": elementToReturn.Type = ElementType.Participant; break;
					case "btnLane": elementToReturn.Type = ElementType.Lane; break;
					case "btnMilestone": elementToReturn.Type = ElementType.Milestone; break;

					case "btnSequenceFlow": elementToReturn.Type = ElementType.SequenceFlow; break;
					case "btnMessageFlow": elementToReturn.Type = ElementType.MessageFlow; break;
					case "btnAssociation": elementToReturn.Type = ElementType.Association; break;

                    // Category buttons share a case with their default child, so using the
                    // category itself yields that element. btnTask gives AbstractTask, btnGateways
                    // gives ExclusiveGateway, and btnStartEvents gives NoneStart.
                    case "btnTask":
					case "btnNoneTask":			elementToReturn.Type = ElementType.AbstractTask;			break;
					case "btnUserTask":			elementToReturn.Type = ElementType.UserTask;			break;
					case "btnServiceTask":		elementToReturn.Type = ElementType.ServiceTask;			break;
					case "btnReceiveTask":		elementToReturn.Type = ElementType.ReceiveTask;			break;
					case "btnSendTask":			elementToReturn.Type = ElementType.SendTask;			break;
					case "btnScriptTask":		elementToReturn.Type = ElementType.ScriptTask;			break;
					case "btnManualTask":		elementToReturn.Type = ElementType.ManualTask;			break;
					case "btnBusinessRuleTask": elementToReturn.Type = ElementType.BusinessRuleTask;	break; 

                    case "btnSubProcess":
					case "btnEmbeddedSubProcess": elementToReturn.Type = ElementType.SubProcess;		break;
					case "btnCallActivity":	    elementToReturn.Type = ElementType.CallActivity;		break;			

                    case "btnGateways":
					case "btnDataBased": elementToReturn.Type = ElementType.ExclusiveGateway;		break;
					case "btnEventBased": elementToReturn.Type = ElementType.EventBasedGateway;		break;
					case "btnInclusive":  elementToReturn.Type = ElementType.InclusiveGateway;		break;
					case "btnComplex":	elementToReturn.Type = ElementType.ComplexGateway;		break;
					case "btnParallel":	elementToReturn.Type = ElementType.ParallelGateway;		break;
					case "btnParallelEventBased": elementToReturn.Type = ElementType.EventBasedGatewayParallel;		break;
					case "btnExclusiveEventBased": elementToReturn.Type = ElementType.EventBasedGatewayExclusive;		break; 

                    case "btnStartEvents":
					case "btnStart": elementToReturn.Type = ElementType.NoneStart;				break;
					case "btnMessageStart": elementToReturn.Type = ElementType.MessageStart;		break;
					case "btnTimerStart": elementToReturn.Type = ElementType.TimerStart;			break;
					case "btnConditionalStart": elementToReturn.Type = ElementType.ConditionalStart;	break;
					case "btnSignalStart": elementToReturn.Type = ElementType.SignalStart;			break;
					case "btnMultipleStart": elementToReturn.Type = ElementType.MultipleStart;		break;
					case "btnParallelMultipleStart": elementToReturn.Type = ElementType.ParallelMultipleStart;	break;
					case "btnCompensationStart": elementToReturn.Type = ElementType.CompensationStart;break;
					case "btnErrorStart": elementToReturn.Type = ElementType.ErrorStart;			break;
					case "btnEscalationStart": elementToReturn.Type = ElementType.EscalationStart;		break;

                    case "btnIntermediateEvents":
					// btnEvent, btnCompensateEvent and btnEscalationEvent are marked
					// IntermediateEventThrow; every other intermediate event keeps Options None.
					case "btnEvent": elementToReturn.Options = ElementTypeOptions.IntermediateEventThrow; elementToReturn.Type = ElementType.NoneIntermediate; break; 
					case "btnMessageEvent": elementToReturn.Type = ElementType.MessageIntermediate;		break;
					case "btnTimerEvent": elementToReturn.Type = ElementType.TimerIntermediate;			break;
					case "btnCompensateEvent": elementToReturn.Options = ElementTypeOptions.IntermediateEventThrow; elementToReturn.Type = ElementType.CompensationIntermediate;		break;
					case "btnConditionalEvent": elementToReturn.Type = ElementType.ConditionalIntermediate;	break;
					case "btnLinkEvent": elementToReturn.Type = ElementType.LinkIntermediate;				break;
					case "btnSignalEvent": elementToReturn.Type = ElementType.SignalIntermediate;			break;
					case "btnMultipleEvent": elementToReturn.Type = ElementType.MultipleIntermediate;		break;
					case "btnParallelMultipleEvent": elementToReturn.Type = ElementType.ParallelMultipleIntermediate;	break;
					case "btnEscalationEvent": elementToReturn.Options = ElementTypeOptions.IntermediateEventThrow; elementToReturn.Type = ElementType.EscalationIntermediate;		break;

                    case "btnEndEvents":
					case "btnEnd": elementToReturn.Type = ElementType.NoneEnd;				break;
					case "btnMessageEnd": elementToReturn.Type = ElementType.MessageEnd;		break;
					case "btnErrorEnd": elementToReturn.Type = ElementType.ErrorEnd;			break;
					case "btnCancelEnd": elementToReturn.Type = ElementType.CancelEnd;		break;
					case "btnCompensateEnd": elementToReturn.Type = ElementType.CompensationEnd;		break;
					case "btnSignalEnd": elementToReturn.Type = ElementType.SignalEnd;			break;
					case "btnTerminateEnd": elementToReturn.Type = ElementType.TerminateEnd;		break;
					case "btnMultipleEnd": elementToReturn.Type = ElementType.MultipleEnd;		break;
					case "btnEscalationEnd": elementToReturn.Type = ElementType.EscalationEnd;		break;
			}

			return elementToReturn;
		}

		private void LoadButtonImage(ButtonItem button)
		{
			ElementDescriptor elementType = this.GetItemType(button.Name, button);

			// Image is chosen by the mapped descriptor, not by the button, so buttons sharing a
			// case (for example btnGateways and btnDataBased) get the same image.
			button.Image = ShapeTypeUtil.Load24(elementType);

			foreach (ButtonItem subButton in button.SubItems)
			{
				this.LoadButtonImage(subButton);
			}
		}

		/// <summary>
		/// Sets bar size
		/// </summary>
		/// <param name="ribbonBar"></param>
		/// <param name="barItemVisibleCount"></param>
		private void SetBarSize(RibbonBar ribbonBar, int barItemVisibleCount)
		{
			// Height is 30.5 pixels per visible button plus 25, truncated before adding. Example:
			// 3 visible buttons gives (int)91.5 = 91, plus 25 = 116. Width is unchanged.
			Size barSize = new Size(ribbonBar.Width, (int)(30.5 * barItemVisibleCount) + 25);
			// Assigning only on change avoids a needless resize and layout pass.
			if (barSize != ribbonBar.Size)
			{
				ribbonBar.Size = barSize;
			}
		}

		private void OrientateBar(ItemContainer ic, RibbonBar rb,DockStyle eDockStyle, eOrientation eOrient)
		{
			ic.LayoutOrientation = eOrient;
			rb.Dock = eDockStyle;

			{
				// Switching orientation swaps minimum width and height, adding or removing 120 on
				// the long side, and pins the maximum to the same size. Example: minimum 50x200
				// made horizontal becomes 320x50, and made vertical again returns to 50x200.
				if (eOrient == eOrientation.Horizontal)
				{
					// Only swaps when the bar is still shaped for the other orientation, so
					// repeated calls with the same orientation do nothing.
					if (rb.MinimumSize.Width < rb.MinimumSize.Height)
					{
						rb.MinimumSize = new Size(rb.MinimumSize.Height+120, rb.MinimumSize.Width);
						rb.MaximumSize = rb.MinimumSize;
					}
				}

				if (eOrient == eOrientation.Vertical)
				{
					if (rb.MinimumSize.Height < rb.MinimumSize.Width)
					{
						rb.MinimumSize = new Size(rb.MinimumSize.Height, rb.MinimumSize.Width - 120);
						rb.MaximumSize = rb.MinimumSize;
					}
				}
			}
		}


		private void SetToolTipInfo(RibbonBar rbBar)
		{
			// Expects the first item to be an ItemContainer; otherwise itemContainer is null and
			// the loop throws.
			ItemContainer itemContainer = rbBar.Items[0] as ItemContainer;

			foreach (ButtonItem item in itemContainer.SubItems)
			{
				SuperTooltipInfo superTooltip = new SuperTooltipInfo(item.Text, string.Empty, item.Tooltip, null, null, eTooltipColor.Default, true, false, new Size(0, 0));
				superToolTipAux.SetSuperTooltip(item, superTooltip);

				//Set Category likewise
				if (item.SubItems.Count > 0)
				{
					foreach (ButtonItem subItem in item.SubItems)
					{
						SuperTooltipInfo superTooltipCategory = new SuperTooltipInfo(subItem.Text, string.Empty, subItem.Tooltip, null, null, eTooltipColor.Default, true, false, new Size(0, 0));
						superToolTipAux.SetSuperTooltip(subItem, superTooltipCategory);
					}
				}
						
			}
		}

		/// <summary>
		/// Adds a new custom artifact button
		/// </summary>
		/// <param name="customArtifactType">The custom artifact</param>
		public void AddNewCustomArtifactButton(CustomArtifactType customArtifactType)
		{
			// The "|Id" suffix keeps names unique per artifact type. GetItemType ignores the name
			// and keys on the Tag instead.
			ButtonItem item = new ButtonItem("btnCustomArtifact|" + customArtifactType.Id.ToString(),
				customArtifactType.Name);

			item.Image = BitmapUtil.ResizeImage(customArtifactType.Image, new SizeF(24, 24));
			// The Tag carries the artifact so GetItemType can set CustomArtifactTypeId, and
			// ResetCustomArtifactButtons can match buttons by Id.
			item.Tag = customArtifactType;
			// Only MouseDown, hover, double-click and leave handlers are attached here, so these
			// buttons raise ItemMouseDown and ItemDoubleClick but not ItemClick.
			item.MouseDown += new MouseEventHandler(this.StencilItem_MouseDown);
			item.MouseHover += new EventHandler(this.StencilItem_MouseHover);
			item.DoubleClick += new EventHandler(this.StencilItem_DoubleClick);
			item.MouseLeave += new EventHandler(this.StencilItem_MouseLeave);

			// add the new button at the last position.
			this.btnCustom.SubItems.Insert(this.btnCustom.SubItems.Count - 1, item);
		}

		public void SetBASControlsVisibility(bool isVisible)
		{
			// Sets Visible directly. A later EnableDisableItems with a non-null context recomputes
			// btnPool and btnMessageFlow always, and the sub-items only in advanced mode.
			this.btnNoneTask.Visible = isVisible;
			this.btnConditionalStart.Visible = isVisible;
			this.btnMultipleStart.Visible = isVisible;
			this.btnCompensateEvent.Visible = isVisible;
			this.btnConditionalEvent.Visible = isVisible;
			this.btnMultipleEvent.Visible = isVisible;
			this.btnCompensateEnd.Visible = isVisible;
			this.btnMultipleEnd.Visible = isVisible;
			this.btnPool.Visible = isVisible;
			this.btnMessageFlow.Visible = isVisible;
		}

		/// <summary>
		/// Sets the button properties
		/// </summary>
		/// <param name="buttonName">The button name to be changed</param>
		/// <param name="text">The new button text</param>
		/// <param name="tooltip">The new button tooltip</param>
		/// <param name="isSubItem">The button is subitem or not</param>
		public void SetButtonProperties(string buttonName, string text, string tooltip, bool isSubItem)
		{
			// Only buttons under icFlow are searched; a name that is not found leaves everything
			// unchanged.
			SuperTooltipInfo superTooltip = new SuperTooltipInfo(text,
													string.Empty,
													tooltip,
													null, null, eTooltipColor.Default, true, false, new Size(0, 0));
			if (isSubItem == false)
			{
				// With isSubItem false, only top-level flow categories are matched, and the first
				// match wins.
				foreach (ButtonItem item in this.icFlow.SubItems)
				{
					if (item.Name == buttonName)
					{
						item.Text = text;
						item.Tooltip = tooltip;
						this.superToolTipAux.SetSuperTooltip(item, superTooltip);
						break;
					}
				}
			}
			else
			{
				bool bFound = false;
				// With isSubItem true, the search goes exactly one level down inside each category
				// and stops at the first match.
				foreach (ButtonItem categoryGroup in this.icFlow.SubItems)
				{
					//Look into all subitems
					if (categoryGroup.SubItems.Count > 0)
					{
						foreach (ButtonItem item in categoryGroup.SubItems)
						{
							if (item.Name == buttonName)
							{
								item.Text = text;
								item.Tooltip = tooltip;
								this.superToolTipAux.SetSuperTooltip(item, superTooltip);
								bFound = true;
								break;
							}
						}
					}

					//Skip futher iterations
					if (bFound) break;
				}
			}
		}

		/// <summary>
		/// Resets the custom artifact buttons
		/// </summary>
		/// <param name="collection">The collection</param>
		/// <remarks>It raises the "Destroy" event on buttons which are not present
		/// in the collection. It is recommended you release reference to the been released buttons,
		/// otherwise a memory leak of the element is caused.
		/// </remarks>
		public void ResetCustomArtifactButtons(CustomArtifactTypeCollection collection)
		{
			this.btnCustom.SuspendLayout = true;
			this.SuspendLayout();

			// Collects every custom button except the add-new-type button. Matches are removed
			// from this list as they are reused, so whatever remains at the end belongs to
			// artifacts no longer in the collection.
			List<ButtonItem> lst = new List<ButtonItem>();

			try
			{
				foreach (ButtonItem item in this.btnCustom.SubItems)
				{
					// ignore the "new custom" button.
					if (item.Name != "btnNewCustomArtifactType")
					{
						lst.Add(item);
					}
				}

				foreach (ButtonItem item in lst)
				{
					// Removal is done in a second loop because the SubItems collection cannot be
					// modified while it is being enumerated.
					this.btnCustom.SubItems.Remove(item);
				}

				foreach (CustomArtifactType artifact in collection)
				{
					// Buttons are matched by artifact Id. With duplicate Ids in the collection,
					// the first reuses the old button and the second creates a new one, since the
					// match was already taken off the list.
					ButtonItem buttonItem = lst.Find(
						delegate(ButtonItem bi)
						{
							CustomArtifactType tag = bi.Tag as CustomArtifactType;
							if (tag == null)
							{
								return false;
							}

							return tag.Id.CompareTo(artifact.Id) == 0;
						});

					if (buttonItem != null)
					{
						// Inserting at Count - 1 keeps the add-new-type button last and puts the
						// buttons in collection order.
						this.btnCustom.SubItems.Insert
							(this.btnCustom.SubItems.Count - 1, buttonItem);
						buttonItem.Text = artifact.Name;
						// Reused buttons are refreshed so renamed or re-imaged artifacts show
						// their current Name and Image.
						buttonItem.Image = BitmapUtil.ResizeImage(artifact.Image, new SizeF(24, 24));
						buttonItem.Tag = artifact;
						lst.Remove(buttonItem);
					}
					else
					{
						this.AddNewCustomArtifactButton(artifact);
					}
				}

				// Destroy the buttons created for elements which were deleted.
				foreach (ButtonItem item in lst)
				{
					// The Tag is cleared before Dispose so the discarded button no longer
					// references its artifact.
					item.Tag = null;
					item.Dispose();
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				lst.Clear();
				lst = null;

				// Runs even when the exception is rethrown, so btnCustom and the control never
				// stay layout-suspended.
				this.btnCustom.SuspendLayout = false;
				this.ResumeLayout();
			}
		}

		public void SetUserMode(UserMode userMode)
		{
			this._userMode = userMode;
			// Only Basic and Advanced change visibility; any other value is stored without
			// touching the buttons.
			switch (this._userMode)
			{
				case UserMode.Basic:
					this.EnableDisableItems(false);
					break;
				case UserMode.Advanced:
					this.EnableDisableItems(true);
					break;
			}
		}
		#endregion

	}
}
