using PrireNor.WFES.Util.MapInfoService.Model;
using PrireNor.PAL;
using System;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Gives access to entity metadata through xpaths, guids or ids.
    /// </summary>
    public interface IEntityManagerFacade
    {
        Entity GetEntityFromPath(string xpath);

        /// <summary>
        /// Resolves the xpath starting from the entity with the given guid.
        /// </summary>
        Entity GetEntityFromPath(string xpath, Guid entityGuid);

        /// <summary>
        /// Returns the records of the entity that match the where clause.
        /// </summary>
        Entity[] GetEntityList(Entity entity, string whereClausule);

        Model.Attribute GetAttribute(Entity entity, string sXPath);

        /// <summary>
        /// addRelation tells whether to also add a relation for the uploaded file.
        /// </summary>
        void SetFileUploadDataToScope(IScopeable scope, string xpath, sbyte[] data, string filename, bool addRelation);

        /// <summary>
        /// Loads an entity from BAEntities
        /// </summary>
        /// <param name="entityGuid">Entity Global Id</param>
        /// <returns>The requested Entity</returns>
        Entity GetEntityFromGuid(Guid entityGuid);

        /// <summary>
        /// Loads an entity from BAEntities
        /// </summary>
        /// <param name="entityId">id</param>
        /// <returns>The requested Entity</returns>
        Entity GetEntityFromId(int entityId);

        /// <summary>
        /// Tells whether the xpath names an attribute that lives on the entity itself.
        /// </summary>
        bool IsDirectAttribute(Entity entity, string xpath);
    }
}
