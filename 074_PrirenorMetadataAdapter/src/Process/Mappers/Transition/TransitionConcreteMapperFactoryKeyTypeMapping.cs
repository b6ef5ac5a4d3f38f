/*
 * Picks the concrete transition mapper for a catalog object type. TransitionMapper looks up the
 * catalog object's Type here and, on success, passes the mapper the transition relational entity,
 * the catalog object, the catalog dictionary and the JSON. Three Objects keys are bound, and the
 * explicit IFactory members forward every call to FactoryBase, whose lookups read the Types table.
 */
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Transition
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class TransitionConcreteMapperFactoryKeyTypeMapping : FactoryBase<Objects, ITransitionConcreteMapper>, ITransitionConcreteMapperFactory
    {
        public TransitionConcreteMapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The table is rebuilt on each read because of the expression body. FlowElement and
        /// Artifact both end up in the sequence flow mapper, but Artifact reaches it only for
        /// associations.
        /// </summary>
        protected override Dictionary<Objects, TypeBinding<ITransitionConcreteMapper>> Types => new Dictionary<Objects, TypeBinding<ITransitionConcreteMapper>>()
        {
            { Objects.FlowElement, Bind.To<TransitionFlowElementMapper>() },
            { Objects.ElementGraphicsInfo, Bind.To<TransitionElementGraphicsInfoMapper>() },
            { Objects.Artifact, Bind.To<TransitionArtifactMapper>() }
        };


        ITransitionConcreteMapper IFactory<Objects, ITransitionConcreteMapper>.GetInstance(Objects key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<Objects, ITransitionConcreteMapper>.TryGetInstance(Objects key, out ITransitionConcreteMapper instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<Objects, ITransitionConcreteMapper> IFactory<Objects, ITransitionConcreteMapper>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        ITransitionConcreteMapper IFactory<Objects, ITransitionConcreteMapper>.GetInstance(Objects key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
