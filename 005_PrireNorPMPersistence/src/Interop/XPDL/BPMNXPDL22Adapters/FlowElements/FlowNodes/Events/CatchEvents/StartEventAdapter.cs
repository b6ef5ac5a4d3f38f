/*
 * Converts start events between the BPMN 2.0 entity model and the XPDL 2.2 model, in both
 * directions. Persisting casts the BPMN catch event to a start event and maps its event-definition
 * type to an XPDL trigger through a lookup table. For Multiple, it gathers each persisted
 * definition into one TriggerMultiple before storing the result in the XPDL event's Type. Loading
 * reverses this: it reads either a single Item or the typed slots of a TriggerMultiple back into a
 * definition collection. Both directions hand each individual definition to the shared
 * EventDefinitionAdapter, and both lookup dictionaries are filled together on first access of
 * either property.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.EventDefinitions;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using StartEventTrigger = PrireNor.PM.BusinessEntities.XPDL.StartEventTrigger;
using TriggerMultiple = PrireNor.PM.BusinessEntities.XPDL.TriggerMultiple;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents
{
    internal class StartEventAdapter : IConcreteCatchEventAdapter
    {
        private readonly EventDefinitionAdapter _eventDefinitionAdapter;
        /// <summary>
        /// Null until InitializeStartEventTypes runs, which fills this map and the reverse map at
        /// the same time, so the two are either both null or both set.
        /// </summary>
        private Dictionary<EventDefinitionType, StartEventTrigger> _xpdlStartEventTypes;
        private Dictionary<StartEventTrigger, EventDefinitionType> _bpmnStartEventTypes;

        /// <summary>
        /// Built lazily; reading either property first triggers construction of both dictionaries.
        /// </summary>
        public Dictionary<EventDefinitionType, StartEventTrigger> XpdlStartEventTypes
        {
            get
            {
                if (this._xpdlStartEventTypes == null)
                    this.InitializeStartEventTypes();
                return this._xpdlStartEventTypes;
            }
        }

        public Dictionary<StartEventTrigger, EventDefinitionType> BpmnStartEventTypes
        {
            get
            {
                if (this._bpmnStartEventTypes == null)
                    this.InitializeStartEventTypes();
                return this._bpmnStartEventTypes;
            }
        }


        public StartEventAdapter(EventDefinitionAdapter eventDefinitionAdapter)
        {
            this._eventDefinitionAdapter = eventDefinitionAdapter;
        }

        /// <summary>
        /// The XPDL result is written only at the end, into xpdlEvent.Type; if the definition type
        /// is unsupported, the exception is thrown before xpdlEvent is changed.
        /// </summary>
        public void PersistConcreteCatchEventProperties(CatchEvent bpmnEvent, PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            PrireNor.PM.BusinessEntities.BPMN20.StartEvent bpmnStartEvent = bpmnEvent.CastTo<PrireNor.PM.BusinessEntities.BPMN20.StartEvent>();
            PrireNor.PM.BusinessEntities.XPDL22.StartEvent xpdlStartEvent = new PrireNor.PM.BusinessEntities.XPDL22.StartEvent();

            xpdlStartEvent.Interrupting = bpmnStartEvent.IsInterrupting;
            // Item is set here only for exactly one definition; with none it stays unset, and with
            // several the Multiple branch below replaces it.
            if (bpmnStartEvent.EventDefinitions.Count == 1)
                xpdlStartEvent.Item = this._eventDefinitionAdapter.Persist(bpmnStartEvent.EventDefinitions[0], bpmnStartEvent.IsThrow);

            StartEventTrigger triggerType;
            EventDefinitionType eventDefinitionType = bpmnStartEvent.EventDefinitions.EventDefinitionType;
            // Any definition type missing from the table raises NotSupportedException.
            // ParallelMultiple has no entry, because it is expressed through the
            // IsParallelMultiple flag below instead.
            if (!this.XpdlStartEventTypes.TryGetValue(eventDefinitionType, out triggerType))
                throw new NotSupportedException(string.Format("Bpmn.EventDefinitionType {0}", eventDefinitionType));
            xpdlStartEvent.Trigger = triggerType;

            // Every definition is persisted again on its own and placed into its typed slot. Each
            // slot holds one value, so two definitions of the same type leave only the later one.
            if (triggerType == StartEventTrigger.Multiple)
            {
                TriggerMultiple triggerMultiple = new TriggerMultiple();
                foreach (var bpmnEventDefinition in bpmnStartEvent.EventDefinitions)
                {
                    var xpdlEventDefinition = this._eventDefinitionAdapter.Persist(bpmnEventDefinition, bpmnStartEvent.IsThrow);
                    this.SetPersistedEventDefinitionToXpdlTrigger(bpmnEventDefinition, triggerMultiple, xpdlEventDefinition);
                }

                xpdlStartEvent.Item = triggerMultiple;
            }

            // Applied after the table lookup, so a Multiple event keeps its TriggerMultiple in
            // Item while its trigger becomes ParallelMultiple; the load side reads that pair back
            // the same way.
            if (bpmnStartEvent.IsParallelMultiple)
                xpdlStartEvent.Trigger = StartEventTrigger.ParallelMultiple;

            xpdlEvent.Type = xpdlStartEvent;
        }

        /// <summary>
        /// Routes a persisted definition to the TriggerMultiple slot matching its BPMN type. An
        /// 'as' cast leaves the slot null if the persisted object is of another class, and types
        /// not listed here, such as None, are dropped.
        /// </summary>
        private void SetPersistedEventDefinitionToXpdlTrigger
            (EventDefinition bpmnEventDefinition, PrireNor.PM.BusinessEntities.XPDL.TriggerMultiple triggerMultiple, object eventItem)
        {
            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Message)
            {
                triggerMultiple.TriggerResultMessage = eventItem as PrireNor.PM.BusinessEntities.XPDL.TriggerResultMessage;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Timer)
            {
                triggerMultiple.TriggerTimer = eventItem as PrireNor.PM.BusinessEntities.XPDL.TriggerTimer;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Conditional)
            {
                triggerMultiple.TriggerConditional = eventItem as PrireNor.PM.BusinessEntities.XPDL22.TriggerConditional;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Signal)
            {
                triggerMultiple.TriggerResultSignal = eventItem as PrireNor.PM.BusinessEntities.XPDL.TriggerResultSignal;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Escalation)
            {
                triggerMultiple.TriggerEscalation = eventItem as PrireNor.PM.BusinessEntities.XPDL22.TriggerEscalation;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Compensation)
            {
                triggerMultiple.TriggerResultCompensation = eventItem as PrireNor.PM.BusinessEntities.XPDL22.TriggerResultCompensation;
                return;
            }

            if (bpmnEventDefinition.EventDefinitionType == PrireNor.PM.BusinessEntities.BPMN20.EventDefinitionType.Error)
            {
                triggerMultiple.ResultError = eventItem as PrireNor.PM.BusinessEntities.XPDL22.ResultError;
                return;
            }
        }

        /// <summary>
        /// Mirrors PersistConcreteCatchEventProperties, building a new BPMN start event from the
        /// XPDL StartEvent stored in xpdlEvent.Type.
        /// </summary>
        public CatchEvent LoadConcreteCatchEvent(PrireNor.PM.BusinessEntities.XPDL22.Event xpdlEvent)
        {
            PrireNor.PM.BusinessEntities.XPDL22.StartEvent xpdlStartEvent = xpdlEvent.Type.CastTo<PrireNor.PM.BusinessEntities.XPDL22.StartEvent>();
            PrireNor.PM.BusinessEntities.BPMN20.StartEvent bpmnStartEvent = new PrireNor.PM.BusinessEntities.BPMN20.StartEvent();

            bpmnStartEvent.IsInterrupting = xpdlStartEvent.Interrupting;
            // Non-multiple triggers carry one definition in Item; a null result from the adapter
            // adds nothing, leaving an empty collection.
            if (xpdlStartEvent.Trigger != PrireNor.PM.BusinessEntities.XPDL.StartEventTrigger.Multiple
                && xpdlStartEvent.Trigger != PrireNor.PM.BusinessEntities.XPDL.StartEventTrigger.ParallelMultiple)
            {
                EventDefinition bpmnEventDefinition = this._eventDefinitionAdapter.Load(xpdlStartEvent.Item);
                if (bpmnEventDefinition != null)
                    bpmnStartEvent.EventDefinitions.Add(bpmnEventDefinition);
            }
            else
            {
                
                // If Item is not a TriggerMultiple, no definitions are loaded and no error is
                // raised.
                var triggerMultiple = xpdlStartEvent.Item as PrireNor.PM.BusinessEntities.XPDL.TriggerMultiple;
                    
                if (triggerMultiple != null)
                    this.LoadEventDefinitionsFromXpdlTrigger(bpmnStartEvent.EventDefinitions, triggerMultiple);
            }

            // Restores the flag that persisting turned into the ParallelMultiple trigger.
            if (xpdlStartEvent.Trigger == PrireNor.PM.BusinessEntities.XPDL.StartEventTrigger.ParallelMultiple)
                bpmnStartEvent.IsParallelMultiple = true;

            return bpmnStartEvent;
        }

        private void LoadEventDefinitionsFromXpdlTrigger(EventDefinitionCollection bpmnEventDefinitions
            , TriggerMultiple triggerMultiple)
        {
            // The resulting definitions follow this fixed slot order, not the order they had
            // before persisting. For example, Timer then Message persisted and reloaded comes back
            // as Message then Timer.
            var objectsCollection = new List<object>()
            {
                triggerMultiple.TriggerResultMessage,
                triggerMultiple.TriggerTimer,
                triggerMultiple.TriggerConditional,
                triggerMultiple.TriggerResultSignal,
                triggerMultiple.TriggerEscalation,
                triggerMultiple.TriggerResultCompensation,
                triggerMultiple.ResultError
            };

            // Empty slots are removed first so the adapter is only called for slots that hold a
            // value.
            objectsCollection.RemoveAll(element => element == null);
            var newEventDefinitions = objectsCollection.ConvertAll(xpdlEventDefinition =>
                this._eventDefinitionAdapter.Load(xpdlEventDefinition));

            bpmnEventDefinitions.AddRange(newEventDefinitions);
            return;
        }

        /// <summary>
        /// One table of nine pairs feeds both directions, so adding a pair here updates both the
        /// BPMN-to-XPDL and XPDL-to-BPMN lookups together.
        /// </summary>
        private void InitializeStartEventTypes()
        {
            var startEventTypes = new EventTypeMapping<EventDefinitionType, StartEventTrigger>[]
                {
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.None, StartEventTrigger.None),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Message, StartEventTrigger.Message),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Timer, StartEventTrigger.Timer),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Conditional, StartEventTrigger.Conditional),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Signal, StartEventTrigger.Signal),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Compensation, StartEventTrigger.Compensation),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Error, StartEventTrigger.Error),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Escalation, StartEventTrigger.Escalation),
                    new EventTypeMapping<EventDefinitionType,StartEventTrigger>(EventDefinitionType.Multiple,StartEventTrigger.Multiple)
                };

            this._xpdlStartEventTypes = startEventTypes.EnumerableToDictionary(startType => startType.BpmnType,
                                                                               startType => startType.XpdlType);
            this._bpmnStartEventTypes = startEventTypes.EnumerableToDictionary(startType => startType.XpdlType,
                                                                               startType => startType.BpmnType);
        }


    }
}
