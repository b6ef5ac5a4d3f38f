using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Prirenor.UtilCommon;
using System.Data.SqlClient;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Settings;
using PrireNor.EntityManager.Interfaces;

namespace PrireNor.EntityManager.Implementation.SqlServer
{
    public class CProviderVirtualDASqlServer : IProviderVirtualDA2, Interfaces.CustomSource.ICustomQueryDA
    {
        public const string WINDOWS_AUTHENTICATION = "WindowsAuthentication";

        #region Attributes

        protected bool m_bDisposed;
        protected SqlConnection m_oledbConn = null;
        protected SqlTransaction m_oledbTrans = null;
        protected HybridDictionary m_htMetadata;
        protected const string InstancesTableName = "ENTITYINSTANCES";
        protected List<IParameter> m_alParams = null;
        protected static bool m_bLogActive = CDALogUtil.LogDAQueries;
        #endregion

        #region Properties

        ///<summary>
        ///Description: Indicates if Unicode support is enabled
        ///</summary>
        public bool UnicodeSupportEnabled
        {
            get
            {
                return CConfiguration.UnicodeSupportEnabled;
            }
        }

        ///<summary>
        ///Description: Enables if the database provider will use a transaction to execute queries
        ///</summary>
        protected bool TransactionEnabled 
        {
            get
            {
                var enabled = CSettingsFactory.Settings["CEntityDASqlTransactionEnabled"];

                // A missing setting enables transactions. Otherwise only the value 1 enables them,
                // and a non-numeric value makes int.Parse throw.
                return enabled.IsEmpty() || int.Parse(enabled) == 1;
            }
        }

        ///<summary>
        /// Propiedad que obtiene el Provider de OleDb para el dataadapter
        ///</summary>
        public String GetOleDbProvider
        {
            get
            {
                return m_htMetadata["Provider"].ToString();
            }
        }

        #endregion

        protected readonly IComparer keyComparer = new System.Collections.CaseInsensitiveComparer();
        
        //Constructor public
        public CProviderVirtualDASqlServer()
        {
            m_bDisposed = false;
            m_alParams = new List<IParameter>();
            _properties = new Lazy<IDatabaseProperties>(() => new DatabasePropertiesImpl(DatabaseProperties));
        }

        /// <summary>
        /// Implementation of the IDispose interface
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; the connection is not closed here, so call Commit, Rollback or
            // CloseConnection first.
            if (!m_bDisposed)
                m_bDisposed = true;
        }

        /// <summary>
        /// Inicializa la instancia con los distintos valores de la metadata
        /// </summary>
        /// <param name="htMetadata"></param>
        public void Init(HybridDictionary htMetadata)
        {

            m_htMetadata = htMetadata;
        }

        /// <summary>
        /// Opens the connection to the database
        /// </summary>
        public void OpenConnection()
        {
            // Does nothing if a connection already exists, so repeated calls reuse the same open
            // connection.
            if (m_oledbConn == null)
            {
                // All four keys must be present even though Windows authentication ignores
                // Username and Password. Database is not checked here, so a missing Database entry
                // fails later when it is read.
                if (!m_htMetadata.Contains("Provider") ||
                    !m_htMetadata.Contains("Server") ||
                    !m_htMetadata.Contains("Username") ||
                    !m_htMetadata.Contains("Password"))
                {
                    throw new CustomVirtualizationException("Incomplete metadata: connection parameters missing");
                }

                String sConnStr;
                var password = m_htMetadata["Password"].ToString();
                // A stored password may be encrypted; it is decrypted only when CAppSettings
                // recognises the encrypted form.
                if (CAppSettings.IsEncrypted(password))
                {
                    password = CAppSettings.DecryptString(password);
                }
                var provider = m_htMetadata["Provider"].ToString();
                // The provider name is only checked as a label; the connection is always built
                // with SqlClient. Any other provider value is rejected.
                if (provider == "SQLOLEDB")
                {
                    // Verify if user require windows integrated authentication

                    if (m_htMetadata.Contains (WINDOWS_AUTHENTICATION) && m_htMetadata[WINDOWS_AUTHENTICATION].ToString().Equals("True"))
                    {
                        sConnStr =
                        string.Format(
                            "Integrated Security=SSPI;Persist Security Info=False;Data Source={0};Initial Catalog={1};",
                            m_htMetadata["Server"].ToString(), m_htMetadata["Database"].ToString());
                    }
                    else
                    {
                        sConnStr =
                        string.Format(
                            "Persist Security Info=True;User ID={0};Password='{1}';Data Source={2};Initial Catalog={3};",
                            m_htMetadata["Username"].ToString(),
                            password.Replace("'", "''"),
                            m_htMetadata["Server"].ToString(), m_htMetadata["Database"].ToString());
                    }
                }
                else
                {
                    throw new CustomVirtualizationException("Unknown data provider");
                }

                m_oledbConn = new SqlConnection(sConnStr);
                m_oledbConn.Open();
            }
        }


