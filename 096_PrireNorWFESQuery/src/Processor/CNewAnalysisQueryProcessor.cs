/*
 * Sets up work-item query settings for the new analysis view and returns them through the out
 * parameter: tasks are ordered by state in ascending order, the page comes from the request, and
 * each page holds ten rows. The returned DataSet is new and empty.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;

using ETypeOrder = PrireNor.Defs.EOrderAttributeDirection;

using Prirenor.DA;
using PrireNor.Defs;
using Prirenor.Expression;
using PrireNor.Resources;
using PrireNor.Rules;

using PrireNor.WFES.Query;

namespace PrireNor.WFES.Query.Processor
{
    class CNewAnalysisQueryProcessor : CCasesQueryProcessor
    {
        public CNewAnalysisQueryProcessor(IBLAuthorization oBLAuthorization, PrireNor.Authentication.CCredential oUser, CultureInfo currentUICulture, CultureInfo currencyCulture)
            : base(oBLAuthorization, oUser, currentUICulture, currencyCulture)
        {
        }

        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            CWorkItemQuery querySettings_temp = (CWorkItemQuery) (GetQuerySettings());
            querySettings = querySettings_temp;
            querySettings_temp.TaskState.OutputOrder = (short)ETypeOrder.ASC;
            // A missing "pag" key gives page 1, and "pag"="3" gives page 3. A non-numeric value
            // makes Convert.ToInt32 throw a FormatException.
            querySettings_temp.Page = nvKeyValuesList["pag"] != null ? Convert.ToInt32(nvKeyValuesList["pag"]) : 1;
            querySettings_temp.PageSize = 10;
            return new DataSet();
        }
    }
}
