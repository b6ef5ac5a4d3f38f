/*
 * Maps an element-graphics-info catalog object onto a task relational row. Unlike the phase
 * variant, it delegates to the flow-element graphics-info mapper, passing the task, the cast
 * catalog and the JSON.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Common;
    using GraphicsInfo.FlowElement;
    using Entities.Relational;

    internal class TaskElementGraphicsInfoMapper : ITaskConcreteMapper
    {
        private readonly IFlowElementGraphicsInfoToRelationalMapper _flowElementGraphicsInfoToRelationalMapper;

        public TaskElementGraphicsInfoMapper(IFlowElementGraphicsInfoToRelationalMapper flowElementGraphicsInfoToRelationalMapper)
        {
            _flowElementGraphicsInfoToRelationalMapper = flowElementGraphicsInfoToRelationalMapper;
        }

        public void Map(TaskRelational taskRelational, Catalog.MetaDataCatalogObject metadataObjectAdapter,
            IJsonObject jsonObject)
        {
            // The cast must match: any other catalog type throws InvalidCastException here, before
            // the delegate runs.
            var graphicsInfoCatalog = (Catalog.ElementGraphicsInfoCatalog) metadataObjectAdapter;
            _flowElementGraphicsInfoToRelationalMapper.BuildCatalogObjectToRelational(taskRelational, graphicsInfoCatalog,
                jsonObject);
        }
    }
}
