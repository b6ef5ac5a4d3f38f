using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage.Blob;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface
{
    /// <summary>
    /// Blob storage of the package files uploaded for a root.
    /// </summary>
    public interface IBlobProvider
    {
        /// <summary>
        /// Returns the container that holds the root's package files, creating it when missing.
        /// </summary>
        CloudBlobContainer Build(Guid rootObject);

        /// <summary>
        /// Creates the empty blob of the file, leases it with the operation id and returns a link
        /// the client can write it through.
        /// </summary>
        Task<string> StartUpload(CloudBlobContainer container, PackageFile file, Guid operationId);

        /// <summary>
        /// Checks the uploaded blob against the file's length, releases the operation's lease and
        /// reads the blob's text into the file's content.
        /// </summary>
        Task VerifyAndGetFile(CloudBlobContainer container, PackageFile file, Guid operationId);
    }
}
