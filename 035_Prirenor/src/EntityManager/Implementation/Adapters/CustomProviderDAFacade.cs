/*
 * Builds the custom data provider named by an entity. It fills Provider, Assembly and
 * AssemblyClass descriptors with the entity's catalog names and asks CEntityAssemblyManager to
 * create the class with the entity's provider metadata.
 */
using Prirenor.Metadata;
using Prirenor.Metadata.Provider;
using PrireNor.EntityManager.Interfaces.CustomSource;
using System;
using Prirenor.Metadata.Assembly;

namespace PrireNor.EntityManager.Implementation.Adapters
{
    internal class CustomProviderDAFacade : ICustomProviderDAFacade
    {
        public ICustomProviderDA GetProviderClass(CEntity entity)
        {
            Provider provider = new Provider();
            provider.CatalogName = entity.ProviderName;
            Assembly assembly = new Assembly();
            assembly.CatalogName = entity.AssemblyProviderName;
            AssemblyClass assemblyClass = new AssemblyClass();
            assemblyClass.CatalogName = entity.ClassProviderName;

            var obj = CEntityAssemblyManager.GetCustomProviderDAClass(provider, assembly, assemblyClass, entity.ProviderMetadata);
            // A null result throws the Exception below; a non-null object that does not implement
            // ICustomProviderDA makes the cast throw InvalidCastException.
            if (obj != null)
            {
                return (ICustomProviderDA)obj;
            }
            else
            {
                throw new Exception("The customized virtualization provider should implement the ICustomProviderDA interface methods");
            }
        }
    }
}
