/*
 * A factory that picks the event definition mapper for an "eventDefinitionType" string. Seven
 * definition types go to EventDefinitionToRelationalMapper, and only "Timer" goes to
 * TimerDefinitionToRelationalMapper. The seven keys are the same strings
 * EventDefinitionToRelationalMapper switches on. Instances are resolved through the injector
 * passed to FactoryBase, and the factory itself is registered as a singleton.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Event
{
    /// <summary>
    /// Creates instances of <see cref="IEventDefinitionToRelationalMapper"/> using event definition type (Messages, timers, etc) 
    /// as an injection factory key.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EventToRelationalMapperFactoryKeyTypeMapping : FactoryBase<string, IEventDefinitionToRelationalMapper>,
        IEventToRelationalMapperFactory
    {
        public EventToRelationalMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// The property is expression-bodied, so each read builds a new dictionary. Keys use the
        /// default case-sensitive string comparer, so "message" would not match "Message".
        /// </summary>
        protected override System.Collections.Generic.Dictionary<string, TypeBinding<IEventDefinitionToRelationalMapper>> Types => new System.Collections.Generic.Dictionary<string, TypeBinding<IEventDefinitionToRelationalMapper>>
        {
            {"Message", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Signal", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Timer", Bind.To<TimerDefinitionToRelationalMapper>()},
            {"Link", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Conditional", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Error", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Cancel", Bind.To<EventDefinitionToRelationalMapper>()},
            {"Terminate", Bind.To<EventDefinitionToRelationalMapper>()}
        };
    }
}
