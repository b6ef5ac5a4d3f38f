/*
 * Runs SQL against Oracle through ODP.NET, using one connection per instance that is built from
 * Init metadata and held in fields until CloseConnection, Commit or Rollback clears it.
 * BeginTransaction can attach a transaction when the "CEntityDAOracleTransactionEnabled" setting
 * allows it, and RunQuery keeps the connection open only while that transaction exists. Parameters
 * collect in m_alParams through the AddParameter overloads and stay there across queries until
 * ClearParameters. RunQuery first rewrites the '?' and '@' placeholders into ':' bind names,
 * possibly renaming the listed parameters. It then converts each listed parameter into an
 * OracleParameter and fills a DataSet through the fill service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Collections.Specialized;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Defs.OracleSpecific;
using Prirenor.BusinessEntities;
using Prirenor.Settings;
using Prirenor.Interfaces;
using Prirenor.DataServices;
using Prirenor.DA.OracleUtil;
using PrireNor.EntityManager.Interfaces;
using PrireNor.EntityManager.Interfaces.CustomSource;

using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;
using PrireNor.Log;
using Prirenor.UtilCommon;




namespace PrireNor.EntityManager.Implementation.Ora
{
    /// <summary>
    /// Carries a message and an inner exception straight to the DbException base, adding nothing of
    /// its own.
    /// </summary>
    class VirtualDAOracleException : DbException
    {
        public VirtualDAOracleException (String message, Exception innerException) : base (message, innerException) { }
    }

    /// <summary>
    /// Every query method reads the same instance fields: the connection, the pending transaction,
    /// the metadata and the parameter list.
    /// </summary>
    public class CProviderVirtualDAOracle : IProviderVirtualDA, IDisposable, IProviderVirtualDA2, ICustomQueryDA, ICustomProviderDA
    {
        /// <summary>
        /// Dispose only sets this flag; the connection is released by CloseConnection, Commit or
        /// Rollback.
        /// </summary>
        protected bool m_bDisposed;
        /// <summary>
        /// Null until OpenConnection builds a connection, and reset to null by CloseConnection, so
        /// a non-null value means a connection was created since the last close.
        /// </summary>
        protected OracleConnection m_oledbConn = null;
        /// <summary>
        /// Set only by BeginTransaction when transactions are enabled, and cleared by
        /// CloseConnection; while it is non-null, RunQuery leaves the connection open after each
        /// query.
        /// </summary>
        protected OracleTransaction m_oledbTrans = null;
        /// <summary>
        /// Keyed by "Provider", "Server", "Username" and "Password"; Init must set it before
        /// OpenConnection or GetOleDbProvider is used.
        /// </summary>
        protected HybridDictionary m_htMetadata = null;
        /// <summary>
        /// Filled in call order by the AddParameter overloads and consumed in the same order by
        /// RunQuery; only ClearParameters empties it.
        /// </summary>
        protected List<IParameter> m_alParams;

        /// <summary>
        /// All DataSet filling in this class goes through this one instance.
        /// </summary>
        private readonly IOracleFillService _fillService = new OracleNumberFill();        

        public IDatabaseConstants DatabaseProperties
        {
            get { return COracleDatabaseConstants.Instance; }
        }               

        /// <summary>
        /// Reads the setting on every access: a setting that UtilCommons.IsEmpty reports as empty
        /// means enabled, "1" means enabled, any other number such as "0" disables, and non-numeric
        /// text makes int.Parse throw FormatException.
        /// </summary>
        protected bool TransactionEnabled
        {
            get
            {
                string enabled = CSettingsFactory.Settings["CEntityDAOracleTransactionEnabled"];

                return (UtilCommons.IsEmpty(enabled) || int.Parse(enabled) == 1);
            }
        }

        /// <summary>
        /// Throws NullReferenceException if Init has not run or the metadata has no "Provider"
        /// entry, because the HybridDictionary indexer returns null for a missing key.
        /// </summary>
        public string GetOleDbProvider
        {
            get
            {
                return m_htMetadata["Provider"].ToString();
            }
        }

        protected const string InstancesTableName = "ENTITYINSTANCES";

        protected readonly System.Collections.IComparer keyComparer = new System.Collections.CaseInsensitiveComparer();
        /// <summary>
        /// Built on the first read of Properties, not in the constructor.
        /// </summary>
        private readonly Lazy<IDatabaseProperties> _properties;
        

        public CProviderVirtualDAOracle ()
        {
            m_bDisposed = false;
            m_alParams = new List<IParameter>();
          // The lambda delays creating DatabasePropertiesImpl until Properties is first read.
          _properties = new Lazy<IDatabaseProperties>(() =>  new DatabasePropertiesImpl(DatabaseProperties));
        }

        public void Dispose ()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
            }
        }

        /// <summary>
        /// Replaces the metadata reference only; a connection that is already open keeps its
        /// settings until CloseConnection and the next OpenConnection.
        /// </summary>
        public void Init (HybridDictionary htMetadata)
        {
            m_htMetadata = htMetadata;
        }

        /// <summary>
        /// Does nothing when a connection object already exists, so repeated calls within one unit
        /// of work share a single connection.
        /// </summary>
        public void OpenConnection ()
        {
            if (m_oledbConn == null)
            {
                //Verify metadata
                if (!m_htMetadata.Contains ("Provider") ||
                    !m_htMetadata.Contains ("Server") ||
                    !m_htMetadata.Contains ("Username") ||
                    !m_htMetadata.Contains ("Password"))
                {
                    throw new CustomVirtualizationException ("Incomplete metadata: connection parameters missing");
                }

                string strMyConnection;
                var passwordFromMetadata = m_htMetadata["Password"].ToString();
                // CAppSettings decides whether the stored password is encrypted, and decrypts it
                // if so; a plain password is used as is.
                var password = Prirenor.Settings.CAppSettings.IsEncrypted(passwordFromMetadata)
                    ? Prirenor.Settings.CAppSettings.DecryptString(passwordFromMetadata)
                    : passwordFromMetadata;

                // based in http://docs.oracle.com/cd/E18283_01/win.121/e17731/featConnectionStrings.htm
                switch (m_htMetadata["Provider"].ToString())
                {
                    case "MSDAORA":
                        strMyConnection = string.Format("Data Source={0};User ID={1};Password=\"{2}\"",
                            m_htMetadata["Server"].ToString(),
                            m_htMetadata["Username"].ToString(), password);                        
                        break;
                    case "OraOLEDB.Oracle.1":
                        strMyConnection = string.Format("Data Source={0};User ID={1};Password=\"{2}\"",
                            m_htMetadata["Server"].ToString(),
                            m_htMetadata["Username"].ToString(),
                           password);
                        break;

                    default:
                        throw new CustomVirtualizationException ("Unknown data provider");
                }

                // The provider name is not passed to OracleConnection; ODP.NET makes the
                // connection for either accepted value.
                m_oledbConn = new OracleConnection (strMyConnection);
                m_oledbConn.Open ();
            }
        }

        /// <summary>
        /// Closes and disposes the connection only if it is not already closed, but always nulls
        /// both fields. The next OpenConnection therefore builds a fresh connection, and the
        /// transaction reference is dropped without Commit or Rollback being called on it.
        /// </summary>
        public void CloseConnection ()
        {
            if (m_oledbConn != null && m_oledbConn.State != ConnectionState.Closed)
            {
                m_oledbConn.Close ();
                m_oledbConn.Dispose (); // Discussion in http://msdn.microsoft.com/en-us/library/system.data.oracleclient.oracleconnection.close.aspx about what it suggests use <T> connection.Dispose(); instead of <T> connection.Close()
            }

            m_oledbTrans = null;
            m_oledbConn = null;
        }

        /// <summary>
        /// Binds the new command to whatever connection and transaction the fields hold at this
        /// moment, and both may be null if no connection is open.
        /// </summary>
        public OracleCommand GetCommand()
        {
            OracleCommand oCmd = new OracleCommand()
            {
                Connection = m_oledbConn,
                Transaction=m_oledbTrans
            };
            oCmd.CommandType = CommandType.Text;
            oCmd.Parameters.Clear();
            return oCmd;
        }


        /// <summary>
        /// With transactions enabled, it opens the connection if needed and starts a transaction
        /// only once, so repeated calls reuse the same one. With transactions disabled, it only
        /// opens the connection; m_oledbTrans stays null and RunQuery closes the connection after
        /// its first query.
        /// </summary>
        public void BeginTransaction()
        {
            if (TransactionEnabled)
            {
                if (m_oledbConn == null)
                    OpenConnection();

                if (m_oledbTrans == null)
                    m_oledbTrans = m_oledbConn.BeginTransaction();
            }
            else
            {
                OpenConnection();
            }
        }


        /// <summary>
        /// CloseConnection runs in finally, so the connection is released even when the commit
        /// throws. With transactions disabled, Commit only closes the connection.
        /// </summary>
        public void Commit()
        {
            if (TransactionEnabled)
            {
                if (m_oledbConn == null)
                    return;

                try
                {
                    if (m_oledbTrans != null)
                        m_oledbTrans.Commit();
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
        /// Mirrors Commit: any pending transaction is rolled back, and the connection is closed in
        /// finally even if the rollback throws.
        /// </summary>
        public void Rollback()
        {
            if (TransactionEnabled)
            {
                if (m_oledbConn == null)
                    return;

                try
                {
                    if (m_oledbTrans != null)
                        m_oledbTrans.Rollback();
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
        /// The caller supplies a command that already carries its bind parameters, for example from
        /// AddInstanceWhereClause. The query must return exactly one row.
        /// </summary>
        public DataTable RunEntityInstanceQuery(OracleCommand m_oledbCmd, string sQuery, string sEntSource, object oKeyValue)
        {
            DataSet dataSet = null;
            Exception customVirtualException = null;

            try
            {
                m_oledbCmd.CommandText = sQuery;

                dataSet = new DataSet();
                FillService.Fill(dataSet, m_oledbCmd, "table");
                DataTable dtInstance = dataSet.Tables[0];
                // The table is detached so it can be returned on its own once the DataSet is
                // disposed in finally.
                dataSet.Tables.Remove (dtInstance.TableName);

                // Example: two rows give a "Key duplicated" exception whose inner
                // ArgumentOutOfRangeException holds the count 2.
                if (dtInstance.Rows.Count > 1)
                {
                    customVirtualException = new CustomVirtualizationException(string.Format("CEntity (table {0} Key {1}) - Error in Entity data: Key duplicated.", sEntSource, oKeyValue), new ArgumentOutOfRangeException(string.Empty, dtInstance.Rows.Count, string.Empty));
                }
                else if (dtInstance.Rows.Count == 0)
                {
                    customVirtualException = new CustomVirtualizationException(string.Format("CEntity (table {0} Key {1}) - Entity data not found.", sEntSource, oKeyValue), new ArgumentNullException ());
                }

                // The null branch never reaches the caller, because the finally block throws the
                // stored exception after this return value has been computed.
                return customVirtualException == null ? dtInstance : null;
            }
            catch (Exception ex)
            {                                
                // Only failures from running or filling are wrapped here; the row-count exceptions
                // are thrown in finally, after this catch.
                throw new CustomVirtualizationException ("CEntity (" + ex.Message + ")", ex);
            }
            finally
            {
                if (dataSet != null)
                {
                    dataSet.Dispose();
                }

                if (customVirtualException != null)
                {
                    throw customVirtualException;
                }
            }
        }

        /// <summary>
        /// Appends "COL= :InstanceParamN AND " for each key column and binds each value directly on
        /// the command. Example: columns A and B give "A= :InstanceParam0 AND B= :InstanceParam1 ",
        /// with a trailing space left. It needs at least one key column and at least as many values
        /// as columns. The returned array is sized by the values, and each entry is filled with
        /// ToString.
        /// </summary>
        public string[] AddInstanceWhereClause(OracleCommand m_oledbCmd, StringBuilder sbSQL, string[] arrsKeyColumns, object[] arroKeyValues)
        {
            var arrKeyStr = new string[arroKeyValues.Length];
            for (int i = 0; i < arrsKeyColumns.Length; i++)
            {
                sbSQL.Append (arrsKeyColumns[i]);
                sbSQL.Append ("= :InstanceParam" + i + " AND ");

                AddParameterToCommand(m_oledbCmd, arroKeyValues[i], "InstanceParam" + i);

                arrKeyStr[i] = arroKeyValues[i].ToString ();
            }
            // Removes the last " AND" (4 of the 5 trailing characters), which leaves a single
            // space behind.
            sbSQL.Remove (sbSQL.Length - 5, 4);

            return arrKeyStr;
        }


        /// <summary>
        /// Runs the query against the shared connection and closes it in finally when no
        /// transaction is pending; inside BeginTransaction it stays open for Commit or Rollback.
        /// The accumulated parameters are not cleared here.
        /// </summary>
        public DataSet RunQuery (string sQuery, string sTableName)
        {
            var oCmd = new OracleCommand();
            OracleConnection oConn = null;
            DataSet ds = new DataSet ();
                                    
            try
            {
                // Times the database work; CChrono.Stop in finally pairs with this call on every
                // path.
                CChrono.Start (CChrono.prefixDB);
                // Reuses the connection if BeginTransaction already opened one.
                OpenConnection ();
                oConn = m_oledbConn;
                oCmd.Connection = oConn;
                oCmd.Transaction = m_oledbTrans;

                // Replace the generic quoted name delimiters with Oracle's double quotes
                sQuery = sQuery.Replace(CDAUtil.DatabaseProperties.QuotedNameOpenChar.FirstOrDefault(), '"');
                sQuery = sQuery.Replace(CDAUtil.DatabaseProperties.QuotedNameCloseChar.FirstOrDefault(), '"');

                // Placeholders are rewritten before getParameters runs, because
                // ReplaceQueryParameters may rename parameters in m_alParams, and the
                // OracleParameters must carry the same names that the SQL now uses.
                oCmd.CommandText = ReplaceQueryParameters(sQuery, m_alParams);
                oCmd.CommandType = CommandType.Text;

                getParameters(oCmd);

                this.FillService.Fill(ds, oCmd, sTableName);
            }
            catch (InvalidOperationException iexc)
            {
                // InvalidOperationException is passed on unwrapped, while every other failure
                // becomes a ProviderException.
                throw iexc;
            }
            catch (Exception exc)
            {
                throw new Prirenor.DA.Exceptions.ProviderException (exc.Message, exc);
            }
            finally
            {
                oCmd = null;
                if (m_oledbTrans == null) CloseConnection ();
                oConn = null;
                CChrono.Stop (CChrono.prefixDB);
            }

            return ds;
        }


        public void AddParameter(IParameter oParameter)
        {
            // The cast needs a COracleParameter; any other IParameter implementation throws
            // InvalidCastException.
            m_alParams.Add((COracleParameter)oParameter);
        }

        /// <summary>
        /// Infers the type from the value: Int16, Int32 and Int64 become Int, a string becomes
        /// NVarChar with its length as size (for example "abc" gives 3), and any other type stays
        /// NVarChar with size 0. A null value is sent as an empty string, not DBNull.
        /// </summary>
        public void AddParameter(string sParameterName, object oValue)
        {
            EDataType eDataType = EDataType.NVarChar;
            int iSize = 0;

            if (oValue != null)
            {
                switch (System.Type.GetTypeCode(oValue.GetType()))
                {
                    case System.TypeCode.Int16:
                    case System.TypeCode.Int32:
                    case System.TypeCode.Int64:
                        eDataType = EDataType.Int;
                        break;
                    case System.TypeCode.String:
                        eDataType = EDataType.NVarChar;
                        iSize = ((string)oValue).Length;
                        break;
                }
                m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
            }
            else
            {
                m_alParams.Add(new COracleParameter(sParameterName, EDataType.NVarChar, 0, string.Empty));
            }
        }

        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
        }

        /// <summary>
        /// When bNullValue is true, oValue is ignored and DBNull.Value is bound instead.
        /// </summary>
        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, bool bNullValue, object oValue)
        {
            if (!bNullValue)
            {
                m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue));
            }
            else
            {
                m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, DBNull.Value));
            }
        }

        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, object oValue, EParamDirection eDirection)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, oValue, eDirection));
        }

        public void AddParameter(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            m_alParams.Add(new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection));
        }

        /// <summary>
        /// Must be called between unrelated queries, because RunQuery leaves the list as it is.
        /// </summary>
        public void ClearParameters()
        {
            m_alParams.Clear();
        }

        /// <summary>
        /// Builds a parameter without adding it to m_alParams; the caller decides where it goes.
        /// </summary>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, object oValue)
        {
            return new COracleParameter(sParameterName, eDataType, iSize, oValue);
        }

        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, object oValue, EParamDirection eDirection)
        {
            return new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, oValue, eDirection);
        }

        /// <summary>
        /// Creates an input parameter with no value that is bound from sSourceColumn, using the
        /// Current row version when the flag is true and Original otherwise.
        /// </summary>
        public IParameter CreateParameterObject(string sParameterName, EDataType eDataType, int iSize, byte iPrecision, byte iScale, string sSourceColumn, bool bUseCurrentSourceColumnValue)
        {
            return new COracleParameter(sParameterName, eDataType, iSize, iPrecision, iScale, null, EParamDirection.Input, sSourceColumn, bUseCurrentSourceColumnValue);
        }

        /// <summary>
        /// Adds the parameters to the command in list order, casting each to COracleParameter.
        /// </summary>
        private void getParameters(OracleCommand oCmd)
        {
            IEnumerator iEnum = m_alParams.GetEnumerator();
            while (iEnum.MoveNext())
            {
                oCmd.Parameters.Add(ConvertParameterToOracleParameter((COracleParameter)iEnum.Current));
            }
        }

        /// <summary>
        /// With Unicode support on, Varchar2 binds as NVarchar2 and Clob as NClob. Only the bound
        /// type changes, and the branches below still test the original oP.DataType.
        /// </summary>
        private OracleParameter ConvertParameterToOracleParameter(COracleParameter oP)
        {
            
            OracleDbType oraDataType = oP.DataType;
            if (UnicodeSupportEnabled)
            {
                if (oP.DataType == OracleDbType.Varchar2)
                {
                    oraDataType = OracleDbType.NVarchar2;
                }
                else if (oP.DataType == OracleDbType.Clob)
                {
                    oraDataType = OracleDbType.NClob;
                }
            }
            var oParam = new OracleParameter(oP.ParameterName, oraDataType, oP.Size);
            
            if (oP.DataType == OracleDbType.Varchar2 || oP.DataType == OracleDbType.NVarchar2)
            {
                if ((oP.Value != null) && (oP.Value != DBNull.Value))
                {
                    // A zero-length string is replaced by DatabaseProperties.EmptyString, while
                    // non-empty values such as "x" pass through unchanged.
                    oParam.Value = Convert.ToString(oP.Value).Length == 0 ? DatabaseProperties.EmptyString : oP.Value;
                }
                else
                {
                    oParam.Value = oP.Value;
                }
            }
            else if (oP.DataType == OracleDbType.Clob ||
                    oP.DataType == OracleDbType.NClob)
            {
                // Input and Output LOBs keep their value; InputOutput and ReturnValue start as
                // null, and any other direction fails the assertion.
                if (oP.Direction == EParamDirection.Input)
                {
                    oParam.Value = oP.Value;
                }
                else if (oP.Direction == EParamDirection.Output)
                {
                    oParam.Value = oP.Value;
                }
                else if (oP.Direction == EParamDirection.InputOutput ||
                        oP.Direction == EParamDirection.ReturnValue)
                {
                    oParam.Value = null;
                }
                else
                {
                    Trace.Assert(false);
                }
            }
            else if (oP.DataType != OracleDbType.Decimal)
            {
                // NChar values are bound as their string form; other non-decimal types keep the
                // raw value.
                oParam.Value = oP.Type == EDataType.NChar
                    ? Convert.ToString(oP.Value)                     
                    : oP.Value;
            }
            else
            {
                // An OracleNumber value returns early with its own parameter value, so the
                // Precision and Scale assignments below are skipped for it.
                if (oP.Type == EDataType.OracleNumber && oP.Value is OracleNumber)
                {
                    oParam.Value = ((OracleNumber)oP.Value).AsOracleParameter();                    
                    oParam.Direction = (ParameterDirection)oP.Direction;
                    oParam.SourceColumn = oP.SourceColumn;
                    oParam.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;
                    return oParam;
                }
                else
                {
                    oParam.Value = oP.Value;
                }
            }

            // The direction is converted by a plain numeric cast from EParamDirection.
            oParam.Direction = (ParameterDirection)oP.Direction;
            oParam.Precision = oP.Precision;
            oParam.Scale = oP.Scale;
            oParam.SourceColumn = oP.SourceColumn;
            oParam.SourceVersion = oP.UseCurrentSourceColumnValue ? DataRowVersion.Current : DataRowVersion.Original;
            return oParam;
        }

        /// <summary>
        /// Any EDataType without a case keeps the Int32 default. Several inputs share a target:
        /// TinyInt maps to Int16, Boolean to Int32, and NChar to Char, while NChar2 maps to NChar.
        /// </summary>
        internal static OracleDbType GetOracleDataType(EDataType eDataType)
        {
            OracleDbType oraDataType = OracleDbType.Int32;

            switch (eDataType)
            {
                case EDataType.BigInt:
                    oraDataType = OracleDbType.Int64;
                    break;
                case EDataType.Int:
                    oraDataType = OracleDbType.Int32;
                    break;
                case EDataType.SmallInt:
                    oraDataType = OracleDbType.Int16;
                    break;
                case EDataType.TinyInt:
                    oraDataType = OracleDbType.Int16;
                    break;
                case EDataType.Decimal:
                    oraDataType = OracleDbType.Decimal;
                    break;
                case EDataType.Boolean:
                    oraDataType = OracleDbType.Int32;
                    break;
                case EDataType.Float:
                    oraDataType = OracleDbType.Double;
                    break;
                case EDataType.Real:
                    oraDataType = OracleDbType.Double;
                    break;
                case EDataType.DateTime:
                    oraDataType = OracleDbType.Date;
                    break;
                case EDataType.SmallDateTime:
                    oraDataType = OracleDbType.Date;
                    break;
                case EDataType.Char:
                    oraDataType = OracleDbType.Char;
                    break;
                case EDataType.NVarChar:
                    oraDataType = OracleDbType.Varchar2;
                    break;
                case EDataType.NText:
                    oraDataType = OracleDbType.Clob;
                    break;
                case EDataType.VarBinary:
                    oraDataType = OracleDbType.Raw;
                    break;
                case EDataType.Binary:
                    oraDataType = OracleDbType.Raw;
                    break;
                case EDataType.Image:
                    oraDataType = OracleDbType.Blob;
                    break;
                case EDataType.NChar:
                    oraDataType = OracleDbType.Char;
                    break;
                case EDataType.NChar2:
                    oraDataType = OracleDbType.NChar;
                    break;
                case EDataType.NVarChar2:
                    oraDataType = OracleDbType.NVarchar2;
                    break;
                case EDataType.NClob:
                    oraDataType = OracleDbType.NClob;
                    break;
                case EDataType.OracleNumber:
                    oraDataType = OracleDbType.Decimal;
                    break;
            }

            return oraDataType;
        }

        /// <summary>
        /// A null Oracle value becomes DBNull, except a null OracleString, which becomes
        /// string.Empty. Among non-null values, OracleDecimal becomes decimal, OracleString becomes
        /// string and OracleDate becomes its DateTime value. Anything else is returned unchanged.
        /// </summary>
        public static object ConvertOracleValue(object value)
        {
            bool isNull = false;

            if (value is Oracle.DataAccess.Types.INullable)
            {
                isNull = ((Oracle.DataAccess.Types.INullable)value).IsNull;
                // Setting isNull here makes the conversions below skip the replaced value.
                if (isNull)
                {
                    value = value is Oracle.DataAccess.Types.OracleString
                        ? (object)string.Empty
                        : (object)DBNull.Value;
                }
            }

            if (!isNull)
            {
                if (value is OracleDecimal)
                {
                    value = Convert.ToDecimal(((OracleDecimal)value).Value);
                    return value;
                }
                else if (value is OracleString)
                {
                    value = ((OracleString)value).ToString();
                    return value;
                } 
                else if (value is OracleDate)
                {
                    value = ((OracleDate) value).Value;
                    return value;
                }
            }

            return value;
        }

        /// <summary>
        /// Detaches and disposes each of the four commands before disposing the adapter itself.
        /// </summary>
        private static void DisposeDataAdapter(OracleDataAdapter oDA)
        {
            if (oDA != null)
            {
                DisposeCommand(oDA.SelectCommand);
                oDA.SelectCommand = null;
                DisposeCommand(oDA.InsertCommand);
                oDA.InsertCommand = null;
                DisposeCommand(oDA.UpdateCommand);
                oDA.UpdateCommand = null;
                DisposeCommand(oDA.DeleteCommand);
                oDA.DeleteCommand = null;
                oDA.Dispose();
            }
        }

        /// <summary>
        /// Unlinks the command from its transaction and connection before disposing it; the
        /// connection itself is left open.
        /// </summary>
        private static void DisposeCommand(OracleCommand oCmd)
        {
            if (oCmd != null)
            {
                oCmd.Transaction = null;
                oCmd.Connection = null;
                oCmd.Dispose();
            }
        }

        /// <summary>
        /// Read from CConfiguration on every access, so a change in configuration affects the next
        /// parameter conversion.
        /// </summary>
        public bool UnicodeSupportEnabled
        {
            get { return CConfiguration.UnicodeSupportEnabled; }
        }

        /// <summary>
        /// Scans the query once and copies it into a new builder. Each '?' becomes ':' plus the
        /// name of the next listed parameter. Each '@' becomes ':' with the text after it kept, and
        /// it also uses up one parameter slot. Text inside single-quoted literals, including
        /// doubled '' escapes, is copied untouched. Example: "A = ? AND B = 'x?'" with a parameter
        /// "Id" gives "A = :Id AND B = 'x?'". With no parameters, the query is returned unchanged.
        /// </summary>
        private string ReplaceQueryParameters(string sQuery, List<IParameter> alParams)
        {
            if (alParams != null && alParams.Count > 0)
            {
                char chNamedParam = '?';
                char chEnclosed = '\'';
                char chUnnamedParam = '@';
                char chOutputParam = ':';

                string sNormParam = ":";

                bool bInsideStringLiteral = false;

                StringBuilder sbNewQuery = new StringBuilder();
                int i = 0;
                int iCharCount = sQuery.Length;
                int iParamCount = 0;
                int iParamPos = 0;

                while (i < iCharCount)
                {
                    if (bInsideStringLiteral)
                    {
                        if (sQuery[i] == chEnclosed)
                        {
                            // A doubled quote is an escaped quote inside the literal, so both
                            // characters are skipped and the scan stays inside the string.
                            if (i + 1 < iCharCount && sQuery[i + 1] == chEnclosed)
                            {
                                i++; i++;
                            }
                            else
                            {
                                bInsideStringLiteral = false;
                                i++;
                            }
                        }
                        else
                        {
                            i++;
                        }

                        continue;
                    }

                    if (sQuery[i] == chNamedParam)
                    {
                        // More '?' placeholders than listed parameters is an error; extra
                        // parameters with no placeholder are allowed here.
                        if (iParamCount >= alParams.Count)
                        {
                            throw new Prirenor.DA.Exceptions.ProviderException(string.Format("Parameter {0} doesn't exists in command: '{1}'", iParamCount, sQuery));
                        }
                        // The adjusted name is written back into the list so that getParameters
                        // later binds under the same name that goes into the SQL.
                        string sParamName = getValidParamName(((COracleParameter)alParams[iParamCount]).ParameterName, alParams, iParamCount - 1);
                        ((COracleParameter)alParams[iParamCount]).ParameterName = sParamName;
                        sbNewQuery.Append(sQuery.Substring(iParamPos, i - iParamPos));
                        sbNewQuery.Append(sNormParam + sParamName);
                        iParamPos = i + 1;
                        iParamCount++;

                        i++;
                        continue;
                    }

                    if (sQuery[i] == chUnnamedParam)
                    {
                        sbNewQuery.Append(sQuery.Substring(iParamPos, i - iParamPos));
                        sbNewQuery.Append(chOutputParam);

                        iParamPos = i + 1;
                        // Counting '@' keeps later '?' placeholders aligned with their positions
                        // in the parameter list.
                        iParamCount++;

                        i++;
                        continue;
                    }

                    if (sQuery[i] == chEnclosed)
                    {
                        bInsideStringLiteral = true;
                        i++;
                        continue;
                    }

                    i++;
                }
                // Copies whatever follows the last placeholder, or the whole query if there were
                // none.
                sbNewQuery.Append(sQuery.Substring(iParamPos, iCharCount - iParamPos));
                return sbNewQuery.ToString();
            }
            return sQuery;

        }

        /// <summary>
        /// Cuts the name to MaxDbIdLength characters. While IndexOfParam still finds the name, it
        /// appends 1, 2 and so on, shortening the base so the total still fits. Example: if "ID" is
        /// taken, it tries "ID1", then "ID2"; with a 30-character limit, a 30-character name
        /// becomes its first 29 characters plus "1".
        /// </summary>
        private static string getValidParamName(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
        {
            int iMaxParamNameLength = COracleDatabaseConstants.Instance.MaxDbIdLength;
            string sNewParamName = (iMaxParamNameLength < sParamName.Length) ? sParamName.Substring(0, iMaxParamNameLength) : sParamName;
            int iSfx = 1;
            while (IndexOfParam(sNewParamName, alParams, iMaxParamIndex) != -1)
            {
                string sSfx = iSfx.ToString();
                sNewParamName = (iMaxParamNameLength - sSfx.Length < sParamName.Length) ? sParamName.Substring(0, iMaxParamNameLength - sSfx.Length) : sParamName;
                sNewParamName += sSfx;
                iSfx++;
            }

            return sNewParamName;
        }


        /// <summary>
        /// Searches linearly over indices 0 up to, but not including, iMaxParamIndex and returns
        /// the first match or -1. A limit of 0 or less never searches and always returns -1.
        /// </summary>
        private static int IndexOfParam(string sParamName, List<IParameter> alParams, int iMaxParamIndex)
        {
            int iFrom = 0, iTo = iMaxParamIndex;

            while (iFrom < iTo)
            {
                if (((COracleParameter)alParams[iFrom]).ParameterName == sParamName)
                {
                    // Setting iTo to the match ends the loop, and the check below tells a found
                    // index apart from reaching the limit.
                    iTo = iFrom;
                }
                else
                {
                    iFrom++;
                }
            }

            if (iTo != iMaxParamIndex)
            {
                return iTo;
            }
            
            return -1;
        }

        /// <summary>
        /// Copies the pairs into a HybridDictionary and delegates to the other Init; the source
        /// Dictionary already guarantees unique keys.
        /// </summary>
        public void Init(Dictionary<string, string> metadata)
        {
            var metadataHashtable = new HybridDictionary();
            foreach (var entry in metadata)
            {
                metadataHashtable.Add(entry.Key, entry.Value);
            }

            Init(metadataHashtable);
        }
        
        public void AddParameter(string parameterName, PrirenorDataType dataType, int size, byte precision, byte scale, object value,
            ParameterDirection parameterDirection)
        {
            
            // Both public enums are converted to the internal ones by numeric casts.
            m_alParams.Add(new COracleParameter(parameterName, (EDataType)dataType, size, precision, scale, value, (EParamDirection)parameterDirection));
        }

        public IDatabaseProperties Properties
        {
            get { return _properties.Value; }
        }

        /// <summary>
        /// Adds the specified entity column to the parameters collection of the command.
        /// </summary>
        internal static void AddParameterToCommand(OracleCommand command, EntityColumn entityColumn, string paramName)
        {            
            AddParameterToCommand(command, entityColumn.Value, paramName);
        }

        /// <summary>
        /// Binds straight onto the given command and never goes through m_alParams, so these
        /// parameters skip ReplaceQueryParameters and the Unicode mapping. A bool is sent as Int32
        /// 1 or 0, and an OracleNumber is sent through AsOracleParameter.
        /// </summary>
        internal static void AddParameterToCommand(OracleCommand command, object value, string paramName)
        {
            if (value is bool)
            {
                command.Parameters.Add(paramName, Convert.ToBoolean(value) ? Convert.ToInt32(1) : Convert.ToInt32(0));
            }
            else if (value is OracleNumber)
            {
                command.Parameters.Add(paramName, ((OracleNumber)value).AsOracleParameter());
            }
            else
            {
                command.Parameters.Add(paramName, value);
            }
        }


        /// <summary>
        /// Returns the single service created when the instance was built, which RunQuery and
        /// RunEntityInstanceQuery use for filling.
        /// </summary>
        internal IOracleFillService FillService
        {
            get
            {
                return _fillService;
            }
        }
    }
}
