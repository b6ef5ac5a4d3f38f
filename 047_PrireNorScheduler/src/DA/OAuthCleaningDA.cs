/*
 * Purges OAuth authorization codes and OAuth2 server tokens in batches while a caller-supplied
 * operational time range is active. Each public cleaner opens one provider and builds its select
 * per provider type, using rownum on Oracle and TOP on SQL Server. It then fetches up to
 * maxRecords matching rows, collects their ids and hands them to a set-based delete that opens its
 * own provider. It repeats until a select returns nothing or the time range closes. A failure is
 * rethrown as a scheduler exception whose message carries the last id read.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Data;
using System.Linq;
using Prirenor.DA;
using Prirenor.Diagnostics.Collector;
using DADefs = Prirenor.DA.Defs;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.DA
{
    internal class OAuthCleaningDA
    {
        /// <summary>
        /// Deletes authorization codes whose expirationTime lies more than 15 days before the
        /// current UTC time, batch by batch, and returns normally whether it stops because no rows
        /// are left or because timeRanges is no longer active.
        /// </summary>
        public static void CleanOAuthAuthorizationCodes(IOperationalRange timeRanges, int maxRecords)
        {
            // Holds the last id read so the rethrown message can name the row being handled; it
            // still reads 0 when the failure happens before any row is read.
            object idOAuthAuthorizationCode = 0;
            int cont = 0;
            long limitBackDate;
            // expirationTime is compared as DateTime ticks, so the cutoff is taken in UTC, moved
            // back 15 days and converted to ticks: only codes that expired before that instant
            // qualify.
            var backDate = DateTime.UtcNow;
            backDate = backDate.AddDays(-15);

            limitBackDate = backDate.Ticks;
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    // The range is checked only before each batch, so a batch that has started
                    // finishes even if the range ends meanwhile, and nothing runs if the range is
                    // inactive on entry.
                    while (timeRanges.InActiveTimeRange())
                    {
                        string queryOAuthAuthorizationCode;
                        // Both query texts use the same named parameters, so the two AddParameter
                        // calls below serve either provider.
                        if (provider.ProviderType == DADefs.EProviderType.Oracle)
                            queryOAuthAuthorizationCode = "select " +
                                                          " * from BAOAUTHAUTHORIZATIONCODE where expirationTime < @limitBackDate and rownum <= @numRecords";
                        else
                            queryOAuthAuthorizationCode = "select TOP(@numRecords)" +
                                                          " * from BAOAUTHAUTHORIZATIONCODE where expirationTime < @limitBackDate";

                        // maxRecords caps each batch: with maxRecords 500 and 1,200 expired codes,
                        // the passes delete 500, 500 and 200, and a fourth select returns no rows
                        // and ends the loop.
                        provider.AddParameter("@numRecords", DADefs.EDataType.Int, 0, maxRecords);
                        provider.AddParameter("@limitBackDate", DADefs.EDataType.BigInt, 0, limitBackDate);
                        var tskBAOAUTHAUTHORIZATIONCODE = provider.RunQuery(queryOAuthAuthorizationCode,
                            "BAOAUTHAUTHORIZATIONCODE").Tables["BAOAUTHAUTHORIZATIONCODE"];

                        // An empty result means no expired codes remain, which is the normal exit
                        // besides the time range closing.
                        if (tskBAOAUTHAUTHORIZATIONCODE.Rows.Count == 0)
                            break;

                        List<long> idOAuthAuthorizationCodes = new List<long>();
                        foreach (DataRow idOAuthAuthorizationCodeRow in tskBAOAUTHAUTHORIZATIONCODE.Rows)
                        {
                            idOAuthAuthorizationCode = idOAuthAuthorizationCodeRow["idOAuthAuthorizationCode"];
                            if (idOAuthAuthorizationCode != null)
                                idOAuthAuthorizationCodes.Add(Convert.ToInt64(idOAuthAuthorizationCode));                            
                        }

                        // The whole batch is deleted in one statement before the next select, so
                        // the next pass finds fresh rows instead of the same ones again.
                        DeleteOAuthAuthorizationCodes(idOAuthAuthorizationCodes);
                        cont += tskBAOAUTHAUTHORIZATIONCODE.Rows.Count;
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception is wrapped again as eOAuthCleaning, including the
                // eOAuthCleaningDelete exception raised by the delete helpers, with the last id
                // read appended to the message.
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaning, e.Message + " - idOAuthAuthorizationCode: " + idOAuthAuthorizationCode, e);
            }
        }

        public static void CleanOldOAuthServerAccessTokens(IOperationalRange timeRanges, int maxRecords)
        {
            object idAccessToken = 0;
            int cont = 0;
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    // Same stop rule as the code cleaner: the time range is tested before each
                    // batch and an empty select ends the loop.
                    while (timeRanges.InActiveTimeRange())
                    {
                        string queryOAuthAuthorizationCode;
                        // Oracle subtracts 7 from the timestamp as a number of days and SQL Server
                        // uses DATEADD with dd; both compare against the current UTC time on the
                        // database server.
                        if (provider.ProviderType == DADefs.EProviderType.Oracle)
                            queryOAuthAuthorizationCode = "select " +
                                                          " * from BAOAUTH2SERVERTOKEN where accessToken is NULL and creationTimeUTC < SYS_EXTRACT_UTC(SYSTIMESTAMP) - 7 and rownum <= @numRecords";
                        else
                            queryOAuthAuthorizationCode = "select TOP(@numRecords)" +
                                                          " * from BAOAUTH2SERVERTOKEN where accessToken is NULL and creationTimeUTC < DATEADD(dd, -7, GETUTCDATE())";

                        provider.AddParameter("@numRecords", DADefs.EDataType.Int, 0, maxRecords);
                        var tskBAOAUTHAUTHORIZATIONCODE = provider.RunQuery(queryOAuthAuthorizationCode,
                            "BAOAUTH2SERVERTOKEN").Tables["BAOAUTH2SERVERTOKEN"];

                        if (tskBAOAUTHAUTHORIZATIONCODE.Rows.Count == 0)
                            break;

                        List<string> idAccessTokens = new List<string>();
                        foreach (DataRow idAccessTokenRow in tskBAOAUTHAUTHORIZATIONCODE.Rows)
                        {
                            // The id is kept as text so that DeleteOAuthServerAccessToken can
                            // quote each id into a literal IN list.
                            idAccessToken = idAccessTokenRow["id"];
                            if (idAccessToken != null)
                                idAccessTokens.Add(idAccessToken.ToString());
                        }

                        // Deleting the batch removes these rows from the match, so the next select
                        // moves on to further rows.
                        DeleteOAuthServerAccessToken(idAccessTokens);
                        cont += tskBAOAUTHAUTHORIZATIONCODE.Rows.Count;
                    }
                }
            }
            catch (Exception e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaning, e.Message + " - idAccessToken: " + idAccessToken, e);
            }
        }

        /// <summary>
        /// Uses the same batching as the previous cleaner but selects tokens whose
        /// accessTokenExpirationTimeUTC is more than 7 days in the past, whether or not accessToken
        /// is set.
        /// </summary>
        public static void CleanOAuthServerAccessTokensWithExpiredTimeToArchive(IOperationalRange timeRanges, int maxRecords)
        {
            object idAccessToken = 0;
            int cont = 0;
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    while (timeRanges.InActiveTimeRange())
                    {
                        string queryOAuthAuthorizationCode;
                        // The Oracle and SQL Server texts differ only in row limiting and in how
                        // the cutoff 7 days before the current UTC time is written.
                        if (provider.ProviderType == DADefs.EProviderType.Oracle)
                            queryOAuthAuthorizationCode = "select " +
                                                          " * from BAOAUTH2SERVERTOKEN where accessTokenExpirationTimeUTC < SYS_EXTRACT_UTC(SYSTIMESTAMP) - 7 and rownum <= @numRecords";
                        else
                            queryOAuthAuthorizationCode = "select TOP(@numRecords)" +
                                                          " * from BAOAUTH2SERVERTOKEN where accessTokenExpirationTimeUTC < DATEADD(dd, -7, GETUTCDATE())";

                        provider.AddParameter("@numRecords", DADefs.EDataType.Int, 0, maxRecords);
                        var tskBAOAUTHAUTHORIZATIONCODE = provider.RunQuery(queryOAuthAuthorizationCode,
                            "BAOAUTH2SERVERTOKEN").Tables["BAOAUTH2SERVERTOKEN"];

                        if (tskBAOAUTHAUTHORIZATIONCODE.Rows.Count == 0)
                            break;

                        List<string> idAccessTokens = new List<string>();
                        foreach (DataRow idAccessTokenRow in tskBAOAUTHAUTHORIZATIONCODE.Rows)
                        {
                            // The last id read is kept for the error message, as in the other
                            // cleaners.
                            idAccessToken = idAccessTokenRow["id"];
                            if (idAccessToken != null)
                                idAccessTokens.Add(idAccessToken.ToString());
                        }

                        DeleteOAuthServerAccessToken(idAccessTokens);
                        cont += tskBAOAUTHAUTHORIZATIONCODE.Rows.Count;
                    }
                }
            }
            catch (Exception e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaning, e.Message + " - idAccessToken: " + idAccessToken, e);
            }
        }

        /// <summary>
        /// Counts codes that expire before the given ticks with a single query text, because COUNT
        /// and a bound parameter read the same on both providers.
        /// </summary>
        private static int CountOAuthAuthorizationCodes(long dateBackTicks)
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                var query = "select COUNT(0) from BAOAUTHAUTHORIZATIONCODE where expirationTime < @dateInTicks";
                provider.AddParameter("@dateInTicks", DADefs.EDataType.BigInt, 0, dateBackTicks);
                return Convert.ToInt32(provider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Counts the rows CleanOldOAuthServerAccessTokens would select across all its batches;
        /// here SQL Server is the tested branch, so any other provider gets the Oracle text.
        /// </summary>
        private static int CountOldOAuthServerAccessTokens()
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                string query;
                if (provider.ProviderType == DADefs.EProviderType.SqlServer)
                    query = "select COUNT(0) from BAOAUTH2SERVERTOKEN where accessToken is NULL and creationTimeUTC < DATEADD(dd, -7, GETUTCDATE())";
                else
                    query = "select COUNT(0) from BAOAUTH2SERVERTOKEN where accessToken is NULL and creationTimeUTC < SYS_EXTRACT_UTC(SYSTIMESTAMP) - 7";

                return Convert.ToInt32(provider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Counts the rows the archive cleaner selects, with the same branch order as the method
        /// above: SQL Server first, Oracle text otherwise.
        /// </summary>
        private static int CountOAuthServerAccessTokensWithExpiredTimeToArchive()
        {
            using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                string query;
                if (provider.ProviderType == DADefs.EProviderType.SqlServer)
                    query = "select COUNT(0) from BAOAUTH2SERVERTOKEN where accessTokenExpirationTimeUTC < DATEADD(dd, -7, GETUTCDATE())";
                else
                    query = "select COUNT(0) from BAOAUTH2SERVERTOKEN where accessTokenExpirationTimeUTC < SYS_EXTRACT_UTC(SYSTIMESTAMP) - 7";

                return Convert.ToInt32(provider.RunQueryScalar(query));
            }
        }

        /// <summary>
        /// Deletes a single authorization code through a bound parameter; only ProviderException is
        /// translated, and any other exception passes through unchanged.
        /// </summary>
        private static void DeleteOAuthAuthorizationCodes(int idOAuthAuthorizationCode)
        {
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    provider.AddParameter("@idOAuthAuthorizationCode", DADefs.EDataType.Int, sizeof(int), idOAuthAuthorizationCode);
                    provider.ExecuteQuery("delete from BAOAUTHAUTHORIZATIONCODE where idOAuthAuthorizationCode = @idOAuthAuthorizationCode");
                }
            }
            catch (ProviderException e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaningDelete, e.Message, e);
            }
        }

        /// <summary>
        /// Joins the numeric ids into an IN list, for example ids 12, 15 and 20 give "in
        /// (12,15,20)"; numbers need no quoting, and only ProviderException is translated.
        /// </summary>
        private static void DeleteOAuthAuthorizationCodes(List<long> idOAuthAuthorizationCodes)
        {
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    string idOAuthAuthorizationCodesIn = string.Join(",", idOAuthAuthorizationCodes);
                    string query = "delete from BAOAUTHAUTHORIZATIONCODE where idOAuthAuthorizationCode in (" + 
                         idOAuthAuthorizationCodesIn + ")";
                    provider.ExecuteQuery(query);
                }
            }
            catch (ProviderException e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaningDelete, e.Message, e);
            }
        }

        /// <summary>
        /// Deletes a single token by binding its Guid as a parameter instead of writing it into the
        /// SQL text.
        /// </summary>
        private static void DeleteOAuthServerAccessToken(Guid id)
        {
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    provider.AddParameter("@id", DADefs.EDataType.Guid, 0, id);
                    provider.ExecuteQuery("delete from BAOAUTH2SERVERTOKEN where id = @id");
                }
            }
            catch (ProviderException e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaningDelete, e.Message, e);
            }
        }


        private static void DeleteOAuthServerAccessToken(List<String> guids)
        {
            try
            {
                using (var provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    // Single quotes inside each id are doubled, and the ids are joined with "','"
                    // so that the outer quotes close the list: ids a and b give "in ('a','b')".
                    string idAccessTokensIn = string.Join("','", guids.Select(g => g.Replace("'", "''")));
                    string query = "delete from BAOAUTH2SERVERTOKEN where id in ('" +
                         idAccessTokensIn + "')";
                    provider.ExecuteQuery(query);
                }
            }
            catch (ProviderException e)
            {
                throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eOAuthCleaningDelete, e.Message, e);
            }
        }

    }
}
