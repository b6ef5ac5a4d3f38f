/*
 * Maps simulation-parameter names to IParameterSolver classes for FactoryBase, keyed by dotted
 * strings under the user.distribution, aptime, sequence.flow and user.cost prefixes.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.DataStore.DataMartServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class SimulationParameterFactory : FactoryBase<string, IParameterSolver>, IParameterSolverFacade
    {
        /// <summary>
        /// Only forwards the injector to FactoryBase; the class keeps no state of its own.
        /// </summary>
        public SimulationParameterFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Builds a fresh dictionary on each read, so edits to one returned dictionary don't reach
        /// the next; keys use default case-sensitive ordinal comparison, so names must match
        /// exactly.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IParameterSolver>> Types
        {
            get
            {
                // Eleven bindings; the six aptime keys pair case and task variants for constant,
                // arrivalprofile and samplearrival, and a duplicate key would make every read
                // throw ArgumentException.
                return new Dictionary<string, TypeBinding<IParameterSolver>>()
                {
                    { "user.distribution.constant" , Bind.To<ConstantUserDistribution>() },
                    { "user.distribution.arrival.profile" , Bind.To<ArrivalProfileUserDistribution>() },
                    { "user.distribution.sample.arrival", Bind.To<SampleArrivalProfileUserDistribution>() },
                    { "aptime.constant.case" , Bind.To<ActivityProcessingTimeConstantCase>() },
                    { "aptime.constant.task" , Bind.To<ActivityProcessingTimeConstantTask>() },
                    { "aptime.arrivalprofile.case" , Bind.To<ActivityProcessingTimeArrivalProfileCase>() },
                    { "aptime.arrivalprofile.task" , Bind.To<ActivityProcessingTimeArrivalProfileTask>() },
                    { "aptime.samplearrival.case" , Bind.To<ActivityProcessingTimeSampleArrivalCase>() },
                    { "aptime.samplearrival.task" , Bind.To<ActivityProcessingTimeSampleArrivalTask>() },
                    { "sequence.flow.probability.task" , Bind.To<SequenceFlowProbabilityTask>() },
                    { "user.cost.history" , Bind.To<UserCostHistory>() }
                };
            }
        }
    }
}
