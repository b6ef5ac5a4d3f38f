/*
 * Declares what a dependency-injection binder can register: concrete types, mappings from an
 * interface to an implementation, ready-made instances, assisted-injection factories and
 * initializers, map providers, annotation-driven registrations and submodules. Every method
 * returns an IBinder, so several registrations can be chained in one expression. Most
 * registrations come as a generic overload paired with a System.Type overload. A module receives
 * an IBinder in IModule.Configure and makes its registrations there.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapAssistedFactory;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;
namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    using AssistedInjection.ByConstructor;
    using AssistedInjection.ByMethod;
    using System;
    using Modules;
    using MapAssistedFactories;
    using System.Reflection;
    using MapProviders;

    public interface IBinder
    {
        #region Interfaz methods

        #region Register Type

        IBinder RegisterType<T>();

        /// <summary>
        /// LifetimeScopeType.Default has the same underlying value as InstancePerDependency, so
        /// passing either of them gives the same argument.
        /// </summary>
        IBinder RegisterType<T>(LifetimeScopeType lifetimeScopeType);

        /// <summary>
        /// The TTo : TFrom constraint makes the compiler reject an implementation type that cannot
        /// be assigned to TFrom.
        /// </summary>
        IBinder RegisterType<TFrom, TTo>()
          where TTo : TFrom;

        IBinder RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType)
        where TTo : TFrom;

        IBinder RegisterType(Type t);

        IBinder RegisterType(Type t, LifetimeScopeType lifetimeScopeType);

        /// <summary>
        /// Unlike the generic form, these Type overloads have no compile-time check that to can be
        /// assigned to from.
        /// </summary>
        IBinder RegisterType(Type from, Type to);

        IBinder RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType);

        #endregion

        #region Register Instance

        IBinder RegisterInstance<TInterface>(TInterface instance);

        IBinder RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType);

        /// <summary>
        /// The instance is typed as object here, so nothing at compile time ties it to t.
        /// </summary>
        IBinder RegisterInstance(Type t, object instance);

        IBinder RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType);

        #endregion

        #region Register Assisted Injection

        /// <summary>
        /// TFactory must implement IAssistedInjectionFactory and be a reference type, which still
        /// allows interface types.
        /// </summary>
        IBinder RegisterAssistedInjectionFactory<TFactory>(AssistedFactoryProvider factoryProvider)
            where TFactory : class, IAssistedInjectionFactory;

        IBinder RegisterAssistedInjectionFactory(Type factoryType, AssistedFactoryProvider factoryProvider);

        IBinder RegisterAssistedInjectionInitializer<TInitializer>(AssistedInitializerProvider initializerProvider)
            where TInitializer : class, IAssistedInjectionInitializer;

        IBinder RegisterAssistedInjectionInitializer(Type initializerType, AssistedInitializerProvider initializerProvider);

        #endregion

        #region Register Map

        IBinder RegisterMapProvider<TProvider>(MapProviderGenerator mapProviderGenerator)
            where TProvider : class, IMapProvider;

        IBinder RegisterMapProvider(Type providerType, MapProviderGenerator mapProviderGenerator);

        IBinder RegisterMapAssistedFactory<TAssistedFactory>(MapAssistedFactoryGenerator mapAssistedFactoryGenerator)
            where TAssistedFactory : class, IMapAssistedFactory;

        IBinder RegisterMapAssistedFactory(Type mapAssistedFactoryType, MapAssistedFactoryGenerator mapAssistedFactoryGenerator);

        #endregion

        #region Register Annotated 

        /// <summary>
        /// nameSpaces is a params array, so callers may pass no namespaces, several of them, or a
        /// ready string array.
        /// </summary>
        IBinder RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces);

        IBinder RegisterAnnotatedInterfaceImplementation<TInterfaceImplementation>();

        IBinder RegisterAnnotatedInterfaceImplementation(Type interfaceImplementationType);

        IBinder RegisterAnnotatedLifetime<TTypeWithLifetime>();

        IBinder RegisterAnnotatedLifetime(Type typeWithLifetime);

        /// <summary>
        /// These generic annotated overloads require the matching interface, but unlike the
        /// provider-based registrations they do not require a reference type.
        /// </summary>
        IBinder RegisterAnnotatedAssistedFactory<TAssistedFactory>() where TAssistedFactory : IAssistedInjectionFactory;

        IBinder RegisterAnnotatedAssistedFactory(Type assistedFactoryType);

        IBinder RegisterAnnotatedAssistedInitializer<TAssistedInitializer>() where TAssistedInitializer : IAssistedInjectionInitializer;

        IBinder RegisterAnnotatedAssistedInitializer(Type assistedInitializerType);

        IBinder RegisterAnnotatedMapProvider<TMapProvider>() where TMapProvider : IMapProvider;

        IBinder RegisterAnnotatedMapProvider(Type mapProviderType);

        IBinder RegisterAnnotatedMapProviderKeyTypeMapping<TMapProviderKeyTypeMapping>() where TMapProviderKeyTypeMapping : IKeyTypeMapping;

        IBinder RegisterAnnotatedMapProviderKeyTypeMapping(Type mapProviderKeyTypeMappingType);

        #endregion

        #region Register Submodule

        /// <summary>
        /// Takes any number of ISubModule values, and each of them has its own Configure(IBinder).
        /// </summary>
        IBinder RegisterSubModule(params ISubModule[] subModules);

        #endregion

        #endregion
    }
}
