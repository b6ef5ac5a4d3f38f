/*
 * Shows a running simulation over the process diagram and mirrors the presentation model's
 * simulation state in the ribbon controls. Presenters call RefreshView, which may come from
 * another thread, so it marshals onto the UI thread before calling UpdateView. The first
 * UpdateView only builds the flow chart and its SimulationRender. Later calls either react to a
 * change of simulation state (render timer, button states, end-of-run message boxes) or copy
 * toolbar flags and results into the controls and the render. While the simulation runs, a Windows
 * Forms timer redraws the flow chart and rebuilds the resource usage bar chart. Button clicks pass
 * the user's choices to the presenter, and the new state comes back through the next refresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using DevComponents.DotNetBar;
using DevComponents.Editors;

using Crainiate.ERM4;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;

using PrireNor.PM.Resources.Simulation;
using PrireNor.PM.Resources;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Simulation.RTD.Presenter;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using PrireNor.PM.UI.Properties;
using PrireNor.PM.UI.Controls.Simulation.Results.View;
using PrireNor.PM.UI.Controls.Simulation.Common.UILogic;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;

namespace PrireNor.PM.UI.Simulation.RTD.View
{
    internal partial class SimulationView : SimulationViewAdapter, ISimulationViewInternal, IValidable
    {
        //Real Time Display Components
        private IModelerRuntime _modelerRuntime;
        /// <summary>
        /// Stays null until the presentation model has a diagram; UpdateView treats null as meaning
        /// the first-time setup has not happened yet.
        /// </summary>
        private DiagramFlowChart _flowChart;
        /// <summary>
        /// The last simulation state this view has reacted to; UpdateView compares it with the
        /// presentation model's state to detect a transition.
        /// </summary>
        private SimulationState _currentState;
        /// <summary>
        /// Created together with the flow chart in ShowFlowChart; it carries results, state and
        /// display options into the diagram's drawing.
        /// </summary>
        private SimulationRender<DiagramFlowChart> _render;
        /// <summary>
        /// Ticks on the UI thread and redraws only while the simulation is running;
        /// UpdateRenderTimerState, UpdateView and UpdateTimerInterval switch it on or off and
        /// change its period.
        /// </summary>
        private System.Windows.Forms.Timer _renderTimer;
        private ISimulationResultsViewFactory _simulationResultsViewFactory;
        private ISimulationResultsMapper _resultsMapper;
        private IResultPropertiesUtil _resultPropertiesUtil;
        /// <summary>
        /// Shown over the flow chart while the cursor is inside a statistics rectangle and hidden
        /// otherwise.
        /// </summary>
        private ToolTip _statisticsToolTip = new ToolTip();
        /// <summary>
        /// Last mouse position that was processed, so repeated MouseMove events at the same point
        /// do no work.
        /// </summary>
        private Point _temporalMouseLocation = new Point();

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationView"/> class.
        /// </summary>
        public SimulationView(ISimulationPresenterFactory presenterFactory,
            ISimulationResultsViewFactory simulationResultsViewFactory,
            IModelerRuntime modelerRuntime,
            ISimulationResultsMapper resultsMapper,
            IResultPropertiesUtil resultPropertiesUtil)
            : base()
        {
            // Must come first, because InitializeTooltips and every later method read the
            // designer-created controls.
            InitializeComponent();

            //Update presenter
            this._presenter = presenterFactory.Create(this);

            //Set result view factory
            this._simulationResultsViewFactory = simulationResultsViewFactory;

            //Flow Chart
            this._modelerRuntime = modelerRuntime;

            //Load results mapper
            this._resultsMapper = resultsMapper;

            //Load result properties util
            this._resultPropertiesUtil = resultPropertiesUtil;

            //Set state
            _currentState = SimulationState.NotStarted;

            //Renderization timer
            this._renderTimer = new Timer();
            // The timer is created disabled; it only starts when UpdateRenderTimerState sees the
            // Running state.
            this._renderTimer.Tick += this.RenderTimer_Tick;
            // 100 ms matches the interval UpdateTimerInterval chooses for RTDState.On.
            this._renderTimer.Interval = 100;

            //Not fade in statistics tooltip
            this._statisticsToolTip.UseFading = false;

            //Initial tooltips
            this.InitializeTooltips();
        }

        #region Public Methods
        /// <summary>
        /// Refresh this view
        /// </summary>
        public void RefreshView()
        {
            // Invoke blocks the calling thread until UpdateView has finished on the UI thread, so
            // the presenter's thread waits for each refresh.
            if (this.InvokeRequired)
            {
                // The lambda runs on the UI thread, so UpdateView only ever touches the controls
                // from that thread.
                this.Invoke(new Action(() => this.UpdateView()));
            }
            else
            {
                this.UpdateView();
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Initialize flowChart diagram
        /// </summary>
        private void InitializeFlowChart()
        {
            //Build fresh flow chart out of current xpdl
            if (this._presentationModel.PublicModel != null && this._presentationModel.PublicModel.Diagram != null)
            {
                // If the public model or its diagram is missing, _flowChart stays null, and every
                // later RefreshView calls this method again until a diagram exists.
                this._flowChart =
                    this._modelerRuntime.CreateFlowChart(this._presentationModel.PublicModel.Diagram);
                // Hooked once per created chart; the handler drives the statistics tooltip.
                this._flowChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this._flowChart_MouseMove);
                this.ShowFlowChart();
            }

            //Update play pause stop controls state
            this.UpdateButtonsState();
        }

        /// <summary>
        /// Turns each item's designer tooltip text into a super tooltip; SetToolTipInfo skips any
        /// item whose Tooltip is empty.
        /// </summary>
        private void InitializeTooltips()
        {
            //Start simulation button
            this.SetToolTipInfo(BtnStartSimulation);

            //Stop simulation button
            this.SetToolTipInfo(BtnStopSimulation);

            //View Result button
            this.SetToolTipInfo(BtnViewResults);

            //Display combo button
            this.SetToolTipInfo(CmbDisplay);

            //Menu Position
            this.SetToolTipInfo(BtnPosition);

            //Top Left second level
            this.SetToolTipInfo(BtnTopLeft);

            //Top Right second level
            this.SetToolTipInfo(BtnTopRight);

            //Bottom Left second level
            this.SetToolTipInfo(BtnBottomLeft);

            //Bottom Right second level
            this.SetToolTipInfo(BtnBottomRight);

            //Menu Analysis
            this.SetToolTipInfo(BtnAnalysis);

            //Numeric Analysis
            this.SetToolTipInfo(BtnNumericAnalysis);

            //Graphical Analysis
            this.SetToolTipInfo(BtnGraphicalAnalysis);

            //Token completed
            this.SetToolTipInfo(BtnTokenCompleted);

            //Average time button
            this.SetToolTipInfo(BtnAverageTime);

            //Elapsed time button
            this.SetToolTipInfo(BtnTotalTime);

            //Average time waiting for resource button
            this.SetToolTipInfo(BtnAvgTimeWaiting);

            //Total time waiting for resource button
            this.SetToolTipInfo(BtnTotalTimeWaiting);

            //Close button
            this.SetToolTipInfo(BtnClose);
        }

        /// <summary>
        /// Refresh view controls
        /// </summary>
        private void RefreshViewControls()
        {
            // The render timer and the display combo can call this before the first UpdateView
            // has built the flow chart, so it is only refreshed once it exists.
            if (this._flowChart != null)
            {
                this._flowChart.Refresh();
            }

            // The resource chart is cleared and rebuilt on every call, including every timer tick.
            if (_presentationModel != null)
            {
                this.ChartResources.SuspendLayout();
                this.ChartResources.Series.Clear();
                this.ChartResources.Titles.Clear();
                this.ChartResources.Titles.Add(CaptionStrings.RTD_ResourcesUsage);

                // Each resource gets its own bar series holding a single point at X = index + 1.
                // For example, resources A with usage 0.4 and B with usage 0.7 give series "A" at
                // (1, 0.4) and series "B" at (2, 0.7).
                List<ResourceValue> resValues = this._presentationModel.Results.ResourceValues;
                for (int i = 0; i < resValues.Count; i++)
                {
                    ResourceValue resVal = resValues[i];
                    Series series = ChartResources.Series.Add(resVal.ResourceName);
                    series.ToolTip = resVal.ResourceName;
                    series.ChartType = SeriesChartType.Bar;
                    series.Points.AddXY(i + 1, resVal.ResourceUsage);
                }
                this.ChartResources.ResumeLayout();
            }
        }


        /// <summary>
        /// Builds the title from the item text with line breaks flattened to spaces and adds the
        /// first shortcut when one exists. The item's plain Tooltip text becomes the body of the
        /// super tooltip.
        /// </summary>
        private void SetToolTipInfo(BaseItem button)
        {
            //Get tooltip data
            if (!string.IsNullOrEmpty(button.Tooltip))
            {
                string title = string.Empty;
                string secondary = string.Empty;
                string text = string.Empty;

                //Get item text
                text = button.Text;
                // Ribbon captions can span two lines, and the title must stay on one.
                text = text.Replace("\r\n", " ");

                if (button.Shortcuts.Count > 0)
                {
                    eShortcut shortcutKey = button.Shortcuts[0];
                    secondary = shortcutKey.ToString();

                    // Every shortcut name not starting with "F" gets a "+" before its last
                    // character, so a name such as "CtrlS" becomes "Ctrl+S". "F5" is kept as it
                    // is, which gives a title like "Start (F5)".
                    if (!secondary.StartsWith("F"))
                    {
                        secondary = secondary.Insert(secondary.Length - 1, "+");
                    }

                    //Set text
                    title = string.Format("{0} ({1})", text, secondary);
                }
                else
                {
                    title = text;
                }

                // The secondary text slot stays empty because the shortcut is already part of the
                // title.
                SuperTooltipInfo info = new SuperTooltipInfo(title,
                    string.Empty, //secondary
                    button.Tooltip,    //info
                    null, null,
                    eTooltipColor.Default, true, false, new Size(0, 0));

                //Format tooltip
                this.simulationTooltip.SetSuperTooltip(button, info);

                //Reset tooltip
                button.Tooltip = "";
            }
        }

        /// <summary>
        /// Show process diagram as flow chart
        /// </summary>
        private void ShowFlowChart()
        {
            //Create render rules for diagram
            this.SuspendLayout();
            // The chart fills the panel, scrolls, has no grid and cannot be edited, so it only
            // displays the simulation.
            this._flowChart.AutoScroll = true;
            this._flowChart.Dock = DockStyle.Fill;
            this._flowChart.DrawGrid = false;
            this._flowChart.IsReadOnly = true;
            // The render receives the presentation model's ButtonsState, which is where it reads
            // the display options.
            this._render = new SimulationRender<DiagramFlowChart>(this._flowChart, this._presentationModel.ButtonsState);
            // The render is given the presentation model's statistics rectangles, the same regions
            // the presenter checks on mouse move.
            this._render.StaticsticsContainersRectangles = this._presentationModel.StaticsticsContainersRectangles;
            this._flowChart.SetRender(this._render);
            this.PanFlowChart.Controls.Add(this._flowChart);
            // The highest child index is the back of the z-order, so the flow chart sits behind
            // PanResources, which was added in the designer.
            this.PanFlowChart.Controls.SetChildIndex(this._flowChart, this.PanFlowChart.Controls.Count - 1);
            this.ResumeLayout();
        }

        /// <summary>
        /// Update analysis buttons
        /// </summary>
        private void UpdateAnalysisButtons()
        {
            // The Analysis menu uses the same enabled flag as the Position menu.
            this.BtnAnalysis.Enabled = this._presentationModel.ButtonsState.StatisticsOrientation.Enabled;
            // Values other than Numeric and Grapical leave both check marks as they are.
            switch (this._presentationModel.ButtonsState.AnalysisView)
            {
                case AnalysisViewType.Numeric:
                    this.BtnNumericAnalysis.Checked = true;
                    this.BtnGraphicalAnalysis.Checked = false;
                    break;
                case AnalysisViewType.Grapical:
                    this.BtnNumericAnalysis.Checked = false;
                    this.BtnGraphicalAnalysis.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Update play pause stop controls state
        /// </summary>
        private void UpdateButtonsState()
        {
            //Start
            this.BtnStartSimulation.Enabled = this._presentationModel.ButtonsState.IsStartSimulationButtonEnabled;

            //Stop
            this.BtnStopSimulation.Enabled = this._presentationModel.ButtonsState.IsStopSimulationButtonEnabled;

            // The results button is enabled from its own flag, separate from the start and stop
            // buttons.
            this.BtnViewResults.Enabled = this._presentationModel.ButtonsState.IsViewResultsSimulationButtonEnabled;

            // The display combo can be used only while stopping is possible. The SelectedIndex
            // assignment below can raise CmbDisplay_SelectedIndexChanged, which sends the same
            // state back to the presenter. Because the RTDState value is used as the index, the
            // order of the combo items must match the enum values.
            this.CmbDisplay.Enabled = this._presentationModel.ButtonsState.IsStopSimulationButtonEnabled;

            //Update display combo
            this.CmbDisplay.SelectedIndex = Convert.ToInt32(this._presentationModel.ButtonsState.RTDState);

            //Update resource bar state
            this.PanResources.Visible = _presentationModel.ButtonsState.IsViewResourcesCheckChecked;

            //Tokens completed button
            this.BtnTokenCompleted.Checked = _presentationModel.ButtonsState.ViewTokensCompleted.Selected;

            //Average time button
            this.BtnAverageTime.Checked = _presentationModel.ButtonsState.ViewAverageTime.Selected;

            //Elapsed time button
            this.BtnTotalTime.Checked = _presentationModel.ButtonsState.ViewTotalTime.Selected;

            //Average time waiting for resource button
            this.BtnAvgTimeWaiting.Checked = _presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected;

            //Total time waiting for Resource button
            this.BtnTotalTimeWaiting.Checked = _presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected;

            //Enabled buttons
            this.BtnTokenCompleted.Enabled = _presentationModel.ButtonsState.ViewTokensCompleted.Enabled;
            // Visibility is set below before UpdateRTDBarControls runs, because UpdateRTDBarWidth
            // reads the Visible flags to size the bar.
            this.BtnAverageTime.Enabled = _presentationModel.ButtonsState.ViewAverageTime.Enabled;
            this.BtnTotalTime.Enabled = _presentationModel.ButtonsState.ViewTotalTime.Enabled;
            this.BtnAvgTimeWaiting.Enabled = _presentationModel.ButtonsState.ViewAvgTimeWaiting.Enabled;
            this.BtnTotalTimeWaiting.Enabled = _presentationModel.ButtonsState.ViewTotalTimeWaiting.Enabled;

            //Average time button
            this.BtnAverageTime.Visible = _presentationModel.ButtonsState.ViewAverageTime.Visible;

            //Elapsed time button
            this.BtnTotalTime.Visible = _presentationModel.ButtonsState.ViewTotalTime.Visible;

            //Average time waiting for resource button
            this.BtnAvgTimeWaiting.Visible = _presentationModel.ButtonsState.ViewAvgTimeWaiting.Visible;

            //Total time waiting for Resource button
            this.BtnTotalTimeWaiting.Visible = _presentationModel.ButtonsState.ViewTotalTimeWaiting.Visible;

            //Update all the rtd controls
            this.UpdateRTDBarControls();

            //BtnScenario
            this.CmbScenarios.Enabled = _presentationModel.ButtonsState.CanSelectScenario;
        }

        /// <summary>
        /// Update position buttons
        /// </summary>
        private void UpdatePositionButtons()
        {
            //Enabled state
            this.BtnPosition.Enabled = this._presentationModel.ButtonsState.StatisticsOrientation.Enabled;

            //Marks checked state
            this.BtnTopRight.Checked =
                this._presentationModel.ButtonsState.StatisticsOrientation.Orientation == ContentAlignment.TopRight;
            // At most one position button is checked, the one whose alignment equals the stored
            // orientation.
            this.BtnTopLeft.Checked =
                this._presentationModel.ButtonsState.StatisticsOrientation.Orientation == ContentAlignment.TopLeft;
            this.BtnBottomRight.Checked =
                this._presentationModel.ButtonsState.StatisticsOrientation.Orientation == ContentAlignment.BottomRight;
            this.BtnBottomLeft.Checked =
                this._presentationModel.ButtonsState.StatisticsOrientation.Orientation == ContentAlignment.BottomLeft;
        }

        /// <summary>
        /// Update timer state
        /// </summary>
        private void UpdateRenderTimerState()
        {
            // Only the Running state keeps periodic redraws active; any other state stops the
            // timer.
            if (this._currentState == SimulationState.Running)
            {
                this._renderTimer.Enabled = true;
            }
            else
            {
                this._renderTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Update rtd controls
        /// </summary>
        private void UpdateRTDBarControls()
        {
            // Width is recalculated last, after the other calls have set the check and enabled
            // states.
            this.UpdatePositionButtons();
            this.UpdateAnalysisButtons();
            this.UpdateRTDBarWidth();
        }

        /// <summary>
        /// Update ccontrol width
        /// </summary>
        private void UpdateRTDBarWidth()
        {
            //First we need to recalculate actual controls width because they can have dynamic width
            this.RbRTD.RecalcLayout();

            //Initial with = Icontainer with
            int width = this.icDisplay2.Size.Width;

            //Toolbar width
            width += this.icTokens.Size.Width;

            //Toolbar width
            if (this.BtnTotalTime.Visible)
            {
                // Only BtnTotalTime's visibility decides whether the time group adds its width;
                // BtnAverageTime is not consulted. The same holds for the resource group and
                // BtnTotalTimeWaiting.
                width += this.icTime.Size.Width;
            }

            //Toolbar width
            if (this.BtnTotalTimeWaiting.Visible)
            {
                width += this.icResources.Size.Width;
            }

            //Update control width
            if (width != 0)
            {
                // A 20 pixel margin is added, and the close bar moves to sit right after the RTD
                // bar. For example, groups 120, 60, 80 and 90 wide give a bar of 370, and rbClose
                // moves to RbRTD.X + 370.
                this.RbRTD.Width = width + 20;

                //Update bar location
                this.rbClose.Location = new Point(
                    this.RbRTD.Location.X + this.RbRTD.Width,
                    this.rbClose.Location.Y);
            }
        }

        /// <summary>
        /// Update timer interval
        /// </summary>
        private void UpdateTimerInterval()
        {
            // Off leaves the interval unchanged, since the timer is disabled elsewhere in that
            // case; Fast uses a 500 ms period and On uses 100 ms.
            switch (_presentationModel.ButtonsState.RTDState)
            {
                case RTDState.On:
                    this._renderTimer.Interval = 100;
                    break;
                case RTDState.Fast:
                    this._renderTimer.Interval = 500;
                    break;
            }
        }

        /// <summary>
        /// Update view
        /// </summary>
        private void UpdateView()
        {
            // Monitor locks are re-entrant, so a nested call on the UI thread is not blocked. That
            // can happen through Invoke while a message box in this method pumps messages.
            lock (this)
            {
                //Check if flow chart is initialized
                if (this._flowChart == null)
                {
                    // The first successful call only builds the chart; results and toolbar state
                    // are applied on the next refresh.
                    this.InitializeFlowChart();
                    return;
                }

                //Check simulation state
                if (this._presentationModel.SimulationState != this._currentState)
                {
                    // A state change takes its own path and returns, so the toolbar sync below
                    // waits for the next call.
                    this.UpdateViewOnChangeSimulationState();
                    return;
                }

                //Update rtd toolbar
                this.UpdateRTDBarControls();

                //Update component data
                this._render.RenderStatistics =
                    _presentationModel.ButtonsState.RTDState != RTDState.Off ||
                    (_presentationModel.SimulationState == SimulationState.Completed ||
                    _presentationModel.SimulationState == SimulationState.Paused);

                // Statistics are drawn whenever the display mode is not Off, and always once the
                // run is Completed or Paused. For example, Off with Running gives false, and Off
                // with Completed gives true.
                this._render.Results = this._presentationModel.Results;
                this._render.SimulationState = this._presentationModel.SimulationState;
                this._render.ScenarioTimeUnitText = this._presentationModel.ScenarioTimeUnitText;

                //Enable timer
                bool enableTimer = this._presentationModel.ButtonsState.RTDState != RTDState.Off;
                // The timer is only touched while Running, and only when it differs from the
                // wanted state. Selecting Off stops redraws, and selecting a display mode again
                // restarts them.
                if (this._presentationModel.SimulationState == SimulationState.Running
                    && this._renderTimer.Enabled != enableTimer)
                {
                    this._renderTimer.Enabled = enableTimer;
                }

                //Update display combo
                int newSelectedIndex = Convert.ToInt32(this._presentationModel.ButtonsState.RTDState);
                // Assigning only on a difference avoids raising SelectedIndexChanged, which would
                // call the presenter's ToogleRender again with the same value.
                if (this.CmbDisplay.SelectedIndex != newSelectedIndex)
                {
                    this.CmbDisplay.SelectedIndex = newSelectedIndex;
                }

                //Update resource bar state only if the resources bar change it state
                if (this.PanResources.Visible != _presentationModel.ButtonsState.IsViewResourcesCheckChecked)
                {
                    this.PanResources.Visible = _presentationModel.ButtonsState.IsViewResourcesCheckChecked;
                }

                //Tokens completed
                if (this.BtnTokenCompleted.Checked != _presentationModel.ButtonsState.ViewTokensCompleted.Selected)
                {
                    // Like the other toggles below, the check mark is written only when it differs
                    // from the presentation model's flag.
                    this.BtnTokenCompleted.Checked = _presentationModel.ButtonsState.ViewTokensCompleted.Selected;
                }

                //Average time
                if (this.BtnAverageTime.Checked != _presentationModel.ButtonsState.ViewAverageTime.Selected)
                {
                    this.BtnAverageTime.Checked = _presentationModel.ButtonsState.ViewAverageTime.Selected;
                }

                //Elapsed time
                if (this.BtnTotalTime.Checked != _presentationModel.ButtonsState.ViewTotalTime.Selected)
                {
                    this.BtnTotalTime.Checked = _presentationModel.ButtonsState.ViewTotalTime.Selected;
                }

                //Average time waiting for Resource
                if (this.BtnAvgTimeWaiting.Checked != _presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected)
                {
                    this.BtnAvgTimeWaiting.Checked = _presentationModel.ButtonsState.ViewAvgTimeWaiting.Selected;
                }

                //Total time waiting for Resource
                if (this.BtnTotalTimeWaiting.Checked != _presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected)
                {
                    this.BtnTotalTimeWaiting.Checked = _presentationModel.ButtonsState.ViewTotalTimeWaiting.Selected;
                }

                //Refresh controls
                this.RefreshViewControls();
            }
        }

        /// <summary>
        /// Update elapsed time
        /// </summary>
        private void UpdateElapsedTime()
        {
            // The elapsed time arrives already formatted as text from the presentation model.
            this.elapsedTimeLabel.Text = this._presentationModel.Time.ElapsedTime;
        }

        /// <summary>
        /// Update state
        /// </summary>
        private void UpdateViewOnChangeSimulationState()
        {
            //Update state
            this._currentState = _presentationModel.SimulationState;

            //Update flowChart data based on simulation state
            this._render.Results = this._presentationModel.Results;
            // The render gets the new data before the buttons and chart refresh, so the redraw
            // already shows the new state.
            this._render.SimulationState = this._presentationModel.SimulationState;
            this._render.ScenarioTimeUnitText = this._presentationModel.ScenarioTimeUnitText;

            //Update renderization timer state (enabled or disabled)
            this.UpdateRenderTimerState();

            //Update play, pause, stop controls state
            this.UpdateButtonsState();

            //Refresh controls
            this.RefreshViewControls();

            // The messages appear after the refresh, so the final state is drawn behind the
            // dialog; NotStarted and Running show nothing.
            switch (_currentState)
            {
                case SimulationState.Completed:
                    // The run's duration is EndTime minus StartTime, formatted by the result
                    // properties util. Answering Yes opens the results dialog.
                    TimeSpan ts = (this._presentationModel.Time.EndTime - this._presentationModel.Time.StartTime);

                    //Show success message
                    if (MessageBoxPrireNor.Show(this.ParentForm,
                        string.Format(
                            Messages.RTD_SimulationCompleted,
                            this._resultPropertiesUtil.GetTimeSpanString(ts)),
                        PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Information) == DialogResult.Yes)
                    {
                        this.ShowSimulationResults();
                    }
                    break;
                case SimulationState.Failed:
                    //Show faile message
                    MessageBoxPrireNor.Show(this.ParentForm,
                        Messages.RTD_SimulationFailed,
                        PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    break;
                case SimulationState.Paused:
                    // Forces a repaint before the modal box, which would otherwise hold back
                    // pending paints until it closes.
                    this.Refresh();
                    //Show canceled message
                    MessageBoxPrireNor.Show(this.ParentForm,
                        Messages.RTD_SimulationCanceled,
                        PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    break;
            }
        }

        /// <summary>
        /// Validate if simulation is running right now
        /// </summary>
        /// <returns></returns>
        private bool ValidateIfSimulationIsRunning()
        {
            // Shows a message and returns false while the simulation runs. Closing the view,
            // IValidable.Validate and CanCancel all use this check.
            if (_presentationModel.SimulationState == SimulationState.Running)
            {
                MessageBoxPrireNor.Show(
                    Messages.RTD_StopFirst,
                    PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Show simulation results
        /// </summary>
        private void ShowSimulationResults()
        {
            //Create view
            IView<Controls.Simulation.Results.Presenter.ISimulationResultPresenter> simResultView = this._simulationResultsViewFactory.Create();
            // The results presenter is initialized before it receives the results that this view's
            // presenter supplies.
            simResultView.Presenter.Initialize();

            //Load model
            simResultView.Presenter.SetResults(this._presenter.GetResults());

            //Create container and show
            using (ControlDialog dialog = new ControlDialog())
            {
                dialog.Text = PrireNor.PM.Resources.Simulation.ResultTexts.SimulationResults;
                dialog.ShowButtons(false);
                // The results view is hosted in a resizable modal dialog. The using block disposes
                // the dialog when ShowDialog returns.
                dialog.Control = (Control)simResultView;

                //Set initial size
                dialog.Size = new Size(1000, 600);

                //Set minimum size
                dialog.MinimumSize = new Size(1000, 600);
                dialog.FormBorderStyle = FormBorderStyle.Sizable;
                dialog.MaximizeBox = true;
                dialog.ShowDialog(this.ParentForm);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The parent form is closed only when no simulation is running and the view is actually
        /// hosted in a form.
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            //Check if simulation is currently runnin
            if (this.ValidateIfSimulationIsRunning() && this.ParentForm != null)
            {
                //Close form
                this.ParentForm.Close();
            }
        }

        private void BtnGraphicalAnalysis_Click(object sender, EventArgs e)
        {
            // The enum member is spelled Grapical; this handler and UpdateAnalysisButtons must use
            // the same name.
            _presenter.SetAnalysisView(AnalysisViewType.Grapical);
        }

        private void BtnNumericAnalysis_Click(object sender, EventArgs e)
        {
            _presenter.SetAnalysisView(AnalysisViewType.Numeric);
        }

        /// <summary>
        /// BtnStartSimulation_Click
        /// </summary>
        private void BtnStartSimulation_Click(object sender, EventArgs e)
        {
            this._presenter.StartSimulation();
        }

        /// <summary>
        /// BtnStopSimulation_Click
        /// </summary>
        private void BtnStopSimulation_Click(object sender, EventArgs e)
        {
            this._presenter.StopSimulation();
        }

        private void BtnViewResults_Click(object sender, EventArgs e)
        {
            //Simulation results
            this.ShowSimulationResults();
        }

        /// <summary>
        /// CmbDisplay_SelectedIndexChanged
        /// </summary>
        private void CmbDisplay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to RTDState, which relies on the item order
            // matching the enum. Refreshing and setting the interval follow so the new mode takes
            // effect at once.
            this._presenter.ToogleRender((RTDState)CmbDisplay.SelectedIndex);

            this.RefreshViewControls();
            this.UpdateTimerInterval();
        }

        /// <summary>
        /// _renderTimer_Tick
        /// </summary>
        private void RenderTimer_Tick(object sender, EventArgs e)
        {
            // Only redraws the flow chart and rebuilds the resource chart; toolbar sync waits for
            // the presenter's next RefreshView.
            this.RefreshViewControls();
        }

        /// <summary>
        /// Handle tokenCompleted
        /// </summary>
        private void BtnTokenCompleted_Click(object sender, EventArgs e)
        {
            // The button's Checked flag is not changed here. The presenter gets the opposite of
            // the current mark, and the mark updates from ButtonsState on the next UpdateView. The
            // four time handlers below follow the same pattern.
            this._presenter.ToogleTokensCompleted(!this.BtnTokenCompleted.Checked);
        }

        /// <summary>
        /// Handles "View Total Time" button
        /// </summary>
        private void BtnTotalTime_Click(object sender, EventArgs e)
        {
            this._presenter.ToogleTotalTime(!this.BtnTotalTime.Checked);
        }

        /// <summary>
        /// Handles "Average Waiting Time" button
        /// </summary>
        private void BtnAverageTime_Click(object sender, EventArgs e)
        {
            this._presenter.ToogleAverageTime(!this.BtnAverageTime.Checked);
        }

        /// <summary>
        /// Handles "Average Waiting Time For Resource" button
        /// </summary>
        private void BtnAvgTimeWaiting_Click(object sender, EventArgs e)
        {
            this._presenter.ToogleAvTimeWaitingForResource(!this.BtnAvgTimeWaiting.Checked);
        }

        /// <summary>
        /// Handles "Total Waiting Time For Resource" button
        /// </summary>
        private void BtnTotalTimeWaiting_Click(object sender, EventArgs e)
        {
            this._presenter.ToogleTotalTimeWaitingForResource(!this.BtnTotalTimeWaiting.Checked);
        }

        /// <summary>
        /// Change orientation
        /// </summary>
        private void OnChangeOrientation(object sender, EventArgs e)
        {
            // One handler serves all four position buttons and picks the alignment from the Name
            // set in the designer, so renaming a button changes which case it hits.
            ButtonItem button = sender as ButtonItem;

            if (button == null)
            {
                return;
            }

            switch (button.Name)
            {
                case "BtnTopRight":
                    this._presenter.SetStatisticsOrientation(ContentAlignment.TopRight);
                    break;
                case "BtnTopLeft":
                    this._presenter.SetStatisticsOrientation(ContentAlignment.TopLeft);
                    break;
                case "BtnBottomRight":
                    this._presenter.SetStatisticsOrientation(ContentAlignment.BottomRight);
                    break;
                case "BtnBottomLeft":
                    this._presenter.SetStatisticsOrientation(ContentAlignment.BottomLeft);
                    break;
            }
        }

        private void OnCmbScenarioSelectedIndexChanged(object sender, EventArgs e)
        {
            // Scenarios are matched by the displayed text, because the combo items hold only the
            // scenario names.
            ComboItem selectedScenarioItem = CmbScenarios.SelectedItem as ComboItem;

            if (selectedScenarioItem == null)
            {
                return;
            }

            //Get scenario
            Scenario selectedScenario = base.PresentationModelInternal.PublicModel.Diagram.
                BPSimData.Scenarios.Find((scenario) => scenario.Name.CompareTo(selectedScenarioItem.Text) == 0);

            // With duplicate names, Find returns the first match; if no scenario has that name,
            // nothing changes.
            if (selectedScenario == null)
            {
                return;
            }

            //Chance scenario
            this._presenter.ChangeScenario(selectedScenario);

            //Update UI
            this.UpdateButtonsState();
        }

        /// <summary>
        /// Tooltips are handled while the run is live with the display on, or while it is stopped
        /// with the display Off. For example, Completed with display On does nothing here, and the
        /// last tooltip state is left as it was.
        /// </summary>
        private void _flowChart_MouseMove(object sender, MouseEventArgs e)
        {
            if ((_presentationModel.SimulationState == SimulationState.Running && _presentationModel.ButtonsState.RTDState != RTDState.Off)
                || (_presentationModel.SimulationState != SimulationState.Running && _presentationModel.ButtonsState.RTDState == RTDState.Off))
            {

                if (_temporalMouseLocation.X != e.Location.X || _temporalMouseLocation.Y != e.Location.Y)
                {
                    // The presenter tests the point in diagram coordinates. On a hit, the tooltip
                    // text and anchor are then read from the presentation model.
                    PointF mouseLocation = this._flowChart.PointToDiagram(e);

                    if (this._presenter.FindMouseLocationContainingRectangle(mouseLocation))
                    {
                        // The anchor goes from diagram coordinates to flow chart coordinates, to
                        // the screen and back to the same control, so the tooltip opens at the
                        // rectangle's position on the flow chart.
                        _statisticsToolTip.Show(_presentationModel.StatisticsToolTipText, this._flowChart,
                            this._flowChart.PointToClient(_flowChart.PointToScreen(this._flowChart.DiagramToPoint(this.
                            _presentationModel.StatisticsToolTipLocation))));
                    }
                    else
                    {
                        _statisticsToolTip.Hide(_flowChart);
                    }

                    // The position is remembered only when the outer condition held, so the next
                    // event at the same point is skipped.
                    _temporalMouseLocation = e.Location;
                }
            }
        }
        #endregion

        #region IValidable Members

        bool IValidable.Validate()
        {
            // Validation of this view means that no simulation is running.
            return this.ValidateIfSimulationIsRunning();
        }

        #endregion

        #region ISimulationView Members

        public bool CanCancel()
        {
            return this.ValidateIfSimulationIsRunning();
        }

        public void FillScenariosCombo()
        {
            // With no scenarios the combo stays empty and no scenario is selected.
            if (base.PresentationModelInternal.PublicModel.Diagram.BPSimData.Scenarios == null ||
                base.PresentationModelInternal.PublicModel.Diagram.BPSimData.Scenarios.Count == 0)
            {
                return;
            }

            //Fill with string scenario names
            base.PresentationModelInternal.PublicModel.Diagram.BPSimData.Scenarios.ForEach(
                (scenario) => this.CmbScenarios.Items.Add(new ComboItem(scenario.Name)));

            //Select active scenario or first
            Scenario activeScenario = base.PresentationModelInternal.PublicModel.Diagram.BPSimData.GetActiveScenario();
            if (activeScenario != null)
            {
                // The list index is used as the combo index. Setting it raises
                // OnCmbScenarioSelectedIndexChanged, which then calls the presenter's
                // ChangeScenario. With no active scenario, or none with its name, no item is
                // selected.
                int index = base.PresentationModelInternal.PublicModel.Diagram.BPSimData.Scenarios.FindIndex(
                    (scenario) => scenario.Name.CompareTo(activeScenario.Name) == 0);

                if (index >= 0)
                {
                    this.CmbScenarios.SelectedIndex = index;
                }
            }
        }

        public void RefreshElapsedTime()
        {
            // Marshals to the UI thread the same way RefreshView does.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.UpdateElapsedTime()));
            }
            else
            {
                this.UpdateElapsedTime();
            }
        }

        public void ShowMaximumStatisticsMessage()
        {
            // Unlike the end-of-run messages, this box is shown without an owner window.
            MessageBoxPrireNor.Show(
                PrireNor.PM.Resources.Simulation.Messages.RTD_ThreeItemsMax,
                PrireNor.PM.Resources.UI.Messages.ApplicationTitle,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        #endregion
    }
}
