/*
 * Resolves an ICloudStorageAdapter for a CloudStorageTypes key through FactoryBase, and is
 * registered as the singleton default implementation of ICloudStorageFactory.
 * CloudStorageAdapterProvider uses it. Types binds BLOB_STORAGE to BlobStorageAdapter and
 * DOCUMENT_MANAGER to DocumentManagerServiceAdapter, and the dictionary is built anew on each
 * read. The explicit IFactory members only forward to the inherited methods, so lookup behaviour
 * is the base class's.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Web.Services.Rest.BlobStorage;
using PrireNor.Web.Interfaces.CloudStorage;

namespace PrireNor.Web.Services.Rest.CloudStorageAdapter
{
    /// <summary>
    /// Class to manage cloud storage services.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CloudStorageFactory : FactoryBase<CloudStorageTypes, ICloudStorageAdapter>, ICloudStorageFactory
    {
        #region Constructor
        
        public CloudStorageFactory(IDependencyInjector injector)
            : base(injector)
        {
        }

        #endregion

        #region Methods
        #region Override of FactoryBase

        /// <summary>
        /// Types we support
        /// </summary>
        protected override Dictionary<CloudStorageTypes, TypeBinding<ICloudStorageAdapter>> Types
        {
            get
            {
                // Holds the storage bindings that the base factory resolves keys against.
                var notificationTypes = new Dictionary<CloudStorageTypes, TypeBinding<ICloudStorageAdapter>>();
                // An enum value with no entry here has no binding; adding a storage kind needs
                // both an entry here and a matching case in CloudStorageAdapterProvider.
                notificationTypes.Add(CloudStorageTypes.BLOB_STORAGE, Bind.To<BlobStorageAdapter>());
                notificationTypes.Add(CloudStorageTypes.DOCUMENT_MANAGER, Bind.To<DocumentManagerServiceAdapter>());

                return notificationTypes;
            }
        }

        #endregion

        #region Explicit interface of PrireNor.Web.Interfaces.CloudStorage.ICloudStorageAdapter

        ICloudStorageAdapter IFactory<CloudStorageTypes, ICloudStorageAdapter>.GetInstance(CloudStorageTypes key)
        {
            return GetInstance(key);
        }

        bool IFactory<CloudStorageTypes, ICloudStorageAdapter>.TryGetInstance(CloudStorageTypes key, out ICloudStorageAdapter instance)
        {
            return TryGetInstance(key, out instance);
        }

        Dictionary<CloudStorageTypes, ICloudStorageAdapter> IFactory<CloudStorageTypes, ICloudStorageAdapter>.GetAllInstances()
        {
            return GetAllInstances();
        }

        /// <summary>
        /// Assisted fields are passed through to the base unchanged.
        /// </summary>
        ICloudStorageAdapter IFactory<CloudStorageTypes, ICloudStorageAdapter>.GetInstance(CloudStorageTypes key, params System.Func<object, object>[] assistedFields)
        {
            return GetInstance(key, assistedFields);
        }
        #endregion

        #endregion
    }
}
