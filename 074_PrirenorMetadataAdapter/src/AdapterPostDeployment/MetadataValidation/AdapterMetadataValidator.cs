/*
 * On Oracle only, runs a database procedure and then looks for indexes whose status is not VALID.
 * If any are found, it throws an ImportException that lists each one. For every other provider,
 * Execute does nothing.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.MetadataValidation
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AdapterMetadataValidator : IAdapterMetadataValidator
    {
        private readonly IDataProviderFactory _dataProviderFactory;

        /// <summary>
        /// Reads Oracle's user_indexes view, which covers indexes owned by the connected schema.
        /// </summary>
        private const string WrongIndexesQuery = "select index_name,status from user_indexes where status <> 'VALID'";
        private const string WrongIndexesTablename = "wrongIndexes";

        public AdapterMetadataValidator(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public void Execute(CConfiguration configuration)
        {
            ValidateIndexes(configuration);
        }

        private void ValidateIndexes(CConfiguration configuration)
        {
            if (configuration.ProviderType != EProviderType.Oracle)
                return;

            var dataProvider = _dataProviderFactory.CreateDataProvider(configuration);
            // The longer timeout is set before the procedure call, so it applies to the procedure
            // and to the index query that follows.
            dataProvider.CommandTimeout = 600;
            dataProvider.RunProc("spBA_ORA_MigrateLobs");
            // The index check runs after the procedure, so it sees index states as the procedure
            // leaves them.
            var dataSet = dataProvider.RunQuery(WrongIndexesQuery, WrongIndexesTablename);
            var notValidIndexes = dataSet.Tables[WrongIndexesTablename];

            if (notValidIndexes.Rows.Count > 0)
            {
                var sb = new StringBuilder();
                foreach (DataRow row in notValidIndexes.Rows)
                {
                    var indexName = Convert.ToString(row[0]);
                    var indexStatus = Convert.ToString(row[1]);
                    // Each invalid index adds one line of the form "name - status", for example
                    // "IDX_ORDERS - UNUSABLE".
                    sb.AppendLine($"{indexName} - {indexStatus}");
                }
                
                // All invalid indexes are reported together in one exception. When none are found,
                // the method returns normally.
                throw new ImportException(DependenciesErrorType.WrongIndexes, sb.ToString(), null, null);
            }
        }        
    }
}
