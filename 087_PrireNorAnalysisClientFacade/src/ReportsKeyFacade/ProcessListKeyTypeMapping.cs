/*
 * Chooses the process-list manager by the embedded-process key: Enabled binds
 * ProcessListManagerEmbedded and Disabled binds ProcessListManager. ProcessListService asks for a
 * single instance, using the key from ReportsKeyLogicSelector.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Key Type factory
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ProcessListKeyTypeMapping : FactoryBase<EReportsEmbeddedProcessKeyType, Reports.IProcessListManager>, IProcessListServiceFactory
    {
        public ProcessListKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Covers both values the selector can return, and is rebuilt on each read.
        /// </summary>
        protected override Dictionary<EReportsEmbeddedProcessKeyType, Bind.TypeBinding<Reports.IProcessListManager>> Types => new Dictionary<EReportsEmbeddedProcessKeyType, Bind.TypeBinding<Reports.IProcessListManager>>
            {
                { EReportsEmbeddedProcessKeyType.Enabled, Bind.To<Reports.ProcessListManagerEmbedded>() },
                { EReportsEmbeddedProcessKeyType.Disabled, Bind.To<Reports.ProcessListManager>() }
            };
    }
}
