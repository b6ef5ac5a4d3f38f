/*
 * Builds the AJAX response for actions run against an entity scope. The constructor captures the
 * entity and the current scope from the scope context. BuildContext passes that scope context on
 * in an EntityResponseContext. BuildValue picks one of three results: add-relation data, user-save
 * data that uses the request's user surrogate key, or the entity id together with the entity's
 * surrogate key and the scope id. BuildContext and BuildValue write into the ResponseValueInfo, so
 * BuildResponseInfo must run first.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.Render.JQuery.ExceptionManagement;
using PrireNor.Render.JQuery.Model.Controls;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Response.Context;
using PrireNor.Render.JQuery.Trace;
using PrireNor.Render.JQuery.Model.Response.Ajax;

namespace PrireNor.Render.JQuery.Model.Response
{
    internal class ProcessEntityResponseBuilder : AjaxResponseBuilder
    {
        private static RenderTrace _log = new RenderTrace(typeof(RefreshFormResponseBuilder));

        private CEntity _entity;
        private IScopeable _scope;

        #region Attributes - Properties

        protected CEntity Entity
        {
            get
            {
                return _entity;
            }
        }

        protected IScopeable Scope
        {
            get
            {
                return _scope;
            }
        }

        #endregion

        #region Constructor

        public ProcessEntityResponseBuilder(Request.RequestInfo requestInfo)
            : base(requestInfo)
        {
            // The cast throws InvalidCastException when the current scope context is not an
            // EntityScopeContext.
            _entity = ((EntityScopeContext)requestInfo.RequestContext.CurrentScopeContext).Entity;
            _scope = requestInfo.RequestContext.CurrentScopeContext.CurrentScope;
        }

        #endregion

        #region Implementation ResponseBuilder

        protected override void BuildContext()
        {
            _log.LogParameters("BuildResponseContext");
            EntityResponseContext rc = new EntityResponseContext();

            // Only ScopeContext is set here; the context's IdEntity and IdScope keep their default
            // of zero.
            rc.ScopeContext = RequestInfo.RequestContext.CurrentScopeContext;

            ResponseInfo.ResponseContext = rc;
        }

        protected override void BuildResponseInfo()
        {
            _log.LogParameters("BuildResponseInfo");
            ResponseInfo = new ResponseValueInfo();
        }

        protected override void BuildValue()
        {
            ProcessEntityResponseVO responseVO;

            // This branch needs both a RelationRequestInfo and one of the two add-relation
            // actions. A relation request with any other action falls through to the later
            // branches.
            if (RequestInfo is PrireNor.Render.JQuery.Model.Request.RelationRequestInfo && (RequestInfo.Action == Actions.ADDRELATION || RequestInfo.Action == Actions.ADDRELATIONWITHDATA))
            {
                // Assigning to a ProcessEntityResponseVO variable requires
                // AddRelationEntityResponseVO to derive from it, so the shared Action assignment
                // below also applies to it.
                responseVO = new AddRelationEntityResponseVO();
                ((AddRelationEntityResponseVO)responseVO).IdEntityContext = Convert.ToInt32(((PrireNor.Render.JQuery.Model.Request.RelationRequestInfo)RequestInfo).Entity.id);
            }
            else if (RequestInfo.Action == Actions.SAVEUSER || RequestInfo.Action == Actions.SAVEUSERPREFERENCES)
            {
                responseVO = new ProcessEntityResponseVO();

                responseVO.IdEntity = Entity.Id;

                // User saves take the surrogate key from the request rather than from the entity.
                responseVO.IdSurrogateKeyValue = RequestInfo.UserSurrogateKeyValue;
            }
            else
            {
                responseVO = new ProcessEntityResponseVO();

                responseVO.IdEntity = Entity.Id;

                // A null surrogate key leaves IdSurrogateKeyValue at 0. Otherwise Convert.ToInt32
                // converts it, and a value outside the int range throws OverflowException.
                if (Entity.SurrogateKeyValue != null)
                {
                    responseVO.IdSurrogateKeyValue = Convert.ToInt32(Entity.SurrogateKeyValue);
                }

                if (RequestInfo.RequestContext.CurrentScopeContext is EntityScopeContext)
                {
                    // The scope id is read from the request context's current scope, not from the
                    // _scope field captured in the constructor.
                    responseVO.IdScope = RequestInfo.RequestContext.CurrentScopeContext.CurrentScope.Id;
                }
            }

            // Set after all branches so every variant carries the request action.
            responseVO.Action = RequestInfo.Action;

            ((ResponseValueInfo)ResponseInfo).Value = responseVO;
        }

        #endregion
    }
}
