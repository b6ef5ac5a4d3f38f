/*
 * Maps data of the stakeholders linked to the current user into the scope of a start form.
 * ProcessAction does this only for a StartScopeContext, and passes any other context through
 * unchanged. SetXpaths looks up the entity id of the requested process, lists the stakeholders
 * associated with the user, and maps an entity of each stakeholder into the current scope. Every
 * service is taken from the service locator when an instance is created.
 */
namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    using PrireNor.EntityManager.EntityManager.Entities;
    using PrireNor.EntityManager.EntityFacade;
    using PrireNor.PAL;
    using PrireNor.PAL.Util;
    using PrireNor.Render.JQuery.Model.Request;
    using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
    using PrireNor.Render.JQuery.Trace;
    using PrireNor.Web.Interfaces.ScopeMapping;
    using PrireNor.WFES.ProcessEngine;

    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    /// <summary>
    /// Maps the stakeholders of the current user into the start scope
    /// </summary>
    public partial class MappingStakeholdersProcessor : ActionHandler
    {
       private static RenderTrace log = new RenderTrace(typeof(NewCaseProcessor));

        private readonly IScopeManager _scopeManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeManager>.Service;
        private readonly IStakeHolderFacade _stakeHolderFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IStakeHolderFacade>.Service;
        private readonly IScopeMapping _scopeMapping = ServiceLocator.GlobalLazyComponentForLegacyCode<IScopeMapping>.Service;
        private readonly IProcessEngineManager _processEngineManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IProcessEngineManager>.Service;

        /// <summary>
        /// Process the action for this current request info.
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <returns>New request info image.</returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("MappingStakeholdersProcessor", new object[] { requestInfo });
            // The as cast yields null for any other context, and the check below then skips
            // mapping.
            StartScopeContext sfContext = requestInfo.RequestContext.CurrentScopeContext as StartScopeContext;

            if (sfContext != null)
            {
                this.SetXpaths(requestInfo, sfContext);
            }

            log.LogReturnValue("MappingStakeholdersProcessor", requestInfo);
            // Return the request info ok!
            return requestInfo;
        }

        /// <summary>
        /// Map the xpaths of the stakeholders associated to the current user
        /// </summary>
        /// <param name="requestInfo">Request info</param>
        /// <param name="sfContext">Scope context</param>
        private void SetXpaths(RequestInfo requestInfo, StartScopeContext sfContext)
        {
            // A direct cast, so this assumes a LoadStartFormRequestInfo; any other request type
            // throws InvalidCastException here.
            int idProcessEntity = this._processEngineManager.GetProcessEntityId(((LoadStartFormRequestInfo)requestInfo).IdProcess, requestInfo.Credential);
            // A user with no associated stakeholders gets no mapping, and the scope stays as it
            // is.
            var stakeholderAssociatedUserList = this._stakeHolderFacade.GetStakeHolderAssociatedUser(requestInfo.Credential.UserId);
            foreach (StakeholderAssociatedUser stakeholder in stakeholderAssociatedUserList)
            {
                // Only the first entity returned for each stakeholder is mapped, and the process
                // entity id tells the mapper which entity the scope belongs to.
                this._scopeMapping.MapXPaths(this.GetBaseEntity(stakeholder)[0], sfContext.CurrentScope, idProcessEntity);
            }
        }
    }
}
