using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Catalog.Adapter.Facade
{
    /// <summary>
    /// Metadata objects by catalog type, over the catalog (026's CatalogQL client). A kind that has a
    /// JSON form with a metadata class (Policy and PolicyJson, Vocabulary and VocabularyJson, ...) is
    /// read and written in that form, so its callers name the kind and get the JSON object; an object
    /// read by id comes back as the metadata class of its stored type.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataAdapterService : IMetadataAdapterService
    {
        /// <summary>The metadata class of each catalog type, from the classes of this part and of 077.</summary>
        private static readonly Lazy<Dictionary<Objects, Type>> Classes = new Lazy<Dictionary<Objects, Type>>(FindClasses);

        private readonly ICatalogQLClientServices _catalog;

        public MetadataAdapterService(ICatalogQLClientServices catalog)
        {
            _catalog = catalog;
        }

        public void Add(MetadataObjectAdapter metadataObject, Objects type)
        {
            _catalog.Save(MetadataSerializer.Serialize(metadataObject, StoredType(type)));
        }

        /// <summary>Written under the type it is stored as; an object not stored yet under its own.</summary>
        public void Update(MetadataObjectAdapter metadataObject)
        {
            var type = _catalog.GetTypeById(metadataObject.Id);
            _catalog.Save(MetadataSerializer.Serialize(metadataObject, type == Objects.COMMON ? metadataObject.Type : type));
        }

        public bool ExistByName(Objects type, string name, Guid? parentId)
        {
            return _catalog.ExistsByName(name, StoredType(type), parentId);
        }

        public bool ExistsById(Guid id)
        {
            return _catalog.ExistsById(id, Objects.COMMON);
        }

        public IEnumerable<MetadataObjectAdapter> GetAll(Objects type, LoadType loadType = LoadType.FullLoad)
        {
            return _catalog.Query(Interfaces.MetadataManager.AllOfType(StoredType(type))).Select(ToObject).ToList();
        }

        public MetadataObjectAdapter GetById(Guid id, LoadType loadType = LoadType.FullLoad)
        {
            return ToObject(_catalog.Load(Objects.COMMON, id));
        }

        public MetadataObjectAdapter GetByName(Objects type, string name, Guid? parentId)
        {
            return ToObject(_catalog.Load(StoredType(type), name, parentId));
        }

        public IEnumerable<MetadataObjectAdapter> GetByParentId(Guid parentId, Objects type, LoadType loadType = LoadType.FullLoad, bool isCatalog3 = false)
        {
            return _catalog.LoadByParent(StoredType(type), parentId).Select(ToObject).ToList();
        }

        public MetadataObjectAdapter LoadCatalogObject(Guid id)
        {
            return GetById(id);
        }

        /// <summary>
        /// Drops the object's override, so the object of the base catalog holds again; false when
        /// there is no override to drop.
        /// </summary>
        public bool ResetOverride(Guid id)
        {
            var stored = _catalog.Load(Objects.COMMON, id);
            if (stored == null || stored.HasOverride != true)
            {
                return false;
            }
            _catalog.Delete(id, true);
            return true;
        }

        /// <summary>The type a kind is stored as: its JSON form when a metadata class has it.</summary>
        internal static Objects StoredType(Objects type)
        {
            Objects json;
            return Enum.TryParse(type + "Json", out json) && Classes.Value.ContainsKey(json) ? json : type;
        }

        private static MetadataObjectAdapter ToObject(CatalogObject catalogObject)
        {
            if (catalogObject == null)
            {
                return null;
            }
            Type type;
            var metadataObject = Classes.Value.TryGetValue(catalogObject.Type, out type)
                ? MetadataSerializer.Deserialize(type, catalogObject.Content)
                : new StoredObject(catalogObject.Type) { Content = catalogObject.Content };
            metadataObject.Id = catalogObject.Id;
            metadataObject.CatalogName = catalogObject.Name;
            metadataObject.ParentId = catalogObject.ParentId;
            metadataObject.DeployOnParent = catalogObject.DeployOnParent;
            metadataObject.HasOverride = catalogObject.HasOverride;
            return metadataObject;
        }

        /// <summary>
        /// Each concrete metadata class with a public parameterless constructor, by the type it
        /// states; where two state one type, the one named after the type.
        /// </summary>
        private static Dictionary<Objects, Type> FindClasses()
        {
            var classes = new Dictionary<Objects, Type>();
            foreach (var type in typeof(MetadataAdapterService).Assembly.GetTypes().Concat(typeof(MetadataObjectAdapter).Assembly.GetTypes()))
            {
                if (type.IsAbstract || !typeof(MetadataObjectAdapter).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null
                    || type.GetProperty("Type").DeclaringType == typeof(MetadataObjectAdapter) || type == typeof(StoredObject))
                {
                    continue;
                }
                var objectType = ((MetadataObjectAdapter)Activator.CreateInstance(type)).Type;
                if (!classes.ContainsKey(objectType) || type.Name == objectType.ToString())
                {
                    classes[objectType] = type;
                }
            }
            return classes;
        }

        /// <summary>A stored object of a type that no metadata class holds: its type and content.</summary>
        private class StoredObject : MetaDataCatalogObject
        {
            private readonly Objects _type;

            public StoredObject() : this(Objects.COMMON)
            {
            }

            public StoredObject(Objects type)
            {
                _type = type;
            }

            public override Objects Type
            {
                get { return _type; }
            }
        }
    }
}
