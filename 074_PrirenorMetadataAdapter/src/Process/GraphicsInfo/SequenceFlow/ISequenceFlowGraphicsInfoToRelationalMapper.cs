using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SequenceFlow
{
    /// <summary>
    /// Provides the service to parse sequence flowns graps info proceslet to relational tables
    /// </summary>
    internal interface ISequenceFlowGraphicsInfoToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="transitionRelational">The sequence flow transition relational.</param>
        /// <param name="sequenceFlowElementGraphicsInfoCatalog">The sequence flow element graphics info catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(TransitionRelational transitionRelational, 
            ElementGraphicsInfoCatalog sequenceFlowElementGraphicsInfoCatalog, 
            IJsonObject jsonObject);
    }
}
