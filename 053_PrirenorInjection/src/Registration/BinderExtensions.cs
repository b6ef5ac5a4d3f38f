using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;

namespace Prirenor.Injection.Registration
{
    /// <summary>
    /// Registration of a single class through its own <see cref="DefaultInterfaceImplementationAttribute"/>,
    /// by the same rule the injector applies to the classes of a scanned namespace.
    /// </summary>
    public static class BinderExtensions
    {
        /// <summary>
        /// Registers <typeparamref name="T"/> as the implementation of the interface its attribute names,
        /// or of the only interface it implements itself, with the attribute's lifetime scope.
        /// </summary>
        public static void RegisterAnnotatedInterfaceImplementation<T>(this IBinder binder)
        {
            var type = typeof(T);
            var annotation = (DefaultInterfaceImplementationAttribute)System.Attribute.GetCustomAttribute(type, typeof(DefaultInterfaceImplementationAttribute));
            if (annotation == null)
            {
                throw new ArgumentException($"Type {type} is not decorated with {typeof(DefaultInterfaceImplementationAttribute)}.");
            }

            var interfaceType = annotation.Type;
            if (interfaceType == null)
            {
                // Only the interfaces the type adds itself, and among them the most derived ones.
                var interfaces = new List<Type>(type.GetInterfaces());
                if (type.BaseType != null)
                {
                    interfaces.RemoveAll(i => type.BaseType.GetInterfaces().Contains(i));
                }
                var inherited = interfaces.SelectMany(i => i.GetInterfaces()).ToList();
                interfaces.RemoveAll(i => inherited.Contains(i));

                if (interfaces.Count != 1)
                {
                    throw new ArgumentException($"Exactly one implemented interface is expected for type {type}.");
                }
                interfaceType = interfaces[0];
            }

            binder.RegisterType(interfaceType, type, annotation.LifetimeScope);
        }
    }
}
