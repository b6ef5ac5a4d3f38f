/*
 * Loads the catalog JSON of an element that another element points to through a named 'ref' node.
 * The reference mapper turns the node into a guid. The content is then taken from the supplied
 * dictionary of catalog objects if the guid is there, or else fetched through the metadata
 * manager. Either way, the content string goes to the injected deserializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;

namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Get Data from 'ref' nodes in a catalog JSON
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class CatalogReferenceJson : ICatalogReferenceJson
    {
        private readonly IReferenceMapper _referenceMapper;
        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;

        public CatalogReferenceJson(IReferenceMapper referenceMapper, IJsonDeserializer jsonDeserializer, Prirenor.Metadata.Interfaces.IMetadataManager metadataManager)
        {
            _referenceMapper = referenceMapper;
            _jsonDeserializer = jsonDeserializer;
            _metadataManager = metadataManager;
        }

        #region Class Methods
        /// <summary>
        /// Returns null when the named reference is absent. Otherwise the supplied dictionary takes
        /// precedence over a metadata manager lookup, so objects already in hand are not loaded
        /// again.
        /// </summary>
        public IJsonObject GetCatalogReferenceJson(IJsonObject jsonObject, string referenceName, Dictionary<Guid, Prirenor.Metadata.Process.Catalog.MetaDataCatalogObject> processesCatalogObjects)
        {
            Guid? elementGuid = _referenceMapper.GetReferenceGuid(jsonObject, referenceName);
            if (!elementGuid.HasValue)
                return null;

            string jsonString;
            
            if (processesCatalogObjects.ContainsKey(elementGuid.Value))
            {
                var elementCatalogObject = processesCatalogObjects[elementGuid.Value];
                jsonString = elementCatalogObject.Content;
            }
            else
            {
                //workflowCatalog should be a flow element at least. For now, we're not getting 
                //a different kind of flow element (pool, lane).
                var workflowCatalog = _metadataManager.GetById<Prirenor.Metadata.Process.Catalog.FlowElementCatalog>(elementGuid.Value, LoadType.FullLoad);
                // A guid missing from the dictionary is always loaded as a FlowElementCatalog with
                // a full load.
                jsonString = workflowCatalog.Content;
            }

            return _jsonDeserializer.Deserialize(jsonString);
        }
        #endregion
    }
}
