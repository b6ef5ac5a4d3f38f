/*
 * Maps an entity id to related-attribute names keyed by fact.
 */
using System.Collections.Generic;

namespace PrireNor.EntityManager.Entities
{
    public interface INonGeneratedEntityMetaDataBuilder
    {
        Dictionary<string, string> BuildFactOwnerAttributes(int idEnt);
    }
}
