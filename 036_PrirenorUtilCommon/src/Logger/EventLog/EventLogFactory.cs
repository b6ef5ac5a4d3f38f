/*
 * Singleton factory that maps an EventLogStorageType key to its bound IEventLog implementation:
 * Windows resolves to EventLogOnPremise and Azure to EventLogRunCloud. The base factory and the
 * injector do the lookup and construction.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.UtilCommon.Logger.EventLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class EventLogFactory :
        FactoryBase<EventLogStorageType, IEventLog>, IEventLogFacade
    {
        public EventLogFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The expression-bodied property builds a new dictionary on each read.
        /// </summary>
        protected override Dictionary<EventLogStorageType, TypeBinding<IEventLog>> Types => new Dictionary<EventLogStorageType, TypeBinding<IEventLog>>
        {
            {
                EventLogStorageType.Windows,
                To<EventLogOnPremise>()
            },
            {
                EventLogStorageType.Azure,
                To<EventLogRunCloud>()
            }

        };
    }
}
