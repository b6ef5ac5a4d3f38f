using System.Collections.Generic;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Interface IIntegrationServiceInvokator
    /// </summary>
    public interface IIntegrationServiceInvokator
    {
        /// <summary>
        /// Invokes by context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="primitiveArraysContainsElementType"></param>
        /// <returns>Dictionary of object.</returns>
        Dictionary<string, object> Invoke(ServiceInvokatorContext context, bool primitiveArraysContainsElementType);
    }
}
