/*
 * Reads the recipient rows of one notification through a data provider opened per call, turning
 * provider failures into data access exceptions.
 */
using System.Data;
using System.Data.Common;
using System.Text;
using Prirenor.DA;
using PrireNor.Defs;



namespace PrireNor.WFES.DA
{
    public class CNotificationDA
    {
        #region Constructors
		public CNotificationDA()
		{
		}
		#endregion
		public DataTable getRecipients(int iNotifId)
    {
        IDataProvider dataProvider = null;
        try
        {
            dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(Prirenor.DA.CConfiguration.DefaultConfiguration);
            
            StringBuilder strQuery = new StringBuilder();
            strQuery.Append(" SELECT * FROM NOTIFRECIPIENT WHERE idNotification = ");
            strQuery.Append(iNotifId);
            // The table name given here is the key the next line uses to pick the result out of
            // the DataSet.
            DataSet response = dataProvider.RunQuery(strQuery.ToString(), "RECIPIENT");    
         	return response.Tables["RECIPIENT"];            
        }
        catch (Prirenor.DA.Exceptions.ProviderException ex)
        {
            // Only ProviderException is wrapped; other exceptions pass through unchanged.
            throw new PrireNor.WFES.ExceptionManagement.DA.DataAccessException(BaseApplicationException.ENumberError.MemberRequired, ex.Message, ex);
        }
        finally
        {
            // Null when provider creation threw.
            if (dataProvider != null)
                dataProvider.Dispose();
        }
     }

     public void Dispose()
     {
     }
  }
}
