/*
 * Runs the database queries behind sequence-based key allocation: reading and writing per-name
 * rows in BAGeneratorTable, looking up entity metadata in ENTITY, finding a table's primary key
 * column and its current highest value, and opening and closing a transaction around them. Every
 * query goes through a new data provider built from the key-generation configuration captured in
 * the constructor. CKeyGenerator.CreateKey calls them in order: BeginTransaction,
 * SetNextSequenceValueConcurrentSafe, optionally GetMaximumTablePKValue and UpdateSequenceValue,
 * then GetSequenceValue and Commit. On an exception it calls Rollback, then RestartConnnection,
 * then rethrows.
 */
namespace Prirenor.Persistence.KeyGenerator
{
    using System;
    using System.Data;
    using Prirenor.DA;
    using Prirenor.DA.Defs;
    using Prirenor.UtilCommon;
    using Prirenor.UtilCommon.Locks;

    /// <summary>
    /// Contains the logic to handle the keys generator BD queries
    /// </summary>
    internal class CKeyGeneratorDA
    {
        #region Fields
        /// <summary>
        /// Configuration used to build every data provider in this class, read once when the
        /// instance is constructed.
        /// </summary>
        private readonly CConfiguration _databaseConfigurationForKeysGeneration;
        #endregion

        #region Construtors
        /// <summary>
        /// Constructor
        /// </summary>
        public CKeyGeneratorDA()
        {
            _databaseConfigurationForKeysGeneration = CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Just creates an IDataProvider, to limit code duplication
        /// </summary>
        /// <returns>The Generation Data Provider from the Special connection string</returns>
        private IDataProvider CreateKeysGenerationDataProvider()
        {
            // A new provider on each call; no provider is kept in a field between calls.
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfigurationForKeysGeneration);
            return dataProvider;
        }

        /// <summary>
        /// Checks that a table or column name holds only characters allowed in an identifier
        /// </summary>
        private static bool IsSafeIdentifier(string sIdentifier)
        {
            // Null or empty names are rejected, so the MAX query never gets an empty table or
            // column slot.
            if (string.IsNullOrEmpty(sIdentifier))
                return false;

            foreach (char c in sIdentifier)
            {
                // Allows letters, digits and the characters _ . $ # [ ]; for example
                // dbo.[WORKITEM] passes, while a name holding a space, quote, semicolon or
                // parenthesis fails.
                if (!char.IsLetterOrDigit(c) && "_.$#[]".IndexOf(c) < 0)
                    return false;
            }

            return true;
        }
        #endregion

        #region Public Methods

        public void RestartConnnection()
        {
            // Any error from the forced close is swallowed, because CKeyGenerator calls this
            // inside its catch block just before rethrowing, and the original exception must not
            // be replaced.
            try { CreateKeysGenerationDataProvider().ForceCloseConnection(); }
            catch { }
        }

        /// <summary>
        /// Retrieves the source type for the entity
        /// </summary>
        public int GetEntitySourceType(string sEntityName, out bool bIsNull)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            // Upper-casing both the parameter and entName makes the entity lookup
            // case-insensitive.
            loDataProvider.AddParameter("sEntityName", EDataType.VarChar, 100, sEntityName.ToUpper());
            string sQuery = "SELECT entSrcType FROM ENTITY WHERE upper(entName) = @sEntityName";
            object result = loDataProvider.RunQueryScalar(sQuery);
            // A missing row and a database null both set bIsNull and return 0, so callers must
            // check the flag rather than the value.
            bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(result);
            if (!bIsNull)
                return Convert.ToInt32(result);
            else
                return 0;
        }
        public int GetEntitySourceType(string sEntityName, int iValueIfNull)
        {
            bool bIsNull;
            // The fallback replaces the 0 placeholder only when the row or value was missing; a
            // stored 0 is still returned as 0.
            int iEntitySourceType = GetEntitySourceType(sEntityName, out bIsNull);
            if (!bIsNull)
                return iEntitySourceType;
            else
                return iValueIfNull;
        }

