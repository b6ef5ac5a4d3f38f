/*
 * Binds each task type to the mapper that writes its overridable properties.
 * TaskFlowElementOverridablePropertiesMapper looks this table up with the task's idTaskType. Nine
 * task types share four mapper classes.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using System.Collections.Generic;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;
    using FlowElement.OverridableProperties;
    using SubProcess;

    /// <summary>
    /// UserInteraction, Singleton and ConditionalTask go to the user-task mapper, and Start and
    /// Event each have their own none-event mapper. Automatic, Module, SubProcess and
    /// SubProcessMultiInstance go to the sub-process mapper, so TaskType.Module resolves to
    /// SubProcessOverridablePropertiesToRelationalMapper. A task type absent here turns the
    /// overridable-properties step into a no-op. Types is rebuilt on every read, and a repeated key
    /// would make its initializer throw ArgumentException.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class TaskOverridablePropertiesSpecificMapperFactoryKeyTypeMapping
        : FactoryBase<TaskType, ITaskOverridablePropertiesToRelationalMapper>, ITaskOverridablePropertiesSpecificMapperFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskOverridablePropertiesSpecificMapperFactoryKeyTypeMapping"/> class.
        /// </summary>
        /// <param name="injector">The injector.</param>
        public TaskOverridablePropertiesSpecificMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        protected override Dictionary<TaskType, TypeBinding<ITaskOverridablePropertiesToRelationalMapper>> Types
        => new Dictionary<TaskType, TypeBinding<ITaskOverridablePropertiesToRelationalMapper>>
        {
            { TaskType.UserInteraction, To<UserTaskOverridablePropertiesToRelationalMapper>() },
            { TaskType.Singleton, To<UserTaskOverridablePropertiesToRelationalMapper>() },
            { TaskType.ConditionalTask, To<UserTaskOverridablePropertiesToRelationalMapper>() },

            { TaskType.Start, To<NoneStartEventOverridablePropertiesToRelationalMapper>() },

            { TaskType.Event, To<NoneEventOverridablePropertiesToRelationalMapper>() },

            { TaskType.Automatic, To<SubProcessOverridablePropertiesToRelationalMapper>() },
            { TaskType.Module, To<SubProcessOverridablePropertiesToRelationalMapper>() },
            { TaskType.SubProcess, To<SubProcessOverridablePropertiesToRelationalMapper>() },
            { TaskType.SubProcessMultiInstance, To<SubProcessOverridablePropertiesToRelationalMapper>() }
        };
    }
}
