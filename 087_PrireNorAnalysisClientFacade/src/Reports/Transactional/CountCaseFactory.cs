/*
 * Resolves case-count query resolvers by string key. Each of the two keys is bound to a resolver
 * type that the base factory builds through the dependency injector passed to the constructor.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    /// <summary>
    /// Registered as the default ICountCaseFactory implementation with singleton lifetime, so one
    /// factory instance serves all callers.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class CountCaseFactory : FactoryBase<string, IQueryResolver>, ICountCaseFactory
    {
        public CountCaseFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every access. A key outside these two entries has no
        /// binding.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IQueryResolver>> Types
        {
            get
            {
                return new Dictionary<string, TypeBinding<IQueryResolver>> {
                    { "open.cases.count",  Bind.To<ClosedCaseCounter>()},
                    { "closed.cases.count",  Bind.To<OpenCaseCounter>()}
                };
            }
        }
    }
}
