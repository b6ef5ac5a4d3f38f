/*
 * Turns clicks on the element context menu of the BPMN diagram view into edits of the selected
 * shape's model element. OnMenuManagerToolClick dispatches on the tool key to the handlers below,
 * which read ActiveElement and return quietly when it is not the expected shape type. Most
 * handlers clone the element, change the clone and pass it in GraphicalElementEventArgs to
 * OnExecutingCommand as a ChangeElementType or ChangeElementProperties command, leaving the shown
 * element untouched until the command runs. Some steps first ask the user to confirm through
 * message boxes, and a Cancel or No answer stops the command.
 */
namespace PrireNor.PM.UI.Controls {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    
    using Crainiate.Diagramming;
    using Crainiate.Diagramming.Forms;
    using Crainiate.ERM4;

    using PrireNor.PM.BusinessEntities.Util;
    using PrireNor.PM.UI.Properties;
    using PrireNor.PM.UI.Shapes20;
    using PrireNor.PM.UI.Logic;
    using PrireNor.PM.UI.Controls.Common;
    using PrireNor.PM.BusinessLogic;
    using PrireNor.PM.BusinessEntities.Interfaces;
    using PrireNor.PM.BusinessEntities;
    using PrireNor.PM.BusinessEntities.BPMN20;
    using PrireNor.PM.BusinessEntities.EventArgs;
    using PrireNor.PM.BusinessEntities.Common;
    using PrireNor.PM.BusinessLogic.Command;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.Resources.General;

    using Resources = PrireNor.PM.Resources;
    using IGProps = Infragistics.Win.UltraWinToolbars;
    using xmlData = PrireNor.PM.Resources;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN20.SubProcessType;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using DataObject = PrireNor.PM.BusinessEntities.BPMN20.DataObject;
using ElementType = PrireNor.PM.BusinessEntities.BPMN20.ElementType;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using Lane = PrireNor.PM.BusinessEntities.BPMN20.Lane;
using SequenceFlow = PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow;
using StartEvent = PrireNor.PM.BusinessEntities.BPMN20.StartEvent;
using ConditionType = PrireNor.PM.BusinessEntities.BPMN20.ConditionType;
using ConnectingObjectType = PrireNor.PM.BusinessEntities.BPMN20.ConnectingObjectType;
using ExclusiveGateway = PrireNor.PM.BusinessEntities.BPMN20.ExclusiveGateway;
using Participant = PrireNor.PM.BusinessEntities.BPMN20.Participant;
    
    /// <summary>
    /// User control that represents the main diagram view
    /// </summary>
    public partial class DiagramFlowChart : ModelFlowChart, IView, IMenuListener {

