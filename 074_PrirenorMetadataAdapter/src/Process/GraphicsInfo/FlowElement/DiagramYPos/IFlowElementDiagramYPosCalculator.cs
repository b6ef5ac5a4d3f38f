using System;
using System.Collections.Generic;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    /// <summary>
    /// Provides the service to calculate the flow element YPos in an process process flow diagram
    /// </summary>
    internal interface IFlowElementDiagramYPosCalculator
    {
        /// <summary>
        /// Gets the flow element diagram y position.
        /// </summary>
        /// <param name="flowElementId">The flow element identifier.</param>
        /// <param name="flowElementYPosCatalog">The flow element y position catalog.</param>
        /// <param name="catalogObjects">The catalog objects.</param>
        /// <returns></returns>
        int GetFlowElementDiagramYPos(Guid flowElementId,
            int flowElementYPosCatalog,
            Dictionary<Guid,MetaDataCatalogObject> catalogObjects);

        /// <summary>
        /// Overload that also takes the element height, for callers where the Y position depends on
        /// how tall the element is.
        /// </summary>
        int GetFlowElementDiagramYPos(Guid flowElementId, 
            int flowElementYPosCatalog, 
            int flowElementHeightCatalog,
            Dictionary<Guid,MetaDataCatalogObject> catalogObjects);
    }
}
