using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic.Util
{
    /// <summary>
    /// Prividies the utilities to the embedded resources of a diagram.
    /// </summary>
    internal interface IResourcesUtil
    {
        /// <summary>
        /// Updates the diagram model references when one or many resources where removed from the resource manager.
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="resourcesRemoved"></param>
        void UpdateModelResourcesRemoved(DiagramModel diagramModel, List<Resource> resourcesRemoved);

        /// <summary>
        /// Updates the diagram model references when one or many resources changed names.
        /// </summary>
        /// <param name="diagramModel"></param>
        /// <param name="resourcesChanged"></param>
        void UpdateModelResourcesChanged(DiagramModel diagramModel, Dictionary<string, string> resourcesChanged);
    }
}
