/*
 * Resolves a mapper for a relational object from its runtime type by giving the factory base a map
 * from relational types to mapper bindings, along with the injected dependency injector. Only the
 * parent types (classes, workflows, functional-area positions, phases, tasks, transitions and
 * class entities) have entries here, while child records such as configs or transition conditions
 * have none.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Singleton)]
    class RelationalObjectMapperFactoryKeyTypeMapping : FactoryBase<Type, IRelationalObjectMapper>, IRelationalObjectMapperFactory
    {

        public RelationalObjectMapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// Every read builds a new dictionary of bindings; supporting another relational type means
        /// adding a pair keyed by that exact type.
        /// </summary>
        protected override Dictionary<Type, TypeBinding<IRelationalObjectMapper>> Types
        {
            get
            {
                var dictionary = new Dictionary<Type, TypeBinding<IRelationalObjectMapper>>
                {
                    {typeof (WfClassRelational), Bind.To<Mappers.WfClassMapper>()},
                    {typeof (WorkflowRelational), Bind.To<Mappers.WorkflowMapper>()},
                    {typeof (FunctionalAreaPositionRelational), Bind.To<Mappers.FunctionalAreaPositionMapper>()},
                    {typeof (PhaseRelational), Bind.To<Mappers.PhaseMapper>()},
                    {typeof (TaskRelational), Bind.To<Mappers.TaskMapper>()},
                    {typeof (TransitionRelational), Bind.To<Mappers.TransitionMapper>()},
                    {typeof (BaWfClassEntityRelational), Bind.To<Mappers.BaWfClassEntityMapper>()}
                };

                return dictionary;
            }
        }
    }
}
