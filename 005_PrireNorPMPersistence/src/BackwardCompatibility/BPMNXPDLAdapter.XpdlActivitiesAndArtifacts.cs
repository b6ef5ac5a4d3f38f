/*
 * Converts in-memory BPMN diagram elements into XPDL 2.2 serialization objects, as the
 * BPMN-to-XPDL half of the BPMNXPDLAdapter partial class. createActivity fills an XPDL activity
 * supplied by the caller from a task, event or gateway, using getTrigger and the
 * Get*Implementation helpers for trigger and message details, and then attaches node graphics to
 * it. createArtifact builds one XPDL artifact and appends it to the caller's xpdlArtifacts list,
 * and createGroups sends every diagram group through it. getElementGraphicsInfo and
 * getConnectingObjectGraphicInfo copy size, colour, position and bend-point data into XPDL
 * graphics records, each tagged with the shared PrireNorToolId.
 */
using System.Collections;
using xpdl = PrireNor.PM.BusinessEntities.XPDL;
using bpmnx = PrireNor.PM.BusinessEntities.BPMN;
using System.Drawing;

namespace PrireNor.PM.Persistence.BackwardCompatibility
{
    public partial class BPMNXPDLAdapter
    {
        #region BPMN To XPDL
        /// <summary>
        /// Fills the given XPDL activity in place rather than returning a new one, so the caller
        /// must already have created it and set its identity. The runtime type of the element picks
        /// the branch: a task becomes an Implementation wrapping a Task, an event becomes an Event,
        /// and a gateway becomes a Route.
        /// </summary>
        private void createActivity(bpmnx.FlowObject element, xpdl.Activity activity)
        {
            if (element is bpmnx.Task)
            {
                bpmnx.Task task = element as bpmnx.Task;
                // The XPDL shape nests the task kind two levels down: activity.ActivityItem holds
                // an Implementation, whose Item holds a Task, whose Item holds the concrete task
                // kind.
                xpdl.Implementation implementation = new xpdl.Implementation();
                PrireNor.PM.BusinessEntities.XPDL22.Task t=new PrireNor.PM.BusinessEntities.XPDL22.Task();
                // Each bool is paired with a Specified flag, following the XmlSerializer
                // convention that an optional attribute is written only when its Specified flag is
                // true. A task that is not for compensation therefore leaves both untouched, and
                // the attribute is left out of the output.
                if (task.IsForCompensation)
                {
                    activity.IsForCompensation = true;
                    activity.IsForCompensationSpecified = true;
                }
                switch (task.TaskType)
                {
                    case bpmnx.TaskType.PhysicalTask: t.Item = new xpdl.TaskManual(); break;
                    case bpmnx.TaskType.ReferenceTask: t.Item = new xpdl.TaskReference();
                        // The TaskType value alone is not enough to read TaskRef, so the runtime
                        // type is checked before the cast. A reference task with no TaskRef still
                        // gets an empty TaskReference.
                        if (element is bpmnx.ReferenceTask && ((bpmnx.ReferenceTask)element).TaskRef != null)
                        {
                            //Process Manager specification
                            ((xpdl.TaskReference)t.Item).TaskRef = ((bpmnx.ReferenceTask)element).TaskRef.Id.ToString();
                        }
                        break;
                    case bpmnx.TaskType.ScriptTask: t.Item = new xpdl.TaskScript(); break;
                    case bpmnx.TaskType.ReceiveTask: t.Item = new PrireNor.PM.BusinessEntities.XPDL22.TaskReceive(); break;
                    case bpmnx.TaskType.UserTask: t.Item = new PrireNor.PM.BusinessEntities.XPDL22.TaskUser(); break;
                    case bpmnx.TaskType.SendTask: t.Item = new PrireNor.PM.BusinessEntities.XPDL22.TaskSend(); break;
                    case bpmnx.TaskType.ServiceTask: t.Item = new xpdl.TaskService(); break;
                    // An unlisted task type leaves t.Item null, but the Task is still wrapped and
                    // assigned below, so the activity is still marked as a task.
                    default: break;
                }
                implementation.Item = t;
                activity.ActivityItem = implementation;
            }
            else if (element is bpmnx.Event)
            {
                bpmnx.Event eventActivity = element as bpmnx.Event;
                PrireNor.PM.BusinessEntities.XPDL22.Event ev = new PrireNor.PM.BusinessEntities.XPDL22.Event();
                switch (eventActivity.EventType)
                {
                    case bpmnx.EventType.StartEvent:
                        xpdl.StartEvent start = new xpdl.StartEvent();
                        bpmnx.StartEvent startEvent = eventActivity as bpmnx.StartEvent;
                        // The trigger collection reports one EventDetailType for the event as a
                        // whole. A type that is not listed here, such as LinkEvent on a start
                        // event, leaves start.Trigger at its default value and sets no Item.
                        switch (startEvent.Trigger.EventDetailType)
                        {
                            case bpmnx.EventDetailType.NoneEvent:
                                start.Trigger = xpdl.StartEventTrigger.None;
                                break;
                            case bpmnx.EventDetailType.MessageEvent:
                                start.Trigger=xpdl.StartEventTrigger.Message;
                                // For a single-detail trigger, only the first entry of the
                                // collection is converted, so the collection must hold at least
                                // one detail whenever the type is not NoneEvent.
                                start.Item=getTrigger(startEvent.Trigger[0]);
                                // The cast requires the first detail to be a MessageEventDetail.
                                // The message's implementation is converted separately from the
                                // trigger payload.
                                start.Implementation= GetStartImplementation(((bpmnx.MessageEventDetail)startEvent.Trigger[0]).Implementation);
                                break;
                            case bpmnx.EventDetailType.TimerEvent:
                                start.Trigger=xpdl.StartEventTrigger.Timer;
                                start.Item=getTrigger(startEvent.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.ConditionalEvent:
                                start.Trigger=xpdl.StartEventTrigger.Conditional;
                                start.Item=getTrigger(startEvent.Trigger[0]);
                                break; 
                            case bpmnx.EventDetailType.SignalEvent:
                                start.Trigger=xpdl.StartEventTrigger.Signal;
                                start.Item=getTrigger(startEvent.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.MultipleEvent:
                                start.Trigger = xpdl.StartEventTrigger.Multiple;
                                xpdl.TriggerMultiple multiple = new xpdl.TriggerMultiple();
                                // Each detail kind has a single slot in TriggerMultiple, so if two
                                // details share a kind, the later one overwrites the earlier. For
                                // example, two timer details leave only the second timer in
                                // TriggerTimer.
                                foreach (bpmnx.EventDetail detail in startEvent.Trigger)
                                {
                                    if (detail is bpmnx.MessageEventDetail)
                                    {
                                        // The `as` cast gives null when getTrigger returns some
                                        // other type, so that slot is cleared rather than
                                        // throwing.
                                        multiple.TriggerResultMessage = getTrigger(detail) as xpdl.TriggerResultMessage;
                                    }
                                    if (detail is bpmnx.TimerEventDetail)
                                    {
                                        multiple.TriggerTimer = getTrigger(detail) as xpdl.TriggerTimer;
                                    }
                                    if (detail is bpmnx.ConditionalEventDetail)
                                    {
                                        // Details that match none of these four checks, for
                                        // example an error detail, add nothing to the multiple
                                        // trigger.
                                        multiple.TriggerRule = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.TriggerRule;
                                    }
                                    if (detail is bpmnx.SignalEventDetail)
                                    {
                                        multiple.TriggerResultSignal = getTrigger(detail) as xpdl.TriggerResultSignal;
                                    }
                                }
                                start.Item = multiple;
                                break;
                        }
                        ev.Item = start;
                        break;
                    case bpmnx.EventType.IntermediateEvent:
                        xpdl.IntermediateEvent intermediate = new xpdl.IntermediateEvent();
                        bpmnx.IntermediateEvent ie = eventActivity as bpmnx.IntermediateEvent;
                        // Target is the activity the event is attached to, and it is stored by its
                        // id string. A missing target leaves the XPDL attribute unset.
                        if (ie.Target != null)
                        {
                            intermediate.Target = ie.Target.Id.ToString();
                        }
                        // Same Specified pattern: a detached event writes no IsAttached attribute
                        // at all, rather than writing false.
                        if (ie.IsAttached)
                        {
                            intermediate.IsAttached = true;
                            intermediate.IsAttachedSpecified = true;
                        }
                        // Covers more detail types than the start event does, because intermediate
                        // events can also catch or throw link, error, cancel and compensation.
                        switch (ie.Trigger.EventDetailType)
                        {
                            case bpmnx.EventDetailType.NoneEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.None;
                                break;
                            case bpmnx.EventDetailType.MessageEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Message;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                // As with the start event, the first detail must be a
                                // MessageEventDetail, or this cast throws.
                                intermediate.Implementation = GetIntermediateImplementation(((bpmnx.MessageEventDetail)ie.Trigger[0]).Implementation);
                                break;
                            case bpmnx.EventDetailType.TimerEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Timer;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.LinkEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Link;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;                             
                            case bpmnx.EventDetailType.ErrorEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Error;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.CancelEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Cancel;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.CompensateEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Compensation;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.ConditionalEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Conditional;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.SignalEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Signal;
                                intermediate.Item = getTrigger(ie.Trigger[0]);
                                break;
                            case bpmnx.EventDetailType.MultipleEvent:
                                intermediate.Trigger = xpdl.IntermediateEventTrigger.Multiple;
                                xpdl.TriggerIntermediateMultiple multiple = new xpdl.TriggerIntermediateMultiple();
                                // The else-if chain tests each detail against one kind at a time.
                                // Link, cancel and none details match no branch and are dropped
                                // from the multiple trigger. A repeated kind keeps only its last
                                // occurrence.
                                foreach (bpmnx.EventDetail detail in ie.Trigger)
                                {
                                    if (detail is bpmnx.MessageEventDetail)
                                    {
                                        multiple.TriggerResultMessage = getTrigger(detail) as xpdl.TriggerResultMessage;
                                    }
                                    else if (detail is bpmnx.TimerEventDetail)
                                    {
                                        multiple.TriggerTimer = getTrigger(detail) as xpdl.TriggerTimer;
                                    }
                                    else if (detail is bpmnx.ErrorEventDetail)
                                    {
                                        // Error and compensation slots exist only on the
                                        // intermediate multiple type, not on the start-event
                                        // TriggerMultiple.
                                        multiple.ResultError = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.ResultError;
                                    }
                                    else if (detail is bpmnx.CompensateEventDetail)
                                    {
                                        multiple.TriggerResultCompensation = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
                                    }
                                    else if (detail is bpmnx.ConditionalEventDetail)
                                    {
                                        multiple.TriggerConditional = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
                                    }
                                    else if (detail is bpmnx.SignalEventDetail)
                                    {
                                        multiple.TriggerResultSignal = getTrigger(detail) as xpdl.TriggerResultSignal;
                                    }
                                }
                                // IsThrowSpecified follows IsThrow, so a throwing multiple event
                                // writes IsThrow="true", and a catching one leaves the attribute
                                // out instead of writing false.
                                multiple.IsThrow = ie.IsThrow;
                                multiple.IsThrowSpecified = ie.IsThrow;
                                intermediate.Item = multiple;
                                break;
                        }
                        ev.Item = intermediate;
                        break;
                    case bpmnx.EventType.EndEvent:
                        PrireNor.PM.BusinessEntities.XPDL22.EndEvent endEvent = new PrireNor.PM.BusinessEntities.XPDL22.EndEvent();
                        bpmnx.EndEvent end = eventActivity as bpmnx.EndEvent;
                        // End events carry a Result collection instead of a Trigger, but it is
                        // read the same way: its EventDetailType picks the case, and its first
                        // entry supplies the payload.
                        switch (end.Result.EventDetailType)
                        {
                            case bpmnx.EventDetailType.NoneEvent:
                                endEvent.Result = xpdl.EndEventResult.None;
                                //No extended attribute
                                break;
                            case bpmnx.EventDetailType.MessageEvent:
                                endEvent.Result = xpdl.EndEventResult.Message;
                                endEvent.Item = getTrigger(end.Result[0]);
                                // The first result detail must be a MessageEventDetail for this
                                // cast to succeed.
                                endEvent.Implementation = GetEndImplementation(((bpmnx.MessageEventDetail)end.Result[0]).Implementation);
                                break;
                            case bpmnx.EventDetailType.ErrorEvent:
                                endEvent.Result = xpdl.EndEventResult.Error;
                                endEvent.Item = getTrigger(end.Result[0]);
                                break;                            
                            case bpmnx.EventDetailType.CancelEvent:
                                endEvent.Result = xpdl.EndEventResult.Cancel;
                                endEvent.Item = getTrigger(end.Result[0]);
                                break;
                            case bpmnx.EventDetailType.TerminateEvent:
                                endEvent.Result = xpdl.EndEventResult.Terminate;
                                // Terminate gets an Item from getTrigger like the other typed
                                // results. Only the None case is left without one.
                                endEvent.Item = getTrigger(end.Result[0]);
                                break;
                            case bpmnx.EventDetailType.CompensateEvent:
                                endEvent.Result = xpdl.EndEventResult.Compensation;
                                endEvent.Item = getTrigger(end.Result[0]);
                                break;
                            case bpmnx.EventDetailType.SignalEvent:
                                endEvent.Result = xpdl.EndEventResult.Signal;
                                endEvent.Item = getTrigger(end.Result[0]);
                                break;
                            case bpmnx.EventDetailType.MultipleEvent:
                                endEvent.Result = xpdl.EndEventResult.Multiple;
                                xpdl.ResultMultiple multiple = new xpdl.ResultMultiple();
                                // Only message, error, compensation and signal details have a slot
                                // in ResultMultiple. Any other detail kind in the collection is
                                // skipped.
                                foreach (bpmnx.EventDetail detail in end.Result)
                                {
                                    if (detail is bpmnx.MessageEventDetail)
                                    {
                                        multiple.TriggerResultMessage = getTrigger(detail) as xpdl.TriggerResultMessage;
                                    }
                                    else if (detail is bpmnx.ErrorEventDetail)
                                    {
                                        multiple.ResultError = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.ResultError;
                                    }
                                    else if (detail is bpmnx.CompensateEventDetail)
                                    {
                                        multiple.TriggerResultCompensation = getTrigger(detail) as PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
                                    }
                                    else if (detail is bpmnx.SignalEventDetail)
                                    {
                                        multiple.TriggerResultSignal = getTrigger(detail) as xpdl.TriggerResultSignal;
                                    }
                                }
                                endEvent.Item = multiple;
                                break;
                        }
                        ev.Item = endEvent;
                        break;
                }
                // Set after the switch, so an unlisted EventType still gives the activity an empty
                // Event.
                activity.ActivityItem = ev;
            }
            else if (element is bpmnx.Gateway)
            {
                // A direct cast is used here, so a GatewayType value that disagrees with the
                // runtime class shows up as an InvalidCastException in the inner casts below.
                bpmnx.Gateway gateway = (bpmnx.Gateway)element;
                xpdl.Route route = new xpdl.Route();
                switch (gateway.GatewayType)
                {
                    case bpmnx.GatewayType.ExclusiveGateway:
                        bpmnx.ExclusiveGateway exclusive = (bpmnx.ExclusiveGateway)gateway;
                        // An ExclusiveType outside these two cases leaves route.GatewayType at its
                        // default value.
                        switch (exclusive.ExclusiveType)
                        {
                            case bpmnx.ExclusiveType.DataBased:
                                route.GatewayType=xpdl.RouteGatewayType.DataBased;
                                // MarkerVisible exists only on data-based gateways and Instantiate
                                // only on event-based ones, so each is read through its own
                                // subclass cast.
                                route.MarkerVisible = ((bpmnx.DataBasedGateway)exclusive).MarkerVisible;
                                break;
                            case bpmnx.ExclusiveType.EventBased:
                                route.GatewayType=xpdl.RouteGatewayType.EventBased;
                                route.Instantiate = ((bpmnx.EventBasedGateway)exclusive).Instantiate;
                                break;
                        }
                        break;
                    case bpmnx.GatewayType.InclusiveGateway: 
                        route.GatewayType=xpdl.RouteGatewayType.Inclusive;
                        break;
                    case bpmnx.GatewayType.ParallelGateway: 
                        route.GatewayType=xpdl.RouteGatewayType.Parallel;
                        break;
                    case bpmnx.GatewayType.ComplexGateway: 
                        route.GatewayType=xpdl.RouteGatewayType.Complex;
                        // Each complex-gateway condition is copied as its raw expression text, and
                        // only when present. A missing condition leaves the Route property unset.
                        if (((bpmnx.ComplexGateway)gateway).IncomingCondition != null)
                        {
                            route.IncomingCondition = ((bpmnx.ComplexGateway)gateway).IncomingCondition.ExpressionBody;
                        }
                        if (((bpmnx.ComplexGateway)gateway).OutgoingCondition != null)
                        {
                            route.OutgoingCondition = ((bpmnx.ComplexGateway)gateway).OutgoingCondition.ExpressionBody;
                        }
                        break;
                }
                // A gateway type outside the switch still produces an empty Route.
                activity.ActivityItem = route;
            }
            //Graphical properties are mandatory
            activity.NodeGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfos();
            // This runs for every element, including one that is neither task, event nor gateway
            // and so has no ActivityItem. The single-entry array holds only this tool's graphics
            // record.
            activity.NodeGraphicsInfos.NodeGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo[1] { getElementGraphicsInfo(element) };
        }

        /// <summary>
        /// Builds one XPDL artifact from a BPMN artifact and appends it to xpdlArtifacts. The body
        /// adds to that list only, so callers may pass null for the other list arguments, as
        /// createGroups does. An artifact that matches no branch is built but never added, so it is
        /// dropped from the output.
        /// </summary>
        private void createArtifact(bpmnx.Artifact artifact, ArrayList processActivities,
            ArrayList activitySets, ArrayList transitions, ArrayList xpdlMessageFlows, ArrayList xpdlAssociations, ArrayList xpdlArtifacts)
        {

            PrireNor.PM.BusinessEntities.XPDL22.Artifact arte = new PrireNor.PM.BusinessEntities.XPDL22.Artifact();

            // The artifact keeps its BPMN id as a string, and the nested Group and DataObject
            // records below reuse the same id.
            arte.Id = artifact.Id.ToString();
            arte.NodeGraphicsInfos = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfos(); ;
            arte.NodeGraphicsInfos.NodeGraphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo[1] { getElementGraphicsInfo(artifact) };
            // Replaces the Formatting that getElementGraphicsInfo already set with a new
            // createFormatting result built from the artifact's own formatting.
            arte.NodeGraphicsInfos.NodeGraphicsInfo[0].Formatting = createFormatting(((bpmnx.GraphicalElement)artifact).GraphicalProperties.Formatting);
            // A Documentation object is always created, even when the artifact has no
            // documentation, so the element is present with whatever value Documentation holds.
            arte.Documentation = new xpdl.Documentation();
            arte.Documentation.Value = artifact.Documentation;
            // GroupName is filled from BAName for every artifact kind, not just groups.
            arte.GroupName = artifact.BAName;


            //Storing elements
            if (artifact is bpmnx.Group)
            {
                bpmnx.Group group = artifact as bpmnx.Group;
                arte.Name = group.Name;
                // The group record repeats the artifact's id and name, so both the outer artifact
                // and its Group element carry the same identity.
                arte.Group = new PrireNor.PM.BusinessEntities.XPDL22.Group();
                arte.Group.Id = arte.Id;
                arte.Group.Name = group.Name;
                arte.ArtifactType = xpdl.ArtifactType.Group; //Group
                xpdlArtifacts.Add(arte);
            }
            else if (artifact is bpmnx.Annotation)
            {
                bpmnx.Annotation annotation = artifact as bpmnx.Annotation;
                arte.TextAnnotation = annotation.Text;
                arte.ArtifactType = xpdl.ArtifactType.TextAnnotation; //TextAnnotation
                xpdlArtifacts.Add(arte);
            }
            else if (artifact is bpmnx.DataObject)
            {
                bpmnx.DataObject dataObject = artifact as bpmnx.DataObject;
                // The data object copies its id, name and state. Since dataObject is the same
                // object as artifact, its id matches arte.Id.
                arte.DataObject = new PrireNor.PM.BusinessEntities.XPDL22.DataObject();
                arte.DataObject.Id = dataObject.Id.ToString();
                arte.DataObject.Name = dataObject.Name;
                arte.DataObject.State = dataObject.State;
                arte.ArtifactType = xpdl.ArtifactType.DataObject; //DataObject
                xpdlArtifacts.Add(arte);
            }
            else if(_xpdlCompliant==false && artifact is bpmnx.ImageArtifact)
            {
                // This branch and the three after it cover PrireNor-only artifact kinds. They are
                // written only when _xpdlCompliant is false. When it is true, these artifacts fall
                // through every branch and are left out of the output.
                arte.Name = artifact.Name;
                arte.PrireNorArtifactType = xpdl.PrireNorArtifactType.ImageArtifact;
                arte.PrireNorArtifactTypeSpecified = true;
                xpdlArtifacts.Add(arte);
            }
            else if (_xpdlCompliant == false && artifact is bpmnx.HeaderArtifact)
            {
                // A header artifact stores no name or text of its own. Only its type marker and
                // the shared geometry, documentation and GroupName are written.
                arte.PrireNorArtifactType = xpdl.PrireNorArtifactType.HeaderArtifact;
                arte.PrireNorArtifactTypeSpecified = true;
                xpdlArtifacts.Add(arte);
            }
            else if (_xpdlCompliant==false && artifact is bpmnx.FormattedTextArtifact)
            {
                bpmnx.FormattedTextArtifact formatted = (bpmnx.FormattedTextArtifact)artifact;
                // Formatted text goes in the plain TextAnnotation field. The PrireNor artifact
                // type is what tells it apart from an ordinary annotation when it is read back.
                arte.TextAnnotation = formatted.Text;
                arte.PrireNorArtifactType = xpdl.PrireNorArtifactType.FormattedTextArtifact;
                arte.PrireNorArtifactTypeSpecified = true;
                xpdlArtifacts.Add(arte);
            }
            else if (_xpdlCompliant==false && artifact is bpmnx.CustomArtifact)
            {
                // A direct cast is used since the type test above has already matched.
                bpmnx.CustomArtifact artifactCustom = (bpmnx.CustomArtifact)artifact;
                arte.PrireNorArtifactType = xpdl.PrireNorArtifactType.CustomArtifact;
                arte.Name = artifact.Name;
                arte.PrireNorArtifactTypeSpecified = true;
                // The custom type id is written as a string, so the reader side must parse it
                // back.
                arte.CustomArtifactTypeId = artifactCustom.CustomArtifactTypeId.ToString();
                xpdlArtifacts.Add(arte);
            }
        }

        /// <summary>
        /// Gets a NodeGraphicsInfo for a node
        /// </summary>
        /// <param name="element">The element to get its GraphicalInfo</param>
        /// <returns>XPDL NodeGraphicsInfo</returns>
        private PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo getElementGraphicsInfo(bpmnx.GraphicalElement element)
        {
            // Builds one node graphics record from the element's GraphicalProperties.
            // createActivity and createArtifact each wrap it in a single-entry NodeGraphicsInfos.
            // Every numeric field is paired with its Specified flag set to true, so width, height
            // and coordinates are always serialized.
            PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo graphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.NodeGraphicsInfo();
            // PrireNorToolId marks the record as written by this tool, so the reading side can
            // tell it apart from graphics written by other tools.
            graphicsInfo.ToolId = PrireNorToolId;
            graphicsInfo.IsVisible = true;
            graphicsInfo.Width = element.GraphicalProperties.Width;
            graphicsInfo.WidthSpecified = true;
            graphicsInfo.Height = element.GraphicalProperties.Height;
            graphicsInfo.HeightSpecified = true;
            // Colours are stored as the signed decimal string of Color.ToArgb. For example, opaque
            // red (A=255, R=255, G=0, B=0) is 0xFFFF0000, which is written as "-65536".
            graphicsInfo.BorderColor = element.GraphicalProperties.BorderColor.ToArgb().ToString();
            graphicsInfo.FillColor = element.GraphicalProperties.BackgroundColor.ToArgb().ToString();
            graphicsInfo.Formatting = createFormatting(element.GraphicalProperties.Formatting);


            // Expanded state and expanded size are written only for subprocesses. Other nodes
            // leave these attributes unspecified.
            if (element is bpmnx.SubProcess)
            {
                graphicsInfo.Expanded = element.GraphicalProperties.Expanded;
                graphicsInfo.ExpandedSpecified = true;
                graphicsInfo.ExpandedWidth  = element.GraphicalProperties.ExpandedWidth;
                graphicsInfo.ExpandedWidthSpecified = true;
                graphicsInfo.ExpandedHeight = element.GraphicalProperties.ExpandedHeight;
                graphicsInfo.ExpandedHeightSpecified = true;
            }

            // The node position is stored as a single XPDL coordinate taken from
            // GraphicalProperties X and Y.
            xpdl.Coordinates coordinates = new xpdl.Coordinates();
            coordinates.XCoordinate = element.GraphicalProperties.X;
            coordinates.XCoordinateSpecified = true;
            coordinates.YCoordinate = element.GraphicalProperties.Y;
            coordinates.YCoordinateSpecified = true;
            graphicsInfo.Coordinates = coordinates;

            return graphicsInfo;
        }

        /// <summary>
        /// Gets a ConnectorGraphicsInfo for an edge
        /// </summary>
        /// <param name="connObject">The connecting object</param>
        /// <returns>XPDL ConnectorGraphicsInfo</returns>
        private PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo getConnectingObjectGraphicInfo(bpmnx.ConnectingObject connObject)
        {
            // Builds one edge graphics record: border colour, the source and target port values,
            // formatting, and the full bend-point path.
            PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo graphicsInfo = new PrireNor.PM.BusinessEntities.XPDL22.ConnectorGraphicsInfo();
            graphicsInfo.ToolId = PrireNorToolId;
            graphicsInfo.BorderColor = connObject.GraphicalProperties.BorderColor.ToArgb().ToString();
            // Ports are copied as they stand from the connecting object, without conversion.
            graphicsInfo.FromPort = connObject.SourcePort;
            graphicsInfo.ToPort = connObject.TargetPort;
            graphicsInfo.Formatting = createFormatting(connObject.GraphicalProperties.Formatting);
            // Each PointF in Points becomes one Coordinates entry, in the same order. For example,
            // a connector with points (10,20) and (50,20) yields two entries with X=10, Y=20 and
            // X=50, Y=20.
            ArrayList coordinates = new ArrayList();
            foreach (PointF point in connObject.Points)
            {
                xpdl.Coordinates coord = new xpdl.Coordinates();
                coord.XCoordinate = point.X;
                coord.XCoordinateSpecified = true;
                coord.YCoordinate = point.Y;
                coord.YCoordinateSpecified = true;
                coordinates.Add(coord);
            }
            // ToArray with the element type gives a typed array. An empty Points collection yields
            // an empty array, not null.
            graphicsInfo.Coordinates = (xpdl.Coordinates[])coordinates.ToArray(typeof(xpdl.Coordinates));
            return graphicsInfo;
        }

        /// <summary>
        /// Adds an XPDL artifact for each group of the diagram
        /// </summary>
        /// <param name="diagram">The business process diagram</param>
        /// <param name="xpdlArtifacts">The ArrayList to add the new xpdl artifact</param>
        private void createGroups(bpmnx.BusinessProcessDiagram diagram, ArrayList xpdlArtifacts)
        {
            // Groups are read from the diagram's Groups collection and converted here through
            // createArtifact.
            foreach (bpmnx.Group group in diagram.Groups)
            {
                // Only xpdlArtifacts is passed, since the group branch of createArtifact adds to
                // that list alone.
                createArtifact(group, null, null, null, null, null, xpdlArtifacts);
            }
        }
        #endregion
    }
}
