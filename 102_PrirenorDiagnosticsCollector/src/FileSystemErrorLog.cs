/*
 * Stores error logs in a SQLite database named ErrorLogs.db under the upload folder, and writes
 * warnings as separate files. The static constructor prepares the Errors table, its time index and
 * a clean-up trigger once, and only when ErrorLogFactory reports SQLite error logs as enabled.
 * RegisterError inserts rows, GetErrorLogs searches the newest of them, and GetErrorsContent loads
 * full rows by id. Every method opens its own pooled connection through GetConnectionString.
 * SQLite exceptions are swallowed, so callers get an empty or partial list, or a new id, instead
 * of an exception.
 */
#pragma warning disable SA1600 // Elements must be documented
namespace Prirenor.Diagnostics.Collector
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Web;
    using Prirenor.Settings;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Error log based on filesystem files.
    /// </summary>
    public class FileSystemErrorLog : IErrorLog
    {
        /// <summary>
        /// Runs once, before the first use of the class. If SQLite error logs are disabled, the
        /// schema is never created and later queries hit a missing table.
        /// </summary>
        static FileSystemErrorLog()
        {
            if (ErrorLogFactory.IsErrorLogsSqliteEnabled())
            {
                InitializeSqlite();
            }
        }

        /// <summary>
        /// Gets error logs based on filters.
        /// </summary>
        /// <param name="filter">Filter for showing errors.</param>
        /// <param name="startTime">Filter by start time.</param>
        /// <param name="endTime">Filter by end time.</param>
        /// <returns>List of error entries.</returns>
        public List<ErrorLogItem> GetErrorLogs(string filter = null, DateTime? startTime = null, DateTime? endTime = null)
        {
            // Returned as-is, possibly empty, when the query fails, because SQLiteException is
            // caught below.
            List<ErrorLogItem> errorItems = new List<ErrorLogItem>();

            // Both bounds are needed to narrow the range. If either one is missing, both are
            // replaced, so a lone start time is ignored and every row matches on time.
            if (!startTime.HasValue || !startTime.HasValue || !endTime.HasValue || !endTime.HasValue)
            {
                startTime = DateTime.MinValue;
                endTime = DateTime.MaxValue;
            }
            else
            {
                startTime = startTime.Value;
                endTime = endTime.Value;
            }

            string filterUser = string.Empty;
            string filterCase = string.Empty;
            string filterNode = string.Empty;
            string filterErrorMessage = string.Empty;
            string[] words = null;

            // The filter builds one parenthesised OR group. For "disk full", the words are
            // Word0="disk" and Word1="full", and the clause reads AND ((ErrorUser LIKE @Word0 OR
            // ErrorUser LIKE @Word1) OR (ErrorCase ...) OR (ErrorNode ...) OR ErrorMessage LIKE
            // @Filter). The "((" opened for the user column is only closed by filterErrorMessage.
            if (!string.IsNullOrEmpty(filter))
            {
                // Split all the user input keywords for searchs
                words = filter.Split(' ');

                // Splitting a non-empty string always yields at least one element, so these
                // opening pieces are always added when a filter is given.
                if (words.Length > 0)
                {
                    filterUser += " AND ((";
                    filterCase += " OR (";
                    filterNode += " OR (";
                }

                for (int i = 0; i < words.Length; ++i)
                {
                    // The first word gets no OR, so each column group starts with a bare LIKE
                    // term.
                    string or = i == 0 ? string.Empty : "OR";
                    filterUser += " " + or + " ErrorUser LIKE @Word" + i;
                    filterCase += " " + or + " ErrorCase LIKE @Word" + i;
                    filterNode += " " + or + " ErrorNode LIKE @Word" + i;
                }

                if (words.Length > 0)
                {
                    filterUser += ")";
                    filterCase += ")";
                    filterNode += ")";
                }

                // The whole filter string is also matched against the message, so a phrase with
                // spaces can still hit the message as one piece.
                filterErrorMessage = " OR ErrorMessage LIKE @Filter)";
            }

            // Newest errors come first, and at most 100 rows are returned whatever the filter is.
            string queryRecentErrors = @"SELECT ErrorGuid, ErrorTime, ErrorUser, ErrorCase, ErrorNode, ErrorMessage FROM Errors WHERE ErrorTime BETWEEN @StartTime AND @EndTime " + filterUser + " " + filterCase + " " + filterNode + " " + filterErrorMessage + "  ORDER BY ErrorTime DESC LIMIT 100";

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
                {
                    connection.Open();

                    using (SQLiteCommand command = new SQLiteCommand(queryRecentErrors, connection))
                    {
                        command.Parameters.AddWithValue("StartTime", startTime);
                        command.Parameters.AddWithValue("EndTime", endTime);

                        if (words != null)
                        {
                            for (int i = 0; i < words.Length; ++i)
                            {
                                // Each word is wrapped in % so it matches anywhere in the column.
                                // Parameter names must match the @WordN placeholders built above.
                                command.Parameters.AddWithValue("Word" + i, "%" + words[i] + "%");
                            }

                            // Added only when words exist, which is exactly when the @Filter
                            // placeholder was put into the SQL.
                            command.Parameters.AddWithValue("Filter", "%" + filter + "%");
                        }

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Columns are read by position, in the order of the SELECT list.
                                // ErrorGuid must hold text that Guid.Parse accepts.
                                errorItems.Add(new ErrorLogItem()
                                {
                                    Id = Guid.Parse(reader.GetString(0)),
                                    DateTime = reader.GetDateTime(1),
                                    UserName = reader.GetString(2),
                                    CaseNumber = reader.GetString(3),
                                    Node = reader.GetString(4),
                                    Description = reader.GetString(5)
                                });
                            }
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
                // No error handler
            }
            return errorItems;
        }

        /// <summary>
        /// Get Errors Content.
        /// </summary>
        /// <param name="guids">Guids to get details.</param>
        /// <returns>Error Log items.</returns>
        public List<ErrorLogItemContent> GetErrorsContent(params Guid[] guids)
        {
            List<ErrorLogItemContent> errorItems = new List<ErrorLogItemContent>();

            // A null or empty id list returns an empty list without opening a connection.
            if (guids == null || guids.Length == 0)
            {
                return errorItems;
            }

            string wherePart = string.Empty;

            // Several ids become IN ('a','b'), and a single id becomes ='a'. Ids use the default
            // hyphenated Guid format, the same text RegisterError stores.
            if (guids.Length > 1)
            {
                wherePart += "IN (";
                for (int i = 0; i < guids.Length; ++i)
                {
                    if (i != 0)
                    {
                        wherePart += ",";
                    }

                    wherePart += string.Format(CultureInfo.InvariantCulture, "'{0}'", guids[i]);
                }

                wherePart += ")";
            }
            else
            {
                wherePart = string.Format(CultureInfo.InvariantCulture, "='{0}'", guids[0]);
            }

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
                {
                    connection.Open();

                    using (SQLiteCommand command = connection.CreateCommand())
                    {
                        // ErrorContent is column 6. It is read as text and converted to UTF-8
                        // bytes for the Content property.
                        command.CommandText = "SELECT ErrorGuid, ErrorTime, ErrorUser, ErrorCase, ErrorNode, ErrorMessage, ErrorContent " + "FROM Errors WHERE ErrorGuid " + wherePart;

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                errorItems.Add(new ErrorLogItemContent()
                                {
                                    Id = Guid.Parse(reader.GetString(0)),
                                    DateTime = reader.GetDateTime(1),
                                    UserName = reader.GetString(2),
                                    CaseNumber = reader.GetString(3),
                                    Node = reader.GetString(4),
                                    Description = reader.GetString(5),
                                    Content = System.Text.Encoding.UTF8.GetBytes(reader.GetString(6))
                                });
                            }
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
                // No error handler
            }
            return errorItems;
        }

        /// <summary>
        /// Registers error log.
        /// </summary>
        /// <param name="errorTitle">Error title.</param> 
        /// <param name="errorContent">Error item.</param>
        /// <param name="dateTime">DateTime for error.</param>
        /// <param name="user">Error user.</param>
        /// <param name="source">Error source.</param>
        /// <returns>Error Guid.</returns>
        public Guid RegisterError(string errorTitle, string errorContent, DateTime? dateTime = null, string user = null, string source = null)
        {
            // The id is created before the insert and is returned even when the insert is rolled
            // back or the connection fails. The caller cannot tell from it whether the row exists.
            Guid guid = Guid.NewGuid();

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(GetConnectionString()))
                {
                    connection.Open();

                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SQLiteCommand command = connection.CreateCommand())
                        {
                            try
                            {
                                // The values are bound as parameters, and the transaction makes
                                // the insert all-or-nothing.
                                command.CommandText = "INSERT INTO Errors(ErrorGUID, ErrorTime, ErrorUser, ErrorCase, ErrorNode, ErrorMessage, ErrorContent) VALUES " + "( " + "@ErrorGUID" + ", " + "@ErrorTime" + ", " + "@ErrorUser" + ", " + "@ErrorCase" + ", " + "@ErrorNode" + ", " + "@ErrorMessage" + ", " + "@ErrorContent" + "" + ")";
                                command.Parameters.AddWithValue("ErrorGUID", guid.ToString());
                                // A null or DateTime.MinValue time is replaced with the local
                                // current time.
                                command.Parameters.AddWithValue("ErrorTime", (dateTime == null || dateTime.Equals(DateTime.MinValue)) ? DateTime.Now : dateTime);
                                // An empty user falls back to the web identity or the application
                                // context, through GetUserName.
                                command.Parameters.AddWithValue("ErrorUser", string.IsNullOrEmpty(user) ? GetUserName() : user);
                                // errorContent is parsed as JSON. Content that is not JSON, or
                                // is null, is stored with the case "N/A".
                                command.Parameters.AddWithValue("ErrorCase", GetCaseNumberOrDefault(errorContent));
                                // An empty source is recorded as this machine's name.
                                command.Parameters.AddWithValue("ErrorNode", string.IsNullOrEmpty(source) ? Environment.MachineName : source);
                                command.Parameters.AddWithValue("ErrorMessage", errorTitle);
                                command.Parameters.AddWithValue("ErrorContent", errorContent);
                                command.ExecuteNonQuery();
                                transaction.Commit();
                            }
                            catch (SQLiteException)
                            {
                                transaction.Rollback();

                                // Discarding error
                            }
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
                // No error handler
            }

            return guid;
        }

        /// <summary>
        /// Registers warning log.
        /// </summary>
        /// <param name="warningContent">Warning item.</param> 
        /// <returns>Error Guid.</returns>
        public Guid RegisterWarning(string warningContent)
        {
            // Warnings bypass SQLite. Each one becomes a file named after a new Guid with the
            // .bawarn extension in DiagnosticsSettings.WarningsFolder, and that folder is assigned
            // by the file-system settings loading.
            Guid guid = Guid.NewGuid();
            using (var sw = new StreamWriter(Path.Combine(DiagnosticsSettings.WarningsFolder, guid + ".bawarn")))
            {
                sw.Write(warningContent);
            }

            return guid;
        }

        /// <summary>
        /// The table, the index and the trigger are created in a single transaction, so a failure
        /// rolls back all three.
        /// </summary>
        private static void InitializeSqlite()
        {
            try
            {
                using (var connection = new SQLiteConnection(GetConnectionString()))
                {
                    connection.Open();

                    using (var transaction = connection.BeginTransaction())
                    {
                        using (var command = new SQLiteCommand(connection))
                        {
                            try
                            {
                                // Create table (In case it does not exist)
                                command.CommandText = "CREATE TABLE IF NOT EXISTS Errors (ErrorGUID VARCHAR(40), ErrorTime DATETIME, ErrorUser VARCHAR(40), ErrorCase VARCHAR(20), ErrorNode VARCHAR(40), ErrorMessage VARCHAR(256), ErrorContent TEXT)";
                                command.ExecuteNonQuery();

                                // Create index (In case it does not exist)
                                command.CommandText = "CREATE INDEX IF NOT EXISTS Errors_ErrorTime_Idx ON Errors(ErrorTime)";
                                command.ExecuteNonQuery();

                                // Create AutoCleanUp trigger
                                command.CommandText = "DROP TRIGGER IF EXISTS Errors_CleanUp_Trg";
                                // The trigger is dropped and recreated on every start, so the
                                // retention period read from settings at this point replaces the
                                // earlier one.
                                command.ExecuteNonQuery();

                                string cleanUpCondition = GetCleanUpCondition();
                                // The trigger fires only when the new rowid is a multiple of 1000,
                                // for example the rows with ids 1000 and 2000. It then deletes all
                                // rows older than the clean-up date, so pruning happens in batches
                                // rather than on every insert.
                                command.CommandText = "CREATE TRIGGER IF NOT EXISTS Errors_CleanUp_Trg AFTER INSERT ON Errors " + "WHEN NEW.rowid % 1000 = 0 " + "BEGIN DELETE FROM Errors WHERE ErrorTime < " + cleanUpCondition + "; END";
                                command.ExecuteNonQuery();

                                transaction.Commit();
                            }
                            catch (SQLiteException)
                            {
                                transaction.Rollback();

                                // Discarding error
                            }
                        }
                    }
                }
            }
            catch (SQLiteException)
            {
                // No error handler
            }
        }

        /// <summary>
        /// Gets Sqlite connection string.
        /// </summary>
        /// <returns>Connection string.</returns>
        private static string GetConnectionString()
        {
            // The database file sits directly in ErrorLogsFolderPath. For a folder of D:\Up, the
            // Data Source is D:\Up\ErrorLogs.db. A path that begins with a backslash gets two more
            // backslashes in front of it.
            string databasePath = (DiagnosticsSettings.ErrorLogsFolderPath.StartsWith("\\") ? "\\\\" : string.Empty)
                + DiagnosticsSettings.ErrorLogsFolderPath +
                "\\ErrorLogs.db";

            // Pooling and a shared cache let the separate connections opened by each method reuse
            // one another.
            return "Data Source=" + databasePath + ";Version=3;Pooling=True;Max Pool Size=100;Cache=Shared";
        }

        /// <summary>
        /// Gets cleaning condition.
        /// </summary>
        /// <returns>Date expression.</returns>
        private static string GetCleanUpCondition()
        {
            // ErrorLogsRetention is read as a whole number of days.
            string daysRetentionValue = CSettingsFactory.Settings["ErrorLogsRetention"];

            int days;

            if (string.IsNullOrEmpty(daysRetentionValue) || !int.TryParse(daysRetentionValue, out days))
            {
                // If the setting is missing or not an integer, rows from before the first day of
                // the current month are deleted.
                return "DATE('now', 'start of month')";
            }

            // A setting of 30 yields DATE('now', '-30 day'), so rows older than thirty days before
            // today are removed.
            return string.Format(CultureInfo.InvariantCulture, "DATE('now', '-{0} day')", days);
        }

        /// <summary>
        /// Gets username.
        /// </summary>
        /// <returns>User name.</returns>
        private static string GetUserName()
        {
            // Only the part of the identity name before the first space is kept. Without an HTTP
            // context or a named user, the application context's string form is used.
            if (HttpContext.Current != null && !string.IsNullOrEmpty(HttpContext.Current.User.Identity.Name))
            {
                return HttpContext.Current.User.Identity.Name.Split(' ')[0];
            }
            else
            {
                return CAppSettings.PrireNorApplicationContext.ToString();
            }           
        }

        private static string GetCaseNumberOrDefault(string content)
        {
            // Null or empty content skips JSON parsing and gets the placeholder case.
            if (string.IsNullOrEmpty(content))
            {
                return "N/A";
            }

            try
            {
                // Only JSON reader errors are mapped to "N/A". Content that is not JSON, such as
                // plain text, is recorded with the placeholder instead of failing the insert.
                return GetCaseNumber(content);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return "N/A";
            }
        }

        /// <summary>
        /// Gets case number.
        /// </summary>
        /// <param name="content">Content json.</param>
        /// <returns>Case number.</returns>
        public static string GetCaseNumber(string content)
        {
            // The recursive-descent path finds CaseNumber properties at any depth, so both a
            // top-level and a nested CaseNumber count. The first match in document order wins.
            var tokens = JToken.Parse(content).SelectTokens("$..CaseNumber");

            if (tokens != null && tokens.Any())
            {
                string fromTokens = tokens.First().Value<string>();

                if (!string.IsNullOrEmpty(fromTokens))
                {
                    return fromTokens;
                }
            }

            // Reached when no CaseNumber exists or the first one is empty.
            return "N/A";
        }
    }
}
#pragma warning restore SA1600 // Elements must be documented
