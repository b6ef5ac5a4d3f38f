/*
 * Connects BPMN 1.2 event detail types and BPMN 2.0 event definition types to event definition
 * mappers, through one shared table of nine rows. Each row pairs two enum members of the same name
 * with one mapper type. The row is indexed by both enums, and the mapper is resolved from the
 * injection container on its first lookup and then cached on the row. The two lookups differ for
 * unknown keys: the BPMN 1.2 lookup throws, and the BPMN 2.0 lookup returns null. AllMappers
 * forces every row to resolve and keeps the resulting list.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Events.EventDefinitions
{
    [DefaultInterfaceImplementation]
    class ConcreteEventDefinitionMapperFactory : IConcreteEventDefinitionMapperFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;
        Dictionary<BusinessEntities.BPMN.EventDetailType, ConcreteType> _concreteBpmn12Types;
        Dictionary<EventDefinitionType, ConcreteType> _concreteBpmn20Types;
        /// <summary>
        /// Null until AllMappers is first read.
        /// </summary>
        List<IConcreteEventDefinitionMapper> _allMappers;

        /// <summary>
        /// Built by running GetMapperFromBpmn12 on every BPMN 1.2 key. This resolves all nine
        /// mappers at once and returns the same list object on later reads.
        /// </summary>
        public List<IConcreteEventDefinitionMapper> AllMappers
        {
            get
            {
                if (_allMappers == null)
                {
                    _allMappers =
                        UtilCommon.ConvertAllEnumerable(_concreteBpmn12Types.Keys,
                            bpmnKey => GetMapperFromBpmn12(bpmnKey));
                }

                return _allMappers;
            }
        }

        /// <summary>
        /// One mapping row. ConcreteEventDefinitionMapper is filled in lazily by whichever lookup
        /// reaches the row first.
        /// </summary>
        private class ConcreteType
        {
            public BusinessEntities.BPMN.EventDetailType Bpmn12Type { get; set; }
            public EventDefinitionType Bpmn20Type { get; set; }
            public Type ConcreteEventDefinitionMapperType { get; set; }
            public IConcreteEventDefinitionMapper ConcreteEventDefinitionMapper { get; set; }
        }

        public ConcreteEventDefinitionMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // Fills both dictionaries. AllMappers and the Get methods read them and assume they
            // are already filled.
            InitializeTypes();
        }

        private void InitializeTypes()
        {
            // Each row pairs the same-named member of each enum; for example,
            // EventDetailType.Timer and EventDefinitionType.Timer both lead to
            // TimerEventDefinitionMapper.
            var types = new List<ConcreteType>
            {
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Message, 
                    Bpmn20Type = EventDefinitionType.Message, 
                    ConcreteEventDefinitionMapperType = typeof(MessageEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Timer, 
                    Bpmn20Type = EventDefinitionType.Timer, 
                    ConcreteEventDefinitionMapperType = typeof(TimerEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Error, 
                    Bpmn20Type = EventDefinitionType.Error, 
                    ConcreteEventDefinitionMapperType = typeof(ErrorEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Condition, 
                    Bpmn20Type = EventDefinitionType.Condition, 
                    ConcreteEventDefinitionMapperType = typeof(ConditionEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Link, 
                    Bpmn20Type = EventDefinitionType.Link, 
                    ConcreteEventDefinitionMapperType = typeof(LinkEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Signal, 
                    Bpmn20Type = EventDefinitionType.Signal, 
                    ConcreteEventDefinitionMapperType = typeof(SignalEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Compensate, 
                    Bpmn20Type = EventDefinitionType.Compensate, 
                    ConcreteEventDefinitionMapperType = typeof(CompensateEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Cancel, 
                    Bpmn20Type = EventDefinitionType.Cancel, 
                    ConcreteEventDefinitionMapperType = typeof(CancelEventDefinitionMapper)
                },
                new ConcreteType { 
                    Bpmn12Type = BusinessEntities.BPMN.EventDetailType.Terminate, 
                    Bpmn20Type = EventDefinitionType.Terminate, 
                    ConcreteEventDefinitionMapperType = typeof(TerminateEventDefinitionMapper)
                },
            };

            //Validate all types are Event Definition Mappers
            if (!types.TrueForAll(concreteType => typeof(IConcreteEventDefinitionMapper).IsAssignableFrom(concreteType.ConcreteEventDefinitionMapperType)))
            {
                // Thrown from the constructor, before either dictionary is assigned.
                throw new InvalidCastException("All mapper types must implement IConcreteEventDefinitionMapper");
            }

            // Both dictionaries share the same row objects, so a mapper cached through one enum is
            // reused through the other.
            _concreteBpmn12Types = UtilCommon.EnumerableToDictionary(types, type => type.Bpmn12Type);
            _concreteBpmn20Types = UtilCommon.EnumerableToDictionary(types, type => type.Bpmn20Type);
        }

        public IConcreteEventDefinitionMapper GetMapperFromBpmn12(BusinessEntities.BPMN.EventDetailType bpmn12EventDetailType)
        {
            ConcreteType concreteType;
            // An unknown BPMN 1.2 detail type is an error here. AllMappers only passes keys that
            // are already in this dictionary, so it never hits this throw.
            if (!_concreteBpmn12Types.TryGetValue(bpmn12EventDetailType, out concreteType)) throw new ArgumentNullException(String.Format("Event Detail type {0} not supported.", bpmn12EventDetailType));
            // The container resolves the mapper once, and later calls and AllMappers return that
            // stored instance.
            if (concreteType.ConcreteEventDefinitionMapper == null)
            {
                concreteType.ConcreteEventDefinitionMapper = (IConcreteEventDefinitionMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteEventDefinitionMapperType);
            }
            return concreteType.ConcreteEventDefinitionMapper;
        }

        public IConcreteEventDefinitionMapper GetMapperFromBpmn20(EventDefinitionType bpmn20EventDefinitionType)
        {
            ConcreteType concreteType;
            if (!_concreteBpmn20Types.TryGetValue(bpmn20EventDefinitionType, out concreteType))
            {
                // Unlike the BPMN 1.2 lookup, an unmapped BPMN 2.0 type gives null. Callers must
                // check for null before using the result.
                return null;
            }
            if (concreteType.ConcreteEventDefinitionMapper == null)
            {
                concreteType.ConcreteEventDefinitionMapper = (IConcreteEventDefinitionMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteEventDefinitionMapperType);
            }
            return concreteType.ConcreteEventDefinitionMapper;
        }
    }
}
