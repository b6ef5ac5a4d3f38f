/*
 * Identifies a cached entity by its type and id. Equality compares the types by reference and the
 * ids by their ToString text, so the int 5 and the string "5" under one type are the same key.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Cache
{
	public struct EntityCacheKey : IEquatable<EntityCacheKey>
	{
		private readonly Type _type;
		private readonly object _id;

		public Type Type { get { return _type; } }

		public object Id { get { return _id; } }

		public EntityCacheKey(Type type, object id)
		{
			_type = type;
			_id = id;
		}

		public override int GetHashCode()
		{
			// Id must not be null, because its ToString is called here and in Equals. Types
			// sharing a short Name across namespaces hash alike, but Equals still separates them.
			int i = (_id.ToString() + ":" + _type.Name.ToString()).GetHashCode();
			return i;
		}

		#region IEquatable<Key> Members

		bool IEquatable<EntityCacheKey>.Equals(EntityCacheKey entity)
		{
			return (entity._type == _type && entity._id.ToString() == _id.ToString());
		}

		static int RotateLeft(int value, int count)
		{
			uint val = (uint)value;
			return (int)((val << count) | (val >> (32 - count)));
		}

		static int RotateRight(int value, int count)
		{
			return (value >> count) | (value << (32 - count));
		}

		#endregion
	}
}
