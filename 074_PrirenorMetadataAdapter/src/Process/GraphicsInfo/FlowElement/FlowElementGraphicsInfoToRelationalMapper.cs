/*
 * Copies a task's diagram geometry from its graphics-info JSON onto a TaskRelational. The
 * "location" and "size" objects are parsed into integer x, y, width and height through the shared
 * helper. The JSON is then passed to the sub-process mapper, which adds the expanded-state fields
 * when they are present.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.GraphicsInfo.SubProcess;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.FlowElement
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FlowElementGraphicsInfoToRelationalMapper : IFlowElementGraphicsInfoToRelationalMapper
    {
        private readonly IGraphicsInfoHelper _graphicsInfoHelper;
        private readonly ISubProcessGraphicsInfoToRelationalMapper _subProcessGraphicsInfoToRelationalMapper;

        public FlowElementGraphicsInfoToRelationalMapper(
            IGraphicsInfoHelper graphicsInfoHelper,
            ISubProcessGraphicsInfoToRelationalMapper subProcessGraphicsInfoToRelationalMapper)
        {
            _graphicsInfoHelper = graphicsInfoHelper;
            _subProcessGraphicsInfoToRelationalMapper = subProcessGraphicsInfoToRelationalMapper;
        }

        /// <summary>
        /// If taskRelational is null, a new TaskRelational is created and filled in its place
        /// before mapping.
        /// </summary>
        public void BuildCatalogObjectToRelational(
            TaskRelational taskRelational, ElementGraphicsInfoCatalog elementGraphicsInfoCatalog, IJsonObject jsonObject)
        {
            taskRelational = taskRelational ?? new TaskRelational();
            MapJObjectToTaskRelational(jsonObject, taskRelational);
        }

        /// <summary>
        /// Each coordinate is a string that may hold a fraction, such as "120.5" or "120,5".
        /// StringToInt keeps only the whole part, so "120,5" becomes 120. A missing "location" or
        /// "size" object or value makes these calls fail before anything is assigned.
        /// </summary>
        private void MapJObjectToTaskRelational(IJsonObject taskGraphicsInfoJsonObject, TaskRelational taskRelational)
        {
            var taskLocation = taskGraphicsInfoJsonObject.GetObjectProperty("location");
            var taskSize = taskGraphicsInfoJsonObject.GetObjectProperty("size");
            var taskWidth = _graphicsInfoHelper.StringToInt(taskSize.GetPropertyValue<string>("width"));
            taskRelational.DiagramWidth = taskWidth;
            var taskHeight = _graphicsInfoHelper.StringToInt(taskSize.GetPropertyValue<string>("height"));
            taskRelational.DiagramHeight = taskHeight;
            var taskPosX = _graphicsInfoHelper.StringToInt(taskLocation.GetPropertyValue<string>("x"));
            taskRelational.DiagramXPos = taskPosX;
            var taskPosY = _graphicsInfoHelper.StringToInt(taskLocation.GetPropertyValue<string>("y"));
            taskRelational.DiagramYPos = taskPosY;
            // Runs after the geometry is set. It returns early when there is no "expanded" object,
            // leaving the geometry in place.
            _subProcessGraphicsInfoToRelationalMapper.Map(taskGraphicsInfoJsonObject, taskRelational);
        }
    }
}
