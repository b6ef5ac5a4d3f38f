/*
 * Builds the response for an entity form: it loads a form's control tree, prunes and processes it,
 * adds buttons and attaches an entity response context. The constructor accepts only an
 * EntityScopeContext and takes the entity and scope from it. Build then runs a fixed sequence:
 * BuildResponseInfo creates the ResponseInfo, and BuildForm loads the container through
 * GetDisplayContainer and GetContainerById. Buttons come next, and BuildResponseContext runs last.
 * ProcessControl walks the tree recursively, drops hidden controls and moves validations, actions
 * and localized strings up into the parent container. A PerformanceLogger times each phase and
 * dumps the timings to a trace when loading is slow.
 */
#region Imports
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Xml.XPath;
using PrireNor.EntityManager;
using PrireNor.Globalization;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Resources;
using PrireNor.WFES;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.Web.Interfaces.Render;
using Prirenor.BusinessEntities.Forms;
using PrireNor.Defs.Metadata;
using Prirenor.UtilCommon.JSON;
using PrireNor.Defs.Validations;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Trace;
using PrireNor.EntityManager.EntityManager.Entities;
using Prirenor.Injection;
using PrireNor.Render.JQuery.Util;
using PrireNor.PAL;
#endregion

namespace PrireNor.Render.JQuery.Model.Response
{
	/// <summary> 
	/// This class is used to build form response for an entity
	/// </summary>
	public class EntityFormResponseBuilder : AbstractResponseBuilder
	{
		#region Fields
		/// <summary> 
		/// Logger
		/// </summary>
		private static RenderTrace _log = new RenderTrace(typeof (EntityFormResponseBuilder));

		/// <summary> 
		/// Entity to use when rendering the form
		/// </summary>
		private CEntity _entity;

		/// <summary> 
		/// Identify if the FormId flag flag has been loaded
		/// </summary>
		private bool _isDisplayFormSet = false;

		private bool _isCurrentEntitySet = false;

		/// <summary> 
		/// The Main Container that represent the main form
		/// </summary>
		private ContainerControl _mainContainer = null;
		#endregion

		#region Properties
        /// <summary>
        /// Indicates if it is processing an Readonly form 
        /// </summary>
		private bool ReadonlyForm { get; set; }

		/// <summary> 
		/// Entity that contain the corresponding form to display
		/// </summary>
		protected CEntity Entity {
			get {
				return this._entity;
			}
		}

        /// <summary>
        /// The scope
        /// </summary>
		private IScopeable _scope;
        /// <summary>
        /// Timings are keyed by strings such as "ProcessControl:" plus a control id.
        /// GetContainerById reads every key back when it writes a slow-render trace.
        /// </summary>
        private PerformanceLogger _performanceLogger = new PerformanceLogger();
	    #endregion

		#region Constructors
		/// <summary> 
		/// Constructor.
		/// </summary>
		public EntityFormResponseBuilder(RequestInfo requestInfo) : base(requestInfo)
		{
			// Any other scope context type makes the constructor throw, so every instance has a
			// non-null context entity and scope to read.
			if (requestInfo.RequestContext.CurrentScopeContext is PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.EntityScopeContext)
			{
				PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.EntityScopeContext context = (PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.EntityScopeContext)requestInfo.RequestContext.CurrentScopeContext;
				this._entity = context.Entity;
				this._scope = context.CurrentScope;
				// Writing the scope back makes RequestContext.CurrentScopeContext.CurrentScope the
				// same instance as _scope. The RenderProcessor in GetContainerById reads it from
				// there.
				requestInfo.RequestContext.CurrentScopeContext.CurrentScope = this._scope;

                //Support readonly mode
				ReadonlyForm = RequestInfo.RequestContext.ContextValues.ContainsKey("h_readonlyform") && Convert.ToBoolean(RequestInfo.RequestContext.ContextValues["h_readonlyform"].ToString());
			}
			else
			{
				throw new IllegalArgumentException("Invalid type of request");
			}
		}
		#endregion

		#region Methods

