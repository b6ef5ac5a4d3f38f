/*
 * Declares the contract for entity authorization: whether a page cache holds a case scope, and
 * whether a credential may run an action on an entity.
 */
using Prirenor.Metadata;
using PrireNor.Defs;
using PrireNor.Render.JQuery.Model;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using PrireNor.Render.JQuery.View;

namespace PrireNor.Render.JQuery.Authorization
{
    /// <summary>
    /// Provides entity authorization services
    /// </summary>
    public interface IEntityAuthorizationManager
    {
        bool IsCaseContext(PageCache caseContext);
        bool VerifyAuthorizationBy(Actions action, EntityScopeContext EntityInfo, PageCache scopeContext, ICredential userCredential);
    }
}
