/*
 * Derives all three binding types from its generic arguments; TServiceLocator must derive from
 * GlobalLazyComponentForLegacyCode of the same TService.
 */
using System;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Commons.ServiceLocator
{
    public class ServiceLocatorTypeBinding<TService, TServiceLocator> : IServiceLocatorTypeBinding
        where TService : class
        where TServiceLocator : GlobalLazyComponentForLegacyCode<TService>
    {

        #region Interface IServiceLocatorTypeBinding

        public Type ServiceType { get { return typeof(TService); } }
        public Type ServiceLocatorType { get { return typeof(TServiceLocator); } }
        /// <summary>
        /// Closes the open LazyObject&lt;&gt; over TService on each read, so TService Foo gives
        /// LazyObject&lt;Foo&gt;.
        /// </summary>
        public Type ServiceLazyType { get { return typeof(Prirenor.Injection.Factories.LazyObject<>).MakeGenericType(new[] { typeof(TService) }); } }

        #endregion
    }
}
