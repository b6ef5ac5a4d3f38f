using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Forms;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using Prirenor.UtilCommon.JSON;
using PrireNor.BL.Item;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Validations;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Defs.WFES;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Util;
using PrireNor.Render.JQuery.View;
using PrireNor.Web.Interfaces.Forms;
using PrireNor.Web.Interfaces.QuickAction;
using PrireNor.Web.Interfaces.Render;
using PrireNor.WFES;
using PrireNor.WFES.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Entities;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using PrireNor.WFES.WFE.Share;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
	/// <summary>
	/// Refresh from Model Response
	/// </summary>
	public class RefreshFormResponseBuilder : AbstractResponseBuilder
	{
        static RenderTrace _log = new RenderTrace(typeof(RefreshFormResponseBuilder));

        private PrireNor.WFES.CProcess _cprocess;
        private bool _endOfCreationPhase = false;
        private bool _isDisplayFormSet = false;
        private bool _isCurrentWorkitemSet = false;
        private PrireNor.WFES.CWorkItem _currentWorkitem = null;
        private RenderControl _mainContainer = null;
        private List<long> _delegatedWorkItemsIds = new List<long>();
        /// <summary>
        /// Performance logger
        /// </summary>
        private PerformanceLogger _performanceLogger = new PerformanceLogger();
        private readonly PrireNor.Organization.UserDelegate.IUserDelegationManager _userDelegationManager;
        private readonly IQuickActionManager _quickActionManager;
        private readonly ISpecificFormService _specificFormService;
        private readonly ProcessControlLogic _processControlLogic;

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="requestInfo"></param>
		public RefreshFormResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
		{
			ScopeContext context = requestInfo.RequestContext.CurrentScopeContext;
			// The cast runs before the "is CaseScopeContext" test below, so a non-case scope
			// throws InvalidCastException here and the test never sees false.
			_cprocess = ((CaseScopeContext)context).Process;
			if (context is CaseScopeContext)
			{
                var context3 = RequestInfo as ProcessRequestInfo;
				// The creation phase ends when this request moved the case from Pending to
				// InProcess. In that case BuildForm leaves the response container unset, so no
				// form is refreshed while the case starts.
				if (context3 != null && context3.PreviousProcessState == EProcessState.Initiated && _cprocess.ProcessState == EProcessState.Running)
				{
					_endOfCreationPhase = true;
				}
			}

            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Organization.UserDelegate.IUserDelegationManager>.Service;
            _quickActionManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IQuickActionManager>.Service;
            _specificFormService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service;
            _processControlLogic = new ProcessControlLogic(requestInfo, _performanceLogger, true);
        }

		#region Constructors

		/// <summary>
		/// Property EndOfCreationPhase
		/// </summary>
		public bool EndOfCreationPhase
		{
			get { return this._endOfCreationPhase; }
			set { this._endOfCreationPhase = value; }
		}

		/// <summary>
		/// Gets the process.
		/// </summary>
		/// <value>The process.</value>
		protected CProcess Process
		{
			get
			{
				return this._cprocess;
			}
		}

		#endregion

		#region Operations

		/// <summary>
		/// Build the Form
		/// </summary>
		private void BuildForm()
		{
			_log.LogParameters("BuildForm");

            // Verify if process phase is creation and in last activity of creation's phase,
			// to start process, don´t refresh form
			if (!EndOfCreationPhase)
			{
                RenderControl display = this.GetDisplayContainer();
                if (display != null)
                {
                    ((RefreshResponseInfo)this.ResponseInfo).Container = display;
                }
			}
		}

		/// <summary>
		/// Build the Response Info
		/// </summary>
		private void BuildResponseInfo()
		{
			_log.LogParameters("BuildResponseInfo");

			this.ResponseInfo = new RefreshResponseInfo();
		}

		/// <summary>
		/// Determines if the workitem is in an open state
		/// </summary>
		/// <param name="workitem"></param>
		/// <returns></returns>
		private static bool IsWorkItemOpen(CWorkItem workitem)
		{
			_log.LogParameters("IsWorkItemOpen", workitem);

			bool isOpen = true;

			if (workitem == null ||
				(workitem.WorkItemState != EWorkItemState.NotAssigned &&
				 workitem.WorkItemState != EWorkItemState.Active))
			{
				isOpen = false;
			}

			_log.LogReturnValue("IsWorkItemOpen", isOpen);

			return isOpen;
		}

		/// <summary>
		/// Evaluates if the current user are included
		/// in the current workitem
		/// </summary>
		/// <param name="workitem"></param>
		/// <param name="idUser"></param>
		/// <returns></returns>
		private static bool IsCurrentUserInWorkitem(CWorkItem workitem, int idUser)
		{
			_log.LogParameters("IsCurrentUserInWorkitem", workitem, idUser);

			foreach (var item in workitem.Assignees)
			{
				if (((PrireNor.Organization.CUser)item).Id == idUser)
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
		/// Evaluates if the current user are included
		/// in the current workitem or are delegates
		/// of the current workitem
		/// </summary>
		/// <param name="workitem"></param>
		/// <param name="user"></param>
		/// <returns></returns>
		private bool IsCurrentUserInWorkitem(CWorkItem workitem, PrireNor.Authentication.CCredential user)
		{
			_log.LogParameters("IsCurrentUserInWorkitem", workitem, user);

			// Direct assignment is checked first. The delegation lookup runs only when the user is
			// not an assignee.
			bool isCurrentUserInworkitem = IsCurrentUserInWorkitem(workitem, user.UserId);

			if (isCurrentUserInworkitem == false && IsDelegateOfCurrentWorkItem(workitem, user))
			{
                isCurrentUserInworkitem = true;
			}

			_log.LogReturnValue("IsCurrentUserInWorkitem", isCurrentUserInworkitem);

			return isCurrentUserInworkitem;
		}

		/// <summary>
		/// Creates the scope from the current workitem
		/// </summary>
		/// <returns></returns>
		private IScopeable GetScopeFromWorkitem(CWorkItem wi)
		{
			if (wi != null)
			{
				return PrireNor.WFES.ProcessEngine.PlanBoard.ScopeableFactory.GetScopeable(this._cprocess, wi);
			}

			return this._cprocess.caseScope;
		}

		/// <summary>
		/// Gets the process display name
		/// </summary>
		/// <returns></returns>
		private string GetProcessDisplayName()
		{
			CWorkflowClassVO workflow = this._cprocess.ProcessDefinition.WorkflowClassVO;
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(this._cprocess.ProcessDefinition.GuidWfClass, "DisplayName", workflow.DisplayName);
		}

		/// <summary>
		/// Gets the activiy's name
		/// </summary>
		/// <returns></returns>
		private string GetActivityName()
		{
			string activityName = "";
			if (this._currentWorkitem != null && !PlanHelper.IsActivityPlan(this._currentWorkitem))
			{
                activityName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(this._currentWorkitem.Task.Guid, "DisplayName", this._currentWorkitem.Task.DisplayName);
				// The "|/|" prefix separates process and activity in the process path, and
				// backslashes are stripped from the name. Example: task "Review\Approve" gives
				// "|/|ReviewApprove". Activity plans and a missing workitem give an empty string,
				// so the path holds the process name alone.
				activityName = "|/|" + activityName.Replace("\\", "");
			}

			return activityName;
		}

        /// <summary>
        /// Gets the main container depending on the strategy
        /// </summary>
        /// <param name="idBaForm">The id BA form.</param>
        /// <param name="workItem">The work item.</param>
        /// <param name="isOfflineFormRequest">if set to <c>true</c> [is offline form request].</param>
        /// <returns></returns>
        private RenderControl GetRenderControlByStrategy(string idBaForm, CWorkItem workItem, bool isOfflineFormRequest)
		{
			// Forms are normally served from the render cache under their form id. Only the
			// plan-form branches turn the cache off and change the key.
			bool useRenderCache = true;

			// sometimes activity plan uses the same form with different allowEditionActivity
			string cacheKey = idBaForm;
			IMetadataStrategy metadataStrategy;
            OfflineParameters offlineParameters = new OfflineParameters();
		    offlineParameters.IsOfflineMode = isOfflineFormRequest;
            offlineParameters.DeviceType = GetDeviceTypeContextParam().IfNone(string.Empty);
            offlineParameters.DeviceCode = GetDeviceIdContextParam().IfNone(string.Empty);

            //Get main container when IsOfflineForm is true

            if (isOfflineFormRequest)
            {
                metadataStrategy = new MetadataStrategyNewOfflineForm(Guid.Parse(idBaForm), offlineParameters.DeviceType, offlineParameters.DeviceCode, false);
            }
            // Get main container when is a Activity Plan event and necessary XPathContext is empty
            // Because activity plan access to the form and update Scope if the xpath´s context is empty
            // create a new instance of activity and uses that new instance
            else if (IsActivityPlanAndNotFromContext(workItem) && this.RequestInfo.IdFormRequested == null)
			{
                GetMetadataPlanFormStrategy(idBaForm, workItem, out useRenderCache, out cacheKey, out metadataStrategy);
			}
            // Verify Particular case
            // con esto se valida que no se use el planFrom cuando está en un Subproceso
            else if (IsActivityPlanAndNotFromContext(workItem) && this.RequestInfo.IdFormRequested != null && !IsFormRequestedEqualsToTaskForm(workItem))
            {
                GetMetadataPlanFormStrategy(idBaForm, workItem, out useRenderCache, out cacheKey, out metadataStrategy);
            }
			else if (isAdhocTask(workItem))
			{
				metadataStrategy = new MetadataStrategyAdhocForm(_cprocess.IdAdhocProcess.Value, new Guid(idBaForm), IsSummary(), IsPrint());
			}
			else
			{
				string requestedForm = string.Empty;
				if (this.RequestInfo.RequestContext.ContextValues.ContainsKey("h_requestedform"))
				{
					requestedForm = this.RequestInfo.RequestContext.ContextValues["h_requestedform"].ToString();
				}

				bool validateTask = true;

				//This validation allow when we open a form of a task normaly or we try to render the form of a workflow
				if (requestedForm.ToLower() == "navigationform" || requestedForm.ToLower() == "addform" || requestedForm.ToLower() == "editform")
				{
					validateTask = false;
				}

				CTaskVO task = workItem != null && workItem.Task != null && validateTask ? workItem.Task.TaskVO : null;

				// The id is upper-cased before parsing; the cache key is upper-cased too, so
				// differently cased ids share one cache entry.
				metadataStrategy = new MetadataStrategyForm(new Guid(idBaForm.ToUpper()), task);
			}

			MetadataService metadataService = new MetadataService(metadataStrategy);
            var formContainer = metadataService.GetForm("RJQF", cacheKey.ToUpper(), useRenderCache, offlineParameters);
			return formContainer;
		}

        /// <summary>
        /// Determines if the requested form is the form of the workitem's task
        /// </summary>
        /// <returns></returns>
        private bool IsFormRequestedEqualsToTaskForm(CWorkItem workItem)
        {
            // IdFormRequested must be a parsable GUID; a malformed value throws FormatException
            // here.
            return workItem.Task.Form.Equals(new Guid(this.RequestInfo.IdFormRequested));
        }

		private static void GetMetadataPlanFormStrategy(string idBaForm, CWorkItem workItem, out bool useRenderCache, out string cacheKey, out IMetadataStrategy metadataStrategy)
		{
			// The cache is bypassed and AllowEditionActivity is put into the key, because one form
			// can render differently per activity. Example: form "A1" with true gives key
			// "A1_True".
			useRenderCache = false;

			// sometimes activity plan uses the same form with different allowEditionActivity
			cacheKey = string.Format("{0}_{1}", idBaForm, workItem.Task.AllowEditionActivity);
			metadataStrategy = new MetadataStrategyPlanForm(workItem.Task.IdActivity, workItem.Task.Form, workItem.Task.AllowEditionActivity, workItem.Task.Description);
		}

		/// <summary>
		/// Verifica se a tarefa é uma instancia de uma tarefa de planejamento e se o contexto xpath foi passado. 
		/// </summary>
		private bool IsActivityPlanAndNotFromContext(CWorkItem workItem)
		{
			return PlanHelper.IsActivityPlan(workItem) && this.EmptyXpathContext();
		}

		private bool EmptyXpathContext()
		{
			return string.IsNullOrEmpty(RequestInfo.XPathContext);
		}

		/// <summary>
		/// Comprueba si los validadores se estan enviando dentro del XPath Context, en caso de no ser asi se los agrega.
		/// </summary>
		/// <param name="container">Form control container</param>
		private void CheckActionsAndValidationsXPathContext(RenderControl container)
		{
			ContainerControl containerControl = container as ContainerControl;
			string xPath = null;
			if (containerControl != null && containerControl.XmlDefinition != null && containerControl.XmlDefinition.MetaValue != null)
			{
				var controlMetaValue = new JSONObject(containerControl.XmlDefinition.MetaValue);

				if (controlMetaValue.has("xpath"))
				{
					xPath = controlMetaValue.getString("xpath");
				}
			}

			if (!string.IsNullOrEmpty(xPath))
			{
				// Validations
				if (container.Validations != null)
				{
					// A validation whose context already starts with the form's xpath is left as
					// it is, so running this twice does not prefix it twice. A null context gets
					// the xpath alone, through ConcatXPath.
					foreach (var item in container.Validations)
					{
						if (item.XpathContext == null || (item.XpathContext != null && !item.XpathContext.StartsWith(xPath)))
						{
							item.XpathContext = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xPath, item.XpathContext);
						}
					}
				}

				// ServerValidations
				if (container.ServerValidations != null)
				{
					foreach (var item in container.ServerValidations)
					{
						if (item.XpathContext == null || (item.XpathContext != null && !item.XpathContext.StartsWith(xPath)))
						{
							item.XpathContext = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xPath, item.XpathContext);
						}
					}
				}

				// Actions
				if (container.Actions != null)
				{
					foreach (var item in container.Actions)
					{
						if (item.XpathContext == null || (item.XpathContext != null && !item.XpathContext.StartsWith(xPath)))
						{
							item.XpathContext = PrireNor.PAL.XPath.XPathUtil.ConcatXPath(xPath, item.XpathContext);
						}
					}
				}
			}
		}

		/// <summary>
		/// Build the Response Context
		/// </summary>
		protected virtual void BuildResponseContext()
		{
			_log.LogParameters("BuildResponseContext");

			ProcessResponseContext responseContext = new ProcessResponseContext();
			responseContext.ScopeContext = RequestInfo.RequestContext.CurrentScopeContext;
			responseContext.IdCase = Process.Id;

            // Relies on _currentWorkitem. When it is null, the dereference throws, the empty catch
            // swallows it, and DataChangeSet keeps its default. The same catch hides any service
            // failure.
            AddDataChangeSet(responseContext);

			if (this._currentWorkitem != null)
			{
				responseContext.IdWorkItem = this._currentWorkitem.Id;
			}

			this.ResponseInfo.ResponseContext = responseContext;

			// Set xpath context on form
			if (this._mainContainer != null)
			{
				// The request's XPath context is sent back on the form so later requests can carry
				// it again.
				this._mainContainer.AddProperty("xpathContext", MetadataPropertyType.STRING, null).Value = this.RequestInfo.XPathContext;
			}
		}

        private void AddDataChangeSet(ProcessResponseContext context)
        {
            // Get dataChange Datatype 
            try
            {
                context.DataChangeSet = _specificFormService.GetActionsCountFromWorkItemHistoryLog(RequestInfo.Credential, Process.Id, (int)_currentWorkitem.Id).Value;
            }
            catch
            {
            }
        }

		private static void LogInfo(string message)
		{
			if (_log.IsInfoEnabled())
			{
				_log.LogInfo(message);
			}
		}

		/// <summary>
		/// Gets the display container
		/// </summary>
		/// <returns></returns>
		protected virtual RenderControl GetDisplayContainer()
		{
			_log.LogParameters("GetDisplayContainer");

			try
			{
				// The container is computed at most once per builder. Only paths that set
				// _isDisplayFormSet keep it; the activity-plan path leaves the flag false, so a
				// second call rebuilds the form.
				if (!this._isDisplayFormSet)
				{
					LogInfo("The DisplayForm will be calculated");

					if (!IsSummary())
					{
						CWorkItem workitem = GetCurrentWorkitem();

						// Deleted tasks are rejected with a localized message before any form is
						// loaded or the workitem is activated.
						if (workitem?.Task?.Deleted == true)
						{
                            throw new ApplicationException(string.Format(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("engine_Invalid_task"), workitem.Task?.DisplayName ?? string.Empty));
						}

						SetMainContainer(workitem);
					}
					else
					{
                        this._mainContainer = GetGlobalForm(null);

						/* Summary forms are always "read-only", because they are intended to show information only.*/
						RequestInfo.DisplayFormAsReadOnly = true;
					}
				}

				return this._mainContainer;
			}
			catch (RenderException ex)
			{
				// RenderException is wrapped in ApplicationException. Other exceptions, including
				// AccessViolationException from the ownership check, pass through unchanged.
				throw new ApplicationException("Cannot get Container", ex);
			}
		}

		/// <summary>
		/// Creates an empty ba-form 
		/// </summary>
		/// <param name="workitem"></param>
		private void CreateEmptyForm(CWorkItem workitem)
		{
			LogInfo("The PageBuilder will use an empty form");

			/* Create Orientation */
			var controlDefinition = new ControlDefinition();
			var property = new ControlPropertyDefinition();
			property.MetaValue = "culture-default";
			property.Name = "orientation";
			property.Type = "orientation";
			controlDefinition.Properties.Add(property);

			_mainContainer = new PageControl(null, controlDefinition);
			RenderProcessor processor = new RenderProcessor(workitem.Scope, workitem, RequestInfo.Credential);
			processor.Process(_mainContainer, "", "", null);
		}

		/// <summary>
		/// Gets or sets the main container
		/// </summary>
		private void SetMainContainer(CWorkItem workitem)
		{
			string idBAForm = null;
			bool lockTaken = false;

			try
            {
                if (IsActivityPlanAndNotFromContext(workitem))
                {
                    idBAForm = workitem.Task.IdActivity.ToString();

                    //  UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
                    if (this.RequestInfo.IdFormRequested != null)
                    {
                        idBAForm = this.RequestInfo.IdFormRequested;
                    }

                    if (string.IsNullOrEmpty(this.RequestInfo.XPathContext))
					{
						// A plan workitem is activated only on the first entry, when no XPath
						// context has been sent yet.
						workitem.activateWorkItem(false);
					}

                    _mainContainer = GetSpecificContainerById(idBAForm, Process, workitem, this.RequestInfo.XPathContext);
				}
				else if (isAdhocTask(workitem))
				{
					if (string.IsNullOrEmpty(this.RequestInfo.XPathContext) && workitem.IsCurrentUserInWorkitem(this.RequestInfo.Credential))
					{
						if (ServiceLocator.GlobalLazyComponentForLegacyCode<ITakeOwnershipManager>.Service.IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(workitem))
							workitem.activateWorkItem(false);
					}

					List<Form> adhocForms = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByParentId<Form>(workitem.Task.IdAdhocTask, Prirenor.Metadata.LoadType.Child);
					if (adhocForms != null && adhocForms.Count > 0)
					{
						_mainContainer = GetSpecificContainerById(adhocForms[0].Id.ToString(), Process, workitem, this.RequestInfo.XPathContext);
					}
					else if (_mainContainer == null)
					{
						CreateEmptyForm(workitem);
					}

					_isDisplayFormSet = true;
				}
                else if (workitem != null && !this._cprocess.ProcessingAsynchExecutions)
                {
                    if (workitem.Task.Form != Guid.Empty)
                    {
                        idBAForm = workitem.Task.Form.ToString();
                    }

                    // UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
                    if (this.RequestInfo.IdFormRequested != null)
                    {
                        idBAForm = this.RequestInfo.IdFormRequested;
                    }

                    if (string.IsNullOrEmpty(this.RequestInfo.XPathContext)
                        && workitem.IsCurrentUserInWorkitem(this.RequestInfo.Credential))
                    {
                        // Take ownership avoiding Deadlocks and Load Form
                        if (this.RequestInfo.RenderContext.RequestParams["h_downloadofflineform"] != "1")
                        {
                            if (ServiceLocator.GlobalLazyComponentForLegacyCode<ITakeOwnershipManager>.Service.IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(workitem))
                            {

                                if (CCacheManager.GlobalCache.GetData("CWI_LOCK", workitem.Id.ToString())==null)
                                {
                                    CCacheManager.GlobalCache.Add("CWI_LOCK", workitem.Id.ToString(), workitem.Id.ToString());
                                    lockTaken = true;
                                    workitem.activateWorkItem(false);
                                    CCacheManager.GlobalCache.Remove("CWI_LOCK", workitem.Id.ToString());
                                    lockTaken = false;

                                }
                                else
                                {
                                    throw new AccessViolationException(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetResource("TakeOwnership-Task-Allocated-AnotherUser"));
                                }
                                
                            }
                                
                        }
                        
                    }

                    if (!string.IsNullOrEmpty(idBAForm))
                    {
						LogInfo("The ResponseBuilder will use the form: " + idBAForm);

                        _mainContainer = GetSpecificContainerById(idBAForm, Process, workitem, this.RequestInfo.XPathContext);
					}
					else if (_mainContainer == null)
					{
						CreateEmptyForm(workitem);
					}

					_isDisplayFormSet = true;
				}
				else if ((workitem == null) && !this._cprocess.ProcessingAsynchExecutions)
				{
					// UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
					if (this.RequestInfo.IdFormRequested != null)
					{
						idBAForm = this.RequestInfo.IdFormRequested;
						// When there is no workitem, a requested form is always shown read-only.
						// The flag is set before GetSpecificContainerById, which reads it.
						this.RequestInfo.DisplayFormAsReadOnly = true;
						_mainContainer = GetSpecificContainerById(idBAForm, Process, null, this.RequestInfo.XPathContext);
					}
					else if ((this.RequestInfo.Action != Actions.NEXT && this.RequestInfo.Action != Actions.TRYNEXT)
						|| this._cprocess.ProcessState == EProcessState.Completed)
					{
                        LogInfo("The PageBuilder will use a GlobalForm without a workitem");
                        _mainContainer = GetGlobalForm(null);
					}

					if (_mainContainer == null)
					{
						_mainContainer = new PageControl(null, null);
					}

					_isDisplayFormSet = true;

                    this.RequestInfo.DisplayFormAsReadOnly = true;
				}
            }
            finally
            {
                if (workitem != null && lockTaken)
                {
                    // Clears the lock marker on every exit path, including when activation throws,
                    // so a failed request cannot leave the workitem locked. Only a marker this
                    // request added and still holds is removed, so another request's lock stays.
                    CCacheManager.GlobalCache.Remove("CWI_LOCK", workitem.Id.ToString());
                }
            }
        }

		private bool isAdhocTask(CWorkItem workItem)
		{
			if (workItem != null)
			{
				return workItem.Task.IdAdhocTask.HasValue;
			}
			return false;
		}

		/// <summary>
		/// Determine if it uses the header form
		/// </summary>
		protected bool IsSummary()
		{
			return this.RequestInfo.SummaryFormRequested;
		}

		/// <summary>
		/// Determine if it uses the print form
		/// </summary>
		protected bool IsPrint()
		{
			return this.RequestInfo.PrintFormRequested;
		}

		/// <summary>
		/// Gets the current workitem
		/// </summary>
		protected CWorkItem GetCurrentWorkitem()
		{
			_log.LogParameters("GetCurrentWorkitem");

			if (!this._isCurrentWorkitemSet)
			{
                if (_log.IsInfoEnabled())
                {
                    _log.LogInfo("The CurrentWorkitem will be calculated");
                }

				CaseScopeContext context = (CaseScopeContext)RequestInfo.RequestContext.CurrentScopeContext;

				// The inner HasValue test repeats the outer one and is always true. When there is
				// no workitem id, _isCurrentWorkitemSet stays false, so this block runs again on
				// every call.
				if (context.IdWorkItem.HasValue)
				{
					if (context.IdWorkItem.HasValue)
					{
						// Se obtiene la informacion del usuario para validar
						// que el mismo pueda tomar uno de los workitems
						// y de que el mismo se encuentre incluido
						bool isAutotesting = this.RequestInfo.RequestContext.ContextValues.ContainsKey("h_autotesting") && this.RequestInfo.RequestContext.ContextValues["h_autotesting"].Equals("true");
						PrireNor.Authentication.CCredential user = RequestInfo.Credential;

						_currentWorkitem = this._cprocess.getWorkItemById(context.IdWorkItem.Value);

						// A closed workitem or process means no current workitem, whoever the user
						// is. Otherwise the user must be an assignee, a delegate, or someone the
						// item is shared with.
						if (!IsWorkItemOpen(_currentWorkitem)
							|| !IsProcessOpen())
						{
							_currentWorkitem = null;
						}
						else if (!this.IsCurrentUserInWorkitem(_currentWorkitem, user) && !isAutotesting && !_currentWorkitem.IsSharedWith(user))
						{
							_currentWorkitem = null;
						}

						_isCurrentWorkitemSet = true;
					}
				}

				if (PlanHelper.IsActivityPlan(this._currentWorkitem))
				{
					// Activity-plan workitems take their scope from the request context, not from
					// the one stored with the workitem.
					_currentWorkitem.Scope = context.CurrentScope;
				}

				if (ViewUtil.AppliesScopeRollback(RequestInfo))
				{
					// Only scopes of a type other than the plain "Scope" class are rolled back;
					// the type name is compared.
					if (_currentWorkitem?.Scope != null && _currentWorkitem.Scope.GetType().Name != "Scope")
					{
						_currentWorkitem.Scope.RollBackAll();
					}
				}

				if (this._currentWorkitem != null && _log.IsInfoEnabled())
				{
					_log.LogInfo(string.Format("The selected CurrentWorkitem is {0}", this._currentWorkitem.Id));
				}
			}

			_log.LogReturnValue("GetCurrentWorkitem", this._currentWorkitem);

			return this._currentWorkitem;
		}

		/// <summary>
		/// Determines if the process is in a open state
		/// </summary>
		protected bool IsProcessOpen()
		{
			_log.LogParameters("IsProcessOpen");

			bool isOpen = true;

			if (this._cprocess == null ||
				 this._cprocess.ProcessState == EProcessState.Completed ||
				 this._cprocess.ProcessState == EProcessState.CancelledByException ||
				 this._cprocess.ProcessState == EProcessState.CancelledByCompensation ||
				 this._cprocess.ProcessState == EProcessState.Aborted
			   )
			{
				isOpen = false;
			}

			_log.LogReturnValue("IsProcessOpen", isOpen);

			return isOpen;
		}
        
        protected RenderControl GetSpecificContainerById(string idBAForm, CProcess process, CWorkItem wi, string baseXPathContext)
        {
            //Get mode of download offline-form from RequestInfo context
            bool isOfflineFormMode = GetDownloadOfflineFormParam().IfNone("0") == "1";

            //if isOfflineFormMode is false get id form from offline version
            if (!isOfflineFormMode)
            {
                //Get formId from specicific ProcessIt
              idBAForm = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>.Service
                    .GetFormIdByType(Guid.Parse(idBAForm), GetDeviceTypeContextParam(), GetDeviceIdContextParam(), false)
                    .ToString();
            }
            return GetContainerById(idBAForm, process, wi, baseXPathContext, isOfflineFormMode);
        }
		/// <summary>
		/// Build a Container depending on a Form Definition identify 
		/// buscar en metadata
		/// </summary>
		/// <param name="idBAForm"></param>
		/// <returns></returns>
		protected RenderControl GetContainerById(string idBAForm, CProcess process, CWorkItem wi, string baseXPathContext, bool isOfflineFormMode)
		{
			_log.LogParameters("GetContainerById", new object[] { idBAForm, wi, baseXPathContext });

		    _performanceLogger.StartTime("GetContainerById:" + idBAForm);

            // The form metadata now loaded by new architecture
            _performanceLogger.StartTime("GetFormByGuid:" + idBAForm);
			// Get main container 
            var mainContainer = GetRenderControlByStrategy(idBAForm, wi, isOfflineFormMode);
			_performanceLogger.CloseTime("GetFormByGuid:" + idBAForm);

			// Verify Form
			if (mainContainer == null)
			{
				throw new RenderException("Invalid Form id:" + idBAForm);
			}

			// Verify container's construction operation
			string containerXpath = string.Empty;
			if (this.RequestInfo.Action == PrireNor.Render.JQuery.Model.Actions.REFRESH)
			{
				RefreshControlRequestInfo refreshControlRequestInfo = this.RequestInfo as RefreshControlRequestInfo;

				if (refreshControlRequestInfo == null)
				{
					throw new RenderException("Cannot process Refresh of Control: " + idBAForm);
				}

				// Finds the component that control needs to refresh
				string guidRender = refreshControlRequestInfo.Control.GuidRender;
				// On a control REFRESH, only the sub-control with the request's GuidRender is
				// rendered, not the whole form.
				mainContainer = GetControlById(guidRender, mainContainer as ContainerControl, new System.Collections.Hashtable());

				if (mainContainer == null)
				{
					throw new RenderException("Cannot process null control from Form Id:" + idBAForm);
				}

				containerXpath = refreshControlRequestInfo.ContainerXpath;
			}

			// Create the Scopeable 
			IScopeable scope = this.GetScopeFromWorkitem(wi);

			// Set as read only if required
			var tmDate = DateTime.Now;

			// Read-only is applied before ProcessControl, so rendering sees the final state.
			if (this.RequestInfo.DisplayFormAsReadOnly)
			{
				_performanceLogger.StartTime("SetControlAsReadOnly:" + idBAForm);
				this._processControlLogic.SetControlAsReadOnly(mainContainer);
				_performanceLogger.CloseTime("SetControlAsReadOnly:" + idBAForm);
			}

			// Create render processor
			RenderProcessor processor = new RenderProcessor(scope, wi, this.RequestInfo.Credential);

			this.ProcessControl(processor, mainContainer, baseXPathContext, containerXpath);

			// Update the actions and validations of the form in case the XPathContext 
			// at the time of creating it was not true.
			if (this.RequestInfo.Action == Actions.REFRESH)
			{
				CheckActionsAndValidationsXPathContext(mainContainer);
			}

			var tmProcess = DateTime.Now.Subtract(tmDate);

			_performanceLogger.CloseTime("GetContainerById:" + idBAForm);

			// Log Performance busines logic 
			try
			{
				// Slow renders are traced only above this limit. It defaults to 5 seconds and can
				// be overridden by the JqueryMaxTimeInSecondsToLog setting. Example: at 5, a 6.2 s
				// render is traced and a 4.9 s one is not. Setting and tracer errors are swallowed
				// so logging cannot fail the request.
				int maxTimeInSecondsToLog = 5;
				if (CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"] != null)
				{
					maxTimeInSecondsToLog = Convert.ToInt32(CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"]);
				}

				if (tmProcess.TotalSeconds > maxTimeInSecondsToLog)
				{
					string additionalInfo = "";

					if (process != null)
					{
						additionalInfo = String.Format("CaseId={0} ", process.Id);
					}
					if (wi != null)
					{
						additionalInfo += String.Format("WorkItemId={0}", wi.Id);
					}

					var tracer = PrireNor.Defs.StandAloneTraceManager.Instance.GetStandAloneTrace("JQueryPerformanceTracer");
					tracer.Begin("*** Render GetContainerById:" + idBAForm);

					tracer.TraceInformation("Total seconds: " + tmProcess.TotalSeconds);
					foreach (string time in _performanceLogger.FullTime.Keys)
					{
						tracer.TraceInformation(string.Format("id:[{0}], time:{1}", time, _performanceLogger.FullTime[time].TotalSeconds));
					}
					tracer.End();
				}
			}
			catch
			{ }

			_log.LogReturnValue("GetContainerById", mainContainer);

			return mainContainer;
		}

		/// <summary>
		/// Gets the global form
		/// </summary>
		/// <param name="workitem"></param>
		/// <returns></returns>
		protected ContainerControl GetGlobalForm(CWorkItem workitem)
		{
			_log.LogParameters("GetGlobalForm", new object[] { workitem });

			Guid idBAForm;
			// Get main container 
			ContainerControl mainContainer;
            TypeForm type;
            if (IsSummary())
            {
                idBAForm = _cprocess.ProcessDefinition.SummaryForm;
                type = TypeForm.SummaryForm;
            }
            else
            {
                idBAForm = _cprocess.ProcessDefinition.GlobalForm;
                type = TypeForm.GlobalForm;
            }

            if (_cprocess.IsAdhocProcess)
			{
				MetadataService metadataService = new MetadataService(new MetadataStrategyAdhocForm(_cprocess.IdAdhocProcess.Value, idBAForm, this.IsSummary(), this.IsPrint()));
                // An adhoc process with no global or summary form id falls back to the adhoc
                // process id as the form name.
                var adhocFormName = !idBAForm.Equals(Guid.Empty) ? idBAForm.ToString().ToUpper() : _cprocess.IdAdhocProcess.ToString().ToUpper();
                mainContainer = metadataService.GetForm("RJQF",adhocFormName, true);
            }
			else
			{
				// If the process doesn't have a form -> there is no global form.
                if (idBAForm == Guid.Empty)
                {
                    return null;
                }

                MetadataService metadataService = new MetadataService();
                mainContainer = metadataService.GetFormByGuid(idBAForm.ToString());

                // Verify Form
                if (mainContainer == null)
                {
                    throw new RenderException("Invalid Form id:" + idBAForm);
                }
            }

			IScopeable scope = null;
			if (workitem != null)
			{	
				scope = workitem.Scope;
			}
			else
			{
				scope = _cprocess.caseScope;
				// Only the case-level form, with no workitem, is tagged as Summary or Global.
				mainContainer.AddProperty("typeForm", MetadataPropertyType.STRING, type.ToString());
			}

			// Force read only mode
            CCacheManager.OperationCache.Add("ReadOnlyScope", scope.Id.ToString(), true);
           
            this._processControlLogic.SetControlAsReadOnly(mainContainer);

			// Create RenderProcessor
            RenderProcessor processor = new RenderProcessor(scope, null, RequestInfo.Credential);
			this.ProcessControl(processor, mainContainer, "", "");

			_log.LogReturnValue("GetContainerById", mainContainer);

			return mainContainer;
		}

		/// <summary>
		/// Build quick action buttons on form
		/// </summary>
		protected void BuildQuickActionButtons(ContainerControl form)
		{
			// Get Workitem
			CWorkItem workitem = GetCurrentWorkitem();
			if (IsSummary() || workitem == null || workitem.Task == null)
			{
				return;
			}
            
            //Get Actions
            List<PrireNor.Web.Interfaces.QuickAction.Model.QuickActionVO> actions = ((PrireNor.Web.Interfaces.QuickAction.IQuickActionManager)this._quickActionManager).GetActionsByGuidTask(workitem.Task.Guid);

            // With no quick actions the processor is never created.
            if (actions.Count <= 0)
            {
                return;
            }

			// Create RenderProcessor
            RenderProcessor processor = new RenderProcessor(GetScopeFromWorkitem(workitem), workitem, RequestInfo.Credential);
						
			// Add buttons to form
			foreach (PrireNor.Web.Interfaces.QuickAction.Model.QuickActionVO acction in actions)
			{
			    var button = QuickActionButtonControlAssembler.GetButtonToRule(
			         acction.Label,
			         acction.Actions == null ? null : acction.Actions.ToArray(),
			         acction.GuidAction.ToString(), acction.GuidRule
			    );

                this.ProcessControl(processor, button, "", "");
                form.Buttons.Add(button);
			}
		}

		/// <summary>
		/// Build default buttons on form
		/// </summary>
		protected void BuildDefaultButtons(ContainerControl form)
		{
			_log.LogParameters("BuildDefaultButtons");

			var buttonsDefaultsToShow = new List<ButtonType>();
			var currentWorkItem = GetCurrentWorkitem();
			
			if (!this.EndOfCreationPhase && !IsSummary())
			{
                if (this._cprocess.ProcessingAsynchExecutions)
                {
                    return;
                }

				if (currentWorkItem != null)
				{
					if (_cprocess.Id > 0)
					{
						// An Initiated case offers BACK only if backing is allowed; any other state
						// offers SAVE. An unsaved case (Id 0 or less) gets neither.
						if (_cprocess.ProcessState == EProcessState.Initiated)
						{
							if (_cprocess.AllowsBack)
							{
								buttonsDefaultsToShow.Add(ButtonType.BACK);
							}
						}
						else
						{
							buttonsDefaultsToShow.Add(ButtonType.SAVE);
						}
					}

					// NEXT needs direct assignment on the workitem itself. Being a delegate or
					// having the item shared is not enough here.
					if (this._currentWorkitem.IsCurrentUserInWorkitem(RequestInfo.Credential))
					{
						buttonsDefaultsToShow.Add(ButtonType.NEXT);
					}
				}
			}

			if (buttonsDefaultsToShow.Count > 0)
			{
                var renderProcessor = new RenderProcessor(GetScopeFromWorkitem(currentWorkItem), currentWorkItem, RequestInfo.Credential);

				foreach (ButtonType button in buttonsDefaultsToShow)
				{
					RenderControl renderButton = ComplexPropertyValueAssembler.GetDefaultButton(button);
                    this.ProcessControl(renderProcessor, renderButton, "", "");
					form.Buttons.Add(renderButton);
				}
			}
		}

		/// <summary>
		/// Build process path
		/// </summary>
		protected void BuildProcessPath(ContainerControl form)
		{
			// Verify form
			if (form == null)
			{
				return;
			}

			form.ProcessPath = string.Format("{0}{1}", this.GetProcessDisplayName(), this.GetActivityName());
		}

		/// <summary>
		/// Build form transitions path
		/// </summary>
		protected void BuildFormTransitions(ContainerControl form)
		{
			// Verify form
			if (form == null)
			{
				return;
			}

			form.Transitions = new List<Transitions>();

			// Get Workitem
			CWorkItem workitem = GetCurrentWorkitem();

			if (workitem == null)
			{
				return;
			}

			//Set transitions only for gateways
			if (workitem.Task.TaskType == ETaskType.Decision && workitem.Task.Transitions.Count > 0)
			{
				foreach (CTransition transition in workitem.Task.Transitions)
				{
					//Get task and your display name
					string displayName = null;

					// A blank transition name falls back to the localized name of the target task,
					// which is loaded for each transition.
					if (transition.DisplayName.Trim().Length == 0)
					{
						var taskItem = new CItemWFBiz();
						CTask nextTask = taskItem.GetTaskInfo(transition.TaskIdTo);
                        displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(nextTask.Guid, "DisplayName", nextTask.DisplayName);
					}
					else
					{
                        displayName = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(transition.TransGuid, "DisplayName", transition.DisplayName);
					}

					//Add transition
					form.Transitions.Add(new Transitions(transition.Id, displayName, transition.IsDefaultOption));
				}
			}
		}

		#endregion

		#region AbstractResponseBuilder Implementation

		/// <summary>
		/// Build the response object from the process
		/// </summary>
		public override void Build()
		{
            using (BATime batime = new BATime("BuildForm"))
            {
                // The order matters. ResponseInfo must exist before BuildForm sets its container,
                // and the later steps read the current workitem that BuildForm computes.
                BuildResponseInfo();
                BuildForm();

                // Build default buttons if form is require it
                ContainerControl containerControl = ((RefreshResponseInfo)this.ResponseInfo).Container as ContainerControl;
                if (containerControl != null)
                {
                    // A missing useCustomButtons property counts as false; a non-bool value throws
                    // InvalidCastException.
                    bool useCustomButtons = containerControl.GetPropertyValue("useCustomButtons") != null ?
                                            (bool)containerControl.GetPropertyValue("useCustomButtons") :
                                            false;

                    // If IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne is true show the buttons
                    if (_currentWorkitem != null && ServiceLocator.GlobalLazyComponentForLegacyCode<ITakeOwnershipManager>.Service.IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne(_currentWorkitem) && !useCustomButtons)
                    {
                        this.BuildDefaultButtons(containerControl);
                    }

                    // Build Quick Actions Buttons
                    this.BuildQuickActionButtons(containerControl);
                }

                // Build form transitions
                this.BuildFormTransitions(containerControl);

                // Build process path
                this.BuildProcessPath(containerControl);

                //Build response context
                this.BuildResponseContext();

                SetDiagnosticTags(batime);
            }
        }

        private void SetDiagnosticTags(DiagnosticEvent diagnosticEvent)
        {	
            //get workItem
            var workitem = this._currentWorkitem != null ? this._currentWorkitem: GetCurrentWorkitem() ;

            if (workitem != null)
			{
			    this.SetWorkitemDiagnosticTags(diagnosticEvent, workitem);
			}

			// When workitem is null, each branch test handles null, so the global-form branch is
			// the one that runs.
			if (IsActivityPlanAndNotFromContext(workitem))
			{
				string idBaForm = workitem.Task.IdActivity.ToString();

				diagnosticEvent.Define("FormType", "Plan");

				//  UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
				if (this.RequestInfo.IdFormRequested != null)
				{
					idBaForm = this.RequestInfo.IdFormRequested;
				}

				diagnosticEvent.Define("FormGUID", idBaForm);
			}
			else if (isAdhocTask(workitem))
			{
				string idBaForm = null;

				diagnosticEvent.Define("FormType", "LiveProcess");

				List<Form> adhocForms = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByParentId<Form>(workitem.Task.IdAdhocTask, Prirenor.Metadata.LoadType.Child);

				if (adhocForms != null && adhocForms.Count > 0)
				{
					idBaForm = adhocForms[0].Id.ToString();
				}
				else if (_mainContainer == null)
				{
					idBaForm = Guid.Empty.ToString();
				}

				diagnosticEvent.Define("FormGUID", idBaForm);
			}
			else if (workitem != null && !this._cprocess.ProcessingAsynchExecutions)
			{
				string idBaForm = null;

				if (workitem.Task.Form != Guid.Empty)
				{
					idBaForm = workitem.Task.Form.ToString();
				}

				//  UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
				if (this.RequestInfo.IdFormRequested != null)
				{
					idBaForm = this.RequestInfo.IdFormRequested;
				}

                diagnosticEvent.Define("FormType", "CaseForm");
                diagnosticEvent.Define("FormGUID", idBaForm);
            }
			else if ((workitem == null) && !this._cprocess.ProcessingAsynchExecutions)
			{
				string idBaForm = Guid.Empty.ToString();

				//  UF -> Si trae IdFormRequested se debe cargar el id de ese formulario, esto es por el subproceso
				if (this.RequestInfo.IdFormRequested != null)
				{
					idBaForm = this.RequestInfo.IdFormRequested;
				}

				diagnosticEvent.Define("FormType", "GlobalForm");
				// This branch writes the key "FormGuid"; the other branches write "FormGUID".
				diagnosticEvent.Define("FormGuid", idBaForm);
			}
		}

		private void SetWorkitemDiagnosticTags(DiagnosticEvent diagnosticEvent, CWorkItem workitem)
		{
			diagnosticEvent.Define("WorkitemId", workitem.Id);

			if (workitem.Task != null)
			{
				diagnosticEvent.Define("TaskGuid", workitem.Task.Guid);
				diagnosticEvent.Define("TaskName", workitem.Task.DisplayName);
			}

			if (this._cprocess == null)
			{
				return;
			}

			diagnosticEvent.Define("CaseGuid", this._cprocess.GUID);
			diagnosticEvent.Define("CaseNumber", this._cprocess.RadicationNumber);

			if (this._cprocess.ProcessDefinition == null)
			{
				return;
			}

			diagnosticEvent.Define("ProcessGuid", this._cprocess.ProcessDefinition.Guid);
			diagnosticEvent.Define("ProcessName", this._cprocess.ProcessDefinition.WorkflowClassVO.DisplayName);
		}

		#endregion

		public bool IsDelegateOfCurrentWorkItem(CWorkItem workitem, PrireNor.Authentication.CCredential credential)
		{
			_log.LogParameters("IsDelegateOfCurrentWorkItem", workitem, credential);

            List<int> users = this._userDelegationManager.GetUsersWhoDelegateToUser(credential.UserId, workitem.Process.ProcessDefinition.WorkflowClassId);
			bool isDelegate = false;

			foreach (int user in users)
			{
				if (IsCurrentUserInWorkitem(workitem, user))
				{
					// An id is added for each delegating user who is assigned, so the same id can
					// appear more than once.
					this._delegatedWorkItemsIds.Add(workitem.Id);
					isDelegate = true;
				}
			}

			_log.LogReturnValue("IsDelegateOfCurrentWorkItem", isDelegate);
			
			return isDelegate;
		}

		public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath)
		{
			_log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);

			return this._processControlLogic.ProcessControl(processor, control, baseXPathContext, innerFormXPath);
		}
	}
}
