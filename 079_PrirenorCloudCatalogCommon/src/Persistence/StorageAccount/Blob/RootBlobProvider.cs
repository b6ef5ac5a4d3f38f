using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Blob
{
    /// <summary>
    /// Blob storage of a root's packages.
    /// </summary>
    public class RootBlobProvider : IBlobProvider
    {
        private readonly Lazy<CloudBlobClient> _client;

        /// <summary>
        /// The connection string is parsed when storage is first used, so building a provider does
        /// not touch the storage account.
        /// </summary>
        public RootBlobProvider(string connectionString)
        {
            _client = new Lazy<CloudBlobClient>(() => CloudStorageAccount.Parse(connectionString).CreateCloudBlobClient());
        }

        public CloudBlobContainer Build(Guid rootObject)
        {
            var container = _client.Value.GetContainerReference(rootObject.ToString());
            container.CreateIfNotExistsAsync().Wait();
            return container;
        }

        public async Task<string> StartUpload(CloudBlobContainer container, PackageFile file, Guid operationId)
        {
            var blob = container.GetBlockBlobReference(file.Id.ToString());
            await blob.UploadTextAsync(string.Empty);
            // The client writes under a lease whose id is the operation id.
            await blob.AcquireLeaseAsync(null, operationId.ToString());
            var sas = blob.GetSharedAccessSignature(new SharedAccessBlobPolicy
            {
                Permissions = SharedAccessBlobPermissions.Read | SharedAccessBlobPermissions.Write,
                SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddHours(1)
            });
            return blob.Uri + sas;
        }

        public async Task VerifyAndGetFile(CloudBlobContainer container, PackageFile file, Guid operationId)
        {
            var blob = container.GetBlockBlobReference(file.Id.ToString());
            var content = await blob.DownloadTextAsync();
            if (content.Length != file.Length)
            {
                throw new InvalidDataException($"The file {file.Id} has {content.Length} characters, expected {file.Length}.");
            }
            await blob.ReleaseLeaseAsync(new AccessCondition { LeaseId = operationId.ToString() });
            file.FileContent = content;
        }

        /// <summary>
        /// Writes the text into the blob under the given access condition (the upload's lease).
        /// </summary>
        public static void UploadFileIntoBlob(CloudBlockBlob blob, AccessCondition condition, string content)
        {
            blob.UploadTextAsync(content, null, condition, null, null).Wait();
        }
    }
}
