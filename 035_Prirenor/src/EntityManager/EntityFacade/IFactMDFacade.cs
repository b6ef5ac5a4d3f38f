using Prirenor.BusinessEntities.Entities;
using System.Collections.Generic;
using System;

namespace PrireNor.EntityManager.EntityFacade
{
    /// <summary>
    /// Contract for reading and saving facts of an entity and the metadata of a single fact, looked
    /// up by its guid.
    /// </summary>
    public interface IFactMDFacade
    {
        /// <summary>
        /// Gets the facts by entity.
        /// </summary>
        /// <param name="idEntity">The unique identifier ent.</param>
        List<Fact> GetFactsByEntity(Guid idEntity);

        /// <summary>
        /// Saves the fact.
        /// </summary>
        /// <param name="fact">The fact.</param>
        void SaveFact(Fact fact);

        /// <summary>
        /// Gets the Fact metadata from his guid
        /// </summary>
        /// <param name="guidFact"></param>
        CFactMD GetFactMD(Guid guidFact);
        
    }
}
