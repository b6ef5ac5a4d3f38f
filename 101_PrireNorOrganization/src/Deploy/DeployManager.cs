/*
 * Reports whether any deploy package row records a finished import, for an IDeployManager
 * registered as a singleton. The dpkOptions column is converted to binary and then to VARCHAR,
 * upper-cased, and matched against "STATUS":"DONE". Lowercase keys therefore also match, but
 * whitespace around the colon does not.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Web.Interfaces.Deploy;
using Prirenor.Injection.Attributes;
using Prirenor.Injection;

namespace PrireNor.Organization.Deploy
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class DeployManager : IDeployManager
    {
        public bool IsSuccesfullImport()
        {
            IDataProvider idp = GetDataprovider();
            var sql = "select top 1 * from badplypackage where UPPER ((CONVERT(VARCHAR(MAX),(convert(varbinary(max),dpkOptions))))) like '%\"STATUS\":\"DONE\"%'";
            var ds = idp.RunQuery(sql, "DEPLOYHISTORY");
            // Disposing before the result is read works because the DataSet already holds the rows
            // in memory.
            DisposeDataProvider(idp);
            return ds.Tables["DEPLOYHISTORY"].Rows.Count > 0;
        }
        private IDataProvider GetDataprovider()
        {
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }

        private static void DisposeDataProvider(IDataProvider dataProvider)
        {
            if (dataProvider != null)
            {
                dataProvider.Dispose();
                dataProvider = null;
            }
        }
    }
}
