/*
 * Runs the LDAP account merge once a day during the configured hour. Both the scheduler flag and
 * the merger's own Enabled setting must be on. The instance flag bLDAPSynchFinished keeps later
 * ticks inside the sync hour from merging again, and it is reset during the following hour. A
 * marker entry sits in the global cache while the merge runs. Failures are logged through the
 * logger facade rather than rethrown.
 */
using System;
using System.Collections.Generic;
using Prirenor.LDAP;
using Prirenor.Injection;
using PrireNor.Cache;

namespace PrireNor.Scheduler.Services
{
    class LDAPSynchRunner : BaseSchedulableJobRunner
    {
        /// <summary>
        /// True from the start of a merge until the hour after the sync hour. It is held per
        /// instance, so a new runner instance starts with it unset.
        /// </summary>
        private bool bLDAPSynchFinished;

        public LDAPSynchRunner(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
        }

        public override bool MustHaveExclusiveAccess => true;

        public override bool IsEnabled => _configuration.CurrentConfiguration.EnableLDAPSynchronization;

        public override void RunCurrentJobs()
        {
            try
            {
                this.runLDAPSynchronization();
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service.RegisterEventLogAndTrace(ex);
            }
        }

        /// <summary>
        /// Ejecuta el proceso que sincroniza las cuentas de usuario con las del ldap
        /// </summary>
        private void runLDAPSynchronization()
        {
            if (_configuration.CurrentConfiguration.EnableLDAPSynchronization)
            {
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Configuration.Enabled)
                {
                    var synchHour = ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Configuration.SyncHour;
                    // The hour after SyncHour, wrapping 23 to 0; e.g. SyncHour 2 resets the flag
                    // during hour 3.
                    var synchFinished = synchHour == 23 ? 0 : synchHour + 1;

                    if (!this.bLDAPSynchFinished)
                    {
                        if (DateTime.Now.Hour == synchHour)
                        {
                            // Set before the merge, so a merge that throws still counts as done
                            // for this hour.
                            this.bLDAPSynchFinished = true;
                            CCacheManager.GlobalCache.Add("runLDAPSynchronization", "runLDAPSynchronization", 1);

                            ServiceLocator.GlobalLazyComponentForLegacyCode<IMerger>.Service.Merge();
                            CCacheManager.GlobalCache.Remove("runLDAPSynchronization", "runLDAPSynchronization");
                        }
                    }

                    if (DateTime.Now.Hour == synchFinished)
                    {
                        this.bLDAPSynchFinished = false;
                    }
                }
            }
        }
    }
}
