using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Entities;
using PrireNor.DataServices;
using Entity = Prirenor.BusinessEntities.Entities.Entity;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for entity object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class ParametricEntitiesGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id must be an entity id in the organization store. If the lookup returns null,
            // reading Guid below throws a NullReferenceException instead of returning an empty
            // guid.
            var obj = facade.GetObjectById<Entity>(objectId);
            return obj.Guid;
        }
    }
}
