/*
 * Returns the GUID of the process that owns a flow element. The element comes from the supplied
 * dictionary when present and is otherwise loaded fully through the metadata manager. Its ParentId
 * must be set, since .Value is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ProcessIdFinder : IProcessIdFinder
    {
        private readonly IMetadataManager _metadataManager;

        public ProcessIdFinder(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public Guid GetProcessId(Guid flowElementId, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            FlowElementCatalog flowElement;
            // Any over Keys checks each key in turn; an entry found here is cast to
            // FlowElementCatalog, which throws if it holds another catalog type.
            if (catalogObjects.Keys.Any(k => k == flowElementId))
            {
                flowElement = (FlowElementCatalog)catalogObjects[flowElementId];
            }
            else
            {
                flowElement = _metadataManager.GetById<FlowElementCatalog>(flowElementId, LoadType.FullLoad);
            }
            return flowElement.ParentId.Value;
        }
    }
}
