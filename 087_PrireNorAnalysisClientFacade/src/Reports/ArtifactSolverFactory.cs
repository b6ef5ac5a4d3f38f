/*
 * Maps task types to artifact element classes for the artifact solver. It is registered as the
 * default singleton implementation of its factory interface.
 */
using Prirenor.BusinessEntities.Processes;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ArtifactSolverFactory : FactoryBase<TaskType, IArtifactElement>, IArtifactSolverFactory
    {
        public ArtifactSolverFactory(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<TaskType, Prirenor.Injection.Factories.Bind.TypeBinding<IArtifactElement>> Types
        {
            get
            {
                // Three types are bound: PrirenorGroup to GroupArtifact, Collapsed to
                // AnnotationArtifact and DataObject to DataObjectArtifact. A new dictionary is
                // built on each read of Types, and any other task type has no entry in it.
                return new Dictionary<TaskType, Prirenor.Injection.Factories.Bind.TypeBinding<IArtifactElement>>
                    {
                          { TaskType.PrirenorGroup, Bind.To<GroupArtifact>()},
                          { TaskType.Collapsed, Bind.To<AnnotationArtifact>()},
                          { TaskType.DataObject, Bind.To<DataObjectArtifact>()},

                    };
            }
        }
    }
}
