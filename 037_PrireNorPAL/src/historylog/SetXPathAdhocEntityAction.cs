/*
 * Serializable adhoc attribute change that also records the GUID of the entity it applies to. The
 * business key, attribute name and new and old values are kept by AdhocAttributeAction.
 */
using System;

namespace PrireNor.PAL.historylog
{
	[Serializable]
	public class SetXPathAdhocEntityAction : AdhocAttributeAction
	{
		private Guid entityGuid;

		public SetXPathAdhocEntityAction()
		{ }

		public SetXPathAdhocEntityAction(Guid entityGuid, string businessKey, string attributeName, object newValue, object oldValue)
			: base(businessKey, attributeName, newValue, oldValue)
		{
			this.entityGuid = entityGuid;
		}

		public Guid GetEntityGuid()
		{
			return this.entityGuid;
		}

		public void SetEntityGuid(Guid entityGuid)
		{
			this.entityGuid = entityGuid;
		}
		
		public bool IsPredefinedValue { get; set; }
	}
}
