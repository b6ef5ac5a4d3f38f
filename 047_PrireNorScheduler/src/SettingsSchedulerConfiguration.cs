/*
 * Reads scheduler settings from CSettingsFactory into a SchedulerTasksConfiguration2 and exposes
 * them through a singleton ISchedulerConfigurationService. GetConfiguration hands back a new
 * SettingsSchedulerConfiguration. That object's constructor calls GetInternalConfiguration, so
 * settings are read once per instance and kept as a snapshot. The DisableAsynchCaseClosing setting
 * switches replication, LDAP synchronization and the common schedule tasks on or off together,
 * while the work-item, job and trigger processors are always on. Subscribers are accepted but not
 * stored, so a settings change is never pushed to them.
 */
using System;

using Prirenor.Injection.Attributes;
using Prirenor.Settings;

namespace PrireNor.Scheduler
{
    internal class SettingsSchedulerConfigurationBuilder : ISchedulerConfigurationBuilder
    {
        public ISchedulerConfigurationService GetConfiguration(ISchedulerConfigurationBuilder prevBuilder)
        {
            var configuration = new SchedulerTasksConfiguration2();

            var isSynchCaseAllowed = CSettingsFactory.Settings.GetValue("DisableAsynchCaseClosing", 0) == 0;

            configuration.TimerInterval = CSettingsFactory.Settings.GetValue("PrirenorSchedulerInterval", default(int));
            configuration.DoLogging = CSettingsFactory.GetBoolean("Logging", false);
            configuration.RunServicesOnIndependentThreads = CSettingsFactory.GetBoolean("RunThreadedScheduler", true);
            configuration.ForceGarbageCollection = !CSettingsFactory.GetBoolean("Cloud_DisableForcedGCOnScheduler", false);
            configuration.EnableReplication = isSynchCaseAllowed;
            configuration.EnableLDAPSynchronization = isSynchCaseAllowed;
            configuration.EnableEcmSynchronization = CSettingsFactory.GetBoolean("ASYNC_ECM", false);
            configuration.EnableEmailIntegration = CSettingsFactory.Settings.GetBoolean("EmailIntegrationEnabled", false);
            configuration.EnableCommonScheduleTasks = isSynchCaseAllowed;
            configuration.EnableAsynchWIProcessing = true;
            configuration.EnableInternalJobProcessing = true;
            configuration.EnableCustomJobProcessing = true;
            configuration.EnableDataTrigger = true;
            configuration.EnableProcessTrigger = true;
            configuration.AsynchWIConfiguration.MaxThreads = CSettingsFactory.GetValue("MaxThreadsForAsynchWorkitems", 4);
            configuration.InternalJobConfiguration.MaxThreads = CSettingsFactory.GetValue("MaxThreadsForJobs", 2);
            configuration.CustomJobConfiguration.MaxThreads = CSettingsFactory.GetValue("MaxThreadsForCustomJobs", 2);
            configuration.EmailIntegration.EmailProtocol = CSettingsFactory.Settings["EmailIntegrationConnectionType"];
            configuration.EmailIntegration.IntervalInMinutes = CSettingsFactory.Settings.GetValue("EmailIntegrationConnectionType", 1);
            configuration.EcmSynchronization.MaxThreads = CSettingsFactory.GetValue("MaxThreadsForAsyncECM", 2);

            // The returned service fills its own configuration through GetInternalConfiguration in
            // its constructor, so that method is where a change to the settings mapping takes
            // effect.
            return new SettingsSchedulerConfiguration();
        }

