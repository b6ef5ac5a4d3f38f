/*
 * Builds query text from metadata paths: a path's main table, the foreign column joining two
 * tables, and Pv-table joins and queries under a source configuration.
 */
namespace Prirenor.DataStore.ExtendData
{
    internal interface IMetadataService
    {
        string GetForeignColumnForJoin(string previousTable, string actualTable, ConfigurationSet sourceConfiguration);
        string GetPvTableJoin(Path actualPath, ConfigurationSet sourceConfiguration);
        string GetMainTable(Path firstPath);
        string GetPvTableQuery(Path actualPath, ConfigurationSet sourceConfiguration);
    }
}
