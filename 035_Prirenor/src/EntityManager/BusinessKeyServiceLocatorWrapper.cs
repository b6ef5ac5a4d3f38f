using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager
{
	/// <summary>
	/// Singleton holder through which legacy code reaches the public business key.
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class BusinessKeyServiceLocatorWrapper : IBusinessKeyServiceLocatorWrapper
	{
		public BusinessKeyServiceLocatorWrapper(IPublicBusinessKey publicBusinessKey)
		{
			this.PublicBusinessKey = publicBusinessKey;
		}

		/// <summary>
		/// Gets a reference to the business key.
		/// </summary>
		/// <value>The public business key.</value>
		public IPublicBusinessKey PublicBusinessKey
		{
			get;
			private set;
		}
	}
}
