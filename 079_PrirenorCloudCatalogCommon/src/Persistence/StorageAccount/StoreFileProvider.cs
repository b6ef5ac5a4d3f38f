using System;
using System.IO;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount
{
    /// <summary>
    /// Keeps a package file's blob (content) and table row (metadata) together.
    /// </summary>
    public class StoreFileProvider : IStoreFileProvider
    {
        private readonly IBlobProvider _blobProvider;
        private readonly ITableProvider _tableProvider;

        public StoreFileProvider(IBlobProvider blobProvider, ITableProvider tableProvider)
        {
            _blobProvider = blobProvider;
            _tableProvider = tableProvider;
        }

        /// <summary>
        /// Gives the file a new id, creates its leased blob and a write link, and stores it as Pending.
        /// </summary>
        public async Task<PackageFile> StartFileUpload(Guid rootObject, Guid operationId, PackageFile file)
        {
            file.Id = Guid.NewGuid();
            file.FileState = PackageFile.State.Pending;
            var container = _blobProvider.Build(rootObject);
            file.FileLink = new PackageFile.Link { Href = await _blobProvider.StartUpload(container, file, operationId) };
            await _tableProvider.SaveFile(rootObject, file);
            return file;
        }

        /// <summary>
        /// Marks a started file of the root as Uploaded.
        /// </summary>
        public async Task<PackageFile> ConfirmFileUpload(Guid rootObject, Guid fileId, Guid operationId)
        {
            var file = await _tableProvider.GetFileById(rootObject, fileId);
            if (file == null)
            {
                throw new FileNotFoundException($"The file {fileId} was not started for {rootObject}.");
            }
            file.FileState = PackageFile.State.Uploaded;
            await _tableProvider.UpdateFile(file);
            return file;
        }

        public Task UpdateFileMetadata(PackageFile file)
        {
            return _tableProvider.UpdateFile(file);
        }
    }
}
