/*
 * Reports the service and locator types from its generic arguments; the constraint ties the
 * locator to a GlobalLazyComponentForLegacyCode of the same service.
 */
using System;

namespace Prirenor.Injection.ServiceLocator
{
    // Type bindings
    public class ServiceLocatorTypeBinding<TService, TServiceLocator> : IServiceLocatorTypeBinding
        where TService : class
        where TServiceLocator : GlobalLazyComponentForLegacyCode<TService>
    {
        public Type ServiceType => typeof(TService);

        public Type ServiceLocatorType => typeof(TServiceLocator);

        public Type ServiceLazyType => throw new NotImplementedException();
    }
}
