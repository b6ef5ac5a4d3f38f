using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Organization;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for position object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class PositionGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id must be an organization position id in the store. If the lookup returns null,
            // reading Guid below throws a NullReferenceException instead of returning an empty
            // guid.
            var obj = facade.GetObjectById<PrireNor.PL.Entities.PrireNorObjects.Organizations.OrganizationPosition>(objectId);
            return obj.Guid;
        }
    }
}
