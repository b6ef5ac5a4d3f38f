/*
 * Shows a diagram in simulation mode as a read-only flow chart. The flow chart is created on the
 * first RefreshView from the diagram and subprocess in the inherited presentation model. Each
 * refresh then enables or disables shapes and lines from the presentation model's ElementsState.
 * Pie menu icon clicks and clicks on enabled lines open modal editor dialogs near the cursor, and
 * the view is disabled while a dialog is open. Zoom changes and clicks on embedded subprocesses
 * are raised again as this view's own events. Clear dereferences the flow chart, so it should only
 * be called after RefreshView has created it.
 */
using PrireNor.Commons.ServiceLocator;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Controls.Simulation;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.View;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.View;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.UI.Pie;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;
using PrireNor.PM.UI.Simulation.Diagram.Presenter;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using System;
using Crainiate.ERM4;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IContainer = System.ComponentModel.IContainer;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.PM.UI.Simulation.Diagram.View
{
    internal class SimulationDiagramView : SimulationDiagramViewAdapter, ISimulationDiagramViewInternal
    {
        #region Fields

        private IContainer components;
        private readonly IModelerRuntime _modelerRuntime;
        private readonly IElementParametersEditorViewFactory _elementParametersEditorViewFactory;
        private readonly IProbabilityEditorViewFactory _probabilityEditorViewFactory;

        /// <summary>
        /// Null until RefreshView runs InitializeFlowChart. DoZoom and RefreshView check for null,
        /// but Clear and the other helpers do not.
        /// </summary>
        private DiagramFlowChart _flowChart;
        /// <summary>
        /// Created in the constructor and given to the flow chart's pie menu as its icon
        /// controller. Its SimulationLevel is read again from the simulation preferences service on
        /// every RefreshView.
        /// </summary>
        private SimulationDesignPieMenuIconController _pieMenuIconController;

        /// <summary>
        /// Set to the element whose editor dialog was opened most recently, by either
        /// ShowSimulationParameters or ShowProbabilityEditor.
        /// </summary>
        private GraphicalElementBase _selectedElement;

        #endregion

        #region Events

        public event EventHandler<EventArgs> ZoomChanged;
        public event EventHandler<ItemEventArgs<SubProcess>> EmbeddedSubprocessClicked;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on the explicit Dispose path (disposing true),
            // not from a finalizer.
            if (disposing && (components != null)) {
				components.Dispose();
			}
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // SimulationFlowChart
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "SimulationFlowChart";
            Size = new Size(383, 299);
            ResumeLayout(false);
        }

        public SimulationDiagramView(ISimulationDiagramPresenterFactory presenterFactory,
            IModelerRuntime modelerRuntime, IElementParametersEditorViewFactory elementParametersEditorViewFactory,
            IProbabilityEditorViewFactory probabilityEditorViewFactory)
        {
            // Layout is set up before the presenter factory receives this view, so the presenter
            // is created against an initialized control.
            InitializeComponent();

            _presenter = presenterFactory.Create(this);
            _modelerRuntime = modelerRuntime;
            _elementParametersEditorViewFactory = elementParametersEditorViewFactory;
            _probabilityEditorViewFactory = probabilityEditorViewFactory;

            //Pie menus initialization
            _pieMenuIconController = new SimulationDesignPieMenuIconController();
        }

        public void Clear()
        {
            _flowChart.Clear();
        }

        public void DoZoom(string sZoom)
        {
            // Before the first RefreshView there is no flow chart, and the zoom string is dropped.
            if (_flowChart != null) {
				_flowChart.DoZoom(sZoom);
			}
        }

        /// <summary>
        /// Ensures the view is ready to be shown
        /// </summary>
        public void RefreshView()
        {
            if (_flowChart == null) {
				InitializeFlowChart();
			}
            //Show
            //set pieMenu
            ShowEnabledElements();

            // The level is read again on every refresh, so the pie menu icons follow the current
            // preferences value and not only the value seen when the flow chart was created.
            _pieMenuIconController.SimulationLevel = GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel;
            // Assigns the pie menu's Shape back to itself, which runs its setter again after the
            // icon controller's level has changed.
            _flowChart.PieMenu.Shape = _flowChart.PieMenu.Shape;
            _flowChart.Refresh();
        }

        /// <summary>
        /// Places the dialog just right of and above the cursor, offset by the icon size scaled by
        /// zoom. The zoom is a percentage divided by 100. Example: zoom 200 with a 10x10 icon gives
        /// offsets 20 and 20, so cursor (500,400) yields (520,380). With a 429x194 dialog in an
        /// 800x500 working area, 380+194 &gt; 500 moves Y to 306, and 520+429 &gt; 800 moves X to
        /// 500-429-20 = 51.
        /// </summary>
        private Point GetDialogLocation(Rectangle dialogRectangle, SizeF iconSize, Point cursorPosition)
        {
            Point editorLocation;

            float zoom = _flowChart.Zoom/100;
            int firstYChange = (int)(iconSize.Width * zoom);
            int secondYChange = (int)(iconSize.Height * zoom);

            editorLocation = new Point(cursorPosition.X + firstYChange, cursorPosition.Y - secondYChange);
            Rectangle workingArea = SystemInformation.WorkingArea;
            // Keeps the dialog's bottom edge inside the working area height by pulling it upward.
            if (workingArea.Height < (editorLocation.Y + dialogRectangle.Height))
            {
                editorLocation = new Point(editorLocation.X,
                    SystemInformation.WorkingArea.Height - dialogRectangle.Height);
            }

            if (SystemInformation.WorkingArea.Width < (editorLocation.X + dialogRectangle.Width))
            {
                // When the dialog would run past the right edge, it is placed on the left side of
                // the cursor, mirroring the same offset.
                editorLocation = new Point(cursorPosition.X - dialogRectangle.Width - firstYChange, editorLocation.Y);
            }

            return editorLocation;
        }

        private void InitializeFlowChart()
        {
            // Built from the diagram and subprocess of the presentation model's diagram context.
            // Because this runs only while _flowChart is null, the event subscriptions in
            // SetPropertiesToFlowChart happen once per view.
            _flowChart = _modelerRuntime.CreateFlowChart(_presentationModel.PublicModel.DiagramContext.Diagram,
                _presentationModel.PublicModel.DiagramContext.SubProcess);

            this.SetPropertiesToFlowChart();

            _flowChart.DiagramContext.SubProcess = _presentationModel.PublicModel.DiagramContext.SubProcess;
            // The pie menu controller shares the flow chart's own DiagramContext, so both see the
            // subprocess assigned just above.
            _pieMenuIconController.DiagramContext = _flowChart.DiagramContext;
            _pieMenuIconController.SimulationLevel = GlobalLazyComponentForLegacyCode<ISimulationPreferences>.Service.SimulationLevel;

            Controls.Add((Control)_flowChart);
        }

        private void SetPropertiesToFlowChart()
        {
            _flowChart.AutoScroll = true;
            _flowChart.Dock = DockStyle.Fill;
            _flowChart.DrawGrid = false;
            _flowChart.DragElement = null;
            // Read-only together with the Simulating view mode, so users cannot edit the diagram
            // here and interact only through pie menu icons and element clicks.
            _flowChart.IsReadOnly = true;
            _flowChart.Location = new Point(0, 0);
            _flowChart.PieMenu.ShowIcons = true;
            _flowChart.ViewMode = BusinessEntities.Common.ViewMode.Simulating;
            _flowChart.PieMenu.IconController = _pieMenuIconController;
            _flowChart.PieMenuIconClick += FlowChart_PieMenuIconClick;
            _flowChart.ZoomChanged += OnZoomChanged;
            _flowChart.ElementClick += FlowChart_ElementClick;
            _flowChart.SetRender(new ModelerProcessRender(_flowChart));
        }

        private void ShowEnabledElements()
        {
            // Shape updates are wrapped in Suspend and Resume so the chart redraws once after
            // every enabled state has been set.
            _flowChart.Suspend();

            foreach (Shape shape in _flowChart.Shapes.Values)
            {
                BaseShape baseShape = shape as BaseShape;
                if (baseShape != null)
                {
                    this.EnableElement(baseShape);
                    // A participant also has its milestones and lanes visited, so each of them
                    // gets its own enabled state and cursor.
                    ParticipantShape participantShape = shape as ParticipantShape;
                    if (participantShape != null)
                    {
                        foreach (MilestoneShape milestoneShape in participantShape.Milestones)
                        {
                            this.EnableElement(milestoneShape);
                        }
                        foreach (LaneShape laneShape in participantShape.Lanes)
                        {
                            this.EnableElement(laneShape);
                        }
                    }
                }
            }

            foreach (ConnectingShape connectingShape in _flowChart.Lines.Values)
            {
                DiagramElementModel elementModel = null;
                // A line is looked up by its BPMN connecting object Id. A line with no entry in
                // ElementsState is disabled and keeps the default cursor.
                if (_presentationModel.ElementsState.TryGetValue(connectingShape.BpmnConnectingObject.Id, out elementModel))
                {
                    connectingShape.IsEnabled = elementModel.IsEnabled;
                    connectingShape.Cursor = elementModel.HasHandCursor ? Cursors.Hand : Cursors.Default;
                }
                else
                {
                    connectingShape.IsEnabled = false;
                    connectingShape.Cursor = Cursors.Default;
                }
            }

            _flowChart.Resume();
        }

        /// <summary>
        /// Same rule as for lines, keyed by the BPMN element Id. The hand cursor set here is what
        /// FlowChart_ElementClick checks before raising EmbeddedSubprocessClicked.
        /// </summary>
        private void EnableElement(BaseShape baseShape) {
        	DiagramElementModel elementModel = null;

            if (_presentationModel.ElementsState.TryGetValue((baseShape.BpmnElement).Id, out elementModel))
			{
                baseShape.IsEnabled = elementModel.IsEnabled;
                baseShape.Cursor = elementModel.HasHandCursor ? Cursors.Hand : Cursors.Default;
			}
            else
            {
                baseShape.IsEnabled = false;
                baseShape.Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Opens the element parameters editor in a borderless, buttonless modal dialog placed by
        /// hand near the cursor. The editor starts at 429x194. The presenter is initialized and
        /// then given the element, the active BPSim scenario, the diagram context, resources and
        /// parameter type. Parameters are written back only when the dialog returns OK. The view
        /// stays disabled until the dialog closes.
        /// </summary>
        private void ShowSimulationParameters(GraphicalElementBase selectedElement, PieMenuIcon icon, UIElementParameterType parameterType, Point cursorPosition)
        {
            Enabled = false;
            _selectedElement = selectedElement;

            IView<Controls.Simulation.ElementParametersEditor.Presenter.IElementParametersEditorPresenter> parametersEditor;
            Scenario activeScenario;

            using (var dialog = new ControlDialog())
            {
                dialog.FormBorderStyle = FormBorderStyle.None;
                dialog.MaximizeBox = false;
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.ShowButtons(false);

                parametersEditor = _elementParametersEditorViewFactory.Create();
                dialog.Control = (Control)parametersEditor;
                dialog.Size = new Size(429, 194);
                SetDialogLocation(dialog, icon, cursorPosition);

                // Subscribed before Initialize and SetModel, so any resize the presenter requests
                // while loading its model also resizes the dialog and places it again from the
                // same icon and cursor.
                parametersEditor.Presenter.ResizingView += (o, ea) =>
                {
                    dialog.Size = ea.Item;
                    SetDialogLocation(dialog, icon, cursorPosition);
                };

                //Getting the current Scenario
                activeScenario = _presentationModel.PublicModel.DiagramContext.Diagram.BPSimData.GetActiveScenario();
                parametersEditor.Presenter.Initialize();
                parametersEditor.Presenter.SetModel(selectedElement, activeScenario, _flowChart.DiagramContext, _presentationModel.PublicModel.Resources, parameterType);

                if (dialog.ShowDialog(this) == DialogResult.OK) {
					parametersEditor.Presenter.UpdateElementParameters(parameterType);
				}
            }

            Enabled = true;
        }

        /// <summary>
        /// Same dialog pattern as ShowSimulationParameters, but for the probability editor. It
        /// starts at 500x207, and the model is written back through UpdateModel only on OK.
        /// </summary>
        private void ShowProbabilityEditor(GraphicalElementBase selectedElement, PieMenuIcon icon, UIElementParameterType parameterType, Point cursorPosition)
        {
            Enabled = false;
            _selectedElement = selectedElement;
            IView<Controls.Simulation.ProbabilityEditor.Presenter.IProbabilityEditorPresenter> probabilityEditor;
            Scenario activeScenario;

            using (var dialog = new ControlDialog())
            {
                dialog.FormBorderStyle = FormBorderStyle.None;
                dialog.MaximizeBox = false;
                dialog.StartPosition = FormStartPosition.Manual;
                dialog.ShowButtons(false);

                probabilityEditor = _probabilityEditorViewFactory.Create();
                dialog.Control = (Control)probabilityEditor;
                dialog.Size = new Size(500, 207);
                SetDialogLocation(dialog, icon, cursorPosition);

                //Getting the current Scenario
                activeScenario = _presentationModel.PublicModel.DiagramContext.Diagram.BPSimData.GetActiveScenario();

                probabilityEditor.Presenter.Initialize();
                probabilityEditor.Presenter.SetModel(selectedElement, activeScenario, _flowChart.DiagramContext);

                // Subscribed after SetModel, so only resizes requested after the model is loaded
                // move the dialog.
                probabilityEditor.Presenter.ResizingView += (o, ea) =>
                {
                    dialog.Size = ea.Item;
                    SetDialogLocation(dialog, icon, cursorPosition);
                };

                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    probabilityEditor.Presenter.UpdateModel();
                }
            }           
            
            Enabled = true;
        }

        private void SetDialogLocation(ControlDialog dialog, PieMenuIcon icon, Point cursorPosition)
        {
            // Line clicks pass no icon, so a fixed 10x10 offset stands in for the icon size.
            dialog.Location = (icon == null) ? //The element sends a event not a pie menu case
                GetDialogLocation(dialog.ClientRectangle, new SizeF(10, 10), cursorPosition) :
                GetDialogLocation(dialog.ClientRectangle, icon.Size, cursorPosition);
        }

        protected void OnZoomChanged(object sender, EventArgs e)
        {
            if (ZoomChanged == null) {
				return;
			}

            // Raised with the flow chart as sender, not the sender that raised the chart's own
            // event.
            ZoomChanged(_flowChart, e);
        }

        protected void OnEmbeddedSubprocessClicked(object sender, ItemEventArgs<SubProcess> e)
        {
            if (EmbeddedSubprocessClicked == null) {
				return;
			}

            // Like OnZoomChanged, the flow chart is passed as sender whatever sender was received.
            EmbeddedSubprocessClicked(_flowChart, e);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Works only when exactly one shape is selected and the clicked icon carries a tag, which
        /// is cast to UIElementParameterType. A Probability tag opens the probability editor only
        /// if the presenter allows probability for that element. Any other case, including a
        /// Probability tag the presenter rejects, opens the parameters editor.
        /// </summary>
        private void FlowChart_PieMenuIconClick(object sender, ItemEventArgs<PieMenuIcon> e)
        {
            List<Shape> shapesSelected = _flowChart.GetSelectedShapes();

            //If more than one element is selected, do nothing
            if (shapesSelected.Count != 1) {
				return;
			}

            var baseShape = shapesSelected[0] as BaseShape;
            
            if (baseShape == null || e.Item.Tag == null) {
				return;
			}

            if ((UIElementParameterType)e.Item.Tag == UIElementParameterType.Probability 
                    && _presenter.IsEnabledForProbability(baseShape.BpmnElement)) {
                ShowProbabilityEditor(baseShape.BpmnElement, e.Item, (UIElementParameterType)e.Item.Tag, Control.MousePosition);
            } else {
                ShowSimulationParameters(baseShape.BpmnElement, e.Item, (UIElementParameterType)e.Item.Tag, Control.MousePosition);
            }
        }

        /// <summary>
        /// A subprocess shape with the hand cursor, which EnableElement set from HasHandCursor,
        /// raises EmbeddedSubprocessClicked. An enabled line opens the parameters editor for the
        /// source of its sequence flow or association, with the Probability type and no icon.
        /// </summary>
        private void FlowChart_ElementClick(object sender, EventArgs e)
        {
            SubProcessShape baseShape = sender as SubProcessShape;
            if (baseShape != null && baseShape.Cursor == Cursors.Hand)
            {
                var eventargument = new ItemEventArgs<SubProcess>((SubProcess)baseShape.BpmnElement);
                OnEmbeddedSubprocessClicked(_flowChart, eventargument);
            }

            var lineShape = sender as ConnectingShape;
            if (lineShape != null && lineShape.IsEnabled)
            {
                var sequenceFlow = lineShape.BpmnConnectingObject as SequenceFlow;
                if (sequenceFlow != null)
                    ShowSimulationParameters(sequenceFlow.Source, null, UIElementParameterType.Probability, Control.MousePosition);
                var association = lineShape.BpmnConnectingObject as Association;
                if (association != null)
                    ShowSimulationParameters(association.Source, null, UIElementParameterType.Probability, Control.MousePosition);
            }
        }
        #endregion

    }
}
