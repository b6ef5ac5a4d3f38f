/*
 * Handles a request for a single control property. It resolves the scope the property is evaluated
 * in and works out the container xpath. It then fills the property's parameters from context
 * values or evaluated metavalues, and has a RenderProcessor compute the value into the
 * ControlProperty held by the request. SetPropertyParameters relies on ProcessParameterMetaValue,
 * which sends rule-typed metavalues to ProcessRule and evaluates all other types with a metavalue
 * processor. The operation cache carries side values during the call: the form id is added, and a
 * combo flag is added and then removed once processing ends.
 */
using PrireNor.Cache;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.processor;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;
using WFE = PrireNor.WFES;
using Publisher = PrireNor.WFES.ProcessEngine.PlanBoard;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
	/// Handler processor for ProcessProperty action
	/// </summary>
	internal class ProcessPropertyProcessor : ActionHandler
	{
		#region Fields

		// Trace log
		static RenderTrace log = new RenderTrace(typeof(ProcessPropertyProcessor));

		#endregion

		#region Methods

		/// <summary>
		/// Process an action: ProcessAction
		/// </summary>
		/// <param name="requestInfo"></param>
		/// <returns></returns>
		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
            ScopeContext scopeContext = requestInfo.RequestContext.CurrentScopeContext;
            // The handler only works with property requests, and the cast throws for any other
            // RequestInfo.
            PropertyRequestInfo propertyInfo = (PropertyRequestInfo)requestInfo;
            IScopeable scope;
            WFE.CWorkItem workItem = null;
            // In a case context the scope comes from the process instance: its case scope when
            // there is no work item, otherwise the scopeable built for that work item. In any
            // other context the context's current scope is used directly.
            if (scopeContext is CaseScopeContext caseScopeContext)
            {
                if (caseScopeContext.Workitem != null)
                {
                    workItem = caseScopeContext.Workitem;
                }
                var processInstance = WFE.CProcessManager.getProcessInstance(requestInfo.Credential, caseScopeContext.Process.Id);
                scope = workItem == null ? processInstance.caseScope : Publisher.ScopeableFactory.GetScopeable(processInstance, workItem);
            }
            else
            {
                scope = scopeContext.CurrentScope;
            }
            // workItem is null outside case contexts and for cases without a work item, and it is
            // passed on in that state.
            var processor = new RenderProcessor(scope, workItem,
                requestInfo.Credential);
            // The control that issued the call is read from the context values under ControlCall,
            // and its parent chain supplies the container xpath below.
            RenderControl rControl = (RenderControl)requestInfo.RequestContext.ContextValues["ControlCall"];

            string containerXpath = propertyInfo.ContainerXpath;
            // The search only runs when a container xpath was sent and no xpath context was given.
            // It walks up the parents to the nearest ContainerControl that has an "xpath"
            // property. If none has one, the sent value is kept.
            if (containerXpath != null && string.IsNullOrEmpty(propertyInfo.XPathContext))
            {
                BasicControl parentControl = rControl.ParentControl;
                while (parentControl != null)
                {
                    if (parentControl is ContainerControl)
                    {
                        ControlProperty xpathControlProp = parentControl.GetControlProperty("xpath");
                        if (xpathControlProp != null)
                        {
                            containerXpath = xpathControlProp.Value as string;
                            break;
                        }
                    }
                    parentControl = parentControl.ParentControl;
                }
            }

			ControlProperty controlProp = propertyInfo.ControlProperty;

            // if control type is thumbnail and control property has 'data' element, then the xpath of the
            // entity should be replaced by xpath in form.
            if (controlProp.Definition.StartsWith("thumbnail(") && requestInfo.RequestContext.ContextValues.ContainsKey("h_xpath") && requestInfo.RequestContext.ContextValues["h_xpath"] != null
                && requestInfo.RequestContext.ContextValues["h_xpath"].ToString().Contains("."))
            {
                string Property = controlProp.Definition;
                // The 10 is the length of "thumbnail(". For example, a definition
                // "thumbnail(Order.data)" has ".data" at index 15, so the entity name becomes
                // "Order".
                string entityName = Property.Substring(10, Property.IndexOf(".data") - 10);
                string[] separator = { "." };

                string[] parts = requestInfo.RequestContext.ContextValues["h_xpath"].ToString().Split(separator, System.StringSplitOptions.None);

                string h_xpath = string.Empty;
                // The loop keeps the leading h_xpath segments up to the first one that is a prefix
                // of the entity name. For example, "Case.Order.Item" with entity "Order" keeps
                // only "Case", and that result replaces the container xpath.
                for (int i = 0; i < parts.Length; i++)
                {
                    if (entityName.StartsWith(parts[i])) {
                        break;
                    }
                    
                    if (h_xpath != string.Empty)
                    {
                        h_xpath += ".";
                    }
                    h_xpath += parts[i];

                }
                containerXpath = h_xpath;
            }

			if (requestInfo.RequestContext.ContextValues.ContainsKey("idForm"))
			{
                // The form id is cached under GUIDForm/idForm for use during this operation, and
                // this handler does not remove it.
                CCacheManager.OperationCache.Add("GUIDForm", "idForm", requestInfo.RequestContext.ContextValues["idForm"]);
			}

            // Parameters are filled before the caseId check below, so the scope's case id
            // overrides any caseId taken from the context values.
            this.SetPropertyParameters(propertyInfo.ControlProperty, requestInfo);

            // Check if the caseId property is setted for the control
            // and if its value is different from the current scope case id
            if (workItem != null &&
				workItem.Process.IdPlan != System.Guid.Empty &&
				controlProp.ParameterValues.ContainsKey("caseId") &&
				scopeContext.CurrentScope.IdCase != System.Convert.ToInt32(controlProp.ParameterValues["caseId"].Value))
			{
				// Convert.ToInt32 lets a numeric string such as "42" compare equal to case 42, so
				// a matching value is left untouched.
				controlProp.ParameterValues["caseId"].Value = scopeContext.CurrentScope.IdCase;
			}

			// Add flag to cache for use in grid render
			bool isCombo = processor.IsComboControlAndDataProperty(controlProp.Parent, controlProp.Name, controlProp.Type);
			if (isCombo)
			{
				CCacheManager.OperationCache.Add("IsComboCntrl", "IsComboCntrl", true);
			}

            try
            {
                // The finally block removes the combo flag even when ProcessPropertyValue throws,
                // so the flag does not outlive this call.
                processor.ProcessPropertyValue(controlProp, containerXpath, propertyInfo.XPathContext);
            }
            finally
            {
                if (isCombo)
                {
                    CCacheManager.OperationCache.Remove("IsComboCntrl", "IsComboCntrl");
                }
            }

			propertyInfo.ControlProperty = controlProp;

			log.LogReturnValue("Execute", requestInfo);
			return requestInfo;
		}

		/// <summary>
		/// Process the control property value
		/// </summary>
		/// <param name="controlProperty"></param>
		/// <param name="requestInfo"></param>
		private void SetPropertyParameters(ControlProperty controlProperty, RequestInfo requestInfo)
		{
			// A context value with the parameter's name takes precedence. A parameter with neither
			// a context value nor a metavalue keeps whatever value it already had.
			log.LogParameters("SetPropertyParameters", controlProperty, requestInfo);

			var context = requestInfo.RequestContext.ContextValues;

			foreach (string parameter in controlProperty.ParameterValues.Keys)
			{
				ParameterValue parameterValue = controlProperty.ParameterValues[parameter];

				if (context.ContainsKey(parameter))
				{
					parameterValue.Value = context[parameter];
				}
				else
				{
					if (parameterValue.ParameterDefinition.MetaValue != null)
					{
						string metaValue = parameterValue.ParameterDefinition.MetaValue;

						// Evaluate metavalue
						object value = ProcessParameterMetaValue(metaValue, parameterValue.ParameterDefinition.ParameterType.Value, requestInfo);

						parameterValue.Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Evaluate metavalue
		/// </summary>
		/// <param name="metadataValue"></param>
		/// <param name="type"></param>
		/// <param name="requestInfo"></param>
		/// <returns></returns>
		private object ProcessParameterMetaValue(string metadataValue, Defs.Validations.MetadataPropertyType type, RequestInfo requestInfo)
		{
			// A null or empty metavalue yields null, so the parameter is set to null.
			log.LogParameters("ProcessParameterMetaValue", metadataValue, type, requestInfo);

			object value = null;

			try
			{
				if (metadataValue != null && metadataValue.Length > 0)
				{
					// Validate if metavalue is a rule instead of hardcoded value
					if (type == Defs.Validations.MetadataPropertyType.PropertyRuleCondition || type == Defs.Validations.MetadataPropertyType.PropertyRuleValue)
					{
						value = ProcessRule(metadataValue, requestInfo);
					}
					else
					{
                        // The key is lowercased to "h_xpathcontext", and the same key is read in
                        // ProcessRule.
                        string xpathContext = (string)requestInfo.RequestContext.ContextValues["h_xpathContext".ToLower()];
                        value = new WFE.WFE.Validations.BaseMetaValueProcessor().ProcessMetaValue(null, null, metadataValue, type, xpathContext);
					}
				}
			}
			catch (Defs.CValidationException)
			{
				// Validation errors pass through unchanged so their messages reach the caller.
				throw;
			}
			catch (System.Exception ex)
			{
				// Any other failure, including a rule id that is not a Guid, is wrapped with a
				// prefix naming the parameter metavalue.
				throw new ExceptionManagement.BaseException("Unable to parse metadata value for parameter:" + ex.Message, ex);
			}

			return value;
		}

		/// <summary>
        /// Compute the rule value with the rule evaluator
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        private static object ProcessRule(string rule, RequestInfo requestInfo)
        {
            log.LogParameters("ProcessRule", rule, requestInfo);
            object result = null;

            // The rule texts "0" and "1" are constants that map to false and true without calling
            // the rule evaluator.
            if (rule.Equals("0"))
            {
                result = false;
            }
            else if (rule.Equals("1"))
            {
                result = true;
            }
            else
            {
                var ruleFacade = new PrireNor.Render.JQuery.Facade.RuleFacade(requestInfo.Credential);
                PropertyRequestInfo propertyInfo = (PropertyRequestInfo)requestInfo;

                WFE.CAPIWorkItem item = null;

                // Any other rule text must be a Guid; the constructor throws FormatException
                // otherwise.
                var idRule = new System.Guid(rule);
                // Rules need a case context: the CAPIWorkItem wraps the work item if there is one,
                // otherwise the process. Any other context type throws.
                if (propertyInfo.RequestContext.CurrentScopeContext is CaseScopeContext)
                {
                    CaseScopeContext currentCntx = (CaseScopeContext)propertyInfo.RequestContext.CurrentScopeContext;
                    if (currentCntx.Workitem != null)
                    {
                        item = new WFE.CAPIWorkItem(currentCntx.Workitem);
                    }
                    else
                    {
                        item = new WFE.CAPIWorkItem(currentCntx.Process);
                    }
                }
                else
                {
                    throw new System.ApplicationException("Nos jodimos! (crear un CAPIWorkitem para entities d'oh!)");
                }

                if (item != null)
                {
                    string contextXPath = (string)requestInfo.RequestContext.ContextValues["h_xpathContext".ToLower()];
                    // The rule is evaluated against that item, with h_xpathcontext as the context
                    // xpath.
                    result = ruleFacade.EvalContainerRule(idRule, contextXPath, "", item);
                }
                else
                {
                    // Get the value from the server
                    result = PrireNor.Render.JQuery.Facade.RuleFacade.ProcessRule(idRule);
                }
            }

            log.LogReturnValue("ProcessRule", result);
            return result;
        }
		#endregion
	}
}
