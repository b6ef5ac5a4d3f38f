using Prirenor.UtilCommon.JSON;

using System.Collections;

namespace PrireNor.UI.AJAX.Action.GraphicAnalysis
{
    /// <summary>
    /// Handler that returns the data of one dimension from a cached analysis, addressed by the
    /// cache key and dimension name sent by the client.
    /// </summary>
    public class GetDimensionDataAction : AJAXAction
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GetDimensionDataAction"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public GetDimensionDataAction(PrireNor.UI.WFBase.CSite context) : base(context)
        {
        }

        /// <summary>
        /// Executes an action
        /// <para>Ajax receives htParams with the request variables</para>
        /// </summary>
        /// <param name="htParams">Hashtable with the request variables</param>
        /// <returns>
        /// JSON Object 
        /// </returns>
        public override JSONObject execute(Hashtable htParams)
        {

            string sCacheKey;
            string sDimension;
            if (htParams["h_CacheKey"] != null)
            {
                sCacheKey = htParams["h_CacheKey"].ToString();
                // Commas in the incoming key become '&', so the client sends the key's separators
                // as commas and the cache is looked up with '&'. For example "a=1,b=2" becomes
                // "a=1&b=2".
                sCacheKey = sCacheKey.Replace(',', '&');
                sDimension = htParams["h_Dimension"].ToString();
                // An acute accent in the dimension name becomes an ASCII apostrophe before the
                // lookup.
                sDimension = sDimension.Replace('´', '\'');

            }
            else
            {
                // With no cache key the handler returns null and not an empty JSON object.
                return null;
            }

            return new PrireNor.UI.Analysis.DataAnalyzer.JSONAssembler(new PrireNor.UI.Analysis.DataAnalyzer.DataAnalyzerUtil()).GetDataDimensionAsJSON(sDimension, sCacheKey, context);

        }
    }
}
