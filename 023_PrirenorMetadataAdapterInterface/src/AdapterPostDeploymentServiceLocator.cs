/*
 * Exposes IAdapterPostDeploymentService through the shared GlobalLazyComponentForLegacyCode
 * locator base.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Metadata.Adapter.Interfaces
{
    public class AdapterPostDeploymentServiceLocator : GlobalLazyComponentForLegacyCode<IAdapterPostDeploymentService>
    {
    }
}
