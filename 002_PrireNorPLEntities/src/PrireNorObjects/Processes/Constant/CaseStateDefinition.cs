/*
 * Names eight case states, 1 to 8; NotInitiated is 6 rather than 0, so the default 0 matches no
 * state.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum CaseStateDefinition
    {
        Initiated = 1,
        Running = 2,
        Suspended = 3,
        Aborted = 4,
        Completed = 5,
        NotInitiated = 6,
        CancelledByCompensation = 7,
        CancelledByException = 8
    }
}
