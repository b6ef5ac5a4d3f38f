using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

using PrireNor.EntityManager.Interfaces;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation.SqlServer
{
    public class CEntityVirtualDASqlServer : IEntityVirtualDA, IEntityVirtualDA11, ICustomVirtualizationDA
    {
        
        /// <summary>
        /// Set only by Dispose; no other method here checks it.
        /// </summary>
        protected bool m_bDisposed;
        /// <summary>
        /// Metadata handed over by the provider-style Init; the ICustomProviderDA Init leaves it
        /// unchanged.
        /// </summary>
        protected HybridDictionary m_htMetadata;

        #region Table Constants

        /// <summary>
        /// Name given to the result table by both read paths, so callers find rows under the same
        /// table name whichever method filled the DataSet.
        /// </summary>
        protected const string InstancesTableName = "ENTITYINSTANCES";

        #endregion

        /// <summary>
        /// Provider variable
        /// </summary>
        protected CProviderVirtualDASqlServer m_objProvider;

        #region DAO Functions

        /// <summary>
        /// Get a value to indicate if transaction are being used
        /// </summary>
        protected bool TransactionEnabled
        {
            // Reads the setting on every access, so a change in settings takes effect without
            // rebuilding this object.
            get
            {
                // Load setting
                string transactionSetting = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];

                // A missing or empty setting counts as enabled; otherwise only the value 1 enables
                // it, e.g. "0" gives false, and a non-numeric value makes int.Parse throw
                // FormatException.
                return UtilCommons.IsEmpty((object)transactionSetting) || int.Parse(transactionSetting) == 1;
            }
        }

        #endregion
        protected readonly IComparer keyComparer = new CaseInsensitiveComparer();

        /// <summary>
        /// Nothing is usable until Init supplies the provider; every data method dereferences
        /// m_objProvider.
        /// </summary>
        public CEntityVirtualDASqlServer()
        {
            m_bDisposed = false;
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose function using IDisposable
        /// </summary> 
        public void Dispose()
        {
            // Dispose only one times
            if (!m_bDisposed)
            {
                // Only flips the flag; repeated calls do nothing further.
                m_bDisposed = true;
            }
        }

        #endregion

        #region IEntityVirtualDA Members

        /// <summary>
        /// Must run before any query method; the cast throws InvalidCastException if the provider
        /// is not the SQL Server provider class.
        /// </summary>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            // Keeping the concrete type gives access to GetCommand, AddInstanceWhereClause,
            // RunEntityInstanceQuery and GetOleDbProvider.
            m_objProvider = (CProviderVirtualDASqlServer)objProvider;
            m_htMetadata = htMetadata;
        }

        /// <summary>
        /// Returns one instance chosen by its key values, with the columns in arrsColList
        /// de-duplicated before the SELECT is built.
        /// </summary>
        public DataSet GetEntityInstance(
                string sEntSource,
                string[] arrsKeyColumns,
                object[] arroKeyValues,
                string[] arrsColList)
        {
            SqlCommand command = null;
            DataSet dsResult = null;

            try
            {
                // The text is built up to " WHERE " and the provider appends the key conditions
                // and their parameters to the same builder.
                StringBuilder sbSelectQuery = new StringBuilder();

                // SELECT
                sbSelectQuery.Append(" SELECT ");
                // Duplicate or empty column names are dropped here, so a list like Id,NAME,name
                // yields "Id,NAME".
                sbSelectQuery.Append(GetUniqueSelectColumns(arrsColList));

                // FROM
                sbSelectQuery.Append(" FROM ");
                // The source name goes into the SQL text as given, so it must already be a valid
                // table or view expression.
                sbSelectQuery.Append(sEntSource);
                sbSelectQuery.Append(" WHERE ");

                command = m_objProvider.GetCommand();
                // The provider adds the key predicates and their parameters to this command, so
                // the command must be the one later passed to RunEntityInstanceQuery.
                var arrColumns = m_objProvider.AddInstanceWhereClause(command, sbSelectQuery, arrsKeyColumns, arroKeyValues);

                dsResult = new DataSet();
                // The columns the provider returned are joined with commas and passed as the last
                // argument alongside the source name.
                dsResult.Tables.Add(m_objProvider.RunEntityInstanceQuery(command, sbSelectQuery.ToString(), sEntSource, string.Join(",", arrColumns)));
                // Renamed so this result matches the table name used by GetEntityInstancesTable.
                dsResult.Tables[0].TableName = InstancesTableName;

                return dsResult;
            }
            finally
            {
                if (dsResult != null)
                {
                    dsResult.Dispose();
                }
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }

        /// <summary>
        /// Keeps the first spelling of each column and compares names case-insensitively through
        /// ToUpper; null or empty entries are skipped, and a null array throws when enumerated.
        /// </summary>
        private string GetUniqueSelectColumns(string[] arrsColList)
        {
            List<string> uniqueColumns = new List<string>();
            StringBuilder sbSelect = new StringBuilder();

            foreach (var column in arrsColList)
            {
                // The upper-cased names are the comparison keys, while the original spelling is
                // what reaches the SELECT list.
                if (string.IsNullOrEmpty(column) || uniqueColumns.Contains(column.ToUpper()))
                {
                    continue;
                }

                uniqueColumns.Add(column.ToUpper());
                // A comma is written before every column except the first, so no trailing
                // separator has to be trimmed.
                if (sbSelect.Length != 0)
                {
                    sbSelect.Append(",");
                }

                sbSelect.Append(column);
            }

            return sbSelect.ToString();
        }

        /// <summary>
        /// Returns many instances, optionally filtered, sorted by the key columns and capped by
        /// iTopReturnRows.
        /// </summary>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList,
            string sFilterText, bool bFillSchema, int iTopReturnRows)
        {
            SqlCommand command = null;
            SqlDataAdapter adapter = null;
            DataSet dsResult = null;
            try
            {
                // For iTopReturnRows 10 and provider "SQLOLEDB" the text becomes "SELECT TOP 10
                // a,b FROM src WHERE f ORDER BY k1,k2".
                StringBuilder selectStmt = new StringBuilder();

                selectStmt.Append("SELECT ");

                // Some providers support TOP
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "SQLOLEDB")
                {
                    // TOP is added only when the provider string equals "SQLOLEDB"; zero or a
                    // negative count returns all rows.
                    selectStmt.Append("TOP ");
                    selectStmt.Append(iTopReturnRows.ToString());
                    selectStmt.Append(" ");
                }

                // Unlike the parameterised overload, this one does not de-duplicate the column
                // list.
                selectStmt.Append(string.Join(",", arrsColList));
                selectStmt.Append(" FROM ");
                selectStmt.Append(sEntSource);

                // Append a where clause if needed
                if (sFilterText != null && sFilterText.Length > 0)
                {
                    selectStmt.Append(" WHERE ");
                    // The filter is inserted verbatim, so it must be complete SQL without the
                    // WHERE keyword.
                    selectStmt.Append(sFilterText);
                }

                selectStmt.Append(" ORDER BY ");
                // ORDER BY is always written, so arrsKeyColumns must hold at least one column or
                // the statement is incomplete.
                selectStmt.Append(string.Join(",", arrsKeyColumns));

                command = m_objProvider.GetCommand();
                command.CommandText = selectStmt.ToString();

                // The adapter runs the command's SELECT when filling, using the provider's
                // connection carried by the command.
                adapter = new SqlDataAdapter(command);
                dsResult = new DataSet();

                if (bFillSchema)
                {
                    // FillSchema runs first so the table gets column types and key information
                    // from the source before rows arrive.
                    adapter.FillSchema(dsResult, SchemaType.Mapped, InstancesTableName);
                }

                adapter.Fill(dsResult, InstancesTableName);

                return dsResult;
            }
            finally
            {
                if (dsResult != null)
                {
                    dsResult.Dispose();
                }
                if (adapter != null)
                {
                    adapter.Dispose();
                }
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }

        /// <summary>
        /// Same query shape as the overload above, but with de-duplicated columns and with the
        /// filter's named parameters taken from htParameters.
        /// </summary>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows, Dictionary<string, object> htParameters)
        {

            SqlCommand command = null;
            SqlDataAdapter adapter = null;
            DataSet dsResult = null;

            try
            {
                StringBuilder selectStmt = new StringBuilder();

                selectStmt.Append("SELECT ");

                // Some providers support TOP
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "SQLOLEDB")
                {
                    selectStmt.Append("TOP ");
                    selectStmt.Append(iTopReturnRows.ToString());
                    selectStmt.Append(" ");
                }

                // Removes case-insensitive duplicates so the same column is not selected twice.
                var uniqueColumns = GetUniqueSelectColumns(arrsColList);
                selectStmt.Append(uniqueColumns);
                selectStmt.Append(" FROM ");
                selectStmt.Append(sEntSource);

                // Append a where clause if needed
                if (sFilterText != null && sFilterText.Length > 0)
                {
                    selectStmt.Append(" WHERE ");
                    selectStmt.Append(sFilterText);
                }

                selectStmt.Append(" ORDER BY ");
                selectStmt.Append(string.Join(",", arrsKeyColumns));

                command = m_objProvider.GetCommand();

                command.CommandText = selectStmt.ToString();

                // Parameters are added only when there is a filter to use them; without a filter
                // htParameters is never read and may be null.
                if (!string.IsNullOrEmpty(sFilterText))
                {
                    // Counts only the parameters actually added, so Parameters[i] is always the
                    // one just created even when entries are skipped.
                    int i = 0;
                    foreach (KeyValuePair<string, object> keyVal in htParameters)
                    {
                        string key = keyVal.Key.ToString();
                        // Every value in htParameters must be a CAttribData, otherwise the cast
                        // throws InvalidCastException.
                        CAttribData columnMetaData = (CAttribData)keyVal.Value;

                        // Verify if the column metadata has already been loaded 
                        if (columnMetaData.Id != -1)
                        {
                            // "Boolean" has no SqlDbType member of that name, so it is mapped to
                            // Bit; any other type name is parsed directly.
                            if (string.Equals(columnMetaData.Type.ToString(), "Boolean", StringComparison.OrdinalIgnoreCase))
                            {
                                command.Parameters.Add("@" + key, (SqlDbType)Enum.Parse(typeof(SqlDbType), "Bit", true), columnMetaData.Size);
                            }
                            else
                            {
                                // Parsing ignores case, e.g. "nvarchar" becomes
                                // SqlDbType.NVarChar; a name that is not a SqlDbType member throws
                                // ArgumentException.
                                command.Parameters.Add("@" + key, (SqlDbType)Enum.Parse(typeof(SqlDbType), columnMetaData.Type.ToString(), true), columnMetaData.Size);
                            }

                            // A null value becomes DBNull.Value so the parameter is sent as SQL
                            // NULL.
                            if (columnMetaData.Value == null)
                            {
                                command.Parameters[i].Value = DBNull.Value;
                            }
                            else
                            {
                                command.Parameters[i].Value = columnMetaData.Value;
                            }

                            i++;
                        }
                    }
                }

                // Fill runs the SELECT with the parameters added above; names used in the filter
                // must match "@" plus the dictionary keys.
                adapter = new SqlDataAdapter(command);
                dsResult = new DataSet();

                if (bFillSchema)
                {
                    adapter.FillSchema(dsResult, SchemaType.Mapped, InstancesTableName);
                }

                adapter.Fill(dsResult, InstancesTableName);

                return dsResult;
            }
            finally
            {
                if (dsResult != null)
                {
                    dsResult.Dispose();
                }
                if (adapter != null)
                {
                    adapter.Dispose();
                }
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }

        /// <summary>
        /// Finds an instance in the database
        /// </summary>
        /// <param name="sEntSource"> Data source in the database</param>
        /// <param name="arrsKeyColumns">Keys to search for specifics elements</param>
        /// <param name="arroKeyValues">Specific Key Value</param>
        /// <param name="sAttrSource">Attribute Source</param>
        /// <returns>Value of the found attribute</returns>
        public object GetAttributeValue(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues,
            string sAttrSource)
        {
            // Returns the first column of the first row for the instance matched by the key
            // values.
            SqlCommand oCommand = null;
            try
            {
                StringBuilder sbSelectStmt = new StringBuilder();
                // SELECT 
                sbSelectStmt.Append("SELECT ");
                sbSelectStmt.Append(sAttrSource);
                // FROM
                sbSelectStmt.Append(" FROM ");
                sbSelectStmt.Append(sEntSource);
                sbSelectStmt.Append(" WHERE ");

                oCommand = m_objProvider.GetCommand();
                // The provider fills the key predicates and returns the columns it used, which are
                // passed straight to the query runner.
                var arrColumns = m_objProvider.AddInstanceWhereClause(oCommand, sbSelectStmt, arrsKeyColumns, arroKeyValues);
                DataTable dtbData = m_objProvider.RunEntityInstanceQuery(oCommand, sbSelectStmt.ToString(),
                    sEntSource, arrColumns);
                // Rows[0] requires the query to return at least one row; the value may be
                // DBNull.Value when the column holds NULL.
                return dtbData.Rows[0][0];
            }
            finally
            {
                if (oCommand != null)
                {
                    oCommand.Dispose();
                    oCommand = null;
                }
            }
        }

        /// <summary>
        /// Asks for existence os a instance in the database
        /// </summary>
        /// <param name="sEntSource">Data source to search for</param>
        /// <param name="arrsKeyColumns">Keys to search for specifics elements</param>
        /// <param name="arroKeyValues">Specific Key Value</param>
        /// <returns>Existence of a instance</returns>
        public bool ExistsEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            // Reports true when the keyed query runs without error; a
            // CustomVirtualizationException whose inner exception is ArgumentNullException is read
            // as "no such instance".
            SqlCommand command = null;
            try
            {

                StringBuilder sbSelectByPK = new StringBuilder();

                // SELECT 
                sbSelectByPK.Append(" SELECT ");
                // Only the key columns are selected, since the result rows are not inspected here.
                sbSelectByPK.Append(string.Join(",", arrsKeyColumns));
                // FROM
                sbSelectByPK.Append(" FROM ");
                sbSelectByPK.Append(sEntSource);
                sbSelectByPK.Append(" WHERE ");

                command = m_objProvider.GetCommand();
                var arrColumns = m_objProvider.AddInstanceWhereClause(command, sbSelectByPK, arrsKeyColumns, arroKeyValues);
                m_objProvider.RunEntityInstanceQuery(command, sbSelectByPK.ToString(),
                    sEntSource, string.Join(",", arrColumns));
                return true;
            }
            catch (CustomVirtualizationException ex)
            {
                // Any other CustomVirtualizationException, and every other exception type, is
                // rethrown unchanged.
                if (ex.InnerException is ArgumentNullException)
                {
                    return false;
                }
                throw;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }

        /// <summary>
        /// Asks for existence of a equal value in a column
        /// </summary>
        /// <param name="sEntSource">Data source to search for</param>
        /// <param name="sColumn">Column to check</param>
        /// <param name="oValue">Value to verify</param>
        /// <param name="arrsKeyColumns">Keys to search for specifics elements</param>
        /// <param name="arroKeyValues">Specific Key Value</param>
        /// <returns>Existence of a instance</returns>
        public int ExistsEntityInstance(string sEntSource, string sColumn,
            object oValue, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            // Looks up a row whose sColumn equals oValue and copies that row's key values into
            // arroKeyValues, returning 1 on success.
            SqlCommand command = null;
            DataTable data = null;
            try
            {
                StringBuilder sbSelect = new StringBuilder();

                // SELECT 
                sbSelect.Append(" SELECT ");
                sbSelect.Append(string.Join(",", arrsKeyColumns));
                // FROM
                sbSelect.Append(" FROM ");
                sbSelect.Append(sEntSource);
                sbSelect.Append(" WHERE ");
                sbSelect.Append(sColumn);
                // The compared value is passed as a parameter, while the column name is written
                // into the text as given.
                sbSelect.Append(" = @ExistsParam ");
                command = m_objProvider.GetCommand();
                command.Parameters.AddWithValue("ExistsParam", oValue);
                // The last argument is a readable description, e.g. "Column Code Value X12".
                data = m_objProvider.RunEntityInstanceQuery(command, sbSelect.ToString(), sEntSource, string.Format("Column {0} Value {1}", sColumn, oValue));

                // These checks run after the query, and the exceptions thrown here carry no inner
                // exception, so the catch below rethrows them.
                if (arroKeyValues == null)
                    throw new ArgumentNullException("arroKeyValues", "Please pass an empty object array");

                if (arroKeyValues.Length != arrsKeyColumns.Length)
                    throw new ArgumentOutOfRangeException("arroKeyValues", "Please pass an object array with same length as key columns array");

                // Columns come back in the order of arrsKeyColumns, so with keys {A,B} the slot
                // arroKeyValues[0] receives A and arroKeyValues[1] receives B from the first row.
                int iKeyIndex = 0;
                foreach (DataColumn column in data.Columns)
                {
                    arroKeyValues[iKeyIndex++] = data.Rows[0][column.ColumnName];
                }

                return 1;
            }
            catch (Exception ex)
            {
                // An exception whose inner exception is ArgumentOutOfRangeException returns that
                // inner exception's ActualValue cast to int; this cast throws if ActualValue is
                // not a boxed int.
                if (ex.InnerException is ArgumentOutOfRangeException)
                {
                    return (int)(ex.InnerException as ArgumentOutOfRangeException).ActualValue;
                }
                else if (ex.InnerException is ArgumentNullException)
                {
                    // An inner ArgumentNullException is read as "not found" and gives 0.
                    return 0;
                }
                throw;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
                if (data != null)
                {
                    data.Dispose();
                }
            }
        }

        /// <summary>
        /// The Hashtable form is not supported; callers go through the EntityColumn-based
        /// AddEntity.
        /// </summary>
        [Obsolete]
        public Hashtable AddEntity(string sEntSource, Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns)
        {
            throw new NotSupportedException();
        }

        private EntityOutputColumn[] InternalAddEntity(
                    string entitySource,
                    EntityColumn[] addColumns,
                    KeyColumn[] keyColumns,
                    EntityAutoColumn[] autoColumns)
        {
            SqlCommand dbCommandAdd = null;

            List<EntityOutputColumn> autoOutput = new List<EntityOutputColumn>();

            int lastInsertedId = 0;
            bool showLastInsertedId = false;
            string columnPk = "";
            // Starts as an empty table so the output loop can test Rows.Count even when no reread
            // query runs.
            DataTable dtblData = new DataTable();
            object recId = null;

            try
            {
                // Use a string builder to access more efficiently the database
                StringBuilder sbColumns = new StringBuilder(addColumns.Length * 10);
                StringBuilder sbColumnsValues = new StringBuilder(addColumns.Length * 10);
                dbCommandAdd = m_objProvider.GetCommand();
                int iCount = 0;
                // Each value gets its own numbered parameter, e.g. Name and Code give "( Name,Code
                // ) VALUES ( @InsertParam0,@InsertParam1 )".
                foreach (EntityColumn eCol in addColumns)
                {
                    sbColumns.Append(eCol.Name);
                    sbColumns.Append(",");
                    sbColumnsValues.Append("@InsertParam" + iCount + ",");
                    dbCommandAdd.Parameters.AddWithValue("InsertParam" + iCount, eCol.Value);
                    iCount++;
                }
                // An empty addColumns reaches this throw, which the catch below wraps as "External
                // Source Error: Nothing to insert.".
                if (sbColumns.Length == 0 || sbColumnsValues.Length == 0)
                {
                    throw new CustomVirtualizationException("Nothing to insert.");
                }

                StringBuilder SQL = new StringBuilder();
                StringBuilder sbColumnName = new StringBuilder();

                // INSERT INTO
                SQL.Append("INSERT INTO ");
                SQL.Append(entitySource);
                SQL.Append(" ( ");
                // Remove drops the trailing comma left by the loop above.
                SQL.Append(sbColumns.Remove(sbColumns.Length - 1, 1).ToString());
                SQL.Append(" ) VALUES ( ");
                // VALUES
                SQL.Append(sbColumnsValues.Remove(sbColumnsValues.Length - 1, 1).ToString());
                SQL.Append(" ) ");

                // Finds the first key column that is also listed as an auto column; that column is
                // taken as the identity key. Names are compared case-sensitively.
                for (int iKeyIndex = 0; iKeyIndex < keyColumns.Length; iKeyIndex++)
                {
                    for (int iAutoIndex = 0; iAutoIndex < autoColumns.Length; iAutoIndex++)
                    {
                        if (autoColumns[iAutoIndex].Name == keyColumns[iKeyIndex].Name)
                        {
                            showLastInsertedId = true;
                            columnPk = keyColumns[iKeyIndex].Name;
                            break;
                        }
                    }
                    if (showLastInsertedId)
                    {
                        break;
                    }
                }


                if (showLastInsertedId)
                {
                    // Every provider string falls into the same branch, so SCOPE_IDENTITY is used
                    // whatever GetOleDbProvider returns.
                    switch (m_objProvider.GetOleDbProvider)
                    {
                        case "SQLOLEDB":
                        default:
                            // Appending the SELECT to the INSERT keeps both in one batch, so
                            // SCOPE_IDENTITY sees the identity generated by this insert.
                            SQL.Append(" SELECT SCOPE_IDENTITY() ");
                            dbCommandAdd.CommandText = SQL.ToString();
                            recId = dbCommandAdd.ExecuteScalar();
                            if (recId != null && recId != DBNull.Value)
                                lastInsertedId = Convert.ToInt32(recId);
                            break;
                    }
                }
                else
                {
                    dbCommandAdd.CommandText = SQL.ToString();
                    dbCommandAdd.ExecuteNonQuery();
                }

                // The insert parameters are cleared so the same command can carry only the
                // InstanceParam values of the reread.
                dbCommandAdd.Parameters.Clear();

                // Select autoColumns values
                if (autoColumns.Length != 0)
                {
                    // The builder is emptied and reused for the SELECT of the auto columns.
                    SQL.Remove(0, SQL.Length);
                    // SELECT 
                    SQL.Append("SELECT ");
                    for (int iCountC = 0; iCountC < autoColumns.Length; iCountC++)
                    {
                        // The identity key is skipped here because its value is already known from
                        // SCOPE_IDENTITY.
                        if (autoColumns[iCountC].Name != columnPk)
                        {
                            sbColumnName.Append(autoColumns[iCountC].Name);
                            sbColumnName.Append(", ");
                        }
                    }

                    if (sbColumnName.Length > 0)
                    {
                        // Only the comma of the final ", " is removed, keeping the space, so autos
                        // Created, Updated give "Created, Updated FROM".
                        sbColumnName.Remove(sbColumnName.Length - 2, 1);

                        SQL.Append(sbColumnName.ToString());

                        // FROM
                        SQL.Append("FROM ");
                        SQL.Append(entitySource);

                        SQL.Append(" WHERE ");

                        for (int i = 0; i < keyColumns.Length; i++)
                        {
                            SQL.Append(keyColumns[i].Name);
                            SQL.Append("= @InstanceParam" + i + " AND ");
                            // The identity key is matched with the value just generated; every
                            // other key takes its value from the inserted columns.
                            if (keyColumns[i].Name == columnPk)
                            {
                                dbCommandAdd.Parameters.AddWithValue("InstanceParam" + i, lastInsertedId);
                            }
                            else
                            {
                                // First throws InvalidOperationException when a non-identity key
                                // is not among addColumns; the name match is case-sensitive.
                                var itemValue = addColumns.First((col) => string.Equals(col.Name, keyColumns[i].Name));
                                dbCommandAdd.Parameters.AddWithValue("InstanceParam" + i, itemValue.Value);
                            }
                        }

                        // Removes " AND" from the last " AND ", leaving "KeyName= @InstanceParam0
                        // " at the end.
                        SQL.Remove(SQL.Length - 5, 4);
                        dtblData = m_objProvider.RunEntityInstanceQuery(dbCommandAdd, SQL.ToString(),
                                entitySource, null);
                    }

                    // The identity key is always reported, while other auto columns appear only if
                    // the reread found a row; when only the identity was requested, the table
                    // stays empty and just that value is returned.
                    for (int iCount2 = 0; iCount2 < autoColumns.Length; iCount2++)
                    {
                        if (autoColumns[iCount2].Name == columnPk)
                        {
                            autoOutput.Add(new EntityOutputColumn()
                            {
                                Name = autoColumns[iCount2].Name,
                                DataType = autoColumns[iCount2].DataType,
                                Value = lastInsertedId
                            });
                        }
                        else if (dtblData.Rows.Count > 0)
                        {
                            autoOutput.Add(new EntityOutputColumn()
                            {
                                Name = autoColumns[iCount2].Name,
                                DataType = autoColumns[iCount2].DataType,
                                Value = dtblData.Rows[0][autoColumns[iCount2].Name]
                            });
                        }
                    }
                }

                return autoOutput.ToArray();
            }
            catch (Exception ex)
            {
                // Every failure, including the provider's own exceptions, is rethrown with this
                // prefix and the original as inner exception.
                throw new Exception("External Source Error: " + ex.Message.ToString(), ex);
            }
            finally
            {
                if (dtblData != null)
                {
                    dtblData.Dispose();
                }
                if (dbCommandAdd != null)
                {
                    dbCommandAdd.Dispose();
                    dbCommandAdd = null;
                }
            }
        }

        /// <summary>
        /// The Hashtable form is not supported; callers go through the EntityColumn-based
        /// UpdateEntity.
        /// </summary>
        [Obsolete]
        public Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Hashtable htUpdateCols, string[] arrsAutoColumns)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Updates a instance in a specific source
        /// </summary>
        /// <param name="entSource"> Source to update</param>      
        /// <param name="updateColumns">Columns to update</param>      
        /// <param name="keyColumns">Keys to search for specifics elements</param>
        /// <param name="autoColumns">Auto columns to retrieve</param>
        public EntityOutputColumn[] InternalUpdateEntity(string entSource,
            EntityColumn[] updateColumns,
            KeyColumn[] keyColumns,
            EntityAutoColumn[] autoColumns)
        {
            // Updates the keyed row with parameterised values and then rereads the requested auto
            // columns, excluding any that are also key columns.
            SqlCommand dbCommand = null;
            List<EntityOutputColumn> autoOutput = new List<EntityOutputColumn>();
            bool showLastInsertedId = false;
            string columnPk = "";
            DataTable dtblData = new DataTable();
            try
            {
                // Use a string builder to access more efficiently the database
                StringBuilder update = new StringBuilder(updateColumns.Length * 10);
                dbCommand = m_objProvider.GetCommand();
                int i = 0;
                // Each assignment has the form "Col=@UpdateParam0 ,"; the final comma is trimmed
                // below.
                foreach (EntityColumn updatedColumn in updateColumns)
                {
                    update.Append(updatedColumn.Name);
                    update.Append("=@UpdateParam" + i + " ,");
                    dbCommand.Parameters.AddWithValue("UpdateParam" + i, updatedColumn.Value);
                    i++;
                }

                // With no columns to update nothing is executed and an empty array is returned,
                // even when auto columns were requested.
                if (updateColumns.Length != 0 && update.Length > 0)
                {
                    update.Remove(update.Length - 1, 1);

                    StringBuilder SQL = new StringBuilder();
                    StringBuilder sbColumnName = new StringBuilder();

                    SQL.Append(" UPDATE ");
                    SQL.Append(entSource);
                    SQL.Append(" SET ");
                    SQL.Append(update.ToString());
                    SQL.Append(" WHERE ");

                    // Only the WHERE text and parameters added by the provider matter here; the
                    // column list it returns is not needed.
                    m_objProvider.AddInstanceWhereClause(dbCommand, SQL,
                        keyColumns.Select((col) => col.Name).ToArray(),
                        keyColumns.Select((col) => col.Value).ToArray());

                    dbCommand.CommandText = SQL.ToString();
                    dbCommand.ExecuteNonQuery();
                    // The update parameters are cleared so the reread command carries only its own
                    // key parameters.
                    dbCommand.Parameters.Clear();

                    // Same identity-key detection as in insert; here the matched column is only
                    // excluded from the reread and the output, since an update generates no new
                    // identity.
                    for (int iKeyIndex = 0; iKeyIndex < keyColumns.Length; iKeyIndex++)
                    {
                        for (int iAutoIndex = 0; iAutoIndex < autoColumns.Length; iAutoIndex++)
                        {
                            if (autoColumns[iAutoIndex].Name == keyColumns[iKeyIndex].Name)
                            {
                                showLastInsertedId = true;
                                columnPk = keyColumns[iKeyIndex].Name;
                                break;
                            }
                        }
                        if (showLastInsertedId)
                        {
                            break;
                        }
                    }

                    if (autoColumns.Length != 0)
                    {
                        SQL.Remove(0, SQL.Length);
                        // SELECT 
                        SQL.Append("SELECT ");

                        for (int iCountC = 0; iCountC < autoColumns.Length; iCountC++)
                        {
                            if (autoColumns[iCountC].Name != columnPk)
                            {
                                sbColumnName.Append(autoColumns[iCountC].Name);
                                sbColumnName.Append(", ");
                            }
                        }
                        if (sbColumnName.Length > 0)
                        {
                            // Removes only the last comma, keeping the space before "FROM".
                            sbColumnName.Remove(sbColumnName.Length - 2, 1);

                            SQL.Append(sbColumnName.ToString());

                            // FROM
                            SQL.Append("FROM ");
                            SQL.Append(entSource);

                            SQL.Append(" WHERE ");

                            for (int iKeyIndex = 0; iKeyIndex < keyColumns.Length; iKeyIndex++)
                            {
                                SQL.Append(keyColumns[iKeyIndex].Name);
                                SQL.Append("= @InstanceParam" + iKeyIndex + " AND ");
                                // If the update changed a key column, its new value is used, so
                                // the reread still finds the row after a key change; the name
                                // match ignores case.
                                var itemValue = updateColumns.FirstOrDefault((upd) => string.Equals(upd.Name, keyColumns[iKeyIndex].Name, StringComparison.OrdinalIgnoreCase));
                                if (itemValue != null)
                                {
                                    dbCommand.Parameters.AddWithValue("InstanceParam" + iKeyIndex, itemValue.Value);
                                }
                                else
                                {
                                    dbCommand.Parameters.AddWithValue("InstanceParam" + iKeyIndex, keyColumns[iKeyIndex].Value);
                                }
                            }

                            // Removes " AND" from the last " AND ", leaving a single trailing
                            // space.
                            SQL.Remove(SQL.Length - 5, 4);
                            dtblData = m_objProvider.RunEntityInstanceQuery(dbCommand, SQL.ToString(),
                                    entSource, null);

                            // Rows[0] requires the reread to find the updated row; an empty result
                            // throws IndexOutOfRangeException.
                            for (int iCount2 = 0; iCount2 < autoColumns.Length; iCount2++)
                            {
                                if (autoColumns[iCount2].Name != columnPk)
                                {
                                    autoOutput.Add(new EntityOutputColumn()
                                    {
                                        Name = autoColumns[iCount2].Name,
                                        DataType = autoColumns[iCount2].DataType,
                                        Value = dtblData.Rows[0][autoColumns[iCount2].Name]
                                    });
                                }
                            }
                        }
                    }
                }

                return autoOutput.ToArray();
            }
            finally
            {
                if (dtblData != null)
                {
                    dtblData.Dispose();
                }
                if (dbCommand != null)
                {
                    dbCommand.Dispose();
                    dbCommand = null;
                }
            }
        }

        /// <summary>
        /// Deletes a instance from the database
        /// </summary>
        /// <param name="sEntSource">Source to delete</param>
        /// <param name="arrsKeyColumns">Keys to search for specifics elements</param> 
        /// <param name="arroKeyValues">Specific Key Value</param>
        /// <returns>OK/FAIL from delete</returns>
        public bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            // Deletes the rows matched by the key values and returns true when at least one row
            // was affected.
            SqlCommand command = null;

            try
            {
                StringBuilder buffer = new StringBuilder();

                // DELETE FROM
                buffer.Append("DELETE FROM ");
                buffer.Append(sEntSource);
                buffer.Append(" WHERE ");

                command = m_objProvider.GetCommand();
                // The provider appends the key predicates and their parameters to this buffer and
                // command.
                m_objProvider.AddInstanceWhereClause(command, buffer, arrsKeyColumns, arroKeyValues);

                command.CommandText = buffer.ToString();
                return command.ExecuteNonQuery() > 0;
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                    command = null;
                }
            }
        }
        #endregion

        #region ICustomVirtualizationDa implementation

        /// <summary>
        /// Replaces only the provider and leaves the stored metadata unchanged; the cast throws if
        /// the provider is not the SQL Server provider class.
        /// </summary>
        public void Init(ICustomProviderDA provider)
        {
            m_objProvider = (CProviderVirtualDASqlServer)provider;
        }

        /// <summary>
        /// Splits the KeyColumn array into parallel name and value arrays in the same order and
        /// reuses the array-based method; the same pattern is used by the adapters below.
        /// </summary>
        public DataSet GetEntityInstance(string entitySource, KeyColumn[] keyColumns, string[] columnList)
        {
            return GetEntityInstance(entitySource, keyColumns.Select((keyColumn) => keyColumn.Name).ToArray(), keyColumns.Select((keyColumn) => keyColumn.Value).ToArray(), columnList);
        }

        public object GetAttributeValue(string entitySource, KeyColumn[] keyColumns, string attributeSource)
        {
            return GetAttributeValue(entitySource, keyColumns.Select((keyColumn) => keyColumn.Name).ToArray(), keyColumns.Select((keyColumn) => keyColumn.Value).ToArray(), attributeSource);
        }

        public bool ExistsEntityInstance(string entitySource, KeyColumn[] keyColumns)
        {
            return ExistsEntityInstance(entitySource, keyColumns.Select((keyColumn) => keyColumn.Name).ToArray(), keyColumns.Select((keyColumn) => keyColumn.Value).ToArray());
        }

        /// <summary>
        /// The result has the same meaning as the array form: 1 when found, with the key values
        /// written into a temporary array that the caller does not receive.
        /// </summary>
        public int ExistsEntityInstance(string entitySource, EntityColumn columnToFind, KeyColumn[] keyColumns)
        {
            return ExistsEntityInstance(entitySource, columnToFind.Name, columnToFind.Value, keyColumns.Select((keyColumn) => keyColumn.Name).ToArray(), keyColumns.Select((keyColumn) => keyColumn.Value).ToArray());
        }

        /// <summary>
        /// Goes to InternalAddEntity, so all errors arrive wrapped with the "External Source Error"
        /// prefix.
        /// </summary>
        public EntityOutputColumn[] AddEntity(string entitySource, EntityColumn[] addColumns, KeyColumn[] keyColumns, EntityAutoColumn[] autoColumns)
        {
            return InternalAddEntity(entitySource, addColumns, keyColumns, autoColumns);
        }

        /// <summary>
        /// Goes to InternalUpdateEntity; errors propagate unwrapped, unlike AddEntity.
        /// </summary>
        public EntityOutputColumn[] UpdateEntity(string entSource, EntityColumn[] updateColumns, KeyColumn[] keyColumns, EntityAutoColumn[] autoColumns)
        {
            return InternalUpdateEntity(entSource, updateColumns, keyColumns, autoColumns);
        }

        public bool DeleteEntity(string entSource, KeyColumn[] keyColumns)
        {
            return DeleteEntity(entSource, keyColumns.Select((keyColumn) => keyColumn.Name).ToArray(), keyColumns.Select((keyColumn) => keyColumn.Value).ToArray());
        }

        #endregion
    }
}
