/*
 * Returns plan data only after checking that the caller may see the case behind it. Both lookups
 * go through the injected plan manager. Parent case info is checked against its own case id. A
 * plan is checked through its parent work item, whose guid is resolved to a case id; with no
 * parent work item or no matching case, no check runs.
 */
using System;
using System.Net;
using System.Web.Http;
using Prirenor.Injection;
using PrireNor.Web.Services.Rest.CaseHandler.Facade;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.Plans
{
	using Prirenor.Injection.Attributes;

	using PrireNor.Defs;
	using PrireNor.Web.Interfaces.Plans;
    using PrireNor.Web.Interfaces.Plans.Model;
	using PrireNor.WFES.DA;

	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
	public class PlansHandler : IPlansHandler
	{
		private readonly IPlanManager _planManager;

		public PlansHandler(IPlanManager planManager)
		{
			_planManager = planManager;
		}

		public virtual ParentCaseInfo GetFirstParentCaseInfo(Guid idPlan, ICredential credential)
		{
			var info = _planManager.GetFirstParentCaseInfo(idPlan);
			// A null result skips the check and is returned to the caller as is.
			if (info != null)
			{
				ValidateAccess(info.IdCase, credential);
			}
			return info;
		}

		public Plan GetPlan(Guid idPlan, ICredential credential)
		{
			var plan = _planManager.GetPlan(idPlan);
			if (plan.ParentWorkItem.HasValue)
			{
				var caseId = new CWorkItemManagerDA().GetIdCaseFromWorkitemGuid(plan.ParentWorkItem.Value);

				if (caseId != null)
				{
					ValidateAccess(caseId.Value, credential);
				}
			}

			return plan;
		}

		private void ValidateAccess(int idCase, ICredential credential)
		{
			// The case handler is fetched from the global service locator on each call; a denied
			// check ends the request with 403 Forbidden.
			if (!ServiceLocator.GlobalLazyComponentForLegacyCode<ICaseHandlerFacade>.Service.HasAccessToCase(credential, idCase))
			{
				throw new HttpResponseException(HttpStatusCode.Forbidden);
			}
		}
	}
}
