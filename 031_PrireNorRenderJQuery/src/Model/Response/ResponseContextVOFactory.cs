/*
 * Maps a request context to a response value object. A case scope context yields a
 * ProcessCaseResponseVO holding the case id; every other context yields null, which
 * ValidationResponseBuilder stores as is.
 */
using PrireNor.Render.JQuery.Model.Request.Context;

namespace PrireNor.Render.JQuery.Model.Response {
    public class ResponseContextVOFactory {
        public static ResponseContextVO GetResponseContextVO(PrireNor.Render.JQuery.Model.Request.Context.RequestContext requestContext)
        {
            ResponseContextVO responseVO = null;

            if (requestContext.CurrentScopeContext is PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.CaseScopeContext)
            {
                // IdCase.Value throws InvalidOperationException when the case scope context has no
                // case id.
                responseVO = new ProcessCaseResponseVO();
                ((ProcessCaseResponseVO)responseVO).IdCase = ((PrireNor.Render.JQuery.Model.Request.Context.ScopeContext.CaseScopeContext)requestContext.CurrentScopeContext).IdCase.Value;
            }
            return responseVO;

        }
    }
}
