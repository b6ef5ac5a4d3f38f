/*
 * Runs an action for XPath callers. The parameters arrive as a JSON object of string pairs, and
 * the action manager executes the action with the credential and scope given at construction.
 * After Execute returns, eval gives a fixed success object; exceptions from parsing or execution
 * propagate.
 */
using PrireNor.Defs;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.JSON;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Web.Interfaces.Entities;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
	/// <summary>
	/// XPATH expression to run action
	/// </summary>
	public class ExecuteActionExpression : AbstractXPathExpression
	{
		private Guid _guidAction;
		private string _parameters;
		private ICredential _credential;
		private IScopeable _scope;

		public ExecuteActionExpression(Guid guidAction, string parameters, ICredential credential, IScopeable scope)
		{
			_guidAction = guidAction;
			_credential = credential;
			_parameters = parameters;
			_scope = scope;
		}

		public override object eval()
		{
			var parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(_parameters);
			// "idParentWorkitem" defaults to "0" when the caller omits it; a value the caller
			// supplies is kept.
			if (!parameters.ContainsKey("idParentWorkitem"))
			{
				parameters.Add("idParentWorkitem", "0");
			}

			GlobalLazyComponentForLegacyCode<IActionManager>.Service.Execute(_guidAction, parameters, _credential, _scope);

			// This response is reached only when Execute returns normally.
			var response = new JSONObject("{ \"response\": \"success\" }");
			return response;
		}
	}
}
