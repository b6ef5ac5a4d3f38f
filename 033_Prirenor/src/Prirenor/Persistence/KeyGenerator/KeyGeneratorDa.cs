/*
 * Runs the database queries behind key generation: the sequence rows in BAGeneratorTable, entity
 * metadata from ENTITY, and primary key lookups. Every method builds its data provider from one
 * configuration reserved for key generation, adds named parameters, and runs a single statement.
 * In the key generator's sequence path, calls run in this order: BeginTransaction,
 * SetNextSequenceValueConcurrentSafe, UpdateSequenceValue when a row was just inserted,
 * GetSequenceValue, then Commit. On failure, Rollback and RestartConnection are called instead of
 * Commit.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace Prirenor.Persistence.KeyGenerator
{
    internal class KeyGeneratorDA : IKeyGeneratorDA
    {
        private readonly IDataServiceFactory _dataServiceFactory;
        
        /// <summary>
        /// Read once per instance from the default configuration. Every provider this class creates
        /// uses it, so all queries go to the key-generation database settings.
        /// </summary>
        private readonly CConfiguration _databaseConfigurationForKeysGeneration = CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration();

        internal KeyGeneratorDA(IDataServiceFactory dataServiceFactory)
        {
            _dataServiceFactory = dataServiceFactory;
        }

        /// <summary>
        /// A new provider is requested on every call. Transaction and query methods share work only
        /// through what the factory returns for this configuration.
        /// </summary>
        private IDataProvider CreateKeysGenerationDataProvider()
        {
            return _dataServiceFactory.createDataProvider(_databaseConfigurationForKeysGeneration);
        }

        /// <summary>
        /// Any exception is swallowed because the key generator calls this inside its own catch
        /// block before rethrowing. An error here would otherwise replace the original exception.
        /// </summary>
        public void RestartConnection()
        {
            try
            {
                IDataProvider dataProvider = CreateKeysGenerationDataProvider(); 
                dataProvider.ForceCloseConnection();
            }
        #pragma warning disable 168
            catch (Exception e)
        #pragma warning restore 168
            {
                // Closing the connection is best effort; any failure is ignored.
            }
        }

        public int GetEntitySourceType(String entityName, out Boolean isNull)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            // The entity name is upper-cased and compared with upper(entName), so the match
            // ignores case.
            dataProvider.AddParameter("sEntityName", EDataType.Text, 100, entityName.ToUpper());

            var sQuery = "SELECT entSrcType FROM ENTITY WHERE upper(entName) = @sEntityName";

            var result = dataProvider.RunQueryScalar(sQuery);

            // When the scalar is empty, isNull is set and 0 is returned. Callers must check isNull
            // to tell a missing entity from a real source type of 0.
            isNull = UtilCommons.IsNull(result);

            if (!isNull)
                return Convert.ToInt32(result);
            else
                return 0;
        }

        /// <summary>
        /// Folds the null case into a caller-chosen default. For example, an unknown entity with
        /// valueIfNull 7 returns 7.
        /// </summary>
        public int GetEntitySourceType(String entityName, Int32 valueIfNull)
        {
            Boolean isNull;
            var result = GetEntitySourceType(entityName, out isNull);
            if (!isNull)
            {
                return result;
            }
            else
            {
                return valueIfNull;
            }
        }

        /// <summary>
        /// SequenceName is matched exactly, not upper-cased. The key generator passes an already
        /// upper-cased name. With no row, isNull is true and the caller throws.
        /// </summary>
        public long GetSequenceValue(String sequenceName, out Boolean isNull)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("sSequenceName", EDataType.Text, 100, sequenceName);

            const string sQuery = "SELECT SequenceValue FROM BAGeneratorTable WHERE SequenceName = @sSequenceName";

            var result = dataProvider.RunQueryScalar(sQuery);

            isNull = UtilCommons.IsNull(result);

            if (!isNull)
            {
                return Convert.ToInt64(result);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Overwrites the value outright. The key generator uses it only to seed a row that
        /// SetNextSequenceValueConcurrentSafe has just inserted.
        /// </summary>
        public void UpdateSequenceValue(String sequenceName, long sequenceValue)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("iSequenceValue", EDataType.BigInt, 8, sequenceValue);
            dataProvider.AddParameter("sSequenceName", EDataType.Text, 100, sequenceName);

            const string sQuery = "UPDATE BAGeneratorTable SET SequenceValue = @iSequenceValue WHERE SequenceName = @sSequenceName";
            dataProvider.ExecuteQuery(sQuery);
        }

        /// <summary>
        /// General function to set a new sequence value using concurrent safe process. 
        /// It executes an update command that advances the sequence value by the stack size,
        /// or sets it to the minimum value when the maximum value would be exceeded.
        /// If the sequence doesn't exist, a row is inserted with the default value.
        /// </summary>
        /// <param name="sequenceName">Sequence name</param>
        /// <param name="stackSize">Stack size are the amount of keys taken from the database to fill a process level KeyGenerator</param>
        /// <param name="maxValue">Max value configured for a database column, if not use Int64.MaxValue</param>
        /// <param name="minValue">Min value configured for a database column, if not use Int64.MinValue</param>
        /// <param name="defaultValue">Default value used when the sequence row is inserted</param>
        /// <returns>True if the sequence was created and false if it only register was updated</returns>
        public bool SetNextSequenceValueConcurrentSafe(String sequenceName, Int32 stackSize, Int64 maxValue, Int64 minValue, Int64 defaultValue)
        {
            var sKey = "CKeyGeneratorDA_" + sequenceName;

            // The CASE advances the value by one block while room remains, or wraps it to the
            // minimum. For example, with stackSize 50, a value of 1000 becomes 1050. Near
            // Int64.MaxValue, the value becomes Int64.MinValue instead.
            var updateQuery = String.Join(" \n",
                             "UPDATE BAGeneratorTable",
                             "SET SequenceValue = (case when SequenceValue < @iMaxValue - @iStackSize then SequenceValue + @iStackSize else @iMinValue end)",
                             "WHERE SequenceName = @sSequenceName");

            var dataProvider = CreateKeysGenerationDataProvider();

            //the query using this sequenceName parameter
            dataProvider.AddParameter("sSequenceName", EDataType.Text, 100, sequenceName);

            //The rest are used in the the updateQuery and/or insertClause
            dataProvider.AddParameter("iStackSize", EDataType.Int, 4, stackSize);
            dataProvider.AddParameter("iMaxValue", EDataType.BigInt, 8, maxValue);
            dataProvider.AddParameter("iMinValue", EDataType.BigInt, 8, minValue);
            dataProvider.AddParameter("iDefaultValue", EDataType.BigInt, 8, defaultValue);

            // The provider receives the table, the row filter, the insert and the update together.
            // The inserted row takes defaultValue, which is -1 from the key generator. A true
            // result makes the caller replace that value with a seeded maximum.
            return dataProvider.RunInsertOrUpdateConcurrentSafe("BAGeneratorTable", "SequenceName = @sSequenceName", "INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iDefaultValue)", updateQuery, sKey);
        }

        /// <summary>
        /// A plain insert, without the existence check done by SetNextSequenceValueConcurrentSafe.
        /// </summary>
        public void InsertSequenceValue(String sequenceName, long sequenceValue)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("iSequenceValue", EDataType.BigInt, 8, sequenceValue);
            dataProvider.AddParameter("sSequenceName", EDataType.Text, 100, sequenceName);

            const string sQuery = "INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iSequenceValue)";
            dataProvider.ExecuteQuery(sQuery);

        }

        internal bool TryGetEntityMetadata(String entityName, out EntityMetadata metadata)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("entityName", EDataType.Text, 100, entityName.ToUpper());

            // When entSrcType is 3, the table comes from entEKSrc; otherwise it comes from entSrc.
            // Rows marked deleted are excluded.
            var sQuery = "SELECT entSrcType ENTITYTYPE, case entSrcType when 3 then entEKSrc else entSrc end TABLENAME, entSurrogateKey PKCOLUMNNAME FROM ENTITY WHERE upper(entName) = @entityName and deleted=0";

            using (var result = dataProvider.RunQuery(sQuery, "EntityMetadata"))
            {
                // With no match, the key generator falls back to using the sequence name as the
                // table name.
                if (result.Tables[0].Rows.Count == 0)
                {
                    metadata = default(EntityMetadata);
                    return false;
                }

                // Only the first row is read, even if several entities match.
                var row = result.Tables[0].Rows[0];

                // Columns are read by position, so the SELECT order must stay type, table, PK
                // column.
                metadata.EntityType = Int32.Parse(row[0].ToString());
                metadata.TableName = row[1].ToString();
                metadata.PkColumn = row[2].ToString();

                return true;
            }
        }

        /// <summary>
        /// Returns an empty string instead of null when the entity or its source is missing.
        /// </summary>
        public String GetEntitySource(String sEntityName)
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("entityName", EDataType.Text, 100, sEntityName.ToUpper());

            var sQuery = "SELECT entSrc FROM ENTITY WHERE upper(entName) = " + "@entityName";

            var result = dataProvider.RunQueryScalar(sQuery);

            var sResult = String.Empty;
            if (!UtilCommons.IsNull(result))
            {
                sResult = result.ToString();
            }

            return sResult;
        }

        public string GetTablePK(string tableName)
        {
            var dataProvider = CreateKeysGenerationDataProvider();

            // SQL Server reads INFORMATION_SCHEMA; every other provider type reads the
            // Oracle-style all_constraints views. A scalar query yields one column, so a composite
            // key gives only one of its columns. Only the Oracle branch orders by position.
            var sQuery =
                dataProvider.ProviderType == EProviderType.MSSqlClient
                ? @"SELECT Col.Column_Name from  INFORMATION_SCHEMA.TABLE_CONSTRAINTS Tab, INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE Col WHERE Col.Constraint_Name = Tab.Constraint_Name AND Col.Table_Name = Tab.Table_Name AND Constraint_Type = 'PRIMARY KEY' AND Col.Table_Name = @tableName"
                : "SELECT cols.column_name FROM all_constraints cons, all_cons_columns cols WHERE cols.table_name = @tableName AND cons.constraint_type = 'P' AND cons.constraint_name = cols.constraint_name AND cons.owner = cols.owner ORDER BY cols.table_name, cols.position";

            // The parameter is added after the query is chosen and is upper-cased for both
            // branches.
            dataProvider.AddParameter("tableName", EDataType.Text, 100, tableName.ToUpper());

            var result = dataProvider.RunQueryScalar(sQuery);

            if (!UtilCommons.IsNull(result))
            {
                return result.ToString();
            }
            // An empty result makes CreateOrUpdateKeyGenerator skip the MAX lookup and seed the
            // sequence with the stack size.
            return String.Empty;

        }

        public Int64 GetMaximumTablePKValue(String tableName, String tablePK, out Boolean isNull)
        {
            // Table and column names are concatenated into the SQL text, so they are checked
            // before any query is built.
            if (!IsSafeIdentifier(tableName) || !IsSafeIdentifier(tablePK))
            {
                throw new ArgumentException("Invalid table or column name.");
            }

            var dataProvider = CreateKeysGenerationDataProvider();

            string query;
            // These two tables are paired with a table of the same name plus a CL suffix. The
            // maximum is taken over both through a UNION. For example, WFCASE with PK id takes
            // MAX(id) over WFCASE and WFCASECL.
            if (String.Equals(tableName, "WFCASE", StringComparison.OrdinalIgnoreCase) || String.Equals(tableName, "WORKITEM", StringComparison.OrdinalIgnoreCase))
            {
                query = String.Format("SELECT MAX({0}) FROM (" +
                                      "SELECT MAX({0}) {0} FROM {1} {2} " +
                                      "UNION " +
                                      "SELECT MAX({0}) {0} FROM {1}CL {2}" +
                                      ") t1",
                    tablePK, tableName, dataProvider.DatabaseProperties.SelectWithNoLock);
            }
            else
            {
                // SelectWithNoLock is provider-specific text appended after the table name.
                query = "SELECT Max(" + tablePK + ") FROM " + tableName + " " +dataProvider.DatabaseProperties.SelectWithNoLock;
            }

            var result = dataProvider.RunQueryScalar(query);

            // An empty table gives a null MAX, so isNull is true and 0 is returned. The caller
            // then seeds the sequence with the stack size instead.
            isNull = UtilCommons.IsNull(result);

            if (!isNull)
            {
                return Convert.ToInt64(result);
            }
            else
            {
                return 0;
            }
        }

        // Table and column names cannot be passed as parameters, so only identifier characters are accepted
        private static bool IsSafeIdentifier(string identifier)
        {
            if (String.IsNullOrEmpty(identifier))
            {
                return true;
            }

            foreach (var ch in identifier)
            {
                // Accepts letters, digits and the characters _ . $ # [ ] and ". These cover
                // schema-qualified and quoted names.
                if (!(Char.IsLetterOrDigit(ch) || ch == '_' || ch == '.' || ch == '$' || ch == '#' || ch == '[' || ch == ']' || ch == '"'))
                {
                    return false;
                }
            }

            return true;
        }

        public void BeginTransaction()
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.BeginTransaction();
        }

        public void Commit()
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.Commit();
        }

        public void Rollback()
        {
            var dataProvider = CreateKeysGenerationDataProvider();
            // Rolls back only when a transaction is open. Otherwise it logs the call stack instead
            // of throwing, so the caller's catch block still reaches RestartConnection and
            // rethrows the first error.
            if (dataProvider.InTransaction)
            {
                dataProvider.Rollback(true);
            }
            else
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Cannot rollback a non existing transaction." + Environment.NewLine + UtilCommons.GetCurrentCallStack());
            }
        }
    }
}
