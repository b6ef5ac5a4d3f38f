/*
 * Modes for cleaning cases: none, during downtime, or while online.
 */
namespace PrireNor.Scheduler
{
    public enum CleanCasesOperationMode
    {
        None = 0,
        DownTime = 1,
        OnLine = 2
    }
}
