/*
 * Maps each supported BPMN throw-event class, and each matching EventType, to the adapter type
 * that converts it. The table of three registrations is built and checked once in the constructor.
 * A lookup by class or by EventType reaches the same ConcreteType entry. On the first request the
 * adapter is resolved from the dependency-injection container, and the instance is then cached on
 * that entry, so both lookup paths return one shared adapter per event kind.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Events.ThrowEvents.Interfaces
{
	class ConcreteThrowEventAdapterFactory
	{
		readonly DependencyInjectionContainer _injectionContainer;
		Dictionary<Type, ConcreteType> _concreteBpmnTypesByClass;
		Dictionary<EventType, ConcreteType> _concreteBpmnTypesByEvent;

		/// <summary>
		/// One registration entry, shared by both dictionaries. ConcreteThrowEventAdapter starts
		/// null and is filled on the first lookup.
		/// </summary>
		class ConcreteType
		{
			public Type BpmnType { get; set; }
			public EventType BpmnEventType { get; set; }
			public Type ConcreteThrowEventAdapterType { get; set; }
			public IConcreteThrowEventAdapter ConcreteThrowEventAdapter { get; set; }
			
		}

		/// <summary>
		/// Returns a new list built from the dictionary keys, so callers can change it without
		/// touching the registrations.
		/// </summary>
		public List<EventType> AllEventTypes
		{
			get
			{
				return new List<EventType>(_concreteBpmnTypesByEvent.Keys);
			}
		}

		public ConcreteThrowEventAdapterFactory(DependencyInjectionContainer injectionContainer)
		{
			_injectionContainer = injectionContainer;

			InitializeTypes();
		}

		void InitializeTypes()
		{
			var concreteTypes = new List<ConcreteType>
									{
										new ConcreteType
										{
											BpmnType = typeof(EndEvent),
											BpmnEventType = EventType.End,
											ConcreteThrowEventAdapterType = typeof(EndEventAdapter),
										},
										new ConcreteType
										{
											BpmnType = typeof(ImplicitThrowEvent),
											BpmnEventType = EventType.Implicit,
											ConcreteThrowEventAdapterType = typeof(ImplicitThrowEventAdapter),
										},
										new ConcreteType
										{
											BpmnType = typeof(IntermediateThrowEvent),
											BpmnEventType = EventType.IntermediateThrow,
											ConcreteThrowEventAdapterType = typeof(IntermediateThrowEventAdapter),
										}
									};

			// Both checks run before the dictionaries are built, so a bad registration fails in
			// the constructor rather than at lookup time.
			if(!concreteTypes.TrueForAll(concreteType => concreteType.BpmnType.IsSubclassOf(typeof (ThrowEvent))))
			{
				throw new InvalidCastException("All key types must implement ThrowEvent");
			}

			if(!concreteTypes.TrueForAll(concreteType => typeof (IConcreteThrowEventAdapter).IsAssignableFrom(concreteType.ConcreteThrowEventAdapterType)))
			{
				throw new InvalidCastException("All adapter types must be subclasses of IConcreteThrowEventAdapter");
			}

			// Both dictionaries are built from the same concreteTypes list, so they hold the same
			// ConcreteType objects, and an adapter cached through one is visible through the
			// other.
			_concreteBpmnTypesByClass =
				concreteTypes.EnumerableToDictionary(type => type.BpmnType);

			_concreteBpmnTypesByEvent =
				concreteTypes.EnumerableToDictionary(type => type.BpmnEventType);
		}

		public IConcreteThrowEventAdapter GetAdapterFromBpmn(Type bpmnThrowEventType)
		{
			// Only strict subclasses pass this check, so ThrowEvent itself is rejected along with
			// unrelated types.
			if(!bpmnThrowEventType.IsSubclassOf(typeof(ThrowEvent)))
			{
				throw new ArgumentException("Invalid base type", "bpmnThrowEventType");
			}

			// The dictionary key is the type that GetImmediateSubClass returns for ThrowEvent, not
			// bpmnThrowEventType itself.
			var immediate = bpmnThrowEventType.GetImmediateSubClass(typeof(ThrowEvent));

			ConcreteType concreteThrowEventAdapterType;

			if (!_concreteBpmnTypesByClass.TryGetValue(immediate, out concreteThrowEventAdapterType))
			{
				throw new ArgumentNullException(string.Format("ThrowEvent type {0} not supported.", bpmnThrowEventType));
			}

			// The adapter is resolved lazily, the first time this kind is requested, and reused
			// afterwards.
			if (concreteThrowEventAdapterType.ConcreteThrowEventAdapter == null)
			{
				concreteThrowEventAdapterType.ConcreteThrowEventAdapter =
					(IConcreteThrowEventAdapter) _injectionContainer.Container.Resolve(concreteThrowEventAdapterType.ConcreteThrowEventAdapterType);
			}

			return concreteThrowEventAdapterType.ConcreteThrowEventAdapter;
		}

		public IConcreteThrowEventAdapter GetAdapterFromBpmnEvent(EventType bpmnEventType)
		{
			// Enum.IsDefined rejects values that are not declared members of EventType, such as an
			// integer cast to the enum. A declared value that has no registration instead fails in
			// the TryGetValue below.
			if(! Enum.IsDefined(typeof(EventType), bpmnEventType))
			{
				throw new ArgumentException("Invalid event type", "bpmnEventType");
			}

			ConcreteType concreteType;

			if (!_concreteBpmnTypesByEvent.TryGetValue(bpmnEventType, out concreteType))
			{
				throw new ArgumentNullException(string.Format("CatchEvent type {0} not supported.", bpmnEventType));
			}

			if (concreteType.ConcreteThrowEventAdapter == null)
			{
				concreteType.ConcreteThrowEventAdapter = (IConcreteThrowEventAdapter)_injectionContainer.Container.Resolve(concreteType.ConcreteThrowEventAdapterType);
			}

			return concreteType.ConcreteThrowEventAdapter;
		}
	}
}
