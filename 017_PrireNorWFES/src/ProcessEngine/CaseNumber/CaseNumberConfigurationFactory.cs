/*
 * Maps each CaseNumberType to the ICaseNumberGenerator that builds that kind of number.
 * CaseNumberManager picks the type from metadata, with Sequence first, then Rule, then Default,
 * and passes it to GetInstance, which this factory inherits from FactoryBase.
 */
using System.Collections.Generic;
using Prirenor.WFES.ProcessEngine.CaseNumber.Configurations;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Injection;

namespace Prirenor.WFES.ProcessEngine.CaseNumber
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CaseNumberConfigurationFactory : FactoryBase<CaseNumberType, ICaseNumberGenerator>, ICaseNumberConfigurationFactory
    {
        public CaseNumberConfigurationFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// The getter builds a new dictionary on every read. A type added to CaseNumberType needs
        /// an entry here before numbers of that type can be generated.
        /// </summary>
        protected override Dictionary<CaseNumberType, TypeBinding<ICaseNumberGenerator>>
            Types
        {
            get
            {
                return new Dictionary<CaseNumberType, TypeBinding<ICaseNumberGenerator>>
                           {
                               {CaseNumberType.Default, Bind.To<DefaultConfiguration>()},
                               {CaseNumberType.Sequence, Bind.To<SequenceConfiguration>()},
                               {CaseNumberType.Rule, Bind.To<RuleConfiguration>()}, 
                           };
            }
        }
    }
}
