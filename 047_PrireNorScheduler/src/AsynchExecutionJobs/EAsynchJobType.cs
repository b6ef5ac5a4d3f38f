/*
 * Gives each kind of asynchronous job a fixed explicit code from 1 to 15. No member has the value
 * 0, so a default-initialized value matches no named member.
 */
namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    public enum EAsynchJobType
    {
        WFEAsyncClose = 1,
        UploadOfflineForms = 2,
        DataStore = 3,
        DeleteCaseResources = 4,
        DataTrigger = 5,
        CleanCatalogTables = 6,
        CleanWFEData = 7,
        CleanNotificationLog = 8,
        SfWorkItemDelayer = 9,
        CleanCasesDataJob = 10,
        AsynchMetadataCache = 11,
        AsynchRemoteCommand = 12,
        AsynchSlowWorkflow = 13,
        AsynchFileSynchronization = 14,
        AsynchTaskNotification = 15
    }
}
