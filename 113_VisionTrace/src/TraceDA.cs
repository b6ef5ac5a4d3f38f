using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using Vision.DA;
using Vision.Defs;

namespace Vision.Trace
{
	/// <summary>
	/// Summary description for TraceDA.
	/// </summary>
    internal sealed class TraceDA
    {
		#region Variables
		// Nombres de tablas y campos.
        public const string TraceTable = "BATrace";
               
		// Configuración
		private CConfiguration m_oDBConfiguration;
		//Indica si el objeto ha sido disposed o no
		private bool m_bDisposed = false;
        #endregion

		
        #region Properties

		/// <summary>
		/// Permite acceder a los parámetros de configuración de la Base de Datos
		/// </summary>
		public CConfiguration DBConfiguration
		{
			// This is the configuration used to create a new provider for every call.
			get{ return m_oDBConfiguration;}
		}		
		#endregion
		
        #region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public TraceDA(CConfiguration oConfiguration)
		{
			
			//Inicializar los parámetros de configuración
			m_oDBConfiguration = oConfiguration;

		}//Fin constructor
		#endregion

        #region Public methods

		/// <summary>
		/// Permite liberar los objetos asociados a esta clase
		/// </summary>
		public void Dispose()
		{
			if (!m_bDisposed)
            {
                m_bDisposed = true;

                //Indica que ha terminado la lógica de liberar objetos
                System.GC.SuppressFinalize(this);
			}

		}//Fin de Dispose

		/// <summary>
		/// Permite obtener las trazas del Sistema BD
		/// </summary>
		/// <returns>Dataset con las trazas existentes</returns>
		public DataTable GetTrace()
		{
			// Each call opens its own provider and disposes it through the using block, so no
			// connection is kept between calls.
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{		
				try
				{					
                    string sQueryCommand = "select * from " + TraceDA.TraceTable;
					DataSet oDataSet = provider.RunQuery(sQueryCommand, TraceTable);
					// The DataSet table is named after the trace table, so it is looked up by the
					// same name passed to RunQuery.
					return oDataSet.Tables[TraceTable];
				}
				catch(ProviderException oDbException)
				{
					// Provider errors are rewrapped in a plain Exception that keeps the original
					// as the inner exception.
					throw new Exception(oDbException.Message, oDbException);
				}
			}
		}//Fin de GetTrace

		/// <summary>
		/// Permite obtener las trazas del Sistema BD mediante el parametro del ID interno
		/// </summary>
		/// <returns>Dataset con las trazas existentes</returns>
		public DataTable GetTrace(int iId)
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{		
				try
				{					
                    string sQueryCommand =
                       "SELECT * " +
                        "FROM " + TraceDA.TraceTable + " " +
                        "WHERE idBaTrace = " + iId;

					DataSet oDataSet = provider.RunQuery(sQueryCommand, TraceTable);
					return oDataSet.Tables[TraceTable];
				}
				catch(ProviderException oDbException)
				{
					throw new Exception(oDbException.Message, oDbException);
				}
			}
		}//Fin de GetTrace

