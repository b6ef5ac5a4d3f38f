/*
 * Passes every request through unchanged, for actions that need no processing.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.Render.JQuery.Model.Request;

    public class EmptyProcessor : IActionHandler
    {
        public RequestInfo HandleRequest(RequestInfo requestInfo)
        {
            return requestInfo;
        }
    }
}
