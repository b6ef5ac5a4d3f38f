using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager
{
	/// <summary>
	/// Picks the data access facade with the same setting the facade uses, so both follow one key
	/// logic.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class PublicBusinessKey : IPublicBusinessKey
	{
		public PublicBusinessKey(IBusinessKeyFacade businessKeyFacade, IEntityDAFacadeFactory entityDAFacadeFactory)
		{
			this.BusinessKeyFacade = businessKeyFacade;
            EBusinessKeyType businessKeyLogic = BusinessKeyLogicSelector.GetBusinessKeyLogic();
            this.EntityDAFacade = entityDAFacadeFactory.GetInstance(businessKeyLogic);
		}

		/// <summary>
		/// Gets the business key facade.
		/// </summary>
		/// <value>The business key facade.</value>
		internal IBusinessKeyFacade BusinessKeyFacade
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the entity da facade.
		/// </summary>
		/// <value>The entity da facade.</value>
		internal IEntityDAFacade EntityDAFacade
		{
			get;
			private set;
		}
	}
}
