using System.Collections.Generic;

using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessEntities.Interfaces
{
    /// <summary>
    /// Bpmn 2.0 utilities facade.
    /// </summary>
    public interface IBpmn20UtilFacade
    {
        /// <summary>
        /// Automatically updates the <see cref="DataInputAssociation" /> and
        /// <see cref="DataOutputAssociation" /> references that point to removed
        /// <see cref="Resource">Resources</see>.
        /// </summary>
        /// <param name="diagramModel">Process diagram model.</param>
        /// <param name="resourcesRemoved">Resources that were removed.</param>
        void UpdateModelResourcesRemoved(DiagramModel diagramModel, List<Resource> resourcesRemoved);
        /// <summary>
        /// Automatically updates the <see cref="DataInputAssociation" /> and
        /// <see cref="DataOutputAssociation" /> references that point to changed
        /// <see cref="Resource">Resources</see>.
        /// </summary>
        /// <param name="diagramModel">Process diagram model.</param>
        /// <param name="resourcesChanged">Dictionary of replacing resources. The key is the resource Id, and the value
        /// is the replacement Resource Id.</param>
        void UpdateModelResourcesChanged(DiagramModel diagramModel, Dictionary<string, string> resourcesChanged);
    }
}
