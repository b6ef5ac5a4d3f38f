using System;
using System.Data;

using Vision.Defs;

namespace Vision.DA
{
    /// <summary>
    /// Data access to sequences
    /// </summary>
    internal class CKeyGeneratorDA
    {
        /// <summary>
        /// Every data provider in this class is made from this one configuration. This keeps key
        /// reservation on its own configured database connection.
        /// </summary>
        private readonly CConfiguration _databaseConfigurationForKeysGeneration = CConfiguration.DefaultConfiguration.GetSpecialDBConfForKeysGeneration();

        #region Constructors

        public CKeyGeneratorDA()
        {
            
        }
        #endregion

        #region Methods

        IDataProvider CreateKeysGenerationDataProvider()
        {
            // BeginTransaction, Commit and Rollback each create a provider, and they act on one
            // transaction only if the factory hands back a provider on the same connection.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(_databaseConfigurationForKeysGeneration);
        }

        /// <summary>
        /// Close the connection for restart him
        /// </summary>
        public void RestartConnnection()
        {
            try
            {
                IDataProvider dp = CreateKeysGenerationDataProvider();
                dp.ForceCloseConnection();
            }
            catch
            {
                //We don't care about exceptions in this method, only ensure the conection closing
            }
        }

        /// <summary>
        /// In entity table get the entSrcType field for a specify entity
        /// </summary>
        /// <param name="sEntityName"></param>
        /// <param name="bIsNull"></param>
        /// <returns></returns>
        public int GetEntitySourceType(string sEntityName, out bool bIsNull)
        {          
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("sEntityName", EDataType.VarChar, 100, sEntityName.ToUpper());

            object objSourceType =  dp.RunQueryScalar("SELECT entSrcType FROM ENTITY WHERE upper(entName) = @sEntityName");
            bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(objSourceType);

            if (!bIsNull)
            {
                return Convert.ToInt32(objSourceType);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// In entity table get the entSrcType field for a specify entity
        /// </summary>        
        /// <param name="sEntityName"></param>
        /// <param name="iValueIfNull"></param>
        /// <returns></returns>
        public int GetEntitySourceType(string sEntityName, int iValueIfNull)
        {
            bool bIsNull;
            int iSrcType = GetEntitySourceType(sEntityName, out bIsNull);
            if (!bIsNull)
            {
                return iSrcType;
            }
            else
            {
                return iValueIfNull;
            }
        }

        /// <summary>
        /// Get the next key from the queue
        /// </summary>
        /// <param name="sSequenceName"></param>
        /// <returns></returns>
        public int GetSequenceValue(string sSequenceName, out bool bIsNull)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
         
            object objSequenceValue = dp.RunQueryScalar("SELECT SequenceValue FROM BAGeneratorTable WHERE SequenceName = @sSequenceName");

            bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(objSequenceValue);
            if (!bIsNull)
            {
                return Convert.ToInt32(objSequenceValue);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Update the current value for a sequence
        /// </summary>
        /// <param name="sSequenceName"></param>
        /// <param name="iSequenceValue"></param>
        /// <returns></returns>
        public void UpdateSequenceValue(string sSequenceName, int iSequenceValue)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("iSequenceValue", EDataType.Int, 4, iSequenceValue);
            dp.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);

            dp.ExecuteQuery("UPDATE BAGeneratorTable SET SequenceValue = @iSequenceValue WHERE SequenceName = @sSequenceName");
        }

        /// <summary>
        /// Set the sequence value to the minimun sequense value the current sequense value has a different
        /// value, if the sequense has the default value it not change, and if the sequense do not exist
        /// then it inserted 
        /// </summary>
        /// <returns> true if the sequense value was updated and deffault if it was inserted</returns>
        public bool SetNextSequenceValueConcurrentSafe(string sSequenceName, int iStackSize, int iMaxValue, int iMinValue, int iDefaultValue)
        {
            // The locker name is unique per sequence, so concurrent inserts or updates are
            // serialized for each sequence name separately.
            String lockerName = "CKeyGeneratorDA_" + sSequenceName;
            String whereClause = "SequenceName = @sSequenceName";
            String insertQuery = "INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iDefaultValue)";
            String updateQuery = String.Join(" \n"
                , "UPDATE BAGeneratorTable"
                , "SET SequenceValue = (case when SequenceValue < @iMaxValue - @iStackSize then SequenceValue + @iStackSize else @iMinValue end)"
                , "WHERE SequenceName = @sSequenceName");

            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);
            dp.AddParameter("iStackSize", EDataType.Int, 4, iStackSize);
            dp.AddParameter("iMaxValue", EDataType.Int, 4, iMaxValue);
            dp.AddParameter("iMinValue", EDataType.Int, 4, iMinValue);
            dp.AddParameter("iDefaultValue", EDataType.Int, 4, iDefaultValue);

            return dp.RunInsertOrUpdateConcurrentSafe("BAGeneratorTable", whereClause, insertQuery, updateQuery, lockerName);
        }

        public void InsertSequenceValue(string sSequenceName, int iSequenceValue)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("iSequenceValue", EDataType.Int, 4, iSequenceValue);
            dp.AddParameter("sSequenceName", EDataType.VarChar, 100, sSequenceName);

            int iReturnValue = dp.ExecuteQuery("INSERT INTO BAGeneratorTable (SequenceName, SequenceValue) VALUES (@sSequenceName, @iSequenceValue)");
        }

        /// <summary>
        /// Return EntityMetadata for entity of name passed
        /// </summary>
        /// <param name="sEntityName"></param>
        /// <param name="metadata"></param>
        /// <returns></returns>
        internal bool TryGetEntityMetadata(string sEntityName, out EntityMetadata metadata)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();          
            
