/*
 * Maps each business key type to the replication service that handles it: LegacyBusinessKey to
 * ReplicateEntityService and NewLogicBusinessKey to ReplicateEntityServiceNew. The FactoryBase it
 * inherits uses the injector and this table to create the instance for a given key. Only these two
 * key types have a binding.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System.Collections.Generic;

namespace PrireNor.EntityManager.Replication.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ReplicateEntityServiceFactoryKeyTypeMapping : FactoryBase<EBusinessKeyType, IReplicateEntityService>, IReplicateEntityServiceFactory
    {
        public ReplicateEntityServiceFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Builds a new dictionary on every read. Adding a key type means adding an entry here
        /// together with its implementation.
        /// </summary>
        protected override Dictionary<EBusinessKeyType, Bind.TypeBinding<IReplicateEntityService>> Types
        {
            get
            {
                return new Dictionary<EBusinessKeyType, Bind.TypeBinding<IReplicateEntityService>>
                {
                    { EBusinessKeyType.LegacyBusinessKey, (Bind.TypeBinding<IReplicateEntityService>)Bind.To<ReplicateEntityService>() },
                    { EBusinessKeyType.NewLogicBusinessKey, (Bind.TypeBinding<IReplicateEntityService>)Bind.To<ReplicateEntityServiceNew>() },
                };
            }
        }
    }
}
