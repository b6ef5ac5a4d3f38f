/*
 * Pairs a stored id with a system entity item and reports itself as an entity instance custom
 * value. Id returns the stored number, while Value reads the item's Id, so the two can differ
 * until Value is set.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.BooleanExpression.SystemEntities
{
	public class SystemEntityInstance : IEntityInstance, ICustomValue
	{
		private IPrireNorSystemEntityInstance _prireNorSystemEntityInstace;
		private int _id;

		public SystemEntityInstance(int id, IPrireNorSystemEntityInstance prireNorSystemEntityInstace)
		{
			_id = id;
			_prireNorSystemEntityInstace = prireNorSystemEntityInstace;
		}

		public int Id
		{
			get { return _id; }
		}

		public object Value
		{
			get { return _prireNorSystemEntityInstace.Id; }
			set
			{
				// Setting Value converts once per target and writes both; for example, "7" makes
				// Id and the item's Id both 7.
				_id = Convert.ToInt32(value);
				_prireNorSystemEntityInstace.Id = Convert.ToInt32(value);
			}
		}

		public IPrireNorSystemEntityInstance PrireNorSystemEntityInstace
		{
			get { return _prireNorSystemEntityInstace; }
		}

		public CustomType CustomType
		{
			get { return CustomType.EntityInstance; }
		}
	}
}