        /// <summary>
        /// Build the entity form
        /// </summary>
        public override void Build()
        {
            // The order matters. BuildForm casts ResponseInfo to ResponseInfo and stores the
            // container in it. BuildResponseContext reads _mainContainer, which BuildForm sets,
            // and replaces the response context created here.
            BuildResponseInfo();
            BuildForm();
            // form is null when no container was stored or it is not a ContainerControl. In that
            // case no buttons are added.
            ContainerControl form = ((ResponseInfo)this.ResponseInfo).Container as ContainerControl;
            if (form != null)
            {
                if (ReadonlyForm)
                {
                    // Insert only one button
                    BuildCloseButton(form);
                }
                else // Form not readonly
                {
                    // Default Save and Cancel buttons are added when the form has no
                    // useCustomButtons property or has it set to false.
                    if (form.GetPropertyValue("useCustomButtons") == null || (bool)form.GetPropertyValue("useCustomButtons") == false)
                    {
                        BuildDefaultButtons(form);
                    }
                }
            }
            // This runs last and uses _mainContainer, which GetDisplayContainer filled while the
            // form was built.
            BuildResponseContext();
        }

        /// <summary>
        /// Builds the form.
        /// </summary>
        private void BuildForm()
        {
            _log.LogParameters("BuildForm");
            //Get the container
            ContainerControl container = GetDisplayContainer();
            if (container != null)
            {
                ((ResponseInfo) this.ResponseInfo).Container = container;
            }
        }

		/// <summary> 
		/// Create the response context 
		/// </summary>
		private void BuildResponseContext()
		{
            _log.LogParameters("BuildResponseContext");
            EntityResponseContext responseContext = new EntityResponseContext();
            responseContext.IdEntity = _entity.Id;
            responseContext.Scope = this._scope;
            // The surrogate key is converted to Int32. A value that cannot be converted makes
            // Convert.ToInt32 throw.
            responseContext.SurrogateKeyValue = Convert.ToInt32(_entity.SurrogateKeyValue);
             
            //Set the scope context
            responseContext.ScopeContext = this.RequestInfo.RequestContext.CurrentScopeContext;

			// This replaces the plain ResponseContext from the AbstractResponseInfo constructor
			// with the entity-specific one.
			this.ResponseInfo.ResponseContext = responseContext;

            //Create an external xpath context property
            _mainContainer.AddProperty("xpathContext", MetadataPropertyType.STRING, null).Value = this.RequestInfo.XPathContext;
        }

        /// <summary>
        /// This method is used to build the BuildResponseInfo 
        /// </summary>
        private void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            this.ResponseInfo = new ResponseInfo();
        }

