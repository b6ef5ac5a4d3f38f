/*
 * Maps BPMN event classes to the adapter that converts them to and from XPDL, with one entry for
 * catch events and one for throw events. The constructor builds and checks the lookup tables at
 * once, so every other member can rely on them. Adapters are resolved from the dependency
 * injection container the first time they are asked for. Each is then cached on the shared
 * ConcreteType entry, so later calls return the same instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.CatchEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using PrireNor.PM.Resources;
using XpdlEvent = PrireNor.PM.BusinessEntities.XPDL22.Event;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.Interfaces
{
    class ConcreteEventAdapterFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        private readonly ConcreteCatchEventAdapterFactory _catchEventAdapterFactory;
        private readonly ConcreteThrowEventAdapterFactory _throwEventAdapterFactory;
        /// <summary>
        /// Keyed by the BPMN base class, either CatchEvent or ThrowEvent. Both lookup methods read
        /// this table.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmnTypesByClass;
        /// <summary>
        /// Maps each EventType the catch and throw factories report to the same ConcreteType object
        /// held in _concreteBpmnTypesByClass, so both tables share one cached adapter per entry.
        /// </summary>
        private Dictionary<EventType, ConcreteType> _concreteBpmnTypesByEvent;
        private List<IConcreteEventAdapter> _allAdapters;

        #region ConcreteType class
        /// <summary>
        /// Pairs a BPMN event class with its adapter type, and holds the adapter instance once it
        /// has been resolved.
        /// </summary>
        private class ConcreteType
        {
            public Type BpmnType { get; set; }
            public Type ConcreteEventAdapterType { get; set; }
            public IConcreteEventAdapter ConcreteEventAdapter { get; set; }
        }
        #endregion
        
        public List<IConcreteEventAdapter> AllAdapters
        {
            get
            {
                if (_allAdapters == null)
                {
                    // Built on first access from the keys of the class table, resolving each
                    // adapter on the way, so it holds two adapters. The list is kept, so it is
                    // built only once.
                    _allAdapters = UtilCommon.ConvertAllEnumerable(_concreteBpmnTypesByClass.Keys,
                        new Converter<Type, IConcreteEventAdapter>(
                        bpmnKey => GetAdapterFromBpmnEvent(bpmnKey)));
                }
                return _allAdapters;
            }
        }

        public ConcreteEventAdapterFactory(DependencyInjectionContainer injectionContainer,
            ConcreteCatchEventAdapterFactory catchEventAdapterFactory,
            ConcreteThrowEventAdapterFactory throwEventAdapterFactory)
        {
            _injectionContainer = injectionContainer;
            _catchEventAdapterFactory = catchEventAdapterFactory;
            _throwEventAdapterFactory = throwEventAdapterFactory;

            // Must run after the factory fields are set, because it reads the catch and throw
            // factories' AllEventTypes.
            InitializeTypes();
        }

        private void InitializeTypes()
        {

            //Add to this list new concrete types
            List<ConcreteType> concreteTypes = new List<ConcreteType>
            {
                new ConcreteType
                {
                    BpmnType = typeof (CatchEvent),
                    ConcreteEventAdapterType = typeof (CatchEventAdapter)
                },
                new ConcreteType
                {
                    BpmnType = typeof (ThrowEvent),
                    ConcreteEventAdapterType = typeof (ThrowEventAdapter)
                }
            };

            // IsSubclassOf is false for Event itself, so each key must be a strict descendant of
            // Event.
            if (!concreteTypes.TrueForAll(concreteType => concreteType.BpmnType.IsSubclassOf(typeof(Event))))
            {
                throw new InvalidCastException("All key types must implement Event");
            }

            // This check ensures the casts in both lookup methods succeed when the container
            // resolves the adapter type.
            if (!concreteTypes.TrueForAll(concreteType =>
                typeof(IConcreteEventAdapter).IsAssignableFrom(concreteType.ConcreteEventAdapterType)))
            {
                throw new InvalidCastException("All adapter types must be subclasses of IConcreteEventAdapter");
            }

            _concreteBpmnTypesByClass = UtilCommon.EnumerableToDictionary(concreteTypes,
                concreteType => concreteType.BpmnType);

            _concreteBpmnTypesByEvent = new Dictionary<EventType, ConcreteType>();

            // Dictionary.Add throws if the same EventType is listed by both factories, or twice by
            // one of them.
            foreach (EventType catchEventType in _catchEventAdapterFactory.AllEventTypes)
            {
                _concreteBpmnTypesByEvent.Add(catchEventType, _concreteBpmnTypesByClass[typeof (CatchEvent)]);
            }

            foreach (EventType throwEventType in _throwEventAdapterFactory.AllEventTypes)
            {
                _concreteBpmnTypesByEvent.Add(throwEventType, _concreteBpmnTypesByClass[typeof (ThrowEvent)]);
            }
        }

        /// <summary>
        /// Accepts any descendant of Event. It looks up the type that GetImmediateSubClass returns
        /// for Event, rather than bpmnEventType itself.
        /// </summary>
        public IConcreteEventAdapter GetAdapterFromBpmn(Type bpmnEventType)
        {
            if (!bpmnEventType.IsSubclassOf(typeof(Event)))
                throw new ArgumentException("Invalid base type", "bpmnEventType");

            // Find the parent event type
            Type parentEventType = UtilCommon.GetImmediateSubClass(
                bpmnEventType, typeof(Event));

            // Fail if there's no parent event type
            ConcreteType concreteType;
            // A parent type other than CatchEvent or ThrowEvent is not in the table, so it fails
            // here.
            if (!_concreteBpmnTypesByClass.TryGetValue(parentEventType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Event type {0} not supported.", bpmnEventType));
            }

            // Determine if a concrete type for the concrete event already exists
            if (concreteType.ConcreteEventAdapter == null)
            {
                // Resolved only once per entry. Storing it on the shared ConcreteType also serves
                // GetAdapterFromBpmnEvent and AllAdapters.
                concreteType.ConcreteEventAdapter = (IConcreteEventAdapter)_injectionContainer.Container.Resolve(
                    concreteType.ConcreteEventAdapterType);
            }

            //Return the existing, existing in this method context so it is easier to understand
            var concreteEventAdapter = concreteType.ConcreteEventAdapter;
            return concreteEventAdapter;
        }

        /// <summary>
        /// Needs an exact key, CatchEvent or ThrowEvent. Unlike GetAdapterFromBpmn, a class derived
        /// from one of these is not mapped upward and fails the lookup.
        /// </summary>
        public IConcreteEventAdapter GetAdapterFromBpmnEvent(Type bpmnEventType)
        {

            // Fail if the event type is not supported
            ConcreteType concreteType;
            if (!_concreteBpmnTypesByClass.TryGetValue(bpmnEventType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("CatchEvent type {0} not supported.",
                                                              bpmnEventType));
            }

            // Determine if a concrete type for the concrete event already exists
            if (concreteType.ConcreteEventAdapter == null)
            {
                // Uses the same lazy resolve-and-cache step as GetAdapterFromBpmn, so both methods
                // hand out one adapter instance per entry.
                concreteType.ConcreteEventAdapter = (IConcreteEventAdapter)_injectionContainer.Container.Resolve(
                    concreteType.ConcreteEventAdapterType);
            }

            //Return the existing, existing in this method context so it is easier to understand
            var concreteEventAdapter = concreteType.ConcreteEventAdapter;
            return concreteEventAdapter;
        }
    }
}
