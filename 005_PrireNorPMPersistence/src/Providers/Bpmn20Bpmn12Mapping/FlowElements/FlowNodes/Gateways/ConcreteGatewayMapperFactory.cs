/*
 * Picks the gateway mapper for a gateway kind given either as a BPMN 1.2 GatewayType or as a BPMN
 * 2.0 GatewayType. InitializeTypes, run from the constructor, builds two tables of entries that
 * pair the two enums with a mapper type, and turns each table into a dictionary keyed by one of
 * the enums. GetMapperFromBpmn12 and GetMapperFromBpmn20 each validate the enum value, find the
 * entry and resolve the mapper from the injection container on first use, caching it on that
 * entry. AllMappers builds its list only from the BPMN 1.2 dictionary. The two tables hold
 * separate entry objects, so a mapper cached through one method is not seen by the other.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Gateways
{
    [DefaultInterfaceImplementation]
    internal class ConcreteGatewayMapperFactory
        : IConcreteGatewayMapperFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Four entries, one per BPMN 1.2 gateway kind. GetMapperFromBpmn12 and AllMappers read it.
        /// </summary>
        private Dictionary<BusinessEntities.BPMN.GatewayType, ConcreteType> _concreteBpmn12Types;
        /// <summary>
        /// Seven entries, four of which name ExclusiveGatewayMapper. Only GetMapperFromBpmn20 reads
        /// it, and its entries are distinct objects from those in the 1.2 dictionary.
        /// </summary>
        private Dictionary<BusinessEntities.BPMN20.GatewayType, ConcreteType> _concreteBpmn20Types;

        /// <summary>
        /// Null until AllMappers is first read; the list built then is kept and returned on every
        /// later read.
        /// </summary>
        private List<IConcreteGatewayMapper> _allMappers;
        /// <summary>
        /// Gets all instances of concrete mappers that are wrapped by this factory object
        /// </summary>
        public List<IConcreteGatewayMapper> AllMappers
        {
            get
            {
                if (_allMappers == null)
                {
                    // Resolves a mapper for each of the four BPMN 1.2 keys through
                    // GetMapperFromBpmn12, caching each one on its 1.2 entry. Mappers cached only
                    // on BPMN 2.0 entries are not drawn on here.
                    _allMappers = _concreteBpmn12Types.Keys.ConvertAllEnumerable(GetMapperFromBpmn12);
                    // Runs before the list is kept for reuse, so every reader gets the list as
                    // this call leaves it.
                    _allMappers.RemoveDuplicatesFromlist();
                }
                return _allMappers;
            }
        }

        /// <summary>
        /// Creates a new mapper factory instance, using the given DependencyInjectionContainer to resolve
        /// concrete types.
        /// </summary>
        /// <param name="injectionContainer">The injection container</param>
        public ConcreteGatewayMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // Must complete before any lookup, because both dictionaries are only assigned inside
            // InitializeTypes.
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            List<ConcreteType> concreteBpmn12Types = new List<ConcreteType>
            {
                new ConcreteType()
                {
                    // In this table the key is Bpmn12Type, and Bpmn20Type only rides along on the
                    // entry. Pairing Exclusive with Unspecified here therefore has no effect on
                    // what GetMapperFromBpmn20 returns.
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Complex,
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Complex,
                    ConcreteGatewayMapperType = typeof(ComplexGatewayMapper)
                },
                new ConcreteType()
                {
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Exclusive,
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Unspecified,
                    ConcreteGatewayMapperType = typeof(ExclusiveGatewayMapper),
                },
               
                new ConcreteType()
                {
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Inclusive,
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Inclusive,
                    ConcreteGatewayMapperType = typeof(InclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Parallel,
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Parallel,
                    ConcreteGatewayMapperType = typeof(ParallelGatewayMapper),
                }
            };
            /* The concreteBpmn20Types is to support a many to one mapping of types, ie all ExclusiveGateways whether they are event 
             * based or are just plain old ones the Bpmn12 defined. Instead of retro fitting the old getMapper
             * I made a new one for Bpmn20.
             */
            List<ConcreteType> concreteBpmn20Types = new List<ConcreteType>
            {
                new ConcreteType()
                {
                    // Keyed by Bpmn20Type, so ExclusiveEventBased, ExclusiveMerge,
                    // ExclusiveDataBased and Unspecified each get their own entry. All four name
                    // ExclusiveGatewayMapper, and each of those entries resolves and caches its
                    // own mapper.
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Complex,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Complex,
                    ConcreteGatewayMapperType = typeof(ComplexGatewayMapper)
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.ExclusiveEventBased,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Exclusive,
                    ConcreteGatewayMapperType = typeof(ExclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.ExclusiveMerge,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Exclusive,
                    ConcreteGatewayMapperType = typeof(ExclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.ExclusiveDataBased,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Exclusive,
                    ConcreteGatewayMapperType = typeof(ExclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Unspecified,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Exclusive,
                    ConcreteGatewayMapperType = typeof(ExclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Inclusive,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Inclusive,
                    ConcreteGatewayMapperType = typeof(InclusiveGatewayMapper),
                },
                new ConcreteType()
                {
                    Bpmn20Type = BusinessEntities.BPMN20.GatewayType.Parallel,
                    Bpmn12Type = BusinessEntities.BPMN.GatewayType.Parallel,
                    ConcreteGatewayMapperType = typeof(ParallelGatewayMapper),
                }
            };

            // Both checks read the BPMN 1.2 list; the BPMN 2.0 list is stored without them.
            if (!concreteBpmn12Types.TrueForAll(concreteType => Enum.IsDefined(typeof(BusinessEntities.BPMN.GatewayType), concreteType.Bpmn12Type)))
            {
                throw new InvalidCastException("Invalid gateway type");
            }
            if (!concreteBpmn12Types.TrueForAll(
                concreteType => typeof (IConcreteGatewayMapper).IsAssignableFrom(concreteType.ConcreteGatewayMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteEventMapper");
            }

            _concreteBpmn12Types = concreteBpmn12Types.EnumerableToDictionary(type => type.Bpmn12Type);
            // Each of the seven BPMN 2.0 values appears once in its list, just as each of the four
            // 1.2 values does in the other, so each dictionary gets one entry per listed value.
            _concreteBpmn20Types = concreteBpmn20Types.EnumerableToDictionary(type => type.Bpmn20Type);
        }

        /// <summary>
        /// Gets a gateway mapper from a given Bpmn12Gateway
        /// </summary>
        /// <param name="bpmn12GatewayType">The base type; must be, or derive from, BPMN GateWay</param>
        /// <returns>The concrete mapper</returns>
        public IConcreteGatewayMapper GetMapperFromBpmn12(BusinessEntities.BPMN.GatewayType bpmn12GatewayType)
        {
            // Rejects values outside the enum, such as an arbitrary integer cast to GatewayType,
            // before the lookup runs.
            if (!Enum.IsDefined(typeof(BusinessEntities.BPMN.GatewayType), bpmn12GatewayType))
            {
                throw new ArgumentException("Invalid type", "bpmn12GatewayType");
            }

            ConcreteType concreteType;

            // A defined 1.2 value with no table entry ends in an exception, never in a null
            // mapper.
            if (!_concreteBpmn12Types.TryGetValue(bpmn12GatewayType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Gateway type {0} not supported.", bpmn12GatewayType));
            }

            // The mapper is resolved once per entry and stored on it. For example, two calls with
            // Parallel return the same object, and only the first call resolves it.
            if (concreteType.ConcreteGatewayMapper == null)
            {
                concreteType.ConcreteGatewayMapper =
                    (IConcreteGatewayMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteGatewayMapperType);
            }

            return concreteType.ConcreteGatewayMapper;
        }
        /// <summary>
        /// Gets a gateway mapper from a given Bpmn20 Gateway type
        /// </summary>
        /// <param name="bpmn20GatewayType">the base type; must be, or derive from, BPMN GateWay</param>
        /// <returns>The concrete mapperType</returns>
        public IConcreteGatewayMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.GatewayType bpmn20GatewayType)
        {
            // The same checks as in GetMapperFromBpmn12, but against the BPMN 2.0 enum.
            if (!Enum.IsDefined(typeof(BusinessEntities.BPMN20.GatewayType), bpmn20GatewayType))
            {
                throw new ArgumentException("Invalid type", "bpmn20GatewayType");
            }

            ConcreteType concreteType;

            // Example: ExclusiveMerge and ExclusiveDataBased find two different entries, although
            // both entries name ExclusiveGatewayMapper.
            if (!_concreteBpmn20Types.TryGetValue(bpmn20GatewayType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Gateway type {0} not supported.", bpmn20GatewayType));
            }

            // Caching is per entry, so a call with ExclusiveMerge and a later call with
            // ExclusiveDataBased each resolve from the container once. Whether they get one shared
            // instance depends on the container.
            if (concreteType.ConcreteGatewayMapper == null)
            {
                concreteType.ConcreteGatewayMapper =
                    (IConcreteGatewayMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteGatewayMapperType);
            }

            return concreteType.ConcreteGatewayMapper;
        }

        /// <summary>
        /// The layout used by both tables: the two enum values, the mapper type to resolve, and the
        /// mapper cached after first use, which is null until then.
        /// </summary>
        private class ConcreteType
        {
            public BusinessEntities.BPMN.GatewayType Bpmn12Type { get; set; }
            public BusinessEntities.BPMN20.GatewayType Bpmn20Type { get; set; }
            public Type ConcreteGatewayMapperType { get; set; }
            public IConcreteGatewayMapper ConcreteGatewayMapper { get; set; }
        }
    }
}
