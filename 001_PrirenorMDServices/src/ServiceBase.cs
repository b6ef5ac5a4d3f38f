using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags.Interfaces;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.Catalog;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Services
{
    /// <summary>
    /// Generic CRUD over a catalog for one metadata type. An empty Guid is rejected by the id-based
    /// writes and reads.
    /// </summary>
    public abstract class ServiceBase<T> where T : IMetadataObject
	{
        /// <summary>
        /// The metadata services
        /// </summary>
        protected ICatalogServices _metadataServices;

		public ServiceBase(ICatalogServices catalogServices)
		{
			_metadataServices = catalogServices;
		}

			/// <summary>
			/// Saves the object
			/// </summary>
			/// <param name="obj">The object.</param>
			/// <exception cref="System.ArgumentNullException">If the object is null</exception>
			/// <exception cref="System.ArgumentException">If the unique identifier of the object is empty</exception>
			public void  Add(T obj)
		{
			// Null objects and empty ids are refused before anything reaches the catalog.
			if (obj == null)
			{
				throw new ArgumentNullException();
			}
			if (obj.Id.Equals(Guid.Empty))
			{
				throw new ArgumentException("guid");
			}
			_metadataServices.Save(obj);
		}

		/// <summary>
		/// Updates the object.
		/// </summary>
		/// <param name="obj">The object.</param>
			/// <exception cref="System.ArgumentNullException">If the object is null</exception>
			/// <exception cref="System.ArgumentException">If the unique identifier of the object is empty</exception>
		public void Update(T obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException();
			}
			// An empty id is rejected the same way as in Add.
			if (obj.Id.Equals(Guid.Empty))
			{
				throw new ArgumentException("guid");
			}
			_metadataServices.Update(obj);
		}

		/// <summary>
		/// Deletes the object.
		/// </summary>
		/// <param name="id">The object id.</param>
		/// <exception cref="System.ArgumentException">If the id is empty</exception>
		public void Delete(Guid id)
		{
			if (id.Equals(Guid.Empty))
			{
				throw new ArgumentException("guid");
			}
			_metadataServices.Delete<T>(id);
		}

		/// <summary>
		/// Gets all the metadata entities of the specified type without including their child element.
		/// </summary>
		/// <returns>
		/// If objects are found, a List of the specified type. Otherwise, an empty list
		/// </returns>
		public List<T> GetAll()
		{
            var result = _metadataServices.Load<T>(EMetadataItem.Detail);
                
			// A null result from the catalog is turned into an empty list.
			if (result == null)
			{
				result = new List<T>();
			}
			return result;
		}

		/// <summary>
		/// Gets the metadata entity by its id. It does not include its child element.
		/// </summary>
		/// <param name="id">its id.</param>
		/// <returns>
		/// If the object is found, it is returned. If it is not found, null is returned
		/// </returns>
		/// <exception cref="System.ArgumentException">If the unique identifier of the object is empty</exception>
		public T GetById(Guid id)
		{
			// An empty id throws rather than returning null; an unknown id returns whatever Load
			// gives back.
			if (id.Equals(Guid.Empty))
			{
				throw new ArgumentException("guid");
			}
			return _metadataServices.Load<T>(id, EMetadataItem.Detail);
		}

		/// <summary>
		/// Gets all the metadata entities of the specified type by its parent id without including their child element.
		/// </summary>
		/// <param name="parentId">The unique identifier of the parent.</param>
		/// <returns>
		/// If objects are found, a List of the specified type. Otherwise, an empty list
		/// </returns>
		/// <exception cref="System.ArgumentException">If the unique identifier of the parent is empty</exception>
		public List<T> GetByParentId(Guid? parentId)
		{
			// A null parent passes this check and goes to the catalog unchanged.
			if (parentId.Equals(Guid.Empty))
			{
				throw new ArgumentException("guid");
			}
			var result = _metadataServices.LoadByParentId<T>(parentId);
			
			// A null result from the catalog is turned into an empty list.
			if(result == null)
			{
				result = new List<T>();
			}
			return result;
		}

		/// <summary>
		/// Gets the metadata entity by its name. It does not include its child element.
		/// </summary>
		/// <param name="name">its name.</param>
		/// <returns>
		/// If the object is found, it is returned. If it is not found, null is returned
		/// </returns>
		public T GetByName(string name)
		{
			// Unlike the id methods, the name is not validated here.
			return _metadataServices.LoadByName<T>(name);
		}

        /// <summary>
        ///    Gets the metadata entity by its name. It does not include its child element.
        /// </summary>
        /// <param name="name">its name.</param>
        /// <param name="parentId">its parent's id</param>
        /// <returns>
        ///    If the object is found, it is returned. If it is not found, null is returned
        /// </returns>
        public T GetByName(string name, Guid? parentId)
        {
            return _metadataServices.LoadByName<T>(name, parentId);
        }
		/// <summary>
		/// Gets all the metadata entities of the specified type by its value using operator without including their child element.
		/// </summary>
		/// <param name="value">its value.</param>
		/// <returns>
		/// If objects are found, a List of the specified type. Otherwise, an empty list
		/// </returns>
		protected List<T> Query(string defName, Operator oper, IValue value)
		{
			var result = _metadataServices.Query<T>(defName, oper, value);
			
			// A null result is turned into an empty list.
			if(result == null)
			{
				result = new List<T>();
			}
			return result;
		}
        
        /// <summary>
		/// Gets all the metadata entities of the specified type by its value using operator  without including their child element.
		/// </summary>
		/// <param name="value">its value and its parent</param>
		/// <returns>
		/// If objects are found, a List of the specified type. Otherwise, an empty list
		/// </returns>
		protected List<T> Query(string defName, Operator oper, IValue value, Guid? parent, bool withNullParent)
		{
			var result = _metadataServices.Query<T>(defName, oper, value, parent, withNullParent);
			
			// A null result is turned into an empty list.
			if(result == null)
			{
				result = new List<T>();
			}
			return result;
		}

		/// <summary>
		/// An exist type object by its id
		/// </summary>
		/// <param name="id">The unique identifier of the object.</param>
		/// <returns>A boolean</returns>
		public bool ExistsById(Guid id)
		{
			return _metadataServices.ExistsById<T>(id);
		}

		/// <summary>
		/// An exist object of the specified type by its name
		/// </summary>
		/// <param name="name">The name of the object.</param>
		/// <returns>A boolean</returns>
		public bool ExistsByName(string name)
		{
            return _metadataServices.ExistsByName<T>(name);
		}

        /// <summary>
        /// An exist entity of the specified type by its name and the parent id
        /// </summary>
        /// <param name="name">The name of the object.</param>
        /// <param name="parentId">The id of the parent</param>
        /// <returns>A boolean</returns>
        public bool ExistsByName(string name, Guid? parentId)
        {
            return _metadataServices.ExistsByName<T>(name, parentId);
        }

        /// <summary>
		/// Determines if another object references this one in the first level of the inet graph
		/// </summary>
		/// <param name="id">The id to check for</param>
		/// <returns></returns>
		public bool ExistsTargetReferencesFirstLevel(Guid id)
		{
			return _metadataServices.ExistsTargetReferencesFirstLevel<T>(id);
		}
	}
}
