/*
 * Declares the processes handler contract, most of it taking the current HttpContext: process
 * trees, applications and their processes, versions and tasks, duration changes, starting
 * processes, start-form checks, and customized-column, activity and inbox data. Several calls come
 * as overload pairs that differ by one extra parameter.
 */
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    public interface IProcessesHandlerFacade
    {
        /// <summary>
        /// Gets all processes
        /// </summary>
        /// <param name="context"></param>
        /// <param name="idWorkFlow"></param>
        /// <returns></returns>
        Proccesses GetAllProcesses(HttpContext context, string taskState, bool onlyFavorites, int idFolder, int idSimpleSmartFolder, int idWorkFlow, bool myActivities, bool isMobileDevice);

        /// <summary>
        /// The credential defaults to null, so callers may leave it out.
        /// </summary>
        CategoriesData GetProcessesTree(HttpContext context, int idApp, int idCategory, bool onlyProcess, bool isMobileDevice, ICredential credential = null);

        List<WFClassInfo> GetRecentProcesses(HttpContext context, int decreasePercent, int numberOfProcess, bool onlyLastProcesses, bool mobileDevice);

        CasesList GetCases(HttpContext context, int page, int pageSize, int numberOfFields, int idWfClass);

        Guid GetSummaryForm(int idWorkFlow);

        List<CApplicationVO> GetApplications(HttpContext context);

        List<CWorkflowClassVO> GetProcessList();

        List<CWorkflowClassVO> GetApplicationProcesses(HttpContext context, int idApplication);

        VersionVO GetProcessVersion(HttpContext context, int IdWFClass);

        /// <summary>
        /// This overload adds isMobileDevice; the next one takes only the class id and version.
        /// </summary>
        List<TasksInfoVO> GetProcessTasks(HttpContext context, int idWFClass, string version, bool isMobileDevice);

        List<TasksInfoVO> GetProcessTasks(HttpContext context, int idWFClass, string version);

        /// <summary>
        /// Each workflow class comes back as a string-to-string dictionary.
        /// </summary>
        List<Dictionary<string, string>> WorkflowClasses();

        List<Prirenor.BusinessEntities.Processes.Task> GetTasksByWorkflow(int idWorkflow);

        /// <summary>
        /// Both duration setters take the new duration as an int and return the updated workflow or
        /// task.
        /// </summary>
        Workflow ModifyProcessDuration(int idWorkflow, int newDuration);

        Prirenor.BusinessEntities.Processes.Task ModifyTaskDuration(int idTask, int newDuration);

        /// <summary>
        /// Returns applications mapped to their category lists, with removeOnlineItems passed
        /// through as a flag.
        /// </summary>
        Dictionary<ApplicationInfoVO, List<CategoryInfo>> OfflineProcessTree(HttpContext context, bool removeOnlineItems);

        StartedProcess StartProcess(HttpContext context, int idProcess, string entitiesContext, int idParentCase);

        /// <summary>
        /// Same as the previous overload plus an organization id; both take the entity context as a
        /// string and a parent case id.
        /// </summary>
        StartedProcess StartProcess(HttpContext context, int idProcess, string entitiesContext, int idParentCase, int idOrganization);

        /// <summary>
        /// Gets all available WfClass of the user connected
        /// </summary>
        /// <returns></returns>
        ArrayList GetWfClassAuthorized(CCredential credential);

        /// <summary>
        /// Keyed by workflow class GUID, while most other lookups here use integer ids.
        /// </summary>
        bool HasStartForm(Guid guidWfClass);

        /// <summary>
        /// Takes paging, ordering, grouping and filter arguments; GetCustomizedColumnsDataInfo and
        /// GetInboxData take this same parameter list.
        /// </summary>
        CustomizedColumnsData GetCustomizedColumnsData(HttpContext context, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice);

        CustomizedColumnsDataInfo GetCustomizedColumnsDataInfo(HttpContext context, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkflow, int idCase, string radNumber, bool isMobileDevice);

        /// <summary>
        /// idCase defaults to null and allUsersWorkItems to false, so both can be left out; the
        /// result is returned as a string.
        /// </summary>
        string GetActivitiesAsJson(HttpContext context, string radNumber, string expirationDateMin, string expirationDateMax, bool? isFavorite, bool? mobileDevice, int? idWfClass, string taskStateColor, int page, int pageSize, string orderField, string order, string orderType, int? idCase = null, bool allUsersWorkItems = false);

        CustomizedColumnsData GetInboxData(HttpContext context, int idWFClass, string taskState, int page, int pageSize, string orderFieldName, string order, string group, string orderType, bool onlyFavorites, int idWorkFlow, int idCase, string radNumber, bool isMobileDevice);
    }
}
