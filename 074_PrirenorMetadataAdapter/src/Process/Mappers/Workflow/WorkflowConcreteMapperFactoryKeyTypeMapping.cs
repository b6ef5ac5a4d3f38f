/*
 * Resolves the concrete workflow mapper for a catalog object type. WorkflowMapper looks up the
 * catalog object's Type here and, on success, calls Map with the workflow relational entity, the
 * catalog object and the JSON, but without the catalog dictionary. The explicit IFactory members
 * forward each call to FactoryBase, which resolves from the Types table.
 */
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Workflow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class WorkflowConcreteMapperFactoryKeyTypeMapping : FactoryBase<Objects, IWorkflowConcreteMapper>, IWorkflowConcreteMapperFactory
    {
        public WorkflowConcreteMapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Only two keys are bound, the process itself and its overridable properties, and each
        /// read returns a newly built dictionary.
        /// </summary>
        protected override Dictionary<Objects, TypeBinding<IWorkflowConcreteMapper>> Types => new Dictionary<Objects, TypeBinding<IWorkflowConcreteMapper>>()
        {
            { Objects.WorkflowProcess, Bind.To<WorkflowProcessMapper>() },
            { Objects.WorkflowProcessOverridableProperties, Bind.To<WorkflowProcessOverridablePropertiesMapper>() }
        };


        IWorkflowConcreteMapper IFactory<Objects, IWorkflowConcreteMapper>.GetInstance(Objects key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<Objects, IWorkflowConcreteMapper>.TryGetInstance(Objects key, out IWorkflowConcreteMapper instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<Objects, IWorkflowConcreteMapper> IFactory<Objects, IWorkflowConcreteMapper>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assistedFields array is passed through unchanged.
        /// </summary>
        IWorkflowConcreteMapper IFactory<Objects, IWorkflowConcreteMapper>.GetInstance(Objects key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
