/*
 * Builds a Castle interface proxy for TService whose calls go through an interceptor that can be
 * pointed at another lazy target. Register sets the target and Reset clears it. Wrapper creates
 * the proxy on its first read, and throws ApplicationException if no target has been registered
 * yet.
 */
using System;
using Prirenor.Injection.Factories;
using Castle.DynamicProxy;

namespace Prirenor.Injection.ServiceLocator
{
    /// <summary>
    /// Implementation of a Wrapper to deal with dynamic proxies using Castle Dynamic Proxies
    /// </summary>
    internal class LazyServiceWrapperBuilder<TService>
        where TService : class
    {
        /// <summary>
        /// Both fields are static, so they are shared by every builder with the same TService, and
        /// each new builder replaces the shared interceptor.
        /// </summary>
        static LazyServiceWrapperInterceptor<TService> _interceptor;
        static TService _wrapper;

        public TService Wrapper
        {
            get
            {
                // The proxy is built only once; later Register calls change where the interceptor
                // sends calls rather than rebuilding it.
                if (_wrapper == null) CreateWrapper();
                return _wrapper;
            }
        }

        public bool IsServiceUp
        {
            // True from Register until Reset.
            get { return _interceptor.CurrentLazyTarget != null; }
        }

        public LazyServiceWrapperBuilder()
        {
            _interceptor = new LazyServiceWrapperInterceptor<TService>(null);
        }

        public void Register(LazyObject<TService> lazyService)
        {
            if (lazyService == null) throw new ApplicationException(string.Format("Invalid service instance for {0}", typeof(TService)));
            _interceptor.CurrentLazyTarget = lazyService;
        }

        public void Reset()
        {
            _interceptor.CurrentLazyTarget = null;
        }

        static void CreateWrapper()
        {
            if (_interceptor.CurrentLazyTarget == null) throw new ApplicationException(string.Format("Invalid service instance for {0}", typeof(TService)));
            var generator = new ProxyGenerator();
            // Reading Value here loads the lazy object, which becomes the initial proxy target.
            _wrapper = (TService)generator.CreateInterfaceProxyWithTargetInterface(typeof(TService), _interceptor.CurrentLazyTarget.Value,
                                                                                                                     _interceptor);
        }
    }
}
