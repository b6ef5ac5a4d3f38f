/*
 * Implements IEventLogger by passing each Info call's arguments unchanged to
 * UtilCommons.WriteInformationInEventLog.
 */
using Prirenor.UtilCommon;

namespace Prirenor.DA.HighAvailability
{
    public class EventLogger : IEventLogger
    {
        public void Info(string eventName, string msg)
        {
            Prirenor.UtilCommon.UtilCommons.WriteInformationInEventLog(eventName, msg);
        }
    }
}
