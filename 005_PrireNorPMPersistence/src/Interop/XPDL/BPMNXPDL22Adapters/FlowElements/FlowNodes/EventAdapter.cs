/*
 * Converts BPMN events to and from XPDL 2.2 activities by handing the work to concrete event
 * adapters taken from ConcreteEventAdapterFactory. Persisting casts the flow node to Event and
 * picks the adapter by the event's runtime class. Loading first classifies the XPDL event as
 * CatchEvent or ThrowEvent and picks the adapter by that class. After loading, AssociateElements
 * links each boundary event to the activity it is attached to, then lets every concrete adapter
 * resolve its own references over the same element list. The static GetBpmnEventTypeFromXpdl
 * applies the same classification but reports an EventType value instead of a class.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using Activity = PrireNor.PM.BusinessEntities.BPMN20.Activity;
using TriggerIntermediateMultiple = PrireNor.PM.BusinessEntities.XPDL.TriggerIntermediateMultiple;
using TriggerResultLink = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink;
using TriggerResultMessage = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
using TriggerResultSignal = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;
using IntermediateEventTrigger = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger;
using TriggerResultLinkCatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLinkCatchThrow;
using TriggerResultMessageCatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessageCatchThrow;
using TriggerResultSignalCatchThrow = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignalCatchThrow;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes
{
    internal class EventAdapter : IConcreteFlowNodeAdapter
    {
        /// <summary>
        /// Single source of concrete event adapters for the persist, load and cross-reference
        /// passes; it is supplied through the constructor.
        /// </summary>
        private readonly ConcreteEventAdapterFactory _concreteEventAdapterFactory;

        public EventAdapter(ConcreteEventAdapterFactory concreteEventAdapterFactory)
        {
            _concreteEventAdapterFactory = concreteEventAdapterFactory;
        }

        /// <summary>
        /// Persists the concrete flow node.
        /// </summary>
        /// <param name="bpmnFlowNode">The BPMN flow node.</param>
        /// <param name="persistedActivity">The persisted activity.</param>
        /// <param name="flowElementAdapter">The flow element adapter.</param>
        public void PersistConcreteFlowNodeProperties(FlowNode bpmnFlowNode, XpdlPersistedActivity persistedActivity, FlowElementAdapter flowElementAdapter)
        {
            // Validate flow node
            Event bpmnEvent = UtilCommon.CastTo<Event>(bpmnFlowNode);

            // Persist
            PersistEvent(bpmnEvent, persistedActivity);
        }

        private void PersistEvent(Event bpmnEvent, XpdlPersistedActivity persistedActivity)
        {
            // The lookup key is bpmnEvent.GetType(), the runtime subclass, so the adapter is
            // chosen by the concrete event class rather than by the declared Event type.
            IConcreteEventAdapter conrecteAdapter =
                    _concreteEventAdapterFactory.GetAdapterFromBpmn(bpmnEvent.GetType());
                conrecteAdapter.PersistConcreteEventProperties(bpmnEvent, persistedActivity);
        }


        /// <summary>
        /// Loads the concrete flow node.
        /// </summary>
        /// <param name="xpdlActivity">The XPDL activity.</param>
        /// <param name="allElements">All elements.</param>
        /// <param name="flowElementAdapter">The flow element adapter.</param>
        /// <param name="diagramId">Diagram Id where the element was included</param>
        /// <returns></returns>
        public FlowNode LoadConcreteFlowNode(XPDL22.Activity xpdlActivity, XpdlPersistedActivityCollection allElements, FlowElementAdapter flowElementAdapter, Guid diagramId)
        {
            // The flow element adapter and the diagram id are not passed on; loading an event
            // depends only on the XPDL activity and the collection of persisted activities.
            return LoadEvent(xpdlActivity, allElements);
        }

        private Event LoadEvent(XPDL22.Activity xpdlActivity, XpdlPersistedActivityCollection allElements)
        {
            // ActivityItem is expected to hold an XPDL Event; its Type (start, end or
            // intermediate) drives the classification below.
            var xpdlEvent = UtilCommon.CastTo<XPDL22.Event>(xpdlActivity.ActivityItem);
            var bpmnEventType = GetBpmnTypeFromXpdl(xpdlEvent);
            // Only the CatchEvent or ThrowEvent class is decided here; the concrete adapter chosen
            // for that class builds the actual BPMN event.
            IConcreteEventAdapter conrecteAdapter = _concreteEventAdapterFactory.GetAdapterFromBpmnEvent(bpmnEventType);
            var bpmnEvent = conrecteAdapter.LoadConcreteEvent(xpdlActivity, allElements);
            return bpmnEvent;
        }

        /// <summary>
        /// Associates the events cross reference.
        /// </summary>
        /// <param name="flowElements"></param>
        public void AssociateElements(List<FlowElement> flowElements)
        {
            // FindAll builds a separate list, and the foreach with BoundaryEvent as its loop type
            // casts each match.
            var boundaryEvents = flowElements.FindAll(boundaryEvent => boundaryEvent is BoundaryEvent);
            foreach (BoundaryEvent boundaryEvent in boundaryEvents)
            {
                // Boundary events with no AttachedToRef name are skipped and keep whatever
                // AttachedToRefActivity they already had.
                if (boundaryEvent.AttachedToRef == null || String.IsNullOrEmpty(boundaryEvent.AttachedToRef.Name))
                    continue;
                // AttachedToRef.Name is compared as text, ordinal and case-sensitive, with each
                // element's Guid.ToString(), which uses the default lowercase hyphenated form. A
                // name written in upper case or wrapped in braces finds no match and leaves the
                // event unattached. The first match is cast to Activity, and that cast throws
                // InvalidCastException if the element is not an Activity.
                var activity = flowElements.Find(flowElement => boundaryEvent.AttachedToRef.Name == flowElement.Id.ToString());
                if (activity != null)
                    boundaryEvent.AttachedToRefActivity = (Activity)activity;
            }

            // This runs after boundary linking, so concrete adapters already see
            // AttachedToRefActivity set.
            foreach (IConcreteEventAdapter conrecteAdapter in _concreteEventAdapterFactory.AllAdapters)
            {
                conrecteAdapter.AssociateElements(flowElements);
            }
        }

        /// <summary>
        /// Classifies an XPDL event as the BPMN CatchEvent or ThrowEvent class; any case not
        /// matched below ends at the NotSupportedException.
        /// </summary>
        private static Type GetBpmnTypeFromXpdl(XPDL22.Event xpdlEvent)
        {
            if (xpdlEvent == null)
                throw new ArgumentNullException("xpdlEvent");

            // A start event always catches and an end event always throws, whatever its trigger.
            if (xpdlEvent.Type is XPDL22.StartEvent)
                return typeof(CatchEvent);
            if (xpdlEvent.Type is XPDL22.EndEvent)
                return typeof(ThrowEvent);

            if (xpdlEvent.Type is XPDL22.IntermediateEvent)
            {
                var intermediateEvent = UtilCommon.CastTo<XPDL22.IntermediateEvent>(xpdlEvent.Type);
                // An intermediate event with a Target, or one flagged as attached, is a boundary
                // event and is classed as catching before its trigger is looked at. IsAttached
                // counts only when IsAttachedSpecified is set. Example: Target "A1" with a Timer
                // trigger returns CatchEvent here.
                if (!String.IsNullOrEmpty(intermediateEvent.Target) || (intermediateEvent.IsAttachedSpecified && intermediateEvent.IsAttached))
                    return typeof(CatchEvent);

                switch (intermediateEvent.Trigger)
                {
                    // These triggers are always treated as throwing.
                    case IntermediateEventTrigger.None:
                    case IntermediateEventTrigger.Cancel:
                    case IntermediateEventTrigger.Compensation:
                        return typeof(ThrowEvent);
                    // These triggers are always treated as catching.
                    case IntermediateEventTrigger.Error:
                    case IntermediateEventTrigger.Conditional:
                    case IntermediateEventTrigger.Escalation:
                    case IntermediateEventTrigger.Parallel:
                        return typeof(CatchEvent);
                    // Message, Link and Signal decide by the CatchThrow flag of their trigger
                    // item; for example, a TriggerResultMessage with THROW gives ThrowEvent.
                    case IntermediateEventTrigger.Message:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultMessage;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultMessageCatchThrow.CATCH)
                                    return typeof(CatchEvent);
                                if (trigger.CatchThrow == TriggerResultMessageCatchThrow.THROW)
                                    return typeof(ThrowEvent);
                            }
                            // Reached when Item is not a TriggerResultMessage or when CatchThrow
                            // is neither value; control leaves the switch and the method throws.
                            break;
                        }
                    case IntermediateEventTrigger.Rule:
                    case IntermediateEventTrigger.Timer:
                        return typeof(CatchEvent);
                    case IntermediateEventTrigger.Link:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultLink;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultLinkCatchThrow.THROW)
                                    return typeof(ThrowEvent);
                                if (trigger.CatchThrow == TriggerResultLinkCatchThrow.CATCH)
                                    return typeof(CatchEvent);
                            }
                            break;
                        }
                    // Signal checks THROW first, then CATCH; any other value breaks out to the
                    // exception.
                    case IntermediateEventTrigger.Signal:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultSignal;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultSignalCatchThrow.THROW)
                                    return typeof(ThrowEvent);
                                if (trigger.CatchThrow == TriggerResultSignalCatchThrow.CATCH)
                                    return typeof(CatchEvent);
                            }
                            break;
                        }
                    // Multiple has no CatchThrow flag, so IsThrow alone picks throw, otherwise
                    // catch, provided Item is a TriggerIntermediateMultiple.
                    case IntermediateEventTrigger.Multiple:
                        {
                            var trigger = intermediateEvent.Item as TriggerIntermediateMultiple;
                            if (trigger != null)
                            {
                                if (trigger.IsThrow)
                                    return typeof(ThrowEvent);
                                else
                                    return typeof(CatchEvent);
                            }
                            break;
                        }
                }
            }

            // Also reached when the XPDL event's Type is not a start, end or intermediate event,
            // including a null Type, and for triggers not listed in the switch.
            throw new NotSupportedException(String.Format("Xpdl.EventType {0} not supported.", xpdlEvent.GetType()));
        }

        /// <summary>
        /// Public counterpart of GetBpmnTypeFromXpdl that returns an EventType value. It follows
        /// the same decision tree branch for branch, keeping start and end distinct and reporting
        /// attached or targeted intermediates as Boundary. A change to either method's rules
        /// belongs in both.
        /// </summary>
        public static EventType GetBpmnEventTypeFromXpdl(XPDL22.Event xpdlEvent)
        {
            if (xpdlEvent == null)
                throw new ArgumentNullException("xpdlEvent");

            if (xpdlEvent.Type is XPDL22.StartEvent)
                return EventType.Start;
            if (xpdlEvent.Type is XPDL22.EndEvent)
                return EventType.End;

            if (xpdlEvent.Type is XPDL22.IntermediateEvent)
            {
                var intermediateEvent = UtilCommon.CastTo<XPDL22.IntermediateEvent>(xpdlEvent.Type);
                // Checked before the trigger switch, so an attached timer or message event reports
                // Boundary, never IntermediateCatch.
                if (!String.IsNullOrEmpty(intermediateEvent.Target) || (intermediateEvent.IsAttachedSpecified && intermediateEvent.IsAttached))
                    return EventType.Boundary;

                switch (intermediateEvent.Trigger)
                {
                    case IntermediateEventTrigger.None:
                    case IntermediateEventTrigger.Cancel:
                    case IntermediateEventTrigger.Compensation:
                        return EventType.IntermediateThrow;
                    case IntermediateEventTrigger.Error:
                    case IntermediateEventTrigger.Conditional:
                    case IntermediateEventTrigger.Escalation:
                    case IntermediateEventTrigger.Parallel:
                        return EventType.IntermediateCatch;
                    case IntermediateEventTrigger.Message:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultMessage;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultMessageCatchThrow.CATCH)
                                    return EventType.IntermediateCatch;
                                if (trigger.CatchThrow == TriggerResultMessageCatchThrow.THROW)
                                    return EventType.IntermediateThrow;
                            }
                            // A missing or unrecognized trigger item falls through to the
                            // NotSupportedException below, just as in the class mapping.
                            break;
                        }
                    case IntermediateEventTrigger.Rule:
                    case IntermediateEventTrigger.Timer:
                        return EventType.IntermediateCatch;
                    case IntermediateEventTrigger.Link:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultLink;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultLinkCatchThrow.THROW)
                                    return EventType.IntermediateThrow;
                                if (trigger.CatchThrow == TriggerResultLinkCatchThrow.CATCH)
                                    return EventType.IntermediateCatch;
                            }
                            break;
                        }
                    case IntermediateEventTrigger.Signal:
                        {
                            var trigger = intermediateEvent.Item as TriggerResultSignal;
                            if (trigger != null)
                            {
                                if (trigger.CatchThrow == TriggerResultSignalCatchThrow.THROW)
                                    return EventType.IntermediateThrow;
                                if (trigger.CatchThrow == TriggerResultSignalCatchThrow.CATCH)
                                    return EventType.IntermediateCatch;
                            }
                            break;
                        }
                    case IntermediateEventTrigger.Multiple:
                        {
                            var trigger = intermediateEvent.Item as TriggerIntermediateMultiple;
                            if (trigger != null)
                            {
                                if (trigger.IsThrow)
                                    return EventType.IntermediateThrow;

                                return EventType.IntermediateCatch;
                            }
                            break;
                        }
                }
            }

            throw new NotSupportedException(String.Format("Xpdl.EventType {0} not supported.", xpdlEvent.GetType()));
        }
    }
}
