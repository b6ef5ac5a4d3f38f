/*
 * Builds SQL text that reads, checks, inserts, updates and deletes rows of a named table, and runs
 * it through a shared CProviderVirtualDAOleDB that Init must supply first. Each method gets a
 * command from the provider that is bound to the provider's current connection and transaction, so
 * the provider must already hold an open connection, through OpenConnection or BeginTransaction.
 * Key filters come from AddInstanceWhereClause, which appends one positional "?" marker and one
 * parameter per key column. Single-row reads go through RunEntityInstanceQuery, which throws
 * unless exactly one row comes back; the existence checks decode its inner exceptions. Collection
 * reads use an OleDbDataAdapter directly and limit rows with TOP or ROWNUM depending on the
 * provider name. Every command is disposed in a finally block before the method returns.
 */
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.OleDb;
using System.Text;

namespace PrireNor.EntityManager.Implementation.OleDb

{

    /// <summary>
    /// Entity instances DA component, oledb-based.
    /// </summary>
    public class CEntityVirtualDAOleDB : IEntityVirtualDA, IDisposable, IEntityVirtualDA11
    {
        #region Attributes

        /// <summary>
        /// Disposed object flag
        /// </summary>
        protected bool m_bDisposed;


        /// <summary>
        /// Reference to external provider
        /// </summary>
        protected HybridDictionary m_htMetadata;

        /// <summary>
        /// Comparer with ignore character
        /// </summary>
        protected readonly IComparer keyComparer = new CaseInsensitiveComparer();

        /// <summary>
        /// Table name used when dataset is builded
        /// </summary>
        protected const string InstancesTableName = "ENTITYINSTANCES";
        


        /// <summary>
        /// Provider of database access
        /// </summary>
        protected CProviderVirtualDAOleDB m_objProvider;


        #endregion
        #region Properties

        /// <summary>
        /// This flag indicates if transaction has been enabled.
        /// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                // The setting is read again on every access. A missing or empty value counts as
                // enabled.
                string value = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];

                if (UtilCommons.IsEmpty(value))
                    return true;

