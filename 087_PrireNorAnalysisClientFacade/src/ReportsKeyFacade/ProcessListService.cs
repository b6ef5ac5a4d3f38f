/*
 * Forwards process-list requests to one IProcessListManager, chosen at construction from the
 * EnableEmbeddedProcessesInReports setting through the key factory.
 */
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.ReportsKeyFacade
{
    /// <summary>
    /// Business domain service class
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ProcessListService : IProcessListService
    {
        /// <summary>
        /// Fixed for the life of this instance, so a later setting change affects only instances
        /// built afterwards.
        /// </summary>
        private readonly IProcessListManager _processListManager;

        public ProcessListService(IProcessListServiceFactory processListServiceFactory)
        {
            // Enabled only when the setting reads "true" or "1", ignoring case; a missing or blank
            // value gives Disabled.
            EReportsEmbeddedProcessKeyType keyType = ReportsKeyLogicSelector.GetEmbeddedProcessKeyLogic();
             _processListManager = processListServiceFactory.GetInstance(keyType);
        }

        /// <inheritdoc />
        public string GetProcessList(ICredential credential)
        {
            // Both methods pass the credential straight through without checks of their own.
            return _processListManager.GetProcessList(credential);
        }

        /// <inheritdoc />
        public string GetProcessListVersion(ICredential credential)
        {
            return _processListManager.GetProcessListVersion(credential);
        }
    }
}
