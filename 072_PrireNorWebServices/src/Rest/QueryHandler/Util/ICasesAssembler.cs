/*
 * Builds case value objects from a QueryResultsHandler, either as paged Cases or as
 * AnalysisCasesData driven by PaginationInfo. Being internal, it is visible only inside its own
 * assembly.
 */
using PrireNor.Authentication;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using System.Data;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.QueryHandler.Util
{
    internal interface ICasesAssembler
    {
        /// <summary>
        /// GetCases2 below has exactly this signature, so the two are told apart only by name.
        /// </summary>
        Cases GetCases(CCredential credential, QueryResultsHandler handler, string taskState, int idWorkflow, int page, int pageSize);
        /// <summary>
        /// Reads headers from a DataSet alone and takes no credential.
        /// </summary>
        Cases GetHeaders(DataSet ds);
        AnalysisCasesData GetCases(CCredential credential, QueryResultsHandler handler, PaginationInfo pagInfo);
        AnalysisCasesData GetCases(CCredential credential, QueryResultsHandler handler, PaginationInfo pagInfo, string orderField, int orderType);
        Cases GetCases2(CCredential credential, QueryResultsHandler handler, string taskState, int idWorkflow, int page, int pageSize);
    }
}
