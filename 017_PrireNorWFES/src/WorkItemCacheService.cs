using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace PrireNor.WFES
{
	/// <summary>
	/// Per-thread store of work-item rows kept in the operation cache under the "WIM" region, keyed
	/// by the managed thread id, so each thread sees only the rows it loaded itself.
	/// </summary>
	internal class WorkItemCacheService : IWorkItemCacheService
	{
		private const string cacheKey = "WIM";

		/// <summary>
		/// Adds the or update WorkItem on cache.
		/// </summary>
		/// <param name="workItem">The WorkItem.</param>
		public void AddOrUpdateWorkItem(CWorkItem workItem)
		{
			// A missing entry is normal here and means this thread has cached nothing yet, so a
			// new container is created around the first work item.
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache == null)
			{
				cache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, workItem);
				Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);
			}
			else
				cache.add(workItem);
		}

		/// <summary>
		/// Updates the  WorkItem on cache.
		/// </summary>
		/// <param name="workItem">The WorkItem.</param>
		public void UpdateWorkItem(CWorkItem workItem)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				cache.add(workItem);
                // Besides the per-thread container, the work item is also written under the "WKI"
                // region keyed by its own id. Nothing is written when the thread has no container
                // yet.
                Cache.CCacheManager.OperationCache.Add("WKI", workItem.Id.ToString(), workItem);
            }
        }

		/// <summary>
		/// Updates the new scope identifier.
		/// </summary>
		/// <param name="idWorkitem">The id workitem.</param>
		/// <param name="idNewScope">The id new scope.</param>
		public void UpdateScope(long idWorkitem, long idNewScope)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				// Does nothing when this thread has no container; the scope change applies only to
				// rows already cached.
				cache.updateNewScopeId(idWorkitem, idNewScope);
			}
		}
		/// <summary>
		/// Removes the WorkItem.
		/// </summary>
		/// <param name="iWorkItemId">The i work item id.</param>
		public void RemoveWorkItem(long iWorkItemId)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				cache.remove(iWorkItemId);

				// The thread's entry is dropped once it is empty so later lookups treat it as
				// never loaded. Otherwise the container is stored again under the same key.
				if (cache.Count <= 0)
				{
					Cache.CCacheManager.OperationCache.Remove(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());
				}
				else
					Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);
			}
		}

		/// <summary>
		/// Removes all WorkItems.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		public void RemoveAllWorkItemsForProcess(int idCase)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				// Clears every row of the given case from this thread's container, then applies
				// the same empty-or-store rule as RemoveWorkItem.
				cache.removeAll(idCase);

				if (cache.Count <= 0)
				{
					Cache.CCacheManager.OperationCache.Remove(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());
				}
				else
					Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);
			}

		}

		/// <summary>
		/// Adds (If not exists), get  WorkItem from cache
		/// </summary>
		/// <param name="idWorkitem">Id of WorkItem.</param>
		/// <param name="addToCache">if set to <c>true</c> adds to cache.</param>
        /// <param name="getterFunc">Function that retrieves the instance of the  <see cref="DataRow"/> that represents the WorkItem</param>
        /// <returns>The DataRow that represents the WorkItem if it was found, null otherwise.</returns>
		public DataRow AddOrGetWorkItemById(long idWorkitem, bool addToCache, Func<long, DataTable> getterFunc)
		{
			DataRow result = null;
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			// The getter is called only on a cache miss. A hit returns the cached row and never
			// calls the getter.
			if (cache == null || (cache != null && !cache.containsById(idWorkitem)))
			{
                var ds = getterFunc.Invoke(idWorkitem);
				// An empty table leaves the result null and adds nothing to the cache, even when
				// addToCache is true.
				if (ds.Rows.Count > 0)
				{
					result = ds.Rows[0];

					if (addToCache)
					{
						if (cache == null)
							cache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, Convert.ToInt32(result["idCase"]));

						cache.add(result);

						Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);

					}
				}
			}

			else
				result = cache.getWorkItemById(idWorkitem);

			return result;
		}

		/// <summary>
		/// Adds (If not exists), get a list of WorkItemss from cache.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="idTask">The id task.</param>
		/// <param name="forceUpdate">if set to <c>true</c> force update.</param>
        /// <param name="getterFunc">Function that retrieves the instance of the <see cref="DataTable"/> that represents the ant information of the WorkItem</param>
        /// <returns>
        /// A list of rows that represents the WorkItem
        /// </returns>
		public IEnumerable<DataRow> AddOrGetWorkItemList(int idCase, int idTask, bool forceUpdate, Func<int, int, DataTable> getterFunc)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			// forceUpdate always calls the getter again and adds the fresh table on top of
			// whatever is already cached for this thread.
			if ((cache == null || (cache != null && !cache.contains(idCase, idTask))) || forceUpdate)
			{
                var tResult = getterFunc.Invoke(idCase, idTask);

				if (cache == null)
					cache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, idCase);

				cache.add(tResult);

				Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);

				// On a fetch, the rows come from the freshly returned table rather than from the
				// cache.
				return tResult.Rows.Cast<DataRow>();
			}
			else
				return cache.getWorkItemsRows(idCase, idTask);
		}

		/// <summary>
		/// Adds the or get work item list.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="forceUpdate">if set to <c>true</c> [force update].</param>
		/// <param name="getterFunc">The getter func.</param>
		/// <returns></returns>
		public AddOrGetReturn<IEnumerable<DataRow>> AddOrGetWorkItemList(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc)
		{
			// Shares the table path below and exposes its rows as a sequence, passing through
			// whether they came from the cache.
			var row = this.AddOrGetWorkItemTable(idCase, forceUpdate, getterFunc);
			return new AddOrGetReturn<IEnumerable<DataRow>>()
			{
				FoundOnCache = row.FoundOnCache,
				ReturnObject = row.ReturnObject.Rows.Cast<DataRow>()
			};

		}

		/// <summary>
		/// Adds the or get work item table.
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="forceUpdate">if set to <c>true</c> [force update].</param>
		/// <param name="getterFunc">The getter func.</param>
		/// <returns></returns>
		public AddOrGetReturn<DataTable> AddOrGetWorkItemTable(int idCase, bool forceUpdate, Func<int, DataTable> getterFunc)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			// FoundOnCache is false whenever the getter ran, including when forceUpdate bypassed a
			// cached case.
			if (forceUpdate || (cache == null || (cache != null && !cache.contains(idCase))))
			{
				var tResult = getterFunc.Invoke(idCase);

				if (cache == null)
					cache = new CWorkItemCache(Thread.CurrentThread.ManagedThreadId, idCase);

				cache.add(tResult);

				Cache.CCacheManager.OperationCache.Add(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString(), cache);

				return new AddOrGetReturn<DataTable>
				{
					FoundOnCache = false,
					ReturnObject = tResult
				};
			}
			else
				return new AddOrGetReturn<DataTable>
				{
					FoundOnCache = true,
					ReturnObject = cache.getWorkItems(idCase)
				};

		}

		/// <summary>
		/// Gets a a workitem from it id and it idTask
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="idTask">The id task.</param>
		/// <returns>
		/// The identifier of the selected workitem.
		/// If not found then null
		/// </returns>
		public long? GetWorkItemId(int idCase, int idTask)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				var item = cache.getWorkItem(idCase, idTask);
				if (item != null)
					return Convert.ToInt64(item["idWorkItem"]);
			}

			return null;
		}

		/// <summary>
		/// Filters the work Item using the SQL
		/// </summary>
		/// <param name="filter">The filter on SQL Format</param>
		/// <returns>Return a list of DataRows that matches the filter</returns>
		public IEnumerable<DataRow> FilterWorkItems(string filter)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			// Returns null rather than an empty sequence when this thread has no container, so
			// callers must check for null.
			if (cache != null)
				return cache.getWorkItemRows(filter);
			else
				return null;
		}

		/// <summary>
		/// Tries to get a workitem
		/// </summary>
		/// <param name="idCase">The id case.</param>
		/// <param name="idTask">The id task.</param>
		/// <returns>Return a tuple which is boolean, boolean indicates if exists</returns>
		public Tuple<bool, DataRow> TryGetWorkItem(int idCase, int idTask)
		{
			var cache = (CWorkItemCache)Cache.CCacheManager.OperationCache.GetData(cacheKey, Thread.CurrentThread.ManagedThreadId.ToString());

			if (cache != null)
			{
				var row = cache.getWorkItem(idCase, idTask);

				if (row != null)
					return new Tuple<bool, DataRow>(true, row);
			}

			// A missing container and a missing row both give (false, null).
			return new Tuple<bool, DataRow>(false, null);
		}
	}
}
