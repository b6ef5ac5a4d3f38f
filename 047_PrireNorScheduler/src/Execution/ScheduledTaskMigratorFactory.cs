/*
 * Maps each maintenance task type to the migrator class that handles it, so FactoryBase can build
 * an ISchedulerMigrator for a given task type through the dependency injector. The factory itself
 * is registered as a singleton. The lifetime of each migrator it creates comes from that class's
 * own attribute; for example, EmailIntegrationMigrator and CleanCasesMigrator are transient. Seven
 * task types are bound, each to a different migrator.
 */
using PrireNor.Scheduler.ECM;
using PrireNor.Scheduler.Email;
using PrireNor.Scheduler.Execution;
using PrireNor.Scheduler.Migrators;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;
using System.Collections.Generic;

namespace PrireNor.Scheduler.Execution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScheduledTaskMigratorFactory : FactoryBase<MaintenanceTaskType, ISchedulerMigrator>, IScheduledTaskMigratorFactory
    {
        public ScheduledTaskMigratorFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every get. A duplicated key in the initializer would make
        /// the Add call throw ArgumentException on first access.
        /// </summary>
        protected override Dictionary<MaintenanceTaskType, Bind.TypeBinding<ISchedulerMigrator>> Types
        {
            get
            {
                // EmailBrowser resolves to EmailIntegrationMigrator and CleanCasesData to
                // CleanCasesMigrator. Any new migrator needs its task type entry added here to be
                // reachable through this factory.
                return new Dictionary<MaintenanceTaskType, Bind.TypeBinding<ISchedulerMigrator>>()
                {
                    {
                        MaintenanceTaskType.ECMOffline,
                        Bind.To<AsynchECMMigrator>()
                    },
                    {
                        MaintenanceTaskType.EmailBrowser,
                        Bind.To<EmailIntegrationMigrator>()
                    },
                    {
                        MaintenanceTaskType.AsynchWorkitems,
                        Bind.To<AsynchWorkitemMigrator>()
                    },
                    {
                        MaintenanceTaskType.CustomJobs,
                        Bind.To<PrirenorCustomJobMigrator>()
                    },
                    {
                        MaintenanceTaskType.Jobs,
                        Bind.To<PrirenorJobMigrator>()
                    },
                    {
                        MaintenanceTaskType.DataTrigger,
                        Bind.To<TriggerMigrator>()
                    },
                    {
                        MaintenanceTaskType.CleanCasesData, Bind.To<CleanCasesMigrator>()
                    },
                };
            }
        }
    }
}
