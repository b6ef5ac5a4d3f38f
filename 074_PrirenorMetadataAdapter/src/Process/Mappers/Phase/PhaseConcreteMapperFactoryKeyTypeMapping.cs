namespace Prirenor.Metadata.Adapter.Process.Mappers.Phase
{
    using Prirenor.Catalog;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;
    using System.Collections.Generic;

    /// <summary>
    /// Definition of the factory which will provide all <see cref="IPhaseConcreteMapper"/>
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class PhaseConcreteMapperFactoryKeyTypeMapping
        : FactoryBase<Objects, IPhaseConcreteMapper>, IPhaseConcreteMapperFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhaseConcreteMapperFactoryKeyTypeMapping"/> class.
        /// </summary>
        /// <param name="injector">The injector.</param>
        public PhaseConcreteMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }
        
        /// <summary>
        /// Gets the types.
        /// </summary>
        protected override Dictionary<Objects, TypeBinding<IPhaseConcreteMapper>> Types
        => new Dictionary<Objects, TypeBinding<IPhaseConcreteMapper>>
        {
            { Objects.Milestone, Bind.To<PhaseMilestoneMapper>() },
            { Objects.ElementGraphicsInfo, Bind.To<PhaseElementGraphicsInfoMapper>() }
        };
    }
}
