/*
 * Declares the persistence contract for loading, creating, updating, deleting, querying and
 * aggregating records by type, with filter strings optionally paired with a VisionParameter list.
 * Settable CacheEnabled and Culture properties sit beside transaction and reused-connection
 * controls.
 */
using System;
using System.Collections.Generic;
using Vision.Persistence.Parameter;
using System.Globalization;
using PrireNor.Commons;

namespace Vision.Persistence
{
	/// <summary>
	/// Records can be keyed by an object, int, Guid or PrirenorId, so each load shape comes in
	/// several overloads.
	/// </summary>
	public interface IPersistenceManager
	{
		bool CacheEnabled { get; set; }
		CultureInfo Culture { get; set; }
		
		T Load<T>(object id);
		T Load<T>(int id);
		T Load<T>(Guid guid);
		T Load<T>(PrirenorId id);

		T Load<T>(object id, bool bThrowException);
		/// <summary>
		/// Only the object-keyed load accepts a selectionColumns string alongside the throw flag.
		/// </summary>
		T Load<T>(object id, bool bThrowException, string selectionColumns);
		T Load<T>(int id, bool bThrowException);
		T Load<T>(Guid guid, bool bThrowException);
		T Load<T>(PrirenorId id, bool bThrowException);

		/// <summary>
		/// The int-returning and object-returning forms take the same argument; pick by the result
		/// type needed.
		/// </summary>
		int CreateOrUpdate(object obj);
		object CreateOrUpdateEntity(object obj);

		int Create(object obj);
		object CreateEntity(object obj);

		void Update(object obj);
		void Delete(object obj);

		void Delete<T>(object id);
		void Delete<T>(string filter);
		void Delete<T>(string filter, List<VisionParameter> parameters);

		List<T> Query<T>(string filter);
		List<T> Query<T>(string filter, List<VisionParameter> parameters);

		T LoadFirst<T>(string filter);
		T LoadFirst<T>(string filter, List<VisionParameter> parameters);
		/// <summary>
		/// The result comes back as object, so callers cast it themselves.
		/// </summary>
		object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter);
		object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter,
		                    List<VisionParameter> parameters);

		void BeginTransaction();
		void Commit();
		void Rollback();
		void EndReusedConnection();
		void StartReusedConnection();
	}
}
