using System;
using System.Collections.Generic;

using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Vision.Persistence.Exceptions;
using Vision.Persistence.Parameter;

namespace PrireNor.DataServices
{
	/// <summary>
	/// Base class for facade. It's a abstract version of 
	/// every specific facade.
	/// </summary>
	public class BaseDataFacade
	{
		/// <summary>
		/// Persistence manager object
		/// </summary>
		protected IPersistenceManager _persistenceManager = null;

		/// <summary>
		/// Parent facade 
		/// </summary>
		protected CustomDataContext _parentDataContext = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseDataFacade"/> class.
		/// </summary>
		/// <param name="persistenceManager">Persistence manager object</param>
		/// <param name="parentDataContext">Parent data context</param>
		protected BaseDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
		{
			_persistenceManager = persistenceManager;
			_parentDataContext = parentDataContext;
		}

		/// <summary>
		/// Gets the object by the guid
		/// </summary>
		/// <typeparam name="T">Object type</typeparam>
		/// <param name="guid">Guid identifier</param>
		/// <returns>An instance of T class corresponding to an object with passed guid identifier</returns>
		public virtual T GetObjectByGuid<T>(Guid guid) where T : class
		{
			// The guid travels as a typed parameter, so no quoting or escaping is needed here.
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@Guid", EDataType.Guid, 0, guid));
			// typeof(T).Name is passed to the format but the text has no placeholder, so the
			// filter is always "Guid = @Guid" against the table mapped for T; only the first match
			// is returned.
			return _persistenceManager.LoadFirst<T>(string.Format("Guid = @Guid", typeof(T).Name), parameters);
		}

		/// <summary>
		/// Gets the object by Id.
		/// 
		/// When the object doesn't exist, throw an instance not found exception
		/// </summary>
		/// <typeparam name="T">Object type</typeparam>
		/// <param name="id">Object identifier</param>
		/// <returns>An instance of T class corresponding to an object with passed identifier</returns>
		public virtual T GetObjectById<T>(int id) where T : class
		{
			return _persistenceManager.Load<T>(id);
		}

		/// <summary>
		/// Loads only the listed properties of the object; unlike the other loaders, T carries no
		/// class constraint.
		/// </summary>
		public T GetPartialObjectById<T>(int id, string properties)
		{
			return _persistenceManager.Load<T>(id, true, properties);
		}

		/// <summary>
		/// Gets the object by Id
		/// </summary>
		/// <typeparam name="T">Object type</typeparam>
		/// <param name="id">Object identifier</param>
		/// <param name="thowException">Indicates whether exception should be thrown when the object doesn't exists or not</param>
		/// <returns>An instance of T class corresponding to an object with passed identifier</returns>
		public virtual T GetObjectById<T>(int id, bool thowException) where T : class
		{
			// Passing false lets the caller handle a missing object without catching an exception.
			return _persistenceManager.Load<T>(id, thowException);
		}

		/// <summary>
		/// Gets the object by the name
		/// </summary>
		/// <typeparam name="T">Object type</typeparam>
		/// <param name="name">Object name</param>
		/// <returns>An instance of T class corresponding to an object with a given name</returns>
		public virtual T GetObjectByName<T>(string name) where T : class
		{
			// The name is bound as a text parameter, so quotes in it need no escaping.
			List<VisionParameter> parameters = new List<VisionParameter>();
			parameters.Add(new VisionParameter("@Name", EDataType.Text, 0, name));
			// As with the guid lookup, the type name is ignored by the format; if several rows
			// share a name, only the first one loaded is returned.
			return _persistenceManager.LoadFirst<T>(string.Format("Name = @Name", typeof(T).Name), parameters);
		}
	}
}
