/*
 * Creates and prepares custom data-access providers. The plain facade picks a built-in provider
 * from a provider string or instantiates a given type. It then initializes the provider with
 * string-converted metadata and opens its connection. The transactional facade passes each call to
 * a wrapped plain facade and wraps each created provider in a CustomTransactionalProvider.
 */
using System;
using System.Linq;
using PrireNor.EntityManager.Implementation.OleDb;
using PrireNor.EntityManager.Implementation.Ora;
using PrireNor.EntityManager.Implementation.SqlServer;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System.Collections.Specialized;

namespace PrireNor.EntityManager
{
    internal class CustomTransactionalProviderInstantiationFacade: IProviderInstantionFacade<CustomTransactionalProvider>
    {

        /// <summary>
        /// Does all creation and initialization; this class only wraps results and unwraps inputs.
        /// </summary>
        private readonly CustomProviderInstantiationFacade _instantiationFacade;

        public CustomTransactionalProviderInstantiationFacade(CustomProviderInstantiationFacade instantiationFacade)
        {
            _instantiationFacade = instantiationFacade;
        }

        public CustomTransactionalProvider CreatePredefinedVirtualProvider(string assemblyName)
        {
            return new CustomTransactionalProvider(_instantiationFacade.CreatePredefinedVirtualProvider(assemblyName));
        }

        public CustomTransactionalProvider CreateCustomVirtualProvider(Type tClass)
        {
            return new CustomTransactionalProvider(_instantiationFacade.CreateCustomVirtualProvider(tClass));
        }

        public bool ImplementsInterface(Type providerType)
        {
            return _instantiationFacade.ImplementsInterface(providerType);
        }

        public void InitalizeProvider(CustomTransactionalProvider provider, HybridDictionary metadata)
        {
            // The inner provider is unwrapped, so Init and OpenConnection run on the wrapped
            // instance.
            _instantiationFacade.InitalizeProvider(provider.Provider, metadata);
        }
    }
    internal class CustomProviderInstantiationFacade : IProviderInstantionFacade<ICustomProviderDA>
    {
        public ICustomProviderDA CreatePredefinedVirtualProvider(string providerType)
        {
            // "SQLOLEDB" gives the SQL Server provider and "MSDAORA" the Oracle one. Any other
            // string, including null, falls to the generic OLE DB provider.
            switch (providerType)
            {
                case "SQLOLEDB":
                    return new CProviderVirtualDASqlServer();
                case "MSDAORA":
                    return new CProviderVirtualDAOracle();
                default:
                    return new CProviderVirtualDAOleDB();
            }
        }

        public bool ImplementsInterface(Type providerType)
        {
            return CEntityAssemblyManager.ImplementsInterface(providerType, typeof(ICustomProviderDA));
        }

        public ICustomProviderDA CreateCustomVirtualProvider(Type tClass)
        {
            // Activator needs a public parameterless constructor. The cast throws
            // InvalidCastException if the type does not implement ICustomProviderDA.
            return (ICustomProviderDA)Activator.CreateInstance(tClass);
        }

        public void InitalizeProvider(ICustomProviderDA provider, HybridDictionary metadata)
        {
            // Keys and values are flattened with ToString. A null value throws, and two keys with
            // the same ToString text make ToDictionary throw ArgumentException.
            var cleanMetadata = metadata.Cast<System.Collections.DictionaryEntry>().ToDictionary(m => m.Key.ToString(), m => m.Value.ToString());
            provider.Init(cleanMetadata);
            // Runs only after Init has received the metadata, and leaves the provider's connection
            // open.
            provider.OpenConnection();
        }
    }
}
