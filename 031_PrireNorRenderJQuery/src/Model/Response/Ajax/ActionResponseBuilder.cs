/*
 * Turns an AJAX action request into a ResponseValueInfo whose Value is a small result object. The
 * inherited Build runs BuildResponseInfo, then BuildContext, then BuildValue, so each step can
 * rely on the one before it. BuildContext copies the request's current scope context into the
 * response. BuildValue picks the result type from the request's runtime type and action. For
 * actions other than relations and case creation, it also asks the work-item history for a
 * changeset count.
 */
using System;
using PrireNor.Render.JQuery.Model.Request;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.Forms;
using Prirenor.Trace;
using PrireNor.Defs.WFES;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.Response.Ajax
{
	/// <summary> 
	/// This class is used to build an ResponseValueInfo with all 
	/// attributes configured for it
	/// </summary>
	internal class ActionResponseBuilder : AjaxResponseBuilder
    {
		private static PrireNor.Render.JQuery.Trace.RenderTrace _log = new PrireNor.Render.JQuery.Trace.RenderTrace(typeof(ActionResponseBuilder));

        /// <summary> 
        /// Constructor.
        /// </summary>
        /// <param name="requestInfo"></param>
        public ActionResponseBuilder(RequestInfo requestInfo)
			: base(requestInfo)
		{
		}

		/// <summary>
		/// Build the response context
		/// </summary>
		protected override void BuildContext()
		{
			_log.LogParameters("BuildResponseContext");
            // This runs after BuildResponseInfo, so ResponseInfo already exists. The response
            // carries the same scope-context instance as the request.
            var scopeContext = RequestInfo.RequestContext.CurrentScopeContext;
            ResponseInfo.ResponseContext.ScopeContext = scopeContext;
		}

		/// <summary> 
		/// Build the Response Value
		/// </summary>
		protected override void BuildResponseInfo()
		{
			_log.LogParameters("BuildResponseInfo");
			this.ResponseInfo = new ResponseValueInfo();
		}

		/// <summary> 
		/// Build the Response Value
		/// </summary>
		protected override void BuildValue()
		{
			ResponseContextVO value = null;
			// Both tests must hold. A RelationRequestInfo with any action other than ADDRELATION
			// takes the generic ProcessCaseResponseVO path.
			if (this.RequestInfo is PrireNor.Render.JQuery.Model.Request.RelationRequestInfo && this.RequestInfo.Action == Actions.ADDRELATION)
			{
				value = new AddRelationResponseVO();
				((AddRelationResponseVO)value).IdEntityContext = Convert.ToInt32(((RelationRequestInfo)this.RequestInfo).Entity.id);
			}
			else
			{
				ProcessCaseResponseVO responseVo = new ProcessCaseResponseVO();
				responseVo.Action = this.RequestInfo.Action;

				// IdEntity is set only when the data context is a BaseEntity. Otherwise it keeps
				// its default value.
				if (this.RequestInfo.RequestContext.CurrentScopeContext.DataContext is BaseEntity)
				{
					responseVo.IdEntity = Convert.ToInt32(((BaseEntity)this.RequestInfo.RequestContext.CurrentScopeContext.DataContext).getId());
				}

				// The scope id is returned only for a StartScopeContext. Other scope contexts
				// leave IdScope unset.
				if (this.RequestInfo.RequestContext.CurrentScopeContext is PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.StartScopeContext)
				{
					responseVo.IdScope = this.RequestInfo.RequestContext.CurrentScopeContext.CurrentScope.Id;
				}
                
                
                // Case creation reports the new case id and number instead of a changeset.
                if (this.RequestInfo is PrireNor.Render.JQuery.Model.Request.CreateCaseRequestInfo)
				{
					PrireNor.Render.JQuery.Model.Request.CreateCaseRequestInfo createRequestInfo = (PrireNor.Render.JQuery.Model.Request.CreateCaseRequestInfo)this.RequestInfo;
					responseVo.IdCase = createRequestInfo.IdCase;
					responseVo.CaseNumber = createRequestInfo.CaseNumber;
				}
				else
				{
					// Req. 30650 - Get data changeset from the action just executed
					var changeSetValue = GetDataChangeSet();
					// A null result, including any lookup that threw, leaves DataChangeset
					// unassigned.
					if (changeSetValue.HasValue) responseVo.DataChangeset = changeSetValue.Value;
				}

				value = responseVo;
			}
			((ResponseValueInfo)this.ResponseInfo).Value = value;
		}

        /// <summary>
        /// Us´sed to get the data changeset associated with the last action executed
        /// Req. 30650
        /// </summary>
        /// <returns>return the changeset identify</returns>
        private int? GetDataChangeSet()
        {
            try
            {
                // Each of these steps can throw, for example when the workitem is not a
                // CWorkItemVO. The catch below turns any exception into a null result.
                var idCase = RequestInfo.RequestContext.CurrentScopeContext.CurrentScope.IdCase;
                var workItem = (CWorkItemVO) RequestInfo.RequestContext.CurrentScopeContext.Workitem;
                var specificFormService = ServiceLocator.GlobalLazyComponentForLegacyCode<ISpecificFormService>
                    .Service;
                // The result is the number of actions in the history log for this credential, case
                // and work item id.
                var actionsCount = specificFormService.GetActionsCountFromWorkItemHistoryLog(
                    RequestInfo.Credential,
                    idCase,
                    (int)workItem.Id);

                return actionsCount;
            }
            catch 
            {
                //Don't do anything.
            }
            return null;
        }
    }
}
