/*
 * Reads the subprocess mapping rows for one task and one mapping direction from the
 * VWBA_SUBPROCMAPPING view and returns them as a DataTable, wrapping provider failures in a data
 * access exception.
 */
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using System.Text;
using PrireNor.WFES.ExceptionManagement.DA;

namespace PrireNor.WFES.DA
{
	/// <summary>
	///Class that allows the agreement to the access of data of the maps of data to subprocess
	/// </summary>
    public class CSubProcessMappingSetDA
    {
		#region Constructor

		/// <summary>
		/// Empty constructor
		/// </summary>
		public CSubProcessMappingSetDA()
		{
		}
		#endregion 

        public DataTable getMappings(int iTaskId, EMappingDirection mappingDirection)
        {
            IDataProvider dataProvider = null;
            try
            {
                // Each call creates its own provider from the default configuration, and the
                // finally block disposes it, so no connection is held between calls.
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder query = new StringBuilder(" SELECT * ");
                query.Append(" FROM VWBA_SUBPROCMAPPING ");
                query.AppendFormat(" WHERE idTask = {0} ", iTaskId);
                // The enum is written as its integer value, so a member with value 1 yields "AND
                // direction = 1".
                query.AppendFormat(" AND direction = {0} ", (int)mappingDirection);

                DataSet dsMappings = dataProvider.RunQuery(query.ToString(), "SUBPROCMAPPING");
                // The table name passed to RunQuery is the key used here to get the result table.
                return dsMappings.Tables["SUBPROCMAPPING"];
            }

            catch (ProviderException pex)
            {
                // Provider failures are rethrown with the mapping-specific error number, and the
                // original exception is kept as the inner exception.
                throw new DataAccessException(BaseApplicationException.ENumberError.DAtgetSubProcessMappings, pex.Message, pex);
            }

            finally
            {
                if (dataProvider != null)
                    dataProvider.Dispose();
            }
        }

	
	public void Dispose(){		
    }
   }
}
