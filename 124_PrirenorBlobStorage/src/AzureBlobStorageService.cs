// Part of the stand-in for the blob storage library (Prirenor.BlobStorage), which is not in the tree:
// a blob store in one Azure Storage container, over the WindowsAzure.Storage client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.RetryPolicies;
using Prirenor.Injection.Attributes;

namespace Prirenor.BlobStorage
{
    /// <summary>
    /// Keeps each file as a block blob named by its id in the container ContainerName of the storage
    /// account of ConnectionString. The factory sets the settings below after building the instance,
    /// so the container is reached only on the first call.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class AzureBlobStorageService : IBlobStorageService
    {
        public string ConnectionString { get; set; }

        public string ContainerName { get; set; }

        /// <summary>
        /// Blocks uploaded at once; null leaves the client's default.
        /// </summary>
        public int? ParallelThreads { get; set; }

        /// <summary>
        /// Size of each uploaded block; null leaves the client's default.
        /// </summary>
        public int? BlockSizeInBytes { get; set; }

        public RetryPolicyConfiguration RetryPolicyConfiguration { get; set; }

        private CloudBlobContainer _container;

        private CloudBlobContainer Container
        {
            get
            {
                if (_container == null)
                {
                    _container = CloudStorageAccount.Parse(ConnectionString).CreateCloudBlobClient().GetContainerReference(ContainerName);
                }

                return _container;
            }
        }

        private BlobRequestOptions Options
        {
            get
            {
                var options = new BlobRequestOptions { ParallelOperationThreadCount = ParallelThreads };
                var retry = RetryPolicyConfiguration;
                if (retry != null)
                {
                    options.MaximumExecutionTime = retry.MaximumExecutionTime;
                    options.ServerTimeout = retry.ServerTimeout;
                    switch (retry.RetryPolicyType)
                    {
                        case RetryPolicyType.ExponentialBackoff:
                            options.RetryPolicy = new ExponentialRetry(retry.DeltaBackoff, retry.MaxAttempts);
                            break;
                        case RetryPolicyType.Linear:
                            options.RetryPolicy = new LinearRetry(retry.DeltaBackoff, retry.MaxAttempts);
                            break;
                        default:
                            options.RetryPolicy = new NoRetry();
                            break;
                    }
                }

                return options;
            }
        }

        public bool IsBlobStorageAvailable()
        {
            if (string.IsNullOrEmpty(ConnectionString) || string.IsNullOrEmpty(ContainerName))
            {
                return false;
            }

            try
            {
                return Container.Exists(Options);
            }
            catch (StorageException)
            {
                return false;
            }
        }

        public void UploadBlob(string fileId, string filename, Stream fileContents)
        {
            var blob = Container.GetBlockBlobReference(fileId);
            if (BlockSizeInBytes.HasValue)
            {
                blob.StreamWriteSizeInBytes = BlockSizeInBytes.Value;
            }

            // Metadata values must be ASCII, so the original file name is kept escaped.
            blob.Metadata["filename"] = Uri.EscapeDataString(filename ?? string.Empty);
            blob.UploadFromStream(fileContents, null, Options);
        }

        public bool DeleteBlob(string fileId)
        {
            return Container.GetBlockBlobReference(fileId).DeleteIfExists(DeleteSnapshotsOption.IncludeSnapshots, null, Options);
        }

        public bool ExistsBlob(string fileId)
        {
            return Container.GetBlockBlobReference(fileId).Exists(Options);
        }

        public Stream DownloadBlob(string fileId)
        {
            var blob = Container.GetBlockBlobReference(fileId);
            if (!blob.Exists(Options))
            {
                return null;
            }

            var contents = new MemoryStream();
            blob.DownloadToStream(contents, null, Options);
            contents.Position = 0;
            return contents;
        }

        public long GetStoredFilesSize()
        {
            return Blobs().Sum(blob => blob.Properties.Length);
        }

        public string GetLargestFile()
        {
            return Blobs().OrderByDescending(blob => blob.Properties.Length).Select(blob => blob.Name).FirstOrDefault();
        }

        public IEnumerable<string> ListStoredFiles(int fileAmount)
        {
            var names = Blobs().Select(blob => blob.Name);
            return (fileAmount < 0 ? names : names.Take(fileAmount)).ToList();
        }

        private IEnumerable<CloudBlob> Blobs()
        {
            return Container.ListBlobs(null, true, BlobListingDetails.None, Options).OfType<CloudBlob>();
        }
    }
}
