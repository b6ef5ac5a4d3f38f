/*
 * Values are implicit and count up from None at 0, so inserting a member renumbers every member
 * after it.
 */
namespace Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType
{
    public enum SystemChanges
    {
        None,
        Start,
        InitializationMaintenanceWindow,
        BEXLoaded,
        End,
        DeploymentBexImport,
        DeploymentBexApply,
        SyncDataImport,
        DeleteCases,
        SchedulerVersionUpdate
    }
}
