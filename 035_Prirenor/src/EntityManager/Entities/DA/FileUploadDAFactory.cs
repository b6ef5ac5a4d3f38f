using System;

namespace PrireNor.EntityManager.Entities.DA
{
    /// <summary>
    /// Attribute DA Factory
    /// </summary>
    public class FileUploadDAFactory
    {
        /// <summary>
        /// Gets the file upload da.
        /// </summary>
        /// <returns>The possible data access components of the file</returns>
        public static IFileUploadDA getFileUploadDA()
        {
            // Order matters: the cloud flag sets DATABASE, then a recognized FileUploadFactory
            // setting overrides it, and the default applies only when neither set a type.
            return FileUploadDABuilder.GetInstance()
                .BuildWithRunningInCloudKey()
                .BuildWithFileUploadFactoryKey()
                .BuildWithDefaultType(FileUploadDAType.FILESYSTEM)
                .Build();
        }

        /// <summary>
        /// Gets the file upload da for live process.
        /// </summary>
        /// <returns>The possible data access components of the file</returns>
        public static IFileUploadDA getFileUploadDAForLiveProcess()
        {
            return FileUploadDABuilder.GetInstance()
                .BuildWithRunningInCloudKey()
                .BuildWithFileUploadFactoryKey()
                .BuildWithDefaultType(FileUploadDAType.DATABASE)
                .Build();
        }

        /// <summary>
        /// Gets the file upload da.
        /// </summary>
        /// <param name="idContentType">Id content type</param>
        /// <returns>File upload da</returns>
        public static IFileUploadDA getFileUploadDA(Guid? idContentType)
        {
            IFileUploadDA fileUploadDA;
            // Guid.Empty is treated like no content type, so only a real content type selects ECM
            // storage.
            if (idContentType == null || idContentType == Guid.Empty)
            {
                fileUploadDA = getFileUploadDA();
            }
            else
            {
                fileUploadDA = new FileUploadDAECM();
            }

            return fileUploadDA;
        }
    }
}
