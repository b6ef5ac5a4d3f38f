using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;

using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.Interfaces.Jobs;
using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;

namespace PrireNor.Web.Services.Rest.CaseHandler.Facade
{
    /// <summary>
    /// Facade for reading and changing cases, work items, logs, asynchronous executions and RPA
    /// jobs.
    /// </summary>
    public interface ICaseHandlerFacade
    {
        #region Get Methods

        /// <summary>
        /// Overload that finds the case by numeric id; the next one uses its GUID with the same
        /// flags.
        /// </summary>
        CaseSummary GetCaseSummary(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventAsTasks, bool isMobileDevice, bool isAutoTesting);
        /// <summary>
        /// Same summary as the numeric-id overload, with the case found by GUID.
        /// </summary>
        CaseSummary GetCaseSummary(CCredential credential, Guid guid, bool onlyUserWorkItems, bool eventAsTasks, bool isMobileDevice, bool isAutoTesting);
        CaseTasks GetCaseTasks(CCredential credential, int idCase);
        /// <summary>
        /// isAutoTesting defaults to false, so existing callers keep the normal behaviour.
        /// </summary>
        CaseEvents GetCaseEvents(CCredential credential, int idCase, bool isAutoTesting = false);
        CaseSubprocesses GetCaseSubprocesses(CCredential credential, int idCase);
        /// <summary>
        /// preview defaults to false; set it to true to request a preview of the assignees.
        /// </summary>
        List<Assignee> GetCaseAssignees(CCredential credential, int idCase, bool preview = false);
        /// <summary>
        /// The activity and ad hoc task ids are optional and default to null, so callers can narrow
        /// the search only when they have them.
        /// </summary>
        List<Assignee> GetTaskAssignees(CCredential credential, int idCase, int idTask, Guid? idActivity = null, Guid? idAdhocTask = null, bool preview = false);
        /// <summary>
        /// The overloads below add filters in order. fromTask and fromWorkItemId set where the
        /// listing starts.
        /// </summary>
        WorkItems GetCurrentWorkItems(CCredential credential, int idCase);
        WorkItems GetCurrentWorkItems(CCredential credential, int idCase, bool onlyRunning, bool onlyUserWorkItems, bool isMobileDevice, int fromTask, long fromWorkItemId);
        /// <summary>
        /// This is the widest overload, and the only one that takes LoadCompleteSubprocessesInfo
        /// and isAutoTesting.
        /// </summary>
        WorkItems GetCurrentWorkItems(CCredential credential, int idCase, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId, bool LoadCompleteSubprocessesInfo, bool isAutoTesting);
        /// <summary>
        /// GUID overload. It has no subprocess or auto-testing flags.
        /// </summary>
        WorkItems GetCurrentWorkItems(CCredential credential, Guid guid, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId);
        /// <summary>
        /// Takes no credential, unlike most reads in this facade.
        /// </summary>
        CAsynchExecutionDTO GetAsynchExecutionState(int idCase, long idAsynchWorkitem);

        /// <summary>
        /// Create a new case and return the information of case as WorkItems object
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idWfClass">Processes definition identifier</param>
        /// <param name="defaultWeight">Case weight</param>
        /// <param name="caseDataText">Case data (JSON format) for entities attributes</param>
        /// <param name="idOrganization">Organization identifier</param>
        /// <returns>Returns a WorkItems object with the status of derived tasks</returns>
        WorkItems AddNewCase(CCredential credential, int idWfClass, int defaultWeight, string caseDataText, int idOrganization);

        /// <summary>
        /// Create a new case, assign context and return the information of case as WorkItems object
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idWfClass">Processes definition identifier</param>
        /// <param name="defaultWeight">Case weight</param>
        /// <param name="caseDataText">Case data (JSON format) for entities attributes</param>
        /// <param name="idOrganization">Organization identifier</param>
        /// <param name="entitiesContext">Entities Context data (JSON format) for entities attributes</param>
        /// <returns>Returns a WorkItems object with the status of derived tasks</returns>
        WorkItems AddNewCase(CCredential credential, int idWfClass, int defaultWeight, string caseDataText, int idOrganization, string entitiesContext, int idParentCase);

