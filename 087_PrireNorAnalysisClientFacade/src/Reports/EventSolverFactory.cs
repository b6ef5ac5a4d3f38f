/*
 * Maps each event-related TaskType to the concrete IEventElement class that represents it, for
 * FactoryBase to build instances from. The class is registered as a singleton default
 * implementation of IEventSolverFactory.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection;
using Prirenor.BusinessEntities.Processes;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EventSolverFactory : FactoryBase<TaskType, IEventElement>, IEventSolverFactory
    {
        public EventSolverFactory(IDependencyInjector injector):base(injector)
        {
        }

        /// <summary>
        /// Expression-bodied, so a fresh dictionary is built on every read of Types. The collection
        /// initializer calls Add, so a repeated key would throw ArgumentException when the property
        /// is read. A class may serve several keys: both compensation keys map to
        /// CompensationIntermediateEvent, and TaskType.None maps to NoneStartEvent. Adding a new
        /// event kind needs a new entry here; TaskTypes not listed, such as the gateway kinds, have
        /// no binding in this map.
        /// </summary>
        protected override Dictionary<TaskType, TypeBinding<IEventElement>> Types =>
            new Dictionary<TaskType, TypeBinding<IEventElement>>()
            {
                {TaskType.None, To<NoneStartEvent>()},
                {TaskType.NoneIntermedialEvent, To<NoneIntermediateEvent>()},
                {TaskType.NoneEndEvent, To<NoneEndEvent>()},

                {TaskType.TimerEvent, To<TimerStartEvent>()},
                {TaskType.TimerIntermediateEvent, To<TimerIntermediateEvent>()},

                {TaskType.MessageEvent, To<MessageStartEvent>()},
                {TaskType.MessageIntermedialEvent, To<MessageIntermediateCatchEvent>()},
                {TaskType.MessageEndEvent, To<MessageEndEvent>()},

                {TaskType.SignalEvent, To<SignalStartEvent>()},
                {TaskType.SignalIntermediateEvent, To<SignalIntermediateCatchEvent>()},
                {TaskType.SignalEndEvent, To<SignalEndEvent>()},

                {TaskType.LinkIntermediateEvent, To<LinkIntermediateCatchEvent>()},

                {TaskType.TerminateEndEvent, To<TerminateEndEvent>()},
                {TaskType.ErrorEndEvent, To<ErrorEndEvent>()},

                {TaskType.CancelEndEvent, To<CancelEndEvent>()},
                {TaskType.CompensationIntermediateThrowCatchEvent, To<CompensationIntermediateEvent>()},
                {TaskType.CompensationIntermediateCatchEvent, To<CompensationIntermediateEvent>()},
                {TaskType.ConditionalIntermediateEvent, To<ConditionalEvent>()}
            };
    }
}
