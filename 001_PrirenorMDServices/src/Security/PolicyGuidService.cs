using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Rules;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for policy object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class PolicyGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id must be a policy id from the organization store. A null result from the
            // lookup makes the Guid read below throw instead of yielding an empty guid.
            var obj = facade.GetObjectById<Policy>(objectId);
            return obj.Guid;
        }
    }
}