        /// <summary>
        /// Get the information of case activity log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseActivityPageInfo object with the details of entity log: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseActivityLogPageInfo GetCaseActivityLog(CCredential credential, int idCase, int idActualPage, int pageSize);

        /// <summary>
        /// Get the information of case activity detail log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idWorkitemFrom">Case workitem where the log detail begins</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseActivityDetailLogPageInfo object with the details of entity log: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseActivityDetailLogPageInfo GetCaseActivityDetailLog(CCredential credential, int idCase, long idWorkitemFrom, int idActualPage, int pageSize);

        /// <summary>
        /// Get the information of case entity log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseEntityPageInfo object with the details of entity log: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseEntityLogPageInfo GetCaseEntityLog(CCredential credential, int idCase, int idActualPage, int pageSize);

        /// <summary>
        /// Get the information of case entity detail log info
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idEntity">Entity identifier</param>
        /// <param name="userFullName">User full name</param>
        /// <param name="attribDisplayName">Attribute display name</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseEntityDetailLogPageInfo object with the details of entity log: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseEntityDetailLogPageInfo GetCaseEntityDetailLog(CCredential credential, int idCase, int idEntity, string userFullName, string attribDisplayName, int idActualPage, int pageSize);

        /// <summary>
        /// Get the information of case user log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseUserLogPageInfo object with the details of case user log -who made changes in case data-: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseUserLogPageInfo GetCaseUserLog(CCredential credential, int idCase, int idActualPage, int pageSize);

        /// <summary>
        /// Get the detailed info of user log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idUser">User identifier</param>
        /// <param name="entDisplayName">Display name in case user log: EntityName</param>
        /// <param name="attribDisplayName">Display column name</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns></returns>
        CaseUserDetailLogPageInfo GetCaseUserDetailLog(CCredential credential, int idCase, int idUser, string entDisplayName, string attribDisplayName, int idActualPage, int pageSize);

        /// <summary>
        /// Get the information of case admin log
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idActualPage">The current page we are viewing on the grid. It's necessary to calculate data pagination</param>
        /// <param name="pageSize">Page size. Is desired to know the page size that the user has</param>
        /// <returns>Return a CaseAdminLogPageInfo object with the details of entity log: Page Information, data pagination and a datatable to fill the grid</returns>
        CaseAdminLogPageInfo GetCaseAdminLog(CCredential credential, int idCase, int idActualPage, int pageSize);

        /// <summary>
        /// Get the Forms Render Version of a case
        /// </summary>
        /// <param name="credential">Credentials of logged user</param>
        /// <param name="idCase">Case identifier</param>
        /// <returns>Forms Render Version</returns>
        FormsRenderVersion GetCaseFormsRenderVersion(CCredential credential, int idCase);

        /// <summary>
        /// Get the Forms Render Version of a case
        /// </summary>
        /// <param name="credential">Credentials of logged user</param>
        /// <param name="guid">Guid of the case</param>
        /// <returns>Forms Render Version</returns>
        FormsRenderVersion GetCaseFormsRenderVersion(CCredential credential, Guid guid);

        /// <summary>
        /// Reassign cases
        /// </summary>
        /// <param name="credential">Credentials of logged user</param>
        /// <param name="users">Users</param>
        /// <param name="roles">Roles</param>
        /// <param name="skills">Skills</param>
        /// <param name="locations">Locations</param>
        /// <returns>Dictionary with succesful or failed process for each selected case</returns>
        Dictionary<int, bool> ReassignCases(ICredential credential, string users, string roles, string skills, string locations);

        /// <summary>
        /// Take ownership of the specified workitem.
        /// </summary>
        /// <param name="credential">Credential information.</param>
        /// <param name="idCase">Id case.</param>
        /// <param name="idWorkItem">Work item id.</param> 
        /// <returns></returns>

        ActivityResponse TakeOwnership(CCredential credential, int idCase, long idWorkItem);

        /// <summary>
        /// Determines whether the specified credential user can cancel case.
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="idWorkItem">Activities identifier</param>
        /// <returns>
        ///   <c>true</c> if [is user can cancel case] [the specified id case]; otherwise, <c>false</c>.
        /// </returns>
        bool UserCanCancelCase(ICredential credential, long idWorkItem);

