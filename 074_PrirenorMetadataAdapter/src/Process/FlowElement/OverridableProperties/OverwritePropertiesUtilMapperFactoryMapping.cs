/*
 * Registers OverwritePropertiesUtil under the key "OverridablePropertiesUtil" in a keyed
 * FactoryBase, so callers can get an IOverwritePropertiesUtil by name through the injector.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class OverwritePropertiesUtilMapperFactoryMapping : FactoryBase<string, IOverwritePropertiesUtil>, IOverwritePropertiesUtilMapperFactory
    {
        public OverwritePropertiesUtilMapperFactoryMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read of Types; it holds a single binding, so any
        /// other key has no entry.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IOverwritePropertiesUtil>> Types
        {
            get
            {
                return new Dictionary<string, TypeBinding<IOverwritePropertiesUtil>>
                {
                    { "OverridablePropertiesUtil", To<OverwritePropertiesUtil>() }
                };
            }
        }       
    }
}
