/*
 * Numbers task event kinds 1 to 10 sequentially, not as bit flags.
 */
namespace PrireNor.BusinessEntities.Processes
{
     /// <summary>
     /// Kind of event
     /// </summary>
     public enum TaskEventType
     {
          OnEnter = 1,
          OnSave = 2,
          /// <summary>
          /// Here OnExit is 3; AllowedTaskEvents.OnExit is 4.
          /// </summary>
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
