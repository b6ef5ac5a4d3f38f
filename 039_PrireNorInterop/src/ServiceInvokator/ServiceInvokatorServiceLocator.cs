using Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Registration;
using Prirenor.Injection.Attributes;

namespace PrireNor.Interop.ServiceInvokator
{
    /// <summary>
    /// Exposes IServiceInvokator through GlobalLazyComponentForLegacyCode; the class adds no
    /// members of its own.
    /// </summary>
    public class ServiceInvokatorServiceLocator : GlobalLazyComponentForLegacyCode<IServiceInvokator>
    {
    }
}
