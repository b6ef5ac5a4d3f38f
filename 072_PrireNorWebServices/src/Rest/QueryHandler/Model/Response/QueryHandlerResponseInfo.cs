/*
 * Holds the result of one query handler action. The controller creates one per request and fills
 * only what its action needs: ResultHandler for entity queries, CasesResult as well for case
 * searches and headers, KeyValue for internal and suggest data, and AnalysisCasesData for
 * getCases. Unfilled members stay null, and the renderer reads only the member its action set.
 */
using System.Collections;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Web.Services.Rest.Base;
using PrireNor.WFES.Query;


namespace PrireNor.Web.Services.Rest.QueryHandler.Model.Response
{
    /// <summary>
    /// Response class for Query
    /// </summary>
    public class QueryHandlerResponseInfo : IResponseInfo
    {
        #region Properties
        /// <summary>
        /// ResultHandler
        /// </summary>
        private QueryResultsHandler resultHandler;
        /// <summary>
        /// Render sets CurrentPageNumber on this handler before reading page data.
        /// </summary>
        public QueryResultsHandler ResultHandler
        {
            get { return resultHandler; }
            set { resultHandler = value; }
        }
        /// <summary>
        /// CasesResult
        /// </summary>
        private Cases _casesResult;
        public Cases CasesResult
        {
            get { return _casesResult; }
            set { _casesResult = value; }
        }
        /// <summary>
        /// QueryObject
        /// </summary>
        private List<QueryObject> _queryObject;
        public List<QueryObject> QueryObject
        {
            get { return _queryObject; }
            set { _queryObject = value; }
        }

        /// <summary>
        /// Key values object
        /// </summary>
        private Hashtable _keyValue;
        /// <summary>
        /// Key-value pairs from GetInternalData, serialized as they are.
        /// </summary>
        public Hashtable KeyValue
        {
            get { return _keyValue; }
            set { _keyValue = value; }
        }
        /// <summary>
        /// Analisys cases Response
        /// </summary>
        public bool Response { get; set; }

        /// <summary>
        /// AnalisysCasesResponse
        /// </summary>
        private AnalysisCasesData _analysisCasesData;
        /// <summary>
        /// Result of the facade's GetCases call, serialized with a null second argument.
        /// </summary>
        public AnalysisCasesData AnalysisCasesData
        {
            get { return _analysisCasesData; }
            set { _analysisCasesData = value; }

        }
        #endregion


    }
}
