/*
 * Lists the built-in case report columns; members take implicit values from zero in declared
 * order.
 */
namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    internal enum SystemColumn
    {
        CaseNumber,
        ProcessName,
        CaseCreationDate,
        CaseSolutionDate,
        CreatorFullName,
        CurrentUserFullName,
        CurrentTask,
        EntryDate,
        SolutionDate
    }
}
