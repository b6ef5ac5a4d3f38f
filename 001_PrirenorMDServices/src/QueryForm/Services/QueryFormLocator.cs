/*
 * Declares service-locator types: the first two both resolve IQueryFormServiceFacade, and the
 * third resolves the migrator facade.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.Services.QueryForm.Services
{
    public class QueryFormServiceFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormServiceFacade>
    { }

    public class QueryFormFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormServiceFacade>
    { }

    public class QueryFormMigratorFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormMigratorServiceFacade>
    { }

}
