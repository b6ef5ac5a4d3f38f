namespace Prirenor.Interfaces.Jobs
{
    /// <summary>
    /// Kinds of maintenance task, stored as integers in RecurringJobData.Type. Values after
    /// LDAPSynch are implicit, so inserting or reordering members shifts every later value and
    /// corrupts stored data.
    /// </summary>
    public enum MaintenanceTaskType
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// LDAP sync
        /// </summary>
        LDAPSynch = 1,
        /// <summary>
        /// Replication
        /// </summary>
        Replication,
        /// <summary>
        /// CleanWFEData
        /// </summary>
        CleanWFEData,
        /// <summary>
        /// UploadOfflineForms
        /// </summary>
        UploadOfflineForms,
        /// <summary>
        /// DataStore
        /// </summary>
        DataStore,
        /// <summary>
        /// Delete cases from the file system
        /// </summary>
        DeleteCaseResources,
        /// <summary>
        /// Start appliction after the configuration is saved from process designer
        /// </summary>
        StartCases,
        /// <summary>
        /// Email browser
        /// </summary>
        EmailBrowser,
        /// <summary>
        /// Email processor
        /// </summary>
        EmailProcessor,
        /// <summary>
        /// Data tirgger
        /// </summary>
        DataTrigger,
        /// <summary>
        /// Process trigger
        /// </summary>
        ProcessTrigger,
        /// <summary>
        /// ECM offline (deprecated)
        /// </summary>
        ECMOffline,
        /// <summary>
        /// Alarms
        /// </summary>
        Jobs,
        /// <summary>
        /// Custom Jobs
        /// </summary>
        CustomJobs,
        /// <summary>
        /// Asynchronous background activity execution
        /// </summary>
        AsynchWorkitems,
        /// <summary>
        /// Move closed cases to another table
        /// </summary>
        MoveClosedCases,
        /// <summary>
        /// Clean operational tables (jobs, background tasks)
        /// </summary>
        CleanOperationalTables,
        // The clean-cases task the scheduler part's (047) migrator factory binds (the same number as 036's copy).
        CleanCasesData = 19
    }
}
