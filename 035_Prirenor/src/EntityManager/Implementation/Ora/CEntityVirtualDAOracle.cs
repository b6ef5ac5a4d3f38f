/*
 * Reads and writes the rows of the Oracle tables or views behind entities. It builds SQL text from
 * entity source names, column lists and key columns, and binds values as command parameters. The
 * working methods take their commands from the provider set by Init, so Init must run first.
 * Key-based lookups, updates and deletes let the provider append the WHERE conditions through
 * AddInstanceWhereClause, and reads run through the provider's RunEntityInstanceQuery or
 * FillService. Inserts report auto-computed columns through a RETURNING ... INTO clause, and
 * updates report them through a second SELECT on the key.
 */
using System;
using PrireNor.EntityManager.Interfaces;
using System.Data.OleDb;
using System.Data;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Collections.Generic;
using Prirenor.Metadata;
using Prirenor.Trace;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Linq.Expressions;
using Prirenor.DA;
using System.Data.Common;
using PrireNor.Resources;
using Prirenor.DA.Defs;
using PrireNor.Cache;
using Prirenor.Settings;
using Oracle.DataAccess.Client;
using PrireNor.EntityManager.Interfaces.CustomSource;

namespace PrireNor.EntityManager.Implementation.Ora
{
    public class CEntityVirtualDAOracle : IEntityVirtualDA, IEntityVirtualDA11, ICustomVirtualizationDA
    {
        protected bool m_bDisposed;
        /// <summary>
        /// Metadata passed to the array-based Init; the ICustomVirtualizationDA Init leaves it as
        /// it was.
        /// </summary>
        protected HybridDictionary m_htMetadata;
        protected const string InstancesTableName = "ENTITYINSTANCES";
        /// <summary>
        /// Concrete Oracle provider. Every working method calls GetCommand on it, so one of the
        /// Init overloads must set it before any query or write.
        /// </summary>
        protected CProviderVirtualDAOracle m_objProvider;
        /// <summary>
        /// Reads the CEntityDAOleDbTransactionEnabled setting on each access. A value that
        /// UtilCommons.IsEmpty reports empty counts as enabled; otherwise the value must parse as
        /// an integer and only 1 enables it. For example "0" gives false, and "yes" makes int.Parse
        /// throw a FormatException.
        /// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                var valor = CSettingsFactory.Settings["CEntityDAOleDbTransactionEnabled"];
                return
                    Prirenor.UtilCommon.UtilCommons.IsEmpty(valor) ||
                    int.Parse(valor) == 1;
            }
        }

        protected readonly IComparer keyComparer = new CaseInsensitiveComparer();

        public CEntityVirtualDAOracle()
        {
            m_bDisposed = false;
        }

        /// <summary>
        /// Only marks the instance disposed; each method disposes its own command in finally, so
        /// there is nothing else to release here. Calling it again changes nothing.
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for any provider that is not a
        /// CProviderVirtualDAOracle.
        /// </summary>
        public void Init(IProviderVirtualDA objProvider, HybridDictionary htMetadata)
        {
            m_objProvider = (CProviderVirtualDAOracle)objProvider;
            m_htMetadata = htMetadata;
        }

        /// <summary>
        /// Builds "SELECT cols FROM source WHERE" and lets the provider append the key predicate
        /// and its parameters. The parameter names it returns are joined with commas and passed
        /// along with the query. The result table is renamed ENTITYINSTANCES, the same name the
        /// table-fill methods use.
        /// </summary>
        public DataSet GetEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsColList)
        {
            OracleCommand objCommand = null;
            DataSet objDataSet = null;
            try
            {
                StringBuilder strSQL = new StringBuilder();

                strSQL.Append(" SELECT ");

                // arrsColList goes into the statement as raw SQL text, so each entry must be a
                // column name or expression valid for sEntSource.
                strSQL.Append(String.Join(",", arrsColList));

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);
                strSQL.Append(" WHERE ");

                objCommand = m_objProvider.GetCommand();
                // The WHERE keyword is already in the builder, so AddInstanceWhereClause only
                // appends the conditions after it.
                var sParamNames = m_objProvider.AddInstanceWhereClause(objCommand, strSQL, arrsKeyColumns, arroKeyValues);

                objDataSet = new DataSet();
                objDataSet.Tables.Add(m_objProvider.RunEntityInstanceQuery(objCommand, strSQL.ToString(), sEntSource, String.Join(",", sParamNames)));
                objDataSet.Tables[0].TableName = InstancesTableName;

                return objDataSet;
            }
            finally
            {
                if (objDataSet != null)
                    objDataSet.Dispose();

                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }
        /// <summary>
        /// Returns the rows of sEntSource that match an optional filter, ordered by the key
        /// columns, in a table named ENTITYINSTANCES. sFilterText is pasted into the WHERE clause
        /// as it is, so any values in it are literal SQL, not bound parameters.
        /// </summary>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows)
        {
            OracleCommand objCommand = null;
            OracleDataAdapter objDataAdapter = null;
            DataSet objDataSet = null;

            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("SELECT ");

                strSQL.Append(String.Join(",", arrsColList));

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);

                // A null or empty filter leaves out the WHERE clause and selects every row.
                if (sFilterText != null && sFilterText.Length > 0)
                {
                    strSQL.Append(" WHERE ");
                    strSQL.Append(sFilterText);
                }

                // Ordering by the key columns is what lets the ROWNUM wrapper below take the first
                // rows by key.
                strSQL.Append(" ORDER BY ");

                strSQL.Append(String.Join(",", arrsKeyColumns));

                // The ROWNUM limit is added only when the provider reports MSDAORA. With any other
                // provider, iTopReturnRows has no effect here. The ordered query is wrapped so the
                // limit applies after ordering.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "MSDAORA")
                {
                    // Example: columns ID,NAME from T ordered by ID with iTopReturnRows 10 becomes
                    // "SELECT * FROM (SELECT ID,NAME FROM T ORDER BY ID) WHERE ROWNUM <= 10 ".
                    strSQL.Insert(0, "SELECT * FROM (");
                    strSQL.Append(") WHERE ROWNUM <= ");
                    strSQL.Append(iTopReturnRows.ToString());
                    strSQL.Append(" ");
                }

                objCommand = m_objProvider.GetCommand();
                objCommand.CommandText = strSQL.ToString();

                objDataAdapter = new OracleDataAdapter(objCommand);

                objDataSet = new DataSet();

                // With bFillSchema, the table is first created under ENTITYINSTANCES with the
                // source's column types and keys. The fill below then targets that same table
                // name.
                if (bFillSchema)
                    objDataAdapter.FillSchema(objDataSet, SchemaType.Mapped, InstancesTableName);

                // The provider's FillService loads the rows; the adapter is used here only for
                // FillSchema.
                m_objProvider.FillService.Fill(objDataSet, objCommand, InstancesTableName);
                return objDataSet;
            }
            finally
            {
                if (objDataSet != null)
                    objDataSet.Dispose();

                if (objDataAdapter != null)
                    objDataAdapter.Dispose();

                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }
        /// <summary>
        /// Builds the same query as the overload above, but binds named values from htParameters to
        /// the placeholders in sFilterText. Placeholders may be written with @, and the code turns
        /// them into Oracle's : prefix.
        /// </summary>
        public DataSet GetEntityInstancesTable(string sEntSource, string[] arrsKeyColumns, string[] arrsColList, string sFilterText, bool bFillSchema, int iTopReturnRows, Dictionary<string, object> htParameters)
        {
            OracleCommand objCommand = null;
            OracleDataAdapter objDataAdapter = null;
            DataSet objDataSet = null;

            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("SELECT ");

                strSQL.Append(String.Join(",", arrsColList));

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);

                if (sFilterText != null && sFilterText.Length > 0)
                {
                    strSQL.Append(" WHERE ");
                    strSQL.Append(sFilterText);
                }

                strSQL.Append(" ORDER BY ");

                strSQL.Append(String.Join(",", arrsKeyColumns));

                // Applies the same ROWNUM wrapping as the overload above, under the same MSDAORA
                // condition.
                if (iTopReturnRows > 0 && m_objProvider.GetOleDbProvider == "MSDAORA")
                {
                    strSQL.Insert(0, "SELECT * FROM (");
                    strSQL.Append(") WHERE ROWNUM <= ");
                    strSQL.Append(iTopReturnRows.ToString());
                    strSQL.Append(" ");
                }

                objCommand = m_objProvider.GetCommand();
                // Replace acts on every @ in the whole statement, including any @ inside string
                // literals in sFilterText.
                objCommand.CommandText = strSQL.ToString().Replace("@", ":");

                // Parameters are bound only when a filter exists, since without one the statement
                // has no placeholders. When a filter exists, htParameters must be non-null and
                // each value must be a CAttribData, or the foreach or the cast throws.
                if (!String.IsNullOrEmpty(sFilterText))
                {
                    foreach (var param in htParameters)
                    {
                        string key = param.Key;
                        CAttribData attrib = (CAttribData)param.Value;
                        // Entries with Id -1 get no parameter, so the filter must not reference
                        // them.
                        if (attrib.Id != -1)
                        {
                            // Image values are bound through the provider's AddParameterToCommand.
                            // Every other type is built as a COracleParameter, whose fields are
                            // copied into an Oracle parameter; UseCurrentSourceColumnValue chooses
                            // between the Current and Original row versions.
                            if (attrib.Type != EDataType.Image)
                            {
                                var objParam = new COracleParameter(key, attrib.Type, attrib.Size, attrib.Value);
                                objCommand.Parameters.Add(objParam.ParameterName, objParam.DataType, objParam.Size, (ParameterDirection)objParam.Direction, true, objParam.Precision, objParam.Scale, objParam.SourceColumn, objParam.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original, objParam.Value);
                            }
                            else
                                CProviderVirtualDAOracle.AddParameterToCommand(objCommand, attrib.Value, key);
                        }
                    }
                }

                objDataAdapter = new OracleDataAdapter(objCommand);

                objDataSet = new DataSet();

                if (bFillSchema)
                    objDataAdapter.FillSchema(objDataSet, SchemaType.Mapped, InstancesTableName);

                m_objProvider.FillService.Fill(objDataSet, objCommand, InstancesTableName);
                return objDataSet;
            }
            catch (OracleException ex)
            {
                // Oracle error 942 (ORA-00942, table or view does not exist) is rewrapped with the
                // source name appended, for example the driver message followed by ". Table =
                // ORDERS". Every other Oracle error is rethrown unchanged.
                if (ex.Number == 942)
                    throw new VirtualDAOracleException(ex.Message + String.Format(". Table = {0}", sEntSource), ex);
                throw;
            }
            finally
            {
                if (objDataSet != null)
                    objDataSet.Dispose();

                if (objDataAdapter != null)
                    objDataAdapter.Dispose();

                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }
        /// <summary>
        /// Selects the single expression sAttrSource for the instance with the given keys and
        /// returns the first column of the first row. If the query returns an empty table, Rows[0]
        /// throws an IndexOutOfRangeException.
        /// </summary>
        public object GetAttributeValue(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, string sAttrSource)
        {
            OracleCommand objCommand = null;
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("SELECT ");

                strSQL.Append(sAttrSource);

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);

                strSQL.Append(" WHERE ");
                objCommand = m_objProvider.GetCommand();
                var sParamNames = m_objProvider.AddInstanceWhereClause(objCommand, strSQL, arrsKeyColumns, arroKeyValues);

                return m_objProvider.RunEntityInstanceQuery(objCommand, strSQL.ToString(), sEntSource, sParamNames).Rows[0][0];
            }
            finally
            {
                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }

        /// <summary>
        /// Runs the key lookup and ignores its rows, so reaching the return means the instance
        /// exists. A CustomVirtualizationException raised in the try and wrapping an
        /// ArgumentNullException is read as not found. Any other exception propagates.
        /// </summary>
        public bool ExistsEntityInstance(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OracleCommand objCommand = null;
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append(" SELECT ");

                strSQL.Append(String.Join(",", arrsKeyColumns));

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);

                strSQL.Append(" WHERE ");
                objCommand = m_objProvider.GetCommand();
                var sParamNames = m_objProvider.AddInstanceWhereClause(objCommand, strSQL, arrsKeyColumns, arroKeyValues);
                
                var resultsinst = m_objProvider.RunEntityInstanceQuery(objCommand, strSQL.ToString(), sEntSource, String.Join(",", sParamNames));

                return true;

            }
            catch (CustomVirtualizationException cve)
            {

                if (cve.InnerException is ArgumentNullException)
                {
                    return false;
                }
                throw;
            }
            finally
            {
                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }
        /// <summary>
        /// Looks up a row by one non-key column value and copies that row's key values into
        /// arroKeyValues. The caller supplies that array with one slot per key column. Example:
        /// keys {ID, CODE} and STATUS = 'OPEN' matching a row with ID 7 and CODE 'X' fill
        /// arroKeyValues with {7, "X"} and return 1.
        /// </summary>
        public int ExistsEntityInstance(string sEntSource, string sColumn, object oValue, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OracleCommand objCommand = null;
            DataTable dt = null;
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append(" SELECT ");

                strSQL.Append(String.Join(",", arrsKeyColumns));

                strSQL.Append(" FROM ");
                strSQL.Append(sEntSource);
                strSQL.Append(" WHERE ");
                strSQL.Append(sColumn);
                strSQL.Append(" = :ExistsParam ");

                objCommand = m_objProvider.GetCommand();

                objCommand.Parameters.Add("ExistsParam", oValue);
                // The last argument describes the lookup as "Column name Value value" rather than
                // listing parameter names.
                dt = m_objProvider.RunEntityInstanceQuery(objCommand, strSQL.ToString(), sEntSource, String.Format("Column {0} Value {1}", sColumn, oValue));

                // These checks run only after the query. They throw directly, with no inner
                // exception, so the catch below rethrows them rather than mapping them to a return
                // value.
                if (arroKeyValues == null)
                    throw new ArgumentNullException("arroKeyValues", "Please pass an empty object array");

                if (arroKeyValues.Length != arrsKeyColumns.Length)
                    throw new ArgumentOutOfRangeException("arroKeyValues", "Please pass an object array with same length as key columns array");

                int iIndex = 0;

                // The select list is exactly arrsKeyColumns, so the result columns come back in
                // key order and fill arroKeyValues index by index. Only the first row is read.
                foreach (DataColumn dc in dt.Columns)
                    arroKeyValues[iIndex++] = dt.Rows[0][dc.ColumnName];

                return 1;
            }
            catch (Exception e)
            {

                // An inner ArgumentOutOfRangeException makes its ActualValue the return value,
                // which must be a boxed int or the cast throws. An inner ArgumentNullException
                // gives 0, meaning not found.
                if (e.InnerException is ArgumentOutOfRangeException)
                    return (int)((ArgumentOutOfRangeException)e.InnerException).ActualValue;

                if (e.InnerException is ArgumentNullException)
                    return 0;

                throw;
            }
            finally
            {
                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }

                if (dt != null)
                    dt.Dispose();
            }
        }

        [Obsolete("Use AddEntity with last parameter being a Dictionary")]
        public Hashtable AddEntity(string sEntSource, Hashtable htAddCols, string[] arrsKeyColumns, object[] arroKeyValues, string[] arrsAutoColumns)
        {
            throw new NotImplementedException("Obsolete method");
        }

        // new entities management

        private EntityOutputColumn[] InternalAddEntity(string entitySource,
                                                       EntityColumn[] addColumns,
                                                       KeyColumn[] keyColumns,
                                                       EntityAutoColumn[] autoColumns)
        {
            // Statement logging into the operation cache is on only when
            // TraceScopeCommitOperationOnError is exactly "1". It covers only inserts without auto
            // columns.
            var trace =
                CSettingsFactory.Settings["TraceScopeCommitOperationOnError"] == "1";

            OracleCommand objCommand = null;
            List<EntityOutputColumn> autocomputedGeneratedColumnsToReturn = new List<EntityOutputColumn>();

            try
            {

                StringBuilder strColNames = new StringBuilder(addColumns.Length * 10);
                StringBuilder strParamNames = new StringBuilder(addColumns.Length * 10);

                objCommand = this.m_objProvider.GetCommand();

                // Collects all columns and values to insert and add objCommand parameters
                int paramindex = 0;
                // Each column gets the placeholder :InsertParamN, counting from 0, and a parameter
                // of the same name. Both are added in the same order, so the parameter collection
                // matches the placeholder order in the text.
                foreach (EntityColumn column in addColumns)
                {
                    // Collects all columns and values to insert and add objCommand parameters
                    strColNames.Append(column.Name);
                    strColNames.Append(",");
                    strParamNames.Append(":InsertParam" + paramindex + ",");
                    CProviderVirtualDAOracle.AddParameterToCommand(objCommand, column, "InsertParam" + paramindex);
                    paramindex++;
                }

                // The two builders grow together, so this throws only when addColumns is empty. It
                // also keeps the trailing-comma removal below from running on an empty builder.
                if(strColNames.Length == 0 || strParamNames.Length == 0)
                    throw new CustomVirtualizationException("Nothing to insert.");

                //Command construction
                StringBuilder strSQL = new StringBuilder();
                strSQL.Append("INSERT INTO ");
                strSQL.Append(entitySource);
                strSQL.Append(" ( ");
                // Example: columns NAME and AGE give "INSERT INTO T ( NAME,AGE ) VALUES (
                // :InsertParam0,:InsertParam1 ) " once the trailing commas are removed.
                strSQL.Append(strColNames.Remove(strColNames.Length - 1, 1).ToString());
                strSQL.Append(" ) VALUES ( ");
                strSQL.Append(strParamNames.Remove(strParamNames.Length - 1, 1).ToString());
                strSQL.Append(" ) ");

                // Autocomputed columns will be collected in this statement
                if(autoColumns.Length != 0)
                {
                    var outputColumnsStatement = "";
                    var outputParamsStatement = "";

                    // Adds return parameters

                    var autoComputedParams =
                        new Dictionary<EntityAutoColumn, OracleParameter>();

                    var autoComputedIndex = 0;
                    // Each auto column adds its name to the RETURNING list and :outputParamN to
                    // the INTO list, with no separator after the last one. For example, ID and
                    // CREATED give " RETURNING ID, CREATED INTO :outputParam0, :outputParam1". The
                    // output parameters follow all input parameters, matching their place in the
                    // statement.
                    foreach (var entityAutoColumn in autoColumns)
                    {
                        var isnotlast = autoComputedIndex < autoColumns.Length - 1;

                        outputColumnsStatement += entityAutoColumn.Name + (isnotlast ? ", " : "");
                        outputParamsStatement += ":outputParam" + autoComputedIndex + (isnotlast ? ", " : "");

                        // An output parameter needs a declared type, which is mapped from the
                        // column's EDataType.
                        var oparam = new OracleParameter("outputParam" + autoComputedIndex,
                                            CProviderVirtualDAOracle.GetOracleDataType((EDataType)entityAutoColumn.DataType));

                        oparam.Direction = ParameterDirection.Output;
                        objCommand.Parameters.Add(oparam);
                        autoComputedParams.Add(entityAutoColumn, oparam);

                        autoComputedIndex++;
                    }
                    strSQL.Append(" RETURNING " + outputColumnsStatement + " INTO " + outputParamsStatement);

                    // Command execution
                    objCommand.CommandText = strSQL.ToString();
                    objCommand.ExecuteNonQuery();

                    // Gets auto columns
                    foreach (var pparam in autoComputedParams)
                    {
                        // Output values are read only after ExecuteNonQuery has run.
                        // ConvertOracleValue turns each driver value into the Value stored in the
                        // EntityOutputColumn.
                        autocomputedGeneratedColumnsToReturn.Add(
                            new EntityOutputColumn()
                            {
                                Name = pparam.Key.Name,
                                DataType = pparam.Key.DataType,
                                Value = CProviderVirtualDAOracle.ConvertOracleValue(pparam.Value.Value)
                            });
                    }
                }
                else
                {
                    // Command execution
                    objCommand.CommandText = strSQL.ToString();

                    // Logs the statement, a marker, and then each column's name and value before
                    // executing, so the text is already in the cache if execution throws.
                    if(trace){
                        CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", objCommand.CommandText);
                        CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", "==>");

                        foreach (var col in addColumns)
                        {
                            CCacheManager.OperationCache.LogTemporalMessage("SCOPE-COMMIT", col.Name + "->" + col.Value + ", ");
                        }

                    }
                    objCommand.ExecuteNonQuery();
                }

                // The output values were copied into the result list before this point, so
                // clearing the parameters loses nothing.
                objCommand.Parameters.Clear();

                return autocomputedGeneratedColumnsToReturn.ToArray();
            }
            finally
            {

                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }

        public Hashtable UpdateEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues, Hashtable htUpdateCols, string[] arrsAutoColumns)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates the row found by its key columns. When auto columns are requested, it reads
        /// their new values back with a second SELECT on the key. With no update columns nothing
        /// runs and an empty array is returned.
        /// </summary>
        private EntityOutputColumn[] InternalUpdateEntity(string entSource, EntityColumn[] updateColumns, KeyColumn[] keyColumns, EntityAutoColumn[] autoColumns)
        {
            OracleCommand objCommand = null;
            List<EntityOutputColumn> autoGenerated = new List<EntityOutputColumn>();
            bool isKey = false;
            string keyName = "";
            var instanceData = new DataTable();

            try
            {

                StringBuilder strSbUpd = new StringBuilder(updateColumns.Length * 10);
                objCommand = this.m_objProvider.GetCommand();

                int iNumParam = 0;

                // Each column becomes "NAME= :UpdateParamN ," with a matching parameter. For
                // example, NAME and AGE give "NAME= :UpdateParam0 ,AGE= :UpdateParam1 ," before
                // the final comma is removed.
                foreach (EntityColumn col in updateColumns)
                {

                    strSbUpd.Append(col.Name);
                    strSbUpd.Append("= :UpdateParam" + iNumParam + " ,");
                    CProviderVirtualDAOracle.AddParameterToCommand(objCommand, col, "UpdateParam" + iNumParam);
                    iNumParam++;
                }

                if (updateColumns.Length != 0 && strSbUpd.Length > 0)
                {

                    strSbUpd.Remove(strSbUpd.Length - 1, 1);

                    StringBuilder strSBSelect = new StringBuilder();
                    StringBuilder strSBSelectResults = new StringBuilder();

                    strSBSelect.Append(" UPDATE ");
                    strSBSelect.Append(entSource);
                    strSBSelect.Append(" SET ");
                    strSBSelect.Append(strSbUpd.ToString());
                    strSBSelect.Append(" WHERE ");
                    // The key predicate comes after SET in the text and is appended after the SET
                    // parameters were added, keeping the collection in text order.
                    m_objProvider.AddInstanceWhereClause(objCommand, strSBSelect, keyColumns.Select(col => col.Name).ToArray(), keyColumns.Select(col => col.Value).ToArray());

                    //Execution
                    objCommand.CommandText = strSBSelect.ToString();

                    // The parameters are cleared right after this, so the read-back SELECT binds
                    // only its own :InstanceParamN values.
                    objCommand.ExecuteNonQuery();

                    //Clears command parameters
                    objCommand.Parameters.Clear();

                    //Validates if the key columns are between autocomputed columns to include then into results
                    for (int i = 0; i < keyColumns.Length; i++)
                    {
                        // Finds the first key column that is also an auto column, comparing names
                        // case-sensitively. Only that one name is left out of the read-back,
                        // because the search stops at the first match.
                        for (int j = 0; j < autoColumns.Length; j++)
                        {
                            if (((EntityColumnBase)autoColumns[j]).Name == ((EntityColumnBase)keyColumns[i]).Name)
                            {
                                isKey = true;
                                keyName = keyColumns[i].Name;
                                break;
                            }
                        }
                        if (isKey)
                        {
                            break;
                        }
                    }

                    // Example: auto columns ID and STAMP, with key ID also auto, read back only
                    // STAMP using "SELECT STAMP FROM T WHERE ID= :InstanceParam0 ".
                    if (autoColumns.Length != 0)
                    {
                        strSBSelect.Remove(0, strSBSelect.Length);
                        strSBSelect.Append("SELECT ");

                        for (int iAutoIndex = 0; iAutoIndex < autoColumns.Length; iAutoIndex++)
                        {
                            if (autoColumns[iAutoIndex].Name != keyName)
                            {
                                strSBSelectResults.Append(((EntityColumnBase)autoColumns[iAutoIndex]).Name);
                                strSBSelectResults.Append(", ");
                            }
                        }

                        // If the only auto column is the excluded key, nothing is read back and
                        // the result stays empty.
                        if (strSBSelectResults.Length > 0)
                        {
                            // Removes the comma of the last ", " but keeps its space, which
                            // separates the list from FROM.
                            strSBSelectResults.Remove(strSBSelectResults.Length - 2, 1);
                            strSBSelect.Append(strSBSelectResults.ToString());
                            strSBSelect.Append("FROM ");
                            strSBSelect.Append(entSource);
                            strSBSelect.Append(" WHERE ");
                            for (int iKeyIndex = 0; iKeyIndex < keyColumns.Length; iKeyIndex++)
                            {
                                strSBSelect.Append(((EntityColumnBase)keyColumns[iKeyIndex]).Name);
                                strSBSelect.Append("= :InstanceParam" + iKeyIndex + " AND ");
                                // Gets the value form the update columns if present to use the right value of the key

                                var upDColumn = updateColumns.FirstOrDefault(upd =>
                                    String.Equals(upd.Name, keyColumns[iKeyIndex].Name,
                                    StringComparison.OrdinalIgnoreCase));

                                // This match between update columns and key columns ignores case,
                                // unlike the key-to-auto comparison above.
                                CProviderVirtualDAOracle.AddParameterToCommand(objCommand, upDColumn ?? keyColumns[iKeyIndex], "InstanceParam" + iKeyIndex);
                            }

                            // Cuts " AND" from the trailing " AND ", leaving one space at the end.
                            strSBSelect.Remove(strSBSelect.Length - 5, 4);

                            //Execution
                            instanceData = this.m_objProvider.RunEntityInstanceQuery(objCommand, strSBSelect.ToString(), entSource, null);
                            // The read-back row supplies, by column name, the value for every auto
                            // column except the excluded key. Only the first row is used.
                            for (int i = 0; i < autoColumns.Length; i++)
                            {
                                if (((EntityColumnBase)autoColumns[i]).Name != keyName)
                                {
                                    autoGenerated.Add(new EntityOutputColumn()
                                    {
                                        Name = autoColumns[i].Name,
                                        DataType = autoColumns[i].DataType,
                                        Value = instanceData.Rows[0][autoColumns[i].Name]
                                    });
                                }
                            }
                        }
                    }
                }

                return autoGenerated.ToArray();
            }
            finally
            {
                if (instanceData != null)
                    instanceData.Dispose();

                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }

        /// <summary>
        /// Deletes the rows that match the key. Returns true when at least one row was removed and
        /// false when none matched.
        /// </summary>
        public bool DeleteEntity(string sEntSource, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            OracleCommand objCommand = null;
            
            try
            {
                StringBuilder strSbDel = new StringBuilder();


                strSbDel.Append("DELETE FROM ");
                strSbDel.Append(sEntSource);
                strSbDel.Append(" WHERE ");


                objCommand = this.m_objProvider.GetCommand();
                m_objProvider.AddInstanceWhereClause(objCommand, strSbDel, arrsKeyColumns, arroKeyValues);

                objCommand.CommandText = strSbDel.ToString();
                return objCommand.ExecuteNonQuery() > 0;
            }
            finally
            {
                if (objCommand != null)
                {
                    objCommand.Dispose();
                    objCommand = null;
                }
            }
        }

        /// <summary>
        /// Sets only the provider; m_htMetadata keeps whatever the other Init gave it, or stays
        /// null.
        /// </summary>
        public void Init(ICustomProviderDA provider)
        {
            m_objProvider = (CProviderVirtualDAOracle)provider;
        }

        public DataSet GetEntityInstance(string entitySource, KeyColumn[] keyColumns, string[] columnList)
        {
            return GetEntityInstance(entitySource, keyColumns.Select(keyColumn => keyColumn.Name).ToArray(), keyColumns.Select(keyColumn => keyColumn.Value).ToArray(), columnList);
        }

        public object GetAttributeValue(string entitySource, KeyColumn[] keyColumns, string attributeSource)
        {
            return GetAttributeValue(entitySource, keyColumns.Select(keyColumn => keyColumn.Name).ToArray(), keyColumns.Select(keyColumn => keyColumn.Value).ToArray(), attributeSource);
        }

        public bool ExistsEntityInstance(string entitySource, KeyColumn[] keyColumns)
        {
            return ExistsEntityInstance(entitySource, keyColumns.Select(keyColumn => keyColumn.Name).ToArray(), keyColumns.Select(keyColumn => keyColumn.Value).ToArray());
        }

        /// <summary>
        /// columnToFind supplies both the searched column and the value bound to :ExistsParam.
        /// </summary>
        public int ExistsEntityInstance(string entitySource, EntityColumn columnToFind, KeyColumn[] keyColumns)
        {
            return ExistsEntityInstance(entitySource, columnToFind.Name, columnToFind.Value, keyColumns.Select(keyColumn => keyColumn.Name).ToArray(), keyColumns.Select(keyColumn => keyColumn.Value).ToArray());
        }

        public EntityOutputColumn[] AddEntity(string entitySource, EntityColumn[] addColumns, KeyColumn[] keyColumns, EntityAutoColumn[] autoColumns)
        {
            return InternalAddEntity(entitySource, addColumns, keyColumns, autoColumns);
        }

        public EntityOutputColumn[] UpdateEntity(string entSource, EntityColumn[] updateColumns, KeyColumn[] keyColumns, EntityAutoColumn[] autoColumns)
        {
            return InternalUpdateEntity(entSource, updateColumns, keyColumns, autoColumns);
        }

        public bool DeleteEntity(string entSource, KeyColumn[] keyColumns)
        {
            return DeleteEntity(entSource, keyColumns.Select(keyColumn => keyColumn.Name).ToArray(), keyColumns.Select(keyColumn => (object)keyColumn.Value).ToArray());
        }
    }
}
