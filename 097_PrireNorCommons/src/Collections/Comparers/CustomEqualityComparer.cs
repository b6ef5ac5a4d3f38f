using System;
using System.Collections.Generic;
using Prirenor.UtilCommon;

namespace PrireNor.Commons.Collections.Comparers
{
    /// <summary>
    /// Implements a IEqualityComparer to enable to type classes providing explicit
    /// a equals method and a hash method.
    /// </summary>
    public class CustomEqualityComparer<T> : IEqualityComparer<T>
    {
        /// <summary>
        /// An equality delegate is required. The hash delegate may be null, which falls back to the
        /// object's own GetHashCode.
        /// </summary>
        public CustomEqualityComparer(Func<T, T, bool> equals, Func<T, int> getHashCode)
        {
            // Control parameters
            Check.IsNotNull(equals);

            EqualsMethod = equals;
            GetHashCodeMethod = getHashCode;
        }

        public Func<T, T, bool> EqualsMethod { get; private set; }
        public Func<T, int> GetHashCodeMethod { get; private set; }

        bool IEqualityComparer<T>.Equals(T x, T y)
        {
            return EqualsMethod(x, y);
        }

        int IEqualityComparer<T>.GetHashCode(T obj)
        {
            if (GetHashCodeMethod == null)
            {
                // The fallback must agree with EqualsMethod, or hash containers will miss matches.
                // A null obj throws NullReferenceException.
                return obj.GetHashCode();
            }

            return GetHashCodeMethod(obj);
        }
    }
}
