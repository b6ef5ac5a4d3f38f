/*
 * Castle interceptor that, before every call, aims the invocation at the current lazy target's
 * Value and then proceeds. As a result, a proxy always follows whichever target was registered
 * last.
 */
using System.Diagnostics;
using Prirenor.Injection.Factories;
using Castle.DynamicProxy;

namespace Prirenor.Injection.ServiceLocator
{
    /// <summary>
    /// <see cref="IInterceptor"/> for interface <typeparamref name="TService"/> when wrapping lazy instance
    /// </summary>
    /// <typeparam name="TService"></typeparam>
    internal class LazyServiceWrapperInterceptor<TService> : IInterceptor
        where TService : class
    {
        public LazyObject<TService> CurrentLazyTarget { get; set; }

        public LazyServiceWrapperInterceptor(LazyObject<TService> currentLazyTarget)
        {
            CurrentLazyTarget = currentLazyTarget;
        }

        [DebuggerStepThrough]
        public void Intercept(IInvocation invocation)
        {
            // Value is read on every call; after Reset, CurrentLazyTarget is null and this line
            // throws NullReferenceException.
            if (!ReferenceEquals(invocation.InvocationTarget, CurrentLazyTarget.Value))
            {
                ((IChangeProxyTarget)invocation).ChangeInvocationTarget(CurrentLazyTarget.Value);
            }

            // Retargeting must happen before Proceed so the call runs on the current instance.
            invocation.Proceed();
        }
    }
}
