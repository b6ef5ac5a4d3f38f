using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.MessageFlow
{
    /// <summary>
    /// Interface that provide methdos to map meesage flow to relational database
    /// </summary>
    internal interface IMessageFlowToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="messageFlowCatalog">The message flow catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(TaskRelational taskRelational,
            MessageFlowCatalog messageFlowCatalog,
            IJsonObject jsonObject);
    }
}