        public long GetSequenceValue(string sSequenceName, out bool bIsNull)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            loDataProvider.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
            // The name is matched exactly as given; CKeyGenerator passes it already upper-cased.
            string sQuery = "SELECT SequenceValue FROM BAGeneratorTable WHERE SequenceName = @sSequenceName";
            object result = loDataProvider.RunQueryScalar(sQuery);
            // A missing row gives bIsNull true and 0; CKeyGenerator.CreateKey then throws because
            // the sequence does not exist.
            bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(result);
            if (!bIsNull)
                return Convert.ToInt64(result);
            else
                return 0;
        }

        public void UpdateSequenceValue(string sSequenceName, long iSequenceValue)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            loDataProvider.AddParameter("iSequenceValue", EDataType.BigInt, 8, iSequenceValue);
            loDataProvider.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
            // Overwrites the value outright, and changes nothing if no row has this name;
            // CKeyGenerator uses it to seed the row from the table's highest key plus the stack
            // size.
            string sQuery = "UPDATE BAGeneratorTable SET SequenceValue = @iSequenceValue WHERE SequenceName = @sSequenceName";
            loDataProvider.ExecuteQuery(sQuery);
        }

        /// <summary>
        /// Inserts the sequence row into the BAGeneratorTable table or advances its value by the stack size, in a concurrent safe
        /// manner so that only one connection is able to update it at a time.
        /// </summary>
        /// <param name="sSequenceName">Sequence name</param>
        /// <param name="iStackSize">The amount of keys the current host will reserve</param>
        /// <param name="iMaxValue">If the sequence reaches this value it is not increased, to avoid overflow</param>  
        /// <param name="iMinValue">Value assigned to the sequence when it cannot be increased</param>  
        /// <param name="iDefaultValue">Value for a newly inserted sequence row</param>  
        /// <returns>Result of the insert-or-update operation reported by the data provider</returns>
        public bool SetNextSequenceValueConcurrentSafe(string sSequenceName, int iStackSize, long iMaxValue, long iMinValue, long iDefaultValue)
        {
            // Text specific to each sequence, for example CKeyGeneratorDA_ORDERS, passed to the
            // provider along with the queries.
            string cacheKey = String.Format("CKeyGeneratorDA_{0}", sSequenceName);
            string sWhereCondition = "SequenceName = @sSequenceName";
            // A new row starts at iDefaultValue; CKeyGenerator passes -1.
            string sInsertQuery = "INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iDefaultValue)";
            // Advances the value by the stack size while the result stays below iMaxValue,
            // otherwise sets it to iMinValue; for example 100 with a stack of 50 becomes 150,
            // while a value within 50 of iMaxValue becomes iMinValue.
            string sUpdateQuery = String.Join(" \n",
                "UPDATE BAGeneratorTable",
                    "SET SequenceValue = (case when SequenceValue < @iMaxValue - @iStackSize then SequenceValue + @iStackSize else @iMinValue end)",
                    "WHERE SequenceName = @sSequenceName"
                );

            IDataProvider dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
            dataProvider.AddParameter("iStackSize", EDataType.Int, 4, iStackSize);
            dataProvider.AddParameter("iMaxValue", EDataType.BigInt, 8, iMaxValue);
            dataProvider.AddParameter("iMinValue", EDataType.BigInt, 8, iMinValue);
            dataProvider.AddParameter("iDefaultValue", EDataType.BigInt, 8, iDefaultValue);

            // CKeyGenerator.CreateKey treats true as the cue to recompute the value from the
            // entity table's highest key; on false it reads the advanced value unchanged.
            return dataProvider.RunInsertOrUpdateConcurrentSafe("BAGeneratorTable", sWhereCondition, sInsertQuery, sUpdateQuery, cacheKey);
        }

        public void InsertSequenceValue(string sSequenceName, long iSequenceValue)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            loDataProvider.AddParameter("iSequenceValue", EDataType.BigInt, 8, iSequenceValue);
            loDataProvider.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
            // Writes a value the caller chooses directly, unlike
            // SetNextSequenceValueConcurrentSafe, which leaves the choice between insert and
            // update to the provider.
            string sQuery = "INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iSequenceValue)";
            loDataProvider.ExecuteQuery(sQuery);
        }

        internal bool TryGetEntityMetadata(string sEntityName, out EntityMetadata metadata)
        {
            IDataProvider dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.AddParameter("sEntityName", EDataType.VarChar, 100, sEntityName.ToUpper());
            // When entSrcType is 3, the table name comes from entEKSrc, otherwise from entSrc;
            // entSurrogatekey supplies the key column.
            string sQuery = "SELECT entSrcType ENTITYTYPE, case entSrcType when 3 then entEKSrc else entSrc end TABLENAME, entSurrogatekey PKCOLUMNNAME FROM ENTITY WHERE upper(entName) = @sEntityName";

            using (DataSet dataSet = dataProvider.RunQuery(sQuery, "EntityMetadata"))
            {
                // With no matching entity, CKeyGenerator uses the generator name itself as the
                // table name and asks GetTablePK for its key column.
                if (dataSet.Tables[0].Rows.Count == 0)
                {
                    metadata = default(EntityMetadata);
                    return false;
                }

                // Only the first row is read if several entities share the upper-cased name.
                DataRow dr = dataSet.Tables[0].Rows[0];

                // Columns are read by position, in the order of the SELECT list: type, table name,
                // key column.
                metadata.EntityType = int.Parse(dr[0].ToString());
                metadata.TableName = dr[1].ToString();
                metadata.PkColumn = dr[2].ToString();

                return true;
            }
        }

        /// <summary>
        /// Retrieves the source value for the entity
        /// </summary>
        public string GetEntitySource(string sEntityName)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            loDataProvider.AddParameter("sEntityName", EDataType.VarChar, 100, sEntityName.ToUpper());
            string sQuery = "SELECT entSrc FROM ENTITY WHERE upper(entName) = @sEntityName";
            Object result = loDataProvider.RunQueryScalar(sQuery);
            // Returns an empty string, not null, when there is no row or the source is a database
            // null.
            String sEntitySrc = string.Empty;
            if (!Prirenor.UtilCommon.UtilCommons.IsNull(result))
                sEntitySrc = result.ToString();

            return sEntitySrc;
        }

        /// <summary>
        /// Retrieves the name of the PK column of the entity source table
        /// </summary>
        public string GetTablePK(string sTableName)
        {
            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            string sQuery;
            // Only MSSqlClient gets the INFORMATION_SCHEMA query; every other provider type gets
            // the all_constraints query.
            if (loDataProvider.ProviderType == EProviderType.MSSqlClient)
            {
                sQuery = "SELECT Col.Column_Name from " +
                    " INFORMATION_SCHEMA.TABLE_CONSTRAINTS Tab," +
                    " INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE Col" +
                    " WHERE Col.Constraint_Name = Tab.Constraint_Name" +
                    " AND Col.Table_Name = Tab.Table_Name" +
                    " AND Constraint_Type = 'PRIMARY KEY'" +
                    " AND Col.Table_Name = @sTableName";
            }
            else // ORACLE
            {
                // Ordered by column position, so a composite key lists its first column first.
                sQuery = "SELECT cols.column_name" +
                " FROM all_constraints cons, all_cons_columns cols" +
                " WHERE cols.table_name = @sTableName AND cons.constraint_type = 'P'" +
                " AND cons.constraint_name = cols.constraint_name" +
                " AND cons.owner = cols.owner" +
                " ORDER BY cols.table_name, cols.position";
            }
            // The name is upper-cased, so it matches only a table name stored in upper case in the
            // catalog.
            loDataProvider.AddParameter("sTableName", EDataType.VarChar, 100, sTableName.ToUpper());
            object loResult = loDataProvider.RunQueryScalar(sQuery);
            // If no key column is found, this returns an empty string, and CKeyGenerator.CreateKey
            // then seeds the sequence at the stack size without reading a table maximum.
            if (!Prirenor.UtilCommon.UtilCommons.IsNull(loResult))
                return loResult.ToString();
            else
                return String.Empty;
        }

        /// <summary>
        /// Retrieves the maximum id number for the given table
        /// </summary>
        /// <param name="sTableName">Table requiered</param>
        /// <param name="sTablePK">PK column of the table</param>
        /// <param name="bIsNull">True if the table holds no id</param>
        /// <returns>Maximum id number</returns>
        public long GetMaximumTablePKValue(string sTableName, string sTablePK, out Boolean bIsNull)
        {
            // Both names are inserted into the SQL text rather than bound as parameters, so they
            // must pass IsSafeIdentifier first.
            if (!IsSafeIdentifier(sTableName) || !IsSafeIdentifier(sTablePK))
                throw new ArgumentException("Invalid table or column name.");

            IDataProvider loDataProvider = CreateKeysGenerationDataProvider();
            string sQuery;
            // WFCASE and WORKITEM are read together with the table of the same name plus CL, such
            // as WFCASECL, and the larger maximum is taken; the provider's SelectWithNoLock text
            // follows each table name.
            if (String.Equals(sTableName, "WFCASE", StringComparison.OrdinalIgnoreCase) ||
                String.Equals(sTableName, "WORKITEM", StringComparison.OrdinalIgnoreCase))
                sQuery = String.Format("SELECT MAX({0}) FROM (SELECT MAX({0}) {0} FROM {1} {2} UNION SELECT MAX({0}) {0} FROM {1}CL {2}) t1", sTablePK, sTableName, loDataProvider.DatabaseProperties.SelectWithNoLock);
            else
                sQuery = String.Format("SELECT Max({0}) FROM {1} {2}", sTablePK, sTableName, loDataProvider.DatabaseProperties.SelectWithNoLock);
            object sMaxNumberTable = loDataProvider.RunQueryScalar(sQuery);

            // An empty table gives a null MAX, reported through bIsNull with 0, and CKeyGenerator
            // then seeds the sequence at the stack size; otherwise a maximum of 1200 with a stack
            // of 50 seeds it at 1250.
            bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(sMaxNumberTable);
            if (!bIsNull)
            {
                return Convert.ToInt64(sMaxNumberTable);
            }

            return 0;
        }

        /// <summary>
        /// Called when the beginning of the transaction is required
        /// </summary>
        public void BeginTransaction()
        {
            // Commit and Rollback each create their own provider as well, so they act on this
            // transaction only through state the provider factory shares.
            IDataProvider dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.BeginTransaction();
        }

        /// <summary>
        /// Called to confirm the transaction
        /// </summary>		
        public void Commit()
        {
            IDataProvider dataProvider = CreateKeysGenerationDataProvider();
            dataProvider.Commit();
        }

        /// <summary>
        /// Rolls back a transaction in case an exception occurs
        /// </summary>
        public void Rollback()
        {
            IDataProvider dataProvider = CreateKeysGenerationDataProvider();
            // With no open transaction, this logs the message and call stack instead of throwing,
            // so CKeyGenerator's catch block still reaches RestartConnnection and its rethrow.
            if (dataProvider.InTransaction)
            {
                dataProvider.Rollback(true);
            }
            else
            {
                Prirenor.UtilCommon.UtilCommons.WriteErrorInEventLog(String.Format("Cannot rollback a non existing transaction.{0}{1}", Environment.NewLine, UtilCommons.GetCurrentCallStack()));
            }
        }

        #endregion
    }
}
