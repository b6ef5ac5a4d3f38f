using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Responsible for cleaning the null element parameters for a specific bpsim scenario object.
    /// </summary>
    internal interface INullElementParametersVerifier
    {
        /// <summary>
        /// Removes the null element parameters for a specific scenario's collection.
        /// </summary>
        /// <param name="scenarioElementParameters">The scenario element parameters.</param>
        /// <returns>A clean element parameters collection.</returns>
        List<ElementParameters> RemoveNullElementParameters(List<ElementParameters> scenarioElementParameters); 
    }
}
