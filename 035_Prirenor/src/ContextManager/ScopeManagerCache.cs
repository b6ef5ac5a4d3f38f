using System;
using System.Collections.Generic;
using System.Threading;
using PrireNor.PAL;

namespace PrireNor.ContextManager
{
	/// <summary>
	/// Cache of scopes by scope id behind HashScope. Each entry is a ScopeCacheItem; run() is the
	/// background cleaner that drops entries idle for longer than MaxIdleTicks.
	/// </summary>
	internal class ScopeManagerCache
	{
		// 30 minutes idle, checked once a minute.
		private static readonly long MaxIdleTicks = TimeSpan.FromMinutes(30).Ticks;
		private static readonly TimeSpan CleanInterval = TimeSpan.FromMinutes(1);

		private readonly Dictionary<long, ScopeCacheItem> items = new Dictionary<long, ScopeCacheItem>();
		private readonly object sync = new object();

		public object get(long id)
		{
			lock (sync)
			{
				if (!items.TryGetValue(id, out var item)) return null;
				item.refresh();
				return item.getValue();
			}
		}

		public void put(long id, object scope)
		{
			lock (sync)
			{
				items[id] = new ScopeCacheItem(id, scope);
			}
		}

		public bool containsKey(long id)
		{
			lock (sync)
			{
				return items.ContainsKey(id);
			}
		}

		/// <summary>
		/// The case scope of a case: a scope of exactly that type (the scopes under it share its case,
		/// and admin and metadata scopes have none).
		/// </summary>
		public object getByIdCase(int idCase)
		{
			lock (sync)
			{
				foreach (var item in items.Values)
				{
					if (item.getValue() is CaseScope scope && scope.GetType() == typeof(CaseScope) && scope.IdCase == idCase)
					{
						item.refresh();
						return scope;
					}
				}
				return null;
			}
		}

		public bool containsIdCase(int idCase)
		{
			return getByIdCase(idCase) != null;
		}

		public void remove(long id)
		{
			lock (sync)
			{
				items.Remove(id);
			}
		}

		public void cleanUp()
		{
			lock (sync)
			{
				items.Clear();
			}
		}

		public void run()
		{
			while (true)
			{
				Thread.Sleep(CleanInterval);
				lock (sync)
				{
					var expired = new List<long>();
					foreach (var pair in items)
					{
						if (pair.Value.getTimeInPool() > MaxIdleTicks) expired.Add(pair.Key);
					}
					foreach (var id in expired) items.Remove(id);
				}
			}
		}
	}
}
