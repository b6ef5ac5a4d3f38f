/*
 * Gives lazy, global access to the IQueryFormDataServiceFacade component through the inherited
 * locator base.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.DataServices.QueryForms
{
    public class QueryFormDataFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IQueryFormDataServiceFacade>
    {
    }
}
