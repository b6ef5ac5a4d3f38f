/*
 * Picks the activity mapper for a BPMN activity type. The constructor builds two lookup tables,
 * one keyed by the BPMN 1.2 type and one by the BPMN 2.0 type, and each row records the mapper
 * class for that type. The Get methods resolve that class through the injection container the
 * first time a row is used, then keep the instance in the row. AllMappers gathers the mappers for
 * every BPMN 2.0 key. Because the two tables hold separate row objects, each table caches its own
 * mapper instance.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.Commons;
using Bpmn12 = PrireNor.PM.BusinessEntities.BPMN;
using Bpmn20 = PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities
{
    [DefaultInterfaceImplementation]
    internal class ConcreteActivityMapperFactory : IConcreteActivityMapperFactory
    {
        /// <summary>
        /// Used only to resolve mapper classes lazily; the container is assumed to be configured
        /// before the first Get call.
        /// </summary>
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Keyed by Bpmn12Type. Only SubProcess and Task are keys here, so the BPMN 1.2 side
        /// supports fewer types than the BPMN 2.0 side.
        /// </summary>
        private Dictionary<Bpmn20.ActivityType, ConcreteType> _concreteBpmn12Types;
        /// <summary>
        /// Keyed by Bpmn20Type, with SubProcess, Task and CallChoreography as keys.
        /// </summary>
        private Dictionary<Bpmn20.ActivityType, ConcreteType> _concreteBpmn20Types;
        /// <summary>
        /// Built on first read of AllMappers and reused afterwards; null until then.
        /// </summary>
        private List<IConcreteActivityMapper> _allMappers;

        public ConcreteActivityMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        /// <summary>
        /// Fills both tables. Both checks below run over the BPMN 1.2 list and throw
        /// InvalidCastException, so a bad row in that list stops construction.
        /// </summary>
        private void InitializeTypes()
        {
            var bpmn12Types = new List<ConcreteType>
                {
                    new ConcreteType
                        {
                            Bpmn12Type = Bpmn20.ActivityType.SubProcess,
                            ConcreteActivityAdapterType = typeof (SubProcessMapper),
                            Bpmn20Type = Bpmn20.ActivityType.SubProcess,
                        },
                    new ConcreteType
                        {
                            Bpmn12Type = Bpmn20.ActivityType.Task,
                            ConcreteActivityAdapterType = typeof (TaskMapper),
                            Bpmn20Type = Bpmn20.ActivityType.Task,
                        },
                };
            // CallChoreography has no BPMN 1.2 counterpart of its own. It is mapped to a 1.2
            // SubProcess and handled by SubProcessMapper.
            var bpmn20Types = new List<ConcreteType>
                {
                    new ConcreteType
                        {
                            Bpmn20Type = Bpmn20.ActivityType.SubProcess,
                            Bpmn12Type = Bpmn20.ActivityType.SubProcess,
                            ConcreteActivityAdapterType = typeof(SubProcessMapper),
                        },
                    new ConcreteType
                        {
                            Bpmn20Type = Bpmn20.ActivityType.Task,
                            Bpmn12Type = Bpmn20.ActivityType.Task,
                            ConcreteActivityAdapterType = typeof(TaskMapper),
                        },
                    new ConcreteType
                        {
                            Bpmn20Type = Bpmn20.ActivityType.CallChoreography,
                            Bpmn12Type = Bpmn20.ActivityType.SubProcess,
                            ConcreteActivityAdapterType = typeof(SubProcessMapper),
                        }
                };
            // Rejects any row whose Bpmn12Type is not a declared ActivityType value, for example
            // one produced by casting an integer.
            if (!bpmn12Types.TrueForAll(concreteType => Enum.IsDefined(typeof (Bpmn20.ActivityType), concreteType.Bpmn12Type)))
            {
                throw new InvalidCastException("Invalid Activity Type");
            }

            // Each mapper class must implement IConcreteActivityMapper, because the Get methods
            // cast the resolved object to that interface.
            if (!bpmn12Types.TrueForAll(concreteType => typeof(IConcreteActivityMapper).IsAssignableFrom(concreteType.ConcreteActivityAdapterType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteActivityMapper");
            }
            _concreteBpmn12Types = UtilCommon.EnumerableToDictionary(bpmn12Types, type => type.Bpmn12Type);
            _concreteBpmn20Types = UtilCommon.EnumerableToDictionary(bpmn20Types, type => type.Bpmn20Type);
        }

        /// <summary>
        /// One table row. ConcreteActivityMapper starts null and caches the instance the container
        /// resolves for ConcreteActivityAdapterType.
        /// </summary>
        private class ConcreteType
        {
            public Bpmn20.ActivityType Bpmn12Type { get; set; }
            public Bpmn20.ActivityType Bpmn20Type { get; set; }
            public Type ConcreteActivityAdapterType { get; set; }
            public IConcreteActivityMapper ConcreteActivityMapper { get; set; }
        }




        /// <summary>
        /// Resolves a mapper for each BPMN 2.0 key, so it creates any instances not yet cached. The
        /// three keys give three entries, two of them from SubProcessMapper rows, and the list is
        /// then passed to MappingUtil.RemoveDuplicatesFromlist.
        /// </summary>
        public List<IConcreteActivityMapper> AllMappers
        {
            get
            {
                if (_allMappers == null)
                {
                    _allMappers = UtilCommon.ConvertAllEnumerable(_concreteBpmn20Types.Keys, bpmnKey => GetMapperFromBpmn20(bpmnKey));
                    MappingUtil.RemoveDuplicatesFromlist(_allMappers);
                }
                return _allMappers;
            }
        }


        /// <summary>
        /// An undefined enum value raises ArgumentException. A defined value with no row raises
        /// ArgumentNullException: for example, CallChoreography is not a 1.2 key, so passing it
        /// throws.
        /// </summary>
        public IConcreteActivityMapper GetMapperFromBpmn12(Bpmn20.ActivityType activityType)
        {
            if (!Enum.IsDefined(typeof(Bpmn20.ActivityType), activityType))
            {
                throw new ArgumentException("Invalid type", "activityType");
            }
            ConcreteType concreteActivityAdapterType;
            if (!_concreteBpmn12Types.TryGetValue(activityType, out concreteActivityAdapterType))
            {
                throw new ArgumentNullException(string.Format("Activity type {0} not supported.", activityType));
            }
            // The first call for a row resolves the mapper and stores it, and later calls return
            // the same object. Only the 1.2 table's row is filled here.
            if (concreteActivityAdapterType.ConcreteActivityMapper == null)
            {
                concreteActivityAdapterType.ConcreteActivityMapper = (IConcreteActivityMapper)_injectionContainer.Container.Resolve(concreteActivityAdapterType.ConcreteActivityAdapterType);
            }
            return concreteActivityAdapterType.ConcreteActivityMapper;
        }

        /// <summary>
        /// Works like GetMapperFromBpmn12 against the BPMN 2.0 table. Here CallChoreography
        /// resolves to the SubProcessMapper cached in its own row.
        /// </summary>
        public IConcreteActivityMapper GetMapperFromBpmn20(Bpmn20.ActivityType activityType)
        {
            if (!Enum.IsDefined(typeof(Bpmn20.ActivityType), activityType))
            {
                throw new ArgumentException("Invalid type", "activityType");
            }
            ConcreteType concreteActivityAdapterType;
            if (!_concreteBpmn20Types.TryGetValue(activityType, out concreteActivityAdapterType))
            {
                throw new ArgumentNullException(string.Format("Activity type {0} not supported.", activityType));
            }
            if (concreteActivityAdapterType.ConcreteActivityMapper == null)
            {
                concreteActivityAdapterType.ConcreteActivityMapper = (IConcreteActivityMapper)_injectionContainer.Container.Resolve(concreteActivityAdapterType.ConcreteActivityAdapterType);
            }
            return concreteActivityAdapterType.ConcreteActivityMapper;
        }
    }
}
