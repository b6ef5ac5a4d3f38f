/*
 * Describes a pairing of a service type with its locator and lazy types.
 */
using System;

namespace Prirenor.Injection.ServiceLocator
{
    public interface IServiceLocatorTypeBinding
    {
        Type ServiceType { get; }

        Type ServiceLocatorType { get; }

        Type ServiceLazyType { get; }
    }
}
