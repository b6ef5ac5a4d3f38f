/*
 * Basic data-store tables: case and activity facts, user, task, process, case and date dimensions,
 * and two support tables.
 */
namespace Prirenor.DataStore.ExtendData
{
    public enum EnumBasicDataStoreTables
    {
        FactOpenCase,
        FactClosedCase,
        FactActivityOpenCases,
        FactActivityClosedCases,
        DimUser,
        DimTask,
        DimProcess,
        DimOpenCase,
        DimClosedCase,
        DimDate,
        StageConversion,
        DataStoreInfo
    }
}
