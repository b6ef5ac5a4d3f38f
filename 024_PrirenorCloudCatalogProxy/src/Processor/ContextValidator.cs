/*
 * Resolves names used in XPath lookups against catalog entities. Objects are looked up first on
 * the catalog server, then in the in-memory system metadata, then in the caller's pending
 * changeset objects. GetChildByName finds a named attribute- or fact-like child of an entity,
 * follows the entity's extendsFrom chain, and reports when the name is the entity's surrogate key.
 * GetRelatedEntity builds on it to turn that child into the Guid of the entity it references. The
 * server and the system metadata are created once in the constructor and shared by every call.
 */
using Newtonsoft.Json.Linq;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Processor;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Client.Processor.XPath;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;

namespace Prirenor.Cloud.Catalog.Proxy.Processor
{
    internal class ContextValidator : IContextValidator
    {
        /// <summary>
        /// Built by CatalogServerFactory, so it is local or remote depending on the configuration's
        /// on-premises flag.
        /// </summary>
        private readonly ICatalogServer _server;
        /// <summary>
        /// Fallback source for objects the server does not return, indexed both by Id and by parent
        /// Id.
        /// </summary>
        private readonly SystemObjects _systemMetadata;

        /// <summary>
        /// Type IDs compared with a child's TypeId in GetRelatedEntity to choose which JSON
        /// property holds the reference.
        /// </summary>
        private const int ATTRIBUTE_TYPE_ID = 487;
        private const int FACT_TYPE_ID = 51;
        private const int SCOPE_ATTRIBUTE_TYPE_ID = 101;
        private const int VIRTUAL_ATTRIBUTE_TYPE_ID = 2487;
        private const int VIRTUAL_FACT_TYPE_ID = 2051;

        /// <summary>
        /// The system metadata must be built first, because its ObjectDefinitionManager is handed
        /// to the server factory.
        /// </summary>
        public ContextValidator(CatalogProxyConfiguration configuration, ITagProcessor tagProcessor)
        {
            _systemMetadata = new SystemObjects(tagProcessor, configuration.SystemMetadata, configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion, null);
            _server = CatalogServerFactory.BuildCatalogServer(configuration, _systemMetadata.GetObjectDefinitionManager());
        }

        /// <summary>
        /// Delegates to the server; null means no entity with that name was found in the root.
        /// </summary>
        public Guid? GetEntityGuid(Guid root, string name)
        {
            return _server.GetEntityGuidByName(root, name);
        }

        /// <summary>
        /// Returns a finding with ElementFound set for a matching child, or a finding with
        /// IsSurrogateKey set when the name is the entity's surrogate key. Returns null when
        /// neither the entity nor any entity it extends yields a match. synchronizeContentAction is
        /// only carried through to the recursive call.
        /// </summary>
        public XPathFinding GetChildByName(Guid root, Guid? contextEntity, string name, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            Guid? guidChild = null;
            var contextObjects = new List<CatalogObject>();

            // Only children of these type names count as candidates, both from the server and from
            // the system metadata.
            List<string> types = new List<string> { "Attribute", "Fact", "ScopeAttributes", "ScopeItemDefinition", "VirtualAttribute", "VirtualFact" };

            if (contextEntity != null)
            {
                // Skipped when no context entity is given, which leaves contextObjects empty.
                contextObjects = _server.GetDirectChildrenByType(root, contextEntity.Value, types).ChildrenTree;
            }

            if (contextObjects.Any())
            {
                // The name match uses ==, so it is case-sensitive, and the first match wins.
                guidChild = contextObjects.FirstOrDefault(x => x.Name == name)?.Id;
            }

            if (contextEntity != null && guidChild == null)
            {
                // This fallback runs when the server had no matching child. On a miss, TryGetValue
                // sets contextObjects to null, hence the null check below.
                _systemMetadata.ObjectsByParentId.TryGetValue(contextEntity.Value, out contextObjects);

                if (contextObjects == null)
                {
                    contextObjects = new List<CatalogObject>();
                }
                else
                {
                    // The system metadata lists every child of the parent, so it is filtered to
                    // the same type names as the server query.
                    contextObjects = contextObjects.Where(x => types.Contains(x.Type)).ToList();
                }

                if (contextObjects.Any())
                {
                    guidChild = contextObjects.FirstOrDefault(x => x.Name == name)?.Id;
                }
            }

            if (guidChild != null)
            {
                return new XPathFinding()
                {
                    ElementFound = guidChild
                };
            }

            // No direct child matched, so load the context entity itself, trying the server, then
            // the system metadata, then the unsaved changeset objects.
            var contextObject = _server.GetObjectsByIds(root, new List<Guid> { contextEntity.Value }).FirstOrDefault();
            if (contextObject == null)
            {
                _systemMetadata.ObjectsById.TryGetValue(contextEntity.Value, out contextObject);
            }

            if (contextObject == null)
            {
                contextObject = changesetObjects.Find(x => x.Id == contextEntity.Value);
            }

            // An entity unknown to all three sources yields no finding.
            if (contextObject == null)
            {
                return null;
            }

            var contextObjectJson = contextObject.GetContentAsJson();
            // Unlike the child-name match, this comparison ignores case, so a name of ID matches a
            // surrogateKey of id.
            var surrogate = contextObjectJson.Get<string>("surrogateKey");
            if (surrogate != null && surrogate.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return new XPathFinding()
                {
                    IsSurrogateKey = true
                };
            }

            // An entity without extendsFrom ends the search with null.
            var contextExtended = contextObjectJson.Get<JsonObject>("extendsFrom");
            if (contextExtended == null)
            {
                return null;
            }

            // Recurse into the entity this one extends, so inherited children are found; each
            // level repeats the server, metadata and changeset lookups.
            var extendedId = Guid.Parse(contextExtended.Get<JsonObject>("baref")["ref"]);
            return GetChildByName(root, extendedId, name, synchronizeContentAction, changesetObjects);
        }

