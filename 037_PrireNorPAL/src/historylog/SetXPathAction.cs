/*
 * Serializable attribute action that passes the attribute name and the new and old values straight
 * to AttributeAction.
 */
using System;

namespace PrireNor.PAL.historylog {
	[Serializable]
	public class SetXPathAction : AttributeAction {

		public SetXPathAction()
		{ }

		public SetXPathAction(string attributeName, object newValue, object oldValue)
			: base(attributeName, newValue, oldValue)
		{ }
	}
}
