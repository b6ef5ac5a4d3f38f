/*
 * Turns the diagram editor's cut, copy, paste and delete actions, and several element context-menu
 * actions, into commands raised through OnExecutingCommand instead of changing the diagram
 * directly. Cut and copy clone the BPMN elements behind the selected shapes and connectors, store
 * them with an image of the selection on the clipboard, and set the shared
 * ElementManager.PasteOffset that paste later reads and advances in steps of 20. Delete gathers
 * the selection into one collection command, first asking the user how to treat pools and groups
 * that still hold elements. The menu handlers build attach-event, change-type and loop-change
 * commands for the active element.
 */
namespace PrireNor.PM.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.IO;
    using System.Windows.Forms;

    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessLogic.Command;
    using PrireNor.PM.BusinessLogic.Runtime;
    using PrireNor.PM.Resources;
    using PrireNor.PM.Resources.General;
    using PrireNor.PM.Resources.UI;
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.UI.Logic;
    using PrireNor.PM.UI.Shapes20;

    using Crainiate.ERM4;
using Image = System.Drawing.Image;
using Port = PrireNor.PM.UI.Shapes20.Port;

    /// <summary>
    /// Diagram flow chart class extends from category <see cref="ModelFlowChart"/>
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener
    {
        #region Commands Methods (Cut/Paste/Delete)

        /// <summary>
        /// Does the cut / copy command.
        /// </summary>
        /// <param name="isCut">if set to <c>true</c> [is cut].</param>
        private void DoCutCopyCommand(bool isCut)
        {
            // Every command built below carries _editedDiagram.Id, so with no edited diagram
            // nothing is copied and the paste offset keeps its current value.
            if (_editedDiagram == null)
            {
                return;
            }

            // Shapes and lines are collected separately because a shape exposes its BPMN element
            // through BpmnElement while a connector exposes it through BpmnConnectingObject.
            List<Shape> shapes = GetSelectedShapes();
            List<Line> connectors = GetSelectedLines();

            List<GraphicalElementBase> copiedElements = new List<GraphicalElementBase>();

            foreach (BaseEditableShape editableShape in shapes)
            {
                BaseShape baseShape = editableShape as BaseShape;
                // Selected shapes that are not BaseShape have no BPMN element to clone and are
                // skipped.
                if (baseShape == null)
                {
                    continue;
                }

                ParticipantShape participantShapeToTest = baseShape as ParticipantShape;
                // When the diagram holds only one process, its participant pool is left out, so
                // the clipboard never carries that pool.
                if (_editedDiagram.IsOnlyOneProcess
                    && participantShapeToTest != null)
                {
                    // Do not add Participant shape
                    continue;
                }

                // The clipboard receives clones of the BPMN elements, not the shapes on the
                // canvas.
                GraphicalElementBase graphicalChild =
                    baseShape.BpmnElement.Clone() as
                    GraphicalElementBase;

                // A cloned participant has its Process set from the source shape's participant, so
                // the copy refers to the same process object as the original pool.
                if (graphicalChild.ElementType == ElementType.Participant)
                {
                    ((Participant)graphicalChild).Process = ((Participant)participantShapeToTest.BpmnElement).Process;
                }

                copiedElements.Add(graphicalChild);
            }

            // Each selected connector adds its connecting object; a ConnectingEventShape also adds
            // its attached event, so one selected line can put two elements on the clipboard.
            foreach (ConnectingShape connectingShape in connectors)
            {
                copiedElements.Add(
                    connectingShape.BpmnConnectingObject.Clone() as
                    GraphicalElementBase);

                ConnectingEventShape connectingEventShape =
                    connectingShape as
                    ConnectingEventShape;
                if (connectingEventShape != null)
                {
                    copiedElements.Add(
                        connectingEventShape.BpmnEvent.Clone() as
                        GraphicalElementBase);
                }
            }

            // A selection with nothing copyable, for example only the pool of a single-process
            // diagram, leaves the clipboard and the paste offset as they were.
            if (copiedElements.Count == 0)
            {
                return;
            }

            // Gets the image to store at clipboard data
            Image selectedShapesImage = this.ExportSelectedElementsImage();

            // The cloned elements and the selection image are written together, so the clipboard
            // holds both.
            WriteToClipBoard(copiedElements, selectedShapesImage);

            // Cut and copy differ only in the command raised and the starting paste offset: cut
            // sets PasteOffset to 0,0 and copy to 20,20, so the first paste after a copy shifts
            // elements 20 units in x and in y.
            if (isCut)
            {
                // The cut raises a CutElements command with the same clones so the diagram logic
                // removes the originals; the sub-process id scopes the command when a sub-process
                // is being edited.
                ElementCollectionEventArgs cutCommandEventArgs =
                    new ElementCollectionEventArgs(
                        CommandType.CutElements.ToString(),
                        _editedDiagram.Id);
                if (_editedSubProcess != null)
                {
                    cutCommandEventArgs.SubProcessId = _editedSubProcess.Id;
                }

                cutCommandEventArgs.Elements.AddRange(copiedElements);
                // The local list is emptied once its contents move into the event args; the
                // clipboard write above has already used it.
                copiedElements.Clear();

                this.OnExecutingCommand(cutCommandEventArgs);

                // remove offset
                ElementManager.PasteOffset = new PointF(0f, 0f);
            }
            else
            {
                // Add offset
                ElementManager.PasteOffset = new PointF(20f, 20f);
            }
        }

        /// <summary>
        /// Does the delete command.
        /// </summary>
        private void DoDeleteCommand()
        {
            if (_editedDiagram == null)
            {
                return;
            }

            // A lane or milestone as the active element is removed by its own routine and ends the
            // command, even if other elements are selected too.
            if (this.ActiveElement is LaneShape)
            {
                RemoveLane();
                return;
            }

            if (this.ActiveElement is MilestoneShape)
            {
                RemoveMilestone();
                return;
            }

            // All removals are queued as sub-commands of one collection command, which is raised
            // once at the end.
            CollectionCommandEventArgs deleteElementsEventArgs =
                new CollectionCommandEventArgs(
                    CommandType.CollectionCommand.ToString(),
                    _editedDiagram.Id);
            if (_editedSubProcess != null)
            {
                deleteElementsEventArgs.SubProcessId = _editedSubProcess.Id;
            }

            deleteElementsEventArgs.BackwardUndo = true;
            List<Element> selectedElements = GetSelectedElements();
            // elementsToDelete starts as a copy of the selection so the validators can drop pools,
            // groups and their contents from it while selectedElements still lists exactly what
            // the user picked.
            List<Element> elementsToDelete = new List<Element>(selectedElements);

            // The validators may ask the user; a Cancel answer returns false and abandons the
            // whole delete with no command raised, even though pools or groups may already have
            // been queued.
            if (!ValidateDeleteProcessesAndGroups(selectedElements, elementsToDelete, deleteElementsEventArgs))
            {
                return;
            }

            // The remaining elements are ordered with InvertedRenderListComparer, and the loop
            // below queues sub-commands in that order.
            elementsToDelete.Sort(new InvertedRenderListComparer());

            // Elements are taken from the front until the list is empty; each becomes a
            // RemoveElement sub-command built from its shape's BPMN element or its connector's
            // connecting object.
            while (elementsToDelete.Count > 0)
            {
                Element element = elementsToDelete[0];
                elementsToDelete.Remove(element);
                GraphicalElementEventArgs elementArgs =
                    this.CreateGraphicalElementEventArgs(
                        CommandType.RemoveElement);

                BaseShape shape = element as BaseShape;
                if (shape != null)
                {
                    elementArgs.GraphicalElement =
                        shape.BpmnElement;
                }
                else
                {
                    ConnectingShape connector = element as ConnectingShape;
                    if (connector == null)
                    {
                        // A selected element that is neither a BaseShape nor a ConnectingShape
                        // gets no sub-command.
                        continue;
                    }

                    elementArgs.GraphicalElement =
                        connector.BpmnConnectingObject;
                }

                // Participants are inserted at index 0 while everything else is appended, so they
                // come before even the pool and group entries the validators added: queue [GroupA]
                // plus a task and then participant P becomes [P, GroupA, Task].
                if (elementArgs.GraphicalElement.ElementType == ElementType.Participant)
                {
                    deleteElementsEventArgs.SubCommandEventArgs.Insert(0, elementArgs);
                }
                else
                {
                    deleteElementsEventArgs.SubCommandEventArgs.Add(elementArgs);
                }
            }

            // If filtering left nothing, for example only a non-empty pool of a single-process
            // diagram was selected, no command is raised.
            if (deleteElementsEventArgs.SubCommandEventArgs.Count > 0)
            {
                this.OnExecutingCommand(deleteElementsEventArgs);
            }
        }

        /// <summary>
        /// Does the paste command.
        /// </summary>
        /// <param name="pasteInPlace">if set to <c>true</c> [paste in place].</param>
        private void DoPasteCommand(bool pasteInPlace)
        {
            if (_editedDiagram == null)
            {
                return;
            }

            // A null result from ReadFromClipboard ends the paste with no command; an empty list
            // still raises one.
            List<GraphicalElementBase> elements = ReadFromClipboard();
            if (elements != null)
            {
                // The offset is read once here and advanced after the command, so repeated pastes
                // cascade: after a copy they land at 20,20, then 40,40, then 60,60 from the
                // originals.
                PointF pasteOffset = ElementManager.PasteOffset;

                PasteEventArgs eventArgs =
                    new PasteEventArgs(
                        CommandType.PasteElements.ToString(),
                        _editedDiagram.Id);
                if (_editedSubProcess != null)
                {
                    eventArgs.SubProcessId = _editedSubProcess.Id;
                }

                eventArgs.Elements.AddRange(elements);
                elements.Clear();

                // Paste in place positions the elements at LastClickedPoint instead of using the
                // offset, and leaves the stored offset unchanged.
                if (pasteInPlace)
                {
                    eventArgs.PasteInPlace = true;
                    eventArgs.PasteLocation = this.LastClickedPoint;
                }
                else
                {
                    eventArgs.PasteOffset = new SizeF(pasteOffset);
                }

                this.OnExecutingCommand(eventArgs);
                // After the paste, a left-button, single-click mouse-up at the cursor position
                // from Control.MousePosition (screen coordinates) is passed to OnMouseUp, running
                // the control's mouse-up handling as if a click had just ended.
                this.OnMouseUp(
                    new MouseEventArgs(
                    MouseButtons.Left,
                    1,
                    Control.MousePosition.X,
                    Control.MousePosition.Y,
                    0));

                // PointF is a value type, so pasteOffset is a local copy; only the write back to
                // ElementManager.PasteOffset makes the increase of 20 on each axis apply to the
                // next paste.
                if (!pasteInPlace)
                {
                    // Add offset
                    pasteOffset.X += 20;
                    pasteOffset.Y += 20;

                    ElementManager.PasteOffset = pasteOffset;
                }
            }
        }

        /// <summary>
        /// Does the paste command.
        /// </summary>
        private void DoPasteInPlace()
        {
            try
            {
                // Redraw is suspended and a wait cursor shown while pasting; the finally block
                // restores the default cursor, resumes and refreshes whether or not the paste
                // throws.
                this.Suspend();

                this.Cursor = Cursors.WaitCursor;

                DoPasteCommand(true);
            }
            catch
            {
            }
            finally
            {
                this.Cursor = Cursors.Default;

                this.Resume();
                this.Refresh();
            }
        }

        /// <summary>
        /// Validates the delete groups.
        /// </summary>
        /// <param name="selectedElements">The selected elements.</param>
        /// <param name="elementsToDelete">The elements to delete.</param>
        /// <param name="deleteElementsEventArgs">The deleteElementsEventArgs.</param>
        private bool ValidateDeleteGroups(List<Element> selectedElements, List<Element> elementsToDelete, CollectionCommandEventArgs deleteElementsEventArgs)
        {
            // Only groups whose BPMN group still lists graphical elements need a decision; empty
            // groups stay in elementsToDelete and are removed by the main delete loop.
            List<BaseShape> validShapes = selectedElements.FindAll(
                delegate(Element e)
                {
                    GroupShape group = e as GroupShape;
                    return group != null && ((Group)group.BpmnElement).GraphicalElements.Count > 0;
                }).ConvertAll<BaseShape>(
                        delegate(Element e)
                        {
                            return (BaseShape)e;
                        }
                );

            if (validShapes.Count == 0)
            {
                return true;
            }

            bool recursive = false;
            // One answer covers every non-empty selected group: Yes removes their contents
            // recursively, No keeps recursive false, and Cancel aborts the delete.
            DialogResult answerResult =
                MessageBoxPrireNor.Show(
                    string.Format(
                        Messages.RemoveContainerConfirm,
                        ShapeTypeStrings.Group),
                    Messages.ApplicationTitle,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

            switch (answerResult)
            {
                case DialogResult.Cancel:
                    return false;
                case DialogResult.Yes:
                    recursive = true;
                    break;
            }

            // Each group leaves the plain delete list together with its contained elements and is
            // queued as its own RemoveElement sub-command carrying the Recursive flag, so its
            // contents are not also queued one by one.
            foreach (BaseShape shape in validShapes)
            {
                elementsToDelete.Remove(shape);
                RemoveContainedElements(shape, elementsToDelete);
                GraphicalElementEventArgs deleteArgs =
                    this.
                    CreateGraphicalElementEventArgs(CommandType.RemoveElement);
                deleteArgs.Recursive = recursive;
                deleteArgs.GraphicalElement = shape.BpmnElement;
                deleteElementsEventArgs.SubCommandEventArgs.Add(deleteArgs);
            }

            return true;
        }

        /// <summary>
        /// Validates the delete processes.
        /// </summary>
        /// <param name="selectedElements">The selected elements.</param>
        /// <param name="elementsToDelete">The elements to delete.</param>
        /// <param name="deleteElementsEventArgs">The deleteElementsEventArgs.</param>
        private bool ValidateDeleteProcesses(List<Element> selectedElements, List<Element> elementsToDelete, CollectionCommandEventArgs deleteElementsEventArgs)
        {
            // Only participant pools whose process still holds graphical elements need a decision;
            // empty pools go through the main delete loop.
            List<BaseShape> validShapes = selectedElements.FindAll(
                delegate(Element e)
                {
                    ParticipantShape pool = e as ParticipantShape;
                    return pool != null && ((Participant)pool.BpmnElement).Process.GraphicalElements.Count > 0;
                }).ConvertAll<BaseShape>(
                        delegate(Element e)
                        {
                            return (BaseShape)e;
                        }
                );

            // In a single-process diagram non-empty pools are dropped from both lists, so they are
            // never deleted and no question is shown; an empty pool there is not in validShapes
            // and still reaches the main loop.
            if (_editedDiagram.IsOnlyOneProcess)
            {
                // Avoiding deletion of  Participant shape.
                validShapes.ForEach((delegate(BaseShape p) { elementsToDelete.Remove(p); }));
                validShapes.Clear();
            }

            if (validShapes.Count == 0)
            {
                return true;
            }

            bool recursive = false;
            // The dialog offers two radio options and one answer covers every selected pool;
            // Cancel aborts the whole delete, and any result other than OK or Cancel continues
            // with recursive false.
            using (var listDialog = new SelectionRadioList())
            {
                listDialog.Message = Messages.RemovePoolQuestion;
                listDialog.DataSource =
                    new List<string>(
                        new string[]
                        {
                                Messages.DeletePoolRecursive,
                                Messages.DeleteJustPool
                        });
                listDialog.CheckSelected = true;

                using (ControlDialog dialog = new ControlDialog())
                {
                    dialog.Text = Messages.ApplicationTitle;
                    dialog.Control = listDialog;
                    dialog.MaximizeBox = false;
                    dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    DialogResult dialogResult = dialog.ShowDialog();

                    switch (dialogResult)
                    {
                        case DialogResult.OK:
                            // The checked item's value is the option text itself, so comparing it
                            // with DeletePoolRecursive tells which option was picked; choosing
                            // DeleteJustPool leaves recursive false.
                            recursive = string.Compare((string)listDialog.CheckedItem.DataValue, Messages.DeletePoolRecursive) == 0;
                            break;
                        case DialogResult.Cancel:
                            return false;
                    }
                }
            }

            // As with groups, each pool and its contained elements leave the plain delete list and
            // the pool is queued once with the Recursive flag.
            foreach (BaseShape shape in validShapes)
            {
                elementsToDelete.Remove(shape);
                RemoveContainedElements(shape, elementsToDelete);
                GraphicalElementEventArgs deleteArgs =
                    this.
                    CreateGraphicalElementEventArgs(CommandType.RemoveElement);
                deleteArgs.GraphicalElement = shape.BpmnElement;
                deleteArgs.Recursive = recursive;
                deleteElementsEventArgs.SubCommandEventArgs.Add(deleteArgs);
            }

            return true;
        }

        /// <summary>
        /// Validates the delete processes and groups.
        /// </summary>
        /// <param name="selectedElements">The selected elements.</param>
        /// <param name="elementsToDelete">The elements to delete.</param>
        /// <param name="deleteElementsEventArgs">The deleteElementsEventArgs.</param>
        /// <returns>
        ///     <c>true</c> if [validate delete processes and groups] [the specified selected elements]; otherwise, <c>false</c>.
        /// </returns>
        private bool ValidateDeleteProcessesAndGroups(List<Element> selectedElements, List<Element> elementsToDelete, CollectionCommandEventArgs deleteElementsEventArgs)
        {
            // Pools are handled first; if that question is cancelled the group question never
            // appears, and because both validators append to the same args, pool sub-commands
            // precede group ones.
            if (!ValidateDeleteProcesses(selectedElements, elementsToDelete, deleteElementsEventArgs))
            {
                return false;
            }

            return ValidateDeleteGroups(selectedElements, elementsToDelete, deleteElementsEventArgs);
        }
        #endregion

        #region Events
        #region Menu Manager

        #region Panel Element
        /// <summary>
        /// Called when [menu manager attach event tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerAttachEventToolClick(EventDefinitionEventArgs e)
        {
            // The attach-event action applies only when the active element is an activity shape
            // whose BPMN element is an Activity.
            ActivityShape activity = this.ActiveElement as ActivityShape;
            if (activity == null)
            {
                return;
            }

            Activity bpmnActivity = activity.BpmnElement as Activity;
            if (bpmnActivity == null)
            {
                return;
            }

            BaseShape compensateTarget = null;
            // For compensation an abstract task is created first as the handler the new event will
            // connect to, placed below and right of the activity: an activity at 100,100 sized 120
            // by 60 puts the task at 210,240.
            if (e.EventDefinitionType == EventDefinitionType.Compensation)
            {
                ElementDescriptor elementType =
                    new ElementDescriptor();
                elementType.Type = ElementType.AbstractTask;
                BaseShape newShape =
                    (BaseShape)this.ShapeFactory.Create(elementType);

                if (newShape != null)
                {
                    newShape.X = activity.X + (activity.Width * 0.5f) + 50;
                    newShape.Y = activity.Y + (activity.Height * 1.5f) + 50;
                    GraphicalProperties properties =
                        newShape.GraphicalProperties;

                    // The task is added through an AddElement command; the args then carry the
                    // created element, whose id finds its shape through the indexer, and if no
                    // element came back compensateTarget stays null and the connector ends at a
                    // fixed point instead.
                    GraphicalElementEventArgs compensationPoolEventArgs =
                        this.CreateGraphicalElementEventArgs(
                        CommandType.AddElement);

                    compensationPoolEventArgs.GraphicalProperties =
                        properties;
                    compensationPoolEventArgs.ElementType =
                        newShape.BpmnElementType;
                    this.OnExecutingCommand(compensationPoolEventArgs);

                    if (compensationPoolEventArgs.GraphicalElement != null)
                    {
                        compensateTarget =
                            this[compensationPoolEventArgs.GraphicalElement.Id];
                    }
                }
            }

            // The event is always requested as an intermediate catch event; the switch maps the
            // definition type to the matching intermediate element type, and unlisted definitions
            // fall to NoneIntermediate.
            ElementDescriptor intermediateEventType =
                new ElementDescriptor();
            intermediateEventType.Options =
                ElementTypeOptions.IntermediateEventCatch;
            switch (e.EventDefinitionType)
            {
                case EventDefinitionType.Cancel:
                    intermediateEventType.Type =
                        ElementType.CancelIntermediate;
                    break;
                case EventDefinitionType.Compensation:
                    intermediateEventType.Type =
                        ElementType.CompensationIntermediate;
                    break;
                case EventDefinitionType.Conditional:
                    intermediateEventType.Type =
                        ElementType.ConditionalIntermediate;
                    break;
                case EventDefinitionType.Error:
                    intermediateEventType.Type =
                        ElementType.ErrorIntermediate;
                    break;
                case EventDefinitionType.Link:
                    intermediateEventType.Type =
                        ElementType.LinkIntermediate;
                    break;
                case EventDefinitionType.Multiple:
                    intermediateEventType.Type =
                        ElementType.MultipleIntermediate;
                    break;
                case EventDefinitionType.Parallel:
                    if (e.IsParallel)
                    {
                        intermediateEventType.Type =
                            ElementType.ParallelMultipleIntermediate;
                    }
                    else
                    {
                        intermediateEventType.Type =
                            ElementType.ParallelMultipleIntermediate;
                    }

                    break;
                case EventDefinitionType.Message:
                    intermediateEventType.Type =
                        ElementType.MessageIntermediate;
                    break;
                case EventDefinitionType.Timer:
                    intermediateEventType.Type =
                        ElementType.TimerIntermediate;
                    break;
                case EventDefinitionType.Signal:
                    intermediateEventType.Type =
                        ElementType.SignalIntermediate;
                    break;
                case EventDefinitionType.Terminate:
                    break;
                default:
                    intermediateEventType.Type =
                        ElementType.NoneIntermediate;
                    break;
            }

            // An association connector from a free top port of the activity is built to lay out
            // the attachment; only its points and start port key are passed on with the command.
            ConnectingShape shape =
                ShapeFactory.Create(
                    ConnectingObjectType.Association);
            shape.Start.Port =
                (Port)activity.GetFreePort(
                    PortOrientation.Top);

            shape.InternalSetContainer(this);
            if (compensateTarget != null)
            {
                // With a compensation handler the connector ends on that task's shape; otherwise
                // it ends at a point offset from the start.
                shape.End.Shape = compensateTarget;
            }
            else
            {
                // extraOffsetHeight is how much taller the activity is than its default size, so a
                // resized activity pushes the end down: a height of 100 against a default of 80
                // adds 20, putting the end 170 below the start point.
                float extraOffsetHeight =
                    (activity.GraphicalProperties.Height - activity.DefaultSize.Height);

                shape.End.Location =
                    new PointF(
                    activity.X +
                    shape.Start.Location.X + 100,
                    activity.Y +
                    shape.Start.Location.Y + 150 + extraOffsetHeight);
            }

            // The event is placed at the connector's first point, on the activity's top port,
            // using the font name and size from the runtime element configuration.
            GraphicalProperties eventGraphicalProperties =
                new GraphicalProperties();
            eventGraphicalProperties.X =
                shape.FirstPoint.X;
            eventGraphicalProperties.Y =
                shape.FirstPoint.Y;
            eventGraphicalProperties.Formatting.FontName = ModelerRuntime.ElementConfiguration.ElementFont.Name;
            eventGraphicalProperties.Formatting.SizeFont = ModelerRuntime.ElementConfiguration.ElementFont.Size;

            // The AttachEvent command carries the target activity, the event type, its position
            // and formatting, the connector points, the start port key and, for compensation, the
            // handler task's id as EndElementId.
            AttachedEventEventArgs editedElementEventArgs =
                new AttachedEventEventArgs(
                    CommandType.AttachEvent.ToString(),
                    _editedDiagram.Id);
            if (_editedSubProcess != null)
            {
                editedElementEventArgs.SubProcessId = _editedSubProcess.Id;
            }

            editedElementEventArgs.Target = bpmnActivity;
            editedElementEventArgs.ElementType =
                intermediateEventType;
            editedElementEventArgs.GraphicalProperties =
                eventGraphicalProperties;
            editedElementEventArgs.ConnectorPoints.AddRange(shape.PointsList);
            editedElementEventArgs.StartPort =
                shape.Start.Port.Key;
            if (compensateTarget != null &&
                compensateTarget.BpmnElement != null)
            {
                editedElementEventArgs.EndElementId =
                    compensateTarget.BpmnElement.Id;
            }

            this.OnExecutingCommand(editedElementEventArgs);
        }

        /// <summary>
        /// Called when [menu manager element detail tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerEventDetailToolClick(EventDefinitionEventArgs e)
        {
            // The user is asked before the type change; a No answer stops before anything is read.
            if (this.CanChangeElementType(ShapeTypeStrings.Event) == DialogResult.No)
            {
                return;
            }

            // The event comes either from an event shape or from the event carried by a connecting
            // event shape; a clone is sent in the command, and any other active element ends the
            // handler.
            Event selectedEvent = null;
            EventShape eventShape =
                this.ActiveElement as EventShape;
            if (eventShape != null)
            {
                // Parent Event
                selectedEvent =
                    eventShape.BpmnElement.Clone() as Event;
            }
            else
            {
                ConnectingEventShape connEventShape =
                    this.ActiveElement as
                    ConnectingEventShape;

                if (connEventShape != null)
                {
                    // child event
                    selectedEvent =
                        connEventShape.BpmnEvent.Clone()as Event;
                }
            }

            if (selectedEvent == null)
            {
                return;
            }

            GraphicalElementEventArgs args =
                this.CreateGraphicalElementEventArgs(
                CommandType.ChangeElementType);

            ElementFactory elementFactory = ElementFactory.GetElementFactory();
            // The descriptor starts from the event's current type and options, and only Type is
            // replaced with the type for the chosen definition and parallel flag.
            ElementDescriptor type = elementFactory.GetElementType(selectedEvent);
            type.Type = elementFactory.GetEventElementType(selectedEvent.EventType, e.EventDefinitionType, e.IsParallel);

            // If the new type is not valid in the diagram context, the interrupting choice is
            // swapped and checked once more; Options is replaced as a whole, so other option bits
            // are dropped, and if neither flag is set or the swapped type is also invalid nothing
            // happens.
            if (!this.DiagramContext.IsValid(type))
            {
                if ((type.Options & ElementTypeOptions.IsNonInterruptingEvent) == ElementTypeOptions.IsNonInterruptingEvent)
                {
                    type.Options = ElementTypeOptions.Interrupting;
                }
                else if ((type.Options & ElementTypeOptions.Interrupting) == ElementTypeOptions.Interrupting)
                {
                    type.Options = ElementTypeOptions.IsNonInterruptingEvent;
                }
                else
                {
                    // Doesn't match interrupting
                    return;
                }

                if (!this.DiagramContext.IsValid(type))
                {
                    return;
                }
            }

            args.GraphicalElement = selectedEvent;
            args.ElementType = type;
            this.OnExecutingCommand(args);
        }

        /// <summary>
        /// Called when [menu manager gateway type tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerGatewayTypeToolClick(GatewayTypeEventArgs e)
        {
            // The user is asked before the type change; a No answer stops the handler.
            if (this.CanChangeElementType(ShapeTypeStrings.Gateway) == DialogResult.No)
            {
                return;
            }

            GatewayShape gateway =
                this.ActiveElement as GatewayShape;
            if (gateway == null)
            {
                return;
            }

            Gateway selectedGateway =
                (Gateway)gateway.BpmnElement;

            // A fresh descriptor with only Type set is used, so no options from the current
            // gateway carry over; the gateway element itself, not a clone, is sent in the command.
            ElementDescriptor type =
                new ElementDescriptor();
            type.Type =
                BPMN20ModelUtil.GetElementType(e.GatewayType);
            GraphicalElementEventArgs args =
                this.CreateGraphicalElementEventArgs(
                CommandType.ChangeElementType);

            args.GraphicalElement = selectedGateway;
            args.ElementType = type;

            this.OnExecutingCommand(args);
        }

        /// <summary>
        /// Called when [menu manager go to reference tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerGoToReferenceToolClick(ShapeEventArgs e)
        {
            // The BPMN element behind the referenced shape is selected; a missing shape or element
            // does nothing.
            if (e.Shape != null &&
                e.Shape.BpmnElement != null)
            {
                this.SelectElement(e.Shape.BpmnElement);
            }
        }

        /// <summary>
        /// Called when [menu manager go to parent tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerGoToParentToolClick(GraphicalElementEventArgs e)
        {
        }

        /// <summary>
        /// Called when [menu manager loop type tool click].
        /// </summary>
        /// <param name="e">The e.</param>
        private void OnMenuManagerLoopTypeToolClick(LoopTypeEventArgs e)
        {
            ActivityShape activity =
                this.ActiveElement as ActivityShape;
            if (activity == null)
            {
                return;
            }

            Activity bpmnActivity =
                activity.BpmnElement as Activity;
            if (bpmnActivity == null)
            {
                return;
            }

            // A clone of the activity gets the new loop type with both loop definitions cleared,
            // so no multi-instance or standard loop settings remain, and is sent as a
            // ChangeElementProperties command.
            Activity selectedActivity =
                (Activity)bpmnActivity.Clone();
            selectedActivity.LoopType = e.LoopType;
            selectedActivity.MultiInstanceLoop = null;
            selectedActivity.StandardLoop = null;
            GraphicalElementEventArgs args =
                this.CreateGraphicalElementEventArgs(
                CommandType.ChangeElementProperties);

            args.GraphicalElement =
                selectedActivity;

            this.OnExecutingCommand(args);
        }
        #endregion
        #endregion
        #endregion
    }
}
