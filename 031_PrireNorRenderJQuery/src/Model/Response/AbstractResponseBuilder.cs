using System.Collections;
using PrireNor.Render.JQuery.Metadata;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Cache;
using PrireNor.Util;
using PrireNor.Authorization;
using System.Collections.Generic;
using Prirenor.Metadata.ProcessEngine.Assignations;
using PrireNor.WFES.ProcessEngine.Assignations;
using Prirenor.Injection;
using PrireNor.Configuration;
using LanguageExt;
using static LanguageExt.Prelude;
using System.Linq;
using System;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response
{
	/// <summary> 
	/// This class is used to build an AbstractResponseInfo with all 
	/// attributes configured for it
	/// </summary>
	public abstract class AbstractResponseBuilder
	{
		private RequestInfo _requestInfo;
		private AbstractResponseInfo _responseInfo;
		
		//Build methods
		/// <summary> 
		/// This method build a ResponseInfo
		/// </summary>
		public abstract void Build();

		//Constructor 
		/// <summary> 
		/// Constructor.
		/// </summary>
		public AbstractResponseBuilder (RequestInfo requestInfo)
		{
			this._requestInfo = requestInfo;
		}

		#region Properties

		/// <summary> 
		/// It gets the request
		///  <value> It assigns the request </value>
		/// </summary>
		public RequestInfo RequestInfo {
			get {
				return this._requestInfo;
			}
			set {
				this._requestInfo = value;
			}
		}
		/// <summary> 
		/// It gets the response info
		///  <value> It assigns the response info </value>
		/// </summary>
		public AbstractResponseInfo ResponseInfo {
			get {
				return this._responseInfo;
			}
			set {
				this._responseInfo = value;
			}
		}
		#endregion
        /// <summary>
        /// Gets the control by id.
        /// </summary>
        /// <param name="targetRender">The target render.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        protected RenderControl GetControlById(string targetRender, ContainerControl container, Hashtable htbForms)
        {
            //Compare guid
            if (container.GuidRender.Equals(targetRender))
            {
                return container;
            }

            // Stays null when the target is neither this container nor anywhere below it; callers
            // get null, not an exception.
            RenderControl result = null;
            foreach (RenderControl child in container.ChildControls)
            {
                //Compare guid
                if (child.GuidRender.Equals(targetRender))
                {
                    result = child;
                    break;
                }

                // Look for inner conainers
                ContainerControl childControl = child as ContainerControl;
                // A child is searched further if it is itself a container or if it carries linked
                // form definitions, even when it is not a container.
                if (childControl != null || (child.FormHash != null && child.FormHash.Count > 0))
                {
                    RenderControl control = null;
                    if (childControl != null)
                    {
                        // Nested containers are searched first, depth first, before any linked
                        // form of the same child.
                        control = GetControlById(targetRender, childControl, htbForms);
                    }

                    if (control != null)
                    {
                        result = control;
                        break;
                    }

                    // Look at linked forms within an ItemTemplate
                    foreach (KeyValuePair<string, ControlFormDefinition> de in (childControl == null ? child.FormHash : childControl.FormHash))
                    {
                        MetadataService mdService = new MetadataService();
                        ControlFormDefinition contDef = de.Value;
                        //Validate if current container has ba:form render type
                        if (contDef.IdForm != null && contDef.IdForm.Length > 0)
                        {
                            //Validate if form has not been processed
                            RenderControl innControl = null;
                            // htbForms is shared across the whole recursion, so each linked form
                            // is loaded and searched at most once per call tree; this stops forms
                            // that link to each other from recursing forever.
                            if (!htbForms.ContainsKey(contDef.IdForm))
                            {
                                RenderControl formContainer = mdService.GetFormByGuid(contDef.IdForm);
                                //Add id form to hashtable to avoid loops with other controls
                                htbForms.Add(contDef.IdForm, contDef.IdForm);
                                innControl = GetControlById(targetRender, formContainer as ContainerControl, htbForms);
                            }

                            if (innControl != null)
                            {
                                result = innControl;
                                break;
                            }
                        }
                        mdService = null;
                    }
                }
            }
            return result; 
        }

		/// <summary>
		/// Get the grid xpath including the filter if it exists into metadata
		/// </summary>
		/// <param name="control">The GridControl</param>
		/// <returns></returns>
		internal string GetGridXpath (BasicControl control)
		{
			// The xpath property is expected to hold an XPathPropertyValue; any other type makes
			// this cast throw.
			string result = (string)(XPathPropertyValue)control.GetPropertyValue ("xpath");
			string filter = control.GetPropertyValue ("filter") != null ? control.GetPropertyValue ("filter").ToString () : "";
			//Validate rule filter
			if (filter != string.Empty && !filter.StartsWith ("ruleevaluatefilter")) {
				result += filter;
			}
			return result;
		}

		/// <summary>
		/// Validates the readOnly parameter and if the assignation method is everyone to load only one PD.
		/// </summary>
		/// <param name="workitem">The workitem.</param>
		/// <returns></returns>
		public bool ValidateReadOnlyModeAndAssignationModeIsEveryOne (PrireNor.WFES.CWorkItem workitem)
		{
			IAssignationManager assignationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IAssignationManager>.Service;
			IConfigurationManager cm = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service;

			var taskAssignationRules = assignationManager.GetAssignationRules (workitem.Task.Guid);

			bool hasItAssignationMethodEveryone = HasItAssignationMethodEveryone(taskAssignationRules);

			// Both conditions must hold: the business parameter is switched on and the task has an
			// Everyone precondition. The non-short-circuit & means the assignation check has
			// already run either way.
			return cm.GetBusinessParams().EnableReadOnlyModeForAssignationTypeEveryone &
				   hasItAssignationMethodEveryone;
		}

		private bool HasItAssignationMethodEveryone(Assignations assignation)
		{
			bool hasEveryoneMethod = false;
			// A null rule set or a null preconditions list counts as having no Everyone method.
			if(assignation?.Preconditions != null)
			{
				hasEveryoneMethod = assignation.Preconditions.Any(precondition => precondition.Method == AssignationMethod.Everyone);
			}
			return hasEveryoneMethod;
		}

		/// <summary>
		/// Validates the readonly and assignation everyone.
		/// </summary>
		/// <param name="workitem">The current workitem.</param>
		public bool IsEnabledShowButtonsReadOnlyModeAndAssignationModeIsEveryOne (PrireNor.WFES.CWorkItem workitem)
		{
			bool isEnabled = ValidateReadOnlyModeAndAssignationModeIsEveryOne (workitem);
			// Buttons are shown when the read-only Everyone mode does not apply, or when it
			// applies and the work item has exactly one assignee.
			return !isEnabled || (isEnabled && workitem.Assignees.Count == 1);
		}

        #region Contexts

        protected Option<string> GetDeviceTypeContextParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;
            // The device type is sanitized before use; a key holding null gives Some(null), not
            // None.
            if (contextValues.ContainsKey("h_devicetype")) return Some(SecurityUtils.sanitizeData(contextValues["h_devicetype"]?.ToString()));
            return None;
        }

        protected Option<string> GetDeviceIdContextParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;
            if (contextValues.ContainsKey("h_devicecode")) return Some(SecurityUtils.sanitizeData(contextValues["h_devicecode"]?.ToString()));
            return None;
        }

		protected Option<string> GetDownloadOfflineFormParam()
        {
            var contextValues = RequestInfo.RequestContext.ContextValues;

            // Unlike the device parameters, this value is passed through without sanitizing.
            if (contextValues.ContainsKey("h_downloadofflineform")) return Some(contextValues["h_downloadofflineform"]?.ToString());

            return None;
        }
        #endregion
    }

    /// <summary>
    /// This class is used to build an AbstractResponseInfo with all 
    /// attributes configured for it
    /// </summary>	
    [Serializable]
    public abstract class AbstractResponseInfo
    {
        private ResponseContext _responseContext;
        /// <summary>
        /// Constructor.
        /// </summary>
        public AbstractResponseInfo()
        {
            // Every response starts with an empty context, so ResponseContext is non-null unless a
            // caller sets it to null.
            _responseContext = new ResponseContext();
        }

        /// <summary>
        /// Gets or sets the response context.
        /// </summary>
        /// <value>The response context.</value>
        public ResponseContext ResponseContext
        {
            get { return _responseContext; }
            set { _responseContext = value; }
        }
    }
}
