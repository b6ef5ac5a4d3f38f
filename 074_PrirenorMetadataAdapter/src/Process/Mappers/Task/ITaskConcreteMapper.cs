using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    /// <summary>
    /// Provides the service to map fields in a through wrapper objects 
    /// for Task purposes only
    /// </summary>
    internal interface ITaskConcreteMapper
    {
        /// <summary>
        /// Maps the task specific properties from a MDConverter to relational object.
        /// </summary>
        /// <param name="taskRelational">The task relational.</param>
        /// <param name="metadataCatalogObject">The metadata catalog object.</param>
        /// <param name="jsonObject">The Json object.</param>
        void Map(TaskRelational taskRelational,
            MetaDataCatalogObject metadataCatalogObject,
            IJsonObject jsonObject);
    }
}
