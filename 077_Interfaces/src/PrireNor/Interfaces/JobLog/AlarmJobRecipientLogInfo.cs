/*
 * Plain pairing of an alarm id with one recipient user id.
 */
namespace Prirenor.Interfaces.JobLog
{
    public class AlarmJobRecipientLogInfo
    {
        public int IdAlarm { get; set; }
        public int IdUser { get; set; }
    }
}
