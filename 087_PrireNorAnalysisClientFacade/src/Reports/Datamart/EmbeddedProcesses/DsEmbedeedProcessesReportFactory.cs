/*
 * Maps report key strings to the query resolver types that implement them, so callers can resolve
 * a report by name through dependency injection. The Types property groups 22 keys: 9 BAM process,
 * task and resource reports; 6 embedded-process analytics reports; 1 analytics task report; and 7
 * sensor reports split between counters and stopwatches. The attribute registers the factory as
 * the default implementation with a transient lifetime. Each interface member is implemented
 * explicitly and forwards unchanged to FactoryBase, which does the lookup and construction through
 * the injector.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;
using PrireNor.Analysis.ClientFacade.Reports.Transactional;
using PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses;
using TaskStatusReport = PrireNor.Analysis.ClientFacade.Reports.Transactional.TaskStatusReport;
using ProcessCasesGoingOverdue = PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses.ProcessCasesGoingOverdue;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DsEmbedeedProcessesReportFactory : FactoryBase<string, IQueryResolver>, IDsEmbeddedProcessesQueryResolverFacade
    {
        public DsEmbedeedProcessesReportFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read. Keys must be unique, since a duplicate key in a
        /// collection initializer throws ArgumentException when the getter runs.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IQueryResolver>> Types
        {
            get
            {
                return new Dictionary<string, TypeBinding<IQueryResolver>>
                {
                    // Embedded processes reports
                    {"BAM.Process.LoadAnalysis", To<ProcessLoadAnalysis>()},
                    {"BAM.Process.CaseStatus", To<ProcessCaseStatus>()},
                    {"BAM.Process.CasesGoingOverdue", To<ProcessCasesGoingOverdue>()},
                    {"BAM.Task.TaskStatus", To<TaskStatusReport>()},
                    {"BAM.Task.LoadAnalysis", To<TaskLoadAnalysisReport>()},
                    {"BAM.Task.GoingOverdue", To<TaskGoingOverdue>()},
                    {"BAM.Resource.Task", To<ResourceTask>()},
                    {"BAM.Resource.User", To<ResourceUser>()},
                    {"BAM.Resource.MyTeam", To<ResourceMyTeam>()},

                    // Embedded process analytics reports
                    {"Analytics.Process.CycleTimeSummary", To<ProcessCycleTimeSummary>()},
                    {"Analytics.Process.ActivitySummary", To<ProcessActivitySummary>()},
                    {"Analytics.Process.ActivityTrend", To<ProcessActivationTrend>()},
                    {"Analytics.Process.DurationHistogram", To<ProcessDurationHistogram>()},
                    {"Analytics.Process.ActivationRanking", To<ProcessActivationRanking>()},
                    {"Analytics.Process.FrequentPaths", To<FrequentPaths>()},


                    // Embedded processes analytics tasks reports
                    {"Analytics.Task.Tasks", To<AnalyticsTask>()},

                    // Counters Sensors Reports
                    {"Sensors.Process.CounterSummary", To<CounterSummaryTable>()},
                    {"Sensors.CounterTrend", To<CounterActivationTrend>()},

                    // Stopwatches Sensors Reports
                    {"Sensors.Stopwatch.CycleTimeSummary", To<StopwatchCycleTimeSummary>()},
                    {"Sensors.Stopwatch.LevelOfService", To<StopwatchLevelOfService>()},
                    {"Sensors.Stopwatch.DurationHistogram", To<StopwatchDurationHistogram>()},
                    {"Sensors.Stopwatch.Trend", To<StopwatchTrend>()}
                };
            }
        }

        IQueryResolver IFactory<string, IQueryResolver>.GetInstance(string key)
        {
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

        /// <summary>
        /// The assisted-fields overload passes the extra construction values straight to the base
        /// factory.
        /// </summary>
        IQueryResolver IFactory<string, IQueryResolver>.GetInstance(string key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
