/*
 * A business key built from local key items, with all behaviour inherited from BusinessKeyValue.
 */
using System.Collections.Generic;

namespace PrireNor.EntityManager
{
	internal class LocalBusinessKeyValue : BusinessKeyValue
	{
		public LocalBusinessKeyValue(IEnumerable<BusinessKeyItem> localKeyItems) : base(localKeyItems)
		{
		}
	}
}
