/*
 * Names ten task events, numbered 1 to 10 without gaps, so 0 or any value above 10 is undefined.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum TaskEventTypeDefinition
    {
        OnEnter = 1,
        OnSave = 2,
        OnExit = 3,
        OnTimer = 4,
        OnBackExit = 5,
        OnBackEnter = 6,
        OnTerminate = 7,
        OnExpire = 8,
        OnCommit = 9,
        OnRollback = 10
    }
}
