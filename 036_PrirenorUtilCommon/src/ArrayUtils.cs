using System;

namespace Prirenor.UtilCommon
{
    /// <summary>
    /// Array.Clone makes a shallow copy: a new array holding the same element references, so
    /// reference-type elements are shared with the source. A null array throws
    /// NullReferenceException.
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// Realiza el clonado de un array
        /// </summary>
        /// <typeparam name="T">Tipo de dato a clonar</typeparam>
        /// <param name="oCollection">Array a clonar</param>
        /// <returns>Un nuevo array exactamente igual</returns>
        public static T[] CloneArray<T>(this T[] oCollection)
        {
            return (T[])oCollection.Clone();
        }
    }
}
