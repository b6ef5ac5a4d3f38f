/*
 * An operational range that reports every moment as inside the active time window.
 */
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class AllValidRange : IOperationalRange
    {
        bool IOperationalRange.InActiveTimeRange()
        {
            return true;
        }
    }
}
