/*
 * Inserts one audit row per call into batraceauditlog through a data provider from
 * CDatabaseFactory, binding each field of a DataBaseEventEntity as a named parameter.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.Trace.Audit.Logs.Services.DA.Util
{
    internal static class AuditLogDA
    {
        /// <summary>
        /// The VALUES list names no columns, so it depends on the table's column order. The row id
        /// is generated in SQL by Newid() rather than taken from the event.
        /// </summary>
        private static string INSERT_QUERY = @"
INSERT INTO batraceauditlog 
VALUES     (Newid(), 
            @client, 
            @idEventType, 
            @idEventSubType, 
            @content, 
            @username, 
            @domain, 
            @creationDate) ";

        private const string CLIENT_PARAM = "@client";
        private const string ID_EVENT_TYPE_PARAM = "@idEventType";
        private const string ID_EVENT_SUBTYPE_PARAM = "@idEventSubType";
        private const string CONTENT_PARAM = "@content";
        private const string USERNAME_PARAM = "@username";
        private const string DOMAIN_PARAM = "@domain";
        private const string CREATION_DATE_PARAM = "@creationDate";

        public static void SaveLog(DataBaseEventEntity log)
        {
            // The using block disposes the provider once the insert has run or thrown.
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                AddStringParameter(provider, CLIENT_PARAM, EDataType.VarChar, 100, log.Client);

                provider.AddParameter(ID_EVENT_TYPE_PARAM, EDataType.Int, 0, log.EventType);
                provider.AddParameter(ID_EVENT_SUBTYPE_PARAM, EDataType.Int, 0, log.EventSubType);

                AddStringParameter(provider, CONTENT_PARAM, EDataType.VarChar, 4000, log.EventContent);
                AddStringParameter(provider, USERNAME_PARAM, EDataType.Text, 100, log.Username);
                AddStringParameter(provider, DOMAIN_PARAM, EDataType.Text, 25, log.Domain);
                provider.AddParameter(CREATION_DATE_PARAM, EDataType.DateTime, 0, log.Date);

                provider.RunQuery(INSERT_QUERY);
            }
        }

        /// <summary>
        /// A non-empty value is bound with its own length and false; a null or empty value is bound
        /// as an empty string with the default size and true. For example, Username "admin" gets
        /// size 5, while a null Domain gets size 25.
        /// </summary>
        private static void AddStringParameter(IDataProvider provider, string param, EDataType type, int defaultSize, string value)
        {
            if(!string.IsNullOrEmpty(value))
            {
                provider.AddParameter(param, type, value.Length, false, value);
            }
            else
            {
                provider.AddParameter(param, type, defaultSize, true, string.Empty);
            }
        }
    }
}
