/*
 * Holds a file hash and a file object as two public string fields.
 */
namespace Prirenor.Catalog.Server.SystemMetadata.Entities.Relacional
{
    public class CatalogConfigFile
    {
        public string fileHash;
        public string fileObject;
    }
}
