namespace PrireNor.PM.UI.Simulation.RTD.View
{
    partial class SimulationView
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulationView));
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            this.rpanButtons = new DevComponents.DotNetBar.Ribbon.RibbonClientPanel();
            this.rbClose = new DevComponents.DotNetBar.RibbonBar();
            this.BtnClose = new DevComponents.DotNetBar.ButtonItem();
            this.RbRTD = new DevComponents.DotNetBar.RibbonBar();
            this.icDisplay2 = new DevComponents.DotNetBar.ItemContainer();
            this.icDisplay = new DevComponents.DotNetBar.ItemContainer();
            this.LblDisplay = new DevComponents.DotNetBar.LabelItem();
            this.CmbDisplay = new DevComponents.DotNetBar.ComboBoxItem();
            this.cbiDisplayOff = new DevComponents.Editors.ComboItem();
            this.cbiDisplayNormal = new DevComponents.Editors.ComboItem();
            this.cbiDisplayFast = new DevComponents.Editors.ComboItem();
            this.BtnPosition = new DevComponents.DotNetBar.ButtonItem();
            this.BtnTopRight = new DevComponents.DotNetBar.ButtonItem();
            this.BtnTopLeft = new DevComponents.DotNetBar.ButtonItem();
            this.BtnBottomRight = new DevComponents.DotNetBar.ButtonItem();
            this.BtnBottomLeft = new DevComponents.DotNetBar.ButtonItem();
            this.BtnAnalysis = new DevComponents.DotNetBar.ButtonItem();
            this.BtnNumericAnalysis = new DevComponents.DotNetBar.ButtonItem();
            this.BtnGraphicalAnalysis = new DevComponents.DotNetBar.ButtonItem();
            this.icTokens = new DevComponents.DotNetBar.ItemContainer();
            this.BtnTokenCompleted = new DevComponents.DotNetBar.ButtonItem();
            this.icTime = new DevComponents.DotNetBar.ItemContainer();
            this.BtnAverageTime = new DevComponents.DotNetBar.ButtonItem();
            this.BtnTotalTime = new DevComponents.DotNetBar.ButtonItem();
            this.icResources = new DevComponents.DotNetBar.ItemContainer();
            this.BtnAvgTimeWaiting = new DevComponents.DotNetBar.ButtonItem();
            this.BtnTotalTimeWaiting = new DevComponents.DotNetBar.ButtonItem();
            this.rbSimulation = new DevComponents.DotNetBar.RibbonBar();
            this.icSimulation = new DevComponents.DotNetBar.ItemContainer();
            this.BtnStartSimulation = new DevComponents.DotNetBar.ButtonItem();
            this.BtnStopSimulation = new DevComponents.DotNetBar.ButtonItem();
            this.BtnViewResults = new DevComponents.DotNetBar.ButtonItem();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.CmbScenarios = new DevComponents.DotNetBar.ComboBoxItem();
            this.PanFlowChart = new System.Windows.Forms.Panel();
            this.PanResources = new DevComponents.DotNetBar.PanelEx();
            this.ChartResources = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.simulationTimeStatusStrip = new System.Windows.Forms.StatusStrip();
            this.elapsedTimeCaptionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.elapsedTimeLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ccSpeed = new DevComponents.DotNetBar.ControlContainerItem();
            this.simulationTooltip = new DevComponents.DotNetBar.SuperTooltip();
            this.rpanButtons.SuspendLayout();
            this.PanFlowChart.SuspendLayout();
            this.PanResources.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ChartResources)).BeginInit();
            this.simulationTimeStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // rpanButtons
            // 
            resources.ApplyResources(this.rpanButtons, "rpanButtons");
            this.rpanButtons.CanvasColor = System.Drawing.SystemColors.Control;
            this.rpanButtons.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.rpanButtons.Controls.Add(this.rbClose);
            this.rpanButtons.Controls.Add(this.RbRTD);
            this.rpanButtons.Controls.Add(this.rbSimulation);
            this.rpanButtons.Name = "rpanButtons";
            this.rpanButtons.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.rpanButtons.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.rpanButtons.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.rpanButtons.Style.BorderBottomWidth = 1;
            this.rpanButtons.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
            this.rpanButtons.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.rpanButtons.Style.BorderLeftWidth = 1;
            this.rpanButtons.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.rpanButtons.Style.BorderRightWidth = 1;
            this.rpanButtons.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.rpanButtons.Style.BorderTopWidth = 1;
            this.rpanButtons.Style.Class = "RibbonClientPanel";
            this.rpanButtons.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rpanButtons.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rpanButtons.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.simulationTooltip.SetSuperTooltip(this.rpanButtons, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("rpanButtons.SuperTooltip"))));
            // 
            // rbClose
            // 
            resources.ApplyResources(this.rbClose, "rbClose");
            this.rbClose.AutoOverflowEnabled = true;
            this.rbClose.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbClose.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbClose.ContainerControlProcessDialogKey = true;
            this.rbClose.HorizontalItemAlignment = DevComponents.DotNetBar.eHorizontalItemsAlignment.Center;
            this.rbClose.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnClose});
            this.rbClose.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbClose.Name = "rbClose";
            this.rbClose.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.simulationTooltip.SetSuperTooltip(this.rbClose, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("rbClose.SuperTooltip"))));
            this.rbClose.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbClose.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // BtnClose
            // 
            resources.ApplyResources(this.BtnClose, "BtnClose");
            this.BtnClose.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnClose.FixedSize = new System.Drawing.Size(65, 72);
            this.BtnClose.Image = global::PrireNor.PM.UI.Properties.Resources.CloseSimulationView32;
            this.BtnClose.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.BtnClose.ImageSmall = global::PrireNor.PM.UI.Properties.Resources.CloseSimulationView16;
            this.BtnClose.Name = "BtnClose";
            this.BtnClose.SubItemsExpandWidth = 14;
            this.simulationTooltip.SetSuperTooltip(this.BtnClose, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnClose.SuperTooltip"))));
            this.BtnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // RbRTD
            // 
            resources.ApplyResources(this.RbRTD, "RbRTD");
            this.RbRTD.AutoOverflowEnabled = true;
            this.RbRTD.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.RbRTD.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.RbRTD.ContainerControlProcessDialogKey = true;
            this.RbRTD.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icDisplay2,
            this.icTokens,
            this.icTime,
            this.icResources});
            this.RbRTD.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.RbRTD.Name = "RbRTD";
            this.RbRTD.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.simulationTooltip.SetSuperTooltip(this.RbRTD, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("RbRTD.SuperTooltip"))));
            this.RbRTD.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.RbRTD.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // icDisplay2
            // 
            this.icDisplay2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icDisplay2, "icDisplay2");
            this.icDisplay2.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icDisplay2.Name = "icDisplay2";
            this.icDisplay2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icDisplay,
            this.BtnPosition,
            this.BtnAnalysis});
            this.simulationTooltip.SetSuperTooltip(this.icDisplay2, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icDisplay2.SuperTooltip"))));
            this.icDisplay2.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // icDisplay
            // 
            this.icDisplay.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icDisplay, "icDisplay");
            this.icDisplay.Name = "icDisplay";
            this.icDisplay.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.LblDisplay,
            this.CmbDisplay});
            this.simulationTooltip.SetSuperTooltip(this.icDisplay, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icDisplay.SuperTooltip"))));
            this.icDisplay.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // LblDisplay
            // 
            resources.ApplyResources(this.LblDisplay, "LblDisplay");
            this.LblDisplay.Name = "LblDisplay";
            this.simulationTooltip.SetSuperTooltip(this.LblDisplay, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("LblDisplay.SuperTooltip"))));
            // 
            // CmbDisplay
            // 
            resources.ApplyResources(this.CmbDisplay, "CmbDisplay");
            this.CmbDisplay.DropDownHeight = 106;
            this.CmbDisplay.ItemHeight = 16;
            this.CmbDisplay.Items.AddRange(new object[] {
            this.cbiDisplayOff,
            this.cbiDisplayNormal,
            this.cbiDisplayFast});
            this.CmbDisplay.Name = "CmbDisplay";
            this.simulationTooltip.SetSuperTooltip(this.CmbDisplay, new DevComponents.DotNetBar.SuperTooltipInfo(resources.GetString("CmbDisplay.SuperTooltip"), resources.GetString("CmbDisplay.SuperTooltip1"), resources.GetString("CmbDisplay.SuperTooltip2"), ((System.Drawing.Image)(resources.GetObject("CmbDisplay.SuperTooltip3"))), ((System.Drawing.Image)(resources.GetObject("CmbDisplay.SuperTooltip4"))), ((DevComponents.DotNetBar.eTooltipColor)(resources.GetObject("CmbDisplay.SuperTooltip5")))));
            this.CmbDisplay.SelectedIndexChanged += new System.EventHandler(this.CmbDisplay_SelectedIndexChanged);
            // 
            // cbiDisplayOff
            // 
            resources.ApplyResources(this.cbiDisplayOff, "cbiDisplayOff");
            // 
            // cbiDisplayNormal
            // 
            resources.ApplyResources(this.cbiDisplayNormal, "cbiDisplayNormal");
            // 
            // cbiDisplayFast
            // 
            resources.ApplyResources(this.cbiDisplayFast, "cbiDisplayFast");
            // 
            // BtnPosition
            // 
            resources.ApplyResources(this.BtnPosition, "BtnPosition");
            this.BtnPosition.AutoExpandOnClick = true;
            this.BtnPosition.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnPosition.CanCustomize = false;
            this.BtnPosition.Image = global::PrireNor.PM.UI.Properties.Resources.Position16;
            this.BtnPosition.Name = "BtnPosition";
            this.BtnPosition.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnTopRight,
            this.BtnTopLeft,
            this.BtnBottomRight,
            this.BtnBottomLeft});
            this.simulationTooltip.SetSuperTooltip(this.BtnPosition, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnPosition.SuperTooltip"))));
            // 
            // BtnTopRight
            // 
            resources.ApplyResources(this.BtnTopRight, "BtnTopRight");
            this.BtnTopRight.CanCustomize = false;
            this.BtnTopRight.Image = global::PrireNor.PM.UI.Properties.Resources.TopRight16;
            this.BtnTopRight.Name = "BtnTopRight";
            this.simulationTooltip.SetSuperTooltip(this.BtnTopRight, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnTopRight.SuperTooltip"))));
            this.BtnTopRight.Click += new System.EventHandler(this.OnChangeOrientation);
            // 
            // BtnTopLeft
            // 
            resources.ApplyResources(this.BtnTopLeft, "BtnTopLeft");
            this.BtnTopLeft.CanCustomize = false;
            this.BtnTopLeft.Image = global::PrireNor.PM.UI.Properties.Resources.TopLeft16;
            this.BtnTopLeft.Name = "BtnTopLeft";
            this.simulationTooltip.SetSuperTooltip(this.BtnTopLeft, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnTopLeft.SuperTooltip"))));
            this.BtnTopLeft.Click += new System.EventHandler(this.OnChangeOrientation);
            // 
            // BtnBottomRight
            // 
            resources.ApplyResources(this.BtnBottomRight, "BtnBottomRight");
            this.BtnBottomRight.CanCustomize = false;
            this.BtnBottomRight.Image = global::PrireNor.PM.UI.Properties.Resources.BottomRight16;
            this.BtnBottomRight.Name = "BtnBottomRight";
            this.simulationTooltip.SetSuperTooltip(this.BtnBottomRight, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnBottomRight.SuperTooltip"))));
            this.BtnBottomRight.Click += new System.EventHandler(this.OnChangeOrientation);
            // 
            // BtnBottomLeft
            // 
            resources.ApplyResources(this.BtnBottomLeft, "BtnBottomLeft");
            this.BtnBottomLeft.CanCustomize = false;
            this.BtnBottomLeft.Image = global::PrireNor.PM.UI.Properties.Resources.BottomLeft16;
            this.BtnBottomLeft.Name = "BtnBottomLeft";
            this.simulationTooltip.SetSuperTooltip(this.BtnBottomLeft, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnBottomLeft.SuperTooltip"))));
            this.BtnBottomLeft.Click += new System.EventHandler(this.OnChangeOrientation);
            // 
            // BtnAnalysis
            // 
            resources.ApplyResources(this.BtnAnalysis, "BtnAnalysis");
            this.BtnAnalysis.AutoExpandOnClick = true;
            this.BtnAnalysis.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnAnalysis.Image = global::PrireNor.PM.UI.Properties.Resources.SimulationAnalysis16;
            this.BtnAnalysis.Name = "BtnAnalysis";
            this.BtnAnalysis.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnNumericAnalysis,
            this.BtnGraphicalAnalysis});
            this.simulationTooltip.SetSuperTooltip(this.BtnAnalysis, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnAnalysis.SuperTooltip"))));
            // 
            // BtnNumericAnalysis
            // 
            resources.ApplyResources(this.BtnNumericAnalysis, "BtnNumericAnalysis");
            this.BtnNumericAnalysis.Image = global::PrireNor.PM.UI.Properties.Resources.NumericAnalysis16;
            this.BtnNumericAnalysis.Name = "BtnNumericAnalysis";
            this.simulationTooltip.SetSuperTooltip(this.BtnNumericAnalysis, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnNumericAnalysis.SuperTooltip"))));
            this.BtnNumericAnalysis.Click += new System.EventHandler(this.BtnNumericAnalysis_Click);
            // 
            // BtnGraphicalAnalysis
            // 
            resources.ApplyResources(this.BtnGraphicalAnalysis, "BtnGraphicalAnalysis");
            this.BtnGraphicalAnalysis.Image = global::PrireNor.PM.UI.Properties.Resources.GraphicalAnalysis16;
            this.BtnGraphicalAnalysis.Name = "BtnGraphicalAnalysis";
            this.simulationTooltip.SetSuperTooltip(this.BtnGraphicalAnalysis, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnGraphicalAnalysis.SuperTooltip"))));
            this.BtnGraphicalAnalysis.Click += new System.EventHandler(this.BtnGraphicalAnalysis_Click);
            // 
            // icTokens
            // 
            this.icTokens.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icTokens, "icTokens");
            this.icTokens.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icTokens.Name = "icTokens";
            this.icTokens.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnTokenCompleted});
            this.simulationTooltip.SetSuperTooltip(this.icTokens, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icTokens.SuperTooltip"))));
            this.icTokens.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // BtnTokenCompleted
            // 
            resources.ApplyResources(this.BtnTokenCompleted, "BtnTokenCompleted");
            this.BtnTokenCompleted.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnTokenCompleted.Image = global::PrireNor.PM.UI.Properties.Resources.RTDBtnTokensCompleted;
            this.BtnTokenCompleted.Name = "BtnTokenCompleted";
            this.simulationTooltip.SetSuperTooltip(this.BtnTokenCompleted, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnTokenCompleted.SuperTooltip"))));
            this.BtnTokenCompleted.Click += new System.EventHandler(this.BtnTokenCompleted_Click);
            // 
            // icTime
            // 
            this.icTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icTime, "icTime");
            this.icTime.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icTime.Name = "icTime";
            this.icTime.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnAverageTime,
            this.BtnTotalTime});
            this.simulationTooltip.SetSuperTooltip(this.icTime, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icTime.SuperTooltip"))));
            this.icTime.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // BtnAverageTime
            // 
            resources.ApplyResources(this.BtnAverageTime, "BtnAverageTime");
            this.BtnAverageTime.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnAverageTime.Image = global::PrireNor.PM.UI.Properties.Resources.RTDBtnAverageTime;
            this.BtnAverageTime.Name = "BtnAverageTime";
            this.simulationTooltip.SetSuperTooltip(this.BtnAverageTime, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnAverageTime.SuperTooltip"))));
            this.BtnAverageTime.Click += new System.EventHandler(this.BtnAverageTime_Click);
            // 
            // BtnTotalTime
            // 
            resources.ApplyResources(this.BtnTotalTime, "BtnTotalTime");
            this.BtnTotalTime.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnTotalTime.Image = global::PrireNor.PM.UI.Properties.Resources.RTDBtnTotalTime;
            this.BtnTotalTime.Name = "BtnTotalTime";
            this.simulationTooltip.SetSuperTooltip(this.BtnTotalTime, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnTotalTime.SuperTooltip"))));
            this.BtnTotalTime.Click += new System.EventHandler(this.BtnTotalTime_Click);
            // 
            // icResources
            // 
            this.icResources.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icResources, "icResources");
            this.icResources.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.icResources.Name = "icResources";
            this.icResources.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnAvgTimeWaiting,
            this.BtnTotalTimeWaiting});
            this.simulationTooltip.SetSuperTooltip(this.icResources, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icResources.SuperTooltip"))));
            this.icResources.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // BtnAvgTimeWaiting
            // 
            resources.ApplyResources(this.BtnAvgTimeWaiting, "BtnAvgTimeWaiting");
            this.BtnAvgTimeWaiting.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnAvgTimeWaiting.Image = global::PrireNor.PM.UI.Properties.Resources.RTDBtnAvTimeWait;
            this.BtnAvgTimeWaiting.Name = "BtnAvgTimeWaiting";
            this.simulationTooltip.SetSuperTooltip(this.BtnAvgTimeWaiting, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnAvgTimeWaiting.SuperTooltip"))));
            this.BtnAvgTimeWaiting.Click += new System.EventHandler(this.BtnAvgTimeWaiting_Click);
            // 
            // BtnTotalTimeWaiting
            // 
            resources.ApplyResources(this.BtnTotalTimeWaiting, "BtnTotalTimeWaiting");
            this.BtnTotalTimeWaiting.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnTotalTimeWaiting.Image = global::PrireNor.PM.UI.Properties.Resources.RTDBtnTotalTimeWait;
            this.BtnTotalTimeWaiting.Name = "BtnTotalTimeWaiting";
            this.simulationTooltip.SetSuperTooltip(this.BtnTotalTimeWaiting, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnTotalTimeWaiting.SuperTooltip"))));
            this.BtnTotalTimeWaiting.Click += new System.EventHandler(this.BtnTotalTimeWaiting_Click);
            // 
            // rbSimulation
            // 
            resources.ApplyResources(this.rbSimulation, "rbSimulation");
            this.rbSimulation.AutoOverflowEnabled = true;
            this.rbSimulation.BackgroundMouseOverStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbSimulation.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.rbSimulation.BackgroundStyle.BorderBottomWidth = 1;
            this.rbSimulation.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbSimulation.ContainerControlProcessDialogKey = true;
            this.rbSimulation.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.icSimulation,
            this.itemContainer1});
            this.rbSimulation.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this.rbSimulation.Name = "rbSimulation";
            this.rbSimulation.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.simulationTooltip.SetSuperTooltip(this.rbSimulation, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("rbSimulation.SuperTooltip"))));
            this.rbSimulation.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rbSimulation.TitleStyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // icSimulation
            // 
            this.icSimulation.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.icSimulation, "icSimulation");
            this.icSimulation.Name = "icSimulation";
            this.icSimulation.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.BtnStartSimulation,
            this.BtnStopSimulation,
            this.BtnViewResults});
            this.simulationTooltip.SetSuperTooltip(this.icSimulation, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("icSimulation.SuperTooltip"))));
            this.icSimulation.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // BtnStartSimulation
            // 
            resources.ApplyResources(this.BtnStartSimulation, "BtnStartSimulation");
            this.BtnStartSimulation.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnStartSimulation.Image = global::PrireNor.PM.UI.Properties.Resources.SimulationStart32;
            this.BtnStartSimulation.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.BtnStartSimulation.Name = "BtnStartSimulation";
            this.simulationTooltip.SetSuperTooltip(this.BtnStartSimulation, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnStartSimulation.SuperTooltip"))));
            this.BtnStartSimulation.Click += new System.EventHandler(this.BtnStartSimulation_Click);
            // 
            // BtnStopSimulation
            // 
            resources.ApplyResources(this.BtnStopSimulation, "BtnStopSimulation");
            this.BtnStopSimulation.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnStopSimulation.Image = global::PrireNor.PM.UI.Properties.Resources.SimulationStop32;
            this.BtnStopSimulation.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.BtnStopSimulation.Name = "BtnStopSimulation";
            this.simulationTooltip.SetSuperTooltip(this.BtnStopSimulation, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnStopSimulation.SuperTooltip"))));
            this.BtnStopSimulation.Click += new System.EventHandler(this.BtnStopSimulation_Click);
            // 
            // BtnViewResults
            // 
            resources.ApplyResources(this.BtnViewResults, "BtnViewResults");
            this.BtnViewResults.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.BtnViewResults.Image = global::PrireNor.PM.UI.Properties.Resources.SimulationResults32;
            this.BtnViewResults.ImagePosition = DevComponents.DotNetBar.eImagePosition.Top;
            this.BtnViewResults.Name = "BtnViewResults";
            this.simulationTooltip.SetSuperTooltip(this.BtnViewResults, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("BtnViewResults.SuperTooltip"))));
            this.BtnViewResults.Click += new System.EventHandler(this.BtnViewResults_Click);
            // 
            // itemContainer1
            // 
            this.itemContainer1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            resources.ApplyResources(this.itemContainer1, "itemContainer1");
            this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.CmbScenarios});
            this.simulationTooltip.SetSuperTooltip(this.itemContainer1, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("itemContainer1.SuperTooltip"))));
            this.itemContainer1.TitleStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            // 
            // CmbScenarios
            // 
            resources.ApplyResources(this.CmbScenarios, "CmbScenarios");
            this.CmbScenarios.DropDownHeight = 106;
            this.CmbScenarios.ItemHeight = 16;
            this.CmbScenarios.Name = "CmbScenarios";
            this.simulationTooltip.SetSuperTooltip(this.CmbScenarios, new DevComponents.DotNetBar.SuperTooltipInfo(resources.GetString("CmbScenarios.SuperTooltip"), resources.GetString("CmbScenarios.SuperTooltip1"), resources.GetString("CmbScenarios.SuperTooltip2"), ((System.Drawing.Image)(resources.GetObject("CmbScenarios.SuperTooltip3"))), ((System.Drawing.Image)(resources.GetObject("CmbScenarios.SuperTooltip4"))), ((DevComponents.DotNetBar.eTooltipColor)(resources.GetObject("CmbScenarios.SuperTooltip5")))));
            this.CmbScenarios.SelectedIndexChanged += new System.EventHandler(this.OnCmbScenarioSelectedIndexChanged);
            // 
            // PanFlowChart
            // 
            resources.ApplyResources(this.PanFlowChart, "PanFlowChart");
            this.PanFlowChart.Controls.Add(this.PanResources);
            this.PanFlowChart.Name = "PanFlowChart";
            this.simulationTooltip.SetSuperTooltip(this.PanFlowChart, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("PanFlowChart.SuperTooltip"))));
            // 
            // PanResources
            // 
            resources.ApplyResources(this.PanResources, "PanResources");
            this.PanResources.CanvasColor = System.Drawing.SystemColors.Control;
            this.PanResources.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.PanResources.Controls.Add(this.ChartResources);
            this.PanResources.Name = "PanResources";
            this.PanResources.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.PanResources.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.PanResources.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.PanResources.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.PanResources.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.PanResources.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            this.PanResources.Style.GradientAngle = 90;
            this.simulationTooltip.SetSuperTooltip(this.PanResources, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("PanResources.SuperTooltip"))));
            // 
            // ChartResources
            // 
            resources.ApplyResources(this.ChartResources, "ChartResources");
            chartArea1.Name = "ChartArea1";
            this.ChartResources.ChartAreas.Add(chartArea1);
            legend1.Name = "Legend1";
            this.ChartResources.Legends.Add(legend1);
            this.ChartResources.Name = "ChartResources";
            this.simulationTooltip.SetSuperTooltip(this.ChartResources, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("ChartResources.SuperTooltip"))));
            // 
            // simulationTimeStatusStrip
            // 
            resources.ApplyResources(this.simulationTimeStatusStrip, "simulationTimeStatusStrip");
            this.simulationTimeStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.elapsedTimeCaptionLabel,
            this.elapsedTimeLabel});
            this.simulationTimeStatusStrip.Name = "simulationTimeStatusStrip";
            this.simulationTooltip.SetSuperTooltip(this.simulationTimeStatusStrip, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("simulationTimeStatusStrip.SuperTooltip"))));
            // 
            // elapsedTimeCaptionLabel
            // 
            resources.ApplyResources(this.elapsedTimeCaptionLabel, "elapsedTimeCaptionLabel");
            this.elapsedTimeCaptionLabel.Name = "elapsedTimeCaptionLabel";
            // 
            // elapsedTimeLabel
            // 
            resources.ApplyResources(this.elapsedTimeLabel, "elapsedTimeLabel");
            this.elapsedTimeLabel.Name = "elapsedTimeLabel";
            // 
            // ccSpeed
            // 
            this.ccSpeed.AllowItemResize = true;
            resources.ApplyResources(this.ccSpeed, "ccSpeed");
            this.ccSpeed.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.ccSpeed.Name = "ccSpeed";
            this.simulationTooltip.SetSuperTooltip(this.ccSpeed, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("ccSpeed.SuperTooltip"))));
            // 
            // simulationTooltip
            // 
            this.simulationTooltip.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            // 
            // SimulationView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PanFlowChart);
            this.Controls.Add(this.simulationTimeStatusStrip);
            this.Controls.Add(this.rpanButtons);
            this.Name = "SimulationView";
            this.simulationTooltip.SetSuperTooltip(this, ((DevComponents.DotNetBar.SuperTooltipInfo)(resources.GetObject("$this.SuperTooltip"))));
            this.rpanButtons.ResumeLayout(false);
            this.PanFlowChart.ResumeLayout(false);
            this.PanResources.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ChartResources)).EndInit();
            this.simulationTimeStatusStrip.ResumeLayout(false);
            this.simulationTimeStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel PanFlowChart;
        private DevComponents.DotNetBar.Ribbon.RibbonClientPanel rpanButtons;
        private DevComponents.DotNetBar.RibbonBar rbSimulation;
        private DevComponents.DotNetBar.ItemContainer icSimulation;
        private DevComponents.DotNetBar.ButtonItem BtnStartSimulation;
        private DevComponents.DotNetBar.ButtonItem BtnStopSimulation;
        private DevComponents.DotNetBar.ButtonItem BtnViewResults;
        private DevComponents.DotNetBar.RibbonBar RbRTD;
        private DevComponents.DotNetBar.PanelEx PanResources;
        private System.Windows.Forms.DataVisualization.Charting.Chart ChartResources;
        private DevComponents.DotNetBar.ControlContainerItem ccSpeed;
        private DevComponents.DotNetBar.ItemContainer icDisplay2;
        private DevComponents.DotNetBar.ButtonItem BtnPosition;
        private DevComponents.DotNetBar.ButtonItem BtnTopRight;
        private DevComponents.DotNetBar.ButtonItem BtnTopLeft;
        private DevComponents.DotNetBar.ButtonItem BtnBottomRight;
        private DevComponents.DotNetBar.ButtonItem BtnBottomLeft;
        private System.Windows.Forms.StatusStrip simulationTimeStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel elapsedTimeCaptionLabel;
        private System.Windows.Forms.ToolStripStatusLabel elapsedTimeLabel;
        private DevComponents.DotNetBar.SuperTooltip simulationTooltip;
        private DevComponents.DotNetBar.ButtonItem BtnTokenCompleted;
        private DevComponents.DotNetBar.ButtonItem BtnTotalTime;
        private DevComponents.DotNetBar.ButtonItem BtnAverageTime;
        private DevComponents.DotNetBar.ButtonItem BtnAvgTimeWaiting;
        private DevComponents.DotNetBar.ButtonItem BtnTotalTimeWaiting;
        private DevComponents.DotNetBar.ItemContainer icDisplay;
        private DevComponents.DotNetBar.LabelItem LblDisplay;
        private DevComponents.DotNetBar.ButtonItem BtnAnalysis;
        private DevComponents.DotNetBar.ButtonItem BtnGraphicalAnalysis;
        private DevComponents.DotNetBar.ButtonItem BtnNumericAnalysis;
        private DevComponents.DotNetBar.ComboBoxItem CmbDisplay;
        private DevComponents.Editors.ComboItem cbiDisplayOff;
        private DevComponents.Editors.ComboItem cbiDisplayNormal;
        private DevComponents.Editors.ComboItem cbiDisplayFast;
        private DevComponents.DotNetBar.ItemContainer icTokens;
        private DevComponents.DotNetBar.ItemContainer icTime;
        private DevComponents.DotNetBar.ItemContainer icResources;
        private DevComponents.DotNetBar.ItemContainer itemContainer1;
        private DevComponents.DotNetBar.ComboBoxItem CmbScenarios;
        private DevComponents.DotNetBar.RibbonBar rbClose;
        private DevComponents.DotNetBar.ButtonItem BtnClose;
    }
}
