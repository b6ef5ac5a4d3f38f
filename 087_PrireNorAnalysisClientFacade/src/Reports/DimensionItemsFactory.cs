/*
 * Picks the IDimensionSelector that lists items for a given dimension type string. The container
 * holds a single factory instance, and the bindings below decide which list class serves each key.
 */
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DimensionItemsFactory : FactoryBase<string, IDimensionSelector>, IDimensionItemsFactory
    {
        public DimensionItemsFactory(IDependencyInjector injector)
            : base(injector)
        { }

        protected override Dictionary<string, Bind.TypeBinding<IDimensionSelector>> Types
        {
            get
            {
                // Both "user" and "user-defined" resolve to UserDimensionList, so either Type
                // value set by that class maps back to it.
                return new Dictionary<string, Bind.TypeBinding<IDimensionSelector>>{
                    {"system", Bind.To<SystemDimensionList>()},
                    {"fixed", Bind.To<FixedDimensionList>()},
                    {"user", Bind.To<UserDimensionList>()},
                    {"user-defined", Bind.To<UserDimensionList>()}
                };
            }
        }
    }
}