		/// <summary> 
		/// Gets a Form
		/// </summary>
		/// <returns>The container with the form</returns>
		private ContainerControl GetDisplayContainer()
		{
			_log.LogParameters("GetDisplayContainer");
			try
			{
                
				// The container is calculated once per builder. Later calls return the cached
				// _mainContainer.
				if (!_isDisplayFormSet)
				{
					if (_log.IsInfoEnabled())
						_log.LogInfo("The DisplayForm will be calculated");

					string baseAdmissileFormId = null;

					// The entity must be set at this time
					CEntity baseEntity = this.Entity;
                    // A requested form id is required. A null id throws an ApplicationException,
                    // which the RenderException catch below does not wrap.
                    if (RequestInfo.IdFormRequested != null) //use with ba:form element.
					{
						baseAdmissileFormId = RequestInfo.IdFormRequested;
					}
					else
					{
						throw new ApplicationException("form");
					}

					// A non-null but empty id falls through to the else branch. If no main
					// container exists yet, that branch creates a bare PageControl.
					if (baseAdmissileFormId != null && baseAdmissileFormId.Length > 0)
					{
                        if (_log.IsInfoEnabled())
							_log.LogInfo(string.Format("The ResponseBuilder will use the form: {0}", baseAdmissileFormId));
						this._mainContainer = this.GetContainerById(baseAdmissileFormId, RequestInfo.XPathContext);
					}
					else //Default form if any.
					{
						if (_log.IsInfoEnabled())
							_log.LogInfo("The PageBuilder will use a GlobalForm with a workitem");

						if (this._mainContainer == null)
						{
							//Create the default container 
							// form is a basic control as component test example.
							PageControl pageControl = new PageControl(null, null);
							this._mainContainer = pageControl;
						}
					}
					_isDisplayFormSet = true;
				}
				return this._mainContainer;
			}
			catch (RenderException ex)
			{
				// Only RenderException is wrapped, for example the one GetContainerById throws
				// when a form id is unknown. Other exceptions pass through unchanged.
				throw new System.ApplicationException("Cannot get Container", ex);
			}
		}
		/// <summary> 
		/// Gets a container from a specified form Id
		/// </summary>
		/// <param name="idBAForm">The baForm id</param>
		/// <param name="baseXPathContext"></param>
		/// <returns>The container with the form</returns>
		protected ContainerControl GetContainerById(string idBAForm, string baseXPathContext)
		{
			_log.LogParameters("GetContainerById", new object[]{idBAForm, baseXPathContext});
			_performanceLogger.StartTime("GetContainerById:" + idBAForm);
			string cacheKey = idBAForm;
			bool useMemCache = true;
			string cacheMemKey = cacheKey;

			//Create the MetadataService using the MetadataStrategyForm
			MetadataService mdService = new MetadataService(new MetadataStrategyForm(new Guid(idBAForm), ReadonlyForm));

            _performanceLogger.StartTime("GetFormByGuid:" + idBAForm);

			// In read-only mode the memory cache is skipped. The key is also suffixed with the
			// flag, so id "X" becomes "X-True" and never shares an entry with the editable form.
			if (ReadonlyForm) // Don't Use mem cache to save memory
			{
				useMemCache = false;
				cacheMemKey = idBAForm + "-" + ReadonlyForm;
			}

            //Get the main form container
			ContainerControl result = mdService.GetForm("RJQF", cacheMemKey, useMemCache, (OfflineParameters)null);
            _performanceLogger.CloseTime("GetFormByGuid:" + idBAForm);
			// A null form is reported as a RenderException. GetDisplayContainer wraps it in an
			// ApplicationException.
			if (result == null)
				throw new RenderException("Invalid Form id:" + idBAForm);

			//will set the enable/disable profile property for the metadata
			DateTime startProcess = DateTime.Now;
            // This is the request's DisplayFormAsReadOnly flag, separate from ReadonlyForm. It
            // sets the editable definition of every control that has one to "0".
            if (RequestInfo.DisplayFormAsReadOnly)
            {
                _performanceLogger.StartTime("SetControlAsReadOnly:" + idBAForm);
                SetControlAsReadOnly(result);
                _performanceLogger.CloseTime("SetControlAsReadOnly:" + idBAForm);
            }
			//Create a global context processor
            RenderProcessor processor = new RenderProcessor(RequestInfo.RequestContext.CurrentScopeContext.CurrentScope, null, RequestInfo.Credential);
			
            //Process the container
			ProcessControl(processor, result, baseXPathContext, "", "");
			DateTime endProcess = DateTime.Now;
			TimeSpan duration = endProcess.Subtract(startProcess);
            _performanceLogger.CloseTime("GetContainerById:" + idBAForm);

			// Measure the performance and write a trace.
			try
			{
				// The slow-render threshold is 5 seconds unless the JqueryMaxTimeInSecondsToLog
				// setting overrides it. For example, a load of 7.2 seconds against the default
				// writes the total and every recorded timing key to the JQueryPerformanceTracer
				// trace.
				int maxTimeout = 5; //5 seconds default
				if (CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"] != null)
					maxTimeout = Convert.ToInt32(CSettingsFactory.Settings["JqueryMaxTimeInSecondsToLog"]);

				if (duration.TotalSeconds > maxTimeout)
				{
					string entityInformation = "";
					if (this.Entity != null)
						entityInformation = string.Format("EntityId={0} ", this.Entity.Id);

					// The surrogate key is logged only when it converts to a value of -1 or more.
					if (this.Entity.SurrogateKeyValue != null && Convert.ToInt32(this.Entity.SurrogateKeyValue) > -1)
						entityInformation += string.Format("SurrogateKey={0}", this.Entity.SurrogateKeyValue);

					Tracer performanceTracer = PrireNor.Defs.StandAloneTraceManager.Instance.GetStandAloneTrace("JQueryPerformanceTracer");
					performanceTracer.Begin("*** Render GetContainerById:" + idBAForm);
					performanceTracer.TraceInformation("Total seconds: " + duration.TotalSeconds);
					foreach (string key in _performanceLogger.FullTime.Keys) {
						performanceTracer.TraceInformation(string.Format("id:[{0}], time:{1}", key, _performanceLogger.FullTime[key].TotalSeconds));
					}
					performanceTracer.End();
				}
			}
			catch
			{
				//Do not throw errors when we cannot call a performance trace.
			}
			_log.LogReturnValue("GetContainerById", result);
			return result;
		}
		
        /// <summary>
        /// Sets all controls as read only.
        /// </summary>
        /// <param name="control">The render control.</param>
		private void SetControlAsReadOnly (RenderControl control) 
		{
		    //Setting enable property to false for those simple controls which are not grids nor master details
            ControlProperty property = control.GetControlProperty("editable");

            // Only controls that already define an editable property are changed. Containers are
            // not marked themselves but are walked recursively so their children are marked.
            if(property != null)
            {
                property.Definition = "0";
            }

            //Setting enable property to those simple controls inside contiainer controls
            ContainerControl container = control as ContainerControl;
            if (container != null)
            {
                foreach (RenderControl innerControl in container.ChildControls)
                {
                    SetControlAsReadOnly(innerControl);
                }
            }
		}

	    /// <summary>
	    /// Process an specific control
	    /// </summary>
	    /// <param name="processor">the processor</param>
	    /// <param name="control">the control to process</param>
	    /// <param name="baseXPathContext">the xpath context</param>
	    /// <param name="innerFormXPath"></param>
	    /// <param name="metadataContainerXPath">the metadata container xpath </param>
	    public bool ProcessControl(AbstractProcessor processor, BasicControl control, string baseXPathContext, string innerFormXPath, string metadataContainerXPath)
		{
			_log.LogParameters("ProcessControl", processor, control, baseXPathContext, innerFormXPath);
			// The id only builds performance-logger keys. Controls that are not RenderControls use
			// their ToString text.
			string controlRenderId = null;
			if (control is RenderControl)
				controlRenderId = ((RenderControl)control).GuidRender;
			else
				controlRenderId = control.ToString();
			bool showControl;
			_performanceLogger.StartTime("ProcessControl:" + controlRenderId);
			_performanceLogger.StartTime("processor.Process:" + controlRenderId);
			// A direct child of a grid with no inner xpath of its own inherits the grid's metadata
			// xpath. This binds it relative to the grid rows.
			if (control.ParentControl is ContainerControl && ((ContainerControl) control.ParentControl).RenderType == RenderType.GRID)
			{
				if (!string.IsNullOrEmpty(metadataContainerXPath) && string.IsNullOrEmpty(innerFormXPath))
					innerFormXPath = metadataContainerXPath;
			}

            // The processor decides visibility. Hidden containers skip the child walk below, so
            // none of their descendants are processed.
            showControl= processor.Process(control, baseXPathContext, innerFormXPath);
			_performanceLogger.CloseTime("processor.Process:" + controlRenderId);
			ContainerControl controlContainer = control as ContainerControl;
			if (controlContainer != null && showControl)	//Container may have child controls
			{
                // An xpath in the container's JSON metadata extends both the inner-form path and
                // the metadata path that its children receive.
                if (controlContainer.XmlDefinition.MetaValue != null)
                {
                    JSONObject jsonResult = new JSONObject(controlContainer.XmlDefinition.MetaValue);
                    if (jsonResult.has("xpath")) {
                        var xpath = jsonResult.get("xpath").ToString();
                        innerFormXPath = XPathUtil.ConcatXPath(innerFormXPath, xpath);
                        metadataContainerXPath = XPathUtil.ConcatXPath(metadataContainerXPath, xpath);
                    }
                }
                // A grid starts a new path: children get an empty inner path, and the metadata
                // path becomes the grid xpath plus its filter. GetGridXpath omits the filter when
                // it starts with ruleevaluatefilter.
                if (controlContainer.RenderType == RenderType.GRID)
                {
                    innerFormXPath = "";
                    metadataContainerXPath = GetGridXpath(control);
                }
				// Only children whose recursive call returned true are kept. Their order is
				// preserved.
				List<BasicControl> newChilds = new List<BasicControl>();
				foreach (BasicControl childControl in controlContainer.ChildControls)
				{
					bool showChildControl = ProcessControl(processor, childControl, baseXPathContext, innerFormXPath, metadataContainerXPath);
					if (showChildControl)
					{
						newChilds.Add(childControl);

                        #region process actions
                        ContainerControl childContainer = childControl as ContainerControl;
                        // xpath stays null for non-container children. Their validations and
                        // actions are then prefixed with null.
                        string xpath = null;
                        if (childContainer != null)
                        {
                            if (childContainer.XmlDefinition != null) { 
                                 
                                if (childContainer.XmlDefinition.MetaValue != null)
                                {
                                    JSONObject jsonResultChild = new JSONObject(childContainer.XmlDefinition.MetaValue);
                                    if (jsonResultChild.has("xpath"))
                                    {
                                        xpath = jsonResultChild.getString("xpath");
                                    }
                                }
                            }

                            // Localized strings of visible child containers are copied into this
                            // container. Because recursion is bottom-up, they gather in the
                            // topmost processed container.
                            foreach (LString LString in childContainer.I18n.LStrings)
                            {
                                controlContainer.I18n.LStrings.Add(LString);
                            }
                        }

                        RenderControl renderChildControl = childControl as RenderControl;
                        if(renderChildControl != null)
                        {
                            // Each validation and action is prefixed with the child container's
                            // xpath, so it still addresses the same data after moving up one
                            // level.
                            foreach (RuntimeValidation item in renderChildControl.Validations)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(xpath, item.XpathContext);
                                controlContainer.Validations.Add(item);
                            }
                            foreach (RuntimeGridValidation item in renderChildControl.ServerValidations)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(xpath, item.XpathContext);
                                controlContainer.ServerValidations.Add(item);
                            }

                            foreach (RuntimeAction item in renderChildControl.Actions)
                            {
                                item.XpathContext = XPathUtil.ConcatXPath(xpath, item.XpathContext);
                                controlContainer.Actions.Add(item);
                            }
                            
                            // Clearing the child's lists leaves each moved item on exactly one
                            // level. Without this, it would be registered again at every ancestor.
                            renderChildControl.Validations.Clear();
                            renderChildControl.Actions.Clear();
                            renderChildControl.ServerValidations.Clear();
                        }
                        #endregion
					}
				}//foreach

				// The child list is replaced with the visible subset, so the container returned to
				// the caller no longer holds hidden controls.
				controlContainer.ChildControls.Clear();
				controlContainer.ChildControls.AddRange(newChilds);
				
				// A container left with no visible children is itself reported as hidden, which
				// can cascade upward.
				if (controlContainer.ChildControls.Count == 0)
				{
					showControl = false;
				}
			}  
		
