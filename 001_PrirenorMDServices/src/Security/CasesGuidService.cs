using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for cases
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class CasesGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // Cases are secured through their workflow class, so objectId must be a workflow class
            // id, not a case id. A null lookup result makes the Guid read throw.
            var obj = facade.GetObjectById<WorkflowClass>(objectId);
            return obj.Guid;
        }
    }
}
