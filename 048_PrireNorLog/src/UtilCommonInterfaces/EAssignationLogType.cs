namespace Prirenor.UtilCommon.Interfaces.AssignationLog
{
    /// <summary>
    /// Kind of an ASSIGNATIONLOG entry (column idAssignationLogType). The first six values follow
    /// PrireNor.Defs.EAssignationLogType; the others are the kinds the workflow engine and the
    /// scheduler log.
    /// </summary>
    public enum EAssignationLogType
    {
        ASSIGNEES = 1,
        CANDIDATES = 2,
        BESTCANDIDATES = 3,
        ProcessWithoutAssignations = 4,
        Activator = 5,
        Relased = 6,
        TakeOwnership = 7,
        Tracking = 8,
        SkippedWorkItem = 9,
        SendingBackToRadicadorByAssignee = 10,
        ToLaned = 11,
        ToBeActivated = 12,
        INITIAL = 13,
        UserList = 14,
        APPLICANTS = 15,
        REDIRECTORS = 16,
        ESCALATORS = 17
    }
}
