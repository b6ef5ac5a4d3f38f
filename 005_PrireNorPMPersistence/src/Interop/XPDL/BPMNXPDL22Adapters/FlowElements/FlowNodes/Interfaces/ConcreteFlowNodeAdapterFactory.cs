/*
 * Maps BPMN 2.0 flow node kinds (activity, event, gateway) and their XPDL 2.2 counterparts to the
 * adapter that converts them. The constructor builds a fixed table of type triples, validates it
 * and indexes it twice, by BPMN type and by XPDL type, before any lookup can run. Adapters are
 * resolved from the Unity container only when first requested and are then cached on their table
 * row, so later requests for that row return the same instance.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.Commons;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Microsoft.Practices.Unity;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces
{
    internal class ConcreteFlowNodeAdapterFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;

        public ConcreteFlowNodeAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        private Dictionary<Type, ConcreteType> _concreteBpmnTypes;
        private Dictionary<Type, ConcreteType> _concreteXpdlTypes;

        /// <summary>
        /// One table row: a BPMN type, its XPDL type, the adapter type that handles both, and the
        /// resolved adapter, which stays null until first requested.
        /// </summary>
        private class ConcreteType
        {
            public Type BpmnType { get; set; }
            public Type XpdlType { get; set; }
            public Type ConcreteFlowNodeAdapterType { get; set; }
            public IConcreteFlowNodeAdapter ConcreteFlowNodeAdapter { get; set; }
        }

        private void InitializeTypes()
        {
            // A new flow node kind needs a row here. Its BPMN type must be what
            // GetImmediateSubClass returns for the nodes it handles, and its XPDL type must be the
            // exact runtime type that GetAdapterFromXpdl looks up.
            List<ConcreteType> _allTypes = new List<ConcreteType>
            {
                // Activities
                new ConcreteType
                {
                    BpmnType = typeof(Activity),
                    ConcreteFlowNodeAdapterType = typeof(ActivityAdapter),
                    XpdlType = typeof(XPDL22.Activity)
                },
                // Events
                new ConcreteType
                {
                    BpmnType = typeof(Event),
                    ConcreteFlowNodeAdapterType = typeof(EventAdapter),
                    XpdlType = typeof(XPDL22.Event)
                },
                // Gateways
                new ConcreteType
                {
                    BpmnType = typeof(Gateway),
                    ConcreteFlowNodeAdapterType = typeof(GatewayAdapter),
                    XpdlType = typeof(PrireNor.PM.BusinessEntities.XPDL.Route)
                }
            };

            // Validation
            if (!_allTypes.TrueForAll(concreteType => concreteType.BpmnType.IsSubclassOf(typeof(FlowNode))))
            {
                // IsSubclassOf is false for FlowNode itself, so a row keyed on FlowNode also fails
                // here.
                throw new InvalidCastException("All key types must implement FlowNode");
            }

            // An adapter type that does not implement the interface fails here at construction
            // instead of at the cast after resolution.
            if (!_allTypes.TrueForAll(concreteType => typeof(IConcreteFlowNodeAdapter).IsAssignableFrom(concreteType.ConcreteFlowNodeAdapterType)))
            {
                throw new InvalidCastException("All adapter types must be subclasses of IConcreteFlowNodeAdapter");
            }

            _concreteBpmnTypes = _allTypes.EnumerableToDictionary(type => type.BpmnType);
            _concreteXpdlTypes = _allTypes.EnumerableToDictionary(type => type.XpdlType);
        }

        private List<IConcreteFlowNodeAdapter> _allAdapters;
        public List<IConcreteFlowNodeAdapter> AllAdapters
        {
            get
            {
                if (_allAdapters == null)
                {
                    // Built on first access by resolving the adapter for every BPMN key, which
                    // also fills each row's cache; later accesses return the same list.
                    _allAdapters = _concreteBpmnTypes.Keys.ConvertAllEnumerable(bpmnKey => GetAdapterFromBpmn(bpmnKey));
                }

                return _allAdapters;
            }
        }

        public IConcreteFlowNodeAdapter GetAdapterFromBpmn(Type flowNodeType)
        {
            // Rejects types outside the FlowNode hierarchy, and FlowNode itself, because
            // IsSubclassOf excludes the type itself.
            if (!flowNodeType.IsSubclassOf(typeof(FlowNode)))
            {
                throw new ArgumentException("Invalid base type", "flowNodeType");
            }

            // The dictionary keys are Activity, Event and Gateway, so the lookup succeeds only
            // when GetImmediateSubClass yields one of these three.
            Type specificFlowNodeType = UtilCommon.GetImmediateSubClass(flowNodeType, typeof(FlowNode));

            ConcreteType concreteAdapterType;
            if (!_concreteBpmnTypes.TryGetValue(specificFlowNodeType, out concreteAdapterType))
            {
                throw new ArgumentNullException(string.Format("FlowNode type {0} not supported.", flowNodeType));
            }

            // The first request for this row resolves the adapter from the container, and the row
            // keeps it for every later request.
            if (concreteAdapterType.ConcreteFlowNodeAdapter == null)
            {
                concreteAdapterType.ConcreteFlowNodeAdapter = (IConcreteFlowNodeAdapter)_injectionContainer.Container.Resolve(concreteAdapterType.ConcreteFlowNodeAdapterType);
            }

            return concreteAdapterType.ConcreteFlowNodeAdapter;
        }

        public IConcreteFlowNodeAdapter GetAdapterFromXpdl(XPDL22.Activity xpdlActivity)
        {
            Type xpdlConcreteType = xpdlActivity.GetType();

            // An activity that wraps an event or a route is keyed by the runtime type of the
            // wrapped item; any other activity uses its own runtime type. For example, an activity
            // whose ActivityItem is an XPDL22.Event maps to EventAdapter, and one holding a Route
            // maps to GatewayAdapter.
            if (xpdlActivity.ActivityItem is XPDL22.Event || xpdlActivity.ActivityItem is PrireNor.PM.BusinessEntities.XPDL.Route)
            {
                xpdlConcreteType = xpdlActivity.ActivityItem.GetType();
            }

            ConcreteType concreteAdapterType;
            // Lookup is by exact type, so a subclass of a table type finds no row and throws.
            if (!_concreteXpdlTypes.TryGetValue(xpdlConcreteType, out concreteAdapterType))
            {
                throw new ArgumentNullException(string.Format("Xpdl Type {0} not supported.", xpdlConcreteType));
            }

            if (concreteAdapterType.ConcreteFlowNodeAdapter == null)
            {
                concreteAdapterType.ConcreteFlowNodeAdapter = (IConcreteFlowNodeAdapter)_injectionContainer.Container.Resolve(concreteAdapterType.ConcreteFlowNodeAdapterType);
            }

            return concreteAdapterType.ConcreteFlowNodeAdapter;
        }
    }
}
