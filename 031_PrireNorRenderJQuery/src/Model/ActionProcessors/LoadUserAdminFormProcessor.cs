/*
 * Traces a user-administration form request and returns it typed as UserAdminFormRequestInfo,
 * without changing it. The constructor takes a form facade from the service locator once per
 * handler instance.
 */
using Prirenor.Metadata.Forms;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Trace;
using Prirenor.Injection;
using Prirenor.MD.Services.Forms;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Load metadata form 
    /// 
    /// Input RequestInfo
    /// 		IdForm
    /// 		XpathContext
    /// 		
    /// 
    /// Output RequestInfo: Metadata
    /// 
    /// </summary>
    internal class LoadUserAdminFormProcessor : ActionHandler
    {
        // Atributes
        private static readonly RenderTrace log = new RenderTrace(typeof(LoadUserAdminFormProcessor));

        private IFormFacade _formFacade;

        public LoadUserAdminFormProcessor()
        {
            _formFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IFormFacade>.Service;
        }

        /// <summary>
        /// Execute operation
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {

            log.LogParameters("LoadUserAdminFormProcessor", requestInfo);

            // The as-cast gives null for a request of any other type, and that null is what the
            // method returns.
            UserAdminFormRequestInfo request = requestInfo as UserAdminFormRequestInfo;

            log.LogReturnValue("LoadUserAdminFormProcessor", requestInfo);

            return request;
        }
    }
}
