/*
 * Runs a SQL query through a data provider obtained from the injected factory and returns the
 * first table of the result, so the result must contain at least one table. A new provider is
 * created for each call and disposed before the method returns.
 */
using System.Data;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProcessesDataServices : IProcessesDataServices
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        public ProcessesDataServices(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public DataTable Query(string query, string tableName)
        {
            using (var dataProvider = _dataProviderFactory.GetDataProvider())
            {
                return dataProvider.RunQuery(query, tableName).Tables[0];
            }
        }
    }
}
