using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Settings;
using PrireNor.Scheduler.Util;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
/// <summary>
 /// This class is responsible of checking if it is time 
 /// to execute or not the System jobs
 /// </summary>
 [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Code smell,  to be refactored")]
 public class CSystemJobsTimeRangesHelper
    {
      //Store the start date from config
      private int _systemJobsStartTimeFromConfig;
      //Store the Duration in hours from config
      private int _systemJobsDurationFromConfig;
      
      /// <summary>
      /// Creates the object and loads the values from config.
      /// </summary>
        public CSystemJobsTimeRangesHelper()
        {
            // Missing settings read as 0, which fails the range check below and leaves the job's
            // own schedule in use.
            _systemJobsStartTimeFromConfig = CSettingsFactory.GetValue<int>("SystemJobsExecutionStartTime");
            _systemJobsDurationFromConfig = CSettingsFactory.GetValue<int>("SystemJobsExecutionDuration");
        }
        
      /// <summary>
      /// Determines if it is in time to execute or not the jobs
      /// </summary>
      /// <returns></returns>
        public bool IsNotRunningAsynchCloseJob()
        {
            // True means the WFEAsyncClose window is not active, or the job is not defined, so
            // asynchronous work may run.
            bool result = true;
            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            var cacheManager = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service;
            Prirenor.Metadata.Scheduler.Job jobToValidate = metadataManager.GetSystemJobs(cacheManager).FirstOrDefault(x => x.CatalogName == "WFEAsyncClose");

            if (jobToValidate != null)
            {
                TimeSpan startHour = new TimeSpan();
                TimeSpan endHour = new TimeSpan();
                GetSystemJobStartAndEndHours(jobToValidate, out startHour, out endHour);
                if (ValidateSystemJobsExecutionHours(startHour, endHour))
                {
                    result = false;
                }
            }
            return result;
        }
        
      /// <summary>
      /// Determines whether [is in job time range] [the specified job to validate].
      /// </summary>
      /// <param name="jobToValidate">The job to validate.</param>
      /// <returns>
      ///   <c>true</c> if [is in job time range] [the specified job to validate]; otherwise, <c>false</c>.
      /// </returns>
      public bool IsInJobTimeRange(Prirenor.Metadata.Scheduler.Job jobToValidate)
        {
          bool result = false;
          if (jobToValidate != null)
          {
              // These two values are not used; the window comes from GetSystemJobStartAndEndHours.
              // Only the first schedule is read, so a job with no schedules throws here.
              TimeSpan jobStartHour = jobToValidate.Schedules[0].StartHour;
              TimeSpan jobEndHour = jobToValidate.Schedules[0].EndHour;
              TimeSpan startHour, endHour;
              GetSystemJobStartAndEndHours(jobToValidate, out startHour, out endHour);
              return ValidateSystemJobsExecutionHours(startHour, endHour);
          }
              return result;
        }
        
      /// <summary>
      /// Gets the system job start and end hours.
      /// </summary>
      /// <param name="jobToValidate">The job to validate.</param>
      /// <param name="startHour">The start hour.</param>
      /// <param name="endHour">The end hour.</param>
        public void GetSystemJobStartAndEndHours(Prirenor.Metadata.Scheduler.Job jobToValidate, out TimeSpan startHour, out TimeSpan endHour)
        {
            TimeSpan jobStartHour = jobToValidate.Schedules[0].StartHour;
            TimeSpan jobEndHour = jobToValidate.Schedules[0].EndHour;

            //Use of parameterization from config
            if (_systemJobsStartTimeFromConfig > 0 && _systemJobsStartTimeFromConfig < 24 && _systemJobsDurationFromConfig > 0 && _systemJobsDurationFromConfig < 23)
            {
                    startHour = new TimeSpan(_systemJobsStartTimeFromConfig, 0, 0);
                    endHour = jobEndHour;
                    endHour = startHour.Add(new TimeSpan(_systemJobsDurationFromConfig, 0, 0));
            }
            else
            {
                startHour = jobStartHour;
                // A window that crosses midnight, for example 22:00 to 02:00, has its end moved to
                // the next day as 1.02:00 so that the end stays after the start.
                endHour = startHour > jobEndHour ? new TimeSpan(1, jobEndHour.Hours, jobEndHour.Minutes, 0) : jobEndHour;
            }
        }



        private bool ValidateSystemJobsExecutionHours(TimeSpan startHour, TimeSpan endHour)
        {
           return  TimeRangeHelper.AreValidHoursForExecution(startHour, endHour);
        }
    }
}
