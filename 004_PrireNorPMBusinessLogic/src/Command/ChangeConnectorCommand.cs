/*
 * Applies an edit to one connector in a diagram of the model: its start and end elements and
 * ports, bend points, text location and, for sequence flows, the condition type. The connector may
 * sit in a diagram or inside a subprocess. Execute stores a snapshot of the live connector through
 * SerializeData before changing it. Undo rebuilds the arguments from the object DeserializeData
 * returns and runs the same routine without storing again. The routine rewires the ends, prunes
 * stale flow lists, refreshes compensation flags, re-checks participant and group membership,
 * marks the diagram changed, raises OnCommandExecuted and then adjusts data input and output
 * links.
 */
using System;
using System.Collections.Generic;

using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Class to Change Connector command
    /// </summary>
    internal class ChangeConnectorCommand : BaseCommand<ConnectingObjectEventArgs>
    {
        #region Fields

        /// <summary>
        /// Arguments given at construction and returned by CommandArgs. Dispose disposes them and
        /// sets the field to null, so CommandArgs returns null after disposal.
        /// </summary>
        private ConnectingObjectEventArgs _commandArgs;

        #endregion

        #region Constructors

        public ChangeConnectorCommand(
            ConnectingObjectEventArgs commandArgs, DiagramModel model, ElementManager elementManager)
            : base(model, elementManager)
        {
            this._commandArgs = commandArgs;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get command args
        /// </summary>
        public override ConnectingObjectEventArgs CommandArgs
        {
            get { return this._commandArgs; }
        }

        /// <summary>
        /// Get the command type
        /// </summary>
        public override CommandType CommandType
        {
            get { return CommandType.ChangeConnector; }
        }

        /// <summary>
        /// Gets the description for related diagram
        /// </summary>
        public override string Description
        {
            get { return "Change connector points or connections"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the command.
        /// </summary>
        public override bool Execute()
        {
            // Passing true stores the pre-change state for Undo. The result is false when the
            // model, the diagram or a connecting element with the given id cannot be found.
            return this.DoChangeConnector(this.CommandArgs, true);
        }

        /// <summary>
        /// Unexcutes the command.
        /// </summary>
        public override bool Undo()
        {
            // When the stored data does not come back as an IConnectingObject, Undo reports
            // failure and changes nothing.
            IConnectingObject connectingObject = this.DeserializeData() as IConnectingObject;

            if (null == connectingObject)
            {
                return false;
            }

            // Create new args and call the change command
            ConnectingObjectEventArgs e = (ConnectingObjectEventArgs)this.CommandArgs.Clone();

            // The clone keeps DiagramId and SubProcessId, so the replay finds the connector in the
            // same place. Putting the snapshot in ConnectingObject means its condition type,
            // boundary source and text location are the values restored. A missing end in the
            // snapshot becomes a null id, which makes DoChangeConnector detach that end.
            e.ConnectingObject = connectingObject;
            e.StartElementId = connectingObject.Source == null ? null : new System.Nullable<Guid>(connectingObject.Source.Id);
            e.StartPort = connectingObject.SourcePort;
            e.EndElementId = connectingObject.Target == null ? null : new System.Nullable<Guid>(connectingObject.Target.Id);
            e.EndPort = connectingObject.TargetPort;
            // The clone's point list is cleared before copying, so the restored route replaces the
            // copied points instead of being appended to them.
            e.ConnectorPoints.Clear();
            e.ConnectorPoints.AddRange(connectingObject.Points);

            // Passing false leaves the snapshot taken by Execute untouched.
            return this.DoChangeConnector(e, false);
        }
        /// <summary>
        /// Shared by Execute and Undo. It looks up the live connector by the id in args and copies
        /// the requested state onto it. Bookkeeping runs in a fixed order: endpoints first, then
        /// flow references, geometry, membership checks, notification, and data links last. It
        /// returns false, before any change, only when the model, diagram or connector is not
        /// found.
        /// </summary>
        private bool DoChangeConnector(ConnectingObjectEventArgs args, bool serializeData)
        {
            if (this.DiagramModel == null)
            {
                return false;
            }


            Collaboration diagram = this.DiagramModel.Diagrams[args.DiagramId];

            // Guards against the diagram lookup yielding null.
            if (diagram == null)
            {
                return false;
            }

            // No SubProcessId means the connector lives at diagram level. Every later endpoint
            // lookup, compensation update and group or participant check follows this same branch.
            bool isForProcess = !args.SubProcessId.HasValue;
            Participant parentParticipant = null;
            SubProcess subProcess = null;

            // Get gplayment element 
            GraphicalElementBase element = null;
            if (!args.SubProcessId.HasValue)
            {
                // The ref overload also fills parentParticipant with the participant that holds
                // the connector; VerifyElementParticipant uses it later. In the subprocess branch
                // parentParticipant stays null.
                element = BPMN20ModelUtil.GetElement(diagram, args.ConnectingObject.Id, ref parentParticipant);
            }
            else
            {
                // If the subprocess is not found, element stays null and the method returns false
                // below.
                subProcess = BPMN20ModelUtil.GetSubProcess(diagram, args.SubProcessId.Value);

                if (subProcess != null)
                {
                    element = subProcess.GetGraphicalElement(args.ConnectingObject.Id);
                }
            }

            IConnectingObject connectingObject = element as IConnectingObject;

            if (connectingObject == null)
            {
                return false;
            }

            // Serialize data if necessary
            if (serializeData)
            {
                // The snapshot is taken before any field of the connector is changed. Moving it
                // later would store the edited state, and Undo would then restore nothing.
                this.SerializeData(element);
            }

            // Change connector properties
            SequenceFlow sequenceFlow = null;
            if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
            {
                // Only sequence flows take a condition type. The cast on args.ConnectingObject
                // expects the edited copy to be a SequenceFlow as well.
                sequenceFlow = (SequenceFlow)connectingObject;
                sequenceFlow.ConditionType = ((SequenceFlow)args.ConnectingObject).ConditionType;
            }

            // The previous source is kept for pruning the old node's flow list and for the
            // data-link cleanup near the end.
            GraphicalElementBase oldSource = connectingObject.Source;

            if (args.StartElementId.HasValue)
            {
                if(isForProcess)
                {
                    // Endpoints are resolved by id from the live model, so the connector refers to
                    // model instances and not to objects carried in args.
                    connectingObject.Source = BPMN20ModelUtil.GetElement(diagram, args.StartElementId.Value);
                }
                else
                {
                    connectingObject.Source = subProcess.GetGraphicalElement(args.StartElementId.Value);
                }
                
                connectingObject.SourcePort = args.StartPort;

                if (sequenceFlow != null)
                {
                    // The flow is removed from the old node's OutgoingSequenceFlows only when the
                    // source actually changed. Removal matches by Id, so every entry for this flow
                    // goes. Registration on the new source is left to
                    // UpdateIncomingAndOutgoingSequenceFlowReferences further down.
                    if (sequenceFlow.Source != oldSource)
                    {
                        FlowNode oldSourceAf = oldSource as FlowNode;

                        if (oldSourceAf != null)
                        {
                            oldSourceAf.OutgoingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
                        }
                    }

                    // Called after Source is assigned, so the helper sees the new source.
                    CommandHelper.UpdateSequenceFlowConditionType(sequenceFlow);
                }
            }
            else
            {
                // Without a start id the start end is detached. A sequence flow is also dropped
                // from the previous source's outgoing list.
                connectingObject.Source = null;
                connectingObject.SourcePort = null;

                if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                {
                    FlowNode sourceAf = oldSource as FlowNode;

                    if (sourceAf != null)
                    {
                        sourceAf.OutgoingSequenceFlows.RemoveAll(flow => flow.Id == connectingObject.Id);
                    }
                }
            }

            // Change compensation boundary event properties
            BoundaryEvent oldBoundary = connectingObject.Source as BoundaryEvent;
            // oldBoundary is read after Source was reassigned, so it is the new source in the live
            // model. newBoundary is the source on the edited copy. When both are boundary events,
            // the attachment is copied over and resolved by id through a recursive search, so it
            // points at the model's own activity. A null attachment clears it.
            BoundaryEvent newBoundary = args.ConnectingObject.Source as BoundaryEvent;

            if (oldBoundary != null && newBoundary != null)
            {
                if (newBoundary.AttachedToRefActivity != null)
                {
                    oldBoundary.AttachedToRefActivity = BPMN20ModelUtil.GetElementRecursive(diagram, newBoundary.AttachedToRefActivity.Id) as Activity;
                }
                else
                {
                    oldBoundary.AttachedToRefActivity = null;
                }
            }

            // The previous target is kept, in the same way as oldSource, for pruning and data-link
            // cleanup.
            GraphicalElementBase oldTarget = connectingObject.Target;

            if (args.EndElementId.HasValue)
            {
                if (isForProcess)
                {
                    connectingObject.Target = BPMN20ModelUtil.GetElement(diagram, args.EndElementId.Value);
                }
                else
                {
                    connectingObject.Target = subProcess.GetGraphicalElement(args.EndElementId.Value);
                }
                
                connectingObject.TargetPort = args.EndPort;

                if (sequenceFlow != null)
                {
                    // Same pattern as the source end: the flow leaves the old target's
                    // IncomingSequenceFlows only if the target changed.
                    if (oldTarget != sequenceFlow.Target)
                    {
                        FlowNode oldTargetAf = oldTarget as FlowNode;

                        if (oldTargetAf != null)
                        {
                            oldTargetAf.IncomingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
                        }
                    }
                }
                else if (connectingObject.ConnectingObjectType == ConnectingObjectType.Association &&
                         oldBoundary != null)
                {
                    // IsForCompensation property could change, update old activity value
                    if (oldTarget != connectingObject.Target)
                    {
                        // This runs only for an association whose current source is a boundary
                        // event. The old target is recomputed with the diagram or the subprocess
                        // as scope, matching where the connector lives.
                        Activity oldTargetActivity = oldTarget as Activity;
                        if (oldTargetActivity != null)
                        {
                            if (isForProcess)
                            {
                                    CommandHelper.UpdateIsForCompensationProperty(oldTargetActivity,diagram);
                                }
                            else
                            {
                                CommandHelper.UpdateIsForCompensationProperty(oldTargetActivity, subProcess);
                            }
                        }

                    }

                    // Update new activity value
                    Activity newTargetActivity = connectingObject.Target as Activity;
                    // The new target is recomputed even when it did not change, because the
                    // boundary source may have changed.
                    if (newTargetActivity != null)
                    {
                        if (isForProcess)
                        {
                            CommandHelper.UpdateIsForCompensationProperty(newTargetActivity, diagram);
                        }
                        else
                        {
                            CommandHelper.UpdateIsForCompensationProperty(newTargetActivity, subProcess);
                        }
                    }
                }
            }
            else
            {
                // Without an end id the target end is detached. For a sequence flow the old
                // target's incoming list is pruned, and for a boundary-event association the old
                // target's compensation flag is recomputed.
                connectingObject.Target = null;
                connectingObject.TargetPort = null;

                if (sequenceFlow != null)
                {
                    FlowNode targetAf = oldTarget as FlowNode;

                    if (targetAf != null)
                    {
                        targetAf.IncomingSequenceFlows.RemoveAll(flow => flow.Id == sequenceFlow.Id);
                    }
                }
                else if (connectingObject.ConnectingObjectType == ConnectingObjectType.Association &&
                         oldBoundary != null)
                {
                    // IsForCompensation property could change, update old activity value
                    Activity targetActivity = oldTarget as Activity;
                    if (targetActivity != null)
                    {
                        
                        if (isForProcess)
                        {
                            CommandHelper.UpdateIsForCompensationProperty(targetActivity, diagram);
                        }
                        else
                        {
                            CommandHelper.UpdateIsForCompensationProperty(targetActivity, subProcess);
                        }
                    }
                }
            }    

            if (sequenceFlow != null)
            {
                // Runs once, after both ends are final, so the helper sees the resulting Source
                // and Target.
                CommandHelper.UpdateIncomingAndOutgoingSequenceFlowReferences(sequenceFlow);
            }

            // The point list is replaced, not merged. The connector's X and Y follow the first
            // point. An empty list leaves X and Y as they were.
            connectingObject.Points.Clear();
            connectingObject.Points.AddRange(args.ConnectorPoints);

            if (connectingObject.Points.Count > 0)
            {
                connectingObject.GraphicalProperties.X = connectingObject.Points[0].X;
                connectingObject.GraphicalProperties.Y = connectingObject.Points[0].Y;
            }

            // Text location always comes from the edited copy, whatever else changed.
            connectingObject.GraphicalProperties.TextLocation = args.ConnectingObject.GraphicalProperties.TextLocation;

            BoundaryEvent bondaryEvent = connectingObject.Source as BoundaryEvent;

            // If the attached connector is boundary event, change the location of the boundary event
            if (bondaryEvent != null)
            {
                // The boundary event is placed at the connector's first point, so moving the
                // connector's start also moves the event.
                bondaryEvent.GraphicalProperties.Location = connectingObject.Points[0];

                // If source is boundary event, the participant is reasigned
                if (isForProcess)
                {
                    Participant participant = null;
                    // The return value is ignored; the call is made only to learn which
                    // participant holds the boundary event.
                    BPMN20ModelUtil.GetElement(diagram, bondaryEvent.Id, ref participant);

                    if (participant != null)
                    {
                        // Verify if element have right to be in participant
                        CommandHelper.VerifyElementParticipant(diagram, participant, bondaryEvent);
                    }
                }
                
            }

            // Verify if association have right to be in assigned group
            if (isForProcess)
            {
                // At diagram level, message flows are not checked against participant or group.
                // Inside a subprocess only group membership is checked, and that holds for every
                // connector type.
                if (connectingObject.ConnectingObjectType != ConnectingObjectType.MessageFlow)
                {
                    CommandHelper.VerifyElementParticipant(diagram, parentParticipant, (GraphicalElementBase)connectingObject);
                    CommandHelper.VerifyElementGroup(diagram.Artifacts, (GraphicalElementBase)connectingObject);
                }
            }
            else
            {
                CommandHelper.VerifyElementGroup(subProcess.Artifacts, (GraphicalElementBase)connectingObject);
            }

            // Set before the notification, so handlers see the diagram marked as changed.
            diagram.HasChanged = true;

            // Event manager
            this.ElementManager.OnCommandExecuted(args);

            // Update data input and data output references
            if (connectingObject.ConnectingObjectType == ConnectingObjectType.Association)
            {
                // Cleanup runs only when both old ends existed and at least one end changed. If
                // the old source was item-aware, it is removed from the old target's data inputs.
                // If the old target was a sequence flow instead, it is removed from that flow's
                // source outputs and target inputs. The else branch mirrors this for an item-aware
                // old target. Example: moving an association from data object D to task A onto
                // task B removes D from A's inputs.
                if (oldSource != null && oldTarget != null)
                {
                    if (oldSource != connectingObject.Source || oldTarget != connectingObject.Target)
                    {
                        IItemAwareElement dataSource = oldSource as IItemAwareElement;
                        if (dataSource != null)
                        {
                            IFlowNodeWithDataInputs oldTargetDataInput = oldTarget as IFlowNodeWithDataInputs;
                            if (oldTargetDataInput != null)
                            {
                                BPMN20ModelUtil.RemoveDataInput(oldTargetDataInput, dataSource);
                            }
                            else if (oldTarget.ElementType == ElementType.SequenceFlow)
                            {
                                SequenceFlow seqFlow = (SequenceFlow)oldTarget;

                                IFlowNodeWithDataOutputs flowNodeWithDataOutput = seqFlow.Source as IFlowNodeWithDataOutputs;
                                if (flowNodeWithDataOutput != null)
                                {
                                    BPMN20ModelUtil.RemoveDataOutput(flowNodeWithDataOutput, dataSource);
                                }

                                IFlowNodeWithDataInputs flowNodeWithDataInput = seqFlow.Target as IFlowNodeWithDataInputs;
                                if (flowNodeWithDataInput != null)
                                {
                                    BPMN20ModelUtil.RemoveDataInput(flowNodeWithDataInput, dataSource);
                                }
                            }
                        }
                        else
                        {
                            IItemAwareElement dataTarget = oldTarget as IItemAwareElement;
                            if (dataTarget != null)
                            {
                                IFlowNodeWithDataOutputs oldSourceDataOutput = oldSource as IFlowNodeWithDataOutputs;

                                if (oldSourceDataOutput != null)
                                {
                                    BPMN20ModelUtil.RemoveDataOutput(oldSourceDataOutput, dataTarget);
                                }
                                else if (oldSource.ElementType == ElementType.SequenceFlow)
                                {
                                    SequenceFlow seqFlow = (SequenceFlow)oldSource;

                                    IFlowNodeWithDataOutputs flowNodeWithDataOutput = seqFlow.Source as IFlowNodeWithDataOutputs;
                                    if (flowNodeWithDataOutput != null)
                                    {
                                        BPMN20ModelUtil.RemoveDataOutput(flowNodeWithDataOutput, dataTarget);
                                    }

                                    IFlowNodeWithDataInputs flowNodeWithDataInput = seqFlow.Target as IFlowNodeWithDataInputs;
                                    if (flowNodeWithDataInput != null)
                                    {
                                        BPMN20ModelUtil.RemoveDataInput(flowNodeWithDataInput, dataTarget);
                                    }
                                }
                            }
                        }
                    }
                }

                // Called for every association, changed or not, after the cleanup of the old ends.
                BPMN20ModelUtil.UpdateAssociationDataInputDataOutputs((Association)connectingObject);
            }
            else if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
            {
                // Get a list of elements attached to sequence flow
                List<IConnectingObject> connectors = CommandHelper.GetConnectors(diagram, connectingObject.Id, true, true);

                // Update data input and data output references.
                foreach (IConnectingObject item in connectors)
                {
                    if (item.ConnectingObjectType == ConnectingObjectType.Association)
                    {
                        IItemAwareElement dataObjSource = item.Source as IItemAwareElement;
                        IItemAwareElement dataObjTarget = item.Target as IItemAwareElement;

                        if (dataObjSource != null || dataObjTarget != null)
                        {
                            // When both ends of the association are item-aware, the source is
                            // used.
                            IItemAwareElement dataObj = dataObjSource != null ? dataObjSource : dataObjTarget;

                            IFlowNodeWithDataOutputs oldSoucreDataOutput = oldSource as IFlowNodeWithDataOutputs;

                            // The old source loses the output only if it is no longer the source.
                            // Example: retargeting flow A→B to A→C, with D associated to the flow,
                            // removes D from B's inputs and adds it to A's outputs and C's inputs.
                            // A unchanged still gets AddDataOutput called again.
                            if (oldSoucreDataOutput != null && oldSoucreDataOutput != connectingObject.Source)
                            {
                                BPMN20ModelUtil.RemoveDataOutput(oldSoucreDataOutput, dataObj);
                            }

                            IFlowNodeWithDataInputs oldTargetDataInput = oldTarget as IFlowNodeWithDataInputs;

                            if (oldTargetDataInput != null && oldTargetDataInput != connectingObject.Target)
                            {
                                BPMN20ModelUtil.RemoveDataInput(oldTargetDataInput, dataObj);
                            }

                            
                            IFlowNodeWithDataOutputs newSourceDataOutput = connectingObject.Source as IFlowNodeWithDataOutputs;
                            if (newSourceDataOutput != null)
                            {
                                BPMN20ModelUtil.AddDataOutput(newSourceDataOutput, dataObj);
                            }

                            IFlowNodeWithDataInputs newTargetDataInput = connectingObject.Target as IFlowNodeWithDataInputs;
                            if (newTargetDataInput != null)
                            {
                                BPMN20ModelUtil.AddDataInput(newTargetDataInput, dataObj);
                            }
                        }
                    }
                }
            }

            // Reaching here means every change was applied; the earlier false returns happen
            // before anything is modified.
            return true;
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Verify if resources are disposed
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, then the arguments. Setting the field to null,
            // together with the null check, makes a second Dispose call skip the arguments.
            base.Dispose(disposing);

            if (disposing && this._commandArgs != null)
            {
                this._commandArgs.Dispose();
                this._commandArgs = null;
            }
        }

        #endregion
    }
}
