/*
 * Converts event definitions between BPMN 2.0 and BPMN 1.2 event details by asking the injected
 * factory for the concrete mapper that handles each definition type. It then resolves references
 * between events, which can only be linked once every element of a diagram has been converted.
 * These association passes must run after all elements exist: they match compensation events to
 * the activity they name and, for BPMN 2.0, pair link throw and catch events by display name. Only
 * the first definition or detail of each event is inspected.
 */
using System;
using System.Collections.Generic;
using Bpmn12 = PrireNor.PM.BusinessEntities.BPMN;
using Bpmn20 = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    [DefaultInterfaceImplementation]
    internal class EventDefinitionMapper : IEventDefinitionMapper
    {
        private IConcreteEventDefinitionMapperFactory _concreteEventDefinitionMapperFactory;

        public EventDefinitionMapper(IConcreteEventDefinitionMapperFactory concreteEventDefinitionMapperFactory)
        {
            _concreteEventDefinitionMapperFactory = concreteEventDefinitionMapperFactory;
        }

        public void AssociateBpmn12Elements(List<Bpmn12.GraphicalElement> allElements)
        {
            // In BPMN 1.2 only end and intermediate events carry a compensation result or trigger.
            // Each selected element must be a Bpmn12.Event, or the cast in the foreach throws.
            List<Bpmn12.GraphicalElement> events = allElements.FindAll(graphicalElement => graphicalElement.ElementType == Bpmn12.ElementType.EndEvent ||
                                                                                    graphicalElement.ElementType == Bpmn12.ElementType.IntermediateEvent);

            foreach (Bpmn12.Event item in events)
            {
                Bpmn12.CompensateEventDetail compensateEventDetail = null;
                if (item.ElementType == Bpmn12.ElementType.EndEvent)
                {
                    // Only the first entry is read, so an end event needs at least one Result
                    // entry and an intermediate event at least one Trigger entry. The as cast
                    // yields null for any other kind of detail, and the event is then skipped.
                    compensateEventDetail = ((Bpmn12.EndEvent)item).Result[0] as Bpmn12.CompensateEventDetail;
                }
                else
                {
                    compensateEventDetail = ((Bpmn12.IntermediateEvent)item).Trigger[0] as Bpmn12.CompensateEventDetail;
                }
                
                if (compensateEventDetail != null)
                {
                    // The target is the first element whose Id text equals the stored ActivityRef
                    // reference. If nothing matches, or the match is not an activity, ActivityRef
                    // keeps its previous value.
                    Bpmn12.Activity element = allElements.Find(graphicalElement =>
                        string.Compare(graphicalElement.Id.ToString(), compensateEventDetail.References["ActivityRef"]) == 0) as Bpmn12.Activity;

                    if(element != null)
                    {
                        compensateEventDetail.ActivityRef = element;
                    }
                }
            }
        }

        public Bpmn12.EventDetail ToBpmn12(Bpmn20.EventDefinition eventDefinition)
        {
            if (eventDefinition == null)
            {
                throw new ArgumentNullException("The parameter must be a valid Event Definition");
            }
            IConcreteEventDefinitionMapper concreteEventDefinitionMapper = this._concreteEventDefinitionMapperFactory.GetMapperFromBpmn20(eventDefinition.EventDefinitionType);
            // When no concrete mapper exists for the definition type, the definition is dropped
            // and null is returned instead of throwing.
            if (concreteEventDefinitionMapper != null)
            {
                return concreteEventDefinitionMapper.ToBpmn12(eventDefinition);
            }
            else
            {
                return null;
            }
        }

        public Bpmn20.EventDefinition ToBpmn20(Bpmn12.EventDetail eventDetail)
        {
            if (eventDetail == null)
            {
                throw new ArgumentNullException("The parameter must be a valid Event Detail");
            }
            IConcreteEventDefinitionMapper concreteEventDefinitionMapper = this._concreteEventDefinitionMapperFactory.GetMapperFromBpmn12(eventDetail.EventDetailType);

            return concreteEventDefinitionMapper.ToBpmn20(eventDetail);
        }

        public void AssociateBpmn20Elements(List<Bpmn20.GraphicalElementBase> allElements)
        {
            //collects all elements that are of event type
            List<Bpmn20.GraphicalElementBase> events = allElements.FindAll(graphicalElement => graphicalElement.ElementType == Bpmn20.ElementType.EndEvent ||
                                                                                        graphicalElement.ElementType == Bpmn20.ElementType.BoundaryEvent ||
                                                                                        graphicalElement.ElementType == Bpmn20.ElementType.StartEvent ||
                                                                                        graphicalElement.ElementType == Bpmn20.ElementType.IntermediateEvent);

            // Every selected event must have at least one definition, because only the first is
            // read. Here the referenced activity's Name is compared with each element's Id text.
            foreach (Bpmn20.Event item in events)
            {
                Bpmn20.CompensateEventDefinition compensateEventDefinition = item.EventDefinitions[0] as Bpmn20.CompensateEventDefinition;
                if (compensateEventDefinition != null)
                {
                    Bpmn20.Activity element = null;

                    // Without an ActivityRef there is nothing to look up, and Activity stays
                    // unchanged.
                    if (compensateEventDefinition.ActivityRef != null)
                    {
                        element = allElements.Find(graphicalElement =>
                                                graphicalElement.Id.ToString() == compensateEventDefinition.ActivityRef.Name) as Bpmn20.Activity;
                    }

                    if (element != null)
                    {
                        compensateEventDefinition.Activity = element;
                    }
                }
            }

            // associate sources and targets for link type
            List<Bpmn20.GraphicalElementBase> linkThrowEvents = allElements.FindAll(graphicalElement => graphicalElement.ElementType == Bpmn20.ElementType.IntermediateEvent);
            // Link throw and catch events are both intermediate events, so this one list supplies
            // candidates for both sides. The as cast below skips events whose first definition is
            // not a link definition.
            foreach (var linkThrowCandidate in linkThrowEvents)
            {
                var linkEventDefinitionSource = (((Bpmn20.Event)linkThrowCandidate).EventDefinitions[0]) as Bpmn20.LinkEventDefinition;

                if (linkEventDefinitionSource != null)
                {
                    if (((Bpmn20.Event)linkThrowCandidate).IsThrow)
                    {
                        // A throw event targets the first other intermediate catch event with the
                        // same display name, compared case-sensitively; the reference check stops
                        // an event from matching itself. If that catch event's first definition is
                        // not a link definition, TargetRef becomes null.
                        Bpmn20.Event eventSource = linkThrowEvents.Find(graphicalElement => 
                                                                (object)graphicalElement != (object)linkThrowCandidate &&
                                                                string.Compare(graphicalElement.DisplayName, linkThrowCandidate.DisplayName) == 0 &&
                                                                !((Bpmn20.Event)graphicalElement).IsThrow) as Bpmn20.Event;
                        if (eventSource != null)
                        {
                            linkEventDefinitionSource.TargetRef = (eventSource.EventDefinitions[0]) as Bpmn20.LinkEventDefinition;
                        }
                    }
                    else
                    {
                        // A catch event collects every other throw event with the same display
                        // name. Example: throw events T1 and T2 and catch event C are all named
                        // "Retry". T1 and T2 each get C's definition as TargetRef, and C's Sources
                        // ends up holding both throw definitions.
                        List<Bpmn20.GraphicalElementBase> linkThrowSources = linkThrowEvents.FindAll(graphicalElement =>
                                                                                                (object)graphicalElement != (object)linkThrowCandidate &&
                                                                                                string.Compare(graphicalElement.DisplayName, linkThrowCandidate.DisplayName) == 0 &&
                                                                                                ((Bpmn20.Event)graphicalElement).IsThrow);
                        foreach (Bpmn20.Event linkThrowSource in linkThrowSources)
                        {
                            Bpmn20.LinkEventDefinition linkThrowDefinition = ((linkThrowSource.EventDefinitions[0]) as Bpmn20.LinkEventDefinition);
                            // The Contains check keeps Sources free of duplicates if this pass
                            // runs more than once over the same elements.
                            if (linkEventDefinitionSource != null && !linkEventDefinitionSource.Sources.Contains(linkThrowDefinition))
                            {
                                linkEventDefinitionSource.Sources.Add(linkThrowDefinition);
                            }
                        }
                    }
                }
            }
        }
    }
}
