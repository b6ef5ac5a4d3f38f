/*
 * Checks that the types describing a map assisted factory agree with the given key type and base
 * type, throwing on the first mismatch. ValidateTypes first rejects the two definition attributes
 * being present together, then checks the factory interface, the key type mapping class and the
 * assisted factory interface in that order. Each check takes the generic interface found on the
 * examined type, requires exactly one such entry, and compares its type arguments position by
 * position with the expected types. Comparison is by exact type equality, so a base or derived
 * type counts as a mismatch.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using Prirenor.UtilCommon;
using Prirenor.Injection.MapKeys;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories
{
    internal static class MapAssistedFactoryTypesValidator
    {
        public static void ValidateTypes(
            Type keyType,
            Type baseType,
            Type mapAssistedFactoryType,
            Type concreteAssistedFactoryInterface,
            Type keyTypeMapping)
        {
            // Either attribute alone, or neither, passes; only both present at once is rejected.
            var mappingAttributes = mapAssistedFactoryType.GetCustomAttributes<DefaultMapAssistedFactoryDefinitionAttribute>();
            var keyTypeMappingAttributes = keyTypeMapping.GetCustomAttributes<DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute>();
            if (mappingAttributes.Count > 0 && keyTypeMappingAttributes.Count > 0)
            {
                throw new Exception(String.Format(
                        "Attributes {0} and {1} cannot be defined simultaneously on types {2} and {3}.",
                        typeof(DefaultMapAssistedFactoryDefinitionAttribute),
                        typeof(DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute),
                        mapAssistedFactoryType,
                        keyTypeMapping));
            }
            // The order decides only which error is reported when several types are wrong, because
            // each check throws on its first mismatch.
            ValidateMapAssistedFactoryType(keyType, baseType, mapAssistedFactoryType, concreteAssistedFactoryInterface);
            ValidateMappingType(keyType, baseType, keyTypeMapping);
            ValidateConcreteAssistedFactoryType(baseType, concreteAssistedFactoryInterface);            
        }

        private static void ValidateMappingType(Type keyType, Type baseType, Type keyTypeMapping)
        {
            // The mapping must be a class whose public parameterless constructor exists;
            // GetConstructor with Type.EmptyTypes finds only public instance constructors, so a
            // private or protected one still fails here.
            Check.IsTrue(keyTypeMapping.IsClass);

            ConstructorInfo parameterlessConstructor = keyTypeMapping.GetConstructor(Type.EmptyTypes);
            if (parameterlessConstructor == null)
            {
                throw new ArgumentException(String.Format("Type {0} is expected to have a parameterless constructor", keyTypeMapping));
            }

            // One entry is required, because only interfaces[0] is compared below; a class
            // implementing IKeyTypeMapping<,> for two argument pairs is rejected rather than
            // picking one.
            List<Type> interfaces = keyTypeMapping.GetGenericInterfaces(typeof(IKeyTypeMapping<,>));
            if (interfaces.Count == 0)
            {
                throw new ArgumentException(String.Format("Type {0} does not implements interface {1}", keyTypeMapping, typeof(IKeyTypeMapping<,>)));
            }
            if (interfaces.Count > 1)
            {
                throw new ArgumentException(String.Format("Type {0} implements multiple times the interface {1}",
                        keyTypeMapping, typeof(IKeyTypeMapping<,>)));
            }

            Type keyTypeMappingInterface = interfaces[0];
            Type[] genericArguments = keyTypeMappingInterface.GetGenericArguments();
            Check.IsTrue(genericArguments.Length == 2);

            // For example, keyType string against a class implementing IKeyTypeMapping<object,
            // Foo> throws here, even though string converts to object.
            if (genericArguments[0] != keyType)
            {
                throw new ArgumentException(
                    String.Format(
                        "Type {0} is expected to implement interface {1} with Key argument {2}, not {3}", 
                        keyTypeMapping,
                        typeof(IKeyTypeMapping<,>),
                        keyType,
                        genericArguments[0]));
            }

            // The object argument must equal baseType exactly, so IKeyTypeMapping<string,
            // DerivedFoo> fails when baseType is Foo.
            if (genericArguments[1] != baseType)
            {
                throw new ArgumentException(
                    String.Format(
                        "Type {0} is expected to implement interface {1} with Object argument {2}, not {3}",
                        keyTypeMapping,
                        typeof(IKeyTypeMapping<,>),
                        baseType,
                        genericArguments[1]));
            }
        }


        private static void ValidateMapAssistedFactoryType(
            Type keyType,
            Type baseType,
            Type mapAssistedFactoryType,
            Type concreteAssistedFactoryInterface)
        {
            // GetMethods on an interface lists only the members it declares itself, so the
            // following length check still allows the members inherited from
            // IMapAssistedFactory<,,> while forbidding any declared directly.
            Check.IsTrue(mapAssistedFactoryType.IsInterface);
            
            // For the moment only empty interfaces are expected.
            Check.IsTrue(mapAssistedFactoryType.GetMethods().Length == 0);

            List<Type> interfaces = mapAssistedFactoryType.GetGenericInterfaces(typeof(IMapAssistedFactory<,,>));

            // Zero entries means the interface does not extend IMapAssistedFactory<,,> at all;
            // more than one would leave the arguments to compare ambiguous.
            if (interfaces.Count == 0)
            {
                throw new ArgumentException(String.Format("Type {0} does not implements interface {1}", mapAssistedFactoryType, typeof(IMapAssistedFactory<,,>)));
            }
            if (interfaces.Count > 1)
            {
                throw new ArgumentException(String.Format("Type {0} implements multiple times the interface {1}", 
                mapAssistedFactoryType, typeof(IMapAssistedFactory<,,>)));
            }

           Type mapAssistedFactoryInterface = interfaces[0];
           Type[] genericArguments = mapAssistedFactoryInterface.GetGenericArguments();
           // Position 0 is the key type, 1 the object type and 2 the assisted factory interface;
           // each is compared below in that order.
           Check.IsTrue(genericArguments.Length == 3);

            if (genericArguments[0] != keyType)
            {
                throw new ArgumentException(
                    String.Format(
                        "Type {0} is expected to implement interface {1} with Key argument {2}, not {3}", 
                        mapAssistedFactoryType,
                        typeof(IMapAssistedFactory<,,>),
                        keyType,
                        genericArguments[0]));
            }

            if (genericArguments[1] != baseType)
            {
                throw new ArgumentException(
                    String.Format(
                        "Type {0} is expected to implement interface {1} with Object argument {2}, not {3}",
                        mapAssistedFactoryType,
                        typeof(IMapAssistedFactory<,,>),
                        baseType,
                        genericArguments[1]));
            }

            // For example, a factory extending IMapAssistedFactory<string, Foo, IFooFactory> fails
            // here when concreteAssistedFactoryInterface is IOtherFactory, after the key and
            // object checks have passed.
            if (genericArguments[2] != concreteAssistedFactoryInterface)
            {
                throw new ArgumentException(
                    String.Format(
                        "Type {0} is expected to implement interface {1} with AssistedFactory argument {2}, not {3}",
                        mapAssistedFactoryType,
                        typeof(IMapAssistedFactory<,,>),
                        concreteAssistedFactoryInterface,
                        genericArguments[2]));
            }

        }

        private static void ValidateConcreteAssistedFactoryType(Type baseType, Type concreteAssistedFactoryInterface)
        {
            // The assisted factory type must itself be an interface and must extend exactly one
            // form of IAssistedInjectionFactory<>.
            Check.IsTrue(concreteAssistedFactoryInterface.IsInterface);
            List<Type> interfaces = concreteAssistedFactoryInterface.GetGenericInterfaces(typeof(IAssistedInjectionFactory<>));

            if (interfaces.Count == 0)
            {
                throw new ArgumentException(String.Format("Type {0} does not implements interface {1}", 
                    concreteAssistedFactoryInterface, typeof(IAssistedInjectionFactory<>)));
            }

            if (interfaces.Count > 1)
            {
                throw new ArgumentException(String.Format("Type {0} implements multiple times the interface {1}",
                    concreteAssistedFactoryInterface, typeof(IAssistedInjectionFactory<>)));
            }

            Type concreteAssistedFactoryInterfaces = interfaces[0];
            Type[] genericArguments = concreteAssistedFactoryInterfaces.GetGenericArguments();
            Check.IsTrue(genericArguments.Length == 1);

            // The single type argument must be baseType exactly, e.g.
            // IAssistedInjectionFactory<Foo> when baseType is Foo.
            if (genericArguments[0] != baseType)
            {
                throw new ArgumentException(String.Format("Type {0} is expected to implement interface {1} with Object argument {2}, not {3}",
                    concreteAssistedFactoryInterface, typeof(IAssistedInjectionFactory<>), baseType, genericArguments[0]));
            }
        }
    }
}
