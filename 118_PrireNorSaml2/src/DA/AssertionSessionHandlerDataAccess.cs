/*
 * Stores, finds and removes SAML2 session rows, opening a fresh data provider per call and
 * disposing it when the call ends. Inserts and selects share the Fields column list, so the VALUES
 * order and Populate's column reads must follow it. creationTime is written only on insert and
 * used to sort finds newest first. Empty strings are stored as NULL, and finds for a null or empty
 * value return nothing without querying; every failure is logged with the method and key, then
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Saml2.DA.Model;
using PrireNor.Saml2.ProtocolMessage;
using PrireNor.Saml2.Util;

namespace PrireNor.Saml2.DA
{
    /// <summary>
    /// The SAML2 sessions in table BAASSERTIONSESSIONHANDLER (schema: BAASSERTIONSESSIONHANDLER.sql
    /// beside this file). The assertion is stored as the XML of its Saml2AssertionLite.
    /// </summary>
    public class AssertionSessionHandlerDataAccess : IAssertionSessionHandlerDataAccess
    {
        /// <summary>
        /// The column order here must match the VALUES list in Create. Adding a column means
        /// changing both this list and Populate.
        /// </summary>
        private const string Fields = "assertionId, entityId, httpSessionId, username, sessionIndex, assertion, expirationTimeAssertion";

        public int Create(AssertionSessionHandler assertionSessionHandler)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    string statement = "INSERT INTO BAASSERTIONSESSIONHANDLER (" + Fields + ", creationTime) " +
                                       "VALUES (@assertionId, @entityId, @httpSessionId, @username, @sessionIndex, @assertion, @expirationTimeAssertion, @creationTime)";

                    // Empty strings become NULL, so a row saved with an empty key can never be
                    // matched by Find, which skips empty values.
                    provider.AddParameter("@assertionId", EDataType.VarChar, 256, NullIfEmpty(assertionSessionHandler.AssertionId));
                    provider.AddParameter("@entityId", EDataType.VarChar, 512, NullIfEmpty(assertionSessionHandler.EntityId));
                    provider.AddParameter("@httpSessionId", EDataType.VarChar, 256, NullIfEmpty(assertionSessionHandler.HttpSessionId));
                    provider.AddParameter("@username", EDataType.VarChar, 512, NullIfEmpty(assertionSessionHandler.Username));
                    provider.AddParameter("@sessionIndex", EDataType.VarChar, 256, NullIfEmpty(assertionSessionHandler.SessionIndex));
                    // The assertion is stored as XML text and read back by the matching
                    // deserialize in Populate. A null assertion becomes NULL.
                    provider.AddParameter("@assertion", EDataType.Text, 0, assertionSessionHandler.Assertion != null ? (object)Serialization.SerializeToXmlString(assertionSessionHandler.Assertion) : DBNull.Value);
                    provider.AddParameter("@expirationTimeAssertion", EDataType.Float, 0, assertionSessionHandler.ExpirationTimeAssertion);
                    // This is the UTC time of the insert. Find orders by it descending so the
                    // newest row comes first.
                    provider.AddParameter("@creationTime", EDataType.DateTime, 0, DateTime.UtcNow);

                    // Returns whatever ExecuteQuery reports for the insert.
                    return provider.ExecuteQuery(statement);
                }
            }
            catch (Exception ex)
            {
                Saml2Logger.TraceError("AssertionSessionHandlerDataAccess->Create " + assertionSessionHandler.AssertionId + "->Error: " + ex.Message);
                // throw; rethrows after logging and keeps the original stack trace.
                throw;
            }
        }

        public AssertionSessionHandler FindByAssertionId(string assertionId)
        {
            List<AssertionSessionHandler> found = Find("assertionId", assertionId);
            // Rows come back newest first, so with several rows for one assertion id the latest
            // wins. No rows gives null.
            return found.Count > 0 ? found[0] : null;
        }

        public AssertionSessionHandler FindByHttpSessionId(string httpSessionId)
        {
            List<AssertionSessionHandler> found = Find("httpSessionId", httpSessionId);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>
        /// The value is matched exactly against the stored username column. All matching rows are
        /// returned newest first, or an empty list when there are none.
        /// </summary>
        public List<AssertionSessionHandler> FindByDomainAndUsername(string domainAndUsername)
        {
            return Find("username", domainAndUsername);
        }

        public int RemoveByHttpSessionId(string httpSessionId)
        {
            // Deletes every row with this key and returns ExecuteQuery's result.
            return Remove("httpSessionId", httpSessionId);
        }

        public int RemoveBySessionIndex(string sessionIndex)
        {
            return Remove("sessionIndex", sessionIndex);
        }

        /// <summary>
        /// column is one of this class's own column names; the value goes as a parameter.
        /// </summary>
        private List<AssertionSessionHandler> Find(string column, string value)
        {
            List<AssertionSessionHandler> sessions = new List<AssertionSessionHandler>();
            if (string.IsNullOrEmpty(value))
            {
                // A null or empty key returns an empty list without touching the database.
                return sessions;
            }

            try
            {
                using (var provider = GetDataProvider())
                {
                    // Only the key value is bound as a parameter, always as a 512-character
                    // VarChar whichever column is searched. The column name goes into the text
                    // exactly as passed.
                    string query = "SELECT " + Fields + " FROM BAASSERTIONSESSIONHANDLER WHERE " + column + " = @value ORDER BY creationTime DESC";
                    provider.AddParameter("@value", EDataType.VarChar, 512, value);

                    using (var data = provider.RunQuery(query, "BAASSERTIONSESSIONHANDLER"))
                    {
                        foreach (DataRow row in data.Tables[0].Rows)
                        {
                            sessions.Add(Populate(row));
                        }
                    }
                }
                return sessions;
            }
            catch (Exception ex)
            {
                Saml2Logger.TraceError("AssertionSessionHandlerDataAccess->Find by " + column + " " + value + "->Error: " + ex.Message);
                throw;
            }
        }

        private int Remove(string column, string value)
        {
            try
            {
                using (var provider = GetDataProvider())
                {
                    // The key is bound the same way as in Find.
                    provider.AddParameter("@value", EDataType.VarChar, 512, value);
                    return provider.ExecuteQuery("DELETE FROM BAASSERTIONSESSIONHANDLER WHERE " + column + " = @value");
                }
            }
            catch (Exception ex)
            {
                Saml2Logger.TraceError("AssertionSessionHandlerDataAccess->Remove by " + column + " " + value + "->Error: " + ex.Message);
                throw;
            }
        }

        private static AssertionSessionHandler Populate(DataRow row)
        {
            return new AssertionSessionHandler
            {
                AssertionId = row["assertionId"] as string,
                EntityId = row["entityId"] as string,
                HttpSessionId = row["httpSessionId"] as string,
                Username = row["username"] as string,
                SessionIndex = row["sessionIndex"] as string,
                Assertion = row["assertion"] is string ? Serialization.DeserializeFromXmlString<Saml2AssertionLite>((string)row["assertion"]) : null,
                ExpirationTimeAssertion = row["expirationTimeAssertion"] is DBNull ? 0 : Convert.ToDouble(row["expirationTimeAssertion"])
            };
        }

        private static object NullIfEmpty(string value)
        {
            // For example, "" and null both give DBNull.Value, while "abc" passes through
            // unchanged.
            return string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }

        private static IDataProvider GetDataProvider()
        {
            // Each call gets a new provider from the default configuration, so parameters added in
            // one method never carry into another.
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }
    }
}
