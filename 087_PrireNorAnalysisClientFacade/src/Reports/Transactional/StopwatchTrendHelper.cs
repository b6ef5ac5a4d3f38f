/*
 * Collects query parameters and then runs a single query against the default ODS data provider.
 * GetDataFromQuery adds every collected parameter, in insertion order, to a freshly opened
 * provider and returns the table named "data" from the result. The provider is disposed when the
 * call ends.
 */
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopwatchTrendHelper
    {
        private readonly string _query;
        private readonly List<QueryParam> _params;

        public StopwatchTrendHelper(string query)
        {
            _query = query;
            _params = new List<QueryParam>();
        }

        /// <summary>
        /// Parameters accumulate across calls, and none are removed, so each later GetDataFromQuery
        /// sends all of them again.
        /// </summary>
        public void AddParam(QueryParam param)
        {
            _params.Add(param);
        }

        /// <summary>
        /// A new provider is opened for each call. The parameters are bound before RunQuery so that
        /// the query can reference their names.
        /// </summary>
        public DataTable GetDataFromQuery()
        {
            using (var helper = PrireNor.WFES.Query.DA.Ods.OdsDataProviderUtils.GetOdsDataProvider(Prirenor.DA.Defs.EOdsType.Default, Prirenor.DA.CConfiguration.DefaultConfiguration))
            {
                foreach (var param in _params)
                {
                    helper.AddParameter(param.Name, param.DataType, param.Size, param.Value);
                }

                var result = helper.RunQuery(_query, "data");
                return result.Tables["data"];
            }
        }
    }
}
