/*
 * Binds each EBusinessKeyType to the concrete builder type that FactoryBase creates through the
 * injected dependency injector. The legacy key type maps to LegacyBusinessKeyValueBuilder and the
 * new logic maps to BusinessKeyValueBuilder. Each explicit IFactory member only delegates to its
 * base counterpart, so the Types dictionary is the only place in this class that decides which
 * builder a key gets.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;

namespace PrireNor.EntityManager
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class BusinessKeyValueBuilderFactoryKeyTypeMapping : FactoryBase<EBusinessKeyType, IBusinessKeyValueBuilder>, IBusinessKeyValueBuilderFactory
    {
        public BusinessKeyValueBuilderFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector) { }

        /// <summary>
        /// A fresh dictionary is built on every read. An enum value added without an entry here has
        /// no binding in this factory.
        /// </summary>
        protected override Dictionary<EBusinessKeyType, Bind.TypeBinding<IBusinessKeyValueBuilder>> Types
        {
            get
            {
                return new Dictionary<EBusinessKeyType, Bind.TypeBinding<IBusinessKeyValueBuilder>>()
                {
                    { EBusinessKeyType.LegacyBusinessKey, Bind.To<LegacyBusinessKeyValueBuilder>() },
                    { EBusinessKeyType.NewLogicBusinessKey, Bind.To<BusinessKeyValueBuilder>() } 
                };
            }
        }

        IBusinessKeyValueBuilder IFactory<EBusinessKeyType, IBusinessKeyValueBuilder>.GetInstance(EBusinessKeyType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<EBusinessKeyType, IBusinessKeyValueBuilder>.TryGetInstance(EBusinessKeyType key, out IBusinessKeyValueBuilder instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<EBusinessKeyType, IBusinessKeyValueBuilder> IFactory<EBusinessKeyType, IBusinessKeyValueBuilder>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted fields are handed to the base factory unchanged, together with the key.
        /// </summary>
        IBusinessKeyValueBuilder IFactory<EBusinessKeyType, IBusinessKeyValueBuilder>.GetInstance(EBusinessKeyType key, Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
