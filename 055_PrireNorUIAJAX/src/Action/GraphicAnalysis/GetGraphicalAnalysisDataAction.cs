using Prirenor.UtilCommon.JSON;

using System.Collections;

namespace PrireNor.UI.AJAX.Action.GraphicAnalysis
{
    /// <summary>
    /// Handler that returns chart data for the chosen dimensions and measures, narrowed by any
    /// dimension filters in the request.
    /// </summary>
    public class GetGraphicalAnalysisDataAction : AJAXAction
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GetGraphicalAnalysisDataAction"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public GetGraphicalAnalysisDataAction(PrireNor.UI.WFBase.CSite context) : base(context)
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
            var dimensions = htParams["h_Dimensions"].ToString();
            var measures = htParams["h_Measures"].ToString();
            var sCacheKey = htParams["h_CacheKey"].ToString();
            // Commas in the key become '&', the same mapping the dimension handler uses.
            sCacheKey = sCacheKey.Replace(',', '&');
            string filters = "";
            // Every request key that starts with "h_dimensionfilter_" and has a non-null value
            // becomes one "name=value" pair in a query-string style list. Hashtable order is not
            // fixed, so the order of the pairs can vary between requests.
            foreach (string key in htParams.Keys)
            {
                if (key.StartsWith("h_dimensionfilter_") && htParams[key] != null)
                    filters += key + "=" + htParams[key] + "&";
            }
            // With no filters the string stays empty. Otherwise the trailing '&' is cut, so
            // "f1=a&f2=b&" becomes "f1=a&f2=b".
            if (filters.Length > 0)
            {
                //remove last &
                filters = filters.Substring(0, filters.Length - 1);
            }

            return new PrireNor.UI.Analysis.DataAnalyzer.CDataAnalyzerControl(this.context).GetGraphicalAnalysisData(sCacheKey, dimensions, measures, filters);

        }
    }
}
