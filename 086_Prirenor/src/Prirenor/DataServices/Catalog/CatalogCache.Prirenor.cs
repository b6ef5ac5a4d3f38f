// Prirenor.DataServices form of the PrireNor.DataServices class of the same name (the tree held only that form,
// which the Prirenor DataContext and 085 call); same logic over Prirenor.Persistence and Prirenor.BusinessEntities.
using System;
using System.Collections.Generic;

//PrireNor namespaces
using Prirenor.BusinessEntities.Catalog;

namespace Prirenor.DataServices.Catalog
{
	/// <summary>
	/// Process-wide cache of catalog entries and references in front of DataContext.Catalog;
	/// entries are capped by capacity and evicted least recently accessed first, while references
	/// are kept per referer without a cap.
	/// </summary>
	public class CatalogCache
	{
		private static CatalogCache instance;
		/// <summary>
		/// Always replaced by the constructor argument, so the 500 is never in effect; Instance
		/// uses 800.
		/// </summary>
		private int capacity = 500;
		/// <summary>
		/// Loaded on first read of AutomaticReferenceDefinitions and then kept; Clear does not
		/// reset it.
		/// </summary>
		private Dictionary<int, List<AutomaticReferenceDefinition>> automaticreferencedefinitions;
		private Dictionary<int, List<CatalogTagDefinition>> tagsdefinitions = new Dictionary<int, List<CatalogTagDefinition>>();
		private Dictionary<Guid, CatalogCacheItem<CatalogEntry>> cachedobjects = new Dictionary<Guid, CatalogCacheItem<CatalogEntry>>();
		private Dictionary<Guid, Dictionary<Guid, CatalogCacheItem<CatalogReference>>> cachedreferences = new Dictionary<Guid, Dictionary<Guid, CatalogCacheItem<CatalogReference>>>();

		public static CatalogCache Instance
		{
			get
			{
				if (instance == null)
				{
					// Lazily created on first use with room for 800 entries.
					instance = new CatalogCache(800);
				}

				return instance;
			}
		}

		public int CacheCapacity 
		{
			get 
			{
				return capacity;
			}
		}

		public Dictionary<int, List<AutomaticReferenceDefinition>> AutomaticReferenceDefinitions
		{
			get
			{
				if (automaticreferencedefinitions == null)
				{
					automaticreferencedefinitions = DataContext.Catalog.GetAllAutomaticReferenceDefinitions();
				}

				return automaticreferencedefinitions;
			}
		}

		public Dictionary<int, List<CatalogTagDefinition>> TagDefinitions
		{
			get
			{
				return tagsdefinitions;
			}
			set
			{
				tagsdefinitions = value;
			}
		}

		public CatalogCache(int cacheCapacity)
		{
			capacity = cacheCapacity;
		}

		/// <summary>
		/// Groups the stored tag definitions by ObjectType, appending to any list already present;
		/// for tags of types 3, 3 and 5 the result is {3: [t1, t2], 5: [t3]}.
		/// </summary>
		private void InitializeTagDefinitions()
		{
			List<CatalogTagDefinition> tags = DataContext.Catalog.GetAllTagDefinitionsFromSource();
			CatalogTagDefinition tag = null;

			for (int i = 0; i < tags.Count; i++)
			{
				tag = tags[i];

				if (! tagsdefinitions.ContainsKey(tag.ObjectType))
				{
					tagsdefinitions.Add(tag.ObjectType, new List<CatalogTagDefinition>());
				}

				tagsdefinitions[tag.ObjectType].Add(tag);
			}
		}

		public void AddObject(CatalogEntry newObject)
		{
			lock (cachedobjects)
			{
				// Evicts one entry before the key check, so adding a key that is already cached
				// can still remove another entry.
				if (cachedobjects.Count + 1 > capacity)
				{
					RemoveOlderObject();
				}

				// A duplicate key keeps the cached item and its access time; use UpdateObject to
				// replace the entry.
				if (!cachedobjects.ContainsKey(newObject.GuidObject))
				{
					cachedobjects.Add(newObject.GuidObject, new CatalogCacheItem<CatalogEntry>(newObject));
				}
			}
		}

		/// <summary>
		/// Callers hold the cachedobjects lock and only call this when Count + 1 &gt; capacity, so
		/// the array has a first element to seed the search.
		/// </summary>
		private void RemoveOlderObject()
		{
			CatalogCacheItem<CatalogEntry>[] cachedItems = new CatalogCacheItem<CatalogEntry>[cachedobjects.Count];
			cachedobjects.Values.CopyTo(cachedItems, 0);
			Guid cachedGuid = cachedItems[0].TargetObject.GuidObject;

			// Keeps the older of the candidate and each entry; with A at 10:00 and B and C both at
			// 09:00, B becomes the candidate, the tie with C keeps B, and B is removed.
			foreach (Guid sentLevel in cachedobjects.Keys)
			{
				cachedGuid = GetMinTimeGuid(cachedobjects[cachedGuid], cachedobjects[sentLevel]);
			}

			cachedobjects.Remove(cachedGuid);
		}

