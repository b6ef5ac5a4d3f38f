using System;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Wrapper on top of EntityManagerUtil
    /// </summary>
    internal interface IEntityManagerUtilFacade
    {
        /// <summary>
        /// Returns the EntityId of the entity related in the xpath by a Fact relation
        /// </summary>
        /// <param name="entityId">The source entity Id</param>
        /// <param name="xpath">The entity attribute xpath. ex: Entity.RelatedEntity.Attribute</param>
        /// <returns>The related entity Id of the relation in the xpath</returns>
        int GetFactRelatedEntityID(int entityId, string xpath);

        /// <summary>
        /// Gets a Entity's Id from its Guid
        /// </summary>
        int GetEntityIDFromGuid(string stringGuid);
    }
}
