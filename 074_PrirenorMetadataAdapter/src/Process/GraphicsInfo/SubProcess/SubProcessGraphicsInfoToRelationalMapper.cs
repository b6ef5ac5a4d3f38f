/*
 * Copies a task's expanded-view state and size from the optional "expanded" object in its
 * graphics-info JSON.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.SubProcess
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SubProcessGraphicsInfoToRelationalMapper : ISubProcessGraphicsInfoToRelationalMapper
    {
        public void Map(IJsonObject subProcessGraphicsInfoJsonObject, TaskRelational taskRelational)
        {
            var expandedData = subProcessGraphicsInfoJsonObject.GetObjectProperty("expanded");
            // If there is no "expanded" object, the task's expanded fields are left as they were.
            if (expandedData == null)
            {
                return;
            }

            var size = expandedData.GetObjectProperty("size");
            taskRelational.tskExpanded = expandedData.GetPropertyValue<bool?>("isExpanded");
            // The size is read as a whole number, not parsed through StringToInt.
            taskRelational.tskExpandedWidth = size.GetPropertyValue<int>("width");
            taskRelational.tskExpandedHeight = size.GetPropertyValue<int>("height");
        }
    }
}
