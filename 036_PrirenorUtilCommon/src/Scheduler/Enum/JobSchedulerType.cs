/*
 * Job kinds with fixed numeric values; Newtonsoft writes them as these numbers by default, so they
 * must stay stable.
 */
namespace Prirenor.UtilCommon.Scheduler.Enum
{
    public class JobSchedulerType
    {
        #region Enums

        public enum JobType
        {
            Custom = 0,
            Replication = 1,
            StartTimer = 2,
            System = 3,
            DataTrigger = 4,
            ProcessTrigger = 5
        }

        #endregion
    }
}
