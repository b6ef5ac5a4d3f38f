/*
 * Service for UserGroup entities, built on the generic ServiceBase with the catalog services. It
 * declares nothing beyond its constructor, which also keeps those services in a field.
 */
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    public class UserGroupServices : ServiceBase<UserGroup>, IUserGroupServices
    {
        ICatalogServices _catalogServices;

        public UserGroupServices(
            ICatalogServices catalogServices
        ) : base(catalogServices)
        {
            this._catalogServices = catalogServices;
        }
    }
}
