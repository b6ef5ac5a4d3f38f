/*
 * Adapts the framework Lazy<T> to the injection library's lazy interfaces. The constructors pass
 * straight through, IsLoaded reports whether the value exists, and the explicit
 * LazyObject<T>.Value runs the same one-time factory as Lazy.Value.
 */
using System;
using System.Threading;
using Prirenor.Injection.Factories;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    public class DefaultLazy<T> : Lazy<T>, LazyObject<T>, ILazyObject where T : class
    {
        public DefaultLazy(Func<T> valueFactory)
            : base(valueFactory) { }

        public DefaultLazy(Func<T> valueFactory, bool isThreadSafe)
            : base(valueFactory, isThreadSafe) { }

        public DefaultLazy(Func<T> valueFactory, LazyThreadSafetyMode mode)
            : base(valueFactory, mode) { }

        public bool IsLoaded
        {
            get { return IsValueCreated; }
        }

        T LazyObject<T>.Value
        {
            get { return Value; }
        }
    }
}
