/*
 * Combines IBinder registration with verification and resolution by generic or Type, optionally
 * with assisted-field callbacks, and is disposable.
 */
using System;
using Prirenor.Injection.Registration;

namespace Prirenor.Injection
{
    public interface IDependencyInjector : IBinder, IDisposable
    {
        void Verify();

        T Resolve<T>();
        T Resolve<T>(params Func<object, object>[] assistedFields);
        
        object Resolve(Type t);
        object Resolve(Type t, params Func<object, object>[] assistedFields);
    }
}
