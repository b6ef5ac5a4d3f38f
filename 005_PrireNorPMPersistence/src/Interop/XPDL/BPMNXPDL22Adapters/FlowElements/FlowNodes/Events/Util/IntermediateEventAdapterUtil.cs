/*
 * Converts the trigger part of intermediate events between the BPMN 2.0 model and XPDL 2.2
 * entities, in both directions. PersistIntermediateEventProperties maps a BPMN event's definition
 * type to an XPDL trigger through a lookup table. It has the injected EventDefinitionAdapter
 * persist each definition, and packs several definitions into one TriggerIntermediateMultiple,
 * slot by slot. LoadIntermediateEventProperties goes the other way, unpacking either a single Item
 * or the filled slots of a multiple trigger into the BPMN definition collection. Both lookup
 * tables are built together and lazily from one list of type pairs, and one adapter instance
 * serves both persisting and loading.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.EventDefinitions;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using IntermediateEventTrigger = PrireNor.PM.BusinessEntities.XPDL.IntermediateEventTrigger;
using TriggerIntermediateMultiple = PrireNor.PM.BusinessEntities.XPDL.TriggerIntermediateMultiple;
using Event = PrireNor.PM.BusinessEntities.BPMN20.Event;
using TriggerResultLink = PrireNor.PM.BusinessEntities.XPDL.TriggerResultLink;
using TriggerResultMessage = PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
using TriggerResultSignal = PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;
using TriggerTimer = PrireNor.PM.BusinessEntities.XPDL.TriggerTimer;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Util
{
    /// <summary>
    /// Utility class for IntermediateEventAdapter
    /// </summary>
    class IntermediateEventAdapterUtil
    {

        /// <summary>
        /// Used on both the persist path and the load path; every definition, whether single or
        /// inside a multiple trigger, goes through this adapter.
        /// </summary>
        readonly EventDefinitionAdapter _eventDefinitionAdapter;

        public IntermediateEventAdapterUtil(EventDefinitionAdapter eventDefinitionAdapter)
        {
            _eventDefinitionAdapter = eventDefinitionAdapter;
        }

        /// <summary>
        /// Stays null until either property is first read, and is never reset afterwards, so the
        /// pair table is built at most once per instance.
        /// </summary>
        private Dictionary<EventDefinitionType, IntermediateEventTrigger> _xpdlIntermediateEventTypes;
        public Dictionary<EventDefinitionType, IntermediateEventTrigger> XpdlIntermediateEventTypes
        {
            get
            {
                // Both fields are filled by the same call, so checking this one field is enough to
                // know whether the tables exist.
                if (_xpdlIntermediateEventTypes == null)
                {
                    InitializeIntermediateEventTypes();
                }
                return _xpdlIntermediateEventTypes;
            }
        }

        /// <summary>
        /// Inverse of XpdlIntermediateEventTypes, filled by the same initialization call, so the
        /// two tables cannot disagree.
        /// </summary>
        private Dictionary<IntermediateEventTrigger, EventDefinitionType> _bpmnIntermediateEventTypes;
        public Dictionary<IntermediateEventTrigger, EventDefinitionType> BpmnIntermediateEventTypes
        {
            get
            {
                if (_bpmnIntermediateEventTypes == null)
                {
                    InitializeIntermediateEventTypes();
                }
                return _bpmnIntermediateEventTypes;
            }
        }

        /// <summary>
        /// Persists the event definition properties including the trigger.
        /// </summary>
        /// <param name="bpmnIntermediateEvent">The BPMN intermediate event.</param>
        /// <returns></returns>
        public IntermediateEvent PersistIntermediateEventProperties(Event bpmnIntermediateEvent)
        {
            // A new entity is made on each call; Item stays null when the event has no
            // definitions, unless the Multiple branch below fills it.
            IntermediateEvent xpdlIntermediateEvent = new IntermediateEvent();
            EventDefinitionType bpmnType;
            IntermediateEventTrigger xpdlType;

            // A lone definition is persisted straight into Item. With two or more definitions
            // nothing is written here, and only the Multiple branch sets Item. If a lone
            // definition's collection type still maps to Multiple, that branch overwrites this
            // Item.
            if (bpmnIntermediateEvent.EventDefinitions.Count == 1)
            {
                xpdlIntermediateEvent.Item = this._eventDefinitionAdapter.Persist(bpmnIntermediateEvent.EventDefinitions[0], bpmnIntermediateEvent.IsThrow);
            }

            // The type is read from the collection as a whole, not from the individual
            // definitions, and it alone chooses the trigger.
            bpmnType = bpmnIntermediateEvent.EventDefinitions.EventDefinitionType;
            // Any type without a pair in the table stops the conversion with
            // NotSupportedException, so a type outside the eleven listed pairs cannot be
            // persisted.
            if (!XpdlIntermediateEventTypes.TryGetValue(bpmnType, out xpdlType))
            {
                throw new NotSupportedException(string.Format("Bpmn.EventDefinitionType {0}", bpmnType));
            }

            xpdlIntermediateEvent.Trigger = xpdlType;
            if (xpdlType == IntermediateEventTrigger.Multiple)
            {
                TriggerIntermediateMultiple triggerMultiple = new TriggerIntermediateMultiple();
                // Each definition is persisted again, independently of the single-definition call
                // above, and placed in the slot that matches its own type.
                foreach (EventDefinition bpmnEventDefinition in bpmnIntermediateEvent.EventDefinitions)
                {
                    object eventItem = this._eventDefinitionAdapter.Persist(bpmnEventDefinition, bpmnIntermediateEvent.IsThrow);
                    SetPersistedEventDefinitionToXpdlTrigger(bpmnEventDefinition, triggerMultiple, eventItem);
                }
                // IsThrowSpecified copies IsThrow, so it is true only for throw events; for catch
                // events both flags are false.
                triggerMultiple.IsThrow = bpmnIntermediateEvent.IsThrow;
                triggerMultiple.IsThrowSpecified = bpmnIntermediateEvent.IsThrow;
                xpdlIntermediateEvent.Item = triggerMultiple;
            }

            return xpdlIntermediateEvent;
        }

        /// <summary>
        /// Sets the persisted event definition to the corresponding trigger property.
        /// </summary>
        /// <param name="bpmnEventDefinition">The BPMN event definition.</param>
        /// <param name="triggerMultiple">The trigger multiple.</param>
        /// <param name="eventItem">The persisted event item.</param>
        private void SetPersistedEventDefinitionToXpdlTrigger(EventDefinition bpmnEventDefinition, TriggerIntermediateMultiple triggerMultiple, object eventItem)
        {
            // There is one slot per type, so a second definition of the same type overwrites the
            // first: two Message definitions leave only the last one in TriggerResultMessage.
            // Types with no slot here, such as None, Cancel and Multiple, are ignored. Each 'as'
            // cast yields null when the adapter returned a different type, which empties that
            // slot.
            if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Message)
            {
                triggerMultiple.TriggerResultMessage = eventItem as TriggerResultMessage;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Timer)
            {
                triggerMultiple.TriggerTimer = eventItem as TriggerTimer;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Error)
            {
                triggerMultiple.ResultError = eventItem as PrireNor.PM.BusinessEntities.XPDL22.ResultError;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Compensation)
            {
                triggerMultiple.TriggerResultCompensation = eventItem as TriggerResultCompensation;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Conditional)
            {
                triggerMultiple.TriggerConditional = eventItem as TriggerConditional;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Signal)
            {
                triggerMultiple.TriggerResultSignal = eventItem as TriggerResultSignal;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Escalation)
            {
                triggerMultiple.TriggerEscalation = eventItem as TriggerEscalation;
            }
            else if (bpmnEventDefinition.EventDefinitionType == EventDefinitionType.Link)
            {
                triggerMultiple.TriggerResultLink = eventItem as TriggerResultLink;
            }
        }

        /// <summary>
        /// Loads the intermediate event properties.
        /// </summary>
        /// <param name="bpmnIntermediateEvent">The BPMN intermediate event.</param>
        /// <param name="xpdlIntermediateEvent">The XPDL intermediate event.</param>
        public void LoadIntermediateEventProperties(Event bpmnIntermediateEvent, IntermediateEvent xpdlIntermediateEvent)
        {
            // Parallel is read like Multiple, from a TriggerIntermediateMultiple item; the persist
            // table has no entry that writes Parallel, the catch and boundary adapters set it.
            if (xpdlIntermediateEvent.Trigger != IntermediateEventTrigger.Multiple
                && xpdlIntermediateEvent.Trigger != IntermediateEventTrigger.Parallel)
            {
                // For a single trigger the adapter converts Item directly; a null result is
                // handled in the else branch below.
                EventDefinition simpleEventDefinition = this._eventDefinitionAdapter.Load(xpdlIntermediateEvent.Item);
                if (simpleEventDefinition != null)
                {
                    // The definition is appended, and any definitions already in the collection
                    // are kept.
                    bpmnIntermediateEvent.EventDefinitions.Add(simpleEventDefinition);
                }
                else
                {
                    // Cancel is the only trigger that still gets a definition when the adapter
                    // yields none; a null result for any other trigger, such as None, adds
                    // nothing.
                    if (xpdlIntermediateEvent.Trigger == IntermediateEventTrigger.Cancel)
                    {
                        bpmnIntermediateEvent.EventDefinitions.Add(new CancelEventDefinition());
                    }
                }
            }
            else
            {
                // An Item of another type, or a null Item, leaves the collection unchanged.
                TriggerIntermediateMultiple xpdlMultipleTrigger = xpdlIntermediateEvent.Item as TriggerIntermediateMultiple;
                if (xpdlMultipleTrigger != null)
                {
                    LoadEventDefinitionsFromXpdlTrigger(bpmnIntermediateEvent.EventDefinitions, xpdlMultipleTrigger);
                }
            }
        }

        /// <summary>
        /// Loads the event definitions from the XPDL trigger.
        /// </summary>
        /// <param name="bpmnEventDefinitions">The BPMN event definitions.</param>
        /// <param name="triggerMultiple">The trigger multiple.</param>
        private void LoadEventDefinitionsFromXpdlTrigger(EventDefinitionCollection bpmnEventDefinitions, TriggerIntermediateMultiple triggerMultiple)
        {
            // Slots are read in this fixed order, so loaded definitions follow it rather than the
            // order they were persisted in: a Signal then a Message persisted together load back
            // as Message, then Signal.
            List<object> multipleTriggers = new List<object>
                                                {
                                                    triggerMultiple.TriggerResultMessage,
                                                    triggerMultiple.TriggerTimer,
                                                    triggerMultiple.ResultError,
                                                    triggerMultiple.TriggerResultCompensation,
                                                    triggerMultiple.TriggerConditional,
                                                    triggerMultiple.TriggerResultSignal,
                                                    triggerMultiple.TriggerEscalation,
                                                    triggerMultiple.TriggerResultLink
                                                };
            // Empty slots are dropped before conversion, so the adapter only receives triggers
            // that are present.
            multipleTriggers.RemoveAll(element => element == null);

            // Each remaining slot produces exactly one adapter result, in the same order as the
            // slots.
            List<EventDefinition> listEventDefinitions = multipleTriggers.ConvertAll<EventDefinition>(
                xpdlEventDefinition => _eventDefinitionAdapter.Load(xpdlEventDefinition));
            bpmnEventDefinitions.AddRange(listEventDefinitions);
        }

        /// <summary>
        /// Initializes the dictionary of intermediate event types.
        /// </summary>
        private void InitializeIntermediateEventTypes()
        {
            // Eleven one-to-one pairs in which each trigger appears once, so the reverse table is
            // an exact inverse of the forward one. A type missing from this array makes persisting
            // throw and gives the reverse table no entry for it.
            var intermediateEventTypes = new[]
                                             {
                                                 new { BpmnType = EventDefinitionType.None, XpdlType = IntermediateEventTrigger.None },
                                                 new { BpmnType = EventDefinitionType.Message, XpdlType = IntermediateEventTrigger.Message },
                                                 new { BpmnType = EventDefinitionType.Timer, XpdlType = IntermediateEventTrigger.Timer },
                                                 new { BpmnType = EventDefinitionType.Escalation, XpdlType = IntermediateEventTrigger.Escalation },
                                                 new { BpmnType = EventDefinitionType.Error, XpdlType = IntermediateEventTrigger.Error },
                                                 new { BpmnType = EventDefinitionType.Compensation, XpdlType = IntermediateEventTrigger.Compensation },
                                                 new { BpmnType = EventDefinitionType.Conditional, XpdlType = IntermediateEventTrigger.Conditional },
                                                 new { BpmnType = EventDefinitionType.Link, XpdlType = IntermediateEventTrigger.Link },
                                                 new { BpmnType = EventDefinitionType.Cancel, XpdlType = IntermediateEventTrigger.Cancel },
                                                 new { BpmnType = EventDefinitionType.Signal, XpdlType = IntermediateEventTrigger.Signal },
                                                 new { BpmnType = EventDefinitionType.Multiple, XpdlType = IntermediateEventTrigger.Multiple }
                                             };

            // Both tables are built from the same array in one call, which is why reading either
            // getter initializes both.
            _xpdlIntermediateEventTypes = UtilCommon.EnumerableToDictionary(intermediateEventTypes, startType => startType.BpmnType, startType => startType.XpdlType);
            _bpmnIntermediateEventTypes = UtilCommon.EnumerableToDictionary(intermediateEventTypes, startType => startType.XpdlType, startType => startType.BpmnType);
        }
    }
}
