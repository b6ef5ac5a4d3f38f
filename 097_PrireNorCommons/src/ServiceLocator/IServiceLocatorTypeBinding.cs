/*
 * Three Type properties describing a binding: service, locator, and lazy wrapper.
 */
using System;

namespace PrireNor.Commons.ServiceLocator
{
    public interface IServiceLocatorTypeBinding
    {
        Type ServiceType { get; }
        Type ServiceLocatorType { get; }
        Type ServiceLazyType { get; }
    }
}
