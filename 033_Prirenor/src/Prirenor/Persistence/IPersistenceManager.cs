using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;


using Prirenor.Expression.Util;

using Prirenor.Persistence.Parameter;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Persistence.Join;
using Prirenor.Persistence.Mapping;
using System.Collections.Concurrent;

using Prirenor.Persistence.Exceptions;

namespace Prirenor.Persistence
{
	/// <summary>
	/// Indicates the aggregate function to be used in an aggregation query
	/// </summary>
	public enum EAggregateFunction
	{
        /// <summary>
		/// Indicates a count query
		/// </summary>
		Count,

		/// <summary>
		/// Indicates a sum query
		/// </summary>
		Sum,

		/// <summary>
		/// Indicates a max query
		/// </summary>
		Maximum,

		/// <summary>
		/// Indicates an average query
		/// </summary>
		Average,

		/// <summary>
		/// Indicates a min query
		/// </summary>
		Minimum,

		/// <summary>
		/// Indicates no aggregate functions
		/// </summary>
		None
	}

    /// <summary>
    /// Numbering starts at 1, so a default zero value is not a defined id type.
    /// </summary>
    public enum PrirenorIdType
    {
        /// <summary>
        /// Integer type key
        /// </summary>
        Int = 1,

        /// <summary>
        /// Guid type key
        /// </summary>
        Guid = 2
    }

    // summary:
    //     Represents a function that has one parameter and returns a value.
    //
    // parameters:
    //   arg:
    //     The parameter of the method that this delegate encapsulates.
    //
    // type parameters:
    //   T:
    //     The type of the parameter of the method that this delegate encapsulates.
    //
    //   TResult:
    //     The type of the return value of the method that this delegate encapsulates.
    //
    // returns:
    //     The return value of the method that this delegate encapsulates.
    public delegate TResult Func<T, TResult>(T arg);

    /// <summary>
	/// Persistence manager interface to be implemented for each data provider
	/// </summary>
	public interface IPersistenceManager
	{
        /// <summary>
        /// Gets or sets the CacheEnabled behavior of the instances
        /// </summary>
        bool CacheEnabled { get; set; }

        CultureInfo Culture { get; set; }

        /// <summary>
        /// Loads an instance of the object by its id without throwing exceptions when it doesn't exists
        /// <returns>The loaded object</returns>
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="id">Id of the entity to load. Can be an int, a string, a guid or a PrirenorId object</param>
        /// <returns>The loaded object</returns>
        T Load<T>(Object id);

        /// <summary>
        /// Overloads without bThrowException follow the first Load&lt;T&gt; contract: a missing
        /// record raises no exception.
        /// </summary>
        T Load<T>(int id);

        T Load<T>(Guid guid);

        T Load<T>(PrirenorId id);

        /// <summary>
        /// bThrowException chooses between an exception and a null result for a missing record, as
        /// documented on the PrirenorId overload.
        /// </summary>
        T Load<T>(Object id, bool bThrowException);

        T Load<T>(Object id, bool bThrowException, string selectionColumns);

        T Load<T>(int id, bool bThrowException); 

        T Load<T>(Guid guid, bool bThrowException);

        /// <summary>
        /// Loads an instance of the object by its id
        /// <returns>The loaded object</returns>
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="id">Id of the entity to load. Can be an int, a string, a guid or a PrirenorId object</param>
        /// <param name="bThrowException">If true, throws an exception when not found, otherwise just returns null</param>
        /// <returns>The loaded object</returns>
        T Load<T>(PrirenorId id, bool bThrowException);

        /// <summary>
        /// Creates or updates an entity.
        /// </summary>
        /// <param name="obj">Object to be created or updated.</param>
        /// <returns>Created object surrogate key or -1 if updated.</returns>
        int CreateOrUpdate(Object obj);

        /// <summary>
        /// Creates or updates an entity.
        /// </summary>
        /// <param name="obj">Object to be created or updated.</param>
        /// <returns>Object created object or null if updated.</returns>
        object CreateOrUpdateEntity(Object obj);


        /// <summary>
        /// Creates instances of the objects on the database 
        /// <returns>Id of the created entity</returns>
        /// </summary>
        /// <param name="obj">Object to be created</param>
        /// <returns>Id of the created entity</returns>
        long Create(Object obj);

        /// <summary>
        /// Creates instance of the object on the database 
        /// </summary>
        /// <param name="obj">Object to be created</param>
        /// <returns>Created object</returns>
        object CreateEntity(Object obj);


        /// <summary>
        /// Updates instance of the object on the database  
        /// </summary>
        /// <param name="obj">Object to be updated</param>
        void Update(Object obj);

		/// <summary>
        /// Delete an object from database
		/// </summary>
        /// <param name="obj">Object to be deleted</param>
        void Delete(Object obj);


        /// <summary>
        /// Delete an object by its key 
        /// </summary>
        void Delete<T>(Object id);

        /// <summary>
        /// Deletes instances of type T that matches the specified filter 
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        void Delete<T>(String filter);

        /// <summary>
        /// Deletes instances of type T that matches the specified filter
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        /// <param name="parameters">Access parameters of the query</param>
        void Delete<T>(String filter, List<VisionParameter> parameters);


        /// <summary>
        /// Loads instances of type T that matches the specified filter 
        /// <returns> A list of objects of type T</returns>
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        /// <returns> A list of objects of type T</returns>
        List<T> Query<T>(String filter);

        /// <summary>
        /// Loads instances of type T that matches the specified filter
        /// <returns>A list of objects of type T</returns>
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        /// <param name="parameters">Access parameters of the query</param>
        /// <returns>A list of objects of type T</returns>
        List<T> Query<T>(String filter, List<VisionParameter> parameters);


        /// <summary>
        /// Gets the first object of type T that matches the specified filter 
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        T LoadFirst<T>(String filter);

        /// <summary>
        /// Gets the first object of type T that matches the specified filter 
        /// </summary>
        /// <typeparam name="T">Type of the object</typeparam>
        /// <param name="filter">Filter of the query</param>
        /// <param name="parameters">Access parameters of the query</param>
        T LoadFirst<T>(String filter, List<VisionParameter> parameters);


        /// <summary>
        /// Returns object because the result type depends on the function and the aggregated
        /// property, so callers convert it themselves.
        /// </summary>
        object Aggregate<T>(EAggregateFunction function, String aggregateProperty, String filter);
        object Aggregate<T>(EAggregateFunction function, String aggregateProperty, String filter, List<VisionParameter> parameters);

        /// <summary>
        /// Begins a transaction in a unit of work
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Commits a transaction
        /// </summary>
        void Commit();

        /// <summary>
        /// Rollsback a transaction
        /// </summary>
        void Rollback();

        /// <summary>
        /// Indicates that the connection should be close
        /// </summary>
        void EndReusedConnection();

        /// <summary>
        /// Indicates that the connection should not be close until explicitly call EndReusedConnection
        /// </summary>
        void StartReusedConnection();

        /// <summary>
        /// Get a copy of the actual database configuration.        
        /// </summary>
        CConfiguration GetDatabaseConfiguration();
    }
}