        /// <summary>
        /// Resolves the child named name under context and returns the Guid it references. Returns
        /// null when no child matches, when the child lacks its reference property, or when its
        /// TypeId is none of the five handled.
        /// </summary>
        public Guid? GetRelatedEntity(Guid root, Guid? context, string name, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            var childFinding = GetChildByName(root, context.Value, name, synchronizeContentAction, changesetObjects);

            if (childFinding == null || childFinding.ElementFound == null)
            {
                return null;
            }

            Guid? result = null;
            // ElementFound is null when the finding is a surrogate key; that case returned null
            // above, as a surrogate key has no related entity.
            var idElementLookfor = childFinding.ElementFound.Value;
            // Same three-source lookup as for the context entity: server, then system metadata,
            // then changeset objects.
            var child = _server.GetObjectsByIds(root, new List<Guid> { idElementLookfor }).FirstOrDefault();
            if (child == null)
            {
                _systemMetadata.ObjectsById.TryGetValue(idElementLookfor, out child);
            }

            // The content sync callback runs only when the child came from the server or the
            // system metadata; a child taken from the changeset objects is not passed to it.
            if (child == null)
            {
                child = changesetObjects.Find(x => x.Id == idElementLookfor);
            }
            else if (synchronizeContentAction != null)
            {
                // Passes the root's latest changeset ID from the server and a one-entry map of the
                // child's Id to the child.
                synchronizeContentAction(root, _server.GetLastChangeSetId(root), new Dictionary<Guid, CatalogObject> { { idElementLookfor, child } });
            }

            var childJson = child.GetContentAsJson();
            int? childType = child.TypeId;

            // Attribute, scope attribute and virtual attribute children read relatedEntity, while
            // fact and virtual fact children read rightEntity. In each case the reference is the
            // string under baref.ref, which Guid.Parse turns into the result, and a non-Guid
            // string makes it throw FormatException.
            if (childType == ATTRIBUTE_TYPE_ID)
            {
                var relatedEntityJson = childJson.Get<JsonObject>("relatedEntity");
                if (relatedEntityJson == null)
                {
                    return null;
                }

                var baref = relatedEntityJson.Get<JsonObject>("baref");
                result = Guid.Parse(baref["ref"]);
            }
            else if (childType == FACT_TYPE_ID)
            {
                var rightEntityJson = childJson.Get<JsonObject>("rightEntity");
                if (rightEntityJson == null)
                {
                    return null;
                }

                var baref = rightEntityJson.Get<JsonObject>("baref");
                result = Guid.Parse(baref["ref"]);
            }
            else if (childType == SCOPE_ATTRIBUTE_TYPE_ID)
            {
                var relatedEntityJson = childJson.Get<JsonObject>("relatedEntity");
                if (relatedEntityJson == null)
                {
                    return null;
                }

                var baref = relatedEntityJson.Get<JsonObject>("baref");
                result = Guid.Parse(baref["ref"]);
            }
            else if (childType == VIRTUAL_ATTRIBUTE_TYPE_ID)
            {
                var relatedEntityJson = childJson.Get<JsonObject>("relatedEntity");
                if (relatedEntityJson == null)
                {
                    return null;
                }

                var baref = relatedEntityJson.Get<JsonObject>("baref");
                result = Guid.Parse(baref["ref"]);
            }
            else if (childType == VIRTUAL_FACT_TYPE_ID)
            {
                var rightEntityJson = childJson.Get<JsonObject>("rightEntity");
                if (rightEntityJson == null)
                {
                    return null;
                }

                var baref = rightEntityJson.Get<JsonObject>("baref");
                result = Guid.Parse(baref["ref"]);
            }

            // Stays null for any TypeId other than the five handled above.
            return result;
        }
    }
}
