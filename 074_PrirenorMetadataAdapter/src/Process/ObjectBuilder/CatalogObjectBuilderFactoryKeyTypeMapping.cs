/*
 * Registers which catalog-object builder handles each kind of catalog object, and resolves the
 * builders through the dependency-injection factory base. A caller passes an Objects value, the
 * base class looks it up in Types and returns the bound builder. That builder's
 * MapChangeSetToCatalogObject then turns change-set content into a catalog object, either by
 * deserializing it or by storing the raw string.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.ObjectBuilder
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CatalogObjectBuilderFactoryKeyTypeMapping : FactoryBase<Objects, ICatalogObjectBuilder>, ICatalogObjectBuilderFactory
    {
        public CatalogObjectBuilderFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A fresh dictionary is built on every read of Types. Each key may appear only once, since
        /// a duplicate key in this initializer throws ArgumentException when the property is read.
        /// An Objects value not listed here has no builder.
        /// </summary>
        protected override Dictionary<Objects, Bind.TypeBinding<ICatalogObjectBuilder>> Types
        {
            get
            {
                return new Dictionary<Objects, Bind.TypeBinding<ICatalogObjectBuilder>>
                {
                    { Objects.BsHoliday, Bind.To<HolidayCatalogBuilder>() },
                    { Objects.BsWorkCal, Bind.To<WorkCalendarCatalogBuilder>() },
                    { Objects.WFArtifact, Bind.To<ArtifactCatalogBuilder>() },
                    { Objects.WFFlowElement, Bind.To<FlowElementCatalogBuilder>() },
                    { Objects.WFFlowElementOverridableProperties, Bind.To<FlowElementOverridablePropertiesCatalogBuilder>() },
                    { Objects.WFLane, Bind.To<LaneCatalogBuilder>() },
                    { Objects.WFMilestone, Bind.To<MilestoneCatalogBuilder>() },
                    { Objects.WFProcessClass, Bind.To<ProcessClassCatalogBuilder>() },
                    { Objects.WFProcess, Bind.To<ProcessCatalogBuilder>() },
                    { Objects.WFProcessOverridableProperties, Bind.To<ProcessOverridablePropertiesCatalogBuilder>() },
                    { Objects.WFAdditionalArtifactInfo, Bind.To<ElementGraphicsInfoCatalogBuilder>() },
                    { Objects.WFMessageFlow, Bind.To<MessageFlowCatalogBuilder>() },
                    { Objects.WFScope, Bind.To<ScopeAttributeCatalogBuilder>() },
                    { Objects.WFScopeItemDefinitionSet, Bind.To<ScopeItemDefinitionCatalogBuilder>() },
                    { Objects.WFProcessClassEntityRelation, Bind.To<ProcessEntityRelationCatalogBuilder>() },
                    { Objects.WFAttribValueType, Bind.To<EntityValueRelationBuilder>() },
                    { Objects.BsEntity, Bind.To<EntityRelationBuilder>() },
                    { Objects.BsFact, Bind.To<FactRelationBuilder>() },
                    { Objects.WFAttrib, Bind.To<AttributeRelationBuilder>() },
                    { Objects.WFApplication, Bind.To<ApplicationCatalogBuilder>() },
                    { Objects.WFCategory, Bind.To<CategoryCatalogBuilder>() }
                };
            }
        }

        /// <summary>
        /// The explicit interface members forward to the base, so callers holding
        /// ICatalogObjectBuilderFactory reach the base lookup; what happens on a key without a
        /// binding is decided by the base class.
        /// </summary>
        ICatalogObjectBuilder IFactory<Objects, ICatalogObjectBuilder>.GetInstance(Objects key)
        {
            return base.GetInstance(key);
        }

        /// <summary>
        /// Reports through its return value whether the key has a binding, for callers whose key
        /// may not be registered.
        /// </summary>
        bool IFactory<Objects, ICatalogObjectBuilder>.TryGetInstance(Objects key, out ICatalogObjectBuilder instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<Objects, ICatalogObjectBuilder> IFactory<Objects, ICatalogObjectBuilder>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// Passes the assisted-field functions through unchanged to the matching base overload.
        /// </summary>
        ICatalogObjectBuilder IFactory<Objects, ICatalogObjectBuilder>.GetInstance(Objects key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
