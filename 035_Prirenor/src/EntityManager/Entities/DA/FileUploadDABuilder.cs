using Prirenor.Settings;
using System;

namespace PrireNor.EntityManager.Entities.DA
{
    /// <summary>
    /// Instances the builder of the FileUploadDA object
    /// </summary>
    public class FileUploadDABuilder
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public FileUploadDAType? type { get; private set; }

        /// <summary>
        /// Gets an instance for the builder.
        /// </summary>
        /// <returns>instance for the builder</returns>
        public static FileUploadDABuilder GetInstance()
        {
            return new FileUploadDABuilder();
        }

        /// <summary>
        /// Builds with default type.
        /// </summary>
        /// <param name="defaultType">Default type.</param>
        /// <returns>FileUpload builder</returns>
        public FileUploadDABuilder BuildWithDefaultType(FileUploadDAType defaultType)
        {
            // This only fills a type the earlier steps left unset; it never overrides one.
            if (!type.HasValue)
            {
                this.type = defaultType;
            }

            return this;
        }

        /// <summary>
        /// Builds with running in cloud key.
        /// </summary>
        /// <returns>FileUpload builder</returns>
        public FileUploadDABuilder BuildWithRunningInCloudKey()
        {
            if (this.IsRunningInCloud())
            {
                this.type = FileUploadDAType.DATABASE;
            }

            return this;
        }

        /// <summary>
        /// Builds with file upload factory key.
        /// </summary>
        /// <returns>FileUpload builder</returns>
        public FileUploadDABuilder BuildWithFileUploadFactoryKey()
        {
            // The value is compared in upper case; an unknown or empty value leaves the type
            // unchanged.
            string fileUploadFactoryValue = CSettingsFactory.GetValue<string>("FileUploadFactory", string.Empty).ToUpper();

            switch (fileUploadFactoryValue)
            {
                case "FILESYSTEM":
                    this.type = FileUploadDAType.FILESYSTEM;
                    break;
                case "DATABASE":
                    this.type = FileUploadDAType.DATABASE;
                    break;
                case "BLOBDATASTORE":
                // Both names map to the same cloud storage.
                case "DOCUMENTDB":
                    this.type = FileUploadDAType.CLOUD;
                    break;
            }

            return this;
        }

        /// <summary>
        /// Builds the file upload da instance
        /// </summary>
        /// <returns>Instance of the FileUploadDA object</returns>
        public IFileUploadDA Build()
        {
            if (!type.HasValue)
            {
                // A builder used without BuildWithDefaultType still falls back to the file system.
                this.type = FileUploadDAType.FILESYSTEM;
            }

            return this.GetFileUploadInstance();
        }

        /// <summary>
        /// Gets the file upload instance.
        /// </summary>
        /// <returns>The instance built with the builder</returns>
        private IFileUploadDA GetFileUploadInstance()
        {
            if (this.type.HasValue)
            {
                switch (type.Value)
                {
                    case FileUploadDAType.DATABASE:
                        return new FileUploadDASQL();
                    case FileUploadDAType.CLOUD:
                        return new FileUploadDACloud();
                    case FileUploadDAType.FILESYSTEM:
                        return new FileUploadDAFile();
                }
            }

            // Reached only by a FileUploadDAType value with no case above.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether this instance is running in a cloud environment.
        /// </summary>
        /// <returns>If it running in cloud, it returns true; otherwise, false</returns>
        private bool IsRunningInCloud()
        {
            return CSettingsFactory.GetBoolean("EngineRunningInCloud", false);
        }
    }
}
