using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    /// <summary>
    /// Provides the service to parse points position in a sequence flow proceslet graphics info to  a relational table
    /// </summary>
    internal interface ISequenceFlowPointsToRelationalMapper
    {
        /// <summary>
        /// Writes the point positions of a sequence flow's graphics info into the transition's
        /// relational data.
        /// </summary>
        void BuildRelationalObjects(TransitionRelational transitionRelational, 
            ElementGraphicsInfoCatalog sequenceFlowElementGraphicsInfoCatalog, 
            IJsonObject jsonObject);        
    }
}
