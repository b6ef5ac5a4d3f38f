using System;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface
{
    /// <summary>
    /// Table storage of the package files' metadata.
    /// </summary>
    public interface ITableProvider
    {
        /// <summary>
        /// Returns the file stored for the root, or null when there is none.
        /// </summary>
        Task<PackageFile> GetFileById(Guid rootObject, Guid fileId);

        Task SaveFile(Guid rootObject, PackageFile file);

        /// <summary>
        /// Writes the file's state and size back, keeping its root.
        /// </summary>
        Task UpdateFile(PackageFile file);
    }
}
