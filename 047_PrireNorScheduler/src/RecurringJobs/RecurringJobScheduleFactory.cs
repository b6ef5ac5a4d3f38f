/*
 * Maps each maintenance task type to the recurring-schedule service that handles it, so callers
 * resolve an IRecurringSchedule by MaintenanceTaskType through the injector-backed factory base.
 * The service locator class exposes the same factory lazily to code that cannot receive it by
 * constructor injection.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.RecurringJobs
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	internal class RecurringJobScheduleFactory : FactoryBase<MaintenanceTaskType, PrireNor.Scheduler.IRecurringSchedule>, IRecurringJobScheduleFactory
	{
		public RecurringJobScheduleFactory(IDependencyInjector injector) : base(injector)
		{
		}

		/// <summary>
		/// Expression-bodied, so a new dictionary is built on every read of Types. Ten task types
		/// are bound, and a task type missing here has no service to resolve.
		/// </summary>
		protected override Dictionary<MaintenanceTaskType, TypeBinding<IRecurringSchedule>> Types => new Dictionary<MaintenanceTaskType, TypeBinding<IRecurringSchedule>>
		{
			{ MaintenanceTaskType.Replication, To<ReplicationRecurringService>() },
			{ MaintenanceTaskType.StartCases, To<TimerStartEventRecurringService>() },
			{ MaintenanceTaskType.LDAPSynch, To<LDAPSynchRecurringService>() },
			{ MaintenanceTaskType.DeleteCaseResources, To<DeleteCaseResourcesRecurringService>() },
			{ MaintenanceTaskType.CleanOperationalTables, To<CleanOperationalTablesRecurringService>() },
			{ MaintenanceTaskType.DataStore, To<DataStoreRecurringService>() },
			{ MaintenanceTaskType.EmailBrowser, To<EmailBrowserRecurringService>() },
			{ MaintenanceTaskType.MoveClosedCases, To<MoveClosedCasesRecurringService>() },
			{ MaintenanceTaskType.CleanCasesData, To<CleanCasesDataRecurringService>() },
			{ MaintenanceTaskType.CleanCatalogTables, To<CleanCatalogTablesRecurringService>() }
		};
	}

	/// <summary>
	/// Declares no members; all lookup behavior comes from the generic base class.
	/// </summary>
	public class RecurringJobScheduleFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IRecurringJobScheduleFactory>
	{
	}
}
