/*
 * Wraps an Organization as a system entity item for boolean expressions. Id and Name read and
 * write the organization's idOrg and orgName directly, with no copy, so changes show at once on
 * the wrapped object, which must not be null.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class OrgItem : IPrireNorSystemEntityInstance
	{
		private Organization _organization;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public Organization Organization
		{
			get { return _organization; }
			set { _organization = value; }
		}
		
		public int Id
		{
			get { return _organization.idOrg; }
			set { _organization.idOrg = value; }
		}

		public string Name
		{
			get { return _organization.orgName; }
			set { _organization.orgName = value; }
		}

		public OrgItem(Organization organizations)
		{
			_organization = organizations;
		}
	}
}
