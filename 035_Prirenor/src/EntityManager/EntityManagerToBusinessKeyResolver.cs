/*
 * Gets a CEntity from an entity id and surrogate key value by calling the static
 * CEntityManager.GetEntity, and is registered as the singleton default.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	internal class EntityManagerToBusinessKeyResolver : IEntityManagerToBusinessKeyResolver
	{
		public CEntity GetEntityInstance(int idEntity, object surrogateKeyValue)
		{
			return CEntityManager.GetEntity(idEntity, surrogateKeyValue);
		}
	}
}
