/*
 * Converts parts of an XPDL package into the BPMN diagram model: end events with their result
 * details, embedded subprocesses built from activity sets, transitions as sequence flows, message
 * flows and associations. Sequence flows are built per pool by matching each pool's process to its
 * XPDL workflow process, and each flow is added to the container that receives it. Message flows
 * and associations resolve their endpoints by id through the diagram or a subprocess, so the flow
 * objects they point at must already be present when these methods run. The getId conversion is
 * applied to every XPDL id before it is compared or looked up.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.XPDL;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.Common;
using Transition = PrireNor.PM.BusinessEntities.XPDL22.Transition;
using ProcessType = PrireNor.PM.BusinessEntities.XPDL.ProcessType;
using ActivitySet = PrireNor.PM.BusinessEntities.XPDL22.ActivitySet;
using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        #region private methods
       

        /// <summary>
        /// Builds a BPMN end event from an XPDL event whose Item holds an XPDL22 EndEvent, adding
        /// one detail per result kind to result.Result. For a None result or an unlisted value the
        /// event comes back with no details. Compensation and Multiple results add details only
        /// when ApplicationType is Server; otherwise they also yield an end event with no details.
        /// </summary>
        private FlowObject processEndEvent(PrireNor.PM.BusinessEntities.XPDL22.Event eventActivity)
        {
            BusinessEntities.BPMN.EndEvent result = new BusinessEntities.BPMN.EndEvent();
            // The event's Item is expected to be an XPDL22 EndEvent; the result switch reads from
            // it directly.
            PrireNor.PM.BusinessEntities.XPDL22.EndEvent endEvent = eventActivity.Item as PrireNor.PM.BusinessEntities.XPDL22.EndEvent;
            switch (endEvent.Result)
            {
                case EndEventResult.Message:
                    MessageEventDetail messageEventDetail = new MessageEventDetail();
                    messageEventDetail.Implementation = GetEndImplementation(endEvent.Implementation);
                    // End events throw their result, so message and signal details are marked as
                    // throwing.
                    messageEventDetail.IsThrow = true;
                    result.Result.Add(messageEventDetail);
                    break;
                case EndEventResult.Compensation:
                    if (this.ApplicationType == BusinessEntities.ApplicationType.Server)
                    {
                        CompensateEventDetail compensateEvent = new CompensateEventDetail();
                        result.Result.Add(compensateEvent);
                    }
                    break;
                case EndEventResult.Error:
                    ErrorEventDetail errorEvent = new ErrorEventDetail();
                    // The error code is copied only when the end event carries an Item, which for
                    // an Error result is cast directly to ResultError; without an Item the error
                    // detail keeps its default code.
                    if (endEvent.Item != null)
                    {
                        errorEvent.ErrorCode = ((ResultError)endEvent.Item).ErrorCode;
                    }
                    
                    result.Result.Add(errorEvent);
                    break;
                case EndEventResult.Cancel:
                    CancelEventDetail cancelEvent = new CancelEventDetail();
                    result.Result.Add(cancelEvent);
                    break;
                case EndEventResult.Signal:
                    SignalEventDetail signalDetail = new SignalEventDetail();
                    // The signal name is copied only when Item is a TriggerResultSignal; any other
                    // Item gives a throwing signal detail with no SignalRef.
                    TriggerResultSignal triggerResultSignal = endEvent.Item as TriggerResultSignal;
                    signalDetail.IsThrow = true;
                    if (triggerResultSignal != null)
                    {
                        signalDetail.SignalRef = new Signal();
                        signalDetail.SignalRef.Name = triggerResultSignal.Name;
                    }
                    result.Result.Add(signalDetail);
                    break;
                case EndEventResult.Terminate:
                    TerminateEventDetail terminateDetail = new TerminateEventDetail();
                    result.Result.Add(terminateDetail);
                    break;
                case EndEventResult.Multiple:
                    if (this.ApplicationType == BusinessEntities.ApplicationType.Server)
                    {
                        // Each part present in ResultMultiple adds its own detail, in the fixed
                        // order message, error, compensation, signal. For example, a result
                        // holding both a message and an error yields two details: a throwing
                        // message detail, then an error detail with the copied code.
                        ResultMultiple resultMultiple = endEvent.Item as ResultMultiple;
                        if (resultMultiple != null)
                        {
                            if (resultMultiple.TriggerResultMessage != null)
                            {
                                // Unlike the single Message case, no implementation is set on this
                                // message detail.
                                MessageEventDetail messageEventDetailMultiple = new MessageEventDetail();
                                messageEventDetailMultiple.IsThrow = true;
                                result.Result.Add(messageEventDetailMultiple);
                            }
                            if (resultMultiple.ResultError != null)
                            {
                                ErrorEventDetail errorEventMultiple = new ErrorEventDetail();
                                errorEventMultiple.ErrorCode = resultMultiple.ResultError.ErrorCode;
                                result.Result.Add(errorEventMultiple);
                            }
                            // TriggerResultCompensation and ResultCompensation each produce the
                            // same detail, and the else-if keeps it to at most one compensation
                            // detail.
                            if (resultMultiple.TriggerResultCompensation != null)
                            {
                                CompensateEventDetail compensateEventMultiple = new CompensateEventDetail();
                                result.Result.Add(compensateEventMultiple);
                            }
                            else if (resultMultiple.ResultCompensation != null)
                            {
                                CompensateEventDetail compensateEventMultiple = new CompensateEventDetail();
                                result.Result.Add(compensateEventMultiple);
                            }
                            if (resultMultiple.TriggerResultSignal != null)
                            {
                                SignalEventDetail signalDetailMultiple = new SignalEventDetail();
                                signalDetailMultiple.IsThrow = true;
                                signalDetailMultiple.SignalRef.Name = resultMultiple.TriggerResultSignal.Name;
                                result.Result.Add(signalDetailMultiple);
                            }
                            else if (resultMultiple.TriggerResultLink != null)
                            {
                                SignalEventDetail signalDetailMultiple = new SignalEventDetail();
                                signalDetailMultiple.IsThrow = true;
                                signalDetailMultiple.SignalRef.Name = resultMultiple.TriggerResultLink.ProcessRef;
                                result.Result.Add(signalDetailMultiple);
                            }

                        }
                    }
                    break;
                // None and any unhandled result fall through to an end event with an empty Result
                // list.
                case EndEventResult.None:
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Turns a block activity into an embedded subprocess by finding the activity set whose Id
        /// equals the block's ActivitySetId. From the matching set it copies the ad hoc settings,
        /// converts each activity through processElement into the subprocess, then converts the
        /// set's transitions. If no set matches, or the process has no activity sets, an empty
        /// subprocess is returned.
        /// </summary>
        private FlowObject processEmbeddedSubProcess(BusinessEntities.XPDL.Activity activity, ProcessType processType)
        {
            EmbeddedSubProcess subprocess = new EmbeddedSubProcess();

            BlockActivity blockActivity = activity.ActivityItem as BlockActivity;
            // The container list holds only the new subprocess, so transition sources in this set
            // are searched for inside the subprocess alone.
            List<IGraphicalElementContainer<GraphicalElement>> allContainersAux = new List<IGraphicalElementContainer<GraphicalElement>>();
            allContainersAux.Add(subprocess);

            //Cada referencia a un Blocck activity, tiene un id que referencia a un activity set. Un Activity Set es un subproceso.
            if (processType.ActivitySets != null && processType.ActivitySets.ActivitySet != null)
            {
                for (int activitySetIndex = 0; activitySetIndex < processType.ActivitySets.ActivitySet.Length; activitySetIndex++)
                {
                    ActivitySet activitySet = processType.ActivitySets.ActivitySet[activitySetIndex];

                    //Verifica si el activity set corresponde con el block activity, para obtener los atributos del mismo
                    if (activitySet.Id == blockActivity.ActivitySetId)
                    {
                        subprocess.AdHoc = activitySet.AdHoc;
                        // Any ordering other than Sequential, including an unspecified one, maps
                        // to Parallel.
                        subprocess.AdHocOrdering = activitySet.AdHocOrdering == ActivitySetAdHocOrdering.Sequential ? AdHocOrdering.Sequential : AdHocOrdering.Parallel;
                        subprocess.AdHocCompletionConditon = new BusinessEntities.BPMN.Expression();
                        subprocess.AdHocCompletionConditon.ExpressionBody = activitySet.AdHocCompletionCondition;
                        // The transaction flag comes from the activity itself, not from the
                        // activity set.
                        subprocess.IsATransaction = activity.IsATransaction;

                        if (activitySet.Activities != null && activitySet.Activities.Activity != null)
                        {
                            // Activities are converted before transitions so that the flow objects
                            // are already in the subprocess when transitions look up their
                            // endpoints.
                            for (int activityIndex = 0; activityIndex < activitySet.Activities.Activity.Length; activityIndex++)
                            {
                                BusinessEntities.XPDL.Activity activityObj = activitySet.Activities.Activity[activityIndex];
                                
                                //procesamiento de los activity.
                                processElement(subprocess, processType, activityObj);
                            }
                        }

                        // Each transition becomes a sequence flow added to the subprocess, with
                        // both ends resolved against it.
                        if (activitySet.Transitions != null && activitySet.Transitions.Transition != null)
                        {
                            for (int transitionIndex = 0; transitionIndex < activitySet.Transitions.Transition.Length; transitionIndex++)
                            {
                                Transition transitionObj = activitySet.Transitions.Transition[transitionIndex];

                                //procesamiento de los transition.
                                processSequenceFlow(subprocess, allContainersAux, transitionObj);
                            }
                        }
                    }
                }            
            }

            return subprocess;
        }

        

        /// <summary>
        /// Maps the XPDL start implementation to the BPMN one; Unspecified and any unlisted value
        /// become Unspecified.
        /// </summary>
        private BusinessEntities.BPMN.Implementation GetStartImplementation(StartEventImplementation implementation)
        {
            switch (implementation)
            {
                case StartEventImplementation.Web:
                    return BusinessEntities.BPMN.Implementation.Web;
                case StartEventImplementation.Other:
                    return BusinessEntities.BPMN.Implementation.Other;
                case StartEventImplementation.Unspecified:
                default:
                    return BusinessEntities.BPMN.Implementation.Unspecified;
            }
        }

        /// <summary>
        /// Maps the XPDL intermediate implementation to the BPMN one, with the same Unspecified
        /// fallback for unlisted values.
        /// </summary>
        private BusinessEntities.BPMN.Implementation GetIntermediateImplementation(IntermediateEventImplementation implementation)
        {
            switch (implementation)
            {
                case IntermediateEventImplementation.Other:
                    return BusinessEntities.BPMN.Implementation.Other;
                case IntermediateEventImplementation.Web:
                    return BusinessEntities.BPMN.Implementation.Web;
                case IntermediateEventImplementation.Unspecified:
                default:
                    return BusinessEntities.BPMN.Implementation.Unspecified;
            }
        }

        /// <summary>
        /// Maps the XPDL end implementation to the BPMN one; used for message end events, with
        /// Unspecified as the fallback.
        /// </summary>
        private BusinessEntities.BPMN.Implementation GetEndImplementation(EndEventImplementation implementation)
        {
            switch (implementation)
            {
                case EndEventImplementation.Other:
                    return BusinessEntities.BPMN.Implementation.Other;
                case EndEventImplementation.Web:
                    return BusinessEntities.BPMN.Implementation.Web;
                case EndEventImplementation.Unspecified:
                default:
                    return BusinessEntities.BPMN.Implementation.Unspecified;
            }
        }

        /// <summary>
        /// Collects the process of every BPMN pool into one list so a transition's source can be
        /// found in any pool's process. Transitions are then converted per pool: when the XPDL
        /// package has no Pool array only the diagram's main pool is handled; otherwise each XPDL
        /// pool is mapped to its BPMN pool by converted id.
        /// </summary>
        private void processSequenceFlows(BusinessProcessDiagram diagram, PackageType packageType)
        {
            List<IGraphicalElementContainer<GraphicalElement>> allContainers = new List<IGraphicalElementContainer<GraphicalElement>>();
            foreach (BusinessEntities.BPMN.Pool pool in diagram.Pools)
            {
                allContainers.Add(pool.ProcessRef);
            }
            // The Pools wrapper itself must be present; only its Pool array may be null.
            if (packageType.Pools.Pool == null)
            {
                BusinessEntities.BPMN.Pool bpmnMainPool = diagram.GetMainPool();
                processPoolSequenceFlows(diagram, packageType, allContainers, bpmnMainPool);
            }
            else
            {
                for (int poolIndex = 0; poolIndex < packageType.Pools.Pool.Length; poolIndex++)
                {
                    // A pool id with no BPMN counterpart gives a null pool, which
                    // processPoolSequenceFlows skips.
                    BusinessEntities.BPMN.Pool bpmnPool = diagram.GetPool(getId(packageType.Pools.Pool[poolIndex].Id));
                    processPoolSequenceFlows(diagram, packageType, allContainers, bpmnPool);
                }
            }
        }
        /// <summary>
        /// Scans every workflow process for the one whose converted id matches the pool's process
        /// id, and converts each of its transitions into a sequence flow added to that pool's
        /// process. A null pool is skipped, and a pool with no matching process gets no flows.
        /// </summary>
        private void processPoolSequenceFlows(BusinessProcessDiagram diagram, PackageType packageType, List<IGraphicalElementContainer<GraphicalElement>> allContainers, BusinessEntities.BPMN.Pool bpmnPool)
        {
            if (bpmnPool != null)
            {
                for (int i = 0; i < packageType.WorkflowProcesses.WorkflowProcess.Length; i++)
                {
                    Guid workFlowProcessId = getId(packageType.WorkflowProcesses.WorkflowProcess[i].Id);
                    // Both ids are compared through their string form, so the converted Guid and
                    // the process Id must format the same way to match.
                    if (workFlowProcessId.ToString() == bpmnPool.ProcessRef.Id.ToString())
                    {
                        if (packageType.WorkflowProcesses.WorkflowProcess[i].Transitions != null && packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition != null)
                        {
                            for (int j = 0; j < packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition.Length; j++)
                            {
                                processSequenceFlow(bpmnPool.ProcessRef, allContainers, packageType.WorkflowProcesses.WorkflowProcess[i].Transitions.Transition[j]);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts one XPDL transition into a sequence flow owned by container. It resolves the
        /// endpoints, then copies the completion quantity, condition and gateway gate, and finally
        /// extended attributes before adding the flow. Unresolved endpoints leave SourceRef or
        /// TargetRef unset, but the flow is still added.
        /// </summary>
        private void processSequenceFlow(IGraphicalElementContainer<GraphicalElement> container, List<IGraphicalElementContainer<GraphicalElement>> allContainers, Transition transition)
        {
            SequenceFlow item = new SequenceFlow();
            item.Name = transition.Name;
            item.Id = getId(transition.Id);
            if (transition.Description != null)
            {
                item.Documentation = transition.Description.Value;
            }
            if (transition.From != null)
            {
                // The first container that knows the source id wins; later containers are not
                // searched.
                foreach (IGraphicalElementContainer<GraphicalElement> containerAux in allContainers)
                {
                    GraphicalElement element = containerAux.GetGraphicalElement(getId(transition.From));
                    if (element != null)
                    {
                        item.SourceRef = element;
                        break;
                    }
                }
            }
            if (transition.To != null)
            {
                // The target is looked up in the receiving container, so a target outside it
                // leaves TargetRef unset.
                foreach (IGraphicalElementContainer<GraphicalElement> containerAux in allContainers)
                {
                    GraphicalElement element = container.GetGraphicalElement(getId(transition.To));
                    if (element != null)
                    {
                        item.TargetRef = element;
                        break;
                    }
                }
            }
            // Graphic info is applied before the gateway and attribute steps and does not depend
            // on the resolved endpoints.
            setConnectingObjectGraphicInfo(item, transition.ConnectorGraphicsInfos);
            // The transition quantity is written onto the source activity, so when an activity has
            // several outgoing transitions the one processed last sets its CompletionQuantity.
            if (item.SourceRef is BusinessEntities.BPMN.Activity)
            {
                ((BusinessEntities.BPMN.Activity)item.SourceRef).CompletionQuantity = transition.Quantity;
            }
            if (transition.Condition != null)
            {
                // A condition with no specified type is ignored, and types other than Otherwise
                // and Expression leave the flow's ConditionType unchanged.
                if (transition.Condition.TypeSpecified)
                {
                    switch (transition.Condition.Type)
                    {
                        case BusinessEntities.XPDL.ConditionType.Otherwise:
                            item.ConditionType = BusinessEntities.BPMN.ConditionType.Default;
                            break;
                        case BusinessEntities.XPDL.ConditionType.Expression:
                            item.ConditionType = BusinessEntities.BPMN.ConditionType.Expression;
                            item.ConditionExpression = createBpmnExpression(transition.Condition.Item);
                            break;
                    }
                }
            }
            // Every flow leaving a gateway adds a new Gate pointing at it. For example, a gateway
            // with two outgoing transitions, the second of type Otherwise, ends with two gates,
            // and the second also becomes the default gate.
            if (item.SourceRef is Gateway)
            {
                Gateway gatewaySource = (Gateway)item.SourceRef;
                Gate newGate = new Gate();
                newGate.OutgoingSequenceFlowRef = item;

                gatewaySource.Gates.Add(newGate);

                // Only inclusive and data-based gateways record a default gate; for other gateway
                // kinds a Default flow just gets an ordinary gate.
                if (item.ConditionType == BusinessEntities.BPMN.ConditionType.Default)
                {
                    if (gatewaySource is InclusiveGateway)
                    {
                        ((InclusiveGateway)gatewaySource).DefaultGate = newGate;
                    }
                    else if (gatewaySource is DataBasedGateway)
                    {
                        ((DataBasedGateway)gatewaySource).DefaultGate = newGate;
                    }
                }
            }

            // Extended attributes are loaded after all mapped fields, so they are applied last.
            LoadExtendedAttributes(item, transition);
            
            container.GraphicalElements.Add(item);
        }

        /// <summary>
        /// Converts each XPDL message flow into a BPMN message flow and places it through
        /// addElementToContainer before resolving its ends. Source and target are looked up across
        /// the whole diagram by converted id, so the elements they name must already exist; a
        /// missing Source or Target leaves that reference unset.
        /// </summary>
        private void processMessageFlows(BusinessProcessDiagram diagram, PackageType packageType)
        {
            if (packageType.MessageFlows != null && packageType.MessageFlows.MessageFlow != null)
            {
                for (int i = 0; i < packageType.MessageFlows.MessageFlow.Length; i++)
                {
                    PrireNor.PM.BusinessEntities.XPDL22.MessageFlow xpdlMF = packageType.MessageFlows.MessageFlow[i];
                    ConnectingObject container = new BusinessEntities.BPMN.MessageFlow();
                    container.Id = getId(xpdlMF.Id);
                    container.Name = xpdlMF.Name;
                    setConnectingObjectGraphicInfo(container, xpdlMF.ConnectorGraphicsInfos);
                    this.addElementToContainer(diagram, container);
                    if (xpdlMF.Source != null)
                    {
                        container.SourceRef = diagram.GetElement(getId(xpdlMF.Source));
                    }
                    if (xpdlMF.Target != null)
                    {
                        container.TargetRef = diagram.GetElement(getId(xpdlMF.Target));
                    }
                    LoadExtendedAttributes(container, xpdlMF);

                }
            }
        }
        /// <summary>
        /// Converts XPDL associations. One without ActivitySetId is added to the diagram and
        /// resolves its ends diagram-wide. One with an ActivitySetId goes into the embedded
        /// subprocess with that id and resolves its ends only inside it. If no such subprocess is
        /// found, the association is built but not added anywhere.
        /// </summary>
        private void processAssociations(BusinessProcessDiagram diagram, PackageType packageType)
        {
            if (packageType.Associations != null && packageType.Associations.Association != null)
            {
                for (int i = 0; i < packageType.Associations.Association.Length; i++)
                {
                    PrireNor.PM.BusinessEntities.XPDL.Association xpdlAssociation = packageType.Associations.Association[i];
                    BusinessEntities.BPMN.Association container = new BusinessEntities.BPMN.Association();
                    container.Id = getId(xpdlAssociation.Id);
                    container.Name = xpdlAssociation.Name;
                    setConnectingObjectGraphicInfo(container, xpdlAssociation.ConnectorGraphicsInfos);
                    // Graphic info and extended attributes are set before placement, so they are
                    // applied whichever branch is taken.
                    LoadExtendedAttributes(container, xpdlAssociation);

                    if (xpdlAssociation.ActivitySetId == null)
                    {
                        this.addElementToContainer(diagram, container);
                        if (xpdlAssociation.Source != null)
                        {
                            container.SourceRef = diagram.GetElement(getId(xpdlAssociation.Source));
                        }

                        if (xpdlAssociation.Target != null)
                        {
                            container.TargetRef = diagram.GetElement(getId(xpdlAssociation.Target));
                        }
                    }
                    else
                    {
                        // The activity set id is converted with getId and used as the subprocess
                        // id, which links an association to the subprocess built from that set.
                        EmbeddedSubProcess embeddedSubProcess = diagram.GetEmbeddedSubProcess(getId(xpdlAssociation.ActivitySetId));
                        if (embeddedSubProcess != null)
                        {
                            embeddedSubProcess.GraphicalElements.Add(container);

                            if (xpdlAssociation.Source != null)
                            {
                                container.SourceRef = embeddedSubProcess.GetGraphicalElement(getId(xpdlAssociation.Source));
                            }

                            if (xpdlAssociation.Target != null)
                            {
                                container.TargetRef = embeddedSubProcess.GetGraphicalElement(getId(xpdlAssociation.Target));
                            }
                        }
                    }
                    
                    // An association from an attached intermediate event with a compensation
                    // trigger to an activity marks that activity as a compensation handler; any
                    // other pairing leaves the activity unchanged.
                    if (container.SourceRef is BusinessEntities.BPMN.IntermediateEvent && container.TargetRef is BusinessEntities.BPMN.Activity)
                    {
                        BusinessEntities.BPMN.IntermediateEvent intermediateEvent = (BusinessEntities.BPMN.IntermediateEvent)container.SourceRef;
                        if (intermediateEvent.IsAttached && intermediateEvent.Trigger.EventDetailType == EventDetailType.Compensation)
                        {
                            ((BusinessEntities.BPMN.Activity)container.TargetRef).IsForCompensation = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
