using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    /// <summary>
    /// Provides the service to map FlowElement js object to any relational tables
    /// </summary>
    internal interface IFlowElementToRelationalMapper
    {
        /// <summary>
        /// Builds the catalog object to relational.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="flowElementCatalog">The flow element catalog.</param>
        /// <param name="jsonObject">The json object.</param>
        void BuildCatalogObjectToRelational(TaskRelational taskRelational,
            FlowElementCatalog flowElementCatalog,
            IJsonObject jsonObject);
    }
}
