using Prirenor.Injection.Attributes;
using PrireNor.BusinessEntities.Forms;
using PrireNor.DataServices;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for query forms object
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class QueryFormsGuidService : IObjectGuidService
    {
        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            var facade = DataContext.Organization;
            // The id is read as a query form id in the organization store. If the lookup returns
            // null, reading Guid below throws a NullReferenceException rather than returning
            // Guid.Empty.
            var obj = facade.GetObjectById<Prirenor.BusinessEntities.Forms.QueryForm>(objectId);
            return obj.Guid;
        }
    }
}
