/*
 * Contract for finding, checking and saving catalog objects handled as MetadataObjectAdapter.
 * Objects are selected by id, by object type plus name under an optional parent, or by parent.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Catalog.Adapter.Facade
{
    /// <summary>
    /// Reads and writes catalog metadata objects (policies, vocabularies, templates...) through the metadata adapter.
    /// </summary>
    public interface IMetadataAdapterService
    {
        /// <summary>
        /// Add takes the object type explicitly, while Update takes only the object.
        /// </summary>
        void Add(MetadataObjectAdapter metadataObject, Objects type);

        void Update(MetadataObjectAdapter metadataObject);

        bool ExistByName(Objects type, string name, Guid? parentId);

        bool ExistsById(Guid id);

        /// <summary>
        /// Loads fully unless another LoadType is passed.
        /// </summary>
        IEnumerable<MetadataObjectAdapter> GetAll(Objects type, LoadType loadType = LoadType.FullLoad);

        MetadataObjectAdapter GetById(Guid id, LoadType loadType = LoadType.FullLoad);

        MetadataObjectAdapter GetByName(Objects type, string name, Guid? parentId);

        IEnumerable<MetadataObjectAdapter> GetByParentId(Guid parentId, Objects type, LoadType loadType = LoadType.FullLoad, bool isCatalog3 = false);

        MetadataObjectAdapter LoadCatalogObject(Guid id);

        bool ResetOverride(Guid id);
    }
}
