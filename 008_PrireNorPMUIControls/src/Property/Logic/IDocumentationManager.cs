using System.Collections.Generic;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Documentation;

namespace PrireNor.PM.UI.Controls.Property.Logic
{
    /// <summary>
    /// Defines the documentation manager.
    /// </summary>
    public interface IDocumentationManager
    {
        /// <summary>
        /// Generates the documentation settings for all the diagrams.
        /// </summary>
        /// <param name="diagrams">The diagrams.</param>
        /// <param name="project">The project.</param>
        /// <returns>The documentation settings of each diagram.</returns>
        Dictionary<string, DiagramDocumentationSettings> GenerateAllSettings(CollaborationCollection diagrams, DiagramModel project);
    }
}
