/*
 * Holds the annotated base-type key and the implementation type for one default assisted factory
 * implementation attribute. Both are read from the attribute through AnnotatedTypeKey.
 */
using System;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor
{
    internal sealed class DefaultAssistedFactoryImplementationHelper
    {
        /// <summary>
        /// Both values come from the same attribute; the private constructor only stores them, and
        /// the public setters can replace them later.
        /// </summary>
        public DefaultAssistedFactoryImplementationHelper(DefaultAssistedFactoryImplementationAttribute attribute)
            : this(AnnotatedTypeKey.Create(attribute), AnnotatedTypeKey.GetImplementationType(attribute)) { }

        private DefaultAssistedFactoryImplementationHelper(AnnotatedTypeKey baseTypeKey, Type implementationType)
        {
            BaseTypeKey = baseTypeKey;
            ImplementationType = implementationType;
        }

        public AnnotatedTypeKey BaseTypeKey { get; set; }

        public Type ImplementationType { get; set; }
    }
}