        /// <summary>
        /// Closes the connection to the database
        /// </summary>
        public void CloseConnection()
        {
            // Closes and disposes the connection only when it is not already closed, but always
            // clears both references. After this call, OpenConnection builds a new connection.
            if (m_oledbConn != null && m_oledbConn.State != ConnectionState.Closed)
            {
                m_oledbConn.Close();
                m_oledbConn.Dispose();
            }

            m_oledbTrans = null;
            m_oledbConn = null;
        }

        /// <summary>
        /// Gets a command to work with
        /// </summary>
        /// <returns></returns>
        public SqlCommand GetCommand()
        {
            // The command picks up the current connection and transaction, so call this after
            // BeginTransaction for the command to join the transaction.
            var cmd = new SqlCommand
            {
                Connection = m_oledbConn,
                Transaction = m_oledbTrans,
                CommandType = CommandType.Text
            };
            cmd.Parameters.Clear();

            return cmd;
        }

        /// <summary>
        /// Inicia una transaccion con la base de datos
        /// </summary>
        public void BeginTransaction()
        {
            if(TransactionEnabled)
            {
                if (m_oledbConn == null) OpenConnection();
                // Starts at most one transaction per connection; later calls reuse the existing
                // one. When transactions are disabled, only the connection is opened.
                if (m_oledbTrans == null) m_oledbTrans = m_oledbConn.BeginTransaction();
            }
            else
            {
                OpenConnection();
            }
        }

