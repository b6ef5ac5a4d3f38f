/*
 * Chooses the mapper for an embedded subprocess by its BPMN 2.0 SubProcessType. The constructor
 * builds and checks a table of type-to-mapper-class rows. GetMapperFromBpmn20 resolves the class
 * through the injection container on first use and caches the instance in the row.
 * GetMapperFromBpmn12 first turns a BPMN 1.2 subprocess into a SubProcessType with a
 * caller-supplied delegate, then goes through the same lookup.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.Commons;
using Bpmn12 = PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses.EmbeddedSubProcesses
{
    [DefaultInterfaceImplementation]
    internal class ConcreteEmbeddedSubProcessMapperFactory : IConcreteEmbeddedSubProcessMapperFactory
    {
        /// <summary>
        /// Resolves mapper classes lazily; it must be configured before the first lookup.
        /// </summary>
        private readonly DependencyInjectionContainer _injectionContainer;
        /// <summary>
        /// Keyed by SubProcessType, with one row each for AdHoc, None and Transaction.
        /// </summary>
        private Dictionary<SubProcessType, ConcreteType> _concreteTypes;

        public ConcreteEmbeddedSubProcessMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            InitializeTypes();
        }

        /// <summary>
        /// Builds the rows and validates them. Either failed check throws InvalidCastException from
        /// the constructor.
        /// </summary>
        private void InitializeTypes()
        {
            var concreteTypes = new List<ConcreteType>
                {
                    new ConcreteType
                        {
                            Bpmn20Type = SubProcessType.AdHoc,
                            ConcreteSubProcessMapperType = typeof (AdHocSubProcessMapper),
                        },
                    new ConcreteType
                        {
                            Bpmn20Type = SubProcessType.None,
                            ConcreteSubProcessMapperType = typeof(AbstractSubProcessMapper),
                        },
                    new ConcreteType
                        {
                            Bpmn20Type = SubProcessType.Transaction,
                            ConcreteSubProcessMapperType = typeof(TransactionSubProcessMapper),
                        },
                };
            // Rejects rows with a SubProcessType value that is not declared in the enum.
            if (!concreteTypes.TrueForAll(concreteType => Enum.IsDefined(typeof(SubProcessType), concreteType.Bpmn20Type)))
            {
                throw new InvalidCastException("Invalid element type");
            }
            // Every mapper class must implement IConcreteEmbeddedSubProcessMapper, because the
            // lookup casts the resolved object to it.
            if (!concreteTypes.TrueForAll(concreteType => typeof(IConcreteEmbeddedSubProcessMapper).IsAssignableFrom(concreteType.ConcreteSubProcessMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteSubProcessMapper");
            }
            _concreteTypes = UtilCommon.EnumerableToDictionary(concreteTypes, type => type.Bpmn20Type);
        }

        /// <summary>
        /// One table row. ConcreteSubProcessMapper is null until the first lookup stores the
        /// resolved instance.
        /// </summary>
        private class ConcreteType
        {
            public SubProcessType Bpmn20Type { get; set; }
            public Type ConcreteSubProcessMapperType { get; set; }
            public IConcreteEmbeddedSubProcessMapper ConcreteSubProcessMapper { get; set; }
        }



        /// <summary>
        /// Both arguments are required. The factory does not classify the 1.2 subprocess itself;
        /// the delegate decides the type, and its result goes through the same checks as a direct
        /// BPMN 2.0 lookup.
        /// </summary>
        public IConcreteEmbeddedSubProcessMapper GetMapperFromBpmn12(Bpmn12.SubProcess bpmn12SubProcess, GetBpmn20SubProcessType getBpmn20SubProcessType)
        {
            if (bpmn12SubProcess == null)
            {
                throw new ArgumentNullException("bpmn12SubProcess");
            }
            if (getBpmn20SubProcessType == null)
            {
                throw new ArgumentNullException("getBpmn20SubProcessType");
            }

            var bpmn20SubProcessType = getBpmn20SubProcessType(bpmn12SubProcess);
            return GetMapperFromBpmn20(bpmn20SubProcessType);
        }

        /// <summary>
        /// An undefined value throws ArgumentException("Invalid type"); a defined value without a
        /// row throws ArgumentException naming that value.
        /// </summary>
        public IConcreteEmbeddedSubProcessMapper GetMapperFromBpmn20(SubProcessType bpmn20Type)
        {
            if (!Enum.IsDefined(typeof(SubProcessType), bpmn20Type))
            {
                throw new ArgumentException( "Invalid type", "bpmn20Type");
            }
            ConcreteType concreteSubProcessMapperType;
            if (!_concreteTypes.TryGetValue(bpmn20Type, out concreteSubProcessMapperType))
            {
                throw new ArgumentException( string.Format("Element type {0} not supported.", bpmn20Type));
            }
            // Resolved only once per row, so later calls for the same type return the same mapper
            // object.
            if (concreteSubProcessMapperType.ConcreteSubProcessMapper == null)
            {
                concreteSubProcessMapperType.ConcreteSubProcessMapper = (IConcreteEmbeddedSubProcessMapper)_injectionContainer.Container.Resolve(concreteSubProcessMapperType.ConcreteSubProcessMapperType);
            }
            return concreteSubProcessMapperType.ConcreteSubProcessMapper;
        }
    }
}