		/// <summary>
		/// On equal times the first argument wins, so the current candidate survives ties.
		/// </summary>
		private Guid GetMinTimeGuid(CatalogCacheItem<CatalogEntry> catalogCacheItem, CatalogCacheItem<CatalogEntry> catalogCacheItem_2)
		{
			if (catalogCacheItem.LastAccessTime < catalogCacheItem_2.LastAccessTime)
			{
				return catalogCacheItem.TargetObject.GuidObject;
			}
			else if (catalogCacheItem.LastAccessTime > catalogCacheItem_2.LastAccessTime)
			{
				return catalogCacheItem_2.TargetObject.GuidObject;
			}
			else
			{
				return catalogCacheItem.TargetObject.GuidObject;
			}
		}

		public CatalogEntry GetObject(Guid objectGuid)
		{
			lock (cachedobjects)
			{
				if (cachedobjects.ContainsKey(objectGuid))
				{
					// A hit refreshes the access time that eviction compares, keeping this entry
					// from being the next one removed.
					cachedobjects[objectGuid].LastAccessTime = DateTime.Now;
					cachedobjects[objectGuid].UsedTimes = Math.Min(cachedobjects[objectGuid].UsedTimes + 1, Int64.MaxValue);

					return cachedobjects[objectGuid].TargetObject;
				}

				// This eviction runs under the same lock that AddObject takes, and AddObject checks
				// capacity again.
				if (cachedobjects.Count + 1 > capacity)
				{
					RemoveOlderObject();
				}
			}

			// Loaded outside the lock, so the database call does not block other readers of the
			// cache.
			CatalogEntry newObject = DataContext.Catalog.GetObject(objectGuid);
			AddObject(newObject);

			lock (cachedobjects)
			{
				// Read back from the dictionary, so if another thread added the same key first,
				// its cached item is the one returned.
				return cachedobjects[objectGuid].TargetObject;
			}
		}

		public CatalogReference GetReference(Guid referer, Guid referenced)
		{
			lock (cachedreferences)
			{
				// The inner dictionary is created on the first lookup for a referer.
				if (!cachedreferences.ContainsKey(referer))
				{
					cachedreferences.Add(referer, new Dictionary<Guid, CatalogCacheItem<CatalogReference>>());
				}

				if (!cachedreferences[referer].ContainsKey(referenced))
				{
					// Whatever DataContext.Catalog.GetReference returns is cached, so later calls
					// for the same pair skip the database.
					cachedreferences[referer].Add(referenced,
						new CatalogCacheItem<CatalogReference>(DataContext.Catalog.GetReference(referer, referenced)));
				}
			}

			return cachedreferences[referer][referenced].TargetObject;
		}

		public bool ContainsObject(Guid objectGuid)
		{
			return cachedobjects.ContainsKey(objectGuid);
		}

		public void UpdateObject(CatalogEntry objectToUpdate)
		{
			if (!cachedobjects.ContainsKey(objectToUpdate.GuidObject))
			{
				AddObject(objectToUpdate);
				return;
			}

			// Replaces only the cached object; its access time and use count stay as they were.
			cachedobjects[objectToUpdate.GuidObject].TargetObject = objectToUpdate;
		}

		public void RemoveObject(CatalogEntry objectToDelete)
		{
			if (cachedobjects.ContainsKey(objectToDelete.GuidObject))
			{
				cachedobjects.Remove(objectToDelete.GuidObject);
			}
		}

		/// <summary>
		/// Empties the referer's inner dictionary but keeps its key; CatalogDataFacade calls this
		/// after deleting the referer's reference rows so stale pairs are reloaded.
		/// </summary>
		public void RemoveObjectReferences(Guid catalogObjectId)
		{
			if (cachedreferences.ContainsKey(catalogObjectId))
			{
				cachedreferences[catalogObjectId].Clear();
			}
		}

		/// <summary>
		/// Drops cached entries and references only; tag and automatic reference definitions stay
		/// loaded.
		/// </summary>
		public void Clear()
		{
			cachedobjects.Clear();
			cachedreferences.Clear();
		}
	}

	/// <summary>
	/// A cache item with a time for last access, a use count and the object
	/// </summary>
	/// <typeparam name="T">The type of cached object</typeparam>
	public class CatalogCacheItem<T>
	{
		private DateTime lastaccesstime;
		private T targetobject;
		private long usedtimes;

		public DateTime LastAccessTime
		{
			get
			{
				return lastaccesstime;
			}
			set
			{
				lastaccesstime = value;
			}
		}

		public long UsedTimes
		{
			get
			{
				return usedtimes;
			}
			set
			{
				usedtimes = value;
			}
		}

		public T TargetObject
		{
			get
			{
				return targetobject;
			}
			set
			{
				targetobject = value;
			}
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public CatalogCacheItem(T cachedObject)
		{
			// Uses local time; UsedTimes starts at 0 and only GetObject hits raise it.
			lastaccesstime = DateTime.Now;
			targetobject = cachedObject;
		}
	}
}
