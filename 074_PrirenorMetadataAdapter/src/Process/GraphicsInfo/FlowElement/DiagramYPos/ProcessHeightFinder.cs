/*
 * Finds the height of a workflow's process diagram. The diagram is taken from the supplied
 * dictionary when an object with that parent and type ProcessDiagram is there; otherwise it is
 * loaded fully through the metadata manager. Its Content JSON is then read at size.height and
 * converted to an int.
 */
using System;
using Prirenor.Catalog;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ProcessHeightFinder : IProcessHeightFinder
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly IGraphicsInfoHelper _graphicsInfoHelper;

        public ProcessHeightFinder(IMetadataManager metadataManager, IJsonDeserializer jsonDeserializer, IGraphicsInfoHelper graphicsInfoHelper)
        {
            _metadataManager = metadataManager;
            _jsonDeserializer = jsonDeserializer;
            _graphicsInfoHelper = graphicsInfoHelper;
        }

        public int GetProcessHeight(Guid guidWorkflow, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            // The cast throws if the dictionary entry is not an ElementGraphicsInfoCatalog, and
            // First() throws if nothing is stored for the workflow. The fallback takes the first
            // ElementGraphicsInfoCatalog under the workflow without checking its Type.
            var processDiagram = (ElementGraphicsInfoCatalog)catalogObjects.Values.FirstOrDefault(c => c.ParentId == guidWorkflow && c.Type == Objects.ProcessDiagram) ?? _metadataManager.GetByParentId<ElementGraphicsInfoCatalog>(guidWorkflow, LoadType.FullLoad).First();
            var jsonObject = _jsonDeserializer.Deserialize(processDiagram.Content).GetObjectProperty("size");
            // The height is read as a string and handed to StringToInt for the conversion.
            return _graphicsInfoHelper.StringToInt(jsonObject.GetPropertyValue<string>("height"));
        }
    }
}
