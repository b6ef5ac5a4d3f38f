/*
 * Wraps a type in a binding that reports typeof(T); covariance lets a derived class's binding
 * stand where a base-typed binding is expected.
 */
using System;

namespace Prirenor.Injection.Factories
{
    public static class Bind
    {
        public static TypeBinding<T> To<T>()
        {
            return default(DefaultTypeBinding<T>);
        }

        private struct DefaultTypeBinding<T> : TypeBinding<T>
        {
            public Type Type => typeof(T);
        }

        public interface TypeBinding<out T>
        {
            Type Type { get; }
        }
    }
}
