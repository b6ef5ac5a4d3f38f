/*
 * Maps each maintenance task type to the recurring job service that handles it. The FactoryBase
 * base class, given the dependency injector, creates that service when the factory is asked for a
 * type. RecurringJobProcessorFactoryServiceLocator exposes this factory to static callers, such as
 * RecurrentJobProcessorExecution, which asks it for the service matching a MaintenanceTaskType.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Registered through the attribute as the default implementation of its interface, with a
    /// lifetime-scoped lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class RecurringJobProcessorFactory : FactoryBase<MaintenanceTaskType, IRecurringJob>,
        IRecurrentJobProcessorFactory
    {
        /// <summary>
        /// The injector is passed to the base class, which uses it together with the Types
        /// bindings.
        /// </summary>
        public RecurringJobProcessorFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Builds a new dictionary on each read, with ten bindings, one for each listed
        /// MaintenanceTaskType. The task type passed to GetInstance from ExecuteRecurrentJob is
        /// looked up in these bindings, so a task type can only be served once it has an entry
        /// here.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<MaintenanceTaskType, TypeBinding<IRecurringJob>> Types
        {
            get
            {
                return new System.Collections.Generic.Dictionary<MaintenanceTaskType, TypeBinding<IRecurringJob>>
                    {
                        {
                            MaintenanceTaskType.Replication,
                            To<PrireNor.Scheduler.RecurringJobs.ReplicationRecurringService>()
                        },
                        {
                            MaintenanceTaskType.StartCases,
                            To<PrireNor.Scheduler.RecurringJobs.TimerStartEventRecurringService>()
                        },
                        {
                            MaintenanceTaskType.LDAPSynch,
                            To<PrireNor.Scheduler.RecurringJobs.LDAPSynchRecurringService>()
                        },
                        {
                            MaintenanceTaskType.DeleteCaseResources,
                            To<PrireNor.Scheduler.RecurringJobs.DeleteCaseResourcesRecurringService>()
                        },
                        {
                            MaintenanceTaskType.CleanOperationalTables,
                            To<PrireNor.Scheduler.RecurringJobs.CleanOperationalTablesRecurringService>()
                        },
                        {
                            MaintenanceTaskType.DataStore,
                            To<PrireNor.Scheduler.RecurringJobs.DataStoreRecurringService>()
                        },
                        {
                            MaintenanceTaskType.EmailBrowser,
                            To<PrireNor.Scheduler.RecurringJobs.EmailBrowserRecurringService>()
                        },
                        {
                            MaintenanceTaskType.MoveClosedCases,
                            To<PrireNor.Scheduler.RecurringJobs.MoveClosedCasesRecurringService>()
                        },
                        {
                            MaintenanceTaskType.CleanCasesData,
                            To<PrireNor.Scheduler.RecurringJobs.CleanCasesDataRecurringService>()
                        },
                        {
                            MaintenanceTaskType.CleanCatalogTables,
                            To<PrireNor.Scheduler.RecurringJobs.CleanCatalogTablesRecurringService>()
                        }
                    };
            }
        }
    }
}
