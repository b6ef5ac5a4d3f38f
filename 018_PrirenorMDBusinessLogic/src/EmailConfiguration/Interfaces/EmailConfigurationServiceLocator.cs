/*
 * Empty subclass fixing the lazy component's type to IEmailConfigurationFacade; its behavior comes
 * from the base class.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.BusinessLogic.EmailConfiguration.Interfaces
{
    public class EmailConfigurationServiceLocator : GlobalLazyComponentForLegacyCode<IEmailConfigurationFacade>
    {

    }
}
