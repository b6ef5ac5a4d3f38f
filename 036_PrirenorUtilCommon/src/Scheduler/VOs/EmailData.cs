/*
 * Job payload naming one email by id, with BaseJob's retry settings.
 */
namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class EmailData : BaseJob
    {
        public int IdEmail;
    }
}
