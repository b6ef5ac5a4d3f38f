/*
 * Service for Organization entities, built on the generic ServiceBase with the catalog services.
 * It adds no members of its own, and it only stores the injected position services in a field.
 */
using Prirenor.MD.BusinessEntities.Organizations;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Organizations
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    public class OrganizationServices : ServiceBase<Organization>, IOrganizationServices
    {
        ICatalogServices _catalogServices;
        private IPositionServices _positionServices;

        public OrganizationServices(
            ICatalogServices catalogServices,
            IPositionServices positionServices
        ) : base(catalogServices)
        {
            this._catalogServices = catalogServices;
            this._positionServices = positionServices;
        }
    }
}
