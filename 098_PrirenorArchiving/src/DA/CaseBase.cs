/*
 * Base for the case queries. A derived class sets the configuration and the table name, and either
 * overload then opens a data provider from the database factory using the stored Configuration
 * property.
 */
using Prirenor.DA;

namespace Prirenor.Archiving.DA
{
    internal class CaseBase
    {
        protected CConfiguration Configuration { get; set; }
        protected string TableName { get; set; }

        protected IDataProvider GetDataProvider()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration);
        }

        protected IDataProvider GetDataProvider(CConfiguration configuration)
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(Configuration);
        }
    }
}
