using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Security;

namespace Prirenor.MD.Services.Security
{
    /// <summary>
    /// Gets the guid based on id for web page objects
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    public class PagesGuidService : IObjectGuidService
    {
        /// <summary>
        /// Variable to store web page services for get a page object
        /// </summary>
        private IAuthorizationPagesServices _webPageServices;


        /// <summary>
        /// Initializes a new instance of the <see cref="PagesGuidService"/> class.
        /// </summary>
        /// <param name="webPageServices">The web page services.</param>
        public PagesGuidService(IAuthorizationPagesServices webPageServices)
        {
            // The page service is supplied by the container and kept for the life of this
            // instance. Every lookup goes through it rather than through the organization data
            // store.
            _webPageServices = webPageServices;
        }

        /// <summary>
        /// Gets the guid for object
        /// </summary>
        /// <param name="objectId">object id</param>
        /// <returns>guid of object</returns>
        public System.Guid GetObjectGuid(int objectId)
        {
            // The numeric id is cast straight to AuthorizationPages with no range check, so any
            // int compiles and casts. The id must match an enum value present in Pages. The page's
            // Id is returned as its guid.
            return _webPageServices.Pages[(AuthorizationPages) objectId].Id;
        }
    }
}
