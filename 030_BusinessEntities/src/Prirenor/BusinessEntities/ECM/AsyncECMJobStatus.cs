/*
 * Job states numbered 1 to 4; no member has the value 0.
 */
namespace Prirenor.BusinessEntities.ECM
{
    public enum AsyncECMJobStatus
    {
        NOT_RUNNED = 1,
        RUNNING = 2,
        RUN_FINNISHED_OK = 3,
        RUN_FINNISHED_WITH_ERROR = 4
    }  
}
