/*
 * Builds a diagnostic text block from five identifiers read out of the operational cache. Each
 * value is fetched with a two-string GetData call, converted to a number by a UtilCommons helper
 * with 0 as the fallback, and then formatted as a "name = value" line under a header.
 */
using System;
using System.Security;
using System.Security.Permissions;
using Prirenor.UtilCommon;
using Prirenor.Injection.Attributes;

namespace PrireNor.Cache.OperationalCache
{
    /// <summary>
    /// Class with the aditional info of the operational cache
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class OperationalCacheInformation : PrireNor.Defs.OperationalCacheInformation.IOperationalCacheInformation
    {

        /// <summary>
        /// Gets the aditional information.
        /// </summary>
        /// <returns></returns>
        public string GetAditionalInformation()
        {
            string info = "";

            // Each value passes through NullToInt or NullToLong with 0 as the fallback, so a
            // missing entry shows as 0 in the text. idWorkitem is the only one read as a long.
            int idCase = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CCID", "0"), 0);
            long idWorkitem = UtilCommons.NullToLong(CCacheManager.OperationCache.GetData("CWI", "CWI"), 0);
            int idTask = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CTI", "CTI"), 0);
            int idUser = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CUS", "CUS"), 0);
            int idRule = UtilCommons.NullToInt(CCacheManager.OperationCache.GetData("CRI", "CRI"), 0);

            //provide additional information
            info += "\r\n---------Aditional Information -----------\r\n" +
                String.Format("idCase = {0}", idCase) + "\r\n" +
                String.Format("idWorkitem = {0}", idWorkitem) + "\r\n" +
                String.Format("idTask = {0}", idTask) + "\r\n" +
                String.Format("idUser = {0}", idUser) + "\r\n" +
                String.Format("idRule = {0}", idRule);
            return info;
        }
    }
}
