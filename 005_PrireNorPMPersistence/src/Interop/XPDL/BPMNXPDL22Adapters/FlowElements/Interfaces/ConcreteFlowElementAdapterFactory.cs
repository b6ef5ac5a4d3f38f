/*
 * Maps BPMN flow element types to concrete adapter instances. The constructor builds a dictionary
 * from a fixed table of five pairs, each pairing a BPMN type with the adapter type that serves it,
 * and checks both sides of every pair before storing them. GetAdapterFromBpmn finds the pair for a
 * requested type and resolves its adapter from the injection container on first use, caching it on
 * the pair. AllAdapters runs that lookup once over every registered type and keeps the resulting
 * list.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.Interfaces
{
    internal class ConcreteFlowElementAdapterFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Keyed by each table entry's BpmnType. The entry also holds the adapter resolved for it,
        /// so this dictionary doubles as the adapter cache.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmnTypes;

        /// <summary>
        /// Null until AllAdapters is first read; from then on the same list object is returned on
        /// every read.
        /// </summary>
        private List<IConcreteFlowElementAdapter> _allAdapters; 

        /// <summary>
        /// Gets all of the concrete adapter instances wrapped by this factory.
        /// </summary>
        public List<IConcreteFlowElementAdapter> AllAdapters
        {
            get
            {
                if(_allAdapters == null)
                {
                    // Calls GetAdapterFromBpmn once per registered key, so this resolves every
                    // adapter that is not yet cached.
                    _allAdapters = _concreteBpmnTypes.Keys.ConvertAllEnumerable(GetAdapterFromBpmn);
                }
                return _allAdapters;
            }
        }

        /// <summary>
        /// Creates a new mapper factory instance, using the given DependencyInjectionContainer to resolve
        /// concrete types.
        /// </summary>
        /// <param name="injectionContainer">The injection container</param>
        public ConcreteFlowElementAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // Must run before any lookup, because GetAdapterFromBpmn and AllAdapters both read the
            // dictionary it builds.
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            List<ConcreteType> concreteBpmn12Types = new List<ConcreteType>
            {
                new ConcreteType()
                {
                    BpmnType = typeof(DataObject),
                    ConcreteFlowElementAdapterType = typeof(DataObjectAdapter)
                },
                new ConcreteType()
                {
                    BpmnType = typeof(DataObjectReference),
                    ConcreteFlowElementAdapterType = typeof(DataObjectReferenceAdapter)
                },
                new ConcreteType()
                {
                    BpmnType = typeof(DataStoreReference),
                    ConcreteFlowElementAdapterType = typeof(DataStoreReferenceAdapter)
                },
                new ConcreteType()
                {
                    BpmnType = typeof(FlowNode),
                    ConcreteFlowElementAdapterType = typeof(FlowNodeAdapter)
                },
                new ConcreteType()
                {
                    BpmnType = typeof(SequenceFlow),
                    ConcreteFlowElementAdapterType = typeof(SequenceFlowAdapter)
                }
            };

            // IsSubclassOf is strict, so this check rejects FlowElement itself as a key as well as
            // any unrelated type.
            if (!concreteBpmn12Types.TrueForAll(concreteType => concreteType.BpmnType.IsSubclassOf(typeof(FlowElement))))
            {
                throw new InvalidCastException("All key types must implement FlowElement");
            }

            // Checked up front so that the cast applied to the resolved object in
            // GetAdapterFromBpmn matches every registered adapter type.
            if (!concreteBpmn12Types.TrueForAll(concreteType => typeof (IConcreteFlowElementAdapter).IsAssignableFrom(concreteType.ConcreteFlowElementAdapterType)))
            {
                throw new InvalidCastException("All adapter types must be subclasses of IConcreteFlowElementAdapter");
            }

            _concreteBpmnTypes = concreteBpmn12Types.EnumerableToDictionary(type => type.BpmnType);
        }
         
        /// <summary>
        /// Gets a flow element adapter (or derived class) from a BPMN flow element (or derived class).
        /// </summary>
        /// <param name="flowElementType">The BPMN version of the flow element</param>
        /// <returns>The adapter version of the flow element</returns>
        public IConcreteFlowElementAdapter GetAdapterFromBpmn(Type flowElementType)
        {
            // FlowElement itself is rejected here too, because IsSubclassOf does not count a type
            // as its own subclass.
            if (!flowElementType.IsSubclassOf(typeof (FlowElement)))
            {
                throw new ArgumentException("Invalid base type", "flowElementType");
            }

            // The lookup key is the type that GetImmediateSubClass returns for FlowElement, not
            // flowElementType as given, so that result has to equal one of the five registered
            // BpmnType values.
            Type searchType = flowElementType.GetImmediateSubClass(typeof (FlowElement));

            ConcreteType concreteType;

            if (!_concreteBpmnTypes.TryGetValue(searchType, out concreteType))
            {
                // An unregistered key ends the call with an exception rather than a null result.
                throw new ArgumentNullException(string.Format("FlowElement type {0} not supported.", flowElementType));
            }

            // The first request for an entry resolves the adapter from the container and stores it
            // on the entry, so every later request for the same key returns that same object.
            if (concreteType.ConcreteFlowElementAdapter == null)
            {
                concreteType.ConcreteFlowElementAdapter =
                    (IConcreteFlowElementAdapter)
                    _injectionContainer.Container.Resolve(concreteType.ConcreteFlowElementAdapterType);
            }

            return concreteType.ConcreteFlowElementAdapter;
        }

        /// <summary>
        /// One row of the type table: the BPMN type used as key, the adapter type to resolve, and
        /// the cached adapter, which stays null until it is first requested.
        /// </summary>
        private class ConcreteType
        {
            public Type BpmnType { get; set; }
            public Type ConcreteFlowElementAdapterType { get; set; }
            public IConcreteFlowElementAdapter ConcreteFlowElementAdapter { get; set; }
        }
    }
}
