/*
 * Wraps an OrganizationPosition as a system entity item for boolean expressions. Id and Name
 * forward to the position's own Id and Name properties, so reads and writes go straight to the
 * wrapped object. Any use of Id or Name needs that object to be non-null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class OrgPositionItem : IPrireNorSystemEntityInstance
	{
		private OrganizationPosition _organizationPosition;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public OrganizationPosition OrganizationPosition
		{
			get { return _organizationPosition; }
			set { _organizationPosition = value; }
		}

		public int Id
		{
			get { return _organizationPosition.Id; }
			set { _organizationPosition.Id = value; }
		}

		public string Name
		{
			get { return _organizationPosition.Name; }
			set { _organizationPosition.Name = value; }
		}

		public OrgPositionItem(OrganizationPosition organizationPosition)
		{
			_organizationPosition = organizationPosition;
		}
	}
}
