/*
 * Declares a single entry point that turns request details into an abstract response.
 */
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Request;

namespace PrireNor.Render.JQuery.Model
{
    public interface ProcessRequestFacade
    {
        AbstractResponseInfo ProcessRequest(RequestInfo requestInfo);
    }
}
