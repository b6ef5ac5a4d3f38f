/*
 * Serves the case screens of a REST layer. It reads case summaries, tasks, events, subprocesses,
 * assignees, current work items and paged activity, entity, user and admin logs. It also creates,
 * aborts and reassigns cases, takes ownership of and releases tasks, and manages failed
 * asynchronous work items and RPA jobs. Most read paths load the process instance through
 * CProcessManager, gather rows from CItemWFBiz, the query facade or the log facade, and hand them
 * to a HandlerVOAssembler built for that call, which shapes the value objects. Access is decided
 * by HasAccessToCase, which asks the case access services first and then tries every user who
 * delegated to the caller. Operations that register an operation cache always unregister it in a
 * finally block, and the job methods branch on the BackgroundJobExecutionType setting.
 */
using PrireNor.Authentication;
using PrireNor.Authorization;
using PrireNor.BL.Archiving;
using PrireNor.BL.Item;
using PrireNor.BL.User;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.BL;
using PrireNor.Defs.QueryEngine;
using PrireNor.Defs.TakeOwnership;
using PrireNor.Defs.WFES;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Configuration;
using PrireNor.Organization;
using PrireNor.Organization.UserDelegate;
using PrireNor.Render.JQuery.View;
using PrireNor.Resources;
using PrireNor.UI.WFBiz;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.WFES.Query;
using PrireNor.WFES.WFE;
using PrireNor.WFES.WFE.Share;
using PrireNor.Web.Interfaces.BL;
using PrireNor.Web.Interfaces.Forms;
using PrireNor.Web.Interfaces.Interop.PushNotifications;
using PrireNor.Web.Interfaces.Operations;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.CaseHandler.Model;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.CaseHandler.Util;
using PrireNor.Web.Services.Rest.ProcessesHandler.Facade;
using PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject;
using PrireNor.Web.Services.Rest.QueryHandler.Util;
using PrireNor.Web.Services.Rest.QueryHandler.ValueObject;
using PrireNor.Web.Services.Rest.UserHandler.Facade;
using PrireNor.Web.Services.Util;
using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.DataServices.Processes;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.JSON;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire.Server;
using LanguageExt;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using CUser = PrireNor.BL.User.CUser;
using IJobSchedule = Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule;
using IJobStep = Prirenor.UtilCommon.Scheduler.Interfaces.IJobStep;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.MD.BusinessEntities.Security;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;