        /// <summary>
        /// Gets the workitems options (ID, Color, Text)
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idWorkItem">Workitem identifier</param>
        /// <returns>List of options</returns>
        object TaskOptions(ICredential credential, int idCase, long idWorkItem);

        /// <summary>
        /// Release the activity.
        /// </summary>
        /// <param name="credential">Credential information.</param>
        /// <param name="idCase">Id case.</param>
        /// <param name="idWorkitem">Id workitem.</param> 
        /// <returns>The response data</returns>
        ActivityResponse ReleaseActivity(ICredential credential, int idCase, long idWorkitem);

        #endregion

        #region Post Methods

        /// <SUMMARY>
        /// Cancel a predefined list of cases
        /// </SUMMARY>
        /// <param name="credential">Credentials of logged user</param>
        /// <param name="idCaseList">List of cases to cancel</param>
        /// <param name="reason">Reason of cancelation</param>
        /// <returns>List of string with results</returns>
        List<Tuple<string, bool>> AbortCases(ICredential credential, List<int> idCaseList, string reason, List<int> failedCases = null);

        /// <SUMMARY>
        /// Cancel a case list using block-format filtering
        /// </SUMMARY>
        /// <param name="credential">Credentials of logged user</param>
        /// <param name="idProcess">Process whose cases are cancelled</param>
        /// <param name="reason">Reason of cancelation</param>
        void CancelCasesByBlocks(ICredential credential, string idProcess, string reason);

        /// <summary>
        /// Reassign cases for selected tasks with the same pending assignee
        /// </summary>
        /// <param name="credential">Credential</param>
        /// <param name="idCaseWIList">List of selected tasks by case. The key is a combination of idCase & idWorkItem, and the value is the target reassigment user</param>
        /// <param name="idNewUser">New assigned user</param>
        /// <param name="validateRequesterUser">Indicates if credential user must be validated against views</param>
        /// <returns></returns>
        Dictionary<string, bool> ReassignCases(ICredential credential, Dictionary<long, int> idCaseWIList, int idNewUser, bool validateRequesterUser);

        /// <summary>
        /// Retries the asynchronous execution
        /// </summary>
        /// <param name="credential">Credential for visualization and execution</param>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idWorkitem">Workitem identifier</param>
        /// <param name="idAsynchWorkitem">async workitem</param>
        /// <returns></returns>
        bool RetryNow(ICredential credential, int idCase, long idWorkitem, long idAsynchWorkitem);

        #endregion

        #region Asynchronous Methods

        /// <summary>
        /// Gets the asynchronous activities.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        AsynchronousActivityData GetAsyncActivities(CCredential credential, int page, int pageSize);

        /// <summary>
        /// Gets the asynchronous execution.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        CAsynchExecutionDTO getAsynchExecution(int idCase, long idWorkitem);

        /// <summary>
        /// This service method allows querying the log of an asynchronous execution.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <param name="idAsynchWorkitem">The id asynch workitem.</param>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <returns></returns>
        Tuple<List<AsynchWiretry>, Base.ValueObject.PaginationInfo> getAsynchExecutionLog(CCredential credential, int idCase, long idWorkitem, long idAsynchWorkitem, Base.ValueObject.PaginationInfo paginationInfo);

        /// <summary>
        /// Enable/disable asynchronous execution for a work item.
        /// </summary>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="idTask">The id task.</param>
        /// <returns></returns>
        bool EnableAsynchExecutions(int idWFClass, int idTask);

        /// <summary>
        /// Gets the asynchronous activities by task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        AsynchronousActivityData GetAsyncActivitiesByTask(CCredential credential, int page, int pageSize);

        /// <summary>
        /// Gets the asynchronous RPA jobs by task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        AsynchronousRpaJobData GetAsyncRpaJobsByTask(CCredential credential, int page, int pageSize);


        /// <summary>
        /// Gets the asynchronous RPA jobs by task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        AsynchronousRpaJobData GetAsyncRpaJobs(CCredential credential, int page, int pageSize);


        /// <summary>
        /// Gets the asynchronous RPA job scheduler.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        Dictionary<string, IJobSchedule> GetAsyncRpaJobScheduler(CCredential credential, int jobId);


        /// <summary>
        /// Gets the asynchronous RPA job steps.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        Dictionary<string, IJobStep> GetAsyncRpaJobSteps(CCredential credential, int jobId);


