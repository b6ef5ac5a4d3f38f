/*
 * Column indexes: zero holds the file hash and one holds the object type.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata
{
    internal enum ColumnsConfigFilesCatalog
    {
        FileHash = 0,
        ObjType = 1
    }
}
