/*
 * Maps a message-flow catalog object onto a task relational row by casting it to
 * MessageFlowCatalog. It then passes the task, the catalog and the JSON to the injected
 * message-flow mapper.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Catalog = Metadata.Process.Catalog;
    using Entities.Relational;
    using Common;
    using FlowElement.MessageFlow;

    internal class TaskMessageFlowMapper : ITaskConcreteMapper
        {
            private readonly IMessageFlowToRelationalMapper _messageFlowToRelationalMapper;

            public TaskMessageFlowMapper(IMessageFlowToRelationalMapper messageFlowToRelationalMapper)
            {
                _messageFlowToRelationalMapper = messageFlowToRelationalMapper;
            }

            public void Map(TaskRelational taskRelational, Catalog.MetaDataCatalogObject metadataCatalogObject,
                IJsonObject jsonObject)
            {
                // Any other catalog type throws InvalidCastException here, so nothing is written
                // for it.
                var messageFlowCatalog = (Catalog.MessageFlowCatalog) metadataCatalogObject;
                _messageFlowToRelationalMapper.BuildCatalogObjectToRelational(taskRelational, messageFlowCatalog,
                    jsonObject);

            }
        }
}
