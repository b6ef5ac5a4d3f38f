/*
 * Writes a task's overridable properties from its JSON. Map takes a mapper chosen by task type
 * from one factory and a shared property helper from another. It runs the specific mapper only
 * when both lookups succeed, and otherwise leaves the task unchanged.
 */
namespace Prirenor.Metadata.Adapter.Process.Mappers.Task
{
    using Entities.Relational;
    using Catalog = Prirenor.Metadata.Process.Catalog;
    using Common;
    using FlowElement.OverridableProperties;

    internal class TaskFlowElementOverridablePropertiesMapper : ITaskConcreteMapper
        {
            private readonly ITaskOverridablePropertiesSpecificMapperFactory _taskOverridablePropertiesSpecificMapperFactory;
            private readonly IOverwritePropertiesUtilMapperFactory _overridablePropertiesUtilMapperFactory;

            public TaskFlowElementOverridablePropertiesMapper(
                ITaskOverridablePropertiesSpecificMapperFactory taskOverridablePropertiesSpecificMapperFactory,
                IOverwritePropertiesUtilMapperFactory overridablePropertiesUtilMapperFactory)
            {
                _taskOverridablePropertiesSpecificMapperFactory = taskOverridablePropertiesSpecificMapperFactory;
                _overridablePropertiesUtilMapperFactory = overridablePropertiesUtilMapperFactory;
            }

            public void Map(TaskRelational taskRelational, Catalog.MetaDataCatalogObject metadataObjectAdapter,
                IJsonObject jsonObject)
            {
                // The task type is read from taskRelational.idTaskType, so that value must be set
                // before this mapper runs. A value with no entry in the factory table yields no
                // specific mapper.
                var type = (TaskType)taskRelational.idTaskType.Value;
                // The && short-circuits, so the helper is requested under the
                // "OverridablePropertiesUtil" key only after a specific mapper has been found.
                // Both out values are used only inside this branch.
                if (_taskOverridablePropertiesSpecificMapperFactory.TryGetInstance(type, out ITaskOverridablePropertiesToRelationalMapper stpecificMapper) && 
                    _overridablePropertiesUtilMapperFactory.TryGetInstance("OverridablePropertiesUtil", out IOverwritePropertiesUtil stPropertyUtil))
                    stpecificMapper.Map(taskRelational, jsonObject, stPropertyUtil);
            }
        }
}
