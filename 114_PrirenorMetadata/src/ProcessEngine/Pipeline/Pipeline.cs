using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.ProcessEngine.ActionEvents;

namespace Prirenor.Metadata.ProcessEngine.Pipeline
{
    /// <summary>
    /// A pipeline of actions an activity runs (017's ActivityActionsManager.ProcessPipeline): each
    /// action is run in order when its rule (Expression) is true, or always when it has none.
    /// </summary>
    public class Pipeline : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Pipeline; }
        }

        public List<PipelineAction> Actions { get; set; } = new List<PipelineAction>();
    }

    /// <summary>An action of a pipeline: the event action with the rule that decides whether it runs.</summary>
    public class PipelineAction : EventAction
    {
        public Guid? Expression { get; set; }
    }
}
