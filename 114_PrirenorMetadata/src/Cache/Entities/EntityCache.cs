/*
 * Every lookup goes to the cache manager under the ENTITYCACHE prefix, with a key made of a letter
 * code and an id; the metadata manager is asked only when that key misses. The WithVirtual lookups
 * walk the ExtendsFrom chain through GetEntity and search each entity's cached attributes or facts
 * in turn, so they reuse and fill the same per-entity entries as the direct methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Cache.Entities
{
    /// <summary>
    /// The catalog's entities, attributes and facts (an entity's attributes and facts are its children)
    /// through the metadata manager, each kept in the cache once read. The members of an entity it
    /// extends (ExtendsFrom) are its virtual members.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class EntityCache : IEntityCache
    {
        private const string Prefix = "ENTITYCACHE";

        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        public EntityCache(IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        public Entity GetEntity(Guid entityId)
        {
            // The keys are E for an entity, A for an attribute, AS for an entity's attributes, FS
            // for its facts and ALL for the name map. AS plus an id never equals A plus an id,
            // because a Guid's text never starts with S.
            return _cacheManager.Get(Prefix, "E" + entityId, () => _metadataManager.GetById<Entity>(entityId));
        }

        public Entity GetEntityWithVirtual(Guid entityId)
        {
            return GetEntity(entityId);
        }

        public IReadOnlyDictionary<string, Entity> GetAllEntitiesByName()
        {
            // Names are compared ignoring case, so two entities whose CatalogName differs only in
            // case make ToDictionary throw ArgumentException.
            return _cacheManager.Get<IReadOnlyDictionary<string, Entity>>(Prefix, "ALL",
                () => _metadataManager.GetAll<Entity>(LoadType.FullLoad).ToDictionary(entity => entity.CatalogName, StringComparer.OrdinalIgnoreCase));
        }

        public Attrib GetAttribute(Guid attributeId)
        {
            return _cacheManager.Get(Prefix, "A" + attributeId, () => _metadataManager.GetById<Attrib>(attributeId));
        }

        public Attrib GetAttributeWithVirtual(Guid entityId, string attributeName)
        {
            // Searches the nearest entity first and the first match wins, so an entity's own
            // attribute hides an extended one of the same name; returns null when none matches.
            return WithExtended(entityId).SelectMany(GetAttributes).FirstOrDefault(attrib => Named(attrib.CatalogName, attributeName));
        }

        public Fact GetFactWithVirtual(Guid entityId, string factName)
        {
            return WithExtended(entityId).SelectMany(GetFacts).FirstOrDefault(fact => Named(fact.CatalogName, factName));
        }

        public IEnumerable<Attrib> GetAttributes(Guid entityId)
        {
            return _cacheManager.Get(Prefix, "AS" + entityId, () => _metadataManager.GetByParentId<Attrib>(entityId));
        }

        public IEnumerable<Fact> GetFacts(Guid entityId)
        {
            return _cacheManager.Get(Prefix, "FS" + entityId, () => _metadataManager.GetByParentId<Fact>(entityId));
        }

        /// <summary>The entity and those it extends, nearest first.</summary>
        private IEnumerable<Guid> WithExtended(Guid entityId)
        {
            var seen = new HashSet<Guid>();
            // The set stops a loop in the chain: if A extends B and B extends A, it yields A, then
            // B, and ends. It also ends on an entity that cannot be loaded or on a null
            // ExtendsFrom. Being lazy, it loads no entity beyond the one that matched.
            for (Guid? id = entityId; id.HasValue && seen.Add(id.Value); id = GetEntity(id.Value)?.ExtendsFrom)
            {
                yield return id.Value;
            }
        }

        private static bool Named(string name, string wanted)
        {
            return string.Equals(name, wanted, StringComparison.OrdinalIgnoreCase);
        }
    }
}
