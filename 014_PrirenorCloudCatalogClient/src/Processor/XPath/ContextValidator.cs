/*
 * Answers name lookups for XPath evaluation by delegating to the per-root client cache, passing
 * through the synchronization callback and changeset objects that the cache may use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;

namespace Prirenor.Cloud.Catalog.Client.Processor.XPath
{
    internal class ContextValidator : IContextValidator
    {
        private readonly ICatalogClientCache _cache;

        public ContextValidator(ICatalogClientCache clientCache)
        {
            _cache = clientCache;
        }

        [ExcludeFromCodeCoverage] //this constructor is only for create mock in unit test
        internal ContextValidator()
        {
        }

        public Guid? GetEntityGuid(Guid root, string name)
        {
            var rootCache = _cache.GetCache(root);
            return rootCache.GetEntityGuidByName(name);
        }
            

        public XPathFinding GetChildByName(Guid root, Guid? contextEntity, string name,
            Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            var rootCache = _cache.GetCache(root);
            // contextEntity must have a value; a null context throws InvalidOperationException at
            // .Value before the cache is asked.
            return rootCache.GetChildElementByName(root, contextEntity.Value, name, synchronizeContentAction, changesetObjects);
        }

        public Guid? GetRelatedEntity(Guid root, Guid? context, string name,
            Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            var rootCache = _cache.GetCache(root);

            // Resolves in two steps: find the child element by name under the context, then ask
            // the cache for the entity related to that element, passing the same callback and
            // changeset to both calls; a null context throws here as in GetChildByName.
            var objectParent = rootCache.GetChildElementByName(root,context.Value, name, synchronizeContentAction, changesetObjects);

            // A surrogate key finding has no ElementFound and no related entity.
            if (objectParent == null || objectParent.ElementFound == null)
            {
                return null;
            }

            return rootCache.GetRelatedEntityForObject(root, objectParent.ElementFound.Value, synchronizeContentAction, changesetObjects);
        }
    }
}
