/*
 * Contract for email integration helpers: a settings lookup, a cache of wrapped DoNextOnWfCase
 * values keyed by task Guid, and a trace sink with severity.
 */
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.EmailIntegration;
using PrireNor.Web.Interfaces.Integration.Messaging;
using System;

namespace PrireNor.Interop.EmailServices
{
    public interface IEmailServicesUtil
    {
        /// <summary>
        /// Resolves an integer id to the Guid stored in the named table and column.
        /// </summary>
        Guid GetObjectId(string table, string intIdColumn, string guidColumn, int id);

        string GetSettingsValue(string key);

        NullableWrapper<DoNextOnWfCase> LoadDoNextOnWfCaseFromCache(Guid taskGuid);

        void StoreDoNextOnWfCaseToCache(NullableWrapper<DoNextOnWfCase> @object, Guid taskGuid);

        void RegisterEmailIntegrationTrace(TraceSeverity severity, String message);
    }
}
