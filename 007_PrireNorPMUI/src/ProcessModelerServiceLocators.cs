namespace PrireNor.PM.UI
{
    using System;
    using PrireNor.Commons.DependencyInjection.DependencyInjector.Attributes;
    using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;
    using PrireNor.Commons.DependencyInjection.Modules;
    using PrireNor.Commons.ServiceLocator;

    using PrireNor.Commons.DependencyInjection.DependencyInjector;
    using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;


    /// <summary>
    /// Class used to configure the [cpm] creation of the classes 
    /// that provide services to the service locators
    /// </summary>
    [DefaultMapProviderKeyTypeMappingDefinition(KeyType = typeof(Type), BaseType = typeof(ILazyObject), MapProviderType = typeof(IProcessModelerServiceLocatorsFactory))]
    internal class ProcessModelerServiceLocatorsFactoryMapping : IKeyTypeMapping<Type, ILazyObject>, IKeyTypeMapping
    {
        /// <summary>
        /// Gets an object containing the mapping of all framework service locator types
        /// </summary>
        /// <returns>An object containing the mapping of all framework service locator types</returns>
        public KeyTypeMap<Type, ILazyObject> GetKeyTypeMapping()
        {
            // The list is built once and cached, with duplicate service types already removed, so
            // the map holds one lazy object per service type.
            return ServiceLocatorBindingUtil.GetKeyTypeMapping(ProcessModelerServiceLocatorsTypes.GetServiceLocatorTypes());
        }
    }

    /// <summary>
    /// Constructs a locator and registers services using specific implementation
    /// </summary>
    //Don't change this attribute {4B47F461-234E-4101-B04B-0177792AD12F}
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    //Don't change this attribute {4B47F461-234E-4101-B04B-0177792AD12F}
    internal class ProcessModelerServiceLocators : IProcessModelerServiceLocators
    {
        /// <summary>
        /// Supplies the locator instances that RegisterServices binds the listed types into.
        /// </summary>
        private readonly IProcessModelerServiceLocatorsFactory _serviceLocatorsFactory;

        /// <summary>
        /// Initializes a new instace of the <see cref="ProcessModelerServiceLocators" /> class.
        /// </summary>
        /// <param name="serviceLocatorsFactory">The service locators factory.</param>
        internal ProcessModelerServiceLocators(IProcessModelerServiceLocatorsFactory serviceLocatorsFactory) {
        	_serviceLocatorsFactory = serviceLocatorsFactory; 
    	}

        /// <summary>
        /// Registers all the services
        /// </summary>
        public void RegisterServices()
        {
            // Uses the same cached binding list as the factory mapping, so the registered services
            // match the mapped locators one to one.
            ServiceLocatorBindingUtil.RegisterServicesInServiceLocators(
                ProcessModelerServiceLocatorsTypes.GetServiceLocatorTypes(),
                _serviceLocatorsFactory.GetAllInstances());
        }

        /// <summary>
        /// Unregisters all services
        /// </summary>
        public void UnregisterServices()
        {
            // Resets every locator named in the binding list; calling it before RegisterServices
            // only resets locators that hold nothing yet.
            ServiceLocatorBindingUtil.ResetServiceLocators(
                ProcessModelerServiceLocatorsTypes.GetServiceLocatorTypes());
        }
    }

    //Module definition
    internal class ProcessModelerServiceLocatorsModule : IModule
	{
		/// <summary>
        /// Registers all the services within the module.
		/// </summary>
        /// <param name="binder">Current binder.</param>
		public void Configure(IBinder binder)
		{
            // Both registrations are needed: the first creates the singleton that registers
            // services, the second supplies the factory map that its constructor depends on.
            binder.RegisterAnnotatedInterfaceImplementation<ProcessModelerServiceLocators>();
			binder.RegisterAnnotatedMapProviderKeyTypeMapping<ProcessModelerServiceLocatorsFactoryMapping>();
        }
	}
}
