/*
 * Caches a computed object in the global cache with a double-checked lock, so concurrent callers
 * compute a missing entry only once. A null result is stored as a private sentinel and returned as
 * null, so it is not recomputed. Box wraps a value and converts implicitly to it; converting a
 * null Box throws.
 */
using System;

namespace PrireNor.Cache
{
	/// <summary>
	/// Helper class to cache an object globaly with condintional with double check lock
	/// </summary>
	public class GlobalCachedObjectHelper<T>
		where T : class
	{
		public T GetData(string prefix, string key, Func<T> getterFunction)
		{
			// Each helper instance locks on its own object; the static overload lets callers share
			// a lock.
			return GlobalCachedObjectHelper<T>.GetData(_lockObj, prefix, key, getterFunction);
		}

		public static T GetData(object lockObj, string prefix, string key, Func<T> getterFunction)
		{
			var obj = CCacheManager.GlobalCache.GetData(prefix, key);

			if(obj == null)
			{
				lock(lockObj)
				{
					// Checked again inside the lock because another thread may have added the
					// entry while this one waited.
					obj = CCacheManager.GlobalCache.GetData(prefix, key);

					if(obj == null)
					{
						obj = getterFunction() ?? GlobalCachedObjectHelper<T>.NullValue;
						CCacheManager.GlobalCache.Add(prefix, key, obj);
					}
				}
			}

			return obj == GlobalCachedObjectHelper<T>.NullValue ? null : (T)obj;
		}

		private readonly object _lockObj = new object();
		private static readonly object NullValue = new object();
	}

	public class Box<T>
	{
		public Box(T value)
		{
			this.Value = value;
		}

		public T Value { get; set; }

		public static implicit operator T(Box<T> val)
		{
			return val.Value;
		}
	}
}
