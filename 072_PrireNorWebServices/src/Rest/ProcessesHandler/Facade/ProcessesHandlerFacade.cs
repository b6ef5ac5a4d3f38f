using PrireNor.WFES.Query.Facade;
using PrireNor.WFES.Query;
namespace PrireNor.Web.Services.Rest.ProcessesHandler.Facade
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Text.RegularExpressions;

    using Prirenor.BusinessEntities.Processes;
    using Prirenor.DataServices;
    using Prirenor.Injection.Attributes;
    
#region Prirenor
    using PrireNor.Authentication;
    using PrireNor.Authentication.Service;
    using PrireNor.BL.User;
    using PrireNor.BL.Item;
    
    using PrireNor.Commons;
    using PrireNor.Defs;
    using PrireNor.Defs.WFES;
    using PrireNor.Resources;
    using PrireNor.UI;
    using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
    using PrireNor.Web.Services.Rest.ProcessesHandler.Util;
    using PrireNor.Web.Services.Rest.QueryHandler.Util;
    using PrireNor.WFES;
    using PrireNor.WFES.ProcessEngine;
    using PrireNor.WFES.ProcessEngine.Entities;
    using PrireNor.Web.Interfaces.Forms;
    using PrireNor.Web.Services.Rest.ProcessesHandler.Model;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
    using PrireNor.Web.Interfaces.QueryEngine;
    using PrireNor.Web.Interfaces.QueryEngine.Model;
    using PrireNor.Web.Interfaces.QueryEngine.Result;

    using Defs.AppDomains.Interfaces;   
