/*
 * Wraps a User as a system entity item for boolean expressions. Id and Name read and write the
 * user's idUser and userName directly, so changes land on the wrapped User, which must be non-null
 * when either is used.
 */
using PrireNor.PL.Entities.PrireNorObjects.Organizations;
using PrireNor.PL.Entities.PrireNorObjects.Organizations.Data;
using PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities;
using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class WfUserItem : IPrireNorSystemEntityInstance
	{
		private User _user;

		[ReferencingMethod(ReferencingMethodType.ById)]
		[ReferenceRelationUsed(false)]
		public User User
		{
			get { return _user; }
			set { _user = value; }
		}

		public int Id
		{
			get { return _user.idUser; }
			set { _user.idUser = value; }
		}

		public string Name
		{
			get { return _user.userName; }
			set { _user.userName = value; }
		}

		public WfUserItem(User user)
		{
			_user = user;
		}
	}
}
