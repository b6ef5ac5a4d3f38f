/*
 * Exposes the CRUD services for FormClass entities; it adds no members of its own, passes the
 * injected catalog services to ServiceBase<FormClass>, and is marked as the default implementation
 * with a transient lifetime.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Forms;

namespace Prirenor.MD.Services.Forms
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FormClassServices : ServiceBase<FormClass>, IFormClassServices, ICrudServices<FormClass>
    {
        #region Constructors

        /// <summary>
        /// Constructor por defecto de la clase
        /// </summary>
        /// <param name="catalog"></param>
        public FormClassServices(Prirenor.MD.Catalog.ICatalogServices catalog)
            : base(catalog)
        {
        }
        #endregion
    }
}
