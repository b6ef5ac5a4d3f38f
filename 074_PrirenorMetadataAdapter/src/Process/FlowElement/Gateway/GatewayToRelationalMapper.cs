/*
 * Maps a gateway in three steps. It parses "elementType" into an ElementType, then has the mapper
 * the gateway factory binds to that kind fill the runtime or default properties. Finally it sets
 * idTaskType from the element type string and "gatewayDirection" through ITaskTypeMapper.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;
using Prirenor.Metadata.Process.Catalog;
using System;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.Gateway
{
    internal class GatewayToRelationalMapper : IFlowElementToRelationalMapper
    {
        private readonly IGatewayToRelationalMapperFactory _gatewayToRelationalMapperFactory;
        private readonly ITaskTypeMapper _taskTypeMapper;

        public GatewayToRelationalMapper(IGatewayToRelationalMapperFactory gatewayToRelationalMapperFactory, ITaskTypeMapper taskTypeMapper)
        {
            _gatewayToRelationalMapperFactory = gatewayToRelationalMapperFactory;
            _taskTypeMapper = taskTypeMapper;
        }

        public void BuildCatalogObjectToRelational(
            TaskRelational taskRelational,
            FlowElementCatalog gatewayCatalog,
            IJsonObject jsonObject)
        {
            var elementType = jsonObject.GetPropertyValue<string>("elementType");
            var gatewayDirection = jsonObject.GetPropertyValue<string>("gatewayDirection");
            // Enum.Parse is case-sensitive here. It throws ArgumentException for a name that is
            // not in ElementType, and ArgumentNullException when elementType is null.
            var elementTypeEnum = (ElementType)Enum.Parse(typeof(ElementType), elementType);
            var gatewayToRelationalMapper = _gatewayToRelationalMapperFactory.GetInstance(elementTypeEnum);
            gatewayToRelationalMapper.BuildGatewayCatalogObjectToRelational(taskRelational, gatewayCatalog, jsonObject);
            // Set after the per-kind mapper, so this type wins over any type that mapper wrote.
            // The direction is only passed on to ITaskTypeMapper and is not checked here.
            taskRelational.idTaskType = _taskTypeMapper.GetGatewayTaskTypeFromTypeAndDirection(elementType, gatewayDirection);
        }
    }
}
