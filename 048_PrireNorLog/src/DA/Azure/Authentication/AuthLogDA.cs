/*
 * Writes authentication events to Azure Table Storage and reads them back. Every entry goes to the
 * domain table, partitioned by domain with ascending tick row keys. Failed logins with an invalid
 * password and account lock events also go to the failed-login table, partitioned by user and
 * event type, with reversed tick row keys so that the newest row comes first. The domain table
 * serves the filtered search. The failed-login table answers the per-user lookups, which take only
 * the first, and therefore newest, row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Prirenor.Interfaces.AuthLog;
using LanguageExt;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Authentication
{
    public partial class AuthLogDA : AuthLogService, ILoggerService, TableStorageLoggerService<AuthLogInfo>
    {
        private readonly CloudTable domainAsc;

        private readonly CloudTable failedLoginEvents;

        public AuthLogDA(CloudTableClient tableClient)
        {
            domainAsc = tableClient.GetTableReference("AuthLogDomainAsc");

            failedLoginEvents = tableClient.GetTableReference("AuthLogFailedLogins");

            // The existing domain table acts as a marker that setup already ran. When it exists,
            // neither table is created and no migration runs.
            if (domainAsc.Exists())
            {
                return;
            }

            domainAsc.Create();
            failedLoginEvents.CreateIfNotExists();


            // The migrator reads from the local SQL store and writes through this instance's
            // ToInsertionOperations. That works here because both table fields are already
            // assigned.
            var migrator = new AuthLogMigrator();

            //Data Migration
            var migrationExceptions = migrator.MigrateRecords(this, new LocalSQL.AuthLogDA());
        }

        /// <summary>
        /// Takes the tables as given, with no existence check, creation or migration.
        /// </summary>
        public AuthLogDA(CloudTable domainAscMock, CloudTable failedLoginsMock)
        {
            domainAsc = domainAscMock;
            failedLoginEvents = failedLoginsMock;
        }

        /// <summary>
        /// Validation happens inside ToInsertionOperations, so bad input throws ArgumentException
        /// before anything is sent. Date uses local time.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string userName, string ipAddress,
            AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype)
        {
            AuthLogInfo logInfo = new AuthLogInfo()
            {
                IdUser = idUser,
                Domain = domain,
                UserName = userName,
                IpAddress = ipAddress,
                IdAuthLogEventType = (int) authEventLogtype,
                IdAuthLogEventSubType = (int) authEventLogSubtype,
                Date = DateTime.Now
            };

            // The ToList forces the lazy Map, so ExecuteAsync is actually called for each of the
            // one or two operations.
            ToInsertionOperations(logInfo)
                .Map(e => e.Map((table, op) => table.ExecuteAsync(op)))
                .ToList();
        }

        /// <summary>
        /// Reads the whole filtered result from the domain table, following continuation tokens
        /// until the service returns none. It then sets TotalPages from the full count.
        /// </summary>
        public List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo)
        {
            var autlogEntries = new List<AuthLogEntry>();

            TableContinuationToken continuationToken = null;

            do
            {
                var queryResult = domainAsc.ExecuteQuerySegmented(GetAuthLogQuery(authLogParameters),
                    continuationToken);

                continuationToken = queryResult.ContinuationToken;

                autlogEntries.AddRange(queryResult.Results);
            } while (continuationToken != null);

            // Rounded up as in the local store: 2500 entries at page size 1000 give 3 pages, and 0
            // entries give 1. A page size of zero throws.
            paginationInfo.TotalPages = ((autlogEntries.Count - 1) / paginationInfo.PageSize) + 1;

            return FromAuthLogEntryToAuthLogInfo(autlogEntries, paginationInfo).ToList();
        }

        


        /// <summary>
        /// For user 42 the partition key is "u42t" followed by the numeric OnFailedLogin value.
        /// Within that partition the smallest row key is the newest event, so Take(1) returns the
        /// latest invalid-password failure.
        /// </summary>
        public List<AuthLogInfo> GetLastFailedLoginByUser(int idUser)
        {
            var tableQuery = new TableQuery<AuthLogEntry>().Where(TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"u{idUser}t{(int)AuthenticationLogEventType.OnFailedLogin}"), 
                TableQuery.GenerateFilterConditionForInt("IdAuthLogEventSubType", QueryComparisons.Equal, (int)AuthenticationLogEventSubType.InvalidPassword), 
                TableOperators.And))
                .Take(1);

            return FromAuthLogEntryToAuthLogInfo(failedLoginEvents.ExecuteQuery(tableQuery), Prelude.None)
                .ToList();
        }


        /// <summary>
        /// Same partition scheme as above, with the lock-account event type. Take(1) yields the
        /// newest lock caused by too many login attempts.
        /// </summary>
        public List<AuthLogInfo> GetLockMaxLoginAttemptsEventByUser(int idUser)
        {
            var tableQuery = new TableQuery<AuthLogEntry>().Where(TableQuery.CombineFilters(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"u{idUser}t{(int)AuthenticationLogEventType.OnLockAccount}"),
                TableQuery.GenerateFilterConditionForInt("IdAuthLogEventSubType", QueryComparisons.Equal, (int)AuthenticationLogEventSubType.MaxLoginAttempts),
                TableOperators.And))
                .Take(1);

            return FromAuthLogEntryToAuthLogInfo(failedLoginEvents.ExecuteQuery(tableQuery), Prelude.None).ToList();
        }


        /// <summary>
        /// Returns the newest lock event of any subtype, or null when the user has none.
        /// </summary>
        public AuthLogInfo GetLastLockedAccountEventByUser(int idUser)
        {
            var tableQuery = new TableQuery<AuthLogEntry>().Where(TableQuery.GenerateFilterCondition("PartitionKey",
                QueryComparisons.Equal,
                $"u{idUser}t{(int) AuthenticationLogEventType.OnLockAccount}")).Take(1);

            return FromAuthLogEntryToAuthLogInfo(failedLoginEvents.ExecuteQuery(tableQuery), Prelude.None).FirstOrDefault();
        }

        /// <summary>
        /// Always yields the domain-table operation and adds a failed-login operation only when
        /// MustLogFailedLogin holds, so the result holds one or two operations.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(AuthLogInfo logInfo)
        {
            ValidateParameters(logInfo);

            var domainIndexOp = Prelude.List(new InsertionOperation(domainAsc, PartitionedByDomain_SortedByDateAscendently(logInfo)));

            var failedLoginOp = MustLogFailedLogin(logInfo)
                ? Prelude.List(new InsertionOperation(failedLoginEvents, PartitionedByUserAndEventType_SortedByDateDescendantly(logInfo)))
                : Lst<InsertionOperation>.Empty;

            return domainIndexOp.Append(failedLoginOp);
        }

        /// <summary>
        /// The row key is long.MaxValue minus the ticks, so later events get smaller keys. Row keys
        /// compare as strings, so this ordering holds only while the keys have the same number of
        /// digits.
        /// </summary>
        private static AuthLogEntry PartitionedByUserAndEventType_SortedByDateDescendantly(AuthLogInfo logInfo)
        {
            return FillEntryValues($"u{logInfo.IdUser}t{logInfo.IdAuthLogEventType}",
                (long.MaxValue - logInfo.Date.Ticks).ToString(), logInfo);
        }

        /// <summary>
        /// Copies every field of the info and sets the given keys. Date is stored alongside the
        /// ticks encoded in the row key.
        /// </summary>
        private static AuthLogEntry FillEntryValues(string partitionKey, string rowKey, AuthLogInfo logInfo)
        {
            return new AuthLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                Domain = logInfo.Domain,
                IdUser = logInfo.IdUser,
                UserName = logInfo.UserName,
                IpAddress = logInfo.IpAddress,
                IdAuthLogEventType = logInfo.IdAuthLogEventType,
                IdAuthLogEventSubType = logInfo.IdAuthLogEventSubType,
                Date = logInfo.Date
            };
        }

        /// <summary>
        /// The row key is the tick count, so rows in a domain sort oldest first. The DtFrom and
        /// DtTo filters compare against these keys.
        /// </summary>
        private static AuthLogEntry PartitionedByDomain_SortedByDateAscendently(AuthLogInfo logInfo)
        {
            // Partition key is the domain exactly as given, and searches match it with the
            // same casing.
            return FillEntryValues(logInfo.Domain, logInfo.Date.Ticks.ToString(), logInfo);
        }

        /// <summary>
        /// A null or empty Domain adds no partition filter, so the query scans every domain. All
        /// filters are joined with AND.
        /// </summary>
        private static TableQuery<AuthLogEntry> GetAuthLogQuery(AuthLogParameters authLogParameters)
        {
            var filters = !string.IsNullOrEmpty(authLogParameters.Domain)
                ? new List<string>()
                {
                    TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal,
                        authLogParameters.Domain)
                }
                : new List<string>();

            filters.AddRange(ProcessNonIndexedParameters(authLogParameters));

            return AssembleQuery(filters, TableOperators.And);
        }

        /// <summary>
        /// Date bounds are inclusive and compare RowKey strings with tick strings, which matches
        /// only the domain table's key scheme. An event type or subtype of None adds no filter.
        /// </summary>
        private static IEnumerable<string> ProcessNonIndexedParameters(AuthLogParameters authLogParameters)
        {
            var nonIndexedFilters = new List<string>();
            if (authLogParameters.DtFrom != null)
            {
                nonIndexedFilters.Add(TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.GreaterThanOrEqual,
                    authLogParameters.DtFrom.Value.Ticks.ToString()));
            }
            if (authLogParameters.DtTo != null)
            {
                nonIndexedFilters.Add(TableQuery.GenerateFilterCondition("RowKey", QueryComparisons.LessThanOrEqual,
                    authLogParameters.DtTo.Value.Ticks.ToString()));
            }

            if (authLogParameters.EventType != AuthenticationLogEventType.None)
            {
                nonIndexedFilters.Add(TableQuery.GenerateFilterConditionForInt(
                    "IdAuthLogEventType", QueryComparisons.Equal, (int) authLogParameters.EventType));
            }
            if (authLogParameters.EventSubType != AuthenticationLogEventSubType.None)
            {
                nonIndexedFilters.Add(TableQuery.GenerateFilterConditionForInt(
                    "IdAuthLogEventSubType", QueryComparisons.Equal, (int)authLogParameters.EventSubType));
            }
            return nonIndexedFilters;
        }

        /// <summary>
        /// DefaultIfEmpty is needed because Aggregate without a seed throws on an empty sequence.
        /// Three filters A, B and C become CombineFilters(CombineFilters(A, and, B), and, C).
        /// </summary>
        private static TableQuery<AuthLogEntry> AssembleQuery(IEnumerable<string> filters,
            string oper)
        {
            // With no filters the filter string is empty, so a search without criteria returns
            // all entries. Take sets the page size per request; the loop in
            // GetAuthLogQueryResult still reads all pages.
            return new TableQuery<AuthLogEntry>().Where(filters.DefaultIfEmpty(string.Empty).Aggregate(
                    (filterA, filterB) => TableQuery.CombineFilters(filterA, oper, filterB)))
                .Take(1000);
        }

        /// <summary>
        /// A negative user id or an empty user name throws. An empty IP address is accepted. Any
        /// other IP address must parse as IPv4 or IPv6.
        /// </summary>
        private static void ValidateParameters(AuthLogInfo authLogInfo)
        {
            if (authLogInfo.IdUser < 0)
            {
                throw new ArgumentException("Invalid user id on auth log entry");
            }
            if (string.IsNullOrEmpty(authLogInfo.UserName))
            {
                throw new ArgumentException("Invalid username on auth log entry");
            }
            if (string.IsNullOrEmpty(authLogInfo.IpAddress))
            {
                return;
            }
            if (!IsIPAddressValid(authLogInfo.IpAddress))
            {
                throw new ArgumentException("Invalid Ip Address on auth log entry");
            }
        }

        private static bool IsIPAddressValid(string ipAddress)
        {
            return IPAddress.TryParse(ipAddress, out _);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this means a failed login with an invalid password,
        /// or any account lock event.
        /// </summary>
        private static bool MustLogFailedLogin(AuthLogInfo logInfo)
        {
            return logInfo.IdAuthLogEventType == (int) AuthenticationLogEventType.OnFailedLogin &&
                   logInfo.IdAuthLogEventSubType == (int) AuthenticationLogEventSubType.InvalidPassword ||
                   logInfo.IdAuthLogEventType == (int) AuthenticationLogEventType.OnLockAccount;
        }

        /// <summary>
        /// The table-storage store offers no last-login lookup, so every call throws.
        /// </summary>
        public AuthLogInfo GetLastLoginDate(int idUser)
        {
            throw new NotSupportedException();
        }
    }
}
