using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for default user permission object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class DefaultUserGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id is looked up as a workflow class, not as a user, so callers must pass the
            // workflow class id. A null lookup result makes the Guid read throw.
            var obj = facade.GetObjectById<WorkflowClass>(objectId);
            return obj.Guid;
        }
    }
}