        #region BPM20 Menu Manager Events

        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute a command to change the subprocess type
        /// </summary>
        /// <param name="e">The ActivityTypeEventArgs with all the relevant information to complete this command</param>
        private void OnMenuManagerSubProcessTypeToolClick(ActivityTypeEventArgs e) {
            // Only an explicit No from the shared type-change check stops here; any other result
            // lets the handler go on.
            if (CanChangeElementType(ShapeTypeStrings.SubProcess) == DialogResult.No) {
                return;
            }
            SubProcessShape subProcess = ActiveElement as SubProcessShape;
            if (subProcess == null) {
                return;
            }
            // The cast assumes every subprocess shape carries an ISubProcessElement and throws
            // InvalidCastException otherwise.
            ISubProcessElement subProcessElement = (ISubProcessElement)subProcess.BpmnElement;
            // The confirmation prompts below apply only to an embedded subprocess that already
            // holds graphical elements; other subprocess kinds, or an empty embedded one, go
            // straight to the plain type change.
            if (subProcessElement.SubProcessType == SubProcessElementType.SubProcess) {
                SubProcess currentSubProcess = (SubProcess)subProcessElement;
                if (currentSubProcess.GraphicalElements.Count > 0) {
                    // Switching an embedded subprocess that has content to a call activity asks
                    // whether to refactor it into a reusable one. Yes sends a refactor command and
                    // stops, No falls through to the plain type change, and Cancel aborts.
                    if (e.SubProcessType == ActivityType.CallActivity) {

                        DialogResult rst = MessageBoxPrireNor.Show(this, Resources.UI.Messages.EmbeddedToReusableConfirm, Resources.UI.Messages.SubProcessTypeCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (rst == DialogResult.Cancel) {
                            return;
                        }
                        if (rst == DialogResult.Yes) {
                            // The refactor command is named by the enum's string form, the same
                            // naming CreateGraphicalElementEventArgs is given for other commands.
                            RefactorEventArgs arg = new RefactorEventArgs(CommandType.RefactorElements.ToString());

                            arg.DiagramId = _editedDiagram.Id;
                            arg.Type = RefactorType.EmbeddedToReusableSubProcess;
                            arg.Elements.Add(currentSubProcess);
                            // SubProcessId is filled only when the view is editing inside a
                            // subprocess, so the refactor knows which nested level holds the
                            // element.
                            if (_editedSubProcess != null) {
                                arg.SubProcessId = _editedSubProcess.Id;
                            }

                            OnExecutingCommand(arg);
                            return;
                        }
                    } else {
                        // For any target other than a call activity, only Yes lets the type change
                        // go ahead.
                        if (MessageBoxPrireNor.Show(this, Resources.UI.Messages.EmbeddedTypeChangeConfirm, Resources.UI.Messages.SubProcessTypeCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
                            return;
                        }
                    }
                }
                
            }

            ElementDescriptor descriptor = new ElementDescriptor();
            // The target type is found by name: the ActivityType member's name must also be an
            // ElementType member name, or Enum.Parse throws ArgumentException. For example,
            // ActivityType.CallActivity would map to an ElementType member named CallActivity.
            descriptor.Type = (ElementType)Enum.Parse(typeof(ElementType), e.SubProcessType.ToString());

            GraphicalElementEventArgs arg2 = CreateGraphicalElementEventArgs(CommandType.ChangeElementType);
            // The live element is sent, not a clone; the command is left to build the new element
            // of the target type.
            arg2.GraphicalElement = (GraphicalElementBase)subProcessElement;
            arg2.ElementType = descriptor;

            // The command covers the No answer above as well as subprocesses that needed no
            // prompt.
            OnExecutingCommand(arg2);
        }

        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute a command to change the task type
        /// </summary>
        /// <param name="e">The TaskTypeEventArgs with all the relevant information to complete this command</param>
        private void OnMenuManagerTaskTypeToolClick(TaskTypeEventArgs e) {
            // Unlike subprocesses, tasks need no content-related confirmation; the shared check is
            // the only prompt.
            if (CanChangeElementType(ShapeTypeStrings.Task) == DialogResult.No) {
                return;
            }
            TaskShape task = ActiveElement as TaskShape;
            if (task == null) {
                return;
            }
            PrireNor.PM.BusinessEntities.BPMN20.Task currentTask = (PrireNor.PM.BusinessEntities.BPMN20.Task)task.BpmnElement;
            ElementDescriptor descriptor = new ElementDescriptor();
            // BPMN20ModelUtil maps the task type chosen in the menu to the element type that the
            // change command expects.
            descriptor.Type = BPMN20ModelUtil.GetElementType(e.TaskType);

            GraphicalElementEventArgs arg2 = CreateGraphicalElementEventArgs(CommandType.ChangeElementType);
            arg2.GraphicalElement = (GraphicalElementBase)currentTask;
            arg2.ElementType = descriptor;

            OnExecutingCommand(arg2);
        }

        /// <summary>
        /// Handles a tool click from the element menu manager
        /// </summary>
        protected virtual void OnMenuManagerToolClick(IGProps.ToolClickEventArgs e) {
            // Keys are matched exactly and case-sensitively; an unknown key does nothing.
            switch (e.Tool.Key) {
                case "EditText": {
                        EditElementText();
                        break;
                    }
                case "EditSubProcess": {
                        EditSubProcess();
                        break;
                    }

                case "ExpandCollapse": {
                        ExpandCollapseSubProcess();
                        break;
                    }

                case "IsATransaction": {
                        // The Transaction and AdHoc items share ChangeSubProcessType, which turns
                        // the option off when the subprocess already has that type.
                        ChangeSubProcessType(SubProcessType.Transaction);
                        break;
                    }

                // Change SubProcess Type to AdHoc
                case "IsAdHoc": {
                        ChangeSubProcessType(SubProcessType.AdHoc);
                        break;
                    }

                case "IsEventSubprocess": {
                        ChangeIsEventSubprocess();
                        break;
                    }

                case "IsCollection": {
                        ChangeDataObjectIsCollection();
                        break;
                    }

                case "Remove": {
                        // Remove acts only on lanes and milestones; for any other selected shape
                        // it does nothing.
                        if (ActiveElement is LaneShape) {
                            RemoveLane();
                        }
                        else if (ActiveElement is MilestoneShape) {
                            RemoveMilestone();
                        }
                        break;
                    }

                case "ReverseConnector": {
                    ReverseConnector();
                    break;
                }

                case "IsDefault": {
                    SetDefaultSequenceFlow();
                    break;
                }

                case "SetOrEditConditionKey": {
                    SetOrEditCondition();
                    break;
                }

                case "ClearCondition": {
                    ClearCondition();
                    break;
                }

                case "MainPoolProperties": {
                    // This item always shows the diagram's main participant, whatever shape is
                    // selected.
                    OnShowingElementProperties(new BpmnElementEventArgs<BaseElement>(BPMN20ModelUtil.GetDiagramMainParticipant(_editedDiagram)));
                    break;
                }

                case "ParticipantMultiplicity": {
                    ChangeParticipantMultiplicity();
                    break;
                }

                case "ElementProperties": {
                    // Unlike MainPoolProperties, this shows the properties of the element behind
                    // the current selection.
                    OnShowingElementProperties(new BpmnElementEventArgs<BaseElement>(GetActiveBPMNElement()));
                    break;
                }

                // Change Boundary or Start Event Type
                case "IsThrow": {
                        ChangeIsThrow();
                        break;
                    }
                case "Cut": {
                        // Cut and Copy go through the generic DoCommand, while Paste uses its own
                        // in-place paste routine.
                        DoCommand("cut");
                        break;
                    }
                case "Copy": {
                        DoCommand("copy");
                        break;
                    }
                case "Paste": {
                        DoPasteInPlace();
                        break;
                    }
                case "AttachFile": {
                        ManageAttachments();
                        break;
					}
				case "ShowMarker": {
                        ChangeShowMarker();
                        break;
                    }
				case "TransformTo": {
						TransformToSubProcess();
						break;
					}
				case "AddToPalette": {
						OnAddingToPalette(new BpmnElementEventArgs<BaseElement>(GetActiveBPMNElement()));
						break;
					}
                case "ResetSize": {
						OnResetDefaultSize();
						break;
					}
				case "HideBorder": {
						// HideBorder and ShowBorder share one routine and differ only in the flag
						// they pass.
						OnShowImageBorder(false);
						break;
					}
				case "ShowBorder": {
						OnShowImageBorder(true);
						break;
					}
				case "ElementComments":
					{
						GraphicalElementBase bpmnElement = null;
						// A connector is checked first, then any other BaseShape; if the selection
						// is neither, no comments are shown.
						ConnectingShape connectingShape = ActiveElement as ConnectingShape;
						if (connectingShape != null)
						{
							bpmnElement = connectingShape.BpmnConnectingObject;
						}
						else
						{
							BaseShape baseShape = ActiveElement as BaseShape;
							if (baseShape != null)
							{
								bpmnElement = baseShape.BpmnElement;
							}
						}
						if (bpmnElement != null)
						{
							// The empty command name marks this as a notification for the comments
							// view, not an executed command.
							GraphicalElementEventArgs gEventArgs = new GraphicalElementEventArgs(String.Empty);
							gEventArgs.GraphicalElement = bpmnElement;
							OnShowElementComments(gEventArgs);
						}
						break;
					}
                case "IsInterruptingKey": {
                        ChangeIsNonInterrupting();
                        break;
                    }
                case "BringText": {
                        BringElementText();
                        break;
                    }
                case "FitToText": {
                        ResizeShapeToFitText();
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets where an element's label is drawn: it finds the model element behind the
        /// selection, clones it, sets the clone's TextLocation to (0,0) and sends it as a
        /// ChangeElementProperties command.
        /// </summary>
        private void BringElementText() {
            GraphicalElementBase bpmnElement = null;
            Element activeElement = ActiveElement;
            // When the label itself is selected, the work moves to the shape the label belongs to,
            // so the reset applies to that shape's element.
            TextShape textShape = activeElement as TextShape;
            if (textShape != null) {
                activeElement = textShape.RelatedElement;
            }
            BaseShape baseShape = activeElement as BaseShape;
            if (baseShape != null) {
                bpmnElement = baseShape.BpmnElement;
            }
            else {
                ConnectingShape connectingShape = activeElement as ConnectingShape;
                if (connectingShape != null) {
                    bpmnElement = connectingShape.BpmnConnectingObject;
                }
            }
            if (bpmnElement != null) {
                GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);                
                // The clone keeps the change out of the live element; only the command applies it.
                args.GraphicalElement = (GraphicalElementBase)bpmnElement.Clone();
                args.GraphicalElement.GraphicalProperties.TextLocation = new PointF(0, 0);

                OnExecutingCommand(args);
            }
        }
        
        /// <summary>
        /// Handles the event when a menu requests to toggle the IsCollection property of a data object
        /// </summary>
        private void ChangeDataObjectIsCollection() {
            // Toggles whether a data object represents a collection; any other selected shape is
            // ignored.
            DataObjectShape dataObject = ActiveElement as DataObjectShape;
            if (dataObject == null) {
                return;
            }

            var originalDataObject = (DataObject)dataObject.BpmnElement;
            DataObject newDataObject = (DataObject)originalDataObject.Clone();
            newDataObject.IsCollection = !newDataObject.IsCollection;

            GraphicalElementEventArgs arg2 = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            arg2.GraphicalElement = newDataObject;
            // The descriptor is taken from the factory for the changed clone, so the command
            // receives the type that matches the new state.
            arg2.ElementType = ElementFactory.GetElementFactory().GetElementType(newDataObject);

            OnExecutingCommand(arg2);
        }

        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute
        /// a command to toggle the IsInterrupting property of a boundary or start event
        /// </summary>
        private void ChangeIsNonInterrupting() {
            // Both casts are tried because the interrupting flag lives on boundary events, shown
            // as connecting event shapes, and on start events, shown as event shapes.
            ConnectingEventShape connectingEventShape = ActiveElement as ConnectingEventShape;
            EventShape eventShape = ActiveElement as EventShape;

            GraphicalElementBase currentBPMNElment = null;
            if (connectingEventShape == null && eventShape == null) {
                return;
            }

            if (connectingEventShape != null) {
                // A boundary-event selection wins over the event-shape branch below, and a shape
                // with no boundary event attached changes nothing.
                BoundaryEvent currentBPMNElment1 = connectingEventShape.BpmnEvent;
                if (currentBPMNElment1 == null) {
                    return;
                }

                BoundaryEvent newBPMNElment1 = (BoundaryEvent)currentBPMNElment1.Clone();
                newBPMNElment1.IsInterrupting = !newBPMNElment1.IsInterrupting;
                currentBPMNElment = newBPMNElment1;
            }
            else if (eventShape != null) {
                // For plain event shapes only start events are toggled; intermediate and end
                // events leave the handler without a command.
                StartEvent currentBPMNElment2 = eventShape.BpmnElement as StartEvent;
                if (currentBPMNElment2 == null) {
                    return;
                }

                StartEvent newBPMNElment2 = (StartEvent)currentBPMNElment2.Clone();
                newBPMNElment2.IsInterrupting = !newBPMNElment2.IsInterrupting;
                currentBPMNElment = newBPMNElment2;
            }

            if (currentBPMNElment != null) {
                GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
                args.GraphicalElement = currentBPMNElment;
                OnExecutingCommand(args);
            }


        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute
        /// a command to enable or disable the EventSubprocess behavior
        /// </summary>
        private void ChangeIsEventSubprocess() {
            SubProcessShape subProcessShape = ActiveElement as SubProcessShape;
            if (subProcessShape != null) {
                // The cast assumes the subprocess shape holds a SubProcess; the clone's
                // TriggeredByEvent flag is flipped, so each click switches event-subprocess
                // behavior on or off.
                SubProcess currentBPMNElment = (SubProcess)subProcessShape.BpmnElement.Clone();
                currentBPMNElment.TriggeredByEvent = !currentBPMNElment.TriggeredByEvent;

                GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
                args.GraphicalElement = currentBPMNElment;
                // The element type is recomputed from the changed clone, as the factory may
                // classify an event subprocess differently.
                args.ElementType = ElementFactory.GetElementFactory().GetElementType(currentBPMNElment);

                OnExecutingCommand(args);
            }
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute
        /// a command to enable or disable the Throw behavior
        /// </summary>
        private void ChangeIsThrow()
        {
            EventShape eventShape = ActiveElement as EventShape;
            if (eventShape != null)
            {
                // The cast throws InvalidCastException if the event shape's element is not an
                // Event.
                Event currentEvent = (Event)eventShape.BpmnElement;
                if (currentEvent != null)
                {
                    bool isChanged = false;
                    ElementDescriptor descriptor = new ElementDescriptor();
                    Event newEvent = (Event)currentEvent.Clone();

                    // The args are built up front but sent only when the definition type maps to
                    // an intermediate type below.
                    GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementType);
                    // Only message, escalation, signal and link definitions have an intermediate
                    // form here; for any other definition the click does nothing.
                    switch (currentEvent.EventDefinitions.EventDefinitionType)
                    {
                        case EventDefinitionType.Message:
                            descriptor.Type = ElementType.MessageIntermediate;
                            isChanged = true;
                            break;
                        case EventDefinitionType.Escalation:
                            descriptor.Type = ElementType.EscalationIntermediate;
                            isChanged = true;
                            break;
                        case EventDefinitionType.Signal:
                            descriptor.Type = ElementType.SignalIntermediate;
                            isChanged = true;
                            break;
                        case EventDefinitionType.Link:
                            descriptor.Type = ElementType.LinkIntermediate;
                            isChanged = true;
                            break;
                        default:
                            break;
                    }
                    if (isChanged)
                    {
                        // The option records whether the current event is a catch or a throw
                        // event; if it is neither, Options keeps its default.
                        if (newEvent is IntermediateCatchEvent)
                        {
                            descriptor.Options = ElementTypeOptions.IntermediateEventCatch;
                        }
                        else if (newEvent is IntermediateThrowEvent)
                        {
                            descriptor.Options = ElementTypeOptions.IntermediateEventThrow;
                        }
                        args.GraphicalElement = newEvent;
                        args.ElementType = descriptor;

                        OnExecutingCommand(args);
                    }
                }
            }
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute
        /// a command to change the Multiplicity
        /// </summary>
        private void ChangeParticipantMultiplicity() {
            BaseShape shape = ActiveElement as BaseShape;
            if (shape == null) {
                return;
            }
            // The cast assumes the selected shape is a participant (pool) and throws
            // InvalidCastException otherwise.
            Participant currentParticipant = (Participant)(shape.BpmnElement);
            Participant newParticipant = (Participant)currentParticipant.Clone();

            // Multiplicity is toggled by presence: with none set, a new one is created; with one
            // set, it is removed. Newly created, its Maximum is one above the constructor's
            // default value.
            if (currentParticipant.ParticipantMultiplicity == null) {
                newParticipant.ParticipantMultiplicity = new ParticipantMultiplicity();
                newParticipant.ParticipantMultiplicity.Maximum++;
            }
            else {
                newParticipant.ParticipantMultiplicity = null;
            }

            GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            args.GraphicalElement = newParticipant;
            OnExecutingCommand(args);
        }
		
		/// <summary>
		/// Handles the event when a menu from the element menu manager needs to execute
		/// a command to change the Marker Visible property
		/// </summary>
		private void ChangeShowMarker() {
			// Marker visibility is toggled only for exclusive gateways; other gateway kinds and
			// other shapes are ignored.
			GatewayShape gatewayShape = ActiveElement as GatewayShape;
			if(gatewayShape == null) {
				return;
			}
            ExclusiveGateway currentExclusiveGateway = gatewayShape.BpmnElement as ExclusiveGateway;
			if(currentExclusiveGateway == null) {
				return;
			}
			ExclusiveGateway newGateway = (ExclusiveGateway)currentExclusiveGateway.Clone();
			newGateway.MarkerVisible = !newGateway.MarkerVisible;

			GraphicalElementEventArgs arg = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
			arg.GraphicalElement = newGateway;
			OnExecutingCommand(arg);
		}

        /// <summary>
        /// Handles the event when a menu from the element menu manager 
        /// needs to execute a command to change the subprocess type
        /// </summary>
        /// <param name="subProcessType">New subprocess type</param>
        private void ChangeSubProcessType(SubProcessType subProcessType) {
            SubProcessShape subProcessShape = ActiveElement as SubProcessShape;
            if (subProcessShape != null) {
                ISubProcessElement subProcessElement = (ISubProcessElement)subProcessShape.BpmnElement;
                // Only the embedded subprocess kind can be marked transaction or ad hoc; call
                // activities and other kinds are ignored.
                if (subProcessElement.SubProcessType == SubProcessElementType.SubProcess) {
                    SubProcess currentSubProcess = (SubProcess)subProcessElement;
                    SubProcess newSubProcess = (SubProcess)currentSubProcess.Clone();
                    // The descriptor starts from the current element's type, and only its Options
                    // are overridden by the requested subprocess type.
                    ElementDescriptor descriptor = ElementFactory.GetElementFactory().GetElementType(currentSubProcess);

                    switch (subProcessType) {
                    case SubProcessType.Transaction:
                        descriptor.Options = ElementTypeOptions.TransactionSubProcess;
                        break;
                    case SubProcessType.AdHoc:
                        descriptor.Options = ElementTypeOptions.AdHocSubProcess;
                        break;
                    case SubProcessType.None:
                        descriptor.Options = ElementTypeOptions.None;
                        break;
                    }

                    // Choosing the type the subprocess already has turns it off. For example,
                    // clicking IsAdHoc on an ad hoc subprocess first sets AdHocSubProcess, then
                    // this check resets Options to None, so it becomes a plain subprocess.
                    if (newSubProcess.SubProcessType == subProcessType) {
                        descriptor.Options = ElementTypeOptions.None;
                    }

                    GraphicalElementEventArgs arg2 = CreateGraphicalElementEventArgs(CommandType.ChangeElementType);
                    arg2.GraphicalElement = newSubProcess;
                    arg2.ElementType = descriptor;
                    OnExecutingCommand(arg2);
                }
            }
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to execute
        /// a command to clear the ConditionExpression
        /// </summary>
        private void ClearCondition()
        {
            // Conditions exist only on sequence flows, so other connectors and non-connector
            // shapes are ignored.
            ConnectingShape connectingShape = ActiveElement as ConnectingShape;
            if (connectingShape == null || (connectingShape.BpmnConnectingObjectType != ConnectingObjectType.SequenceFlow))
            {
                return;
            }
            
            SequenceFlow currentSequenceFlow = (SequenceFlow)connectingShape.BpmnConnectingObject;
            // Conditions are only cleared on flows leaving a gateway; the gateway is cloned
            // because the edit is sent as a change to the gateway, not to the flow.
            FlowNode currentFlowNode = currentSequenceFlow.Source.Clone() as FlowNode;

            if (currentFlowNode == null || currentFlowNode.FlowNodeType != FlowNodeType.Gateway)
            {
                return;
            }

            ElementCollection<SequenceFlow> outgoingSequenceFlows = new ElementCollection<SequenceFlow>();
            // Each outgoing flow is cloned and the list is then refilled with the clones, so the
            // condition reset below acts on those clones and not on the flow instances the node
            // referred to.
            currentFlowNode.OutgoingSequenceFlows.ForEach(delegate(SequenceFlow outgoingSequenceFlow) {
                outgoingSequenceFlows.Add((SequenceFlow)outgoingSequenceFlow.Clone());
            });

            currentFlowNode.OutgoingSequenceFlows.Clear();
            currentFlowNode.OutgoingSequenceFlows.AddRange(outgoingSequenceFlows);

            foreach (SequenceFlow outgoingSequenceFlow in currentFlowNode.OutgoingSequenceFlows)
            {
                // Flows are matched by Id, because after cloning the selected flow is no longer
                // the same object as the one in the list.
                if (outgoingSequenceFlow.Id.CompareTo(currentSequenceFlow.Id) == 0)
                {
                    // ConditionType and ConditionExpression are cleared together so the flow is
                    // left with no condition and no leftover expression.
                    outgoingSequenceFlow.ConditionType = ConditionType.None;
                    outgoingSequenceFlow.ConditionExpression = null;    
                }
            }

            GraphicalElementEventArgs args = CreateGraphicalElementEventArgs(CommandType.ChangeElementProperties);
            args.GraphicalElement = currentFlowNode;
            OnExecutingCommand(args);
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to 
        /// execute the editing for the attached subprocess
        /// </summary>
        private void EditSubProcess() {
            SubProcessShape subProcess = ActiveElement as SubProcessShape;
            if (subProcess != null) {
                // The shape itself, not its model element, is passed on, so listeners can open the
                // subprocess for editing.
                OnSubProcessEdit(new ElementEventArgs(ActiveElement));
            }
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to 
        /// execute the expanding or collapsing of a subprocess
        /// </summary>
        private void ExpandCollapseSubProcess() {
        
            // The progress bar is shown and hidden even when no subprocess is selected.
            ShowProgressBar();

            SubProcessShape subProcess = ActiveElement as SubProcessShape;

            if (subProcess != null) {
                // Suspend and Resume wrap the shape changes so the diagram redraws once after the
                // resize instead of at each step.
                Suspend();
                GraphicalElementEventArgs graphicalElementEventArgs = null;
                // Collapsing always works. Expanding needs the project manager because the
                // expanded view shows a process image taken from it; without one, a collapsed
                // subprocess stays as it is and no command is sent.
                if (subProcess.Expanded) {
                    subProcess.Expanded = false;
                    // Expanded is changed before the size args are built, so the args carry the
                    // shape's size in its new state.
                    graphicalElementEventArgs = GetShapeSizeChangedEventArgs(subProcess);
                }
                else if (_projectManager != null) {
                    Activity activity = subProcess.BpmnElement as Activity;
                    if (activity != null) {
                        // The image is fetched only when the element is an Activity; the shape is
                        // expanded either way.
                        subProcess.SubProcessImage = _projectManager.GetProcessImage(_editedDiagram.Id, activity);
                    }
                    subProcess.Expanded = true;
                    graphicalElementEventArgs = GetShapeSizeChangedEventArgs(subProcess);
                }
                if (graphicalElementEventArgs != null) {
                    OnExecutingCommand(graphicalElementEventArgs);
                }
                subProcess.Invalidate();
                Resume();
                Refresh();
            }

            HideProgressBar();
        }
        
        /// <summary>
        /// Handles the event when a menu from the element menu manager needs to 
        /// execute removing a lane
        /// </summary>
        private void RemoveLane() {
            LaneShape currentLaneShape = ActiveElement as LaneShape;
            if (currentLaneShape != null) {
                Lane currentLane = (Lane)currentLaneShape.BpmnElement;
                // In a single-process diagram the last lane of the parent pool's first lane set
                // cannot be removed, and the click is silently ignored.
                if (_editedDiagram.IsOnlyOneProcess) {
                    if (currentLane.ParentParticipant != null) {
                        if (currentLane.ParentParticipant.Process.LaneSets[0].Lanes.Count == 1) {
                            return;
                        }
                    }
                }
                // The args are built directly from the command name and the diagram id, not
                // through CreateGraphicalElementEventArgs.
                GraphicalElementEventArgs args = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), _editedDiagram.Id);
                args.GraphicalElement = currentLane;
                // An empty lane is removed without asking. For a lane holding elements, Yes also
                // removes its contents (Recursive), No removes only the lane, and Cancel stops the
                // removal.
                if (currentLane.GetElements().Count > 0) {
                    DialogResult result = MessageBoxPrireNor.Show(String.Format(Resources.UI.Messages.RemoveContainerConfirm, ShapeTypeStrings.Lane), Resources.UI.Messages.ApplicationTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    switch (result) {
                        case DialogResult.Cancel:
                            return;
                        case DialogResult.Yes:
                            args.Recursive = true;
                            break;
                        default:
                            break;
                    }
                }
                OnExecutingCommand(args);
            }
        }

        #endregion
    }
}
