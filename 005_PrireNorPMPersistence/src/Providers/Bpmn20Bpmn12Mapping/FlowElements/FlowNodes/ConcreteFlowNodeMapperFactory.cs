/*
 * Chooses the mapper for a flow node category, translating between the BPMN 1.2 FlowObjectType and
 * BPMN 2.0 FlowNodeType enumerations. One list of three entries pairs each 1.2 value with its 2.0
 * value and a mapper type, and both lookup dictionaries are built from those same entry objects. A
 * mapper is resolved from the injection container the first time either direction asks for it,
 * then cached on the shared entry. So GetMapperFromBpmn12(FlowObjectType.Event) followed by
 * GetMapperFromBpmn20(FlowNodeType.Event) returns the same instance.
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
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways;
using PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks;


namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes
{
    [DefaultInterfaceImplementation]
    class ConcreteFlowNodeMapperFactory : IConcreteFlowNodeMapperFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        private Dictionary<FlowObjectType, ConcreteType> _concreteBpmn12Types;
        private Dictionary<FlowNodeType, ConcreteType> _concreteBpmn20Types;


        List<IConcreteFlowNodeMapper> _allMappers;

        /// <summary>
        /// One instance sits in both dictionaries, so its cached mapper field is shared between the
        /// two lookup directions.
        /// </summary>
        private class ConcreteType
        {
            public FlowObjectType Bpmn12Type { get; set; }
            public FlowNodeType Bpmn20Type { get; set; }
            public Type ConcreteFlowNodeMapperType { get; set; }
            public IConcreteFlowNodeMapper ConcreteFlowNodeMapper { get; set; }
        }

        public ConcreteFlowNodeMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        void InitializeTypes()
        {
            // Activity in BPMN 1.2 is paired with Task in BPMN 2.0, while Event and Gateway keep
            // the same name in both. Each row is keyed in both directions.
            List<ConcreteType> concreteTypes = new List<ConcreteType>
            {
                new ConcreteType { Bpmn12Type = FlowObjectType.Activity, Bpmn20Type = FlowNodeType.Task, ConcreteFlowNodeMapperType = typeof(ActivityMapper)},
                new ConcreteType { Bpmn12Type = FlowObjectType.Event, Bpmn20Type = FlowNodeType.Event, ConcreteFlowNodeMapperType = typeof(EventMapper)},
                new ConcreteType { Bpmn12Type = FlowObjectType.Gateway, Bpmn20Type = FlowNodeType.Gateway, ConcreteFlowNodeMapperType = typeof(GatewayMapper)},
            };

            // each concrete type must implement the IConcreteFlowNodeMapper interface so it can be injected
            if (!concreteTypes.TrueForAll(concreteType => typeof(IConcreteFlowNodeMapper).IsAssignableFrom(concreteType.ConcreteFlowNodeMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteFlowNodeMapper");
            }

            _concreteBpmn12Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn12Type);
            _concreteBpmn20Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn20Type);
        }

        #region IConcreteFlowNodeMapperFactory Members
        /// <summary>
        /// Built on first read from the three BPMN 2.0 keys, resolving any mappers not yet cached.
        /// It therefore holds the same ActivityMapper, EventMapper and GatewayMapper instances that
        /// the Get methods return, and the same list object comes back on every later read.
        /// </summary>
        public List<IConcreteFlowNodeMapper> AllMappers
        {
            get
            {
                if (_allMappers == null)
                    _allMappers = UtilCommon.ConvertAllEnumerable(_concreteBpmn20Types.Keys, bpmnKey => GetMapperFromBpmn20(bpmnKey));
                return _allMappers;
            }
        }

        /// <summary>
        /// Rejects values not declared in FlowObjectType with ArgumentException. If the enum
        /// declares more values than the three mapped ones, a declared value with no row instead
        /// throws ArgumentNullException with the unsupported-type message.
        /// </summary>
        public IConcreteFlowNodeMapper GetMapperFromBpmn12(FlowObjectType flowObjectType)
        {
            if (!Enum.IsDefined(typeof(FlowObjectType), flowObjectType))
            {
                throw new ArgumentException("Invalid type", "flowObjectType");
            }

            ConcreteType concreteType;
            if (!_concreteBpmn12Types.TryGetValue(flowObjectType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Flow Object type {0} not supported.", flowObjectType));
            }
            if (concreteType.ConcreteFlowNodeMapper == null)
                concreteType.ConcreteFlowNodeMapper = (IConcreteFlowNodeMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteFlowNodeMapperType);
            return concreteType.ConcreteFlowNodeMapper;
        }

        /// <summary>
        /// Has no Enum.IsDefined check, so an undeclared FlowNodeType value reaches the lookup and
        /// fails with the same ArgumentNullException as a declared but unmapped one.
        /// </summary>
        public IConcreteFlowNodeMapper GetMapperFromBpmn20(FlowNodeType flowNodeType)
        {
            ConcreteType concreteType;
            if (!_concreteBpmn20Types.TryGetValue(flowNodeType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Flow Node type {0} not supported.", flowNodeType));
            }
            if (concreteType.ConcreteFlowNodeMapper == null)
                concreteType.ConcreteFlowNodeMapper = (IConcreteFlowNodeMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteFlowNodeMapperType);
            return concreteType.ConcreteFlowNodeMapper;
        }
        #endregion
    }
}
