/*
 * Serves as the singleton default implementation of its factory interface and returns the query
 * manager for a database provider: Oracle maps to QueryManagerOracle and SqlServer to
 * QueryManagerSqlServer. Its explicit interface members only forward to FactoryBase.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.CaseReport
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AbstractQueryManagerFactoryImpl : FactoryBase<EProviderType, AbstractQueryManager>, AbstractQueryManagerFactory, IFactory<EProviderType, AbstractQueryManager>
    {
        public AbstractQueryManagerFactoryImpl(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// Builds a new map on each read. A provider type missing from this map has no query
        /// manager bound here.
        /// </summary>
        protected override Dictionary<EProviderType, TypeBinding<AbstractQueryManager>> Types
        {
            get
            {
                return new Dictionary<EProviderType, TypeBinding<AbstractQueryManager>>
                {
                    { EProviderType.Oracle, To<QueryManagerOracle>() },
                    { EProviderType.SqlServer, To<QueryManagerSqlServer>() }
                };
            }
        }

        AbstractQueryManager IFactory<EProviderType, AbstractQueryManager>.GetInstance(EProviderType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<EProviderType, AbstractQueryManager>.TryGetInstance(EProviderType key, out AbstractQueryManager instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<EProviderType, AbstractQueryManager> IFactory<EProviderType, AbstractQueryManager>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// Passes assistedFields unchanged to the base lookup.
        /// </summary>
        AbstractQueryManager IFactory<EProviderType, AbstractQueryManager>.GetInstance(EProviderType key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
