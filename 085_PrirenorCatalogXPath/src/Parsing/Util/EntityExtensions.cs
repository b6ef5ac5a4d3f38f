/*
 * Extension methods that look up attributes, facts and related entities of metadata Entity, Attrib
 * and Fact objects. Each call fetches the IEntityCache service from the service locator and uses
 * its WithVirtual lookups, keyed by the entity's id value. HasAttribute and HasFact are null
 * checks over the same calls that GetAttribute and GetFact make, so a check followed by a get
 * queries the cache twice.
 */
using Prirenor.Injection;
using Prirenor.Metadata.Cache.Entities;
using Prirenor.Metadata.Entities;

namespace Prirenor.Catalog.XPath.Parsing.Util
{
	public static class EntityExtensions
	{
		public static bool HasAttribute(this Entity entity, string attributeName)
		{
			IEntityCache metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;

			return metadataFactory.GetAttributeWithVirtual(entity.Id.Value, attributeName) != null;
		}

		public static bool HasFact(this Entity entity, string factName)
		{
			var metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;
			return metadataFactory.GetFactWithVirtual(entity.Id.Value, factName) != null;
		}

		public static Attrib GetAttribute(this Entity entity, string attributeName)
		{
			var metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;
			return metadataFactory.GetAttributeWithVirtual(entity.Id.Value, attributeName);
		}

		public static Fact GetFact(this Entity entity, string factName)
		{
			var metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;
			return metadataFactory.GetFactWithVirtual(entity.Id.Value, factName);
		}

		/// <summary>
		/// GetRelatedEntity and GetRightEntity resolve the referenced entity id through the same
		/// cache.
		/// </summary>
		public static Entity GetRelatedEntity(this Attrib attrib)
		{
			var metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;
			return metadataFactory.GetEntityWithVirtual(attrib.RelatedEntity.Value);
		}

		public static Entity GetRightEntity(this Fact fact)
		{
			var metadataFactory = Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEntityCache>.Service;
			return metadataFactory.GetEntityWithVirtual(fact.RightEntity);
		}
	}
}
