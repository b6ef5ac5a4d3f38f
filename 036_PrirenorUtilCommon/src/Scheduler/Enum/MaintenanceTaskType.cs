namespace Prirenor.UtilCommon.Scheduler.Enum
{
    /// <summary>
    /// Describe the possible Task of Maintenance
    /// </summary>
    public enum MaintenanceTaskType : int
    {
        /// <summary>
        /// The undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The LDAP synch
        /// </summary>
        LDAPSynch = 1,

        /// <summary>
        /// The replication
        /// </summary>
        Replication = 2,

        /// <summary>
        /// The clean w f e data
        /// </summary>
        CleanWFEData = 3,

        /// <summary>
        /// The upload offline forms
        /// </summary>
        UploadOfflineForms = 4,

        /// <summary>
        /// The data store
        /// </summary>
        DataStore = 5,

        /// <summary>
        /// The delete case resources
        /// </summary>
        DeleteCaseResources = 6,

        /// <summary>
        /// The start cases
        /// </summary>
        StartCases = 7,

        /// <summary>
        /// The email browser
        /// </summary>
        EmailBrowser = 8,

        /// <summary>
        /// The email processor
        /// </summary>
        EmailProcessor = 9,

        /// <summary>
        /// The data trigger
        /// </summary>
        DataTrigger = 10,

        /// <summary>
        /// The process trigger
        /// </summary>
        ProcessTrigger = 11,

        /// <summary>
        /// The ECM offline
        /// </summary>
        ECMOffline = 12,

        /// <summary>
        /// The jobs
        /// </summary>
        Jobs = 13,

        /// <summary>
        /// The custom jobs
        /// </summary>
        CustomJobs = 14,

        /// <summary>
        /// The asynch workitems
        /// </summary>
        AsynchWorkitems = 15,

        /// <summary>
        /// The move closed cases
        /// </summary>
        MoveClosedCases = 16,

        /// <summary>
        /// The clean operational tables
        /// </summary>
        CleanOperationalTables = 17,

        /// <summary>
        /// The clean catalog tables
        /// </summary>
        CleanCatalogTables = 18,

        // Task types the scheduler part (047) binds and runs that this enum lacked.
        CleanCasesData = 19,
        CleanNotification = 20,
        SfWorkItemDelayer = 21,
        AsynchExecution = 22,
        RemoteCommandQueue = 23,
        SlowWorkflowExecution = 24,
        FileSynchronization = 25,
        TaskNotificationQueue = 26,
    }
}
