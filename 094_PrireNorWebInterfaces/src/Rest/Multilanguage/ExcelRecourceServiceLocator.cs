/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IExcelResources; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rest.Multilanguage
{
    public class ExcelRecourceServiceLocator : GlobalLazyComponentForLegacyCode<IExcelResources>
    {
    }
}
