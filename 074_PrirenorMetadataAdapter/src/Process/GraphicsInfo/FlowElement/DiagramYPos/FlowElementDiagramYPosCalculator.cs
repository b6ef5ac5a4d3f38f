/*
 * Turns a flow element's catalog Y position into a diagram Y position measured against the height
 * of its process. The element id is first resolved to a process id, then that process's height is
 * looked up, both from the same catalogObjects dictionary.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement.DiagramYPos
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FlowElementDiagramYPosCalculator : IFlowElementDiagramYPosCalculator
    {
        private readonly IProcessIdFinder _processIdFinder;
        private readonly IProcessHeightFinder _processHeightFinder;

        public FlowElementDiagramYPosCalculator(IProcessHeightFinder processHeightFinder, IProcessIdFinder processIdFinder)
        {
            _processHeightFinder = processHeightFinder;
           _processIdFinder = processIdFinder;
        }

        /// <summary>
        /// Passes a height of zero, so only the element's Y value is subtracted.
        /// </summary>
        public int GetFlowElementDiagramYPos(Guid flowElementId, int flowElementYPosCatalog, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            return GetFlowElementDiagramYPos(flowElementId, flowElementYPosCatalog, 0, catalogObjects);
        }

        public int GetFlowElementDiagramYPos(
            Guid flowElementId, int flowElementYPosCatalog, int flowElementHeightCatalog, Dictionary<Guid, MetaDataCatalogObject> catalogObjects)
        {
            var processId = _processIdFinder.GetProcessId(flowElementId, catalogObjects);
            // Subtracting from the process height mirrors the vertical axis. For example, height
            // 500, Y 100 and element height 40 give 500 - 100 - 40 + 30 = 390; with zero height
            // the result is 430.
            return _processHeightFinder.GetProcessHeight(processId, catalogObjects) - flowElementYPosCatalog - flowElementHeightCatalog + 30;
        }
    }
}
