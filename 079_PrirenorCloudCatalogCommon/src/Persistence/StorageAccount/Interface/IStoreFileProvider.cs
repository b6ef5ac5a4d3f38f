using System;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface
{
    /// <summary>
    /// Two-step upload of a package file: start (blob and link), then confirm once written.
    /// </summary>
    public interface IStoreFileProvider
    {
        Task<PackageFile> StartFileUpload(Guid rootObject, Guid operationId, PackageFile file);

        Task<PackageFile> ConfirmFileUpload(Guid rootObject, Guid fileId, Guid operationId);

        Task UpdateFileMetadata(PackageFile file);
    }
}
