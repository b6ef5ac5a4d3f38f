/*
 * Checks that a map provider interface and a key-to-type mapping class agree on the same key type
 * and base object type before they are used together. ValidateTypes is the entry point: it first
 * rejects the case where both types carry their default-definition attribute, then validates the
 * provider type and then the mapping type. Each check throws on the first mismatch. A pair that
 * passes therefore implements exactly one closed IMapProvider<,> and exactly one
 * IKeyTypeMapping<,>, each with generic arguments equal to keyType and baseType.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.UtilCommon;
using Prirenor.Injection.MapKeys;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders
{
    internal static class MapProviderTypesValidator
    {
        public static void ValidateTypes(Type keyType, Type baseType, Type mapProviderType, Type keyTypeMapping)
        {
            var mapDefinitionAttributes = mapProviderType.GetCustomAttributes<DefaultMapProviderDefinitionAttribute>();
            var mapKeyTypeDefinitionAttributes = keyTypeMapping.GetCustomAttributes<DefaultMapProviderKeyTypeMappingDefinitionAttribute>();

            // Either attribute alone, or neither, is accepted; only both at once is rejected, and
            // this runs before any structural check.
            if (mapDefinitionAttributes.Count > 0 && mapKeyTypeDefinitionAttributes.Count > 0)
            {
                throw new Exception(
                    String.Format("Attributes {0} and {1} cannot be defined simultaneously on types {2} and {3}.",
                        typeof (DefaultMapProviderDefinitionAttribute),
                        typeof (DefaultMapProviderKeyTypeMappingDefinitionAttribute),
                        mapProviderType,
                        keyTypeMapping));
            }

            // The provider is validated before the mapping, so when both are wrong the provider's
            // error is the one reported.
            ValidateMapProviderType(keyType, baseType, mapProviderType);
            ValidateMappingType(keyType, baseType, keyTypeMapping);
        }

        private static void ValidateMappingType(Type keyType, Type baseType, Type keyTypeMapping)
        {
            Check.IsTrue(keyTypeMapping.IsClass);

            // GetConstructor with Type.EmptyTypes looks only at public instance constructors, so
            // the mapping class must expose a public parameterless one.
            var mappingTypeConstructorInfo = keyTypeMapping.GetConstructor(Type.EmptyTypes);
            if (mappingTypeConstructorInfo == null)
            {
                throw new ArgumentException(
                    String.Format("Type {0} is expected to have a parameterless constructor", keyTypeMapping));
            }

            var mappingInterfaceType = keyTypeMapping.GetGenericInterfaces(typeof (IKeyTypeMapping<,>));
            if (mappingInterfaceType.Count == 0)
            {
                throw new ArgumentException(
                    String.Format("Type {0} does not implements interface {1}", keyTypeMapping,
                                  typeof (IKeyTypeMapping<,>)));
            }
            
            // A class implementing the interface with two different argument pairs is ambiguous,
            // so it is rejected instead of one pair being picked.
            if (mappingInterfaceType.Count > 1)
            {
                throw new ArgumentException(
                    String.Format("Type {0} implements multiple times the interface {1}", keyTypeMapping,
                                  typeof (IKeyTypeMapping<,>)));
            }

            var type = mappingInterfaceType[0];
            var interfaceGenericArguments = type.GetGenericArguments(); 
            Check.IsTrue(interfaceGenericArguments.Length == 2);

            // Example: with keyType string and baseType object, a class implementing
            // IKeyTypeMapping<string, object> passes, while IKeyTypeMapping<int, object> fails
            // here on the key argument.
            if (interfaceGenericArguments[0] != keyType)
            {
                throw new ArgumentException(
                    String.Format("Type {0} is expected to implement interface {1} with Key argument {2}, not {3}",
                        keyTypeMapping, typeof (IKeyTypeMapping<,>), keyType, interfaceGenericArguments[0]));
            }
            
            // Exact type equality is required, so an object argument that is merely assignable to
            // baseType still fails.
            if (interfaceGenericArguments[1] != baseType)
            {
                throw new ArgumentException(
                    String.Format("Type {0} is expected to implement interface {1} with Object argument {2}, not {3}",
                        keyTypeMapping, typeof (IKeyTypeMapping<,>), baseType, interfaceGenericArguments[1]));
            }
        }

        private static void ValidateMapProviderType(Type keyType, Type baseType, Type mapProviderType)
        {
            Check.IsTrue(mapProviderType.IsInterface);
            // On an interface, GetMethods lists only the methods it declares itself, not inherited
            // ones, so the provider interface may declare no members of its own.
            Check.IsTrue(mapProviderType.GetMethods().Length == 0);

            var interfaceTypes = mapProviderType.GetGenericInterfaces(typeof(IMapProvider<,>));
            if (interfaceTypes.Count == 0)
            {
                throw new ArgumentException(
                    String.Format("Type {0} does not implements interface {1}", mapProviderType, typeof(IMapProvider<,>)));
            }

            if (interfaceTypes.Count > 1)
            {
                throw new ArgumentException(
                    String.Format("Type {0} implements multiple times the interface {1}", mapProviderType, typeof(IMapProvider<,>)));
            }

            var interfaceOfInterestType = interfaceTypes[0];
            var interfaceGenericArguments = interfaceOfInterestType.GetGenericArguments();
            Check.IsTrue(interfaceGenericArguments.Length == 2);

            // These are the same key and object argument checks as for the mapping type, in the
            // same order, so both types end up tied to one common pair.
            if (interfaceGenericArguments[0] != keyType)
            {
                throw new ArgumentException(
                    String.Format("Type {0} is expected to implement interface {1} with Key argument {2}, not {3}",
                        mapProviderType, typeof(IMapProvider<,>), keyType, interfaceGenericArguments[0]));
            }

            if (interfaceGenericArguments[1] != baseType)
            {
                throw new ArgumentException(
                    String.Format("Type {0} is expected to implement interface {1} with Object argument {2}, not {3}",
                        mapProviderType, typeof(IMapProvider<,>), baseType, interfaceGenericArguments[1]));
            }
        }
    }
}
