/*
 * Turns a catalog entry into a MetaDataCatalogObject. A builder picked by the entry's type maps
 * the serialized Content, and the entry's identity, name and state flags are then copied over the
 * mapped object.
 */
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.ObjectBuilder;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class ProcessCatalogObjectConverter : IProcessCatalogObjectConverter
    {
        /// <summary>
        /// Supplies the builder that matches each catalog object type.
        /// </summary>
        private readonly ICatalogObjectBuilderFactory _catalogObjectBuilderFactory;

        public ProcessCatalogObjectConverter(ICatalogObjectBuilderFactory catalogObjectBuilderFactory)
        {
            _catalogObjectBuilderFactory = catalogObjectBuilderFactory;
        }

        /// <summary>
        /// Converts to meta data catalog object.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        public MetaDataCatalogObject ToMetadataCatalogObject(CatalogObject catalogObject)
        {
            // The builder is chosen by catalogObject.Type, so each type needs a builder the
            // factory knows.
            var builder = _catalogObjectBuilderFactory.GetInstance(catalogObject.Type);
            // The cast throws InvalidCastException if the builder returns something that is not a
            // MetaDataCatalogObject.
            var metadataCatalogObject = (MetaDataCatalogObject)builder.MapChangeSetToCatalogObject(catalogObject.Content);
            // These assignments overwrite any values the builder mapped from Content, so the
            // catalog entry decides identity, parent and flags.
            metadataCatalogObject.Id = catalogObject.Id;
            metadataCatalogObject.ParentId = catalogObject.ParentId;
            metadataCatalogObject.CatalogName = catalogObject.Name;
            // Convert.ToInt16 throws OverflowException when MetadataState falls outside the Int16
            // range.
            metadataCatalogObject.MetadataState = Convert.ToInt16(catalogObject.MetadataState);
            metadataCatalogObject.IsInProduction = catalogObject.IsInProduction;
            metadataCatalogObject.IsSystem = catalogObject.IsSystem;
            metadataCatalogObject.DeployOnParent = catalogObject.DeployOnParent;
            return metadataCatalogObject;
        }
    }
}
