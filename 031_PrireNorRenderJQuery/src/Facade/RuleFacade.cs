/*
 * Runs business rules through CRuleEngine. The static members look a rule up by integer id or
 * Guid, then evaluate or process it, and wrap any failure in an Exception that names the rule;
 * ProcessUserfieldRule runs a user field's stored code the same way. The instance members hold a
 * credential and run rules against a work item. They reject a null work item, record the work item
 * and user ids in the operation cache, and trim a trailing dot from the XPaths. They then resolve
 * the rule and pass the work item's scope and application entity id to the engine. Validation
 * exceptions pass through unchanged; other failures are rethrown with the rule's identifier in the
 * text.
 */
using System;

using PrireNor.Authentication;
using Prirenor.BusinessEntities;
using Prirenor.BusinessEntities.Forms;
using PrireNor.WFES;
using PrireNor.Rules;
using PrireNor.Rules.ExceptionManagement;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Cache;
using PrireNor.Organization;
using PrireNor.Render.JQuery.Trace;
using Prirenor.DataServices;


namespace PrireNor.Render.JQuery.Facade
{
	internal class RuleFacade
	{
		private CCredential _credential;

		public CCredential Credential
		{
			get { return _credential; }
			set { _credential = value; }
		}

		public RuleFacade(CCredential credential)
		{
			_credential = credential;
		}

