/*
 * Marks a flow element as a data object by setting idTaskType to TaskType.DataObject. The catalog
 * entry and the JSON are not read, and no other field of the TaskRelational is touched.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.DataObject
{
    internal class DataObjectToRelationalMapper : IFlowElementToRelationalMapper
    {
        public void BuildCatalogObjectToRelational(
            TaskRelational taskRelational,
            FlowElementCatalog flowElementCatalog,
            IJsonObject jsonObject)
        {
            taskRelational.idTaskType = (int)TaskType.DataObject;
        }
    }
}
