/*
 * Keeps the LDAP synchronization job in line with the LDAP merger's configuration, and also holds
 * an older runner that does the merge itself. RescheduleService takes the sync hour and Enabled
 * flag from the merger, turns them into a daily cron expression, and then creates, replaces or
 * removes the recurring job registered under LDAPSynch. LDAPSynchRunner acts only when the current
 * hour matches the sync hour, so it relies on being called again and again. It keeps its own flag
 * and the merger's SyncFinished flag, so the merge runs once between the sync hour and the hour
 * after it.
 */
using System;
using System.Linq.Expressions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler.LDAP;
using Prirenor.LDAP;
using Prirenor.Metadata.Configuration;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.LDAP;

namespace PrireNor.Scheduler.LDAP
{

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class  LDAPManagementFacade : ILDAPManagementFacade
    {
        /// <summary>
        /// The same id is used to look up, compare, remove and register the recurring job. Being
        /// static, it is shared by all instances.
        /// </summary>
        private static string BackgroundJobName = "LDAPSynch";
        private readonly ISchedulerConfigurationService _configuration;
        private readonly IMerger _ldapMergerService;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        private readonly IPrirenorInfoManager _prirenorInfoManager;

        public LDAPManagementFacade(ISchedulerConfigurationService configuration, IMerger mergerService, IWrapperSchedulerExecution schedulerProgrammer, IPrirenorInfoManager prirenorInfoManager)
        {
            _configuration = configuration;
            _ldapMergerService = mergerService;
            _schedulerProgrammer = schedulerProgrammer;
            _prirenorInfoManager = prirenorInfoManager;
        }

        public void RescheduleService(LDAPScheduleVO newSchedule)
        {
            var sInfo = _prirenorInfoManager.GetValue(PrirenorInfoKeys.ServerProviderId);

            // Nothing is scheduled or removed unless the stored provider id is exactly "2". A
            // null, blank or different value leaves any existing job as it is.
            if (string.IsNullOrWhiteSpace(sInfo) || sInfo != "2") return;

            const SchType alarmType = SchType.Daily;

            // Both the hour and the Enabled flag come from the merger's configuration. For
            // example, SyncHour 3 gives a daily schedule at that hour.
            LdapEnvironment ldapMergerConfiguration = _ldapMergerService.Configuration;
            int synchUnit = ldapMergerConfiguration.SyncHour;

            var schedulingVo = new SchedulingVO { SchType = alarmType, SynchUnit = synchUnit };

            var oDataList = new RecurringJobData
            {
                RecurrentJobId = BackgroundJobName,
                Id = default(System.Guid),
                Type = MaintenanceTaskType.LDAPSynch
            };
           

            // The cron is built before the existence check so that it can be compared with the
            // cron already stored for the job.
            var newCron = _schedulerProgrammer.GetCronExpression(schedulingVo);

            var exists = _schedulerProgrammer.ExistRecurringJob(BackgroundJobName);

            // There are five cases. If the job exists and sync is disabled, it is removed. If it
            // exists and is enabled with a different cron, it is registered again. If it exists
            // with the same cron, nothing changes. If it does not exist and sync is enabled, it is
            // created. If it does not exist and sync is disabled, nothing happens.
            if (exists)
            {
                if (!ldapMergerConfiguration.Enabled)
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }
                else if (!_schedulerProgrammer.GetRecurringJobCron(BackgroundJobName).Equals(newCron))
                {
                    // Registering under the existing id puts the new cron in place of the old one.
                    // The job calls ExecuteRecurrentJob with null, LDAPSynch and false on an
                    // IRecurrentJobProcessorExecution.
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(null, MaintenanceTaskType.LDAPSynch, false), oDataList.RecurrentJobId, newCron);
                }
            }
            else if(ldapMergerConfiguration.Enabled)
            {
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(null, MaintenanceTaskType.LDAPSynch, false), oDataList.RecurrentJobId, newCron);
            }  

        }
    }

    /// <summary>
    /// This runner does the merge in-process and is driven by the clock instead of a cron job.
    /// </summary>
    [Obsolete("Scheduler 1.0  Implementation")]
    class LDAPSynchRunner : BaseSchedulableJobRunner
    {
        /// <summary>
        /// This flag turns true once a merge has started in the current window and is cleared
        /// during the end hour.
        /// </summary>
        private bool bLDAPSynchFinished;

        public LDAPSynchRunner(ISchedulerConfigurationService configuration) :base(configuration)
        {}

        public override bool MustHaveExclusiveAccess { get { return true; } }

        /// <summary>
        /// This flag comes from the scheduler configuration and is separate from the merger's own
        /// Enabled flag, which runLDAPSynchronization also checks.
        /// </summary>
        public override bool IsEnabled
        {
            get { return _configuration.CurrentConfiguration.EnableLDAPSynchronization; }
        }

        public override bool DoMonitor { get { return true; } }

        /// <summary>
        /// Any exception from the synchronization is logged and not rethrown, so a failed merge
        /// does not reach the caller.
        /// </summary>
        public override void RunCurrentJobs()
        {
            try
            {
                runLDAPSynchronization();
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service.RegisterEventLogAndTrace(ex);
            }
        }

        private void runLDAPSynchronization()
        {
            // SyncFinished is read once, before this call changes it, so the check below uses the
            // value from the start of the call.
            var bFinished = ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.SyncFinished;
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Configuration.Enabled)
            {
                //Define LDAP synch hour
                var nHourBeginSynch = ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Configuration.SyncHour;
                
                //Define the hour when the synch process must finish, 1 hour after the synch process begin
                int nHourEndSynch;
                // The end hour is one hour after the start, wrapping at midnight. SyncHour 9 gives
                // 10, and SyncHour 23 gives 0.
                if (nHourBeginSynch == 23)
                {
                    nHourEndSynch = 0;
                }
                else
                {
                    nHourEndSynch = nHourBeginSynch + 1;
                }

                // A merge is attempted if either flag is false. Once it runs, both are set to
                // true, so later calls within the same sync hour skip it.
                if ((!bLDAPSynchFinished) || (!bFinished))
                {
                    //Validate begin synch hour
                    if (DateTime.Now.Hour == nHourBeginSynch)
                    {
                        // Both flags are set before Merge is called, so a merge that throws still
                        // counts as done for this window. The exception is then caught in
                        // RunCurrentJobs.
                        bLDAPSynchFinished = true;
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.SyncFinished = true;

                        // The EnableOldLdapMerge setting decides which Merge runs: the merger's
                        // own Merge or ILDAPManager's Merge.
                        if (EnableOldLdapMerge())
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Merge();
                        }
                        else
                        {
                            ServiceLocator.GlobalLazyComponentForLegacyCode<ILDAPManager>.Service.Merge();
                        }
                        
                    }
                }

                //Validate if synch process finish to make it again
                if (DateTime.Now.Hour == nHourEndSynch)
                {
                    // Both flags are cleared throughout the end hour, so the next time the sync
                    // hour comes round, a merge can happen again.
                    bLDAPSynchFinished = false;
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.SyncFinished = false;
                }
                
            }
        }

        private static bool EnableOldLdapMerge()
        {
            // The second argument passed is false, as the default value for the setting.
            return Prirenor.Settings.CSettingsFactory.GetValue("EnableOldLdapMerge", false);
        }
    }
}
