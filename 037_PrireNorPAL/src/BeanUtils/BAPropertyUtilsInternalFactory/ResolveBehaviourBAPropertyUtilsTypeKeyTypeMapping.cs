/*
 * Maps each BehaviourBAPropertyUtilsType key to the class the injector builds for it. The facade
 * relies on this mapping through the IBehaviourBAPropertyUtilsFactory interface. Only the
 * NonGeneratedEntities key has a binding; GeneratedEntities has no entry in this dictionary.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PAL.BeanUtils.BAPropertyUtilsInternalFactory;

namespace PrireNor.PAL.BeanUtils.BAPropertyUtilsInternalFactory
{
	[DefaultInterfaceImplementation]
   internal class ResolveBehaviourBAPropertyUtilsTypeKeyTypeMapping : 
        FactoryBase<BehaviourBAPropertyUtilsType,IBehaviourBAPropertyUtils>, IBehaviourBAPropertyUtilsFactory
    {
        public ResolveBehaviourBAPropertyUtilsTypeKeyTypeMapping(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Builds a new dictionary on each access, so the binding set is fixed by this code and
        /// cannot be changed at run time.
        /// </summary>
        protected override Dictionary<BehaviourBAPropertyUtilsType, TypeBinding<IBehaviourBAPropertyUtils>> Types
        {
            get
            {
                return new Dictionary<BehaviourBAPropertyUtilsType, TypeBinding<IBehaviourBAPropertyUtils>>()
                {
                        { BehaviourBAPropertyUtilsType.NonGeneratedEntities, Bind.To<NonGeneratedEntitiesBApropertyUtils>() } 
                };
                
            }            
        }
    }
}
