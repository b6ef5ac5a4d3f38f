namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.PAL;
    using PrireNor.Web.Interfaces.ScopeMapping;
    using PrireNor.Defs.WFES;
    using PrireNor.WFES;
    using PrireNor.Web.Interfaces.Entities.Model;
    using Newtonsoft.Json;
    using PrireNor.Web.Interfaces.PAL;
    using Prirenor.Injection;

    public class UpdateDataContextToEmptyProcessor : ActionHandler
    {
        /// <summary>
        ///     Process the action for this current request info.
        /// </summary>
        /// <param name="requestInfo">
        ///     Request info
        /// </param>
        /// <returns>
        ///     New request info image.
        /// </returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            // Replaces the data context with an empty one, so later steps read no values from the
            // previous data.
            requestInfo.RequestContext.CurrentScopeContext.DataContext = new EmptyXPathable();
            return requestInfo;
        }
    }
}
