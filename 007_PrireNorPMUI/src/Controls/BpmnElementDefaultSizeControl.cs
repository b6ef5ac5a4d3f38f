/*
 * Lets the user set the default size of each BPMN element kind by resizing sample shapes in a
 * small diagram, with two numeric boxes kept in step with the selected shape. On Load the stored
 * size definitions are loaded and one sample of each element kind is built from them, and each
 * shape's Tag holds the size-configuration entry it edits. Changing a box resizes the selected
 * shape. Any resize, from a box or by dragging on the canvas, raises the shape's SizeChanged
 * handler, which refreshes the boxes and writes the new size back into that entry. A boolean flag
 * stops these programmatic box updates from feeding back into another resize. ModelerRuntime must
 * be assigned before the control loads, and SaveBpmnElementsConfiguration persists the edited
 * entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crainiate.ERM4;
using Crainiate.ERM4.Flowcharting;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using System.Collections;
using PrireNor.PM.UI.Shapes20;

namespace PrireNor.PM.UI.Controls
{ 
    /// <summary>
    /// This class provides the controls to modify the BPMN elements default size
    /// </summary>
    public partial class BpmnElementDefaultSizeControl : UserControl
    {
        /// <summary>
        /// Deponds on this flag, any change on the size control 
        /// will execute an diagram element resizing or not
        /// </summary>
        private Boolean _configurationInProcess;

        /// <summary>
        /// Modeler Runtime object (Shapes Configuration and Shape Factory)
        /// </summary>
        public IModelerRuntime ModelerRuntime { get; set; }

        /// <summary>
        /// Selected shape key
        /// </summary>
        string _selectedKey = string.Empty;

        /// <summary>
        /// Class constructor
        /// </summary>
        public BpmnElementDefaultSizeControl()
        {
            // Builds the child controls only; the diagram is filled later in the Load handler,
            // once ModelerRuntime can be read.
            InitializeComponent();
        }

        /// <summary>
        /// Save the default BPMN item size configuration to the persistence layer
        /// </summary>
        public  void SaveBpmnElementsConfiguration()
        {
            // Persists whatever sizes have been written into the configuration entries by
            // shape_SizeChanged or reset by the restore link; nothing here reads the diagram
            // itself.
            ModelerRuntime.ElementConfiguration.SaveDefaultBpmnElementSizeDefinition();
        }

        /// <summary>
        /// Initializes the diagram
        /// </summary>
        private void InitializeDiagram()
        {
            // Every sample shape follows the same steps: create it through the runtime's shape
            // factory, place it relative to an earlier shape, hook shape_SizeChanged, lock its
            // position, size it from the matching entry of DefaultBpmnElementSizeCollection, and
            // keep that entry in Tag so later resizes update it. The pool goes first at (20, 20)
            // because the other positions derive from it.
            ElementDescriptor elementDescriptor = new ElementDescriptor(ElementType.Participant);
            ParticipantShape participant = (ParticipantShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            participant.Location = new PointF(20.0f, 20.0f);
            participant.Text = Resources.BusinessLogic.Messages.Process + " 1";
            participant.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            participant.AllowMove = false;
            // The collection must already be loaded, which the Load handler does before calling
            // this method.
            DefaultBpmnElementSize elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.Participant];
            participant.Size = elementSize.ElementDefaultSize;
            participant.Tag = elementSize;
            // Each shape is stored under a fresh GUID string, so adding shapes never collides on
            // the key.
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), participant);

            //Create MessageStart
            elementDescriptor = new ElementDescriptor(ElementType.MessageStart);
            EventShape messageStart = (EventShape) ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // With the pool at (20, 20) the start event lands at (90, 70).
            messageStart.Location = new PointF(participant.Location.X + 70.0f, participant.Location.Y + 50.0f);
            messageStart.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            messageStart.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.Event];
            messageStart.Size = elementSize.ElementDefaultSize;
            messageStart.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), messageStart);

            //Create inclusive gateway
            elementDescriptor = new ElementDescriptor(ElementType.InclusiveGateway);
            GatewayShape inclusiveDecision = (GatewayShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // Placed 100 units right of the start event's right edge and 8 units higher, so with
            // the start event at Y 70 the gateway sits at Y 62.
            inclusiveDecision.Location = new PointF(messageStart.Rectangle.Right + 100.0f,
                                                     messageStart.Location.Y - 8.0f);
            inclusiveDecision.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            inclusiveDecision.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.Gateway];
            inclusiveDecision.Size = elementSize.ElementDefaultSize;
            inclusiveDecision.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), inclusiveDecision);

            //Create Task
            elementDescriptor = new ElementDescriptor(ElementType.AbstractTask);
            TaskShape taskUser = (TaskShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // Same spacing pattern: 100 units past the gateway's right edge and 10 units higher,
            // giving Y 52 from the gateway's Y 62.
            taskUser.Location = new PointF(inclusiveDecision.Rectangle.Right + 100.0f, inclusiveDecision.Location.Y - 10);
            taskUser.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            taskUser.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.Task];
            taskUser.Size = elementSize.ElementDefaultSize;
            taskUser.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), taskUser);

            //Create subProcess collapsed
            elementDescriptor = new ElementDescriptor(ElementType.SubProcess);
            SubProcessShape subProcessCollapsed = (SubProcessShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            subProcessCollapsed.Location = new PointF(taskUser.Rectangle.Right + 150.0f, taskUser.Location.Y);
            subProcessCollapsed.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            subProcessCollapsed.AllowMove = false;
            // Only the collapsed sub-process has AllowScale set explicitly in this method.
            subProcessCollapsed.AllowScale = true;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.SubProcess];
            subProcessCollapsed.Size = elementSize.ElementDefaultSize;
            subProcessCollapsed.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), subProcessCollapsed);

            //Create data object
            elementDescriptor = new ElementDescriptor(ElementType.DataObject);
            DataObjectShape dataObject = (DataObjectShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // The data object goes 220 units below the sub-process, so from Y 52 it lands at Y
            // 272.
            dataObject.Location = new PointF(subProcessCollapsed.Location.X, subProcessCollapsed.Location.Y + 220);
            dataObject.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            dataObject.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.DataObject];
            dataObject.Size = elementSize.ElementDefaultSize;
            dataObject.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), dataObject);

            //Create data store
            elementDescriptor = new ElementDescriptor(ElementType.DataStoreReference);
            DataStoreShape dataStore = (DataStoreShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // From a gateway at Y 62 this puts the data store at Y 282, 100 units right of the
            // gateway's left edge.
            dataStore.Location = new PointF(inclusiveDecision.Location.X + 100, inclusiveDecision.Location.Y + 220);
            dataStore.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            dataStore.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.DataStore];
            dataStore.Size = elementSize.ElementDefaultSize;
            dataStore.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), dataStore);

            //Create group
            elementDescriptor = new ElementDescriptor(ElementType.Group);
            GroupShape group = (GroupShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // Offset from the start event, giving (140, 40) when the start event is at (90, 70).
            group.Location = new PointF(messageStart.Location.X + 50, messageStart.Location.Y - 30);
            group.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            group.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.ArtifactGroup];
            group.Size = elementSize.ElementDefaultSize;
            group.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), group);


            //Create text annotation 
            elementDescriptor = new ElementDescriptor(ElementType.TextAnnotation);
            TextAnnotationShape ann = (TextAnnotationShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            // With the start event at (90, 70) the annotation starts at (90, 390); the sample text
            // gives it content so its sizing can be judged.
            ann.Location = new PointF(messageStart.Rectangle.X, messageStart.Location.Y + 320);
            ann.Text = "Fusce magna lacus, elementum vel consequat nec, faucibus id risus.";
            ann.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            ann.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.ArtifactAnnotation];
            ann.Size = elementSize.ElementDefaultSize;
            ann.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), ann);

            //Create formatted text annotation
            elementDescriptor = new ElementDescriptor(ElementType.FormattedTextArtifact);
            FormattedTextArtifactShape fAnn = (FormattedTextArtifactShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
            fAnn.Location = new PointF(subProcessCollapsed.Location.X, ann.Location.Y);
            // The formatted-text artifact takes its text as RTF and shares the annotation's
            // vertical position.
            fAnn.Text = @"{\rtf1\ansi\ansicpg1252\deff0\deflang9226{\fonttbl{\f0\fnil\fcharset0 Segoe UI;}}" +
@"{\colortbl ;\red0\green77\blue187;}" +
@"{\*\generator Msftedit 5.41.21.2509;}\viewkind4\uc1\pard\sa200\sl276\slmult1\cf1\lang10\i\f0\fs16 " +
@"Fusce magna lacus, elementum vel consequat nec, faucibus id risus.\cf0\b\i0\fs20\par}";
            fAnn.SizeChanged += new SizeChangedEventHandler(shape_SizeChanged);
            fAnn.AllowMove = false;
            elementSize = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[ElementSizeType.ArtifactFormattedText];
            fAnn.Size = elementSize.ElementDefaultSize;
            fAnn.Tag = elementSize;
            _flowChart.Shapes.Add(Guid.NewGuid().ToString(), fAnn);

            //Create connections  between elements

            //messageStart -> inclusiveDecistion
            createConnector(messageStart,inclusiveDecision, ElementType.SequenceFlow);

            //inclusiveDecistion -> taskUser
            createConnector(inclusiveDecision,taskUser, ElementType.SequenceFlow);

            //taskUser -> subProcessCollapsed
            createConnector(taskUser,subProcessCollapsed, ElementType.SequenceFlow);

            //subProcessCollapsed -> dataObject
            createConnector(subProcessCollapsed,
                            dataObject, ElementType.Association);

            //inclusiveDecistion -> dataStore
            createConnector(inclusiveDecision, dataStore, ElementType.Association);

            // Starts the editor with the start event selected rather than with an empty selection.
            messageStart.Selected = true;
        }

        /// <summary>
        /// Create the flow element connector
        /// </summary>
        /// <param name="StartShape"></param>
        /// <param name="EndShape"></param>
        /// <param name="ConnectorType"></param>
        private void createConnector(BaseShape StartShape, BaseShape EndShape, ElementType ConnectorType)
        {
            // Only sequence flows and associations are built; any other ElementType is ignored and
            // nothing is added.
            if ( ConnectorType == ElementType.SequenceFlow || ConnectorType == ElementType.Association || ConnectorType == ElementType.SequenceFlow)
            {
                ElementDescriptor elementDescriptor = new ElementDescriptor(ConnectorType);
                ConnectingShape connector = (ConnectingShape)ModelerRuntime.CreateShapeFactory().Create(elementDescriptor);
                // Both ends are attached before Route so the path is computed between the two
                // given shapes.
                connector.Start.Shape = StartShape;
                connector.End.Shape = EndShape;
                connector.Route();
                connector.AllowMove = false;
                connector.DrawSelected = false;                
                // Connectors only make the sample read like a process; they cannot be moved or
                // edited and are not drawn as selected, which keeps selection and the size boxes
                // on shapes alone.
                connector.IsReadOnly = true;
                _flowChart.Lines.Add(Guid.NewGuid().ToString(), connector);
            }
        }

        /// <summary>
        /// Gets the selected shapes list
        /// </summary>
        /// <returns>Selected shapes</returns>
        private List<Element> GetSelectedElements()
        {
            List<Element> Selected = new List<Element>();

            // Hidden elements are skipped below, so a selection holding only hidden elements
            // counts as empty. The returned list is never null.
            Elements elements = _flowChart.SelectedElements();
            foreach (Element element in elements.Values)
            {
                if (element.Visible)
                {
                    Selected.Add(element);
                }
            }

            return Selected;
        }

        /// <summary>
        /// Gets the first selected shape
        /// </summary>
        /// <returns>Shape</returns>
        private Element GetFirstSelectedElement()
        {
            Element selected = null;
            List<Element> elements = GetSelectedElements();
            if (elements != null && elements.Count > 0)
            {
                // Null when nothing visible is selected; when several are, the first in the
                // dictionary's value order wins.
                selected = elements[0];
            }
            return selected;
        }

        /// <summary>
        /// Unselects all shapes
        /// </summary>
        private void UnselectAllElements()
        {
            Shape current;
            // Only shapes are touched; lines keep their selection state. The restore handler uses
            // this so that its later empty-selection refresh finds nothing selected and reselects
            // the remembered key.
            foreach (DictionaryEntry entry in _flowChart.Shapes)
            {
                current = (Shape)entry.Value;
                current.Selected = false;
            }       
        }

        /// <summary>
        /// Refreshs the selected element
        /// </summary>
        private void RefreshSelectedElementOnEmptySelection()
        {
            // Get the current selection
            List<Element> selection = GetSelectedElements();

            // If whe have a key
            if (!string.IsNullOrEmpty(_selectedKey))
            {
                // If there is no selected element
                if (selection == null
                    || selection.Count == 0)
                {
                    // We mark the element as selected
                    Shape current;
                    // Reached only when a key has been remembered and the current selection is
                    // empty, for example after a click on blank canvas. It selects the one shape
                    // whose Key matches and deselects the rest; if no shape has that key, all stay
                    // unselected.
                    foreach (DictionaryEntry entry in _flowChart.Shapes)
                    {
                        current = (Shape)entry.Value;
                        current.Selected = current.Key.Equals(_selectedKey);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the element size
        /// </summary>
        private void changeElementSize()
        {
            List<Element> elements = GetSelectedElements();
            if (elements != null && elements.Count > 0)
            {
                // Only the first selected element is resized, and only if it is a BaseShape.
                if (elements[0] is BaseShape baseShape)
                {
                    // Suspend and Resume bracket the change so the diagram redraws once, then
                    // Refresh paints it.
                    _flowChart.Suspend();
                    // The decimal box values are converted to float. Setting Size raises
                    // SizeChanged, so shape_SizeChanged then writes the new size into the shape's
                    // Tag entry and resets the boxes.
                    baseShape.Size = new SizeF((float)(float)nud_width.Value, (float)(float)nud_height.Value);
                    _flowChart.Resume();
                    _flowChart.Refresh();
                }
            }
        }

        /// <summary>
        /// Event handling for double clicking on the paint surface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void flowChart_DoubleClick(object sender, EventArgs e)
        {
            // Double click and click share the same fallback: if the click cleared the selection,
            // the last selected shape is selected again.
            RefreshSelectedElementOnEmptySelection();
        }

        /// <summary>
        /// Event handling click event on paint surface
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void flowChart_Click(object sender, EventArgs e)
        {
            RefreshSelectedElementOnEmptySelection();
        }

        /// <summary>
        /// Event handling for selected element changes on paint surface
        /// </summary>
        private void flowChart_SelectedChanged(object sender, EventArgs e)
        {
            // Get the selected elements
            List<Element> elements = GetSelectedElements();
            // An empty selection leaves the boxes and _selectedKey as they were.
            if (elements != null && elements.Count > 0)
            {
                // We requal the value for show the actual values
                if (elements[0] is BaseShape baseShape)
                {
                    // Save the selected key
                    _selectedKey = baseShape.Key;
                    // The flag makes the ValueChanged handlers ignore these programmatic updates;
                    // otherwise setting Value would resize the shape onto itself. Minimum and
                    // Maximum are set before Value because NumericUpDown throws when Value falls
                    // outside its range, e.g. if the new shape is 90 wide while the old Maximum is
                    // 50.
                    _configurationInProcess = true;
                    nud_width.Minimum = Convert.ToDecimal(baseShape.MinimumSize.Width);
                    nud_width.Maximum = Convert.ToDecimal(baseShape.MaximumSize.Width);
                    nud_width.Value = Convert.ToDecimal(baseShape.Width);
                    nud_height.Minimum = Convert.ToDecimal(baseShape.MinimumSize.Height);
                    nud_height.Maximum = Convert.ToDecimal(baseShape.MaximumSize.Height);
                    nud_height.Value = Convert.ToDecimal(baseShape.Height);
                    _configurationInProcess = false;
                }

                // Reselect the selected key
                // Shapes
                Shape currentShape;
                // Forces a single selection: only the shape with the remembered key stays selected
                // and all lines are deselected below, so a multi-select collapses to one shape.
                foreach (DictionaryEntry entry in _flowChart.Shapes)
                {
                    currentShape = (Shape)entry.Value;
                    currentShape.Selected = currentShape.Key.Equals(_selectedKey);
                }

                // Lines
                Line currentLine;
                foreach (DictionaryEntry entry in _flowChart.Lines)
                {
                    currentLine = (Line)entry.Value;
                    currentLine.Selected = false;
                }
            }
        }

        /// <summary>
        /// Event handling for element resizing on paint surface
        /// </summary>
        private void shape_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs for every resize, whether from changeElementSize or from dragging a handle on
            // the canvas.
            BaseShape baseShap = sender as BaseShape;
            // The boxes are set from the event rectangle under the flag so no second resize is
            // triggered; range comes before value as in the selection handler.
            _configurationInProcess = true;
            nud_width.Minimum = Convert.ToDecimal(baseShap.MinimumSize.Width);
            nud_width.Maximum = Convert.ToDecimal(baseShap.MaximumSize.Width);
            nud_width.Value = Convert.ToDecimal(e.Rectangle.Width);
            nud_height.Minimum = Convert.ToDecimal(baseShap.MinimumSize.Height);
            nud_height.Maximum = Convert.ToDecimal(baseShap.MaximumSize.Height);
            nud_height.Value = Convert.ToDecimal(e.Rectangle.Height);
            _configurationInProcess = false;

            // Update data
            if (baseShap != null)
            {
                // The Tag entry is the configuration object taken from the collection, so writing
                // Size here changes the default that SaveBpmnElementsConfiguration later persists.
                // Shapes without such a Tag only refresh the boxes.
                DefaultBpmnElementSize elemenetSizeConfiguration = baseShap.Tag as DefaultBpmnElementSize;
                if (elemenetSizeConfiguration != null)
                {
                    elemenetSizeConfiguration.ElementDefaultSize = baseShap.Size;
                }
            }
        }

        /// <summary>
        /// Event handling for control loading
        /// </summary>
        private void BpmnElementDefaultSizeControl_Load(object sender, EventArgs e)
        {
            // Aligns the restore link with the diagram's right edge and the width label's row, and
            // anchors it bottom-right so it keeps that corner when the control resizes. Loading
            // the definitions must precede InitializeDiagram, which reads them.
            lnk_restoreAll.Left = _flowChart.Right - lnk_restoreAll.Width;
            lnk_restoreAll.Top = lbl_width.Top;
            lnk_restoreAll.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            // Add the flow chart to the panel
            panMain.Controls.Add(_flowChart);

            // Loads the elements
            ModelerRuntime.ElementConfiguration.LoadDefaultBpmnElementSizeDefinition();

            // Initialize the data
            InitializeDiagram();
        }

        /// <summary>
        /// Event handling for width valie changed
        /// </summary>
        private void nud_width_ValueChanged(object sender, EventArgs e)
        {
            // If the change is performed due an selection change, we dont do anything
            if (!_configurationInProcess)
            {
                // Events, gateways and data stores are kept square, so the height box is matched
                // to the width. That assignment raises the height handler, which resizes the shape
                // itself; its write back to the width is the same value, so NumericUpDown raises
                // no further event, and the resize below then runs again with equal sides.
                Element selected = GetFirstSelectedElement();
                if (selected != null && selected is EventShape ||
                    selected is GatewayShape || selected is DataStoreShape)
                {
                    nud_height.Value = nud_width.Value;
                }

                changeElementSize();
            }
        }

        /// <summary>
        /// Event handling for height valie changed
        /// </summary>
        private void nud_height_ValueChanged(object sender, EventArgs e)
        {
            // If the change is performed due an selection change, we dont do anything
            if (!_configurationInProcess)
            {
                // Mirror of the width handler: for square shapes the height is copied into the
                // width box before the resize.
                Element selected = GetFirstSelectedElement();
                if (selected != null && selected is EventShape ||
                    selected is GatewayShape || selected is DataStoreShape)
                {
                    nud_width.Value = nud_height.Value;
                }

                changeElementSize();
            }
        }

        /// <summary>
        /// Event handling for restoring default values
        /// </summary>
        private void lnk_restoreAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Store the selected key
            BaseShape selected = (BaseShape)GetFirstSelectedElement();
            if (selected != null)
            {
                // The key is taken before everything is deselected so the same shape can be
                // selected again at the end.
                _selectedKey = selected.Key;
            }

            // Clearing the selection makes the final RefreshSelectedElementOnEmptySelection call
            // reselect the stored shape.
            UnselectAllElements();

            // Restore the values
            ModelerRuntime.ElementConfiguration.ResetBpmnElementDefaultSizeValues();

            // Each shape is sized from the reset entry looked up by its Tag's ID rather than from
            // the Tag object itself. Each resize raises shape_SizeChanged, which updates the boxes
            // and writes the size into the Tag entry. Shapes without a DefaultBpmnElementSize tag
            // are left alone.
            foreach (DictionaryEntry entry in _flowChart.Shapes)
            {
                BaseShape loopShape = entry.Value as BaseShape;
                if (loopShape != null)
                {
                    DefaultBpmnElementSize elementSizeAssignment = loopShape.Tag as DefaultBpmnElementSize;

                    if (elementSizeAssignment != null)
                    {
                        // Each restored shape gets its own Suspend, Resume and Refresh, so the
                        // diagram repaints once per shape.
                        _flowChart.Suspend();
                        loopShape.Size = ModelerRuntime.ElementConfiguration.DefaultBpmnElementSizeCollection[elementSizeAssignment.ID].ElementDefaultSize;
                        _flowChart.Resume();
                        _flowChart.Refresh();
                    }
                }
            }

            // Rerefresh the selected element
            RefreshSelectedElementOnEmptySelection();
        }
    }
}
