/*
 * Wraps a Role as a system entity item for boolean expressions. Id and Name read and write the
 * role's idRole and roleName directly, so they need a non-null wrapped role.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class RolItem : IPrireNorSystemEntityInstance
	{
		private Role _role;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public Role Role
		{
			get { return _role; }
			set { _role = value; }
		}

		public int Id
		{
			get { return _role.idRole; }
			set { _role.idRole = value; }
		}

		public string Name
		{
			get { return _role.roleName; }
			set { _role.roleName = value; }
		}

		public RolItem(Role role)
		{
			_role = role;
		}
	}
}
