using PrireNor.EntityManager.Entities;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Tells whether an entity instance is enabled, that is, not disabled (BaseEntity.Disabled);
	/// anything that is not an entity instance, null included, gives false.
	/// </summary>
	public class EntityEnabledExpression: AbstractXPathExpression
	{
		private object element;

		public EntityEnabledExpression(object element): base()
		{
			this.element = element;
		}

		public override object eval()
		{
			BaseEntity entity = element as BaseEntity;
			return entity != null && !entity.Disabled;
		}
	}
}
