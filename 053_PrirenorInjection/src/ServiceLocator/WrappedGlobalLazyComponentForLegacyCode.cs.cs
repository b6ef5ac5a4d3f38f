/*
 * Static access point that gives one TService proxy per closed generic type, backed by a
 * LazyServiceWrapperBuilder. Register supplies the lazy target, Service returns the proxy and
 * Reset clears the target.
 */
using System;
using Prirenor.Injection.Factories;
using Prirenor.UtilCommon;

namespace Prirenor.Injection.ServiceLocator
{
    public abstract class WrappedGlobalLazyComponentForLegacyCode<TService>
        where TService : class
    {
        static LazyServiceWrapperBuilder<TService> _wrapperBuilder;

        public static TService Service
        {
            get { return _wrapperBuilder.Wrapper; }
        }

        public static bool IsServiceUp
        {
            get { return _wrapperBuilder.IsServiceUp; }
        }

        /// <summary>
        /// Runs before any static member is used; Check.IsInterface is applied to TService before
        /// the builder is created.
        /// </summary>
        static WrappedGlobalLazyComponentForLegacyCode()
        {
            Check.IsInterface(typeof(TService));
            _wrapperBuilder = new LazyServiceWrapperBuilder<TService>();
        }

        public static void Register(LazyObject<TService> lazyService)
        {
            // Null is rejected here as well, before the call is passed on to the builder.
            if (lazyService == null) throw new ApplicationException(string.Format("Invalid service instance for {0}", typeof(TService)));
            _wrapperBuilder.Register(lazyService);
        }

        public static void Reset()
        {
            _wrapperBuilder.Reset();
        }
    }
}
