using Prirenor.MD.BusinessEntities.Entities;
using Prirenor.MD.Catalog;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.Entities
{
	/// <summary>
	/// Entity Container services
	/// </summary>
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	public class EntityContainerServices : ServiceBase<EntityContainer>, IEntityContainerServices
	{
		/// <summary>
		/// Constructor base
		/// </summary>
		/// <param name="catalogServices"></param>
		public EntityContainerServices(ICatalogServices catalogServices) : base(catalogServices)
		{
			
		}
	}
}
