/*
 * Contract that either saves relational objects under a configuration or returns the bulk-copy
 * scripts for them as a list of strings.
 */
using Prirenor.DA;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    interface IAdapterPostDeploymentPersister
    {
        void Save(IEnumerable<IRelationalObject> relationalObjects, CConfiguration cConfiguration);
        List<string> GetScriptsBulkCopy(IEnumerable<IRelationalObject> relationalObjects, CConfiguration configuration);
    }
}
