/*
 * Maps a dimension key to the solver that filters closed-task queries. It uses the same keys as
 * the process and task-open factories: GUID strings plus "system", "user-defined" and "fixed". Two
 * GUID keys bind to UserTaskClosedSolver, and "user-defined" and "fixed" share their solver
 * classes with the other two factories.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class QueryTaskClosedResolverFactory : FactoryBase<string, IDimensionFilterSolver>, ITaskClosedResolverFactory
    {
        public QueryTaskClosedResolverFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<string, TypeBinding<IDimensionFilterSolver>> Types
        {
            get
            {
                // The dictionary is built again on every read of Types, and its string keys are
                // matched case-sensitively.
                return new Dictionary<string, TypeBinding<IDimensionFilterSolver>>
                           {
                               {"2305a83f-ad12-4d4a-a965-0ac3206d8813", Bind.To<AreaTaskClosedSolver>()},
                               {"5ac207e8-3156-41b7-b444-b1a0bee8cf14", Bind.To<LocationTaskClosedSolver>()},
                               {"c95adbdd-dfb4-4d65-808d-c0d0c525a15b", Bind.To<PositionTaskClosedSolver>()},
                               {"f38980f1-dc06-427b-b893-6644f8939ef2", Bind.To<RoleTaskClosedSolver>()},
                               {"b50e0856-714b-4857-be3e-8522a575ff68", Bind.To<SkillTaskClosedSolver>()},
                               {"68984a71-0795-4c63-b42e-818595c07ee6", Bind.To<UserTaskClosedSolver>()},
                               { "27f380b3-2980-487b-b9f9-c7045fce6767", Bind.To<UserTaskClosedSolver>()},
                               {"system", Bind.To<SystemTaskClosedDimensionSolver>()},
                               {"user-defined", Bind.To<UserDimensionSolver>()},
                               {"fixed", Bind.To<FixedDimensionSolver>()}
                           };
            }
        }
    }
}
