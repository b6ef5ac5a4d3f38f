/*
 * Applies an edited copy of a graphical element onto the matching element in a diagram's
 * collaboration or subprocess, and reverses that change on undo. Execute and Undo both go through
 * DoChangeProperties. Execute first stores the element's current state, and Undo later reads that
 * stored state back and applies it the same way, so Execute must run before Undo. After the
 * generic copy, participants, image artifacts, data store references and gateway-like flow nodes
 * get extra handling, and the element manager is then notified.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.Persistence;
using PrireNor.PM.Persistence.Providers;

namespace PrireNor.PM.BusinessLogic.Command
{
    /// <summary>
    /// Changes the properties of a element
    /// </summary>
    class ChangeElementPropertiesCommand : GraphicalElementCommand
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeElementPropertiesCommand(GraphicalElementEventArgs CommandArgs, 
                                              DiagramModel model,
                                              ElementManager elementManager)
            : base(CommandArgs, model, elementManager)
        {

        }

        #endregion

        #region ICommand Members

        public override CommandType CommandType
        {
            get { return CommandType.ChangeElementProperties; }
        }

        public override string Description
        {
            get { return "Change the properties of an element."; }
        }

        public override bool Execute()
        {
            GraphicalElementEventArgs arg = (GraphicalElementEventArgs)CommandArgs.Clone();
            // Passing true snapshots the target element before it is overwritten; that snapshot is
            // the only state Undo can restore.
            return DoChangeProperties(arg, true);
        }

        public override bool Undo()
        {
            // The snapshot replaces GraphicalElement on a clone, so the stored CommandArgs keeps
            // the new values for a later Execute. Passing false keeps this undo from overwriting
            // the saved snapshot.
            GraphicalElementBase oldGraphicalElement = (GraphicalElementBase)DeserializeData();

            GraphicalElementEventArgs eventArgs = (GraphicalElementEventArgs)CommandArgs.Clone();
            eventArgs.GraphicalElement = oldGraphicalElement;

            return DoChangeProperties(eventArgs, false);
        }

        #endregion

        private bool DoChangeProperties(GraphicalElementEventArgs args, bool serialize)
        {
            GraphicalElementBase graphicalElement = null;
            Collaboration collaboration = this.DiagramModel.Diagrams[args.DiagramId];
            IFlowElementsContainer subProcess = null;

            // An unknown diagram id ends the command with false, before anything is saved or
            // changed.
            if (collaboration == null)
                return false;

            // With a subprocess id, both the lookup and the later sequence flow lookups are
            // limited to that subprocess container.
            if (args.SubProcessId != null)
            {
                //Get the subprocess element
                subProcess = BPMN20ModelUtil.GetSubProcess(collaboration, args.SubProcessId.Value);

                //Get the graphical element
                graphicalElement = BPMN20ModelUtil.GetElement(subProcess, args.GraphicalElement.Id);    
    
                if (graphicalElement == null)
                {
                    // When nothing inside the subprocess matches, the edited element may be the
                    // subprocess itself. The container is then used as the target, and it stays
                    // null if it is not a SubProcess.
                    if (args.SubProcessId == args.GraphicalElement.Id)
                    {
                        graphicalElement = subProcess as SubProcess;
                    }
                }           
            }
            else
                graphicalElement = BPMN20ModelUtil.GetElement(collaboration, args.GraphicalElement.Id);

            // A missing target returns false with no snapshot taken and no event raised.
            if (graphicalElement == null)
                return false;

            //Save the data in the undo queue
            if (serialize)
                SerializeData(graphicalElement);

            //Set the new values to the element
            graphicalElement.CopyFrom(args.GraphicalElement);

            //Chek other special cases
            if (args.GraphicalElement.ElementType == ElementType.Participant)
            {
                Participant ppt = (Participant)graphicalElement;

                // A participant's display name is assigned explicitly as well as going through
                // CopyFrom. Resource roles are replaced only when both the stored and the edited
                // participant have a process.
                ppt.DisplayName = args.GraphicalElement.DisplayName;

                if (ppt.Process != null && ((Participant)args.GraphicalElement).Process != null)
                    ppt.Process.ResourceRoles = ((Participant)args.GraphicalElement).Process.ResourceRoles;

                // In a single-process collaboration, a participant that is not the main one names
                // the whole diagram. A ChangeDiagramProperties event is raised before the element
                // event below.
                if (collaboration.IsOnlyOneProcess && !ppt.IsMainParticipant)
                {
                    collaboration.DisplayName = ppt.DisplayName;

                    //Create the command arguments
                    DiagramEventArgs diagEventArgs = new DiagramEventArgs(CommandType.ChangeDiagramProperties.ToString(), collaboration);

                    //Raise the event
                    this.ElementManager.OnCommandExecuted(diagEventArgs);
                }
            }
            else if (args.GraphicalElement.ElementType == ElementType.ImageArtifact)
            {
                ImageArtifact imageArtifactInCollaboration = (ImageArtifact)graphicalElement;
                ImageArtifact imageArtifactArg = args.GraphicalElement as ImageArtifact;

                // The bitmap is written only when the stored artifact has no picture yet and the
                // edited one does. It is saved as "<element id>.png" in the diagram's image
                // folder, which is created first if missing.
                if (imageArtifactInCollaboration.Picture == null && imageArtifactArg.Picture != null)
                {
                    //If the image bitmap does not exist yet then create it
                    string folderPath = PersistenceUtil.GetFolderPath(this.DiagramModel, collaboration.Id, ModelerSpecialFolder.ImageArtifactImages);

                    if (!System.IO.Directory.Exists(folderPath))
                        System.IO.Directory.CreateDirectory(folderPath);

                    imageArtifactArg.Picture.Save(folderPath + "\\" + imageArtifactArg.Id.ToString() + ".png",
                        System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            else if (args.GraphicalElement.ElementType == ElementType.DataStoreReference)
            {
                DataStoreReference dataStoreRef = (DataStoreReference)graphicalElement;

                if (dataStoreRef.DataStore != null)
                {
                    // The shared data store in the collaboration is found by the reference's data
                    // store id and updated from it. If the id is not present, nothing changes.
                    DataStore foundDataStore = collaboration.DataStore[dataStoreRef.DataStore.Id];

                    if (foundDataStore != null)
                    {
                        foundDataStore.CopyFrom(dataStoreRef.DataStore);
                    }
                }
            }
            else if (graphicalElement as FlowNode != null)
            {
                //This is the case where the name of a gateway is changed
                //we need to update the condition expressions if the flows
                FlowNode node = graphicalElement as FlowNode;

                // Gateways, and any node implementing IGatewayWithDefaultSequenceFlow, push each
                // outgoing flow's condition type and expression onto the same-id flow held by the
                // collaboration or subprocess.
                if (node.FlowNodeType == FlowNodeType.Gateway ||
                    (node as IGatewayWithDefaultSequenceFlow) != null)
                {
                    List<SequenceFlow> changedSequenceFlows = new List<SequenceFlow>();

                    foreach (SequenceFlow oldFlow in node.OutgoingSequenceFlows)
                    {
                        SequenceFlow flowToModify = null;

                        if (args.SubProcessId == null)
                            flowToModify = BPMN20ModelUtil.GetElement(collaboration, oldFlow.Id) as SequenceFlow;
                        else
                            flowToModify = BPMN20ModelUtil.GetElement(subProcess, oldFlow.Id) as SequenceFlow;

                        if (flowToModify != null)
                        {
                            flowToModify.ConditionType = oldFlow.ConditionType;
                            flowToModify.ConditionExpression = oldFlow.ConditionExpression;
                            changedSequenceFlows.Add(flowToModify);
                        }
                    }

                    //Copy the new updated sequence flows
                    if (changedSequenceFlows.Count == node.OutgoingSequenceFlows.Count)
                    {
                        node.OutgoingSequenceFlows.Clear();
                        node.OutgoingSequenceFlows.AddRange(changedSequenceFlows);
                    }
                }
            }

            //Raise the event
            this.ElementManager.OnCommandExecuted(args);
            // Success means the target was found and copied; the special cases above never turn
            // the result into false.
            return true;
        }
    }
}
