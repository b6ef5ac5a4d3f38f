/*
 * Wires the metadata services into a dependency injection binder. The constructor only stores the
 * configuration and the parser binding, so nothing is bound until Configure runs. Configure
 * registers the configuration instance and the XPath parser. It then scans this assembly for
 * attributed default implementations and binds repositories, validation, tracing, localization,
 * serialization, catalog, migration, environment and persistence services. Every explicit type
 * binding uses the singleton scope.
 */
using System.Reflection;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Interfaces.ValidatorServices;
using Prirenor.Catalog.Tags;
using Prirenor.Injection.Attributes;
using static Prirenor.Injection.MapFactory.Bind;
using Prirenor.Injection.Registration;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.CatalogServices;
using Prirenor.MD.Deployment;
using Prirenor.MD.DescriptorServices;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices;
using Prirenor.MD.PersistenceServices.Catalog;
using Prirenor.MD.PersistenceServices.Catalog.Localization;
using Prirenor.MD.PersistenceServices.Catalog.Serialization;
using Prirenor.MD.PersistenceServices.Catalog.Serialization.Json;
using Prirenor.MD.PersistenceServices.Util;
using Prirenor.MD.Schemas;
using Prirenor.MD.Services.Metadata;
using Prirenor.MD.Services.Multilanguage;
using Prirenor.MD.Services.Persistence;
using Prirenor.MD.Services.Processes;
using Prirenor.MD.Services.Systems.Interfaces;
using Prirenor.MD.Services.Trace;
using Prirenor.MD.Trace;
using Prirenor.UtilCommon;
using Vision.DA;

namespace Prirenor.MD.Services
{
    public class MetadataServicesModule : IModule
    {
        private readonly CConfiguration _configuration;
        private readonly TypeBinding<IGlobalXPathParser> _globalXPathParserType;
        
        public MetadataServicesModule(CConfiguration configuration, TypeBinding<IGlobalXPathParser> globalXPathParserType)
        {
            // Requires the parser type to be a concrete, non-abstract class, since the container
            // must be able to create it.
            Check.IsTrue(globalXPathParserType.Type.IsClass && !globalXPathParserType.Type.IsAbstract);

            _configuration = configuration;
            _globalXPathParserType = globalXPathParserType;
        }
        
        public void Configure(IBinder binder)
        {   
            // The configuration object passed in is shared as-is with every component that depends
            // on CConfiguration.
            binder.RegisterInstance(_configuration);
            binder.RegisterType(typeof(IGlobalXPathParser), _globalXPathParserType.Type, LifetimeScopeType.Singleton);
            // Picks up the classes marked DefaultInterfaceImplementation in this assembly under
            // this module's namespace, such as the singleton authorization and query form
            // services.
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(MetadataServicesModule)), new[]{ typeof(MetadataServicesModule).Namespace });
            
            // Explicit bindings are made after the attribute scan.
            RegisterServicesTypes(binder);
        }

        private void RegisterServicesTypes(IBinder binder)
        {
            binder.RegisterType<IRepository, DefinitionRepository>(LifetimeScopeType.Singleton);
            binder.RegisterType<IFileRepository, FileDefinitionRepository>(LifetimeScopeType.Singleton);
           
            binder.RegisterType<IValidatorServices, DescriptorValidatorManager>(LifetimeScopeType.Singleton);
            
            binder.RegisterType<ITracer, Tracer>(LifetimeScopeType.Singleton);
            binder.RegisterType<ILocalizationPersister, LocalizationPersister>(LifetimeScopeType.Singleton);
            binder.RegisterType<ILocalizationManager, LocalizationManager>(LifetimeScopeType.Singleton);

            binder.RegisterType<Prirenor.MD.Catalog.Serialization.ISerializerServices, SerializerServicesManager>(LifetimeScopeType.Singleton);
            
            binder.RegisterType<IMetadataStoreServices, MetadataStoreServices>(LifetimeScopeType.Singleton);
            // This ICatalogServices is what every ServiceBase-derived service here gets through
            // its constructor.
            binder.RegisterType<ICatalogServices, CatalogServicesManager>(LifetimeScopeType.Singleton);

            binder.RegisterType<IMigrationEnvironmentService, MigrationEnvironmentService>(LifetimeScopeType.Singleton);
            // Does the same attribute scan for the catalog services library, restricted to
            // CatalogServicesManager's namespace.
            binder.RegisterDefaultInterfaceImplementations(Assembly.GetAssembly(typeof(CatalogServicesManager)), new[] { typeof(CatalogServicesManager).Namespace });
            
            binder.RegisterType<IEnvironmentServices, EnvironmentServices>(LifetimeScopeType.Singleton);

            binder.RegisterType<IResolvePersistence, ResolvePersistence>(LifetimeScopeType.Singleton);

            // Open generic binding, so any closed IInterfaceServices<T> resolves to
            // InterfaceServices<T>.
            binder.RegisterType(typeof(IInterfaceServices<>), typeof(InterfaceServices<>), LifetimeScopeType.Singleton);

            binder.RegisterType<IChangeSet, ChangeSet>(LifetimeScopeType.Singleton);

            // These three are registered from the annotations on the types themselves instead of
            // from an interface and type pair given here.
            binder.RegisterAnnotatedInterfaceImplementation<MetadataRelationalFacade>();
            binder.RegisterAnnotatedInterfaceImplementation<EntitiesMultilanguageFacade>();
            binder.RegisterAnnotatedInterfaceImplementation<ApplicationServices>();
        }
    }
}
