/*
 * Internal helpers that ask whether a type implements an interface or a generic type definition,
 * mostly built on UtilCommon.GetInterfaces. The overloads without onlyDirectly pass false.
 * ImplementsInterface either asks the runtime through IsAssignableFrom or, when onlyDirectly is
 * set, checks the list GetInterfaces returns with includeInherited false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons;
namespace PrireNor.PM.BusinessEntities.Util
{
    internal static class ReflectionUtil
    {
        public static IEnumerable<Type> GetInterfaces(this Type type, bool includeInherited)
        {
            return UtilCommon.GetInterfaces(type, includeInherited);
        }
        public static bool ImplementsIEquatableDirectly(Type type)
        {
            // Builds the closed IEquatable of the type itself, so a class Foo passes only if
            // IEquatable<Foo> is in the non-inherited interface list; an IEquatable of some other
            // type does not count.
            Type iEquatableType = typeof(IEquatable<>).MakeGenericType(type);
            return ImplementsInterface(type, iEquatableType, true);
        }
        public static bool ImplementsInterface(Type implementorType, Type interfaceType)
        {
            return ImplementsInterface(implementorType, interfaceType, false);
        }
        public static bool ImplementsInterface(Type implementorType, Type interfaceType, bool onlyDirectly)
        {
            if (onlyDirectly)
            {
                return GetInterfaces(implementorType, false).Contains(interfaceType);
            }
            // IsAssignableFrom is also true when interfaceType is implementorType itself or one of
            // its base classes, not only an interface it implements.
            return interfaceType.IsAssignableFrom(implementorType);
        }
        public static bool IsAssignableToGenericTypeDefinition(Type givenType, Type genericTypeDefinition)
        {
            return IsAssignableToGenericTypeDefinition(givenType, genericTypeDefinition, false);
        }
        public static bool IsAssignableToGenericTypeDefinition(Type givenType, Type genericTypeDefinition, bool onlyDirectly)
        {
            // A generic type matches on its own definition first, e.g. List<int> against List<>.
            // Beyond that, only the interfaces GetInterfaces lists are checked, not base classes.
            if (givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericTypeDefinition)
            {
                return true;
            }
            IEnumerable<Type> interfaceTypes = GetInterfaces(givenType, !onlyDirectly);
            foreach (Type interfaceType in interfaceTypes)
            {
                if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == genericTypeDefinition)
                {
                    return true;
                }
            }
            return false;
        }
        public static Type[] GetGenericTypeArguments(Type givenType, Type genericTypeDefinition)
        {
            if (givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericTypeDefinition)
            {
                return givenType.GetGenericArguments();
            }
            // Always includes inherited interfaces. When several closed versions of the definition
            // are listed, such as IEquatable<A> and IEquatable<B>, the arguments of the first one
            // win; if nothing matches, it throws ArgumentException.
            IEnumerable<Type> interfaceTypes = GetInterfaces(givenType, true);
            foreach (Type interfaceType in interfaceTypes)
            {
                if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == genericTypeDefinition)
                {
                    return interfaceType.GetGenericArguments();
                }
            }
            throw new ArgumentException(string.Format("Type {0} is not assignable to type {1}.",
            givenType, genericTypeDefinition));
        }
        public static Type[] GetTypesInNamespace(System.Reflection.Assembly assembly, string nameSpace)
        {
            return UtilCommon.GetTypesInNamespace(assembly, nameSpace).ToArray();
        }
        public static List<T> MakeEmptyList<T>(T itemOftype)
        {
            // The argument only fixes T by inference and is otherwise unused, which lets a caller
            // get a list of a type it cannot name, such as an anonymous type.
            return new List<T>();
        }
    }
}
