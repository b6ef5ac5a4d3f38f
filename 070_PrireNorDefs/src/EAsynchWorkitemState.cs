/*
 * Five asynchronous work item states with explicit codes. Proccessed is 0, so an unset value of
 * this enum reads as Proccessed.
 */
namespace PrireNor.Defs
{
    /// <summary>
    /// Summary description EAsynchWorkitemState.
    /// </summary>
    public enum EAsynchWorkitemState
    {
        Proccessed = 0,
        ImmediateProcessing= 1,
        BatchProcessing =2,
        QueuedForInmediateProcessing =3,
        Created =4
    }

}