			_performanceLogger.CloseTime("ProcessControl:" + controlRenderId);
			return showControl;
		}//ProcessControl
		
		/// <summary>
		/// Build the default form Buttons
		/// </summary>
		/// <param name="form"></param>
		protected void BuildDefaultButtons(ContainerControl form)
		{
			_log.LogParameters("BuildDefaultButtons");
			List<ButtonType> defaultButtons = new List<ButtonType>();

			//Validate that  we are in an entity form
			if (RequestInfo.XPathContext == null || RequestInfo.XPathContext.Length == 0)
			{
				// Save and Cancel are added only when the request has no XPathContext. With a
				// non-empty context, no default buttons are created.
				defaultButtons.Add(ButtonType.SAVE);
				defaultButtons.Add(ButtonType.CANCEL);
			}
			
			//Process
			if(defaultButtons.Count > 0)
			{
			    RenderProcessor processor = new RenderProcessor(_scope, null, RequestInfo.Credential);
				foreach (ButtonType buttonType in defaultButtons)
				{
					// Each default button is run through a processor built from the same scope and
					// credential, using empty xpaths, before it joins the form.
					var button = ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
					processor.Process(button, "", "");					
					form.Buttons.Add(button);
				}
			}
		}

		/// <summary>
		/// Add a close button when form is redaonly
		/// </summary>
		/// <param name="form"></param>
		private void BuildCloseButton(ContainerControl form)
		{
			_log.LogParameters("BuildCloseButton");
			ButtonType buttonType = PrireNor.Render.JQuery.Model.Controls.ButtonType.SAVE;
			buttonType = PrireNor.Render.JQuery.Model.Controls.ButtonType.CLOSE;
            // Read-only forms get this close button in place of the default buttons. It is
            // processed the same way as the defaults.
            RenderProcessor processor = new RenderProcessor(_scope, null, RequestInfo.Credential);
			var button = PrireNor.Render.JQuery.Model.Controls.ComplexPropertyValueAssembler.GetDefaultButton(buttonType);
			processor.Process(button, "", "");					
			form.Buttons.Add(button);
		}
		#endregion
	}
}
