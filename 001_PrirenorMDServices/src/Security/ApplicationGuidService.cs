using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;
using Application = Prirenor.BusinessEntities.Processes.Application;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for application object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class ApplicationGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id must be an application id in the organization store. If the lookup returns
            // null, reading Guid below throws a NullReferenceException instead of returning an
            // empty guid.
            var obj = facade.GetObjectById<Application>(objectId);
            return obj.Guid;
        }
    }
}
