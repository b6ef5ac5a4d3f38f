/*
 * Builds the AJAX response for actions run against a process case. The constructor takes the case
 * process from the request's scope context. BuildResponseInfo creates a ResponseValueInfo.
 * BuildContext and BuildValue both write into that ResponseValueInfo, so they rely on
 * BuildResponseInfo having run first. BuildContext attaches the case and work item ids, and
 * BuildValue stores either an add-relation result or the case id, each tagged with the request
 * action.
 */
using System;
using PrireNor.EntityManager.Entities;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.WFES;
using Prirenor.Diagnostics.Collector;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    internal class ProcessCaseResponseBuilder : AjaxResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(RefreshFormResponseBuilder));

        private CProcess _cprocess;

        #region Attributes - Properties

        protected CProcess Process
        {
            get
            {
                return _cprocess;
            }
        }

        #endregion

        #region Constructor

        public ProcessCaseResponseBuilder(RequestInfo requestInfo)
            : base(requestInfo)
        {
            // The cast throws InvalidCastException if the current scope context is not a
            // CaseScopeContext, so this builder fits only case scopes.
            _cprocess = ((CaseScopeContext)requestInfo.RequestContext.CurrentScopeContext).Process;
        }

        #endregion

        #region Implementation ResponseBuilder

        protected override void BuildContext()
        {
            _log.LogParameters("BuildResponseContext");
            ProcessResponseContext rc = new ProcessResponseContext();

            // The case id comes from the process captured in the constructor, not from the scope
            // context's own IdCase.
            rc.IdCase = Process.Id;

            // The work item id is copied only when the scope context has one, leaving IdWorkItem
            // null so that ProcessResponseContext.GetApi would throw on it.
            if (((CaseScopeContext)RequestInfo.RequestContext.CurrentScopeContext).IdWorkItem.HasValue)
            {
                rc.IdWorkItem = ((CaseScopeContext)RequestInfo.RequestContext.CurrentScopeContext).IdWorkItem.Value;
            }

            ResponseInfo.ResponseContext = rc;
        }

        protected override void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            ResponseInfo = new ResponseValueInfo();
        }

        protected override void BuildValue()
        {
            ResponseContextVO responseVO;

            if (RequestInfo.RequestContext is RelationContext && RequestInfo.Action == Actions.ADDRELATION || RequestInfo.Action == Actions.ADDRELATIONWITHDATA)
            {
                // The relation entity id is converted with Convert.ToInt32 and becomes the
                // add-relation result's context entity id. The cast to RelationRequestInfo throws
                // if the request is of another type.
                responseVO = new AddRelationResponseVO();
                ((AddRelationResponseVO)responseVO).IdEntityContext = Convert.ToInt32(((RelationRequestInfo)RequestInfo).Entity.id);
            }
            else
            {
                responseVO = new ProcessCaseResponseVO();
                ((ProcessCaseResponseVO)responseVO).IdCase = Process.Id;
            }
            // Set once after the branches through the base type, so either value object carries
            // the request action.
            responseVO.Action = RequestInfo.Action;

            ((ResponseValueInfo)ResponseInfo).Value = responseVO;
        }

        #endregion
    }
}
