using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for alarms of workflows classes
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class AlarmGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // Alarms are secured through their workflow class, so objectId must be a workflow
            // class id, not an alarm id. A null lookup result makes the Guid read throw.
            var obj = facade.GetObjectById<WorkflowClass>(objectId);
            return obj.Guid;
        }
    }
}
