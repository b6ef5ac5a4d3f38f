using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Policies;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Policies
{
    /// <summary>
    /// Service class for load, find data about documentation
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class DocumentationServices : ServiceBase<PolicyDocumentation>, IDocumentationServices
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentationServices" /> class.
        /// </summary>
        /// <param name="catalogService">The catalog services.</param>
        public DocumentationServices(ICatalogServices catalogService)
            : base(catalogService)
        {
        }
    }
}
