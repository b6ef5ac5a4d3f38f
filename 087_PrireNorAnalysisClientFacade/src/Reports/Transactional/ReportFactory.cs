/*
 * Maps each report type string to the query resolver class that produces it. QueryManager passes
 * this string to GetInstance, and the base factory builds the bound type through the dependency
 * injector. The keys are grouped into operational process, task and resource reports, process and
 * task analytics, and sensor counter and stopwatch reports.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Registered as the default IQueryResolverFacade implementation with singleton lifetime, so
    /// one factory instance resolves reports for every request.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class ReportFactory : FactoryBase<string, IQueryResolver>, IQueryResolverFacade
    {
        public ReportFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every access. Keys are matched exactly as written, so a
        /// caller's report type must use the same spelling and casing.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IQueryResolver>> Types
        {
            get
            {
                return new Dictionary<string, TypeBinding<IQueryResolver>>
                              {
                                        {"BAM.Process.LoadAnalysis",  Bind.To<ProcessLoadAnalysisReport>()},
                                        {"BAM.Process.CaseStatus",  Bind.To<ProcessCaseStatusReport>()},
                                        {"BAM.Process.CasesGoingOverdue",  Bind.To<ProcessCasesGoingOverdue>()},
                                        {"BAM.Task.TaskStatus",  Bind.To<TaskStatusReport>()},
                                        {"BAM.Task.LoadAnalysis",  Bind.To<TaskLoadAnalysisReport>()},
                                        {"BAM.Task.GoingOverdue",  Bind.To<TaskGoingOverdue>()},
                                        {"BAM.Resource.Task",  Bind.To<ResourceTask>()},
                                        {"BAM.Resource.User",  Bind.To<ResourceUser>()},
                                        {"BAM.Resource.MyTeam",  Bind.To<ResourceMyTeam>()},

                                        // Transactinal Analytics
                                        {"Analytics.Process.CycleTimeSummary",  Bind.To<AnalyticsCycleTimeSummary>()},
                                        {"Analytics.Process.ActivitySummary",  Bind.To<ActivitySummary>()},
                                        {"Analytics.Process.ActivityTrend",  Bind.To<ActivationTrend>()},
                                        {"Analytics.Process.DurationHistogram",  Bind.To<DurationHistogram>()},
                                        {"Analytics.Process.ActivationRanking",  Bind.To<ActivationRanking>()},
                                        {"Analytics.Process.FrequentPaths",  Bind.To<FrequentPaths>()},
                                        {"Analytics.Task.Tasks",  Bind.To<AnalyticsTask>()},

                                        //Sensors
                                        {"Sensors.Process.CounterSummary",  Bind.To<CounterSummaryTable>()},
                                        {"Sensors.CounterTrend",  Bind.To<CounterActivationTrend>()},
                                        {"Sensors.Stopwatch.CycleTimeSummary",  Bind.To<StopwatchCycleTimeSummary>()},
                                        {"Sensors.Stopwatch.LevelOfService",  Bind.To<StopwatchLevelOfService>()},
                                        {"Sensors.Stopwatch.DurationHistogram",  Bind.To<StopwatchDurationHistogram>()},
                                        {"Sensors.Stopwatch.Trend",  Bind.To<StopwatchTrend>()}
                              };
            }
        }
    }
}