                // Only the integer 1 enables transactions and any other integer disables them. A
                // non-numeric value makes int.Parse throw a FormatException.
                return int.Parse(value) == 1;
            }
        }

        #endregion

        #region Constructor method

        /// <summary>
        /// Constructor
        /// </summary>
        public CEntityVirtualDAOleDB()
        {
            m_bDisposed = false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes entity DAO object. Releases conection with the database
        /// </summary>
        public void Dispose()
        {
            // Dispose object if necessary
            if (!m_bDisposed)
            {

                // Sets disposed flag
                m_bDisposed = true;
            }
        }
        #endregion

        #region IEntityVirtualDA Members

        /// <summary>
        /// Initializes the component with the required information
        /// </summary>
        /// <param name="objProvider">Provider object</param>
        /// <param name="htMetadata">Hast table configuration</param>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            // The cast is direct, so an IProviderVirtualDA of any other type throws
            // InvalidCastException here. The provider is shared with other DA objects, and Dispose
            // here leaves it alone.
            m_objProvider = (CProviderVirtualDAOleDB)objProvider;
            m_htMetadata = htMetadata;
        }

        /// <summary>
        /// Gets the specified entity instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Enity key values</param>
        /// <param name="arroKeyValues">Entity key values</param>
        /// <param name="arrsColList">attributes to return (including key)</param>
        /// <returns>A Dataset with table ENTITYINSTANCES containing a single instance of the required entity</returns>
        public DataSet GetEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsColList)
        {
            OleDbCommand oledbCmd = null;
            DataSet dsInstance = null;
            try
            {
                // Build sql statement
                StringBuilder sbSQL = new StringBuilder();
                // The column list and the source are joined in verbatim, so they must already be
                // valid identifiers for the target database. The text ends with " WHERE " so that
                // AddInstanceWhereClause can append the key conditions.
                sbSQL.Append(" SELECT ");
                sbSQL.Append(string.Join(",", arrsColList));
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);
                sbSQL.Append(" WHERE ");

                //Create command
                oledbCmd = m_objProvider.GetCommand();

                // Add where clause
                string[] arrParamValue = m_objProvider.AddInstanceWhereClause(oledbCmd, sbSQL, arrsKeyColumns, arroKeyValues);

                // Runs the query and returns entity instances
                DataTable dtInstance = m_objProvider.RunEntityInstanceQuery(oledbCmd, sbSQL.ToString(), sEntSource, String.Join(",", arrParamValue));

                // Builds dataset
                dsInstance = new DataSet();
                // The table was detached from the provider's own dataset, so it can be added to
                // this new one. RunEntityInstanceQuery has already guaranteed that it holds
                // exactly one row.
                dsInstance.Tables.Add(dtInstance);
                // The rename lets callers find the table as ENTITYINSTANCES, whatever name the
                // adapter gave it when filling.
                dsInstance.Tables[0].TableName = InstancesTableName;

                // Return table
                return dsInstance;
            }
            finally
            {
                if (dsInstance != null)
                    dsInstance.Dispose();

                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        /// <summary>
        /// Gets a dataset with the entity collection
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Enity key values</param>
        /// <param name="arrsColList">Columns to return</param>
        /// <param name="sFilterText">filter class to add to SQL Where clause of the collection search query</param>
        /// <param name="bFillSchema">If this flag is true, schema is built from source</param>
        /// <returns>A Dataset with table ENTITYINSTANCES containing the entity instances</returns>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows)
        {
            OleDbCommand oledbCmd = null;
            OleDbDataAdapter oledbAdapter = null;
            DataSet dsInstances = null;

            try
            {
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append("SELECT ");
                // For SQLOLEDB the row limit goes in as TOP n right after SELECT. For example, a
                // limit of 10 gives "SELECT TOP 10 a,b FROM T ORDER BY k". A value of zero or less
                // adds no limit. Provider names other than SQLOLEDB and MSDAORA get no limit at
                // all.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "SQLOLEDB")
                {
                    sbSQL.Append("TOP ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }

                //Columns names
                sbSQL.Append(string.Join(",", arrsColList));

                //From table
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);

                //where clause
                if (sFilterText != null && sFilterText.Length > 0)
                {
                    // The filter text is inserted exactly as given, so it must be a complete SQL
                    // condition. A null or empty filter leaves out the WHERE clause entirely.
                    sbSQL.Append(" WHERE ");

                    // Add filter
                    sbSQL.Append(sFilterText);
                }
                //order by
                sbSQL.Append(" ORDER BY ");
                // Ordering by the key columns gives a fixed row order, which the ROWNUM wrapper
                // below needs to cut the first n rows by key. arrsKeyColumns must hold at least
                // one name, or the statement ends with a bare ORDER BY.
                sbSQL.Append(string.Join(",", arrsKeyColumns));

                // For MSDAORA the finished query is wrapped instead. For example, a limit of 10
                // gives "SELECT * FROM (SELECT a,b FROM T ORDER BY k) WHERE ROWNUM <= 10 ". Oracle
                // assigns ROWNUM before ORDER BY is applied, so a limit inside the inner query
                // would keep arbitrary rows rather than the first by key.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "MSDAORA")
                {
                    // Wrap the ordered query so the rows limit applies after ordering
                    sbSQL.Insert(0, "SELECT * FROM (");

                    //rows limits
                    sbSQL.Append(") WHERE ROWNUM <= ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }

                //Create command
                oledbCmd = m_objProvider.GetCommand();
                // This overload binds no parameters, so sFilterText must not contain "?" markers
                // and has to carry any values inline.
                oledbCmd.CommandText = sbSQL.ToString();
                //Create dataadapter
                oledbAdapter = new OleDbDataAdapter(oledbCmd);

                //Create dataset
                dsInstances = new DataSet();

                //check if we fill schema
                if (bFillSchema)
                    oledbAdapter.FillSchema(dsInstances, SchemaType.Mapped, InstancesTableName);

                //fill instances
                oledbAdapter.Fill(dsInstances, InstancesTableName);
                // When bFillSchema is set, FillSchema has already created ENTITYINSTANCES with the
                // source's column types and primary key, and Fill loads rows into that same table.
                // Without it, Fill infers the columns from the result set alone.
                return dsInstances;
            }
            finally
            {
                if (dsInstances != null)
                    dsInstances.Dispose();

                if (oledbAdapter != null)
                    oledbAdapter.Dispose();

                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }

        }

        /// <summary>
        /// Gets a dataset with the entity collection
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Enity key values</param>
        /// <param name="arrsColList">Columns to return</param>
        /// <param name="sFilterText">filter class to add to SQL Where clause of the collection search query</param>
        /// <param name="bFillSchema">If this flag is true, schema is built from source</param>
        /// <param name="htParameters">List of parameters that can be added to sFilterText and are within it</param>
        /// <returns>A Dataset with table ENTITYINSTANCES containing the entity instances</returns>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows, Dictionary<string, object> htParameters)
        {
            OleDbCommand oledbCmd = null;
            OleDbDataAdapter oledbAdapter = null;
            DataSet dsInstances = null;

            try
            {
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append("SELECT ");
                // The TOP and ROWNUM handling matches the overload without parameters, so the two
                // methods produce the same SQL for the same arguments.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "SQLOLEDB")
                {
                    sbSQL.Append("TOP ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }
                
                //Columns names
                sbSQL.Append(String.Join(",", arrsColList));

                //From table
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);

                //where clause
                if (sFilterText != null && sFilterText.Length > 0)
                {
                    sbSQL.Append(" WHERE ");

                    // Add filter
                    sbSQL.Append(sFilterText);
                }
                //order by
                sbSQL.Append(" ORDER BY ");
                sbSQL.Append(String.Join(",", arrsKeyColumns));

                // The same ROWNUM wrapping is applied for MSDAORA, after ORDER BY so that the
                // limit keeps the first rows by key.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "MSDAORA")
                {
                    // Wrap the ordered query so the rows limit applies after ordering
                    sbSQL.Insert(0, "SELECT * FROM (");

                    //rows limits
                    sbSQL.Append(") WHERE ROWNUM <= ");
                    sbSQL.Append(iTopReturnRows.ToString());
                    sbSQL.Append(" ");
                }

                //Create command
                oledbCmd = m_objProvider.GetCommand();
                oledbCmd.CommandText = sbSQL.ToString();

                //Se agregan los parametros
                if (!string.IsNullOrEmpty(sFilterText))
                {
                    // Parameters are bound only when there is a filter, one per dictionary entry.
                    // OLE DB text commands bind by position to "?" markers and ignore the "@"
                    // name. The filter's markers must therefore appear in the order the dictionary
                    // enumerates its entries. A null htParameters with a non-empty filter throws
                    // NullReferenceException.
                    foreach (KeyValuePair<string, object> row in htParameters)
                    {
                        string sKey = row.Key.ToString();
                        // Every value must be a CAttribData, or the cast throws
                        // InvalidCastException. Only its Value is bound.
                        CAttribData attribute = (CAttribData)row.Value;

                        oledbCmd.Parameters.AddWithValue("@" + sKey, attribute.Value);
                    }
                }

                //Create dataadapter
                oledbAdapter = new OleDbDataAdapter(oledbCmd);

                //Create dataset
                dsInstances = new DataSet();

                //check if we fill schema
                if (bFillSchema)
                    oledbAdapter.FillSchema(dsInstances, SchemaType.Mapped, InstancesTableName);

                //fill instances
                oledbAdapter.Fill(dsInstances, InstancesTableName);
                return dsInstances;
            }
            finally
            {
                if (dsInstances != null)
                    dsInstances.Dispose();

                if (oledbAdapter != null)
                    oledbAdapter.Dispose();

                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }

        }

        /// <summary>
        /// Gets an attribute value for a given instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Enity key attributes</param>
        /// <param name="arroKeyValues">Entity key values</param>
        /// <param name="sAttrSource">Attribute source to get</param>
        /// <returns>The requried attribute</returns>
        public object GetAttributeValue(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string sAttrSource)
        {
            OleDbCommand oledbCmd = null;
            try
            {
                // Build sql statement
                StringBuilder sbSQL = new StringBuilder();
                // Only sAttrSource is selected, so the result has a single column, which is read
                // back as Rows[0][0].
                sbSQL.Append("SELECT ");
                sbSQL.Append(sAttrSource);
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);
                sbSQL.Append(" WHERE ");

                //Create command
                oledbCmd = m_objProvider.GetCommand();

                // Add where clause
                string[] arrParamValue = m_objProvider.AddInstanceWhereClause(oledbCmd, sbSQL, arrsKeyColumns, arroKeyValues);

                // Runs the query and returns entity instances
                DataTable dtInstance = m_objProvider.RunEntityInstanceQuery(oledbCmd, sbSQL.ToString(), sEntSource, String.Join(",", arrParamValue));
                // RunEntityInstanceQuery throws when no row or several rows match, so row 0 always
                // exists here. A database NULL comes back as DBNull.Value, not null.
                return dtInstance.Rows[0][0];
            }
            finally
            {
                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        /// <summary>
        /// Checks for the existence of an entity instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Key colum names</param>
        /// <param name="arroKeyValues">Key colum values</param>
        /// <returns>True: if exists an instance with given keys, false otherwise</returns>	
        public bool ExistsEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OleDbCommand oledbCmd = null;
            try
            {
                // Build sql statement
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append(" SELECT ");
                // The key columns are selected only so that the query returns a row to count.
                // Their values are discarded.
                sbSQL.Append(string.Join(",", arrsKeyColumns));
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);
                sbSQL.Append(" WHERE ");

                //Create command
                oledbCmd = m_objProvider.GetCommand();

                // Add where clause
                string[] arrParamValue = m_objProvider.AddInstanceWhereClause(oledbCmd, sbSQL, arrsKeyColumns, arroKeyValues);

                // Runs the query and returns entity instances
                m_objProvider.RunEntityInstanceQuery(oledbCmd, sbSQL.ToString(), sEntSource, String.Join(",", arrParamValue));

                // Reaching this line means exactly one row matched.
                return true;
            }
            catch (CustomVirtualizationException cveExc)
            {
                // RunEntityInstanceQuery marks the no-row case with an inner
                // ArgumentNullException, which becomes false. The duplicate case, marked with an
                // inner ArgumentOutOfRangeException, and every other failure are rethrown.
                if (cveExc.InnerException is ArgumentNullException)
                    return false;
                else
                    throw;
            }
            finally
            {
                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        /// <summary>
        /// Checks for the existence of an entity instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="sColumn">column to check for existence</param>
        /// <param name="oValue">value</param>
        /// <param name="arrsKeyColumns">Key colum names</param>
        /// <param name="arroKeyValues">Key colum values</param>
        /// <returns>Number of records with key column for the specified compare criteria</returns>
        public int ExistsEntityInstance(string sEntSource, string sColumn, object oValue, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OleDbCommand oledbCmd = null;
            DataTable dtInstance = null;

            try
            {
                // Build sql statement
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append(" SELECT ");
                sbSQL.Append(string.Join(",", arrsKeyColumns));
                sbSQL.Append(" FROM ");
                sbSQL.Append(sEntSource);
                sbSQL.Append(" WHERE ");
                sbSQL.Append(sColumn);
                // The row is found by one column compared with one positional parameter rather
                // than by the key. For example, sColumn "CODE" gives " SELECT ID FROM T WHERE CODE
                // = ? ".
                sbSQL.Append(" = ? ");

                //Create command
                oledbCmd = m_objProvider.GetCommand();
                // OLE DB binds this parameter to the single "?" marker by position. The name is
                // only a label.
                oledbCmd.Parameters.AddWithValue("ExistsParam", oValue);

                // Runs the query and returns entity instances
                dtInstance = m_objProvider.RunEntityInstanceQuery(oledbCmd, sbSQL.ToString(), sEntSource, string.Format("Column {0} Value {1}", sColumn, oValue));

                // These array checks run only after the query has returned exactly one row, so
                // they are never reached when no row or several rows match.
                if (arroKeyValues == null)
                    throw new ArgumentNullException("arroKeyValues", "Please pass an empty object array");

                // arroKeyValues serves as an output buffer and must already be sized to the number
                // of key columns.
                if (arroKeyValues.Length != arrsKeyColumns.Length)
                    throw new ArgumentOutOfRangeException("arroKeyValues", "Please pass an object array with same length as key columns array");

                int iIndex = 0;

                // The selected columns are the key columns in arrsKeyColumns order, so the values
                // land in the buffer in that order. For example, keys {"A","B"} put the matched
                // row's A in arroKeyValues[0] and its B in arroKeyValues[1].
                foreach (DataColumn dtColumn in dtInstance.Columns)
                    arroKeyValues[iIndex++] = dtInstance.Rows[0][dtColumn.ColumnName];

                return 1;
            }
            catch (Exception exc)
            {
                // A duplicate match arrives with an inner ArgumentOutOfRangeException whose
                // ActualValue is the row count, so three matching rows return 3.
                if (exc.InnerException is ArgumentOutOfRangeException)
                {
                    return (int)((ArgumentOutOfRangeException)exc.InnerException).ActualValue;
                }

                // No match returns 0. The ArgumentNullException and ArgumentOutOfRangeException
                // thrown above for arroKeyValues carry no inner exception, so they reach the
                // rethrow.
                if (exc.InnerException is ArgumentNullException)
                {
                    return 0;
                }
                else
                    throw;
            }
            finally
            {
                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
                if (dtInstance != null)
                    dtInstance.Dispose();
            }
        }

        /// <summary>
        /// Adds an entity instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="htAddCols">hashtable with ColName=>value</param>
        /// <param name="arrsKeyColumns">Key colum names</param>
        /// <param name="arroKeyValues">Key column values</param>
        /// <param name="arrsAutoColumns">Auto columns to retrieve</param>
        /// <returns>hashtable of db computed columns</returns>		
        public Hashtable AddEntity(string sEntSource, Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns)
        {
            OleDbCommand oledbCmd = null;
            Hashtable htRetColumns = new Hashtable();
            int autoIDValue = 0;
            bool hasAutoID = false;
            string autoIdColumn = "";
            // The table starts empty, so the result loop below sees zero rows when the re-read
            // query does not run.
            DataTable dtInstance = new DataTable();
            object identity = null;
            try
            {
                // Build sql statement
                StringBuilder sbSQLColumns = new StringBuilder((htAddCols.Count * 10));
                StringBuilder sbSQLValues = new StringBuilder((htAddCols.Count * 10));
                // Create command
                oledbCmd = m_objProvider.GetCommand();

                // Prepare parameters
                int count = 0;
                // The same loop writes the column list and the parameters, so the i-th "?" always
                // binds the i-th column's value, whatever order the hashtable enumerates in.
                foreach (DictionaryEntry item in htAddCols)
                {
                    sbSQLColumns.Append(item.Key);
                    sbSQLColumns.Append(",");
                    sbSQLValues.Append("?,");
                    oledbCmd.Parameters.AddWithValue("InsertParam" + count, item.Value);
                    count++;
                }

                // An empty htAddCols leaves both builders empty and is rejected before any SQL
                // runs.
                if (sbSQLColumns.Length == 0 || sbSQLValues.Length == 0)
                {
                    throw new CustomVirtualizationException("Nothing to insert.");
                }


                // Building query to return the inserted values, in original attributes array order
                StringBuilder sbInsertSql = new StringBuilder();
                StringBuilder sbSelectCols = new StringBuilder();

                // make query for insert data
                sbInsertSql.Append("INSERT INTO ");
                sbInsertSql.Append(sEntSource);
                sbInsertSql.Append(" ( ");
                // The trailing comma is dropped from each list. For example, {A:1, B:2} gives
                // "INSERT INTO T ( A,B ) VALUES ( ?,? ) ", with the column order taken from the
                // hashtable.
                sbInsertSql.Append(sbSQLColumns.Remove(sbSQLColumns.Length - 1, 1).ToString());
                sbInsertSql.Append(" ) VALUES ( ");
                sbInsertSql.Append(sbSQLValues.Remove((sbSQLValues.Length - 1), 1).ToString());
                sbInsertSql.Append(" ) ");

                //Find if there is an autocolumn inside key columns list
                for (int x = 0; x < arrsKeyColumns.Length; x++)
                {
                    // This loop finds the first key column that also appears among the auto
                    // columns. Names are compared with exact, case-sensitive equality, and only
                    // that one column is treated as the generated identity.
                    for (int y = 0; y < arrsAutoColumns.Length; y++)
                    {
                        if (arrsAutoColumns[y].ToString() == arrsKeyColumns[x].ToString())
                        {
                            hasAutoID = true;
                            autoIdColumn = arrsKeyColumns[x].ToString();
                            break;
                        }
                    }
                    if (hasAutoID) break;
                }

                //Check if we have any identity key
                if (hasAutoID)
                {
                    // How the generated key is read back depends on the provider name in the
                    // metadata.
                    switch (m_objProvider.GetOleDbProvider)
                    {
                        //rules for sqlserver
                        case "SQLOLEDB":
                            //Adds item tu return the id inserted within this SQL sentence
                            sbInsertSql.Append(" SELECT SCOPE_IDENTITY() ");
                            // SCOPE_IDENTITY is appended to the same batch, so ExecuteScalar
                            // returns the identity this INSERT created in this scope, not one
                            // created by a trigger or another session.
                            oledbCmd.CommandText = sbInsertSql.ToString();
                            //get the auto increment value of first insert
                            identity = oledbCmd.ExecuteScalar();
                            // A NULL result leaves autoIDValue at 0. Otherwise the value is
                            // converted to int, and an identity beyond the Int32 range throws
                            // OverflowException.
                            if (identity != null && identity != DBNull.Value)
                                autoIDValue = Convert.ToInt32(identity);
                            break;

                        // For MSDAORA the insert runs on its own, and the key is then fetched by a
                        // second statement on the same command, connection and transaction.
                        case "MSDAORA":
                            oledbCmd.CommandText = sbInsertSql.ToString();
                            //get the auto increment value of first insert
                            oledbCmd.ExecuteNonQuery();

                            //Clears the string in order to build another select query to return autoIDValue
                            sbInsertSql.Remove(0, sbInsertSql.Length);

                            // The builder is reused for a query against DUAL, and its single
                            // result is converted the same way as for SQL Server.
                            sbInsertSql.Append(" SELECT aaIdentity() FROM DUAL " );

                            oledbCmd.CommandText = sbInsertSql.ToString();
                            //get the auto increment value of first insert
                            identity = oledbCmd.ExecuteScalar();
                            if (identity != null && identity != DBNull.Value)
                                autoIDValue = Convert.ToInt32(identity);
                            break;

                        default:
                            // Any other provider with an auto key column fails here, before any
                            // SQL has run.
                            throw new CustomVirtualizationException("Auto key columns are not supported for provider " + m_objProvider.GetOleDbProvider + ".");
                    }

                }
                else
                {
                    // Without an auto key the insert runs once and no value is read back.
                    oledbCmd.CommandText = sbInsertSql.ToString();
                    oledbCmd.ExecuteNonQuery();
                }

                // The insert parameters are cleared so the re-read query below binds only its key
                // parameters.
                oledbCmd.Parameters.Clear();
                // cheking if some attribute are autocolumn if yes execute a query to return that instances
                if (arrsAutoColumns.Length != 0)
                {
                    // The builder is reused for a SELECT of the remaining auto columns, whose
                    // values the database set during the insert.
                    sbInsertSql.Remove(0, sbInsertSql.Length);
                    sbInsertSql.Append("SELECT ");

                    // Making query for selecting the income values
                    for (int x = 0; x < arrsAutoColumns.Length; x++)
                    {
                        // The identity column is skipped because its value is already held in
                        // autoIDValue.
                        if (arrsAutoColumns[x].ToString() == autoIdColumn)
                            continue;

                        sbSelectCols.Append(arrsAutoColumns[x]);
                        sbSelectCols.Append(", ");
                    }

                    if (sbSelectCols.Length > 0)
                    {
                        // Only the final comma is removed and its space is kept, so "X, Y, "
                        // becomes "X, Y " and the "FROM " that follows joins cleanly.
                        sbSelectCols.Remove( sbSelectCols.Length - 2, 1);
                        sbInsertSql.Append(sbSelectCols.ToString());
                        sbInsertSql.Append("FROM ");
                        sbInsertSql.Append(sEntSource);
                        sbInsertSql.Append(" WHERE ");

                        // Creating where clause
                        for (int x = 0; x < arrsKeyColumns.Length; x++)
                        {
                            sbInsertSql.Append(arrsKeyColumns[x]);
                            sbInsertSql.Append("= ? AND ");
                            // The identity key is matched against the generated value. Every other
                            // key uses its inserted value from htAddCols, looked up by the exact
                            // key name, so each non-auto key column must be one of the inserted
                            // columns.
                            if (arrsKeyColumns[x].ToString() == autoIdColumn)
                            {
                                oledbCmd.Parameters.AddWithValue("InstanceParam" + x, autoIDValue);
                            }
                            else
                            {
                                oledbCmd.Parameters.AddWithValue("InstanceParam" + x, htAddCols[arrsKeyColumns[x].ToString()]);
                            }
                        }
                        // This cuts " AND" from the trailing " AND ". For example, "K1= ? AND K2=
                        // ? AND " becomes "K1= ? AND K2= ? ".
                        sbInsertSql.Remove(sbInsertSql.Length - 5, 4);
                        // Running query 
                        dtInstance = m_objProvider.RunEntityInstanceQuery(oledbCmd, sbInsertSql.ToString(), sEntSource, null);
                    }
                    // Build hashtable with income values
                    for (int x = 0; x < arrsAutoColumns.Length; x++)
                    {
                        // The identity column gets autoIDValue, and the other auto columns get
                        // their values from the single re-read row.
                        if (arrsAutoColumns[x].ToString() == autoIdColumn)
                        {
                            htRetColumns.Add(arrsAutoColumns[x].ToString(), autoIDValue);
                        }
                        else
                        {
                            // dtInstance has a row only when the re-read ran, because
                            // RunEntityInstanceQuery throws rather than return zero or several
                            // rows.
                            if (dtInstance.Rows.Count > 0)
                            {
                                htRetColumns.Add(arrsAutoColumns[x].ToString(), dtInstance.Rows[0][arrsAutoColumns[x]]);
                            }
                        }
                    }
                }
                // For example, auto columns {"ID","CREATED"} with ID as a key return ID mapped to
                // the new identity and CREATED mapped to the stored value. With no auto columns
                // the hashtable comes back empty.
                return htRetColumns;

            }
            finally
            {
                if (dtInstance != null)
                    dtInstance.Dispose();

                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        /// <summary>
        /// Updates an already existent entity instance.
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Key colum names</param>
        /// <param name="arroKeyValues">Key colum values</param>
        /// <param name="htUpdateCols">hashtable with ColName=>Value</param>
        /// <param name="arrsAutoColumns">Auto columns to retrieve</param>
        /// <returns>hashtable with auto update columns</returns>
        public Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Hashtable htUpdateCols, string[] arrsAutoColumns)
        {
            OleDbCommand oledbCmd = null;
            Hashtable htRetColumns = new Hashtable();
            bool hasAutoID = false;
            string autoIdColumn = "";
            DataTable dtInstance = new DataTable();
            try
            {
                // Build sql statement
                StringBuilder sbSQLColumns = new StringBuilder((htUpdateCols.Count * 10));
                // Create command
                oledbCmd = m_objProvider.GetCommand();

                // Prepare parameters
                int count = 0;
                // Each column adds "col=? ," and one positional parameter, taken in the same
                // hashtable order.
                foreach (DictionaryEntry item in htUpdateCols)
                {
                    sbSQLColumns.Append(item.Key);
                    sbSQLColumns.Append("=? ,");
                    oledbCmd.Parameters.AddWithValue("UpdateParam" + count, item.Value);
                    count++;
                }

                // When nothing is to be updated, no SQL runs and an empty hashtable is returned.
                if (htUpdateCols.Count > 0 && sbSQLColumns.Length > 0)
                {
                    // The final comma is dropped, so {A:1,B:2} gives "A=? ,B=? ".
                    sbSQLColumns.Remove(sbSQLColumns.Length - 1, 1);

                    // Building query to return the inserted values, in original attributes array order
                    StringBuilder sbUpdateSql = new StringBuilder();
                    StringBuilder sbSelectCols = new StringBuilder();

                    // make query for update data
                    sbUpdateSql.Append(" UPDATE ");
                    sbUpdateSql.Append(sEntSource);
                    sbUpdateSql.Append(" SET ");
                    sbUpdateSql.Append(sbSQLColumns.ToString());
                    sbUpdateSql.Append(" WHERE ");
                    // The key parameters are added after the SET parameters. This matches the
                    // order of the "?" markers in the finished statement: SET values first, then
                    // keys.
                    m_objProvider.AddInstanceWhereClause(oledbCmd, sbUpdateSql, arrsKeyColumns, arroKeyValues);
                    oledbCmd.CommandText = sbUpdateSql.ToString();

                    oledbCmd.ExecuteNonQuery();
                    // All parameters are cleared so the re-read query below binds only its own key
                    // values.
                    oledbCmd.Parameters.Clear();

                    //Find if there is an autocolumn inside key columns list
                    for (int x = 0; x < arrsKeyColumns.Length; x++)
                    {
                        // The identity key is detected the same way as in AddEntity. Here it only
                        // excludes that column from the re-read and from the result.
                        for (int y = 0; y < arrsAutoColumns.Length; y++)
                        {
                            if (arrsAutoColumns[y].ToString() == arrsKeyColumns[x].ToString())
                            {
                                hasAutoID = true;
                                autoIdColumn = arrsKeyColumns[x].ToString();
                                break;
                            }
                        }
                        if (hasAutoID) break;
                    }

                    // cheking if some attribute are autocolumn if yes execute a query to return that instances
                    if (arrsAutoColumns.Length != 0)
                    {
                        sbUpdateSql.Remove(0, sbUpdateSql.Length);
                        sbUpdateSql.Append("SELECT ");

                        // Making query for selecting the income values
                        for (int x = 0; x < arrsAutoColumns.Length; x++)
                        {
                            if (arrsAutoColumns[x].ToString() == autoIdColumn)
                                continue;

                            sbSelectCols.Append(arrsAutoColumns[x]);
                            sbSelectCols.Append(", ");
                        }

                        // If the only auto column is the identity key, nothing is re-read and the
                        // result stays empty.
                        if (sbSelectCols.Length > 0)
                        {
                            sbSelectCols.Remove(sbSelectCols.Length - 2, 1);
                            sbUpdateSql.Append(sbSelectCols.ToString());
                            sbUpdateSql.Append("FROM ");
                            sbUpdateSql.Append(sEntSource);
                            sbUpdateSql.Append(" WHERE ");

                            // Creating where clause
                            for (int x = 0; x < arrsKeyColumns.Length; x++)
                            {
                                sbUpdateSql.Append(arrsKeyColumns[x]);
                                sbUpdateSql.Append("= ? AND ");
                                // A key column that was also updated is matched on its new value,
                                // and any other key on its old value from arroKeyValues.
                                // ContainsKey uses the hashtable's own comparer.
                                if (htUpdateCols.ContainsKey(arrsKeyColumns[x]))
                                {
                                    oledbCmd.Parameters.AddWithValue("InstanceParam" + x, htUpdateCols[arrsKeyColumns[x]]);
                                }
                                else
                                {
                                    oledbCmd.Parameters.AddWithValue("InstanceParam" + x, arroKeyValues[x]);
                                }
                            }
                            // This trims the trailing " AND" the same way as in AddEntity, leaving
                            // "K1= ? AND K2= ? ".
                            sbUpdateSql.Remove(sbUpdateSql.Length - 5, 4);
                            // Running query 
                            dtInstance = m_objProvider.RunEntityInstanceQuery(oledbCmd, sbUpdateSql.ToString(), sEntSource, null);

                            // Build hashtable with income values
                            for (int x = 0; x < arrsAutoColumns.Length; x++)
                            {
                                if (arrsAutoColumns[x].ToString() == autoIdColumn)
                                    continue;

                                // RunEntityInstanceQuery guarantees exactly one row, so Rows[0] is
                                // the updated record. The identity key never appears in the
                                // result.
                                htRetColumns.Add(arrsAutoColumns[x].ToString(), dtInstance.Rows[0][arrsAutoColumns[x]]);
                            }
                        }
                    }
                }
                return htRetColumns;
            }
            finally
            {
                if (dtInstance != null)
                    dtInstance.Dispose();

                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        /// <summary>
        /// Deletes a entity instance
        /// </summary>
        /// <param name="sEntSource">Entity mapped source</param>
        /// <param name="arrsKeyColumns">Key colum names</param>
        /// <param name="arroKeyValues">Key colum values</param>
        /// <returns>True, if succeded. False otherwise</returns>
        public bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OleDbCommand oledbCmd = null;

            try
            {
                // Build sql statement
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append("DELETE FROM ");
                sbSQL.Append(sEntSource);
                sbSQL.Append(" WHERE ");

                //Create command
                oledbCmd = m_objProvider.GetCommand();

                // The key filter is the same as for reads, so at least one key column is required.
                m_objProvider.AddInstanceWhereClause(oledbCmd, sbSQL, arrsKeyColumns, arroKeyValues);
                oledbCmd.CommandText = sbSQL.ToString();
                // Returns true when at least one row was deleted. Zero affected rows gives false
                // rather than an exception.
                return 0 < oledbCmd.ExecuteNonQuery();
            }
            finally
            {
                // Clean resources
                if (oledbCmd != null)
                {
                    oledbCmd.Dispose();
                    oledbCmd = null;
                }
            }
        }

        #endregion


    }
}
