/*
 * Helpers behind the email processor: reading settings, turning an integer id into a GUID, caching
 * DoNextOnWfCase metadata per task, and writing integration traces to the event log. Cached
 * metadata lives in the "EIDONEXT" region keyed by the task GUID string, so load and store share
 * one key form.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.EmailIntegration;
using Prirenor.MD.Services;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Web.Interfaces.Integration.Messaging;
using System;


namespace PrireNor.Interop.EmailServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EmailServicesUtil : IEmailServicesUtil
    {
        public const string EmailIntegrationLogName = "EmailProcess.log";

        private readonly IEventLogService _eventLogService;
        private readonly ICacheManager _cacheManager;

        public EmailServicesUtil(IEventLogService eventLogService, ICacheManager cacheManager)
        {
            _eventLogService = eventLogService;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// Builds a new configuration for each lookup. The processor passes WFCASE, idCase and
        /// CaseGUID to turn a case number into its GUID.
        /// </summary>
        public Guid GetObjectId(string table, string intIdColumn, string guidColumn, int id)
        {
            var configuration = new Vision.DA.CConfiguration();
            return Prirenor.MD.Services.Util.GetObjectID(configuration, table, intIdColumn, guidColumn, id);
        }

        public string GetSettingsValue(string key)
        {
            return CSettingsFactory.Settings[key];
        }

        /// <summary>
        /// A null result means no entry is cached. An entry whose Value is null means the task was
        /// looked up and had no metadata.
        /// </summary>
        public NullableWrapper<DoNextOnWfCase> LoadDoNextOnWfCaseFromCache(Guid taskGuid)
        {
            return _cacheManager.GetData<NullableWrapper<DoNextOnWfCase>>("EIDONEXT", taskGuid.ToString());
        }

        public void StoreDoNextOnWfCaseToCache(NullableWrapper<DoNextOnWfCase> @object, Guid taskGuid)
        {
            _cacheManager.Add("EIDONEXT", taskGuid.ToString(), @object);
        }

        public void RegisterEmailIntegrationTrace(TraceSeverity severity, string message)
        {
            // Any severity other than Information is written as an Error entry. Error is both the
            // start value and the Error mapping, so only Information changes the result.
            System.Diagnostics.EventLogEntryType eventEntryType = System.Diagnostics.EventLogEntryType.Error;
            eventEntryType = (severity == TraceSeverity.Error) ? System.Diagnostics.EventLogEntryType.Error : eventEntryType;
            eventEntryType = (severity == TraceSeverity.Information) ? System.Diagnostics.EventLogEntryType.Information : eventEntryType;
            _eventLogService.WriteErrorInEventLog(message, eventEntryType);
        }
    }
}