        /// <summary>
        /// Realiza un commit a la base de datos y cierra la conexion
        /// </summary>
        /// <returns></returns>
        public void Commit()
        {
            if (TransactionEnabled)
            {
                // Does nothing when no connection is open, so calling Commit without
                // BeginTransaction is harmless.
                if (m_oledbConn == null) return;

                try
                {
                    if (m_oledbTrans != null) m_oledbTrans.Commit();
                }
                finally
                {
                    // Closes the connection even if the commit throws, so a failed commit still
                    // ends the unit of work.
                    CloseConnection();
                }
            }
            else
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Realiza un rollback a la transaccion con la base de datos y cierra la conexion
        /// </summary>
        /// <returns></returns>
        public void Rollback()
        {
            if (TransactionEnabled)
            {
                if (m_oledbConn == null) return;
                
                try
                {
                    // Rolls back only when a transaction was started, then always closes the
                    // connection.
                    if (m_oledbTrans != null) m_oledbTrans.Rollback();
                }
                finally
                {
                    CloseConnection();
                }
            }
            else
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This method will run the specify query, must return just one row, if doesnt it will throw an exception
	    /// if use transaction its mandatory to call a beginTransaction and Commit or Rollback after
	    /// call this method, else will run with out transaction control
        /// </summary>
        /// <param name="m_oledbCmd">Command to run</param>
        /// <param name="sQuery">Query to run</param>
        /// <param name="sEntSource">Name of the database source</param>
        /// <param name="oKeyValue">Key values to run the query</param>
        /// <returns>DataTable containing the query</returns>
        public DataTable RunEntityInstanceQuery(SqlCommand m_oledbCmd, string sQuery, string sEntSource, object oKeyValue)
        {
            SqlDataAdapter oOleDbDataAdapter = null;
            DataSet oDataSet = null;
            Exception exception = null;
            try
            {
				//Ejecutamos la consulta
                m_oledbCmd.CommandText = sQuery;
                oOleDbDataAdapter = new SqlDataAdapter(m_oledbCmd);
                oDataSet = new DataSet();
                oOleDbDataAdapter.Fill(oDataSet);
                DataTable oResult = oDataSet.Tables[0];
                // Detaches the table from the dataset so it stays usable after the dataset is
                // disposed in finally.
                oDataSet.Tables.Remove(oResult.TableName);
                // A single-record lookup must match exactly one row. Two or more rows count as a
                // duplicated key, and zero rows as a missing entity.
                if (oResult.Rows.Count > 1)
                {
					exception = new CustomVirtualizationException("CEntity (table " + sEntSource + " Key " + oKeyValue + ") - Error in Entity data: Key duplicated.", new ArgumentOutOfRangeException(string.Empty, oResult.Rows.Count, string.Empty));
                }
                else if (oResult.Rows.Count == 0)
                {
					exception = new CustomVirtualizationException("CEntity (table " + sEntSource + " Key " + oKeyValue + ") - Entity data not found.", new ArgumentNullException());
                }

                // Returns null only while the error is pending; the finally block always throws
                // it, so callers never receive null.
                return exception == null? oResult : null;
            }
            catch (Exception e)
            {
                throw new CustomVirtualizationException("CEntity (" + e.Message + ")", e);
            }
            finally
            {
                //cierra la conexion y libera recursos
                if (oOleDbDataAdapter != null) oOleDbDataAdapter.Dispose();
                if (oDataSet != null) oDataSet.Dispose();

				// The not-found and duplicate-key errors are thrown here, after the adapter and
				// dataset are disposed. They are thrown from finally so they skip the catch block
				// above and are not wrapped a second time.
				if (exception != null) throw exception;
            }
        }

        /// <summary>
        /// Add Where Clause of Instance to query
        /// </summary>
        /// <param name="m_oledbCmd">Command to add where clausule</param>
        /// <param name="sbSQL">StringBuilder of query</param>
        /// <param name="arrsKeyColumns">Array containing the columns of where clause</param>
        /// <param name="arroKeyValues">Array containing the values of where clause</param>
        /// <returns></returns>
        public string[] AddInstanceWhereClause(SqlCommand m_oledbCmd, StringBuilder sbSQL, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            var keyValues =new string[arroKeyValues.Length];
            // Loops over the key columns but indexes the values array too, so arroKeyValues must
            // have at least as many entries as arrsKeyColumns. Any null value throws when ToString
            // is called below.
            for (var i = 0; i < arrsKeyColumns.Length; i++)
            {
				sbSQL.Append(arrsKeyColumns[i]);
                sbSQL.Append("= @InstanceParam" + i + " AND ");
                m_oledbCmd.Parameters.AddWithValue("InstanceParam" + i, arroKeyValues[i]);
                keyValues[i] = arroKeyValues[i].ToString();
            }
            // Trims the trailing " AND " by removing four characters starting five from the end,
            // which leaves one trailing space. With two key columns, "A= @InstanceParam0 AND B=
            // @InstanceParam1 AND " becomes "A= @InstanceParam0 AND B= @InstanceParam1 ". An empty
            // key array makes Length - 5 negative and Remove throws.
            sbSQL.Remove(sbSQL.Length - 5, 4);
            return keyValues;
        }

        public IDatabaseConstants DatabaseProperties
        {
            get { return CSqlDatabaseConstants.Instance; }
        }

        /// <summary>
    	/// Ejecuta la query indicada y retorna un DataSet con los datos
    	/// </summary>
    	/// <param name="sQuery">Consulta a ejecutar</param>
    	/// <param name="sTableName">Notbre de la tabla</param>
    	/// <returns>Retorna un dataset con los resultados</returns>
        public DataSet RunQuery(String sQuery, String sTableName)
        {
            var oDataAdapter = new SqlDataAdapter();
            var oDataSet = new DataSet();
            var oCmd = new SqlCommand();
            SqlConnection m_oledbConn = null;

            try
            {
                CChrono.Start(CChrono.prefixDB);
                OpenConnection();

                // Earlier, we were using m_oledbConn directly, but it degraded extremely the performance in ASP.Net environment,
                // which is exactly why we must isolate the connection from new commands
                m_oledbConn = this.m_oledbConn;

                oCmd.Connection = m_oledbConn;
                oCmd.Transaction = this.m_oledbTrans;
                oCmd.CommandText = sQuery;
                oCmd.CommandType = CommandType.Text;
                // Copies every accumulated parameter onto the command. The list is not cleared
                // afterwards, so parameters carry over to the next query until ClearParameters is
                // called.
                getParameters(oCmd);

                // Al tener recursos prestados por parte de los compododatos hay que tener cuidado
                oDataAdapter.SelectCommand = oCmd;

                // Execute query
                oDataAdapter.Fill(oDataSet, sTableName);
            }
            
            catch (InvalidOperationException ioe)
            {
                throw ioe;
            }
            catch (Exception e)
            {
                throw new Prirenor.DA.Exceptions.ProviderException(e.Message, e);
            }
            finally
            {
                oCmd = null;
                DisposeDataAdapter(oDataAdapter);
                oDataAdapter = null;
                // Closes and clears the shared connection after every call made outside a
                // transaction. A RunQuery made inside BeginTransaction keeps the connection open
                // for Commit or Rollback, and the filled dataset stays usable without it.
                if (this.m_oledbTrans == null) CloseConnection();
                m_oledbConn = null;
                //Lee el cronometro y le envia a un objeto cChronoContainerCompodoc
                // el tiempo.
                CChrono.Stop(CChrono.prefixDB);
            }
            
            return oDataSet;
        }

        private static void DisposeDataAdapter(SqlDataAdapter oDA)
        {
            if (oDA != null)
            {
    			oDA.SelectCommand = null;
                oDA.InsertCommand = null;
                oDA.UpdateCommand = null;
                oDA.DeleteCommand = null;

                oDA.Dispose();
            }
        }

        #region Parámetros

        public void AddParameter(IParameter oParameter)
        {
            // Throws an InvalidCastException for any IParameter that is not a CSqlParameter.
            m_alParams.Add((CSqlParameter)oParameter);
        }

        public void AddParameter(string sParameterName, object oValue)
        {
            // Defaults to NChar with size 0. Unsigned and other unlisted types keep that type and
            // pass their value through unchanged.
            EDataType p_eDataType = EDataType.NChar;
            int p_iSize = 0;
            if (oValue != null)
            {
                switch (Type.GetTypeCode(oValue.GetType()))
                {
                    case TypeCode.Int16:
                        p_eDataType = EDataType.Int;
                        break;
                    case TypeCode.UInt16:
                        break;
                    case TypeCode.Int32:
                        p_eDataType = EDataType.Int;
                        break;
                    case TypeCode.UInt32:
                        break;
                    case TypeCode.Int64:
                        p_eDataType = EDataType.Int;
                        break;
                    case TypeCode.String:
                        p_eDataType = EDataType.NChar;
                        // The size is the string's length, so an empty string gets size 0.
                        p_iSize = ((string)oValue).Length;
                        break;
                }
                m_alParams.Add(new CSqlParameter(sParameterName, p_eDataType, p_iSize, oValue));
            }
            else
            {
                // A null value is sent as an empty NChar string, not as DBNull.
                m_alParams.Add(new CSqlParameter(sParameterName, EDataType.NChar, 0, string.Empty));
            }
        }

        public void AddParameter(
            string sParameterName,
            EDataType eDataType,
            int iSize,
            object oValue)
        {
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
        }

        public void AddParameter(
            string sParameterName,
            EDataType eDataType,
            int iSize,
            bool bNullValue,
            object oValue)
        {
            if (bNullValue)
            {
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, DBNull.Value));
            }
            else
            {
                m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue));
            }
        }

        public void AddParameter(
            string sParameterName,
            EDataType eDataType,
            int iSize,
            object oValue,
            EParamDirection eDirection)
        {
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, oValue, eDirection));
        }

        public void AddParameter(
            string sParameterName,
            EDataType eDataType,
            int iSize,
            byte iPrecision,
            byte iScale,
            object oValue,
            EParamDirection eDirection)
        {
            m_alParams.Add(new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection));
        }

        public void ClearParameters()
        {
            m_alParams.Clear();
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, oValue);
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection);
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            return new CSqlParameter(sParameterName, eDataType, iSize, iPrecision, iScale, null, EParamDirection.Input, sSourceColumn, bUseCurrentSourceColumnValue);
        }

        /// <summary>
        /// Escribe los parametros de una consulta como Parameter de un SqlCommand
        /// </summary>
        /// <param name="oCmd">Objeto SqlCommand que deben pasarse los parámetros</param>
        private void getParameters(SqlCommand oCmd)
        {
            IEnumerator DataEnum = m_alParams.GetEnumerator();
            while (DataEnum.MoveNext())
            {
                oCmd.Parameters.Add(ConvertParameterToSqlParameter((CSqlParameter)DataEnum.Current));
            }
        }

        /// <summary>
        /// Convert the CSqlParameter to a real SqlParameter
        /// </summary>
        /// <param name="oP">CSqlParameters to convert</param>
        /// <returns>SqlParameter representation of CSqlParameter</returns>
        private SqlParameter ConvertParameterToSqlParameter(CSqlParameter oP)
        {
            // Widens VarChar to NVarChar when Unicode support is on.
            var p_oDataType = oP.DataType == SqlDbType.VarChar && UnicodeSupportEnabled
                    ? SqlDbType.NVarChar
                    : oP.DataType;

            // Unicode support, if the parameter is nvarchar and more than 4000 characters
            // then the CParameter is sent as nvarchar(max), so Unicode characters are kept
            var iSize = oP.Size;
            if (UnicodeSupportEnabled && p_oDataType == SqlDbType.NVarChar && oP.Size > 4000)
            {
                iSize = -1;
            }

            var oParam = new SqlParameter(oP.ParameterName, p_oDataType, iSize)
            {
                Value = oP.Value,
                Direction = (ParameterDirection)oP.Direction,
                Precision = oP.Precision,
                Scale = oP.Scale,
                SourceColumn = oP.SourceColumn,
                SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original
            };
            return oParam;
        }
        #endregion

        public void Init(Dictionary<string, string> metadata)
        {
            var dictionary = new HybridDictionary();
            foreach (var pair in metadata)
            {
                // HybridDictionary.Add throws on duplicate keys; the keys coming from a Dictionary
                // are already unique.
                dictionary.Add(pair.Key, pair.Value);
            }
            
            Init(dictionary);
        }

        public void AddParameter(string parameterName, Interfaces.CustomSource.PrirenorDataType dataType, int size, byte precision, byte scale, object value, ParameterDirection parameterDirection)
        {
            // The casts rely on PrirenorDataType matching EDataType value for value, and
            // ParameterDirection matching EParamDirection.
            m_alParams.Add(new CSqlParameter(parameterName, (EDataType)dataType, size, precision, scale, value, (EParamDirection)(int)parameterDirection));
        }

        private readonly Lazy<IDatabaseProperties> _properties;

        public IDatabaseProperties Properties
        {
            get
            {
                return _properties.Value;
            }
        }
    }
}
