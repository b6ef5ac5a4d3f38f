/*
 * Wraps an Area so that it can serve as a system entity item in boolean expressions. Id and Name
 * read and write the Area's idArea and areaName directly, so the wrapped Area must not be null
 * whenever either of them is used.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class AreaItem : IPrireNorSystemEntityInstance
	{
		private Area _area;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public Area Area
		{
			get { return _area; }
			set { _area = value; }
		}

		public int Id
		{
			get { return _area.idArea; }
			set { _area.idArea = value; }
		}

		public string Name
		{
			get { return _area.areaName; }
			set { _area.areaName = value; }
		}

		public AreaItem(Area area)
		{
			_area = area;
		}
	}
}
