/*
 * Resolves the source table generator for a CasesType value through the injection factory base.
 * Each of the four enum values listed, open only, closed only, both and none, has its own
 * generator class. The explicit interface members only forward to the base lookups.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class SourceTableFactory : FactoryBase<CasesType, ISourceTableGenerator>, ISourceTableFactory
    {
        public SourceTableFactory(Prirenor.Injection.IDependencyInjector dependencyInjector) : base(dependencyInjector)
        {
        }

        ISourceTableGenerator IFactory<CasesType, ISourceTableGenerator>.GetInstance(CasesType key)
        {
            return base.GetInstance(key);
        }

        /// <summary>
        /// TryGetInstance reports through its return value whether the key could be resolved,
        /// leaving that outcome to the base.
        /// </summary>
        bool IFactory<CasesType, ISourceTableGenerator>.TryGetInstance(CasesType key, out ISourceTableGenerator instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<CasesType, ISourceTableGenerator> IFactory<CasesType, ISourceTableGenerator>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted-field functions are passed to the base lookup unchanged.
        /// </summary>
        ISourceTableGenerator IFactory<CasesType, ISourceTableGenerator>.GetInstance(CasesType key,
                                                                                     params Func<object, object>[]
                                                                                         assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        protected override Dictionary<CasesType, TypeBinding<ISourceTableGenerator>> Types
        {
            get
            {
                // The getter returns a new dictionary on every call; a CasesType value missing
                // from it has no generator binding.
                return new Dictionary<CasesType, TypeBinding<ISourceTableGenerator>>
                    {
                        {CasesType.OpenOnly, To<OpenOnly>()},
                        {CasesType.ClosedOnly, To<ClosedOnly>()},
                        {CasesType.Both, To<Both>()},
                        {CasesType.None, To<None>()}
                    };
            }
        }
    }
}
