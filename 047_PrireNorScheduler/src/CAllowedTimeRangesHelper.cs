/*
 * Decides whether the current local time lies outside the execution window of the system job whose
 * catalog name is "WFEAsyncClose", found through the global metadata and cache manager services.
 * IsInAllowedTimeRange reads that job's first schedule and asks ValidateSystemJobsExecutionHours
 * whether now falls strictly between its start and end hours; inside the window means not allowed.
 * AllValidRange is an IOperationalRange that reports every moment as active.
 */
using System;
using System.Linq;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    public class CAllowedTimeRangesHelper
    {
        public CAllowedTimeRangesHelper()
        {
        }

        public bool IsInAllowedTimeRange()
        {
            // Stays true when no such job exists, so time is allowed by default.
            bool result = true;
            var amuJob = ServiceLocator.GlobalLazyComponentForLegacyCode <IMetadataManager>.Service.GetSystemJobs(ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service).FirstOrDefault(x => x.CatalogName == "WFEAsyncClose");
            if (amuJob != null)
            {
                var tsStart = amuJob.Schedules[0].StartHour;
                var tsEnd = amuJob.Schedules[0].EndHour;

                if (this.ValidateSystemJobsExecutionHours(tsStart, tsEnd))
                {
                    result = false;
                }
            }

            return result;
        }

        private bool ValidateSystemJobsExecutionHours(TimeSpan startHour, TimeSpan endHour)
        {
            // Uses the machine's local time of day; e.g. start 22:00 and end 02:00 wrap, so 23:30
            // and 01:00 match while 12:00 does not.
            DateTime dateTime = DateTime.Now;
            TimeSpan theGivenTime = dateTime.TimeOfDay;

            // Both bounds are exclusive; a range that wraps past midnight (start after end)
            // matches after its start or before its end.
            return startHour <= endHour
                ? theGivenTime > startHour && theGivenTime < endHour
                : theGivenTime > startHour || theGivenTime < endHour;
        }
    }

    class AllValidRange : IOperationalRange
    {
        bool IOperationalRange.InActiveTimeRange()
        {
            return true;
        }
    }
}
