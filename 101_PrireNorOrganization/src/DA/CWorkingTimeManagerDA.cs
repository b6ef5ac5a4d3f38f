using System;
using System.Data;
using System.Text;
using Prirenor.UtilCommon;
using Prirenor.DA;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using Prirenor.DA.Defs;
using PrireNor.Organization.ExceptionManagement.DA;

namespace PrireNor.Organization.DA
{
	/// <summary>
	/// Data access for the holidays used by the working time calculations.
	/// </summary>
    public class CWorkingTimeManagerDA 
    {
        private bool disposed = false;

		public CWorkingTimeManagerDA()
		{
		}

        /// <summary>
        /// Retorna una tabla con las fechas de festivo dado un HolidaySchemaId
        /// </summary>
        /// <param name="iHolidaySchemaId">Holiday schema id</param>
        /// <returns>Holidays datatable</returns>
        public DataTable getHolidays(int iHolidaySchemaId)
        {
            StringBuilder sql = null;
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                sql = new StringBuilder("SELECT HOLIDAYSET.* ");
                sql.Append(" FROM HOLIDAYSET ");
                sql.Append(" WHERE HOLIDAYSET.idHolidaySchema = @idHolidaySchema ");
                dataProvider.AddParameter("@idHolidaySchema", EDataType.Int, 0, iHolidaySchemaId);
                
                return ((DataSet)dataProvider.RunQuery(sql.ToString(), "HOLIDAYSET")).Tables["HOLIDAYSET"];
            }
            catch (ProviderException e)
            {
                // Provider errors are wrapped as a DataAccessException with ERR_CANT_RETRIVE,
                // unlike the other DA classes here, which rethrow them.
                throw new DataAccessException(BaseApplicationException.ENumberError.ERR_CANT_RETRIVE, e.Message, e);
            }
        }    
    
        #region IDisposable Members
        /// <summary>
        /// Release memory occupied
        /// </summary>
        public void Dispose()
        {
            if (!this.disposed)
            {
                disposed = true;
            }
        }
        #endregion
	}
}
