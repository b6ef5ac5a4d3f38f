using PrireNor.Defs;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Entities.Model.Excel;
using PrireNor.Web.Interfaces.Rest;
using PrireNor.Web.Services.Rest.Base.ValueObject;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Request;
using PrireNor.Web.Services.Rest.EntityHandler.Model.Response;
using PrireNor.Web.Services.Rest.EntityHandler.Model.ValueObject;
using System;
using System.Collections.Generic;
using System.Web;

namespace PrireNor.Web.Services.Rest.EntityHandler.Facade
{
    /// <summary>
    /// Facade for the entity REST handler. Most members take an ICredential so that results are
    /// scoped to the caller.
    /// </summary>
    public interface IEntityHandlerFacade
    {
        /// <summary>
        /// The collectionId and collectionType arguments locate the collection under xpathContext
        /// inside the accumulated form context.
        /// </summary>
        List<Mapping> GetMappedActions(ICredential credential, Guid guidEntity, AccumulatedContext accumulatedContext, string xpathContext, Guid collectionId, string collectionType);

        /// <summary>
        /// Gets the list of entities
        /// </summary>
        /// <returns></returns>
        Tuple<string, List<EntityAdministrable>> ListEntities(ICredential credential);

        /// <summary>
        /// Get all instances from entity
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idEntity"></param>
        /// <param name="pagInfo"></param>
        /// <param name="orderType"></param>
        /// <param name="orderField"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        EntityMetadata EntityInstances(ICredential credential, int idEntity, PaginationInfo pagInfo, string orderType, string orderField, List<Filter> filters);

        /// <summary>
        /// Get all instances from entity with keys
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="idEntity"></param>
        /// <param name="pagInfo"></param>
        /// <param name="orderType"></param>
        /// <param name="orderField"></param>
        /// <param name="filters"></param>
        /// <returns></returns>
        EntityMetadata EntityInstancesWithKeys(ICredential credential, int idEntity, PaginationInfo pagInfo, string orderType, string orderField, List<Filter> filters);

        /// <summary>
        /// Gets the entity instances.
        /// </summary>
        /// <param name="credential">The credential.</param>
        /// <param name="guidEntity">The GUID entity.</param>
        /// <param name="filterInstancesDisabled">if set to <c>true</c> [filter instances disabled].</param>
        /// <returns></returns>
        List<EntityMetadataBrief> EntityInstances(ICredential credential, Guid guidEntity, bool filterInstancesDisabled);

        /// <summary>
        /// This overload filters instances by the display attribute guidAttribute. The allData flag
        /// widens the result beyond the filtered set.
        /// </summary>
        List<EntityMetadataBrief> EntityInstances(ICredential credential, Guid guidEntity, Guid guidAttribute, string displayAttribFilter, bool allData);

        /// <summary>
        /// Takes the same entity and attribute pair as the filtering EntityInstances overload, so
        /// the count can be matched to that list.
        /// </summary>
        EntityMetadataCount EntityInstancesCount(ICredential credential, Guid guidEntity, Guid guidAttribute);

        /// <summary>
        /// Determines whether the specified entity is migrated.
        /// </summary>
        /// <param name="entityGuid">The entity GUID.</param>
        int MigratedEntity(Guid entityGuid);

        /// <summary>
        /// Get json representation for given xpath
        /// </summary>
        /// <param name="requestInfo">Query information</param>
        /// <returns>Json response</returns>
        EntityHandlerResponseInfo GetFileContent(EntityHandlerRequestInfo requestInfo);

        /// <summary>
        /// Get json representation for given xpath
        /// </summary>
        /// <param name="credential">Security credentials</param>
        /// <param name="requestInfo">Query information</param>
        /// <returns>Json response</returns>
        EntityHandlerResponseInfo QueryEntities(ICredential credential, EntityHandlerRequestInfo requestInfo);

        /// <summary>
        /// Gets the administrable entities.
        /// </summary>
        /// <returns></returns>
        List<EntityAdminVO> GetAdministrableEntities(ICredential credential);

        /// <summary>
        /// jsonIdBusinessKey holds the business key as JSON, and the result maps each key part to
        /// its value.
        /// </summary>
        Dictionary<EntityBusinessKey, object> GetEntityId(string entityName, string jsonIdBusinessKey);

        /// <summary>
        /// recupera las imagenes asociadas a un caso
        /// </summary>
        /// <param name="entityParams"></param>
        /// <returns></returns>
        List<CasesImagesVO> GetCaseImage(string entityParams);
    }
}
