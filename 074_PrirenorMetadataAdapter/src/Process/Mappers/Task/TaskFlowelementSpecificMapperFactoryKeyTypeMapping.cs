/*
 * Binds each flow-element type to the mapper that writes its type-specific data into a task
 * relational row. TaskFlowElementMapper looks this table up with the type parsed from the JSON's
 * elementType. The 31 keys fold into six mapper classes: the seven task kinds share the activity
 * mapper, and all start, intermediate and end events share the event mapper. The five gateways
 * share the gateway mapper, while sub-process, call activity and data object each get their own.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Injection.Factories;
    using static Prirenor.Injection.Factories.Bind;
    using System.Collections.Generic;
    using FlowElement;
    using FlowElement.Activity;
    using FlowElement.DataObject;
    using FlowElement.Event;
    using FlowElement.Gateway;
    using FlowElement.OverridableProperties;
    using SubProcess;
    using ElementType = Common.ElementType;

    /// <summary>
    /// Types builds a new dictionary on every read. Each key must appear once, because a repeated
    /// key makes the collection initializer throw ArgumentException. An ElementType missing from
    /// this table is not an error: TaskFlowElementMapper then writes only the basic properties for
    /// it. For example, ElementType.TimerIntermediate resolves to EventToRelationalMapper, the same
    /// class used for NoneStart and ErrorEnd, so any change to that mapper affects all sixteen
    /// event keys at once.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class TaskFlowelementSpecificMapperFactoryKeyTypeMapping
        : FactoryBase<ElementType, IFlowElementToRelationalMapper>, ITaskFlowelementSpecificMapperFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TaskFlowelementSpecificMapperFactoryKeyTypeMapping"/> class.
        /// </summary>
        /// <param name="injector">The injector.</param>
        public TaskFlowelementSpecificMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Gets the types.
        /// </summary>
        protected override Dictionary<ElementType, TypeBinding<IFlowElementToRelationalMapper>> Types
        => new Dictionary<ElementType, TypeBinding<IFlowElementToRelationalMapper>>
        {
            {ElementType.AbstractTask,To<ActivityToRelationalMapper>()},
            {ElementType.UserTask,To<ActivityToRelationalMapper>()},
            {ElementType.ServiceTask,To<ActivityToRelationalMapper>()},
            {ElementType.SendTask,To<ActivityToRelationalMapper>()},
            {ElementType.ScriptTask,To<ActivityToRelationalMapper>()},
            {ElementType.ReceiveTask,To<ActivityToRelationalMapper>()},
            {ElementType.ManualTask,To<ActivityToRelationalMapper>()},

            {ElementType.NoneStart,To<EventToRelationalMapper>()},
            {ElementType.TimerStart,To<EventToRelationalMapper>()},
            {ElementType.MessageStart,To<EventToRelationalMapper>()},
            {ElementType.SignalStart,To<EventToRelationalMapper>()},

            {ElementType.NoneIntermediate,To<EventToRelationalMapper>()},
            {ElementType.TimerIntermediate,To<EventToRelationalMapper>()},
            {ElementType.MessageIntermediate,To<EventToRelationalMapper>()},
            {ElementType.SignalIntermediate,To<EventToRelationalMapper>()},
            {ElementType.LinkIntermediate,To<EventToRelationalMapper>()},
            {ElementType.ConditionalIntermediate,To<EventToRelationalMapper>()},

            {ElementType.NoneEnd,To<EventToRelationalMapper>()},
            {ElementType.MessageEnd,To<EventToRelationalMapper>()},
            {ElementType.SignalEnd,To<EventToRelationalMapper>()},
            {ElementType.ErrorEnd,To<EventToRelationalMapper>()},
            {ElementType.CancelEnd,To<EventToRelationalMapper>()},
            {ElementType.TerminateEnd,To<EventToRelationalMapper>()},

            {ElementType.ExclusiveGateway,To<GatewayToRelationalMapper>()},
            {ElementType.ParallelGateway,To<GatewayToRelationalMapper>()},
            {ElementType.EventBasedGateway,To<GatewayToRelationalMapper>()},
            {ElementType.ComplexGateway,To<GatewayToRelationalMapper>()},
            {ElementType.InclusiveGateway,To<GatewayToRelationalMapper>()},

            {ElementType.SubProcess,To<SubProcessToRelationalMapper>()},
            {ElementType.CallActivity,To<CallActivityToRelationalMapper>()},

            { ElementType.DataObject,To<DataObjectToRelationalMapper>()}
        };
    }
}
