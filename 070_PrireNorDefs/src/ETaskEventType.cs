/*
 * Task lifecycle events with explicit values 1 to 15; a stored number outside that range casts to
 * an unnamed value.
 */
namespace PrireNor.Defs
{
    public enum ETaskEventType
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
        OnRollBack = 10,
        // Events 017 (the workflow engine) raises
        Rejected = 11,
        UserCanceling = 12,
        UserAssigned = 13,
        ActivityStart = 14,
        ActivityWaiting = 15,
    }
}
