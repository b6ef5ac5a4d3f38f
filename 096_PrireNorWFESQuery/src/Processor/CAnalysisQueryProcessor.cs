using System;
using System.Collections.Specialized;
using System.Data;

using PrireNor.Authentication;
using PrireNor.Defs;

namespace PrireNor.WFES.Query.Processor
{
    /// <summary>
    /// Class to support queries for analysis contents
    /// </summary>
    internal class CAnalysisQueryProcessor : CCasesQueryProcessor
    {
        public CAnalysisQueryProcessor(IBLAuthorization oBLAuthorization, CCredential oUser, System.Globalization.CultureInfo currentUICulture, System.Globalization.CultureInfo currencyCulture) :
            base(oBLAuthorization, oUser, currentUICulture, currencyCulture)
        {
        }

        /// <summary>
        /// Prepares the analysis query settings and returns an empty data set.
        /// </summary>
        /// <param name="querySettings"></param>
        /// <param name="nvKeyValuesList"></param>
        /// <returns></returns>
        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            // The cast assumes that GetQuerySettings returns a CWorkItemQuery; anything else
            // throws InvalidCastException.
            var wiQuerySettings = (CWorkItemQuery)GetQuerySettings();
            querySettings = wiQuerySettings;

            // only get data from taskstate property
            wiQuerySettings.TaskState.OutputOrder = 1;
            // Defaults to page 1 when "pag" is missing. A value that is not numeric throws
            // FormatException.
            wiQuerySettings.Page = nvKeyValuesList["pag"] != null ? Convert.ToInt32(nvKeyValuesList["pag"]) : 1;
            wiQuerySettings.PageSize = 10;

            // Only the settings in querySettings are produced; no rows are returned.
            return new DataSet();
        }
    }
}
