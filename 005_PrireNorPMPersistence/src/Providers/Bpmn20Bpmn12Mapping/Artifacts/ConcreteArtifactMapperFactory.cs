/*
 * Maps BPMN 1.2 and BPMN 2.0 artifact element types to concrete artifact mapper instances. The
 * constructor builds seven entries, each pairing a 1.2 type, a 2.0 type and a mapper type. It
 * checks them, then indexes the same entry objects by each version's type. A lookup by either type
 * resolves the mapper from the injection container on first request and stores it on the shared
 * entry, so both lookups return one instance per pair. AllMappers runs every 2.0 key through the
 * same lookup and keeps the resulting list.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.Util;
using ElementType = PrireNor.PM.BusinessEntities.BPMN.ElementType;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.Artifacts
{
    [DefaultInterfaceImplementation]
    internal class ConcreteArtifactMapperFactory : IConcreteArtifactMapperFactory
    {
        private readonly DependencyInjectionContainer _injectionContainer;

        public ConcreteArtifactMapperFactory(DependencyInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;
            // The lookup dictionaries stay null until this runs, so it must finish in the
            // constructor before any GetMapper call or AllMappers read.
            InitializeTypes();
        }

        /// <summary>
        /// One row linking a 1.2 type and a 2.0 type to a mapper type. The same object sits in both
        /// dictionaries, so its cached mapper is shared by both lookup paths.
        /// </summary>
        private class ConcreteType
        {
            public ElementType Bpmn12Type { get; set; }

            public BusinessEntities.BPMN20.ElementType Bpmn20Type { get; set; }

            public Type ConcreteArtifactMapperType { get; set; }

            /// <summary>
            /// Null until the first lookup of this entry through either dictionary fills it from
            /// the container.
            /// </summary>
            public IConcreteArtifactMapper ConcreteArtifactMapper { get; set; }
        }

        private Dictionary<ElementType, ConcreteType> _concreteBpmn12Types;

        private Dictionary<BusinessEntities.BPMN20.ElementType, ConcreteType> _concreteBpmn20Types;

        /// <summary>
        /// Null until AllMappers is first read; later reads return this same list, so changes made
        /// to it persist.
        /// </summary>
        private List<IConcreteArtifactMapper> _allMappers;

        public List<IConcreteArtifactMapper> AllMappers
        {
            get
            {
                // The first read resolves a mapper for every 2.0 key through GetMapperFromBpmn20,
                // which also fills the per-entry caches used by GetMapperFromBpmn12.
                return _allMappers ??
                       (_allMappers =
                        _concreteBpmn20Types.Keys.ConvertAllEnumerable(
                            (BusinessEntities.BPMN20.ElementType bpmnKey) => GetMapperFromBpmn20(bpmnKey)));
            }
        }

        private void InitializeTypes()
        {
            var types = new List<ConcreteType>
            {
                new ConcreteType
                {
                    Bpmn12Type = ElementType.Group,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.Group,
                    ConcreteArtifactMapperType = typeof (GroupArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.TextAnnotation,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.TextAnnotation,
                    ConcreteArtifactMapperType = typeof (AnnotationArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.Association,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.Association,
                    ConcreteArtifactMapperType = typeof (AssociationArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.CustomArtifact,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.CustomArtifact,
                    ConcreteArtifactMapperType = typeof (CustomArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.FormattedTextAnnotation,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.FormattedTextAnnotation,
                    ConcreteArtifactMapperType = typeof (FormattedTextArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.HeaderArtifact,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.HeaderArtifact,
                    ConcreteArtifactMapperType = typeof(HeaderArtifactMapper)
                },
                new ConcreteType
                {
                    Bpmn12Type = ElementType.ImageArtifact,
                    Bpmn20Type = BusinessEntities.BPMN20.ElementType.ImageArtifact,
                    ConcreteArtifactMapperType = typeof(ImageArtifactMapper)
                }
            };
            // If any 1.2 type is not a defined ElementType member, construction fails with
            // InvalidCastException.
            if (!types.TrueForAll(concreteType => Enum.IsDefined(typeof(ElementType), concreteType.Bpmn12Type)))
            {
                throw new InvalidCastException("Invalid element type");
            }
            // Resolve results are later cast to IConcreteArtifactMapper. This check makes a wrong
            // mapper type fail at construction rather than at that cast on first lookup.
            if (!types.TrueForAll(concreteType => typeof(IConcreteArtifactMapper).IsAssignableFrom(concreteType.ConcreteArtifactMapperType)))
            {
                throw new InvalidCastException("All mapper types must implement IConcreteArtifactMapper");
            }

            // Both dictionaries are keyed over the same ConcreteType objects, which lets a mapper
            // cached through one lookup serve the other.
            _concreteBpmn12Types = types.EnumerableToDictionary(type => type.Bpmn12Type);
            _concreteBpmn20Types = types.EnumerableToDictionary(type => type.Bpmn20Type);
        }

        public IConcreteArtifactMapper GetMapperFromBpmn12(ElementType bpmn12ElementType)
        {
            // An undefined value, such as an integer cast to ElementType, gives an
            // ArgumentException naming the parameter. A defined but unlisted type passes here and
            // gets the "not supported" exception below.
            if (!Enum.IsDefined(typeof(ElementType), bpmn12ElementType))
            {
                throw new ArgumentException("Invalid type", "bpmn12ElementType");
            }
            ConcreteType type;
            if (!_concreteBpmn12Types.TryGetValue(bpmn12ElementType, out type))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.", bpmn12ElementType));
            }

            // The container is asked only once per entry; after that the stored instance is
            // returned.
            if (type.ConcreteArtifactMapper == null)
            {
                type.ConcreteArtifactMapper = (IConcreteArtifactMapper)_injectionContainer.Container.Resolve(type.ConcreteArtifactMapperType);
            }

            return type.ConcreteArtifactMapper;
        }

        public IConcreteArtifactMapper GetMapperFromBpmn20(BusinessEntities.BPMN20.ElementType bpmn20ElementType)
        {
            // The same two-stage rejection as the 1.2 lookup: first undefined enum values, then
            // defined types with no entry.
            if (!Enum.IsDefined(typeof(BusinessEntities.BPMN20.ElementType), bpmn20ElementType))
            {
                throw new ArgumentException("Invalid type", "bpmn20ElementType");
            }
            ConcreteType type;
            if (!_concreteBpmn20Types.TryGetValue(bpmn20ElementType, out type))
            {
                throw new ArgumentException(string.Format("Element type {0} not supported.", bpmn20ElementType));
            }

            // Because the entry is shared, calling GetMapperFromBpmn12(Group) and then
            // GetMapperFromBpmn20(Group) resolves once, and the second call returns the same
            // instance.
            if (type.ConcreteArtifactMapper == null)
            {
                type.ConcreteArtifactMapper = (IConcreteArtifactMapper)_injectionContainer.Container.Resolve(type.ConcreteArtifactMapperType);
            }

            return type.ConcreteArtifactMapper;
        }
    }
}
