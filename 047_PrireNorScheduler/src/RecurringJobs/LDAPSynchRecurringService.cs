/*
 * Runs and schedules a daily LDAP synchronization as a recurring background job. ExecuteJob uses
 * the "EnableOldLdapMerge" setting to pick one of two merge services, and merges only when that
 * service's configuration is enabled. RegisterTasks adds, removes or reschedules the "LDAPSynch"
 * job from the IMerger configuration. Update writes the enabled flag and sync hour into the stored
 * LdapConfiguration entry for the current environment, reschedules the job, saves and clears a
 * cache entry. GetData reads the same entry back in the shape Update accepts.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.LDAP;
using Prirenor.Metadata;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.LDAP;

namespace PrireNor.Scheduler.RecurringJobs
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class LDAPSynchRecurringService : IRecurringJob, IRecurringSchedule
    {
        /// <summary>
        /// Constructor with runtimeconfiguration
        /// </summary>
        /// <param name="configuration">configuration</param>
        /// <param name="mergerService">mergerService</param>
        /// <param name="schedulerProgrammer">schedulerProgrammer</param>
        public LDAPSynchRecurringService(
            ISchedulerConfigurationService configuration,
            IMerger mergerService,
            IWrapperSchedulerExecution schedulerProgrammer,
            ILDAPManager mergeLdapsService,
            IMetadataManager metadataManager,
            Prirenor.Metadata.Cache.ICacheManager cacheManager)
        {
            _configuration = configuration;
            _ldapMergerService = mergerService;
            _mergeLdapsService = mergeLdapsService;
            _schedulerProgrammer = schedulerProgrammer;
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        /// <summary>
        /// All existence checks, removals and SetRecurringJob calls in this class use this name,
        /// and GetData reports it as the type.
        /// </summary>
        private static string BackgroundJobName = "LDAPSynch";

        private readonly ISchedulerConfigurationService _configuration;
        private readonly IMerger _ldapMergerService;
        private readonly ILDAPManager _mergeLdapsService;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        private readonly IMetadataManager _metadataManager;
        private readonly Prirenor.Metadata.Cache.ICacheManager _cacheManager;

        /// <summary>
        /// Id of the stored LdapConfiguration. Update accepts it, or Guid.Empty, as the job id.
        /// </summary>
        private static readonly Guid ObjectId = new Guid("C90FBA3B-0734-468E-9281-059A977AAB56");

        /// <summary>
        /// Executes the specified recurrent job.
        /// </summary>
        /// <param name="JobId">The job identifier.</param>
        /// <param name="calculateNextRuntime">if set to <c>true</c> [calculate next runtime].</param>
        public void ExecuteJob(Guid? JobId, bool calculateNextRuntime = false)
        {
            // The setting defaults to false, so the ILDAPManager path runs unless it is set. JobId
            // and calculateNextRuntime are not read.
            if (EnableOldLdapMerge())
            {
                if (_ldapMergerService.Configuration.Enabled)
                {
                    _ldapMergerService.Merge();
                }
            }
            else
            {
                if (_mergeLdapsService.Configuration.Enabled)
                {
                    _mergeLdapsService.Merge();
                }
            }
        }

        /// <summary>
        /// Job registration
        /// </summary>
        void IRecurringSchedule.RegisterTasks()
        {
            // The schedule is always daily, and its hour comes from the IMerger configuration even
            // when the ILDAPManager path does the merging.
            var scheduling = new SchedulingVO()
            {
                SchType = SchType.Daily,
                SynchUnit = _ldapMergerService.Configuration.SyncHour
            };
            var cronExpression = _schedulerProgrammer.GetCronExpression(scheduling);

            // Existing and disabled means the job is removed. Existing, enabled and with a
            // different cron means it is replaced. Absent and enabled means it is created. An
            // existing enabled job with the same cron is left untouched.
            if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
            {
                if (!_ldapMergerService.Configuration.Enabled)
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }
                else
                {
                    if (!_schedulerProgrammer.GetRecurringJobCron(BackgroundJobName).Equals(cronExpression))
                    {
                        // The job calls the recurrent job processor with Guid.Empty and LDAPSynch
                        // rather than calling this class directly.
                        _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(e => e.ExecuteRecurrentJob(Guid.Empty, MaintenanceTaskType.LDAPSynch), BackgroundJobName, cronExpression);
                    }
                }
            }
            else
            {
                if (_ldapMergerService.Configuration.Enabled)
                {
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(e => e.ExecuteRecurrentJob(Guid.Empty, MaintenanceTaskType.LDAPSynch), BackgroundJobName, cronExpression);
                }
            }
        }

        /// <summary>
        /// Updates the scheduling.
        /// </summary>
        /// <param name="jobInfo">The job information.</param>
        /// <exception cref="System.Exception"></exception>
        void IRecurringSchedule.Update(RecurringJobData jobInfo)
        {
            // Any id other than Guid.Empty or ObjectId throws, and the message carries the type as
            // its integer value.
            if (!jobInfo.Id.Equals(Guid.Empty) && !jobInfo.Id.Equals(ObjectId))
            {
                throw new Exception(string.Format("Scheduler API: The job Id '{0}' doesn't belong to the maintenance task type '{1}'.", jobInfo.Id, (int)(jobInfo.Type)));
            }

            var configuration = _metadataManager.GetById<LdapConfiguration>(ObjectId);
            var environmentType = _ldapMergerService.Configuration.Environment;
            // The environment is matched against the IMerger configuration's environment.
            // FirstOrDefault returns null when there is no entry, and the next line then throws a
            // NullReferenceException.
            var environment = configuration.Environments.FirstOrDefault(p => p.Environment == environmentType);

            // The change stays in memory until Save runs below.
            environment.Enabled = jobInfo.Enabled;
            if (!jobInfo.Enabled)
            {
                if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }
            }
            else
            {
                if (jobInfo.Scheduling != null)
                {
                    // Scheduling is expected to be JSON such as {"syncHour": 3}, which makes
                    // SyncHour 3 and builds a daily cron for hour 3. When it is null, the stored
                    // hour is kept.
                    var syncHour = JObject.Parse(jobInfo.Scheduling)["syncHour"].Value<int>();
                    environment.SyncHour = syncHour;
                }

                var cronExpression = _schedulerProgrammer.GetCronExpression(new SchedulingVO()
                {
                    SchType = SchType.Daily,
                    SynchUnit = environment.SyncHour
                });

                // The job is set without checking whether it exists, so it is either created or
                // overwritten.
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(e => e.ExecuteRecurrentJob(Guid.Empty, MaintenanceTaskType.LDAPSynch), BackgroundJobName, cronExpression);
            }

            // Save runs in both branches, so a disabled state is persisted too. The cache entry is
            // removed after saving so that later reads reload the saved configuration.
            _metadataManager.Save(configuration);
            _cacheManager.Remove("LDAPCONF", "ALL");
        }

        private static bool EnableOldLdapMerge()
        {
            return CSettingsFactory.GetValue("EnableOldLdapMerge", false);
        }

        public object GetData()
        {
            // The environment comes from the service locator's IMerger rather than the injected
            // field.
            var configuration = _metadataManager.GetById<LdapConfiguration>(ObjectId, LoadType.FullLoad);
            var environmentType = ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Configuration.Environment;
            var environment = configuration.Environments.FirstOrDefault(p => p.Environment == environmentType);

            // For SyncHour 3, scheduling becomes {"syncHour": 3}, which is the form Update parses.
            return new
            {
                id = ObjectId,
                type = BackgroundJobName,
                enabled = environment.Enabled,
                timerType = 1,
                scheduling = "{\"syncHour\": " + environment.SyncHour + "}"
            };
        }
    }
}
