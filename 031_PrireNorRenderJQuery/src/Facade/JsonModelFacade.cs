/*
 * Turns a RequestInfo into a response. It registers a per-operation cache that holds the caller's
 * credential and user id, then runs the request through a chain of action handlers built by
 * ActionHandlerFactory. It passes the resulting request to a response builder. Validation errors
 * from the chain become messages on the response instead of propagating; other exceptions still
 * leave through the finally block, which pops the cache states and unregisters the cache.
 * HistoryLogFacade and OperationalCacheFacade are thin adapters over the history log and the
 * operation cache.
 */
using System;
using System.Collections.Generic;
using System.Web;

using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.ActionProcessors;
using PrireNor.Defs;
using PrireNor.Defs.Validations;
using PrireNor.PAL;
using PrireNor.PAL.historylog;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Model.Response;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Facade
{
	public class JsonModelFacade : ProcessRequestFacade
	{
		public JsonModelFacade()
		{ }

		public AbstractResponseInfo ProcessRequest(RequestInfo requestInfo)
		{
			log.LogParameters("ProcessRequest", new object[] { requestInfo });

			AbstractResponseInfo response = null;
			var validationMessages  = new List<string>();
			var showValidationMessagesAsAlert = false;

			try
			{
				try
				{
					// The cache has to be registered before the push and add below. It is paired
					// with UnregisterOperationCache in the finally block.
					CCacheManager.RegisterOperationCache();
					CCacheManager.OperationCache.PushState("CURRENT_CREDENTIAL", requestInfo.Credential);
					CCacheManager.OperationCache.Add("CUS", "CUS", requestInfo.Credential.UserId);

					var actionProcessorFactory = new ActionHandlerFactory();
					IHistoryLogFacade historyLogFacade = new HistoryLogFacade();
					IWFEFacade wfeFacade = WFEFacade.GetInstance();

					// The chain may return a different RequestInfo. If it throws a validation
					// error instead, requestInfo keeps the incoming value, and the response is
					// built from that.
					requestInfo = actionProcessorFactory.GetActionProcessorChain(requestInfo, historyLogFacade, wfeFacade, requestInfo.Credential).HandleRequest(requestInfo);
				}
				catch (CValidationException vex)
				{
					if (vex.ShowMessagesAsAlert)
					{
						showValidationMessagesAsAlert = true;
					}
					foreach (var textMessage in vex.ValidationMessages)
					{
						// Removes every occurrence of the validation marker text, leaving only the
						// message to show.
						var textMessageClean = textMessage.Replace(CValidationException.ValidationExceptionMessage, string.Empty);
						validationMessages.Add(textMessageClean);
					}
				}

				// Sits outside the inner try, so it runs after success and after a validation
				// failure alike. History serialization and scope persistence run only if building
				// the response succeeds.
				response = GetResponse(requestInfo,validationMessages, showValidationMessagesAsAlert);

				//Serialize history log
				HistoryLogManager.serialize();

				//Presist the scopes in use
				ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service.persistScopesInUse();
			}
			finally
			{
				//Unregister Cache.
				CCacheManager.OperationCache.PopState("CURRENT_CREDENTIAL");
				// Pops the credential pushed above along with the work item and process states,
				// then unregisters the cache, whether or not processing threw.
				CCacheManager.OperationCache.PopState("CURRENT_WORKITEM");
				CCacheManager.OperationCache.PopState("CURRENT_PROCESS");
				CCacheManager.UnregisterOperationCache();
			}

			log.LogReturnValue("ProcessRequest", response);
			return response;
		}

		private static AbstractResponseInfo GetResponse(RequestInfo requestInfo, List<string> validationMessages, bool showValidationMessagesAsAlert)
		{
			log.LogParameters("GetResponse", requestInfo);
			AbstractResponseInfo response = null;
			var builder = ResponseBuilderFactory.GetResponseBuilder(requestInfo, validationMessages, showValidationMessagesAsAlert);
			builder.Build();
			response = builder.ResponseInfo;
			log.LogReturnValue("GetResponse", response);
			return response;
		}

		private static RenderTrace log = new RenderTrace(typeof(JsonModelFacade));
	}

	internal class HistoryLogFacade : IHistoryLogFacade
	{
		public void Serialize()
		{
			HistoryLogManager.serialize();
		}
	}

	internal class OperationalCacheFacade : IOperationalCache
	{
		public void PushState(string key, object data)
		{
			CCacheManager.OperationCache.PushState(key, data);
		}
	}
}
