/*
 * A serializable value object that pairs a data analyzer query description with a key for that
 * query. HandlerVOAssembler fills both, either from a cache key or from a request's JSON.
 */
using PrireNor.UI.Analysis.DataAnalyzer.VO;
using System;

namespace PrireNor.Web.Services.Rest.GraphicAnalysisHandler.Model.ValueObject
{
    [Serializable]
    public class GraphicalAnalysisData
    {
        /// <summary>
        /// Starts as an empty query object, so the getter returns non-null unless null is assigned.
        /// </summary>
        private DataAnalyzerQueryInformation dataAnalyzerInformation = new DataAnalyzerQueryInformation();
        /// <summary>
        /// Information of the data analyzer query requested
        /// </summary>
        public DataAnalyzerQueryInformation DataAnalyzerInformation
        {
            get { return dataAnalyzerInformation; }
            set { dataAnalyzerInformation = value; }
        }

        private string _queryKey;
        public string QueryKey
        {
            get
            {
                return _queryKey;
            }
            set
            {
                _queryKey = value;
            }
        }

    }
}
