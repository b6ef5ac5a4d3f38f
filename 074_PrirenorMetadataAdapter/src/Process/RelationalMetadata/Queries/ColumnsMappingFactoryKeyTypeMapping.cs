/*
 * Maps each relational entity type to the query generator that builds its load query;
 * RelationalDataTableLoader asks this factory for a generator by type through GetInstance. The
 * Types property builds a fresh dictionary on every read. FunctionalAreaRelational and
 * FunctionalAreaPositionRelational both resolve to FunctionalAreaQueryGenerator, whose single join
 * query returns the columns of both tables.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.Queries
{
    /// <summary>
    /// This class is internal beacuse only need to be created by injection module
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ColumnsMappingFactoryKeyTypeMapping : FactoryBase<Type, IQueryGenerator>, IQueryGeneratorFactory
    {
        public ColumnsMappingFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A relational type that needs its own load query requires an entry here; each type is
        /// bound to one generator, but one generator can serve several types.
        /// </summary>
        protected override Dictionary<Type, Bind.TypeBinding<IQueryGenerator>> Types
        {
            get
            {
                return new Dictionary<Type, Bind.TypeBinding<IQueryGenerator>>
                {
                    {typeof (WfClassRelational), Bind.To<WFClassQueryGenerator>()},
                    {typeof (WorkflowRelational), Bind.To<WorkflowQueryGenerator>()},
                    {typeof (TaskRelational), Bind.To<TaskQueryGenerator>()},
                    {typeof (TransitionRelational), Bind.To<TransitionQueryGenerator>()},
                    {typeof (FunctionalAreaRelational), Bind.To<FunctionalAreaQueryGenerator>()},
                    {typeof (FunctionalAreaPositionRelational), Bind.To<FunctionalAreaQueryGenerator>()},
                    {typeof (PhaseRelational), Bind.To<PhaseQueryGenerator>()},
                    {typeof (BaWfClassEntityRelational), Bind.To<BaWfClassEntityQueryGenerator>()},
                    {typeof (EntityRelational), Bind.To<EntityQueryGenerator>()},
                    {typeof (FactRelational), Bind.To<FactQueryGenerator>()}
                };
            }
        }
    }
}
