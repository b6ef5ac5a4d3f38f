using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Transition;
using Prirenor.Metadata.Adapter.Process.Process;
using Prirenor.Metadata.Adapter.Process.ProcessClass;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Interfaces.MetadataManager;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.Process.Mappers.Workflow;
using Prirenor.Metadata.Adapter.Process.Common;

namespace Prirenor.Metadata.Adapter.Process.Mappers
{
    /// <summary>
    /// Class to map JSON Objects to metadata entity objects.
    /// </summary>
    internal class WfClassMapper : IRelationalObjectMapper
    {
        private readonly IProcessClassToRelationalMapper _processClassToRelationalMapper;

        public WfClassMapper(IProcessClassToRelationalMapper processClassToRelationalMapper)
        {
            _processClassToRelationalMapper = processClassToRelationalMapper;
        }

        /// <summary>
        /// Map JSON Objects to metadata entity objects.
        /// </summary>
        /// <param name="jsonObject">JSON Object to get information, plain object taken from repository or file system</param>
        public void BuildCatalogObjectToRelational(IRelationalObject relationalObject, MetaDataCatalogObject metadataObjectAdapter, Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, IJsonObject jsonObject)
        {
            // Both casts throw InvalidCastException on a mismatched input; there is no factory
            // lookup here, so every object routed to this mapper must be a process class.
            var wfClassRelational = (WfClassRelational)relationalObject;

            var processClassCatalog = (ProcessClassCatalog)metadataObjectAdapter;

            // The processes dictionary is ignored; process class mapping needs only the catalog
            // object and its JSON.
            _processClassToRelationalMapper.BuildCatalogObjectToRelational(wfClassRelational, processClassCatalog, jsonObject);
        }
    }
}
