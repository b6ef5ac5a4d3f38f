/*
 * Adds ValidateTypes extension methods to four attributes, each passing the attribute's key type,
 * base type and one caller-supplied type to the matching map validator. Definition attributes give
 * their own KeyTypeMapping and take the map type from the caller. Key-type-mapping definition
 * attributes give their own map type and take the mapping type from the caller. The
 * assisted-factory variants also pass the attribute's concrete assisted factory type.
 */
using System;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapAssistedFactories;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Attributes
{
    internal static class InjectionAttributesHelper
    {
        internal static void ValidateTypes(this DefaultMapAssistedFactoryDefinitionAttribute attribute, Type mapAssistedFactoryType)
        {
            MapAssistedFactoryTypesValidator.ValidateTypes(attribute.KeyType, attribute.BaseType, mapAssistedFactoryType,
                                                           attribute.ConcreteAssistedFactoryType, attribute.KeyTypeMapping);
        }

        internal static void ValidateTypes(this DefaultMapProviderDefinitionAttribute attribute, Type mapProviderType)
        {
            MapProviderTypesValidator.ValidateTypes(attribute.KeyType, attribute.BaseType, mapProviderType, attribute.KeyTypeMapping);
        }

        internal static void ValidateTypes(this DefaultMapProviderKeyTypeMappingDefinitionAttribute attribute, Type keyTypeMapping)
        {
            MapProviderTypesValidator.ValidateTypes(attribute.KeyType, attribute.BaseType, attribute.MapProviderType, keyTypeMapping);
        }

        /// <summary>
        /// Mirrors the first method: here the mapping type is the argument, and the map factory
        /// type comes from the attribute.
        /// </summary>
        internal static void ValidateTypes(this DefaultMapAssistedFactoryKeyTypeMappingDefinitionAttribute attribute, Type keyTypeMapping)
        {
            MapAssistedFactoryTypesValidator.ValidateTypes(attribute.KeyType, attribute.BaseType, attribute.MapAssistedFactoryType,
                                                           attribute.ConcreteAssistedFactoryType, keyTypeMapping);
        }
    }
}
