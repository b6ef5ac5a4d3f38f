/*
 * Serializable base response context holding a data change set number and the scope context. Its
 * GetApi wraps the context's current scope in an InitialScopeAPI, and subclasses may override it.
 */
using System;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.WFES;

namespace PrireNor.Render.JQuery.Model.Response.Context
{
    [Serializable]
    public class ResponseContext
    {
        #region properties

        public int DataChangeSet { get; set; }

        private ScopeContext _scopeContext;
        public ScopeContext ScopeContext
        {
            get
            {
                return _scopeContext;
            }
            set
            {
                _scopeContext = value;
            }
        }

        #endregion
        public virtual ICAPIWorkItem GetApi(ICredential credential)
        {
            // Throws NullReferenceException when ScopeContext was never set.
            return new InitialScopeAPI(credential, ScopeContext.CurrentScope);
        }
    }
}
