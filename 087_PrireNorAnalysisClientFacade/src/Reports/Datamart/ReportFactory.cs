/*
 * Maps report type names to the resolver classes that compute them, for lookup through
 * IQueryResolverFacade. The keys are the strings callers pass, such as the report names carried in
 * detail-list filters. The injector given to the constructor is handed to FactoryBase.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Analysis.ClientFacade.Reports.Transactional;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.Analysis.ClientFacade.Reports;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart
{
    /// <summary>
    /// The attribute sets a transient lifetime scope for this factory.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class ReportFactory : FactoryBase<string, IQueryResolver>, IQueryResolverFacade
    {
        public ReportFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built every time Types is read. Keys must be unique, because the
        /// collection initializer calls Add, which throws ArgumentException on a repeated key.
        /// Adding a report means adding one entry here with its key and resolver type.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IQueryResolver>> Types
        {
            get
            {
                // "Analytics.Process.ActivationRanking" is bound to ActivationRanking.
                // ProcessActivationRanking looks up that same key to get the plain ranking it
                // merges with embedded processes.
                return new Dictionary<string, TypeBinding<IQueryResolver>>
                {
                    //Transactionals
                    {"BAM.Process.LoadAnalysis",Bind.To<ProcessLoadAnalysisReport>()},
                    {"BAM.Process.CaseStatus",Bind.To<ProcessCaseStatusReport>()},
                    {"BAM.Process.CasesGoingOverdue",Bind.To<ProcessCasesGoingOverdue>()},
                    {"BAM.Task.TaskStatus",Bind.To<TaskStatusReport>()},
                    {"BAM.Task.LoadAnalysis",Bind.To<TaskLoadAnalysisReport>()},
                    {"BAM.Task.GoingOverdue",Bind.To<TaskGoingOverdue>()},

                    {"BAM.Resource.Task",Bind.To<ResourceTask>()},
                    {"BAM.Resource.User",Bind.To<ResourceUser>()},
                    {"BAM.Resource.MyTeam",Bind.To<ResourceMyTeam>()},

                    //Analytics
                    {"Analytics.Process.CycleTimeSummary",Bind.To<AnalyticsCycleTimeSummary>()},
                    {"Analytics.Process.ActivitySummary",Bind.To<ActivitySummary>()},
                    {"Analytics.Process.ActivityTrend",Bind.To<ActivationTrend>()},
                    {"Analytics.Process.DurationHistogram",Bind.To<DurationHistogram>()},
                    {"Analytics.Process.ActivationRanking",Bind.To<ActivationRanking>() },
                    {"Analytics.Process.FrequentPaths",Bind.To<FrequentPaths>() },
                    {"Analytics.Task.Tasks",Bind.To<AnalyticsTask>() },

                    //Sensors
                    { "Sensors.Process.CounterSummary", Bind.To<CounterSummaryTable>() },
                    { "Sensors.CounterTrend", Bind.To<CounterActivationTrend>()},

                    //Stopwatch
                    { "Sensors.Stopwatch.CycleTimeSummary", Bind.To<StopwatchCycleTimeSummary>()},
                    { "Sensors.Stopwatch.LevelOfService", Bind.To<StopwatchLevelOfService>()},
                    { "Sensors.Stopwatch.DurationHistogram", Bind.To<StopwatchDurationHistogram>()},
                    { "Sensors.Stopwatch.Trend", Bind.To<StopwatchTrend>()},
                    
                };
            }
        }
    }
}
