using PrireNor.Web.Services.Rest.Base.NamedValue;

namespace PrireNor.Web.Services.Rest.MetadataHandler.Controller
{
    /// <summary>
    /// Actions for the metadata handler, with explicit numbers from 0 to 11. Add new members after
    /// 11, not in between.
    /// </summary>
    public enum MetadataHandlerActions
    {
        /// <summary>
        /// Get ECM Metadata.
        /// </summary>
        [NamedValue("getECMMetadata")]
        getECMMetadata = 0,

        /// <summary>
        /// Update ECM Metadata.
        /// </summary>
        [NamedValue("updateECMMetadata")]
        updateECMMetadata = 1,

        /// <summary>
        /// Update ECM file content.
        /// </summary>
        [NamedValue("updateECMFileContent")]
        updateECMFileContent = 2,

        /// <summary>
        /// Get properties.
        /// </summary>
        [NamedValue("getFileProperties")]
        getFileProperties = 3,

        /// <summary>
        /// Checkout file.
        /// </summary>
        [NamedValue("checkOutFile")]
        checkOutFile = 4,

        /// <summary>
        /// Cancel a file checkout.
        /// </summary>
        [NamedValue("cancelCheckOut")]
        cancelCheckOut = 5,

        /// <summary>
        /// Delete ECM Metadata.
        /// </summary>
        [NamedValue("delete")]
        delete = 6,

        /// <summary>
        /// Upload ECM file.
        /// </summary>
        [NamedValue("uploadECMFile")]
        uploadECMFile = 7,

        /// <summary>
        /// Retrieve ECM file.
        /// </summary>
        [NamedValue("viewECMFile")]
        viewECMFile = 8,

        /// <summary>
        /// Gets the ecm all scheduled jobs.
        /// </summary>
        [NamedValue("getEcmAllScheduledJobs")]
        getEcmAllScheduledJobs = 9,

        /// <summary>
        /// Retry the given ecm scheduled job
        /// </summary>
        [NamedValue("retryECMPendingScheduledJob")]
        retryECMPendingScheduledJob = 10,

        /// <summary>
        /// Checks if file name is stored in the ECM
        /// </summary>
        [NamedValue("isFileOnECM")]
        isFileOnECM = 11
    }
}
