using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Blob
{
    /// <summary>
    /// Blob storage of a root's packages.
    /// </summary>
    public class RootBlobProvider
    {
        /// <summary>
        /// Writes the text into the blob under the given access condition (the upload's lease).
        /// </summary>
        public static void UploadFileIntoBlob(CloudBlockBlob blob, AccessCondition condition, string content)
        {
            blob.UploadTextAsync(content, null, condition, null, null).Wait();
        }
    }
}
