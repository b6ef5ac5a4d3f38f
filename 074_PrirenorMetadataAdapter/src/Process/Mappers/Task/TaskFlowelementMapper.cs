/*
 * Maps a flow-element catalog object and its JSON onto a task relational row in two stages. The
 * first stage writes basic properties common to every flow element. The second writes properties
 * specific to the element's type, using the mapper the specific-mapper factory returns for the
 * elementType read from the JSON.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using System;
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Common;
    using Entities.Relational;
    using FlowElement;

    internal class TaskFlowElementMapper : ITaskConcreteMapper
        {
            private readonly ITaskFlowelementSpecificMapperFactory _taskFlowelementSpacificMapperFactory;
            private readonly ITaskBasicPropertiesJsonObjectToRelationalMapper _taskBasicPropertiesJsonObjectToRelational;

            public TaskFlowElementMapper(
                ITaskFlowelementSpecificMapperFactory taskFlowelementSpacificMapperFactory,
                ITaskBasicPropertiesJsonObjectToRelationalMapper taskBasicPropertiesJsonObjectToRelational)
            {
                _taskFlowelementSpacificMapperFactory = taskFlowelementSpacificMapperFactory;
                _taskBasicPropertiesJsonObjectToRelational = taskBasicPropertiesJsonObjectToRelational;
            }

            public void Map(TaskRelational taskRelational, Catalog.MetaDataCatalogObject metadataObjectAdapter,
                IJsonObject jsonObject)
            {
                // Cast first: a catalog object of another type throws InvalidCastException before
                // any property is written.
                var flowElementCatalog = (Catalog.FlowElementCatalog) metadataObjectAdapter;
                
                var type = jsonObject.GetPropertyValue<string>("elementType");
                // Parsing ignores case, so "usertask" gives ElementType.UserTask. A missing or
                // unknown name throws, and because this happens before the basic mapper runs,
                // nothing is written in that case.
                var elementType = (ElementType) Enum.Parse(typeof(ElementType), type, true);

                _taskBasicPropertiesJsonObjectToRelational.BuildFlowElementCatalogObjectToRelational(taskRelational,
                    metadataObjectAdapter, jsonObject);

                // Element types with no factory entry keep only the basic properties written
                // above.
                if (_taskFlowelementSpacificMapperFactory.TryGetInstance(elementType, out IFlowElementToRelationalMapper stpecificMapper))
                    stpecificMapper.BuildCatalogObjectToRelational(taskRelational, flowElementCatalog, jsonObject);
            }
        }
}
