/*
 * Wraps a Location as a system entity item for boolean expressions. Id forwards to idLocation, and
 * Name forwards to the display name rather than any other name field. Both need a non-null wrapped
 * location, because they read and write it directly.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;
using Location = PrireNor.PL.Entities.PrireNorObjects.Organizations.Location;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class LocationItem : IPrireNorSystemEntityInstance
	{
		[ReferencingMethod(ReferencingMethodType.ById)]
		private Location _location;

		public int Id
		{
			get { return _location.idLocation; }
			set { _location.idLocation = value; }
		}

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public Location Location
		{
			get { return _location; }
			set { _location = value; }
		}

		public string Name
		{
			get { return _location.locDisplayName; }
			set { _location.locDisplayName = value; }
		}

		public LocationItem(Location location)
		{
			_location = location;
		}
	}
}
