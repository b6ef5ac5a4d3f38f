using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Entities;
using PrireNor.Web.Interfaces.Entities.Model;

namespace PrireNor.Web.Interfaces.PAL
{
    /// <summary>
    /// Defines the behaviour of the PAL IBaseEntity utility service
    /// </summary>
    public interface IBACEntityManagerUtilServices
    {
        /// <summary>
        /// Returns a list, so one set of template data can yield several base entities.
        /// </summary>
        List<PrireNor.PAL.IBaseEntity> GetBaseEntity(EntityTemplateData templateData);
        string GetEntityName(System.Guid entityId);
        EDataType GetAttribType(System.Guid entityId, string sAttPath);
        Model.AttributeVO GetAttribByXPath(System.Guid entityId, string sAttPath);
        /// <summary>
        /// The entity that holds the last attribute of the xpath, reached from the entity through the
        /// relations and facts the xpath names before it.
        /// </summary>
        Model.QueryEntityVO GetQueryEntityById(int entityId, string xpath);
        /// <summary>
        /// The name of the entity's surrogate key column.
        /// </summary>
        string GetEntitySurrogateKey(int entityId);
        string GetAttribTypeAsString(System.Guid oEntity, string sAttPath);
        bool HasAttribRelatedEntity(System.Guid entityId, string sAttPath);
        string GetRelatedEntityDisplayName(System.Guid entityId, string sAttPath);
        string GetRelatedEntityName(System.Guid entityId, string sAttPath);
        List<string> GetBizKeyAttributesNames(System.Guid entityId);
        object GetAttribValue(System.Guid entityId, string attribName, long surrogateKeyValue);
        System.Guid GetGuidById(System.Guid entityId, long surrogateKeyValue);
        /// <summary>
        /// The result is nullable, so null must be handled as an outcome distinct from any instance
        /// id.
        /// </summary>
        long? GetEntityIdByGuid(System.Guid entityId, System.Guid instanceGuid);
        int GetEntityID(System.Guid entityId);
        System.Guid GetEntityGuid(System.Guid contextEntityGuid, string xpath);
        long GetEntityInstanceIdFromBusinessKeyValue(System.Guid entityGuid, string businessKeyAttribName, object businessKeyValue);
        EntityType GetEntityType(System.Guid entityGuid);
        /// <summary>
        /// Accepts a null process entity id.
        /// </summary>
        object GetProcessEntity(int? processEntityId);
        /// <summary>
        /// Name and content of an uploaded file of an entity instance.
        /// </summary>
        PrireNor.WFES.Query.Facade.FileDataVO GetFileData(int idEnt, long surrogateKey, long fileUploadId);
    }
}
