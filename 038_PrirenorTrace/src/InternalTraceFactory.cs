using Prirenor.Settings.KeysBranchByAbstraction;

namespace Prirenor.Trace
{
    /// <summary>
    /// Provides the implementation of the IInternalTrace
    /// </summary>
    internal class InternalTraceFactory
    {
        /// <summary>
        /// Initialize Instance with the correct Internal Trace
        /// </summary>
        static internal InternalTrace Instance
        {
            get
            {
                // The cloud or on-premises trace is chosen on each access; both are singletons, so
                // switching returns a different shared instance.
                if (BranchByAbstraction.IsCloud())
                    return CloudInternalTrace.Instance;

                return OnPremisesInternalTrace.Instance;
            }
        }
    }
}
