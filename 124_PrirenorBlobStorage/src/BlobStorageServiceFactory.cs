/*
 * Maps each blob storage type to the service class the base factory creates through the injector.
 * Only Azure file storage is bound, and the factory is registered as a singleton.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.BlobStorage
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class BlobStorageServiceFactory : FactoryBase<BlobStorageTypes, IBlobStorageService>, IBlobStorageServiceFactory
    {
        public BlobStorageServiceFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read. A type missing here has no binding.
        /// </summary>
        protected override Dictionary<BlobStorageTypes, TypeBinding<IBlobStorageService>> Types => new Dictionary<BlobStorageTypes, TypeBinding<IBlobStorageService>>
        {
            { BlobStorageTypes.AzureFileStorage, To<AzureBlobStorageService>() }
        };
    }
}
