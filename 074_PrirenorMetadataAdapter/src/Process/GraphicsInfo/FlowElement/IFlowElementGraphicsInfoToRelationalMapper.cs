using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement
{
    /// <summary>
    /// Provides the service to map a flow element graphics info js object to relational tables
    /// </summary>
    internal interface IFlowElementGraphicsInfoToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="elementGraphicsInfoCatalog">The element graphics info catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(TaskRelational taskRelational, 
            ElementGraphicsInfoCatalog elementGraphicsInfoCatalog, 
            IJsonObject jsonObject);
    }
}
