using System;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// A <see cref="Cast"/> is a static utility class providing Type casting extensions.
    /// We recommend use this methods instead of (Type),   <source>as</source> or <source>Convert.ToType((object), ...)</source>.
    /// 
    /// For more information about improving performance and code quality, see the following resources:
    ///* <see href="http://msdn.microsoft.com/en-us/library/ms182289.aspx">CA1800: Do not cast unnecessarily</see>
    /// </summary>
    public static class Cast
    {
        /// <summary>
        /// Casts the specified objects to TBase. 
        /// </summary>
        /// <typeparam name="T">Base Type</typeparam>
        /// <param name="subClassObject">Target object</param>
        /// <returns>T if subClassObject is instance of <see cref="T"/></returns>
        /// <exception cref="System.InvalidCastException">If subClassObject is not an instance of T</exception>
        public static T To<T>(object subClassObject) where T : class
        {
            // Delegates with throwErrorIfNull false, so a null input returns null instead of
            // throwing.
            return To<T>(subClassObject, false);
        }

        /// <summary>
        /// Tries to cast the specified sub class object to T.
        /// </summary>
        /// <typeparam name="T">Base Type</typeparam>
        /// <param name="subClassObject">Target object</param>
        /// <param name="castedObject">Casted object</param>
        /// <returns>True if subClassObject is instance of TBase, otherwise false</returns>
        public static bool TryTo<T>(object subClassObject, out T castedObject) where T : class
        {
            // A null input counts as success here: castedObject is null and the result is true.
            return TryTo<T>(subClassObject, out castedObject, false);
        }

        /// <summary>
        /// Casts the specified objects to TBase.
        /// </summary>
        /// <typeparam name="T">Base Type</typeparam>
        /// <param name="subClassObject">Target object</param>
        /// <param name="throwErrorIfNull">if set to <c>true</c> throws error if null.</param>
        /// <returns>T if subClassObject is instance of <see cref="T"/></returns>
        /// <exception cref="System.InvalidCastException">if (!(TBase is IAssignableFrom<subClassObject))</exception>
        public static T To<T>(object subClassObject, bool throwErrorIfNull) where T : class
        {
            T castedObject;
            // throwErrorIfNull is passed on, so null throws only when requested and is otherwise
            // returned as null; a non-null object of the wrong type throws.
            if (!TryTo<T>(subClassObject, out castedObject, throwErrorIfNull)) throw new InvalidCastException();
            return castedObject;
        }

        /// <summary>
        /// Tries to cast the specified object to T.
        /// </summary>
        /// <typeparam name="T">Base Type</typeparam>
        /// <param name="subClassObject">Target object</param>
        /// <param name="castedObject">Casted object</param>
        /// <param name="throwErrorIfNull">if set to <c>true</c> throws error if null.</param>
        /// <returns>True if subClassObject is instance of <see cref="T"/> or null, otherwise false</returns>
        /// <exception cref="System.NullReferenceException">If subClassObject is null and throwErrorIfNull is set</exception>
        public static bool TryTo<T>(object subClassObject, out T castedObject, bool throwErrorIfNull) where T : class
        {
            // Null is reported as a successful cast unless the caller asks to throw, so callers
            // cannot tell null input from a real match by the return value alone.
            if (subClassObject == null)
            {
                if (throwErrorIfNull) throw new NullReferenceException();
                castedObject = null;
                return true;
            }
            // "as" applies only reference and boxing conversions, never user-defined conversion
            // operators, so an object with an implicit operator to T still fails.
            castedObject = subClassObject as T;
            return castedObject != null;
        }
    }
}
