/*
 * Maps a none start event's single overridable property, the JSON "offlineAsOnline" flag, onto
 * offLineAsOnline. Both overloads do the same, and the second never uses the util, so no database
 * read happens for this element type.
 */
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.Mappers.Task;

namespace Prirenor.Metadata.Adapter.Process.FlowElement.OverridableProperties
{
    class NoneStartEventOverridablePropertiesToRelationalMapper : ITaskOverridablePropertiesToRelationalMapper
    {
        public void Map(TaskRelational taskRelational, IJsonObject jsonObject)
        {
            taskRelational.offLineAsOnline = jsonObject.GetPropertyValue<bool>("offlineAsOnline");
        }

        public void Map(TaskRelational taskRelational, IJsonObject jsonObject, IOverwritePropertiesUtil overridablePropertiesUtil)
        {
            taskRelational.offLineAsOnline = jsonObject.GetPropertyValue<bool>("offlineAsOnline");
        }
    }
}
