/*
 * Maps each relational object type to the IMapper implementation that converts it into a catalog
 * object. The table holds eight bindings, one mapper per relational type. MigratorForStudio asks
 * the factory for a mapper by passing relationalObject.GetType() as the key, and the base factory
 * is built with the injected dependency injector.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;
using Prirenor.Metadata.Adapter.MigratorForStudio.ApplicationsAndCategories.Mappers;
using Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.MigratorForStudio.EntityValues.Mappers;

namespace Prirenor.Metadata.Adapter.MigratorForStudio
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class MapperFactoryKeyTypeMapping : FactoryBase<Type, IMapper>, IMapperFactory
    {
        public MapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// A new dictionary is built each time Types is read. Keys are exact runtime types, so a
        /// subclass of a listed type is not itself a key.
        /// </summary>
        protected override Dictionary<Type,TypeBinding<IMapper>> Types
        {
            get
            {
                return new Dictionary<Type, TypeBinding<IMapper>>
                {
                    {typeof(AttribRelational), Bind.To<AttributeMapper>()},
                    {typeof(FactRelational), Bind.To<FactMapper>()},
                    {typeof(EntityRelational), Bind.To<EntityMapper>()},
                    {typeof(EntityValuesRelational), Bind.To<EntityValuesMapper>()},
                    {typeof(ApplicationRelational), Bind.To<ApplicationMapper>()},
                    {typeof(CategoryRelational), Bind.To<CategoryMapper>()},
                    {typeof(EntitySchemaRelational), Bind.To<EntitySchemaMapper>()},
                    {typeof(EntitySchemaXslRelational), Bind.To<EntitySchemaXslMapper>()}
                };
            }
        }
    }
}
