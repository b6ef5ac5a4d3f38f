using SimpleInjector;
using SimpleInjector.Advanced;
using System;
using System.Linq;
using System.Reflection;

namespace Prirenor.DependencyInjector
{
    /// <summary>
    /// Default implementations may keep their constructor internal (only the container creates them),
    /// so the container takes the type's only instance constructor, whatever its visibility.
    /// </summary>
    class OnlyConstructorBehavior : IConstructorResolutionBehavior
    {
        public ConstructorInfo GetConstructor(Type serviceType, Type implementationType)
        {
            var constructors = implementationType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (constructors.Length != 1)
            {
                throw new ActivationException($"For the container to be able to create {implementationType}, it should have only one constructor: it has {constructors.Length}.");
            }
            return constructors.Single();
        }
    }
}
