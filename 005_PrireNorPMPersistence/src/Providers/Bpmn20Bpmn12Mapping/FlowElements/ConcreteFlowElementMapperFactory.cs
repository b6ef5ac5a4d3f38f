/*
 * Picks the mapper object that converts one kind of flow element between the BPMN 1.2 and BPMN 2.0
 * business entities, keyed by the element's CLR type. The constructor builds two fixed lookup
 * tables, one per notation, each pairing an entity type with a mapper type. GetMapperFromBpmn12
 * and GetMapperFromBpmn20 find the entry for a given type, resolve the mapper from the injection
 * container on first use and cache it on that entry. Later calls for the same entry return the
 * same object. AllMappers gathers its mappers through the BPMN 1.2 table only.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using UtilCommon = PrireNor.Commons.UtilCommon;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes;



namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements
{
    [DefaultInterfaceImplementation]
    class ConcreteFlowElementMapperFactory : IConcreteFlowElementMapperFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Keyed by BPMN 1.2 entity type. The BPMN 2.0 table holds separate entry objects, so a
        /// mapper cached in one table is not shared with the other, even when both name the same
        /// mapper type.
        /// </summary>
        Dictionary<Type, ConcreteBpmn12Type> _concreteBpmn12Types;
        Dictionary<Type, ConcreteBpmn12Type> _concreteBpmn20Types;

        /// <summary>
        /// Filled on the first read of AllMappers and kept for the life of the factory.
        /// </summary>
        List<IConcreteFlowElementMapper> _allMappers;

        #region class ConcreteType
        /// <summary>
        /// Serves both tables despite its name: it pairs an entity type with the mapper type to
        /// resolve, and holds the resolved mapper once created.
        /// </summary>
        private class ConcreteBpmn12Type
        {
            public Type BpmnType { get; set; }
            public Type ConcreteFlowNodeMapperType { get; set; }
            public IConcreteFlowElementMapper ConcreteFlowNodeMapper { get; set; }
        }
        #endregion
        #region Constructor
        public ConcreteFlowElementMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // Must run before any lookup, because both Get methods and AllMappers read the tables
            // it fills and nothing else assigns them.
            InitializeTypes();
        }

        void InitializeTypes()
        {
            List<ConcreteBpmn12Type> concreteBpmn12Types = new List<ConcreteBpmn12Type>
            {
                new ConcreteBpmn12Type { BpmnType = typeof(FlowObject), ConcreteFlowNodeMapperType = typeof(FlowNodeMapper)},
                new ConcreteBpmn12Type { BpmnType = typeof(PrireNor.PM.BusinessEntities.BPMN.DataObject), ConcreteFlowNodeMapperType = typeof(DataElementMapper) },
                new ConcreteBpmn12Type { BpmnType = typeof(PrireNor.PM.BusinessEntities.BPMN.SequenceFlow), ConcreteFlowNodeMapperType = typeof(SequenceFlowMapper)}
            };
            List<ConcreteBpmn12Type> concreteBpmn20Types = new List<ConcreteBpmn12Type>
            {
                new ConcreteBpmn12Type { BpmnType = typeof(FlowNode), ConcreteFlowNodeMapperType = typeof(FlowNodeMapper)},
                new ConcreteBpmn12Type { BpmnType = typeof(PrireNor.PM.BusinessEntities.BPMN20.DataObject), ConcreteFlowNodeMapperType = typeof(DataElementMapper) },
                new ConcreteBpmn12Type { BpmnType = typeof(DataObjectReference), ConcreteFlowNodeMapperType = typeof(DataElementMapper) },
                new ConcreteBpmn12Type { BpmnType = typeof(DataStoreReference), ConcreteFlowNodeMapperType = typeof(DataElementMapper) },
                new ConcreteBpmn12Type { BpmnType = typeof(PrireNor.PM.BusinessEntities.BPMN20.SequenceFlow), ConcreteFlowNodeMapperType = typeof(SequenceFlowMapper)}
            };
            // each concrete type must implement the IConcreteFlowElementMapper interface so it can be injected
            if (!concreteBpmn12Types.TrueForAll(concreteType => typeof(IConcreteFlowElementMapper).IsAssignableFrom(concreteType.ConcreteFlowNodeMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteFlowElementMapper");
            }
            if (!concreteBpmn12Types.TrueForAll(concreteType => typeof(IConcreteFlowElementMapper).IsAssignableFrom(concreteType.ConcreteFlowNodeMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteFlowElementMapper");
            }
            _concreteBpmn12Types = concreteBpmn12Types.EnumerableToDictionary(type => type.BpmnType);
            _concreteBpmn20Types = concreteBpmn20Types.EnumerableToDictionary(type => type.BpmnType);
        }
        #endregion

        #region IConcreteFlowElementMapperFactory Members

        /// <summary>
        /// On first read, resolves one mapper per BPMN 1.2 key (FlowObject, DataObject and
        /// SequenceFlow, so three calls) and passes the list to RemoveDuplicatesFromlist. Later
        /// reads return the same cached list instance, so a caller that modifies it changes it for
        /// every caller.
        /// </summary>
        public List<IConcreteFlowElementMapper> AllMappers
        {
            get
            {
                if (_allMappers == null)
                {
                    _allMappers = UtilCommon.ConvertAllEnumerable(_concreteBpmn12Types.Keys, bpmnKey => GetMapperFromBpmn12(bpmnKey));
                    _allMappers.RemoveDuplicatesFromlist();
                }
                return _allMappers;
            }
        }

        /// <summary>
        /// Accepts only strict subclasses of GraphicalElement; GraphicalElement itself fails the
        /// IsSubclassOf test and throws ArgumentException. An exact key match wins. Otherwise the
        /// type that GetImmediateSubClass returns for GraphicalElement is tried, so a derived type
        /// that is not listed is served by that ancestor's entry. When both lookups miss, an
        /// ArgumentNullException carrying the unsupported-type message is thrown.
        /// </summary>
        public IConcreteFlowElementMapper GetMapperFromBpmn12(Type bpmn12FlowElementType)
        {
            if (!bpmn12FlowElementType.IsSubclassOf(typeof(GraphicalElement)))
            {
                throw new ArgumentException("Invalid base type", "bpmn12FlowElementType");
            }

            ConcreteBpmn12Type concreteBpmn12Type;
            if (!_concreteBpmn12Types.TryGetValue(bpmn12FlowElementType, out concreteBpmn12Type))
            {
                var immediateTypeAbovebase = bpmn12FlowElementType.GetImmediateSubClass(typeof(GraphicalElement));
                if (immediateTypeAbovebase == null ||
                !_concreteBpmn12Types.TryGetValue(immediateTypeAbovebase, out concreteBpmn12Type))
                {
                    throw new ArgumentNullException(string.Format("FlowElement type {0} not supported.", bpmn12FlowElementType));
                }
            }

            // The container is asked only the first time this entry is used, and the result is
            // stored on the entry for every later call.
            if (concreteBpmn12Type.ConcreteFlowNodeMapper == null)
                concreteBpmn12Type.ConcreteFlowNodeMapper = (IConcreteFlowElementMapper)_injectionContainer.Container.Resolve(concreteBpmn12Type.ConcreteFlowNodeMapperType);
            return concreteBpmn12Type.ConcreteFlowNodeMapper;
        }

        /// <summary>
        /// Unlike the BPMN 1.2 lookup, there is no exact-match step: the key is always the type
        /// that GetImmediateSubClass returns for FlowElement. If that result is null,
        /// Dictionary.TryGetValue throws ArgumentNullException for the null key before the custom
        /// message is built.
        /// </summary>
        public IConcreteFlowElementMapper GetMapperFromBpmn20(Type bpmn20FlowElementType)
        {
            if (!bpmn20FlowElementType.IsSubclassOf(typeof(FlowElement)))
            {
                throw new ArgumentException("Invalid base type", "bpmn20FlowElementType");
            }

            var immediateTypeAbovebase = bpmn20FlowElementType.GetImmediateSubClass(typeof(FlowElement));
            ConcreteBpmn12Type concreteBpmn20Type;
            if (!_concreteBpmn20Types.TryGetValue(immediateTypeAbovebase, out concreteBpmn20Type))
            {
                throw new ArgumentNullException(string.Format("FlowElement type {0} not supported.", bpmn20FlowElementType));
            }

            if (concreteBpmn20Type.ConcreteFlowNodeMapper == null)
                concreteBpmn20Type.ConcreteFlowNodeMapper = (IConcreteFlowElementMapper)_injectionContainer.Container.Resolve(concreteBpmn20Type.ConcreteFlowNodeMapperType);
            return concreteBpmn20Type.ConcreteFlowNodeMapper;
        }

        #endregion
    }
}
