using System;
using PrireNor.PAL;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.Trace;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// Updates the data context of the current scope context
    /// </summary>
    internal class UpdateDataContextProcessor : ActionHandler
    {
        static RenderTrace log = new RenderTrace(typeof(UpdateDataContextProcessor));
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateDataContextProcessor()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Process Action: UpdateDataContext
        /// </summary>
        /// This processor checks the action, because AddFile and AddRelationWithData action need the DataContext
        /// equal to Ex/entity they need to modified it.
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {
            log.LogParameters("ProcessAction", requestInfo);
            
            ScopeContext context = requestInfo.RequestContext.CurrentScopeContext;
            // && binds tighter than ||, so ADDRELATIONWITHDATA takes this branch for any request
            // type, and the cast to RelationRequestInfo then requires that type.
            if ((requestInfo is RelationRequestInfo) && requestInfo.Action == Actions.ADDFILE || requestInfo.Action == Actions.ADDRELATIONWITHDATA)
            {
                EntityManager.Entities.BaseEntity entity = ((RelationRequestInfo)requestInfo).Entity;
                context.DataContext = entity;
            }
            else
            {
                //Restores the Data context Value
                context.DataContext = (IScopeable)context.CurrentScope;
            }

            log.LogReturnValue("ProcessAction", requestInfo);
            return requestInfo;
        }
        #endregion
    }
}
