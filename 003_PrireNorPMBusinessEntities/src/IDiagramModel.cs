using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.User;

namespace PrireNor.PM.BusinessEntities
{
    /// <summary>
    /// What every model version (Project, DiagramModelV3, DiagramModel) offers to the persistence managers.
    /// </summary>
    public interface IDiagramModel
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string Path { get; set; }
        string CompanyName { get; set; }
        CustomArtifactTypeCollection CustomArtifactTypes { get; }
        ModelInfo ModelInfo { get; }
        Dictionary<string, CommentCollection> UserComments { get; }
        string GetTempPath();
    }
}
