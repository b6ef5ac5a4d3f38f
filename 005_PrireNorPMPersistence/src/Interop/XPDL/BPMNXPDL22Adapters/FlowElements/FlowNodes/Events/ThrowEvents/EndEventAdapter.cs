/*
 * Converts BPMN 2.0 end events to XPDL 2.2 end events and back, and hands each single event
 * definition to the shared EventDefinitionAdapter. On the way out, the type reported by the BPMN
 * definition collection is translated into an XPDL result through a lookup table that is built on
 * first use. That result decides the XPDL item element name. A multiple result gathers the
 * definitions into one ResultMultiple with a slot per kind. On the way in, the XPDL result and
 * item become a BPMN end event with at most one definition, or with one definition per filled slot
 * for a multiple result.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using Class = PrireNor.PM.BusinessEntities;
using Event = PrireNor.PM.BusinessEntities.XPDL22.Event;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.EventDefinitions;
using PrireNor.Commons;
using EndEventResult = PrireNor.PM.BusinessEntities.XPDL.EndEventResult;
using TriggerMultiple = PrireNor.PM.BusinessEntities.XPDL.TriggerMultiple;
using TriggerResultMessage = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
using TriggerResultSignal = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents
{
    internal class EndEventAdapter : Interfaces.IConcreteThrowEventAdapter
    {
        #region private members

        /// <summary>
        /// Converts single event definitions in both directions; it is the adapter's only
        /// dependency and is fixed at construction.
        /// </summary>
        private readonly EventDefinitionAdapter _eventDefinitionAdapter;
        /// <summary>
        /// Maps a BPMN definition type to an XPDL end result. InitializeEndEventTypes fills it
        /// together with its reverse below; both stay null until either property is first read.
        /// </summary>
        private Dictionary<EventDefinitionType,EndEventResult > _xpdlEndEventTypes;
        private Dictionary<EndEventResult, EventDefinitionType> _bpmnEndEventTypes;

        #endregion
        #region Properties
        /// <summary>
        /// Reading either property builds both dictionaries at once, so after the first read
        /// neither is rebuilt.
        /// </summary>
        public Dictionary<EventDefinitionType, EndEventResult> XpdlEndEventTypes
        {
            get
            {
                if (_xpdlEndEventTypes == null)
                {
                    InitializeEndEventTypes();
                }
                return _xpdlEndEventTypes;
            }
        }

        public Dictionary<EndEventResult, EventDefinitionType> BpmnEndEventTypes
        {
            get
            {
                if (_bpmnEndEventTypes == null)
                {
                    InitializeEndEventTypes();
                }
                return _bpmnEndEventTypes;
            }
        }

        #endregion
        #region Constructors

        public EndEventAdapter(EventDefinitionAdapter eventDefinitionAdapter)
        {
            _eventDefinitionAdapter = eventDefinitionAdapter;
        }

        #endregion
        #region methods

        #region to xpdl

        public void PersistConcreteThrowEventProperties(Class.BPMN20.ThrowEvent bpmnEvent, Event xpdlEvent)
        {
            Class.BPMN20.EndEvent bpmnEndEvent = bpmnEvent.CastTo<Class.BPMN20.EndEvent>();

            Class.XPDL22.EndEvent xpdlEndEvent = new Class.XPDL22.EndEvent();

            // Only a lone definition is persisted here. With zero or several definitions the item
            // stays null unless the multiple branch below replaces it.
            if (bpmnEndEvent.EventDefinitions.Count == 1)
            {
                xpdlEndEvent.Item = _eventDefinitionAdapter.Persist(bpmnEndEvent.EventDefinitions[0],
                                                                    bpmnEndEvent.IsThrow);

                           
            }

            EndEventResult endEventResult;
            // The lookup uses the type reported by the whole collection, not by the definition
            // persisted above. A type missing from the nine-entry table stops the conversion with
            // NotSupportedException before xpdlEvent is touched.
            var bpmnEventType = bpmnEndEvent.EventDefinitions.EventDefinitionType;
            if (!XpdlEndEventTypes.TryGetValue(bpmnEventType, out endEventResult))
            {
                throw new NotSupportedException(
                        string.Format("Bpmn.EventDefinitionType {0}", bpmnEventType));
            }
            

            xpdlEndEvent.Result = endEventResult;
            
            // Cancel and Terminate get fixed element names whatever the item is; every other
            // result takes its name from the runtime class of the persisted item. Example: for one
            // message definition whose persisted item is a TriggerResultMessage, the XPDL event
            // gets Result Message and element name Message.
            if(endEventResult == EndEventResult.Cancel)
            {
                xpdlEndEvent.ItemElementName = ItemChoiceType1.Cancel;
            }
            else if (endEventResult == EndEventResult.Terminate)
            {
                xpdlEndEvent.ItemElementName = ItemChoiceType1.ResultNone;
            }
            else
            {
                xpdlEndEvent.ItemElementName = GetXpdlItemChoiceType(xpdlEndEvent.Item);
            }

            // A multiple result discards whatever the single-definition step produced and rebuilds
            // the item from every definition, with one persisted item per slot.
            if (endEventResult == EndEventResult.Multiple)
            {
                ResultMultiple triggerMultiple = new ResultMultiple();

                

                foreach (var eventDefinition in bpmnEndEvent.EventDefinitions)
                {
                    var item = _eventDefinitionAdapter.Persist(eventDefinition, bpmnEndEvent.IsThrow);
                    SetPersistedEventDefinitionToXpdlTrigger(eventDefinition, triggerMultiple, item);
                }
                xpdlEndEvent.Item = triggerMultiple;
                xpdlEndEvent.ItemElementName = ItemChoiceType1.Multiple;
            }
            // The target event is assigned only after every step above has succeeded, so an
            // exception leaves xpdlEvent.Type unchanged.
            xpdlEvent.Type = xpdlEndEvent;
        }

        /// <summary>
        /// Puts a persisted item in the ResultMultiple slot that matches the BPMN definition type.
        /// Only message, error, compensation and signal have slots, and any other type is ignored.
        /// A second definition of the same type overwrites the first, and an item of an unexpected
        /// class becomes null through the as casts.
        /// </summary>
        private void SetPersistedEventDefinitionToXpdlTrigger(
            EventDefinition bpmnEventDefinition, 
            ResultMultiple triggerMultiple,
            object eventItem)
        {
            if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Message)
            {
                triggerMultiple.TriggerResultMessage = eventItem as TriggerResultMessage;
                return;
            }
            if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Error)
            {
                triggerMultiple.ResultError = eventItem as ResultError;
                return;
            }
            if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Compensation)
            {
                triggerMultiple.TriggerResultCompensation = eventItem as TriggerResultCompensation;
                return;
            }
            if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Signal)
            {
                triggerMultiple.TriggerResultSignal = eventItem as TriggerResultSignal;
                return;
            }
        }

        #endregion
        #region to bpmn

        public PrireNor.PM.BusinessEntities.BPMN20.ThrowEvent LoadConcreteThrowEvent(PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            // The XPDL event's Type is expected to hold an XPDL 2.2 EndEvent.
            Class.XPDL22.EndEvent xpdlEndEvent = xpdlEvent.Type.CastTo<Class.XPDL22.EndEvent>();
            Class.BPMN20.EndEvent bpmnEndEvent = new Class.BPMN20.EndEvent();

            // A non-multiple result adds at most one definition. When the adapter loads nothing
            // from the item, Cancel and Terminate are rebuilt from the result alone. Any other
            // result with nothing loadable leaves the definition list empty.
            if (xpdlEndEvent.Result != EndEventResult.Multiple)
            {
                var item = _eventDefinitionAdapter.Load(xpdlEndEvent.Item);
                if (item == null)
                {
                    if (xpdlEndEvent.Result == EndEventResult.Cancel)
                    {
                        item = new CancelEventDefinition();
                    }
                    else if (xpdlEndEvent.Result == EndEventResult.Terminate)
                    {
                        item = new TerminateEventDefinition();
                    }
                }
                if (item != null)
                {
                    bpmnEndEvent.EventDefinitions.Add(item);
                }
            }
            else
            {
                
                // A multiple result whose item is not a ResultMultiple yields an end event with no
                // definitions rather than an error.
                ResultMultiple triggerMultiple = xpdlEndEvent.Item as ResultMultiple;
                if (triggerMultiple != null)
                { 
                    LoadEventDefinitionsFromXpdlTrigger(bpmnEndEvent.EventDefinitions, triggerMultiple);
                }

            }

            return bpmnEndEvent;
        }

        /// <summary>
        /// Rebuilds BPMN definitions from the filled ResultMultiple slots in a fixed order:
        /// message, error, compensation, signal. The order the definitions had when persisted is
        /// not kept. Empty slots are removed first so Load is called only on items that are
        /// present. Example: a result with only the message and signal slots set yields two
        /// definitions, message first.
        /// </summary>
        private void LoadEventDefinitionsFromXpdlTrigger(
            PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionCollection bpmnEventDefinitions,
            ResultMultiple triggerMultiple)
        {
            var eventDefinitions = new List<object>
                                       {
                                           triggerMultiple.TriggerResultMessage,
                                           triggerMultiple.ResultError,
                                           triggerMultiple.TriggerResultCompensation,
                                           triggerMultiple.TriggerResultSignal
                                       };
            eventDefinitions.RemoveAll(element => element == null);
            List<EventDefinition> loadedEventDefinitions= eventDefinitions.ConvertAll(
                xpdlEventDefinition => _eventDefinitionAdapter.Load(xpdlEventDefinition));
            bpmnEventDefinitions.AddRange(loadedEventDefinitions);
        }

        /// <summary>
        /// The end event results => bpmn element definitions
        /// </summary>
        private void InitializeEndEventTypes()
        {
            // Nine pairs in which no BPMN value and no XPDL value repeats, so the same array can
            // build both a forward and a reverse dictionary. Any new pair must keep both columns
            // unique.
            var endEventTypes = new[]
                                    {
                                        new {BpmnType = EventDefinitionType.None, XpdlType = EndEventResult.None},
                                        new {BpmnType = EventDefinitionType.Message, XpdlType = EndEventResult.Message},
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Signal,
                                                XpdlType = EndEventResult.Signal
                                            },
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Compensation,
                                                XpdlType = EndEventResult.Compensation
                                            },
                                        new {BpmnType = EventDefinitionType.Error, XpdlType = EndEventResult.Error},
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Escalation,
                                                XpdlType = EndEventResult.Escalation
                                            },
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Cancel,
                                                XpdlType = EndEventResult.Cancel
                                            },
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Terminate,
                                                XpdlType = EndEventResult.Terminate
                                            },
                                        new
                                            {
                                                BpmnType = EventDefinitionType.Multiple,
                                                XpdlType = EndEventResult.Multiple
                                            }
                                    };

            _xpdlEndEventTypes = endEventTypes.EnumerableToDictionary(startType => startType.BpmnType,
                                                                        startType => startType.XpdlType);
            _bpmnEndEventTypes = endEventTypes.EnumerableToDictionary(startType => startType.XpdlType,
                                                                       startType => startType.BpmnType);
        }

        /// <summary>
        /// Chooses the XPDL element name from the runtime class of the persisted item, testing the
        /// classes in the order shown. A null item or any unlisted class falls through to Error.
        /// </summary>
        private ItemChoiceType1 GetXpdlItemChoiceType(object xpdlEndEventItem)
        {
            if (xpdlEndEventItem is TriggerResultMessage)
            {
                return ItemChoiceType1.Message;
            }
            if (xpdlEndEventItem is TriggerEscalation)
            {
                return ItemChoiceType1.Escalation;
            }
            if (xpdlEndEventItem is ResultError)
            {
                return ItemChoiceType1.Error;
            }
            if (xpdlEndEventItem is TriggerResultCompensation)
            {
                return ItemChoiceType1.Compensation;
            }
            if (xpdlEndEventItem is TriggerResultSignal)
            {
                return ItemChoiceType1.Signal;
            }
            if (xpdlEndEventItem is TriggerMultiple)
            {
                return ItemChoiceType1.Multiple;
            }
            return ItemChoiceType1.Error; 
        }

        

        #endregion

        #endregion
    }
}
