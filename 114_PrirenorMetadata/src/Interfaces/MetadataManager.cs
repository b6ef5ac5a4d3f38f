using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Typed metadata objects over the catalog (Catalog 3's CatalogQL client, 026): each type is read and
    /// written as catalog objects of its own catalog type, their content through the metadata serializer.
    /// The change set is the catalog's change set of the calling thread. A load type does not change what
    /// is read: a typed object holds no other catalog object, its related objects are read by their ids.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataManager : IMetadataManager
    {
        private readonly ICatalogQLClientServices _catalog;
        private readonly IMetadataSerializer _serializer;

        public MetadataManager(ICatalogQLClientServices catalog, IMetadataSerializer serializer)
        {
            _catalog = catalog;
            _serializer = serializer;
        }

        public T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter
        {
            return ToObject<T>(_catalog.Load(TypeOf<T>(), id));
        }

        public T GetById<T>(Guid id) where T : MetadataObjectAdapter
        {
            return GetById<T>(id, LoadType.FullLoad);
        }

        public bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter
        {
            return _catalog.ExistsById(id, TypeOf<T>());
        }

        public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType = LoadType.FullLoad) where T : MetadataObjectAdapter
        {
            return ToObjects<T>(_catalog.LoadByParent(TypeOf<T>(), parentId));
        }

        public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter
        {
            return ToObject<T>(_catalog.Load(TypeOf<T>(), name, parentId));
        }

        public List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter
        {
            return ToObjects<T>(_catalog.Query(AllOfType(TypeOf<T>())));
        }

        public void Save(MetadataObjectAdapter metadataObject)
        {
            if (metadataObject == null)
            {
                throw new ArgumentNullException(nameof(metadataObject));
            }
            _catalog.Save(MetadataSerializer.Serialize(metadataObject, metadataObject.Type));
        }

        /// <summary>
        /// With <paramref name="checkReferences"/>, an object that the catalog says other objects still
        /// need is not deleted.
        /// </summary>
        public void Delete(Guid id, bool checkReferences)
        {
            if (checkReferences && !_catalog.CanBeDelete(id))
            {
                throw new InvalidOperationException(string.Format("The object {0} is referenced by other objects and cannot be deleted.", id));
            }
            _catalog.Delete(id);
        }

        public void BeginChangeSet()
        {
            _catalog.BeginChangeSet();
        }

        public void CommitChangeSet()
        {
            _catalog.CommitChangeSet();
        }

        public void RollbackChangeSet()
        {
            _catalog.RollbackChangeSet();
        }

        /// <summary>The CatalogQL query of every object of a type, with its content.</summary>
        internal static string AllOfType(Objects type)
        {
            return "{\"select\":[{\"data\":\"*\",\"type\":\"" + type + "\"}]}";
        }

        private static Objects TypeOf<T>() where T : MetadataObjectAdapter
        {
            return Activator.CreateInstance<T>().Type;
        }

        private T ToObject<T>(CatalogObject catalogObject) where T : MetadataObjectAdapter
        {
            return catalogObject == null ? null : _serializer.Deserialize<T>(catalogObject);
        }

        private List<T> ToObjects<T>(IEnumerable<CatalogObject> catalogObjects) where T : MetadataObjectAdapter
        {
            return catalogObjects.Select(ToObject<T>).ToList();
        }
    }
}
