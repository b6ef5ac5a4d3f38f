/*
 * Holds the annotated source-type key and the target type for one default assisted initializer
 * implementation attribute. Both are read from the attribute through AnnotatedTypeKey.
 */
using System;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod
{
    internal sealed class DefaultAssistedInitializerImplementationAttributeHelper
    {
        /// <summary>
        /// Chains to the private constructor, which only stores the two values; both setters stay
        /// public.
        /// </summary>
        public DefaultAssistedInitializerImplementationAttributeHelper(DefaultAssistedInitializerImplementationAttribute attribute)
            : this(AnnotatedTypeKey.Create(attribute), AnnotatedTypeKey.GetImplementationType(attribute)) { }

        private DefaultAssistedInitializerImplementationAttributeHelper(AnnotatedTypeKey sourceTypeKey, Type targetType)
        {
            SourceTypeKey = sourceTypeKey;
            TargetType = targetType;
        }

        public AnnotatedTypeKey SourceTypeKey { get; set; }

        public Type TargetType { get; set; }
    }
}
