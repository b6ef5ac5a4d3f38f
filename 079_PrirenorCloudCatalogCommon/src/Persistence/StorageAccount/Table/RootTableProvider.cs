/*
 * Keeps package file records in one Azure Storage table, with every row in the same fixed
 * partition and the file id as row key, so each lookup is a single point read. A read returns a
 * file only when the stored RootObject matches the caller's root. SaveFile writes a whole row
 * together with that root, while UpdateFile merges only the file fields into the row.
 */
using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;

namespace Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Table
{
    /// <summary>
    /// Table storage of package file metadata: one row per file (row key the file id) holding its
    /// root, name, extension, length and state.
    /// </summary>
    public class RootTableProvider : ITableProvider
    {
        private const string TableName = "PackageFiles";
        private const string PartitionKey = "PackageFile";

        /// <summary>
        /// Lazy delays parsing the connection string and creating the table until the first read or
        /// write. By default it runs that creation once even when several first calls arrive
        /// together, and a failure there is cached and thrown again on later calls.
        /// </summary>
        private readonly Lazy<CloudTable> _table;

        public RootTableProvider(string connectionString)
        {
            _table = new Lazy<CloudTable>(() =>
            {
                var table = CloudStorageAccount.Parse(connectionString).CreateCloudTableClient().GetTableReference(TableName);
                table.CreateIfNotExistsAsync().Wait();
                return table;
            });
        }

        public async Task<PackageFile> GetFileById(Guid rootObject, Guid fileId)
        {
            var result = await _table.Value.ExecuteAsync(TableOperation.Retrieve<DynamicTableEntity>(PartitionKey, fileId.ToString()));
            var entity = result.Result as DynamicTableEntity;
            // A row that belongs to another root comes back as null, the same as a missing row, so
            // callers cannot tell the two apart.
            if (entity == null || entity.Properties["RootObject"].GuidValue != rootObject)
            {
                return null;
            }
            return new PackageFile
            {
                Id = fileId,
                FileName = entity.Properties["FileName"].StringValue,
                Extension = entity.Properties["Extension"].StringValue,
                Length = entity.Properties["Length"].Int64Value ?? 0,
                FileState = (PackageFile.State)(entity.Properties["FileState"].Int32Value ?? 0)
            };
        }

        public Task SaveFile(Guid rootObject, PackageFile file)
        {
            var entity = ToEntity(file);
            // ToEntity writes only the file fields, so the root is added here for GetFileById to
            // check on later reads.
            entity.Properties["RootObject"] = new EntityProperty(rootObject);
            return _table.Value.ExecuteAsync(TableOperation.InsertOrReplace(entity));
        }

        public Task UpdateFile(PackageFile file)
        {
            // InsertOrMerge overwrites the five file fields and keeps any other stored property,
            // so the RootObject written by SaveFile survives an update.
            return _table.Value.ExecuteAsync(TableOperation.InsertOrMerge(ToEntity(file)));
        }

        private static DynamicTableEntity ToEntity(PackageFile file)
        {
            var entity = new DynamicTableEntity(PartitionKey, file.Id.ToString());
            entity.Properties["FileName"] = new EntityProperty(file.FileName);
            entity.Properties["Extension"] = new EntityProperty(file.Extension);
            entity.Properties["Length"] = new EntityProperty(file.Length);
            entity.Properties["FileState"] = new EntityProperty((int)file.FileState);
            return entity;
        }
    }
}
