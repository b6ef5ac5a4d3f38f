/*
 * Maps a dotted report name to the class that builds that report's Excel file.
 * ReportToExcelManager passes the requested report name here, so only the eight names listed can
 * be exported. Each bound class implements IExcelFile.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ReportToExcelFactory : FactoryBase<string, IExcelFile>, IReportToExcelFactory
    {
        public ReportToExcelFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<string, TypeBinding<IExcelFile>> Types
        {
            get
            {
                // Keys are dotted, lowercase report names grouped by area (bam.resources,
                // analytics.process, sensor.*). A new dictionary is built on each read, and its
                // keys use the default case-sensitive comparer.
                return new Dictionary<string, TypeBinding<IExcelFile>>
                {
                    {"bam.resources.task", Bind.To<BamResourceTaskExcelFile>()},
                    {"bam.resources.user", Bind.To<BamResourceUserExcelFiles>()},
                    {"bam.resources.myteam", Bind.To<BamResourceMyTeamExcelFiles>()},
                    { "analytics.process.cycletime", Bind.To<AnalyticsProcessCycleTimeExcelFile>() },
                    { "analytics.process.activity", Bind.To<AnalyticsProcessActivityExcelFile>() },
                    { "sensor.counters.summary", Bind.To<SensorCounterSummaryExcelFile>()},
                    { "sensor.stopwatch.summary", Bind.To<SensorStopwatchSummaryExcelFile>()},
                    { "sensor.stopwatch.levelofservice", Bind.To<SensorStopwatchLevelOfServiceExcelFile>()}
                };
            }
        }
    }
}
