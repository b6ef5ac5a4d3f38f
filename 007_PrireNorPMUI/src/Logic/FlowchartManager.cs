/*
 * Keeps a registry of open diagram flowcharts, creates and looks them up, switches them between
 * edition and view modes, and renders diagrams or sub-processes to images. Flowcharts built
 * through CreateFlowChart get the shared diagram model and the edition pie menu, and are then
 * found by diagram, sub-process or command. In a collaboration model they become read-only unless
 * the diagram is locked and IsLockedToMe is true. Image requests are marshalled onto the modeler
 * form's thread and reuse a registered flowchart or build a temporary one. They all end in
 * GetFlowChartImage, which renders in edition mode, saves a PNG and restores the chart's previous
 * state. DiagramModel, ModelerRuntime and ModelerForm are dereferenced without checks, so they
 * have to be set before flowcharts or images are requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.Resources.UI;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.UI.Controls;
using PrireNor.PM.BusinessLogic.Command;
using Crainiate.ERM4;
using PrireNor.PM.UI.Shapes20;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Actions;
using PrireNor.PM.UI.Pie;
using PrireNor.PM.UI.Controls.Common;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Util;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using Image = System.Drawing.Image;

namespace PrireNor.PM.UI.Logic
{
    public class FlowchartManager : IProjectManager, IDisposable
    {
        #region Private objets

        private DiagramModel _model;
        private IModelerRuntime _modelerRuntime;
        /// <summary>
        /// Registry of flowcharts created through CreateFlowChart; every GetFlowChart overload and
        /// GetSubProcessFlowChart search it in order and return the first match.
        /// </summary>
        private List<DiagramFlowChart> _flowCharts;
        /// <summary>
        /// Caption of the error message boxes shown when rendering an image fails.
        /// </summary>
        private String _title;
        /// <summary>
        /// Receives the exceptions caught while rendering images, so it has to be set whenever
        /// images are requested.
        /// </summary>
        private LogManager _logManager;
        /// <summary>
        /// The GetProcessImage overloads test InvokeRequired on this form and marshal the rendering
        /// onto its thread.
        /// </summary>
        private Form _modelerForm;

        /// <summary>
        /// Pie menu icons for edition mode; assigned to every created flowchart and put back by
        /// ChangeMode when switching to Edition.
        /// </summary>
        private IPieMenuIconController _bpmnPieMenuIconFactory;
        /// <summary>
        /// Pie menu icons for presentation actions in non-edition modes; ChangeMode reloads its
        /// DiagramActions from the flowchart's diagram on every call.
        /// </summary>
        private PresentationActionsPieMenuIconController _actionPieMenuIconFactory;

        #endregion

        #region Properties

        public String Title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        public LogManager LogManager
        {
            get { return _logManager; }
            set { _logManager = value; }
        }

        public DiagramModel DiagramModel
        {
            get { return this._model; }
            set { this._model = value; }
        }

        public IModelerRuntime ModelerRuntime
        {
            get { return this._modelerRuntime; }
            set { this._modelerRuntime = value; }
        }

        public DiagramFlowChart[] FlowCharts
        {
            // Returns a new array each time, so callers cannot add to or remove from the registry
            // through it.
            get { return this._flowCharts.ToArray(); }
        }

        public Form ModelerForm
        {
            get { return _modelerForm; }
            set { _modelerForm = value; }
        }

        #endregion

        /// <summary>
        /// Both icon controllers are created once here and shared by every flowchart this manager
        /// configures.
        /// </summary>
        public FlowchartManager()
        {
            this._flowCharts = new List<DiagramFlowChart>();
            this._bpmnPieMenuIconFactory = new BpmnEditionPieMenuIconController();
            this._actionPieMenuIconFactory = new PresentationActionsPieMenuIconController();
        } 
      

        #region Public methods

        /// <summary>
        /// Get the Image of the specified BPMN Diagram
        /// </summary>
        /// <param name="diagramId">Diagram Id</param>
        /// <returns>Diagram Image</returns>
        public Image GetProcessImage(Guid diagramId)    
        {
            return GetProcessImage(diagramId, false);
        }


        /// <summary>
        /// Get the image of the BPMN Diagram
        /// </summary>
        /// <param name="diagramId">Diagram id</param>
        /// <param name="usePrireNorLogo">Use the product logo</param>
        /// <returns></returns>
        public Image GetProcessImage(Guid diagramId, Boolean usePrireNorLogo)
        {
            RectangleF imageBounds = new RectangleF();
            // The computed bounds are discarded; this overload only returns the image.
            return GetProcessImage(diagramId, ref imageBounds, usePrireNorLogo);
        }

        /// <summary>
        /// FLowchart Image Delegate
        /// </summary>
        /// <param name="diagramId"></param>
        /// <param name="imageBounds"></param>
        /// <param name="usePrireNorLogo"></param>
        /// <returns></returns>
        public Image GetProcessImage(Guid diagramId, ref RectangleF imageBounds, Boolean usePrireNorLogo)
        {
            // Rendering works on the flowchart control, so a call from another thread runs
            // synchronously on the modeler form's thread through Control.Invoke.
            if (this._modelerForm.InvokeRequired)
            {
                object[] arrParams = new object[] { diagramId, imageBounds, usePrireNorLogo };
                GetDiagramImageDelegate del = new GetDiagramImageDelegate(this.GetDiagramImageImplementation);
                Image img = this._modelerForm.Invoke(del,arrParams) as Image;
                // Invoke takes the arguments as an object array and writes the by-ref bounds back
                // into it, so the updated RectangleF is read from slot 1 after the call.
                imageBounds = (RectangleF)arrParams[1];
                return img;
            }
            else
            {
                return this.GetDiagramImageImplementation(diagramId, ref imageBounds, usePrireNorLogo);
            }
        }

        /// <summary>
        /// Get the Image of the specified BPMN Activity
        /// </summary>
        /// <param name="diagramId">Diagram Id</param>
        /// <param name="activity">Activity Id</param>
        /// <returns>ActivityImage</returns>
        public Image GetProcessImage(Guid diagramId, Activity activity)
        {
            return GetProcessImage(diagramId, activity, false);
        }

        /// <summary>
        /// Get Process Image
        /// </summary>
        /// <param name="diagramId"></param>
        /// <param name="activity"></param>
        /// <param name="usePrireNorLogo"></param>
        /// <returns></returns>
        public Image GetProcessImage(Guid diagramId, Activity activity, Boolean usePrireNorLogo)
        {
            RectangleF imageBounds = new RectangleF();
            // The bounds are discarded here, as in the diagram overload.
            return GetProcessImage(diagramId, activity, ref imageBounds, usePrireNorLogo);
        }

        /// <summary>
        /// Get Process Image
        /// </summary>
        /// <param name="diagramId"></param>
        /// <param name="activity"></param>
        /// <param name="imageBounds"></param>
        /// <param name="usePrireNorLogo"></param>
        /// <returns></returns>
        public Image GetProcessImage(Guid diagramId, Activity activity, ref RectangleF imageBounds, Boolean usePrireNorLogo)
        {
            if (this._modelerForm.InvokeRequired)
            {
                object[] arrParams = new object[] { diagramId, activity, imageBounds, usePrireNorLogo };
                GetSubProcessImageDelegate del = new GetSubProcessImageDelegate(this.GetSubProcessImageImplementation);
                Image img = this._modelerForm.Invoke(del, arrParams) as Image;
                // The bounds sit in slot 2 here because activity comes before them in the argument
                // array.
                imageBounds = (RectangleF)arrParams[2];
                return img;
            }
            else
            {
                return this.GetSubProcessImageImplementation(diagramId, activity, ref imageBounds, usePrireNorLogo);
            }
        }

        /// <summary>
        /// Change FlowChart to the requested mode
        /// </summary>
        /// <param name="flowChart">FlowChart to change</param>
        /// <param name="viewMode">The view mode</param>
        public void ChangeMode(DiagramFlowChart flowChart, ViewMode viewMode, Boolean showPresentationActions)
        {

            // Painting is suspended while many shapes change, then resumed and refreshed once at
            // the end.
            flowChart.Suspend();

            flowChart.ViewMode = viewMode;

            flowChart.HideTooltip();
            flowChart.PieMenu.Visible = false;

            Elements shapes = flowChart.Shapes;

            // Actions are looked up by the edited diagram's Id and may be null; the shared action
            // icon controller gets them whichever branch runs.
            DiagramActions diagramActions = flowChart.DiagramModel.PresentationActions.GetDiagramActions(flowChart.EditedDiagram.Id);

            this._actionPieMenuIconFactory.DiagramActions = diagramActions;

            // Presentation view with actions highlights shapes carrying an action; every other
            // case, including view modes without actions, restores the borders and colours defined
            // on the elements.
            if (showPresentationActions &&viewMode != ViewMode.Edition)
            {
                flowChart.PieMenu.IconController = this._actionPieMenuIconFactory;

                

                foreach (Element shapeElement in shapes.Values)
                {
                    BaseShape shape = shapeElement as BaseShape;
                    if (shape != null)
                    {
                        shape.Selected = false;
                        GraphicalElementBase bpmnElement = shape.BpmnElement;

                        // A shape whose element has an action of a type other than None gets a red
                        // border; the others keep their current border colour.
                        PresentationAction presentationAction = diagramActions != null ? diagramActions[bpmnElement.Id] : null;

                        if (presentationAction != null && presentationAction.Type != ActionType.None)
                        {
                            //Set border color
                            shapeElement.BorderColor = Color.Red;
                        }

                        //Set the Element to paint the borders
                        if (bpmnElement.ElementType == ElementType.StartEvent || bpmnElement.ElementType == ElementType.EndEvent)
                        {
                            // In presentation view, start and end events always draw a border and
                            // a shadow, whatever their BorderVisible setting.
                            SolidElement solidElement = shapeElement as SolidElement;
                            solidElement.DrawBorder = true;
                            shapeElement.DrawShadow = true;
                        }
                    }
                }

                //Unselect all shapes and lines in view mode
                foreach (Shape shape in flowChart.GetSelectedShapes())
                {
                    shape.Selected = false;
                }
                foreach (Line line in flowChart.GetSelectedLines())
                {
                    line.Selected = false;
                }                
            }
            else
            {
                //Change pie menu icon controller
                if (viewMode == ViewMode.Edition)
                {
                    flowChart.PieMenu.IconController = this._bpmnPieMenuIconFactory;
                }
                else
                {
                    flowChart.PieMenu.IconController = this._actionPieMenuIconFactory;
                }

                // Undoes the presentation styling: start and end events take their border
                // visibility back from GraphicalProperties, and each border colour comes from the
                // one-colour setting or from the element, which also overwrites any red action
                // highlight.
                foreach (Element element in shapes.Values)
                {
                    // Set the Element to paint the borders
                    BaseShape shape = element as BaseShape;
                    if (shape != null)
                    {
                        GraphicalElementBase bpmnElement = shape.BpmnElement;
                        if (bpmnElement.ElementType == ElementType.StartEvent || bpmnElement.ElementType == ElementType.EndEvent)
                        { 
                            SolidElement solidElement = shape as SolidElement;
                            solidElement.DrawBorder = bpmnElement.GraphicalProperties.BorderVisible;
                        }

                        if (flowChart.IsOneColorView)
                        { 
                            shape.BorderColor = flowChart.OneColorColor;
                        }
                        else
                        {
                            shape.BorderColor = shape.BpmnElement.GraphicalProperties.BorderColor;
                        }
                    }
                }
            }

            // Resume comes before Refresh so the single repaint shows every change made above.
            flowChart.Resume();

            //Refresh flowchart
            flowChart.Refresh();
        }

        /// <summary>
        /// Clear all the references to the flowcharts
        /// </summary>
        public void Clear()
        {
            // Only the references are dropped; the flowcharts are not disposed here.
            this._flowCharts.Clear();
        }

        /// <summary>
        /// Create a new sub process flowchart
        /// </summary>
        /// <param name="diagram">The parent diagram</param>
        /// <param name="subProcess">The sub process definition</param>
        /// <returns>The new flowchart</returns>
        public DiagramFlowChart CreateFlowChart(Collaboration diagram, SubProcess subProcess)
        {
            // A null result from the runtime is returned as is and is not registered.
            DiagramFlowChart diagramFlowChart = this._modelerRuntime.CreateFlowChart(diagram, subProcess);

            if (diagramFlowChart != null)
            {
                diagramFlowChart.PieMenu.IconController = _bpmnPieMenuIconFactory;
                diagramFlowChart.DiagramModel = this._model;

                // In a collaboration model the chart is read-only unless the diagram is locked and
                // IsLockedToMe is true; outside a collaboration it is left as created.
                if (this._model.ModelInfo.IsInCollaboration)
                {
                    if (!diagramFlowChart.EditedDiagram.LockInfo.IsLocked || !diagramFlowChart.EditedDiagram.LockInfo.IsLockedToMe())
                    {
                        diagramFlowChart.IsReadOnly = true;
                    }
                }

                // Registering it is what lets the lookups and image rendering reuse this chart
                // instead of building a temporary one.
                this._flowCharts.Add(diagramFlowChart);
            }
            return diagramFlowChart;
        }

        /// <summary>
        /// Create a new normal flowchart
        /// </summary>
        /// <param name="diagram">The flowchart definition</param>
        /// <returns>The new flowchart</returns>
        public DiagramFlowChart CreateFlowChart(Collaboration diagram)
        {
            // Same setup as the sub-process overload, for a diagram's main flowchart.
            DiagramFlowChart diagramFlowChart = this._modelerRuntime.CreateFlowChart(diagram);

            if (diagramFlowChart != null)
            {
                diagramFlowChart.PieMenu.IconController = _bpmnPieMenuIconFactory;
                diagramFlowChart.DiagramModel = this._model;

                if (this._model.ModelInfo.IsInCollaboration)
                {
                    if (!diagramFlowChart.EditedDiagram.LockInfo.IsLocked || !diagramFlowChart.EditedDiagram.LockInfo.IsLockedToMe())
                    {
                        diagramFlowChart.IsReadOnly = true;
                    }
                }

                this._flowCharts.Add(diagramFlowChart);
            }
            return diagramFlowChart;
        }

        /// <summary>
        /// Obtain the diagram image with one color
        /// </summary>
        /// <param name="diagram">The diagram to get the image</param>
        /// <param name="shapesColor">The color of the shapes</param>
        /// <param name="usePrireNorLogo">Draw the product logo on the image</param>
        /// <returns>An image of the diagram</returns>
        public Image GetDiagramOneColorImage(Collaboration diagram, Color shapesColor, Boolean usePrireNorLogo)
        {
            // Temporary chart: it is never registered, and the using block disposes it after
            // GetFlowChartImage has copied it into a Bitmap.
            using (DiagramFlowChart flowChart = this._modelerRuntime.CreateFlowChart(diagram))
            {
                // Shadows off and a single colour are never undone, because the chart is discarded
                // right after rendering.
                flowChart.Layers.CurrentLayer.DrawShadows = false;
                flowChart.SetOneColorView(shapesColor);
                return GetFlowChartImage(flowChart, usePrireNorLogo);
            }
        }

        /// <summary>
        /// Get a flow chart of the specified diagram
        /// </summary>
        /// <param name="diagram"></param>
        /// <returns></returns>
        public DiagramFlowChart GetFlowChart(Collaboration diagram)
        {
            DiagramFlowChart result = null;

            foreach (DiagramFlowChart flowChart in this._flowCharts)
            {
                // Sub-process charts are skipped, so only the diagram's main chart matches; an
                // empty registry gives null.
                if (flowChart.EditedSubProcess == null && flowChart.EditedDiagram != null)
                {
                    if (flowChart.EditedDiagram.Id.CompareTo(diagram.Id) == 0)
                    {
                        result = flowChart;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get a flow chart by diagram's Id
        /// </summary>
        /// <param name="diagramId"></param>
        /// <returns></returns>
        public DiagramFlowChart GetFlowChart(Guid diagramId)
        {
            DiagramFlowChart result = null;

            foreach (DiagramFlowChart flowChart in this._flowCharts)
            {
                // Same rule as the Collaboration overload, keyed directly by Id so no model lookup
                // is needed.
                if (flowChart.EditedSubProcess == null && flowChart.EditedDiagram != null)
                {
                    if (flowChart.EditedDiagram.Id.CompareTo(diagramId) == 0)
                    {
                        result = flowChart;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get a flowchart of the specified diagram and subprocess
        /// </summary>
        /// <param name="diagram"></param>
        /// <param name="subProcess"></param>
        /// <returns></returns>
        public DiagramFlowChart GetFlowChart(Collaboration diagram, SubProcess subProcess)
        {
            DiagramFlowChart result = null;

            foreach (DiagramFlowChart flowChart in this._flowCharts)
            {
                // Only sub-process charts are considered, matched by sub-process Id; a null
                // subProcess gives null.
                if (flowChart.EditedSubProcess != null && subProcess != null)
                {
                    if (flowChart.EditedSubProcess.Id.CompareTo(subProcess.Id) == 0)
                    {
                        result = flowChart;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get a flowchart by any type of command
        /// </summary>
        /// <param name="command">A command of any type</param>
        /// <returns></returns>
        public DiagramFlowChart GetFlowChart(ICommand command)
        {
            // Tries four command types in turn and takes the args of the first type the command
            // matches; any other command leaves the args null, and the result is null.
            BaseElementEventArgs commandArgs = null;

            CollectionCommand collectionCommand = command as CollectionCommand;
            if (collectionCommand != null)
            {
                commandArgs = collectionCommand.CommandArgs;
            }
            else
            {
                GraphicalElementCommand graphicalElementCommand = command as GraphicalElementCommand;
                if (graphicalElementCommand != null)
                {
                    commandArgs = graphicalElementCommand.CommandArgs;
                }
                else
                {
                    AttachEventCommand attachEventCommand = command as AttachEventCommand;
                    if (attachEventCommand != null)
                    {
                        commandArgs = attachEventCommand.CommandArgs;
                    }
                    else
                    {
                        ElementCollectionCommand elementCollectionCommand = command as ElementCollectionCommand;
                        if (elementCollectionCommand != null)
                        {
                            commandArgs = elementCollectionCommand.CommandArgs;
                        }
                    }
                }
            }

            DiagramFlowChart result = null;
            if (commandArgs != null)
            {
                Guid diagramId = commandArgs.DiagramId;
                // The diagram comes from the model by the command's DiagramId; without a
                // SubProcessId the main chart is searched, otherwise the sub-process is first
                // resolved inside that diagram.
                Collaboration diagram = this._model.Diagrams[commandArgs.DiagramId];
                if (!commandArgs.SubProcessId.HasValue)
                {
                    result = this.GetFlowChart(diagram);
                }
                else
                {
                    SubProcess subProcess = BPMN20ModelUtil.GetSubProcess(diagram, commandArgs.SubProcessId.Value);
                    result = this.GetFlowChart(diagram, subProcess);
                }
            }

            return result;
        }

        /// <summary>
        /// Get a flowchart of the specified subprocessId
        /// </summary>
        /// <param name="subProcessId"></param>
        /// <returns></returns>
        public DiagramFlowChart GetSubProcessFlowChart(Guid subProcessId)
        {
            DiagramFlowChart result = null;
            // Searches sub-process charts by Id alone, without resolving the parent diagram.
            foreach (DiagramFlowChart flowChart in this._flowCharts)
            {
                if (flowChart.EditedSubProcess != null)
                {
                    if (flowChart.EditedSubProcess.Id.CompareTo(subProcessId) == 0)
                    {
                        result = flowChart;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Remove a flowchart
        /// </summary>
        /// <param name="diagramFlowChart"></param>
        public void Remove(DiagramFlowChart diagramFlowChart)
        {
            // The chart is only unregistered, not disposed; a chart that is not in the list is
            // ignored.
            this._flowCharts.Remove(diagramFlowChart);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Get the Image of the specified BPMN Diagram
        /// </summary>
        /// <param name="diagramId">Diagram Id</param>
        /// <returns>Diagram Image</returns>
        private Image GetDiagramImageImplementation(Guid diagramId, ref RectangleF imageBounds, Boolean usePrireNorLogo)
        {
            // Returns null when no model is set or when the diagram lookup gives null.
            if (this._model != null)
            {
                Collaboration diagram = (Collaboration)this._model.Diagrams[diagramId];

                if (diagram != null)
                {
                    //Check if any flowchart is the diagram, if not, generate
                    DiagramFlowChart flowChart = this.GetFlowChart(diagram);
                    // A registered chart is reused as is; otherwise a temporary one is built with
                    // the model attached and disposed once the image is made.
                    if (flowChart != null)
                    {
                        // The bounds are the elements' rectangle grown by 20 on every side:
                        // Inflate(20, 20) turns (100, 50, 300x200) into (80, 30, 340x240).
                        imageBounds = flowChart.GetElementsRectangle();
                        imageBounds.Inflate(20, 20);
                        return GetFlowChartImage(flowChart, usePrireNorLogo);
                    }
                    else
                    {
                        //Use temporal flowchart
                        using (DiagramFlowChart tempFlowChart = this._modelerRuntime.CreateFlowChart(diagram))
                        {
                            tempFlowChart.DiagramModel = this._model;
                            imageBounds = tempFlowChart.GetElementsRectangle();
                            imageBounds.Inflate(20, 20);
                            return GetFlowChartImage(tempFlowChart, usePrireNorLogo);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get Sub Process Image as a image
        /// </summary>
        /// <param name="activity">Subprocess or Aggregation activity</param>
        /// <returns>Sub Process image</returns>
        private Image GetSubProcessImageImplementation(Guid diagramId, Activity activity, ref RectangleF imageBounds, Boolean usePrireNorLogo)
        {
            // Returns null without a model. Only SubProcess and CallActivity are handled; for any
            // other element type the chart stays null, the image is null and the bounds are left
            // unchanged.
            if (this._model != null)
            {

                DiagramFlowChart flowChart = null;
                Collaboration diagram = null;
                // Stays true when a registered chart is reused, so that chart is not disposed
                // below.
                Boolean permanentFlowchart = true;

                switch (activity.ElementType)
                {
                    case ElementType.SubProcess:
                        // A sub-process renders its own chart inside the given diagram, taken from
                        // the registry or built temporarily.
                        diagram = this._model.Diagrams[diagramId];
                        flowChart = GetFlowChart(diagram, (SubProcess)activity);
                        if (flowChart == null)
                        {
                            flowChart = this._modelerRuntime.CreateFlowChart(diagram, (SubProcess)activity);
                            flowChart.DiagramModel = this._model;
                            permanentFlowchart = false;
                        }
                        break;

                    case ElementType.CallActivity:
                        CallActivity callActivity = null;
                        callActivity = (CallActivity)activity;
                        // A call activity renders the main chart of the diagram it calls; with no
                        // CalledElementRef, or no diagram found for it, nothing is rendered.
                        if (callActivity.CalledElementRef != null)
                        {
                            diagram = BPMN20ModelUtil.GetDiagram(_model, callActivity.CalledElementRef.Id);

                            if (diagram != null)
                            {
                                flowChart = this.GetFlowChart(diagram);

                                if (flowChart == null)
                                {
                                    flowChart = this._modelerRuntime.CreateFlowChart(diagram);
                                    flowChart.DiagramModel = this._model;
                                    permanentFlowchart = false;
                                }
                            }
                        }
                        break;
                }

                // GetFlowChartImage accepts a null chart and returns null, so the unhandled cases
                // fall through here.
                Image img = GetFlowChartImage(flowChart, usePrireNorLogo);

                if (flowChart != null)
                {
                    imageBounds = flowChart.GetElementsRectangle();
                    imageBounds.Inflate(20, 20);
                }

                // Temporary charts are unregistered and disposed after their image and bounds are
                // taken; Remove does nothing if the chart was never in the list.
                if (!permanentFlowchart && flowChart != null)
                {
                    this._flowCharts.Remove(flowChart);
                    flowChart.Dispose();
                }

                return img;
            }
            return null;

        }

        /// <summary>
        /// Get diagram or activity images
        /// </summary>
        /// <param name="flowChart">Flowchart to draw</param>
        /// <returns>Image</returns>
        private Image GetFlowChartImage(DiagramFlowChart flowChart, Boolean usePrireNorLogo)
        {
            // Returns null for a null chart, and also after any exception, which is logged and
            // shown in a message box.
            if (flowChart != null)
            {
                //Change to normal view
                IRender previousRender = flowChart.Render;
                // The presentation-action flag and view mode are saved along with the render, so
                // the finally block can put the chart back as it was.
                Boolean showPresentationActions = flowChart.ShowPresentationActions;
                ViewMode previousViewMode = flowChart.ViewMode;

                //foreach Subprocess, draw them
                foreach (Element element in flowChart.Shapes.Values)
                {
                    ActivityShape activityShape = element as ActivityShape;
                    if (activityShape != null && activityShape.IsSubProcess)
                    {
                        SubProcessShape subProcessShape = activityShape as SubProcessShape;
                        if (subProcessShape != null)
                        {
                            // An expanded sub-process shape without a cached image gets one
                            // through GetProcessImage, which renders the sub-process chart through
                            // this same method. Nested sub-processes are therefore rendered depth
                            // first, and the cached image stops a shape from being rendered again.
                            if (subProcessShape.Expanded && subProcessShape.SubProcessImage == null)
                            {
                                subProcessShape.SubProcessImage = this.GetProcessImage(flowChart.EditedDiagram.Id, (Activity)subProcessShape.BpmnElement);
                            }
                        }
                    }
                }

                try
                {
                    MemoryStream stream = new MemoryStream();

                    flowChart.Suspend();

                    // The selection is captured before it is cleared, so no selection marks appear
                    // in the image and RestoreSelection can bring it back afterwards.
                    flowChart.CaptureSelection();
                    flowChart.ClearSelection();
                    flowChart.UsePrireNorLogo = usePrireNorLogo;

                    // Rendering always uses edition styling without presentation highlights, so
                    // exported images look the same whatever mode the user is in.
                    this.ChangeMode(flowChart, ViewMode.Edition, false);

                    //To Paint correctly, it must be in high resolution, change render temporaly
                    flowChart.SetRender(new Render());
                    Boolean spellinCheck = flowChart.ShowSpellingMistakes;
                    // Spelling marks are hidden only around Save, so they do not end up in the
                    // PNG.
                    flowChart.ShowSpellingMistakes = false;
                    flowChart.Save(stream, SaveFormat.Png);
                    flowChart.ShowSpellingMistakes = spellinCheck;

                    // The PNG in the memory stream is decoded into the returned Bitmap; the
                    // finally block still runs before the caller receives it.
                    Image img = new Bitmap(stream);
                    return img;
                }
                catch (OutOfMemoryException outOfMemoryEx)
                {
                    // An OutOfMemoryException shows the resource message, while any other
                    // exception shows its own Message.
                    this._logManager.LogException(outOfMemoryEx);
                    MessageBoxPrireNor.Show(Messages.OutOfMemoryExceptionMessage,
                                this._title,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                }
                catch (Exception ex)
                {
                    this._logManager.LogException(ex);
                    MessageBoxPrireNor.Show(ex.Message,
                                          this._title,
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Error);
                }
                finally
                {
                    //Restore flowchart to previous mode
                    this.ChangeMode(flowChart, previousViewMode, showPresentationActions);
                    // Selection, render and painting are restored after ChangeMode, which suspends
                    // and resumes by itself, so this Resume pairs with the Suspend in the try
                    // block.
                    flowChart.RestoreSelection();
                    flowChart.SetRender(previousRender);
                    flowChart.Resume();
                    flowChart.Refresh();
                }
            }
            return null;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The registered flowcharts are unregistered but not disposed, and every reference the
            // manager holds is dropped.
            this.Clear();

            this._model = null;
            this._modelerRuntime = null;
            this._flowCharts = null;
            this._title = null;
            this._logManager = null;
            this._modelerForm = null;
        }

        #endregion

        /// <summary>
        /// Both delegate signatures mirror the implementation methods, including the by-ref bounds,
        /// so Control.Invoke can call them.
        /// </summary>
        private delegate Image GetDiagramImageDelegate(Guid diagramId, ref RectangleF imageBounds, Boolean usePrireNorLogo);
        private delegate Image GetSubProcessImageDelegate(Guid diagramId, Activity activity, ref RectangleF imageBounds, Boolean usePrireNorLogo);
    }
}
