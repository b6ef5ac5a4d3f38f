/*
 * Chooses the XPDL adapter for a BPMN 2.0 gateway by its runtime type. A fixed table of five
 * gateway types and their adapter types is built and checked when the factory is constructed. Each
 * adapter is created from the dependency injection container the first time it is requested, and
 * is then kept on its table entry for later calls.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using System;
using System.Collections.Generic;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Gateways.Interfaces
{
    internal class ConcreteGatewayAdapterFactory
    {
        #region Fields

        private readonly DependencyInjectionContainer _injectionContainer;

        /// <summary>
        /// Keyed by the exact BPMN gateway Type and filled once by InitializeTypes.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteBpmnTypes;

        #endregion Fields

        #region Constructors

        public ConcreteGatewayAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            this._injectionContainer = injectionContainer;
            this.InitializeTypes();
        }

        #endregion Constructors


        #region Methods

        /// <summary>
        /// Construction fails with InvalidCastException if any listed adapter type does not
        /// implement IConcreteGatewayAdapter, so a bad table entry surfaces before any lookup.
        /// </summary>
        private void InitializeTypes()
        {
            List<ConcreteType> types = new List<ConcreteType>() 
            {
                new ConcreteType
                {
                    BpmnGatewayType = typeof(ComplexGateway),
                    ConcreteGatewayAdapterType = typeof(ComplexGatewayAdapter)
                },
                new ConcreteType
                {
                    BpmnGatewayType = typeof(EventBasedGateway),
                    ConcreteGatewayAdapterType = typeof(EventBasedGatewayAdapter)
                },
                new ConcreteType
                {
                    BpmnGatewayType = typeof(ExclusiveGateway),
                    ConcreteGatewayAdapterType = typeof(ExclusiveGatewayAdapter)
                },
                new ConcreteType
                {
                    BpmnGatewayType = typeof(InclusiveGateway),
                    ConcreteGatewayAdapterType = typeof(InclusiveGatewayAdapter)
                },
                new ConcreteType
                {
                    BpmnGatewayType = typeof(ParallelGateway),
                    ConcreteGatewayAdapterType = typeof(ParallelGatewayAdapter)
                }
            };

            if (!types.TrueForAll(
                    concreteType => typeof(IConcreteGatewayAdapter).IsAssignableFrom(concreteType.ConcreteGatewayAdapterType)))
            {
                throw new InvalidCastException("All types must implement GatewayAdapter");
            }

            this._concreteBpmnTypes = UtilCommon.EnumerableToDictionary(types, type => type.BpmnGatewayType);
        }

        /// <summary>
        /// The lookup uses exactly the Type given, so a subclass of a listed gateway type is not
        /// found. An unknown type throws ArgumentNullException, and its message text is passed in
        /// as the parameter name.
        /// </summary>
        public IConcreteGatewayAdapter GetAdapterFromBpmn(Type bpmnGatewayType)
        {
            ConcreteType type;
            if (!this._concreteBpmnTypes.TryGetValue(bpmnGatewayType, out type))
            {
                throw new ArgumentNullException(string.Format("Bpmn GatewayType {0} not supported.", bpmnGatewayType));
            }

            // Lazy creation: the first request for a gateway type resolves the adapter from the
            // container, and later requests to this factory return that same cached instance.
            if (type.ConcreteGatewayAdapter == null)
            {
                //Initializes the adapter resolving with unity
                type.ConcreteGatewayAdapter = (IConcreteGatewayAdapter) this._injectionContainer.Container.Resolve(type.ConcreteGatewayAdapterType);
            }

            return type.ConcreteGatewayAdapter;
        }

        #endregion Methods


        #region Nested Types

        /// <summary>
        /// One table row: the BPMN gateway type it serves, the adapter type to resolve and, once
        /// resolved, the adapter instance.
        /// </summary>
        private class ConcreteType
        {
            #region Properties

            public Type BpmnGatewayType { get; set; }
            public Type XpdlGatewayType { get; set; }
            public Type ConcreteGatewayAdapterType { get; set; }
            public IConcreteGatewayAdapter ConcreteGatewayAdapter { get; set; }

            #endregion Properties
        }

        #endregion Nested Types
    }
}
