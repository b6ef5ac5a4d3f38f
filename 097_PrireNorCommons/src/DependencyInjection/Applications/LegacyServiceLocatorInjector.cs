/*
 * Adapts the injector held in its one field to the legacy injector interface, so legacy code
 * registers and resolves against the same container. Most members forward directly. Assisted
 * resolves first build the instance through the wrapped injector and then assign properties from
 * the delegates. Default interface registration casts the wrapped injector to the Unity
 * implementation, so it works only when the wrapper holds one. Factories receive this adapter
 * rather than the wrapped injector.
 */
using System;
using System.Reflection;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using Prirenor.Injection.Attributes;
using LegacyInjector = Prirenor.Injection.IDependencyInjector;

namespace PrireNor.Commons.DependencyInjection.Applications
{
    /// <summary>
    /// The container an application was built in, as the legacy service locator
    /// (Prirenor.Injection.ServiceLocator.ServiceLocatorInstance) reaches it: its
    /// GlobalLazyComponentForLegacyCode services are resolved there.
    /// </summary>
    internal class LegacyServiceLocatorInjector : LegacyInjector
    {
        private readonly IDependencyInjector _injector;

        public LegacyServiceLocatorInjector(IDependencyInjector injector)
        {
            _injector = injector;
        }

        /// <summary>
        /// Does nothing, because registrations go straight to the wrapped injector and this adapter
        /// keeps nothing of its own to check.
        /// </summary>
        public void Verify() { }

        public T Resolve<T>() => _injector.Resolve<T>();

        public T Resolve<T>(params Func<object, object>[] assistedFields) => (T)Resolve(typeof(T), assistedFields);

        public object Resolve(Type t) => _injector.Resolve(t);

        public object Resolve(Type t, params Func<object, object>[] assistedFields)
        {
            object instance = _injector.Resolve(t);
            // As in the application factory of Prirenor.Injection: x => value sets the property x.
            foreach (Func<object, object> field in assistedFields)
            {
                // The property name comes from the lambda's parameter name: for Title => "x", the
                // property Title of the instance is set to "x". Each parameter name must match a
                // public property of t; otherwise GetProperty returns null and the call throws.
                t.GetProperty(field.Method.GetParameters()[0].Name).SetValue(instance, field.Invoke(null));
            }
            return instance;
        }

        public void RegisterType<T>() => _injector.RegisterType<T>();
        public void RegisterType<TFrom, TTo>() where TTo : TFrom => _injector.RegisterType<TFrom, TTo>();
        public void RegisterType<TFrom, TTo>(LifetimeScopeType lifetimeScopeType) where TTo : TFrom => _injector.RegisterType<TFrom, TTo>(lifetimeScopeType);
        public void RegisterType(Type t) => _injector.RegisterType(t);
        public void RegisterType(Type from, Type to) => _injector.RegisterType(from, to);
        public void RegisterType(Type from, Type to, LifetimeScopeType lifetimeScopeType) => _injector.RegisterType(from, to, lifetimeScopeType);
        public void RegisterInstance<TFrom>(TFrom instance) => _injector.RegisterInstance<TFrom>(instance);
        public void RegisterInstance(Type from, object instance) => _injector.RegisterInstance(from, instance);

        public void RegisterDefaultInterfaceImplementations(Assembly assembly, params string[] nameSpaces)
        {
            // Throws InvalidCastException if the wrapped injector is another implementation of the
            // interface.
            new DependencyInjector.Implementation.InjectionBinder((DependencyInjector.Implementation.UnityDependencyInjector)_injector).RegisterDefaultInterfaceImplementations(assembly, nameSpaces);
        }

        /// <summary>
        /// Passing this gives the factory's constructor the legacy interface, not the newer one.
        /// </summary>
        public void RegisterFactory<TFrom, TTo>() where TTo : TFrom
        {
            // The factory type takes the injector in its constructor and is made once, at registration.
            _injector.RegisterInstance<TFrom>((TFrom)Activator.CreateInstance(typeof(TTo), this));
        }

        /// <summary>
        /// Leaves the wrapped injector undisposed, so disposing this adapter does not end the
        /// container.
        /// </summary>
        public void Dispose() { }
    }
}
