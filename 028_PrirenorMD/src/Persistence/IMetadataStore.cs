using System;
using System.Collections.Generic;
using Prirenor.MD.Catalog;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Data store contract
    /// </summary>
    /// <remarks>
    /// It has an internal data provider reference to execute the queries.
    /// The idea is to delegate to a data provider all query execution.
    /// </remarks>
    public interface IMetadataStore : ITransactionManager
    {
        /// <summary>
        /// Saves a specified object to the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="obj">IMetadataObject instance</param>
        void Save<T>(T obj) where T : IMetadataObject;

        /// <summary>
        /// Deletes the specified object
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="guid">Guid of object</param>
        void Delete<T>(Guid guid) where T : IMetadataObject;

        /// <summary>
        /// Updates the specified metadata object in the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="obj">IMetadataObject instance</param>
        void Update<T>(T obj) where T : IMetadataObject;

        /// <summary>
        /// Returns an instance to the specified metadata object
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="guid">Object guid to retrieve from store</param>
        /// <param name="catalogItem">This defines chunk of columns to selert</param>
        /// <returns>an instance to an IMetadataObject inplementation</returns>
        T Load<T>(Guid guid, EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;

        /// <summary>
        /// Returns an instance to the specified metadata object loading its basic attributes
        /// and the attributes it might contain. It does not load its children
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="guid">Object guid to retrieve from store</param>
        /// <returns>an instance to an IMetadataObject inplementation</returns>
        T ShallowLoad<T>(Guid guid) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified metadata object type from the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="catalogItem">This defines chunk of columns to selert</param>
        /// <returns>list of u type</returns>
        List<T> Load<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified metadata object type from the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="catalogItem">This defines chunk of columns to selert</param>
        /// <returns>list of u type</returns>
        List<T> LoadFull<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified metadata object type from the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="catalogItem">This defines chunk of columns to selert</param>
        /// <returns>list of u type</returns>
        List<T> LoadFullMerge<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified metadata object type from the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="parentId">Parent object guid</param>
        /// <returns>list of u type</returns>
        List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified metadata object type from the data store
        /// </summary>
        /// <typeparam name="T">Subclass of IMetadataObject Interface</typeparam>
        /// <param name="parentId">Parent object guid</param>
        /// <returns>list of u type</returns>
        List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject;

        /// <summary>
        /// Performs a query on the specified object type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="definitionName"></param>
        /// <param name="oper"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        List<T> Query<T>(string definitionName, Operator oper, object value) where T : IMetadataObject;

        /// <summary>
        /// Performs a query on the specified object type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="definitionName"></param>
        /// <param name="oper"></param>
        /// <param name="value"></param>
        /// <param name="parent">Parent property</param>
        /// <param name="withNullParent">Do search metadata without Parent</param>
        /// <returns></returns>
        List<T> Query<T>(string definitionName, Operator oper, object value, Guid? parent, bool withNullParent) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified object by name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        T LoadByName<T>(string name) where T : IMetadataObject;

        /// <summary>
        /// Loads the specified object by name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <param name="parentId"></param>
        /// <returns></returns>
        T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject;

        /// <summary>
        /// Determines if a metadata object exists given that metadata object a Guid.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Id">Metadata object guid</param>
        /// <returns>True If metadata exists, False in other case</returns>
        bool ExistsById<T>(Guid Id) where T : IMetadataObject;

        /// <summary>
        /// Determine if the given metadata object exists giving its guid
        /// </summary>
        /// <param name="id">Metadata object guid</param>
        /// <returns>True If metadata exists, False in other case</returns>
        bool ExistsById(Guid id);

        /// <summary>
        /// Determines if a metadata object exists given that metadata object name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">Metadata object name</param>
        /// <returns>True If metadata exists, False in other case</returns>
        bool ExistsByName<T>(string name) where T : IMetadataObject;

        /// <summary>
        /// Determines if a metadata object exists given that metadata object name.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name">Metadata object name</param>
        /// <param name="parentId">Parent object id</param>
        /// <returns>True If metadata exists, False in other case</returns>
        bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject;

        /// <summary>
        /// Generic in T but without the IMetadataObject constraint that the other members carry.
        /// </summary>
        bool ExistsTargetReferencesFirstLevel<T>(Guid id);

        /// <summary>
        /// Returns only ids, unlike the Load overloads, which return objects.
        /// </summary>
        List<Guid> LoadAll();
    }
}
