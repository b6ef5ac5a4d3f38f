/*
 * Returns, for XPath callers, the name of the entity with the given guid, read from
 * CEntityManager's metadata on each eval.
 */
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.XPath;
using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
	public class GetEntityNameExpression : AbstractXPathExpression
	{
		private Guid _entityId;

		public GetEntityNameExpression(Guid entityId)
		{
			_entityId = entityId;
		}

		public override object eval()
		{
			var entity = CEntityManager.GetEntity(_entityId);
			return CEntityManager.GetEntity(_entityId).Name;
		}
	}
}
