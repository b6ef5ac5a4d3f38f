/*
 * Finds the mapper that converts an event between the BPMN 1.2 and BPMN 2.0 models, picked by the
 * event's type in either model. The constructor builds two lookup tables, one keyed by 1.2 event
 * type and one by 2.0 event type, from hand-written entries that name a mapper class. It checks
 * the 1.2 entries before building the tables. A mapper is resolved from the injection container
 * only on the first request for its entry and is then kept on that entry. The 1.2 and 2.0 tables
 * hold separate entry objects, so each table caches its own instances.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using Microsoft.Practices.Unity;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events
{
    [DefaultInterfaceImplementation]
    internal class ConcreteEventMapperFactory : IConcreteEventMapperFactory
    {
        /// <summary>
        /// Used only by the two GetMapper methods to resolve mapper classes on first use.
        /// </summary>
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Built once in InitializeTypes with three keys (Start, Intermediate, End), each naming a
        /// different mapper class.
        /// </summary>
        private Dictionary<EventType, ConcreteType> _concreteBpmn12Types;
        /// <summary>
        /// Has five keys: Intermediate, IntermediateCatch and IntermediateThrow each have their own
        /// entry naming IntermediateEventMapper, so each of the three resolves and caches a mapper
        /// separately.
        /// </summary>
        private Dictionary<BusinessEntities.BPMN20.EventType, ConcreteType> _concreteBpmn20Types;

        //Global variable used to avoid multiple instances of the mappers
        private List<IConcreteEventMapper> _allMappers;

        public List<IConcreteEventMapper> AllMappers
        {
            get
            {
                // Built on first read. It calls GetMapperFromBpmn12 for every key of the 1.2
                // table, which also resolves and caches each entry's mapper as a side effect, and
                // then passes the list to RemoveDuplicatesFromlist.
                if (_allMappers == null)
                {
                    _allMappers = UtilCommon.ConvertAllEnumerable(_concreteBpmn12Types.Keys, new Converter<EventType, IConcreteEventMapper>(GetMapperFromBpmn12));
                    MappingUtil.RemoveDuplicatesFromlist(_allMappers);
                }
                // Every later read returns this same list object, so a caller that changes it
                // changes what later callers see.
                return _allMappers;
            }
        }

        /// <summary>
        /// The tables are built here, so a failed check in InitializeTypes throws
        /// InvalidCastException out of the constructor.
        /// </summary>
        public ConcreteEventMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            //BPMN 1.2 elements
            var bpmn12ConcreteTypes = new List<ConcreteType>
                                          {
                                              new ConcreteType
                                                  {
                                                      Bpmn12Type = EventType.Start, 
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.Start,
                                                      ConcreteEventMapperType = typeof(StartEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn12Type = EventType.Intermediate, 
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.Intermediate,
                                                      ConcreteEventMapperType = typeof(IntermediateEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn12Type = EventType.End, 
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.End,
                                                      ConcreteEventMapperType = typeof(EndEventMapper)
                                                  }
                                          };
            //Bpmn2.0 elements
            var bpmn20ConcreteTypes = new List<ConcreteType>
                                          {
                                              new ConcreteType
                                                  {
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.Start, 
                                                      Bpmn12Type = EventType.Start,
                                                      ConcreteEventMapperType = typeof(StartEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.Intermediate, 
                                                      Bpmn12Type = EventType.Intermediate,
                                                      ConcreteEventMapperType = typeof(IntermediateEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.IntermediateCatch, 
                                                      Bpmn12Type = EventType.Intermediate,
                                                      ConcreteEventMapperType = typeof(IntermediateEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.IntermediateThrow, 
                                                      Bpmn12Type = EventType.Intermediate,
                                                      ConcreteEventMapperType = typeof(IntermediateEventMapper)
                                                  },
                                              new ConcreteType
                                                  {
                                                      Bpmn20Type = BusinessEntities.BPMN20.EventType.End,
                                                      Bpmn12Type = EventType.End, 
                                                      ConcreteEventMapperType = typeof(EndEventMapper)
                                                  }
                                          };

            // Checks that every 1.2 entry holds a defined EventType value.
            if(!bpmn12ConcreteTypes.TrueForAll(concreteType => Enum.IsDefined(typeof(EventType), concreteType.Bpmn12Type)))
            {
                throw new InvalidCastException("Invalid event type");
            }

            // Makes sure every 1.2 mapper class implements IConcreteEventMapper, so the cast
            // applied after Container.Resolve in GetMapperFromBpmn12 holds for these entries.
            if(!bpmn12ConcreteTypes.TrueForAll(concreteType => typeof(IConcreteEventMapper).IsAssignableFrom(concreteType.ConcreteEventMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteEventMapper");
            }

            // The 1.2 entries are keyed by Bpmn12Type, and the 2.0 entries on the next line by
            // Bpmn20Type.
            _concreteBpmn12Types = UtilCommon.EnumerableToDictionary(bpmn12ConcreteTypes, new UtilCommon.KeySelectorDelegate<ConcreteType, EventType>(type => type.Bpmn12Type));
            _concreteBpmn20Types = UtilCommon.EnumerableToDictionary(bpmn20ConcreteTypes, new UtilCommon.KeySelectorDelegate<ConcreteType, BusinessEntities.BPMN20.EventType>(type => type.Bpmn20Type));
        }

        public IConcreteEventMapper GetMapperFromBpmn12(EventType bpmn12EventType)
        {
            // An integer cast to EventType that matches no member is rejected here with
            // ArgumentException before the lookup.
            if (!Enum.IsDefined(typeof(EventType), bpmn12EventType))
            {
                throw new ArgumentException("Invalid type", "bpmn12EventType");
            }

            ConcreteType concreteType;
            // A defined value with no table entry throws ArgumentNullException, whose single
            // string argument is used as the exception's parameter name.
            if (!_concreteBpmn12Types.TryGetValue(bpmn12EventType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Event type {0} not supported.", bpmn12EventType));
            }

            // Resolves only when the entry has no mapper yet. For example, the first call with
            // Start resolves StartEventMapper and stores it, and later calls with Start return
            // that stored instance.
            if (concreteType.ConcreteEventMapper == null)
            {
                concreteType.ConcreteEventMapper =
                    (IConcreteEventMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteEventMapperType);
            }

            return concreteType.ConcreteEventMapper;
        }

        public IConcreteEventMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.EventType bpmn20EventType)
        {
            // Does the same checks and lazy resolve as GetMapperFromBpmn12, but against the 2.0
            // table, whose entries are separate objects from the 1.2 table's.
            if (!Enum.IsDefined(typeof(BusinessEntities.BPMN20.EventType), bpmn20EventType))
            {
                throw new ArgumentException("Invalid type", "bpmn20EventType");
            }

            ConcreteType concreteType;
            if (!_concreteBpmn20Types.TryGetValue(bpmn20EventType, out concreteType))
            {
                throw new ArgumentNullException(string.Format("Event type {0} not supported.", bpmn20EventType));
            }

            if (concreteType.ConcreteEventMapper == null)
            {
                concreteType.ConcreteEventMapper = 
                    (IConcreteEventMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteEventMapperType);
            }

            return concreteType.ConcreteEventMapper;
        }

        #region Nested type: ConcreteType

        /// <summary>
        /// One row of the mapping table. It pairs an event type from each model with the mapper
        /// class to resolve and holds the instance once resolved.
        /// </summary>
        private class ConcreteType
        {
            public EventType Bpmn12Type
            {
                get; set;
            }

            public BusinessEntities.BPMN20.EventType Bpmn20Type
            {
                get; set;
            }

            public Type ConcreteEventMapperType
            {
                get; set;
            }

            /// <summary>
            /// Stays null until the first GetMapper call that reaches this entry.
            /// </summary>
            public IConcreteEventMapper ConcreteEventMapper
            {
                get; set;
            }
        }

        #endregion
    }
}
