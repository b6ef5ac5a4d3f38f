/*
 * Empty subclass fixing the lazy component's type to IEmailIntegrationFacade.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces
{
    public class EmailIntegrationServiceLocator : GlobalLazyComponentForLegacyCode<IEmailIntegrationFacade>
    {
    }
}
