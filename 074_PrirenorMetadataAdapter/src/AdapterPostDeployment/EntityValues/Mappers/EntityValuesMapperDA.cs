/*
 * Fetches, directly from the database, the integer surrogate key of the row that a related-entity
 * field's guid value points to. GetSurrogateKeyWhenIsRequestedByStudio opens its own data provider
 * from the default configuration and finds the related entity's key column and table by the
 * attribute guid. It then derives the guid column with ObtainGuidFieldName and runs a scalar
 * query. The provider is disposed in finally unless it reports an open transaction.
 */
using System;
using System.Data;
using Prirenor.DA;
using System.Collections.Generic;


namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Mappers
{
    public class EntityValuesMapperDA
    {

        private static CConfiguration DatabaseConfiguration()
        {
            return CConfiguration.DefaultConfiguration;
        }

        private static void DisposeDataProvider(IDataProvider m_oDataProvider)
        {
            if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
            {
                m_oDataProvider.Dispose();
            }
        }


        /// <summary>
        /// Each row of the first query overwrites value, so with several rows the last one wins,
        /// and with no rows the result is null. A null scalar becomes 0 through Convert.ToInt32.
        /// </summary>
        public static object GetSurrogateKeyWhenIsRequestedByStudio(KeyValuePair<Guid, object> keyValuePair)
        {
            IDataProvider dataProvider = CDAUtil.CreateDataProvider(DatabaseConfiguration());
            object value = null;
            string guidFieldName = "";
            try
            {
                string SQLQUERYGETTABLE = "select entSurrogateKey,entSrc from  entity where ident in (select idEntRelated from  attrib where guidattrib =  '{0}')";
                string SQLQUERYGETSURROGATEKEYRELATED = "select {0} from {1}  where {2} = '{3}' ";
                // Single quotes are doubled so the value stays inside the quoted SQL literal.
                string escapedValue = Convert.ToString(keyValuePair.Value).Replace("'", "''");

                DataTable entityTablesTable = dataProvider.RunQuery(string.Format(SQLQUERYGETTABLE, keyValuePair.Key), "entity").Tables[0];
                foreach (DataRow entityValueRow in entityTablesTable.Rows)
                {
                    guidFieldName = ObtainGuidFieldName(entityValueRow);
                    // ItemArray[0] is entSurrogateKey and ItemArray[1] is entSrc, following the
                    // order of the select.
                    value = Convert.ToInt32(dataProvider.RunQueryScalar(string.Format(SQLQUERYGETSURROGATEKEYRELATED, entityValueRow.ItemArray[0], entityValueRow.ItemArray[1], guidFieldName, escapedValue)));
                    
                }
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }

            return value;
        }

        private static string ObtainGuidFieldName(DataRow item)
        {
            // By default the surrogate key column name gets a gu prefix, so idOrder becomes
            // guidOrder. Three entSrc values, compared case-insensitively, use fixed upper-cased
            // names instead.
            string guidFieldName = String.Format("gu{0}", item.ItemArray[0]);

            if (item.ItemArray[1].ToString().ToUpper().Equals("ORG"))
                guidFieldName = "guidOrganization".ToUpper();
            else if (item.ItemArray[1].ToString().ToUpper().Equals("WFUSER"))
                guidFieldName = "guidUser".ToUpper();
            else if (item.ItemArray[1].ToString().ToUpper().Equals("USERSTARTPAGE"))
                guidFieldName = "guidUserStartPage".ToUpper();

            
            return guidFieldName;
        }

    }


}
