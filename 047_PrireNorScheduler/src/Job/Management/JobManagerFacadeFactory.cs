/*
 * Chooses which job manager facade to hand out, based on a scheduler version read from global
 * configuration. The Types map binds each ESchedulerType to a concrete facade class.
 * GetJobManagerFacade works out the current version and asks the base factory for the instance
 * bound to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Cache;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Job.Management
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class JobManagerFacadeFactory :
        FactoryBase<ESchedulerType, IJobManagerFacade>, IJobManagerFacadeFactory
    {
        /// <summary>
        /// Used when no scheduler version is configured, so a missing setting keeps the
        /// JobManagerFacadeOld implementation.
        /// </summary>
        public const ESchedulerType DefaultSchedulerVersion = ESchedulerType.OldVersion;

        public JobManagerFacadeFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read of this property, so the bindings are not shared
        /// between reads.
        /// </summary>
        protected override Dictionary<ESchedulerType, TypeBinding<IJobManagerFacade>> Types
        {
            get
            {
                return new Dictionary<ESchedulerType, TypeBinding<IJobManagerFacade>>()
                {
                    {ESchedulerType.OldVersion, To<JobManagerFacadeOld>()},
                    {ESchedulerType.Hangfire, To<JobManagerFacadeNew>()}
                };
            }
        }

        public IJobManagerFacade GetJobManagerFacade()
        {
            return GetInstance(GetCurrentSchedulerVersion());
        }

        /// <summary>
        /// Reads the SchedulerVersion setting as text and turns it into an enum member by name. For
        /// example, a stored value of "Hangfire" selects JobManagerFacadeNew.
        /// </summary>
        private ESchedulerType GetCurrentSchedulerVersion()
        {
            var scheduler = DefaultSchedulerVersion;

            var version = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.SchedulerVersion);

            // A missing or empty setting returns the default without writing to the event log.
            if (string.IsNullOrEmpty(version))
                return scheduler;

            // When the text matches no enum member, a warning entry is written to the event log
            // and the method still returns a value instead of throwing.
            if(!Enum.TryParse(version, out scheduler))
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog($"Can't parse scheduler version identifier, defaulting to {DefaultSchedulerVersion}", EventLogEntryType.Warning);

            return scheduler;
        }
    }
}
