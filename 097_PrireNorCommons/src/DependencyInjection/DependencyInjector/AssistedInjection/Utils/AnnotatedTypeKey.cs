/*
 * AnnotatedTypeKey is a value-style dictionary key that pairs a type with an optional annotation:
 * none, an attribute type, or a specific attribute instance. Three private strategy classes hold
 * the annotation part. Equality and hashing combine the strategy with the type, and the hash is
 * computed once at construction. The only way to build a key is through the static Create
 * overloads, which pick the strategy. The overloads that take assisted-implementation attributes
 * map each AssistedFactoryType case to a key, and a matching GetImplementationType returns the
 * type that case names. Attribute types that allow multiple uses are rejected whenever an
 * annotation strategy is created.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Common;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.Utils
{
    public class AnnotatedTypeKey
    {
        readonly Type _annotatedType;
        readonly IAnnotationStrategy _annotationStrategy;
        /// <summary>
        /// Computed once in the constructor; this holds because both fields it depends on are
        /// readonly.
        /// </summary>
        readonly int _hashCode;

        /// <summary>
        /// Private, so keys come only from the Create overloads, which guarantee that a strategy is
        /// always present.
        /// </summary>
        AnnotatedTypeKey(Type annotatedType,
                         IAnnotationStrategy annotationStrategy)
        {
            Check.IsNotNull(annotatedType, "annotatedType");
            Check.IsNotNull(annotationStrategy, "annotationStrategy");
            _annotationStrategy = annotationStrategy;
            _annotatedType = annotatedType;

            _hashCode = ComputeHashCode();
        }

        public Type AnnotatedType
        {
            get { return _annotatedType; }
        }

        public Type AnnotationType
        {
            get { return _annotationStrategy.AnnotationType; }
        }

        public Attribute AnnotationInstance
        {
            get { return _annotationStrategy.AnnotationInstance; }
        }

        public bool HasAttributes
        {
            get { return _annotationStrategy.HasAttributes; }
        }

        bool HasAnnotationType
        {
            get { return _annotationStrategy.AnnotationType != null; }
        }

        /// <summary>
        /// Prefers the attribute instance's text and falls back to the annotation type's text,
        /// which is the path an AnnotationTypeStrategy key takes.
        /// </summary>
        string AnnotationName
        {
            get
            {
                Attribute annotation = _annotationStrategy.AnnotationInstance;
                if (annotation != null)
                {
                    return annotation.ToString();
                }
                return _annotationStrategy.AnnotationType.ToString();
            }
        }

        /// <summary>
        /// Strategies are compared with their own Equals, and each strategy class checks the
        /// other's exact type. So two keys for the same type, one annotated by an attribute type
        /// and one by an instance of that type, are never equal.
        /// </summary>
        public bool Equals(AnnotatedTypeKey other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return Equals(other._annotationStrategy, _annotationStrategy)
                   && Equals(other._annotatedType, _annotatedType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type comparison, so an instance of a subclass never equals an
            // AnnotatedTypeKey.
            if (obj.GetType() != typeof (AnnotatedTypeKey))
            {
                return false;
            }
            return Equals((AnnotatedTypeKey) obj);
        }

        public override int GetHashCode()
        {
            return _hashCode;
        }

        int ComputeHashCode()
        {
            // Example: a strategy hash of 1 and a type hash of 2 give (1 * 397) ^ 2 = 399.
            // Multiplying only the strategy hash keeps the two inputs from cancelling each other
            // in the XOR.
            return (_annotationStrategy.GetHashCode() * 397) ^ _annotatedType.GetHashCode();
        }

        public override string ToString()
        {
            return "Key[type=" + _annotatedType + ", annotation=" + _annotationStrategy + "]";
        }

        #region Creators

        /// <summary>
        /// Every key made this way shares the single NullAnnotationStrategy instance, so two keys
        /// for the same type compare equal.
        /// </summary>
        public static AnnotatedTypeKey Create(Type annotatedType)
        {
            return new AnnotatedTypeKey(annotatedType, NullAnnotationStrategy.Instance);
        }

        public static AnnotatedTypeKey Create(Type annotatedType, Type annotationType)
        {
            return new AnnotatedTypeKey(annotatedType, CreateStrategyForAttributeType(annotationType));
        }

        public static AnnotatedTypeKey Create(Type annotatedType, Attribute annotationInstance)
        {
            return new AnnotatedTypeKey(annotatedType, CreateStrategyForAttributeInstance(annotationInstance));
        }

        /// <summary>
        /// ConcreteFactory keys on the implementation type itself with no annotation.
        /// BaseFactoryData keys on the base type. The two annotated cases key on the base type plus
        /// an attribute type or an attribute instance. Any other FactoryType value throws
        /// ArgumentException.
        /// </summary>
        public static AnnotatedTypeKey Create(DefaultAssistedFactoryImplementationAttribute attribute)
        {
            switch (attribute.FactoryType)
            {
                case AssistedFactoryType.ConcreteFactory:
                    return Create(attribute.ConcreteFactoryInfo.ImplementationType);
                case AssistedFactoryType.BaseFactoryData:
                    return Create(attribute.BaseFactoryInfo.BaseType);
                case AssistedFactoryType.AnnotatedClassInterfaceFactoryData:
                    return Create(
                        attribute.AnnotatedClassInterfaceFactoryInfo.BaseType,
                        attribute.AnnotatedClassInterfaceFactoryInfo.AnnotationType);
                case AssistedFactoryType.AnnotatedInstanceInterfaceFactoryData:
                    return Create(
                        attribute.AnnotatedInstanceInterfaceFactoryInfo.BaseType,
                        attribute.AnnotatedInstanceInterfaceFactoryInfo.AnnotationInstance);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Applies the same case-to-key mapping as the factory overload, reading the same info
        /// members from the initializer attribute.
        /// </summary>
        public static AnnotatedTypeKey Create(DefaultAssistedInitializerImplementationAttribute attribute)
        {
            switch (attribute.FactoryType)
            {
                case AssistedFactoryType.ConcreteFactory:
                    return Create(attribute.ConcreteFactoryInfo.ImplementationType);
                case AssistedFactoryType.BaseFactoryData:
                    return Create(attribute.BaseFactoryInfo.BaseType);
                case AssistedFactoryType.AnnotatedClassInterfaceFactoryData:
                    return Create(
                        attribute.AnnotatedClassInterfaceFactoryInfo.BaseType,
                        attribute.AnnotatedClassInterfaceFactoryInfo.AnnotationType);
                case AssistedFactoryType.AnnotatedInstanceInterfaceFactoryData:
                    return Create(
                        attribute.AnnotatedInstanceInterfaceFactoryInfo.BaseType,
                        attribute.AnnotatedInstanceInterfaceFactoryInfo.AnnotationInstance);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Returns the type registered for the key that Create builds from the same attribute. For
        /// ConcreteFactory, the key type and the implementation type are the same.
        /// </summary>
        public static Type GetImplementationType(DefaultAssistedFactoryImplementationAttribute attribute)
        {
            switch (attribute.FactoryType)
            {
                case AssistedFactoryType.ConcreteFactory:
                    return attribute.ConcreteFactoryInfo.ImplementationType;
                case AssistedFactoryType.BaseFactoryData:
                    return attribute.BaseFactoryInfo.ImplementationType;
                case AssistedFactoryType.AnnotatedClassInterfaceFactoryData:
                    return attribute.AnnotatedClassInterfaceFactoryInfo.ImplementationType;
                case AssistedFactoryType.AnnotatedInstanceInterfaceFactoryData:
                    return attribute.AnnotatedInstanceInterfaceFactoryInfo.ImplementationType;
            }

            throw new ArgumentException();
        }

        public static Type GetImplementationType(DefaultAssistedInitializerImplementationAttribute attribute)
        {
            switch (attribute.FactoryType)
            {
                case AssistedFactoryType.ConcreteFactory:
                    return attribute.ConcreteFactoryInfo.ImplementationType;
                case AssistedFactoryType.BaseFactoryData:
                    return attribute.BaseFactoryInfo.ImplementationType;
                case AssistedFactoryType.AnnotatedClassInterfaceFactoryData:
                    return attribute.AnnotatedClassInterfaceFactoryInfo.ImplementationType;
                case AssistedFactoryType.AnnotatedInstanceInterfaceFactoryData:
                    return attribute.AnnotatedInstanceInterfaceFactoryInfo.ImplementationType;
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Rejects null and multi-use attributes before wrapping, so an instance strategy always
        /// holds one non-null attribute.
        /// </summary>
        static IAnnotationStrategy CreateStrategyForAttributeInstance(Attribute annotationInstance)
        {
            Check.IsNotNull(annotationInstance, "annotation");
            EnsureNotMultipleAnnotation(annotationInstance.GetType());
            return new AnnotationInstanceStrategy(annotationInstance);
        }

        static IAnnotationStrategy CreateStrategyForAttributeType(Type annotationType)
        {
            Check.IsNotNull(annotationType, "annotationType");
            EnsureNotMultipleAnnotation(annotationType);
            return new AnnotationTypeStrategy(annotationType);
        }

        /// <summary>
        /// Reads AttributeUsage from the attribute type and throws when AllowMultiple is true, so
        /// only attribute types that can appear at most once per target can annotate a key.
        /// </summary>
        static void EnsureNotMultipleAnnotation(Type attributeType)
        {
            AttributeUsageAttribute attributeUsage =
                Prirenor.UtilCommon.UtilCommons.GetCustomAttribute<AttributeUsageAttribute>(attributeType);
            if (attributeUsage.AllowMultiple)
            {
                throw new ArgumentException(
                    string.Format("{0} has AllowMultiple in true, use an attribute with AllowMultiple false.",
                                  attributeType.Name));
            }
        }
        #endregion

        /// <summary>
        /// Abstracts the three annotation forms so that AnnotatedTypeKey can read the type, the
        /// instance and the presence of an annotation uniformly.
        /// </summary>
        interface IAnnotationStrategy
        {
            Attribute AnnotationInstance { get; }
            Type AnnotationType { get; }
            bool HasAttributes { get; }
        }

        /// <summary>
        /// A single shared instance with a private constructor. It inherits reference equality,
        /// which is enough because no second instance can exist.
        /// </summary>
        class NullAnnotationStrategy : IAnnotationStrategy
        {
            public static NullAnnotationStrategy Instance { get; private set; }

            static NullAnnotationStrategy()
            {
                Instance = new NullAnnotationStrategy();
            }

            private NullAnnotationStrategy()
            {
            }

            public bool HasAttributes
            {
                get { return false; }
            }

            public Attribute AnnotationInstance
            {
                get { return null; }
            }

            public Type AnnotationType
            {
                get { return null; }
            }

            public override string ToString()
            {
                return "[none]";
            }
        }

        /// <summary>
        /// Equality delegates to the attribute's Equals, which for System.Attribute compares
        /// runtime type and field values. So separately created attributes with the same values
        /// yield equal keys.
        /// </summary>
        class AnnotationInstanceStrategy : IAnnotationStrategy
        {
            readonly Attribute _annotationInstance;

            public AnnotationInstanceStrategy(Attribute annotationInstance)
            {
                Check.IsNotNull(annotationInstance, "annotationInstance");
                _annotationInstance = annotationInstance;
            }

            public bool HasAttributes
            {
                get { return true; }
            }

            public Attribute AnnotationInstance
            {
                get { return _annotationInstance; }
            }

            public Type AnnotationType
            {
                // Taken from the instance's runtime type. A key built from an instance therefore
                // reports the same AnnotationType as one built from that type, yet the two keys
                // differ.
                get { return _annotationInstance.GetType(); }
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != typeof (AnnotationInstanceStrategy))
                {
                    return false;
                }
                return Equals((AnnotationInstanceStrategy) obj);
            }

            public bool Equals(AnnotationInstanceStrategy other)
            {
                if (ReferenceEquals(null, other))
                {
                    return false;
                }
                if (ReferenceEquals(this, other))
                {
                    return true;
                }
                return Equals(other._annotationInstance, _annotationInstance);
            }

            public override int GetHashCode()
            {
                return _annotationInstance.GetHashCode();
            }

            public override string ToString()
            {
                return _annotationInstance.ToString();
            }
        }

        /// <summary>
        /// Matches on the attribute type alone and has no instance, so AnnotationInstance is always
        /// null while HasAttributes is true.
        /// </summary>
        class AnnotationTypeStrategy : IAnnotationStrategy
        {
            readonly Type _annotationType;

            public AnnotationTypeStrategy(Type annotationType)
            {
                Check.IsNotNull(annotationType, "annotationType");
                _annotationType = annotationType;
            }

            public bool HasAttributes
            {
                get { return true; }
            }

            public Attribute AnnotationInstance
            {
                get { return null; }
            }

            public Type AnnotationType
            {
                get { return _annotationType; }
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != typeof (AnnotationTypeStrategy))
                {
                    return false;
                }
                return Equals((AnnotationTypeStrategy) obj);
            }

            public bool Equals(AnnotationTypeStrategy other)
            {
                if (ReferenceEquals(null, other))
                {
                    return false;
                }
                if (ReferenceEquals(this, other))
                {
                    return true;
                }
                return Equals(other._annotationType, _annotationType);
            }

            public override int GetHashCode()
            {
                return _annotationType.GetHashCode();
            }

            public override string ToString()
            {
                return _annotationType.ToString();
            }
        }
    }
}
