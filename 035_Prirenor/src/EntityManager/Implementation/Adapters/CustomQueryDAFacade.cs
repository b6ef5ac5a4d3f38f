/*
 * Loads the custom virtualization data-access class configured on an entity. It builds three
 * metadata descriptors from the entity's provider, assembly and class names, plus the class Guid.
 * It then asks CEntityAssemblyManager for an instance and accepts it only if it implements
 * ICustomQueryDA. GetDataBaseProperties creates such a provider, reads its Properties, and
 * disposes the provider when the using block ends.
 */
using PrireNor.EntityManager.Interfaces.CustomSource;
using Prirenor.Metadata.Assembly;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    using Prirenor.Metadata.Provider;

    using System;

    /// <summary>
    /// Manage custom classes for virtualization.
    /// </summary>
    internal class CustomQueryDAFacade : ICustomQueryDAFacade
    {
        /// <summary>
        /// Gets the provider class.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>ICustomQueryDA instance.</returns>
        public ICustomQueryDA GetProviderClass(CEntity entity)
        {
            var metadataProvider = new Provider
            {
                CatalogName = entity.ProviderName
            };
            var metadataAssembly = new Assembly
            {
                CatalogName = entity.AssemblyProviderName
            };

            var metadataAssemblyClass = new AssemblyClass
            {
                CatalogName = entity.ClassProviderName,
                Id = entity.GuidAssemblyClass
            };

            // The entity's ProviderMetadata is passed along with the descriptors for the assembly
            // manager to use when building the instance.
            var instance = CEntityAssemblyManager.GetCustomProviderDAClass(metadataProvider, metadataAssembly, metadataAssemblyClass, entity.ProviderMetadata);

            // A null result also fails this test, so it ends in the exception below rather than
            // being returned.
            if (instance is ICustomQueryDA)
            {
                return (ICustomQueryDA)instance;
            }

            throw new Exception("The customized virtualization provider should implement the ICustomQueryDA interface methods");
        }

        /// <summary>
        /// Gets the Database properties.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>A <see cref="IDatabaseProperties"/> instance.</returns>
        public IDatabaseProperties GetDataBaseProperties(CEntity entity)
        {
            // Each call builds a new provider. Properties is read before Dispose runs, and the
            // returned object is still handed back after the provider is disposed.
            using (var instance = GetProviderClass(entity))
            {
                return instance.Properties;
            }
        }
    }
}
