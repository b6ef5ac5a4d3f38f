using System;
using PrireNor.WFES.DA;
using PrireNor.Cache;


namespace PrireNor.WFES
{
    /// <summary>
    /// Application object
    /// </summary>
    public class CApplication : PrireNor.Defs.WFES.CApplicationVO
    {

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="iId">id</param>
        /// <param name="sName">name</param>
        /// <param name="sDisplayName">display name</param>
        /// <param name="dtCreationDate">creation date</param>
        /// <param name="iOrganizationId">organization id</param>
        /// <param name="allocationPrinciple"> allocation policy</param>
        public CApplication(int iId, string sName, string sDisplayName, DateTime dtCreationDate, PrireNor.Defs.EAllocationPrinciple allocationPrinciple, int iOrganizationId, Guid guidApplication) : 
            base(iId, sName, sDisplayName, dtCreationDate, iOrganizationId, allocationPrinciple, guidApplication) {}


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="iId">id</param>
        /// <param name="sName">name</param>
        /// <param name="sDisplayName">display name</param>
        /// <param name="dtCreationDate">creation date</param>
        /// <param name="allocationPrinciple"> allocation policy</param>
        public CApplication(int iId, string sName, string sDisplayName, DateTime dtCreationDate, PrireNor.Defs.EAllocationPrinciple allocationPrinciple, Guid guidApplication) :
            base(iId, sName, sDisplayName, dtCreationDate, 1, allocationPrinciple, guidApplication) { }



        /// <summary>
        /// Returns the number of applications
        /// </summary>
        /// <returns>the number of applications</returns>
        public static int getApplicationCount() {

            int count;            
            CApplicationDA dataAccess = null;
            // The count is kept in the global cache under "APP"/"COUNT", so after the first load
            // new or removed applications are not reflected until that entry leaves the cache.
            object cachedCount = ((CCacheManagerBase)CCacheManager.GlobalCache).GetData("APP", "COUNT");
            try
            {
                if (cachedCount == null)
                {
                    // Data access is created only on a cache miss; the finally block disposes it
                    // only in that case.
                    dataAccess = new CApplicationDA();
                    count = dataAccess.getApplicationCount();
                    CCacheManager.GlobalCache.Add("APP", "COUNT", count);
                }
                else
                {
                    // Convert.ToInt32 accepts the boxed int stored by the miss branch above.
                    count = Convert.ToInt32(cachedCount);
                }
                return count;
            }
            finally
            {
                if (dataAccess != null)
                {
                    dataAccess.Dispose();
                }
            }
        }
    }
}
