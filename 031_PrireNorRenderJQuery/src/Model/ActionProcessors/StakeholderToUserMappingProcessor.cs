/*
 * On a user save or user-preferences save, links the saved user entity to its stakeholder through
 * the stakeholder helper. Other actions return the request unchanged.
 */
using Prirenor.MD.Services.Organizations;
using Prirenor.Injection;
using System;
using PrireNor.Render.JQuery.Model.Request;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
	class StakeholderToUserMappingProcessor : ActionHandler


	{

		internal StakeholderToUserMappingProcessor()
		{
		}

		protected override RequestInfo ProcessAction(RequestInfo requestInfo)
		{
			if (requestInfo.Action == Actions.SAVEUSER || requestInfo.Action == Actions.SAVEUSERPREFERENCES)

			{
				// No scope-type check is made here; the base entity is read from whatever scope
				// context is current.
				var idEntity = requestInfo.RequestContext.CurrentScopeContext.CurrentScope.getBaseEntity(true).getId();

				ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeholderHelper>.Service.LinkUserToStakeholder(Convert.ToInt32(idEntity));
			}

			return requestInfo;
		}
	}
}
