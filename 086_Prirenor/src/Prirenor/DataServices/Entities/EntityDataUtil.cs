using System;

using Prirenor.DA;
using Prirenor.DA.Defs;

namespace Prirenor.DataServices.Entities
{
    /// <summary>
    /// Static count helpers. Each call opens its own provider on the default configuration and
    /// disposes it afterwards.
    /// </summary>
    public class EntityDataUtil
    {
        /// <summary>
        /// Obtains de count of instances  in a entity
        /// </summary>
        /// <param name="sTableName">table name</param>
        /// <returns>Count of instances</returns>
        public static int GetEntityInstancesCount(string sTableName)
        {
            using (IDataProvider provider = GetDataProvider())
            {
                // The table name goes through GetQuotedName here. GetEnabledEntityInstancesCount
                // uses it as given.
                return Convert.ToInt32(provider.RunQueryScalar("SELECT COUNT(1) FROM " + provider.GetQuotedName(sTableName)));
            }
        }

        /// <summary>
        /// Obtains the enable rows in a entity
        /// </summary>
        /// <param name="sTableName">table name</param>
        /// <param name="sColumnName">column name to compare</param>
        /// <param name="sColumnValue">column value to compare</param>
        /// <returns>Count of enables instances</returns>
        public static int GetEnabledEntityInstancesCount(string sTableName, string sColumnName, int sColumnValue)
        {
            using (IDataProvider provider = GetDataProvider())
            {
                // Only the value is bound as a parameter; the table and column names are placed
                // into the text exactly as passed.
                string sql = "SELECT COUNT(1) FROM " + sTableName + " WHERE " + sColumnName + " = @sColumnValue ";
                provider.AddParameter("@sColumnValue", sColumnValue);
                return Convert.ToInt32(provider.RunQueryScalar(sql));
            }
        }

        private static IDataProvider GetDataProvider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }
    }
}
