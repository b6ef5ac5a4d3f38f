/*
 * Wraps an organization TimeZone as a system entity item for boolean expressions. The type is
 * written in full because, with both System and the Organizations namespace imported, the short
 * name TimeZone would be ambiguous. Id and Name forward to idBATimeZone and tzName, so they need a
 * non-null time zone.
 */
using System;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;
using PrireNor.PL.Entities.PrireNorObjects.Organizations;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class BaTimeZoneItem : IPrireNorSystemEntityInstance
	{
		private PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone _timezone;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone Timezone
		{
			get { return _timezone; }
			set { _timezone = value; }
		}

		public int Id
		{
			get { return _timezone.idBATimeZone; }
			set { _timezone.idBATimeZone = value; }
		}

		public string Name
		{
			get { return _timezone.tzName; }
			set { _timezone.tzName = value; }
		}

		public BaTimeZoneItem(PrireNor.PL.Entities.PrireNorObjects.Organizations.TimeZone timeZone)
		{
			_timezone = timeZone;
		}
	}
}
