/*
 * Chooses an upload helper by applying settings in call order, where each step may overwrite the
 * chosen type, so the last matching step wins. Build then creates the DATABASE, CLOUD or
 * FILESYSTEM helper, using DATABASE when nothing was chosen. Example for the full chain in
 * UploadHelperFactory: EngineRunningInCloud is true, FileUploadFactory is "BlobDataStore",
 * ScopeFileUploadFactory is empty and Save_FileUploadLog_ToFile is 0. The type then moves from
 * DATABASE to CLOUD and stays CLOUD.
 */
using Prirenor.Settings;

namespace PrireNor.PAL.historylog
{
    public class UploadHelperBuilder
    {
        /// <summary>
        /// Null until some step selects a type.
        /// </summary>
        public UploadHelperType? type { get; private set; }

        public static UploadHelperBuilder GetInstance()
        {
            return new UploadHelperBuilder();
        }

        public UploadHelperBuilder BuildWithRunningInCloudKey()
        {
            if (IsRunningInCloud())
            {
                type = UploadHelperType.DATABASE;
            }
            return this;
        }

        public UploadHelperBuilder BuildWithFileUploadFactoryKey()
        {
            // Values are upper-cased before matching. FILESYSTEM and DATABASE both select DATABASE
            // here, and unknown or empty values leave the type unchanged.
            var factory = CSettingsFactory.GetValue<string>("FileUploadFactory", string.Empty)
                .ToUpper();

            switch (factory)
            {
                case "BLOBDATASTORE":
                case "DOCUMENTDB":
                    type = UploadHelperType.CLOUD;
                    break;

                case "FILESYSTEM":
                case "DATABASE":
                    type = UploadHelperType.DATABASE;
                    break;
            }

            return this;
        }

        public UploadHelperBuilder BuildWithScopeFileUploadFactoryKey()
        {
            string factory = CSettingsFactory.GetValue<string>("ScopeFileUploadFactory", string.Empty)
                .ToUpper();

            switch (factory)
            {
                case "CLOUD":
                    type = UploadHelperType.CLOUD;
                    break;

                case "FILESYSTEM":
                    type = UploadHelperType.FILESYSTEM;
                    break;

                case "DATABASE":
                    type = UploadHelperType.DATABASE;
                    break;
            }

            return this;
        }

        public UploadHelperBuilder BuildWithSaveFileUploadLogKey()
        {
            // Any value other than 1 leaves the type unchanged.
            if (CSettingsFactory.GetValue<int>("Save_FileUploadLog_ToFile", 0) == 1)
            {
                type = UploadHelperType.FILESYSTEM;
            }

            return this;
        }

        public UploadHelperBuilder BuildWithDefault(UploadHelperType defaultType)
        {
            // Fills the type only if no earlier step set it.
            if (type == null)
            {
                type = defaultType;
            }

            return this;
        }

        public IUploadHelper Build()
        {
            if (type == null)
            {
                this.type = UploadHelperType.DATABASE;
            }

            return GetUploadInstance();
        }

        private IUploadHelper GetUploadInstance()
        {
            switch (this.type)
            {
                case UploadHelperType.DATABASE:
                    return new DatabaseUploadHelper();
                case UploadHelperType.CLOUD:
                    return new CloudStorageUploadHelper();
                case UploadHelperType.FILESYSTEM:
                    return new FileSystemUploadHelper();
                default:
                    // Reached only by an enum value not listed above.
                    throw new System.NotSupportedException();
            }
        }

        private bool IsRunningInCloud()
        {
            return CSettingsFactory.GetBoolean("EngineRunningInCloud");
        }
    }
}
