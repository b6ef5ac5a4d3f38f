using System;
using System.Linq;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// This class performs argument validation according with design patterns.
    /// <see cref="Check"/>.
    /// </summary>
    public static class Check
    {
        /// <summary>
        /// Checks a validation expression.
        /// </summary>
        /// <param name="expression">A condition</param>
        /// <param name="text">error message</param>
        /// <exception cref="System.InvalidOperationException" />
        public static void IsTrue(bool expression, string text = null)
        {
            // A null message becomes an empty message, so the exception never carries a null
            // Message.
            if (!expression) throw new InvalidOperationException(text ?? string.Empty);
        }

        /// <summary>
        /// Ensures that an object reference passed as a parameter to the calling method method is not nul.
        /// </summary>
        /// <param name="obj">An object</param>
        /// <param name="name">The Object name</param>
        /// <exception cref="NullReferenceException">if the object is null</exception>
        public static void IsNotNull(object obj, string name = null)
        {
            // The name goes into the exception message, not into a parameter-name field as
            // ArgumentNullException would use.
            if (obj == null) throw new NullReferenceException(name ?? string.Empty);
        }

        /// <summary>
        /// Ensures the type of object is of specific Type <see cref="TBase"/>.
        /// </summary>
        /// <typeparam name="TBase">Base Type for <see cref="TBase"/></typeparam>
        /// <param name="obj">The current object</param>
        /// <param name="name">The Object name</param>
        /// <exception cref="NullReferenceException"/>
        public static void IsInstanceOf<TBase>(object obj, string name = null) where TBase : class
        {
            // The name is not passed on, so a null object throws NullReferenceException with an
            // empty message.
            IsNotNull(obj);
            // IsAssignableFrom accepts the exact type, subclasses and implemented interfaces; e.g.
            // a List<int> passes for IEnumerable.
            if (!typeof(TBase).IsAssignableFrom(obj.GetType()))
                throw new InvalidCastException(string.Format("{0} is not instance of {1}. {2}", obj.GetType(), typeof(TBase), name ?? string.Empty));
        }

        /// <param name="baseType"> Type from we are checking </param>
        /// <exception cref="InvalidCastException"></exception>
        /// <exception cref="NullReferenceException">If the object provided is null</exception>
        public static void IsInstanceOf(Type baseType, object obj, string name = null)
        {
            // Each null check throws before the type test; the caller's name is not given to
            // either one.
            IsNotNull(baseType);
            IsNotNull(obj);
            if (!baseType.IsAssignableFrom(obj.GetType()))
                throw new InvalidCastException(string.Format("{0} is not instance of {1}. {2}", obj.GetType(), baseType, name ?? string.Empty));
        }

        /// <summary>
        /// Ensures the object type is an instance of <seealso cref="TBase"/>
        /// </summary>
        /// <typeparam name="TBase">Base Type</typeparam>
        /// <param name="derivedType">Type to be checked</param>
        /// <exception cref="InvalidCastException"></exception>
        /// <exception cref="NullReferenceException">If derivedType is null</exception>
        public static void IsAssignableTo<TBase>(Type derivedType, string name = null)
        {
            IsNotNull(derivedType);
            // Works on types only, so no instance is needed; an interface TBase accepts any type
            // that implements it.
            if (!typeof(TBase).IsAssignableFrom(derivedType))
                throw new InvalidCastException(string.Format("{0} is not assignable to {1}. {2}", derivedType, typeof(TBase), name ?? string.Empty));
        }

        /// <summary>
        /// Ensures the object type is an instance of <seealso cref="TBase"/>
        /// </summary>
        /// <param name="baseType">Base type</param>
        /// <param name="derivedType">Type to be checked</param>
        /// <exception cref="InvalidCastException"></exception>
        public static void IsAssignableTo(Type baseType, Type derivedType, string name = null)
        {
            IsNotNull(baseType);
            IsNotNull(derivedType);
            if (!baseType.IsAssignableFrom(derivedType))
                throw new InvalidCastException(string.Format("{0} is not assignable to {1}. {2}", derivedType, baseType, name ?? string.Empty));
        }

        /// <summary>
        /// Checks if the type is an interface
        /// </summary>
        /// <param name="type">Type to be checked</param>
        /// <exception cref="InvalidCastException"></exception>
        /// <exception cref="NullReferenceException"></exception>
        public static void IsInterface(Type type, string name = null)
        {
            IsNotNull(type);
            // Fails for classes, structs and enums alike; only interface types pass.
            if (!type.IsInterface)
                throw new InvalidCastException(string.Format("{0} is not an interface. {1}", type, name ?? string.Empty));
        }
    }
}
