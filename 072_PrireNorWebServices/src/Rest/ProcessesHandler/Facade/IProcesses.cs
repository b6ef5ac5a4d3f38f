using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using System.Collections.Generic;
using System.Data.Common;
using System.Web;
using PrireNor.WFES.Query.Facade;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    /// <summary>
    /// Internal worker behind the process listings. Unlike the public facade, it takes the
    /// credential explicitly.
    /// </summary>
    internal interface IProcesses
    {
        /// <summary>
        /// The last two parameters are optional and default to null, so callers may omit the filter
        /// fields and the query definition.
        /// </summary>
        ReturnVO GetCustomizedObjects(HttpContext context, string paramName, int id, CCredential credential, int page, int pageSize, string taskState, string orderField, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, List<int> idTasks, List<string> filterField = null, QueryDefinition def = null);

        /// <summary>
        /// Pass true in loadDummyAppForAdhocProcess to include a placeholder application for ad hoc
        /// processes.
        /// </summary>
        List<CApplicationVO> GetApplications(ICredential credential, bool loadDummyAppForAdhocProcess = false);

        /// <summary>
        /// Returns the case ids in a simple smart folder, narrowed by task state name and workflow.
        /// </summary>
        List<int> GetListCasesByFolder(HttpContext context, CCredential credential, int idSimpleSmartFolderParam, string taskStateName, int idWorkFlow);

        /// <summary>
        /// Gets the standard columns parameters
        /// </summary>
        /// <returns></returns>
        List<string> GetStandardParams();

        /// <summary>
        /// Gets the customized columns data from the database
        /// </summary>
        /// <returns></returns>
        CustomizedColumnsData GetCustomizedColumnsData(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize,
            string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice);

        /// <summary>
        /// Gets the customized columns metadata from the database
        /// </summary>
        /// <param name="context"></param>
        /// <param name="credential"></param>
        /// <param name="idWFClass"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="isForSmartFolderColumns"></param>
        /// <param name="idWorkFlow"></param>
        /// <returns></returns>
        CustomizedColumnsMetadataVO GetCustomizedColumnsMetadata(HttpContext context, ICredential credential, int idWFClass, int page, int pageSize, bool isForSmartFolderColumns, int idWorkFlow);

        /// <summary>
        /// Gets the customized columns data info from the database
        /// </summary>
        /// <param name="context"></param>
        /// <param name="credential"></param>
        /// <param name="idWFClass"></param>
        /// <param name="taskState"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="orderFieldName"></param>
        /// <param name="order"></param>
        /// <param name="group"></param>
        /// <param name="orderType"></param>
        /// <param name="onlyFavorites"></param>
        /// <param name="idWorkFlow"></param>
        /// <param name="idCase"></param>
        /// <param name="radNumber"></param>
        /// <param name="isMobileDevice"></param>
        /// <returns></returns>
        CustomizedColumnsDataInfo GetCustomizedColumnsDataInfo(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice);

        /// <summary>
        /// A null in any nullable filter means that filter is not applied. allUsersWorkItems widens
        /// the result beyond the caller's own work items.
        /// </summary>
        string GetActivitiesAsJson(HttpContext context, CCredential credential, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, bool? mobileDevice, int? idWfClass, string taskStateColor, int page, int pageSize, int? idCase, bool allUsersWorkItems, string orderField, string order, string orderType);

        /// <summary>
        /// Gets inbox data
        /// </summary>
        /// <param name="context"></param>
        /// <param name="credential"></param>
        /// <param name="idWFClass"></param>
        /// <param name="taskState"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="orderFieldName"></param>
        /// <param name="order"></param>
        /// <param name="group"></param>
        /// <param name="orderType"></param>
        /// <param name="onlyFavorites"></param>
        /// <param name="idWorkFlow"></param>
        /// <param name="idCase"></param>
        /// <param name="radNumber"></param>
        /// <param name="isMobileDevice"></param>
        /// <returns></returns>
        CustomizedColumnsData GetInboxData(HttpContext context, CCredential credential, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice);
    }
}
