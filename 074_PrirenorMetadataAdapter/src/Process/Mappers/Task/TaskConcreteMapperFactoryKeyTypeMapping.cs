/*
 * Resolves the concrete task mapper for a catalog object type. TaskMapper asks this factory for
 * the mapper bound to the catalog object's Type and, when TryGetInstance succeeds, hands that
 * mapper the task relational entity. The Types table binds five Objects keys to mapper classes.
 * The explicit IFactory members pass every request straight to FactoryBase, which works from that
 * table, and the injection attribute registers the class as a singleton.
 */
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class TaskConcreteMapperFactoryKeyTypeMapping : FactoryBase<Objects, ITaskConcreteMapper>, ITaskConcreteMapperFactory
    {
        public TaskConcreteMapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The expression body builds a fresh dictionary on each read, and only these five keys are
        /// bound to a task mapper here.
        /// </summary>
        protected override Dictionary<Objects, TypeBinding<ITaskConcreteMapper>> Types => new Dictionary<Objects, TypeBinding<ITaskConcreteMapper>>()
        {
            { Objects.FlowElement, Bind.To<TaskFlowElementMapper>() },
            { Objects.ElementGraphicsInfo, Bind.To<TaskElementGraphicsInfoMapper>() },
            { Objects.FlowElementOverridableProperties, Bind.To<TaskFlowElementOverridablePropertiesMapper>() },
            { Objects.MessageFlow, Bind.To<TaskMessageFlowMapper>() },
            { Objects.Artifact, Bind.To<TaskArtifactMapper>() }
        };


        ITaskConcreteMapper IFactory<Objects, ITaskConcreteMapper>.GetInstance(Objects key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<Objects, ITaskConcreteMapper>.TryGetInstance(Objects key, out ITaskConcreteMapper instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<Objects, ITaskConcreteMapper> IFactory<Objects, ITaskConcreteMapper>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assistedFields array is handed to FactoryBase unchanged, and the base qualifier
        /// binds to FactoryBase's member rather than to this explicit implementation.
        /// </summary>
        ITaskConcreteMapper IFactory<Objects, ITaskConcreteMapper>.GetInstance(Objects key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
