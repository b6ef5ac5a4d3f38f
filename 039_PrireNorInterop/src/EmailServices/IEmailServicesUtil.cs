/*
 * Contract for the email helpers: settings reads, integer-to-GUID lookups, trace logging, and
 * per-task caching of DoNextOnWfCase metadata. The metadata is wrapped in NullableWrapper so that
 * a task without metadata can be cached too.
 */
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.EmailIntegration;
using PrireNor.Web.Interfaces.Integration.Messaging;
using System;


namespace PrireNor.Interop.EmailServices
{
    public interface IEmailServicesUtil
    {
        Guid GetObjectId(string table, string intIdColumn, string guidColumn, int id);

        string GetSettingsValue(string key);

        NullableWrapper<DoNextOnWfCase> LoadDoNextOnWfCaseFromCache(Guid taskGuid);

        void StoreDoNextOnWfCaseToCache(NullableWrapper<DoNextOnWfCase> @object, Guid taskGuid);

        void RegisterEmailIntegrationTrace(TraceSeverity severity, string message);
    }

}
