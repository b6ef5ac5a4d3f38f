/*
 * Maps report type strings to query resolver classes and builds them through the dependency
 * injector held by FactoryBase. Keys are grouped as BAM, Analytics and Sensors reports and are the
 * reportType values the query manager passes to GetInstance. Each interface member is implemented
 * explicitly and simply forwards to the base class.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    /// <summary>
    /// Registered as the default implementation with a transient lifetime, so each resolution gets
    /// a new factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EmbedeedProcessesReportFactory : FactoryBase<string, IQueryResolver>, IEmbeddedProcessesQueryResolverFacade
    {
        public EmbedeedProcessesReportFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        #region FactoryBase implementation

        protected override Dictionary<string, TypeBinding<IQueryResolver>> Types
        {
            get
            {
                // A new dictionary is built on every read of Types. Because the collection
                // initializer calls Add, a repeated key throws an ArgumentException when Types is
                // read, not at compile time. Keys and class names need not match, e.g.
                // "Analytics.Process.ActivityTrend" binds ProcessActivationTrend, so change the
                // key only together with every caller that passes it.
                return new Dictionary<string, TypeBinding<IQueryResolver>>
				{
					{ "BAM.Process.LoadAnalysis", Bind.To<ProcessLoadAnalysis>() },
					{ "BAM.Process.CaseStatus", Bind.To<ProcessCaseStatus>() },
					{ "BAM.Process.CasesGoingOverdue", Bind.To<ProcessCasesGoingOverdue>() },
					{ "BAM.Task.TaskStatus", Bind.To<TaskStatusReport>() },
					{ "BAM.Task.LoadAnalysis", Bind.To<TaskLoadAnalysisReport>() },
					{ "BAM.Task.GoingOverdue", Bind.To<TaskGoingOverdue>() },
					{ "BAM.Resource.Task", Bind.To<ResourceTask>() },
					{ "BAM.Resource.User", Bind.To<ResourceUser>() },
					{ "BAM.Resource.MyTeam", Bind.To<ResourceMyTeam>() },
					{ "Analytics.Process.CycleTimeSummary", Bind.To<ProcessCycleTimeSummary>() },
					{ "Analytics.Process.ActivitySummary", Bind.To<ProcessActivitySummary>() },
					{ "Analytics.Process.ActivityTrend", Bind.To<ProcessActivationTrend>() },
					{ "Analytics.Process.DurationHistogram", Bind.To<ProcessDurationHistogram>() },
					{ "Analytics.Process.ActivationRanking", Bind.To<ProcessActivationRanking>() },
					{ "Analytics.Process.FrequentPaths", Bind.To<FrequentPaths>() },
					{ "Analytics.Task.Tasks", Bind.To<AnalyticsTask>() },
					{ "Sensors.Process.CounterSummary", Bind.To<CounterSummaryTable>() },
					{ "Sensors.CounterTrend", Bind.To<CounterActivationTrend>() },
					{ "Sensors.Stopwatch.CycleTimeSummary", Bind.To<StopwatchCycleTimeSummary>() },
					{ "Sensors.Stopwatch.LevelOfService", Bind.To<StopwatchLevelOfService>() },
					{ "Sensors.Stopwatch.DurationHistogram", Bind.To<StopwatchDurationHistogram>() },
					{ "Sensors.Stopwatch.Trend", Bind.To<StopwatchTrend>() },
				};
            }
        }

        IQueryResolver IFactory<string, IQueryResolver>.GetInstance(string key)
        {
            // Explicit forwarding lets the class satisfy IFactory while reusing FactoryBase's
            // lookup and construction over the Types map.
            return base.GetInstance(key);
        }

        bool IFactory<string, IQueryResolver>.TryGetInstance(string key, out IQueryResolver instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IQueryResolver> IFactory<string, IQueryResolver>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        IQueryResolver IFactory<string, IQueryResolver>.GetInstance(string key, Func<object, object>[] assistedFields)
        {
            // The assisted fields are passed through unchanged to the base construction.
            return base.GetInstance(key, assistedFields);
        }
        #endregion
    }
}
