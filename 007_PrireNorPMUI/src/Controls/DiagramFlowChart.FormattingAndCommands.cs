/*
 * Turns user formatting, colour, clipboard, selection and text-edit requests on the flow chart
 * into command event args raised through OnExecutingCommand, or into direct shape changes. It also
 * builds shapes for model elements and maps clicks and drags onto pools, lanes and milestones.
 * Most edit entry points first check IsReadOnly and ViewMode, then do their work between Suspend
 * and Resume, then call Refresh. The font and colour methods resolve each selected shape, label or
 * connector to its BPMN element and drop duplicates by element Id. They then send the changes as
 * one CollectionCommandEventArgs, tagged with the edited sub-process when there is one. When
 * nothing is selected, lane and milestone operations fall back to ActiveElement.
 */
#region Imports directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Crainiate.ERM4;
using Crainiate.ERM4.Editing;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;
using PrireNor.PM.UI.Shapes20;
using PrireNor.PM.UI.Controls.Editing;
using PrireNor.PM.UI.Logic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessLogic;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.BusinessLogic.Command;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.UI.Controls.Collaboration.Comments;
using PrireNor.PM.Resources;
using Port = PrireNor.PM.UI.Shapes20.Port;
using Label = Crainiate.ERM4.TextLabel;

#endregion

namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// A view that handles the diagram depending on the type of organization (collaboration, one process, sub-process)
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        // Methods ==========================================

        #region Layout and edit methods

        public void ChangeFont(Formatting format, FormattingAttribute attribute, bool restoreFont)
        {
            // The guard returns before Suspend is called, so an early exit never leaves a Resume
            // without a matching Suspend.
            if (IsReadOnly || ViewMode != ViewMode.Edition)
                return;

            Suspend();

            List<Element> selectedElements = GetSelectedElements();

            if (selectedElements.Count > 0)
            {
                // Every per-element font change is added as a sub-command of this collection, so
                // the whole selection is sent in a single OnExecutingCommand call.
                CollectionCommandEventArgs collectionEventArgs = new CollectionCommandEventArgs(CommandType.CollectionCommand.ToString(), _editedDiagram.Id);

                //Set subprocess id
                if (_editedSubProcess != null)
                    collectionEventArgs.SubProcessId = _editedSubProcess.Id;

                // Keyed by element Id, so an element reached both through its shape and through
                // its label, or through a pool and again as a selected lane, gets only one
                // sub-command.
                Dictionary<Guid, GraphicalElementBase> currentElements = new Dictionary<Guid, GraphicalElementBase>();

                foreach (Element element in selectedElements)
                {
                    GraphicalElementBase bpmnElement = null;
                    
                    BaseShape bpmnShape = null;
                    ConnectingShape bpmnConnectingShape = null;
                    TextShape textShape = null;

                    // A selected label stands for the shape or connector it belongs to, so its
                    // RelatedElement is resolved to that BPMN element.
                    textShape = element as TextShape;
                    if (textShape != null)
                    {                        
                        bpmnShape = textShape.RelatedElement as BaseShape;
                        if (bpmnShape != null)
                        {
                            bpmnElement = bpmnShape.BpmnElement;
                        }
                        else
                        {
                            bpmnConnectingShape = textShape.RelatedElement as ConnectingShape;
                            if (bpmnConnectingShape != null)
                            {
                                bpmnElement = bpmnConnectingShape.BpmnConnectingObject;
                            }
                        }
                    }
                    else
                    {
                        bpmnShape = element as BaseShape;
                        if (bpmnShape != null)
                        {
                            textShape = GetTextShape(bpmnShape);
                            // When the shape's own label is also selected, the shape is skipped
                            // here and the element is reached through the label instead. Either
                            // way the element is taken through one path.
                            if (textShape == null || !(textShape as Shape).Selected)
                            {
                               bpmnElement = bpmnShape.BpmnElement;
                            }
                        }
                        else
                        {
                            bpmnConnectingShape = element as ConnectingShape;
                            if (bpmnConnectingShape != null)
                            {
                                textShape = GetTextShape(bpmnConnectingShape);
                                if (textShape == null || !(textShape as Shape).Selected)
                                {
                                    bpmnElement = bpmnConnectingShape.BpmnConnectingObject;
                                }
                            }
                        }
                    }

                    if (bpmnElement != null)
                    {
                        // With restoreFont the incoming format is replaced by the element's
                        // default formatting, so each element gets its own default back. The
                        // overwritten parameter carries into later iterations, but every later use
                        // reassigns it first.
                        if (restoreFont)
                            format = bpmnElement.DefaultGraphicalProperties.Formatting;

                        GraphicalElementEventArgs subCollectionEventArgs = null;
                        if (!currentElements.ContainsKey(bpmnElement.Id))
                        {
                            subCollectionEventArgs = CreateGraphicalElementEventArgs(CommandType.ChangeElementFont);
                            subCollectionEventArgs.GraphicalElement = bpmnElement;
                            subCollectionEventArgs.GraphicalProperties  = new GraphicalProperties();
                            // GetFormatting merges the requested change into the element's current
                            // formatting, as selected by attribute, so only the chosen attribute
                            // is meant to change.
                            subCollectionEventArgs.GraphicalProperties.Formatting = GetFormatting(bpmnElement.GraphicalProperties.Formatting, format, attribute);
                            collectionEventArgs.SubCommandEventArgs.Add(subCollectionEventArgs);
                            currentElements.Add(bpmnElement.Id, bpmnElement);

                            // Selecting a pool also applies the font to all of its lanes and
                            // milestones. Children already handled, or already selected on their
                            // own, are skipped by the Id check.
                            ParticipantShape poolShape = element as ParticipantShape;
                            if (poolShape != null)
                            {
                                foreach (LaneShape laneShape in poolShape.Lanes)
                                {
                                    BaseShape shape = laneShape as BaseShape;
                                    GraphicalElementBase shapeElement = shape.BpmnElement;
                                    if (shapeElement != null && !currentElements.ContainsKey(shapeElement.Id))
                                    {
                                        subCollectionEventArgs = new GraphicalElementEventArgs(CommandType.ChangeElementFont.ToString(), _editedDiagram.Id);
                                        subCollectionEventArgs.GraphicalElement = shapeElement;
                                        // In restore mode each lane gets its own default
                                        // formatting rather than the pool's.
                                        if (restoreFont)
                                            format = shapeElement.DefaultGraphicalProperties.Formatting;
                                        subCollectionEventArgs.GraphicalProperties = new GraphicalProperties();
                                        subCollectionEventArgs.GraphicalProperties.Formatting = GetFormatting(shapeElement.GraphicalProperties.Formatting, format, attribute);
                                        collectionEventArgs.SubCommandEventArgs.Add(subCollectionEventArgs);
                                        currentElements.Add(shapeElement.Id, shapeElement);
                                    }
                                }

                                foreach (MilestoneShape milestoneShape in poolShape.Milestones)
                                {
                                    BaseShape shape = milestoneShape as BaseShape;
                                    GraphicalElementBase shapeElement = shape.BpmnElement;
                                    if (shapeElement != null && !currentElements.ContainsKey(shapeElement.Id))
                                    {
                                        subCollectionEventArgs = new GraphicalElementEventArgs(CommandType.ChangeElementFont.ToString(), _editedDiagram.Id);
                                        subCollectionEventArgs.GraphicalElement = shapeElement;
                                        // Milestones follow the same rule as lanes: their own
                                        // default in restore mode, and deduplication by Id.
                                        if (restoreFont)
                                            format = shapeElement.DefaultGraphicalProperties.Formatting;
                                        subCollectionEventArgs.GraphicalProperties = new GraphicalProperties();
                                        subCollectionEventArgs.GraphicalProperties.Formatting = GetFormatting(shapeElement.GraphicalProperties.Formatting, format, attribute);
                                        collectionEventArgs.SubCommandEventArgs.Add(subCollectionEventArgs);
                                        currentElements.Add(shapeElement.Id, shapeElement);
                                    }
                                }
                            }
                        }
                    }
                }
                // All changes go out as one collection command, so the whole
                // selection changes together; nothing is sent when no selected item maps to an
                // element.
                if (collectionEventArgs.SubCommandEventArgs.Count > 0)
                    OnExecutingCommand(collectionEventArgs);
            }
            else if (ActiveElement != null)
            {
                // With no selection, only an active lane or milestone is handled; any other kind
                // of active element leaves the diagram unchanged.
                GraphicalElementBase element = null;
                LaneShape baseShape = ActiveElement as LaneShape;
                if (baseShape != null)
                {
                    element = baseShape.BpmnElement;
                }
                else
                {
                    MilestoneShape milestoneShape = ActiveElement as MilestoneShape;
                    if (milestoneShape != null)
                    {
                        element = milestoneShape.BpmnElement;
                    }
                }
                
                if (element != null)
                {
                    // This path sends a single command rather than a collection, and it sets no
                    // SubProcessId.
                    GraphicalElementEventArgs eventArgs = new GraphicalElementEventArgs(CommandType.ChangeElementFont.ToString(), _editedDiagram.Id);

                    if (restoreFont)
                        format = element.DefaultGraphicalProperties.Formatting; ;

                    eventArgs.GraphicalElement = element;
                    eventArgs.GraphicalProperties = new GraphicalProperties();
                    eventArgs.GraphicalProperties.Formatting = GetFormatting(element.GraphicalProperties.Formatting, format, attribute);
                    OnExecutingCommand(eventArgs);
                }
            }

            Resume();
            Refresh();            
        }

        public void ChangeRestoreElementColors(bool restoreColors, Color color)
        {
            if (IsReadOnly || ViewMode != ViewMode.Edition)
                return;

            Suspend();

            // The secondary colour is the chosen colour darkened by 80 on each RGB channel and
            // clamped at 0, with alpha kept. For example, (255, 200, 50) becomes (175, 120, 0).
            Color secondaryColor = Color.FromArgb(color.A,
                color.R - 80 > 0 ? color.R - 80 : 0,
                color.G - 80 > 0 ? color.G - 80 : 0,
                color.B - 80 > 0 ? color.B - 80 : 0);

            // The collection is created whatever the selection is, but it is only sent when at
            // least one sub-command was added.
            CollectionCommandEventArgs collectionEventArgs = new CollectionCommandEventArgs(CommandType.CollectionCommand.ToString(), _editedDiagram.Id);
            
            //Set subprocess id
            if (_editedSubProcess != null)
                collectionEventArgs.SubProcessId = _editedSubProcess.Id;

            Dictionary<Guid, GraphicalElementBase> currentElements = new Dictionary<Guid, GraphicalElementBase>();

            GraphicalElementEventArgs commandEventArgs = null;

            List<Element> selectedElements = GetSelectedElements();
            if (selectedElements.Count > 0)
            {
                // Each selected element is turned into either a restore or a change command by the
                // helpers. A null result, or one with no GraphicalElement, is dropped, as is a
                // second command for an element Id already present.
                foreach (Element e in selectedElements)
                {
                    if (restoreColors)
                    {
                        commandEventArgs = GetRestoreColorEventArgs(e);
                    }
                    else
                    {
                        commandEventArgs = GetChangeColorEventArgs(e, secondaryColor, color);
                    }

                    if (commandEventArgs != null && commandEventArgs.GraphicalElement != null && !currentElements.ContainsKey(commandEventArgs.GraphicalElement.Id))
                    {
                        collectionEventArgs.SubCommandEventArgs.Add(commandEventArgs);
                        currentElements.Add(commandEventArgs.GraphicalElement.Id, commandEventArgs.GraphicalElement);
                    }
                }
            }
            else if (ActiveElement != null)
            {
                // With nothing selected, the active element goes through the same restore/change
                // choice and the same checks as a selected one.
                if (restoreColors)
                {
                    commandEventArgs = GetRestoreColorEventArgs(ActiveElement);
                }
                else
                {
                    commandEventArgs = GetChangeColorEventArgs(ActiveElement, secondaryColor, color);
                }

                if (commandEventArgs != null && commandEventArgs.GraphicalElement != null && !currentElements.ContainsKey(commandEventArgs.GraphicalElement.Id))
                {
                    collectionEventArgs.SubCommandEventArgs.Add(commandEventArgs);
                    currentElements.Add(commandEventArgs.GraphicalElement.Id, commandEventArgs.GraphicalElement);
                }
            }

            if (collectionEventArgs.SubCommandEventArgs.Count > 0)
                OnExecutingCommand(collectionEventArgs);

            Resume();
            Refresh();
        }

        #endregion

        #region DiagramFLowChart Members

        /// <summary>
        /// Edit commands such as delete, cut, copy, paste and the selection variants are dispatched
        /// here by name. While a label is being edited, the command goes to the text editor
        /// instead.
        /// </summary>
        public override void DoCommand(string command)
        {
            // Empty commands, read-only diagrams and any mode other than Edition do nothing.
            if (String.IsNullOrEmpty(command) 
                || IsReadOnly
                || ViewMode != ViewMode.Edition)
                return;

            // An open inline label editor receives the command, so for example copy acts on the
            // edited text rather than on the shapes.
            EditableLabelEdit labelEdit = GetEditingLabel();
            if (labelEdit != null)
            {
                labelEdit.DoCommand(command);
                return;
            }

            try
            {
                Suspend();

                Cursor = Cursors.WaitCursor;

                // Matching is case-insensitive through ToLower. Any unrecognised name falls
                // through the switch and does nothing.
                switch (command.ToLower())
                {
                    case "delete":
                        // Delete also needs Runtime.Delete to be enabled.
                        if (ViewMode == ViewMode.Edition && Runtime.Delete)
                            DoDeleteCommand();
                        break;
                    case "cut":
                        if (ViewMode == ViewMode.Edition)
                            DoCutCopyCommand(true);
                        break;
                    case "copy":
                        if (ViewMode == ViewMode.Edition)
                            DoCutCopyCommand(false);
                        break;
                    case "paste":
                        if (ViewMode == ViewMode.Edition)
                            DoPasteCommand(false);
                        break;
                    // The four selection commands only differ in the flags passed to
                    // SelectElements, which choose between selecting all and inverting, and
                    // whether swimlanes are included.
                    case "select all":
                        SelectElements(true);
                        break;
                    case "select all but swimlanes":
                        SelectElements(false, true);
                        break;
                    case "invert selection":
                        SelectElements(true, false);
                        break;
                    case "invert selection but swimlanes":
                        SelectElements(true, true);
                        break;
                }
            }
            catch { }
            finally
            {
                Cursor = Cursors.Default;
                Resume();
                Refresh();
            }
        }

        /// <summary>
        /// Refreshes every sub-process and call activity in the current scope. The scope is the
        /// edited sub-process when one is open, otherwise the whole diagram.
        /// </summary>
        public void RefreshExpandedSubProcesses()
        {
            if (_editedDiagram != null && _projectManager != null)
            {
                 List<SubProcess> subProcesses = null;
                 List<CallActivity> callActivities = null;

                 if( _editedSubProcess == null)
                 {
                     subProcesses = BPMN20ModelUtil.GetSubProcesses(_editedDiagram);
                     callActivities = BPMN20ModelUtil.GetCallActivities(_editedDiagram);
                 }
                 else
                 {
                    subProcesses = BPMN20ModelUtil.GetSubProcesses(_editedSubProcess);
                    callActivities = BPMN20ModelUtil.GetCallActivities(_editedSubProcess);
                 }

                 // ConvertAll upcasts both lists to ISubProcessElement, so one
                 // RefreshSubProcessElements method serves sub-processes and call activities
                 // alike.
                 RefreshSubProcessElements(subProcesses.ConvertAll<ISubProcessElement>(delegate(SubProcess subProcess)  {  return subProcess;  }));
                 RefreshSubProcessElements(callActivities.ConvertAll<ISubProcessElement>(delegate(CallActivity callActivity) { return callActivity; }));
            }
        }

        /// <summary>
        /// Resets the selection through the base SelectElements(false), not ClearSelection as the
        /// list overload does, and also detaches the pie menu from any shape.
        /// </summary>
        public void SelectElement(GraphicalElementBase element)
        {
            base.SelectElements(false);
            SelectElementImplementation(element);
            PieMenu.Shape = null;
        }

        /// <summary>
        /// Replaces the current selection with the given elements, each selected through the same
        /// SelectElementImplementation path as the single-element overload.
        /// </summary>
        public void SelectElements(List<GraphicalElementBase> elements)
        {
            ClearSelection();

            foreach (GraphicalElementBase element in elements)
            {
                SelectElementImplementation(element);
            }            
        }
 
        /// <summary>
        /// The top-left icon slot is used as the comment marker. It is added only when the flag is
        /// on and CommentsController lists the element's Id, and removed in every other case.
        /// Connectors, which are not BaseShape, are left as they are.
        /// </summary>
        public void ShowHideElementsWithComments()
        {
            foreach (BaseEditableShape shape in Shapes.Values)
            {
                BaseShape bpmnShape = shape as BaseShape;
                if (bpmnShape != null)
                {
                    if (_showElementsWithComments)
                    {
                        if (CommentsController.ElementsWithComments.Contains(bpmnShape.BpmnElement.Id))
                        {
                            bpmnShape.Icons.Add(new ShapeIcon(bpmnShape,
                                ShapeIconOrientation.TopLeft, PrireNor.PM.Resources.UI.Images.Comments24, "Comments"));
                        }
                        else
                        {
                            bpmnShape.Icons.Remove(ShapeIconOrientation.TopLeft);
                        }
                    }
                    else
                    {
                        bpmnShape.Icons.Remove(ShapeIconOrientation.TopLeft);
                    }
                }
            }
        }

        /// <summary>
        /// Shadows on shapes and on connectors are updated inside one Suspend/Resume bracket, so
        /// the diagram is redrawn once at the end by Refresh.
        /// </summary>
        public void ShowShadowsForElements()
        {
            Suspend();

            UpdateShapesShadows();
            UpdateConnectorsShadows();

            Resume();
            Refresh();
        }

        public void ShowGradientForElements()
        {
            Suspend();

            foreach (BaseEditableShape shape in Shapes.Values)
            {
                BaseShape bpmnShape = shape as BaseShape;
                if (bpmnShape != null)
                {
                    // Library items keep their colours. Every other shape recomputes its colours
                    // from the current gradient preference.
                    if(bpmnShape.BpmnElementType.Type != ElementType.LibraryItem)
                        bpmnShape.RestoreColors(ModelerRuntime.Preferences.AppPrefs.ShowGradientForElements);
                }
            }

            Resume();
            Refresh();
        }

        /// <summary>
        /// Runs the per-shape overload for every BaseShape in the view. Shapes of any other type
        /// are ignored.
        /// </summary>
        public void ShowSpellingMistakesIcon()
        {
            BaseShape shape;
            foreach (BaseEditableShape editableShape in Shapes.Values)
            {
                shape = editableShape as BaseShape;
                if (shape != null)
                {
                    ShowSpellingMistakesIcon(shape);
                }
            }
        }

        #endregion

        #region BPMN elements shapes

        /// <summary>
        /// Connecting objects become connectors and are set up before being added, then routed once
        /// they are on the diagram.
        /// </summary>
        protected void AddBpmnElement(GraphicalElementBase element)
        {
            IConnectingObject bpmnConnectingObject = element as IConnectingObject;
            if (bpmnConnectingObject != null)
            {
                ConnectingShape shape = ShapeFactory.Create(bpmnConnectingObject);
                SetUpConnector(bpmnConnectingObject, shape);
                AddConnector(shape);
                shape.Route();
            }
            else if (element is BoundaryEvent)
            { 
                return;
            }
            else
            {
                BaseShape shape = ShapeFactory.Create(element);

                // A null result from ShapeFactory is ignored, so an unsupported element adds
                // nothing.
                if (shape != null)
                {
                    //Add shape
                    AddShape(shape);

                    //Chek if it's necessary to set a pool not movable
                    if (_editedDiagram.IsOnlyOneProcess && shape is ParticipantShape)
                    {
                        shape.AllowMove = false;
                        SetMargin();
                    }
                }
            }
        }

        #endregion

        #region BDV20 Update Diagram

        /// <summary>
        /// Resolves each end to a BPMN element before asking DiagramContext whether the connection
        /// is allowed. An end can be a shape, a connector, or a port, which counts as its parent
        /// shape.
        /// </summary>
        protected override bool CanDock(ConnectingObjectType connectingType, Element sourceElement, Element targetElement)
        {
            GraphicalElementBase sourceBpmnElement = null, targetBpmnElement = null;

            if (sourceElement is BaseShape)
            {
                sourceBpmnElement = ((BaseShape)sourceElement).BpmnElement;
            }
            else if (sourceElement is ConnectingShape)
            {
                sourceBpmnElement = ((ConnectingShape)sourceElement).BpmnConnectingObject;
            }
            else if (sourceElement is Port)
            {
                // A port whose parent is not a BaseShape leaves that end null.
                if (((Port)sourceElement).Parent is BaseShape)
                    sourceBpmnElement = ((BaseShape)((Port)sourceElement).Parent).BpmnElement;
            }

            if (targetElement is BaseShape)
            {
                targetBpmnElement = ((BaseShape)targetElement).BpmnElement;
            }
            else if (targetElement is ConnectingShape)
            {
                targetBpmnElement = ((ConnectingShape)targetElement).BpmnConnectingObject;
            }
            else if (targetElement is Port)
            {
                if (((Port)targetElement).Parent is BaseShape)
                    targetBpmnElement = ((BaseShape)((Port)targetElement).Parent).BpmnElement;
            }

            // At least one end must resolve. A single null end is still passed on, so
            // DiagramContext decides about connections with one open end.
            return ((sourceBpmnElement != null || targetBpmnElement != null) && DiagramContext.CanDock(connectingType, sourceBpmnElement, targetBpmnElement));
        }

        /// <summary>
        /// Same resolution as the other overload, except that connectors are not accepted as ends.
        /// The check uses the connecting event shape's object type and its event.
        /// </summary>
        protected override bool CanDock(ConnectingEventShape connectingEventShape, Element sourceElement, Element targetElement)
        {
            GraphicalElementBase sourceBpmnElement = null, targetBpmnElement = null;

            if (sourceElement is BaseShape)
            {
                sourceBpmnElement = ((BaseShape)sourceElement).BpmnElement;
            }
            else if (sourceElement is Port)
            {
                if (((Port)sourceElement).Parent is BaseShape)
                    sourceBpmnElement = ((BaseShape)((Port)sourceElement).Parent).BpmnElement;
            }
            
            if (targetElement is BaseShape)
            {
                targetBpmnElement = ((BaseShape)targetElement).BpmnElement;
            }
            else if (targetElement is Port)
            {
                if (((Port)targetElement).Parent is BaseShape)
                    targetBpmnElement = ((BaseShape)((Port)targetElement).Parent).BpmnElement;
            }

            return ((sourceBpmnElement != null || targetBpmnElement != null) && DiagramContext.CanDock(connectingEventShape.BpmnConnectingObjectType, connectingEventShape.BpmnEvent, sourceBpmnElement, targetBpmnElement));
        }

        #endregion

        #region Commands and UI Actions

        /// <summary>
        /// The active element takes priority. Otherwise the text editor opens only when exactly one
        /// element is selected, and it is reached through the double-click handler.
        /// </summary>
        protected virtual void EditElementText()
        {
            if (ActiveElement != null)
            {
                OnElementDoubleClick(ActiveElement);
            }
            else
            {
                List<Element> selectedElements = GetSelectedElements();
                if (selectedElements.Count == 1)
                {
                    foreach (Element element in selectedElements)
                    {
                        OnElementDoubleClick(element);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the label to edit inline. A separate text shape's label is preferred over the
        /// shape's own, and connectors are editable only through their text shape.
        /// </summary>
        protected virtual void EditElementText(Element element)
        {
            if(IsReadOnly)
                return;

            TextLabel tLabel = null;

            BaseEditableShape shape = element as BaseEditableShape;
            if (shape != null)
            {
                if (shape.IsReadOnly)
                    return;

                // Header artifacts are never edited here.
                if (shape is HeaderArtifactShape) //non editable element
                    return;
                
                FormattedTextArtifactShape artifactShape = shape as FormattedTextArtifactShape;
                if (artifactShape != null)
                {
                    // Formatted text artifacts use their own editor and leave tLabel null, so no
                    // inline label edit starts afterwards.
                    EditFormattedTextArtifact(artifactShape);
                }
                else
                {
                    TextShape textShape = GetTextShape(shape);
                    if (textShape != null)
                    {
                        tLabel = textShape.TextLabel;
                    }

                    if (tLabel == null)
                    {
                        tLabel = shape.TextLabel;
                    }
                }
            }
            else 
            {
                ConnectingShape connectingShape = element as ConnectingShape;
                if(connectingShape != null)
                {
                    if (connectingShape.IsReadOnly)
                        return;

                    TextShape textShape = GetTextShape(connectingShape);
                    if (textShape != null)
                    {
                        tLabel = textShape.TextLabel;
                    }
                }
            }
            
            if (tLabel != null)
            {
                // Any edit in progress is stopped before a new one starts, so only one label
                // editor is open at a time.
                StopEdit();
                EditableLabelEdit editableLabelEdit = StartEdit((Label)tLabel) as EditableLabelEdit;
                // The whole text starts selected. For example, "Approve" gives a selection from 0
                // to 7, so typing replaces it.
                editableLabelEdit.SelectionStart = 0;

                if (ModelerRuntime.ApplicationType == ApplicationType.Opa)
                {
                    // Opa workaround
                    editableLabelEdit.MaxLenght = 40;
                }

                // A label with null text keeps only the start position set.
                if (tLabel.Text != null)
                {
                    editableLabelEdit.SelectionEnd = (tLabel).Text.Length;
                }
            }
        }

        /// <summary>
        /// Chooses which BPMN element the current selection stands for. Several selected items give
        /// null, and an empty selection gives the open container.
        /// </summary>
        protected virtual BaseElement GetActiveBPMNElement()
        {
            List<Element> selectedElements = GetSelectedElements();
            int itemsSelected = selectedElements.Count;

            if(itemsSelected > 1)
                return null;

            Element selectedElement = null;
            if (ActiveElement != null)
            {
                selectedElement = ActiveElement;
            }
            else if (itemsSelected == 1)            
            {
                foreach (Element element in selectedElements)
                {
                    selectedElement = element;
                    break;
                }
            }
            else
            {
                // With nothing active or selected, the edited sub-process is returned when one is
                // open, otherwise the diagram itself.
                return _editedSubProcess != null ? (BaseElement)_editedSubProcess : _editedDiagram;
            }

            if (selectedElement != null)
            {
                BaseShape baseShape = selectedElement as BaseShape;                
                if (baseShape != null)
                {
                    return baseShape.BpmnElement;
                }

                ConnectingShape connectingShape = selectedElement as ConnectingShape;
                if (connectingShape != null)
                {
                    // Within connectors, a connecting event shape returns its event rather than
                    // its connecting object.
                    ConnectingEventShape connectingEventShape = selectedElement as ConnectingEventShape;
                    if (connectingEventShape != null)
                        return connectingEventShape.BpmnEvent;
                    
                    return connectingShape.BpmnConnectingObject;
                }
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Finds a lane or milestone boundary under the point inside a pool and sets the cursor
        /// through the ref parameter. Lanes are tested first.
        /// </summary>
        protected override BaseShape GetElementForCustomResize(PointF diagramPoint, ref Cursor cursor)
        {
            ParticipantShape poolShape = GetPoolFromLocation(diagramPoint);
            if (poolShape != null)
            {
                // The lane and milestone lookups take pool-relative coordinates. For example,
                // point (350, 220) over a pool at (100, 200) becomes (250, 20).
                PointF relPoint = new PointF(diagramPoint.X - poolShape.X, diagramPoint.Y - poolShape.Y);
                BaseShape shape = (BaseShape)poolShape.GetLaneForResize(relPoint);

                if (shape != null)
                {
                    // Lanes are stacked vertically, so their boundary gets the north-south cursor;
                    // milestones get the west-east cursor.
                    cursor = Cursors.SizeNS;
                    return shape;
                }

                shape = (BaseShape)poolShape.GetMilestoneForResize(relPoint);

                if (shape != null)
                {
                    cursor = Cursors.SizeWE;
                    return shape;
                }
            }

            return null;
        }

        /// <summary>
        /// Hit-tests in a fixed order: pool label first, then a lane label, then a milestone label,
        /// each in pool-relative coordinates.
        /// </summary>
        protected override Element GetElementForCustomSelection(PointF diagramPoint)
        {
            ParticipantShape poolShape = GetPoolFromLabel(diagramPoint);
            if (poolShape != null)
            {
                return poolShape;
            }

            poolShape = GetPoolFromLocation(diagramPoint);
            if (poolShape != null)
            {
                PointF relPoint = new PointF(diagramPoint.X - poolShape.X, diagramPoint.Y - poolShape.Y);
                LaneShape laneShape = poolShape.GetLaneFromLabel(relPoint);

                if (laneShape != null)
                {
                    return laneShape;
                }

                // Returns the milestone under the point, or null, which means no custom selection
                // applies.
                return poolShape.GetMilestoneFromLabel(relPoint);
            }

            return null;
        }

        /// <summary>
        /// Returns null both for no selection and for multiple selections; only exactly one
        /// selected element is returned.
        /// </summary>
        protected virtual Element GetSelectedElement()
        {
            Element element = null;

            List<Element> selectedElements = GetSelectedElements();
            if (selectedElements.Count == 1)
            {
                element = selectedElements[0];
            }

            return element;
        }        
    }

}
