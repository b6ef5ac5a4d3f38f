/*
 * Maps each business key type to the IEntityDAFacade implementation bound for it:
 * LegacyBusinessKey to LegacyEntityDAFacade and NewLogicBusinessKey to EntityDAFacade2. The
 * FactoryBase base class is built with the injected dependency injector and reads this table
 * through Types.
 */
using System.Collections.Generic;
using PrireNor.EntityManager.DA;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.EntityManager
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class EntityDAFacadeFactoryKeyTypeMapping : FactoryBase<EBusinessKeyType, IEntityDAFacade>, IEntityDAFacadeFactory
	{
		public EntityDAFacadeFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
		{
		}

		protected override Dictionary<EBusinessKeyType, TypeBinding<IEntityDAFacade>> Types
		{
			get
			{
				// Each read of Types builds a new dictionary, and a key type with no entry here
				// has no binding.
				return new Dictionary<EBusinessKeyType, TypeBinding<IEntityDAFacade>>
				{
					{ EBusinessKeyType.LegacyBusinessKey, Bind.To<LegacyEntityDAFacade>() },
					{ EBusinessKeyType.NewLogicBusinessKey, Bind.To<EntityDAFacade2>() },
				};
			}
		}
	}
}
