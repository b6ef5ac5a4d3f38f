/*
 * Reads and writes trace content in the BATrace table. Each call gets a fresh IDataProvider
 * through CreateNewDataProvider and disposes it at the end of a using block, so no provider is
 * kept between calls. Content goes in as a string encoded to UTF-8 bytes in BaTraceFile. GetTrace,
 * AddTrace, UpdateTrace and DeleteTrace rethrow a ProviderException as a plain Exception wrapping
 * it, while the Exists methods let it pass unchanged.
 */
using System;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.AppTablesSchema;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Trace.Resources;

namespace Prirenor.Trace
{
    /// <summary>
    /// Connector to access data trace in database
    /// </summary>
    internal sealed class TraceDA
    {
        #region Attributes
        /// <summary>
        /// Name of the table the queries target and of the DataTable that query results are read
        /// from.
        /// </summary>
        public const string TraceTable = "BATrace";
		private CConfiguration m_oDBConfiguration;
        /// <summary>
        /// Set only by Dispose; no other method reads it, and the class holds no resource for
        /// Dispose to release.
        /// </summary>
        private bool m_bDisposed = false;
        #endregion Atributes

        #region Properties

        public CConfiguration DBConfiguration
		{
			get { return m_oDBConfiguration; }
		}

		#endregion Propiedades

        /// <summary>
		/// Constructor
		/// </summary>
        public TraceDA(CConfiguration oConfiguration)
        {
            m_oDBConfiguration = oConfiguration;
        }

        #region IDispose

        /// <summary>
        /// Disposes the object, free its memory
        /// </summary>
        public void Dispose()
        {
            if (!m_bDisposed)
            {
                m_bDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion IDispose

        #region Public Methods

        /// <summary>
        /// Query trace information
        /// </summary>
        public DataTable GetTrace()
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                try
                {
                    string sql = "select * from BATrace";

                    // RunQuery is given the table name, so the result is taken from the returned
                    // set under that same name.
                    return oDataProvider.RunQuery(sql, TraceTable).Tables[TraceTable];
                }
                catch (ProviderException e)
                {
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Query trace information by id
        /// </summary>
        /// <returns>Datatable with trace information by id</returns>
        public DataTable GetTrace(int iId)
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                try
                {
                    string sql = "SELECT * FROM BATrace WHERE idBaTrace = " + iId.ToString();

                    return oDataProvider.RunQuery(sql, TraceTable).Tables[TraceTable];
                }
                catch (ProviderException e)
                {
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
		/// Validate if trace exists
		/// </summary>
		/// <returns>true if trace exists exists, false if not</returns>
        public bool ExistsTraceId(int iId)
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                // COUNT(*) comes back as a scalar and is converted to int; any count above zero
                // means the id exists.
                return Convert.ToInt32(oDataProvider.RunQueryScalar("SELECT COUNT(*) FROM BATrace WHERE idBaTrace = " + iId.ToString())) > 0;
            }
        }

        /// <summary>
        /// Validate if there's a trace
        /// </summary>
        public bool ExistsTrace()
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                // True when BATrace holds at least one row, whatever its id.
                return Convert.ToInt32(oDataProvider.RunQueryScalar("SELECT COUNT(*) FROM BATrace")) > 0;
            }
        }

        /// <summary>
        /// Adds a new trace in the database
        /// </summary>
		/// <returns> The trace id</returns>
        public int AddTrace(string oImage)
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                try
                {
                    // An empty string gives zero bytes, and the parameter size is then set to 1;
                    // e.g. "" gives length 0 and size 1, while "abc" gives size 3.
                    byte[] objImage = System.Text.Encoding.UTF8.GetBytes(oImage);
                    string strSql = "INSERT INTO BATrace(BaTraceFile) VALUES ( ? )";

                    oDataProvider.AddParameter("@BaTraceFile", EDataType.Binary, objImage.Length == 0 ? 1 : objImage.Length, objImage);

                    // Execute the query and obtain the identifier
                    int iId = oDataProvider.RunInsertIdentity(strSql, new AppTableIdentity(TraceDA.TraceTable, "idBATrace"));

                    // A non-positive identity counts as failure. This Exception is not a
                    // ProviderException, so it passes the catch below unwrapped.
                    if (iId <= 0)
                        throw new Exception(TraceRsc.CTraceDA_IdUnknown);

                    return iId;
                }
                catch (ProviderException e)
                {
                    throw new Exception(TraceRsc.CTraceDA_ErrCreate + e.Message, e);
                }
            }
        }

        /// <summary>
        /// Update a trace
        /// </summary>
        /// <returns>true when the update ran</returns>
        public bool UpdateTrace(string oByteTrace)
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                try
                {
                    byte[] objByteTrace = System.Text.Encoding.UTF8.GetBytes(oByteTrace);

                    // There is no WHERE clause, so the new content is written to every row of
                    // BATrace.
                    string strSql = "UPDATE BATrace SET BaTraceFile = @BaTraceFile";

                    oDataProvider.AddParameter("@BaTraceFile", EDataType.Binary, objByteTrace.Length == 0 ? 1 : objByteTrace.Length, objByteTrace);

                    // Execute the update
                    oDataProvider.RunQuery(strSql);

                    // True whenever the statement runs without throwing; the number of rows
                    // touched is not checked.
                    return true;
                }
                catch (ProviderException e)
                {
                    throw new Exception(TraceRsc.CTraceDA_ErrUpdate + e.Message, e);
                }
            }
        }

        /// <summary>
        /// Delete a trace
		/// </summary>
        public bool DeleteTrace(int iId)
        {
            using (IDataProvider oDataProvider = CreateNewDataProvider(m_oDBConfiguration))
            {
                try
                {
                    // Returns true even when no row has that id, since only an exception signals
                    // failure.
                    string strSql = "DELETE FROM BATrace WHERE idBaTrace = " + iId.ToString();
                    oDataProvider.RunQuery(strSql);

                    return true;
                }
                catch (ProviderException e)
                {
                    throw new Exception(TraceRsc.CTraceDA_ErrDelete + e.Message, e);
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Each call builds a new provider that the caller owns and must dispose.
        /// </summary>
        public static IDataProvider CreateNewDataProvider(CConfiguration oConfiguration)
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(oConfiguration);
        }

        #endregion
    }
}
