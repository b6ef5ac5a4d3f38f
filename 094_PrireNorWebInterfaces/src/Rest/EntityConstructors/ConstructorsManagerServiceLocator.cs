/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IConstructorsManager; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rest.EntityConstructors
{
    public class ConstructorsManagerServiceLocator : GlobalLazyComponentForLegacyCode<IConstructorsManager>
    {

    }
}
