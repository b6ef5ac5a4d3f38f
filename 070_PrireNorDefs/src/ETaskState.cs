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
        // A task already taken (017 TaskUtility.GetTaskState); number not from the tree
        Taken,
        // Task states the query engine (096) filters on (CCasesQueryProcessor, TASKSTATE); numbers not from the tree
        tkst_Closed,
        tkst_ToBeAssigned,
        tkst_Assigned,
        tkst_Suspended,
        // Work item states the query engine (096) keeps for the current user (CWorkItemQueryDA); numbers not from the tree
        Pending,
        Scheduled,
    }
}
