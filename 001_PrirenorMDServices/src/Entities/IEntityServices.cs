using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Entities;
using Attribute = Prirenor.MD.BusinessEntities.Entities.Attribute;

namespace Prirenor.MD.Services.Entities
{
    /// <summary>
    /// Entity CRUD plus queries by entity kind, by name and by relations.
    /// </summary>
    public interface IEntityServices : ICrudServices<Entity>
    {
        /// <summary>
        /// Returns only entities of the parametric kind.
        /// </summary>
        List<Entity> GetAllParametric();

        /// <summary>
        /// Returns only entities of the administrable kind.
        /// </summary>
        List<Entity> GetAllAdministrable();

        /// <summary>
        /// Returns only entities of the master kind.
        /// </summary>
        List<Entity> GetAllMaster();

        /// <summary>
        /// Loads several entities in one call from a list of their unique ids.
        /// </summary>
        List<Entity> GetEntitiesByIds(List<Guid> guids);

        /// <summary>
        /// Takes and returns integer ids, not Guids.
        /// </summary>
        int GetProcessEntityForScopeDef(int idScopeDef);

        /// <summary>
        /// Get an entity by name attribute
        /// </summary>
        Entity GetByEntityName(string entityName);

        /// <summary>
        /// Returns the attributes of an entity given its id.
        /// </summary>
        /// <param name="entityId">The id of the entity whose attributes are to be loaded.</param>
        /// <returns>List of attributes.</returns>
        List<Attribute> GetAttributesByEntityId(Guid entityId);

        /// <summary>
        /// Returns the facts of an entity given its id.
        /// </summary>
        /// <param name="idEntity">The entity reference.</param>
        /// <returns>List of facts.</returns>
        List<Fact> GetFactsByEntityId(Guid idEntity);

        /// <summary>
        /// Same as the one-argument overload, restricted to one relation type.
        /// </summary>
        List<Fact> GetFactsByEntityId(Guid idEntity, PrireNor.BusinessEntities.Entities.FactRelationType relationType);

        /// <summary>
        /// Returns facts linking the left and right entities with the given relation type.
        /// </summary>
        List<Fact> GetFactsByEntity(Guid idLeftEntity, Guid idRightEntity, PrireNor.BusinessEntities.Entities.FactRelationType relationType);

        /// <summary>
        /// Tells whether the attribute with this unique id is an ECM attribute.
        /// </summary>
        bool IsEcmAttribute(Guid guidAttrib);

        /// <summary>
        /// Returns the attribute an xpath of the entity names (facts followed by dots, then the
        /// attribute), or null when a step is not found. (042 QueryFormsManager.)
        /// </summary>
        Prirenor.BusinessEntities.Entities.Attribute GetAttributeFromXpath(string xpath, int entityId);
    }
}
