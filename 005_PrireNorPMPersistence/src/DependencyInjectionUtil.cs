/*
 * Registers Unity container mappings for classes marked with
 * DefaultInterfaceImplementationAttribute in the given namespaces of an assembly. Candidate types
 * are gathered and filtered first, then each is mapped to its interface, taken from the attribute
 * or, failing that, from the class's single interface.
 */
using System.Collections.Generic;
using System.Reflection;
using PrireNor.Commons;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using Microsoft.Practices.Unity;
using System;

namespace PrireNor.PM.Persistence
{
    internal class DependencyInjectionUtil
    {
        public static void RegisterDefaultInterfaceImplementations(IUnityContainer container, Assembly assembly, params string[] nameSpaces)
        {
            // With no namespaces passed the list is empty and nothing is registered.
            List<Type> types = GetTypesWithDefaultInterfaceImplementationAttribute(assembly, nameSpaces);

            foreach (var type in types)
            {
                RegisterDefaultInterfaceImplementation(container, type);
            }
        }

        private static void RegisterDefaultInterfaceImplementation(IUnityContainer container, Type type)
        {
            var defaultInterfaceImplementationAttribute = UtilCommon.GetCustomAttribute<DefaultInterfaceImplementationAttribute>(type);
            Type interfaceType = defaultInterfaceImplementationAttribute.Type;

            // A null Type on the attribute means the interface is inferred: a class with zero or
            // several interfaces raises an ArgumentException, which also stops registration of the
            // types after it in the list.
            if (interfaceType == null)
            {
                var interfaces = UtilCommon.GetInterfaces(type, true);
                if (interfaces.Count != 1)
                {
                    throw new System.ArgumentException(string.Format("Exactly one implemented interface is expected for type {0}.", type));
                }

                interfaceType = interfaces[0];
            }

            container.RegisterType(interfaceType, type);
        }

        private static List<Type> GetTypesWithDefaultInterfaceImplementationAttribute(Assembly assembly, params string[] nameSpaces)
        {
            var types = new List<Type>();
            foreach (string nameSpace in nameSpaces)
            {
                types.AddRange(UtilCommon.GetTypesInNamespace(assembly, nameSpace));
            }

            var result = types.FindAll(delegate(Type t)
                {
                    // IsDefined with inherit false keeps only classes that declare the attribute
                    // directly, so a subclass of a marked class is skipped.
                    return !t.IsInterface && !t.IsAbstract && !t.IsEnum && !t.IsValueType
                        && t.IsDefined(typeof(DefaultInterfaceImplementationAttribute), false);
                    });
            return result;
        }       
    }
}