namespace PrireNor.Web.Services.Rest.CaseHandler.Facade
{
    /// <summary>
    /// The case facade
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    internal class CaseHandlerFacade : ICaseHandlerFacade
    {
        /// <summary>
        /// Process util
        /// </summary>
        private readonly IProcesses _processUtil;

        /// <summary>
        /// Item complement work flow to work flow bussiness layer
        /// </summary>
        private readonly CItemWFBiz _itemWfBiz;

        /// <summary>
        /// The c blwfes
        /// </summary>
        private readonly IBLWFES _cBLWFES;

        /// <summary>
        /// The resource catalog
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;

        /// <summary>
        /// The case manager
        /// </summary>
        private readonly ICaseManager _caseManager;

        /// <summary>
        /// The plan manager
        /// </summary>
        private readonly Interfaces.Plans.IPlanManager _planManager;

        /// <summary>
        /// The user manager factory
        /// </summary>
        private readonly IUserManagerFactory _userManagerFactory;

        /// <summary>
        /// The query facade
        /// </summary>
        private readonly PrireNor.WFES.Query.IQueryFacade _queryFacade;

        /// <summary>
        /// The processes data facade
        /// </summary>
        private readonly ProcessesDataFacade _processDataFacade;

        /// <summary>
        /// The cases assembler
        /// </summary>
        private readonly ICasesAssembler _cassesAssembler;

        /// <summary>
        /// The user handler facade
        /// </summary>
        private readonly IUserHandlerFacade _userHandlerFacade;

        /// <summary>
        /// The push notification facade
        /// </summary>
        private readonly PrireNor.Interop.PushNotifications.Contracts.IPushNotificationFacade _pushNotificationFacade;

        /// <summary>
        /// The autorization
        /// </summary>
        private readonly IBLAuthorization _autorization;

        /// <summary>
        /// The settings
        /// </summary>
        private readonly Prirenor.Metadata.Settings.ISettingsFactory _settings;

        /// <summary>
        /// The user delegation manager
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;

        /// <summary>
        /// The util
        /// </summary>
        private readonly QueryHandler.Util.Util _util;

        /// <summary>
        /// Indicates whether workitem offline asynchronous configuration is enabled.
        /// </summary>
        public static bool ASYNCH_CASES_OFFLINE = Prirenor.Settings.CSettingsFactory.Settings["ASYNCH_CASES_OFFLINE"] == "1";

        /// <summary>
        /// Indicates when async tasks need to be constantly checking for change
        /// </summary>
        private static readonly bool ASYNC_SHOW_FEEDBACK_ALWAYS = Prirenor.Settings.CSettingsFactory.Settings["ShowFeedbackForAllAsyncWorkitems"] == "1";

        /// <summary>
        /// The take ownership manager
        /// </summary>
        private readonly ITakeOwnershipManager _TakeOwnershipManager;

        /// <summary>
        /// The authentication
        /// </summary>
        private readonly PrireNor.Authentication.Service.IAuthenticationService _authentication;

        /// <summary>
        /// The operation facade
        /// </summary>
        private readonly IOperationFacade _operationFacade;

        /// <summary>
        /// The case access manager services
        /// </summary>
        private readonly ICaseAccessServices _caseAccessManagerServices;

        /// <summary>
        /// The process manager facade
        /// </summary>
        private readonly IProcessManagerFacade _processManagerFacade;

        /// <summary>
        /// The specific form service
        /// </summary>
        private readonly ISpecificFormService _specificFormService;

        /// <summary>
        /// The case resource repository
        /// </summary>
        private readonly Interfaces.CaseResources.ICaseResourceRepository _caseResourceRepository;

        /// <summary>
        /// The user manager
        /// </summary>
        private readonly IUserManager _userManager;

        /// <summary>
        /// The custom column facade
        /// </summary>
        private readonly PrireNor.WFES.Query.Facade.ICustomColumnFacade _customColumnFacade;

        /// <summary>
        /// Background job processor factory.
        /// </summary>
        private readonly IBackgroundJobProcessorFactory _jobProcessorFactory;

        /// <summary>
        /// Message factory.
        /// </summary>
        private readonly IMessageFactory _messageFactory;

        /// <summary>
        /// Payload factory.
        /// </summary>
        private readonly IPayloadFactory _payloadFactory;

        /// <summary>
        /// Resource factory.
        /// </summary>
        private readonly IResourceFactory _resourceFactory;

        /// <summary>
        /// Gets the log facade.
        /// </summary>
        /// <value>
        /// The log facade.
        /// </value>
        private IDataLogFacade LogFacade { get; }

        /// <summary>
        /// Gets the workflow engine facade.
        /// </summary>
        /// <value>
        /// The workflow engine facade.
        /// </value>
        private IBLWFES WorkflowEngineFacade { get; }

        /// <summary>
        /// Gets the application settings facade.
        /// </summary>
        /// <value>
        /// The application settings facade.
        /// </value>
        private IBLApplicationSettings ApplicationSettingsFacade { get; }

        /// <summary>
        /// The cancel case in progress
        /// </summary>
        private readonly string CANCEL_CASE_IN_PROGRESS = "Cancel cases in progress, {0} cases cancelled";

        /// <summary>
        /// The cancel case progress
        /// </summary>
        private readonly string CANCEL_CASE_PROGRESS = "{0} of {1} cases cancelled.";
        
        /// <summary>
        /// The cancel case error
        /// </summary>
        private readonly string CANCEL_CASE_ERROR = "Error on case: {0}. {1} cases cancelled";
        
        /// <summary>
        /// The cancel case finished
        /// </summary>
        private readonly string CANCEL_CASE_FINISHED = "{0} cases cancelled";

        /// <summary>
        /// Initializes a new instance of the <see cref="CaseHandlerFacade" /> class.
        /// </summary>
        /// <param name="logFacade">The log facade.</param>
        /// <param name="workflowEngineFacade">The workflow engine facade.</param>
        /// <param name="applicationSettingsFacade">The application settings facade.</param>
        /// <param name="processes">The processes.</param>
        /// <param name="resouceCatalog">The resouce catalog.</param>
        /// <param name="caseManager">The case manager.</param>
        /// <param name="planManager">The plan manager.</param>
        /// <param name="userManagerFactory">The user manager factory.</param>
        /// <param name="queryFacade">The query facade.</param>
        /// <param name="cassesAssembler">The cassed assembler.</param>
        /// <param name="userHandlerFacade">The user handler facade.</param>
        /// <param name="pushNotificationFacade">The push notification facade.</param>
        /// <param name="settings">The settings.</param>
        /// <param name="autorization">The autorization.</param>
        /// <param name="blWFES">The bl wfes.</param>
        /// <param name="userDelegationManager">The user delegation manager.</param>
        /// <param name="takeOwnershipManager">The take ownership manager</param>
        /// <param name="authentication">The authentication.</param>
        /// <param name="operationFacade">The operation facade.</param>
        /// <param name="processManagerFacade">The process manager facade.</param>
        /// <param name="caseAccessManagerServices">The case access manager services.</param>
        /// <param name="specificFormService">The service process service</param>
        /// <param name="customColumnFacade">The custom column facade.</param>
        /// <param name="jobProcessorFactory">Background job processor factory.</param>
        /// <param name="resourceFactory">Resource factory.</param>
        /// <param name="messageFactory">Message factory.</param>
        /// <param name="payloadFactory">Payload factory.</param>
        /// <param name="caseResourceRepository">Case resource repository.</param>
        public CaseHandlerFacade(
            IDataLogFacade logFacade,
            IBLWFES workflowEngineFacade,
            IBLApplicationSettings applicationSettingsFacade,
            IProcesses processes,
            IResourceCatalog resouceCatalog,
            ICaseManager caseManager,
            Interfaces.Plans.IPlanManager planManager,
            IUserManagerFactory userManagerFactory,
            PrireNor.WFES.Query.IQueryFacade queryFacade,
            ICasesAssembler cassesAssembler,
            IUserHandlerFacade userHandlerFacade,
            PrireNor.Interop.PushNotifications.Contracts.IPushNotificationFacade pushNotificationFacade,
            Prirenor.Metadata.Settings.ISettingsFactory settings,
            IBLAuthorization autorization,
            IBLWFES blWFES,
            IUserDelegationManager userDelegationManager,
            ITakeOwnershipManager takeOwnershipManager,
            PrireNor.Authentication.Service.IAuthenticationService authentication,
            Interfaces.Operations.IOperationFacade operationFacade,
            IProcessManagerFacade processManagerFacade,
            ICaseAccessServices caseAccessManagerServices,
            ISpecificFormService specificFormService,
            PrireNor.WFES.Query.Facade.ICustomColumnFacade customColumnFacade,
            IBackgroundJobProcessorFactory jobProcessorFactory,
            IResourceFactory resourceFactory,
            IMessageFactory messageFactory,
            IPayloadFactory payloadFactory,
            Interfaces.CaseResources.ICaseResourceRepository caseResourceRepository = null)
        {
            // Injected collaborators are only stored here; apart from the few objects built below,
            // nothing is called until a public method runs, so a missing dependency surfaces later
            // as a failure inside the method that uses it.
            this.LogFacade = logFacade;
            this.WorkflowEngineFacade = workflowEngineFacade;
            this.ApplicationSettingsFacade = applicationSettingsFacade;
            this._processUtil = processes;
            this._resourceCatalog = resouceCatalog;
            this._caseManager = caseManager;
            this._planManager = planManager;
            this._userManagerFactory = userManagerFactory;
            this._queryFacade = queryFacade;
            this._cassesAssembler = cassesAssembler;
            this._autorization = autorization;
            // The item business object is created directly rather than injected; it is the main
            // source of case rows, events, assignees, subprocesses and transition logs for almost
            // every read method.
            this._itemWfBiz = new CItemWFBiz();
            this._cBLWFES = blWFES;
            // The processes data facade comes from the custom data context rather than from
            // injection; SaveAsynchWorkItemOffLine uses it to resolve the active workflow of a
            // workflow class.
            this._processDataFacade = DataContext.GetCustomDataContext().Processes;
            this._userHandlerFacade = userHandlerFacade;
            this._pushNotificationFacade = pushNotificationFacade;
            this._settings = settings;
            this._userDelegationManager = userDelegationManager;
            // One query Util instance is kept per facade, and its Credential property is
            // overwritten by Workitems and GetUserTimeZoneDate before dates are formatted, so date
            // output always follows the credential of the most recent call on this instance.
            this._util = new QueryHandler.Util.Util();
            this._TakeOwnershipManager = takeOwnershipManager;
            this._authentication = authentication;
            this._operationFacade = operationFacade;
            this._processManagerFacade = processManagerFacade;
            this._caseAccessManagerServices = caseAccessManagerServices;
            this._specificFormService = specificFormService;
            // The case resource repository is optional in the signature, but the integer overload
            // of GetCaseSummary calls it to check discussions and comments, so that path needs a
            // repository to be supplied.
            this._caseResourceRepository = caseResourceRepository;
            // The user manager is created once from the factory here and is later captured by the
            // push notification message supplier to load the newly assigned user.
            this._userManager = userManagerFactory.CreateUserManager();
            this._customColumnFacade = customColumnFacade;
            this._jobProcessorFactory = jobProcessorFactory;
            this._resourceFactory = resourceFactory;
            this._messageFactory = messageFactory;
            this._payloadFactory = payloadFactory;
        }

        /// <summary>
        /// Gets the case activity log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case activity log</returns>
        public CaseActivityLogPageInfo GetCaseActivityLog(CCredential credential, int idCase, int idActualPage, int pageSize)
        {
            // The activity log is paged from a PaginationInfo whose total is -1; GetActivityLog
            // fills the page data, and both the page info and the data are wrapped into the
            // response object.
            DataPagedInfo caseActivityInfo = this.GetActivityLog(credential, idCase, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseActivityLogPageInfo(caseActivityInfo.PagInfo, caseActivityInfo.Data);
        }

        /// <summary>
        /// Gets the case activity detail log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitemFrom">The id workitem from.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case activity detail log</returns>
        public CaseActivityDetailLogPageInfo GetCaseActivityDetailLog(CCredential credential, int idCase, long idWorkitemFrom, int idActualPage, int pageSize)
        {
            // The detail log is restricted to the entries whose source work item is
            // idWorkitemFrom; GetActivityLogDetail sets TotalRecords to the localized row count
            // before the page is cut.
            DataPagedInfo caseActivityDetailInfo = this.GetActivityLogDetail(credential, idCase, idWorkitemFrom, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseActivityDetailLogPageInfo(caseActivityDetailInfo.PagInfo, caseActivityDetailInfo.Data);
        }

        /// <summary>
        /// Gets the case entity log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case entity log</returns>
        public CaseEntityLogPageInfo GetCaseEntityLog(CCredential credential, int idCase, int idActualPage, int pageSize)
        {
            // Entity log entries are grouped by entity before paging, so the totals count distinct
            // entities, not raw log rows.
            DataPagedInfo caseEntityInfo = this.GetEntityLog(credential, idCase, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseEntityLogPageInfo(caseEntityInfo.PagInfo, caseEntityInfo.Data);
        }

        /// <summary>
        /// Gets the case entity detail log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idEntity">The idEntity.</param>
        /// <param name="userFullName">Name of the user full.</param>
        /// <param name="attribDisplayName">Display name of the attribute.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>
        /// the case entity detail log
        /// </returns>
        public CaseEntityDetailLogPageInfo GetCaseEntityDetailLog(CCredential credential, int idCase, int idEntity, string userFullName, string attribDisplayName, int idActualPage, int pageSize)
        {
            // The user full name and attribute display name are not sent to the log query; they
            // are applied afterwards as filters by the assembler on the localized table.
            DataPagedInfo caseEntityInfo = this.GetEntityDetailLog(credential, idCase, idEntity, userFullName, attribDisplayName, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseEntityDetailLogPageInfo(caseEntityInfo.PagInfo, caseEntityInfo.Data);
        }

        /// <summary>
        /// Gets the case user log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case user log</returns>
        public CaseUserLogPageInfo GetCaseUserLog(CCredential credential, int idCase, int idActualPage, int pageSize)
        {
            // Returns one page of the users who changed the case; whether entity detail is shown
            // depends on the EnableEntityLog application setting read inside GetUserLog.
            DataPagedInfo caseUserInfo = this.GetUserLog(credential, idCase, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseUserLogPageInfo(caseUserInfo.PagInfo, caseUserInfo.Data);
        }

        /// <summary>
        /// Gets the case user detail log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="entDisplayName">Display name of the ent.</param>
        /// <param name="attribDisplayName">Display name of the attribute.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case user detail log</returns>
        public CaseUserDetailLogPageInfo GetCaseUserDetailLog(CCredential credential, int idCase, int idUser, string entDisplayName, string attribDisplayName, int idActualPage, int pageSize)
        {
            // Mirrors the entity detail log: the log facade is queried for the case and user only,
            // and the entity and attribute names become in-memory filters.
            DataPagedInfo caseUserDetailInfo = this.GetUserDetailLog(credential, idCase, idUser, entDisplayName, attribDisplayName, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseUserDetailLogPageInfo(caseUserDetailInfo.PagInfo, caseUserDetailInfo.Data);
        }

        /// <summary>
        /// Gets the case admin log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idActualPage">The id actual page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns>the case user log</returns>
        public CaseAdminLogPageInfo GetCaseAdminLog(CCredential credential, int idCase, int idActualPage, int pageSize)
        {
            // Administrative operations on the case are converted to a table, localized and paged
            // through the public GetAdminLog helper.
            DataPagedInfo caseAdminInfo = this.GetAdminLog(credential, idCase, BuildDataPagedInfoObject(idActualPage, pageSize));
            return BuildCaseAdminLogPageInfo(caseAdminInfo.PagInfo, caseAdminInfo.Data);
        }

        /// <summary>
        /// Sets the path sharing configuration.
        /// </summary>
        /// <param name="idWorkItem">The id work item.</param>
        /// <returns></returns>
        public KeyValuePair<string, bool> ShareActivty(long idWorkItem)
        {
            // The work item is shared through the workflow manager singleton; the returned pair
            // carries whatever success flag that call reports.
            bool shared;
            // The second argument is always true, so this method only ever turns sharing on for
            // the work item.
            shared = CWorkflowManager.WfManager.ShareWorkItem(idWorkItem, true);

            // The key "shared" is fixed, so clients read the flag under that name.
            return new KeyValuePair<string, bool>("shared", shared);
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="idWorkItem">Workitem</param>
        /// <returns>CaseSummary</returns>
        public CaseSummary GetCaseSummaryByWorkItem(CCredential credential, int idCase, long? idWorkItem)
        {
            // No access check is made here, unlike GetCaseSummary; the process is loaded directly
            // with the caller's credential.
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);

            List<CWorkItem> workItems = new List<CWorkItem>();

            // Without a work item id the list stays empty, so the assembler builds the summary
            // with no current work item.
            if (idWorkItem.HasValue)
            {
                CWorkItem workItem = null;
                // Only the single requested work item is looked up and passed on, whatever other
                // work items the case has.
                workItem = process.getWorkItemById(idWorkItem.Value);
                workItems.Add(workItem);
            }

            // A new assembler is built per call because it is bound to the caller's credential.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            return assembler.GetCaseSummary(process, workItems);
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="onlyUserWorkItems">Indicates whether only user work items is filtered.</param>
        /// <param name="eventAsTasks">Indicates whether events tasks he are showing in follow path</param>
        /// <returns>CaseSummary</returns>
        public CaseSummary GetCaseSummary(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventAsTasks, bool isMobileDevice, bool isAutoTesting)
        {
            // The process is loaded before the access check because the denied path still needs
            // its plan id, closed state and workflow id.
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            // Denied callers only get the placeholder summary when the case is not part of an
            // activity plan; plan cases fall through to the full summary below.
            if (!this.HasAccessToCase(credential, idCase))
            {
                Guid idPlan = process.IdPlan;
                // Guid.Empty marks a case that does not belong to an activity plan.
                if (idPlan.Equals(Guid.Empty))
                {
                    // The placeholder exposes only open or closed state and the workflow id, with
                    // HasAccessToCase false, so the client can show that the case exists without
                    // revealing its number, description, creator or tasks.
                    CaseSummary caseSummary = new CaseSummary(credential)
                    {
                        CanAccesToParentProcess = false,
                        CaseDescription = string.Empty,
                        CaseNumber = string.Empty,
                        CountAssigness = 0,
                        CountEvents = 0,
                        CountSubProcesses = 0,
                        CreatedBy = new CreatedBy(string.Empty, string.Empty, -1),
                        HasGlobalForm = false,
                        HelpUrl = string.Empty,
                        IdCase = 0,
                        IdParentCase = 0,
                        IdWorkflowParentCase = 0,
                        IsAborted = false,
                        IsDelegatedCase = false,
                        IsFavorite = false,
                        IsOpen = !process.IsClosed,
                        ParentDisplayName = string.Empty,
                        Process = string.Empty,
                        ProcessPath = string.Empty,
                        RadNumberParentCase = string.Empty,
                        CurrentState = new List<WorkItemInfo>(),
                        IsContextualized = true,
                        IsActivityPlan = false,
                        IsClosed = process.IsClosed,
                        IdWorkFlow = process.ProcessDefinition.Id,
                        HasAccessToCase = false,
                        hasDiscussionsOrComment = false
                    };
                    return caseSummary;
                }
            }

            // The full summary comes from the case query or, if the query returns no row, from the
            // raw case info row; see GetCaseSummaryByIdCase.
            CaseSummary casesSummaryToReturn = this.GetCaseSummaryByIdCase(credential, idCase, onlyUserWorkItems, eventAsTasks, isAutoTesting);
            // A positive parent id means this case is a subprocess; the parent's workflow id is
            // added so the client can open the parent.
            if (casesSummaryToReturn.IdParentCase > 0)
            {
                CProcess parentCase = CProcessManager.getProcessInstance(credential, casesSummaryToReturn.IdParentCase);
                casesSummaryToReturn.IdWorkflowParentCase = parentCase.ProcessDefinition.Id;

                // The parent link is cleared to 0 when the caller cannot see the parent case, so
                // the client does not offer navigation that would be refused.
                if (!this.HasAccessToCase(credential, parentCase.Id))
                {
                    casesSummaryToReturn.IdParentCase = 0;
                    casesSummaryToReturn.IdWorkflowParentCase = 0;
                }
            }

            // On mobile devices user interaction and exception tasks that are not enabled for
            // mobile are dropped; other task types are always kept.
            for (int i = 0; casesSummaryToReturn.CurrentState.Count > i; i++)
            {
                WorkItemInfo workItem = casesSummaryToReturn.CurrentState[i];
                if (isMobileDevice)
                {
                    if (workItem.TaskType == ETaskType.UserInteraction || workItem.TaskType == ETaskType.Exception)
                    {
                        if (!workItem.MobileAccess)
                        {
                            // After a removal the index is stepped back so the item that slid into
                            // position i is checked too; with items A, B, C and B removed, C moves
                            // to index 1 and is examined next.
                            casesSummaryToReturn.CurrentState.Remove(workItem);
                            i--;
                        }
                    }
                }
            }

            // EventCount
            casesSummaryToReturn.CountEvents = this.GetCaseEvents(credential, idCase, isAutoTesting).Events.Count;

            // SubProcesses Numb
            casesSummaryToReturn.CountSubProcesses = casesSummaryToReturn.CountSubProcesses == 0 ? this.GetCaseSubprocessesSummary(credential, idCase).SubProcess.Count : casesSummaryToReturn.CountSubProcesses;

            // assignee count
            casesSummaryToReturn.CountAssigness = this.GetCaseAssignees(credential, idCase).Count;
            //plan info
            casesSummaryToReturn.IdPlan = process.IdPlan;
            // The adhoc process id is copied so the client can tell adhoc cases apart from modeled
            // ones.
            casesSummaryToReturn.IdAdhocProcess = process.IdAdhocProcess;
            casesSummaryToReturn.IsClosed = process.IsClosed;
            // Cases outside a plan are always contextualized and carry their workflow id; plan
            // cases take the flag from the plan.
            if (process.IdPlan == Guid.Empty)
            {
                casesSummaryToReturn.IsContextualized = true;
                casesSummaryToReturn.IdWorkFlow = process.ProcessDefinition.Id;
            }
            else
            {
                casesSummaryToReturn.IsActivityPlan = true;
                // GetPlan is called only when IdPlan is set, so the plan manager is never asked
                // for Guid.Empty.
                casesSummaryToReturn.IsContextualized = this._planManager.GetPlan(process.IdPlan).Contextualized;

            }
            // Discussions may be stored under the case number or under the numeric case id; the id
            // is checked only when the case number finds nothing.
            bool hasDiscussionsOrCommentInRadNumber = this._caseResourceRepository.HasDiscussionsOrComment(casesSummaryToReturn.CaseNumber);
            casesSummaryToReturn.hasDiscussionsOrComment = hasDiscussionsOrCommentInRadNumber ? hasDiscussionsOrCommentInRadNumber : this._caseResourceRepository.HasDiscussionsOrComment(idCase.ToString());
            return casesSummaryToReturn;
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <param name="onlyUserWorkItems">Indicates whether only user work items is filtered.</param>
        /// <param name="eventAsTasks">Indicates whether events tasks he are showing in follow path</param>
        /// <returns>CaseSummary</returns>
        public CaseSummary GetCaseSummary(CCredential credential, Guid guid, bool onlyUserWorkItems, bool eventAsTasks, bool isMobileDevice, bool isAutoTesting)
        {
            // Same flow as the integer overload, but run inside an operation cache and using
            // count-only queries for events, subprocesses and assignees.
            try
            {
                // The operation cache stays registered for every call below and is always released
                // in the finally block, even when a call throws.
                CCacheManager.RegisterOperationCache();
                CaseSummary casesSummaryToReturn;
                CProcess process = CProcessManager.getProcessInstance(credential, guid);
                // The integer case id is needed because access checks, subprocess counts and
                // assignee counts work on case ids, not guids.
                var idCase = CProcessManager.getIdCaseByGuid(guid);
                if (!this.HasAccessToCase(credential, idCase))
                {
                    // As in the integer overload, a denied caller gets the placeholder only when
                    // the case is not part of a plan.
                    if (process.IdPlan.Equals(Guid.Empty))
                    {
                        // This placeholder leaves IdWorkFlow and the discussion flag at their
                        // defaults, unlike the integer overload.
                        casesSummaryToReturn = new CaseSummary(credential)
                        {
                            CanAccesToParentProcess = false,
                            CaseDescription = string.Empty,
                            CaseNumber = string.Empty,
                            CountAssigness = 0,
                            CountEvents = 0,
                            CountSubProcesses = 0,
                            CreatedBy = new CreatedBy(string.Empty, string.Empty, -1),
                            HasGlobalForm = false,
                            HelpUrl = string.Empty,
                            IdCase = 0,
                            IdParentCase = 0,
                            IdWorkflowParentCase = 0,
                            IsAborted = false,
                            IsDelegatedCase = false,
                            IsFavorite = false,
                            IsOpen = !process.IsClosed,
                            ParentDisplayName = string.Empty,
                            Process = string.Empty,
                            ProcessPath = string.Empty,
                            RadNumberParentCase = string.Empty,
                            CurrentState = new List<WorkItemInfo>(),
                            IsContextualized = true,
                            IsActivityPlan = false,
                            IsClosed = process.IsClosed,
                            HasAccessToCase = false
                        };
                        return casesSummaryToReturn;
                    }
                }
                // The full summary is built from the integer id even though the request came by
                // guid.
                casesSummaryToReturn = this.GetCaseSummaryByIdCase(credential, idCase, onlyUserWorkItems, eventAsTasks, isAutoTesting);

                // A parent the caller cannot access is hidden by resetting both parent ids to 0.
                if (casesSummaryToReturn.IdParentCase > 0)
                {
                    CProcess parentCase = CProcessManager.getProcessInstance(credential, casesSummaryToReturn.IdParentCase);
                    casesSummaryToReturn.IdWorkflowParentCase = parentCase.ProcessDefinition.Id;

                    if (!this.HasAccessToCase(credential, parentCase.Id))
                    {
                        casesSummaryToReturn.IdParentCase = 0;
                        casesSummaryToReturn.IdWorkflowParentCase = 0;
                    }
                }

                // The same mobile filter as the integer overload: the index is decremented after
                // each removal so no entry is skipped.
                for (int i = 0; casesSummaryToReturn.CurrentState.Count > i; i++)
                {
                    WorkItemInfo workItem = casesSummaryToReturn.CurrentState[i];
                    if (isMobileDevice)
                    {
                        if (workItem.TaskType == ETaskType.UserInteraction || workItem.TaskType == ETaskType.Exception)
                        {
                            if (!workItem.MobileAccess)
                            {
                                casesSummaryToReturn.CurrentState.Remove(workItem);
                                i--;
                            }
                        }
                    }
                }

                //Number of Events
                casesSummaryToReturn.CountEvents = this.GetCaseEventsCount(credential, guid, isAutoTesting);

                // SubProcesses Numb
                casesSummaryToReturn.CountSubProcesses = casesSummaryToReturn.CountSubProcesses == 0 ? this.GetCaseSubprocessesCount(idCase) : casesSummaryToReturn.CountSubProcesses;

                // assignee count
                casesSummaryToReturn.CountAssigness = this.GetCaseAssigneesCount(credential, idCase);
                //plan info

                casesSummaryToReturn.IdPlan = process.IdPlan;
                // Closed state is taken from the live process, overriding whatever the query
                // reported.
                casesSummaryToReturn.IsClosed = process.IsClosed;
                // Without a plan the case is always contextualized; with a plan the flag comes
                // from the plan and IsActivityPlan is set.
                if (process.IdPlan == Guid.Empty)
                {
                    casesSummaryToReturn.IsContextualized = true;
                }
                else
                {
                    casesSummaryToReturn.IsActivityPlan = true;
                    // The plan is fetched only for plan cases, so a non-plan case never triggers a
                    // plan lookup.
                    casesSummaryToReturn.IsContextualized = this._planManager.GetPlan(process.IdPlan).Contextualized;
                }

                return casesSummaryToReturn;
            }
            finally
            {
                // Unregisters the cache opened at the start, on success, early return or exception
                // alike.
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns>CaseSummary</returns>
        public CaseSummary GetCaseSummaryByIdCase(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventsAsTasks, bool isAutoTesting)
        {
            // Builds the summary from the workitem query when it finds the case, otherwise from
            // the case table row.
            var assembler = new HandlerVOAssembler(credential);

            // Subprocess detail is not loaded here (loadCompleteSubprocessesInfo false), which
            // keeps the summary query light.
            DataSet dsCases = this.GetAllCases(credential, idCase, onlyUserWorkItems, eventsAsTasks, false, isAutoTesting);

            // If the case not exist on the cache
            if (dsCases.Tables[PrireNor.WFES.Query.QueryConsts.CaseTable].Rows.Count == 0)
            {
                // An empty query result is not treated as a missing case; the case row is read
                // directly as a second source.
                DataRow casesInfoRow = this._itemWfBiz.GetCaseInfo(idCase);

                // A null row means the case does not exist at all, and an empty summary bound to
                // the credential is returned instead of throwing.
                if (casesInfoRow == null)
                {
                    // If the case no exist in the cse table
                    return new CaseSummary(credential);
                }

                // Current work items are loaded with onlyRunning false and as a non-mobile
                // request, with no origin task or work item (-1, -1) and only summary subprocess
                // info.
                WorkItems currentWorkItems = this.GetCurrentWorkItems(credential, idCase, false, onlyUserWorkItems, false, true, -1, -1, false, false);

                // The assembler merges the raw case row with the current work items to fill the
                // summary.
                return assembler.GetCaseSummary(idCase, casesInfoRow, currentWorkItems);
            }
            else
            {
                // When the query found the case, the data set alone supplies every summary field.
                return assembler.GetCaseSummaryVO(idCase, dsCases);
            }
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <param name="eventsAsTasks">Indicates whether events is show like tasks</param>
        /// <returns>CaseSummary</returns>
        public CaseSummary GetCaseSummaryByGuid(CCredential credential, Guid guid, bool onlyUserWorkItems, bool eventsAsTasks)
        {
            // Guid twin of GetCaseSummaryByIdCase, using the guid-based query and case row
            // lookups.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Unlike the integer path, the guid version of GetAllCases has no auto-testing flag.
            DataSet dsCases = this.GetAllCases(credential, guid, onlyUserWorkItems, eventsAsTasks, false);

            // If the case not exist on the cache
            if (dsCases.Tables[PrireNor.WFES.Query.QueryConsts.CaseTable].Rows.Count == 0)
            {
                // Falls back to the case table row when the query returns no case.
                DataRow casesInfoRow = this._itemWfBiz.GetCaseInfo(guid);

                // A missing row yields an empty summary rather than an exception.
                if (casesInfoRow == null)
                {
                    // If the case no exist in the cse table
                    return new CaseSummary(credential);
                }

                // The work items are loaded with the guid overload using the same flags as the
                // integer path.
                WorkItems currentWorkItems = this.GetCurrentWorkItems(credential, guid, false, onlyUserWorkItems, false, true, -1, -1, false, false);

                return assembler.GetCaseSummary(guid, casesInfoRow, currentWorkItems);
            }
            else
            {
                // The query data set is enough when it contains the case.
                return assembler.GetCaseSummaryVO(guid, dsCases);
            }
        }

        /// <summary>
        /// Retrieves the data for an specific case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns>CaseTasks</returns>
        public CaseTasks GetCaseTasks(CCredential credential, int idCase)
        {
            // Case tasks are limited by the applications the user is authorized for.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            // The full user is loaded from domain and user name so its own credential can be used
            // for the authorization lookup.
            CUser user = GetUser(credential);

            // The authorized application ids let the assembler omit tasks belonging to
            // applications the user cannot use.
            ReadOnlyCollection<int> authorizedApplications = CUserAuthorizationManager.GetUserAuthorizationManager().GetUserAuthorization(user.Credential).GetAuthorizedApplications();
            // Queries only the user's own work items, with events not shown as tasks, and loads
            // complete subprocess info.
            return assembler.GetCaseTasks(idCase, this.GetAllCases(credential, idCase, true, false), authorizedApplications);
        }

        /// <summary>
        /// Retrieves all the events on one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case Identificator</param>
        /// <returns>CaseEvents</returns>
        public CaseEvents GetCaseEvents(CCredential credential, int idCase, bool isAutoTesting = false)
        {
            // Events come either from the adhoc process's in-memory work items or from the
            // database by case or case number.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);

            DataTable dtCurrentWorkitems;
            // The user is needed for the event queries, which receive it along with the
            // auto-testing flag.
            CUser user = GetUser(credential);
            // Adhoc processes keep their events as current work items, so they are read from the
            // process instead of the database.
            if (process.IsAdhocProcess)
            {
                // CurrentWorkItems is an untyped ArrayList, so every element is cast to CWorkItem
                // below.
                ArrayList dtCurrentWorkitemAdhoc = process.CurrentWorkItems;
                var response = new CaseEvents();
                var eventInfoList = new List<PrireNor.Web.Interfaces.Entities.Model.EventInfo>();
                foreach (var item in dtCurrentWorkitemAdhoc)
                {
                    // Only work items whose task type is Event become entries; other current work
                    // items are ignored.
                    if (((CWorkItem)item).Task.TaskType == ETaskType.Event)
                    {
                        var eventInfo = new PrireNor.Web.Interfaces.Entities.Model.EventInfo();

                        // Adhoc events are identified by the task guid, since adhoc tasks have no
                        // modeled task id to return.
                        eventInfo.GuidAdhocTask = ((CWorkItem)item).Task.Guid;
                        eventInfo.DisplayName = ((CWorkItem)item).Task.DisplayName;
                        eventInfo.IdWorkitem = ((CWorkItem)item).Id;
                        eventInfo.IdCase = idCase;
                        eventInfoList.Add(eventInfo);
                    }
                }

                response.Events = eventInfoList;
                // The adhoc process id is read with .Value, so an adhoc process must carry one
                // here.
                response.GuidWorkflow = process.IdAdhocProcess.Value;

                return response;
            }
            else
            {
                // With SkipSubprocessGlobalForm, events are collected across all processes sharing
                // the case number rather than only this case id.
                if (process.SkipSubprocessGlobalForm)
                {
                    dtCurrentWorkitems = this._itemWfBiz.GetEventsByRadNumber(process.RadicationNumber, user, isAutoTesting);
                }
                else
                {
                    dtCurrentWorkitems = this._itemWfBiz.GetEventsByIdCase(idCase, user, isAutoTesting);
                }
                // The assembler turns the event table into the CaseEvents result for the case id.
                return assembler.GetCaseEvents(idCase, dtCurrentWorkitems);
            }
        }

        /// <summary>
        /// Retrieves all the events on one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case Identificator</param>
        /// <returns>CaseEvents</returns>
        public CaseEvents GetCaseEvents(CCredential credential, Guid guid, bool isAutoTesting = false)
        {
            // Guid variant without the adhoc branch; events are read from the database only.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            CProcess process = CProcessManager.getProcessInstance(credential, guid);

            DataTable dtCurrentWorkitems;
            // The loaded user scopes the event query together with the auto-testing flag.
            CUser user = GetUser(credential);
            // When SkipSubprocessGlobalForm is set the case number is the key, so events of
            // horizontal subprocesses sharing it are included.
            if (process.SkipSubprocessGlobalForm)
            {
                dtCurrentWorkitems = this._itemWfBiz.GetEventsByRadNumber(process.RadicationNumber, user, isAutoTesting);
            }
            else
            {
                dtCurrentWorkitems = this._itemWfBiz.GetEventsByGuid(guid, user, isAutoTesting);
            }
            // The result is keyed by guid instead of case id.
            return assembler.GetCaseEvents(guid, dtCurrentWorkitems);
        }

        /// <summary>
        /// Gets the case events count.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="guid">The unique identifier.</param>
        /// <param name="isAutoTesting">if set to <c>true</c> [is automatic testing].</param>
        /// <returns></returns>
        public int GetCaseEventsCount(CCredential credential, Guid guid, bool isAutoTesting = false)
        {
            // Count-only variant of GetCaseEvents, used by the guid summary to avoid building
            // event objects.
            CProcess process = CProcessManager.getProcessInstance(credential, guid);
            CUser user = GetUser(credential);
            // Chooses between counting by case number and counting by guid with the same rule as
            // GetCaseEvents.
            if (process.SkipSubprocessGlobalForm)
            {
                return this._itemWfBiz.GetEventsCountByRadNumber(process.RadicationNumber, user, isAutoTesting);
            }
            else
            {
                return this._itemWfBiz.GetCountEventsByGuid(guid, user, isAutoTesting);
            }
        }

        /// <summary>
        /// Retrieves the subprocess asociated with one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns>CaseSubprocesses</returns>
        public CaseSubprocesses GetCaseSubprocesses(CCredential credential, int idCase)
        {
            // Lists subprocesses of a case and, when the workflow has customized columns, attaches
            // one value per column for each subprocess.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            ArrayList propertiesList = new ArrayList();
            propertiesList.Add("wfClsDisplayName");
            List<CustomizedSubProcessInfo> customCustomizedSubProcessInfoList = new List<CustomizedSubProcessInfo>();
            DataTable dtSubProcesses = this._itemWfBiz.GetSubProcesses(idCase, credential);
            // Without subprocess rows there is nothing to customize, and the assembler receives an
            // empty custom list.
            if (dtSubProcesses.Rows.Count > 0)
            {
                // The workflow class of the first row decides whether custom columns apply to
                // every row; all subprocess rows are assumed to share it.
                Guid idWorflowClass = Guid.Parse(dtSubProcesses.Rows[0]["guidWFClass"].ToString());
                if (this._customColumnFacade.HasCustomizedColumnsConfigured(idWorflowClass))
                {
                    foreach (DataRow row in dtSubProcesses.Rows)
                    {
                        // Each subprocess is queried on its own so its customized column values
                        // can be read.
                        int idSubCase = Convert.ToInt32(row["idCase"]);
                        string radNumber = Convert.ToString(row["radNumber"]);
                        int idSubWorfkpace = Convert.ToInt32(row["idWFClass"].ToString());

                        // The query facade is cast to IWorkItemQueryFacade; the injected
                        // implementation must support that interface.
                        Web.Interfaces.QueryEngine.Model.IWorkItemQuery filterCasesQuery = ((IWorkItemQueryFacade)this._queryFacade).CreateWorkItemQuery();
                        // The query is narrowed to one subprocess by case id, case number and
                        // workflow class id together.
                        filterCasesQuery.idCase.Add(idSubCase);
                        filterCasesQuery.RadNumber.Add(radNumber);
                        filterCasesQuery.idWFClass.Add(idSubWorfkpace);
                        // Widens the query to open and closed cases across all applications and
                        // marks it as a subprocess search.
                        this.ConfigWorkItemQuery(filterCasesQuery);
                        var queryResults = ((IWorkItemQueryFacade)this._queryFacade).WIQuery(filterCasesQuery);
                        DataTable dtCases = queryResults.Result.Tables[0];
                        // Entity-backed display columns are replaced by localized text before
                        // values are read.
                        LocalizeCasesTable(dtCases, queryResults);
                        foreach (DataColumn column in dtCases.Columns)
                        {
                            // Only columns that carry a non-empty header property are treated as
                            // customized columns; the rest of the result is ignored.
                            if (column.ExtendedProperties.Contains(PrireNor.WFES.Query.QueryConsts.ColumnHeaderProperty) &&
                                !Prirenor.UtilCommon.UtilCommons.IsEmpty(column.ExtendedProperties[PrireNor.WFES.Query.QueryConsts.ColumnHeaderProperty]))
                            {
                                // Reads the column value from the row whose idCase matches the
                                // subprocess, or null when none matches.
                                var value = GetValue(column.ColumnName, idSubCase, dtCases);
                                customCustomizedSubProcessInfoList.Add(new CustomizedSubProcessInfo(
                                    idSubCase,
                                    column.ColumnName,
                                    column.ExtendedProperties[PrireNor.WFES.Query.QueryConsts.ColumnHeaderProperty].ToString(),
                                    column.ExtendedProperties[PrireNor.WFES.Query.QueryConsts.AttributeDataTypeProperty].ToString(),
                                    value));
                            }
                        }
                    }
                }
            }
            // The parent process lets the assembler describe where the subprocess list belongs.
            CProcess parentProcess = this._itemWfBiz.GetParentProcess(idCase, credential);
            return assembler.GetCaseSubProcesses(idCase, dtSubProcesses, parentProcess, credential, customCustomizedSubProcessInfoList);
        }

        /// <summary>
        /// Retrieves the subprocess asociated with one case in summary view
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns>CaseSubprocesses</returns>
        public CaseSubprocesses GetCaseSubprocessesSummary(CCredential credential, int idCase)
        {
            // Summary view: subprocesses are listed without querying customized column values.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);


            ArrayList propertiesList = new ArrayList();
            propertiesList.Add("wfClsDisplayName");
            var customCustomizedSubProcessInfoList = new List<CustomizedSubProcessInfo>();
            // The subprocess list is requested with a null credential, so it is not filtered by
            // the caller here.
            List<SubProcessInfoExtended> listSubProcesses = this._itemWfBiz.GetListSubProcesses(idCase, null);

            // The parent process is still loaded with the caller's credential for the assembler.
            CProcess parentProcess = this._itemWfBiz.GetParentProcess(
                idCase,
                credential);
            // An empty custom column list is passed, so summary entries carry no customized data.
            return assembler.GetCaseSubProcesses(idCase, listSubProcesses, parentProcess, credential, customCustomizedSubProcessInfoList);
        }

        /// <summary>
        /// Retrieves the subprocess asociated with one case in summary view
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <returns>CaseSubprocesses</returns>
        public CaseSubprocesses GetCaseSubprocessesSummaryByGuid(CCredential credential, Guid guid)
        {
            // Guid version of the subprocess summary; it reads a subprocess table rather than a
            // typed list.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);


            var propertiesList = new ArrayList();
            propertiesList.Add("wfClsDisplayName");
            var customCustomizedSubProcessInfoList = new List<CustomizedSubProcessInfo>();
            // As in the integer summary, the subprocess table is requested without a credential.
            DataTable dtSubProcesses = this._itemWfBiz.GetSubProcesses(guid, null);
            CProcess parentProcess = this._itemWfBiz.GetParentProcess(guid, credential);
            return assembler.GetCaseSubProcesses(guid, dtSubProcesses, parentProcess, credential, customCustomizedSubProcessInfoList);
        }

        /// <summary>
        /// Retrieves the subprocesses asociated with one case
        /// </summary>
        /// <param name="idCase">Case identificator</param>
        /// <returns>Subprocesses count</returns>
        public int GetCaseSubprocessesCount(int idCase)
        {
            // Count-only query used by the guid summary instead of building the full subprocess
            // list.
            return this._itemWfBiz.GetSubProcessesCount(idCase, null);
        }

        /// <summary>
        /// Retrieves the assignees for an case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="preview">Indicates whether a name preview is required</param>
        /// <returns>A list of assignees for an case, if the user have a delegation one all the users delegated are retrieved</returns>
        public List<Assignee> GetCaseAssignees(CCredential credential, int idCase, bool preview = false)
        {
            // The case number path is used when SkipSubprocessGlobalForm is set, so assignees of
            // sibling processes sharing the number appear together.
            CProcess caseProcess = CProcessManager.getProcessInstance(credential, idCase);
            if (caseProcess.SkipSubprocessGlobalForm)
            {
                return this.GetCaseAssigneesByRadNumber(credential, caseProcess, preview);
            }
            else
            {
                // Task id 0 with no activity or adhoc task asks for the assignees of the case as a
                // whole.
                return this.GetTaskAssignees(credential, idCase, 0, null, null, preview);
            }
        }

        /// <summary>
        /// Retrieves the assignees for an case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <returns>A list of assignees for an case, if the user have a delegation one all the users delegated are retrieved</returns>
        public List<Assignee> GetCaseAssignees(CCredential credential, Guid guid)
        {
            // Guid variant; the preview option is not available on this path.
            CProcess caseProcess = CProcessManager.getProcessInstance(credential, guid);
            if (caseProcess.SkipSubprocessGlobalForm)
            {
                return this.GetCaseAssigneesByRadNumber(credential, caseProcess);
            }
            else
            {
                // Task id 0 and a null activity again request case-level assignees.
                return this.GetTaskAssignees(credential, guid, 0, null);
            }
        }

        /// <summary>
        /// Gets the case assignees count.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <returns></returns>
        public int GetCaseAssigneesCount(CCredential credential, int idCase)
        {
            // Count-only counterpart of GetCaseAssignees that chooses between case number and case
            // id with the same rule.
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            if (process.SkipSubprocessGlobalForm)
            {
                return this.GetCaseAssigneesCountByRadNumber(process.RadicationNumber);
            }
            else
            {
                // Task id 0 counts assignees for the whole case.
                return this.GetTaskAssigneesCount(idCase, 0);
            }
        }

        /// <summary>
        /// Retrieves the assignees for an task
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="idTask">Task identificator</param>
        /// <param name="idActivity">Activity guid identificator</param>
        /// <param name="preview">Indicates whether only a preview for names is returned</param>
        /// <returns>List of assignees</returns>
        public List<Assignee> GetTaskAssignees(CCredential credential, int idCase, int idTask, Guid? idActivity = null, Guid? idAdhocTask = null, bool preview = false)
        {
            // Assignee rows are read for the case, task, activity or adhoc task, then decorated
            // with the names of users who delegated to each assignee.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            DataTable dtAssignees = this._itemWfBiz.GetAssignees(idCase, idTask, idActivity, idAdhocTask);

            // Delegation is looked up per workflow class, which is why the process instance is
            // loaded here.
            this.GetNamesFromDelegatedUsers(ref dtAssignees, CProcessManager.getProcessInstance(credential, idCase));

            // The preview form returns assignees built for short name display; the full form
            // returns complete assignee objects.
            if (preview)
            {
                return assembler.GetAsigneesPreview(dtAssignees, credential);
            }
            else
            {
                return assembler.GetAsignees(dtAssignees, credential);
            }
        }

        /// <summary>
        /// Retrieves the assignees for an task
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <param name="idTask">Task identificator</param>
        /// <param name="idActivity">Activity guid identificator</param>
        /// <returns>List of assignees</returns>
        public List<Assignee> GetTaskAssignees(CCredential credential, Guid guid, int idTask, Guid? idActivity = null, Guid? idAdhocTask = null)
        {
            // Guid version without the preview option.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            DataTable dtAssignees = this._itemWfBiz.GetAssignees(guid, idTask, idActivity, idAdhocTask);

            // Adds the delegatesFullNames column before the table reaches the assembler.
            this.GetNamesFromDelegatedUsers(ref dtAssignees, CProcessManager.getProcessInstance(credential, guid));

            return assembler.GetAsignees(dtAssignees, credential);
        }

        /// <summary>
        /// Retrieves the assignees count for an task
        /// </summary>
        /// <param name="idCase">Case Identificator</param>
        /// <param name="idTask">Task Identificator</param>
        /// <returns>Assingees count</returns>
        public int GetTaskAssigneesCount(int idCase, int idTask)
        {
            // Direct count from the item layer; no delegation names are resolved.
            return this._itemWfBiz.GetAssigneesCount(idCase, idTask);
        }

        /// <summary>
        /// Retrieves the assignees for a main process by radNumber
        /// </summary>
        /// <param name="credential">user Identificator</param>
        /// <param name="process">process</param>
        /// <returns>A list of assignees for an case, if the user have a delegation one all the users delegated are retrieved</returns>
        public List<Assignee> GetCaseAssigneesByRadNumber(CCredential credential, CProcess process, bool preview = false)
        {
            // Lists assignees of every process sharing the case number.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // A plan id means the case view is loading, and plan task names are not localized
            // through task guids.
            bool loadingCaseView = process.IdPlan != Guid.Empty;
            // The false argument and the adhoc flag are forwarded so the item layer can shape the
            // query for adhoc processes.
            DataTable dtAssignees = this._itemWfBiz.GetAssigneesByRadNumber(process.RadicationNumber, false, process.IsAdhocProcess);
            ArrayList propertiesList = new ArrayList();
            // The unlocalized table is used as-is for plan and adhoc processes.
            DataTable localizedDtAssignees = dtAssignees;
            // Only modeled (non-plan, non-adhoc) processes have task guids in the resource catalog
            // to localize display names against.
            if (!loadingCaseView && !process.IsAdhocProcess)
            {
                propertiesList.Add("tskDisplayName");
                // tskDisplayName is replaced with the catalog's DisplayName for each row's
                // guidTask; the catalog is resolved through the service locator rather than the
                // injected field.
                localizedDtAssignees = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.LocalizeDataTable(dtAssignees, "guidTask", propertiesList, "DisplayName", true);
            }

            // Delegation names are added to the localized table, since that is the one returned.
            this.GetNamesFromDelegatedUsers(ref localizedDtAssignees, process);

            if (preview)
            {
                return assembler.GetAsigneesPreview(localizedDtAssignees, credential);
            }
            else
            {
                return assembler.GetAsignees(localizedDtAssignees, credential);
            }
        }

        /// <summary>
        /// Gets the case assignees count by rad number.
        /// </summary>
        /// <param name="radNumber">The rad number.</param>
        /// <returns></returns>
        public int GetCaseAssigneesCountByRadNumber(string radNumber)
        {
            // Count-only query keyed on the case number.
            return this._itemWfBiz.GetAssigneesCountByRadNumber(radNumber);
        }

        /// <summary>
        /// Gets the delegates full names.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <returns></returns>
        private void GetNamesFromDelegatedUsers(ref DataTable dtAssignees, CProcess process)
        {
            // Adds the column to the caller's table; DataColumnCollection.Add throws if it already
            // exists, so this runs once per table.
            dtAssignees.Columns.Add("delegatesFullNames");
            // Rows without delegators keep the new column empty.
            foreach (DataRow r in dtAssignees.Rows)
            {
                // Each row must carry idUser; its value is parsed through its string form.
                int userId = Convert.ToInt32(r["idUser"].ToString());
                // Returns an empty list on circular delegation, so a bad delegation chain never
                // stops the listing.
                List<int> delegatedUsers = this.GetUserDelegatedByUser(process, userId);
                if (delegatedUsers.Count > 0)
                {
                    string commaSeparateList = this._userDelegationManager.ListToCommaSeparatedString(delegatedUsers).Remove(0, 1); // Remove the first comma because the format is this ',idUser'
                    // The ids are turned into a single string of full names by the item layer and
                    // stored on the row.
                    string delegatedFullNameList = this._itemWfBiz.GetUserFullNamesByUserIds(commaSeparateList);
                    r["delegatesFullNames"] = delegatedFullNameList;
                }
            }
        }

        /// <summary>
        /// Gets the user has been delegated users.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        private List<int> GetUserDelegatedByUser(CProcess process, int userId)
        {
            // Users delegated by the given user are scoped to the process's workflow class.
            try
            {
                return this._userDelegationManager.GetUsersDelegatedByUser(userId, process.ProcessDefinition.WorkflowClassId);
            }
            catch (PrireNor.Organization.Exceptions.UserDelegationException ex)
            {
                // The circular delegation is written to the event log, and the assignee is shown
                // without delegates rather than failing the request.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(string.Format("When calculating the delegation of the user '{0}' there is a circular reference problem. \n", userId) + "Exception message: " + ex.Message, System.Diagnostics.EventLogEntryType.Error);
                // An empty list makes the caller skip the delegatesFullNames value for that row.
                return new List<int>();
            }
        }

        /// <summary>
        /// Gets the case metadata for customized columns from mobile devices
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="credential">The credential</param>
        /// <param name="idCase">Case id</param>
        /// <param name="allCases">Cases that the user must have access</param>
        /// <param name="idWorkflow">Workflow for the case</param>
        /// <param name="radNumber">Rad number for the case</param>
        /// <returns></returns>
        public CustomizedColumnsDataVO GetCustomizedColumnsData(
            HttpContext context,
            CCredential credential,
            int idCase,
            ref List<int> allCases,
            int idWorkflow,
            string radNumber)
        {
            // The processes-handler assembler is used here because it formats customized field
            // data.
            ProcessesHandler.Util.HandlerVOAssembler assembler = new ProcessesHandler.Util.HandlerVOAssembler(credential);

            // Custom objects are requested for the single case through the "I_idCase" filter,
            // first page of 10 rows, with no sort or search text.
            ReturnVO result = this._processUtil.GetCustomizedObjects(
                context,
                "I_idCase",
                idCase,
                credential,
                1,
                10,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                idWorkflow,
                idCase,
                radNumber,
                null,
                null,
                null);

            // Despite its name, the variable holds the loaded user; only its id is used below.
            var currentCulture = GetUser(credential);

            // Metadata comes straight from the query result so the client can render the column
            // headers.
            CustomizedColumnsDataVO customizedColumnData = new CustomizedColumnsDataVO() { Metadata = result.CustColumnsMetadataVO };
            List<int> allCasesList = new List<int>();
            // The total row count is computed from the result data set and given both to the
            // assembler and to the response.
            var totalRecords = CustomColumnsUtil.GetCountRows(result.Ds);
            // The assembler fills allCasesList with the case ids it emits; page 1 of size 10
            // matches the query above.
            customizedColumnData.Data = assembler.GetCustomizedFieldsData(result.Ds, result.CustColumnsMetadataVO.Attribs, currentCulture.idUser, null, 1, 10, totalRecords, ref allCasesList, result.CustColumnsMetadataVO.Metadata, false, false);
            // The ref parameter is replaced by a new list, so the caller's previous list is
            // discarded rather than extended.
            allCases = allCasesList;
            customizedColumnData.TotalRows = totalRecords;
            return customizedColumnData;
        }

        /// <summary>
        /// Gets the case metadata for customized columns from mobile devices
        /// </summary>
        /// <param name="context">The http context</param>
        /// <param name="credential">The credential</param>
        /// <param name="idCase">Case id</param>
        /// <param name="idWorkflow">Workflow for the case</param>
        /// <returns></returns>
        private CustomizedColumnsMetadataVO GetCustomizedColumnsMetadata(
            HttpContext context,
            CCredential credential,
            int idCase,
            int idWorkflow)
        {
            // Customized column metadata is workflow class wide, so the class id is resolved from
            // the case first.
            var idWorkflowClass = this._itemWfBiz.GetIdWFClassByIdCase(idCase);

            // Same query shape as GetCustomizedColumnsData but filtered by "I_idWFClass" and with
            // no case number; only metadata is kept.
            ReturnVO result = this._processUtil.GetCustomizedObjects(
                context,
                "I_idWFClass",
                idWorkflowClass,
                credential,
                1,
                10,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                false,
                idWorkflow,
                idCase,
                string.Empty,
                null,
                null,
                null);

            // Only the metadata part of the result is returned; the data set is dropped.
            return result.CustColumnsMetadataVO;
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, int idCase)
        {
            // Default entry point: only running, only the user's work items, non-mobile, with no
            // origin task or work item (-1).
            return this.GetCurrentWorkItems(credential, idCase, true, true, false, -1, -1);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, Guid guid)
        {
            // Guid default entry point with the same defaults as the integer one.
            return this.GetCurrentWorkItems(credential, guid, true, true, false, -1, -1);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param> 
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, int idCase, bool onlyRunning, bool onlyUserWorkItems, bool isMobileDevice, int fromTask, long fromWorkItemId)
        {
            // Adds eventsAsTasks false and isAutoTesting false and forwards to the nine-argument
            // overload.
            return this.GetCurrentWorkItems(credential, idCase, onlyRunning, onlyUserWorkItems, false, isMobileDevice, fromTask, fromWorkItemId, false);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param>
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, Guid guid, bool onlyRunning, bool onlyUserWorkItems, bool isMobileDevice, int fromTask, long fromWorkItemId)
        {
            // Adds eventsAsTasks false and forwards to the eight-argument guid overload.
            return this.GetCurrentWorkItems(credential, guid, onlyRunning, onlyUserWorkItems, false, isMobileDevice, fromTask, fromWorkItemId);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param>        
        /// <param name="eventsAsTasks">Indicates whether the events are showing as tasks or not</param>
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, int idCase, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId, bool isAutoTesting)
        {
            // Always loads complete subprocess information before reaching the full
            // implementation.
            return this.GetCurrentWorkItems(credential, idCase, onlyRunning, onlyUserWorkItems, eventsAsTasks, isMobileDevice, fromTask, fromWorkItemId, true, isAutoTesting);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param>
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, Guid guid, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId)
        {
            // Complete subprocess info is loaded and auto-testing is off on this guid path.
            return this.GetCurrentWorkItems(credential, guid, onlyRunning, onlyUserWorkItems, eventsAsTasks, isMobileDevice, fromTask, fromWorkItemId, true, false);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security Taken identificator</param>
        /// <param name="idCase">Case Identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param>
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <param name="LoadCompleteSubprocessesInfo">Indicates if the method load the complete information about subprocesses</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, int idCase, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId, bool LoadCompleteSubprocessesInfo, bool isAutoTesting)
        {
            // Builds the WorkItems view of a case: filtered current work items, subprocesses,
            // global form flag, parent case, post-process message and take-ownership state.
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            // Filters the process's current work items by ownership, task type and async state;
            // see the private GetCurrentWorkItems.
            List<CWorkItemFlat> listCurrentWorkItems = this.GetCurrentWorkItems(credential, process, onlyRunning, onlyUserWorkItems, eventsAsTasks, isMobileDevice, isAutoTesting);

            CaseSubprocesses subprocessesResult = null;
            // Complete subprocess info runs a work item query per subprocess for customized
            // columns, so callers that only need counts pass false.
            if (LoadCompleteSubprocessesInfo)
            {
                subprocessesResult = this.GetCaseSubprocesses(credential, process.Id);
            }
            else
            {
                subprocessesResult = this.GetCaseSubprocessesSummary(credential, process.Id);
            }

            // The global form is offered only when the workflow defines one and the caller may
            // access the case.
            bool idGlobalForm = process.ProcessDefinition.GlobalForm != Guid.Empty && this.HasAccessToCase(credential, idCase);
            // Starts as this case and is replaced by the topmost ancestor sharing the case number
            // when SkipSubprocessGlobalForm is set.
            int idParentCase = idCase;
            int idWorkFlow = process.ProcessDefinition.Id;

            // Maps the horizontal subprocesses of the radnumber
            if (process.SkipSubprocessGlobalForm)
            {
                // Climbs through parents with the same case number; for case 30 whose parent 20
                // shares its number and whose grandparent 10 does not, the result is 20.
                idParentCase = this.GetParentParentCase(credential, process.Id, process.RadicationNumber);
                CProcess parentProcess = CProcessManager.getProcessInstance(credential, idParentCase);
                // The global form flag is recomputed from that ancestor, since the form belongs to
                // it.
                idGlobalForm = parentProcess.ProcessDefinition.GlobalForm != Guid.Empty && this.HasAccessToCase(credential, parentProcess.Id);

                // The subprocesses are copied so the original list can be changed while the copy
                // is iterated.
                List<SubprocessInfo> subprocessList = new List<SubprocessInfo>();
                subprocessList.AddRange(subprocessesResult.SubProcess);
                foreach (SubprocessInfo subprocess in subprocessList)
                {
                    // Horizontal subprocesses share the case number and are not shown as child
                    // subprocesses, so those entries are removed.
                    if (subprocess.RadNumber == process.RadicationNumber)
                    {
                        subprocessesResult.SubProcess.Remove(subprocess);
                    }
                }
            }

            //Here we validate if the user can take the task when he accesses non subprocess cases, in the other validation in case of takenfailure you need to verify if the task change during the my query load
            UnAssignedVO takeOwnership = this._TakeOwnershipManager.GetUnAssignedConfiguration(
                fromWorkItemId,
                process,
                listCurrentWorkItems);

            // Only filled when no current work items remain; see GetLastTaskOfProcess.
            string messageAfterProcess = this.GetTaskMessageAfterProcess(
                process,
                listCurrentWorkItems,
                fromTask,
                fromWorkItemId);

            // The take-ownership flags from the unassigned configuration go into the response so
            // the client can show take or release options.
            return new WorkItems(
                idCase,
                listCurrentWorkItems,
                subprocessesResult,
                idGlobalForm,
                System.Convert.ToInt32(process.ProcessDefinition.FormsRenderVersion),
                process.RadicationNumber,
                idParentCase,
                messageAfterProcess,
                idWorkFlow,
                takeOwnership.IsAssignationMethodEveryone,
                takeOwnership.IsEnabledReadOnlyForAsigneeToEveryone,
                takeOwnership.IsCurrentUserCurrentAsignee,
                takeOwnership.CanWorkOnThisTask,
                takeOwnership.TotalAssigneesCount,
                process.ProcessDefinition.ProcDefClassId);
        }

        /// <summary>
        /// Retrieves the current work items for one case
        /// </summary>
        /// <param name="credential">User security Taken identificator</param>
        /// <param name="guid">Case Identificator</param>
        /// <param name="onlyRunning">Excludes past tasks form timeline </param>
        /// <param name="onlyUserWorkItems">Apply filter to shows the workitems created by user logued</param>
        /// <param name="isMobileDevice">Indicates whether the device that is requesting the tasks, is a mobile device</param>
        /// <param name="fromTask">The original task</param>
        /// <param name="fromWorkItemId">The original workitem id</param>
        /// <param name="LoadCompleteSubprocessesInfo">Indicates if the method load the complete information about subprocesses</param>
        /// <returns>WorkItems</returns>
        public WorkItems GetCurrentWorkItems(CCredential credential, Guid guid, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, int fromTask, long fromWorkItemId, bool LoadCompleteSubprocessesInfo, bool isAutoTesting)
        {
            // Resolves the integer id first, then loads the process by id, unlike other guid
            // methods that load by guid.
            int idCase = CProcessManager.getIdCaseByGuid(guid);
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            // Uses the same private filter as the integer overload.
            List<CWorkItemFlat> listCurrentWorkItems = this.GetCurrentWorkItems(credential, process, onlyRunning, onlyUserWorkItems, eventsAsTasks, isMobileDevice, isAutoTesting);

            CaseSubprocesses subprocessesResult = null;
            // Full or summary subprocess info, chosen as in the integer overload.
            if (LoadCompleteSubprocessesInfo)
            {
                subprocessesResult = this.GetCaseSubprocesses(credential, process.Id);
            }
            else
            {
                subprocessesResult = this.GetCaseSubprocessesSummary(credential, process.Id);
            }

            // The global form is offered only when defined and the caller may access the case.
            bool idGlobalForm = process.ProcessDefinition.GlobalForm != Guid.Empty && this.HasAccessToCase(credential, idCase);
            int idParentCase = idCase;
            int idWorkFlow = process.ProcessDefinition.Id;

            // Maps the horizontal subprocesses of the radnumber
            if (process.SkipSubprocessGlobalForm)
            {
                // Climbs to the topmost ancestor sharing the case number, using integer ids.
                idParentCase = this.GetParentParentCase(credential, process.Id, process.RadicationNumber);
                CProcess parentProcess = CProcessManager.getProcessInstance(credential, idParentCase);
                idGlobalForm = parentProcess.ProcessDefinition.GlobalForm != Guid.Empty && this.HasAccessToCase(credential, parentProcess.Id);

                // Copies the list so same-number subprocesses can be removed while iterating.
                List<SubprocessInfo> subprocessList = new List<SubprocessInfo>();
                subprocessList.AddRange(subprocessesResult.SubProcess);
                foreach (SubprocessInfo subprocess in subprocessList)
                {
                    // Removes horizontal subprocesses that share the current case number.
                    if (subprocess.RadNumber == process.RadicationNumber)
                    {
                        subprocessesResult.SubProcess.Remove(subprocess);
                    }
                }
            }

            // Message shown after the process advances, empty while work items remain.
            string messageAfterProcess = this.GetTaskMessageAfterProcess(
                process,
                listCurrentWorkItems,
                fromTask,
                fromWorkItemId);

            // This overload builds WorkItems without take-ownership data, using the shorter
            // constructor.
            return new WorkItems(
                idCase,
                listCurrentWorkItems,
                subprocessesResult,
                idGlobalForm,
                System.Convert.ToInt32(process.ProcessDefinition.FormsRenderVersion),
                process.RadicationNumber,
                idParentCase,
                messageAfterProcess,
                idWorkFlow,
                process.ProcessDefinition.ProcDefClassId);
        }

        /// <summary>
        /// Gets the task message after process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="workitems">The workitems.</param>
        /// <param name="fromTask">The original task.</param>
        /// <param name="fromWorkItemId">The original workitem id.</param>
        /// <returns></returns>
        private string GetTaskMessageAfterProcess(CProcess process, List<CWorkItemFlat> workitems, int fromTask, long fromWorkItemId)
        {
            // Empty unless a last task is found.
            string messageAfterProcess = string.Empty;

            // The last task is found only when the case has no current work items and an origin
            // task or work item was given.
            CTask lastTaskOfProcess = this.GetLastTaskOfProcess(process, workitems, fromTask, fromWorkItemId);

            if (lastTaskOfProcess != null)
            {
                // The task's MessageAfterProcess is localized by task guid, falling back to the
                // modeled message text.
                messageAfterProcess = this._resourceCatalog.GetStringMetadata(
                    lastTaskOfProcess.Guid,
                    "MessageAfterProcess",
                    lastTaskOfProcess.TaskVO.MessageAfterProcess);
            }

            return messageAfterProcess;
        }

        /// <summary>
        /// Gets the last task of process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="workitems">The workitems.</param>
        /// <param name="fromTask">The original task.</param>
        /// <param name="fromWorkItemId">The original workitem id.</param>
        /// <returns>the last task of process</returns>
        private CTask GetLastTaskOfProcess(CProcess process, List<CWorkItemFlat> workitems, int fromTask, long fromWorkItemId)
        {
            // Null means no message should be shown.
            CTask lastTaskOfProcess = null;

            // Adhoc processes have no modeled task definitions to look up, so they never produce a
            // message.
            if (!process.IsAdhocProcess)
            {
                // An origin task id takes precedence; -1 means none was supplied.
                if (workitems.Count == 0 && fromTask != -1)
                {
                    lastTaskOfProcess = process.ProcessDefinition.getTask(fromTask);
                }
                else if (workitems.Count == 0 && fromWorkItemId != -1)
                {
                    // The work item must exist in the process; its task id is then looked up in
                    // the process definition.
                    CWorkItem workitem = process.getWorkItemById(fromWorkItemId);
                    lastTaskOfProcess = process.ProcessDefinition.getTask(workitem.Task.TaskVO.Id);
                }
            }

            return lastTaskOfProcess;
        }

        /// <summary>
        /// Gets the parent process case at horizontal suprocesses by rad number
        /// </summary>
        /// <param name="idCase">identifier case</param>
        /// <param name="radNumber">case's radnumber</param>
        /// <returns>idCase</returns>
        public int GetParentParentCase(CCredential credential, int idCase, string radNumber)
        {
            // A parent id of 0 means the case has no parent, and the case itself is returned.
            int idParentProcess = this._itemWfBiz.GetParentProcess(idCase);
            CProcess parentProcess = null;
            if (idParentProcess != 0)
            {
                parentProcess = CProcessManager.getProcessInstance(credential, idParentProcess);
            }

            // Starts at the given case so a case with no same-number parent returns itself.
            int idActualCase = idCase;
            // The walk continues while a parent exists and shares the case number; the first
            // parent with a different number stops it.
            while (idParentProcess != 0 && parentProcess.RadicationNumber == radNumber)
            {
                // The parent becomes the current candidate before its own parent is looked up.
                idActualCase = idParentProcess;
                idParentProcess = this._itemWfBiz.GetParentProcess(idParentProcess);
                if (idParentProcess != 0)
                {
                    // The next parent's process is loaded only when it exists, so the loop
                    // condition never reads a missing process.
                    parentProcess = CProcessManager.getProcessInstance(credential, idParentProcess);
                }
            }

            // The highest ancestor reached that still shares the case number.
            return idActualCase;
        }

        /// <summary>
        /// Gets the parent process case at horizontal suprocesses by rad number
        /// </summary>
        /// <param name="guid">process guid</param>
        /// <param name="radNumber">case's radnumber</param>
        /// <returns>idCase</returns>
        public Guid GetParentParentCase(CCredential credential, Guid guid, string radNumber)
        {
            // The parent guid comes back as text and is parsed; the chain ends when it parses to
            // Guid.Empty.
            Guid idParentGuidProcess = new Guid(this._itemWfBiz.GetParentProcessGuid(guid));
            CProcess parentProcess = null;
            if (idParentGuidProcess != Guid.Empty)
            {
                // Loaded only for a real parent, so the loop condition can read its case number.
                parentProcess = CProcessManager.getProcessInstance(credential, idParentGuidProcess);
            }

            // Defaults to the given case when no parent shares the case number.
            Guid idActualCase = guid;
            // Same walk as the integer overload, keyed by guids.
            while (idParentGuidProcess != Guid.Empty && parentProcess.RadicationNumber == radNumber)
            {
                idActualCase = idParentGuidProcess;
                // Each step parses the next parent guid from text before testing it.
                idParentGuidProcess = new Guid(this._itemWfBiz.GetParentProcessGuid(idParentGuidProcess));
                if (idParentGuidProcess != Guid.Empty)
                {
                    parentProcess = CProcessManager.getProcessInstance(credential, idParentGuidProcess);
                }
            }

            // The guid of the highest ancestor sharing the case number.
            return idActualCase;
        }

        /// <summary>
        /// Creates a new case without information
        /// </summary>
        /// <param name="credential">The user credentials</param>
        /// <param name="idWfClass">Id workflow</param>
        /// <param name="defaultWeight">The default weight</param>
        /// <param name="caseDataText">Text with the attribute, value</param>
        /// <returns>The new case</returns>
        public WorkItems AddNewCase(CCredential credential, int idWfClass, int defaultWeight, string caseDataText, int idOrganization)
        {
            // Case data is optional; null or empty text creates the case without initial values.
            Dictionary<string, object> caseData = null;
            if (!string.IsNullOrEmpty(caseDataText))
            {
                caseData = ParseCaseData(caseDataText);
            }

            // Delegates with no entities context and a parent case id of 0.
            return this.AddNewCase(credential, idWfClass, defaultWeight, caseData, idOrganization, string.Empty, 0);
        }

        /// <summary>
        /// Creates a new case without information
        /// </summary>
        /// <param name="credential">The user credentials</param>
        /// <param name="idWfClass">Id workflow</param>
        /// <param name="defaultWeight">The default weight</param>
        /// <param name="caseDataText">Text with the attribute, value</param>
        /// <param name="entitiesContext"> Entity parent context</param>
        /// <returns>The new case</returns>
        public WorkItems AddNewCase(CCredential credential, int idWfClass, int defaultWeight, string caseDataText, int idOrganization, string entitiesContext, int idParentCase)
        {
            // Same parsing as the shorter overload, but forwards the entities context and parent
            // case.
            Dictionary<string, object> caseData = null;
            if (!string.IsNullOrEmpty(caseDataText))
            {
                // The JSON text becomes an xpath-to-value dictionary.
                caseData = ParseCaseData(caseDataText);
            }

            return this.AddNewCase(credential, idWfClass, defaultWeight, caseData, idOrganization, entitiesContext, idParentCase);
        }

        /// <summary>
        /// Expects a JSON array of objects with "xpath" and "value"; for
        /// [{"xpath":"a","value":"10%25"}] the result maps a to "10%".
        /// </summary>
        private Dictionary<string, object> ParseCaseData(string caseDataText)
        {
            Dictionary<string, object> caseData = new Dictionary<string, object>();
            // Invalid JSON text throws from the JSONArray constructor and aborts case creation.
            JSONArray parameters = new JSONArray(caseDataText);
            // FormatUtil is built without context objects; only its business key helper is used.
            FormatUtil formatUtil = new FormatUtil(null, null);
            for (int i = 0; i < parameters.length(); i++)
            {
                JSONObject item = (JSONObject)parameters.get(i);
                string key = item.getString("xpath");
                object value = item.get("value");
                // Only string values are URI-unescaped; numbers and booleans pass through
                // unchanged.
                if (value is string)
                {
                    value = Uri.UnescapeDataString((string)value);
                }

                // A value starting with "{" is treated as a business key JSON object and converted
                // by FormatUtil; a brace later in the text does not trigger this.
                if (value != null && value.ToString().IndexOf("{") == 0)
                {
                    value = formatUtil.ProcessJSONBusinessKeyValue(value.ToString());
                }

                // Dictionary.Add throws on a repeated xpath, so each attribute may appear once.
                caseData.Add(key, value);
            }
            // Insertion order follows the JSON array order.
            return caseData;
        }

        /// <summary>
        /// Creates the case inside an operation cache and returns its current work items.
        /// </summary>
        private WorkItems AddNewCase(CCredential credential, int idWfClass, int defaultWeight, Dictionary<string, object> caseData, int idOrganization, string entitiesContext, int idParentCase)
        {
            // Registered before the try so the finally block always has a registration to remove.
            PrireNor.Cache.CCacheManager.RegisterOperationCache();
            try
            {
                // Null case info means the case manager receives no initial values.
                Hashtable caseInfo = null;
                if (caseData != null)
                {
                    caseInfo = new Hashtable();
                    // Values are copied unchanged into a Hashtable, the type the case manager
                    // expects.
                    foreach (string key in caseData.Keys)
                    {
                        object value = caseData[key];
                        caseInfo.Add(key, value);
                    }
                }
                // The organization, entities context and parent case are passed through;
                // idParentCase 0 means no parent.
                Case newCase = this._caseManager.CreateCase(idWfClass, credential, idOrganization, entitiesContext, idParentCase, caseInfo);
                // Returns the new case's work items with the default filters: running, user-only,
                // non-mobile.
                return this.GetCurrentWorkItems(credential, newCase.Id);
            }
            finally
            {
                // Always released, including when case creation throws.
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Creates an empty asynch workitem offline execution previously added to waiting state configured as:
        /// [*]NextTask: Different of Null
        /// [*]NextTaskState: Waiting
        /// 
        /// BECAREFUL: The worker's name is expected when offline case are created.
        /// </summary>
        /// <param name="idWFClass">Workflow class identifier</param>
        /// <param name="awCaseCreationContext">Context used for new case creation and execution</param>
        /// <param name="idWorkflow">Workflow identifier</param>
        /// <returns></returns>
        public KeyValuePair<string, bool> SaveAsynchWorkItemOffLine(int idWFClass, string awCaseCreationContext, int idWorkflow)
        {
            // A blank process object is used only to schedule the offline execution.
            CProcess process = new CProcess();
            // The active workflow of the class is looked up, so the execution always runs on the
            // current version.
            int workflowId = this._processDataFacade.GetActiveWorkflowFromWorkflowClass(idWFClass).Id;
            // The context string is stored as UTF-8 bytes.
            process.createAsynchWorkitemOffLine(idWFClass, Encoding.UTF8.GetBytes(awCaseCreationContext), workflowId);

            // Always reports true; any failure surfaces as an exception instead.
            return new KeyValuePair<string, bool>("AddedAsyncWorkItemOffLine", true);
        }

        #region Auxiliar methods

        /// <summary>
        /// Retrieves the Activity Log
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Activity Log Data including pagination info</returns>
        private DataPagedInfo GetActivityLog(
            CCredential credential,
            int idCase,
            PaginationInfo pagInfo)
        {
            // Builds the activity log of the case as a list of value objects plus the unchanged
            // pagination info.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get process information
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);

            // Get the log information
            DataTable results = this.LogFacade.GetActivityLog(idCase);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(results);

            // HideTaskTypesInStateLog defaults to false when the setting is missing.
            bool hideTaskTypes = Prirenor.Settings.CSettingsFactory.GetBoolean("HideTaskTypesInStateLog", false);

            // Assemble response
            List<CaseActivityLogVO> caseActivityLogList = assembler.GetCaseActivityLog(idCase, process.RadicationNumber, caseLocalized, hideTaskTypes, pagInfo);

            // Pagination info is returned as received; this path does not set TotalRecords.
            return new DataPagedInfo(pagInfo, caseActivityLogList);
        }

        /// <summary>
        /// Gets the activity log detail.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="idWorkitemFrom">The id workitem identifier.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Activity Log Detail including pagination info</returns>
        private DataPagedInfo GetActivityLogDetail(
            CCredential credential,
            int idCase,
            long idWorkitemFrom,
            PaginationInfo pagInfo)
        {
            // The detail entries for one source work item are converted to a table so they can be
            // localized and paged.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.EntityLog.CaseActivityDetailLog> caseActivityEntryList = this.LogFacade.GetActivityDetailLogEntry(idCase, idWorkitemFrom);

            // Convert logs into data.table
            DataTable dt = this.CaseActivityInfoToDataTable(caseActivityEntryList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // update total records after localization
            pagInfo.TotalRecords = caseLocalized.Rows.Count;

            // Assemble response
            List<CaseActivityDetailLogVO> caseActivityDetailList = assembler.GetCaseActivityLogDetail(idWorkitemFrom, caseLocalized, pagInfo);

            // Returns the page together with its updated total.
            return new DataPagedInfo(pagInfo, caseActivityDetailList);
        }

        /// <summary>
        /// Gets the entity detail log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Entity Log including pagination info</returns>
        private DataPagedInfo GetEntityLog(
            CCredential credential,
            int idCase,
            PaginationInfo pagInfo)
        {
            // Entity log entries become a three-column table before localization.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.EntityLog.EntityLogInfo> caseEntityList = this.LogFacade.GetEntityLogEntry(idCase);

            // Convert logs into data.table
            DataTable dt = this.EntityLogInfoToDataTable(caseEntityList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // An empty table is used as-is, because CopyToDataTable throws on a sequence with no
            // rows.
            DataTable distinctCaseLocalized = caseLocalized;
            if (caseLocalized.Rows.Count > 0)
            {
                // Rows are grouped by entity id, display name and guid, keeping the first row of
                // each group, so each entity appears once.
                distinctCaseLocalized = caseLocalized.AsEnumerable()
                .GroupBy(r => new { idEnt = r["idEnt"], entDisplayName = r["entDisplayName"], guidEnt = r["guidEnt"] })
                .Select(g => g.FirstOrDefault()).CopyToDataTable();
            }

            // update total records after localization
            pagInfo.TotalRecords = distinctCaseLocalized.Rows.Count;

            // Assemble response
            List<EntityLogInfo> caseEntityLogList = assembler.GetEntityLog(idCase, distinctCaseLocalized, Prirenor.Settings.CSettingsFactory.GetBoolean("EnableEntityLog", false), pagInfo);

            // The EnableEntityLog setting (default false) is forwarded so the assembler can decide
            // how much detail to expose.
            return new DataPagedInfo(pagInfo, caseEntityLogList);
        }

        /// <summary>
        /// Gets the entity detail log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="idEnt">The idEntity identifier.</param>
        /// <param name="userFullName">Name of the user full.</param>
        /// <param name="attribDisplayName">Display name of the attribute.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Entity Detail Log including pagination info</returns>
        private DataPagedInfo GetEntityDetailLog(
            CCredential credential,
            int idCase,
            int idEnt,
            string userFullName,
            string attribDisplayName,
            PaginationInfo pagInfo)
        {
            // Entity detail entries for the case and entity; name filters are applied in memory
            // afterwards.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> entityDetailList = this.LogFacade.GetEntityDetailLogEntry(idCase, idEnt, string.Empty, string.Empty);

            // Convert logs into data.table
            DataTable dt = this.UserLogDetailInfoToDataTable(entityDetailList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // Filters
            Dictionary<string, string> arrFilters = new Dictionary<string, string>()
            {
                { "fullName", userFullName },
                { "attribDisplayName", attribDisplayName }
            };

            // Assemble response
            List<EntityDetailLogInfo> userLogList = assembler.GetEntityDetailLog(idCase, idEnt, caseLocalized, pagInfo, arrFilters);

            // Pagination info is returned as received; the assembler receives it to cut the page.
            return new DataPagedInfo(pagInfo, userLogList);
        }

        /// <summary>
        /// Retrieves the User Log
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>User Log including pagination info</returns>
        private DataPagedInfo GetUserLog(
            CCredential credential,
            int idCase,
            PaginationInfo pagInfo)
        {
            // Users who changed the case, converted to a five-column table.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> caseUserList = this.LogFacade.GetUserLogEntry(idCase);

            // Convert logs into data.table
            DataTable dt = this.UserLogInfoToDataTable(caseUserList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // EnableEntityLog is read from application settings as a raw string and given to the
            // assembler unparsed.
            string resultValue = this.ApplicationSettingsFacade.GetAppSetting("EnableEntityLog");

            // update total records after localization
            pagInfo.TotalRecords = caseLocalized.Rows.Count;

            // Assemble response
            List<UserLogInfo> caseUserLogList = assembler.GetUserLog(idCase, caseLocalized, resultValue, pagInfo);

            // Total records reflects the localized row count.
            return new DataPagedInfo(pagInfo, caseUserLogList);
        }

        /// <summary>
        /// Retrieves the User Log Detail
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="idUser">The idUser identifier.</param>
        /// <param name="entDisplayName">Display name of the ent.</param>
        /// <param name="attribDisplayName">Display name of the attribute.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>User Log Detail including pagination info</returns>
        private DataPagedInfo GetUserDetailLog(
            CCredential credential,
            int idCase,
            int idUser,
            string entDisplayName,
            string attribDisplayName,
            PaginationInfo pagInfo)
        {
            // User detail entries for the case and user; entity and attribute names are filtered
            // in memory.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> userDetailEntryList = this.LogFacade.GetUserDetailLogEntry(idCase, idUser, string.Empty, string.Empty);

            // Convert logs into data.table
            DataTable dt = this.UserLogDetailEntryInfoToDataTable(userDetailEntryList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // filters
            Dictionary<string, string> arrFilters = new Dictionary<string, string>()
            {
                { "entDisplayName", entDisplayName },
                { "attribDisplayName", attribDisplayName }
            };

            // Assemble response
            List<UserLogDetailInfo> userLogList = assembler.GetUserDetailLog(idCase, caseLocalized, pagInfo, arrFilters);

            // Returns the filtered page with the pagination info.
            return new DataPagedInfo(pagInfo, userLogList);
        }

        /// <summary>
        /// Retrieves the Admin Log
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <param name="pagInfo">Pagination info</param>
        /// <returns>Admin Log including pagination info</returns>
        public DataPagedInfo GetAdminLog(
            CCredential credential,
            int idCase,
            PaginationInfo pagInfo)
        {
            // Public so other components can page the admin log directly with their own
            // PaginationInfo.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

            // Get the log information
            List<Prirenor.Interfaces.CaseLog.AdminLogInfo> caseAdminList = this.LogFacade.GetAdminLog(idCase);

            // Convert logs into data.table
            DataTable dt = this.AdminLogInfoToDataTable(caseAdminList);

            // Localize process workItems
            DataTable caseLocalized = this.LogFacade.LocalizeDataTable(dt);

            // update total records after localization
            pagInfo.TotalRecords = caseLocalized.Rows.Count;

            // Assemble response
            List<AdminLogInfo> adminLogList = assembler.GetAdminLog(idCase, caseLocalized, pagInfo);

            // TotalRecords on the caller's PaginationInfo has been changed by this call.
            return new DataPagedInfo(pagInfo, adminLogList);
        }

        /// <summary>
        /// Admins the log information to data table.
        /// </summary>
        /// <param name="adminLogInfo">The admin log information.</param>
        /// <returns>A data table with the Admin Log info</returns>
        private DataTable AdminLogInfoToDataTable(List<Prirenor.Interfaces.CaseLog.AdminLogInfo> adminLogInfo)
        {
            // Column order must match the Rows.Add argument order below, since rows are added by
            // position.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("Operation", typeof(int));
            dt.Columns.Add("FullName", typeof(string));
            dt.Columns.Add("guidTask", typeof(Guid));
            dt.Columns.Add("Task", typeof(string));
            dt.Columns.Add("AditionalInformation", typeof(string));
            dt.Columns.Add("PrirenorLogDate", typeof(DateTime));

            // Values are added positionally; a type mismatch, such as a non-DateTime log date,
            // throws from Rows.Add.
            adminLogInfo.ForEach(info => dt.Rows.Add(info.Operation, info.FullName, info.GuidTask, info.Task, info.AditionalInformation, info.PrirenorLogDate));

            return dt;
        }

        /// <summary>
        /// Cases the activity information to data table.
        /// </summary>
        /// <param name="caseList">The case list.</param>
        /// <returns>A data table with the case activity info</returns>
        private DataTable CaseActivityInfoToDataTable(List<Prirenor.Interfaces.EntityLog.CaseActivityDetailLog> caseList)
        {
            // Column order matches the positional values added below.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("entDisplayName", typeof(string));
            dt.Columns.Add("idEnt", typeof(int));
            dt.Columns.Add("idSurrogateKey", typeof(int));
            dt.Columns.Add("idAttrib", typeof(int));
            dt.Columns.Add("attribDisplayName", typeof(string));
            dt.Columns.Add("attribName", typeof(string));
            dt.Columns.Add("alNewValue", typeof(string));
            dt.Columns.Add("blEntryDate", typeof(DateTime));
            dt.Columns.Add("guidAttrib", typeof(string));
            dt.Columns.Add("guidEnt", typeof(string));

            // IdEntity feeds the idEnt column; every entry becomes one row.
            caseList.ForEach(info => dt.Rows.Add(info.EntDisplayName, info.IdEntity, info.IdSurrogateKey, info.IdAttrib, info.AttribDisplayName, info.AttribName, info.AlNewValue, info.BlEntryDate, info.GuidAttrib, info.GuidEnt));

            return dt;
        }

        /// <summary>
        /// Entities the log information to data table.
        /// </summary>
        /// <param name="entityList">The entity list.</param>
        /// <returns>A data table with the entity log info</returns>
        private DataTable EntityLogInfoToDataTable(List<Prirenor.Interfaces.EntityLog.EntityLogInfo> entityList)
        {
            // Three columns, later used as the grouping key for distinct entities.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("idEnt", typeof(int));
            dt.Columns.Add("entDisplayName", typeof(string));
            dt.Columns.Add("guidEnt", typeof(string));

            // One row per entity log entry, duplicates included; GetEntityLog removes them after
            // localization.
            entityList.ForEach(info => dt.Rows.Add(info.IdEntity, info.EntityDisplayName, info.GuidEnt));

            return dt;
        }

        /// <summary>
        /// Users the log info to data table.
        /// </summary>
        /// <param name="listUserDetailLog">The list user detail log.</param>
        /// <returns>A data table with the user log info</returns>
        private DataTable UserLogInfoToDataTable(List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> listUserDetailLog)
        {
            // Five user columns; Position feeds posName.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("idUser", typeof(int));
            dt.Columns.Add("fullName", typeof(string));
            dt.Columns.Add("fullUserName", typeof(string));
            dt.Columns.Add("idPosition", typeof(int));
            dt.Columns.Add("posName", typeof(string));

            // Positional add; IdPosition must convert to int.
            listUserDetailLog.ForEach(info => dt.Rows.Add(info.IdUser, info.FullName, info.FullUserName, info.IdPosition, info.Position));

            return dt;
        }

        /// <summary>
        /// Users the log detail information to data table.
        /// </summary>
        /// <param name="entityInfoResult">The entity information result.</param>
        /// <returns>A data table with the user log detail info</returns>
        private DataTable UserLogDetailInfoToDataTable(List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> entityInfoResult)
        {
            // blEntryDate is a string column here, so dates are kept as text.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("idEnt", typeof(int));
            dt.Columns.Add("entDisplayName", typeof(string));
            dt.Columns.Add("fullName", typeof(string));
            dt.Columns.Add("guidEnt", typeof(string));
            dt.Columns.Add("idAttrib", typeof(int));
            dt.Columns.Add("attribDisplayName", typeof(string));
            dt.Columns.Add("attribName", typeof(string));
            dt.Columns.Add("guidAttrib", typeof(string));
            dt.Columns.Add("idTask", typeof(int));
            dt.Columns.Add("tskDisplayName", typeof(string));
            dt.Columns.Add("guidTask", typeof(string));
            dt.Columns.Add("idSurrogateKey", typeof(string));
            dt.Columns.Add("alNewValue", typeof(string));
            dt.Columns.Add("posName", typeof(string));
            dt.Columns.Add("blEntryDate", typeof(string));

            // The order of values must track the column list exactly, from idEnt through
            // blEntryDate.
            entityInfoResult.ForEach(info => dt.Rows.Add(info.IdEntity, info.EntDisplayName, info.FullName, info.GuidEnt, info.IdAttrib, info.AttribDisplayName, info.AttribName, info.GuidAttrib, info.IdTask, info.TskDisplayName, info.GuidTask, info.IdSurrogateKey, info.AlNewValue, info.Position, info.BlEntryDate));

            return dt;
        }

        /// <summary>
        /// Users the log detail entry information to data table.
        /// </summary>
        /// <param name="entityInfoResult">The entity information result.</param>
        /// <returns>A data table with the user log detail entry info</returns>
        private DataTable UserLogDetailEntryInfoToDataTable(List<Prirenor.Interfaces.EntityLog.UserLogDetailInfo> entityInfoResult)
        {
            // Same data as UserLogDetailInfoToDataTable in a different column order, with
            // idSurrogateKey as int and idPosition instead of posName.
            DataTable dt = new DataTable("Log");
            dt.Columns.Add("idEnt", typeof(int));
            dt.Columns.Add("idSurrogateKey", typeof(int));
            dt.Columns.Add("entDisplayName", typeof(string));
            dt.Columns.Add("guidEnt", typeof(string));
            dt.Columns.Add("idAttrib", typeof(int));
            dt.Columns.Add("attribDisplayName", typeof(string));
            dt.Columns.Add("attribName", typeof(string));
            dt.Columns.Add("guidAttrib", typeof(string));
            dt.Columns.Add("idTask", typeof(int));
            dt.Columns.Add("tskDisplayName", typeof(string));
            dt.Columns.Add("guidTask", typeof(string));
            dt.Columns.Add("fullName", typeof(string));
            dt.Columns.Add("idPosition", typeof(int));
            dt.Columns.Add("alNewValue", typeof(string));
            dt.Columns.Add("blEntryDate", typeof(string));

            // Values follow this table's column order, not the other converter's.
            entityInfoResult.ForEach(info => dt.Rows.Add(info.IdEntity, info.IdSurrogateKey, info.EntDisplayName, info.GuidEnt, info.IdAttrib, info.AttribDisplayName, info.AttribName, info.GuidAttrib, info.IdTask, info.TskDisplayName, info.GuidTask, info.FullName, info.IdPosition, info.AlNewValue, info.BlEntryDate));

            return dt;
        }

        /// <summary>
        /// Cancels the cases by blocks.
        /// </summary>
        /// <param name="credential">The Credential</param>
        /// <param name="idProcess">The Process Id</param>
        /// <param name="reason">The reason</param>
        public void CancelCasesByBlocks(ICredential credential, string idProcess, string reason)
        {
            // Aborts the cases of a process in batches of 100 and reports progress through an
            // operation status record.
            Dictionary<string, object> responseValue = new Dictionary<string, object>();
            List<Tuple<string, bool>> result = new List<Tuple<string, bool>>();

            DataTable totalCases;
            List<int> idCaseList;
            List<int> failedCases = new List<int>();

            // Counts successful aborts across all batches.
            int totalCasesProcessed = 0;
            // Each round asks for at most 100 cases.
            int batchSize = 100;
            int percentage = 0;

            // An operation status of type InvalidateCases is opened and then moved to InProgress
            // at 0 percent.
            var status = this._operationFacade.StartOperationStatus(credential, Interfaces.Operations.Model.OperationType.InvalidateCases);
            this._operationFacade.UpdateOperationStatus(status, Interfaces.Operations.Model.OperationStatus.InProgress, percentage, string.Format(this.CANCEL_CASE_IN_PROGRESS, totalCasesProcessed));
            // The total is read once at the start and drives both the percentage and the stop
            // condition.
            int totalInitialCases = this.WorkflowEngineFacade.GetTotalCasesCount(idProcess);

            // Only cases of workflow classes the caller may view are fetched.
            ArrayList al = this._autorization.GetWfClassAuthorizedItems(
                    credential,
                    AuthorizationPermissionType.ViewData,
                    AuthorizationObjectType.WfClass);

            do
            {
                // The same query is repeated every round with no page offset, so each round
                // fetches whatever eligible cases the engine returns at that moment.
                totalCases = this.WorkflowEngineFacade.GetTotalCases(idProcess, al, batchSize);
                // Case ids are read from the IDCASE column.
                idCaseList = this.GetCaseIds(totalCases);
                // The batch result replaces the previous one; AbortCases stops at the first
                // failure in the batch.
                this.BatchAbort(credential, ref result, idCaseList, failedCases);
                // Only successful entries of this batch are added to the running total.
                totalCasesProcessed = totalCasesProcessed + result.Count(item => item.Item2);

                // With 250 initial cases and 100 processed, the percentage is 40.
                percentage = CalculatePercentage(totalInitialCases, ref totalCasesProcessed);
                this._operationFacade.UpdateOperationStatus(status, Interfaces.Operations.Model.OperationStatus.InProgress, percentage, string.Format(this.CANCEL_CASE_PROGRESS, totalCasesProcessed, totalInitialCases));
            }
            while (failedCases.Count == 0 && idCaseList.Count > 0 && totalCasesProcessed < totalInitialCases);

            // After a failure, the status becomes Error with the first failed entry's text, which
            // holds the case number and exception message.
            if (failedCases.Any())
            {
                bool hasCasesNotCanceled = result.Any(item => !item.Item2);

                if (hasCasesNotCanceled)
                {
                    this._operationFacade.UpdateOperationStatus(status, Interfaces.Operations.Model.OperationStatus.Error, percentage, string.Format(this.CANCEL_CASE_ERROR, result.Where(item => !item.Item2).Select(detail => detail.Item1).FirstOrDefault(), totalCasesProcessed));
                    return;
                }
            }
            // Any other exit marks the operation Finished at 100 percent with the processed count.
            this._operationFacade.UpdateOperationStatus(status, Interfaces.Operations.Model.OperationStatus.Finished, 100, string.Format(this.CANCEL_CASE_FINISHED, totalCasesProcessed));
        }

        private int CalculatePercentage(int totalInitialCases, ref int totalProcessed)
        {
            // Rounds to the nearest whole percent: 1 of 3 gives 33 and 2 of 3 gives 67.
            return (int)Math.Round(((double)totalProcessed / (double)totalInitialCases) * 100);
        }

        /// <summary>
        /// Batches the abort.
        /// </summary>
        /// <param name="credential">Credential.</param>
        /// <param name="result">Result list.</param>
        /// <param name="idCaseWorkitems">The case identifiers.</param>
        /// <param name="failedCases">Cases that could not be aborted.</param>
        private void BatchAbort(ICredential credential, ref List<Tuple<string, bool>> result, List<int> idCaseWorkitems, List<int> failedCases)
        {
            // Replaces the caller's list with this batch's results, which is why progress and
            // error checks look only at the latest batch.
            result = this.AbortCases(credential, idCaseWorkitems, string.Empty, failedCases);
        }

        /// <summary>
        /// Cancels the cases by Id.
        /// </summary>
        /// <param name="credential">The Credential</param>
        /// <param name="idCaseList">The List of case Id</param>
        /// <param name="reason">The reason</param>
        /// <returns>True if cancelation was successful</returns>
        public List<Tuple<string, bool>> AbortCases(ICredential credential, List<int> idCaseList, string reason, List<int> failedCases = null)
        {
            // Each entry pairs a case number with success; on failure the text is the case number,
            // a pipe and the exception message.
            List<Tuple<string, bool>> resultAbortCases = new List<Tuple<string, bool>>();

            foreach (int idCase in idCaseList)
            {
                // The case number is read outside the try, so a failure here propagates instead of
                // being recorded.
                string radNumber = this.WorkflowEngineFacade.GetRadNumber(idCase);
                try
                {
                    // Already aborted cases count as successes without calling abort again.
                    if (this.WorkflowEngineFacade.getProcessInstanceState(credential, idCase) != EProcessState.Aborted)
                    {
                        this.WorkflowEngineFacade.AbortProcessInstance(credential, idCase, reason);
                    }

                    resultAbortCases.Add(new Tuple<string, bool>(radNumber, true));
                }
                catch (Exception ex)
                {
                    // For case number 2024-7 failing with "locked", the entry is "2024-7|locked"
                    // with false.
                    resultAbortCases.Add(new Tuple<string, bool>(radNumber + "|" + ex.Message, false));
                    if (failedCases != null)
                    {
                        // Failed ids are collected only when the caller supplied a list.
                        failedCases.Add(idCase);
                    }
                    // Stops at the first failure; the remaining cases in the list are neither
                    // attempted nor reported.
                    break;
                }
            }

            return resultAbortCases;
        }

        /// <summary>
        /// Reassigns the cases.
        /// </summary>
        /// <param name="credential">Credential.</param>
        /// <param name="idCaseWIList">The Id Case-WorkItem list.</param>
        /// <param name="idNewUser">The Id New User.</param>
        /// <param name="validateRequesterUser">True to validate if the new user has the appropriate permissions; otherwise is False.</param>
        /// <returns>
        /// True if reassignment was successful
        /// </returns>
        public Dictionary<string, bool> ReassignCases(ICredential credential, Dictionary<long, int> idCaseWIList, int idNewUser, bool validateRequesterUser)
        {
            // Keys describe each attempt; the map keys are work item ids and the values are case
            // ids.
            Dictionary<string, bool> result = new Dictionary<string, bool>();

            foreach (KeyValuePair<long, int> caseWIkeyValue in idCaseWIList)
            {
                // The case number is read before the try, so a failure here aborts the whole
                // method.
                string radNumber = this.WorkflowEngineFacade.GetRadNumber(caseWIkeyValue.Value);
                try
                {
                    // Reassigns the work item to the new user, optionally validating the
                    // requester's permissions.
                    CWorkItemVO workitem = this.WorkflowEngineFacade.assignWorkItemById(credential, caseWIkeyValue.Value, caseWIkeyValue.Key, idNewUser, true, validateRequesterUser, false);
                    // Success keys take the form "[Prefix:<caseId>]<caseNumber>: <task display
                    // name>".
                    result.Add(string.Format("[Prefix:{2}]{0}: {1}", radNumber, workitem.TaskVO.DisplayName, caseWIkeyValue.Value), true);
                    // A notification is sent only after the assignment succeeded.
                    this.SendPushNotification(workitem, caseWIkeyValue.Value, radNumber, idNewUser);
                }
                catch (Exception)
                {
                    // Failure keys use the work item id inside the prefix instead of the case id.
                    result.Add(string.Format("[Prefix:{1}]{0}", radNumber, caseWIkeyValue.Key), false);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the push notification.
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <param name="caseId">The case identifier.</param>
        /// <param name="caseNumber">The case number.</param>
        /// <param name="idNewUser">The id new user.</param>
        private void SendPushNotification(CWorkItemVO workitem, int caseId, string caseNumber, int idNewUser)
        {
            // The message is passed as a supplier, so it is built only when the notification
            // manager asks for it.
            _pushNotificationFacade.NotificationManager.SendTaskAllocation(workitem.TaskVO.TaskType, TaskAllocationMessageSupplier(idNewUser, caseId, caseNumber, workitem));
        }

        /// <summary>
        /// Returns a function that supplies the task allocation message
        /// </summary>
        /// <param name="idNewUser">The unique identifier of the user to which the task allocation will be sent</param>
        /// <param name="caseId">The case unique identifier</param>
        /// <param name="caseNumber">The case number</param>
        /// <param name="workitem">The work item</param>
        private Func<PrireNor.Interop.PushNotifications.Contracts.ITaskMessage> TaskAllocationMessageSupplier(
            int idNewUser,
            int caseId,
            string caseNumber,
            CWorkItemVO workitem)
        {
            // The closure captures the new user id, case id, case number and work item, and reads
            // the injected factories when invoked.
            return () =>
            {
                // Only the newly assigned user is a recipient.
                var assignees = new List<PrireNor.Organization.CUser> { _userManager.getUser(idNewUser) }.AsReadOnly();
                // Recipients are user guids of users who accept messenger notifications; the list
                // may be empty.
                var addresses = assignees.Where(u => u.NotifByMessenger)
                                .Select(u => u.UserGuid)
                                .ToList();

                // The resource names the task by guid and display name.
                var resource = _resourceFactory.Create(workitem.TaskVO.Guid, workitem.TaskVO.DisplayName);
                // The allocation payload links the work item, case id and case number to the task
                // resource.
                var payload = _payloadFactory.CreateAllocation(
                    workitem.Id,
                    caseId,
                    caseNumber,
                    resource);

                // The message is keyed by the work item id and addressed to the collected guids.
                return _messageFactory.CreateAllocation(workitem.Id, payload, addresses);
            };
        }

        /// <summary>
        /// Takes the ownership.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <returns></returns>
        public ActivityResponse TakeOwnership(CCredential credential, int idCase, long idWorkItem)
        {
            // The response carries a status string from ReleaseActivityResponseType and a message.
            ActivityResponse response = new ActivityResponse();
            // Tracks whether this call added the cache lock, so the finally block never removes a
            // lock owned by another request.
            bool lockTaken = false;
            try
            {
                var cprocess = CProcessManager.getProcessInstance(credential, idCase);
                var workitem = cprocess.getWorkItemById(idWorkItem);
                // A work item with exactly one assignee is reported as already allocated to
                // another user.
                if (workitem.Assignees.Count == 1)
                {
                    response.Status = ReleaseActivityResponseType.AnotherAssignee.ToString();
                    // The message is localized through the resource catalog.
                    response.Message = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("TakeOwnership-Task-Allocated-AnotherUser");
                }
                else if (workitem != null)
                {
                    // The global cache entry under "CWI_LOCK" for the work item id acts as a lock;
                    // while it is present other requests get an error.
                    if (CCacheManager.GlobalCache.GetData("CWI_LOCK", idWorkItem.ToString()) == null)
                    {
                        // The lock is added before activation so concurrent requests see it during
                        // the activation.
                        CCacheManager.GlobalCache.Add("CWI_LOCK", idWorkItem.ToString(), idWorkItem.ToString());
                        lockTaken = true;
                        // Activation with true makes the caller take the work item.
                        workitem.activateWorkItem(true);
                        response.Status = ReleaseActivityResponseType.Success.ToString();
                        response.Message = string.Format("the activity {0} was taked by you", idWorkItem);
                    }
                    else
                    {
                        // Another request holds the lock, so the work item is not activated.
                        response.Status = ReleaseActivityResponseType.Error.ToString();
                        response.Message = "The activity cannot be taked ";
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a missing case or work item, is reported as an error
                // naming the work item id.
                response.Status = ReleaseActivityResponseType.Error.ToString();
                response.Message = string.Format("The activity {0} cannot be taked ", idWorkItem);
            }
            finally
            {
                // The lock is held only for the activation and is released whatever the outcome.
                if (lockTaken)
                {
                    CCacheManager.GlobalCache.Remove("CWI_LOCK", idWorkItem.ToString());
                }
            }
            // The response is always returned; exceptions never escape this method.
            return response;
        }

        /// <summary>
        /// Users the can cancel case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <returns></returns>
        public bool UserCanCancelCase(ICredential credential, long idWorkItem)
        {
            // Reads the take-ownership status of the work item.
            var takeOwnershipStatus = this._TakeOwnershipManager.GetTakeOwnershipByIdWorkitem(credential, idWorkItem);
            // With both flags false the rule reduces to: AllowCancelCase, the caller is the
            // current assignee, and there is exactly one assignee.
            return ValidateAllowCancelCase(takeOwnershipStatus, false, false);
        }

        /// <summary>
        /// Tasks the options.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <returns></returns>
        public object TaskOptions(ICredential credential, int idCase, long idWorkItem)
        {
            // Computes the three task buttons from the take-ownership status of the case and work
            // item.
            var takeOwnershipStatus = this._TakeOwnershipManager.GetTakeOwnershipByIdCaseAndIdWorkitem(credential, idCase, idWorkItem);
            var allowCancelCase = false;
            // Take ownership is evaluated first, because it decides whether release may be shown.
            var allowTakeOwnerShip = ValidateAllowButtonTakeOwnerShip(takeOwnershipStatus);
            // Release is never offered together with take ownership.
            var allowReleaseTask = ValidateAllowReleaseTask(takeOwnershipStatus) && !allowTakeOwnerShip;
            // Adhoc tasks never allow cancel.
            if (!takeOwnershipStatus.IsAdhocTask)
            {
                allowCancelCase = this.ValidateAllowCancelCase(takeOwnershipStatus, allowTakeOwnerShip, allowReleaseTask);
            }
            // Anonymous object serialized with the keys allowRelease, allowTakeOwnership and
            // allowCancel.
            return new
            {
                allowRelease = allowReleaseTask,
                allowTakeOwnership = allowTakeOwnerShip,
                allowCancel = allowCancelCase
            };
        }

        /// <summary>
        /// Determines if the user can cancel the work item, after validating if the task is assigned only to the current user,
        /// if the task is assigned to one user (not the current) it will return false.
        /// For tasks with release enabled or take-ownership and total number of assignees greater than one
        /// cancel button will be displayed taking into consideration the AllowCancelCase property defined on the task
        /// </summary>
        /// <param name="takeOwnershipStatus"></param>
        /// <param name="allowTakeOwnerShip"></param>
        /// <param name="allowRelease"></param>
        /// <returns></returns>
        private bool ValidateAllowCancelCase(UnAssignedVO takeOwnershipStatus, bool allowTakeOwnerShip, bool allowRelease)
        {
            // Without AllowCancelCase on the task, cancel is never allowed.
            if (takeOwnershipStatus.AllowCancelCase)
            {
                // When release is shown, cancel is shown too.
                if (allowRelease)
                {
                    return true;
                }
                else if (allowTakeOwnerShip)
                {
                    return false;
                }
                else
                {
                    // Otherwise cancel requires the caller to be the only current assignee; with
                    // two assignees it is hidden.
                    return takeOwnershipStatus.IsCurrentUserCurrentAsignee && takeOwnershipStatus.TotalAssigneesCount == 1;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates if the release activity button needs to bedisplayed
        /// </summary>
        /// <param name="takeOwnershipStatus"></param>
        /// <returns></returns>
        private bool ValidateAllowReleaseTask(UnAssignedVO takeOwnershipStatus)
        {
            // Since && binds tighter than ||, release needs the caller as the sole assignee and
            // either ReleaseFromTask or (read-only-for-everyone, release-from-studio and
            // assignment-to-everyone all true).
            return (takeOwnershipStatus.IsCurrentUserCurrentAsignee && takeOwnershipStatus.TotalAssigneesCount == 1)
                && (takeOwnershipStatus.ReleaseFromTask || (takeOwnershipStatus.IsEnabledReadOnlyForAsigneeToEveryone && takeOwnershipStatus.ReleaseFromStudioConfiguration) && takeOwnershipStatus.IsAssignationMethodEveryone);
        }

        /// <summary>
        /// Validates if the take ownership button needs to be displayed
        /// </summary>
        /// <param name="takeOwnershipStatus"></param>
        /// <returns></returns>
        private bool ValidateAllowButtonTakeOwnerShip(UnAssignedVO takeOwnershipStatus)
        {
            // Take ownership needs read-only-for-everyone, assignment-to-everyone, permission to
            // work on the task, the caller not yet assigned, and more than one assignee.
            return takeOwnershipStatus.IsEnabledReadOnlyForAsigneeToEveryone && takeOwnershipStatus.IsAssignationMethodEveryone && takeOwnershipStatus.CanWorkOnThisTask && !takeOwnershipStatus.IsCurrentUserCurrentAsignee && takeOwnershipStatus.TotalAssigneesCount > 1;
        }

        /// <summary>
        /// Masive release activity
        /// </summary>
        /// <param name="credential">the credential</param>
        /// <param name="users">The users</param>
        /// <param name="roles">The roles</param>
        /// <param name="skills">The skills</param>
        /// <param name="locations">The locations</param>
        /// <returns>if task is deassigned</returns>
        public Dictionary<int, bool> ReassignCases(ICredential credential, string users, string roles, string skills, string locations)
        {
            // The users argument is a JSON array of user ids; invalid JSON throws.
            JSONArray idsUsers = new JSONArray(users);
            List<int> userIds = new List<int>();

            for (int i = 0; i < idsUsers.length(); i++)
            {
                var userId = Convert.ToInt32(idsUsers.get(i));
                // Duplicate ids are dropped so each user is assigned once per work item.
                if (!userIds.Contains(userId))
                {
                    userIds.Add(userId);
                }
            }

            var result = new Dictionary<int, bool>();
            // The query finds running cases, with the creator flag set, up to 1000 per page,
            // filtered by the role, skill and location id strings.
            var filters = new PrireNor.WFES.Query.Facade.CaseQueryDefinition();
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CreatorUser_Id, true);
            filters.Configuration.Page = 1;
            filters.Configuration.PageSize = 1000;
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Role_Id, roles);
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Skill_Id, skills);
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CurrentUser_Location_Id, locations);

            // The query runs with the current culture.
            var queryResult = this._queryFacade.ExecuteQuery(EQueryClass.WORKITEMS, filters, credential, CultureInformation.CurrentCulture());

            // Only the first page of 1000 cases is processed; later pages are never fetched.
            PaginationInfo paginator = new PaginationInfo(1, 1000, -1);

            // The credential is cast to CCredential; a non-CCredential becomes null for the
            // assembler.
            var analysisCasesData = this._cassesAssembler.GetCases(
                      credential as CCredential,
                      queryResult,
                      paginator);

            // Source user validation is only requested until the first successful assignment, then
            // turned off for all later calls.
            var validateSourceUser = true;
            foreach (CaseDataInfo caseData in analysisCasesData.Data)
            {
                foreach (long idWorkItem in caseData.CaseWorkItems)
                {
                    // Work item ids are narrowed to int before the call.
                    var idWorkItemTemp = (int)idWorkItem;
                    foreach (var userId in userIds)
                    {
                        try
                        {
                            // Every listed user is assigned to each work item in turn.
                            this.WorkflowEngineFacade.assignWorkItemById(credential, caseData.IdCase, idWorkItemTemp, userId, validateSourceUser, false, true);
                            validateSourceUser = false;

                            // Only the first outcome per case is recorded; a success followed by a
                            // failure on the same case still reports true.
                            if (!result.ContainsKey(caseData.IdCase))
                            {
                                result.Add(caseData.IdCase, true);
                            }
                        }
                        catch (Exception)
                        {
                            // A failure is recorded only if nothing was stored yet for the case.
                            if (!result.ContainsKey(caseData.IdCase))
                            {
                                result.Add(caseData.IdCase, false);
                            }
                        }
                    }
                }
            }

            // Keys are case ids; a case with no work items is absent.
            return result;
        }

        /// <summary>
        /// Release activity to it's configured users or empties task assignees
        /// </summary>
        /// <param name="credential">configuration to component</param>
        /// <param name="idCase">case's id</param>
        /// <param name="idWorkitem">workitem's id</param>
        /// <returns>if task is deassigned</returns>
        public ActivityResponse ReleaseActivity(ICredential credential, int idCase, long idWorkitem)
        {
            // Exceptions are turned into status strings instead of being thrown.
            ActivityResponse response = new ActivityResponse();
            try
            {
                // The workflow engine releases the work item back to its configured users or
                // empties its assignees.
                this.WorkflowEngineFacade.ReleaseActivity(credential, idWorkitem, idCase);
                response.Status = ReleaseActivityResponseType.Success.ToString();
                response.Message = "the activity " + idWorkitem + " was released";
            }
            catch (Exception ex)
            {
                // A configuration error is recognized by the enum name appearing in the exception
                // message.
                if (ex.Message.Contains(ReleaseActivityResponseType.ConfigurationError.ToString()))
                {
                    response.Status = ReleaseActivityResponseType.ConfigurationError.ToString();
                    response.Message = "The activity " + idWorkitem + " is not configured for release";
                }
                else
                {
                    // Every other failure gets a generic error status.
                    response.Status = ReleaseActivityResponseType.Error.ToString();
                    response.Message = "The activity cannot be released ";
                }
            }
            // Always returns a response, whether the release succeeded or not.
            return response;
        }

        /// <summary>
        /// Retrieves the forms version for the workflow associated to one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="idCase">Case identificator</param>
        /// <returns></returns>
        public FormsRenderVersion GetCaseFormsRenderVersion(CCredential credential, int idCase)
        {
            // Plan and adhoc cases always render dynamically; other cases read the version
            // configured for their workflow.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            EFormsRenderVersion defaultFormsRenderVersion = (process.IdPlan != Guid.Empty || process.IsAdhocProcess) ? EFormsRenderVersion.Dynamic : this._itemWfBiz.GetCaseFormsRenderVersion(idCase);
            // The enum is wrapped into the response value object.
            return assembler.GetFormsRenderVersion(defaultFormsRenderVersion);
        }

        /// <summary>
        /// Retrieves the forms version for the workflow associated to one case
        /// </summary>
        /// <param name="credential">User security token</param>
        /// <param name="guid">Case identificator</param>
        /// <returns></returns>
        public FormsRenderVersion GetCaseFormsRenderVersion(CCredential credential, Guid guid)
        {
            // Guid variant with the same rule: plan or adhoc means Dynamic.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            CProcess process = CProcessManager.getProcessInstance(credential, guid);
            EFormsRenderVersion defaultFormsRenderVersion = (process.IdPlan != Guid.Empty || process.IsAdhocProcess) ? EFormsRenderVersion.Dynamic : this._itemWfBiz.GetCaseFormsRenderVersion(guid);
            // Wraps the chosen version for the response.
            return assembler.GetFormsRenderVersion(defaultFormsRenderVersion);
        }

        /// <summary>
        /// Gets the asynchronous activities.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public AsynchronousActivityData GetAsyncActivities(CCredential credential, int page, int pageSize)
        {
            // Lists failed asynchronous executions the user may see, one page at a time.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            // The helper filters asynchronous work items by the caller's permissions.
            var wfesAsync = new CAsynchDisabledWorkitems();
            // With ASYNCH_CASES_OFFLINE set to "1", the broader list of all disabled executions is
            // used; otherwise the default list.
            DataTable activities = ASYNCH_CASES_OFFLINE ?
                wfesAsync.FilterAWIForPermissionsUser(this._cBLWFES.getDisabledAsynchExecutionsAll()) :
                wfesAsync.FilterAWIForPermissionsUser(this._cBLWFES.getDisabledAsynchExecutions());

            // Total records -1 leaves the count to the assembler.
            var pagInfo = new PaginationInfo(page, pageSize, -1);

            return assembler.GetActivities(activities, pagInfo);
        }

        /// <summary>
        /// REtry Now action
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <param name="idAsynchWorkitem">The id asynch workitem.</param>
        /// <returns></returns>
        public bool RetryNow(ICredential credential, int idCase, long idWorkitem, long idAsynchWorkitem)
        {
            // Returns false on any exception, so callers only learn whether the retry was
            // accepted.
            try
            {
                // The user's account name is passed to the engine as the requester of the retry.
                CUser user = GetUser(credential);
                // An asynchronous work item id of -1 or lower means the retry is made by case and
                // work item instead.
                if (idAsynchWorkitem > -1)
                {
                    this._cBLWFES.processAsynchExecutionById(idCase, idAsynchWorkitem, user.sSAMAccount);
                }
                else
                {
                    this._cBLWFES.processAsynchExecution(idCase, idWorkitem, user.sSAMAccount);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method for initializing the execution of failed asynchronous activities
        /// </summary>
        /// <param name="idWFClass">Workflowclass id</param>
        /// <param name="idTask">Task id</param>
        /// <returns>boolean value indicating if the execution was successful</returns>
        public bool EnableAsynchExecutions(int idWFClass, int idTask)
        {
            // Re-enables every failed asynchronous execution of a task in a workflow class; any
            // exception yields false.
            try
            {
                this._cBLWFES.enableAsynchExecutions(idWFClass, idTask);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the asynchronous activities grouped by task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        public AsynchronousActivityData GetAsyncActivitiesByTask(CCredential credential, int page, int pageSize)
        {
            // Same as GetAsyncActivities but grouped by task, and always from the default list.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            var wfesAsync = new CAsynchDisabledWorkitems();
            DataTable activities = wfesAsync.FilterAWIForPermissionsUser(
                this._cBLWFES.getDisabledAsynchExecutionsByTask());
            // The page and size are applied by the assembler.
            var pagInfo = new PaginationInfo(page, pageSize, -1);

            return assembler.GetActivitiesByTask(activities, pagInfo);
        }

        /// <summary>
        /// Gets the RPA jobs.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public AsynchronousRpaJobData GetAsyncRpaJobs(CCredential credential, int page, int pageSize)
        {
            // Lists RPA jobs of type Wait through the job manager facade resolved from the service
            // locator.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            DataTable rpaJobs = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade()
                .GetRpaJobs(Prirenor.UtilCommon.Scheduler.Enum.JobType.Wait, true, false);

            // Paging is done in memory by the assembler on the full table.
            var pagInfo = new PaginationInfo(page, pageSize, -1);

            return assembler.GetRpaJobs(rpaJobs, pagInfo);
        }

        /// <summary>
        /// Gets the asynchronous RPA job scheduler.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobId">The job identifier.</param>
        /// <returns></returns>
        public Dictionary<string, IJobSchedule> GetAsyncRpaJobScheduler(CCredential credential, int jobId)
        {
            // Returns the job's schedules keyed by name; the assembler built here is not used for
            // the result.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetJobSchedules(jobId);
        }

        /// <summary>
        /// Gets the job steps.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobId">The job identifier.</param>
        /// <returns></returns>
        public Dictionary<string, IJobStep> GetAsyncRpaJobSteps(CCredential credential, int jobId)
        {
            // Returns the job's steps keyed by name straight from the job manager facade.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetJobSteps(jobId);
        }

        /// <summary>
        /// Gets the job execution log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobId">The job identifier.</param>
        /// <returns></returns>
        public DataTable GetAsyncRpaJobLogs(CCredential credential, int jobId)
        {
            // The job is loaded first because the execution log is read from the job object.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            var job = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetJob(jobId);
            return Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetExecutionLog(job);
        }

        /// <summary>
        /// Updates the asynchronous RPA job.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        public bool UpdateAsyncRpaJob(CCredential credential, JobInfo jobInfo)
        {
            // Any failure in updating the job yields false.
            try
            {
                HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
                // The job info is passed unchanged to the job manager facade.
                Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().UpdateJob
                    (jobInfo);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retries the RPA job.
        /// </summary>
        /// <param name="idJob">The identifier job.</param>
        /// <returns></returns>
        public Dictionary<string, object> RetryRPAJob(long idJob)
        {
            // Retries a single RPA job and, on success, enables it with its next run time pushed
            // to DateTime.MaxValue.
            try
            {
                // Job ids are narrowed to int for the job manager.
                var job = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetJob((int)idJob);
                Dictionary<string, object> execution = new Dictionary<string, object>();
                // The background job execution type setting selects the retry mechanism.
                string jobSetting = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.BackgroundJobExecutionType, null, false);

                // Only the exact value "2" takes the job-processor branch; any other or missing
                // value uses the generic job processor.
                if (!string.IsNullOrWhiteSpace(jobSetting) && jobSetting == "2")
                {
                    var cJob = job as CJob;
                    var jobData = cJob.ConvertToJobVO();
                    // Immediate jobs are retried as Bot content; all other job types as Automatic.
                    JobContentType jobType = jobData.JobType == JobType.Immediate ? JobContentType.Bot : JobContentType.Automatic;

                    // The processor for that content type retries the job with its data and the
                    // job object.
                    execution = this._jobProcessorFactory.GetInstance(jobType).RetryProcessRPAJob(null, jobData, cJob);
                }
                else
                {
                    // The generic processor retries the single job directly.
                    execution = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Scheduler.IGenericJobProcessor>.Service.RetrySingleJobRPA(
                        job as CJob);
                }

                // The execution dictionary must contain a boolean "result"; a missing key or wrong
                // type throws and is reported through the catch.
                if ((bool)execution["result"])
                {
                    // Update the next run date in order to execute the retried job the next time the schedule starts
                    JobInfo jobInfo = new JobInfo
                    {
                        Id = (int)idJob,
                        Guid = Guid.Empty,
                        Enabled = true,
                        NextRunTime = DateTime.MaxValue
                    };
                    // Only successful retries update the job; failed ones leave it unchanged.
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().UpdateJob(jobInfo);
                }

                // The processor's dictionary is returned as-is to the caller.
                return execution;
            }
            catch (Exception ex)
            {
                // Failures become a dictionary with result false and the exception text under
                // "rpaMessage".
                return new Dictionary<string, object>()
                {
                    { "result", false },
                    { "rpaMessage", ex.Message }
                };
            }
        }

        /// <summary>
        /// Enables the asynchronous RPA job.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="nextRunTime">Next execution time</param>
        /// <returns></returns>
        public bool EnableAsyncRpaJob(CCredential credential, int jobId, DateTime nextRunTime)
        {
            // Moves the start date of the job's "BotTask" schedule; a missing schedule or failed
            // cast yields false.
            try
            {
                HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

                ICInternalJobSchedule internalSchedule = (ICInternalJobSchedule)Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service
                    .GetJobManagerFacade().GetJob(jobId).Schedules["BotTask"];
                // The new date is set on the schedule object returned by the job manager facade.
                internalSchedule.StartDate = nextRunTime;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enables the asynchronous RPA jobs by task.
        /// </summary>
        /// <param name="idWFClass">The idWFClass.</param>
        /// <param name="idTask">The idTask.</param>
        /// <param name="nextRunTime">Next execution time</param>
        /// <returns></returns>
        public bool EnableAsyncRpaJobsByTask(int idWFClass, int idTask, DateTime nextRunTime)
        {
            // Shifts the next run of every RPA job of a task, in one of two ways depending on the
            // execution setting.
            try
            {
                // In case of hangfire being used, it is neccesary restart the job, in order to prepare notified job for execution
                string jobSetting = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.BackgroundJobExecutionType, null, false);

                // With the setting equal to "2", each job is updated on its own.
                if (!string.IsNullOrWhiteSpace(jobSetting) && jobSetting == "2")
                {

                    // Reads the jobs of the task; each row must carry idJob.
                    DataTable data = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);

                    foreach (DataRow row in data.Rows)
                    {
                        int jobId = Convert.ToInt32(row["idJob"]);

                        // Each job gets the same next run time and has its retry counters raised
                        // to at least 1.
                        this.UpdateRpaJob(jobId, nextRunTime);
                    }
                }
                else
                {
                    // Otherwise the job manager shifts all jobs of the task in a single call.
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().EnableAsyncRpaJobsByTask(idWFClass, idTask, nextRunTime);
                }

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shifts a RPA/BOT job execution.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="jsonJobs">Json with the list of jobs ids to be shifted</param>
        /// <returns></returns>
        public bool EnableMultipleAsyncRpaJob(CCredential credential, string jsonJobs)
        {
            // Null or empty JSON does nothing and returns true; an empty array returns false.
            try
            {
                HandlerVOAssembler assembler = new HandlerVOAssembler(credential);

                if (!string.IsNullOrEmpty(jsonJobs))
                {
                    // The JSON must be an array of integer job ids; anything else throws and
                    // yields false.
                    List<int> jobsList = JsonConvert.DeserializeObject<List<int>>(jsonJobs);

                    if (jobsList.Count == 0)
                    {
                        return false;
                    }

                    foreach (var job in jobsList)
                    {
                        // Each job is scheduled ten minutes in the past, so its start time has
                        // already passed.
                        DateTime nextRunTime = DateTime.Now.AddMinutes(-10);
                        string jobSetting = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.BackgroundJobExecutionType, null, false);
                        // Also sets retries to at least 1 on the job's steps.
                        this.UpdateRpaJob(job, nextRunTime);
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method for retrying multiple workitems
        /// </summary>
        /// <param name="jsonCases">JSON containing idCase, idWorkItem and idAsynchWorkitem to retry</param>
        /// <returns>true if executed</returns>
        public bool EnableMultipleAsynchExecution(string jsonCases)
        {
            // Expects {"cases":[{"idCase":..,"idWorkItem":..,"idAsynchWorkitem":..}]}; any missing
            // key throws and the method returns false.
            try
            {
                // Null or empty input returns true without doing anything.
                if (!string.IsNullOrEmpty(jsonCases))
                {
                    JSONArray cases = new JSONObject(jsonCases).getJSONArray("cases");
                    int listLength = cases.length();

                    // An empty array returns false.
                    if (listLength == 0)
                    {
                        return false;
                    }

                    for (int i = 0; i < listLength; i++)
                    {
                        var item = (JSONObject)cases.get(i);
                        var idCase = item.getInt("idCase");
                        var idWorkitem = item.getLong("idWorkItem");
                        var idAsynchWorkitem = item.getLong("idAsynchWorkitem");

                        // idCase and idWorkItem both -1 mark an offline execution, enabled by its
                        // asynchronous work item id alone.
                        if (idCase == -1 && idWorkitem == -1)
                        {
                            this._cBLWFES.enableAsynchExecution(idAsynchWorkitem);
                        }
                        else
                        {
                            // Otherwise the execution is enabled by case and work item.
                            this._cBLWFES.enableAsynchExecution(idCase, idWorkitem);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the asynchronous RPA jobs by task.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="page">The page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        public AsynchronousRpaJobData GetAsyncRpaJobsByTask(CCredential credential, int page, int pageSize)
        {
            // All RPA jobs grouped by task, paged in memory by the assembler.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            DataTable rpaJobs = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetRpaJobsByTask();
            var pagInfo = new PaginationInfo(page, pageSize, -1);

            return assembler.GetRPAJobsByTask(rpaJobs, pagInfo);
        }

        /// <summary>
        /// Gets all cases.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="onlyUserWorkItems">Indicates whether onlyUserWorkItems.</param>
        /// <param name="eventsAsTasks">Indicates if the events are shows as tasks</param>
        /// <returns></returns>
        private DataSet GetAllCases(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventsAsTasks)
        {
            // Loads complete subprocess info by default.
            return this.GetAllCases(credential, idCase, onlyUserWorkItems, eventsAsTasks, true);
        }

        /// <summary>
        /// Gets all cases.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="onlyUserWorkItems">Indicates whether onlyUserWorkItems.</param>
        /// <param name="eventsAsTasks">Indicates if the events are shows as tasks</param>
        /// <param name="loadCompleteSubprocessesInfo">Indicates if the method load the complete information about subprocesses</param>
        /// <returns></returns>
        private DataSet GetAllCases(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventsAsTasks, bool loadCompleteSubprocessesInfo)
        {
            // Auto-testing defaults to false.
            return this.GetAllCases(credential, idCase, onlyUserWorkItems, eventsAsTasks, loadCompleteSubprocessesInfo, false);
        }

        /// <summary>
        /// Runs the workitem query for a single case, choosing running or all states from its
        /// current work item count.
        /// </summary>
        private DataSet GetAllCases(CCredential credential, int idCase, bool onlyUserWorkItems, bool eventsAsTasks, bool loadCompleteSubprocessesInfo, bool isAutoTesting)
        {
            PrireNor.WFES.Query.Facade.QueryDefinition filters = new PrireNor.WFES.Query.Facade.CaseQueryDefinition();
            // Loading the process also supplies the case number and the flag for horizontal
            // subprocesses.
            CProcess process = CProcessManager.getProcessInstance(credential, idCase);
            int countCurrentWorkItems = 0;
            CWorkItemManagerDA dao = new CWorkItemManagerDA();
            // Horizontal subprocesses are counted across the whole case number, but only when the
            // number is non-empty.
            if (process.SkipSubprocessGlobalForm && process.RadicationNumber != string.Empty)
            {
                countCurrentWorkItems = dao.getCountCurrentWorkItemsWithRadNumber(
                process.RadicationNumber,
                onlyUserWorkItems,
                eventsAsTasks,
                false,
                isAutoTesting,
                credential.UserId);
            }
            else
            {
                countCurrentWorkItems = dao.getCountCurrentWorkItems(
                process.Id,
                onlyUserWorkItems,
                eventsAsTasks,
                false,
                isAutoTesting,
                credential.UserId);
            }

            // Running is used only when the case is open and has at least one current work item;
            // otherwise ALL, so closed or idle cases still return their row.
            if (this._itemWfBiz.IsCaseOpen(idCase) && countCurrentWorkItems > 0)
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");
            }
            else
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "ALL");
            }

            // The non-short-circuit | evaluates both flags; the creator filter is added unless
            // only user work items are wanted, and always when auto-testing.
            if (!onlyUserWorkItems | isAutoTesting)
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CreatorUser_Id, true);
            }

            // The query asks for page 1 with a page size of 10, enough for one case.
            filters.Configuration.PageSize = 10;
            filters.Configuration.Page = 1;
            // The case id, as a string, is passed under the case number parameter.
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_RadNumber, idCase.ToString());
            // Adds the application id filter for non-plan cases.
            AddApplicationIdParameter(filters, process);
            filters.Configuration.ShowEventsAsTasks = eventsAsTasks;
            // The temporary case table is skipped for this single-case query.
            filters.Configuration.AvoidCreateTemporalCaseTable = true;
            // Returns the query's data set, whose case table may be empty.
            return this._queryFacade.ExecuteQuery(EQueryClass.WORKITEMS, filters, credential, CultureInformation.CurrentCulture()).Data;
        }

        /// <summary>
        /// Gets all cases.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="guid">The GUID.</param>
        /// <param name="onlyUserWorkItems">Indicates whether onlyUserWorkItems.</param>
        /// <param name="eventsAsTasks">Indicates if the events are shows as tasks</param>
        /// <param name="loadCompleteSubprocessesInfo">Indicates if the method load the complete information about subprocesses</param>
        /// <returns></returns>
        private DataSet GetAllCases(CCredential credential, Guid guid, bool onlyUserWorkItems, bool eventsAsTasks, bool loadCompleteSubprocessesInfo)
        {
            // Guid version; it counts current work items itself instead of using the data access
            // layer.
            PrireNor.WFES.Query.Facade.QueryDefinition filters = new PrireNor.WFES.Query.Facade.CaseQueryDefinition();

            // Running work items only, non-mobile, no origin task, with the caller's subprocess
            // flag.
            WorkItems workitemsCase = this.GetCurrentWorkItems(credential, guid, true, onlyUserWorkItems, eventsAsTasks, false, -1, -1, loadCompleteSubprocessesInfo, false);

            CProcess process = CProcessManager.getProcessInstance(credential, guid);

            int currentWorkItems = 0;
            // Work items whose asynchronous execution is in progress are not counted.
            foreach (CWorkItemFlat workitem in workitemsCase.CurrentWorkItems)
            {
                if (!this.IsAsyncTask(workitem, process, true))
                {
                    currentWorkItems++;
                }
            }

            // Running only when the case is open and at least one non-async work item remains.
            if (this._itemWfBiz.IsCaseOpen(guid) && currentWorkItems > 0)
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "Running");
            }
            else
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_State, "ALL");
            }

            // Only the user-work-items flag decides the creator filter here; there is no
            // auto-testing term.
            if (!onlyUserWorkItems)
            {
                filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_CreatorUser_Id, true);
            }

            filters.Configuration.PageSize = 10;
            filters.Configuration.Page = 1;
            // The guid string is passed as the case number parameter.
            filters.AddExactSearchParameter(EQueryEngineInternalParam.Case_RadNumber, guid.ToString());
            AddApplicationIdParameter(filters, process);
            filters.Configuration.ShowEventsAsTasks = eventsAsTasks;
            // No AvoidCreateTemporalCaseTable setting here, unlike the integer path.
            return this._queryFacade.ExecuteQuery(EQueryClass.WORKITEMS, filters, credential, CultureInformation.CurrentCulture()).Data;
        }

        private static void AddApplicationIdParameter(PrireNor.WFES.Query.Facade.QueryDefinition def, CProcess process)
        {
            // Plan cases are never filtered by application.
            if (process.IdPlan != Guid.Empty)
            {
                return;
            }

            // Stays null when no application can be found, and then no filter is added.
            int? appId = null;

            if (process.ProcessDefinition.Id > 0) // It has a workflow active
            {
                // Applications are cached globally under "APP_PROCAPP", keyed by workflow id.
                var application = (Application)CCacheManager.GlobalCache.GetData("APP_PROCAPP", process.ProcessDefinition.Id.ToString());

                if (application == null)
                {
                    // A cache miss loads the application and stores the result, even when it is
                    // null.
                    application = DataContext.Processes.GetApplicationByWorkflow(process.ProcessDefinition.Id);
                    CCacheManager.GlobalCache.Add("APP_PROCAPP", process.ProcessDefinition.Id.ToString(), application);
                }

                // A null application leaves appId null.
                appId = application?.Id;
            }
            else if (process.IsAdhocProcess)
            {
                // It was an adhoc process
                appId = process.ProcessDefinition.Category?.Application.Id;
            }

            // Only a positive application id is added as a filter.
            if (appId.HasValue && appId > 0)
            {
                def.AddExactSearchParameter(EQueryEngineInternalParam.Application_Id, appId);
            }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        private static CUser GetUser(ICredential credential)
        {
            // Builds a full user from domain and user name.
            CUserWFBiz user = new CUserWFBiz();
            string domain = credential.Domain;

            // NT user in SOA authentication is the username
            domain = domain.Length == 0 ? credential.UserProperties["domain"].ToString() : domain;
            // Loads the user by domain and account name into the business object.
            user.LoadUser(domain, credential.UserName);

            return user;
        }

        /// <summary>
        /// Gets the current work items.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="process">The process.</param>
        /// <param name="onlyRunning">if set to <c>true</c> [only running].</param>
        /// <param name="onlyUserWorkItems">if set to <c>true</c> [only user work items].</param>
        /// <param name="eventsAsTasks">if set to <c>true</c> [events as tasks].</param>
        /// <param name="isMobileDevice">if set to <c>true</c> [is mobile device].</param>
        /// <returns></returns>
        private List<CWorkItemFlat> GetCurrentWorkItems(CCredential credential, CProcess process, bool onlyRunning, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, bool isAutoTesting)
        {
            // Filters the case's current work items by ownership, task type, skipped state and
            // async feedback.
            List<CWorkItemFlat> listCurrentWorkItemsFilteredToReturn = new List<CWorkItemFlat>();

            // Flat work items avoid loading full instances; with SkipSubprocessGlobalForm the list
            // spans the case number.
            List<CWorkItemFlat> listCurrentWorkItems = process.getCurrentWorkItemsWithoutLoadingInstances(process.SkipSubprocessGlobalForm);

            // Maps work item id to whether the caller, or someone who delegated to the caller, is
            // involved.
            IReadOnlyDictionary<long, bool> workitemsForCurrentUser = this.GetWorkitemsForMe(listCurrentWorkItems, credential);

            // Add the workitems into a list of available workitems based in the requirement
            foreach (CWorkItemFlat workItem in listCurrentWorkItems)
            {
                bool isCurrentUserInCurrentWorkItem;

                // Work items missing from the map are skipped entirely.
                if (workitemsForCurrentUser.TryGetValue(workItem.Id, out isCurrentUserInCurrentWorkItem))
                {
                    // The caller's own work items always pass; others pass only when
                    // onlyUserWorkItems is false.
                    if (isCurrentUserInCurrentWorkItem || !onlyUserWorkItems)
                    {
                        // Plan activities take the activity's name and are added without offline
                        // form processing.
                        if (workItem.Task.TaskType == ETaskType.PlanActivity)
                        {
                            var activity = this._planManager.GetActivity(workItem.Task.IdActivity);
                            workItem.Task.DisplayName = activity.Name;
                            listCurrentWorkItemsFilteredToReturn.Add(workItem);
                        }
                        // Filter events, if workitem is skipped is not added
                        else if (((workItem.Task.TaskType == ETaskType.UserInteraction) ||
                        (workItem.Task.TaskType == ETaskType.IntermediateEvent) ||
                        (workItem.Task.TaskType == ETaskType.Event) ||
                        (workItem.Task.TaskType == ETaskType.PlanActivity) ||
                        (this.IsAsyncTask(workItem, process, onlyRunning)) ||
                        (eventsAsTasks && workItem.Task.TaskType == ETaskType.Event) ||
                        (workItem.Task.TaskType == ETaskType.Exception)) &&
                        workItem.WorkitemState != EWorkItemState.Skipped)
                        {
                            // Offline form flags are computed per work item and stored on it for
                            // the client.
                            bool hasOfflineForm = this._specificFormService.HasOfflineForm(workItem.Task.Form, false);
                            bool forceOffline = this._specificFormService.GetForceOffline(hasOfflineForm);
                            workItem.isOfflineForm = hasOfflineForm;
                            // The change count is loaded only when the form is offline-capable and
                            // offline is forced.
                            if (hasOfflineForm & forceOffline)
                            {
                                workItem.dataChangeset = this._specificFormService.GetActionsCountFromWorkItemHistoryLog(credential, process.Id, (int)workItem.Id);
                            }

                            workItem.forceOffline = forceOffline;
                            // The task display name is localized by task guid, with the modeled
                            // name as fallback.
                            workItem.Task.DisplayName = this._resourceCatalog.GetStringMetadata(workItem.Task.Guid, "DisplayName", workItem.Task.DisplayName);
                            if (workItem.Task.TaskType == ETaskType.PlanActivity)
                            {
                                workItem.Task.MobileAccess = true;
                            }

                            // Added after its flags and display name are set.
                            listCurrentWorkItemsFilteredToReturn.Add(workItem);
                        }
                    }
                    else
                    {
                        // Filter events
                        if (this.IsAsyncTask(workItem, process, onlyRunning) || IsWaitTaskInAutoTesting(workItem, isAutoTesting))
                        {
                            listCurrentWorkItemsFilteredToReturn.Add(workItem);
                        }
                    }
                }
            }

            // Order follows the process's current work item list.
            return listCurrentWorkItemsFilteredToReturn;
        }

        private IReadOnlyDictionary<long, bool> GetWorkitemsForMe(List<CWorkItemFlat> workitems, CCredential credential)
        {
            // LanguageExt's HashMap is immutable; every AddOrUpdate returns a new map that must be
            // reassigned.
            HashMap<long, bool> result = HashMap<long, bool>.Empty;
            // Process definitions are resolved once for all work items, keyed by work item id.
            var workitemsProcessDefinition = CProcessDefinitionManager.GetProcessDefinitionFromWorkitemsFlat(workitems);
            foreach (var workitem in workitems)
            {
                // A direct assignee or a user the work item is shared with counts as involved.
                if (IsCurrentUserInWorkitem(workitem, credential.UserId) || workitem.IsSharedWith(credential))
                {
                    result = result.AddOrUpdate(workitem.Id, true);
                }
                else
                {
                    CProcessDefinition processDefinition;
                    // Without a process definition the work item gets no entry, and the caller
                    // skips it.
                    if (workitemsProcessDefinition.TryGetValue(workitem.Id, out processDefinition))
                    {
                        // Users who delegated to the caller in this workflow class are checked as
                        // assignees.
                        var usersWhoDelegateToModel = this._userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, processDefinition.WorkflowClassId);
                        bool isUserInTask = false;
                        foreach (var delegatedToUser in usersWhoDelegateToModel)
                        {
                            // One delegator among the assignees is enough to mark the work item as
                            // the caller's.
                            if (IsCurrentUserInWorkitem(workitem, delegatedToUser))
                            {
                                result = result.AddOrUpdate(workitem.Id, true);
                                isUserInTask = true;
                                break;
                            }
                        }

                        if (!isUserInTask)
                        {
                            // An explicit false lets the caller show the work item when
                            // onlyUserWorkItems is off.
                            result = result.AddOrUpdate(workitem.Id, false);
                        }
                    }
                }
            }

            // Converted to a read-only dictionary for lookups with TryGetValue.
            return result.ToDictionary();
        }

        /// <summary>
        /// Gets the state of the asynch execution.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idAsynchWorkitem">The id asynch workitem.</param>
        /// <returns></returns>
        public CAsynchExecutionDTO GetAsynchExecutionState(int idCase, long idAsynchWorkitem)
        {
            // idCase -1 selects the offline execution lookup by asynchronous work item id.
            try
            {
                CAsynchExecutionDTO asynchState = idCase == -1 ?
                    this.WorkflowEngineFacade.getCurrentAsynchExecutionOffline(idAsynchWorkitem)
                    : this.WorkflowEngineFacade.getCurrentAsynchExecution(idCase, idAsynchWorkitem);

                // A current execution means it is still running, so the state is set to
                // Processing.
                if (asynchState != null)
                {
                    asynchState.State = AsynchState.Processing.ToString();
                }
                else
                {
                    // No current execution is reported as Finished.
                    asynchState = new CAsynchExecutionDTO();
                    asynchState.State = AsynchState.Finished.ToString();
                }

                return asynchState;
            }
            catch (AsynchWorkitemException e)
            {
                // Only AsynchWorkitemException becomes an Error state with its message; other
                // exceptions propagate.
                return new CAsynchExecutionDTO()
                {
                    State = AsynchState.Error.ToString(),
                    LastException = e.Message,
                };
            }
        }

        /// <summary>
        /// Determines whether [is current user in current workitem] [the specified workitem].
        /// </summary>
        /// <param name="workitem">The workitem.</param>
        /// <param name="user">The user.</param>
        /// <returns></returns>
        private bool IsCurrentUserInWorkitem(CWorkItemFlat workitem, CCredential user)
        {
            // Direct assignment is checked before delegation.
            bool isUserInTask = IsCurrentUserInWorkitem(workitem, user.UserId);

            // The delegation check runs only when the caller is not a direct assignee.
            if (!isUserInTask && this.IsDelegateOfCurrentWorkItem(workitem, user))
            {
                isUserInTask = true;
            }

            return isUserInTask;
        }

        private static bool IsCurrentUserInWorkitem(CWorkItemFlat workitem, int idUser)
        {
            // Compares user ids against the work item's assignees.
            foreach (PrireNor.Organization.CUser user in workitem.Assignees)
            {
                if (user.Id == idUser)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsDelegateOfCurrentWorkItem(CWorkItemFlat workitem, CCredential credential)
        {
            // Delegation is scoped to the workflow class of the work item's process definition.
            CProcessDefinition processDefinition = CProcessDefinitionManager.getProcessDefinitionFromWorkitemFlat(workitem);
            List<int> usersWhoDelegateToRequester = this._userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, processDefinition.WorkflowClassId);

            // True as soon as one delegator is an assignee.
            foreach (int idUser in usersWhoDelegateToRequester)
            {
                if (IsCurrentUserInWorkitem(workitem, idUser))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is asynchronous task] [the specified wi].
        /// </summary>
        /// <param name="wi">The wi.</param>
        /// <param name="process">The process.</param>
        /// <param name="onlyRunning">if set to <c>true</c> [only running].</param>
        /// <returns></returns>
        private bool IsAsyncTask(CWorkItem wi, CProcess process, bool onlyRunning)
        {
            // Non-async tasks are never async feedback tasks.
            if (wi.Task.IsAsynchTask)
            {
                // The global setting ShowFeedbackForAllAsyncWorkitems overrides the task's own
                // ShowFeedback flag.
                if (ASYNC_SHOW_FEEDBACK_ALWAYS || wi.Task.ShowFeedback)
                {
                    if (onlyRunning)
                    {
                        // The case-level async state is read with asynchronous id -1; the work
                        // item counts only if that state points to it and is Processing.
                        CAsynchExecutionDTO asynchState = this.GetAsynchExecutionState(process.Id, -1);
                        if (asynchState.IdWorkitem == wi.Id)
                        {
                            if (asynchState.State == AsynchState.Processing.ToString())
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Without onlyRunning, any async task with feedback qualifies.
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is asynchronous task] [the specified wi].
        /// </summary>
        /// <param name="wi">The wi.</param>
        /// <param name="process">The process.</param>
        /// <param name="onlyRunning">if set to <c>true</c> [only running].</param>
        /// <returns></returns>
        private bool IsAsyncTask(CWorkItemFlat wi, CProcess process, bool onlyRunning)
        {
            // Same rule for flat work items.
            if (wi.Task.IsAsynchTask)
            {
                if (ASYNC_SHOW_FEEDBACK_ALWAYS || wi.Task.ShowFeedback)
                {
                    if (onlyRunning)
                    {
                        // Reads the case's current async execution; it must belong to this work
                        // item.
                        CAsynchExecutionDTO asynchState = this.GetAsynchExecutionState(process.Id, -1);
                        if (asynchState.IdWorkitem == wi.Id)
                        {
                            // Only a Processing state counts; Finished or Error do not.
                            if (asynchState.State == AsynchState.Processing.ToString())
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Async tasks with feedback always qualify when running state is not
                        // required.
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Evaluates if a workitem is a wait of an automatic testing
        /// </summary>
        /// <param name="wi">The workitem</param>
        /// <param name="isAutoTesting">The executing workflow is an automatic testing</param>
        /// <returns>If it's necessary show the workitem</returns>
        private static bool IsWaitTaskInAutoTesting(CWorkItemFlat wi, bool isAutoTesting)
        {
            // Outside auto-testing, Wait tasks are never forced into the list.
            if (!isAutoTesting)
            {
                return false;
            }

            // Only Wait task types qualify.
            return wi.Task.TaskType == ETaskType.Wait;
        }

        /// <summary>
        /// Gets the authorized WF class.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <returns></returns>
        private ArrayList GetAuthorizedWFClass(ICredential credential)
        {
            // The full user's credential is used for the authorization lookup.
            CUser user = GetUser(credential);
            return this._autorization.GetWfClassAuthorizedItems(user.Credential);
        }

        /// <summary>
        /// Configs the work item query.
        /// </summary>
        /// <param name="oWIQuery">The work item query object.</param>
        public void ConfigWorkItemQuery(Web.Interfaces.QueryEngine.Model.IWorkItemQuery oWIQuery)
        {
            // The case number matches as an exact attribute value.
            oWIQuery.RadNumber.ParameterType = PrireNor.WFES.Query.EParamType.Attribute;
            oWIQuery.RadNumber.SearchType = PrireNor.WFES.Query.ESearchType.Exact;
            // Both open and closed cases are included.
            oWIQuery.OpenCases = oWIQuery.ClosedCases = true;
            // Sort order 1 on idCase orders the results.
            oWIQuery.idCase.SortOrder = 1;
            // The search spans all applications and is marked as a subprocess query.
            oWIQuery.AllAppsSearch = true;
            oWIQuery.IsSubProcess = true;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="idcase">The idCase.</param>
        /// <param name="dt">The dt.</param>
        /// <returns></returns>
        private static object GetValue(string columnName, int idcase, System.Data.DataTable dt)
        {
            // Returns the first row whose idCase matches, parsing each row's value through its
            // string form.
            foreach (DataRow dr in dt.Rows)
            {
                if (Convert.ToInt32(dr["idCase"].ToString()) == idcase)
                {
                    return dr[columnName];
                }
            }
            // Null when no row matches, and it is passed on as the column value.
            return null;
        }

        /// <summary>
        /// Localizes the data in the Cases table
        /// </summary>
        /// <param name="dtCases">Cases table</param>
        /// <param name="wiQuery">Query results to get information about the query results</param>
        private static void LocalizeCasesTable(DataTable dtCases, Web.Interfaces.QueryEngine.Result.IWorkItemQueryResult wiQuery)
        {
            // Replaces entity display values with localized text, in place.
            try
            {
                // Runs only for queries with a root entity and entity parameters, and when at
                // least one language is enabled.
                if (wiQuery.IdRootEntity > 0 && wiQuery.EntityParamsValues != null && new CLanguageManager().GetEnabledLanguages().Count > 0)
                {
                    foreach (PrireNor.WFES.Query.CQueryParam param in wiQuery.EntityParamsValues)
                    {
                        // Only parameters whose auxiliary display column exists in the table are
                        // localized.
                        if (param.AuxiliarQueryParam != null && dtCases.Columns.Contains(param.AuxiliarQueryParam.DisplayAttribAlias))
                        {
                            var queryAttribute = param.GetQueryAttribute(wiQuery.IdRootEntity);
                            foreach (DataRow row in dtCases.Rows)
                            {
                                // The auxiliary column supplies the key for the catalog, and the
                                // current display value is the fallback.
                                var localizedValue = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringEntity(queryAttribute.Id, row[param.AuxiliarQueryParam.DisplayAttribAlias], row[param.DisplayAttribAlias].ToString());
                                row[param.DisplayAttribAlias] = localizedValue;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds data paged info object.
        /// </summary>
        /// <param name="idPage">The page identifier.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <returns></returns>
        private static PaginationInfo BuildDataPagedInfoObject(int idPage, int pageSize)
        {
            // TotalRecords -1 marks the total as unknown until the log method sets it.
            return new PaginationInfo(idPage, pageSize, -1);
        }

        /// <summary>
        /// Builds the case activity log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseActivityLogPageInfo BuildCaseActivityLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            // Wraps the page info and the assembled entries.
            return new CaseActivityLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case activity detail log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseActivityDetailLogPageInfo BuildCaseActivityDetailLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseActivityDetailLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case entity log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseEntityLogPageInfo BuildCaseEntityLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseEntityLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case entity log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseEntityDetailLogPageInfo BuildCaseEntityDetailLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseEntityDetailLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case user log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseUserLogPageInfo BuildCaseUserLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseUserLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case user detail log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseUserDetailLogPageInfo BuildCaseUserDetailLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseUserDetailLogPageInfo(paginationInfo, data);
        }

        /// <summary>
        /// Builds the case admin log page information.
        /// </summary>
        /// <param name="paginationInfo">The pagination information.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        private static CaseAdminLogPageInfo BuildCaseAdminLogPageInfo(PaginationInfo paginationInfo, object data)
        {
            return new CaseAdminLogPageInfo(paginationInfo, data);
        }

        #endregion Auxiliar methods

        /// <summary>
        /// Gets asynchronous execution state.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <returns></returns>
        public CAsynchExecutionDTO getAsynchExecution(int idCase, long idWorkitem)
        {
            // Reads the asynchronous execution record for a case and work item from the engine.
            return this._cBLWFES.getAsynchExecution(idCase, idWorkitem);
        }

        /// <summary>
        /// Gets the asynchronous execution log.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idAsynchWorkitem">The id asynch workitem.</param>
        /// <returns></returns>
        public Tuple<List<AsynchWiretry>, PaginationInfo> getAsynchExecutionLog(CCredential credential, int idCase, long idWorkitem, long idAsynchWorkitem, PaginationInfo pagInfo)
        {
            // Reads the failure log of an asynchronous execution and pages it.
            HandlerVOAssembler assembler = new HandlerVOAssembler(credential);
            DataTable errorLog;
            // idCase and idWorkitem both -1 select the offline log by asynchronous work item id.
            if (idCase == -1 && idWorkitem == -1)
            {
                errorLog = this._cBLWFES.getAsynchExecutionLog(idAsynchWorkitem);
            }
            else
            {
                errorLog = this._cBLWFES.getAsynchExecutionLog(idCase, idWorkitem);
            }

            // The total is the full log row count, set before paging.
            pagInfo.TotalRecords = errorLog.Rows.Count;
            // The table's owning DataSet is passed, so the engine must return the log inside a
            // DataSet.
            return new Tuple<List<AsynchWiretry>, PaginationInfo>(assembler.getAsynchExecutionLog(errorLog.DataSet, pagInfo), pagInfo);
        }

        /// <summary>
        /// Supporteds the logs types.
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> SupportedLogsTypes()
        {
            // Every log type is reported as supported.
            Dictionary<string, bool> types = new Dictionary<string, bool>();
            types.Add("ActivityLog", true);
            types.Add("UserLog", true);
            types.Add("EntityLog", true);
            types.Add("AdminLog", true);

            return types;
        }

        /// <summary>
        /// Transitions the log by case.
        /// </summary>
        /// <param name="idCase">The Id case.</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <returns></returns>
        public List<transitionLog> TransitionLogByCase(int idCase, int idWorkFlow)
        {
            // Builds transition entries from the first transition log cycle of the case.
            List<transitionLog> transitions;
            // The table is disposed after its rows have been copied.
            using (DataTable transitionLogTable = this._itemWfBiz.GetFirstTransitionLogCycleByCase(idCase, idWorkFlow))
            {
                transitions = new List<transitionLog>();
                // Each row must have the five transition columns, read as strings.
                foreach (DataRow rdo in transitionLogTable.Rows)
                {
                    transitionLog tl = new transitionLog()
                    {
                        guidTransition = rdo["guidTransition"].ToString(),
                        guidTaskFrom = rdo["guidTaskFrom"].ToString(),
                        tskNameFrom = rdo["tskNameFrom"].ToString(),
                        guidTaskTo = rdo["guidTaskTo"].ToString(),
                        tskNameTo = rdo["tskNameTo"].ToString()
                    };
                    transitions.Add(tl);
                }
            }

            return transitions;
        }

        public List<usersAssignees> GetTrailUsers(int idCase, Guid guidTask)
        {
            // Trail rows for the task are reduced to a single known or placeholder user.
            DataTable trailInfo = this.LogFacade.GetTrailUsers(idCase, guidTask);

            return SetUsersAssignees(trailInfo, guidTask);
        }

        /// <summary>
        /// Gets the information about each workitem and set the objects.
        /// </summary>
        /// <param name="credential">The credential</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idParentWorkitem">The id parent workitem.</param>
        /// <returns>
        /// Information about sequence of cycles and tasks
        /// </returns>
        public process Workitems(CCredential credential, int idCase, int idWorkFlow, long idParentWorkitem)
        {
            // The shared Util credential is set before any date is formatted.
            this._util.Credential = credential;
            // Loaded through the workflow manager singleton.
            CProcess caseProcess = CWorkflowManager.WfManager.getProcessInstance(credential, idCase);
            // The first transition log cycle supplies dates and the last transition target.
            DataTable trasitionLog = this._itemWfBiz.GetFirstTransitionLogCycleByCase(idCase, idWorkFlow);

            string radNumber = caseProcess.RadicationNumber;
            // Creation date is formatted for the caller's credential.
            currentCase currentCaseToReturn = new currentCase()
            {
                idCase = caseProcess.Id,
                creatorUserNameCase = caseProcess.Creator.UserName,
                creatorUserFullNameCase = caseProcess.Creator.FullName,
                creationDateCase = this._util.FormatDate(caseProcess.CreationDate),
                radicationNumber = caseProcess.RadicationNumber
            };

            parentCase parentCaseToReturn = null;
            // A parent is shown only when both parent process and parent task ids are set and the
            // caller can access the parent.
            if (caseProcess.ParentProcessId != 0 && caseProcess.ParentTaskId != 0)
            {
                CProcess parentProcess = caseProcess.getParentProcess();
                if (this.HasAccessToCase(credential, parentProcess.Id))
                {
                    parentCaseToReturn = new parentCase()
                    {
                        idCase = parentProcess.Id,
                        radicationNumber = parentProcess.RadicationNumber,
                        idProcess = parentProcess.ProcessDefinition.Id,
                        nameProcess = parentProcess.ProcessDefinition.DisplayName,
                    };

                    int idTask = caseProcess.ParentTaskId;
                    // The parent task name comes from the parent's definition.
                    parentCaseToReturn.task = parentProcess.ProcessDefinition.getTask(idTask).TaskVO.DisplayName;
                }
            }

            List<workItem> listOfWorkitems = new List<workItem>();
            // Rows of the case's work items for the workflow, with no further filter.
            DataTable dtcurrentUserWorkItems = this._itemWfBiz.GetCurrentWorkItems(idCase, idWorkFlow, null);

            // If the process is runing will not show the past workItem open
            if (caseProcess.ProcessState != EProcessState.Aborted && dtcurrentUserWorkItems.Rows.Count > 0)
            {
                // The last transition log row identifies the most recent target work item.
                int totalRows = trasitionLog.Rows.Count;

                if (totalRows > 0)
                {
                    // The target work item id of the last transition.
                    var idTransitionTo = trasitionLog.Rows[totalRows - 1]["idWorkItemTo"];
                    // A closed work item that was the last transition target and has task type id
                    // 6 or 17 is marked open again.
                    foreach (DataRow wi in dtcurrentUserWorkItems.Select("idWorkItem=" + idTransitionTo + "AND wiClosed=1 AND (idTaskType = 6 OR idTaskType = 17)"))
                    {
                        wi["wiClosed"] = 0;
                    }
                }
            }

            // Child processes are loaded once and reused for every row.
            ArrayList allChilds = caseProcess.getAllChildProcesses();
            foreach (DataRow row in dtcurrentUserWorkItems.Rows)
            {
                long idWorkItem = Convert.ToInt64(row["idWorkItem"].ToString());
                int idWorkItemState = Convert.ToInt32(row["idWorkItemState"].ToString());
                // Copies the task fields and computes dates.
                workItem wi = this.SetWorkItem(row, trasitionLog, credential);

                // A subprocess task lists the sub-workflow of that row.
                if (wi.idTaskType == (int)ETaskType.SubProcess)
                {
                    items subProcessItem = SetSubModuleItems(int.Parse(row["idSubWorkflow"].ToString()), idCase, radNumber, idWorkItem);
                    subProcess subProc = new subProcess()
                    {
                        items = new List<items>() { subProcessItem },
                        taskName = wi.nameTask,
                        taskType = ((ETaskType)wi.idTaskType).ToString()
                    };

                    wi.subProcess = subProc;
                }
                else
                {
                    // Other tasks list the child processes started from this task, or null when
                    // none.
                    wi.subProcess = this.SetSubProcess(int.Parse(row["idTask"].ToString()), allChilds);
                }

                // Skipped exception work items show no dates.
                if (wi.idTaskType == (int)ETaskType.Exception && idWorkItemState == (int)EWorkItemState.Skipped)
                {
                    wi.wiEntryDate = null;
                    wi.wiEstimatedSolutionDate = null;
                }

                // Exception work items also expose their state.
                if (wi.idTaskType == (int)ETaskType.Exception)
                {
                    wi.wiState = idWorkItemState;
                }

                listOfWorkitems.Add(wi);
            }

            string nameProcessId = string.Empty;

            process processToReturn = new process();

            //// WorkFlow/WFClass name
            if (caseProcess.SubProcessType == ESubProcessType.Thread)
            {
                // Thread subprocesses take their name from the workflow class row, with the
                // version appended.
                DataTable dtWorkFlow = this._itemWfBiz.GetWFCLASS(idWorkFlow);
                // The class name is localized by class guid with the row's display name as
                // fallback, then " " and the version are appended.
                nameProcessId = this._resourceCatalog.GetStringMetadata(new Guid(dtWorkFlow.Rows[0]["guidWFClass"].ToString()), "DisplayName", dtWorkFlow.Rows[0]["wfClsDisplayName"].ToString()) + " " + dtWorkFlow.Rows[0]["wfVersion"];
            }
            else
            {
                // Other processes use the definition's name, localized by class guid, plus its
                // version.
                nameProcessId = this._resourceCatalog.GetStringMetadata(caseProcess.ProcessDefinition.GuidWfClass, "DisplayName", caseProcess.ProcessDefinition.DisplayName) + " " + caseProcess.ProcessDefinition.Version;
            }

            // Encapsule object to return;
            processToReturn.idProcess = caseProcess.ProcessDefinition.Id;
            // The workflow id is echoed from the request, not from the process.
            processToReturn.idWorkFlow = idWorkFlow;
            processToReturn.nameProcess = nameProcessId;
            processToReturn.currentCase = currentCaseToReturn;
            processToReturn.parentCase = parentCaseToReturn;
            processToReturn.pathWorkItems = listOfWorkitems;
            return processToReturn;
        }

        private DataRow[] FindTrailInfoForWI(long idWorkitem, DataTable trailInfo)
        {
            // Matches trail rows where the work item is either source or target.
            string filter = string.Format("idWorkItemFrom={0} OR idWorkItemTo={0}", idWorkitem);
            return trailInfo.Select(filter);
        }

        /// <summary>
        /// Gets the information about each workitem and set the objects from guid.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="guid">The identifier.</param>
        /// <param name="idWorkFlow">The id work flow.</param>
        /// <param name="idParentWorkitem">The id parent workitem.</param>
        /// <returns>Information about sequence of cycles and tasks</returns>
        public process Workitems(CCredential credential, Guid guid, int idWorkFlow, long idParentWorkitem)
        {
            // Guid version; its trail info comes from the log facade without user data.
            this._util.Credential = credential;
            // Loads the process by guid.
            CProcess caseProcess = CWorkflowManager.WfManager.getProcessInstanceFromGuid(credential, guid);
            // The integer id is needed for subprocess items.
            int idCase = CProcessManager.getIdCaseByGuid(guid);
            // Trail rows without users are enough for dates.
            DataTable trasitionLog = this.LogFacade.GetTrailInfoWithoutUsers(guid);
            // Case number for subprocess items.
            string radNumber = caseProcess.RadicationNumber;

            currentCase currentCaseToReturn = new currentCase()
            {
                idCase = caseProcess.Id,
                creatorUserNameCase = caseProcess.Creator.UserName,
                creatorUserFullNameCase = caseProcess.Creator.FullName,
                creationDateCase = this._util.FormatDate(caseProcess.CreationDate),
                radicationNumber = caseProcess.RadicationNumber
            };

            parentCase parentCaseToReturn = null;
            // Parent shown only when both parent ids are set and access is granted.
            if (caseProcess.ParentProcessId != 0 && caseProcess.ParentTaskId != 0)
            {
                CProcess parentProcess = caseProcess.getParentProcess();
                if (this.HasAccessToCase(credential, parentProcess.Id))
                {
                    parentCaseToReturn = new parentCase()
                {
                    idCase = parentProcess.Id,
                    radicationNumber = parentProcess.RadicationNumber,
                    idProcess = parentProcess.ProcessDefinition.Id,
                    nameProcess = parentProcess.ProcessDefinition.DisplayName,
                };

                    int idTask = caseProcess.ParentTaskId;
                    // Parent task display name.
                    parentCaseToReturn.task = parentProcess.ProcessDefinition.getTask(idTask).TaskVO.DisplayName;
                }
            }

            List<workItem> listOfWorkitems = new List<workItem>();
            // Work item rows of the case, read by guid.
            DataTable dtcurrentUserWorkItems = this._itemWfBiz.GetCurrentWorkItems(guid, idWorkFlow, null);

            foreach (DataRow row in dtcurrentUserWorkItems.Rows)
            {
                // Every row must carry idWorkItem and idWorkItemState.
                long idWorkItem = Convert.ToInt64(row["idWorkItem"].ToString());
                int idWorkItemState = Convert.ToInt32(row["idWorkItemState"].ToString());
                workItem wi = this.SetWorkItem(row, trasitionLog, credential);

                if (wi.idTaskType == (int)ETaskType.SubProcess)
                {
                    items subProcessItem = SetSubModuleItems(int.Parse(row["idSubWorkflow"].ToString()), idCase, radNumber, idWorkItem);
                    subProcess subProc = new subProcess()
                    {
                        items = new List<items>() { subProcessItem },
                        taskName = wi.nameTask,
                        taskType = ((ETaskType)wi.idTaskType).ToString()
                    };

                    wi.subProcess = subProc;
                }
                else
                {
                    // Child processes are loaded again on every row here.
                    wi.subProcess = this.SetSubProcess(int.Parse(row["idTask"].ToString()), caseProcess.getAllChildProcesses());
                }

                if (wi.idTaskType == (int)ETaskType.Exception && idWorkItemState == (int)EWorkItemState.Skipped)
                {
                    // Skipped exceptions show no dates.
                    wi.wiEntryDate = null;
                    wi.wiEstimatedSolutionDate = null;
                }

                if (wi.idTaskType == (int)ETaskType.Exception)
                {
                    // Exceptions expose their state.
                    wi.wiState = idWorkItemState;
                }

                listOfWorkitems.Add(wi);
            }

            string nameProcessId = string.Empty;

            process processToReturn = new process();

            // WorkFlow/WFClass name
            if (caseProcess.SubProcessType == ESubProcessType.Thread)
            {
                DataTable dtWorkFlow = this._itemWfBiz.GetWFCLASS(idWorkFlow);
                // Thread subprocess name from the class row, localized, plus version.
                nameProcessId = this._resourceCatalog.GetStringMetadata(new Guid(dtWorkFlow.Rows[0]["guidWFClass"].ToString()), "DisplayName", dtWorkFlow.Rows[0]["wfClsDisplayName"].ToString()) + " " + dtWorkFlow.Rows[0]["wfVersion"];
            }
            else
            {
                // Definition name localized by class guid, plus version.
                nameProcessId = this._resourceCatalog.GetStringMetadata(caseProcess.ProcessDefinition.GuidWfClass, "DisplayName", caseProcess.ProcessDefinition.DisplayName) + " " + caseProcess.ProcessDefinition.Version;
            }

            // Encapsule object to return;
            processToReturn.idProcess = caseProcess.ProcessDefinition.Id;
            // Echoes the requested workflow id.
            processToReturn.idWorkFlow = idWorkFlow;
            processToReturn.nameProcess = nameProcessId;
            processToReturn.currentCase = currentCaseToReturn;
            processToReturn.parentCase = parentCaseToReturn;
            processToReturn.pathWorkItems = listOfWorkitems;
            return processToReturn;
        }

        /// <summary>
        /// Sets the work item.
        /// </summary>
        /// <param name="rowWorkItem">The row work item.</param>
        /// <param name="trailInfo">The trasition log.</param>
        /// <returns>a work item</returns>
        private workItem SetWorkItem(DataRow rowWorkItem, DataTable trailInfo, CCredential credential)
        {
            // Each field is parsed from the row's string form.
            workItem wi = new workItem()
            {
                idTask = Convert.ToInt32(rowWorkItem["idTask"].ToString()),
                idTaskType = Convert.ToInt32(rowWorkItem["idTaskType"].ToString()),
                nameTask = string.IsNullOrEmpty(rowWorkItem["tskDisplayName"].ToString()) ? rowWorkItem["tskName"].ToString() : rowWorkItem["tskDisplayName"].ToString(),
                guidTask = rowWorkItem["guidTask"].ToString(),
                idWorkitem = Convert.ToInt64(rowWorkItem["idWorkItem"].ToString()),
                wiClosed = int.Parse(rowWorkItem["wiClosed"].ToString())
            };

            // Dates depend on whether the work item is closed.
            this.GetDates(wi, trailInfo, credential);
            return wi;
        }

        /// <summary>
        /// Sets the users assignees
        /// </summary>
        /// <param name="trailInfo">The trailInfo</param>
        /// <param name="guidTask">The guid task</param>
        /// <returns>a users assignee</returns>
        private static List<usersAssignees> SetUsersAssignees(DataTable trailInfo, Guid guidTask)
        {
            // At most one entry is returned.
            List<usersAssignees> infoUserAssignees = new List<usersAssignees>();

            // Eliminate unassigned user, because it is not necessary show it.
            var filteredTrainInfo = trailInfo.Select(string.Format("idWorkItemState<>{0}", (int)EWorkItemState.NotAssigned));
            // If every row is NotAssigned, the unfiltered table is kept.
            trailInfo = filteredTrainInfo.Count() > 0 ? filteredTrainInfo.CopyToDataTable() : trailInfo;

            // Rows arriving at the task are looked up first.
            List<DataRow> workItems = trailInfo.Select("guidTaskTo ='" + guidTask + "'").ToList();

            // When nothing arrives at the task, rows leaving it are used instead.
            List<DataRow> transitionInfo =
                workItems.Any()
                    ? workItems
                    : trailInfo.Select("guidTaskFrom ='" + guidTask + "'").ToList();

            // Arrival rows mark the task as reached.
            Boolean isEndEvent = workItems.Any();

            // Several leaving rows are reduced to those of the latest transition log id.
            if (!isEndEvent && transitionInfo.Count() > 1)
            {
                long TransitionLogId = 0;

                foreach (DataRow row in transitionInfo)
                {
                    if (Convert.ToInt64(row["idTransitionLog"]) > TransitionLogId)
                    {
                        TransitionLogId = Convert.ToInt64(row["idTransitionLog"]);
                    }
                }

                // Keeps every row of that transition.
                transitionInfo = trailInfo.Select("IdTransitionLog =" + TransitionLogId).ToList();
            }

            // Yields a single user, a placeholder or nothing.
            usersAssignees users = GetUserUnassigned(transitionInfo);

            if (users != null)
            {
                infoUserAssignees.Add(users);
            }

            return infoUserAssignees;
        }

        /// <summary>
        /// Gets the user unassigned.
        /// </summary>
        /// <param name="result">Filtered result trasitionLog</param>
        /// <returns>user unassigned</returns>
        private static usersAssignees GetUserUnassigned(List<DataRow> result)
        {
            // Distinct user ids over the selected rows.
            IEnumerable<int> distinctRows = result.Select(row => int.Parse(row["idUser"].ToString())).ToList().Distinct();

            // More than one user yields the placeholder with id -1 and the localized unknown text.
            if (distinctRows.Count() > 1)
            {
                string textUnknown = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("knowing-case-ownership-current-user");

                return new usersAssignees()
                {
                    idUser = -1,
                    userName = textUnknown,
                    fullName = textUnknown,
                    userDomain = textUnknown
                };
            }
            else if (distinctRows.Count() == 1)
            {
                // One user: the first row supplies the name and domain.
                return new usersAssignees()
                {
                    idUser = int.Parse(result[0]["idUser"].ToString()),
                    userName = result[0]["userName"].ToString(),
                    fullName = result[0]["fullName"].ToString(),
                    userDomain = result[0]["domain"].ToString()
                };
            }

            // No rows means no assignee.
            return null;
        }

        /// <summary>
        /// Sets the sub process type.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        /// <param name="subProcessArrayList">The subprocess array list.</param>
        /// <returns> List</returns>
        private subProcess SetSubProcess(int idTask, ArrayList subProcessArrayList)
        {
            // Collects child processes started from the task.
            List<items> itemList = new List<items>();
            subProcess subProc = null;
            string nameSubProcess = string.Empty;

            foreach (CProcess subProcessRow in subProcessArrayList)
            {
                // Children started from this task by parent task id.
                if (idTask == subProcessRow.ParentTaskId)
                {
                    itemList.Add(SetSubModuleItems(subProcessRow.ProcessDefinition.Id, subProcessRow.Id, subProcessRow.RadicationNumber, subProcessRow.ParentWorkItemId));
                    // The last matching child's definition name wins.
                    nameSubProcess = subProcessRow.ProcessDefinition.DisplayName;
                }
            }

            // Null when the task started no child.
            if (itemList.Count > 0)
            {
                subProc = new subProcess
                {
                    taskName = nameSubProcess,
                    items = itemList
                };
            }

            return subProc;
        }

        /// <summary>
        /// Gets the case identifiers.
        /// </summary>
        /// <param name="data">Datatable with the cases.</param>
        /// <returns>List with the case identifiers</returns>
        private List<int> GetCaseIds(DataTable data)
        {
            // Reads the IDCASE column of each row.
            List<int> caseIdList = new List<int>();

            if (data.Rows.Count > 0)
            {
                foreach (DataRow r in data.Rows)
                {
                    // Each row must hold a value convertible to int.
                    caseIdList.Add(Convert.ToInt32(r["IDCASE"]));
                }
            }

            return caseIdList;
        }

        /// <summary>
        /// Sets the sub Items metadata.
        /// </summary>
        /// <param name="idWorkflow">The idworkflow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="radicationNumber">The radication number.</param>
        /// <param name="idParentWorkItem">The id parent work item.</param>
        /// <returns>a submodule item</returns>
        private static items SetSubModuleItems(int idWorkflow, int idCase, string radicationNumber, long? idParentWorkItem)
        {
            // Plain value object for one subprocess entry.
            return new items()
            {
                idWorkflow = idWorkflow,
                idCase = idCase,
                radicationNumber = radicationNumber,
                idParentWorkItem = idParentWorkItem
            };
        }

        /// <summary>
        /// The method return the Open Date and Estimated Solution Date of the workitem
        /// </summary>
        /// <param name="wi">WorkItem to obtain the date information.</param>
        /// <param name="trailInfo">Trasition log datatable to get workitem dates.</param>
        /// <returns></returns>
        private void GetDates(workItem wi, DataTable trailInfo, CCredential credential)
        {
            // A closed work item takes its dates from the trail.
            if (wi.wiClosed == 1)
            {
                // The first row leaving the task gives the solution date.
                var closedInformation = trailInfo.Select("guidTaskFrom='" + wi.guidTask + "'").FirstOrDefault();

                // Arrival is matched by task id first.
                var firstArrived = trailInfo.Select("idTaskTo='" + wi.idTask + "'").FirstOrDefault();

                if (firstArrived == null)
                {
                    // Falls back to the task guid when no arrival by id exists.
                    firstArrived = trailInfo.Select("guidTaskTo='" + wi.guidTask + "'").FirstOrDefault();
                }

                if (firstArrived != null)
                {
                    // Arrival time becomes the entry date.
                    wi.wiEntryDate = this.GetUserTimeZoneDate(firstArrived["tlEntryDate"], credential);
                }

                if (closedInformation != null)
                {
                    // Departure time becomes the estimated solution date.
                    wi.wiEstimatedSolutionDate = this.GetUserTimeZoneDate(closedInformation["tlEntryDate"], credential);
                }
            }
            else
            {
                // An open work item reads its dates from the database.
                var openWIDates = this._itemWfBiz.GetOpenWorkItemDateExecution(wi.idWorkitem);

                if (openWIDates.Rows.Count > 0)
                {
                    // Both dates come from the first row.
                    wi.wiEntryDate = this.GetUserTimeZoneDate(openWIDates.Rows[0]["wiEntryDate"], credential);
                    wi.wiEstimatedSolutionDate = this.GetUserTimeZoneDate(openWIDates.Rows[0]["wiEstimatedSolutionDate"], credential);
                }
            }
        }

        private string GetUserTimeZoneDate(object date, CCredential credential)
        {
            DateTime dateTime;
            // DBNull renders as an empty string, fails to parse, and falls through to the
            // invariant conversion, which yields an empty string.
            if (DateTime.TryParse(date.ToString(), out dateTime))
            {
                // Formats in the caller's time zone through the shared Util.
                this._util.Credential = credential;
                return this._util.FormatDate(dateTime);
            }

            // Unparsable values are returned as invariant text.
            return Convert.ToString(date, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>        
        /// Gets if the user have accsess to case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="idCase">The case identifier.</param>
        /// <returns>if the user have accsess to case</returns>
        public bool HasAccessToCase(ICredential credential, int idCase)
        {
            bool hasAccessToCase = false;
            // Direct access through the case access services.
            hasAccessToCase = this._caseAccessManagerServices.IsAccessGranted(idCase, credential);

            if (!hasAccessToCase)
            {
                // If the message have delegation to this case, then the delegated user can access.
                var process = _processManagerFacade.getProcessInstance(credential, idCase);
                // Delegators in the case's workflow class.
                var usersWhoDelegateToModel = this._userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, process.ProcessDefinition.WorkflowClassId);

                // Access is granted if any delegator has access, checked with a credential built
                // for that delegator.
                if (usersWhoDelegateToModel != null && usersWhoDelegateToModel.Count > 0 && usersWhoDelegateToModel.Any(delegatedUserId => this._caseAccessManagerServices.IsAccessGranted(idCase, this.getCredentialFromDelegator(process as CProcess, delegatedUserId))))
                {
                    return true;
                }
            }

            // False unless direct or delegated access was found.
            return hasAccessToCase;
        }

        /// <summary>
        /// Gets if the user have accsess to case.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="radNumber">The case number.</param>
        /// <returns>if the user have accsess to case</returns>
        public bool HasAccessToCase(ICredential credential, string radNumber)
        {
            bool hasAccessToCase = false;
            CaseAccessManager access = new CaseAccessManager();
            // The case context is looked up by case number.
            DataTable table = this._caseAccessManagerServices.GetCaseContextByRadnumber(radNumber);
            // An unknown case number is treated as accessible.
            if (table == null || table.Rows.Count < 1)
            {
                return true;
            }

            // The first row supplies the case id.
            int idCase = Convert.ToInt32(table.Rows[0]["IdCase"]);
            // Direct access check.
            hasAccessToCase = this._caseAccessManagerServices.IsAccessGranted(idCase, credential);

            if (!hasAccessToCase)
            {
                // If the message have delegation to this case, then the delegated user can access.
                var process = _processManagerFacade.getProcessInstance(credential, idCase);

                // Delegators in the workflow class.
                var usersWhoDelegateToModel = this._userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, process.ProcessDefinition.WorkflowClassId);

                // True if any delegator has access.
                if (usersWhoDelegateToModel != null && usersWhoDelegateToModel.Count > 0 && usersWhoDelegateToModel.Any(delegatedUserId => this._caseAccessManagerServices.IsAccessGranted(idCase, this.getCredentialFromDelegator(process as CProcess, delegatedUserId))))
                {
                    return true;
                }
            }

            // False unless access was found.
            return hasAccessToCase;
        }

        /// <summary>
        /// getCredential From Delegator
        /// </summary>
        /// <param name="process">The process</param>
        /// <param name="delegatedUserId">delegatedUserId</param>
        /// <returns></returns>
        private ICredential getCredentialFromDelegator(CProcess process, int delegatedUserId)
        {
            // Builds a credential from the delegator loaded through the process.
            return new CCredential(process.getUser(delegatedUserId));
        }

        /// <summary>
        /// Updates the RPA job execution status.
        /// </summary>
        /// <param name="oJob">The job</param>
        private void updateStepJob(CJob oJob)
        {
            // Steps are sorted by Order before checking.
            List<CJobStep> orderedSteps = new List<CJobStep>(oJob.Steps.Count);
            orderedSteps.AddRange(oJob.Steps.Values.Cast<CJobStep>());
            orderedSteps.Sort((CJobStep step1, CJobStep step2) => step1.Order.CompareTo(step2.Order));

            foreach (CJobStep orderedStep in orderedSteps)
            {
                // Each step's code must be JSON text with string values.
                Dictionary<string, string> stepCode = JsonConvert.DeserializeObject<Dictionary<string, string>>(orderedStep.Code);

                // Retries of zero or less are raised to "1".
                if (stepCode.ContainsKey("retries") && Convert.ToInt32(stepCode["retries"]) <= 0)
                {
                    stepCode["retries"] = "1";
                    // The updated step data is saved under the job id.
                    oJob.UpdateBotJobData(oJob.Id, JsonConvert.SerializeObject(stepCode));
                }
            }
        }

        /// <summary>
        /// Method for updating the rpa job
        /// </summary>
        /// <param name="jobId">Job identifier</param>
        /// <param name="nextRunTime">Date and next run time of job</param>
        private void UpdateRpaJob(int jobId, DateTime nextRunTime)
        {
            // The job must have a "BotTask" schedule.
            var job = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().GetJob(jobId);
            ICInternalJobSchedule internalSchedule = (ICInternalJobSchedule)job.Schedules["BotTask"];
            // The new start date is set on the schedule.
            internalSchedule.StartDate = nextRunTime;
            JobInfo jobInfo = new JobInfo
            {
                Id = jobId,
                Guid = Guid.Empty,
                Enabled = true,
                NextRunTime = nextRunTime
            };

            // Step retries are fixed before the job is updated.
            this.updateStepJob(job as CJob);
            // The job is enabled with the new next run time.
            Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IJobManagerFacadeFactory>.Service.GetJobManagerFacade().UpdateJob(jobInfo);
        }
    }
}
