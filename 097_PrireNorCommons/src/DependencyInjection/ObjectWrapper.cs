using System;

namespace PrireNor.Commons.DependencyInjection
{
    /// <summary>
    /// Object wrapper class. This class must be used when a class implements <see cref="IMapProvider"/> and must not be used as a 
    /// concrete implementation returned from a map.
    /// </summary>
    /// <typeparam name="T">The wrapped type</typeparam>
    public abstract class ObjectWrapper<T> where T : class
    {
        /// <summary>
        /// Never null after construction, since both the constructor and the setter reject null.
        /// Equals and GetHashCode rely on this.
        /// </summary>
        private T _instance;

        /// <summary>
        /// The instance to wrap
        /// </summary>
        public T Instance
        {
            get { return _instance; }
            set
            {
                if (value == null) throw new ArgumentNullException();
                _instance = value;
            }
        }

        /// <summary>
        /// Create the wrapper
        /// </summary>
        /// <param name="instance">The instance to wrap</param>
        protected ObjectWrapper(T instance)
        {
            if (instance == null) throw new ArgumentNullException();
            Instance = instance;
        }

        /// <summary>
        /// Unwrap the wrapped instance.
        /// Returns the wrapped object
        /// </summary>
        /// <param name="objectWrapper">The object wrapper</param>
        public static explicit operator T(ObjectWrapper<T> objectWrapper)
        {
            return objectWrapper.Instance;
        }

        /// <summary>
        /// Equals operation for the underlying object
        /// </summary>
        /// <param name="value">The value to compare</param>
        /// <param name="objectWrapper">The instance of the wrapper</param>
        /// <returns>True if the wrapper cannot be null and the underlying object is equals.</returns>
        public static bool operator ==(T value, ObjectWrapper<T> objectWrapper)
        {
            // A null wrapper is never equal to anything, not even null. The value may be null,
            // since Equals is called on the wrapped instance, which is never null.
            if (ReferenceEquals(objectWrapper, null)) return false;
            // Equality is whatever T.Equals defines. For example, two equal strings compare equal
            // through the wrapper even when they are different instances.
            return objectWrapper.Instance.Equals(value);
        }

        /// <summary>
        /// Equals operation for the underlying object
        /// </summary>
        /// <param name="instance">The value to compare</param>
        /// <param name="objectWrapper">The instance of the wrapper</param>
        /// <returns>True if the wrapper cannot be null and the underlying object is equals.</returns>
        public static bool operator ==(ObjectWrapper<T> objectWrapper, T instance)
        {
            if (ReferenceEquals(objectWrapper, null)) return false;
            return objectWrapper.Instance.Equals(instance);
        }

        /// <summary>
        /// NotEquals operation for the underlying object
        /// </summary>
        /// <param name="value">The value to compare</param>
        /// <param name="objectWrapper">The instance of the wrapper</param>
        /// <returns>True if the wrapper cannot be null and the underlying object is not equals.</returns>
        public static bool operator !=(T value, ObjectWrapper<T> objectWrapper)
        {
            // This is the exact inverse of the matching == operator, including the null-wrapper
            // case.
            if (ReferenceEquals(objectWrapper, null)) return true;
            return !objectWrapper.Instance.Equals(value);
        }

        /// <summary>
        /// NotEquals operation for the underlying object
        /// </summary>
        /// <param name="instance">The value to compare</param>
        /// <param name="objectWrapper">The instance of the wrapper</param>
        /// <returns>True if the wrapper cannot be null and the underlying object is not equals.</returns>
        public static bool operator !=(ObjectWrapper<T> objectWrapper, T instance)
        {
            if (ReferenceEquals(objectWrapper, null)) return true;
            return !objectWrapper.Instance.Equals(instance);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(ObjectWrapper<T> other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The runtime types must match exactly. Two different subclasses wrapping equal
            // instances are therefore not equal.
            if (other.GetType() != GetType()) return false;
            return Instance.Equals(other.Instance);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // After the exact type check, this cast cannot fail.
            if (obj.GetType() != GetType()) return false;
            return Instance.Equals(((ObjectWrapper<T>)obj).Instance);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash comes from the instance, consistent with Equals. Assigning a new Instance
            // changes the hash, so do not reassign it while the wrapper is a key in a hash-based
            // collection.
            return Instance.GetHashCode();
        }
    }
}
