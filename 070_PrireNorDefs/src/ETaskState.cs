namespace PrireNor.Defs
{
    /// <summary>
    /// The numbers have gaps, so the values cannot be used as a contiguous index or range.
    /// </summary>
    public enum ETaskState
    {
        Expired = 1,
        ExpiresToday = 2,
        ExtendedExpired = 5,
        ExpiresInTheFuture = 7,
        // A task already taken (017 TaskUtility.GetTaskState)
        Taken,
        // Task states the query engine (096) filters on (CCasesQueryProcessor, TASKSTATE)
        tkst_Closed,
        tkst_ToBeAssigned,
        tkst_Assigned,
        tkst_Suspended,
        // Work item states the query engine (096) keeps for the current user (CWorkItemQueryDA)
        Pending,
        Scheduled,
    }
}
