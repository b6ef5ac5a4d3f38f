using System;
using System.Reflection;
using Prirenor.Injection.Attributes;

namespace PrireNor.Commons.DependencyInjection.DependencyInjector.Implementation
{
    /// <summary>
    /// The <see cref="Prirenor.Injection.IDependencyInjector"/> that classes built by this container
    /// take (the key-type factories derived from Prirenor.Injection's FactoryBase): it resolves and
    /// registers through the <see cref="UnityDependencyInjector"/> it is made for.
    /// </summary>
    internal class InjectionDependencyInjector : Prirenor.Injection.IDependencyInjector
    {
        private readonly UnityDependencyInjector _injector;
        private readonly InjectionBinder _binder;

        internal InjectionDependencyInjector(UnityDependencyInjector injector)
        {
            _injector = injector;
            _binder = new InjectionBinder(injector);
        }

        public void RegisterType<T>() { _binder.RegisterType<T>(); }

        public void RegisterType<TFrom, TTo>() where TTo : TFrom { _binder.RegisterType<TFrom, TTo>(); }

        public void RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom { _binder.RegisterType<TFrom, TTo>(lifetimeScopeType); }

        public void RegisterType(Type t) { _binder.RegisterType(t); }

        public void RegisterType(Type from, Type to) { _binder.RegisterType(from, to); }

        public void RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType) { _binder.RegisterType(from, to, lifetimeScopeType); }

        public void RegisterInstance<TFrom>(TFrom instance) { _binder.RegisterInstance<TFrom>(instance); }

        public void RegisterInstance(Type from, object instance) { _binder.RegisterInstance(from, instance); }

        public void RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces) { _binder.RegisterDefaultInterfaceImplementations(assembly, nameSpaces); }

        public void RegisterFactory<TFrom, TTo>() where TTo : TFrom { _binder.RegisterType<TFrom, TTo>(LifetimeScopeType.Singleton); }

        /// <summary>Unity builds each registration when it is first resolved: there is nothing to check ahead.</summary>
        public void Verify()
        {
        }

        public T Resolve<T>() { return _injector.Resolve<T>(); }

        public T Resolve<T>(params Func<object, object>[] assistedFields) { return (T)Resolve(typeof(T), assistedFields); }

        public object Resolve(Type t) { return _injector.Resolve(t); }

        /// <summary>Each assisted field sets the property named by its lambda's parameter to the value it returns.</summary>
        public object Resolve(Type t, params Func<object, object>[] assistedFields)
        {
            var instance = _injector.Resolve(t);
            foreach (var field in assistedFields)
            {
                instance.GetType().GetProperty(field.Method.GetParameters()[0].Name).SetValue(instance, field.Invoke(null), null);
            }
            return instance;
        }

        /// <summary>The container belongs to its application, which disposes it.</summary>
        public void Dispose()
        {
        }
    }
}
