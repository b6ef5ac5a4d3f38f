/*
 * Pairs a QueryResultsHandler with a Cases result so both can be returned together. The only
 * constructor takes both, neither is checked for null, and both can be replaced through public
 * setters.
 */
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.QueryHandler.ValueObject
{
    /// <summary>
    /// CaseResponse
    /// </summary>
    public class CaseResponse
    {
        private QueryResultsHandler _resultHandler;
        private Cases _casesList;

        public QueryResultsHandler ResultHandler
        {
            get { return _resultHandler; }
            set { _resultHandler = value; }
        }

        public Cases CasesList
        {
            get { return _casesList; }
            set { _casesList = value; }
        }

        public CaseResponse(QueryResultsHandler resultHandler, Cases casesList)
        {
            ResultHandler = resultHandler;
            CasesList = casesList;
        }
    }
}
