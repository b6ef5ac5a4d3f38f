using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Tags.Interfaces;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.Catalog
{
    /// <summary>
    /// Catalog services contract
    /// </summary>
    public interface ICatalogServices : ITransactionManager
    {
        /// <summary>
        /// Catalog Object Operations
        /// </summary>
        void Save<T>(T obj) where T : IMetadataObject;
        void Delete<T>(Guid guid) where T : IMetadataObject;
        void Delete<T>(T obj) where T : IMetadataObject;
        void Update<T>(T obj) where T : IMetadataObject;

        /// <summary>
        /// catalogItem selects which parts to load; the default, All, covers both object metadata
        /// and indexes.
        /// </summary>
        T Load<T>(Guid guid, EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;
        T ShallowLoad<T>(Guid guid) where T : IMetadataObject;
        List<T> Load<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;
        List<T> LoadFull<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;
        List<T> LoadFullMerge<T>(EMetadataItem catalogItem = EMetadataItem.All) where T : IMetadataObject;
        /// <summary>
        /// parentId is nullable, so null is a valid value to pass.
        /// </summary>
        List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject;
        List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject;

        /// <summary>
        /// Query definition tags
        /// </summary>
        List<T> Query<T>(string definitionName, Operator oper, IValue value) where T : IMetadataObject;
        List<T> Query<T>(string defName, Operator oper, IValue value, Guid? parent, bool withNullParent) where T : IMetadataObject;

        /// <summary>
        /// Load objects by name
        /// </summary>
        /// <typeparam name="T">Specified T type</typeparam>
        /// <param name="name">Object name</param>
        /// <returns>Returns the object loaded by name</returns>
        T LoadByName<T>(string name) where T : IMetadataObject;
        T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject;

        bool ExistsById<T>(Guid id) where T : IMetadataObject;
        bool ExistsByName<T>(string name) where T : IMetadataObject;
        bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject;
        bool ExistsTargetReferencesFirstLevel<T>(Guid id) where T : IMetadataObject;
    }

    /// <summary>
    /// Bit flags: All is every member together. A new member needs the next free power of two,
    /// and All must be widened to include it.
    /// </summary>
    [Flags]
    public enum EMetadataItem
    {
        ObjectMetadata = 1,
        Indexes = 2,
        Content = 4,
        Kpis = 8,
        All = ObjectMetadata | Indexes | Content | Kpis | Detail | ContextAndData | BackwardCompatibility,
        None = 0,
        Detail = 16,
        ContextAndData = 32,
        BackwardCompatibility = 64
    }
}
