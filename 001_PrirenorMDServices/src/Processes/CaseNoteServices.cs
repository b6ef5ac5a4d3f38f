/*
 * Catalog-backed service for CaseNote entities that adds no members of its own; its constructor
 * hands the injected catalog services to ServiceBase and also keeps them in a private field.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Processes
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CaseNoteServices : ServiceBase<CaseNote>, ICaseNoteServices
    {
        private ICatalogServices _catalogServices;

        #region Constructors

        public CaseNoteServices(ICatalogServices catalogServices)
            : base(catalogServices)
        {
            _catalogServices = catalogServices;
        }

        #endregion Constructors
    }
}
