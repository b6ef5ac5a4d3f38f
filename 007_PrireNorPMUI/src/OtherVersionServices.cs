// Classes of another version that the callers in this part name, with only the members
// they call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using PrireNor.Commons.DependencyInjection.DependencyInjector;
using PrireNor.Commons.DependencyInjection.Modules;
using Prirenor.Injection.MapFactory;
using PrireNor.Commons.ServiceLocator;
using Prirenor.Injection.Factories;

namespace PrireNor.PM.UI
{
    /// <summary>
    /// Builds the map and registers the services of the service locators listed in a binding list
    /// </summary>
    internal static class ServiceLocatorBindingUtil
    {
        public static KeyTypeMap<Type, ILazyObject> GetKeyTypeMapping(IEnumerable<IServiceLocatorTypeBinding> bindings)
        {
            var map = new KeyTypeMap<Type, ILazyObject>();
            foreach (var binding in bindings)
            {
                map.AddBinding(binding.ServiceType, binding.ServiceLazyType);
            }
            return map;
        }

        public static void RegisterServicesInServiceLocators<TObject>(IEnumerable<IServiceLocatorTypeBinding> bindings, IDictionary<Type, TObject> instances)
        {
            foreach (var binding in bindings)
            {
                TObject instance;
                if (instances.TryGetValue(binding.ServiceType, out instance))
                {
                    InvokeStatic(binding.ServiceLocatorType, "Register", instance);
                }
            }
        }

        public static void ResetServiceLocators(IEnumerable<IServiceLocatorTypeBinding> bindings)
        {
            foreach (var binding in bindings)
            {
                InvokeStatic(binding.ServiceLocatorType, "Reset");
            }
        }

        private static void InvokeStatic(Type type, string name, params object[] args)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                if (method != null && method.GetParameters().Length == args.Length)
                {
                    method.Invoke(null, args);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Registers the default interface implementations of the BPSim UI controls (the simulation
    /// views, presenters and their factories of PrireNor.PM.UI.Controls)
    /// </summary>
    internal class BPSimUIControlsModule : IModule
    {
        public void Configure(IBinder binder)
        {
            binder.RegisterDefaultInterfaceImplementations(
                Assembly.GetAssembly(typeof(PrireNor.PM.UI.Controls.BpmnStencil)),
                new[] { typeof(PrireNor.PM.UI.Controls.BpmnStencil).Namespace + ".Simulation" });
        }
    }
}
