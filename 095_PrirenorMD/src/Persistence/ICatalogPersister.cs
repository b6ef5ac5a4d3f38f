using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Enum used to identify the source for persit operations
    /// </summary>
    public enum CatalogPersisterType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        Catalog = 1,
        Override,
        ViewCatalog,
        ViewBasCatalog
    }

    /// <summary>
    /// Base interface for Catalog persister implementation, define a common method signatures for all 
    /// Catalog persisters
    /// </summary>
    public interface ICatalogPersister
    {
        /// <summary>
        /// Saves the catalog object
        /// </summary>
        /// <param name="catalogObject">The catalog object</param>
        void Save(CatalogObject catalogObject);

        /// <summary>
        /// Deletes the catalog object with the given guid
        /// </summary>
        /// <param name="guid">The target object identifier</param>
        void Delete(Guid guid);

        /// <summary>
        /// Updates the catalog object
        /// </summary>
        /// <param name="catalogObject">The catalog object</param>
        void Update(CatalogObject catalogObject);

        /// <summary>
        /// Loads a catalog object from store
        /// </summary>
        /// <param name="guid">The target object identifier</param>
        CatalogObject Load(Guid guid, EMetadataItem catalogItem = EMetadataItem.Kpis);

        /// <summary>
        /// Loads only the catalog Object (index part and some properties are populated, not the content)
        /// </summary>
        /// <param name="guid">The guid.</param>
        CatalogObject ShallowLoad(Guid guid);

        /// <summary>
        /// Loads a list of object for the given type
        /// </summary>
        /// <param name="objects">The target object type</param>
        List<CatalogObject> Load(Objects objects, EMetadataItem catalogItem = EMetadataItem.Kpis);
        
        /// <summary>
        /// Loads all the Metadata objects from the target type
        /// </summary>
        List<CatalogObject> LoadFull(Objects type, EMetadataItem catalogItem);
        
        /// <summary>
        /// Loads a list of object for the given type (using workspaces)
        /// </summary>
        /// <param name="objects">The target object type</param>
        List<CatalogObject> ShallowLoad(Objects objects, EMetadataItem catalogItem = EMetadataItem.Kpis);

        /// <summary>
        /// Loads a list of kpi for the given type, with the given parent identifier
        /// </summary>
        /// <param name="objects">targe object type</param>
        /// <param name="parentId">target parent guid</param>
        List<CatalogObject> LoadByParentId(Objects objects, Guid? parentId);

        /// <summary>
        /// Same as Load By parent id, but loads the object full
        /// </summary>
        List<CatalogObject> LoadByParentIdFull(Objects objects, Guid? parentId);

        /// <summary>
        /// Loads a list of objects for the given type and filtering it 
        /// </summary>
        List<CatalogObject> ShallowLoadByParentId(Objects objects, Guid? parentId);

        /// <summary>
        /// Executes a query against the store
        /// </summary>
        /// <param name="objects">the target object type</param>
        /// <param name="definitionName">The target definition name</param>
        /// <param name="ope">An operator</param>
        /// <param name="value">A filter value (used as bind variable in the query)</param>
        List<CatalogObject> Query(Objects objects, string definitionName, Operator ope, object value);

        /// <summary>
        /// Executes a query against the store
        /// </summary>
        /// <param name="type">the target object type</param>
        /// <param name="definitionName">The target definition name</param>
        /// <param name="ope">An operator</param>
        /// <param name="value">A filter value (used as bind variable in the query)</param>
        /// <param name="withNullParent">indicates if the query must filter by null parents</param>
        List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, bool withNullParent);

        /// <summary>
        /// Executes a query against the store
        /// </summary>
        /// <param name="type">the target object type</param>
        /// <param name="definitionName">The target definition name</param>
        /// <param name="ope">An operator</param>
        /// <param name="value">A filter value (used as bind variable in the query)</param>
        /// <param name="parent">When the parent is not null it uses this guid to filter parent; otherwise doesn't do it</param>
        /// <param name="withNullParent">indicates if the query must filter by null parents</param>
        List<CatalogObject> Query(Objects type, string definitionName, Operator ope, object value, Guid? parent, bool withNullParent);

        /// <summary>
        /// Loads an object by its name
        /// </summary>
        /// <param name="type">the object type</param>
        /// <param name="name">the object name</param>
        CatalogObject LoadByName(Objects type, string name);

        /// <summary>
        /// Loads an object by its name, using the given parent object
        /// </summary>
        /// <param name="type">the object type</param>
        /// <param name="name">the object name</param>
        /// <param name="parentId">The parent object identifier</param>
        CatalogObject LoadByName(Objects type, string name, Guid? parentId);

        /// <summary>
        /// The overloads with a type narrow the check to that object type.
        /// </summary>
        bool ExistsById(Guid id);

        bool ExistsById(Objects type, Guid id);

        bool ExistsByName(Objects type, string name);

        bool ExistsByName(Objects type, string name, Guid? parentId);

        bool ExistsTargetReferencesFirstLevel(Guid guid);

        /// <summary>
        /// Loads across all types under the parent; null likely selects top-level items.
        /// </summary>
        List<CatalogObject> ShallowLoadByParentId(Guid? parentId);

        /// <summary>
        /// Gets the catalog as data set.
        /// </summary>
        System.Data.DataSet GetCatalogAsDataset();

        /// <summary>
        /// Gets the catalog as data set.
        /// </summary>
        System.Data.DataSet GetCatalogData();

        /// <summary>
        /// Returns only the content text for an object, without building a CatalogObject.
        /// </summary>
        string LoadContent(Guid id);

        CatalogObject ShallowLoad(Objects type, Guid guid);
    }

        /// <summary>
        /// Loads a collection of reference entities related with a catalog object or
        /// the objects referenced from the catalog object
        /// </summary>
    public interface IDependencyLoader
    {
        /// <summary>
        /// Loads objects tree from the given ids
        /// </summary>
        /// <param name="ids">The target ids</param>
        List<CatalogObject> LoadTree(Guid[] ids);

        /// <summary>
        /// Loads a list of reference pointing to the given ids
        /// </summary>
        /// <param name="ids">The target ids</param>
        List<Prirenor.Catalog.Entities.Reference> GetReferencesToObjects(Guid[] ids);
    }
    /// <summary>
    /// Every write takes a data provider so it can join the caller's transaction; loads do not.
    /// </summary>
    public interface ILocalizationPersister
    {
        void SaveOrUpdate(Prirenor.Catalog.Entities.LocalizableProperty localization, Prirenor.DA.IDataProvider dataProviderAux);
        void SaveOrUpdate(System.Collections.Generic.List<Prirenor.Catalog.Entities.LocalizableProperty> localizations, Prirenor.DA.IDataProvider dataProviderAux);
        void Update(Prirenor.Catalog.Entities.LocalizableProperty localization, Prirenor.DA.IDataProvider dataProviderAux);
        Prirenor.Catalog.Entities.LocalizableProperty Load(System.Guid idObject, string uri);
        System.Collections.Generic.List<Prirenor.Catalog.Entities.LocalizableProperty> Load(System.Guid idObject);
        void Delete(System.Guid idObject, string uri, Prirenor.DA.IDataProvider dataProviderAux);
        void Delete(System.Guid idObject, Prirenor.DA.IDataProvider dataProviderAux);
    }
}