		/// <summary>
		/// Verifies if a trace identifier exists in data base
		/// </summary>
		/// <param name="iId">Trace identifier</param>
		/// <returns></returns>
		public bool ExistsTraceId(int iId)
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{		
               // The int is appended as text, so the query has no parameters.
               string sQueryCommand = "SELECT COUNT(*) FROM " + TraceDA.TraceTable + " WHERE idBaTrace = " + iId;

				// A count above zero means at least one row has that id.
				return (Convert.ToInt32(provider.RunQueryScalar(sQueryCommand)) > 0)?true:false;
			}
		}//Fin de ExistsTraceId

		/// <summary>
		/// Verifies if a trace exists
		/// </summary>		
		/// <returns></returns>
		public bool ExistsTrace()
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{		
                string sQueryCommand = "SELECT COUNT(*) FROM " + TraceDA.TraceTable;

				// This is true when the table holds any row at all, whatever its id.
				return (Convert.ToInt32(provider.RunQueryScalar(sQueryCommand)) > 0)?true:false;			
			}
		}//Fin de ExistsTrace

		/// <summary>
		/// Permite ingresar una nueva traza en el sistema BD
		/// </summary>
		/// <param name="oImage">Imagen traza que se ingresará al sistema.</param>
		/// <returns></returns>
		public int AddTrace(string oImage)
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{
				string sInsertCommand = null;

				try
				{
                    // The trace content is stored as UTF-8 bytes in an image column.
                    byte[] oCodeTrace = System.Text.Encoding.UTF8.GetBytes(oImage);
                    sInsertCommand = "INSERT INTO " + TraceDA.TraceTable + "( " + "BaTraceFile" + ") VALUES ( ? )";
                    // An empty payload still declares a size of 1, so the parameter size is never
                    // zero.
                    provider.AddParameter("@BaTraceFile", EDataType.Image, oCodeTrace.Length == 0 ? 1 : oCodeTrace.Length, oCodeTrace);

					// The identity column name comes from the shared table metadata, and the new
					// id is returned by the provider.
					int iTraceId = provider.RunInsertIdentity(sInsertCommand, AppTables.Instance.Data.BATrace.IdentityColumn);

					// Any id of zero or less is treated as a failed insert and raised as an error.
					if (iTraceId <= 0)
					{
                        throw new Exception(Resources.TraceRsc.CTraceDA_IdUnknown);
					}
						
					return iTraceId;			
				}
				catch(ProviderException oDbException)
				{
                    throw new Exception(Resources.TraceRsc.CTraceDA_ErrCreate + oDbException.Message, oDbException);
				}
			}//Fin using
		}//Fin AddTrace

		/// <summary>
		/// Permite actualizar una traza en el sistema BD
		/// </summary>
		/// <param name="oByteTrace">Información de la traza que se quiere actualizar.</param>
		/// <returns></returns>
		public bool UpdateTrace(string oByteTrace)
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{
				string sUpdateCommand = null;

				
				try
				{
                     byte[] oCodeTrace = System.Text.Encoding.UTF8.GetBytes(oByteTrace);
                    // The statement has no WHERE clause, so every row in the table receives the
                    // same content.
                    sUpdateCommand = "UPDATE " + TraceDA.TraceTable + " SET BaTraceFile = @BaTraceFile";
                    // The same zero-length rule as AddTrace applies, so the size is at least 1.
                    provider.AddParameter("@BaTraceFile", EDataType.Image, oCodeTrace.Length == 0 ? 1 : oCodeTrace.Length, oCodeTrace);

					provider.RunQuery(sUpdateCommand);
					return true;
				}
				catch(ProviderException oDbException)
				{
                    throw new Exception(Resources.TraceRsc.CTraceDA_ErrUpdate + oDbException.Message, oDbException);
				}
			}//Fin using			
		}//Fin UpdateTrace

		/// <summary>
        /// Deletes a trace from data base
		/// </summary>
		/// <param name="iId"></param>
		/// <returns></returns>
		public bool DeleteTrace(int iId)
		{
			IDataProvider provider = CreateNewDataProvider(m_oDBConfiguration);
			using (provider)
			{			
				try
				{
					//Crear el comando de eliminar
                    string sDeleteCommand = "DELETE FROM " + TraceDA.TraceTable + " WHERE idBaTrace = " + iId;
					// Deleting an id that does not exist still returns true.
					provider.RunQuery(sDeleteCommand);
					return true;
				}
				catch(ProviderException oDbException)
				{
                    throw new Exception(Resources.TraceRsc.CTraceDA_ErrDelete + oDbException.Message, oDbException);
				}
			}//Fin using			
		}//Fin DeleteTrace

		/// <summary>
		/// Permite crear un proveedor de servicios a partir de una configuración específica
		/// </summary>
		/// <returns></returns>
		public static IDataProvider CreateNewDataProvider(CConfiguration oConfiguration)
		{
			// The database factory decides the provider type from the given configuration.
			return CDataServiceFactory.getDatabaseFactory().createDataProvider(oConfiguration);
		}
		#endregion

    }//Fin clase TraceDA
}
