/*
 * Chooses the mapper that converts a sub-process between its BPMN 1.2 and BPMN 2.0 forms, in
 * either direction. The constructor builds two lookup tables, one keyed by the BPMN 2.0 element's
 * runtime type and one keyed by the BPMN 1.2 sub-process type value. It checks every entry, so a
 * bad table fails at construction rather than at lookup. Each Get method finds the entry and, on
 * first use, resolves the entry's mapper type from the injection container. It then keeps that
 * instance on the entry, so later requests for the same key return it.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using SubProcessType = PrireNor.PM.BusinessEntities.BPMN.SubProcessType;
using SubProcess = PrireNor.PM.BusinessEntities.BPMN20.SubProcess;
using Transaction = PrireNor.PM.BusinessEntities.BPMN20.Transaction;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.SubProcesses
{
    [DefaultInterfaceImplementation]
    internal class ConcreteSubProcessMapperFactory : IConcreteSubProcessMapperFactory
    {
        /// <summary>
        /// Supplies mapper instances, and is used only when an entry's mapper has not been resolved
        /// yet.
        /// </summary>
        readonly DependencyInjectionContainer _injectionContainer;

        /// <summary>
        /// Keyed by the exact BPMN 2.0 element type and read by GetMapperFromBpmn20.
        /// </summary>
        Dictionary<Type, ConcreteTypeToBpmn12> _concreteToBpmn12Types;
        /// <summary>
        /// Keyed by the BPMN 1.2 sub-process type and read by GetMapperFromBpmn12.
        /// </summary>
        Dictionary<SubProcessType, ConcreteTypeToBpmn20> _concreteToBpmn20Types;


        public ConcreteSubProcessMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;

            // Both tables are built and validated here, so a misconfigured entry makes the
            // constructor throw InvalidCastException and no factory is created.
            InitializeToBpmn12Types();
            InitializeToBpmn20Types();

        }

        void InitializeToBpmn12Types()
        {
            // Call activities use the reusable mapper, and each listed sub-process kind uses the
            // embedded mapper. Keys must be distinct types, because lookups match the exact type
            // and not a base type.
            List<ConcreteTypeToBpmn12> exportsToBpmn12Types =
                new List<ConcreteTypeToBpmn12>
                    {
                        new ConcreteTypeToBpmn12
                            {
                                Bpmn20Type = typeof (CallActivity),
                                ConcreteSubProcessMapperType = typeof (ReusableSubProcessMapper)
                            },
                        new ConcreteTypeToBpmn12
                            {
                                Bpmn20Type = typeof (SubProcess),
                                ConcreteSubProcessMapperType = typeof (EmbeddedSubProcessMapper)
                            },
                        new ConcreteTypeToBpmn12
                            {
                                Bpmn20Type = typeof (AdHocSubProcess),
                                ConcreteSubProcessMapperType = typeof (EmbeddedSubProcessMapper)
                            },
                        new ConcreteTypeToBpmn12{
                            Bpmn20Type = typeof(Transaction),
                            ConcreteSubProcessMapperType = typeof(EmbeddedSubProcessMapper)
                        }
                    };

            // Rejects any entry whose key is neither CallActivity nor SubProcess or a type derived
            // from it, so a new entry with another element type throws here.
            bool allTypesAreOk = exportsToBpmn12Types.TrueForAll(concreteType =>  concreteType.Bpmn20Type == typeof (CallActivity) || typeof(SubProcess).IsAssignableFrom(concreteType.Bpmn20Type));

            if (!allTypesAreOk)
            {
                throw new InvalidCastException("Invalid element type");
            }


            // Each mapper type must be castable to IConcreteSubProcessMapper, because the Get
            // methods cast the container's result to that interface.
            bool typesOk =
                exportsToBpmn12Types.TrueForAll(concreteType => typeof(IConcreteSubProcessMapper).IsAssignableFrom(concreteType.ConcreteSubProcessMapperType));

            if(!typesOk)
            {
                throw new InvalidCastException("All mapper types must implement IConcreteSubProcessMapper");
            }

            // The entries themselves become the values, so a mapper cached on an entry later stays
            // reachable through this table.
            _concreteToBpmn12Types = exportsToBpmn12Types.EnumerableToDictionary(type => type.Bpmn20Type);
        }

        void InitializeToBpmn20Types()
        {
            List<ConcreteTypeToBpmn20> exportsToBpmn20Types =
                new List<ConcreteTypeToBpmn20>
                    {
                        new ConcreteTypeToBpmn20
                            {
                                Bpmn12Type = SubProcessType.Abstract,
                                //EmbeddedSubProcessMapper is used because if it is a subprocess type not supported in importers it shouldn't be shown
                                ConcreteSubProcessMapperType = typeof (EmbeddedSubProcessMapper)
                            },
                        new ConcreteTypeToBpmn20
                            {
                                Bpmn12Type = SubProcessType.Embedded,
                                ConcreteSubProcessMapperType = typeof (EmbeddedSubProcessMapper)
                            },
                        new ConcreteTypeToBpmn20
                            {
                                Bpmn12Type = SubProcessType.Reusable,
                                ConcreteSubProcessMapperType = typeof (ReusableSubProcessMapper)
                                }
                    };

            // Rejects a key that is not a named SubProcessType member, such as a value cast from
            // an out-of-range integer.
            bool allTypesAreOk = exportsToBpmn20Types.TrueForAll(concreteType => Enum.IsDefined(typeof (SubProcessType), concreteType.Bpmn12Type));

            if (!allTypesAreOk)
            {
                throw new InvalidCastException("Invalid element type");
            }


            bool typesOk =
                exportsToBpmn20Types.TrueForAll(concreteType => typeof(IConcreteSubProcessMapper).IsAssignableFrom(concreteType.ConcreteSubProcessMapperType));

            if (!typesOk)
            {
                throw new InvalidCastException("All mapper types must implement IConcreteSubProcessMapper");
            }

            _concreteToBpmn20Types = exportsToBpmn20Types.EnumerableToDictionary(type => type.Bpmn12Type);
        }

        /// <summary>
        /// Gets the mapper depending on the type of the sub-process.
        /// </summary>
        /// <param name="bpmn12SubProcessType">Type of the sub-process.</param>
        /// <returns>The mapper depending on the type of the sub-process.</returns>
        public IConcreteSubProcessMapper GetMapperFromBpmn12(SubProcessType bpmn12SubProcessType)
        {
            // An undefined value such as (SubProcessType)99 fails here with this
            // ArgumentException. A defined value that has no table entry fails below with the
            // not-supported message instead.
            if (!Enum.IsDefined(typeof(SubProcessType), bpmn12SubProcessType))
                throw new ArgumentException("Invalid type", "bpmn12SubProcessType");

            ConcreteTypeToBpmn20 concreteType;
            if (!_concreteToBpmn20Types.TryGetValue(bpmn12SubProcessType, out concreteType))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.",
                                                          bpmn12SubProcessType));
            }

            // The first request resolves the mapper from the container. The entry is a class
            // instance held by the table, so storing the mapper on it caches it, and later calls
            // for the same key skip resolution.
            if (concreteType.ConcreteSubProcessMapper == null)
            {
                concreteType.ConcreteSubProcessMapper = (IConcreteSubProcessMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteSubProcessMapperType);
            }

            return concreteType.ConcreteSubProcessMapper;
        }

        /// <summary>
        /// Gets the correct <see cref="IConcreteSubProcessMapper"/> depending on the type.
        /// </summary>
        /// <param name="bpmn20Type">The type of the element authored in BPMN 2.0.</param>
        /// <returns>The correct <see cref="IConcreteSubProcessMapper"/> depending on the type.</returns>
        public IConcreteSubProcessMapper GetMapperFromBpmn20(Type bpmn20Type)
        {
            if (bpmn20Type == null)
                throw new ArgumentNullException("bpmn20Type");

            ConcreteTypeToBpmn12 concreteType;
            // The lookup matches the exact runtime type, so a type derived from SubProcess throws
            // here unless it has an entry of its own.
            if (!_concreteToBpmn12Types.TryGetValue(bpmn20Type, out concreteType))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.",
                                                          bpmn20Type));
            }

            if (concreteType.ConcreteSubProcessMapper == null)
            {
                concreteType.ConcreteSubProcessMapper = (IConcreteSubProcessMapper)_injectionContainer.Container.Resolve(concreteType.ConcreteSubProcessMapperType);
            }

            return concreteType.ConcreteSubProcessMapper;
        }

        /// <summary>
        /// Table entry that pairs a BPMN 2.0 element type with its mapper type.
        /// ConcreteSubProcessMapper stays null until the first lookup for this key fills it.
        /// </summary>
        class ConcreteTypeToBpmn12
        {
            public Type Bpmn20Type { get; set; }
            public Type ConcreteSubProcessMapperType { get; set; }
            public IConcreteSubProcessMapper ConcreteSubProcessMapper { get; set; }
        }

        /// <summary>
        /// Table entry for the other direction, keyed by BPMN 1.2 sub-process type, with the same
        /// lazily filled mapper slot.
        /// </summary>
        class ConcreteTypeToBpmn20
        {
            public SubProcessType Bpmn12Type { get; set; }
            public Type ConcreteSubProcessMapperType { get; set; }
            public IConcreteSubProcessMapper ConcreteSubProcessMapper { get; set; }
        }
    }
}
