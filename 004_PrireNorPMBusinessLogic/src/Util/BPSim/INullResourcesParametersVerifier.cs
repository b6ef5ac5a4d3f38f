using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Responsible for cleaning the null resource parameters for a specific bpsim scenario element parameters object.
    /// </summary>
    internal interface INullResourcesParametersVerifier
    {
        /// <summary>
        /// Removes the null parameters for a specific resource parameter.
        /// </summary>
        /// <param name="resourceParameters">The resource parameters.</param>
        /// <returns>clean resource parameters collection</returns>
        ResourceParameters RemoveNullParameters(ResourceParameters resourceParameters); 
    }
}
