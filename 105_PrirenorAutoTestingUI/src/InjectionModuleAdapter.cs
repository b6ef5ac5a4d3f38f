using System;
using System.Reflection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Registration;
using CommonsBinder = PrireNor.Commons.DependencyInjection.DependencyInjector.IBinder;
using CommonsModule = PrireNor.Commons.DependencyInjection.Modules.IModule;

namespace Prirenor.AutoTesting.UI
{
    /// <summary>
    /// The modules of this application are written against Prirenor.Injection's IModule/IBinder,
    /// while the ApplicationFactory the launcher uses (PrireNor.Commons) registers its own
    /// IModule on its own binder: this hands each module the Commons binder behind the
    /// Prirenor.Injection contract.
    /// </summary>
    internal class InjectionModuleAdapter : CommonsModule
    {
        private readonly IModule _module;

        internal InjectionModuleAdapter(IModule module)
        {
            _module = module;
        }

        internal static CommonsModule Adapt(IModule module)
        {
            return new InjectionModuleAdapter(module);
        }

        public void Configure(CommonsBinder binder)
        {
            _module.Configure(new Binder(binder));
        }

        private class Binder : IBinder
        {
            private readonly CommonsBinder _binder;

            internal Binder(CommonsBinder binder)
            {
                _binder = binder;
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

            // The factory is shared, as the Prirenor.Injection injectors register it.
            public void RegisterFactory<TFrom, TTo>() where TTo : TFrom { _binder.RegisterType<TFrom, TTo>(LifetimeScopeType.Singleton); }
        }
    }
}
