using System;
using System.Collections.Generic;
using PrireNor.Commons;
using Vision.Persistence.Exceptions;
using Vision.Persistence.Parameter;

namespace Vision.Persistence
{
	/// <summary>
	/// Persistence operations interface
	/// </summary>
	public interface IPersistenceManager
	{
		#region | Properties |

		/// <summary>
		/// True means that query cache is enabled
		/// </summary>
		bool CacheEnabled
		{
			// When enabled, loads by object key read and fill the entity cache, queries load each
			// row by key, and writes and deletes update the cache.
			get;
			set;
		}
		#endregion

		#region | Public methods |

		#region | Load mehods |
		/// <summary>
		/// Loads an instance of the T class
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <exception cref="DatabaseOperationException">Database opreation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(object id);

		/// <summary>
		/// Loads an instance of the T class, specifying PrirenorId type key values.
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <param name="bThrowException">Ignore the not found exception</param>
		/// <exception cref="DatabaseOperationException">Database opreation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(PrirenorId id, bool bThrowException);

		/// <summary>
		/// Loads an instance of the T class, specifying PrirenorId type key values.
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <exception cref="DatabaseOperationException">Database opreation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(PrirenorId id);

		/// <summary>
		/// Loads an instance of the T class specifying integer type key values.
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <param name="bThrowException">Ignore the not found exception</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(int id, bool bThrowException);

		/// <summary>
		/// Loads an instance of the T class specifying integer type key values.
		/// </summary>
		/// <param name="id">The primary key value.</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(int id);

		/// <summary>
		/// Loads en instance of the T class specifying guid type key values.
		/// </summary>
		/// <param name="guid">The primary key value.</param>
		/// <param name="bThrowException">Ignore the not found exception</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(Guid guid, bool bThrowException);

		/// <summary>
		/// Loads en instance of the T class specifying guid type key values.
		/// </summary>
		/// <param name="guid">The primary key value.</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Returns the instance value of type T, or default(T) if the record does not exist</returns>
		T Load<T>(Guid guid);
		#endregion

		#region | Query methods |
		/// <summary>
		/// Queries the single valued query.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns></returns>
		List<T> Query<T>(string filter);

		/// <summary>
		/// Queries the single valued query.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <param name="parameters">Query parameters</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns></returns>
		List<T> Query<T>(string filter, List<VisionParameter> parameters);
		#endregion

		#region | Single value methods |
		/// <summary>
		/// Queries the single valued query.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>First element on the query</returns>
		T LoadFirst<T>(string filter);

		/// <summary>
		/// Queries the single valued query.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>First element on the query</returns>
		T LoadFirst<T>(string filter, List<VisionParameter> parameters);
		#endregion

		#region | Aggregation |
		/// <summary>
		/// Allows perform an aggregate query
		/// </summary>
		/// <param name="function">Aggregate function type</param>
		/// <param name="aggregateProperty">Aggregate property</param>
		/// <param name="filter">Query filter</param>
		/// <exception cref="PersistenceManagerException">Persistence manager exception</exception>
		/// <returns></returns>
		object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter);

		/// <summary>
		/// Allows perform an aggregate query
		/// </summary>
		/// <param name="function">Aggregate function type</param>
		/// <param name="aggregateProperty">Aggregate property</param>
		/// <param name="filter">Query filter</param>
		/// <param name="parameters">Query parameters</param>
		/// <exception cref="PersistenceManagerException">Persistence manager exception</exception>
		/// <returns></returns>
		object Aggregate<T>(EAggregateFunction function, string aggregateProperty, string filter, List<VisionParameter> parameters);
		#endregion

		#region | Create/update methods |
		/// <summary>
		/// Create or update an object instance
		/// </summary>
		/// <param name="obj">Object instance to update</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Object id</returns>
		int CreateOrUpdate(object obj);

		/// <summary>
		/// Create or update an object instance
		/// </summary>
		/// <param name="obj">Object instance to update</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Object object</returns>
		object CreateOrUpdateEntity(object obj);


		/// <summary>
		/// Create an object instance
		/// </summary>
		/// <param name="obj">Object instance to create</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Object id</returns>
		int Create(object obj);

		/// <summary>
		/// Create an object instance
		/// </summary>
		/// <param name="obj">Object instance to create</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		/// <returns>Object id</returns>
		object CreateEntity(object obj);
		#endregion
		
		#region | Update methods  |
		/// <summary>
		/// Update an object instance
		/// </summary>
		/// <param name="obj">Object instance to update</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		void Update(object obj);
		#endregion

		#region | Delete methods |
		/// <summary>
		/// Delete an instance object
		/// </summary>
		/// <param name="obj">Instance object</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		void Delete(object obj);
		#endregion

		#region | Bulk delete methods |
		/// <summary>
		/// Delete an instance object of class T with the key id value
		/// </summary>
		/// <param name="id">Key value</param>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		void Delete<T>(object id);

		/// <summary>
		/// Filtered delete
		/// </summary>
		/// <param name="filter">SQL filter</param>
		/// <exception cref="ParsingOperationException">Parsing operation exception</exception>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		void Delete<T>(string filter);

		/// <summary>
		/// Filtered delete
		/// </summary>
		/// <param name="filter">SQL filter</param>
		/// <param name="parameters">filter parameters</param>
		/// <exception cref="ParsingOperationException">Parsing operation exception</exception>
		/// <exception cref="DatabaseOperationException">Database operation exception</exception>
		void Delete<T>(string filter, List<VisionParameter> parameters);
		#endregion
		
		#region | Transaction |
		/// <summary>
		/// Begins the transaction.
		/// </summary>
		void BeginTransaction();

		/// <summary>
		/// Commits the transaction.
		/// </summary>
		void Commit();

		/// <summary>
		/// Rollbacks the transaction.
		/// </summary>
		void Rollback();
		#endregion

		#region | Connection handling |

		/// <summary>
		/// Ends the reused connection.
		/// </summary>
		void EndReusedConnection();

		/// <summary>
		/// Starts the reused connection.
		/// </summary>
		void StartReusedConnection();

		#endregion
		#endregion

	}
}
