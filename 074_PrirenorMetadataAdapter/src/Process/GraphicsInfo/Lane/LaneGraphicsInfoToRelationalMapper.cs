/*
 * Sets a lane's position row from its graphics-info JSON. Only DiagramYPos is written, and it
 * comes from the lane's "location" and "size" objects. Both values are parsed into whole numbers
 * by the shared helper before they are added.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Adapter.Process.GraphicsInfo.Lane
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LaneGraphicsInfoToRelationalMapper : ILaneGraphicsInfoToRelationalMapper
    {
        private readonly IGraphicsInfoHelper _graphicsInfoHelper;

        public LaneGraphicsInfoToRelationalMapper(IGraphicsInfoHelper graphicsInfoHelper)
        {
            _graphicsInfoHelper = graphicsInfoHelper;
        }

        public void BuildCatalogObjectToRelational(
            FunctionalAreaPositionRelational laneRelational, ElementGraphicsInfoCatalog laneGraphicsInfoCatalogCatalog, IJsonObject jsonObject)
        {
            laneRelational = laneRelational ?? new FunctionalAreaPositionRelational();
            BuildFuntionalAreaPositionRelationalFromJsonObject(laneRelational, jsonObject);
        }

        private void BuildFuntionalAreaPositionRelationalFromJsonObject(FunctionalAreaPositionRelational laneRelational, IJsonObject jsonObject)
        {
            // Stores the lane's bottom edge rather than its top: y "120.0" and height "200,7" give
            // 120 + 200 = 320, since both fractions are dropped before adding.
            laneRelational.DiagramYPos = _graphicsInfoHelper.StringToInt(jsonObject.GetObjectProperty("location").GetPropertyValue<string>("y")) +
                                         _graphicsInfoHelper.StringToInt(jsonObject.GetObjectProperty("size").GetPropertyValue<string>("height"));
        }
    }
}
