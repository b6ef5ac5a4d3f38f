/*
 * Abstract serializable base for response value objects, giving each one the request action it
 * answers. ProcessCaseResponseVO derives from it, and ResponseContextVOFactory returns it.
 */
using System;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Model.Request.Context;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.Response
{
    [Serializable]
    public abstract class ResponseContextVO
    {
        private Actions _action;
        public Actions Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }
    }
}
