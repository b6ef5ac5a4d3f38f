/*
 * Chooses between the cloud and on-premise trace strategy types using IsCloud. IsCloud starts from
 * BranchByAbstraction.IsCloud() when the type is initialized and can be reassigned later.
 */
using Prirenor.Settings.KeysBranchByAbstraction;

namespace PrireNor.Defs.Traces
{
    public static class TraceStrategyBuilder
    {
        public static bool IsCloud { get; set; } = BranchByAbstraction.IsCloud();

        public static ITraceStrategy<TResult> GetStrategy<T1, T2, TResult>()
            where T1 : CloudTraceBase<TResult>, new()
            where T2 : OnPremiseTraceBase<TResult>, new()
            where TResult : TracePropertiesBase, new()
        {
            if (IsCloud)
                return (ITraceStrategy<TResult>)new T1();

            return (ITraceStrategy<TResult>)new T2();
        }
    }
}
