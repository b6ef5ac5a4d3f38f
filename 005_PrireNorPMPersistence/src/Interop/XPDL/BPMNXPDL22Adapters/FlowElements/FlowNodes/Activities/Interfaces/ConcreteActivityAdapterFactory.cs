using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using XPDL22 = PrireNor.PM.BusinessEntities.XPDL22;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces
{
    /// <summary>
    /// Activity adpater factory responsible for identifying the right adapter for each BPMN activity type.
    /// </summary>
    internal class ConcreteActivityAdapterFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;

        /// <summary>
        /// Translation dictionary from BPMN activity type to concrete type and xpdl
        /// For each concrete BPMN type there is a ConcreteActivity Adapter and a Xpdl type
        /// associated.
        /// </summary>
        private Dictionary<ActivityType, ConcreteType> _concreteBpmnTypes;

        /// <summary>
        /// Translation dictionary from Xpdl type to concrete activity adapter type.
        /// </summary>
        private Dictionary<Type, ConcreteType> _concreteXpdlTypes;

        /// <summary>
        /// The concrete adapters are resolved lazily from the container on first request, then
        /// cached per type.
        /// </summary>
        public ConcreteActivityAdapterFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            // Each entry ties one BPMN activity type to its adapter and to the XPDL item type.
            // Both dictionaries are keyed from this list, so a duplicate BpmnType or XpdlType
            // makes construction fail.
            var availableTypes = new List<ConcreteType>()
            {
                new ConcreteType(){BpmnType = ActivityType.CallActivity,ConcreteActivityAdapterType=typeof(CallActivityAdapter), XpdlType= typeof(PrireNor.PM.BusinessEntities.XPDL.SubFlow)},
                new ConcreteType(){BpmnType = ActivityType.SubProcess,ConcreteActivityAdapterType=typeof(SubProcessAdapter), XpdlType=typeof(PrireNor.PM.BusinessEntities.XPDL.BlockActivity)},
                new ConcreteType(){BpmnType = ActivityType.Task,ConcreteActivityAdapterType=typeof(TaskAdapter), XpdlType= typeof(XPDL22.Task)}
            };

            // The registration table is checked once at construction, so a bad entry stops the
            // factory from being created instead of surfacing on first use.
            if (!availableTypes.TrueForAll(concreteType => Enum.IsDefined(typeof(ActivityType), concreteType.BpmnType)))
            {
                throw new InvalidCastException("Invalid Activity Type");
            }
            if (!availableTypes.TrueForAll(concreteType => typeof(IConcreteActivityAdapter).IsAssignableFrom(concreteType.ConcreteActivityAdapterType)))
            {
                throw new InvalidCastException("All adapter types must implement IConcreteActivityAdapter");
            }
            _concreteBpmnTypes = availableTypes.EnumerableToDictionary(type => type.BpmnType);
            _concreteXpdlTypes = availableTypes.EnumerableToDictionary(type => type.XpdlType);
        }

        /// <summary>
        /// Given an BPMN activity type it returns the adapter responsible for persisting the activity.
        /// </summary>
        /// <param name="activityType">BPMN activity Type</param>
        /// <returns>Adapter responsible for persisting given activity</returns>
        public IConcreteActivityAdapter GetAdapterFromBpmn(ActivityType activityType)
        {
            if (!Enum.IsDefined(typeof(ActivityType), activityType))
                throw new ArgumentException("Invalid type", "activityType");

            ConcreteType concreteType;
            if (!_concreteBpmnTypes.TryGetValue(activityType, out concreteType))
                throw new ArgumentNullException(String.Format("Activity type {0} not supported.", activityType));

            // The resolved adapter is cached on the shared ConcreteType entry, so lookups by BPMN
            // type and by XPDL type return the same instance for that activity kind.
            if (concreteType.ConcreteActivityAdapter == null)
                concreteType.ConcreteActivityAdapter = (IConcreteActivityAdapter)_injectionContainer.Container.Resolve(concreteType.ConcreteActivityAdapterType);

            return concreteType.ConcreteActivityAdapter;
        }

        /// <summary>
        /// Given an XPDL activity it returns the adapter responsible for persisting the activity.
        /// </summary>
        /// <param name="xpdlActivityItem">Xpdl Activity item</param>
        /// <returns>Adapter responsible for persisting given activity</returns>
        public IConcreteActivityAdapter GetAdapterFromXpdl(object xpdlActivityItem)
        {
            var xpdltype = xpdlActivityItem.GetType();

            // Task implementations are wrapped in an Implementation element, so the lookup uses
            // the type of the inner implementation rather than the wrapper.
            if (xpdlActivityItem is PrireNor.PM.BusinessEntities.XPDL.Implementation)
                xpdltype = ((PrireNor.PM.BusinessEntities.XPDL.Implementation)xpdlActivityItem).Type.GetType();


            ConcreteType concreteType;
            // An XPDL item type that is not registered raises an exception that names the
            // unsupported type.
            if (!_concreteXpdlTypes.TryGetValue(xpdltype, out concreteType))
                throw new ArgumentNullException(String.Format("Xpdl activity Type {0} not supported.", xpdltype));

            if (concreteType.ConcreteActivityAdapter == null)
                concreteType.ConcreteActivityAdapter = (IConcreteActivityAdapter)_injectionContainer.Container.Resolve(concreteType.ConcreteActivityAdapterType);

            return concreteType.ConcreteActivityAdapter;
        }

        /// <summary>
        /// Mutable holder, because the adapter instance is filled in lazily after registration.
        /// </summary>
        private class ConcreteType
        {
            public ActivityType BpmnType { get; set; }
            public Type XpdlType { get; set; }
            public Type ConcreteActivityAdapterType { get; set; }
            public IConcreteActivityAdapter ConcreteActivityAdapter { get; set; }
        }
    }
}
