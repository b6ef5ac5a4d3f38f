/*
 * Wraps one SQLite connection that holds the catalog store, either directly on a file or as an
 * in-memory copy loaded from and saved back to that file. Each constructor opens or creates the
 * database and checks the stored schema and client versions, deleting and rebuilding the database
 * when they differ. The query methods run SQL on that connection. The bulk methods feed
 * caller-mapped statements through a shared command inside a nested session. BulkMerge stages rows
 * in a TEMP-prefixed copy of the target table and then merges them into the real table.
 */
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Resource;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Client.Persistence
{
    internal class SqLitePersister : IDatabasePersister, IDisposable
    {

        /// <summary>
        /// Staging tables are named by prefixing the real name, so "Items" becomes "TEMPItems".
        /// </summary>
        const string TEMP_TABLE_PREFIX="TEMP";
        
        /// <summary>
        /// Filled on first use from the GetAllIndexes query and never refreshed, including after
        /// RecreateLocalDataBase. Only the first index row seen for each table is kept.
        /// </summary>
        Dictionary<string, string> indexesSql;

        /// <summary>
        /// Built the same way as indexesSql, from the first index row per table, and also never
        /// refreshed.
        /// </summary>
        Dictionary<string, string> primaryKeys;

        /// <summary>
        /// Used as the file name by the parameterless constructor. In in-memory mode this file is
        /// the source loaded at startup and the target of PersistToDisk.
        /// </summary>
        string databaseName = "CatalogLocalDB.sqlite";

        string pragmasentences = "";

        SQLiteConnection db;
        SQLiteTransaction tx;

        Dictionary<string, List<string>> columnNames = new Dictionary<string, List<string>>();
        /// <summary>
        /// Nesting depth of BeginSession calls. Only the outermost call opens the transaction, and
        /// only the matching outermost EndSession commits it.
        /// </summary>
        int txCounter;
        bool inMemory;
        /// <summary>
        /// Set only by the configuration constructor. In the other constructors it is null, so the
        /// client-version check in EnsureDatabaseExists is skipped.
        /// </summary>
        readonly string clientVersion;

        /// <summary>
        /// Becomes true whenever the schema script runs, including during a rebuild after a version
        /// mismatch.
        /// </summary>
        private bool _isDataBaseCreated;

        internal SqLitePersister()
        {
            EnsureDatabaseExists();
        }

        internal SqLitePersister(string _databaseName)
        {
            databaseName = _databaseName;
            EnsureDatabaseExists();
        }

        internal SqLitePersister(string _databaseName, bool _inMemory, string pragmaSentences)
        {
            databaseName = _databaseName;
            inMemory = _inMemory;
            pragmasentences = pragmaSentences;
            EnsureDatabaseExists();
        }

        /// <summary>
        /// With one database per root, the root Guid is inserted before the extension:
        /// "data/catalog.sqlite" becomes "data/catalog-&lt;root&gt;.sqlite". isDataBaseCreated
        /// tells the caller whether the schema was written during this construction.
        /// </summary>
        public SqLitePersister(CatalogClientConfiguration configuration, Guid root, out bool isDataBaseCreated)
        {
            if (configuration.UseDatabasePerRoot)
            {
                var directoryName = System.IO.Path.GetDirectoryName(configuration.LocalDatabaseName);
                var nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(configuration.LocalDatabaseName);
                var name = nameWithoutExtension + "-" + root.ToString() + System.IO.Path.GetExtension(configuration.LocalDatabaseName);

                databaseName = System.IO.Path.Combine(directoryName, name);
            }
            else
            {
                databaseName = configuration.LocalDatabaseName;
            }
            inMemory = configuration.UseInMemoryDB;
            pragmasentences = configuration.PragmaSentences;
            clientVersion = configuration.ClientVersion;

            EnsureDatabaseExists();
            isDataBaseCreated = _isDataBaseCreated;
        }

        #region Implementation of ILocalDatabase
        public void Execute(string sql, params DatabaseQueryParameter[] parameters)
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                // Parameters are bound only when at least one is given. The same check appears in
                // the other query methods.
                if (parameters.Length > 0)
                    AddParametersToCommand(cmd, parameters);
                cmd.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar(string sql, params DatabaseQueryParameter[] parameters)
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                if (parameters.Length > 0)
                    AddParametersToCommand(cmd, parameters);
                return cmd.ExecuteScalar();
            }
        }

        public T ExecuteScalar<T>(string sql, params DatabaseQueryParameter[] parameters)
        {
            // The raw scalar is converted with Convert.ChangeType, so an Int64 count from SQLite
            // can be read as an int. A null or DBNull result cannot be converted to a value type
            // and throws.
            return (T)Convert.ChangeType(ExecuteScalar(sql, parameters), typeof(T));
        }

        public DataTable Query(string sql, params DatabaseQueryParameter[] parameters)
        {
            using (var dataAdapter = new SQLiteDataAdapter(sql, db))
            {
                if (parameters.Length > 0)
                    AddParametersToCommand(dataAdapter.SelectCommand, parameters);
                var dt = new DataTable();
                dataAdapter.Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// The text is split on every ';', each piece is run on its own, and the tables are added
        /// to the DataSet in that order. Every piece is bound with the full parameter list.
        /// </summary>
        public DataSet QueryMultiple(string sql, params DatabaseQueryParameter[] parameters)
        {
            var dataSet = new DataSet();
            var statements = sql.Split(';');
            foreach (var statement in statements)
            {
                using (var dataAdapter = new SQLiteDataAdapter(statement, db))
                {
                    if (parameters.Length > 0)
                        AddParametersToCommand(dataAdapter.SelectCommand, parameters);
                    var dt = new DataTable();
                    dataAdapter.Fill(dt);
                    dataSet.Tables.Add(dt);
                }
            }
            return dataSet;
        }

        /// <summary>
        /// The staging table and its index are created before the session begins. Rows are then
        /// inserted into the staging table, merged into the real table and cleared from staging,
        /// all inside one transaction. After a failure, RollbackSession nulls the transaction, so
        /// the EndSession in finally returns without committing.
        /// </summary>
        public void BulkMerge<T>(IEnumerable<T> objects, string tableName, Func<T, Query> sqlMapping)
        {
            CreateTempTableFrom(tableName);
            BeginSession();
            try
            {
                // The command is bound to tx explicitly, so every statement it runs joins the
                // session's transaction.
                using (var cmd = new SQLiteCommand("", db, tx))
                {
                    BulkInsert(objects, tableName, sqlMapping, cmd);
                    MergeObjects(tableName, cmd);
                    // Clearing the staging table at the end leaves it empty for the next merge on
                    // the same table.
                    CleanTemporalTable(tableName, cmd);
                }
            }
            catch
            {
                RollbackSession();
                throw;
            }
            finally
            {
                EndSession();
            }
        }

        /// <summary>
        /// Each mapped statement runs against the table it names, with no staging, on one reused
        /// command inside one session.
        /// </summary>
        public void BulkUpdate<T>(IEnumerable<T> objects, Func<T, Query> sqlMapping)
        {
            using (var cmd = new SQLiteCommand(db))
            {
                try
                {
                    BeginSession();
                    BulkUpdate(objects, sqlMapping, cmd);
                }
                catch
                {
                    RollbackSession();
                    throw;
                }
                finally
                {
                    EndSession();
                }
            }
        }

        /// <summary>
        /// The guid temp table is created on every call. It is cleared before inserting, so
        /// afterwards it holds only this call's objects. Because BulkInsert is used, every
        /// statement is rewritten to target the TEMP-prefixed name of tableName.
        /// </summary>
        public void BulkTempGuids<T>(IEnumerable<T> objects, string tableName, Func<T, Query> sqlMapping)
        {
            // creating temp tempGuids table
            Execute(Queries.CreateGuidTempTable);
            using (var cmd = new SQLiteCommand(db))
            {
                try
                {
                    BeginSession();
                    CleanTemporalTable(tableName, cmd);
                    BulkInsert(objects, tableName, sqlMapping, cmd);
                }
                catch
                {
                    RollbackSession();
                    throw;
                }
                finally
                {
                    EndSession();
                }
            }
        }

        /// <summary>
        /// Copies every page of the in-memory database into the file in a single backup step,
        /// creating the file first if it is missing. The local db variable is the disk connection,
        /// and this.db is the source.
        /// </summary>
        public void PersistToDisk()
        {
            if (!inMemory)
                throw new InvalidOperationException("This option is only available when the database is in-memory");
            if (!File.Exists(databaseName))
                SQLiteConnection.CreateFile(databaseName);
            var db = new SQLiteConnection("Data Source=" + databaseName + ";Version=3;BinaryGuid=False");
            db.Open();
            try
            {
                this.db.BackupDatabase(db, "main", "main", -1, null, 0);
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// For example, Begin, Begin, End, End opens one transaction, raises the depth to 2, and
        /// commits only on the second End.
        /// </summary>
        public void BeginSession()
        {
            if (txCounter == 0)
            {
                tx = db.BeginTransaction();
            }
            txCounter++;
        }

        public void EndSession()
        {
            // An End with no open transaction, for instance after a rollback, returns without
            // changing the depth.
            if (tx == null)
                return;
            txCounter--;
            if (txCounter == 0)
            {
                tx.Commit();
                tx = null;
            }
        }

        /// <summary>
        /// Aborts the whole nested session no matter how deep it is, and resets the depth to zero
        /// so that outer EndSession calls do nothing.
        /// </summary>
        public void RollbackSession()
        {
            if (tx == null)
                return;
            tx.Rollback();
            tx = null;
            txCounter = 0;
        }

        /// <summary>
        /// Leaves the connection closed. Any failure while closing or deleting is reported as a
        /// CatalogClientException that names the file. In in-memory mode this deletes the backing
        /// file on disk.
        /// </summary>
        public void RemoveLocalDataBase()
        {
            try
            {
                db.Close();
                File.Delete(databaseName);
            }
            catch (Exception)
            {
                throw new CatalogClientException(string.Format("The local database must be removed, but the file {0} is locked, please remove it manually", databaseName));
            }
        }

        /// <summary>
        /// Reconnects and rebuilds through EnsureDatabaseExists. The cached index, key and column
        /// data are kept from before.
        /// </summary>
        public void RecreateLocalDataBase()
        {
            RemoveLocalDataBase();
            EnsureDatabaseExists();
        }

        /// <summary>
        /// Closes the connection, which stays closed afterwards, and gzips the file to a sibling
        /// with ".gz" appended, such as "CatalogLocalDB.sqlite.gz". It returns that compressed file
        /// as Base64, and the .gz file stays on disk. Any failure becomes a CatalogClientException.
        /// </summary>
        public string CompressDataBase()
        {
            var result = string.Empty;
            try
            {
                db.Close();
                var dataFile = new FileInfo(databaseName);
                result = dataFile.FullName + ".gz";
                var originalFileStream = dataFile.OpenRead();
                using (originalFileStream)
                {
                    FileStream targetFileStream = null;
                    using (targetFileStream = File.Create(result))
                    {
                        using (var compressionStream = new System.IO.Compression.GZipStream(targetFileStream, System.IO.Compression.CompressionMode.Compress))
                        {
                            originalFileStream.CopyTo(compressionStream);
                        }
                    }
                }
                // The file is read only after the using blocks have closed the gzip stream, so the
                // compressed data is complete.
                return Convert.ToBase64String(File.ReadAllBytes(result));
            }
            catch (Exception)
            {
                throw new CatalogClientException(string.Format("The local database {0} can´t be compressed.", databaseName));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Opens the database, then reads the stored schema and client versions. If the stored
        /// schema is not "3.2" (for example "3.1"), or a client version is configured and differs
        /// from the stored one, the file is deleted and this method runs again on a new file. The
        /// new file's schema script is formatted with those same values.
        /// </summary>
        void EnsureDatabaseExists()
        {
            if (inMemory)
                EnsureDatabaseExistsInMemory();
            else
                EnsureDatabaseExistsInDisk();

            var schemaVersion = GetCurrentDatabaseSchema();
            var currentClientVersion = GetCurrentClientVersion();
            
            if (schemaVersion != "3.2" || (!string.IsNullOrEmpty(clientVersion) && currentClientVersion != clientVersion))
            {
                //Database schema is incorrect. Database version is old, we need to remove the local data base and create a new one.
                RemoveLocalDataBase();
                EnsureDatabaseExists();
            }
        }

        private void EnsureDatabaseExistsInDisk()
        {
            var cs = "Data Source=" + databaseName + ";Version=3;BinaryGuid=False";
            if (!File.Exists(databaseName))
            {
                SQLiteConnection.CreateFile(databaseName);
                CreateConnection(cs);
                if (!string.IsNullOrEmpty(pragmasentences))
                    Execute(pragmasentences);
                Execute(String.Format(Resources.CatalogSchema, "3.2", clientVersion));
                _isDataBaseCreated = true;
            }
            else
            {
                CreateConnection(cs);
                if (!string.IsNullOrEmpty(pragmasentences))
                    Execute(pragmasentences);
            }
        }

        /// <summary>
        /// Changes stay in memory until PersistToDisk is called. If the file exists, its contents
        /// are copied into the memory database. Otherwise a new schema is written in memory and
        /// nothing is created on disk.
        /// </summary>
        private void EnsureDatabaseExistsInMemory()
        {
            var cs = "Data Source=:memory:;Version=3;BinaryGuid=False";
            CreateConnection(cs);
            if (!string.IsNullOrEmpty(pragmasentences))
                Execute(pragmasentences);

            if (!File.Exists(databaseName))
            {
                Execute(String.Format(Resources.CatalogSchema, "3.2", clientVersion));
                _isDataBaseCreated = true;
            }
            else
            {
                var temp = new SQLiteConnection("Data Source=" + databaseName + ";Version=3;BinaryGuid=False");
                temp.Open();
                try
                {
                    // Here temp is the source and this.db is the target, the reverse of
                    // PersistToDisk.
                    temp.BackupDatabase(this.db, "main", "main", -1, null, 0);
                }
                finally
                {
                    temp.Close();
                }
            }
        }

        void CreateConnection(string connectionString)
        {
            db = new SQLiteConnection(connectionString);
            db.Open();
        }

        /// <summary>
        /// Each parameter's type is mapped to a DbType through DBTypeConverter before it is bound
        /// by name.
        /// </summary>
        void AddParametersToCommand(SQLiteCommand cmd, DatabaseQueryParameter[] parameters)
        {
            foreach (var parameter in parameters)
            {
                cmd.Parameters.Add(new SQLiteParameter
                {
                    DbType = DBTypeConverter.ToDbType(parameter.Type),
                    ParameterName = parameter.Name,
                    Value = parameter.Value
                });
            }
        }

        /// <summary>
        /// Every occurrence of the table name in each mapped statement is replaced with the staging
        /// name, so "INSERT INTO Items ..." runs as "INSERT INTO TEMPItems ...". This also affects
        /// any other text that contains that name. An empty sequence runs no statements.
        /// </summary>
        void BulkInsert<T>(IEnumerable<T> objects, string tableName, Func<T, Query> sqlMapping, SQLiteCommand cmd)
        {
            var auxTable = TEMP_TABLE_PREFIX + tableName;

            var enumerator = objects.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var query = sqlMapping(enumerator.Current);

                var sql = query.Sql;
                sql = sql.Replace(tableName, auxTable);
                cmd.CommandText = sql;

                // Parameters are cleared on the shared command on every pass, so each object binds
                // only its own values.
                cmd.Parameters.Clear();
                if (query is ParameterizedQuery)
                {
                    AddParametersToCommand(cmd, ((ParameterizedQuery)query).Parameters.ToArray());
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Works like BulkInsert but keeps the SQL as mapped, so the statements hit the tables they
        /// name.
        /// </summary>
        void BulkUpdate<T>(IEnumerable<T> objects, Func<T, Query> sqlMapping, SQLiteCommand cmd)
        {
            var enumerator = objects.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var query = sqlMapping(enumerator.Current);
                var sql = query.Sql;
                cmd.CommandText = sql;
                cmd.Parameters.Clear();

                if (query is ParameterizedQuery)
                {
                    AddParametersToCommand(cmd, ((ParameterizedQuery)query).Parameters.ToArray());
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs MergeDelete and then MergeInsert, in that order, each formatted with the table name
        /// and the key column from GetKeyColumn.
        /// </summary>
        void MergeObjects(string tableName, SQLiteCommand cmd)
        {
            var statement = String.Format(Queries.MergeDelete, tableName, GetKeyColumn(tableName));
            cmd.CommandText = statement;
            cmd.ExecuteNonQuery();

            statement = String.Format(Queries.MergeInsert, tableName, GetKeyColumn(tableName));
            cmd.CommandText = statement;
            cmd.ExecuteNonQuery();
        }

        void CleanTemporalTable(string tableName, SQLiteCommand cmd)
        {
            var statement = String.Format(Queries.MergeClean, tableName);
            cmd.CommandText = statement;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// A missing value becomes an empty string, which never equals "3.2", so a database without
        /// a stored version is rebuilt.
        /// </summary>
        string GetCurrentDatabaseSchema()
        {
            var statement = Queries.GetCurrentDatabaseSchema;
            var result = ExecuteScalar(statement);
            if (result == null || result == DBNull.Value)
            {
                return "";
            }

            return result.ToString();
        }
        
        /// <summary>
        /// A missing value becomes an empty string, which never matches a non-empty configured
        /// client version.
        /// </summary>
        string GetCurrentClientVersion()
        {
            var statement = Queries.GetCurrentClientVersion;
            var result = ExecuteScalar(statement);
            if (result == null || result == DBNull.Value)
            {
                return "";
            }

            return result.ToString();
        }

        /// <summary>
        /// The table must appear in the index list; otherwise the dictionary lookup in
        /// GetIndexForTemporalTable throws.
        /// </summary>
        internal void CreateTempTableFrom(string tableName)
        {
            var statement = String.Format(Queries.CreateTempTable, tableName);
            Execute(statement);
            var indexes = GetIndexForTemporalTable(tableName);
            Execute(indexes);
        }

        internal string GetIndexForTemporalTable(string tableName)
        {
            if (indexesSql == null)
            {
                var sql = Queries.GetAllIndexes;
                var dataTable = Query(sql);
                indexesSql = new Dictionary<string, string>();
                foreach (DataRow row in dataTable.AsEnumerable())
                {
                    var sqlTableName = row["tbl_name"].ToString();
                    if (!indexesSql.ContainsKey(sqlTableName))
                        indexesSql.Add(sqlTableName, row["sql"].ToString());
                }
            }
            // For example, "CREATE INDEX ix_Items ON Items(Id)" becomes "CREATE INDEX IF NOT
            // EXISTS ix_TEMPItems ON TEMPItems(Id)". IF NOT EXISTS lets every BulkMerge call run
            // it again.
            return indexesSql[tableName].Replace("CREATE INDEX", "CREATE INDEX IF NOT EXISTS").Replace(tableName, TEMP_TABLE_PREFIX + tableName);
        }

        internal string GetKeyColumn(string tableName)
        {
            if (primaryKeys == null)
            {
                var sql = Queries.GetAllIndexes;
                var dataTable = Query(sql);

                primaryKeys = new Dictionary<string, string>();
                foreach (System.Data.DataRow row in dataTable.AsEnumerable())
                {
                    var sqlTableName = row["tbl_name"].ToString();
                    if (!primaryKeys.ContainsKey(sqlTableName))
                    {
                        // The key is the first single word in parentheses, so "ON Items(Id)" gives
                        // "Id". A list such as "(A, B)" does not match, and the key becomes an
                        // empty string.
                        var match = System.Text.RegularExpressions.Regex.Match(row["sql"].ToString(), @"\((\w+)\)");
                        primaryKeys.Add(sqlTableName, match.Groups[1].Value);
                    }
                }
            }
            return primaryKeys[tableName];
        }

        /// <summary>
        /// Column names are taken from the result columns of the GetColumnNames query and cached
        /// per table for the life of this instance.
        /// </summary>
        internal List<string> GetColumnNames(string tableName)
        {
            if (!columnNames.ContainsKey(tableName))
            {
                var sql = String.Format(Queries.GetColumnNames, tableName);
                var dataTable = Query(sql);

                columnNames.Add(tableName, dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList());
            }
            return columnNames[tableName];
        }

        /// <summary>
        /// The connection is closed only if it is still open, then disposed and set to null.
        /// </summary>
        public void Dispose()
        {
            if (db.State != System.Data.ConnectionState.Closed)
            {
                db.Close();
            }
            db.Dispose();
            db = null;
        }
        #endregion
    }
}
