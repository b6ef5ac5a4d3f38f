using System;
using System.Collections.Generic;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    /// <summary>
    /// Provides the service to get the process identifier of a given id
    /// </summary>
    internal interface IProcessIdFinder
    {
        /// <summary>
        /// Gets the process unique identifier.
        /// </summary>
        /// <param name="flowElementId">The flow element identifier.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns></returns>
        Guid GetProcessId(Guid flowElementId, Dictionary<Guid, MetaDataCatalogObject> catalogObjects);
    }
}
