/*
 * Declares the query operations behind the REST query handler. They run a QueryDefinition against
 * entities or cases, return paged case lists and column headers, list saved queries and query-form
 * nodes, and run query-form searches whose results come back as responses or Excel streams. Every
 * member takes a caller credential except the two GetInternalData overloads, which are keyed by
 * application id instead. Some members ask for the concrete CCredential rather than ICredential.
 */
using PrireNor.Analysis.ClientFacade.Reports;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.Forms.Model;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.WFES.Query.Facade;
using Prirenor.UtilCommon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Services.Rest.QueryHandler.Facade
{
    public interface IQueryHandlerFacade
    {
        /// <summary>
        /// Has the same parameters and return type as SearchEntities, so callers choose between
        /// them by name alone.
        /// </summary>
        QueryResultsHandler QueryEntities(ICredential credential, QueryDefinition queryDefinition);
        /// <summary>
        /// Unlike SearchCases, this takes a custom-folder flag and a task state colour, and it puts
        /// idWorkflow after the paging values.
        /// </summary>
        CaseResponse SearchCasesForRender(CCredential credential, QueryDefinition queryDefinition, bool isCustomFolder, int idWorkflow, string taskStateColor, int page, int pageSize);
        QueryResultsHandler SearchEntities(ICredential credential, QueryDefinition queryDefinition);
        CaseResponse SearchCases(CCredential credential, QueryDefinition queryDefinition, int page, int pageSize, int idWorkflow, string taskState);
        CaseResponse GetColumnsHeaders(ICredential credential, QueryDefinition queryDefinition);
        /// <summary>
        /// The unMigrated flag defaults to false when it is left out.
        /// </summary>
        List<QueryObject> GetQuerys(ICredential credential, bool unMigrated = false);
        /// <summary>
        /// The two overloads differ in how they pick the data: by an InternaDataType value here, or
        /// by an attribute id and filter text below.
        /// </summary>
        Hashtable GetInternalData(QueryHandler.Controller.InternaDataType internalDataType, int idApp);
        Hashtable GetInternalData(int idAttrib, int idApp, string filter);
        AnalysisCasesData GetCases(CCredential credential, QueryDefinition queryDefinition, PaginationInfo pagInfo, bool eventsAsTasks, string orderField, int orderType);
        DeleteCubeActionDummyResponse DeleteCube(ICredential credential, int idCube);
        AnalysisCasesData GetCasesByOrganization(CCredential credential, string roles, string skills, string locations);
        PaginationInfo GetTotalCasesByOrganization(CCredential credential, string roles, string skills, string locations);
        /// <summary>
        /// With exactly nine arguments this overload binds, because the other one would need its
        /// trailing defaults filled in.
        /// </summary>
        QueryFormResponse Search(ICredential credential, System.Guid queryFormGuid, int pageSize, int pageNumber, System.Guid entityGuid, string type, bool includeAllUsers, string parameters, bool onlyLocalResults = false);
        QueryFormResponse Search(ICredential credential, System.Guid queryFormGuid, int pageSize, int pageNumber, System.Guid entityGuid, string type, bool includeAllUsers, string parameters, bool onlyLocalResults = false, bool includeRecompileOption = false, bool showDisabledInstances = false);
        ExcelStream SearchToExcel(ICredential credential, System.Guid entityGuid, string type, bool includeAllUsers, string parameters);
        /// <summary>
        /// Differs from the previous overload only by the leading queryFormGuid.
        /// </summary>
        ExcelStream SearchToExcel(ICredential credential, System.Guid queryFormGuid, System.Guid entityGuid, string type, bool includeAllUsers, string parameters);
        List<Node> GetQueryList(ICredential credential);
        List<Node> GetQueriesByType(ICredential credential, Prirenor.MD.Services.QueryForm.Entities.QueryFormType type);
    }
}
