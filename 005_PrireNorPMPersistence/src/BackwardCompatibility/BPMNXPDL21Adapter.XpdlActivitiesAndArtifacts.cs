/*
 * Converts BPMN elements into XPDL 2.1 entities. createActivity fills an XPDL activity from a
 * task, event or gateway. createArtifact builds XPDL artifacts for groups, annotations and data
 * objects, and for the tool's image, header, formatted-text and custom artifacts only when
 * _xpdlCompliant is false; it appends them to a caller-supplied list. Both use
 * getElementGraphicsInfo to copy size, colours, formatting, subprocess expansion and position into
 * a NodeGraphicsInfo, and getConnectingObjectGraphicInfo does the same for connectors. Event
 * details go through getTrigger, formatting through createFormatting, and createGroups passes each
 * diagram group through createArtifact.
 */
namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    using System.Collections;
    using System.Diagnostics;
    using System.Drawing;

    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.BusinessEntities.XPDL;


    using XPDL = PrireNor.PM.BusinessEntities.XPDL;
    using Activity = PrireNor.PM.BusinessEntities.XPDL.Activity;
    using Implementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;
    using ArtifactType = PrireNor.PM.BusinessEntities.XPDL.ArtifactType;
    using Task = PrireNor.PM.BusinessEntities.BPMN.Task;
    using Event = PrireNor.PM.BusinessEntities.BPMN.Event;
    using StartEvent = PrireNor.PM.BusinessEntities.BPMN.StartEvent;
    using IntermediateEvent = PrireNor.PM.BusinessEntities.BPMN.IntermediateEvent;
    using EndEvent = PrireNor.PM.BusinessEntities.BPMN.EndEvent;
    using Artifact = PrireNor.PM.BusinessEntities.BPMN.Artifact;
    using Group = PrireNor.PM.BusinessEntities.BPMN.Group;
    using ConnectorGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL.ConnectorGraphicsInfo;
    using NodeGraphicsInfo = PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfo;
    using NodeGraphicsInfos = PrireNor.PM.BusinessEntities.XPDL.NodeGraphicsInfos;
    using ResultError = PrireNor.PM.BusinessEntities.XPDL22.ResultError;
    using TaskReceive = PrireNor.PM.BusinessEntities.XPDL22.TaskReceive;
    using TaskSend = PrireNor.PM.BusinessEntities.XPDL22.TaskSend;
    using TaskUser = PrireNor.PM.BusinessEntities.XPDL22.TaskUser;
    using TriggerConditional = PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
    using TriggerResultCompensation = PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
    using TriggerRule = PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;

    /// <summary>
    /// Clase de utilidades para convertir de BPMN a XPDL 2.1
    /// </summary>
    public partial class BPMNXPDL21Adapter
    {
        #region Private Methods

        /// <summary>
        /// Creates a XPDL activity from a BPMN element.
        /// </summary>
        /// <param name="element">BPMN element</param>
        /// <param name="activity">XPDL activity</param>
        private void createActivity(FlowObject element, Activity activity)
        {
            // Task creation
            if (element is Task)
            {
                // The Task branch creates only the XPDL task subtype object. The BPMN task's other
                // properties are not copied here, apart from the compensation flag and, for
                // reference tasks, the referenced element's id.
                Task bpmnTask = element as Task;

                Implementation taskImplementation = new Implementation();

                PrireNor.PM.BusinessEntities.XPDL22.Task taskXpdl = new PrireNor.PM.BusinessEntities.XPDL22.Task();

                // IsForCompensation and its Specified flag are written only when the BPMN flag is
                // true. A non-compensation task leaves both fields untouched.
                if (bpmnTask.IsForCompensation)
                {
                    activity.IsForCompensation = true;
                    activity.IsForCompensationSpecified = true;
                }

                // Each task type maps to one empty XPDL task subtype stored in taskXpdl.Item.
                // CallActivity, and any type not listed, leave Item null, so the Implementation
                // still carries a Task with no subtype.
                switch (bpmnTask.TaskType)
                {
                    case BusinessEntities.BPMN.TaskType.Manual:
                        taskXpdl.Item = new TaskManual();
                        break;

                    case BusinessEntities.BPMN.TaskType.Reference:
                        taskXpdl.Item = new TaskReference();
                        // The reference is written only when the element really is a ReferenceTask
                        // and has a TaskRef; the target is identified by its Id converted to a
                        // string. A Reference-typed task without a target gets an empty
                        // TaskReference.
                        if (element is ReferenceTask
                            && ((ReferenceTask)element).TaskRef != null)
                        {
                            ((TaskReference)taskXpdl.Item).TaskRef = ((ReferenceTask)element).TaskRef.Id.ToString();
                        }

                        break;

                    case BusinessEntities.BPMN.TaskType.Script:
                        taskXpdl.Item = new TaskScript();
                        break;

                    case BusinessEntities.BPMN.TaskType.Receive:
                        taskXpdl.Item = new TaskReceive();
                        break;

                    case BusinessEntities.BPMN.TaskType.User:
                        taskXpdl.Item = new TaskUser();
                        break;

                    case BusinessEntities.BPMN.TaskType.Send:
                        taskXpdl.Item = new TaskSend();
                        break;

                    case BusinessEntities.BPMN.TaskType.Service:
                        taskXpdl.Item = new TaskService();
                        break;
                    case BusinessEntities.BPMN.TaskType.CallActivity:
                        break;
                }

                // Because of this wrapper a task's ActivityItem is an Implementation, whereas the
                // event and gateway branches below put their Event or Route object directly into
                // ActivityItem.
                taskImplementation.Item = taskXpdl;
                activity.ActivityItem = taskImplementation;
            }

                // Event creation
            else if (element is Event)
            {
                // EventType chooses whether the XPDL 2.2 Event's Item becomes a start,
                // intermediate or end event object. An EventType outside those three leaves the
                // Event's Item unset.
                Event evtBpmn = element as Event;

                // Create the XPDL event element
                PrireNor.PM.BusinessEntities.XPDL22.Event eventXpdl = new PrireNor.PM.BusinessEntities.XPDL22.Event();

                switch (evtBpmn.EventType)
                {
                    case BusinessEntities.BPMN.EventType.Start:
                        XPDL.StartEvent startEventXpdl = new XPDL.StartEvent();

                        // The 'as' cast relies on EventType Start being reported only by
                        // StartEvent instances; any other object gives null, and reading its
                        // Trigger then throws a NullReferenceException.
                        StartEvent seBpmn = evtBpmn as StartEvent;

                        // The Trigger collection's EventDetailType picks the XPDL trigger kind.
                        // For every single-detail kind only the detail at index 0 is passed to
                        // getTrigger, and any further details are ignored. A detail type with no
                        // case here, such as Error, leaves Trigger and Item unassigned.
                        switch (seBpmn.Trigger.EventDetailType)
                        {
                            case BusinessEntities.BPMN.EventDetailType.None:
                                startEventXpdl.Trigger = StartEventTrigger.None;
                                break;
                            
                            case BusinessEntities.BPMN.EventDetailType.Message:
                                startEventXpdl.Trigger = StartEventTrigger.Message;
                                
                                // Creates the message definition
                                MessageEventDetail messageDetailBpmn = (MessageEventDetail)seBpmn.Trigger[0];

                                // The cast just above requires the first detail to be a
                                // MessageEventDetail, otherwise it throws InvalidCastException.
                                // getTrigger produces the message item, and the kept detail's
                                // Implementation is translated separately by
                                // GetStartImplementation.
                                startEventXpdl.Item = this.getTrigger(seBpmn.Trigger[0]);

                                startEventXpdl.Implementation = this.GetStartImplementation(messageDetailBpmn.Implementation);
                                
                                break;
                            
                            case BusinessEntities.BPMN.EventDetailType.Timer:
                                startEventXpdl.Trigger = StartEventTrigger.Timer;
                                startEventXpdl.Item = this.getTrigger(seBpmn.Trigger[0]);
                                break;

                            case BusinessEntities.BPMN.EventDetailType.Conditional:
                                startEventXpdl.Trigger = StartEventTrigger.Conditional;
                                startEventXpdl.Item = this.getTrigger(seBpmn.Trigger[0]);
                                break;

                            case BusinessEntities.BPMN.EventDetailType.Signal:
                                startEventXpdl.Trigger = StartEventTrigger.Signal;
                                startEventXpdl.Item = this.getTrigger(seBpmn.Trigger[0]);
                                break;

                            case BusinessEntities.BPMN.EventDetailType.MultipleEventBased:
                                startEventXpdl.Trigger = StartEventTrigger.Multiple;

                                // Each detail is tested against all four kinds with independent
                                // ifs. Every match overwrites the matching TriggerMultiple slot,
                                // so two message details leave only the last one. Details of other
                                // kinds are skipped, and a slot becomes null if getTrigger returns
                                // an object of a different type than the 'as' cast expects.
                                TriggerMultiple start = new TriggerMultiple();

                                foreach (EventDetail ed in seBpmn.Trigger)
                                {
                                    if (ed is MessageEventDetail)
                                    {
                                        start.TriggerResultMessage = this.getTrigger(ed) as TriggerResultMessage;
                                    }

                                    if (ed is TimerEventDetail)
                                    {
                                        start.TriggerTimer = this.getTrigger(ed) as TriggerTimer;
                                    }

                                    if (ed is ConditionalEventDetail)
                                    {
                                        start.TriggerRule = this.getTrigger(ed) as TriggerRule;
                                    }

                                    if (ed is SignalEventDetail)
                                    {
                                        start.TriggerResultSignal = this.getTrigger(ed) as TriggerResultSignal;
                                    }
                                }

                                startEventXpdl.Item = start;
                                break;
                        }

                        // The start event is attached even when no detail-type case matched, in
                        // which case it carries neither a trigger kind nor an item.
                        eventXpdl.Item = startEventXpdl;
                        break;

                    case BusinessEntities.BPMN.EventType.Intermediate:
                        XPDL.IntermediateEvent intermediateEventXpdl = new XPDL.IntermediateEvent();

                        IntermediateEvent ieBpmn = evtBpmn as IntermediateEvent;

                        // Establishes the relation between intermediate events
                        // and their target
                        if (ieBpmn.Target != null)
                        {
                            // The target is stored as its Id in string form; with no target the
                            // XPDL Target stays unset.
                            intermediateEventXpdl.Target = ieBpmn.Target.Id.ToString();
                        }

                        // Sets if the intermediate event is attached
                        // to another activity or not (boundary intermediate event)
                        if (ieBpmn.IsAttached)
                        {
                            // As with compensation tasks, IsAttached and its Specified flag are
                            // written only when true. An event that is not on a boundary leaves
                            // both fields untouched.
                            intermediateEventXpdl.IsAttached = true;
                            intermediateEventXpdl.IsAttachedSpecified = true;
                        }

                        // This mapping mirrors the start-event one but adds error, cancel,
                        // compensation and rule kinds. Again only the detail at index 0 is
                        // converted for single kinds.
                        switch (ieBpmn.Trigger.EventDetailType)
                        {
                            case BusinessEntities.BPMN.EventDetailType.None:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.None;
                                break;
                            
                            case BusinessEntities.BPMN.EventDetailType.Message:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Message;
                                
                                // Creates the message definition
                                MessageEventDetail messageDetailBpmn = (MessageEventDetail)ieBpmn.Trigger[0];

                                // The preceding cast requires the first detail to be a
                                // MessageEventDetail. Its Implementation is mapped through
                                // GetIntermediateImplementation rather than the start or end
                                // variant.
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);

                                intermediateEventXpdl.Implementation = this.GetIntermediateImplementation(messageDetailBpmn.Implementation);
                               
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Timer:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Timer;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Error:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Error;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Cancel:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Cancel;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Compensation:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Compensation;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Conditional:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Conditional;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Rule:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Rule;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Signal:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Signal;
                                intermediateEventXpdl.Item = this.getTrigger(ieBpmn.Trigger[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.MultipleEventBased:
                                intermediateEventXpdl.Trigger = IntermediateEventTrigger.Multiple;

                                // Unlike the start case, this loop uses an else-if chain, so each
                                // detail fills at most one slot; a later detail of the same kind
                                // still overwrites an earlier one. Rule and cancel details have no
                                // slot in TriggerIntermediateMultiple and are dropped.
                                TriggerIntermediateMultiple intermediate = new TriggerIntermediateMultiple();
                                
                                foreach (EventDetail ed in ieBpmn.Trigger)
                                {
                                    if (ed is MessageEventDetail)
                                    {
                                        intermediate.TriggerResultMessage = this.getTrigger(ed) as TriggerResultMessage;
                                    }
                                    else if (ed is TimerEventDetail)
                                    {
                                        intermediate.TriggerTimer = this.getTrigger(ed) as TriggerTimer;
                                    }
                                    else if (ed is ErrorEventDetail)
                                    {
                                        intermediate.ResultError = this.getTrigger(ed) as ResultError;
                                    }
                                    else if (ed is CompensateEventDetail)
                                    {
                                        intermediate.TriggerResultCompensation = this.getTrigger(ed) as TriggerResultCompensation;
                                    }
                                    else if (ed is ConditionalEventDetail)
                                    {
                                        intermediate.TriggerConditional = this.getTrigger(ed) as TriggerConditional;
                                    }
                                    else if (ed is SignalEventDetail)
                                    {
                                        intermediate.TriggerResultSignal = this.getTrigger(ed) as TriggerResultSignal;
                                    }
                                }

                                // IsThrowSpecified receives the same value as IsThrow, so the flag
                                // is marked for output only on throwing events. A catching event
                                // leaves it unspecified instead of writing false.
                                intermediate.IsThrow = ieBpmn.IsThrow;
                                intermediate.IsThrowSpecified = ieBpmn.IsThrow;
                                intermediateEventXpdl.Item = intermediate;
                                break;
                        }

                        eventXpdl.Item = intermediateEventXpdl;
                        break;

                    case BusinessEntities.BPMN.EventType.End:
                        PrireNor.PM.BusinessEntities.XPDL22.EndEvent endEventXpdl = new PrireNor.PM.BusinessEntities.XPDL22.EndEvent();

                        // Same precondition as the start case: EventType End must come with an
                        // EndEvent instance. End events read their details from Result instead of
                        // Trigger.
                        EndEvent eeBpmn = evtBpmn as EndEvent;

                        // Terminate, like the other single kinds, hands the first result detail to
                        // getTrigger. Timer, conditional and rule detail types have no case here
                        // and leave Result and Item unassigned.
                        switch (eeBpmn.Result.EventDetailType)
                        {
                            case BusinessEntities.BPMN.EventDetailType.None:
                                endEventXpdl.Result = EndEventResult.None;
                                break;
                            
                            case BusinessEntities.BPMN.EventDetailType.Message:
                                endEventXpdl.Result = EndEventResult.Message;
                                
                                // Creates the message definition
                                MessageEventDetail messageDetailBpmn = (MessageEventDetail)eeBpmn.Result[0];

                                // The preceding cast requires the first result detail to be a
                                // MessageEventDetail. Its Implementation is mapped by
                                // GetEndImplementation.
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);

                                endEventXpdl.Implementation = this.GetEndImplementation(messageDetailBpmn.Implementation);
                          
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Error:
                                endEventXpdl.Result = EndEventResult.Error;
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Compensation:
                                endEventXpdl.Result = EndEventResult.Compensation;
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Cancel:
                                endEventXpdl.Result = EndEventResult.Cancel;
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Signal:
                                endEventXpdl.Result = EndEventResult.Signal;
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.Terminate:
                                endEventXpdl.Result = EndEventResult.Terminate;
                                endEventXpdl.Item = this.getTrigger(eeBpmn.Result[0]);
                                break;
                            case BusinessEntities.BPMN.EventDetailType.MultipleEventBased:
                                endEventXpdl.Result = EndEventResult.Multiple;

                                // Only message, error, compensation and signal details fill
                                // ResultMultiple. As in the other multiple cases, a later detail
                                // of the same kind replaces the earlier one.
                                ResultMultiple result = new ResultMultiple();
                                
                                foreach (EventDetail ed in eeBpmn.Result)
                                {
                                    if (ed is MessageEventDetail)
                                    {
                                        result.TriggerResultMessage = this.getTrigger(ed) as TriggerResultMessage;
                                    }
                                    else if (ed is ErrorEventDetail)
                                    {
                                        result.ResultError = this.getTrigger(ed) as ResultError;
                                    }
                                    else if (ed is CompensateEventDetail)
                                    {
                                        result.TriggerResultCompensation = this.getTrigger(ed) as TriggerResultCompensation;
                                    }
                                    else if (ed is SignalEventDetail)
                                    {
                                        result.TriggerResultSignal = this.getTrigger(ed) as TriggerResultSignal;
                                    }
                                }

                                endEventXpdl.Item = result;
                                break;
                        }

                        eventXpdl.Item = endEventXpdl;
                        break;
                }

                // The Event is attached even when an unmatched EventType left its Item null.
                activity.ActivityItem = eventXpdl;
            }
                
                // Gateway creation
            else if (element is Gateway)
            {
                    // Gateways become an XPDL Route. The direct casts here and in the cases below
                    // require the concrete class to match the reported type, otherwise they throw
                    // InvalidCastException.
                    Gateway gtwBpmn = (Gateway)element;

                    XPDL.Route gtwXpdl = new XPDL.Route();

                    switch (gtwBpmn.GatewayType)
                    {
                        case BusinessEntities.BPMN.GatewayType.Exclusive:
                            ExclusiveGateway egBpmn = (ExclusiveGateway)gtwBpmn;

                            // Data-based exclusive gateways contribute MarkerVisible and
                            // event-based ones contribute Instantiate. An ExclusiveType outside
                            // these two leaves the Route's GatewayType unassigned.
                            switch (egBpmn.ExclusiveType)
                            {
                                case ExclusiveType.DataBased:
                                    gtwXpdl.GatewayType = RouteGatewayType.Exclusive;
                                    gtwXpdl.MarkerVisible = ((DataBasedGateway)egBpmn).MarkerVisible;
                                    break;
                           
                                case ExclusiveType.EventBased:
                                    gtwXpdl.GatewayType = RouteGatewayType.EventBased;
                                    gtwXpdl.Instantiate = ((EventBasedGateway)egBpmn).Instantiate;
                                    break;
                            }
                            break;
                       
                        case BusinessEntities.BPMN.GatewayType.Inclusive:
                            gtwXpdl.GatewayType = RouteGatewayType.Inclusive;
                            break;

                        case BusinessEntities.BPMN.GatewayType.Parallel:
                            gtwXpdl.GatewayType = RouteGatewayType.Parallel;
                            break;

                        case BusinessEntities.BPMN.GatewayType.Complex:
                            ComplexGateway cgBpmn = (ComplexGateway)gtwBpmn;

                            gtwXpdl.GatewayType = RouteGatewayType.Complex;

                            // Only the ExpressionBody text of each condition is copied. A missing
                            // condition leaves the matching Route attribute unset.
                            if (cgBpmn.IncomingCondition != null)
                            {
                                gtwXpdl.IncomingCondition = cgBpmn.IncomingCondition.ExpressionBody;
                            }

                            if (cgBpmn.OutgoingCondition != null)
                            {
                                gtwXpdl.OutgoingCondition = cgBpmn.OutgoingCondition.ExpressionBody;
                            }
                            
                            break;
                    }

                    // The Route is assigned even when no GatewayType case matched; it then holds
                    // only whatever a new Route starts with.
                    activity.ActivityItem = gtwXpdl;
            }

            // This runs for every element, including one that matched none of the three branches
            // and so has no ActivityItem. The activity always receives exactly one
            // NodeGraphicsInfo built from the element's graphical properties.
            activity.NodeGraphicsInfos = new NodeGraphicsInfos();
            activity.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { this.getElementGraphicsInfo(element)};
        }

        /// <summary>
        /// Creates a bpmn artifact.
        /// </summary>
        /// <param name="artifact">The bpmn artifact</param>
        /// <param name="processActivities">The list of activities (out parameter)</param>
        /// <param name="activitySets">The list of activity sets (out parameter)</param>
        /// <param name="transitions">The list of transitions (out parameter)</param>
        /// <param name="xpdlMessageFlows">The list of message flows (out parameter)</param>
        /// <param name="xpdlAssociations">The list of associations (out parameter)</param>
        /// <param name="xpdlArtifacts">The list of artifacts (out parameter)</param>
        private void createArtifact(Artifact artifact, 
                                    ArrayList processActivities, 
                                    ArrayList activitySets, 
                                    ArrayList transitions, 
                                    ArrayList xpdlMessageFlows, 
                                    ArrayList xpdlAssociations, 
                                    ArrayList xpdlArtifacts)
        {
            // Common attributes to all artifact types
            PrireNor.PM.BusinessEntities.XPDL.Artifact xpdlArtifact = new PrireNor.PM.BusinessEntities.XPDL.Artifact();

            // Every artifact gets the shared Id, graphics, documentation and GroupName. It is
            // appended to xpdlArtifacts only inside a matching branch of the else-if chain below,
            // where the first match wins. An artifact of a type no branch accepts is built and
            // then discarded.
            xpdlArtifact.Id = artifact.Id.ToString();
            xpdlArtifact.NodeGraphicsInfos = new NodeGraphicsInfos();
            xpdlArtifact.NodeGraphicsInfos.NodeGraphicsInfo = new NodeGraphicsInfo[] { this.getElementGraphicsInfo(artifact) };

            // Sets the default formatting
            xpdlArtifact.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = this.createFormatting(artifact.GraphicalProperties.Formatting);

            // A fresh Documentation object is created for each artifact, holding the BPMN
            // documentation string as its Value.
            xpdlArtifact.Documentation = new();
            xpdlArtifact.Documentation.Value = artifact.Documentation;

            // GroupName takes the BPMN BAName for every artifact type, not only for groups.
            xpdlArtifact.GroupName = artifact.BAName;

            // Group
            if (artifact is Group)
            {
                Group group = artifact as Group;

                // Note: In 2.0, data for information theyre in the bpmn element directly,
                // in artifact class (for Text Annotation, Group, etc.)
                xpdlArtifact.Name = group.Name;

                // The nested XPDL 2.2 Group reuses the artifact's string Id, so the group and its
                // enclosing artifact share one identifier, and the group name is written on both.
                xpdlArtifact.Group = new PrireNor.PM.BusinessEntities.XPDL22.Group();
                xpdlArtifact.Group.Id = xpdlArtifact.Id;

                xpdlArtifact.Group.Name = group.Name;

                // Artifact type
                xpdlArtifact.ArtifactType = ArtifactType.Group;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }
                
                // Annotation
            else if (artifact is Annotation)
            {
                // An annotation sets no Name; its text goes into the artifact's TextAnnotation
                // field, and ArtifactType marks it as an annotation.
                Annotation annotation = artifact as Annotation;

                // Note: In 2.0, data for information theyre in the bpmn element directly,
                // in artifact class (for Text Annotation, Group, etc.)
               
                // TextAnnotation: is in value separated from the parent
                // artifact node in XPDL2.1
                xpdlArtifact.TextAnnotation = annotation.Text;

                // Artifact type
                xpdlArtifact.ArtifactType = ArtifactType.Annotation;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }
                
                // DataObject
            else if (artifact is BusinessEntities.BPMN.DataObject)
            {
                    BusinessEntities.BPMN.DataObject dataObject = artifact as BusinessEntities.BPMN.DataObject;

                // The nested DataObject's Id comes from the same object as the artifact Id, so
                // both carry the same string. Name and State are copied unchanged.
                xpdlArtifact.DataObject = new PrireNor.PM.BusinessEntities.XPDL22.DataObject();
                xpdlArtifact.DataObject.Id = dataObject.Id.ToString();
                xpdlArtifact.DataObject.Name = dataObject.Name;
                xpdlArtifact.DataObject.State = dataObject.State;
                
                // Artifact type
                xpdlArtifact.ArtifactType = ArtifactType.DataObject;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }

            // In BPMN 1.2 extension there is a way to tag (tooling for Prirenor model) proprietary 
            // elements to show specific behaiviours for Prirenor model
            // If customer wants to exchange a BPMN diagram to other tool, the proprietary elementes
            // should not be appended

            // IMAGE ARTIFACT BPMN 1.2 PRIRENOR
            else if (!this._xpdlCompliant && artifact is ImageArtifact)
            {
                // This branch and the three after it run only when _xpdlCompliant is false. In
                // compliant mode, image, header, formatted-text and custom artifacts that match no
                // earlier branch are left out of xpdlArtifacts. Image artifacts keep their Name.
                xpdlArtifact.Name = artifact.Name;
                // PrireNorArtifactTypeSpecified must be set together with the type, or the enum
                // value is not serialized.
                xpdlArtifact.PrireNorArtifactType = BusinessEntities.XPDL.PrireNorArtifactType.Image;
                xpdlArtifact.PrireNorArtifactTypeSpecified = true;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }

            // HEADER ARTIFACT BPMN 1.2 PRIRENOR
            else if (!this._xpdlCompliant && artifact is HeaderArtifact)
            {
                // Header artifacts carry only the common attributes plus the tool-specific type;
                // no Name or text is set and ArtifactType is not assigned.
                xpdlArtifact.PrireNorArtifactType = BusinessEntities.XPDL.PrireNorArtifactType.Header;
                xpdlArtifact.PrireNorArtifactTypeSpecified = true;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }

            // FORMATTED TEXT ARTIFACT BPMN 1.2 PRIRENOR
            else if (!this._xpdlCompliant && artifact is FormattedTextArtifact)
            {
                FormattedTextArtifact formattedArtifact = (FormattedTextArtifact)artifact;

                // Formatted text reuses the TextAnnotation field of plain annotations. It is told
                // apart from them by PrireNorArtifactType, since ArtifactType is not set in this
                // branch.
                xpdlArtifact.TextAnnotation = formattedArtifact.Text;
                xpdlArtifact.PrireNorArtifactType = BusinessEntities.XPDL.PrireNorArtifactType.FormattedText;
                xpdlArtifact.PrireNorArtifactTypeSpecified = true;

                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }

            // CUSTOM ARTIFACT BPMN 1.2 PRIRENOR
            else if (!this._xpdlCompliant && artifact is CustomArtifact)
            {
                CustomArtifact customArtifact = (CustomArtifact)artifact;

                xpdlArtifact.PrireNorArtifactType = BusinessEntities.XPDL.PrireNorArtifactType.Custom;
                xpdlArtifact.Name = artifact.Name;
                xpdlArtifact.PrireNorArtifactTypeSpecified = true;
                // The custom type is recorded by its id converted to a string, next to the
                // artifact's Name and tool-specific type.
                xpdlArtifact.CustomArtifactTypeId = customArtifact.CustomArtifactTypeId.ToString();
                
                // Adds the artifact
                xpdlArtifacts.Add(xpdlArtifact);
            }
        }

        /// <summary>
        /// Gets a BPMN element graphics info.
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>The element's graphics info</returns>
        private NodeGraphicsInfo getElementGraphicsInfo(GraphicalElement element)
        {
            // One node graphics record serves activities and artifacts alike. Width, height and
            // both coordinates have their Specified flags set to true, so they are marked for
            // output even when their value is zero.
            NodeGraphicsInfo graphicsInfo = new NodeGraphicsInfo();

            // Every record is tagged with PrireNorToolId, in compliant and non-compliant mode
            // alike.
            graphicsInfo.ToolId = PrireNorToolId;

            // Graphics visibility
            graphicsInfo.IsVisible = true;

            // Size
            graphicsInfo.Width = element.GraphicalProperties.Width;
            graphicsInfo.WidthSpecified = true;
            
            graphicsInfo.Height = element.GraphicalProperties.Height;
            graphicsInfo.HeightSpecified = true;

            // Colors
            graphicsInfo.BorderColor = element.GraphicalProperties.BorderColor.ToArgb().ToString();
            // ToArgb packs alpha, red, green and blue into one signed 32-bit integer, written in
            // decimal. Opaque white (0xFFFFFFFF) becomes "-1" and opaque black (0xFF000000)
            // becomes "-16777216". Any colour with alpha below 128 gives a non-negative number.
            graphicsInfo.FillColor = element.GraphicalProperties.BackgroundColor.ToArgb().ToString();
            graphicsInfo.BorderVisible = element.GraphicalProperties.BorderVisible;
            
            // Formatting
            graphicsInfo.Formatting = this.createFormatting(element.GraphicalProperties.Formatting);

            // In case of component is a subprocess, also information of
            // the expanded TAB state.
            if (element is SubProcess)
            {
                // Only subprocesses receive the expanded flag and expanded size, each with its
                // Specified flag. For every other element these fields and flags stay unset.
                graphicsInfo.Expanded = element.GraphicalProperties.Expanded;
                graphicsInfo.ExpandedSpecified = true;

                graphicsInfo.ExpandedWidth = element.GraphicalProperties.ExpandedWidth; 
                graphicsInfo.ExpandedWidthSpecified = true;

                graphicsInfo.ExpandedHeight = element.GraphicalProperties.ExpandedHeight;
                graphicsInfo.ExpandedHeightSpecified = true;
            }

            // Coordinates
            Coordinates coordinates = new Coordinates();

            // The element's position becomes a single Coordinates entry; connectors instead get
            // one entry per point in getConnectingObjectGraphicInfo.
            coordinates.XCoordinate = element.GraphicalProperties.X;
            coordinates.XCoordinateSpecified = true;

            coordinates.YCoordinate = element.GraphicalProperties.Y;
            coordinates.YCoordinateSpecified = true;
            
            graphicsInfo.Coordinates = coordinates;

            return graphicsInfo;
        }

        /// <summary>
        /// Gets a BPMN connecting object graphic info.
        /// </summary>
        /// <param name="connObject">The connecting object</param>
        /// <returns>The connecting object's graphics info</returns>
        private ConnectorGraphicsInfo getConnectingObjectGraphicInfo(ConnectingObject connObject)
        {
            // Connector graphics carry colour, ports, formatting and the full list of points.
            // Unlike node graphics, they set no size, fill colour or visibility.
            ConnectorGraphicsInfo connGraphicInfo = new ConnectorGraphicsInfo();

            connGraphicInfo.ToolId = PrireNorToolId;
            
            // Colors
            connGraphicInfo.BorderColor = connObject.GraphicalProperties.BorderColor.ToArgb().ToString();
            
            // Connection ports
            connGraphicInfo.FromPort = connObject.SourcePort;
            connGraphicInfo.ToPort = connObject.TargetPort;

            // Set the default formatting info
            connGraphicInfo.Formatting = this.createFormatting(connObject.GraphicalProperties.Formatting);
           
            // Coordinates
            ArrayList coordinatesList = new ArrayList();

            // Points are copied in their existing order, one Coordinates per point with both
            // Specified flags set, so a connector with four points yields four entries. An empty
            // Points collection yields an empty array rather than null.
            foreach (PointF point in connObject.Points)
            {
                Coordinates coordinates = new Coordinates();

                coordinates.XCoordinate = point.X;
                coordinates.XCoordinateSpecified = true;

                coordinates.YCoordinate = point.Y;
                coordinates.YCoordinateSpecified = true;

                coordinatesList.Add(coordinates);
            }

            // ToArray with typeof(Coordinates) builds a real Coordinates[] that the cast accepts.
            // The parameterless overload would return object[], and this cast would then fail.
            connGraphicInfo.Coordinates = (Coordinates[])coordinatesList.ToArray(typeof(Coordinates));

            return connGraphicInfo;
        }

        /// <summary>
        /// Adds the corresponding groups to the input XPDL Diagram element.
        /// </summary>
        /// <param name="diagram">The diagram</param>
        /// <param name="xpdlArtifacts">The arraylist of XPDL artifacts</param>
        private void createGroups(BusinessProcessDiagram diagram, ArrayList xpdlArtifacts)
        {
            // Each group goes through createArtifact's Group branch and ends up in xpdlArtifacts
            // with ArtifactType Group. The other list arguments are passed as null.
            foreach (Group group in diagram.Groups)
            {
                this.createArtifact(group, null, null, null, null, null, xpdlArtifacts);
            }
        }

        #endregion
    }
}