		/// <summary>
		/// Looks the rule up by id and evaluates it with no work-item context. Any failure, a
		/// failed lookup included, is rethrown as a plain Exception that names the rule id and
		/// keeps the original as its inner exception.
		/// </summary>
		public static object EvalRule(int idRule)
		{
			log.LogParameters("EvalRule", idRule);
			object ret;
			try
			{
				ret = CRuleEngine.evalRule(CRuleManager.getRule(idRule));
			}
			catch (Exception ex1)
			{
				throw new Exception("Error processing Rule =" + idRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalRule", ret);
			return ret;
		}

		public static object EvalRule(Guid guidRule)
		{
			log.LogParameters("EvalRule", guidRule);
			object ret;
			try
			{
				ret = CRuleEngine.evalRule(CRuleManager.getRule(guidRule));
			}
			catch (Exception ex1)
			{
				throw new Exception("Error processing Rule =" + guidRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalRule", ret);
			return ret;


		}

		/// <summary>
		/// Calls the engine's processRule instead of evalRule. The trace entries still use the name
		/// EvalRule.
		/// </summary>
		public static object ProcessRule(Guid guidRule)
		{
			log.LogParameters("EvalRule", guidRule);
			object ret;
			try
			{
				ret = CRuleEngine.processRule(CRuleManager.getRule(guidRule));
			}
			catch (Exception ex1)
			{
				throw new Exception("Error processing Rule =" + guidRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalRule", ret);
			return ret;
		}

		public static object ProcessUserfieldRule(Guid guidUserField, string userfieldInfo, string jsonParameters, string xPathBase, ICAPIWorkItem apiWorkItem)
		{
			log.LogParameters("ProcessUserfieldRule", guidUserField);
			object ret;
			try
			{
				//Execute userfield code
				UserField field = Prirenor.DataServices.DataContext.Forms.GetUserField(guidUserField);
				// A null work item gives a null scope, so the field code still runs without a
				// case.
				var scope = (apiWorkItem != null) ? apiWorkItem.Scope : null;
				// Runs the field's stored CodeJson together with the caller's field info, JSON
				// parameters and base XPath.
				ret = CRuleEngine.processUserfieldCode(field.CodeJson, userfieldInfo, jsonParameters, scope, apiWorkItem, xPathBase);
			}
			catch (Exception ex1)
			{
				throw new Exception("Error processing Rule =" + guidUserField + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("ProcessUserfieldRule", ret);
			return ret;
		}

		public static object ProcessRule(int idRule)
		{
			log.LogParameters("EvalRule", idRule);
			object ret;
			try
			{
				ret = CRuleEngine.processRule(CRuleManager.getRule(idRule));
			}
			catch (Exception ex1)
			{
				throw new Exception("Error processing Rule =" + idRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalRule", ret);
			return ret;
		}

		/// Evaluate a Global Rule
		public object EvalRule(string ruleName, string baseXpath, CAPIWorkItem apiWorkItem)
		{
			log.LogParameters("EvalRule", ruleName, baseXpath, apiWorkItem);
			// Behaves as a container rule with an empty container XPath; errors come back already
			// wrapped by EvalContainerRule.
			object ret = this.EvalContainerRule(ruleName, baseXpath, "", apiWorkItem);
			log.LogReturnValue("EvalRule", ret);
			return ret;
		}

		/// Evaluate a Global Rule
		public object EvalRule(int idRule, string baseXpath, CAPIWorkItem apiWorkItem)
		{
			log.LogParameters("EvalRule", idRule, baseXpath, apiWorkItem);
			// This id overload ends in the engine's evalRule path, while the name overload above
			// ends in processRule.
			object ret = this.EvalContainerRule(idRule, baseXpath, "", apiWorkItem);
			log.LogReturnValue("EvalRule", ret);
			return ret;
		}

		/// Evaluate a container rule
		public object EvalContainerRule(string ruleName, string baseXpath, string containerXpath,
			ICAPIWorkItem apiWorkItem)
		{
			log.LogParameters("EvalContainerRule", ruleName, baseXpath, containerXpath, apiWorkItem);
			object ret;
			try
			{
				// This ArgumentException is caught by the general handler below, so callers
				// receive it wrapped in a RuleException.
				if (apiWorkItem == null)
				{
					throw new ArgumentException("ApiWorkItem cannot be null");
				}

				CCredential credential = _credential;
				// Writes the work item id under CWI before the rule runs. The user id goes under
				// CUS only when a credential is set.
				CCacheManager.OperationCache.Add("CWI", "CWI", apiWorkItem.Id);
				if (credential != null)
				{
					CCacheManager.OperationCache.Add("CUS", "CUS", credential.UserId);
				}

				// Normalize XPaths
				baseXpath = RuleFacade.PreProcessXPath(baseXpath);
				containerXpath = RuleFacade.PreProcessXPath(containerXpath);

				// Search Rule
				int? idWorkflow = RuleFacade.GetWorkflowFromTask(apiWorkItem.Task.Id);
				// If no rule is found, the null-conditional falls back to Guid.Empty and passes it
				// on; no not-found error is raised at this point.
				Guid ruleGuid = CRuleManager.getRule(ruleName, idWorkflow)?.RuleGuid ?? Guid.Empty;
				ret = CRuleEngine.processRule(ruleGuid, containerXpath, baseXpath, credential, false, apiWorkItem, apiWorkItem.Case.ApplicationEntity.Id);
			}
			catch (CValidationException)
			{
				// Validation exceptions are rethrown untouched, so callers such as
				// JsonModelFacade.ProcessRequest can still turn their messages into response
				// messages.
				throw;
			}
			catch (Exception ex1)
			{
				// Every other failure becomes a RuleException numbered CPAL_ErrorInRuleNode, with
				// the rule name in its text and the original as its inner exception.
				throw new RuleException(BaseApplicationException.ENumberError.CPAL_ErrorInRuleNode, "Error processing Rule =" + ruleName + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalContainerRule", ret);
			return ret;
		}

		/// Evaluates a container rule
		public object EvalContainerRule(int idRule, string baseXpath, string containerXpath,
			ICAPIWorkItem apiWorkItem)
		{
			log.LogParameters("EvalContainerRule", idRule, baseXpath, containerXpath, apiWorkItem);
			object ret;
			try
			{
				if (apiWorkItem == null)
				{
					throw new ArgumentException("ApiWorkItem cannot be null");
				}

				CCredential credential = _credential;
				CCacheManager.OperationCache.Add("CWI", "CWI", apiWorkItem.Id);
				if (credential != null)
				{
					CCacheManager.OperationCache.Add("CUS", "CUS", credential.UserId);
				}

				// Normalize XPaths
				baseXpath = RuleFacade.PreProcessXPath(baseXpath);
				containerXpath = RuleFacade.PreProcessXPath(containerXpath);

				// Search Rule
				Guid ruleGuid = CRuleManager.getRule(idRule)?.RuleGuid ?? Guid.Empty;
				// Container rules found by id are evaluated with the work item's scope, not
				// processed.
				ret = CRuleEngine.evalRule(ruleGuid, apiWorkItem.Scope, containerXpath, baseXpath, credential, apiWorkItem, apiWorkItem.Case.ApplicationEntity.Id);
			}
			catch (CValidationException)
			{
				throw;
			}
			catch (Exception ex1)
			{
				throw new RuleException(BaseApplicationException.ENumberError.CPAL_ErrorInRuleNode, "Error processing Rule =" + idRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalContainerRule", ret);
			return ret;
		}
		/// Evaluates a container rule by guid
		public object EvalContainerRule(Guid guidRule, string baseXpath, string containerXpath,
			ICAPIWorkItem apiWorkItem)
		{
			log.LogParameters("EvalContainerRule", guidRule, baseXpath, containerXpath, apiWorkItem);
			object ret;
			try
			{
				if (apiWorkItem == null)
				{
					throw new ArgumentException("ApiWorkItem cannot be null");
				}

				CCredential credential = _credential;
				CCacheManager.OperationCache.Add("CWI", "CWI", apiWorkItem.Id);
				if (credential != null)
				{
					CCacheManager.OperationCache.Add("CUS", "CUS", credential.UserId);
				}

				// Normalize XPaths
				baseXpath = RuleFacade.PreProcessXPath(baseXpath);
				containerXpath = RuleFacade.PreProcessXPath(containerXpath);

				// Search Rule
				IRule rule = CRuleManager.getRule(guidRule);
				// A missing rule raises a RuleException here. The general handler below wraps it
				// in a second RuleException whose text ends with "Rule does not exist."
				if (rule == null)
				{
					throw new RuleException(BaseApplicationException.ENumberError.CPAL_ErrorInRuleNode, "Rule does not exist.");
				}

				ret = CRuleEngine.evalRule(rule, apiWorkItem.Scope, containerXpath, baseXpath, credential, apiWorkItem, apiWorkItem.Case.ApplicationEntity.Id);
			}
			catch (CValidationException)
			{
				throw;
			}
			catch (Exception ex1)
			{
				throw new RuleException(BaseApplicationException.ENumberError.CPAL_ErrorInRuleNode, "Error processing Rule = " + guidRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("EvalContainerRule", ret);
			return ret;
		}
		/// <summary>
		/// Executes a button rule in the context of the given work item, base xpath and container xpath
		/// </summary>
		/// <exception cref="ArgumentException"></exception>
		public object ExecuteButtonRule(Guid idRule, string xPathBase, string containerXpath, CAPIWorkItem apiWorkItem)
		{
			log.LogParameters("ExecuteButtonRule", idRule, xPathBase, containerXpath, apiWorkItem);
			object ret;
			try
			{
				if (apiWorkItem == null)
				{
					throw new ArgumentException("ApiWorkItem cannot be null");
				}

				// Normalize XPaths
				xPathBase = PreProcessXPath(xPathBase);
				containerXpath = PreProcessXPath(containerXpath);

				// Processes the rule directly by its Guid, with no lookup, using the Credential
				// property. The work item is cast to ICAPIWorkItem to reach its case's application
				// entity id. Unlike the container rule methods, this writes nothing into the
				// operation cache.
				ret = CRuleEngine.processRule(idRule, xPathBase, containerXpath, Credential,false,apiWorkItem, ((ICAPIWorkItem)apiWorkItem).Case.ApplicationEntity.Id);
			}
			catch (CValidationException)
			{
				throw;
			}
			catch (Exception ex1)
			{
				// Failures other than validation become a plain Exception, not a RuleException.
				throw new Exception("Error processing Rule =" + idRule + "; Error: " + ex1.Message, ex1);
			}
			log.LogReturnValue("ExecuteButtonRule", ret);
			return ret;
		}

		/// <summary>
		/// PreProcess the xpath expresion to remove the last "." if the xpath malformed
		/// </summary>
		static string PreProcessXPath(string xpath)
		{
			log.LogParameters("PreProcessXPath",xpath);
			// Null becomes an empty string, so the rule engine gets an empty string instead of
			// null.
			if (xpath == null)
				xpath = "";

			// Only one trailing dot is removed: "/root/item." becomes "/root/item", while "a.."
			// becomes "a.".
			if (xpath.EndsWith("."))
				xpath = xpath.Substring(0, xpath.Length - 1);
			log.LogReturnValue("PreProcessXPath", xpath);
			return xpath;
		}

		static int? GetWorkflowFromTask(int? idTask)
		{
			int? idProcessDefinition = null;
			// A null task id skips the lookup, and the method returns null.
			if (idTask.HasValue)
			{
				int idTask2 = idTask.Value;
				try
				{
					// Loads the workflow assembly by name and uses reflection to call its static
					// getProcessDefinitionFromTask method. It then reads the Id property of the
					// definition that comes back.
					var definition = System.Reflection.Assembly.Load("PrireNor.WFES")
						.GetType("PrireNor.WFES.CProcessDefinitionManager")
						.GetMethod("getProcessDefinitionFromTask", System.Reflection.BindingFlags.Public |
							System.Reflection.BindingFlags.Static)
						.Invoke(null, new object[] { idTask2 });

					idProcessDefinition = (int?)definition.GetType().GetProperty("Id").GetValue(definition, new object[] { });
				}
				catch
				{
					// NOTE: try load PAPI level, when not exist PAPI classes when working local engine then return null value.
				}
			}
			// Any failure in the reflection chain leaves the result null. This covers a missing
			// assembly, type or method, and a null definition.
			return idProcessDefinition;
		}

		private static RenderTrace log = new RenderTrace(typeof(RuleFacade));
	}
}
