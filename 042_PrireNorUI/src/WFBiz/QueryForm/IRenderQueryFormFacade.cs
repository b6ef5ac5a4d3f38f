/*
 * Declares query-form rendering operations: building a render URL for one user's stored query in a
 * given UI culture, and fetching a parameter collection by cache key.
 */
using System.Collections.Specialized;
using System.Web;
using System.Resources;
using System.Globalization;

using PrireNor.UI.Util;
using PrireNor.UI.Controls;
using PrireNor.PAL;

namespace PrireNor.UI.WFBiz.QueryForm
{ 
    public interface IRenderQueryFormFacade
    {
        string GetStoredQueryRenderURL(int idStoredQuery, int idUser, System.Globalization.CultureInfo currentUICulture);
        NameValueCollection GetNameValueCollectionFromKey(string sCacheKey);
    }
}
