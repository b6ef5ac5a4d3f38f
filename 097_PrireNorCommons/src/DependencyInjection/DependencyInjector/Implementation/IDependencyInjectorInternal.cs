/*
 * Gives the same registration, resolution, build-up and teardown signatures as the other injector
 * contract, but every member that returns a container returns IDependencyInjectorInternal. It adds
 * registration of assisted-injection factories and initializers. Each of these comes as a generic
 * overload constrained to class types implementing the matching interface, plus a Type overload
 * that takes the same provider. With these contracts, code holding this interface works only with
 * internal container types.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.DependencyInjection.Modules;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByConstructor;
using PrireNor.Commons.DependencyInjection.DependencyInjector.AssistedInjection.ByMethod;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    internal interface IDependencyInjectorInternal : IDisposable
    {
        /// <summary>
        /// Parent is typed to the internal interface, so walking up a container hierarchy never
        /// leaves this contract.
        /// </summary>
        IDependencyInjectorInternal Parent { get; }

        IDependencyInjectorInternal RegisterType<T>();
        IDependencyInjectorInternal RegisterType<T>(LifetimeScopeType lifetimeScopeType);
        IDependencyInjectorInternal RegisterType<TFrom, TTo>() where TTo : TFrom;
        IDependencyInjectorInternal RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom;
        IDependencyInjectorInternal RegisterType(Type t);
        IDependencyInjectorInternal RegisterType(Type t, LifetimeScopeType lifetimeScopeType);
        IDependencyInjectorInternal RegisterType(Type from, Type to);
        IDependencyInjectorInternal RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType);

        IDependencyInjectorInternal RegisterInstance<TInterface>(TInterface instance);
        IDependencyInjectorInternal RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType);
        IDependencyInjectorInternal RegisterInstance(Type t, object instance);
        IDependencyInjectorInternal RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType);

        IDependencyInjectorInternal RegisterModule(params IModule[] modules);

        /// <summary>
        /// The where clause requires TFactory to be a reference type implementing
        /// IAssistedInjectionFactory, and the compiler checks it. The Type overload below takes any
        /// Type, so that check does not apply there.
        /// </summary>
        IDependencyInjectorInternal RegisterAssistedInjectionFactory<TFactory>(AssistedFactoryProvider factoryProvider) where TFactory : class, Prirenor.Injection.MapAssistedFactory.IAssistedInjectionFactory;
        IDependencyInjectorInternal RegisterAssistedInjectionFactory(Type factoryType, AssistedFactoryProvider factoryProvider);
        /// <summary>
        /// TInitializer must be a class implementing IAssistedInjectionInitializer, and the
        /// compiler checks it. The Type overload below accepts any Type with no such compile-time
        /// check.
        /// </summary>
        IDependencyInjectorInternal RegisterAssistedInjectionInitializer<TInitializer>(AssistedInitializerProvider initializerProvider) where TInitializer : class, IAssistedInjectionInitializer;
        IDependencyInjectorInternal RegisterAssistedInjectionInitializer(Type initializerType, AssistedInitializerProvider initializerProvider);

        T Resolve<T>();
        T Resolve<T>(params IResolverOverride[] resolverOverrides);
        object Resolve(Type t);
        object Resolve(Type t, params IResolverOverride[] resolverOverrides);
        IEnumerable<T> ResolveAll<T>();
        IEnumerable<T> ResolveAll<T>(params IResolverOverride[] resolverOverrides);
        IEnumerable<object> ResolveAll(Type t);
        IEnumerable<object> ResolveAll(Type t, params IResolverOverride[] resolverOverrides);

        T BuildUp<T>(T existing);
        T BuildUp<T>(T existing, params IResolverOverride[] resolverOverrides);
        object BuildUp(Type t, object existing);
        object BuildUp(Type t, object existing, params IResolverOverride[] resolverOverrides);

        void Teardown(object o);

        IDependencyInjectorInternal CreateChildContainer();
    }
}
