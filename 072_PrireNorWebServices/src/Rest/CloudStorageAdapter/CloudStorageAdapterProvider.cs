/*
 * Chooses the cloud storage adapter from the "FileUploadFactory" setting, which is read again on
 * every GetAdapter call, and obtains the adapter from the injected ICloudStorageFactory. The value
 * "DOCUMENTDB" yields the document-manager adapter. "BLOBDATASTORE", a missing or empty value, or
 * any other string yields blob storage.
 */
using PrireNor.Web.Interfaces.CloudStorage;
using Prirenor.Settings;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.CloudStorageAdapter
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CloudStorageAdapterProvider : ICloudStorageAdapterProvider
    {
        private ICloudStorageFactory cloudStorageFactory;

        public CloudStorageAdapterProvider(ICloudStorageFactory cloudStorageFactory)
        {
            this.cloudStorageFactory = cloudStorageFactory;
        }

        ICloudStorageAdapter ICloudStorageAdapterProvider.GetAdapter()
        {
            string fileUploadFactory = CSettingsFactory.GetValue("FileUploadFactory", string.Empty);

            // The case labels compare ordinally, so "documentdb" in lowercase falls through to the
            // blob storage default.
            switch (fileUploadFactory)
            {
                case "DOCUMENTDB":
                    return this.cloudStorageFactory.GetInstance(CloudStorageTypes.DOCUMENT_MANAGER);
                case "BLOBDATASTORE":
                default:
                    return this.cloudStorageFactory.GetInstance(CloudStorageTypes.BLOB_STORAGE);
            }
        }
    }
}
