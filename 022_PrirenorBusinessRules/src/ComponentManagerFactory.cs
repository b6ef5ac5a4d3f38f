/*
 * Maps each manager kind to the class that implements it, so the injection factory base can build
 * an IComponentLibraryManager for a requested kind. It is registered as a singleton default
 * implementation.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.Web.Interfaces.BusinessRules;
using System.Collections.Generic;

namespace Prirenor.BusinessRules
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ComponentManagerFactory : FactoryBase<ManagerType, IComponentLibraryManager>,
        IComponentManagerFactory
    {
        public ComponentManagerFactory(IDependencyInjector injector) : base(injector) { }

        protected override Dictionary<ManagerType, Bind.TypeBinding<IComponentLibraryManager>> Types
        {
            get
            {
                // A new dictionary is built on each read, and only COMPONENTLIB is mapped, so
                // other kinds have no binding here.
                var types =
                new Dictionary<ManagerType, Bind.TypeBinding<IComponentLibraryManager>>() 
                { 
                    { ManagerType.COMPONENTLIB, Bind.To<ComponentLibraryManager>() } 
                };

                return types;
            }
        }
    }
}
