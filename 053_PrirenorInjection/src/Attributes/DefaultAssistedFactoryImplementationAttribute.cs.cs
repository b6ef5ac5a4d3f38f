/*
 * Records, on an interface, one default implementation for the assisted factory generator, and it
 * may be applied several times. Each of the four constructors sets FactoryType to its own
 * AssistedFactoryType value and fills only the matching info property. The other three info
 * properties stay null. A reader has to switch on FactoryType to know which property holds the
 * data.
 */
using Prirenor.Injection.Common;
using System;

namespace Prirenor.Injection.Attributes
{
    /// <summary>
    /// Attribute to show the default implementation for assisted factory generator
    /// It could be used for each concrete factory or instance for IAssistedInjectionFactory or IAssistedInjectionFactory<TObject>
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    public sealed class DefaultAssistedFactoryImplementationAttribute : Attribute
    {
        /// <summary>
        /// Concrete form: only the implementation type is known, so ConcreteFactoryInfo is filled
        /// and no base type is recorded.
        /// </summary>
        public DefaultAssistedFactoryImplementationAttribute(Type concreteType)
        {
            FactoryType = AssistedFactoryType.ConcreteFactory;
            ConcreteFactoryInfo = new ConcreteFactoryData
            {
                ImplementationType = concreteType
            };
        }
        
        /// <summary>
        /// Base form: pairs a base type with the implementation type that should be built for it.
        /// </summary>
        public DefaultAssistedFactoryImplementationAttribute(Type baseType, Type implementationType)
        {
            FactoryType = AssistedFactoryType.BaseFactoryData;
            BaseFactoryInfo = new BaseFactoryData
            {
                BaseType = baseType,
                ImplementationType = implementationType,
            };
        }

        /// <summary>
        /// Arguments come in the order base, annotation, target, but target is stored as
        /// ImplementationType.
        /// </summary>
        public DefaultAssistedFactoryImplementationAttribute(Type baseType, Type annotationType, Type target)
        {
            FactoryType = AssistedFactoryType.AnnotatedClassInterfaceFactoryData;
            AnnotatedClassInterfaceFactoryInfo = new AnnotatedClassInterfaceFactoryData
            {
                BaseType = baseType,
                ImplementationType = target,
                AnnotationType = annotationType,
            };
        }

        /// <summary>
        /// Attribute arguments must be constants, types or arrays of them, so this overload can
        /// only be reached through new, not through attribute syntax on an interface.
        /// </summary>
        public DefaultAssistedFactoryImplementationAttribute(Type baseType, Attribute annotationInstance, Type target)
        {
            FactoryType = AssistedFactoryType.AnnotatedInstanceInterfaceFactoryData;
            AnnotatedInstanceInterfaceFactoryInfo = new AnnotatedInstanceInterfaceFactoryData()
            {
                BaseType = baseType,
                ImplementationType = target,
                AnnotationInstance = annotationInstance
            };
        }

        /// <summary>
        /// Set by every constructor; it names the single info property below that is non-null.
        /// </summary>
        public AssistedFactoryType FactoryType { get; set; }
        public ConcreteFactoryData ConcreteFactoryInfo { get; set; }
        public BaseFactoryData BaseFactoryInfo { get; set; }
        public AnnotatedClassInterfaceFactoryData AnnotatedClassInterfaceFactoryInfo { get; set; }
        public AnnotatedInstanceInterfaceFactoryData AnnotatedInstanceInterfaceFactoryInfo { get; set; }
    }
}
