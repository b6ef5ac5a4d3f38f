using System.Collections.Generic;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.CloudStorage;
using PrireNor.Web.Services.Rest.CloudStorageAdapter;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Case files go to the external document manager only when FileUploadFactory says
    /// DOCUMENTDB (exactly); any other value, or none, keeps them in blob storage. The setting is
    /// read on every request.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FacadeCloudStorageTests
    {
        [Fact]
        public void The_upload_setting_picks_the_document_manager_only_for_DOCUMENTDB()
        {
            WebServices.EnsureSettings();
            var asked = new List<CloudStorageTypes>();
            var factory = new Fake<ICloudStorageFactory>().On("GetInstance", a => { asked.Add((CloudStorageTypes)a[0]); return null; });
            var provider = WebServices.Create<ICloudStorageAdapterProvider>("PrireNor.Web.Services.Rest.CloudStorageAdapter.CloudStorageAdapterProvider", factory.Object);
            try
            {
                foreach (var value in new[] { "DOCUMENTDB", "BLOBDATASTORE", "documentdb", "" })
                {
                    CSettingsFactory.Settings["FileUploadFactory"] = value;
                    provider.GetAdapter();
                }
            }
            finally
            {
                CSettingsFactory.Settings["FileUploadFactory"] = null;
            }

            Assert.Equal("DOCUMENT_MANAGER BLOB_STORAGE BLOB_STORAGE BLOB_STORAGE", string.Join(" ", asked));
        }
    }
}
