using System.Web;

namespace Prirenor.Web.RestServices.Framework.AshxRedirection.ConcreteAshxHandlers.Interfaces.AshxHandlers
{
    /// <summary>
    /// Takes the responsibility to encapsulate all the needed process for process the Ashx resource call.
    /// </summary>
    public interface IAshxHandler
    {
        /// <summary>
        /// Handles the request.
        /// </summary>
        /// <param name="context">The context.</param>
        void HandleRequest(HttpContext context);
    }
}
