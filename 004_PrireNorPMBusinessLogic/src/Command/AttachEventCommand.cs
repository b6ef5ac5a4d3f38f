/*
 * Adds a boundary event to an activity, together with the connector that leaves the event, as an
 * undoable command. Execute finds the diagram, the container and the target activity. It then
 * either builds a new event and connector, or reuses the connector stored by an earlier run. It
 * wires both into the container, writes them into the command arguments and notifies the element
 * manager. Undo passes the connector recorded in those arguments to a RemoveElementCommand, so it
 * depends on an earlier successful Execute.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.EventArgs;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.BusinessLogic.Command
{
    public class AttachEventCommand : BaseCommand<AttachedEventEventArgs>
    {
        private AttachedEventEventArgs _commandArgs;

        public AttachEventCommand(AttachedEventEventArgs commandArgs, DiagramModel model, ElementManager elementManager) :
            base(model, elementManager)
        {
            _commandArgs = commandArgs;
        }

        public override string Description
        {
            get { return "Attach an event to an activity."; }
        }

        public override AttachedEventEventArgs CommandArgs
        {
            get
            {
                return _commandArgs;
            }
        }

        public override CommandType CommandType
        {
            get
            {
                return CommandType.AttachEvent;
            }
        }

        /// <summary>
        /// Every false return happens before anything is added to the model. The only exception
        /// thrown here is for a subprocess id that cannot be found.
        /// </summary>
        public override bool Execute()
        {
            //Get the diagram to contain the object
            Collaboration diagram = DiagramModel.Diagrams[_commandArgs.DiagramId];
            if (null == diagram)
            {
                return false;
            }

            //Get the process to contain the event
            Participant pool = CommandHelper.GetPoolFromLocation(diagram, _commandArgs.ConnectorPoints[0]);
            IFlowElementsContainer container = null;
            SubProcess subProcess = null;
            Activity target = null;
            if (pool != null)
            {
                container = pool.Process;
            }

            // A subprocess id takes precedence over the pool. The event and connector then go into
            // the subprocess, and the target is searched for there.
            if (_commandArgs.SubProcessId != null)
            {
                subProcess = BPMN20ModelUtil.GetSubProcess(diagram, (Guid) _commandArgs.SubProcessId);
                if (subProcess == null)
                {
                    throw new InvalidOperationException("The subprocess container is not found into the diagram");
                }
                container = subProcess;
            }

            if (_commandArgs.Target != null)
            {
                // An element found under the target id that is not an Activity counts as no
                // target.
                target = BPMN20ModelUtil.GetElement(container, _commandArgs.Target.Id) as Activity;
            }

            if (target == null)
            {
                return false;
            }

            IConnectingObject connector = null;
            BoundaryEvent element = null;

            // When DeserializeData yields nothing, a new event and connector are created and the
            // connector is stored with SerializeData. Otherwise the stored connector is reused,
            // with its Source as the event, so a repeated Execute puts back the same objects.
            if ((this.DeserializeData()) == null)
            {

                var elementDescriptor = new ElementDescriptor();
                var descriptor = CommandArgs.ElementType;
                elementDescriptor.Type = descriptor.Type;
                descriptor = CommandArgs.ElementType;
                elementDescriptor.Options = descriptor.Options;

                element = ElementFactory.GetElementFactory().Create(elementDescriptor) as BoundaryEvent;

                if (element == null)
                {
                    return false;
                }

                //Default interrupting flag is false, check the element type options.
                if ((CommandArgs.ElementType.Options & ElementTypeOptions.IsNonInterruptingEvent)
                    == ElementTypeOptions.IsNonInterruptingEvent)
                {
                    element.IsInterrupting = false;
                }
                
                // A factory result that is not a BoundaryEvent has already returned false above.
                element.GraphicalProperties.Location = CommandArgs.GraphicalProperties.Location;

                if (element == null)
                {
                    return false;
                }

                // A sequence flow is the default connector, and it is replaced by an association
                // only when the descriptor type is Association.
                connector = ElementFactory.GetElementFactory().CreateConnector(ConnectingObjectType.SequenceFlow);
                if (elementDescriptor.Type == ElementType.Association)
                {
                    connector = ElementFactory.GetElementFactory().
                        CreateConnector(ConnectingObjectType.Association);
                }

                // Source is set before SerializeData so the stored connector carries the event,
                // which the else branch reads back through connector.Source.
                connector.Source = element;
                try
                {
                    SerializeData(connector);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                try
                {
                    // A failing read is treated like an empty one and ends in the false return
                    // below.
                    connector = DeserializeData() as IConnectingObject;
                }
                catch
                {
                    // ignored
                }
                
                if (connector == null)
                {
                    return false;
                }

                element = connector.Source as BoundaryEvent;

                if (element == null)
                {
                    return false;
                }
            }
            
            // The connector path is always replaced with the points from the arguments, whether
            // the connector is new or restored.
            connector.SourcePort = _commandArgs.StartPort;
            connector.Points.Clear();
            connector.Points.AddRange(_commandArgs.ConnectorPoints);
            element.AttachedToRefActivity = target;

            container.FlowElements.Add(element);

            //Resolve the connector connection
            if (null != _commandArgs.EndElementId)
            {
                // The end element is looked up in the same container as the event.
                connector.Target = BPMN20ModelUtil.GetElement(container, _commandArgs.EndElementId.Value);
                connector.TargetPort = _commandArgs.EndPort;

                //Mark target as 'IsForCompensation'
                if (element.EventDefinitions.EventDefinitionType == EventDefinitionType.Compensation)
                {
                    var activity = connector.Target as Activity;
                    if (activity != null)
                    {
                        activity.IsForCompensation = true;
                    }
                }
            }

            // Sequence flows go into FlowElements and associations into Artifacts. A connector of
            // any other type is not added.
            if (connector.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
            {
                container.FlowElements.Add((SequenceFlow)connector);
            }
            else if (connector.ConnectingObjectType == ConnectingObjectType.Association)
            {
                container.Artifacts.Add((Artifact)connector);
            }
            // Undo reads GraphicalElement to know which connector to remove.
            CommandArgs.AttachedEvent = element;
            CommandArgs.GraphicalElement = (GraphicalElementBase)connector;

            ElementManager.OnCommandExecuted(CommandArgs);
            return true;
        }

        public override bool Undo()
        {
            // The removal runs in the same diagram and subprocess as the attach, and its result is
            // returned.
            var removeCommandArgs = new GraphicalElementEventArgs(CommandType.RemoveElement.ToString(), _commandArgs.DiagramId);
            removeCommandArgs.SubProcessId = _commandArgs.SubProcessId;
            removeCommandArgs.GraphicalElement = _commandArgs.GraphicalElement;

            var removeCommand = new RemoveElementCommand(removeCommandArgs, DiagramModel, ElementManager);
            return removeCommand.Execute();
        }

        #region IDisposable Members

        /// <summary>
        /// After the base is disposed, the arguments are disposed and cleared, so a second call
        /// skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (_commandArgs != null)
                {
                    _commandArgs.Dispose();
                    _commandArgs = null;
                }
            }
        }
        #endregion
    }
}
