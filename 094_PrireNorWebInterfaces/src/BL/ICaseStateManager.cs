using PrireNor.Defs;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.Web.Interfaces.Process.Models;
using PrireNor.WFES.Query;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Interfaces.BL
{
    /// <summary>
    /// Reads case and activity state for the signed-in user, either as objects or as JSON.
    /// </summary>
    public interface ICaseStateManager
    {
        /// <summary>
        /// Gets my case data.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="paramsVO">The parameters vo.</param>
        /// <returns></returns>
        CollectionsDataFiltered GetMyCaseData(ICredential credential, CaseStateParamsVO paramsVO);

        /// <summary>
        /// Gets the assignees and events of the specified cases
        /// </summary>
        /// <param name="credential">User credentials</param>
        /// <param name="idCases">The ids for Cases</param>
        /// <returns>
        /// List of users and events avoiding duplicates
        /// </returns>
        List<AssigneesAndEventsVO> AssigneesAndEvents(ICredential credential, string idCases);

        /// <summary>
        /// Gets the events by activity.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <returns>list of EventInfo</returns>
        List<EventInfo> GetEvents(ICredential credential, int idCase);

        /// <summary>
        /// Gets the users avoiding duplicates from my case
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="caseId">The case identifier.</param>
        /// <returns></returns>
        AssigneesAndEventsVO GetUsers(ICredential credential, int caseId);

        /// <summary>
        /// Gets the cases by entity guid sorrugateKey list.
        /// </summary>
        /// <param name="ids">The ids.</param>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        IList<EntityIds> GetCasesBySurrogatedKeys(IList<EntityIds> ids, ICredential credential);

        /// <summary>
        /// Gets the activities as json.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <param name="expirationDateMin">The expiration date minimum.</param>
        /// <param name="expirationDateMax">The expiration date maximum.</param>
        /// <param name="isFavorite">if set to <c>true</c> [is favorite].</param>
        /// <param name="idWfClass">The id work flow class.</param>
        /// <param name="taskStateColor">The task state color.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="allUsersWorkItems">if set to <c>true</c> includes the work items of all users.</param>
        /// <returns></returns>
        string GetActivitiesAsJson(ICredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase = null, bool allUsersWorkItems = false);

        /// <summary>
        /// Gets the MyCases as JSON format
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="radNumber">The radication number.</param>
        /// <param name="expirationDateMin">The expiration date minimum.</param>
        /// <param name="expirationDateMax">The expiration date maximum.</param>
        /// <param name="isFavorite">Deppends if its favorite.</param>
        /// <param name="idWfClass">The WorkflowClass identifier.</param>
        /// <param name="taskStateColor">The task state color.</param>
        /// <param name="page">Actual page.</param>
        /// <param name="pageSize">Number of records to show.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="CasesOnlyForOData">If the consult comes from an OData service</param>
        /// <returns>
        /// List of Cases in JSON
        /// </returns>
        string GetCasesAsJson(ICredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase = null, bool CasesOnlyForOData = false);

        /// <summary>
        /// Find Cases
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="queryDefinition">The filter definition.</param>
        /// <returns>
        /// List of Cases in JSON
        /// </returns>
        string GetCasesAsJson(ICredential credential, QueryDefinition queryDefinition);

        /// <summary>
        /// Get Cases by filter definition
        /// </summary>
        /// <param name="credential">The user credential.</param>
        /// <param name="queryType">The QueryType</param>
        /// <param name="def">The filter definition.</param>
        /// <returns>
        /// List of Cases  
        /// </returns>
        QueryResultsHandler GetCases(ICredential credential, EQueryClass queryType, QueryDefinition def);

        /// <summary>
        /// Gets the offline cases as json.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        string GetOfflineCasesAsJson(ICredential credential);
    }
}
