/*
 * Enumerates two storage kinds, BLOB_STORAGE and DOCUMENT_MANAGER, which take the implicit values
 * 0 and 1.
 */
namespace PrireNor.Web.Services.Rest.CloudStorageAdapter
{
    public enum CloudStorageTypes
    {
        BLOB_STORAGE,
        DOCUMENT_MANAGER
    }
}
