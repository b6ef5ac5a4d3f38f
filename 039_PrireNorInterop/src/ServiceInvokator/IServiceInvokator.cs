using System.Collections.Generic;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Interface IServiceInvokator
    /// </summary>
    public interface IServiceInvokator
    {
        /// <summary>
        /// Invokes by context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>List of object.</returns>
        List<object> Invoke(ServiceInvokatorContext context);
    }
}
