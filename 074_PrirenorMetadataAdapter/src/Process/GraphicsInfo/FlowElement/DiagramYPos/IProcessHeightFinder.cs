using System;
using System.Collections.Generic;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    /// <summary>
    /// Provides the service to encapsulate logic to obtains the process height based on Guid
    /// </summary>
    internal interface IProcessHeightFinder
    {
        /// <summary>
        /// Gets the process height.
        /// </summary>
        /// <param name="guidWorkflow">The unique identifier workflow.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns></returns>
        int GetProcessHeight(Guid guidWorkflow, Dictionary<Guid, MetaDataCatalogObject> catalogObjects);
    }
}