#endregion


    /// <summary>
    /// One instance is created for each lifetime affinity scope, and the fields are kept for that
    /// scope's lifetime.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ProcessesHandlerFacade : IProcessesHandlerFacade
    {
        readonly IBLAuthorization _authorizationFacade;
        readonly IBLApplication _applicationFacade;
        readonly ICaseHandlerFacade _caseFacade;
        readonly IAuthenticationService _authentication;
        readonly CItemWFBiz _wfBiz;
        readonly IProcessEngineManager _wfManager;
        /// <summary>
        /// Both engine fields receive injected IProcessEngineManager instances. This class uses
        /// _wfManager and _processEngine for different calls.
        /// </summary>
        readonly IProcessEngineManager _processEngine;
        readonly PrireNor.WFES.Query.IQueryFacade _queryFacade;
        readonly IResourceCatalog _resourceCatalog;
        readonly IProcesses _processUtil;

        IBLAuthorization AuthorizationFacade
        {
            get
            {
                return this._authorizationFacade;
            }
        }

        IBLApplication ApplicationFacade
        {
            get
            {
                return this._applicationFacade;
            }
        }

        public ProcessesHandlerFacade(IProcessEngineManager wfManager, ICaseHandlerFacade caseFacade, IBLAuthorization authorizationFacade, IBLApplication applicationFacade, IAuthenticationService authentication, IProcessEngineManager processEngine, IResourceCatalog resourceCatalog, PrireNor.WFES.Query.IQueryFacade queryFacade, IProcesses processUtil, ISpecificFormService specificFormService)
        {
            this._authorizationFacade = authorizationFacade;
            this._applicationFacade = applicationFacade;
            this._caseFacade = caseFacade;
            this._authentication = authentication;
            this._wfManager = wfManager;
            this._processEngine = processEngine;
            this._resourceCatalog = resourceCatalog;
            this._queryFacade = queryFacade;
            this._processUtil = processUtil;

            // The workflow business object is created here instead of being injected.
            this._wfBiz = new CItemWFBiz();
        }

        #region Public Methods

        /// <summary>
        /// Gets the data of the cases that are greater than the first the  number of records per page indicated
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="orderFieldName">Name of the order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="group">The group.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radNumber">The rad number.</param>
        /// <returns>Customized columns with the data of the cases</returns>
        public CustomizedColumnsDataInfo GetCustomizedColumnsDataInfo(
            HttpContext context,
            int idWFClass,
            string taskState,
            int page,
            int pageSize,
            string orderFieldName,
            string order,
            string group,
            string orderType,
            bool onlyFavorites,
            int idWorkFlow,
            int idCase,
            string radNumber)
        {
            return this.GetCustomizedColumnsDataInfo(
                context,
                idWFClass,
                taskState,
                page,
                pageSize,
                orderFieldName,
                order,
                group,
                orderType,
                onlyFavorites,
                idWorkFlow,
                idCase,
                radNumber,
                true);
        }

        /// <summary>
        /// Gets the data of the cases that are greater than the first the  number of records per page indicated
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="orderFieldName">Name of the order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="group">The group.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radNumber">The rad number.</param>
        /// <param name="isMobileDevice">is the request from mobile device</param>
        /// <returns>
        /// Customized columns with the data of the cases
        /// </returns>
        public CustomizedColumnsDataInfo GetCustomizedColumnsDataInfo(
            HttpContext context,
            int idWFClass,
            string taskState,
            int page,
            int pageSize,
            string orderFieldName,
            string order,
            string group,
            string orderType,
            bool onlyFavorites,
            int idWorkFlow,
            int idCase,
            string radNumber,
            bool isMobileDevice)
        {
            // This is a cast with 'as'. A credential that is not a CCredential arrives downstream
            // as null.
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            return this._processUtil.GetCustomizedColumnsDataInfo(
                context, 
                credential, 
                idWFClass, 
                taskState, 
                page, 
                pageSize, 
                orderFieldName, 
                order, 
                group, 
                orderType,
                onlyFavorites,
                idWorkFlow,
                idCase,
                radNumber,
                isMobileDevice);
        }


        /// <summary>
        /// Gets the customized columns data.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="orderFieldName">Name of the order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="group">The group.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radNumber">The rad number.</param>
        /// <returns>
        /// Customized Columns
        /// </returns>
        public CustomizedColumnsData GetCustomizedColumnsData(
            HttpContext context, 
            int idWFClass, 
            string taskState, 
            int page, 
            int pageSize, 
            string orderFieldName, 
            string order, 
            string group, 
            string orderType,
            bool onlyFavorites,
            int idWorkFlow,
            int idCase,
            string radNumber,
            bool isMobileDevice)
        {
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            return this._processUtil.GetCustomizedColumnsData(
                context,
                credential, 
                idWFClass, 
                taskState, 
                page, 
                pageSize, 
                orderFieldName, 
                order, 
                group, 
                orderType,
                onlyFavorites,
                idWorkFlow,
                idCase,
                radNumber,
                isMobileDevice);
        }

        /// <summary>
        /// Gets the inbox data.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WFClass.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="orderFieldName">Name of the order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="group">The group.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radNumber">The rad number.</param>
        /// <returns>
        /// Inbox data
        /// </returns>
        public CustomizedColumnsData GetInboxData(
            HttpContext context,
            int idWFClass,
            string taskState,
            int page,
            int pageSize,
            string orderFieldName,
            string order,
            string group,
            string orderType,
            bool onlyFavorites,
            int idWorkFlow,
            int idCase,
            string radNumber,
            bool isMobileDevice)
        {
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            return this._processUtil.GetInboxData(
                context,
                credential, 
                idWFClass, 
                taskState, 
                page, 
                pageSize, 
                orderFieldName, 
                order, 
                group, 
                orderType,
                onlyFavorites,
                idWorkFlow,
                idCase,
                radNumber,
                isMobileDevice);
        }

        /// <summary>
        /// Gets the cases.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="numberOfFields">The number of fields.</param>
        /// <param name="idWfClass">The id wf class.</param>
        /// <returns>
        /// Cases List Object
        /// </returns>
        public CasesList GetCases(HttpContext context, int page, int pageSize, int numberOfFields, int idWfClass)
        {
            CustomizedColumnsData columnsData = new CustomizedColumnsData();
            // The values are fixed: all states, sorted by solution date, type "1", no favorite
            // filter, and no case or rad filter. Note that idWfClass goes into the idWorkFlow
            // slot, and -1 is passed as idWFClass.
            columnsData = this.GetCustomizedColumnsData(context, -1, "all", page, pageSize, "CASSOLUTIONDATE", "T_SOLUTIONDATE", string.Empty, "1", false, idWfClass, -1, string.Empty, false);

            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            HandlerVOAssembler au = new HandlerVOAssembler(credential, this._wfManager);
            return au.GetCases(columnsData, numberOfFields);
        }

        /// <summary>
        /// Gets all processes.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idFolder">The id folder.</param>
        /// <param name="idSimpleSmartFolder">The id simple smart folder.</param>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <param name="myActivities">if set to <c>true</c> [my activities].</param>
        /// <returns>
        /// Processes Object
        /// </returns>
        public Proccesses GetAllProcesses(HttpContext context, string taskState, bool onlyFavorites, int idFolder, int idSimpleSmartFolder, int idWorkflow, bool myActivities, bool isMobileDevice)
        {
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            return this.GetAllProcesses(context, credential, taskState, onlyFavorites, idFolder, idSimpleSmartFolder, idWorkflow, myActivities, isMobileDevice);
        }

        /// <summary>
        /// Gets the applications.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <returns>
        /// Application List
        /// </returns>
        public List<CApplicationVO> GetApplications(HttpContext context)
        {
            var credential = this._authentication.GetCurrentCredential(context);
            return this._processUtil.GetApplications(credential, false);
        }

        /// <summary>
        /// Gets the processes tree complete.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idApp">The id app.</param>
        /// <param name="idCategory">The id category.</param>
        /// <param name="onlyProcess">if set to <c>true</c> [only process].</param>
        /// <param name="isMobileDevice">if set to <c>true</c> [is mobile device].</param>
        /// <param name="credential">The credential. If this parameter is not provided, credential will be obtained from the HTTP request.</param>
        /// <returns>
        /// Categories Data
        /// </returns>
        public CategoriesData GetProcessesTree(HttpContext context, int idApp, int idCategory, bool onlyProcess, bool isMobileDevice, ICredential credential = null)
        {
            var auth = credential ?? this._authentication.GetCurrentCredential(context);
            return this.GetProcessesTree(context, auth, idApp, idCategory, onlyProcess, isMobileDevice);
        }

        /// <summary>
        /// Get the recent processes created by the user
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="decreasePercent"> it is used to know how far back we must go in purpose to show the recent processes when option service "last processes" is picked up</param>
        /// <param name="numberOfProcess">number of registers returned</param>
        /// <param name="onlyLastProcesses"> 1 if is use feed service adding when register a new case with the start form, 0 and, otherwise; the return is by distributions </param>
        /// <param name="mobileDevice">true if is a mobile device</param>
        /// <returns>recent Process</returns>
        public List<WFClassInfo> GetRecentProcesses(HttpContext context, int decreasePercent, int numberOfProcess, bool onlyLastProcesses, bool mobileDevice)
        {
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            List<WFClassInfo> wfClasses = this.GetRecentProcesses(credential, decreasePercent, numberOfProcess, onlyLastProcesses, mobileDevice);
            // A process is removed from the list when the user can no longer create cases for it,
            // even if it was started recently.
            wfClasses.RemoveAll(x => !this._authorizationFacade.IsCaseCreationAuthorized(credential, x.IdWFClass));

            return wfClasses;
        }

        /// <summary>
        /// Offlines the process tree.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="removeOnlineItems">if set to <c>true</c> [remove online items].</param>
        /// <returns>
        /// Processes list
        /// </returns>
        public Dictionary<ApplicationInfoVO, List<CategoryInfo>> OfflineProcessTree(HttpContext context, bool removeOnlineItems)
        {
            var credential = this._authentication.GetCurrentCredential(context);
            List<CApplicationVO> applicationList = this._processUtil.GetApplications(credential, false);
            var categories = new Dictionary<ApplicationInfoVO, List<CategoryInfo>>();
            foreach (CApplicationVO application in applicationList)
            {
                // Every application gets the same fixed image name and offset, which the client
                // uses for display.
                var applicationInfo = new ApplicationInfoVO(application.Id, application.DisplayName, "imagen.png", "0px 0px");
                // Applications are dictionary keys. Adding a second key that compares equal to an
                // earlier one throws.
                categories.Add(applicationInfo, this.fullCategoryListOffLine(credential, application.Id, -1, removeOnlineItems));
            }

            return categories;
        }

        /// <summary>
        /// Starts the process.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="entitiesContext">The entities context.</param>
        /// <param name="idParentCase">The id parent case.</param>
        /// <returns>
        /// Started Process
        /// </returns>
        /// <exception cref="System.ApplicationException">The given idWfClass does not exist or the user is not allowed to create a new case with this argument</exception>
        public StartedProcess StartProcess(HttpContext context, int idProcess, string entitiesContext, int idParentCase)
        {
            // This overload and the next load the credential with LoadCredential, while other
            // methods use GetCurrentCredential.
            var credential = (this._authentication.LoadCredential(context) as CCredential);
            var result = new StartedProcess();
            result.IdProcess = idProcess;
            // The permission check runs before the start-form lookup and before any case is
            // created. The same exception is thrown whether the process does not exist or the user
            // is not allowed.
            if (!this._authorizationFacade.IsCaseCreationAuthorized(credential, idProcess))
            {
                throw new ApplicationException("The given idWfClass does not exist or the user is not allowed to create a new case with this argument");
            }

            result.HasStartForm = this.HasStartForm(idProcess);
            // A process with a start form is not created here. The caller gets HasStartForm true
            // and no WorkItems, and the case is created when that form is submitted.
            if (!result.HasStartForm)
            {
               // -1 is passed as the organization in this overload. The other overload passes the
               // caller's idOrganization.
               result.WorkItems = this._caseFacade.AddNewCase(credential, idProcess, (int)TStateTasks.TS_OPEN, null, -1, entitiesContext, idParentCase);
            }

            return result;
        }

        /// <summary>
        /// Starts the process.
        /// </summary>
        /// <param name="context">HTTP context to request the current user credentials from.</param>
        /// <param name="idProcess">The id process.</param>
        /// <param name="entitiesContext">The entities context.</param>
        /// <param name="idParentCase">The id parent case.</param>
        /// <param name="idOrganization">Number of organization where process is going to be run.</param>
        /// <returns>
        /// Started Process
        /// </returns>
        /// <exception cref="System.ApplicationException">The given idWfClass does not exist or the user is not allowed to create a new case with this argument</exception>
        public StartedProcess StartProcess(HttpContext context, int idProcess, string entitiesContext, int idParentCase, int idOrganization)
        {
            var credential = (this._authentication.LoadCredential(context) as CCredential);
            var result = new StartedProcess();
            result.IdProcess = idProcess;
            if (!this._authorizationFacade.IsCaseCreationAuthorized(credential, idProcess))
            {
                throw new ApplicationException("The given idWfClass does not exist or the user is not allowed to create a new case with this argument");
            }

            result.HasStartForm = this.HasStartForm(idProcess);
            if (!result.HasStartForm)
            {
                result.WorkItems = this._caseFacade.AddNewCase(credential, idProcess, (int)TStateTasks.TS_OPEN, null, idOrganization, entitiesContext, idParentCase);
            }

            return result;
        }

        /// <summary>
        /// Determines whether [has start form] [the specified GUID wf class].
        /// </summary>
        /// <param name="guidWfClass">The GUID wf class.</param>
        /// <returns>
        /// <c>true</c> if [has start form] [the specified GUID wf class]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasStartForm(Guid guidWfClass)
        {
            // Only TypeForm.StartForm counts as having a start form. Every other form type returns
            // false.
            return this._processEngine.HasStartForm(guidWfClass) == TypeForm.StartForm;
        }

        /// <summary>
        /// Gets the process list
        /// </summary>
        public List<CWorkflowClassVO> GetProcessList()
        {
            return this.ApplicationFacade.GetWFClass();
        }
        
        /// <summary>
        /// Gets a list of all the classes including workflows by name, description and duration.
        /// </summary>
        public List<Dictionary<string, string>> WorkflowClasses()
        {
            var workflowClasss = DataContext.Processes.GetAllWorkflowClasses();
            Dictionary<string, string> workflowClassMap;
            var workflowClasssMaps = new List<Dictionary<string, string>>();
            foreach (WorkflowClass workflowClass in workflowClasss)
            {
                foreach (Prirenor.BusinessEntities.Processes.Workflow workflow in workflowClass.Workflows)
                {
                    workflowClassMap = new Dictionary<string, string> { { "id", workflow.Id.ToString() } };
                    // The localized display name comes from the resource catalog. It falls back to
                    // the stored DisplayName.
                    string displayName = this._resourceCatalog.GetStringMetadata(workflowClass.Guid, "DisplayName", workflowClass.DisplayName);
                    // The version suffix is added only when the class has more than one workflow,
                    // which keeps names unique. For example, "Purchase" with versions 1 and 2
                    // becomes "Purchase_v1" and "Purchase_v2".
                    workflowClassMap.Add("name", workflowClass.Workflows.Count > 1 ? string.Format("{0}_v{1}", displayName, workflow.Version) : string.Format("{0}", displayName));
                    // A duration that is not set is stored as a null value, not as an empty
                    // string.
                    workflowClassMap.Add("duration", workflow.EstimatedDuration.HasValue ? workflow.EstimatedDuration.ToString() : null);
                    workflowClassMap.Add("description", this.RemoveHTMLTags(workflowClass.Description));
                    workflowClasssMaps.Add(workflowClassMap);
                }
            }

            return workflowClasssMaps;
        }

        /// <summary>
        ///  Removes the HTML tags.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>string with htmlCode removed.</returns>
        private string RemoveHTMLTags(string description)
        {
            // Null or empty descriptions become an empty string, so the "description" entry is
            // never null.
            if (string.IsNullOrEmpty(description))
            {
                return string.Empty;
            }

            // Tags are stripped before decoding. An encoded "&lt;b&gt;" therefore comes out as a
            // literal "<b>" and is not removed.
            return HttpUtility.HtmlDecode(HTML_TAGS_REGEX.Replace(description, string.Empty)).Trim();
        }

        /// <summary>
        /// Gets the application processes.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idApplication">The id application.</param>
        /// <returns>
        /// Process List
        /// </returns>
        public List<CWorkflowClassVO> GetApplicationProcesses(HttpContext context, int idApplication)
        {
            var credential = this._authentication.GetCurrentCredential(context);
            return this.AuthorizationFacade.GetWfClassAuthorized(idApplication, credential);
        }

        /// <summary>
        /// Gets the process version.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WF class.</param>
        /// <returns>
        /// Version
        /// </returns>
        public VersionVO GetProcessVersion(HttpContext context, int idWFClass)
        {
            DataTable versions = this.ApplicationFacade.GetWFVersionList(idWFClass);
            
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            HandlerVOAssembler au = new HandlerVOAssembler(credential, this._wfManager);
            return au.GetProcessVersion(idWFClass, versions);
        }

        /// <summary>
        /// Gets the process tasks.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WF class.</param>
        /// <param name="version">The version.</param>
        /// <returns>
        /// Task List
        /// </returns>
        public List<TasksInfoVO> GetProcessTasks(HttpContext context, int idWFClass, string version)
        {
            DataTable tasksList = this.ApplicationFacade.GetTaskList(idWFClass, version);
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            HandlerVOAssembler au = new HandlerVOAssembler(credential, this._wfManager);
            return au.GetTaskInfo(tasksList, true);
        }

        /// <summary>
        /// Gets the process tasks.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="idWFClass">The id WF class.</param>
        /// <param name="version">The version.</param>
        /// <param name="isMobileDevice">Is mobile device</param>
        /// <returns>
        /// Task List
        /// </returns>
        public List<TasksInfoVO> GetProcessTasks(HttpContext context, int idWFClass, string version ,bool isMobileDevice)
        {
            DataTable tasksList = this.ApplicationFacade.GetTaskList(idWFClass, version);
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            HandlerVOAssembler au = new HandlerVOAssembler(credential, this._wfManager);
            return au.GetTaskInfo(tasksList, isMobileDevice);
        }

        /// <summary>
        /// Gets all tasks that belong to a workflow with the given idWorkflow
        /// </summary>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <returns>Bde Task Data</returns>
        public List<Prirenor.BusinessEntities.Processes.Task> GetTasksByWorkflow(int idWorkflow)
        {
            List<Prirenor.BusinessEntities.Processes.Task> tasks = DataContext.Processes.GetTasksByWorkflow(idWorkflow);
            
            foreach (var item in tasks)
            {
                item.DisplayName = this._resourceCatalog.GetStringMetadata(item.Guid, "DisplayName", item.DisplayName);
                item.Description = this._resourceCatalog.GetStringMetadata(item.Guid, "Description", item.Description);
            }

            return tasks;            
        }

        /// <summary>
        /// Modifies the process duration.
        /// </summary>
        /// <param name="idWorkflow">The id of the workflow.</param>
        /// <param name="newDuration">New duration.</param>
        /// <returns>The Workflow object modified</returns>
        public Prirenor.BusinessEntities.Processes.Workflow ModifyProcessDuration(int idWorkflow, int newDuration)
        {
            // A missing workflow would make the next line fail, because the result is used without
            // a null check.
            Prirenor.BusinessEntities.Processes.Workflow workflow = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Workflow>(idWorkflow);
            workflow.EstimatedDuration = newDuration;
            DataContext.Processes.UpdateWorkflowProperties(workflow);

            // Removes cache
            int idWF = workflow.IdWorkflowClass;
            // The process entry in the cache is keyed by the workflow class id, not by the
            // workflow id. Remove it after the update so that later reads load the new duration.
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("PCL", idWF.ToString());

            return workflow;
        }

        /// <summary>
        /// Modifies the task duration.
        /// </summary>
        /// <param name="idTask">The id of the task.</param>
        /// <param name="newDuration">New duration.</param>
        /// <returns>The Task object modified</returns>
        public Prirenor.BusinessEntities.Processes.Task ModifyTaskDuration(int idTask, int newDuration)
        {
            Prirenor.BusinessEntities.Processes.Task task = DataContext.Processes.GetObjectById<Prirenor.BusinessEntities.Processes.Task>(idTask);
            task.Duration = newDuration;
            DataContext.Processes.CreateOrUpdateTask(task);
            
            // Removes Cache
            PrireNor.Cache.CCacheManager.GlobalCache.Remove("TSK", idTask.ToString());

            return task;
        }

        /// <summary>
        /// Gets summary form Id.
        /// </summary>
        /// <param name="idWorkFlow">Workflow to get template.</param>
        /// <returns>Summary Form Id.</returns>
        public Guid GetSummaryForm(int idWorkFlow)
        {
            return this._wfBiz.GetIdSummaryForm(idWorkFlow);
        }

        /// <summary>
        /// Get All the process can create by a user.
        /// </summary>
        /// <param name="credential">The user.</param>
        /// <returns>Process</returns>
        public ArrayList GetWfClassAuthorized(PrireNor.Authentication.CCredential credential)
        {
            var process = this.AuthorizationFacade.GetWfClassAuthorizedItems(credential);
            var folders = new ArrayList();
            var applications = this._processUtil.GetApplications(credential, false);
            foreach (var application in applications)
            {
                // This fills folders with every process or ad hoc process id found by walking each
                // application's category tree from the root (-1).
                GetAuthorizedWFClass(credential, application.Id, -1, folders);
            }
            // If the category data set is missing or has no tables, the result is a plain copy of
            // every authorized process id, without the folder-tree check.
            ArrayList routeCategories = CopyArrayList(process);

            var categoryDataSet = CApplicationUtils.GetCategory(-1, false, false);
            if (categoryDataSet != null && categoryDataSet.Tables != null && categoryDataSet.Tables.Count > 0)
            {
                var categoryTable = categoryDataSet.Tables["CATEGORY"];
                // When category data exists, the result is rebuilt to keep only ids that meet
                // three rules. The row must be marked as a process, the id must be authorized, and
                // the id must appear in an application's category tree reachable by this user.
                // Each id is kept once.
                routeCategories = new ArrayList();
                foreach (DataRow row in categoryTable.Rows)
                {
                    if (Convert.ToBoolean(row["ISWFCLASS"]))
                    {
                        var category = Convert.ToInt32(row["IDCATEGORY"]);
                        if (process.Contains(category) && !routeCategories.Contains(category) && folders.Contains(category)  )
                        {
                            routeCategories.Add(category);
                        }
                    }

                }
            }
            
            return routeCategories;
        }

        /// <summary>
        /// Gets the activities as JSON.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="radNumber">RAD Number.</param>
        /// <param name="expirationDateMin">Expiration date min.</param>
        /// <param name="expirationDateMax">Expiration date max.</param>
        /// <param name="isFavorite">if set to <c>true</c> [is favorite].</param>
        /// <param name="mobileDevice">if set to <c>true</c> [mobile device].</param>
        /// <param name="idWfClass">ID WfClass.</param>
        /// <param name="taskStateColor">Task State Color.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="orderField">The order field.</param>
        /// <param name="order">The order.</param>
        /// <param name="orderType">Type of the order.</param>
        /// <param name="idCase">Nullable ID Case.</param>
        /// <param name="allUsersWorkItems">if set to <c>true</c> [all users work items].</param>
        /// <returns>Activities</returns>
        public string GetActivitiesAsJson(
            HttpContext context,
            string radNumber,
            string expirationDateMin,
            string expirationDateMax,
            bool? isFavorite,
            bool? mobileDevice,
            int? idWfClass,
            string taskStateColor,
            int page,
            int pageSize,
            string orderField,
            string order,
            string orderType,
            int? idCase = null,
            bool allUsersWorkItems = false)
        {
            var credential = this._authentication.GetCurrentCredential(context) as CCredential;
            return this._processUtil.GetActivitiesAsJson(context, credential, radNumber, expirationDateMin, expirationDateMax, isFavorite, mobileDevice, idWfClass, taskStateColor, page, pageSize, idCase, allUsersWorkItems, orderField, order, orderType);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Gets the categories.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idApplication">The id application.</param>
        /// <param name="idParentCategory">The id parent category.</param>
        /// <returns>
        /// Category List
        /// </returns>
        private List<CCategoryVO> GetCategories(ICredential credential, int idApplication, int idParentCategory)
        {
            return this.AuthorizationFacade.GetUserCategories(credential, idApplication, idParentCategory);
        }

        /// <summary>
        /// Determines whether [has start form] [the specified id process].
        /// </summary>
        /// <param name="idProcess">The id process.</param>
        /// <returns>
        /// <c>true</c> if [has start form] [the specified id process]; otherwise, <c>false</c>.
        /// </returns>
        private bool HasStartForm(int idProcess)
        {
            return this._wfManager.HasStartForm(idProcess) == TypeForm.StartForm;
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns>User loaded</returns>
        private CUser GetUser(ICredential credential)
        {
            CUser user = new CUserWFBiz();

            string domain = credential.Domain;
            // An empty Domain falls back to the "domain" user property. Domain must not be null,
            // and the property must exist when Domain is empty.
            domain = domain.Length == 0 ? credential.UserProperties["domain"].ToString() : domain;

            user.LoadUser(domain, credential.UserName);

            return user;
        }

        /// <summary>
        /// Gets the state name.
        /// </summary>
        /// <param name="Color">The color.</param>
        /// <returns>
        /// State name
        /// </returns>
        private string getStateName(string Color)
        {
            Util util = new Util();
            return util.GetStateName(Color);
        }

        /// <summary>
        /// Gets the color name state.
        /// </summary>
        /// <param name="State">State to get the color.</param>
        /// <returns>Status color.</returns>
        private string getColorNameState(string State)
        {
            Util util = new Util();
            return util.GetColorNameState(State);
        }

        /// <summary>
        /// Gets the category information list.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idApp">The id app.</param>
        /// <param name="idParentCategory">The id parent category.</param>
        /// <returns>
        /// Category Info List
        /// </returns>
        private List<CategoryInfo> GetCategoryInfoList(ICredential credential, int idApp, int idParentCategory)
        {
            var categories = new List<CategoryInfo>();
            List<CCategoryVO> categoryData = this.GetCategories(credential, idApp, idParentCategory);
            if (categoryData == null)
            {
                return categories;
            }

            foreach (CCategoryVO category in categoryData)
            {
                CategoryInfo categoryInfo = new CategoryInfo()
                {
                    IdCategory = category.Id,
                    GuidCategory = category.GuidCategory,
                    DisplayName = category.DisplayName,                    
                    Name = category.Name,
                    IsWfClass = category.IsWFClass,
                    Description = category.Description,
                    HasOfflineForm = false,
                    ForceOffline = false,
                    IdWorkflow = category.IdWorkFlow,
                    IsAdhocProcess = category.IsAdhocProcess
                };

                var categoryList = new List<CCategoryVO>();
                if (category.IsWFClass)
                {
                    categoryInfo.HasOfflineForm = this.HasOffLineForm(category.Id);
                    categoryInfo.ForceOffline = this.GetForceOffline(category.Id, categoryInfo.HasOfflineForm);
                    // RenderVersion is read only for process nodes. Its FormsRenderVersion value
                    // must convert to Int32.
                    CProcessDefinition definition = CProcessDefinitionManager.getProcessDefinition(credential as CCredential, category.Id);
                    categoryInfo.RenderVersion = Convert.ToInt32(definition.FormsRenderVersion);
                }
                else if (!category.IsAdhocProcess)
                {
                    categoryList = this.GetCategories(credential, idApp, category.Id);
                }

                // Only add the category if contains processes assigned or child catgories that contain processes assigned
                if (category.IsWFClass || category.IsAdhocProcess || (!category.IsWFClass && categoryList.Count > 0))
                {
                    categories.Add(categoryInfo);
                }
            }

            return categories;
        }

        /// <summary>
        /// Gets the authorized W fs.
        /// </summary>
        /// <param name="credential">The user.</param>
        /// <param name="idApp">The id application.</param>
        /// <param name="parentCategory">The parent category.</param>
        /// <param name="wfs">The wfs.</param>
        /// <returns>List with all the process allowed.</returns>
        private void GetAuthorizedWFClass(
            ICredential credential,
            int idApp, 
            int parentCategory,
            ArrayList wfs)
        {
                        
            foreach (var category in this.GetCategoryInfoList(credential, idApp, parentCategory))
            {
                // Plain categories are searched recursively. Process and ad hoc nodes are
                // collected as leaves. Ad hoc nodes are not searched further.
                if (!category.IsWfClass && !category.IsAdhocProcess)
                {
                    this.GetAuthorizedWFClass(credential, idApp, category.IdCategory, wfs);
                }
                else
                {
                    wfs.Add(category.IdCategory);
                }
            }
        }        

        /// <summary>
        /// Copies the Array list.
        /// </summary>
        /// <param name="process">The list to copy.</param>
        /// <returns>
        /// Process Array List
        /// </returns>
        private ArrayList CopyArrayList(ArrayList process)
        {
            var processTemp = new ArrayList();
            foreach (int item in process)
            {
                processTemp.Add(item);
            }

            return processTemp;
        }
        /// <summary>
        /// Fulls the category list off line.
        /// </summary>
        /// <param name="credential">The credential.</param>    
        /// <param name="idApp">The id app.</param>
        /// <param name="idCategory">The id category.</param>
        /// <param name="removeOnlineItems">if set to <c>true</c> [remove online items].</param>
        /// <returns>
        /// Category Information List
        /// </returns>
        private List<CategoryInfo> fullCategoryListOffLine(ICredential credential, int idApp, int idCategory, bool removeOnlineItems)
        {
            List<CategoryInfo> categories = this.GetCategoryInfoList(credential, idApp, idCategory);
            for (int i = 0; i < categories.Count; i++)
            {
                var category = categories[i];
                // The offline flags start as false for every node, so plain categories never
                // report an offline form. Only process nodes recompute them below.
                category.HasOfflineForm = false;
                category.ForceOffline = false;
                if (!category.IsWfClass)
                {
                    // Subcategories are collected recursively with the same removeOnlineItems
                    // filter. A category whose children are all filtered out is still kept, but it
                    // gets no child list.
                    var childCategories = this.fullCategoryListOffLine(credential, idApp, category.IdCategory, removeOnlineItems);
                    if (childCategories.Count > 0)
                    {
                        if (category.CategoryInfoList != null)
                        {
                            category.CategoryInfoList.AddRange(childCategories);
                        }
                        else
                        {
                            category.CategoryInfoList = childCategories;
                        }
                    }
                }
                else
                {
                    category.HasOfflineForm = this.HasOffLineForm(category.IdCategory);
                    category.ForceOffline = this.GetForceOffline(category.IdCategory, category.HasOfflineForm);
                    if (removeOnlineItems && !category.HasOfflineForm)
                    {
                        // Removing the item shifts the later items down by one, so i is stepped
                        // back to visit the item that now sits at this index. Without the i--, the
                        // entry right after each removed process would be skipped.
                        categories.Remove(category);
                        i--;
                    }
                }                   
            }
            
            return categories;
        }

        /// <summary>
        /// Gets the force offline.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <param name="isOffline">if set to <c>true</c> [is offline].</param>
        /// <returns>
        /// Offline forced
        /// </returns>
        private bool GetForceOffline(int idWfClass, bool isOffline)
        {
            // Only the offline flag is passed to the engine. idWfClass is not used.
            return this._wfManager.GetForceOffline(isOffline);
        }

        /// <summary>
        /// Determines whether the form is offline.
        /// </summary>
        /// <param name="idWfClass">The id wf class.</param>
        /// <returns>
        /// <c>true</c> if it has online form; otherwise, <c>false</c>.
        /// </returns>
        private bool HasOffLineForm(int idWfClass)
        {
            return this._wfManager.HasOfflineForm(idWfClass);
        }

        /// <summary>
        /// Gets the smart folder cases.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="isSmartFolderParam">if set to <c>true</c> [is smart folder parameter].</param>
        /// <returns>
        /// Cases related to the smart folder
        /// </returns>
        private List<int> GetSmartFolderCases(HttpContext context, ICredential credential, ref bool isSmartFolderParam)
        {
            var cases = new List<int>();

            string iSmartParamString = context.Request["isSmartFolder"];
            // The flag is returned through ref because the caller passes it on to GetProccessData.
            // A missing parameter counts as false. A value that is neither "true" nor "false"
            // makes Convert.ToBoolean throw.
            isSmartFolderParam = iSmartParamString != null && Convert.ToBoolean(iSmartParamString.ToLower());

            if (!isSmartFolderParam)
            {
                return cases;
            }

            QueryDefinition queryDefinition = this.GetQueryDefinition(context);

            QueryResultsHandler results = this._queryFacade.ExecuteQuery(PrireNor.WFES.Query.EQueryClass.CASES, queryDefinition, credential, PrireNor.WFES.Query.CultureInformation.CurrentCulture());
            // Duplicate case ids from the query rows are skipped, so each case appears once.
            for (int i = 0; i < results.Data.Tables["CASETABLE"].Rows.Count; i++)
            {
                int idCase = Convert.ToInt32(results.Data.Tables["CASETABLE"].Rows[i]["IDCASE"].ToString());
                if (!cases.Contains(idCase))
                {
                    cases.Add(idCase);
                }
            }

            return cases;
        }

        /// <summary>
        /// Gets the query definition.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>
        /// Query definition
        /// </returns>
        private QueryDefinition GetQueryDefinition(HttpContext context)
        {
            List<string> standardItems = this._processUtil.GetStandardParams();

            QueryDefinition queryDefinition = new CaseQueryDefinition();
            // Only one source is used. When the request has any form field, the query-string keys
            // are ignored. Keys are compared in upper case against the standard parameter names,
            // and every other key becomes an exact-match search filter.
            if (context.Request.Form.AllKeys.Length != 0 || context.Request.QueryString.AllKeys.Length != 0)
            {
                if (context.Request.Form.AllKeys.Length != 0)
                {
                    foreach (string key in context.Request.Form.AllKeys)
                    {
                        if (!standardItems.Contains(key.ToUpper()))
                        {
                            // context.Request[key] looks in the query string, then the form, then
                            // cookies and server variables. So the value can come from a different
                            // source than the key.
                            queryDefinition.AddExactSearchParameter(key, context.Request[key]);
                        }
                    }
                }
                else
                {
                    foreach (string key in context.Request.QueryString.AllKeys)
                    {
                        if (!standardItems.Contains(key.ToUpper()))
                        {
                            queryDefinition.AddExactSearchParameter(key, context.Request[key]);
                        }
                    }
                }                              
            }

            return queryDefinition;
        }

        /// <summary>
        /// Gets all processes.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="taskState">State of the task.</param>
        /// <param name="onlyFavorites">if set to <c>true</c> [only favorites].</param>
        /// <param name="idFolder">The id folder.</param>
        /// <param name="idSimpleSmartFolder">The id simple smart folder.</param>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <param name="myActivities">if set to <c>true</c> [my activities].</param>
        /// <returns>
        /// All the Processes authorized for the user
        /// </returns>
        /// <exception cref="PrireNor.Defs.BaseHandlerException">The argument is not a valid workflow Id</exception>
        private Proccesses GetAllProcesses(
            HttpContext context,
            CCredential credential, 
            string taskState, 
            bool onlyFavorites, 
            int idFolder, 
            int idSimpleSmartFolder, 
            int idWorkflow, 
            bool myActivities,
            bool isMobileDevice)
        {
            // A null state becomes empty, which means no state filter. An empty string becomes a
            // single space, which passes the Trim check below as "no state" but is a different
            // value when checked against ValidStateTaskValues.
            if (taskState == null)
            {
                taskState = string.Empty;
            }
            else if (taskState == string.Empty)
            {
                taskState = " ";
            }
            
            // Zero is rejected with HTTP 400. Negative ids are allowed through to the folder and
            // process queries.
            if (idWorkflow == 0)
            {
                throw new BaseHandlerException(400, "IdWorkFlow " + idWorkflow + " is not Valid.");
            }

            string stateName = string.Empty;
            if (taskState.Trim().Length > 0)
            {
                stateName = this.getStateName(taskState);
            }

            // Any state that is not in the valid list overrides the name lookup above with a
            // single space. So the data query and the color lookup both get " " in that case.
            if (!Util.ValidStateTaskValues.Contains(taskState))
            {
                stateName = " ";
            }

            var listCases = new List<int>();
            if (idSimpleSmartFolder > 0)
            {
                listCases = this._processUtil.GetListCasesByFolder(context, credential, idSimpleSmartFolder, stateName, idWorkflow);
            }
            
            bool isSmartFolderParam = false;
            // The smart-folder query results are appended to the simple-folder cases, so both
            // sources together filter the process data. Nothing removes ids that appear in both
            // lists.
            listCases.AddRange(this.GetSmartFolderCases(context, credential, ref isSmartFolderParam));
            CUser user = this.GetUser(credential);
            DataTable cases = this._wfBiz.GetProccessData(user, stateName, onlyFavorites, idFolder, listCases, isSmartFolderParam, myActivities, isMobileDevice);
            HandlerVOAssembler las = new HandlerVOAssembler(credential, this._wfManager);
            return las.GetProcesses(this.getColorNameState(stateName), cases, onlyFavorites, user);
        }

        /// <summary>
        /// Gets the processes.
        /// </summary>
        /// <param name="context">The HTTP context to request the current user credentials from.</param>
        /// <param name="credential">The credential.</param>
        /// <param name="idApp">The id application.</param>
        /// <param name="idCategory">The id category.</param>
        /// <param name="onlyProcess">if set to <c>true</c> [only process].</param>
        /// <param name="isMobileDevice">If it is a mobile device.</param>
        /// <returns>A collection with Categories</returns>
        private CategoriesData GetProcessesTree(HttpContext context, ICredential credential, int idApp, int idCategory, bool onlyProcess, bool isMobileDevice)
        {
            var categories = new Dictionary<ApplicationInfoVO, List<TreeCategory>>();
            List<CApplicationVO> applicationList = this._processUtil.GetApplications(credential, true);            
            foreach (CApplicationVO application in applicationList)
            {
                // A negative idApp selects every application, except -999, which matches no
                // application because ids are compared to it. Any non-negative idApp selects only
                // the application with that id.
                bool notIdAppFolder = idApp < 0 && idApp != -999;
                bool isCurrent = application.Id == idApp;

                if (notIdAppFolder || isCurrent)
                {
                    List<CategoryInfo> categoryTree = this.FindChildrenCategoryNotEmpty(credential, application.Id, idCategory);
                    var applicationInfo = new ApplicationInfoVO(application.Id, application.DisplayName, "imagen.png", "0px 0px");
                    var categoryListInfo = new List<TreeCategory>();
                    foreach (var category in categoryTree)
                    {
                        // On mobile, a node is dropped only when it points to a workflow
                        // (IdWorkflow > 0) whose MobileAccess is false. Categories and nodes
                        // without a workflow always pass this check.
                        if (!isMobileDevice || category.IdWorkflow <= 0 || this._processEngine.GetWorkflow(category.IdWorkflow).MobileAccess)
                        {
                            if (!onlyProcess || category.IsWfClass || category.IsAdhocProcess)
                            {
                                categoryListInfo.Add(new TreeCategory(category, null));
                            }
                        }
                    }

                    // Applications left with no visible nodes are left out of the tree.
                    if (categoryListInfo.Count > 0)
                    {
                        categories.Add(applicationInfo, categoryListInfo);
                    }
                }
            }

            return new CategoriesData()
            {
                ProcessTree = categories,
                GroupByApplication = categories.Count != 1 && idCategory < 0,
                ParentCategory = idCategory
            };
        }

        /// <summary>
        /// Finds the children category not empty.
        /// </summary>
        /// <param name="credential">The credential.</param>        
        /// <param name="idApp">The id app.</param>
        /// <param name="idCategory">The id category.</param>
        /// <returns>Category info list</returns>
        private List<CategoryInfo> FindChildrenCategoryNotEmpty(
            ICredential credential, 
            int idApp, 
            int idCategory)
        {
            var categories = this.GetCategoryInfoList(credential, idApp, idCategory);
            // A single plain category level is skipped, and its children are shown in its place.
            // The recursion repeats until a level has zero or several nodes, or its only node is a
            // process. For example, App > A > B > {P1, P2} returns {P1, P2}.
            if (categories.Count == 1 && !categories[0].IsWfClass && !categories[0].IsAdhocProcess)
            {
                categories = this.FindChildrenCategoryNotEmpty(credential, idApp, categories[0].IdCategory);
            }

            return categories;
        }

        /// <summary>
        /// Finds the recent processes.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="decreasePercent"> it is used to know how far back we must go in purpose to show the recent process </param>
        /// <param name="numberOfProcess">number of registers returned</param>
        /// <param name="onlyLastProcesses"> 1 if is use feed service, 0 and, otherwise; the return is by distributions </param>
        /// <param name="mobileDevice">true if is a mobile device</param>
        /// <returns>recent Process</returns>
        private List<WFClassInfo> GetRecentProcesses(CCredential credential, int decreasePercent, int numberOfProcess, bool onlyLastProcesses, bool mobileDevice)
        {
            var handlerAssembler = new HandlerVOAssembler(credential, this._wfManager);
            CUser user = this.GetUser(credential);

            ArrayList processesAuthorized = this.GetWfClassAuthorized(user.Credential);
            // This data context is fetched before the empty check below and is used only in the
            // statistics branch.
            var x = DataContext.GetCustomDataContext().RecentProcesses;
            // With no authorized processes, an empty list is returned right away. This also stops
            // the IN filter below from being built with an empty "()" list.
            if (processesAuthorized.Count <= 0)
            {
                return new List<WFClassInfo>();
            }

            if (onlyLastProcesses)
            {
                 // The authorized ids are ints from the category tables, so joining them gives a
                 // numeric list such as "3,7,12". That list is inserted into the SQL fragment as "
                 // and wfclass.IdWFClass in (3,7,12)".
                 string processFilter = string.Join(",", processesAuthorized.ToArray());
                 processFilter = string.Format(" and wfclass.IdWFClass in ({0})", processFilter);              
                 DataTable recentProcesses = this._wfBiz.GetRecentCasesByUser(credential.UserId, processFilter, mobileDevice, numberOfProcess);
                 
                 return handlerAssembler.GetRecentProcesses(recentProcesses, numberOfProcess);
            }
            else
            {
                // The value passed is the share to keep, not the share to cut. For example,
                // decreasePercent 20 passes 80.
                var userStatistics = x.GetUserStatisticsCreatedCase(user.idUser, processesAuthorized, (100 - decreasePercent), numberOfProcess);

                return handlerAssembler.GetRecentProcesses(userStatistics);
            }
        }

        /// <summary>
        /// This matches any run from '&lt;' to the next '&gt;'. A stray '&lt;' in plain text can
        /// therefore remove text up to a later '&gt;'.
        /// </summary>
        private static readonly Regex HTML_TAGS_REGEX = new Regex("<[^>]+>", RegexOptions.IgnoreCase);
        #endregion Private Methods


    }
}
