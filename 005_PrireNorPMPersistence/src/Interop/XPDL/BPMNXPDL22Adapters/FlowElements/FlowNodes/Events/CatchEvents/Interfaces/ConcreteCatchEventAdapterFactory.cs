/*
 * Maps BPMN catch event classes and EventType values to the adapters that handle them, for
 * boundary, intermediate catch and start events. The constructor builds a fixed table of three
 * entries, checks it, and indexes it two ways: by BPMN class and by event type. Both lookup
 * methods find the matching entry and resolve its adapter from the dependency injection container
 * on first use. They store that adapter on the entry, so later requests reuse the same instance.
 */
using System;
using System.Collections.Generic;

using PrireNor.Commons;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;


namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces
{
    internal class ConcreteCatchEventAdapterFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Both dictionaries are filled once by InitializeTypes from the same ConcreteType entries.
        /// An adapter cached through one lookup is therefore seen by the other.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmnTypesByClass;
        private Dictionary<EventType, ConcreteType> _concreteBpmnTypesByEvent;

        public List<EventType> AllEventTypes
        {
            // Returns a new list on each call, so callers can change it without touching the
            // table.
            get { return new List<EventType>(_concreteBpmnTypesByEvent.Keys); }
        }

        public ConcreteCatchEventAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // The table is built before any lookup can run. The adapters themselves are not
            // resolved yet.
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            var concreteTypes = new List<ConcreteType>
                {
                    new ConcreteType
                        {
                            BpmnType = typeof(BoundaryEvent),
                            BpmnEventType = EventType.Boundary,
                            ConcreteCatchEventAdapterType = typeof(BoundaryEventAdapter),
                        },
                    new ConcreteType
                        {
                            BpmnType = typeof(IntermediateCatchEvent),
                            BpmnEventType = EventType.IntermediateCatch,
                            ConcreteCatchEventAdapterType = typeof(IntermediateCatchEventAdapter),
                        },
                    new ConcreteType
                        {
                            BpmnType = typeof(StartEvent),
                            BpmnEventType = EventType.Start,
                            ConcreteCatchEventAdapterType = typeof(StartEventAdapter),
                        },
                };

            // IsSubclassOf requires strict derivation, so listing CatchEvent itself would fail
            // this check.
            if (!concreteTypes.TrueForAll(concreteType => concreteType.BpmnType.IsSubclassOf(typeof(CatchEvent))))
            {
                throw new InvalidCastException("All key types must implement CatchEvent");
            }

            // IsAssignableFrom accepts classes that implement the interface, which the casts in
            // the lookup methods rely on.
            if (!concreteTypes.TrueForAll(concreteType => typeof(IConcreteCatchEventAdapter).IsAssignableFrom(concreteType.ConcreteCatchEventAdapterType)))
            {
                throw new InvalidCastException("All adapter types must be subclasses of IConcreteCatchEventAdapter");
            }

            // Each dictionary needs unique keys. Every BPMN class and every event type appears in
            // exactly one of the three entries.
            _concreteBpmnTypesByClass = concreteTypes.EnumerableToDictionary(type => type.BpmnType);
            _concreteBpmnTypesByEvent = concreteTypes.EnumerableToDictionary(type => type.BpmnEventType);
        }

        public IConcreteCatchEventAdapter GetAdapterFromBpmn(Type bpmnCatchEventType)
        {
            // Rejects CatchEvent itself and any type outside its hierarchy before the table
            // lookup.
            if (!bpmnCatchEventType.IsSubclassOf(typeof(CatchEvent)))
            {
                throw new ArgumentException("Invalid base type", "bpmnCatchEventType");
            }

            // The dictionary key is whatever GetImmediateSubClass yields for CatchEvent. That
            // result must equal one of the three registered classes.
            var foundType = bpmnCatchEventType.GetImmediateSubClass(typeof(CatchEvent));

            ConcreteType concreteTypeData;
            if (!_concreteBpmnTypesByClass.TryGetValue(foundType, out concreteTypeData))
            {
                // The message names the type that was originally passed in.
                throw new ArgumentNullException(string.Format("CatchEvent type {0} not supported.", bpmnCatchEventType));
            }

            // The adapter is resolved only on the first request. The entry then keeps that
            // instance for the factory's lifetime.
            if (concreteTypeData.ConcreteCatchEventAdapter == null)
            {
                concreteTypeData.ConcreteCatchEventAdapter =
                    (IConcreteCatchEventAdapter)_injectionContainer.Container.Resolve(concreteTypeData.ConcreteCatchEventAdapterType);
            }

            return concreteTypeData.ConcreteCatchEventAdapter;
        }

        public IConcreteCatchEventAdapter GetAdapterFromBpmnEvent(EventType bpmnEventType)
        {
            // Enum.IsDefined rejects numeric values cast to EventType that name no member. A
            // defined member with no table entry fails at the lookup below instead.
            if (!Enum.IsDefined(typeof(EventType), bpmnEventType))
            {
                throw new ArgumentException("Invalid event type", "bpmnEventType");
            }

            ConcreteType concreteTypeData;
            if (!_concreteBpmnTypesByEvent.TryGetValue(bpmnEventType, out concreteTypeData))
            {
                throw new ArgumentNullException(string.Format("CatchEvent type {0} not supported.", bpmnEventType));
            }

            if (concreteTypeData.ConcreteCatchEventAdapter == null)
            {
                concreteTypeData.ConcreteCatchEventAdapter =
                    (IConcreteCatchEventAdapter)_injectionContainer.Container.Resolve(concreteTypeData.ConcreteCatchEventAdapterType);
            }

            return concreteTypeData.ConcreteCatchEventAdapter;
        }

        #region private types

        /// <summary>
        /// Holds one row of the table. ConcreteCatchEventAdapter starts null and is filled in
        /// lazily by the lookup methods.
        /// </summary>
        private class ConcreteType
        {
            public Type BpmnType { get; set; }
            public EventType BpmnEventType { get; set; }
            public Type ConcreteCatchEventAdapterType { get; set; }
            public IConcreteCatchEventAdapter ConcreteCatchEventAdapter { get; set; }
        }

        #endregion private types
    }
}
