/*
 * Picks a version-specific action deserializer and hands it the whole history log. The injected
 * factory maps the integer version, cast to HistoryLogVersion, to an implementation. The call is
 * passed straight through, so that implementation fills the caller's ordered action map.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.historylog.Deserializer;
using Prirenor.DA.Defs;

namespace PrireNor.PAL.historylog.Deserializer
{
	[DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
	class ActionDeserializerFacade : PrireNor.PAL.Deserializer.IActionDeserializerFacade
	{
		private IActionDeserializerVersionFactory _actionDeserializerVersionFactory;

		public ActionDeserializerFacade(IActionDeserializerVersionFactory actionDeserializerVersionFactory)
		{
			_actionDeserializerVersionFactory = actionDeserializerVersionFactory;
		}

		public void DeserializeActions(byte[] historyLog, int version, Prirenor.DA.Defs.LinkedHashtable<IScopeAction> actionsMap)
		{
			// The raw int is still forwarded after the lookup because the readers below test
			// version == 1 themselves.
			var oADeserializerV2 = _actionDeserializerVersionFactory.GetInstance((HistoryLogVersion)version);
			oADeserializerV2.DeserializeActions(historyLog, version, actionsMap);
		}
	}    
}
