/*
 * Maps intermediate events between the BPMN 1.2 and BPMN 2.0 models in both directions and hands
 * each trigger or event definition to the injected IEventDefinitionMapper. A BPMN 2.0 boundary
 * event becomes an attached BPMN 1.2 intermediate event, and throw and catch events set the
 * IsThrow flag. The reverse direction picks the BPMN 2.0 class from those two flags. Attachments
 * cross over as element id strings, so each side needs an association pass over all converted
 * elements to turn the stored id into the activity object. The BA properties are copied whenever
 * the BPMN 2.0 event implements IBASIntermediateEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using Class = PrireNor.PM.BusinessEntities;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions;
using EventType = PrireNor.PM.BusinessEntities.BPMN20.EventType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
    internal class IntermediateEventMapper : IConcreteEventMapper
    {
        #region Private Constant Members
        /// <summary>
        /// Key under which ToBpmn12 stores the attached activity's id in References and under which
        /// AssociateBpmn12Elements reads it back.
        /// </summary>
        private const string ActivityReferenceId = "BoundaryActivityRef"; 
        #endregion

        #region Private Members
        /// <summary>
        /// Access to the EventDefinition Mapper
        /// </summary>
        private IEventDefinitionMapper _eventDefinitionMapper;
        #endregion

        #region Contructors
        public IntermediateEventMapper(IEventDefinitionMapper eventDefinitionMapper)
        {
            _eventDefinitionMapper = eventDefinitionMapper;
        }
        #endregion
        
        #region Public Method
        
        /// <summary>
        /// Second pass for the BPMN 1.2 side, run once every element exists. Each attached
        /// intermediate event looks up the element whose Id string equals its stored reference,
        /// using a case-sensitive string.Compare, and keeps that element as Target. No match, or a
        /// match that is not an Activity, leaves Target null. The event definition mapper then gets
        /// the same list for its own pass.
        /// </summary>
        public void AssociateBpmn12Elements(List<GraphicalElement> allElements)
        {
            var boundaryEvents = allElements.FindAll(graphicalElement => graphicalElement is Class.BPMN.IntermediateEvent);

            foreach (Class.BPMN.IntermediateEvent boundaryEvent in boundaryEvents)
            {
                if (boundaryEvent.IsAttached)
                {
                    boundaryEvent.Target = allElements.Find(graphicalElement =>
                            string.Compare(boundaryEvent.References[ActivityReferenceId], 
                            graphicalElement.Id.ToString()) == 0) as Class.BPMN.Activity;
                }
            }
            _eventDefinitionMapper.AssociateBpmn12Elements(allElements);
        }

        /// <summary>
        /// Map from BPMN 2.0 to BPMN 1.2
        /// </summary>
        /// <param name="bpmn20Event"></param>
        /// <returns></returns>
        public Class.BPMN.Event ToBpmn12(Class.BPMN20.Event bpmn20Event)
        {
            // Only intermediate catch, intermediate throw and boundary events are accepted; any
            // other event type gets an ArgumentException.
            var isIntermediateEventValid = 
                    bpmn20Event.EventType == EventType.IntermediateCatch ||
                    bpmn20Event.EventType == EventType.IntermediateThrow ||
                    bpmn20Event.EventType == EventType.Boundary;

            if(!isIntermediateEventValid)
            {
                throw new ArgumentException("The parameter must be a valid Intermediate Event");
            }

            Class.BPMN.IntermediateEvent convertedEvent = new Class.BPMN.IntermediateEvent();
            
            if (bpmn20Event.EventDefinitions != null && bpmn20Event.EventDefinitions.Count > 0)
            {
                //If the resulting event has Event Definitions from BPMN 2.0
                //We need to clear the BPMN 1.2 event detail (triggers)
                convertedEvent.Trigger.Clear();
                foreach (var eventDefinition in bpmn20Event.EventDefinitions)
                {
                    //Map from BPMN 2.0 event definition to BPMN 1.2 event detail
                    //And add the result to the event trigger collection
                    var evenDetail = _eventDefinitionMapper.ToBpmn12(eventDefinition);
                    // Null results from the mapper are skipped, so the trigger list can end up
                    // shorter than the definition list.
                    if (evenDetail != null)
                    {
                        convertedEvent.Trigger.Add(evenDetail);
                    }
                }
            }

            //If this property is TRUE, this intermediate event should manage boundaries
            //that belong to an Activity (as origin of the arrow lines)
            if (bpmn20Event.EventType == EventType.Boundary)
            {
                convertedEvent.IsAttached = true;
                // An event of type Boundary must be a BoundaryEvent instance, or this cast throws
                // InvalidCastException. Only the activity's id string is stored. An unset
                // AttachedToRefActivity adds no entry under ActivityReferenceId.
                var boundaryEvent = (Class.BPMN20.BoundaryEvent)bpmn20Event;
                if (boundaryEvent.AttachedToRefActivity != null)
                {
                    convertedEvent.References.Add(ActivityReferenceId,
                                                  boundaryEvent.AttachedToRefActivity.Id.ToString());

                }
            }
            else if(bpmn20Event.EventType == EventType.IntermediateThrow)
            {
                convertedEvent.IsThrow = true;
            }
            else if (bpmn20Event.EventType == EventType.IntermediateCatch)
            {
                convertedEvent.IsThrow = false;
            }

            // Events that do not implement IBASIntermediateEvent keep the BPMN 1.2 defaults for
            // the BA properties.
            var bpmn20IntermediateEvent = bpmn20Event as PrireNor.PM.BusinessEntities.BPMN20.IBASIntermediateEvent;
            if (bpmn20IntermediateEvent != null)
            {
                convertedEvent.BACost = bpmn20IntermediateEvent.BACost;
                convertedEvent.BAHelpText = bpmn20IntermediateEvent.BAHelpText;
                convertedEvent.BANotify = bpmn20IntermediateEvent.BANotify;
                convertedEvent.BAPriority = bpmn20IntermediateEvent.BAPriority;
                convertedEvent.BAReassign = bpmn20IntermediateEvent.BAReassign;
                convertedEvent.BAUrlHelp = bpmn20IntermediateEvent.BAUrlHelp;
            }

            return convertedEvent;
        }

        /// <summary>
        /// Map from BPMN 1.2 to BPMN 2.0
        /// </summary>
        /// <param name="bpmn12Event"></param>
        /// <returns></returns>
        public Class.BPMN20.Event ToBpmn20(Class.BPMN.Event bpmn12Event)
        {
            // Any BPMN 1.2 intermediate event is accepted. The BPMN 2.0 class is chosen from
            // IsAttached first and IsThrow second, so an attached event that also throws still
            // becomes a boundary event.
            var convertedEvent = bpmn12Event as Class.BPMN.IntermediateEvent;
            if(convertedEvent == null)
            {
                throw new ArgumentException("The parameter must be a valid Intermediate Event");
            }

            Class.BPMN20.Event returnedEvent = null;

            //If this property is TRUE, this intermediate event should manage boundaries
            //that belong to an Activity (as origin of the arrow lines).
            if (convertedEvent.IsAttached)
            {
              
                var boundaryEvent = new Class.BPMN20.BoundaryEvent();
                returnedEvent = boundaryEvent;
            
                // Target is set by AssociateBpmn12Elements, so that pass must already have run on
                // the BPMN 1.2 model; otherwise AttachedToRef stays null. The qualified name holds
                // only the activity id, which AssociateBpmn20Elements resolves later.
                if (convertedEvent.Target != null)
                {
                    boundaryEvent.AttachedToRef = new System.Xml.XmlQualifiedName((convertedEvent.Target.Id.ToString()));
                }

            }
            else if(convertedEvent.IsThrow)
            {
                returnedEvent = new Class.BPMN20.IntermediateThrowEvent();
            }
            else
            {
                returnedEvent = new Class.BPMN20.IntermediateCatchEvent();
            }

            if (convertedEvent.Trigger.Count > 0)
            {
                //If the resulting event has Event Details from BPMN 1.2...
                returnedEvent.EventDefinitions.Clear();
                foreach (var eventDetail in convertedEvent.Trigger)
                {
                    //Map from BPMN 1.2 event Detail to BPMN 2.0 event definition
                    //And add the result to the event definition collection.
                    returnedEvent.EventDefinitions.Add(_eventDefinitionMapper.ToBpmn20(eventDetail));
                }
            }

            // Copied only when the chosen BPMN 2.0 class implements IBASIntermediateEvent.
            var bpmn20IntermediateEvent = returnedEvent  as PrireNor.PM.BusinessEntities.BPMN20.IBASIntermediateEvent;
            if (bpmn20IntermediateEvent != null)
            {
                bpmn20IntermediateEvent.BACost = convertedEvent.BACost;
                bpmn20IntermediateEvent.BAHelpText = convertedEvent.BAHelpText;
                bpmn20IntermediateEvent.BANotify = convertedEvent.BANotify;
                bpmn20IntermediateEvent.BAPriority = convertedEvent.BAPriority;
                bpmn20IntermediateEvent.BAReassign = convertedEvent.BAReassign;
                bpmn20IntermediateEvent.BAUrlHelp = convertedEvent.BAUrlHelp;
            }

            return returnedEvent;
        }

        /// <summary>
        /// Second pass for the BPMN 2.0 side. Each boundary event whose AttachedToRef has a
        /// non-empty name gets, as AttachedToRefActivity, the element whose Id string equals that
        /// name; no match or a non-Activity match gives null. Boundary events without a name keep
        /// whatever AttachedToRefActivity they already had. The event definition mapper then runs
        /// its own pass over the same list.
        /// </summary>
        public void AssociateBpmn20Elements(List<GraphicalElementBase> allElements)
        {
            var boundaryEvents = allElements.FindAll(graphicalElement => graphicalElement is Class.BPMN20.BoundaryEvent);

            foreach (PrireNor.PM.BusinessEntities.BPMN20.BoundaryEvent boundaryEvent in boundaryEvents)
            {
                if (boundaryEvent.AttachedToRef != null && !string.IsNullOrEmpty(boundaryEvent.AttachedToRef.Name))
                {
                    boundaryEvent.AttachedToRefActivity = allElements.Find(graphicalElement =>
                                                                string.Compare(boundaryEvent.AttachedToRef.Name,
                                                                graphicalElement.Id.ToString()) == 0) as
                                                                PrireNor.PM.BusinessEntities.BPMN20.Activity;
                }
            }
            _eventDefinitionMapper.AssociateBpmn20Elements(allElements);
        }
        #endregion
    }
}
