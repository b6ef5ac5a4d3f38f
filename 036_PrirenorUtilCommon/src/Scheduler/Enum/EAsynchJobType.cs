using System;

namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describes the types of jobs for Background Job
    /// </summary>
    public enum EAsynchJobType : int
    {
        /// <summary>
        /// The w f e async close
        /// </summary>
        WFEAsyncClose = 1,
        /// <summary>
        /// The upload offline forms
        /// </summary>
        UploadOfflineForms = 2,
        /// <summary>
        /// The data store
        /// </summary>
        DataStore = 3,
        /// <summary>
        /// The delete case resources
        /// </summary>
        DeleteCaseResources = 4,
        /// <summary>
        /// The data trigger
        /// </summary>
        DataTrigger = 5,
        /// <summary>
        /// The clean catalog tables
        /// </summary>
        CleanCatalogTables = 6,
    }
}
