/*
 * Creates the response builder for a plain form request; it has no switch, so each call returns a
 * new RefreshFormResponseBuilder for the given request and traces both.
 */
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.Model.Request;
using Prirenor.Settings;

namespace PrireNor.Render.JQuery.Model.Response
{
    public class FormResponseBuilderFactory
    {
        private static readonly RenderTrace _log = new RenderTrace(typeof(FormResponseBuilderFactory));
        public static AbstractResponseBuilder GetFormResponseBuilder(RequestInfo requestInfo)
        {
            _log.LogParameters("GetFormResponseBuilder", requestInfo);
            AbstractResponseBuilder returnBuilder = null;
            returnBuilder = new RefreshFormResponseBuilder(requestInfo);
            _log.LogReturnValue("GetFormResponseBuilder", returnBuilder);
            return returnBuilder;
        }
    }
}
