using System;
using Prirenor.Injection.Factories;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Class annotations of bindings, is the same concept like Bind in C#
    /// </summary>
    public static class Bind
    {
        /// <summary>
        /// helper class to map an interface to a concrete binding
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static TypeBinding<T> To<T>()
        {
            // The struct carries no data; only its type argument matters, so a default value is
            // enough.
            return new DefaultTypeBinding<T>();
        }

        /// <summary>
        /// Boxed once as the interface; it has no fields, so copies are equal.
        /// </summary>
        struct DefaultTypeBinding<T> : TypeBinding<T>
        {
            public Type Type
            {
                get { return typeof(T); }
            }
        }

        /// <summary>
        /// Binding, denotes the interface <typeparamref name="T"/> with the concrete type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public interface TypeBinding<out T>
        {
            Type Type { get; }
        }
    }
}
