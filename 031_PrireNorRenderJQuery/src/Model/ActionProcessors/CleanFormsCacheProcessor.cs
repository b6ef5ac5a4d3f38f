/*
 * On a save action in an entity scope, finds the forms that the catalog reports as referencing the
 * saved entity and clears two caches for each form. ProcessAction acts only when the current scope
 * context is an EntityScopeContext, the action is SAVE and the entity GUID is not empty. The
 * reference lookup yields form IDs. For each ID, CleanFormCache drops the form's render cache and
 * a local cache entry keyed by that ID. The request is returned unchanged in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using static Prirenor.DataServices.DataContext;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using PrireNor.Cache;
using PrireNor.Render.JQuery.Model.Request;
using PrireNor.Render.JQuery.Model.Request.Context.ScopeContext;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Render.JQuery.Model.ActionProcessors
{
    /// <summary>
    /// When a entity instance is saved it removes all the cache
    /// associated with the forms, of the entity that save
    /// </summary>
    class CleanFormsCacheProcessor : ActionHandler
    {
        protected override RequestInfo ProcessAction(RequestInfo requestInfo)
        {

            var scopeContext = requestInfo.RequestContext.CurrentScopeContext as EntityScopeContext;
            if (scopeContext != null && requestInfo.Action == Actions.SAVE)
            {
                var guidEntity = scopeContext.GuidEntity;
                if (scopeContext.GuidEntity != Guid.Empty)
                {
                    // ToList enumerates the filtered references into a list before the per-form
                    // cleanup starts.
                    GetFormsWithReferencesToEntity(guidEntity).ToList().ForEach(
                        id =>
                        {
                            CleanFormCache(id);
                        });                    
                }
            }
            return requestInfo;
        }

        private static IEnumerable<Guid> GetFormsWithReferencesToEntity(Guid guidEntity)
        {
            // Keeps only references whose type is a form and projects them to their IDs, so other
            // referencing object types are ignored.
            return  ServiceLocator.GlobalLazyComponentForLegacyCode<ICatalogQLClientServices>.Service.GetSourceObjectReferences(guidEntity).Where(co => co.Type == Objects.Form)
                                .Select(co => co.Id);
        }

        private static void CleanFormCache(Guid id)
        {
            BARenderCache.DeleteRenderCache(id);
            // The local cache entry is addressed by the ID's hyphenated string in upper case.
            CCacheManager.GlobalCache.RemoveLocalCache("RJQF",id.ToString().ToUpper());
        }
    }
}
