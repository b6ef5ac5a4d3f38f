using System;
using System.Collections.Generic;
using Prirenor.Metadata.Entities;

namespace Prirenor.Metadata.Cache.Entities
{
    /// <summary>
    /// Entities of the catalog with their attributes and facts, read through a cache. The
    /// "WithVirtual" lookups include the virtual members of an entity.
    /// </summary>
    public interface IEntityCache
    {
        /// <summary>
        /// The entity with that id; null when there is none.
        /// </summary>
        Entity GetEntity(Guid entityId);

        Entity GetEntityWithVirtual(Guid entityId);

        /// <summary>
        /// Every entity of the catalog by its catalog name.
        /// </summary>
        IReadOnlyDictionary<string, Entity> GetAllEntitiesByName();

        /// <summary>
        /// The attribute with that id; null when there is none.
        /// </summary>
        Attrib GetAttribute(Guid attributeId);

        /// <summary>
        /// The attribute of the entity with that name; null when the entity has none.
        /// </summary>
        Attrib GetAttributeWithVirtual(Guid entityId, string attributeName);

        /// <summary>
        /// The fact of the entity with that name; null when the entity has none.
        /// </summary>
        Fact GetFactWithVirtual(Guid entityId, string factName);

        /// <summary>
        /// The attributes of the entity (013's TagFactory walks them by catalog name).
        /// </summary>
        IEnumerable<Attrib> GetAttributes(Guid entityId);

        /// <summary>
        /// The facts the entity owns (013's TagFactory walks them by catalog name).
        /// </summary>
        IEnumerable<Fact> GetFacts(Guid entityId);
    }
}