        /// <summary>
        /// Gets the asynchronous RPA job logs.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        DataTable GetAsyncRpaJobLogs(CCredential credential, int jobId);


        /// <summary>
        /// Updates the asynchronous RPA job.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobInfo">The job information.</param>
        /// <returns></returns>
        bool UpdateAsyncRpaJob(CCredential credential, JobInfo jobInfo);

        /// <summary>
        /// Enables the asynchronous RPA job.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobId">The job unique identifier.</param>
        /// <param name="nextRunTime">Next Run Time.</param>
        /// <returns></returns>
        bool EnableAsyncRpaJob(CCredential credential, int jobId, DateTime nextRunTime);

        /// <summary>
        /// Enables the multiple asynchronous RPA job.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jsonJobs">JSON jobs.</param>
        /// <returns></returns>
        bool EnableMultipleAsyncRpaJob(CCredential credential, string jsonJobs);

        /// <summary>
        /// Enables the asynchronous RPA jobs by task.
        /// </summary>
        /// <param name="idWFClass">Id WFClass.</param>
        /// <param name="idTask">Id task.</param>
        /// <param name="nextRunTime">Next Run Time.</param>
        /// <returns></returns>
        bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime);

        /// <summary>
        /// Supporteds the logs types.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, bool> SupportedLogsTypes();

        /// <summary>
        /// Enables multiple asynchronous execution for a list of cases.
        /// </summary>
        /// <param name="jsonCases">JSON with cases information.</param>
        /// <returns></returns>
        bool EnableMultipleAsynchExecution(string jsonCases);

        /// <summary>
        /// Saves the asynchronous work item off line.
        /// </summary>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="awCaseCreationContext">The aw case creation context.</param>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <returns></returns>
        KeyValuePair<string, bool> SaveAsynchWorkItemOffLine(int idWFClass, string awCaseCreationContext, int idWorkflow);
        #endregion

        #region Transitions

        /// <summary>
        /// Takes no credential, so it does not depend on the caller.
        /// </summary>
        List<transitionLog> TransitionLogByCase(int idCase, int idWorkFlow);

        #endregion
        #region Process


        /// <summary>
        /// Processes the specified credential.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The identifier case.</param>
        /// <param name="idWorkFlow">The identifier work flow.</param>
        /// <returns></returns>
        process Workitems(CCredential credential, int idCase, int idWorkFlow, long idParentWorkitem);
        /// <summary>
        /// GUID overload of Workitems; idParentWorkitem sets where the returned process tree
        /// starts.
        /// </summary>
        process Workitems(CCredential credential, Guid guid, int idWorkFlow, long idParentWorkitem);


        #endregion

        #region Trail Users
        /// <summary>
        /// Gets the trail users.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="guidTask">The GUID task.</param>
        /// <returns>List of assignees and records according to workitem</returns>
        List<Model.ValueObject.usersAssignees> GetTrailUsers(int idCase, Guid guidTask);
        #endregion

        #region Query
        /// <summary>
        /// allCases is passed by ref, so the implementation may replace or change the caller's
        /// list.
        /// </summary>
        CustomizedColumnsDataVO GetCustomizedColumnsData(HttpContext context, CCredential credential, int idCase, ref List<int> allCases, int idWorkflow, string radNumber);
        #endregion

        #region Audit Trail
        /// <summary>
        /// Paging is driven by the PaginationInfo passed in.
        /// </summary>
        DataPagedInfo GetAdminLog(CCredential credential, int idCase, Base.ValueObject.PaginationInfo pagInfo);
        #endregion

        /// <summary>
        /// idWorkItem is nullable, so a summary can be asked for without naming a work item.
        /// </summary>
        CaseSummary GetCaseSummaryByWorkItem(CCredential credential, int idCase, long? idWorkItem);
        KeyValuePair<string, bool> ShareActivty(long idWorkItem);
        /// <summary>
        /// The overloads find the case by numeric id or by the radNumber string.
        /// </summary>
        bool HasAccessToCase(ICredential credential, int idCase);
        bool HasAccessToCase(ICredential credential, string radNumber);

        /// <summary>
        /// Results come back as a name-to-value map, not a typed object.
        /// </summary>
        Dictionary<string, Object> RetryRPAJob(long idJob);
    }
}
