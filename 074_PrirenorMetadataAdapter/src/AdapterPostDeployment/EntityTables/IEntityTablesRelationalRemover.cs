/*
 * Contract that produces a list of removal scripts for a catalog objects set, using a data
 * provider.
 */
using System.Collections.Generic;
using Prirenor.DA;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables
{
    internal interface IEntityTablesRelationalRemover
    {
        List<string> GetScripts(CatalogObjectsSet catalogObjectsSet, IDataProvider dataProvider);
    }
}
