/*
 * Picks the response builder for an entity form request: a RefreshEntityFormResponseBuilder when
 * the static isRefreshActionEnabled flag is set, an EntityFormResponseBuilder otherwise, and
 * traces the request and the chosen builder.
 */
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.Model.Request;
using Prirenor.Settings;

namespace PrireNor.Render.JQuery.Model.Response
{
    /// <summary>
    /// this class is responsible for creat a specific builder for entity forms
    /// UIRefresh: if exits uses RefreshEntityFormResponseBuilder instead of EntityFormResponseBuilder
    /// </summary>
    public class EntityFormResponseBuilderFactory
    {
        /// <summary>
        /// Starts true only when the REFRESH_ACTION setting is exactly "1"; being static, any value
        /// assigned later is seen by every following call.
        /// </summary>
        private static bool isRefreshActionEnabled = CSettingsFactory.Settings["REFRESH_ACTION"] == "1";
        private static readonly RenderTrace _log = new RenderTrace(typeof(EntityFormResponseBuilderFactory));

        public static AbstractResponseBuilder GetEntityFormResponseBuilder(
            RequestInfo requestInfo)
        {
            _log.LogParameters("GetEntityFormResponseBuilder", requestInfo);
            AbstractResponseBuilder returnBuilder = null;
            isRefreshActionEnabled = true;
            if (isRefreshActionEnabled)
            {
                returnBuilder = new RefreshEntityFormResponseBuilder(requestInfo);
            }
            else
            {
                returnBuilder = new EntityFormResponseBuilder(requestInfo);
            }
            _log.LogReturnValue("GetEntityFormResponseBuilder", returnBuilder);
            return returnBuilder;
        }
    }
}
