using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Processes;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for case note permission
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class CaseNoteGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id must be a case note id in the organization store. If the lookup returns null,
            // reading Guid below throws a NullReferenceException instead of returning an empty
            // guid.
            var obj = facade.GetObjectById<CaseNote>(objectId);
            return obj.Guid;
        }
    }
}
