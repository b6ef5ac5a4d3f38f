/*
 * Puts off resolving a T from the injector until Value is first read, then keeps and returns that
 * same result; IsLoaded reports whether that resolution has happened yet.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    internal class DefaultLazyObject<T> : LazyObject<T>
         where T : class
    {
        private UnityDependencyInjector _dependencyInjector;
        private T _value;
        private bool _isLoaded;

        public T Value
        {
            get
            {
                if (!_isLoaded)
                {
                    _value = _dependencyInjector.Resolve<T>();
                    // The injector reference is released after the single Resolve, and _isLoaded
                    // stops any later read from reaching the now null field.
                    _dependencyInjector = null;
                    _isLoaded = true;
                }

                return _value;
            }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        internal DefaultLazyObject(IDependencyInjector dependencyInjector)
        {
            _dependencyInjector = (UnityDependencyInjector)dependencyInjector;
            _value = default(T);
            _isLoaded = false;
        }
    }
}
