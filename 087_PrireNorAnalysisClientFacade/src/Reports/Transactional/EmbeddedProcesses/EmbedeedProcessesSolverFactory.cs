/*
 * Maps report keys to the solvers that gather embedded-process figures, built through the injector
 * held by FactoryBase. It covers only the BAM process reports and five Analytics process reports,
 * reusing the report factory's key strings so the same name picks the matching solver. The
 * interface members forward to the base class.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional.EmbeddedProcesses
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
	internal class EmbedeedProcessesSolverFactory : FactoryBase<string, IEmbeddedProcessSolver>, IEmbeddedProcessesSolverFacade
	{
        public EmbedeedProcessesSolverFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

		#region FactoryBase implementation
		protected override Dictionary<string, TypeBinding<IEmbeddedProcessSolver>> Types
		{
			get
			{
				// Built anew on each read; a duplicate key makes the initializer throw. A resolver
				// such as ProcessLoadAnalysis asks for its key here by literal string, so a key
				// that is renamed or removed here breaks that lookup.
				return new Dictionary<string, TypeBinding<IEmbeddedProcessSolver>>()
				{
					{ "BAM.Process.LoadAnalysis", Bind.To<BamProcessLoadAnalysis>() },
					{ "BAM.Process.CaseStatus", Bind.To<BamProcessCaseStatus>() },
					{ "BAM.Process.CasesGoingOverdue", Bind.To<BamProcessCasesGoingOverdue>() },
					{ "Analytics.Process.CycleTimeSummary", Bind.To<AnalyticsProcessCycleTimeSummary>() },
					{ "Analytics.Process.ActivitySummary", Bind.To<AnalyticsProcessActivitySummary>() },
					{ "Analytics.Process.ActivityTrend", Bind.To<AnalyticsProcessActivationTrend>() },
					{ "Analytics.Process.DurationHistogram", Bind.To<AnalyticsProcessDurationHistogram>() },
					{ "Analytics.Process.ActivationRanking", Bind.To<AnalyticsProcessActivationRanking>() },
				};
			}
		}

		IEmbeddedProcessSolver IFactory<string, IEmbeddedProcessSolver>.GetInstance(string key)
		{
			// Forwards to FactoryBase so the interface uses the Types map above.
			return base.GetInstance(key);
		}

		bool IFactory<string, IEmbeddedProcessSolver>.TryGetInstance(string key, out IEmbeddedProcessSolver instance)
		{
			return base.TryGetInstance(key, out instance);
		}

		Dictionary<string, IEmbeddedProcessSolver> IFactory<string, IEmbeddedProcessSolver>.GetAllInstances()
		{
			return base.GetAllInstances();
		}

		IEmbeddedProcessSolver IFactory<string, IEmbeddedProcessSolver>.GetInstance(string key, Func<object, object>[] assistedFields)
		{
			return base.GetInstance(key, assistedFields);
		}
		#endregion
	}
}
