/*
 * Persistence contract for catalog objects: save, update, delete by id, and several load paths.
 * Load returns objects, optionally limited by an EMetadataItem selector that defaults to All, with
 * ShallowLoad variants beside them. Queries filter one object type by comparing a definition name
 * with a value through an Operator, optionally scoped to a parent or including objects with no
 * parent. Existence checks, dataset exports and raw content loading complete it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.MD.Catalog;
using Operator = Prirenor.MD.Catalog.Operator;

namespace Prirenor.MD.Persistence
{
    public interface ICatalogPersister
    {
        void Save(CatalogObject catalogObject);
        void Delete(Guid guid);
        void Update(CatalogObject catalogObject);

        //Load
        CatalogObject Load(Guid guid, EMetadataItem catalogItem = EMetadataItem.All);
        CatalogObject ShallowLoad(Guid guid);

        List<CatalogObject> Load(Objects objects, EMetadataItem catalogItem = EMetadataItem.All);
        List<CatalogObject> ShallowLoad(Objects objects, EMetadataItem catalogItem = EMetadataItem.All);

        List<CatalogObject> LoadByParentId(Objects objects, Guid? parentId);
        List<CatalogObject> ShallowLoadByParentId(Objects objects, Guid? parentId);

        /// <summary>
        /// Operator here is Prirenor.MD.Catalog.Operator through the alias above, the type exposed
        /// by Operators.Numerics and Operators.Strings.
        /// </summary>
        List<CatalogObject> Query(Objects objects, String definitionName, Operator ope, object value);
        List<CatalogObject> Query(Objects type, String definitionName, Operator ope, object value, bool withNullParent);
        List<CatalogObject> Query(Objects type, String definitionName, Operator ope, object value, Guid? parent, bool withNullParent);

        CatalogObject LoadByName(Objects type, string name);
        CatalogObject LoadByName(Objects type, string name, Guid? parentId);

        bool ExistsById(Guid id);
        bool ExistsById(Objects type, Guid id);
        bool ExistsByName(Objects type, String name);
        bool ExistsByName(Prirenor.Catalog.Objects type, string name, Guid? parentId);

        bool ExistsTargetReferencesFirstLevel(Guid guid);
        List<CatalogObject> ShallowLoadByParentId(Guid? parentId);

        DataSet GetCatalogAsDataset();
        DataSet GetCatalogData();
        string LoadContent(Guid id);
        CatalogObject ShallowLoad(Objects type, Guid guid);
        DataSet ShallowLoadReferersTo(Guid guid);
    }
}