        internal SchedulerTasksConfiguration2 GetInternalConfiguration()
        {
            var configuration = new SchedulerTasksConfiguration2();

            // A missing setting counts as 0, so these synchronization tasks are on by default; any
            // other integer, not only 1, turns replication, LDAP synchronization and common
            // schedule tasks off together.
            var isSynchCaseAllowed = CSettingsFactory.Settings.GetValue("DisableAsynchCaseClosing", 0) == 0;

            // Falls back to 0 when the key is absent; no minimum is applied here.
            configuration.TimerInterval = CSettingsFactory.Settings.GetValue("PrirenorSchedulerInterval", default(int));
            configuration.DoLogging = CSettingsFactory.GetBoolean("Logging", false);
            configuration.RunServicesOnIndependentThreads = CSettingsFactory.GetBoolean("RunThreadedScheduler", true);
            // Inverted, so forced collection stays on unless Cloud_DisableForcedGCOnScheduler is
            // true.
            configuration.ForceGarbageCollection = !CSettingsFactory.GetBoolean("Cloud_DisableForcedGCOnScheduler", false);
            configuration.EnableReplication = isSynchCaseAllowed;
            configuration.EnableLDAPSynchronization = isSynchCaseAllowed;
            configuration.EnableEcmSynchronization = CSettingsFactory.GetBoolean("ASYNC_ECM", false);
            configuration.EnableEmailIntegration = CSettingsFactory.Settings.GetBoolean("EmailIntegrationEnabled", false);
            configuration.EnableCommonScheduleTasks = isSynchCaseAllowed;
            configuration.EnableAsynchWIProcessing = true;
            configuration.EnableInternalJobProcessing = true;
            configuration.EnableCustomJobProcessing = true;
            configuration.EnableDataTrigger = true;
            configuration.EnableProcessTrigger = true;
            // Thread counts are read with 0 as the fallback and then replaced by the built-in
            // default when not positive, so a missing key, 0 or -3 all give 4 here, while 8 stays
            // 8.
            configuration.AsynchWIConfiguration.MaxThreads = DefaultValueIfKeyNotPresent(CSettingsFactory.GetValue("MaxThreadsForAsynchWorkitems", default(int)), 4);
            configuration.InternalJobConfiguration.MaxThreads = DefaultValueIfKeyNotPresent(CSettingsFactory.GetValue("MaxThreadsForJobs", default(int)), 2);
            configuration.CustomJobConfiguration.MaxThreads = DefaultValueIfKeyNotPresent(CSettingsFactory.GetValue("MaxThreadsForCustomJobs", default(int)), 2);
            configuration.EmailIntegration.EmailProtocol = CSettingsFactory.Settings["EmailIntegrationConnectionType"];
            configuration.EmailIntegration.IntervalInMinutes = CSettingsFactory.Settings.GetValue("EmailIntegrationConnectionType", 1);
            configuration.EcmSynchronization.MaxThreads = DefaultValueIfKeyNotPresent(CSettingsFactory.GetValue("MaxThreadsForAsyncECM", default(int)), 2);

            return configuration;
        }

        /// <summary>
        /// Treats any value of 0 or below as unset and returns defaultValue; positive values pass
        /// through unchanged.
        /// </summary>
        private static int DefaultValueIfKeyNotPresent(int keyValue, int defaultValue)
        {
            return keyValue > 0 ? keyValue : defaultValue;
        }
    }

    /// <summary>
    /// Registered with singleton lifetime, so within that scope the settings are read once and
    /// later edits are not seen until a new instance is built.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal sealed class SettingsSchedulerConfiguration : ISchedulerConfigurationService, IObservable<ISchedulableTasksConfiguration>
    {
        /// <summary>
        /// Snapshot built once in the constructor; nothing in this class replaces it.
        /// </summary>
        private SchedulerTasksConfiguration2 _currentConfiguration;

        public SettingsSchedulerConfiguration()
        {
            _currentConfiguration = new SettingsSchedulerConfigurationBuilder().GetInternalConfiguration();
        }

        ISchedulableTasksConfiguration ISchedulerConfigurationService.CurrentConfiguration
        {
            get { return _currentConfiguration; }
        }

        /// <summary>
        /// The observer is neither stored nor called, and the returned Unsubscriber's Dispose does
        /// nothing.
        /// </summary>
        IDisposable IObservable<ISchedulableTasksConfiguration>.Subscribe(IObserver<ISchedulableTasksConfiguration> observer)
        {
            return new Unsubscriber();
        }

        private class Unsubscriber : IDisposable
        {
            void IDisposable.Dispose()
            {
            }
        }
    }
} //end namespace
