/*
 * Hands out the per-task-type mappers that convert tasks between the BPMN 1.2 and BPMN 2.0 models,
 * using one table per direction keyed by element type. The constructor fills both tables with
 * fixed type pairs and checks them, so a bad entry fails at construction rather than at lookup.
 * Each lookup validates the requested element type and finds its entry. On first use it resolves
 * the mapper type from the injection container and caches the instance in the entry, so later
 * calls for the same type return that same object. The directions cover different sets: only the
 * 2.0 table lists AbstractTask and BusinessRuleTask, and only the 1.2 table lists None and
 * ReferenceTask.
 */
namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    using System;
    using System.Collections.Generic;

    using BPMN = PrireNor.PM.BusinessEntities.BPMN;
    using BPMN20 = PrireNor.PM.BusinessEntities.BPMN20;

    using PrireNor.Commons;
    using PrireNor.Commons.DependencyInjection;
    using Prirenor.Injection.Attributes;
    using PrireNor.PM.BusinessEntities.BPMN;
    using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;

    /// <summary>
    /// Serves as mapper (based on the factory pattern) for concrete task mapper types
    /// </summary>
    [DefaultInterfaceImplementation]
    internal class ConcreteTaskMapperFactory : IConcreteTaskMapperFactory
    {
        /// <summary>
        /// Helper private class to organize knowledge about concrete types
        /// </summary>
        private class ConcreteTypeToBpmn12
        {
            /// <summary>
            /// BPMN 2.0 type
            /// </summary>
            public BPMN20.ElementType Bpmn20Type { get; set; }

            /// <summary>
            /// Type of the concrete task mapper
            /// </summary>
            public Type ConcreteTaskMapperType { get; set; }

            /// <summary>
            /// Concrete task mapper object or null if it hasn't been initialized yet
            /// </summary>
            public IConcreteTaskMapperToBpmn12 ConcreteTaskMapper { get; set; }
        }

        /// <summary>
        /// Helper private class to organize knowledge about concrete types
        /// </summary>
        private class ConcreteTypeToBpmn20
        {
            /// <summary>
            /// BPMN 1.2 type
            /// </summary>
            public PrireNor.PM.BusinessEntities.BPMN.ElementType Bpmn12Type { get; set; }

            /// <summary>
            /// Type of the concrete task mapper
            /// </summary>
            public Type ConcreteTaskMapperType { get; set; }

            /// <summary>
            /// Concrete task mapper object or null if it hasn't been initialized yet
            /// </summary>
            public IConcreteTaskMapperToBpmn20 ConcreteTaskMapper { get; set; }
        }

        /// <summary>
        /// The dependency injection container instance
        /// </summary>
        private readonly DependencyInjectionContainer _injectionContainer;

        /// <summary>
        /// Dictionary that keeps association between concrete BPMN 2.0 types and ConcreteTypeToBpmn12 objects.
        /// </summary>
        private Dictionary<BPMN20.ElementType, ConcreteTypeToBpmn12> _concreteToBpmn12Types;

        /// <summary>
        /// Dictionary that keeps association between concrete BPMN 1.2 types and ConcreteTypeToBpmn20 objects.
        /// </summary>
        private Dictionary<BPMN.ElementType, ConcreteTypeToBpmn20> _concreteToBpmn20Types;

        /// <summary>
        /// Initializes a new instance of the ConcreteTaskMapperFactory class.
        /// </summary>
        /// <param name="injectionContainer">The dependency injection container</param>
        public ConcreteTaskMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            // Kept for the lazy resolution in both lookup methods; nothing is resolved during
            // construction.
            _injectionContainer = injectionContainer;

            // Both tables are built before the constructor returns, so the lookup methods can use
            // their dictionaries without a null check.
            InitializeToBpmn12Types();
            InitializeToBpmn20Types();
        }

        /// <summary>
        /// Initializes mappings to translate concrete BPMN 2.0 elements to BPMN 1.2 elements.
        /// </summary>
        private void InitializeToBpmn12Types()
        {
            // Each entry pairs a BPMN 2.0 task type with the mapper class that turns it into 1.2;
            // ConcreteTaskMapper stays null until the first GetMapperFromBpmn20 call for that
            // type.
            var concreteTypes = new List<ConcreteTypeToBpmn12>
                                    {
                                        new ConcreteTypeToBpmn12
                                            {
                                                // Several mapper classes, such as ManualTaskMapper,
                                                // appear in both tables; each table holds its own
                                                // entry and caches its own resolved instance, cast
                                                // to that direction's interface.
                                                Bpmn20Type = BPMN20.ElementType.AbstractTask, ConcreteTaskMapperType = typeof(AbstractTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.BusinessRuleTask,
                                                ConcreteTaskMapperType = typeof(BusinessRuleTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.ManualTask, ConcreteTaskMapperType = typeof(ManualTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.ReceiveTask, ConcreteTaskMapperType = typeof(ReceiveTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.ScriptTask, ConcreteTaskMapperType = typeof(ScriptTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.SendTask, ConcreteTaskMapperType = typeof(SendTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.ServiceTask, ConcreteTaskMapperType = typeof(ServiceTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn12
                                            {
                                                Bpmn20Type = BPMN20.ElementType.UserTask, ConcreteTaskMapperType = typeof(UserTaskMapper)
                                            }
                                    };

            // Enum.IsDefined accepts only named members, so an entry holding an integer cast to
            // the enum type would stop construction here.
            if (!concreteTypes.TrueForAll(concreteType => Enum.IsDefined(typeof(BPMN20.ElementType), concreteType.Bpmn20Type)))
            {
                throw new InvalidCastException("Invalid element type");
            }

            // IsAssignableFrom confirms each listed class implements the 1.2-direction interface,
            // which the cast in GetMapperFromBpmn20 depends on.
            if (!concreteTypes.TrueForAll(concreteType => typeof(IConcreteTaskMapperToBpmn12).IsAssignableFrom(concreteType.ConcreteTaskMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteTaskMapperToBpmn12");
            }

            // Keys the entries by their 2.0 type for the TryGetValue lookup in
            // GetMapperFromBpmn20.
            _concreteToBpmn12Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn20Type);
        }

        /// <summary>
        /// Initializes mappings to translate concrete BPMN 1.2 elements to BPMN 2.0 elements.
        /// </summary>
        private void InitializeToBpmn20Types()
        {
            // The reverse table maps BPMN 1.2 types to mappers that produce 2.0 tasks; it includes
            // an entry for the None element type, which maps to NoneTaskMapper.
            var concreteTypes = new List<ConcreteTypeToBpmn20>
                                    {
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.ManualTask, ConcreteTaskMapperType = typeof(ManualTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.None, ConcreteTaskMapperType = typeof(NoneTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.ReceiveTask, ConcreteTaskMapperType = typeof(ReceiveTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.ReferenceTask, ConcreteTaskMapperType = typeof(ReferenceTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.ScriptTask, ConcreteTaskMapperType = typeof(ScriptTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.SendTask, ConcreteTaskMapperType = typeof(SendTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.ServiceTask, ConcreteTaskMapperType = typeof(ServiceTaskMapper)
                                            },
                                        new ConcreteTypeToBpmn20
                                            {
                                                Bpmn12Type = BPMN.ElementType.UserTask, ConcreteTaskMapperType = typeof(UserTaskMapper)
                                            }
                                    };

            // Same named-member check as the 2.0 table, applied to the 1.2 enum.
            if (!concreteTypes.TrueForAll(concreteType => Enum.IsDefined(typeof(BPMN.ElementType), concreteType.Bpmn12Type)))
            {
                throw new InvalidCastException("Invalid element type");
            }

            // Guarantees the cast in GetMapperFromBpmn12 matches the 2.0-direction interface for
            // every listed type.
            if (!concreteTypes.TrueForAll(concreteType => typeof(IConcreteTaskMapperToBpmn20).IsAssignableFrom(concreteType.ConcreteTaskMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteTaskMapperToBpmn20");
            }

            // Keys the entries by their 1.2 type for GetMapperFromBpmn12.
            _concreteToBpmn20Types = concreteTypes.EnumerableToDictionary(type => type.Bpmn12Type);
        }

        /// <summary>
        /// Returns a BPMN2.0 task mapper instance based on a BPMN 1.2 element type.
        /// </summary>
        /// <param name="bpmn12ElementType">The BPMN 1.2 element type.</param>
        /// <returns>An IConcreteTaskMapperToBpmn20 instance of the proper type.</returns>
        public IConcreteTaskMapperToBpmn20 GetMapperFromBpmn12(BPMN.ElementType bpmn12ElementType)
        {
            // A value that is not a named member fails here with the parameter named, before the
            // table is consulted.
            if (!Enum.IsDefined(typeof(BPMN.ElementType), bpmn12ElementType))
            {
                throw new ArgumentException("Invalid type", "bpmn12ElementType");
            }

            ConcreteTypeToBpmn20 elementTypeConcreteTime;

            // A defined type without an entry fails with a message naming the type: for example
            // ServiceTask is found, while a defined 1.2 type with no row in the list above is
            // reported as not supported.
            if (!_concreteToBpmn20Types.TryGetValue(bpmn12ElementType, out elementTypeConcreteTime))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.", bpmn12ElementType));
            }

            // On the first request for this type the container builds the mapper and the entry
            // keeps it; every later request for the same 1.2 type skips this block.
            if (elementTypeConcreteTime.ConcreteTaskMapper == null)
            {
                // Resolution goes through the container rather than new, so the mapper's own
                // dependencies are supplied by the container.
                elementTypeConcreteTime.ConcreteTaskMapper =
                    (IConcreteTaskMapperToBpmn20)_injectionContainer.Container.Resolve(elementTypeConcreteTime.ConcreteTaskMapperType);
            }

            // The returned mapper is shared by all callers of this factory for that type, so any
            // state it holds carries over between conversions.
            return elementTypeConcreteTime.ConcreteTaskMapper;
        }

        /// <summary>
        /// Returns a BPMN 1.2 task mapper instance based on a BPMN 2.0 element type.
        /// </summary>
        /// <param name="bpmn20ElementType">The BPMN 2.0 element type.</param>
        /// <returns>An IConcreteTaskMapperToBpmn12 instance of the proper type.</returns>
        public IConcreteTaskMapperToBpmn12 GetMapperFromBpmn20(BPMN20.ElementType bpmn20ElementType)
        {
            // Same named-member check as GetMapperFromBpmn12, applied to the BPMN 2.0 enum.
            if (!Enum.IsDefined(typeof(BPMN20.ElementType), bpmn20ElementType))
            {
                throw new ArgumentException("Invalid type", "bpmn20ElementType");
            }

            ConcreteTypeToBpmn12 elementTypeConcreteTime;

            // For example MessageFlow is a defined BPMN 2.0 element type but has no entry, so it
            // passes the check above and fails here with "Element type MessageFlow not supported."
            if (!_concreteToBpmn12Types.TryGetValue(bpmn20ElementType, out elementTypeConcreteTime))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.", bpmn20ElementType));
            }

            // The cache lives in the table entry, so each of the eight 2.0 types resolves at most
            // once per factory instance.
            if (elementTypeConcreteTime.ConcreteTaskMapper == null)
            {
                // The cast holds because the constructor checked that ConcreteTaskMapperType
                // implements IConcreteTaskMapperToBpmn12.
                elementTypeConcreteTime.ConcreteTaskMapper =
                    (IConcreteTaskMapperToBpmn12)_injectionContainer.Container.Resolve(elementTypeConcreteTime.ConcreteTaskMapperType);
            }

            // A UserTask request, for instance, returns the cached UserTaskMapper instance from
            // the 2.0 table, which is separate from the one the 1.2 table caches for the same
            // class.
            return elementTypeConcreteTime.ConcreteTaskMapper;
        }
    }
}
