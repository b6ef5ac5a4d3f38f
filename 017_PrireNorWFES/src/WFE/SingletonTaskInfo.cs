/*
 * Holds identifiers and retry interval of one registered synchronized task.
 */
namespace PrireNor.WFES.WFE
{
    public class SingletonTaskInfo
    {
        public int IdTask;

        public long IdWorkitem;

        public long IdCase;

        public int RetryTime;
    }
}
