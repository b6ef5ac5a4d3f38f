/*
 * Runs grid form validations on the server against the current scope and reports every failure
 * together. Each RuntimeGridValidation holds an xpath expression for an error condition.
 * ExecuteValidation evaluates that expression in the scope and throws a CValidationException with
 * the localized message when it is true. ValidateForm collects those messages and throws one
 * exception holding the whole list.
 */
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Validations.Runtime;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.Render.JQuery.Model.Request;
using Prirenor.UtilCommon.JSON;
using Prirenor.Injection;
using System;
using PrireNor.WFES.ProcessEngine.PlanBoard;
using System.Threading;
using PrireNor.WFES;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	/// <summary>
	/// Validates grid's form constraints on server
	/// </summary>
	internal class ServerValidationProcessor : ActionHandler
	{
        /// <summary>
        /// This context is joined in front of each validation's own xpath context before
        /// evaluation.
        /// </summary>
        public string XpathContext { get; private set; }
      
        
		private List<RuntimeGridValidation> _baActivityValidations = new List<RuntimeGridValidation>();

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="validations"></param>
        public ServerValidationProcessor(List<RuntimeGridValidation> validations)
		{
			// A null list is replaced with an empty one, so ValidateForm then passes without
			// checks.
			if (validations != null)
			{
				this._baActivityValidations = validations;
			}
			else
			{
				this._baActivityValidations = new List<RuntimeGridValidation>();
			}
		}

        public ServerValidationProcessor(List<RuntimeGridValidation> validations, string xpathContext)
            : this(validations)
		    {
		        XpathContext = xpathContext;
		    }

		/// <summary>
		/// Validates the form
		/// </summary>
		/// <param name="requestInfo"></param>
		/// <returns></returns>
		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
			IScopeable scopeable = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;
			
            this.ValidateForm( requestInfo.Credential, scopeable);

			return requestInfo;
		}

        public void ValidateForm(CCredential credential, IScopeable scopeable)
        {
            List<string> messages = new List<string>();
            // Each validation runs even after an earlier one fails, so the final exception lists
            // every failed message.
            foreach (RuntimeGridValidation validation in this._baActivityValidations)
            {
                try
                {
                    ExecuteValidation( credential, scopeable, validation);
                }
                catch (CValidationException e)
                {
                    // Only validation exceptions are collected, and any other exception stops the
                    // loop and propagates at once.
                    messages.Add(e.Message);
                }
            }

            if (messages.Count > 0)
            {
                throw new CValidationException(BaseApplicationException.ENumberError.CommandTimeOut, messages);
            }
        }

		private void ExecuteValidation(CCredential credential, IScopeable scope, RuntimeGridValidation validation)
		{
            // Validations marked invisible are skipped and never fail.
            if (!validation.Visible)
            {
                return;
            }

			string baXpathXpression = validation.XpathXpression;

			// A JSON-wrapped expression is unwrapped. For example, {"baxpath":{"xpath":"Amount >
			// 100"}} becomes "Amount > 100". The prefix must match exactly, with no leading
			// whitespace.
			if (baXpathXpression.StartsWith("{\"baxpath\":"))
			{
				JSONObject json = new JSONObject(baXpathXpression);
				baXpathXpression = json.getJSONObject("baxpath").getString("xpath");
			}

            string xpathContext = XPathUtil.ConcatXPath(this.XpathContext, validation.XpathContext);
            if (baXpathXpression.Contains("TODAY()"))
            {
                // TODAY() is replaced by the current date as a quoted short date string in the
                // thread's current culture.
                baXpathXpression = baXpathXpression.Replace("TODAY()", "'" + DateTime.Now.ToShortDateString() + "'");
            }
            // A true result means the error condition holds, so the validation fails with its
            // message localized for the current UI culture.
            if (Convert.ToBoolean(XPathUtil.evaluateXPath(scope,
				baXpathXpression, xpathContext, false)))
			{
                string errorMessage = RuntimeValidationUtil.GetLocalizedMessage(validation, ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service, Thread.CurrentThread.CurrentUICulture);
                throw new CValidationException(BaseApplicationException.ENumberError.CommandTimeOut, errorMessage, false);
			}
		}
	}
}
