/*
 * Binds each EventLogStorageType to its writer, Windows to the local event-log writer and Azure to
 * the cloud writer. EventLogService then obtains an IEventLog for a key through GetInstance.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace PrireNor.Commons.Logger.EventLog
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)] 
    internal class  EventLogFactory : FactoryBase<EventLogStorageType, IEventLog>, IEventLogFacade
    {
        public EventLogFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// The dictionary is rebuilt on every read, and a storage type without an entry here has no
        /// writer.
        /// </summary>
        protected override Dictionary<EventLogStorageType, TypeBinding<IEventLog>> Types
        {
            get
            {
                return new Dictionary<EventLogStorageType, TypeBinding<IEventLog>>
                {
                    {EventLogStorageType.Windows, Bind.To<EventLogRelational>()},
                    {EventLogStorageType.Azure, Bind.To<EventLogRunCloud>()},
                };
            }
        }
    }
}
