using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement
{
    /// <summary>
    /// Provides the service to map a task js object to relational tables
    /// </summary>
    internal interface ITaskBasicPropertiesJsonObjectToRelationalMapper
    {
        /// <summary>
        /// Fills the basic properties of taskRelational from the flow element catalog object and
        /// its JSON.
        /// </summary>
        void BuildFlowElementCatalogObjectToRelational(TaskRelational taskRelational,
            MetaDataCatalogObject flowElementCatalog,
            IJsonObject userTaskJsonObject);
    }
}
