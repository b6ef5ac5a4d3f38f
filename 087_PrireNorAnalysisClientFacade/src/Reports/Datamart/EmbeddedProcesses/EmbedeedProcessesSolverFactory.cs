/*
 * Maps embedded-process report names to solver classes through FactoryBase, keyed by string. For
 * example, "Analytics.Process.DurationHistogram" binds to the duration histogram solver. The Types
 * getter builds a new five-entry dictionary on every access, so a report name missing from it has
 * no solver in this factory.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Analysis.ClientFacade.Reports.Datamart.EmbeddedProcesses
{
    /// <summary>
    /// Domain logic factory to provide solve lists for embedded process features (dm)
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class EmbedeedProcessesSolverFactory : FactoryBase<string, IEmbeddedProcessSolver>, IEmbeddedProcessesSolverFacade
    {
        /// <summary>
        /// The injector is only handed on to FactoryBase.
        /// </summary>
        public EmbedeedProcessesSolverFactory(Prirenor.Injection.IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <inheritdoc />
        protected override Dictionary<string, Prirenor.Injection.Factories.Bind.TypeBinding<IEmbeddedProcessSolver>> Types => new Dictionary<string, Prirenor.Injection.Factories.Bind.TypeBinding<IEmbeddedProcessSolver>>
            {
                {"Analytics.Process.CycleTimeSummary", Bind.To<AnalyticsProcessCycleTimeSummary>()},
                {"Analytics.Process.ActivitySummary", Bind.To<AnalyticsProcessActivitySummary>()},
                {"Analytics.Process.ActivityTrend", Bind.To<AnalyticsProcessActivationTrend>()},
                {"Analytics.Process.DurationHistogram", Bind.To<AnalyticsProcessDurationHistogram>()},
                {"Analytics.Process.ActivationRanking", Bind.To<AnalyticsProcessActivationRanking>()}
            };
    }
}
