using Prirenor.Injection.Registration;
using System;

namespace PrireNor.EntityManager
{
    /// <summary>
    /// Module for registering PrireNor.EntityManager types
    /// </summary>
    /// <context>Application</context>
    public class EntityManagerServicesModule : IModule
    {
        /// <summary>
        /// Registers the default interface implementations found in this assembly for these three
        /// namespaces.
        /// </summary>
        public void Configure(IBinder binder)
        {
            Type assemblyType = typeof(EntityManagerServicesModule);
            // Namespace matching may be case sensitive, so both the PrireNor and Prirenor
            // spellings are listed.
            string[] namespaces = new[] { assemblyType.Namespace, "PrireNor.ContextManager", "Prirenor.EntityManager" };

            binder.RegisterDefaultInterfaceImplementations(assemblyType.Assembly, namespaces);
        }
    }
}
