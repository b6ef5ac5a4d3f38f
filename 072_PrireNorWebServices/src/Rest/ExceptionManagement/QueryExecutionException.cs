/*
 * Signals query execution failures under the QUERY_EXECUTION_ERROR code string.
 */
namespace PrireNor.Web.Services.Rest.ExceptionManagement
{
    class QueryExecutionException : JSONException
    {
        public QueryExecutionException(string message) : base(message, "QUERY_EXECUTION_ERROR") { }
    }
}