            dp.AddParameter("sEntityName", EDataType.VarChar, 100
                    , sEntityName.ToUpper());

            // entSrcType 3 takes its table from entEKSrc; every other type takes it from entSrc.
            using (DataSet result = dp.RunQuery(
                              "SELECT entSrcType ENTITYTYPE, case entSrcType when 3 then entEKSrc else entSrc end TABLENAME, entSurrogatekey PKCOLUMNNAME FROM ENTITY WHERE upper(entName) = @sEntityName",
                              "EntityMetadata"))
            {
                // Returning false with no row leaves the caller to fall back to the BABIZAGITABLES
                // lookup.
                if (result.Tables[0].Rows.Count == 0)
                {
                    metadata = default(EntityMetadata);
                    return false;
                }

                DataRow row = result.Tables[0].Rows[0];
                // int.Parse throws when entSrcType is null, because ToString of DBNull gives an
                // empty string.
                metadata.EntityType = int.Parse(row[0].ToString());
                metadata.TableName = row[1].ToString();
                metadata.PkColumn = row[2].ToString();
                return true;
            }
        }

        #region Specific Vision user data

        /// <summary>
        /// Returns the source of the entity if present otherwise an empty string
        /// </summary>
        /// <param name="sEntityName"></param>
        /// <returns></returns>
        public string GetEntitySource(string sEntityName)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("sEntityName", EDataType.VarChar, 100, sEntityName.ToUpper());

            object objSequenceValue = dp.RunQueryScalar("SELECT entSrc FROM ENTITY WHERE upper(entName) = @sEntityName");
            string sRetSour = string.Empty;

            if (!Prirenor.UtilCommon.UtilCommons.IsNull(objSequenceValue))
            {
                sRetSour = objSequenceValue.ToString();
            }
            return sRetSour;
        }

        /// <summary>
        /// Get primary key for specific table
        /// </summary>
        /// <param name="sTableName">Table name</param>
        /// <returns>The table key name</returns>
        public string GetTablePK(string sTableName)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.AddParameter("sTableName", EDataType.VarChar, 100, sTableName.ToUpper());

            object objValue = dp.RunQueryScalar("SELECT PKCOLUMNNAME FROM BABIZAGITABLES where TABLENAME = @sTableName ");
            if (!Prirenor.UtilCommon.UtilCommons.IsNull(objValue))
            {
                return objValue.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Get the maximum key value
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sTablePK"></param>
        /// <param name="bIsNull"></param>
        /// <returns></returns>
        public int GetMaximumTablePKValue(string sTableName, string sTablePK, out bool bIsNull)
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();

            // Table and column names can't be passed as parameters, so they are checked
            EnsureSafeIdentifier(sTableName);
            EnsureSafeIdentifier(sTablePK);

            string strSQL;

            if (string.Equals(sTableName, "WFCASE", StringComparison.OrdinalIgnoreCase)
                || string.Equals(sTableName, "WORKITEM", StringComparison.OrdinalIgnoreCase))
            {
                // WFCASE and WORKITEM also take into account the same table with a "CL" suffix, so
                // the new keys start above the highest PK in both tables.
                strSQL = string.Format("SELECT MAX({0}) FROM (SELECT MAX({0}) {0} FROM {1} {2} UNION SELECT MAX({0}) {0} FROM {1}CL {2}) t1"
                    , sTablePK
                    , sTableName
                    , dp.DatabaseProperties.SelectWithNoLock);


            }
            else
            {
				strSQL = string.Format("SELECT Max({0}) FROM {1} {2}", 
					sTablePK, 
					sTableName,
					dp.DatabaseProperties.SelectWithNoLock);
			}

			object objValue = dp.RunQueryScalar(strSQL);

			bIsNull = Prirenor.UtilCommon.UtilCommons.IsNull(objValue);
            if (!bIsNull)
            {
                return Convert.ToInt32(objValue);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks that a table or column name holds only identifier characters.
        /// </summary>
        /// <param name="sIdentifier">The table or column name</param>
        private static void EnsureSafeIdentifier(string sIdentifier)
        {
            if (string.IsNullOrEmpty(sIdentifier))
            {
                return;
            }

            foreach (char c in sIdentifier)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '$' && c != '#')
                {
                    throw new ArgumentException(String.Format("Invalid identifier '{0}'.", sIdentifier));
                }
            }
        }
        #endregion

        /// <summary>
        /// Begins a transaction on the database connection level..
        /// This transaction level is often required when using procedures or functions
        /// because doesn't matters how (in teory) a transaction is creates; 
        /// the isolation level only is avaliable when you explictly open a transaction
        /// in the connection.
        /// </summary>
        public void BeginTransaction()
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.BeginTransaction();
        }

        /// <summary>
        /// Commits a previously initialized transaction.
        /// </summary>
        public void Commit()
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            dp.Commit();
        }

        /// <summary>
        /// Rolls-back a transaction on the first ancestral fails 
        /// (like Ext.BeginTransaction() > Int.Exec > Int.BeginTransaction() > Int.Rollback > Ext.Rollback() == Fail;
        /// Db Layers forces a Rollback until the ancestral of the current transaction)
        /// </summary>
        public void Rollback()
        {
            IDataProvider dp = CreateKeysGenerationDataProvider();
            // Without an open transaction, this writes the call stack to the event log instead of
            // throwing, so the exception already being handled is not hidden.
            if(dp.InTransaction)
            {
                dp.Rollback();
            }
            else
            {
                Prirenor.UtilCommon.UtilCommons.WriteErrorInEventLog(String.Format("{0}{1}{2}"
                    , "Cannot rollback a non existing transaction."
                    , Environment.NewLine
                    , Prirenor.UtilCommon.UtilCommons.GetCurrentCallStack()));
            }
        }
        #endregion
    }
}
