using Prirenor.PM.BusinessEntities.Simulation.BPSim;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Verifies if a resource is set to have resources parameters
    /// A null resource is a resource that has no parameters in it
    /// to verify these, availability, selection and quantity must be null
    /// along with resources Role
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class NullResourcesResourcesParametersVerifier : INullResourcesParametersVerifier
    {
        /// <summary>
        /// Verifies a Resource Parameters, returning null if it has no inner parameters
        /// on it, otherwhise reurning the resources parameters without null parameters
        /// </summary>
        /// <param name="resourceParameters">Resource parameter configuration, could be resources parameters, availability selection, qualitity or role</param>
        /// <returns>Returns a null value if there are no parameters on the entire node
        /// returns resources parameters node if there is any config</returns>
        public ResourceParameters RemoveNullParameters(ResourceParameters resourceParameters)
        {
            // A missing node stays missing.
            if (resourceParameters == null)
            {
                return null;
            }

            // Any one of availability, quantity or selection, or a non-empty role list, keeps the
            // whole node unchanged; an empty role list counts as no setting.
            if (resourceParameters.Availability != null
                || resourceParameters.Quantity != null
                || resourceParameters.Selection != null
                || (resourceParameters.Role != null && resourceParameters.Role.Count > 0))
            {
                return resourceParameters;
            }
            else
            {
                // Returning null lets the caller drop the empty resource parameters node instead
                // of writing it out.
                return null;
            }
        }
    }
}
