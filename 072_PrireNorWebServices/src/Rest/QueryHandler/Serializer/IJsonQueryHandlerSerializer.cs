/*
 * Turns query handler results into JSONObject values for the REST responses. Most members are
 * Serialize overloads, and the compiler picks one from the argument's static type.
 */
using Prirenor.UtilCommon.JSON;
using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.QueryHandler.Serializer
{
    public interface IJsonQueryHandlerSerializer
    {
        /// <summary>
        /// Takes the request info alongside the handler, so the request's details are available
        /// when the response is built.
        /// </summary>
        JSONObject CreateQueryEntitiesResponse(PrireNor.WFES.Query.QueryResultsHandler handler, Model.Request.QueryHandlerRequestInfo requestInfo);
        /// <summary>
        /// Returns object rather than JSONObject, so the caller gets whatever value the business
        /// key becomes.
        /// </summary>
        object GetJSONBusinessKey(PrireNor.WFES.Query.Facade.BusinessKeyVO businessKey);
        JSONObject Serialize(ValueObject.Cases casesResult, string taskState, double currentPageNumber, PrireNor.WFES.Query.Facade.QueryDefinition queryDefinition);
        JSONObject Serialize(Model.Response.QueryHandlerResponseInfo responseInfo, PrireNor.WFES.Query.Facade.QueryDefinition queryDefinition);
        JSONObject Serialize(List<ValueObject.ColumnsData> columnsData);
        JSONObject Serialize(Hashtable keyValue);
        /// <summary>
        /// The credential is optional and defaults to null.
        /// </summary>
        JSONObject Serialize(ValueObject.AnalysisCasesData analysisCasesData, Authentication.CCredential credential = null);
        JSONObject Serialize(List<Model.ValueObject.Node> result);
        JSONObject Serialize(Interfaces.Forms.Model.QueryFormResponse result, Authentication.CCredential credential = null);
        JSONObject Serialize(List<ValueObject.QueryObject> result);
    }
}
