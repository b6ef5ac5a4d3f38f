/*
 * Resolves the column mapping object for a relational entity type, for example TaskRelational to
 * TaskColumnsMapping, by handing a table of type bindings to the FactoryBase class it inherits
 * from, which uses the injector given to the constructor. The class is marked to be registered as
 * the default implementation with a transient lifetime scope. The four IFactory members are
 * explicit implementations that each forward straight to the matching base method, so lookups
 * through the interface and through the base class resolve from the same Types table.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Factory for column mapping types
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ColumnsMappingFactoryKeyTypeMapping : FactoryBase<Type, ITableColumnsMapping>, ITableColumnsMappingFactory, IFactory<Type, ITableColumnsMapping>
    {
        /// <summary>
        /// The injector is passed unchanged to the base class, which holds it.
        /// </summary>
        public ColumnsMappingFactoryKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The getter builds a new dictionary on each read, keyed by the relational entity type
        /// with a binding to the mapping class as the value; a type added here needs a matching
        /// mapping class.
        /// </summary>
        protected override Dictionary<Type, Bind.TypeBinding<ITableColumnsMapping>> Types
        {
            get
            {
                return new Dictionary<Type, Bind.TypeBinding<ITableColumnsMapping>>()
                {
                    { typeof(TaskRelational), Bind.To<TaskColumnsMapping>() },
                    { typeof(BaMultiInstancePropertyRelational), Bind.To<BaMultiInstancePropertyColumnsMapping>() },
                    { typeof(BaMultiInstanceGroupRelational), Bind.To<BaMultiInstanceGroupColumnsMapping>() },
                    { typeof(FunctionalAreaRelational), Bind.To<FunctionalAreaColumnsMapping>() },
                    { typeof(FunctionalAreaPositionRelational), Bind.To<FunctionalAreaPositionColumnsMapping>() },
                    { typeof(PhaseRelational), Bind.To<PhaseColumnsMapping>() },
                    { typeof(TransitionRelational), Bind.To<TransitionColumnsMapping>() },
                    { typeof(TransitionDiagramRelational), Bind.To<TransitionDiagramColumnsMapping>() },
                    { typeof(TransitionConditionRelational), Bind.To<TransitionConditionColumnsMapping>() },
                    { typeof(WorkflowRelational), Bind.To<WorkflowColumnsMapping>() },
                    { typeof(WfConfigRelational), Bind.To<WFConfigColumnsMapping>() },
                    { typeof(WfClassRelational), Bind.To<WFClassColumnsMapping>() },
                    { typeof(BaWfClassEntityRelational), Bind.To<BaWfClassEntityColumnsMapping>() },
                    { typeof(EntityRelational), Bind.To<EntityColumnsMapping>() },
                    { typeof(FactRelational), Bind.To<FactColumnsMapping>() }
                };
            }
        }

        ITableColumnsMapping IFactory<Type, ITableColumnsMapping>.GetInstance(Type key)
        {
            return base.GetInstance(key);
        }

        /// <summary>
        /// The result and the out instance come directly from the base lookup, with no added check.
        /// </summary>
        bool IFactory<Type, ITableColumnsMapping>.TryGetInstance(Type key, out ITableColumnsMapping instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<Type, ITableColumnsMapping> IFactory<Type, ITableColumnsMapping>.GetAllInstances()
        {
            return base.GetAllInstances();
        }
        
        /// <summary>
        /// The assistedFields array is passed to the base call unchanged.
        /// </summary>
        ITableColumnsMapping IFactory<Type, ITableColumnsMapping>.GetInstance(Type key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
