/*
 * Has the same shape as the factory attribute, for the initializer generator: one interface may
 * carry several instances of it. Each constructor picks one AssistedFactoryType value and fills
 * only the info object of that kind. The remaining info properties stay null, so consumers must
 * branch on FactoryType before reading any of them. The data classes it fills all expose
 * ImplementationType through IFactoryInfo.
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
    public sealed class DefaultAssistedInitializerImplementationAttribute : Attribute
    {
        /// <summary>
        /// Only an implementation type is supplied, so ConcreteFactoryInfo is the filled property.
        /// </summary>
        public DefaultAssistedInitializerImplementationAttribute(Type concreteType)
        {
            FactoryType = AssistedFactoryType.ConcreteFactory;
            ConcreteFactoryInfo = new ConcreteFactoryData
            {
                ImplementationType = concreteType
            };
        }
        
        /// <summary>
        /// Binds a base type to the implementation type used for it.
        /// </summary>
        public DefaultAssistedInitializerImplementationAttribute(Type baseType, Type implementationType)
        {
            FactoryType = AssistedFactoryType.BaseFactoryData;
            BaseFactoryInfo = new BaseFactoryData
            {
                BaseType = baseType,
                ImplementationType = implementationType,
            };
        }

        /// <summary>
        /// The third argument, target, becomes ImplementationType, and the annotation type sits
        /// between base and target.
        /// </summary>
        public DefaultAssistedInitializerImplementationAttribute(Type baseType, Type annotationType, Type target)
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
        /// An Attribute instance is not a valid attribute argument, so this overload works only
        /// when the attribute is created with new.
        /// </summary>
        public DefaultAssistedInitializerImplementationAttribute(Type baseType, Attribute annotationInstance, Type target)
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
        /// Tells which one of the four info properties was set; the others are null.
        /// </summary>
        public AssistedFactoryType FactoryType { get; set; }
        public ConcreteFactoryData ConcreteFactoryInfo { get; set; }
        public BaseFactoryData BaseFactoryInfo { get; set; }
        public AnnotatedClassInterfaceFactoryData AnnotatedClassInterfaceFactoryInfo { get; set; }
        public AnnotatedInstanceInterfaceFactoryData AnnotatedInstanceInterfaceFactoryInfo { get; set; }
    }
}
