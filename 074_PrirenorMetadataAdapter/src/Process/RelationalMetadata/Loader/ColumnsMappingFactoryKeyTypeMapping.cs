/*
 * Ties each relational object type to the loader class that reads that type from a DataTable, so
 * the factory base can resolve the loader through the injector. FunctionalAreaRelational and
 * FunctionalAreaPositionRelational both resolve to FunctionalAreaPositionLoader, because that
 * loader builds the area from the same rows as the position.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Loader
{ 
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ColumnsMappingFactoryKeyTypeMapping : FactoryBase<Type, ISpecificRelationalDataLoader>, ISpecificRelationalDataLoaderFactory
    {
        public ColumnsMappingFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<Type, TypeBinding<ISpecificRelationalDataLoader>> Types
        {
            // A new dictionary is built every time Types is read. A relational type that is not
            // listed here has no loader binding, so adding a loader also means adding its type
            // entry here.
            get
            {
                return new Dictionary<Type, TypeBinding<ISpecificRelationalDataLoader>>()
                {
                    { typeof(WfClassRelational), Bind.To<WfClassLoader>() },
                    { typeof(WorkflowRelational), Bind.To<WorkflowLoader>() },
                    { typeof(TaskRelational), Bind.To<TaskLoader>() },
                    { typeof(TransitionRelational), Bind.To<TransitionLoader>() },
                    { typeof(FunctionalAreaPositionRelational), Bind.To<FunctionalAreaPositionLoader>() },
                    { typeof(FunctionalAreaRelational), Bind.To<FunctionalAreaPositionLoader>() },
                    { typeof(PhaseRelational), Bind.To<PhaseLoader>() },
                    { typeof(BaWfClassEntityRelational), Bind.To<BaWfClassEntityLoader>() },
                    { typeof(EntityRelationalAdapter), Bind.To<EntityLoader>() }
                };
            }
        }
    }
}
