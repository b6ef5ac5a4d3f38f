/*
 * Declares lookups that return collections as entity facts, found by user, by entity guid from a
 * cache, by id, or by inheritance.
 */
using System;
using System.Collections.Generic;

using PrireNor.Web.Interfaces.Facts.Model;

namespace PrireNor.Web.Interfaces.Collections
{
    public interface ICollections
    {
        IEnumerable<EntityFact> GetCollections(int userId);
        IEnumerable<EntityFact> GetCollectionsFromCache(Guid guidEntity);
        EntityFact GetCollectionById(Guid id);
        /// <summary>
        /// The candidate list is passed in as an argument.
        /// </summary>
        List<EntityFact> GetHeritageEntitiesId(int idEntity, List<EntityFact> collectionExtendEntity);
    }
}
