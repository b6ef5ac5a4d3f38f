/*
 * Declares an internal container contract: register types, instances or modules, then resolve,
 * build up or tear down objects. Registration methods return IDependencyInjector, so calls can be
 * chained. CreateChildContainer returns another injector, and the Parent property links an
 * injector to the one above it. IResolverOverride, declared alongside, is public, and Resolve,
 * ResolveAll and BuildUp each have overloads that take params arrays of it.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using PrireNor.Commons.DependencyInjection.Modules;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector
{
    internal interface IDependencyInjector : IDisposable
    {
        IDependencyInjector Parent { get; }

        IDependencyInjector RegisterType<T>();
        IDependencyInjector RegisterType<T>(LifetimeScopeType lifetimeScopeType);
        IDependencyInjector RegisterType<TFrom, TTo>() where TTo : TFrom;
        IDependencyInjector RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom;
        IDependencyInjector RegisterType(Type t);
        IDependencyInjector RegisterType(Type t, LifetimeScopeType lifetimeScopeType);
        IDependencyInjector RegisterType(Type from, Type to);
        IDependencyInjector RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType);

        IDependencyInjector RegisterInstance<TInterface>(TInterface instance);
        IDependencyInjector RegisterInstance<TInterface>(TInterface instance, LifetimeScopeType lifetimeScopeType);
        IDependencyInjector RegisterInstance(Type t, object instance);
        IDependencyInjector RegisterInstance(Type t, object instance, LifetimeScopeType lifetimeScopeType);

        /// <summary>
        /// Because the parameter is params, several modules can be registered in one call.
        /// </summary>
        IDependencyInjector RegisterModule(params IModule[] modules);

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

        IDependencyInjector CreateChildContainer();
    }

    public interface IResolverOverride
    {
        /// <summary>
        /// Follows the Try pattern: the bool result reports whether this override supplies an
        /// instance for keyType, and the instance comes back through the out parameter.
        /// </summary>
        bool TryGetObject(Type keyType, out object instance);
    }
}
