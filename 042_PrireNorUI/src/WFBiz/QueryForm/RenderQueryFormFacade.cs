/*
 * Forwards stored-query render URL requests and cache-key lookups to a RenderQueryFormUtil created
 * on each call; the facade keeps no state between calls.
 */
using System.Collections.Specialized;
using System.Globalization;

namespace PrireNor.UI.WFBiz.QueryForm
{
    public class RenderQueryFormFacade : IRenderQueryFormFacade
    {
        public string GetStoredQueryRenderURL(int idStoredQuery, int idUser, CultureInfo currentUICulture)
        {
            var queryUtil = new RenderQueryFormUtil();
            return queryUtil.GetStoredQueryRenderURL(idStoredQuery, idUser, currentUICulture);
        }

        public NameValueCollection GetNameValueCollectionFromKey(string sCacheKey)
        {
            var queryUtil = new RenderQueryFormUtil();
            return queryUtil.GetNameValueCollectionFromKey(sCacheKey);
        }
    }
}
